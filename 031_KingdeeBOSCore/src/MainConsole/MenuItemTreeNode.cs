using System.Collections.Generic;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MainConsole;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.MainConsole
{
    /// <summary>
    /// 主控台菜单树节点
    /// </summary>
    public class MenuItemTreeNode
    {
        /// <summary>
        /// 菜单Id
        /// </summary>
        public virtual string Id { get; set; }
        /// <summary>
        /// 父菜单Id
        /// </summary>
        public virtual string ParentId { get; set; }
        /// <summary>
        /// 菜单名
        /// </summary>
        public string Name { get; set; }
        /// 菜单层级
        public virtual MenuItemLevel MenuItemLevel { get; set; }
        /// <summary>
        /// 父节点
        /// </summary>
        public MenuItemTreeNode ParentNode { get; set; }
        /// <summary>
        /// 根节点
        /// </summary>
        public TreeNode RootNode { get; set; }
        /// <summary>
        /// 允许的子系统信息，BOMasterPK
        /// </summary>
        public HashSet<string> AllowSubSystemIds { get; set; }
    }
}
