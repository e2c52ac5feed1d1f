/*
 * Adapts delegates to IObserver<T>: values go to a required callback, while the completion and
 * error callbacks are optional and skipped when null.
 */
using System;

namespace  Fenriria.Observables
{
    public class DelegateObserver<T> : IObserver<T>
    {
        public DelegateObserver(Action<T> onNext, Action? onComplete = null, Action<Exception>? onFailure = null)
        {
            OnNext = onNext ?? throw new ArgumentNullException(nameof(onNext));
            OnComplete = onComplete;
            OnFailure = onFailure;
        }

        public Action<T> OnNext { get; }
        public Action? OnComplete { get; }
        public Action<Exception>? OnFailure { get; }

        public void OnCompleted()
        {
            OnComplete?.Invoke();
        }

        public void OnError(Exception error)
        {
            OnFailure?.Invoke(error);
        }

        /// <summary>
        /// Explicit implementation, because the public OnNext name is taken by the callback
        /// property.
        /// </summary>
        void IObserver<T>.OnNext(T value)
        {
            OnNext(value);
        }
    }
}
