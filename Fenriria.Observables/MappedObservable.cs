/*
 * Wraps a source so each subscriber receives values transformed by the map function, while
 * completion and errors pass through unchanged.
 */
using System;

namespace Fenriria.Observables
{
    public class MappedObservable<TIn,TOut> : IObservable<TOut>
    {
        private readonly Func<TIn,TOut> _map;
        private readonly IObservable<TIn> _observable;

        public MappedObservable(Func<TIn, TOut> map, IObservable<TIn> observable)
        {
            _map = map;
            _observable = observable;
        }
        public IDisposable Subscribe(IObserver<TOut> observer)
        {
            // Returns the source's own subscription, so disposing it unsubscribes from the source;
            // the map runs once per value per subscriber.
            return _observable.Subscribe(new DelegateObserver<TIn>(v =>
            {
                observer.OnNext(_map(v));
            }, observer.OnCompleted, observer.OnError));
        }
    }
}
