/*
 * Pairs one localizable property with the object that owns it, plus an id and an Inherited flag;
 * the property is held both as a reference and by name, so it can be found again after
 * serialization.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 具有多语言值的属性 (和FormLocaleValue对应)
    /// </summary>
    [Serializable]
    public class LocaleValueItem
    {
        private string _propertyName;
        /// <summary>
        /// Not serialized; after deserialization only _propertyName remains, and the Property
        /// getter rebuilds this reference from it.
        /// </summary>
        [NonSerialized]
        private ISimpleProperty _property;

        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public LocaleValueItem()
        {
            this.Inherited = false;
        }

        /// <summary>
        /// 属性
        /// </summary>
        public ISimpleProperty Property
        {
            get
            {
                // Resolves lazily only when the cached reference is missing, a name is known and
                // DataEntity is set, by looking the name up in the ORM type of DataEntity's
                // runtime type and casting the result to ISimpleProperty.
                if (_property == null && !String.IsNullOrEmpty(_propertyName) && this.DataEntity != null)
                {
                    var dataEntityType = Kingdee.BOS.Orm.OrmUtils.GetDataEntityType(this.DataEntity.GetType());
                    _property = (ISimpleProperty)dataEntityType.Properties[_propertyName];
                }
                return _property;
            }
            set
            {
                this._property = value;
                // Keeps the name in step with the reference so that a later lazy lookup finds the
                // same property.
                this._propertyName = (value == null) ? null : value.Name;
            }
        }

        /// <summary>
        /// 属性所属实体
        /// </summary>
        public object DataEntity { get; set; }

        /// <summary>
        /// 表示该项目多语言设置是否继承
        /// 若为true，表示主控类型开放翻译为某语言时，可翻译该属性为此语言，反之则不可翻译
        /// </summary>
        public bool Inherited { get; set; }

    }
}
