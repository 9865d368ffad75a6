using System;

namespace Kingdee.BOS.Core.Objects.Metadata
{
    /// <summary>
    /// 元素变更的数据模型
    /// </summary>
    [Serializable]
    public class ElementChangeModel
    {
        /// <summary>
        /// 元素Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 元素关键字
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 变更属性关键字
        /// </summary>
        public string Property { get; set; }

        /// <summary>
        /// 变更属性名
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// 变更属性的基线值
        /// </summary>
        public string BaseValue { get; set; }

        /// <summary>
        /// 变更属性的改变值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 单据模型元素变更类型。Added、Deling、Moving、Changing
        /// </summary>
        public ChangeType Type { get; set; }

        /// <summary>
        /// 元素名称
        /// </summary>
        public string ElementName { get; set; }

        /// <summary>
        /// 操作类型。Add、Mod、Del
        /// </summary>
        public OperationType OperateType { get; set; }

        /// <summary>
        /// 属性更改类型。Add、Mod、Del
        /// </summary>
        public PropertyChangeType PropertyChangeType { get; set; }

        /// <summary>
        /// 父级Id
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 是否XML属性
        /// </summary>
        public bool IsXml { get; set; }

        /// <summary>
        /// 获取属性关键字
        /// </summary>
        /// <returns></returns>
        public string GetProperyKey()
        {
            // The parts are joined with '&', so "p", "e", "Name" and level 2 give "p&e&Name&2".
            // Null parts become empty segments.
            return $"{this.ParentId}&{this.Id}&{this.Property}&{this.Level}";
        }
    }
}
