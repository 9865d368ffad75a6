using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Contracts.MainConsole
{
    /// <summary>
    /// Groups for frequently used functions, shown as a tree, including a default group.
    /// </summary>
    public interface IUserOftenFuncGroupService
    {
        /// <summary>
        /// 获取常用功能组树菜单
        /// </summary>
        List<TreeNode> GetUserFuncGroupTrees(Context ctx);

        /// <summary>
        /// 删除常用功能组
        /// </summary>
        void DeleOfenFuncGroup(Context ctx,int fid);

        /// <summary>
        /// 获取常用功能组默认分组
        /// </summary>
        /// <param name="defatultnode">默认分组node引用</param>
        List<TreeNode> GetUserFuncGroupTrees(Context ctx, out TreeNode defatultnode);

        /// <summary>
        /// 获取常用功能默认分组节点
        /// </summary>
        TreeNode GetUserFuncDefaultGroupNode(Context ctx);

        /// <summary>
        /// 批量更换功能分组
        /// </summary>
        /// <param name="Ids">序列</param>
        /// <param name="groupId">分组ID</param>
        void BatchUpdateFunctionGroup(Context ctx,int[] Ids, int groupId);
    }
}
