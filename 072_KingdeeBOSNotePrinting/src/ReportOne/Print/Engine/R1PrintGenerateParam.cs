using Kingdee.BOS.NotePrinting.ReportOne.Print.Browser;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    /// <summary>
    /// Input for generating print output: page size, runtime model, page provider, listener and
    /// custom numbering. Sync chooses synchronous generation when true and asynchronous when false.
    /// CustomPageNumParam carries the numbering counters for the run.
    /// </summary>
    internal sealed class R1PrintGenerateParam
    {
        /// <summary>
        /// 打印纸张宽度
        /// </summary>
        public int PageWidth { get; set; }
        /// <summary>
        /// 打印纸张高度
        /// </summary>
        public int PageHeight { get; set; }
        /// <summary>
        /// 打印运行时模型
        /// </summary>
        public RuntimeModel RuntimeModel { get; set; }
        /// <summary>
        /// 是否同步进行打印，True：同步，False：异步
        /// </summary>
        public bool Sync { get; set; }
        /// <summary>
        /// 打印页面提供器
        /// </summary>
        public R1PrintPageProvider PageProvider { get; set; }
        /// <summary>
        /// 打印事件处理器
        /// </summary>
        public IR1PrintEngineListener EngineListener { get; set; }
        /// <summary>
        /// 自定义页码的
        /// </summary>
        public CustomPageNumParam CustomPageNumParam { get; set; }
    }
}
