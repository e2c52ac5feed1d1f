using System;

namespace Fenriria.Observables
{
    public static class ObservableExtensions
    {
        /// <summary>
        ///     Map observable's notification using a method function
        /// </summary>
        /// <param name="source"></param>
        /// <param name="map"></param>
        /// <typeparam name="TIn"></typeparam>
        /// <typeparam name="TOut"></typeparam>
        /// <returns></returns>
        public static IObservable<TOut> Map<TIn, TOut>(this IObservable<TIn> source, Func<TIn, TOut> map)
        {
            // Nothing is subscribed here; the source is subscribed anew each time the result is
            // subscribed.
            return new MappedObservable<TIn, TOut>(map, source);
        }

        /// <summary>
        ///  Combine multiple observables into a single multi value observable. A message with the latest
        /// values is sent whenever any of the source observables sends a notification.
        /// </summary>
        /// <param name="other"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static IObservable<T[]> Combine<T>(params IObservable<T>[] other)
        {
            // Every returned array is the same instance, so callers that keep one must copy it
            // first.
            return new CombineObservable<T>(other);
        }
    }
}
