/*
 * Wraps a DynamicObject of per-user bill parameters in a typed view, so callers read and write
 * settings as ordinary properties. The static DynamicProperty fields each register one setting on
 * the shared BillUserParameterType when the class is initialized. Each property then reads through
 * GetValue on DataEntity and writes through the inherited SetValue. The two entry collections go
 * the other way: each is wrapped in a DynamicObjectViewCollection that is cached in a private
 * field and rebuilt on every getter call. ExistBillSummaryField reads only that cache, so
 * BillSummaryFieldEntry has to be read or set first. Copy builds a new view over a deep copy of
 * the entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Linq;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.Core.Objects.BillUserParameter
{ 
	[System.Serializable]
	public class BillUserParameterView : Kingdee.BOS.Core.Util.IdView
	{
		/// <summary>
		/// Builds the shared dynamic type on top of IdView.IdViewType, so the inherited identity
		/// properties come first and every RegisterSimpleProperty call below adds to this one type.
		/// Static field initializers run in textual order, so this field must stay above all the
		/// property registrations. If it were moved below them, those calls would run while it is
		/// still null and the type initializer would fail.
		/// </summary>
		protected static readonly DynamicObjectType BillUserParameterType = new DynamicObjectType("BillUserParameter", Kingdee.BOS.Core.Util.IdView.IdViewType, null, new DataEntityTypeFlag(), new object[]{new DataEntityTypeAttribute()});
		
		#region._DicObjCollection_

		/// <summary>
		/// Cached wrappers over the entity's entry collections. Each stays null until its getter
		/// finds the collection on DataEntity or its setter creates one. Copies and newly converted
		/// views start with both wrappers null.
		/// </summary>
		private DynamicObjectViewCollection<SummaryFieldEntry> _summaryFieldEntry;
		private DynamicObjectViewCollection<BillSummaryFieldEntry> _billSummaryFieldEntry;
		#endregion._DicObjCollection_
		
		public List<SummaryFieldEntry> SummaryFieldEntry
		{
			// Builds a new wrapper over "ListSummaryFieldEntity" on every call, so the cache
			// always follows the entity's current collection when that collection exists. The
			// result is a new List from ToList, so adding to or removing from the returned list
			// leaves the wrapper untouched. Use the setter to replace the entries.
			get
			{
				if (this.DataEntity["ListSummaryFieldEntity"] != null)
                {
                    _summaryFieldEntry = new DynamicObjectViewCollection<SummaryFieldEntry>((DynamicObjectCollection)this.DataEntity["ListSummaryFieldEntity"]);
                }
                // If the entity value is null and nothing was cached, this returns an empty list
                // rather than null. If the entity value is null but an earlier call cached a
                // wrapper, this returns that wrapper's items.
                return _summaryFieldEntry == null ? new List<SummaryFieldEntry>() : _summaryFieldEntry.ToList();
			}
			set
			{
				// Assigning null drops only the cached wrapper; the entity's
				// "ListSummaryFieldEntity" value is not touched here.
				if (value == null)
				{
					this._summaryFieldEntry = null;
				}
				else
				{
					// Creates the wrapper over the entity's collection only when no wrapper is
					// cached, so later assignments reuse the same wrapper.
					if (this._summaryFieldEntry == null)
					{
						this._summaryFieldEntry = new DynamicObjectViewCollection<SummaryFieldEntry>((DynamicObjectCollection)this.DataEntity["ListSummaryFieldEntity"]);
					}
					// Clearing first makes assignment a replacement, not an append. For example,
					// assigning a list of two entries to a view that held three leaves exactly
					// those two. Duplicates in the assigned list are all added.
					this._summaryFieldEntry.Clear();
					foreach (SummaryFieldEntry item in value)
					{
						this._summaryFieldEntry.Add(item);
					}
				}
			}
		}
		
		/// <summary>
		/// Checks the cached wrapper, not DataEntity. It stays false until the
		/// BillSummaryFieldEntry getter has found the collection or its setter has been given a
		/// non-null list. For example, cached entries whose BillIsSum values are false and true
		/// give true, and an empty cache gives false.
		/// </summary>
		public bool ExistBillSummaryField
		{
			get
			{
				if(_billSummaryFieldEntry!=null)
					return _billSummaryFieldEntry.Any(f => f.BillIsSum);
				else 
					return false;
			}
		}
		
		public List<BillSummaryFieldEntry> BillSummaryFieldEntry
		{
			get
			{
				// Returns null, not an empty list, when the entity's dynamic type has no
				// "BillSummaryFieldEntity" property at all. Callers therefore have to handle null
				// as well as empty. In that case the cache is also left as it was.
				if (!this.DataEntity.DynamicObjectType.Properties.ContainsKey("BillSummaryFieldEntity"))
                    return null;
                // Past the property check, this works like the SummaryFieldEntry getter: a new
                // wrapper on each call when the collection is present, then a fresh List, or an
                // empty List if nothing is cached.
                if (this.DataEntity["BillSummaryFieldEntity"] != null)
                {
                    _billSummaryFieldEntry = new DynamicObjectViewCollection<BillSummaryFieldEntry>((DynamicObjectCollection)this.DataEntity["BillSummaryFieldEntity"]);
                }
                return _billSummaryFieldEntry == null ? new List<BillSummaryFieldEntry>() : _billSummaryFieldEntry.ToList();
			}
			set
			{
				// Like the SummaryFieldEntry setter: null discards only the cache, and any other
				// list replaces the wrapper's items through Clear and then Add in the given order.
				if (value == null)
				{
					this._billSummaryFieldEntry = null;
				}
				else
				{
					if (this._billSummaryFieldEntry == null)
					{
						this._billSummaryFieldEntry = new DynamicObjectViewCollection<BillSummaryFieldEntry>((DynamicObjectCollection)this.DataEntity["BillSummaryFieldEntity"]);
					}
					this._billSummaryFieldEntry.Clear();
					foreach (BillSummaryFieldEntry item in value)
					{
						this._billSummaryFieldEntry.Add(item);
					}
				}
			}
		}
		/// <summary>
		/// Goes through the SummaryFieldEntry getter, so the wrapper is rebuilt and copied before a
		/// linear scan. The match uses string.Equals, which is ordinal and case-sensitive, and the
		/// first match wins if keys repeat. A null key matches nothing and gives null. Every entry
		/// needs a non-null FieldKey, because Equals is called on it.
		/// </summary>
		public SummaryFieldEntry GetSummaryFieldEntryByKey(string key)
		{
			return SummaryFieldEntry.Where(p => p.FieldKey.Equals(key)).FirstOrDefault();
		}
		
		/// <summary>
		/// Each setting follows the same pattern: it is registered once on the shared type with its
		/// name, CLR type and a SimplePropertyAttribute. Boolean settings are mapped with
		/// DbType.StringFixedLength.
		/// </summary>
		public static readonly DynamicProperty FAllowDspSeqProperty = BillUserParameterType.RegisterSimpleProperty("FAllowDspSeq", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 代表是否允许调整列表界面的显示顺序, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FAllowDspSeq
		{
			// The (bool) cast unboxes, so the stored value must be a boxed bool. A null would
			// throw NullReferenceException, and a value of another type would throw
			// InvalidCastException.
			get { return (bool)FAllowDspSeqProperty.GetValue(this.DataEntity); }
			// Writes through the inherited SetValue, passing the property object, a name string
			// and the target entity. Here the name string is the same as the registered name.
			set { this.SetValue(FAllowDspSeqProperty, "FAllowDspSeq", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FAutoSaveLayoutProperty = BillUserParameterType.RegisterSimpleProperty("FAutoSaveLayout", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 代表是否将用户自定义列表栏位自动保存, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FAutoSaveLayout
		{
			get { return (bool)FAutoSaveLayoutProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FAutoSaveLayoutProperty, "FAutoSaveLayout", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FCustLayoutByViewProperty = BillUserParameterType.RegisterSimpleProperty("FCustLayoutByView", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCustLayoutByView", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// FCustLayoutByView, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FCustLayoutByView
		{
			get { return (bool)FCustLayoutByViewProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FCustLayoutByViewProperty, "FCustLayoutByView", this.DataEntity, value); }
		}

		/// <summary>
		/// Registered as a string under "DsiableClearRowOps", with an alias of the same spelling.
		/// </summary>
		public static readonly DynamicProperty ClearRowOperationsProperty = BillUserParameterType.RegisterSimpleProperty("DsiableClearRowOps", typeof(string), null, false, new object[]{new SimplePropertyAttribute{Alias = "DsiableClearRowOps", DbType = DbType.String}});
		
		/// <summary>
		/// 禁止行操作中清空当前行数据操作, 类型：System.String, 缺省值：
		/// </summary>
				
		public string ClearRowOperations
		{
			// Uses "as string", so a null or non-string stored value reads back as null rather
			// than throwing, unlike the direct casts used by the other getters.
			get { return ClearRowOperationsProperty.GetValue(this.DataEntity) as string; }
			// The name string passed to SetValue carries an F prefix that the registered name
			// lacks.
			set { this.SetValue(ClearRowOperationsProperty, "FDsiableClearRowOps", this.DataEntity, value); }
		}

		public static readonly DynamicProperty FNavigateToFirstRowProperty = BillUserParameterType.RegisterSimpleProperty("FNavigateToFirstRow", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 列表界面中点击导航栏首页时，加载检查第1条记录选中状态, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FNavigateToFirstRow
		{
			get { return (bool)FNavigateToFirstRowProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FNavigateToFirstRowProperty, "FNavigateToFirstRow", this.DataEntity, value); }
		}

		public static readonly DynamicProperty FBatchFillIsNullProperty = BillUserParameterType.RegisterSimpleProperty("FBatchFillIsNull", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 单价,折扣,金额,折扣额行操作补充时,填充null, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FBatchFillIsNull
		{
			get { return (bool)FBatchFillIsNullProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FBatchFillIsNullProperty, "FBatchFillIsNull", this.DataEntity, value); }
		}

		public static readonly DynamicProperty FColorDiffProperty = BillUserParameterType.RegisterSimpleProperty("FColorDiff", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// FColorDiff, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FColorDiff
		{
			get { return (bool)FColorDiffProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FColorDiffProperty, "FColorDiff", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FAutoSaveDefsultSchemeProperty = BillUserParameterType.RegisterSimpleProperty("FAutoSaveDefsultScheme", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// FAutoSaveDefsultScheme, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FAutoSaveDefsultScheme
		{
			get { return (bool)FAutoSaveDefsultSchemeProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FAutoSaveDefsultSchemeProperty, "FAutoSaveDefsultScheme", this.DataEntity, value); }
		}

		public static readonly DynamicProperty FConvertDefaultBillProperty = BillUserParameterType.RegisterSimpleProperty("FConvertDefaultBill", typeof(string), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCombo", DbType = DbType.String}});
		
		/// <summary>
		/// 缺省单据转换显示方式, 类型：System.String, 缺省值：
		/// </summary>
				
		public string FConvertDefaultBill
		{
			// A direct (string) cast: null reads back as null, but a value of another type throws
			// InvalidCastException.
			get { return (string)FConvertDefaultBillProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FConvertDefaultBillProperty, "FConvertDefaultBill", this.DataEntity, value); }
		}

		public static readonly DynamicProperty FSelectDefaultBillProperty = BillUserParameterType.RegisterSimpleProperty("FSelectDefaultBill", typeof(string), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCombo", DbType = DbType.String}});
		
		/// <summary>
		/// 缺省推式转换显示方式, 类型：System.String, 缺省值：
		/// </summary>
				
		public string FSelectDefaultBill
		{
			get { return (string)FSelectDefaultBillProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FSelectDefaultBillProperty, "FSelectDefaultBill", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FDspDetailToF8Property = BillUserParameterType.RegisterSimpleProperty("FDspDetailToF8", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 在明细中，是否下拉选择替代F8选择基础资料，默认为不勾选, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FDspDetailToF8
		{
			get { return (bool)FDspDetailToF8Property.GetValue(this.DataEntity); }
			set { this.SetValue(FDspDetailToF8Property, "FDspDetailToF8", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FForbidAutoListProperty = BillUserParameterType.RegisterSimpleProperty("FForbidAutoList", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 禁止自动打开列表界面, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FForbidAutoList
		{
			get { return (bool)FForbidAutoListProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FForbidAutoListProperty, "FForbidAutoList", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FForbidAutoList2FilterProperty = BillUserParameterType.RegisterSimpleProperty("FForbidAutoList2Filter", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 列表自动打开列表过滤界面, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FForbidAutoList2Filter
		{
			get { return (bool)FForbidAutoList2FilterProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FForbidAutoList2FilterProperty, "FForbidAutoList2Filter", this.DataEntity, value); }
		}

		/// <summary>
		/// Registered as Int64 with only an alias and no DbType, unlike the boolean settings.
		/// </summary>
		public static readonly DynamicProperty FForzenProperty = BillUserParameterType.RegisterSimpleProperty("FForzen", typeof(long), null, false, new object[]{new SimplePropertyAttribute{Alias = "FINTEGER", }});
		
		/// <summary>
		/// 指定冻结到某个列，为空不冻结列, 类型：System.Int64, 缺省值：0
		/// </summary>
				
		public long FForzen
		{
			// Unboxing with (long) needs a stored Int64 exactly. A boxed Int32, for example,
			// throws InvalidCastException instead of widening.
			get { return (long)FForzenProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FForzenProperty, "FForzen", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FIsShowFilterProperty = BillUserParameterType.RegisterSimpleProperty("FIsShowFilter", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// FIsShowFilter, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FIsShowFilter
		{
			get { return (bool)FIsShowFilterProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FIsShowFilterProperty, "FIsShowFilter", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FMegerHeaderProperty = BillUserParameterType.RegisterSimpleProperty("FMegerHeader", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 合并表头, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FMegerHeader
		{
			get { return (bool)FMegerHeaderProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FMegerHeaderProperty, "FMegerHeader", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FForbidOpRefleshDataProperty = BillUserParameterType.RegisterSimpleProperty("FForbidOpRefleshData", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 禁止行操作中刷新数据操作, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FForbidOpRefleshData
		{
			get { return (bool)FForbidOpRefleshDataProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FForbidOpRefleshDataProperty, "FForbidOpRefleshData", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FOpClearSelectedRowProperty = BillUserParameterType.RegisterSimpleProperty("FOpClearSelectedRow", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 行操作中清空操作只影响选中行, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FOpClearSelectedRow
		{
			get { return (bool)FOpClearSelectedRowProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FOpClearSelectedRowProperty, "FOpClearSelectedRow", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FZeroNotDispProperty = BillUserParameterType.RegisterSimpleProperty("FZeroNotDisp", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 数字类型为0的时候，不显示0, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FZeroNotDisp
		{
			get { return (bool)FZeroNotDispProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FZeroNotDispProperty, "FZeroNotDisp", this.DataEntity, value); }
		}

		public static readonly DynamicProperty FPreForzenProperty = BillUserParameterType.RegisterSimpleProperty("FPreForzen", typeof(long), null, false, new object[]{new SimplePropertyAttribute{Alias = "FINTEGER", }});
		
		/// <summary>
		/// 0 不冻结，1 冻结编号，2 重结物料，, 类型：System.Int64, 缺省值：0
		/// </summary>
				
		public long FPreForzen
		{
			// Same unboxing rule as FForzen: the stored value must be a boxed Int64.
			get { return (long)FPreForzenProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FPreForzenProperty, "FPreForzen", this.DataEntity, value); }
		}

		/// <summary>
		/// Holds a single text value, registered under "FreezeColumn" with the FTEXT alias.
		/// </summary>
		public static readonly DynamicProperty FreezeColumnProperty = BillUserParameterType.RegisterSimpleProperty("FreezeColumn", typeof(string), null, false, new object[]{new SimplePropertyAttribute{Alias = "FTEXT", }});
		
		/// <summary>
		/// FFreezeColumn,5个以逗号分割, 类型：System.String, 缺省值：
		/// </summary>
				
		public string FreezeColumn
		{
			get { return (string)FreezeColumnProperty.GetValue(this.DataEntity); }
			// As with ClearRowOperations, the name given to SetValue is "FFreezeColumn", with a
			// prefix that the registered name "FreezeColumn" lacks.
			set { this.SetValue(FreezeColumnProperty, "FFreezeColumn", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FSaveAndNewProperty = BillUserParameterType.RegisterSimpleProperty("FSaveAndNew", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 保存并新增, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FSaveAndNew
		{
			get { return (bool)FSaveAndNewProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FSaveAndNewProperty, "FSaveAndNew", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FSaveAndSubmitProperty = BillUserParameterType.RegisterSimpleProperty("FSaveAndSubmit", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX1", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 保存并提交, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FSaveAndSubmit
		{
			get { return (bool)FSaveAndSubmitProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FSaveAndSubmitProperty, "FSaveAndSubmit", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FSubmitAndAuditProperty = BillUserParameterType.RegisterSimpleProperty("FSubmitAndAudit", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 提交并审核, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FSubmitAndAudit
		{
			get { return (bool)FSubmitAndAuditProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FSubmitAndAuditProperty, "FSubmitAndAudit", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FListSubmitAndAuditProperty = BillUserParameterType.RegisterSimpleProperty("FListSubmitAndAudit", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 列表界面单据提交并审核, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FListSubmitAndAudit
		{
			get { return (bool)FListSubmitAndAuditProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FListSubmitAndAuditProperty, "FListSubmitAndAudit", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty FTrackWholeBillProperty = BillUserParameterType.RegisterSimpleProperty("FTrackWholeBill", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 查看关联单据时，显示除草稿外的全部单据, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FTrackWholeBill
		{
			get { return (bool)FTrackWholeBillProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FTrackWholeBillProperty, "FTrackWholeBill", this.DataEntity, value); }
		}
		
		/// <summary>
		/// Unlike the other boolean settings, this one's attribute sets only an alias matching its
		/// own name and no DbType.
		/// </summary>
		public static readonly DynamicProperty FTrackQueryTypeProperty = BillUserParameterType.RegisterSimpleProperty("FTrackQueryType", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FTrackQueryType"}});
		
		/// <summary>
		/// FTrackQueryType, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool FTrackQueryType
		{
			get { return (bool)FTrackQueryTypeProperty.GetValue(this.DataEntity); }
			set { this.SetValue(FTrackQueryTypeProperty, "FTrackQueryType", this.DataEntity, value); }
		}
		
		public static readonly DynamicProperty SelectByBillIdProperty = BillUserParameterType.RegisterSimpleProperty("SelectByBillId", typeof(bool), null, false, new object[]{new SimplePropertyAttribute{Alias = "FCHECKBOX", DbType = DbType.StringFixedLength}});
		
		/// <summary>
		/// 高级过滤界面,选中列表数据行过滤条件为当前行内码, 类型：System.Boolean, 缺省值：0
		/// </summary>
				
		public bool SelectByBillId
		{
			get { return (bool)SelectByBillIdProperty.GetValue(this.DataEntity); }
			// The name passed to SetValue is "FSelectByBillId", while the property is registered
			// as "SelectByBillId".
			set { this.SetValue(SelectByBillIdProperty, "FSelectByBillId", this.DataEntity, value); }
		}

		/// <summary>
		/// Wraps an existing entity without a form model; the implicit conversion and Copy both
		/// create views through this constructor.
		/// </summary>
		public BillUserParameterView(DynamicObject obj) : base(obj)
		{
		}
		
		/// <summary>
		/// Wraps an entity together with a form model, and both are handed on to IdView.
		/// </summary>
		public BillUserParameterView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
		{
		}
		
		/// <summary>
		/// Lets a DynamicObject be assigned straight to a BillUserParameterView variable. A null
		/// object yields a null view, not a view over null. Each conversion creates a new view, so
		/// cached entry wrappers are never shared between conversions.
		/// </summary>
		public static implicit operator BillUserParameterView(DynamicObject obj)
		{
			if (obj == null)
				return null;

			return new BillUserParameterView(obj);
		}
		
				
		/// <summary>
		/// Deep-copies DataEntity through ObjectUtils.CreateCopy using binary-formatter
		/// serialization, then wraps the copy with the single-argument constructor, so any form
		/// model is not carried over. The new view's entry caches start as null, so
		/// ExistBillSummaryField on the copy is false until BillSummaryFieldEntry is read or set on
		/// it.
		/// </summary>
		public BillUserParameterView Copy()
        {
            DynamicObject dynamicObject = (DynamicObject)ObjectUtils.CreateCopy((object)this.DataEntity, FormatterType.BinaryFormatter);
            return new BillUserParameterView(dynamicObject);
        }
	}
}
