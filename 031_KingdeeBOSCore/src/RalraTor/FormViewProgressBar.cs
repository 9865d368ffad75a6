/*
 * Keeps a progress value and description for a form's progress bar control and reports them when
 * the form queries progress. Start marks the bar as running at 1, SetProgress updates value and
 * text, and OnQueryProgressValue copies both into the event args and calls End once the value
 * reaches 100, which clears the running flag. ProgressBar may be null, in which case only the
 * value and text change.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 界面进度条（表单）
    /// </summary>
    public class FormViewProgressBar : IFormViewProgressBar
    {
        /// <summary>
        /// Running flag; only Start sets it and only End clears it.
        /// </summary>
        private bool _isStart;
        /// <summary>
        /// 进度条值
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 进度条描述
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 进度条控件对象
        /// </summary>
        public ProgressBar ProgressBar { get; set; }

        public FormViewProgressBar(ProgressBar progressBar) 
        { 
            this.ProgressBar = progressBar;
            _isStart = false;
        }


        /// <summary>
        /// 清理
        /// </summary>
        public void Clear() 
        {
            // Clear resets value and text but leaves the running flag as it was.
            this.Value = 0;
            this.Desc = string.Empty;
        }

        /// <summary>初始化</summary>
        public void Start()
        {
            this.Value = 1;
            this.Desc = string.Empty;
            _isStart = true;
        }

        /// <summary>是否正在运行中</summary>
        public bool IsStart() 
        {
            return _isStart;
        }

        /// <summary>
        ///  设置进度值和描述
        /// </summary>
        public void SetProgress(int processRateValue, string title)
        {
            this.Value = processRateValue;
            this.Desc = title;
        }

        /// <summary>隐藏进度条</summary>
        public void HideProgressBar() 
        {
            if (ProgressBar != null) 
            {
                ProgressBar.Visible = false;
            }

            // Value 100 makes the next progress query call End.
            this.Value = 100;
        }
        /// <summary>显示进度条</summary>
        public void ShowProgressBar() 
        {
            if (ProgressBar != null)
            {
                // Starts the control at 1 without changing Value or Desc.
                ProgressBar.Start(1);
            }
        }

        /// <summary>显示进度条</summary>
        public void ShowProgressBar(string desc, int processRateValue = 10)
        {
            if (ProgressBar != null) 
            {
                ProgressBar.Start(processRateValue);
            }

            this.Value = processRateValue;
            this.Desc = desc;
        }


        /// <summary>
        /// 查询进度（进度完成时调用End后将不在有值）
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            e.Value = Value;
            e.Caption = Desc;
            // A value set above 100 also ends the bar, but is reported to the form unchanged.
            if (e.Value >= 100) 
            {
                this.End();
            }
        }

        public void End() 
        {
            this.Value = 100;
            _isStart = false;
        }
    }
}
