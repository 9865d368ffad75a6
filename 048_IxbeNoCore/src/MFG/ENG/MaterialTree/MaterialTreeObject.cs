using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.MFG.ENG.MaterialTree
{
    /// <summary>
    /// 创建物料树对象实体类
    /// </summary>
    [Serializable]
    public class MaterialTreeObject
    {
        /// <summary>
        /// 初始化构造函数
        /// </summary>
        public MaterialTreeObject()
        {
            this.OrgNodes = new List<TreeNode>();
            this.GroupNodes = new List<TreeNode>();
            this.MaterialNodes = new List<TreeNode>();
        }

        /// <summary>
        /// 组织集合
        /// </summary>
        public List<TreeNode> OrgNodes { get; set; }

        /// <summary>
        /// 物料分组集合
        /// </summary>
        public List<TreeNode> GroupNodes { get; set; }

        /// <summary>
        /// 物料集合
        /// </summary>
        public List<TreeNode> MaterialNodes { get; set; }

    }

    /// <summary>
    ///  物料树查询条件
    /// </summary>
    public class TreeParameters
    {
        /// <summary>
        /// 初始化构造函数
        /// </summary>
        public TreeParameters()
        {
            // Defaults to 1, the organization-grouped "number name" display.
            this.NodeShowType = 1;
        }
        /// <summary>
        /// 显示到物料级次
        /// </summary>
        public int ShowMtrlLevel { get; set; }
        /// <summary>
        /// 是否显示组织
        /// </summary>
        public bool IsShowOrg { get; set; }
        /// <summary>
        /// 节点显示类型：1-树节点默认基于组织分类，并且显示为："物料编码 物料名称"；2-树节点不分类显示，并且显示为："物料全名 物料编码"；3-树节点不分类显示，并且显示为："物料编码 物料全名"
        /// </summary>
        public int NodeShowType { get; set; }
    }
}
