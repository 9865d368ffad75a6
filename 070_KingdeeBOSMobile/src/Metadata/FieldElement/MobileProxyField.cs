/*
 * Describes a mobile proxy field of element type 1063 that can stand on a source field.
 * ControlFieldKey returns the source field's key whenever SourceField is set, otherwise the stored
 * key. Both registration overrides have empty bodies and do not call the base, so this type
 * registers no DTO or dynamic-object properties.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 移动代理字段
    /// </summary>
    [Serializable()]
    public class MobileProxyField : Field
    {
        public MobileProxyField()
            : this("")
        {
        }

        /// <summary>
        /// 根据Key构函数
        /// </summary>
        public MobileProxyField(String key)
            : base(key)
        {
            // Sets the element type to the same value given in the DefaultValue attribute on
            // ElementType.
            this.ElementType = 1063;
        }

        #region properties
        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1063)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 字段编号
        /// </summary>
        [SimpleProperty]
        public override String ControlFieldKey
        {
            get
            {
                // The source field takes priority: with SourceField keyed "F1" and "F2" stored,
                // the getter returns "F1". The setter only changes the stored value.
                if (this.SourceField != null)
                {
                    return this.SourceField.Key;
                }

                return base.ControlFieldKey;
            }

            set { base.ControlFieldKey = value; }
        }

        /// <summary>
        /// 源字段元数据
        /// <br/>
        /// 基础资料字段的情况下，指向当前实体中的另一实体定义的主键字段（例如移动单据体中的服务标签）
        /// <br/>
        /// 对应元数据中的字段属性
        /// </summary>
        public Field SourceField
        {
            get;
            set;
        }
        #endregion

        #region override
        /// <summary>
        /// Empty without a base call, so no DTO properties are registered for this field.
        /// </summary>
        protected override void RegisterDTOProperty(DTOType dt)
        {
        }

        /// <summary>
        /// Likewise empty, so this field adds no property to the dynamic object type.
        /// </summary>
        protected override void RegisterDynamicProperty(DynamicObjectType dt)
        {
        }
        #endregion
    }
}
