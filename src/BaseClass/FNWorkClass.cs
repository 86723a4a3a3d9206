/*
 * Runs queued callbacks on dedicated STA threads that belong to a ThreadManager pool. AddWorker
 * counts a thread into pool.activeThreads before starting it. Each thread's Loop takes WorkItem
 * objects from pool.workItems, brackets each callback with the pool's job events, and routes
 * exceptions to OnErrorEvent. A worker ends in one of two ways: the queue stays empty after one
 * wait of threadTimeout, or the pool has more active threads than MaxThreads. Its count is removed
 * in finally either way.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace D224.BaseClass
{
    /// <summary>
    /// 线程安全
    /// </summary>
    internal class WorkItem
    {
        public Object parameter;
        public WaitCallback callback;

        public WorkItem(WaitCallback callback, Object state)
        {
            this.parameter = state;
            this.callback = callback;
        }
    }

    /// <summary>
    /// 工作线程
    /// </summary>
    internal class WorkThread
    {
        private ThreadManager pool;

        internal WorkThread(ThreadManager pool)
        {
            this.pool = pool;
        }
        /// <summary>
        /// 添加工作线程
        /// </summary>
        /// <param name="pool"></param>
        public static void AddWorker(ThreadManager pool)
        {
           // The count is raised before the thread starts, so activeThreads already includes this
           // worker when Loop runs, and Loop's finally balances it.
           Interlocked.Increment(ref pool.activeThreads);  //线程安全的增减操作
            WorkThread worker = new WorkThread(pool);
            Thread t = new Thread(new ThreadStart(worker.Loop));
            // STA lets callbacks use COM or Windows Forms objects that need a single-threaded
            // apartment.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// 算是线程池实现中很关键的线程执行体了
        /// </summary>
        private void Loop()
        {
            try
            {
                pool.ThreadStartedEvent();



                while (true)
                {
                    WorkItem job = null;
                    //从工作队列中取出工作项并执行。
                    //取空时会引发异常，此时等待超时后再取一次，仍取不到则退出
                    try
                    {
                        job = (WorkItem)pool.workItems.Pop();
                    }
                    catch
                    {
                        // If this second Pop also throws, the exception escapes to the outer catch
                        // and ends the loop, just as a null job does.
                        Thread.Sleep(pool.threadTimeout);
                        job = (WorkItem)pool.workItems.Pop();
                        if (job == null)
                        {
                            break;
                        }
                    }

                    try
                    {
                        //调用线程队列资源管理事件
                        pool.JobStartedEvent(job.parameter);
                        job.callback(job.parameter);
                        pool.JobFinishedEvent(job.parameter);
                    }
                    catch (Exception error)
                    {
                        try
                        {
                            // If the error handler itself throws, the exception leaves this catch
                            // and the outer catch ends the worker.
                            pool.OnErrorEvent(error);
                        }
                        catch (Exception e) { throw e; }
                    }

                    //工作线程数量超过了MaxThreads这条工作线程就退出工作项执行
                    if (pool.activeThreads > pool.MaxThreads) return;
                }
            }
            catch { }
            finally { Interlocked.Decrement(ref pool.activeThreads); }
            // Reached only after break or an escaped exception. A worker that leaves through the
            // MaxThreads return skips both ThreadFinishedEvent and IdleEvent, because the finally
            // runs and the method returns.
            pool.ThreadFinishedEvent();
            if (pool.activeThreads == 0) pool.IdleEvent(); //线程列队资源控制
        }

    }
}
