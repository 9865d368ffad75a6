using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    /// <summary>
    /// 用于XamlExportHelper的Init()方法的参数类型
    /// </summary>
    internal sealed class ExportPageParam : BasePageParam
    {
        /// <summary>
        /// 笔记本单个页面总数
        /// </summary>
        public int NotePageCount { get; set; }
        /// <summary>
        /// 开始位置
        /// </summary>
        public float StartOffsetY { get; set; }
        /// <summary>
        /// 结束位置
        /// </summary>
        public float EndOffsetY { get; set; }
    }
}
