/*
 * Wraps a DynamicObject as an enumeration definition mapped to T_META_FORMENUM. It holds an id, a
 * localized name, a category, a preset flag and a child collection of EnumItem rows. A static
 * constructor builds the DynamicObjectType and its property descriptors once, and each instance
 * property reads and writes through them on the wrapped DataEntity. New instances start from an
 * empty DynamicObject of that type. Converting a null DynamicObject also yields such an empty
 * instance rather than null.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 枚举类型元数据
    /// </summary>
    [Serializable()]
    public class EnumObject : DynamicObjectView
    {
        #region CreateInstance

        /// <summary>
        /// 创建新实例
        /// </summary>
        public EnumObject() : this(new DynamicObject(EnumObjectType)) { }
        #endregion

        #region Constructor

        /// <summary>
        /// Items is registered with EnumItem.EnumItemType as its element type, which ties the
        /// schema of the item rows to EnumItem.
        /// </summary>
        static EnumObject()
        {
            EnumObjectType = new DynamicObjectType("EnumObject", null, null, 0, new Attribute[]{
                new DataEntityTypeAttribute
                {
                    Alias="T_META_FORMENUM"
                }});
            // Id is the string primary key, mapped to column fid.
            EnumObject.IdProperty = EnumObjectType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "fid",
                PrimaryKey = true
            });
            EnumObject.NameProperty = LocaleHelper.RegisterLocaleProperty(EnumObjectType, "Name", typeof(string), new Attribute[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FName"
                }
            }, typeof(string));
            EnumObject.CategoryProperty = EnumObjectType.RegisterSimpleProperty("Category", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "fcategory"
            });
            // IsSysPreset is registered as string here, so its wrapper property exposes a string,
            // not an int.
            EnumObject.IsSysPresetProperty = EnumObjectType.RegisterSimpleProperty("IsSysPreset", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FIsSysPreset"
            });
            EnumObject.ItemsProperty = EnumObjectType.RegisterCollectionProperty("Items", EnumItem.EnumItemType, null, new Attribute[0]);
        }
        /// <summary>
        /// 由动态对象实例化
        /// </summary>
        /// <param name="obj">关联动态对象</param>
        public EnumObject(DynamicObject obj) : base(obj)
        {
        }

        #endregion

        #region Method
        /// <summary>
        /// 实体对象显式转换
        /// </summary>
        /// <param name="obj">动态对象</param>
        /// <returns>实体对象</returns>
        public static implicit operator EnumObject(DynamicObject obj)
        {
            // A null source does not produce null: the caller gets a new, empty EnumObject of
            // EnumObjectType. Code converting a possibly null object can therefore read properties
            // without a null check, although the result is not linked to any existing data.
            if (obj != null)
            {
                return new EnumObject(obj);
            }
            return new EnumObject(new DynamicObject(EnumObject.EnumObjectType));
        }
        #endregion

        #region Properties
        /// <summary>
        /// 枚举类型编码
        /// </summary>
        /// <remarks>
        /// 在同一数据库中可以唯一标识枚举类型
        /// </remarks>
        public string Id
        {
            get { return (string)EnumObject.IdProperty.GetValue(this.DataEntity); }
            set { EnumObject.IdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 枚举类型名称
        /// </summary>
        /// <remarks>枚举类型名称</remarks>
        public LocaleValue Name
        {
            get { return (LocaleValue)EnumObject.NameProperty.GetValue(this.DataEntity); }
            set { EnumObject.NameProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 枚举类型分类
        /// </summary>
        /// <remarks>枚举类型分类</remarks>
        public int Category
        {
            // The (int) unboxing needs a boxed int in the entity; a null value would throw.
            get { return (int)EnumObject.CategoryProperty.GetValue(this.DataEntity); }
            set { EnumObject.CategoryProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 枚举类型是否系统预置
        /// </summary>
        /// <remarks>枚举类型是否系统预置</remarks>
        public string IsSysPreset
        {
            get { return (string)EnumObject.IsSysPresetProperty.GetValue(this.DataEntity); }
            set { EnumObject.IsSysPresetProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Cached wrapper over the entity's Items collection, created on first access and reused
        /// afterwards.
        /// </summary>
        private DynamicObjectViewCollection<EnumItem> _items;
        /// <summary>
        /// 详细枚举项
        /// </summary>
        public DynamicObjectViewCollection<EnumItem> Items
        {
            get
            {
                if (_items == null)
                {
                    // Wraps the DynamicObjectCollection fetched on first access. Later calls
                    // return this same wrapper and do not read the property again.
                    _items = new DynamicObjectViewCollection<EnumItem>((DynamicObjectCollection)EnumObject.ItemsProperty.GetValue(this.DataEntity));
                }
                return _items;
            }
        }

        #endregion

        #region Others 其它

        /// <summary>
        /// 重写基类方法
        /// </summary>
        public override string ToString()
        {
            // Returns the text form of the LocaleValue name, so the enum displays by its name.
            return this.Name.ToString();
        }
        #endregion

        #region Field
        /// <summary>
        /// 动态对象类型:T_META_FORMENUM
        /// </summary>
        public static readonly DynamicObjectType EnumObjectType;

        /// <summary>
        /// 描述:属性枚举类型编码
        /// </summary>
        public readonly static DynamicProperty IdProperty;

        /// <summary>
        /// 描述:属性枚举类型名称
        /// </summary>
        public readonly static DynamicProperty NameProperty;

        /// <summary>
        /// 描述:属性枚举类型分类
        /// </summary>
        public readonly static DynamicProperty CategoryProperty;

        /// <summary>
        /// 描述:属性枚举类型是否系统预置
        /// </summary>
        public readonly static DynamicProperty IsSysPresetProperty;

        /// <summary>
        /// 描述:属性详细枚举项
        /// </summary>
        public readonly static DynamicProperty ItemsProperty;
        #endregion
    }
}
