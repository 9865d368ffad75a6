/*
 * Throttles a handler: callers poll Call, and Handle runs only after a deadline that starts one
 * TimeSpan after construction and moves one TimeSpan ahead each time it fires. Handle can run
 * inline or be queued on MainWorker, where failures are logged instead of thrown.
 */
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.App.MessageCenter
{
    public class TimerHandler
    {
        protected TimeSpan TimeSpan;
        public event Action Handle;
        private bool IsCallFalg = false;
        public string Tag { get; private set; }

        protected DateTime _refreshTime = DateTime.Now;

        public TimerHandler(string tag, TimeSpan timeSpan)
        {
            this.Tag = tag;
            _refreshTime = DateTime.Now.Add(timeSpan);
            this.TimeSpan = timeSpan;
        }

        public bool IsTimeOut()
        {
            if (_refreshTime < DateTime.Now)
            {
                return true;
            }
            return false;
        }
        public void Next()
        {
            _refreshTime = DateTime.Now.Add(this.TimeSpan);
        }


        public void Call(bool isAsync = false)
        {
            if (IsCallFalg)
            {
                return;
            }
            // Example: a 30-second span created at time t makes calls before t+30s return here;
            // the first later call fires and sets the next deadline 30 seconds after that call.
            if (!IsTimeOut())
            {
                return;
            }

            // The deadline moves before the handler runs, so calls made during a long handler
            // return at the due check.
            Next();
            if (IsCallFalg)
            {
                return;
            }
            IsCallFalg = true;
            try
            {
            if (!isAsync)
            {
                if (Handle != null)
                {
                    Handle();
                }
            }
            else
            {
               
                MainWorker.QuequeTask(() =>
                {
                    if (Handle != null)
                    {
                        Handle();
                    }

                },(r)=>
                {
                    if (r.Exception != null)
                    {
                        Logger.Error("BAS", string.Format("timer hanler call is error.tag:{0}",Tag), r.Exception);
                    }
                });
            }

            }
            finally
            {
                // In async mode this runs once the handler is queued; an inline handler's
                // exception still reaches the caller after the flag is cleared.
                IsCallFalg = false;
            }

        }

    }
}
