/*
 * Runs a delegate with its argument on the MainWorker queue so the caller does not wait for it.
 * The constructor fixes the name, context and action. Start queues Run, which calls the action
 * with Data, and CallBack, which receives the result. A caller-set CallBackAction takes over
 * result handling; otherwise only a failure is logged, with Data serialized as JSON.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using System;

namespace Kingdee.BOS.App.MessageCenter.Task
{
    /// <summary>
    /// 消息异步任务执行
    /// 后台运行，不影响主流程
    /// 任务结束时评估
    /// </summary>
    public class MessageAsyncTask
    {
        /// <summary>
        /// 任务名称
        /// </summary>
        public string Name { get; set; }



        /// <summary>
        /// 数据中心上下文
        /// </summary>
        public Context Context { get; private set; }


        /// <summary>
        /// 任务委托
        /// </summary>
        public Action<object> Action { get; private set; }

        /// <summary>
        /// 回调委托
        /// </summary>
        public Action<object, AsynResult> CallBackAction { get; set; }


        /// <summary>
        /// 任务委托参数
        /// </summary>
        public object Data { get; set; }

        public MessageAsyncTask(string name, Context ctx, Action<object> action, object obj)
        {
            // Name, context and action are required; Data may be null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            this.Name = name;
            Context = ctx;
            this.Action = action;
            this.Data = obj;
        }



        public void Start()
        {
            MainWorker.QuequeTask(this.Context, Run, CallBack);
        }

        /// <summary>
        /// Virtual, as is CallBack, so a subclass can replace how the task runs or how its result
        /// is handled.
        /// </summary>
        protected virtual void Run()
        {
            if (this.Action != null)
            {
                this.Action(this.Data);
            }
        }

        /// <summary>
        /// 任务执行结果
        /// </summary>
        /// <param name="asynResult"></param>
        protected virtual void CallBack(AsynResult asynResult)
        {
            // When CallBackAction is set, exceptions are not logged here; the delegate receives
            // Data and the result and must handle both itself.
            if (CallBackAction != null)
            {
                CallBackAction(this.Data, asynResult);
            }
            else
            {
                if (asynResult.Exception != null)
                {
                    //执行异常 记录日志
                    string json = string.Empty;
                    if (this.Data != null)
                    {
                        // Data is serialized only for the log message; with null Data the paras
                        // part stays empty.
                        json = KDObjectConverter.SerializeObject(this.Data);
                    }
                    LogHelper.Error(asynResult.Exception, "the message async task run is eorr.name:{0},paras:{1}", this.Name, json);

                }
            }

        }

    }
}
