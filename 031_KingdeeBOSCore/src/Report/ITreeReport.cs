namespace Kingdee.BOS.Core.Report
{
    using System.Collections.Generic;

    using Kingdee.BOS.Core.Metadata;

    /// <summary>
    /// 树形报表接口
    /// </summary>
    public interface ITreeReport : IReportData
    {
        /// <summary>
        /// The list tree node.
        /// </summary>
        List<TreeNode> ListTreeNode { get; set; }
    }
}
