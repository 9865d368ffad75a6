namespace Kingdee.BOS.Core.Report.PlugIn
{
    using System.Collections.Generic;

    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Report;

    /// <summary>
    /// 树形报表服务
    /// </summary>
    public interface ITreeReportServicePlugIn : ISysReportServicePlugIn
    {
        /// <summary>
        /// 当前组(父节点)
        /// </summary>
        string CurrentGroupID { get; }
        
        /// <summary>
        /// 报表分组
        /// </summary>
        /// <param name="filter">参数</param>
        /// <returns>树节点集合</returns>
        List<TreeNode> GetTreeNodes(IRptParams filter);
    }
}
