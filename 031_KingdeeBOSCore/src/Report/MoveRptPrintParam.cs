namespace Kingdee.BOS.Core.Report
{
    using System;

    /// <summary>
    /// 移动报表套打到账簿的参数
    /// </summary>
    [Serializable]
    public class MoveRptPrintParam
    {
        public string FormId { get; set; }

        /// <summary>
        /// 每本账簿的页数上限
        /// </summary>
        public int BookPageLimit { get; set; }

        /// <summary>
        /// 套打模板
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// 标题表达式
        /// </summary>
        public string TitleExpression { get; set; }
    }
}
