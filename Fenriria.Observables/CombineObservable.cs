/*
 * Combines same-typed observables into one that sends an array of each source's latest value,
 * indexed by argument position, whenever any source emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenriria.Observables
{
    public class CombineObservable<T> : IObservable<T[]>
    {
        private readonly IObservable<T>[] _sources;
        private readonly T[] _values;

        public CombineObservable(params IObservable<T>[] sources)
        {
            _sources = sources;
            // Slots start at default(T): with sources A and B, A emitting 1 then B emitting 2
            // sends [1, default] then [1, 2].
            _values = new T[sources.Length];
        }

        public IDisposable Subscribe(IObserver<T[]> observer)
        {
            // ToList subscribes every source immediately because Select is lazy; every subscriber
            // shares and receives this same _values array.
            return new ListDisposable(_sources.Select((x, i) => x.Subscribe(new DelegateObserver<T>(v =>
            {
                _values[i] = v;
                observer.OnNext(_values);
            }))).ToList());
        }

        private record ListDisposable(List<IDisposable> Disposables) : IDisposable
        {
            public void Dispose()
            {
                Disposables.ForEach(d => d.Dispose());
            }
        }
    }
}
