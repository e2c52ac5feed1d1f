/*
 * Tests the observables: a Subject telling its subscribers about values, errors and completion,
 * subscriptions being disposed, Map and Combine chains, and a SourceSubject switching between
 * sources. The assembly attribute below turns off parallel test runs for the whole test assembly,
 * so tests that replace static hooks do not run at the same time.
 */
using System;
using System.Collections.Generic;
using Fenriria.Observables;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fenriria.Tests
{
    public class ObservablesTests
    {
        [Fact]
        public void SubjectPublishesToItsSubscribers()
        {
            var subject = new Subject<int>();
            var seen = new List<string>();
            // A new subscriber is told the current value at once, which is why "n0" comes first.
            var sub = subject.Subscribe(new DelegateObserver<int>(v => seen.Add("n" + v), () => seen.Add("c"), e => seen.Add("e " + e.Message)));
            subject.Current = 5;
            subject.SetError(new Exception("x"));
            subject.Complete();
            sub.Dispose();
            // After the subscription is disposed, a new value still updates Current but reaches no
            // observer.
            subject.Current = 6;
            Assert.Equal(new[] { "n0", "n5", "e x", "c" }, seen);
            Assert.Equal(6, subject.Current);
        }

        [Fact]
        public void DisposingOneOfTwoEqualSubscriptionsTwiceKeepsTheOther()
        {
            var subject = new Subject<int>();
            var seen = new List<int>();
            var observer = new DelegateObserver<int>(seen.Add);
            var first = subject.Subscribe(observer);
            // The same observer is subscribed a second time as a separate subscription.
            subject.Subscribe(observer);
            first.Dispose();
            // Disposing the same subscription twice removes only that one subscription.
            first.Dispose();
            seen.Clear();
            subject.Current = 3;
            Assert.Equal(new[] { 3 }, seen);
        }

        [Fact]
        public void MapCombineAndSourceSubject()
        {
            var a = new Subject<int>();
            var b = new Subject<int>();
            var sums = new List<int>();
            // Combine emits the latest value of each source; after a is 2, mapped to 20, and b is
            // 3, the sum is 23.
            ObservableExtensions.Combine(a.Map(v => v * 10), b).Subscribe(new DelegateObserver<int[]>(arr => sums.Add(arr[0] + arr[1])));
            a.Current = 2;
            b.Current = 3;
            Assert.Equal(23, sums[sums.Count - 1]);

            var switching = new SourceSubject<int>();
            var seen = new List<int>();
            switching.Subscribe(new DelegateObserver<int>(seen.Add));
            switching.SetSource(a);
            // Setting a new source drops the old one, so later values from a are not forwarded.
            switching.SetSource(b);
            a.Current = 100;
            b.Current = 7;
            Assert.DoesNotContain(100, seen);
            Assert.Equal(7, switching.Current);
        }
    }
}
