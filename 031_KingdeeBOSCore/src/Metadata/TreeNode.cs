using System;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 树节点元数据基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]

    public class TreeNodeBase<T>
    {
        /// <summary>
        /// children starts as an empty list, never null, so callers can add nodes directly.
        /// </summary>
        public TreeNodeBase()
        {
            this.children = new List<T>();
        }
        /// <summary>
        /// 节点ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 节点内容
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// 节点xtype(menuitemtree)
        /// </summary>
        public string cls { get; set; }

        /// <summary>
        /// 节点xtype(menuitemtree)
        /// </summary>
        public string xtype { get; set; }


        /// <summary>
        /// 父节点Number
        /// </summary>
        public string parentid { get; set; }


        /// <summary>
        /// 默认状态节点图片路径
        /// </summary>
        public string icon { get; set; }

        /// <summary>
        /// 选中节点图片路径(备用)
        /// </summary>
        public string icon1 { get; set; }

        /// <summary>
        /// 鼠标hover节点图片路径
        /// </summary>
        public string Hoveicon { get; set; }

        /// <summary>
        /// 树节点对应显示窗体
        /// </summary>
        public string showformid { get; set; }

        /// <summary>
        /// 是否是自定义图片
        /// 注意Hoveicon不用赋值
        /// </summary>
        public bool IsCustomIcon { get; set; }

        /// <summary>
        /// 节点是否disabled
        /// </summary>
        public bool IsDisabled { get; set; }

        /// <summary>
        /// 节点字体颜色
        /// </summary>
        public string Forecolor { get; set; }

        /// <summary>
        /// 普通字体或者是加粗的字体
        /// </summary>
        public string Style { get; set; }

        /// <summary>
        /// 节点Number
        /// </summary>
        [JsonIgnore]
        public string Number { get; set; }

        /// <summary>
        /// 节点Name
        /// </summary>
        [JsonIgnore]
        public string Name { get; set; }

        /// <summary>
        /// 节点父级数据包Id路径（路径使用"."隔开）
        /// </summary>
        [JsonIgnore]
        public string FullParentPath { get; set; }

        /// <summary>
        /// 节点父级数据包Number路径（路径使用"."隔开）
        /// </summary>
        [JsonIgnore]
        public string FullParentNamePath { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public virtual List<T> children
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 树节点
    /// </summary>
    [Serializable]
    public class TreeNode : TreeNodeBase<TreeNode>
    {

        /// <summary>
        /// 树形控件节点选中状态
        /// </summary>
        public bool? IsChecked { get; set; }
        /// <summary>
        /// 重写去掉ISerializeable
        /// </summary>
        public override List<TreeNode> children
        {
            get => base.children;
            set => base.children = value;
        }
    }
}
