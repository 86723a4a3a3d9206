/*
 * Checks ThreadManager. Queued items run on worker threads, each raising JobStarted and
 * JobFinished with its own state. The tests wait on Idle before checking what ran, and an item
 * that throws passes its exception to OnError.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using D224.BaseClass;
using Xunit;

namespace D224.Tests
{
    public class ThreadManagerTests
    {
        [Fact]
        public void QueuedItems_RunOnWorkers_WithBothJobEvents_ThenIdle()
        {
            // With at most two workers for five items, some items must wait in the queue before
            // they run.
            ThreadManager pool = new ThreadManager { MaxThreads = 2, threadTimeout = 50 };
            ConcurrentBag<object> ran = new ConcurrentBag<object>(), started = new ConcurrentBag<object>(), finished = new ConcurrentBag<object>();
            ManualResetEvent idle = new ManualResetEvent(false);
            pool.JobStarted += started.Add;
            pool.JobFinished += finished.Add;
            pool.Idle += () => idle.Set();
            for (int i = 0; i < 5; i++)
            {
                pool.QueueUserWorkItem(ran.Add, i);
            }
            // Idle must fire within 5 s, or the test fails before it checks anything else.
            Assert.True(idle.WaitOne(5000));
            // Bags keep no order, so each is sorted before being compared with 0 to 4.
            Assert.Equal(new object[] { 0, 1, 2, 3, 4 }, ran.OrderBy(o => o));
            Assert.Equal(new object[] { 0, 1, 2, 3, 4 }, started.OrderBy(o => o));
            Assert.Equal(new object[] { 0, 1, 2, 3, 4 }, finished.OrderBy(o => o));
        }

        [Fact]
        public void ItemThatThrows_ReachesOnError()
        {
            ThreadManager pool = new ThreadManager { threadTimeout = 50 };
            Exception caught = null;
            ManualResetEvent idle = new ManualResetEvent(false);
            // The handler only records the exception and returns true; the exception's message is
            // the item's state, "boom".
            pool.OnError += e => { caught = e; return true; };
            pool.Idle += () => idle.Set();
            pool.QueueUserWorkItem(s => { throw new InvalidOperationException((string)s); }, "boom");
            Assert.True(idle.WaitOne(5000));
            Assert.Equal("boom", caught.Message);
        }
    }
}
