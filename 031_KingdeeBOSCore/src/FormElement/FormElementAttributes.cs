/*
 * Three attributes allowed on classes, properties and fields. Two carry a display name or a
 * description string, set once through the constructor. The third is a marker with no data. None
 * sets AllowMultiple, so each may appear once per target.
 */
using System;

namespace Kingdee.BOS.Core.FormElement
{
    /// <summary>
    /// 数据实体类及其属性的显示名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class DisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Stored as given. The getter is private-set, so the name cannot change after the
        /// attribute is constructed.
        /// </summary>
        public DisplayNameAttribute(string displayName)
        {
            this.DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
    }

    /// <summary>
    /// 数据实体类及其属性的说明
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class DescriptionAttribute : Attribute
    {
        /// <summary>
        /// Stored as given, with no validation of the text.
        /// </summary>
        public DescriptionAttribute(string description)
        {
            this.Description = description;
        }

        public string Description { get; private set; }
    }

    /// <summary>
    /// 标记一个类为数据实体
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class EntityAttribute : Attribute
    {
    }
}
