/*
 * Gives typed access to one record of the "FlexValues" dynamic object type, whose alias is
 * T_BAS_FLEXVALUES, by wrapping a DynamicObject that is passed in. The static constructor
 * registers every field once on the shared FlexValuesType and stores each handle in a static
 * DynamicProperty. Each instance property then reads or writes the wrapped DataEntity through that
 * handle, so these properties are usable only after static construction has finished. The Entrys
 * collection holds FlexValuesEntry rows. GetEntrySortBySeq returns a copy of those rows ordered by
 * Seq, using FlexValuesEntryComparer.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata
{
	/// <summary>
	/// 辅助资料类型视图对象
	/// </summary>
	public class FlexValues : DynamicObjectView
	{
		#region 动态对象类型

		/// <summary>
		/// 辅助资料动态对象类型
		/// </summary>
		public static readonly DynamicObjectType FlexValuesType;

		/// <summary>
		/// 动态属性：Id
		/// </summary>
		public static readonly DynamicProperty IdProperty;
		
		/// <summary>
		/// 动态属性：Name
		/// </summary>
		public static readonly DynamicProperty NameProperty;
		
		/// <summary>
		/// 动态属性：Number
		/// </summary>
		public static readonly DynamicProperty NumberProperty;
		
		/// <summary>
		/// 动态属性：ValueType
		/// </summary>
		public static readonly DynamicProperty ValueTypeProperty;
		
		/// <summary>
		/// 动态属性：Filter
		/// </summary>
		public static readonly DynamicProperty FilterProperty;
		
		/// <summary>
		/// 动态属性：CreatorId
		/// </summary>
		public static readonly DynamicProperty CreatorIdProperty;
		
		/// <summary>
		/// 动态属性：CreateDate
		/// </summary>
		public static readonly DynamicProperty CreateDateProperty;
		
		/// <summary>
		/// 动态属性：ModifierId
		/// </summary>
		public static readonly DynamicProperty ModifierIdProperty;
		
		/// <summary>
		/// 动态属性：ModifyDate
		/// </summary>
		public static readonly DynamicProperty ModifyDateProperty;
		
		/// <summary>
		/// 动态属性：AuditorId
		/// </summary>
		public static readonly DynamicProperty AuditorIdProperty;

		/// <summary>
		/// 动态属性：AuditDate
		/// </summary>
		public static readonly DynamicProperty AuditDateProperty;
		
		/// <summary>
		/// 动态属性：ForbidderId
		/// </summary>
		public static readonly DynamicProperty ForbidderIdProperty;

		/// <summary>
		/// 动态属性：ForbidDate
		/// </summary>
		public static readonly DynamicProperty ForbidDateProperty;
		
		/// <summary>
		/// 动态属性：DocumentStatus
		/// </summary>
		public static readonly DynamicProperty DocumentStatusProperty;
		
		/// <summary>
		/// 动态属性：ForbidStatus
		/// </summary>
		public static readonly DynamicProperty ForbidStatusProperty;

		/// <summary>
		/// 动态属性：IsSysPreset
		/// </summary>
		public static readonly DynamicProperty IsSysPresetProperty;

		/// <summary>
		/// 动态属性：CreateOrgId
		/// </summary>
		public static readonly DynamicProperty CreateOrgIdProperty;

		/// <summary>
		/// 动态属性：UseOrgId
		/// </summary>
		public static readonly DynamicProperty UseOrgIdProperty;

        /// <summary>
        /// 动态属性：FlexNumber
        /// </summary>
        public static readonly DynamicProperty FlexNumberProperty;

        /// <summary>
        /// 动态属性：SubSystemId
        /// </summary>
        public static readonly DynamicProperty SubSystemIdProperty;
        #endregion

        /// <summary>
        /// 动态属性：Entrys
        /// </summary>
        public static readonly DynamicProperty EntrysProperty;
		/// <summary>
		/// Cache for the view over the Entrys collection. It is built on the first read of Entrys
		/// and then reused for the life of this instance. It is never rebuilt, even if the
		/// underlying collection value on DataEntity is later replaced.
		/// </summary>
		private DynamicObjectViewCollection<FlexValuesEntry> _entrys;
		

		/// <summary>
		/// Runs once per AppDomain, before the first use of FlexValues. The type object must exist
		/// before any Register call, because every property is registered on FlexValuesType. The
		/// returned handles are the only link between the instance properties and the fields of the
		/// dynamic object, so a field added here also needs a static field and a wrapper property
		/// below.
		/// </summary>
		static FlexValues()
		{
			// Two calls are special: Id is the only property marked PrimaryKey = true, and Name is
			// the only one registered as a locale property. Every other scalar property is a
			// simple property.
			FlexValuesType = new DynamicObjectType("FlexValues", null, null, DataEntityTypeFlag.NONE, new DataEntityTypeAttribute() { Alias = "T_BAS_FLEXVALUES" });

            // ◇Id属性实现
            IdProperty = FlexValuesType.RegisterSimpleProperty("Id", typeof(Int32), null, false, new SimplePropertyAttribute(true) { Alias = "FId", PrimaryKey = true });

			// ◇Name属性实现
			NameProperty = FlexValuesType.RegisterLocaleProperty("Name", typeof(String), new SimplePropertyAttribute() { Alias = "FName" }, typeof(string));
			
			// ◇Number属性实现
			NumberProperty = FlexValuesType.RegisterSimpleProperty("Number", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "fNumber" });
			
			// ◇ValueType属性实现
			ValueTypeProperty = FlexValuesType.RegisterSimpleProperty("ValueType", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FValueType" });
			
			// ◇Filter属性实现
			FilterProperty = FlexValuesType.RegisterSimpleProperty("Filter", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FFilter" });
			
			// ◇CreatorId属性实现
			CreatorIdProperty = FlexValuesType.RegisterSimpleProperty("CreatorId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FCreatorId" });
			
			// ◇CreateDate属性实现
			CreateDateProperty = FlexValuesType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FCreateDate" });
			
			// ◇ModifierId属性实现
			ModifierIdProperty = FlexValuesType.RegisterSimpleProperty("ModifierId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FModifierId" });
			
			// ◇ModifyDate属性实现
			ModifyDateProperty = FlexValuesType.RegisterSimpleProperty("ModifyDate", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FModifyDate" });

			// ◇AuditorId属性实现
			AuditorIdProperty = FlexValuesType.RegisterSimpleProperty("AuditorId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FAuditorId" });

			// ◇AuditDate属性实现
			AuditDateProperty = FlexValuesType.RegisterSimpleProperty("AuditDate", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FAuditDate" });

			// ◇ForbidderId属性实现
			ForbidderIdProperty = FlexValuesType.RegisterSimpleProperty("ForbidderId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FForbidderId" });
			
			// ◇ForbidDate属性实现
			ForbidDateProperty = FlexValuesType.RegisterSimpleProperty("ForbidDate", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FForbidDate" });
			
			// ◇DocumentStatus属性实现
			DocumentStatusProperty = FlexValuesType.RegisterSimpleProperty("DocumentStatus", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FDocumentStatus" });
			
			// ◇ForbidStatus属性实现
			ForbidStatusProperty = FlexValuesType.RegisterSimpleProperty("ForbidStatus", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FForbidStatus" });

			// ◇IsSysPreset属性实现
			IsSysPresetProperty = FlexValuesType.RegisterSimpleProperty("IsSysPreset", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FIsSysPreset" });

			// ◇CreateOrgId属性实现
			CreateOrgIdProperty = FlexValuesType.RegisterSimpleProperty("CreateOrgId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FCreateOrgId" });

			// ◇UseOrgId属性实现
			UseOrgIdProperty = FlexValuesType.RegisterSimpleProperty("UseOrgId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FUseOrgId" });

            // ♢FlexNumber属性实现
            FlexNumberProperty = FlexValuesType.RegisterSimpleProperty("FlexNumber", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FFlexNumber" });

            // ♢SubSystemId属性实现
            SubSystemIdProperty = FlexValuesType.RegisterSimpleProperty("SubSystemId", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FSubSystemId" });
            #region 集合属性

            #region FlexValuesEntry
            // 子单据体类型信息
            // 属性：Entrys（辅助资料序时簿）
            EntrysProperty = FlexValuesType.RegisterCollectionProperty("Entrys", FlexValuesEntry.FlexValuesEntryType);
			#endregion
			#endregion

		}

		#region 构造函数

		/// <summary>
		/// 辅助资料类型构造函数
		/// </summary>
		/// <param name="obj">动态对象</param>
		public FlexValues(DynamicObject obj) : base(obj)
		{
		}

		/// <summary>
		/// 隐含转换辅助资料类型视图对象
		/// </summary>
		/// <param name="obj">动态对象</param>
		/// <returns></returns>
		public static implicit operator FlexValues(DynamicObject obj)
		{
			// Unlike FlexType's conversion, this operator has no null check. A null DynamicObject
			// is passed to the DynamicObjectView constructor instead of producing a null
			// FlexValues.
			return new FlexValues(obj);
		}

		#endregion

		#region 属性

		/// <summary>
		/// 辅助资料
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.IdProperty"/>
		/// <remarks>
		/// 字段定义元数据:[主键]_FID_Int32_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public Int32 Id
		{
			get
			{
				// This is an unboxing cast, so it succeeds only when the stored value is a boxed
				// Int32. A null value, or a value of another numeric type such as Int64, throws.
				// FlexType's Id uses Convert.ToInt64 instead and accepts any convertible value.
				return (Int32)IdProperty.GetValue(this.DataEntity);
			}
			set
			{
				// The int is boxed and stored through the registered handle, so the value ends up
				// in the wrapped DynamicObject. The view holds no copy of it.
				IdProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 辅助资料名称
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.NameProperty"/>
		/// <remarks>
		/// 字段定义元数据:[基础]_FNAME_String_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public LocaleValue Name
		{
			get
			{
				// The cast to LocaleValue matches the RegisterLocaleProperty call in the static
				// constructor. Changing that registration to a simple string property would make
				// this cast fail at run time.
				return (LocaleValue)NameProperty.GetValue(this.DataEntity);
			}
			set
			{
				NameProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 编码
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.NumberProperty"/>
		/// <remarks>
		/// 字段定义元数据:_fNumber_String_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public string Number
		{
			get
			{
				// A reference cast to string, so a null stored value comes back as null rather
				// than throwing. Number's registered alias is spelled "fNumber", with a lowercase
				// f, unlike the other aliases.
				return (string)NumberProperty.GetValue(this.DataEntity);
			}
			set
			{
				NumberProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 价值类型
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.ValueTypeProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FValueType_String_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public string ValueType
		{
			get
			{
				// Returns the raw string without parsing it; any meaning of the ValueType codes is
				// left to callers.
				return (string)ValueTypeProperty.GetValue(this.DataEntity);
			}
			set
			{
				ValueTypeProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 过滤字段
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.FilterProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FFilter_String_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public string Filter
		{
			get
			{
				// Filter is returned as stored, and a missing value gives null.
				return (string)FilterProperty.GetValue(this.DataEntity);
			}
			set
			{
				FilterProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 创建人
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.CreatorIdProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FCreatorId_Int32_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public Int32 CreatorId
		{
			get
			{
				// This unboxing cast to Int32 works like Id's: a null or non-Int32 stored value
				// throws instead of yielding 0.
				return (Int32)CreatorIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CreatorIdProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 创建日期
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.CreateDateProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FCreateDate_DateTime_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public DateTime CreateDate
		{
			get
			{
				// Unboxing to DateTime needs a boxed DateTime. A null stored date throws here,
				// because the property type is not nullable.
				return (DateTime)CreateDateProperty.GetValue(this.DataEntity);
			}
			set
			{
				CreateDateProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 修改人
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.ModifierIdProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FModifierId_Int32_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public Int32 ModifierId
		{
			get
			{
				// This cast follows the same Int32 unboxing rule as CreatorId.
				return (Int32)ModifierIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				ModifierIdProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 修改日期
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.ModifyDateProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FModifyDate_DateTime_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public DateTime ModifyDate
		{
			get
			{
				// Unboxing a null ModifyDate throws, the same as CreateDate.
				return (DateTime)ModifyDateProperty.GetValue(this.DataEntity);
			}
			set
			{
				ModifyDateProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 审核人
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.AuditorIdProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FAuditorId_Int32_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public Int32 AuditorId
		{
			get
			{
				// The auditor id follows the same Int32 unboxing rule, so an unset value that is
				// stored as null throws.
				return (Int32)AuditorIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				AuditorIdProperty.SetValue(this.DataEntity, value);
			}
		}

		/// <summary>
		/// 审核日期
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.AuditDateProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FAuditDate_DateTime_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public DateTime AuditDate
		{
			get
			{
				// Like the other date getters, this one requires a boxed DateTime and throws on
				// null.
				return (DateTime)AuditDateProperty.GetValue(this.DataEntity);
			}
			set
			{
				AuditDateProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 禁用人
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.ForbidderIdProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FForbidderId_Int32_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public Int32 ForbidderId
		{
			get
			{
				// The forbidder id unboxes to Int32 just as the other id fields do.
				return (Int32)ForbidderIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				ForbidderIdProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 禁用日期
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.ForbidDateProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FForbidDate_DateTime_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public DateTime ForbidDate
		{
			get
			{
				// The forbid date getter throws when nothing is stored, like the other DateTime
				// properties.
				return (DateTime)ForbidDateProperty.GetValue(this.DataEntity);
			}
			set
			{
				ForbidDateProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 数据状态
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.DocumentStatusProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FDocumentStatus_String_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public string DocumentStatus
		{
			get
			{
				// DocumentStatus is a plain string. This view does not check it against any set of
				// status codes.
				return (string)DocumentStatusProperty.GetValue(this.DataEntity);
			}
			set
			{
				DocumentStatusProperty.SetValue(this.DataEntity, value);
			}
		}
		
		/// <summary>
		/// 禁用状态
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.ForbidStatusProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FForbidStatus_String_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public string ForbidStatus
		{
			get
			{
				// ForbidStatus is also passed through unchecked, and a null value is returned as
				// null.
				return (string)ForbidStatusProperty.GetValue(this.DataEntity);
			}
			set
			{
				ForbidStatusProperty.SetValue(this.DataEntity, value);
			}
		}

		/// <summary>
		/// 系统预置
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.IsSysPresetProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FIsSysPreset_Int32_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public Int32 IsSysPreset
		{
			get
			{
				// IsSysPreset is an Int32 rather than a bool, so callers compare the number
				// themselves; a non-Int32 stored value throws here.
				return (Int32)IsSysPresetProperty.GetValue(this.DataEntity);
			}
			set
			{
				IsSysPresetProperty.SetValue(this.DataEntity, value);
			}
		}

		/// <summary>
		/// 所属组织
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.CreateOrgIdProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FCreateOrgId_Int32_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public Int32 CreateOrgId
		{
			get
			{
				// This Int32 unboxing works the same way as UseOrgId below.
				return (Int32)CreateOrgIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				CreateOrgIdProperty.SetValue(this.DataEntity, value);
			}
		}

		/// <summary>
		/// 使用组织
		/// </summary>
		/// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.UseOrgIdProperty"/>
		/// <remarks>
		/// 字段定义元数据:_FUseOrgId_Int32_False_False_T_BAS_FLEXVALUES_0
		/// </remarks>
		public Int32 UseOrgId
		{
			get
			{
				// The use org id unboxes to Int32, so a null stored value throws.
				return (Int32)UseOrgIdProperty.GetValue(this.DataEntity);
			}
			set
			{
				UseOrgIdProperty.SetValue(this.DataEntity, value);
			}
		}

        /// <summary>
        /// 辅助资料编码
        /// </summary>
        /// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.FlexNumberProperty"/>
        /// <remarks>
        /// 字段定义元数据:_FFlexNumber_String_False_False_T_BAS_FLEXVALUES_0
        /// </remarks>
        public string FlexNumber
        {
            get
            {
                // FlexNumber is a separate field from Number and has its own alias, FFlexNumber.
                // Reading one never reads the other.
                return (string)FlexNumberProperty.GetValue(this.DataEntity);
            }
            set
            {
                FlexNumberProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 使用子系统
        /// </summary>
        /// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.SubSystemIdProperty"/>
        /// <remarks>
        /// 字段定义元数据:_FSubSystemId_String_False_False_T_BAS_FLEXVALUES_0
        /// </remarks>
        public string SubSystemId
        {
            get
            {
                // SubSystemId is stored as a string, not an Int32 like the other ids, so no
                // numeric conversion happens here.
                return (string)SubSystemIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                SubSystemIdProperty.SetValue(this.DataEntity, value);
            }
        }
        #region Entrys
        /// <summary>
        /// 子单据体属性
        /// </summary>
        /// <see cref="Kingdee.BOS.Core.Metadata.FlexValues.EntrysProperty"/>
        /// <remarks>
        /// 属性：Entrys（辅助资料序时簿）
        /// </remarks>
        public DynamicObjectViewCollection<FlexValuesEntry> Entrys
        {
			get
			{
				// On the first call, the ?? operator wraps the DynamicObjectCollection held in the
				// Entrys property and stores the wrapper in _entrys. Every later call returns that
				// same wrapper, so rows added through it go into the entity's own collection. The
				// cast needs the stored value to be a DynamicObjectCollection.
				return _entrys ?? (this._entrys = new DynamicObjectViewCollection<FlexValuesEntry>((DynamicObjectCollection)EntrysProperty.GetValue(this.DataEntity)));
			}
        }
        #endregion
        #endregion

        /// <summary>
        /// 根据辅助资料Seq排序
        /// </summary>
        public List<FlexValuesEntry> GetEntrySortBySeq()
        {
             // Starting with an empty list means callers never receive null. A missing or empty
             // entry collection yields an empty list.
             List<FlexValuesEntry> result=new List<FlexValuesEntry>();
             // The local shadows the property of the same name. Reading it here builds and caches
             // the collection view if that has not happened yet.
             DynamicObjectViewCollection<FlexValuesEntry> Entrys = this.Entrys;
             // Both conditions must hold before sorting. With zero rows, the empty list from above
             // is returned as it is.
             if (Entrys!=null&&Entrys.Count>0)
             {
                 // ToList copies the row views into a new list. Sorting therefore reorders only
                 // this copy, and the order of the entity's Entrys collection is left unchanged.
                 result = Entrys.ToList();
                 // List.Sort is not stable, so rows with equal Seq may come out in any relative
                 // order. With Seq values 3, 1, 2, the result order is 1, 2, 3.
                 result.Sort(new FlexValuesEntryComparer());            
             }
             // Each call builds a new list, so changing the returned list does not affect later
             // calls or the entity.
             return result;
        }
    }

    /// <summary>
    /// 辅助资料序时薄Seq排序比较
    /// </summary>
    class FlexValuesEntryComparer : IComparer<FlexValuesEntry>
    {
        /// <summary>
        /// Compares by Seq alone, in ascending order. Neither argument may be null, because x.Seq
        /// or y.Seq would throw.
        /// </summary>
        public int Compare(FlexValuesEntry x, FlexValuesEntry y)
        {
            // CompareTo returns a negative number when x.Seq is smaller. For Seq 2 against Seq 5
            // the result is negative, so the row with Seq 2 sorts first. Equal values give 0.
            return x.Seq.CompareTo(y.Seq);
        }
    }
}
