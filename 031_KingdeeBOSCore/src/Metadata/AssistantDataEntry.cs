/*
 * Wraps a DynamicObject as a typed row of auxiliary data. A static constructor builds one
 * DynamicObjectType mapped to the T_BAS_ASSISTANTDATAENTRY table and registers a DynamicProperty
 * for each column. Each instance property then reads or writes its value through those shared
 * descriptors on the wrapped DataEntity. The wrapper keeps no column values of its own, so several
 * wrappers over the same DynamicObject see the same data. DataValue and Description are registered
 * as locale properties and are exposed as LocaleValue rather than string.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 描述: 动态属性描述
    /// </summary>
    public class AssistantDataEntry : DynamicObjectView
    {
        #region Initializer
        /// <summary>
        /// Runs once, before the class is first used. Every static readonly descriptor below can
        /// only be assigned here, so adding a column means registering it in this constructor and
        /// declaring a matching static field.
        /// </summary>
        static AssistantDataEntry()
        {
            // The DataEntityTypeAttribute alias names the database table that this type maps to.
            AssistantDataEntryType = new DynamicObjectType("AssistantDataEntry", null, null, 0, new Attribute[]{
            new DataEntityTypeAttribute
            {
            Alias="T_BAS_ASSISTANTDATAENTRY",}});
            // EntryId is the primary key, a string stored in column fentryid. It is the only
            // registration here that passes SimplePropertyAttribute(true).
            EntryIdProperty = AssistantDataEntryType.RegisterSimpleProperty("EntryId", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "fentryid",
                PrimaryKey = true
            });
            NumberProperty = AssistantDataEntryType.RegisterSimpleProperty("Number", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "fNumber"
            });
            // Registered through LocaleHelper instead of RegisterSimpleProperty, so the getter
            // below casts the stored value to LocaleValue rather than string. The column alias
            // FDataValue is supplied in the attribute array.
            DataValueProperty = LocaleHelper.RegisterLocaleProperty(AssistantDataEntryType, "DataValue", typeof(string), new Attribute[]
		    {
                new SimplePropertyAttribute(){Alias = "FDataValue"}
		    }, typeof(string));
            DescriptionProperty = LocaleHelper.RegisterLocaleProperty(AssistantDataEntryType, "Description", typeof(string), new Attribute[] {
            new SimplePropertyAttribute()
            {
                Alias = "FDescription"
            }
            }, typeof(string));
            // Id is an ordinary string column mapped to fId, separate from the primary key
            // EntryId.
            IdProperty = AssistantDataEntryType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute() {
                Alias = "fId"
            });
            ParentIDProperty = AssistantDataEntryType.RegisterSimpleProperty("ParentID", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "fParentID" });
            // Seq and IsSysPreset are registered as int, so their getters unbox the stored value
            // directly and need an int to be present in the object.
            SeqProperty = AssistantDataEntryType.RegisterSimpleProperty("Seq", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "fSeq"
            });
            IsSysPresetProperty = AssistantDataEntryType.RegisterSimpleProperty("IsSysPreset", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "fIsSysPreset"
            });
            ForbidStatusProperty = AssistantDataEntryType.RegisterSimpleProperty("ForbidStatus", typeof(string), null, false, new SimplePropertyAttribute {
                Alias = "fForbidStatus"
            });
            DocumentStatusProperty = AssistantDataEntryType.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new SimplePropertyAttribute {
                Alias = "fDocumentStatus"
            });
        }
        #endregion

        #region Constructors


        /// <summary>
        /// Passes the object to DynamicObjectView. Every property accessor below then works on it
        /// through DataEntity, so the object should be built from AssistantDataEntryType for the
        /// descriptors to match.
        /// </summary>
        public AssistantDataEntry(DynamicObject obj) : base(obj)
        {

        }

        #endregion
        #region Method
        /// <summary>
        /// Lets a DynamicObject be used wherever an AssistantDataEntry is expected, by wrapping it
        /// in a new view on each conversion. Unlike the EnumObject conversion, no null check is
        /// made here.
        /// </summary>
        public static implicit operator AssistantDataEntry(DynamicObject obj)
        {
            return new AssistantDataEntry(obj);
        }
    #endregion

        #region Properties
        /// <summary>
        /// 属性:row
        /// </summary>
        public string EntryId
        {
            // Casts the stored object to string, so an unset value comes back as null.
            get { return (string)EntryIdProperty.GetValue(this.DataEntity); }
            set
            {
                EntryIdProperty.SetValue(this.DataEntity,value);
            }
        }
        /// <summary>
        /// 属性:编码
        /// </summary>
        public string Number
        {
            get { return (string)NumberProperty.GetValue(this.DataEntity); }
            set
            {
                NumberProperty.SetValue(this.DataEntity,value);
            }
        }
        /// <summary>
        /// 属性:值
        /// </summary>
        public LocaleValue DataValue
        {
            // Returns the whole LocaleValue holding the per-language texts. Setting it replaces
            // that value on the entity.
            get { return (LocaleValue)DataValueProperty.GetValue(this.DataEntity); }
            set
            {
                DataValueProperty.SetValue(this.DataEntity,value);
            }
        }
        /// <summary>
        /// 属性:描述
        /// </summary>
        public LocaleValue Description
        {
            get { return (LocaleValue)DescriptionProperty.GetValue(this.DataEntity); }
            set
            {
                DescriptionProperty.SetValue(this.DataEntity,value);
            }
        }
        /// <summary>
        /// 属性:分录ID
        /// </summary>
        public string Id
        {
            get { return (string)IdProperty.GetValue(this.DataEntity); }
            set
            {
                IdProperty.SetValue(this.DataEntity,value);
            }
        }
        /// <summary>
        /// 属性:parentID
        /// </summary>
        public string ParentID
        {
            get { return (string)ParentIDProperty.GetValue(this.DataEntity); }
            set {
                ParentIDProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 属性:序号
        /// </summary>
        public int Seq
        {
            // The (int) unboxing requires the stored value to be a boxed int. A null value would
            // throw here, unlike the string properties, which simply return null.
            get { return (int)SeqProperty.GetValue(this.DataEntity); }
            set { SeqProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 属性:系统内置
        /// </summary>
        public int IsSysPreset {
            get { return (int)IsSysPresetProperty.GetValue(this.DataEntity); }
            set { IsSysPresetProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 属性:禁用状态
        /// </summary>
        public string ForbidStatus
        {
            get { return (string)ForbidStatusProperty.GetValue(this.DataEntity); }
            set { ForbidStatusProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 属性:数据状态
        /// </summary>
        public string DocumentStatus {
            get { return (string)DocumentStatusProperty.GetValue(this.DataEntity); }
            set { DocumentStatusProperty.SetValue(this.DataEntity, value); }
        }
        #endregion

        #region Field
        /// <summary>
        /// 动态对象类型:T_BAS_ASSISTANTDATAENTRY
        /// </summary>
        public static readonly DynamicObjectType AssistantDataEntryType;

        /// <summary>
        /// 描述:属性row
        /// </summary>
        public readonly static DynamicProperty EntryIdProperty;
        /// <summary>
        /// 描述:属性编码
        /// </summary>
        public readonly static DynamicProperty NumberProperty;
        /// <summary>
        /// 描述:属性值
        /// </summary>
        public readonly static DynamicProperty DataValueProperty;
        /// <summary>
        /// 描述:属性描述
        /// </summary>
        public readonly static DynamicProperty DescriptionProperty;
        /// <summary>
        /// 描述:属性分录ID
        /// </summary>
        public readonly static DynamicProperty IdProperty;
        /// <summary>
        /// 描述:属性parentID
        /// </summary>
        public readonly static DynamicProperty ParentIDProperty;
        /// <summary>
        /// 描述:属性序号
        /// </summary>
        public readonly static DynamicProperty SeqProperty;
        /// <summary>
        /// 描述:属性系统内置
        /// </summary>
        public readonly static DynamicProperty IsSysPresetProperty;
        /// <summary>
        /// 描述:属性禁用状态
        /// </summary>
        public readonly static DynamicProperty ForbidStatusProperty;
        /// <summary>
        /// 描述:属性数据状态
        /// </summary>
        public readonly static DynamicProperty DocumentStatusProperty;
        #endregion
    }
}
