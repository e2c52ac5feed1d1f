/*
 * Tests for the shared helpers: CommonThread's hand-off to the main thread and its waiting, the
 * date and number converters, the Log hooks with Try, and small extension helpers. The Log and
 * CommonThread hooks are static and these tests replace them, which is why the Log test clears its
 * handlers in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Fenriria.Lib.Common;
using Xunit;

namespace Fenriria.Tests
{
    public class CommonTests
    {
        [Fact]
        public void RunHandsSynchronizeToTheMainThreadAndWaitForWaits()
        {
            var mainThread = Thread.CurrentThread.ManagedThreadId;
            var queue = new System.Collections.Concurrent.BlockingCollection<Action>();
            // The hook queues the delegate for the loop below and blocks until that loop has run
            // it, so Synchronize inside the worker cannot return before the main thread has run
            // the action.
            CommonThread.OnInvokeOnMainThread = d => { var done = new ManualResetEventSlim(); queue.Add(() => { try { d.DynamicInvoke(); } finally { done.Set(); } }); done.Wait(); };
            int syncThread = 0;
            // Run starts a worker whose only work is to hand the assignment to the main thread
            // through Synchronize.
            var worker = CommonThread.Run(() => CommonThread.Synchronize(() => syncThread = Thread.CurrentThread.ManagedThreadId));
            // The main thread runs what is handed to it until the worker is done.
            while (!worker.Join(0))
                if (queue.TryTake(out var action, 20))
                    try { action(); } catch { }
            // Passing here shows that the action ran on the thread that drained the queue, not on
            // the worker.
            Assert.Equal(mainThread, syncThread);
            Assert.True(worker.Finished);

            // The body checks Terminated every 10 ms, so Join can only return true within five
            // seconds if Stop makes Terminated true.
            var stopped = new CommonThread(t => { while (!t.Terminated) Thread.Sleep(10); });
            stopped.Stop();
            Assert.True(stopped.Join(5000));
        }

        [Fact]
        public void WaitForRightAfterStartWaitsForTheWorkerAndSafeWaitForSeesItDone()
        {
            // Twenty rounds run Start followed at once by WaitFor, including rounds where the
            // worker may not have begun running yet.
            for (int i = 0; i < 20; i++)
            {
                var worker = new CommonThread(t => Thread.Sleep(20), true);
                worker.Start();
                worker.WaitFor(5000);
                Assert.True(worker.Finished);
                Assert.True(worker.SafeWaitFor());
            }
        }

        [Fact]
        public void InfiniteWaitForOnTheMainThreadKeepsSynchronizing()
        {
            // A new domain makes this thread the first to touch CommonThread, so it is the main thread.
            var domain = AppDomain.CreateDomain("main", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            // The callback runs inside the new domain, and the domain is unloaded even when the
            // callback throws.
            try { domain.DoCallBack(WaitOnMainThread); }
            finally { AppDomain.Unload(domain); }
        }

        private static void WaitOnMainThread()
        {
            int calls = 0;
            // The hook runs each delegate directly and counts the calls, so the count shows
            // whether the hook was used at all.
            CommonThread.OnInvokeOnMainThread = d => { calls++; d.DynamicInvoke(); };
            // The worker only sleeps and never calls Synchronize, so a nonzero count can only come
            // from WaitFor itself using the hook while it blocks on the main thread.
            CommonThread.Run(() => Thread.Sleep(800)).WaitFor();
            if (calls == 0)
                throw new Exception("WaitFor did not synchronize while waiting on the main thread");
        }

        [Fact]
        public void DateToolsConvert()
        {
            var d = new DateTime(2023, 4, 5, 14, 5, 9, 123);
            Assert.Equal(20230405, d.DateToInt());
            Assert.Equal(d.Date, 20230405.IntToDate());
            // Month 13 is not a valid date, so the result is DateTime.MinValue and no exception is
            // raised.
            Assert.Equal(DateTime.MinValue, 20231305.IntToDate());
            // The six-digit 230405 is read as 2023-04-05.
            Assert.Equal(new DateTime(2023, 4, 5), 230405.IntToDate());
            // 20230405 becomes 5042023: day 05, month 04, year 2023, with the leading zero lost
            // because the result is an int.
            Assert.Equal(5042023, 20230405.DateToReverseDate());
            Assert.Equal(20230405, 5042023.ReverseDateToDate());
            // Only hours, minutes and seconds count here: 14:05:09.123 gives 140509.
            Assert.Equal(140509, d.TimeToInt());
            Assert.Equal("2023-04-05 14:05:09", d.DateTimeToDINDateTime());
            Assert.Equal(new DateTime(2023, 4, 5, 14, 5, 9), "2023-04-05 14:05:09".DINDateTimeToDateTime());
            // A date without a time part is not accepted and gives DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, "2023-04-05".DINDateTimeToDateTime());
            Assert.Equal("14:05:09,123", d.TimeToPreciseLogStr());
        }

        [Fact]
        public void ConverterIgnoresTheCurrentCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // German formatting uses a decimal comma, so the point in the expected texts shows
            // that the converters ignore the thread culture.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("1.5", 1.5.DoubleToString());
                Assert.Equal(2.25, "2.25".StringToDouble());
                Assert.Equal("3.5 x", Converter.Format("{0} x", 3.5));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void LogHooksAndTryReachTheHandlers()
        {
            var seen = new List<string>();
            Log.OnError = (s, t) => seen.Add("E " + t);
            Log.OnHint = (s, t) => seen.Add("H " + t);
            Log.OnHandleException = (s, ex, p) => seen.Add("X " + ex.Message);
            try
            {
                // With arguments, the text is formatted first: "a {0}" with 1 reaches the hook as
                // "a 1".
                Log.Error(this, "a {0}", 1);
                // Without arguments the placeholder is passed through literally, as "b {0}".
                Log.Hint(this, "b {0}");
                // Try.Log catches the exception and passes it to OnHandleException instead of
                // rethrowing it.
                Try.Log(this, () => throw new InvalidOperationException("boom"));
                // A hook that throws does not escape Log.Hint; its exception reaches
                // OnHandleException as "X hook failed".
                Log.OnHint = (s, t) => throw new Exception("hook failed");
                Log.Hint(this, "c");
            }
            finally { Log.RemoveHandler(); }
            Assert.Equal(new[] { "E a 1", "H b {0}", "X boom", "X hook failed" }, seen);
        }

        [Fact]
        public void ExtensionHelpers()
        {
            // In accepts both a params list and an array.
            Assert.True(3.In(1, 3, 5));
            Assert.False(4.In(new[] { 1, 3 }));
            // True because one of the candidates, "cd", occurs in the text.
            Assert.True("abcdef".InContains("x", "cd"));
            Assert.Equal(7, "7".ToIntDef(-1));
            Assert.Equal(-1, "x".ToIntDef(-1));
            // MinMax clamps into the range: 12 with the range 0 to 10 gives 10.
            Assert.Equal(10, 12.MinMax(0, 10));
            Assert.Equal("def", "abcdef".RightStr(3));
            // Substring(start, separator) stops before the separator; with no separator it takes
            // the rest, as the next line shows.
            Assert.Equal("cd", "abcd;ef".Substring(2, ";"));
            Assert.Equal("cdef", "abcdef".Substring(2, ";"));
            var values = new Dictionary<int, string>();
            // The property forwards reads and writes to the two delegates, here backed by a
            // dictionary.
            var prop = new Indexed1Property<int, string>(i => values[i], (i, v) => values[i] = v);
            prop[2] = "two";
            Assert.Equal("two", prop[2]);
            // A null getter is refused when the property is built, not when it is first used.
            Assert.Throws<ArgumentNullException>(() => new Indexed1Property<int, string>(null, (i, v) => { }));
        }
    }
}
