/*
 * Sets whether one field is under status control, and whether it can be edited on extension pages,
 * with defaults that match its DefaultValue attributes.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// 字段状态控制定义
    /// </summary>
    [Serializable, DataEntityType]
    public class FieldControlItem
    {

        public FieldControlItem()
        {
            // These values match the DefaultValue attributes below.
            IsControl = true;
            IsExtendFieldUnEdit = false;
        }

        /// <summary>
        /// 字段Key
        /// </summary>
        [SimpleProperty(true)]
        public string FieldKey { get; set; }

        /// <summary>
        /// 是否受控
        /// </summary>
        [System.ComponentModel.DefaultValue(true), SimpleProperty]
        public bool IsControl { get; set; }

        /// <summary>
        /// 是否扩展页签中的字段不可编辑
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool IsExtendFieldUnEdit { get; set; }

        public override string ToString()
        {
            // For example, FieldKey "FName" with IsControl true gives "FName:True".
            return String.Format("{0}:{1}", FieldKey, IsControl);
        }
    }    
}
