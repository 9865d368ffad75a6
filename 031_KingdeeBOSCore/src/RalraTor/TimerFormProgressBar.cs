/*
 * Mirrors a RalraTorProgressBar onto a form's progress bar. Each GetCurrent call forwards the
 * value and description to FormViewProgressBar. Start runs a background task that polls GetCurrent
 * every two seconds until the bar reports it has ended or MaxTimeOut, one hour by default, has
 * passed.
 */
using System;
using System.Threading.Tasks;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 为进度条做的适配器
    /// </summary>
    public class TimerFormProgressBar : RalraTorProgressBar
    {
        /// <summary>
        /// 是不是已经开始了
        /// </summary>
        private bool _isStrated = false;
        /// <summary>
        /// 表单的进度条
        /// </summary>
        public IFormViewProgressBar FormViewProgressBar { get; set; }

        /// <summary>
        /// 最大超时等待时间
        /// </summary>
        public TimeSpan MaxTimeOut { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formViewProgressBar">表单的进度条</param>
        /// <param name="percent">进度值</param>
        /// <param name="desc">描述</param>
        public TimerFormProgressBar(IFormViewProgressBar formViewProgressBar, int percent, string desc) : base(percent, desc)
        {
            this.MaxTimeOut = new TimeSpan(1, 0, 0);
            this.FormViewProgressBar = formViewProgressBar;
        }

        /// <summary>
        /// 获取当前进度
        /// </summary>
        /// <returns>进度数据对象</returns>
        public override RalraTorProgress GetCurrent()
        {
            // The form is updated only when both the form bar and the base result are non-null.
            // The result is returned either way.
            RalraTorProgress kdProgress = base.GetCurrent();
            //更新表单进度
            if (FormViewProgressBar != null && kdProgress!=null)
            {
                FormViewProgressBar.SetProgress(kdProgress.Value, kdProgress.Desc);
            }
            return kdProgress;
        }

        /// <summary>
        /// Calls after the first one return immediately.
        /// </summary>
        public void Start()
        {
            //防止重复调用
            if (_isStrated)
            {
                return;
            }
            _isStrated = true;
            Task task = new Task(() =>
            {
                try
                {
                    StartGetCurrentValue();
                }
                catch (Exception ex)
                {
                    // On any polling exception, the error is logged and the bar is ended.
                    Logger.Error("BAS", "", ex);
                    base.End();
                }
            });
            task.Start();
        }

        public void StartGetCurrentValue()
        {
            // The deadline counts from when polling starts. Once it passes, End is called and
            // GetCurrent runs once more so the form shows the ended state.
            DateTime currTime = DateTime.Now;
            while (true)
            {
                GetCurrent();
                //超过最大时间则强制结束
                if (currTime.Add(this.MaxTimeOut) < DateTime.Now)
                {
                    this.End();
                    this.GetCurrent();
                    return;
                }
                //如果任务完成
                if (this.IsEnd())
                {
                    //不需要做处理，只做退出循环处理
                    return;
                }
                else
                {
                    // Two-second pause between polls. It blocks the task's thread, not the thread
                    // that called Start.
                    System.Threading.Thread.Sleep(2000);
                }
            }
        }
    }
}
