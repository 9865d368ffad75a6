/*
 * Wraps an action, its argument, an optional context and a completion callback so they can be
 * queued on MainWorker as one unit. The constructor used decides which delegate is set. Start
 * queues Do and DoCallBack, and uses the context overload of QuequeTask only when Context is
 * non-null. DoCallBack passes the AsynResult on to Callback when one was given, and both methods
 * are virtual so subclasses can change them.
 */
using System;

namespace Kingdee.BOS.KDThread
{
    public class MainWorkerQueueTask<T>
    {
        public Action<T> DoAction { get; private set; }

        public Action<Context,T> DoActionByContext { get; private set; }

        public Action<AsynResult> Callback { get; private set; }

        public Context Context { get; private set; }

        public T DoActionParameter { get; private set; }

        public MainWorkerQueueTask(Action<T> doAction, T doActionParameter, Action<AsynResult> callback)
        {
            DoAction = doAction;
            Callback = callback;
            DoActionParameter = doActionParameter;
        }

        public MainWorkerQueueTask(Context ctx, Action<Context, T> doAction, T doActionParameter, Action<AsynResult> callback)
        {
            Context = ctx;
            DoActionByContext = doAction;
            Callback = callback;
            DoActionParameter = doActionParameter;
        }

        public void Start()
        {
            if (Context != null)
            {
                MainWorker.QuequeTask(Context, Do, DoCallBack);
            }
            else
            {
                MainWorker.QuequeTask(Do, DoCallBack);
            }
        }

        /// <summary>
        /// Runs whichever delegate was set. Each constructor sets only one of them, so only one
        /// runs.
        /// </summary>
        protected virtual void Do()
        {
            if (DoAction != null)
            {
                DoAction.Invoke(DoActionParameter);
            }

            if (DoActionByContext != null)
            {
                DoActionByContext.Invoke(Context, DoActionParameter);
            }
        }

        protected virtual void DoCallBack(AsynResult asynResult)
        {
            if (Callback != null)
            {
                Callback.Invoke(asynResult);
            }
        }
    }
}
