/*
 * Wraps a DynamicObject as a typed history record of an enumeration definition. It exposes the id,
 * localized name, category, preset marker, deleting user and deletion time, plus the EnumItemHIS
 * entries that belong to it. A static constructor registers one shared DynamicObjectType with
 * these properties, including a collection property whose element type is
 * EnumItemHIS.EnumItemType. Each instance reads and writes through the shared descriptors on its
 * own DataEntity. Items wraps the underlying DynamicObjectCollection in a view collection the
 * first time it is read.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
namespace Kingdee.BOS.Core.Metadata
{
    [Serializable]
    public class EnumObjectHIS : DynamicObjectView
    {
        #region Fields

        #region DataEntityType

        /// <summary>
        /// 枚象目
        /// </summary>
        public static readonly DynamicObjectType EnumObjectType;

        /// <summary>
        /// 主键
        /// </summary>
        public static readonly DynamicProperty IdProperty;

        /// <summary>
        /// 名称
        /// </summary>
        public static readonly DynamicProperty NameProperty;

        /// <summary>
        /// 类别
        /// </summary>
        public static readonly DynamicProperty CategoryProperty;

        /// <summary>
        /// 系统预置
        /// </summary>
        public static readonly DynamicProperty IsSysPresetProperty;

        /// <summary>
        /// 删除人
        /// </summary>
        public static readonly DynamicProperty DeleteUserProperty;

        /// <summary>
        /// 删除时间
        /// </summary>
        public static readonly DynamicProperty DeleteTimeProperty;

        /// <summary>
        /// 项
        /// </summary>
        public static readonly DynamicProperty ItemsProperty;

        #endregion

        #endregion

        public EnumObjectHIS()
            : this(new DynamicObject(EnumObjectType))
        { }

        /// <summary>
        /// Reading EnumItemHIS.EnumItemType for the Items collection forces EnumItemHIS's static
        /// constructor to run first, so the element type already exists when it is registered here.
        /// </summary>
        static EnumObjectHIS()
        {
            EnumObjectType = new DynamicObjectType("EnumObjectHIS", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute()
            {
                Alias = "T_META_FORMENUMHIS"
            });

            // Id is the only property in this type flagged as PrimaryKey.
            IdProperty = EnumObjectType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "fid",
                PrimaryKey = true

            });

            NameProperty = LocaleHelper.RegisterLocaleProperty(EnumObjectType, "Name", typeof(string), new SimplePropertyAttribute
            {
                Alias = "FName"
            }, typeof(string));

            CategoryProperty = EnumObjectType.RegisterSimpleProperty("Category", typeof(int), null, false, new SimplePropertyAttribute
            {
                Alias = "fcategory"
            });

            // The preset marker is stored as a string, not a bool.
            IsSysPresetProperty = EnumObjectType.RegisterSimpleProperty("IsSysPreset", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FIsSysPreset"
            });

            DeleteUserProperty = EnumObjectType.RegisterSimpleProperty("DeleteUser", typeof(long), null, false, new SimplePropertyAttribute
            {
                Alias = "FDeleteUser"
            });

            DeleteTimeProperty = EnumObjectType.RegisterSimpleProperty("DeleteTime", typeof(DateTime), null, false, new SimplePropertyAttribute
            {
                Alias = "FDeleteTime"
            });

            // The items are fetched from this property on DataEntity, so each record's items live
            // inside its entity rather than in a list owned by this class.
            ItemsProperty = EnumObjectType
                .RegisterCollectionProperty("Items", EnumItemHIS.EnumItemType);
        }

        public EnumObjectHIS(DynamicObject obj)
            : base(obj)
        { }

        /// <summary>
        /// Unlike EnumItemHIS's conversion, a null DynamicObject yields a wrapper around a new
        /// empty entity, so converting null never returns null.
        /// </summary>
        public static implicit operator EnumObjectHIS(DynamicObject obj)
        {
            if (obj == null)
            {
                obj = new DynamicObject(EnumObjectHIS.EnumObjectType);
            }
            return new EnumObjectHIS(obj);
        }

        public string Id
        {
            get { return (string)IdProperty.GetValue(this.DataEntity); }
            set { IdProperty.SetValue(this.DataEntity, value); }
        }

        public LocaleValue Name
        {
            get { return (LocaleValue)NameProperty.GetValue(this.DataEntity); }
            set { NameProperty.SetValue(this.DataEntity, value); }
        }

        public int Category
        {
            get { return (int)CategoryProperty.GetValue(this.DataEntity); }
            set { CategoryProperty.SetValue(this.DataEntity, value); }
        }

        public string IsSysPreset
        {
            get { return (string)IsSysPresetProperty.GetValue(this.DataEntity); }
            set { IsSysPresetProperty.SetValue(this.DataEntity, value); }
        }

        public long DeleteUser
        {
            // The cast unboxes, so the stored value must be a boxed long.
            get { return (long)DeleteUserProperty.GetValue(this.DataEntity); }
            set { DeleteUserProperty.SetValue(this.DataEntity, value); }
        }

        public DateTime DeleteTime
        {
            get { return (DateTime)DeleteTimeProperty.GetValue(this.DataEntity); }
            set { DeleteTimeProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Caches the view collection built on the first read of Items.
        /// </summary>
        private DynamicObjectViewCollection<EnumItemHIS> _items;
        public DynamicObjectViewCollection<EnumItemHIS> Items
        {
            get
            {
                // The view collection is built once and then reused. It wraps the collection the
                // entity held at that first call, so every later read returns the same wrapper.
                if (this._items == null)
                {
                    this._items = new DynamicObjectViewCollection<EnumItemHIS>(
                        (DynamicObjectCollection)ItemsProperty.GetValue(this.DataEntity));
                }
                return this._items;
            }
        }

        /// <summary>
        /// This is a plain auto-property held only on the wrapper and not registered on
        /// EnumObjectType. It is therefore not part of DataEntity, and a new wrapper made from the
        /// same entity, such as through the implicit conversion, starts without it.
        /// </summary>
        public string DeleteUserName { get; set; }



        public override string ToString()
        {
            // Returns the localized name's text, so Name must be set before this is called.
            return this.Name.ToString();
        }
    }
}
