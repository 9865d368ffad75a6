/*
 * Describes the bill-head entity: the single entity of a form whose values are all stored in one
 * fixed row. It defaults the key to "FBillHead" and the element type to 34. Key and ElementType
 * are re-declared only to carry matching DefaultValue attributes; both just forward to the base.
 * The entity also appends a SingleRowEntityAttribute to the type attributes the base class builds
 * for its dynamic object type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{

    /// <summary>
    /// 单据头实体
	/// <remarks>
    /// 单据头唯一的对象，它的属性值全部存储于一个固定的表头的行中
	/// </remarks>
    /// </summary>
    [Serializable]
    public class HeadEntity : Entity
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// 同<see cref="HeadEntity.HeadEntity(string)">HeadEntity</see>
        /// </summary>
        public HeadEntity()
            : this("FBillHead")
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">单据头实体标识</param>
        public HeadEntity(String key)
            : base(key)
        {
            // Assigned after the base constructor has run, so it overrides whatever element type
            // the base set, and it matches DefaultValue(34).
            this.ElementType = 34;
        }
        #endregion

        #region 基公用属性
        /// <summary>
        /// 对象类型
        /// </summary>
        [SimpleProperty, DefaultValue(34)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }
        /// <summary>
        /// 唯一的编码标识
        /// </summary>
        [SimpleProperty, DefaultValue("FBillHead")]
        public override string Key
        {
            get
            {
                return base.Key;
            }
            set
            {
                base.Key = value;
            }
        }
        #endregion

        #region 基类重写
        /// <summary>
        /// 获取DynamicObjectType的类型属性值
        /// </summary>
        /// <returns>类型属性值</returns>
        protected internal override List<object> GetDataEntityTypeAttribute()
        {
            List<object> list = base.GetDataEntityTypeAttribute();
            // The base attributes are kept, and the single-row marker is added after them.
            list.Add(new SingleRowEntityAttribute());
            return list;
        }
        #endregion
    }	
}
