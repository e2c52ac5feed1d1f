using System;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Short examples of the libraries: the first argument names the library, the rest is its input.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            var rest = args.Skip(1).ToArray();
            switch (args.FirstOrDefault())
            {
                case "common": CommonExample.Run(rest); return 0;
                case "observables": ObservablesExample.Run(rest); return 0;
                case "log": LogExample.Run(rest); return 0;
                case "tiomessage": TIOMessageExample.Run(rest); return 0;
                case "security": SecurityExample.Run(rest); return 0;
                default:
                    Console.Error.WriteLine("usage: Example.exe common|observables|log|tiomessage|security <input>");
                    return 1;
            }
        }
    }
}
