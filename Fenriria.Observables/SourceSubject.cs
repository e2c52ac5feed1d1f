using System;
using System.Diagnostics.CodeAnalysis;

namespace Fenriria.Observables
{

    /// <summary>
    /// A subject that provides additional <see cref="SetSource"/> method that allows you to set a different observable to act as a source
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SourceSubject<T> : IObservable<T>
    {
        private readonly Subject<T> _internalSubject = new();
        private IDisposable? _externalSubscription;

        /// <summary>
        ///  Setup a new external source and disposes subscription to the old one.
        /// </summary>
        /// <param name="source"></param>
        public void SetSource(IObservable<T> source)
        {
            // The old subscription is dropped first so a stale source cannot keep writing values
            // after the switch.
            _externalSubscription?.Dispose();
            // A source that completes inside its own Subscribe runs the dispose-and-null step
            // before this assignment, which then stores the returned subscription anyway.
            _externalSubscription = source.Subscribe(new DelegateObserver<T>(n =>
            {
                // Setting Current notifies every subscriber, so each source value is re-broadcast.
                _internalSubject.Current = n;
            }, 
            () =>
            {
                _internalSubject.Complete();
                _externalSubscription?.Dispose();
                _externalSubscription = null;
            },
            ex =>
            {
                // The subscription is kept on error, so the source stays attached until the next
                // SetSource call.
                _internalSubject.SetError(ex);
            }));
        }


        /// <inheritdoc />
        public IDisposable Subscribe(IObserver<T> observer) => _internalSubject.Subscribe(observer);
        
        /// <inheritdoc cref="Subject{T}.Current"></inheritdoc>
        public T Current { [return: MaybeNull] get => _internalSubject.Current; set => _internalSubject.Current = value; }
    }
    
}
