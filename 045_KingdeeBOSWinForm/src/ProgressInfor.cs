/*
 * Holds a progress message and value and pushes each update to subscribers. SetProgress stores
 * whichever arguments are supplied and then raises MessageChanged with a copy of both current
 * values. MaxPrg starts at 100 and is not checked against Progress.
 */
using System;

namespace Kingdee.BOS.WinForm
{
    /// <summary>
    /// 进度条数据传输
    /// </summary>
    public class ProgressInfor
    {
        /// <summary>
        /// 进度条PRG
        /// </summary>
        public ProgressInfor()
        {
            this.MaxPrg = 100;
        }

        /// <summary>
        /// 设置进度条信息
        /// </summary>
        public void SetProgress(string msg)
        {
            // -1 tells the two-argument overload to keep the current progress. SetProgress("x")
            // binds here because an exact argument count beats an optional parameter.
            this.SetProgress(msg, -1);
        }

        /// <summary>
        /// 设置进度条信息
        /// </summary>
        public void SetProgress(string msg, int prg = -1)
        {
            // A null message keeps the old one, so SetProgress(null, 40) updates only the progress
            // yet still raises the event.
            if (msg != null)
            {
                this.Message = msg;
            }

            if (prg > -1)
            {
                this.Progress = prg;
            }

            // The event fires even when nothing changed, and handlers run synchronously on the
            // caller's thread.
            if (cb != null)
            {
                cb(this, new ProgressInforEventArg() { Message = this.Message, Progress = this.Progress });
            }

        }

        /// <summary>
        /// 进度条显示信息
        /// </summary>
        public String Message { get; set; }

        /// <summary>
        /// 进度条进度值
        /// </summary>
        public Int32 Progress { get; set; }

        /// <summary>
        /// 进度条值上限
        /// </summary>
        public Int32 MaxPrg { get; set; }

        /// <summary>
        /// 进度条
        /// </summary>
        public event EventHandler<ProgressInforEventArg> MessageChanged
        {
            add { cb += value; }
            remove { cb -= value; }
        }

        EventHandler<ProgressInforEventArg> cb;

    }

    /// <summary>
    /// 进度条传递参数事件类
    /// </summary>
    public class ProgressInforEventArg : EventArgs
    {
        /// <summary>
        /// 显示信息
        /// </summary>
        public String Message { get; set; }

        /// <summary>
        /// 进度
        /// </summary>
        public Int32 Progress { get; set; }
    }
}
