/*
 * Sample executor that reports progress from 0 to 100 in steps of one, pausing 200 ms per step, so
 * a full run takes about 20 seconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Kingdee.BOS.Cache;

namespace Kingdee.BOS.Computing
{
    public class DemoExecutor : IComputeTaskExecutor
    {
        public void Execute(ComputeContext ctx)
        {
            Console.WriteLine("[Executor:{0:###}] {1}", ctx.Task.ComputeId, ctx.Task.Title);

            for (int i = 0; i < 101; i ++)
            {
                // CancelTask throws once cancellation is requested, which ends the loop early.
                if (ctx.IsCancelled)
                {
                    ctx.CancelTask();
                }

                ctx.UpdateProgress(i);

                Thread.Sleep(200);

                Console.WriteLine("{0} - {1}%", ctx.Task.ComputeId, i);

            } 
        }
    }
}
