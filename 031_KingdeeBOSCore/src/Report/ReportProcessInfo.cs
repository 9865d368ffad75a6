using System;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 进度条
    /// </summary>
    [Serializable]
    public class ReportProcessInfo
    {
        /// <summary>
        /// 是否需要显示进度条
        /// </summary>
        public bool IsShowProcess { get; set; }
        /// <summary>
        /// 进度值
        /// </summary>
        public int ProcessValue { get; set; }
        /// <summary>
        /// 提示信息
        /// </summary>
        public string ProcessTips { get; set; }
        /// <summary>
        /// 完成
        /// </summary>
        public bool IsFinish { get; set; }
        /// <summary>
        /// 完成时调用
        /// </summary>
        public void Finish()
        {
            this.ProcessValue = 0;
            this.ProcessTips = string.Empty;
            this.IsFinish = true;
        }
    }
}
