/*
 * Wraps a DynamicObject as a typed view of an assistant-data record. The static constructor
 * registers the AssistantData entity type and all its properties once. Each accessor then reads or
 * writes the wrapped DataEntity through the matching static DynamicProperty. Name and Description
 * are registered through LocaleHelper as localized values, the others as simple properties, and
 * Entrys is a child collection of AssistantDataEntry rows. GetEntrySortBySeq copies those rows
 * into a list ordered by AssistantDataEntryComparer.
 */
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>助记码匹配对象</summary>
    public class AssistantData : DynamicObjectView
    {
        /// <summary>
        /// 基础资料类型
        /// </summary>
        public static readonly DynamicObjectType AssistantDataType;

        /// <summary>
        /// 标识
        /// </summary>
        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 名称
        /// </summary>
        public static readonly DynamicProperty NameProperty;
        /// <summary>
        /// 编码
        /// </summary>
        public static readonly DynamicProperty NumberProperty;
        /// <summary>
        /// 说明
        /// </summary>
        public static readonly DynamicProperty DescriptionProperty;
        /// <summary>
        /// 父级ID
        /// </summary>
        public static readonly DynamicProperty ParentIDProperty;
        /// <summary>
        /// 顶层类别
        /// </summary>
        public static readonly DynamicProperty TopClassProperty;
        /// <summary>
        /// 是否预置数据
        /// </summary>
        public static readonly DynamicProperty IsSysPresetProperty;

        /// <summary>
        /// Child-row collection property, registered last in the static constructor from
        /// AssistantDataEntry's own type, and read only through the Entrys getter.
        /// </summary>
        public static readonly DynamicProperty EntrysProperty;
        /// <summary>
        /// Lazily built wrapper over the entry collection, cached per AssistantData instance, so
        /// two views over the same DynamicObject each build their own.
        /// </summary>
        private DynamicObjectViewCollection<AssistantDataEntry> _entrys;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public AssistantData(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// 强制转换动态对象类型
        /// </summary>
        /// <param name="obj"></param>
        public static implicit operator AssistantData(DynamicObject obj)
        {
            // Wraps without any type check, so any DynamicObject converts; each conversion creates
            // a fresh view with an empty entry cache.
            return new AssistantData(obj);
        }

        /// <summary>
        /// Runs once before the class is first used, and every static DynamicProperty field is
        /// assigned only here, so the accessors below depend on it having completed; each Alias
        /// names the property's stored counterpart, e.g. Id maps to fid and is flagged as the
        /// primary key.
        /// </summary>
        static AssistantData()
        {
            //注册实体类型
            AssistantDataType = new DynamicObjectType("AssistantData", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute
            {
                Alias = "T_BAS_ASSISTANTDATA",
            });

            //注册属性
            //基础资料的标识必须是字符串类型

            //FID
            IdProperty = AssistantDataType.RegisterSimpleProperty("Id",
                typeof(string), null, false,
                new SimplePropertyAttribute(true)
                {
                    Alias = "fid",
                    PrimaryKey = true,
                });

            //FName
            NameProperty = LocaleHelper.RegisterLocaleProperty(AssistantDataType, "Name", typeof(string), new object[]
            {
                new SimplePropertyAttribute()
                {
                    // Registered through LocaleHelper rather than RegisterSimpleProperty, which is
                    // why the Name getter casts to LocaleValue; Description follows the same
                    // pattern.
                    Alias = "FName"
                }
            }, typeof(string));
            //FNumber
            NumberProperty = AssistantDataType.RegisterSimpleProperty("Number",
                typeof(string), null, false, new SimplePropertyAttribute()
                {
                    Alias = "fNumber",
                });
            //FDescription
            DescriptionProperty = LocaleHelper.RegisterLocaleProperty(AssistantDataType, "Description", typeof(string), new object[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FDescription"
                }
            }, typeof(string));
            //FParentID
            ParentIDProperty = AssistantDataType.RegisterSimpleProperty("ParentID",
                typeof(string), null, false, new SimplePropertyAttribute()
                {
                    Alias = "fParentID",
                });
            //TopClassID
            TopClassProperty = AssistantDataType.RegisterSimpleProperty("TopClassId", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "FTopClassId",
            });
            //FIsSysPreset  
            IsSysPresetProperty = AssistantDataType.RegisterSimpleProperty("IsSysPreset", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "fIsSysPreset",
            });

            //明细
            EntrysProperty = AssistantDataType.RegisterCollectionProperty("Entrys", AssistantDataEntry.AssistantDataEntryType, null);
        }

        /// <summary>
        /// 标识
        /// </summary>
        public string Id
        {
            // The string cast passes a null stored value through unchanged.
            get { return (string)IdProperty.GetValue(this.DataEntity); }
            set { IdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name
        {
            get { return (LocaleValue)NameProperty.GetValue(this.DataEntity); }
            set { NameProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 编码
        /// </summary>
        public string Number
        {
            get { return (string)NumberProperty.GetValue(this.DataEntity); }
            set { NumberProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 说明
        /// </summary>
        public LocaleValue Description
        {
            get { return (LocaleValue)DescriptionProperty.GetValue(this.DataEntity); }
            set { DescriptionProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 父级ID
        /// </summary>
        public string ParentID
        {
            get { return (string)ParentIDProperty.GetValue(this.DataEntity); }
            set { ParentIDProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 顶层类别
        /// </summary>
        public string TopClass
        {
            get { return (string)TopClassProperty.GetValue(this.DataEntity); }
            set { TopClassProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 是否系统预置
        /// </summary>
        public int IsSysPreset
        {
            // Unboxing cast: the stored value must be a boxed int, so a null value throws
            // NullReferenceException and a boxed value of another type throws
            // InvalidCastException.
            get { return (int)IsSysPresetProperty.GetValue(this.DataEntity); }
            set { IsSysPresetProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// There is no setter; rows are added or removed through the returned collection.
        /// </summary>
        public DynamicObjectViewCollection<AssistantDataEntry> Entrys
        {
            get
            {
                if (_entrys == null)
                    _entrys = new DynamicObjectViewCollection<AssistantDataEntry>((DynamicObjectCollection)EntrysProperty.GetValue(this.DataEntity));
                return _entrys;
            }
        }
        /// <summary>
        /// Returns a new list, empty when there are no entries; ToList copies the rows into it, so
        /// sorting leaves the order of the Entrys collection unchanged.
        /// </summary>
        public List<AssistantDataEntry> GetEntrySortBySeq()
        {
            List<AssistantDataEntry> entrys = new List<AssistantDataEntry>();
            var eatrysObjView = this.Entrys;
            if (eatrysObjView != null && eatrysObjView.Count > 0)
            {
                entrys = eatrysObjView.ToList();

                // Example: entries (Seq 2, Number A), (Seq 1, Number B), (Seq 1, Number A) sort to
                // (1, A), (1, B), (2, A); List.Sort is not stable, so only rows equal on both keys
                // may come out in either order.
                entrys.Sort(new AssistantDataEntryComparer());
            }

            return entrys;
        }
    }
    /// <summary>
    /// 助记码基础资料分录比较器
    /// </summary>
    class AssistantDataEntryComparer : IComparer<AssistantDataEntry>
    {
        /// <summary>
        /// Orders by Seq and uses Number's own CompareTo only when the Seq values are equal.
        /// </summary>
        public int Compare(AssistantDataEntry x, AssistantDataEntry y)
        {
            var result = x.Seq.CompareTo(y.Seq);
            if (result == 0)
                result = x.Number.CompareTo(y.Number);

            return result;
        }
    }

}
