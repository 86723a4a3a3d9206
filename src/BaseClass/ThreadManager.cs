using System;
using System.Collections;
using System.Threading;

namespace D224.BaseClass
{
    /// <summary>
    /// 线程池管理：工作项队列和工作线程
    /// Worker pool: queues work items and starts WorkThread workers to run them.
    /// </summary>
    public class ThreadManager
    {
        #region 工作成员
        /// <summary>
        /// 正在运行的工作线程数 (number of running workers)
        /// </summary>
        internal int activeThreads = 0;

        /// <summary>
        /// 工作项队列，取空时Pop抛出异常 (work items; Pop throws when empty)
        /// </summary>
        internal Stack workItems = Stack.Synchronized(new Stack());

        /// <summary>
        /// 取空后的等待时间，单位毫秒 (wait after an empty Pop, in ms)
        /// </summary>
        public int threadTimeout = 1000;

        /// <summary>
        /// 最大工作线程数 (most workers at once)
        /// </summary>
        public int MaxThreads = 5;
        #endregion

        #region 事件
        public event ThreadActivationCallback ThreadStarted;
        public event ThreadActivationCallback ThreadFinished;
        public event ThreadActivationCallback Idle;
        public event JobFinishCallback JobStarted;
        public event JobFinishCallback JobFinished;
        public event OnErrorCallback OnError;

        internal void ThreadStartedEvent()
        {
            if (ThreadStarted != null) ThreadStarted();
        }

        internal void ThreadFinishedEvent()
        {
            if (ThreadFinished != null) ThreadFinished();
        }

        internal void IdleEvent()
        {
            if (Idle != null) Idle();
        }

        internal void JobStartedEvent(object state)
        {
            if (JobStarted != null) JobStarted(state);
        }

        internal void JobFinishedEvent(object state)
        {
            if (JobFinished != null) JobFinished(state);
        }

        internal void OnErrorEvent(Exception exc)
        {
            if (OnError != null) OnError(exc);
        }
        #endregion

        /// <summary>
        /// 添加工作项，工作线程不足MaxThreads时添加工作线程
        /// Queues a work item, and adds a worker while fewer than MaxThreads run.
        /// </summary>
        public void QueueUserWorkItem(WaitCallback callback, object state)
        {
            workItems.Push(new WorkItem(callback, state));
            if (activeThreads < MaxThreads)
            {
                WorkThread.AddWorker(this);
            }
        }
    }
}
