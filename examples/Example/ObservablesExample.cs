using System;
using Fenriria.Observables;

namespace Example
{
    /// <summary>
    /// Publishes the numbers given through a Subject, and a doubled Map of it.
    /// </summary>
    static class ObservablesExample
    {
        public static void Run(string[] args)
        {
            var subject = new Subject<int>();
            subject.Map(v => v * 2).Subscribe(new DelegateObserver<int>(v => Console.WriteLine($"doubled: {v}"), () => Console.WriteLine("completed")));
            foreach (var arg in args)
            {
                subject.Current = int.Parse(arg);
            }
            subject.Complete();
        }
    }
}
