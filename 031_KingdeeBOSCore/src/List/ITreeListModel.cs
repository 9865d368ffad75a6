using System.Collections.Generic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 树形列表模型接口
    /// </summary>
    public interface ITreeListModel
    {
        /// <summary>
        /// 获取或设置树形菜列表表过滤参数
        /// </summary>
        FilterParameter TreeViewFilterParameter { get; set; }

        /// <summary>
        /// 当前组Id
        /// </summary>
        string CurrGroupId { get; set; }

        /// <summary>
        /// 当前组父Id
        /// </summary>
        object CurrGroupParentId { get; set; }

        /// <summary>
        /// 树形列表中被选中的树节点ID，新增了IDs，清算中心实现要包含（改自ID）
        /// </summary>
        object CurrSelectIds { get; set; }

        /// <summary>
        /// 已加载的节点
        /// </summary>
        List<TreeNode> LoadedGroupNodes { get; }

        /// <summary>
        /// layz加载树时组节点的位置映射  key:父节点,value:子节点开始的位置
        /// </summary>
        Dictionary<string, int> GroupNodePosition { get; }

        /// <summary>
        /// 搜索出来的树节点
        /// </summary>
        HashSet<string> ActualSearchExpandNodeIds { get; }

        /// <summary>
        /// 获取指定父节点的子节点列表
        /// </summary>
        /// <param name="parentId">父节点Id</param>
        List<TreeNode> GetGroupNodes(object parentId, int startNodeIndex = 0);

        /// <summary>
        ///  lazy模式获取结点对象的子节点列表
        /// </summary>
        /// <param name="parentId">父节点</param>
        /// <param name="startNodeIndex"> 开始位置</param>
        /// <param name="limit">   结束位置</param>
        List<TreeNode> GetGroupNodes(object parentId, int startNodeIndex, int limit);

        /// <summary>
        /// 根据指定字符串查询树节点。目前支持搜索树节点的名称、编码和ID
        /// </summary>
        List<TreeNode> SearchGroupNodes(string value);

        /// <summary>
        /// 保存分组信息
        /// </summary>
        /// <param name="parentId">父节点id</param>
        /// <param name="startNodeIndex">起始行</param>
        /// <param name="nodes">子节点</param>
        void SaveLoadedGroupsInfo(string parentId, int startNodeIndex, List<TreeNode> nodes);

        /// <summary>
        /// 分组删除
        /// </summary>
        /// <param name="ids">分组ID</param>
        /// <returns>分组删除结果</returns>
        OperateResultCollection DeleteFormGroup(object[] ids);

        /// <summary>
        /// 分组单条递归删除
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>分组单条递归删除结果</returns>
        OperateResultCollection DeleteFormGroupRecursive(object id);

        /// <summary>
        /// 分组添加分组层级
        /// </summary>
        void AddFormGroupLevel(string groupTableName, string groupId);

        /// <summary>
        /// 更新基础资料分组的层级
        /// </summary>
        void UpdateFormGroupLevel(string groupTableName);

        /// <summary>
        /// 更新指定的分组层级
        /// </summary>
        void UpdateFormGroupLevelByGroupId(Context ctx, string groupTableName, string groupId);

        /// <summary>
        /// 删除分组层级
        /// </summary>
        void DeleteFormGroupLevelByGroupId(Context ctx, string groupTableName, object[] objID);
    }
}
