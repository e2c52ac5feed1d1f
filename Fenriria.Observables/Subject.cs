/*
 * Holds a current value and pushes it to every subscribed observer whenever it is set; a new
 * subscriber immediately receives the current value, which is default until first set. Complete
 * and SetError notify subscribers but leave them subscribed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Fenriria.Observables
{
    public class Subject<T>: IObservable<T>
    {
        [MaybeNull] private T _current;
        private readonly List<SubjectSubscription> _activeSubscriptions = new List<SubjectSubscription>();


        public T Current
        {
            [return: MaybeNull]
            get => _current;
            set
            {
                _current = value;
                // Iterating a snapshot lets observers subscribe or dispose during notification
                // without breaking the loop.
                foreach (var s in _activeSubscriptions.ToArray())
                {
                    s.Observer.OnNext(_current);
                }
            }
        }
        
        public IDisposable Subscribe(IObserver<T> observer)
        {
            var sub = new SubjectSubscription(observer, this);
            _activeSubscriptions.Add(sub);
            observer.OnNext(_current);
            return sub;
        }

        public void Complete()
        {
            foreach (var subscription in _activeSubscriptions.ToArray())
            {
                subscription.Observer.OnCompleted();
            }
        }

        public void SetError(Exception ex)
        {
            foreach (var subscription in _activeSubscriptions.ToArray())
            {
                subscription.Observer.OnError(ex);
            }
        }
        private record SubjectSubscription(IObserver<T> Observer, Subject<T> Source): IDisposable
        {
            public void Dispose()
            {
                // ReferenceEquals matters because record equality compares values: two
                // subscriptions of the same observer are equal, so removing by equality would drop
                // both.
                Source._activeSubscriptions.RemoveAll(s => ReferenceEquals(s, this));
            }
        }
    }
}
