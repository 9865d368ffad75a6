/*
 * Appearance counterpart of the bill-head entity, using the same default key "FBillHead" and
 * element type 34. Key and ElementType only forward to the base members; they are re-declared so
 * their DefaultValue attributes match what the constructors assign.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 单据头实体外观
    /// </summary>
    [Serializable]
    public class HeadEntityAppearance : EntityAppearance
    {
        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public HeadEntityAppearance() : this("FBillHead")
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">唯一的编码标识</param>
        public HeadEntityAppearance(string key) : base(key)
        {
            // Assigned after the base constructor, so it replaces any type the base set.
            ElementType = 34;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 对象类型
        /// </summary>
        [SimpleProperty, DefaultValue(34)]
        public override int ElementType
        {
            get => base.ElementType;
            set => base.ElementType = value;
        }
        /// <summary>
        /// 唯一的编码标识
        /// </summary>
        [SimpleProperty, DefaultValue("FBillHead")]
        public override string Key
        {
            get => base.Key;
            set => base.Key = value;
        }
        #endregion
    }
}
