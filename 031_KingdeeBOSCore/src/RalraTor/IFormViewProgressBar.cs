using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// Progress bar operations for a form view. Start, End and IsStart track whether a run is in
    /// progress.
    /// </summary>
    public interface IFormViewProgressBar
    {
        /// <summary>
        /// 清空数据
        /// </summary>
        void Clear();

        /// <summary>
        /// 隐藏进度条
        /// </summary>
        void HideProgressBar();

        /// <summary>
        /// Parameterless overload; the other overload also takes a message and a record count per
        /// progress step, which defaults to 10.
        /// </summary>
        void ShowProgressBar();

        /// <summary>
        /// Begins a progress run; IsStart reports whether one is active.
        /// </summary>
        void Start();

        /// <summary>
        /// 是否在进行中
        /// </summary>
        bool IsStart();

        /// <summary>
        /// 使用进度条
        /// </summary>
        /// <param name="desc">进度条中的提示信息</param>
        /// <param name="processRateValue">计算多少条记录做为一次进度条完成率</param>
        void ShowProgressBar(string desc, int processRateValue = 10);

        /// <summary>
        /// 设置进度
        /// </summary>
        /// <param name="processRateValue">进度比率</param>
        /// <param name="title">标题</param>
        void SetProgress(int processRateValue, string title);

        /// <summary>
        /// 查询进度的事件
        /// </summary>
        void OnQueryProgressValue(QueryProgressValueEventArgs e);

        /// <summary>
        /// Ends the run started by Start.
        /// </summary>
        void End();
    }
}
