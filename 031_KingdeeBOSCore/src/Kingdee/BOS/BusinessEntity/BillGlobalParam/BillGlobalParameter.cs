/*
 * Wraps a DynamicObject that holds one form's bill-level global parameters and exposes its values
 * as typed properties and four child entry collections: field parameters, search settings,
 * operation permissions and cloud SMS settings. Each collection is reached through a lazily built
 * DynamicObjectViewCollection kept in a private field. The public getters return list snapshots,
 * while the Add, Clear and Remove helpers call the getter first so that field exists, then change
 * the cached collection. Scalar properties read DataEntity by key, and most fall back to false, 0,
 * an empty string or a fixed default when the value is null or the entity type lacks the property.
 * Copy gives an independent deep copy, and the CompareTo implementation reports whether two
 * parameter sets differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Enums;


namespace Kingdee.BOS.BusinessEntity.BillGlobalParam
{
    /// <summary>
    /// 单据级别全局参数
    /// </summary>
    [Serializable]
    public class BillGlobalParameter : DynamicObjectView, IComparable<BillGlobalParameter>
	{
        /// <summary>
        /// Shared entity type named "BillGlobalParameter" with alias "T_BAS_BillGlobalParameter".
        /// It has no parent and no primary-key property passed in, and it is built once for the
        /// whole process.
        /// </summary>
        public static readonly DynamicObjectType BillGlobalParameterType
            = new DynamicObjectType("BillGlobalParameter", null, null, DataEntityTypeFlag.Normal,
                                                  new DataEntityTypeAttribute() { Alias = "T_BAS_BillGlobalParameter" });

        #region 数据对象转换
        
        /// <summary>
        /// Lets a DynamicObject be assigned straight to a BillGlobalParameter variable. It wraps
        /// the given object through the constructor below; it does not copy it.
        /// </summary>
        public static implicit operator BillGlobalParameter(DynamicObject obj)
        {
            return new BillGlobalParameter(obj);
        }
		
		/// <summary>
		/// Passes the object to the DynamicObjectView base, which exposes it as DataEntity. Every
		/// property in this class reads and writes that same object.
		/// </summary>
		public BillGlobalParameter(DynamicObject obj)
			: base(obj)
		{ }

        #endregion

        #region 全局属性
        /// <summary>
        /// Cache for the "BillGlobalParamField" entry view. It stays null until the
        /// ParamFieldEntries getter or a non-null set builds it, and a null set puts it back to
        /// null.
        /// </summary>
        private DynamicObjectViewCollection<BillGlobalParamField> _paramFieldEntry;
        /// <summary>
        /// 字段参数
        /// </summary>
        public List<BillGlobalParamField> ParamFieldEntries
        {
            // Builds the view over DataEntity["BillGlobalParamField"] on first access and reuses
            // it after that.
            get
            {
                if (this._paramFieldEntry == null)
                {
                    this._paramFieldEntry = new DynamicObjectViewCollection<BillGlobalParamField>(
                        (DynamicObjectCollection)this.DataEntity["BillGlobalParamField"]);
                }
                // ToList returns a new list each time, so adding to or removing from the returned
                // list leaves the cached view unchanged. Changes must go through the setter or the
                // Add, Clear and Remove helpers.
                return this._paramFieldEntry.ToList();
            }
            set
            {
                // A null value only drops the cached view. DataEntity is not touched, so the next
                // get rebuilds the view from the same stored collection.
                if (value == null)
                {
                    this._paramFieldEntry = null;
                    return;
                }
                // The view is built here as well, so a set that comes before any get still has
                // something to fill.
                if (this._paramFieldEntry == null)
                    this._paramFieldEntry = new DynamicObjectViewCollection<BillGlobalParamField>(
                        this.DataEntity["BillGlobalParamField"] as DynamicObjectCollection);

                // Clearing before the loop makes the set a full replacement rather than a merge.
                // For example, setting [A] over existing [A, B] leaves only A. Duplicate keys in
                // the value are not filtered out here.
                this._paramFieldEntry.Clear();
                foreach (var item in value)
                {
                    this._paramFieldEntry.Add(item);
                }
            }
        }

        /// <summary>
        /// Cache for the "BillGlobalParamSearch" entry view. It follows the same lazy-build and
        /// null-reset rules as _paramFieldEntry.
        /// </summary>
        private DynamicObjectViewCollection<BillGlobalParamSearch> _paramSearchEntry;

        /// <summary>
        /// 单据搜索设置
        /// </summary>
        public List<BillGlobalParamSearch> ParamSearchEntries
        {
            get
            {
                if (this._paramSearchEntry == null)
                {
                    this._paramSearchEntry = new DynamicObjectViewCollection<BillGlobalParamSearch>(
                        (DynamicObjectCollection)this.DataEntity["BillGlobalParamSearch"]);
                }
                // Returns a fresh snapshot list on every call, so edits to the returned list do
                // not reach the cached view.
                return this._paramSearchEntry.ToList();
            }
            // A null value resets only the cache. Any other value clears the cached view and then
            // adds each item in order.
            set
            {
                if (value == null)
                {
                    this._paramSearchEntry = null;
                    return;
                }
                if (this._paramSearchEntry == null)
                    this._paramSearchEntry = new DynamicObjectViewCollection<BillGlobalParamSearch>(
                        this.DataEntity["BillGlobalParamSearch"] as DynamicObjectCollection);

                this._paramSearchEntry.Clear();
                foreach (var item in value)
                {
                    this._paramSearchEntry.Add(item);
                }
            }
        }

        /// <summary>
        /// Cache for the "BILLGLOBALPARAMOPERATION" entry view. It follows the same lazy-build and
        /// null-reset rules as the other entry caches.
        /// </summary>
        private DynamicObjectViewCollection<BillGlobalParamOperation> _paramOperationEntry;

        /// <summary>
        /// 单据级别操作权限
        /// </summary>
        public List<BillGlobalParamOperation> ParamOperationEntries
        {
            get
            {
                if (this._paramOperationEntry == null)
                {
                    this._paramOperationEntry = new DynamicObjectViewCollection<BillGlobalParamOperation>(
                        (DynamicObjectCollection)this.DataEntity["BILLGLOBALPARAMOPERATION"]);
                }
                // Like the other entry getters, this returns a new list that is detached from the
                // cached view.
                return this._paramOperationEntry.ToList();
            }
            set
            {
                if (value == null)
                {
                    this._paramOperationEntry = null;
                    return;
                }
                if (this._paramOperationEntry == null)
                    this._paramOperationEntry = new DynamicObjectViewCollection<BillGlobalParamOperation>(
                        this.DataEntity["BILLGLOBALPARAMOPERATION"] as DynamicObjectCollection);

                this._paramOperationEntry.Clear();
                foreach (var item in value)
                {
                    this._paramOperationEntry.Add(item);
                }
            }
        }

        /// <summary>
        /// Cache for the "BILLCLOUDSMSCONFIG" entry view used by ParamOperationSendSMSEntries.
        /// </summary>
        private DynamicObjectViewCollection<BillGlobalParamSendSMS> _paramSendSMSEntry;

        /// <summary>
        /// 云平台短信下发配置
        /// </summary>
        public List<BillGlobalParamSendSMS> ParamOperationSendSMSEntries
        {
            get
            {
                if (this._paramSendSMSEntry == null)
                {
                    this._paramSendSMSEntry = new DynamicObjectViewCollection<BillGlobalParamSendSMS>(
                        (DynamicObjectCollection)this.DataEntity["BILLCLOUDSMSCONFIG"]);
                }
                // Returns a snapshot copy of the cached SMS configuration view.
                return this._paramSendSMSEntry.ToList();
            }
            set
            {
                if (value == null)
                {
                    this._paramSendSMSEntry = null;
                    return;
                }
                if (this._paramSendSMSEntry == null)
                    this._paramSendSMSEntry = new DynamicObjectViewCollection<BillGlobalParamSendSMS>(
                        this.DataEntity["BILLCloudSMSCONFIG"] as DynamicObjectCollection);

                // Replaces the cached SMS view's contents with the given items, in the order
                // given.
                this._paramSendSMSEntry.Clear();
                foreach (var item in value)
                {
                    this._paramSendSMSEntry.Add(item);
                }
            }
        }

        /// <summary>
        /// 主键
        /// </summary>
        public string Id
        {
            get
            {
                // A null Id reads as "", so callers never get null back. Any other stored value is
                // turned into text with ToString.
                return this.DataEntity["Id"] == null ? "" : this.DataEntity["Id"].ToString();
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

		/// <summary>
		/// 同附件删除者制单者
		/// </summary>
		public bool IsSameAttachmentDeleterMaker
		{
			get
			{
				// Short-circuits in order: if the entity type has no "IsSameAtmDelMaker" property,
				// the getter returns false without reading the indexer. A null value also reads as
				// false.
				return this.DataEntity.DynamicObjectType.Properties.ContainsKey("IsSameAtmDelMaker") && this.DataEntity["IsSameAtmDelMaker"] != null && Convert.ToBoolean(this.DataEntity["IsSameAtmDelMaker"]);
			}
			set
			{
				// When the entity type lacks the property, the write is skipped and the value is
				// silently dropped.
				if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("IsSameAtmDelMaker"))
				{
					this.DataEntity["IsSameAtmDelMaker"] = value;
				}
			}
		}



		/// <summary>
		/// FORMID
		/// </summary>
		public string FORMID
		{
			get
			{
				// A null FORMID reads as "", in the same way as Id.
				return this.DataEntity["FORMID"] == null ? "" : this.DataEntity["FORMID"].ToString();
			}
			set
			{
				this.DataEntity["FORMID"] = value;
			}
		}

        /// <summary>
        /// 工作流规则
        /// </summary>
        public bool EnabledInWf
        {
            get
            {
                // A null value reads as false. Unlike the guarded properties further down, this
                // getter does not check first that the entity type declares the property.
                return this.DataEntity["EnabledInWf"] == null ? false : Convert.ToBoolean(this.DataEntity["EnabledInWf"]);
            }
            set
            {
                this.DataEntity["EnabledInWf"] = value;
            }
        }

        public bool EnabledAppandMode
        {
            get
            {
                // The property name "EnabledAppandMode" maps to the stored key "AppandMode", so
                // lookups must use the stored key.
                return this.DataEntity["AppandMode"] == null ? false : Convert.ToBoolean(this.DataEntity["AppandMode"]);
            }
            set
            {
                this.DataEntity["AppandMode"] = value;
            }
        }

        public bool EnabledCoverMode
        {
            get
            {
                return this.DataEntity["CoverMode"] == null ? false : Convert.ToBoolean(this.DataEntity["CoverMode"]);
            }
            set
            {
                this.DataEntity["CoverMode"] = value;
            }
        }

  

        public bool IsSameDeleterMaker
        {
            get
            {
                // Reads the stored key "IsSameDelMaker". A null value gives false.
                return this.DataEntity["IsSameDelMaker"] == null ? false : Convert.ToBoolean(this.DataEntity["IsSameDelMaker"]);
            }
            set
            {
                this.DataEntity["IsSameDelMaker"] = value;
            }
        }

        public bool IsSameModifyMaker
        {
            get
            {
                return this.DataEntity["IsSameModifyMaker"] == null ? false : Convert.ToBoolean(this.DataEntity["IsSameModifyMaker"]);
            }
            set
            {
                this.DataEntity["IsSameModifyMaker"] = value;
            }
        }

        public bool IsSamePersonForAuditUnaudit
        {
            get
            {
                // The property name differs from its stored key "SamePersonUnaudit". A null value
                // gives false.
                return this.DataEntity["SamePersonUnaudit"] == null ? false : Convert.ToBoolean(this.DataEntity["SamePersonUnaudit"]);
            }
            set
            {
                this.DataEntity["SamePersonUnaudit"] = value;
            }
        }

        public bool IsNotSameAuditorMaker
        {
            get
            {
                return this.DataEntity["IsNotSameAuditorMaker"] == null ? false : Convert.ToBoolean(this.DataEntity["IsNotSameAuditorMaker"]);
            }
            set
            {
                this.DataEntity["IsNotSameAuditorMaker"] = value;
            }
        }

        public bool SupportQKFilter
        {
            get
            {
                return this.DataEntity["SupportQKFilter"] == null ? false : Convert.ToBoolean(this.DataEntity["SupportQKFilter"]);
            }
            set
            {
                this.DataEntity["SupportQKFilter"] = value;
            }
        }

        public bool PrintControl
        {
            get
            {
                return this.DataEntity["PrintControl"] == null ? false : Convert.ToBoolean(this.DataEntity["PrintControl"]);
            }
            set
            {
                this.DataEntity["PrintControl"] = value;
            }
        }

        public int MaxPrints
        {
            get
            {
                // Convert.ToInt32 turns a null value into 0, so an unset MaxPrints reads as 0. A
                // stored string such as "5" reads as 5. Non-numeric text throws a FormatException.
                return Convert.ToInt32(this.DataEntity["MaxPrints"]);
            }
            set
            {
                this.DataEntity["MaxPrints"] = value;
            }
        }

        public int BatControlTimes
        {
            get
            {
                // Same conversion as MaxPrints: null reads as 0, and the value is not clamped to
                // any range.
                return Convert.ToInt32(this.DataEntity["BatControlTimes"]);
            }
            set
            {
                this.DataEntity["BatControlTimes"] = value;
            }
        }

        public int BatDistributeTimes
        {
            get
            {
                return Convert.ToInt32(this.DataEntity["BatDistributeTimes"]);
            }
            set
            {
                this.DataEntity["BatDistributeTimes"] = value;
            }
        }

        public int BatDistributeOrgs
        {
            get
            {
                return Convert.ToInt32(this.DataEntity["BatDistributeOrgs"]);
            }
            set
            {
                this.DataEntity["BatDistributeOrgs"] = value;
            }
        }

        public bool PrintAfterApprove
        {
            get
            {
                return this.DataEntity["PrintAfterApprove"] == null ? false : Convert.ToBoolean(this.DataEntity["PrintAfterApprove"]);
            }
            set
            {
                this.DataEntity["PrintAfterApprove"] = value;
            }
        }

        public bool ShowFilterGrid
        {
            get
            {
                return this.DataEntity["ShowFilterGrid"] == null ? false : Convert.ToBoolean(this.DataEntity["ShowFilterGrid"]);
            }
            set
            {
                this.DataEntity["ShowFilterGrid"] = value;
            }
        }

        /// <summary>
        /// 允许批量生成后自动暂存
        /// </summary>
        public bool BatchCreateAutoTmpSave
        {
            get
            {
                // Guarded read: a missing property or a null value gives false. The setter below
                // writes without that guard.
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("BatchCreateAutoTmpSave") && this.DataEntity["BatchCreateAutoTmpSave"] != null && Convert.ToBoolean(this.DataEntity["BatchCreateAutoTmpSave"]);
            }
            set
            {
                this.DataEntity["BatchCreateAutoTmpSave"] = value;
            }
        }

        public bool PreLoadThirdPush
        {
            get
            {
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("PreLoadThirdPush") && this.DataEntity["PreLoadThirdPush"] != null && Convert.ToBoolean(this.DataEntity["PreLoadThirdPush"]);
            }
            set
            {
                this.DataEntity["PreLoadThirdPush"] = value;
            }
        }

        /// <summary>
        /// BOS分录是否启用上限条件
        /// </summary>
        public bool IsEnableEntryUpperLimit
        {
            get
            {
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("IsEnableEntryUpperLimit") && this.DataEntity["IsEnableEntryUpperLimit"] != null && Convert.ToBoolean(this.DataEntity["IsEnableEntryUpperLimit"]);
            }
            set
            {
                this.DataEntity["IsEnableEntryUpperLimit"] = value;
            }
        }

        /// <summary>
        /// BOS分录上限数值
        /// </summary>
        public int EntryUpperLimitValue
        {
            get
            {
                // 10000 is the fallback when the entity type has no "EntryUpperLimitValue"
                // property or its value is null. A stored 0 is returned as 0, not as 10000.
                int limitValue = 10000;
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("EntryUpperLimitValue") && this.DataEntity["EntryUpperLimitValue"] != null)
                {
                    limitValue = Convert.ToInt32(this.DataEntity["EntryUpperLimitValue"]);
                }
                return limitValue;
            }
            set
            {
                this.DataEntity["EntryUpperLimitValue"] = value;
            }
        }

        /// <summary>
        /// 启用整单生单反审核
        /// </summary>
        public bool IsEnableNotSplitBF
        {
            get
            {
                // Once the property exists, the value goes to ObjectUtils.Object2Bool with false
                // passed as the fallback.
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("IsEnableNotSplitBF") && ObjectUtils.Object2Bool(this.DataEntity["IsEnableNotSplitBF"], false);
            }
            set
            {
                this.DataEntity["IsEnableNotSplitBF"] = value;
            }
        }

        /// <summary>
        /// 列表批量填充时，支持跨过筛选行填充
        /// </summary>
        public bool BatchFillAllRows
        {
            get
            {
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("BatchFillAllRows") && this.DataEntity["BatchFillAllRows"] != null && Convert.ToBoolean(this.DataEntity["BatchFillAllRows"]);
            }
            set
            {
                this.DataEntity["BatchFillAllRows"] = value;
            }
        }

        /// <summary>
        /// 支持列表并发查询
        /// </summary>
        public bool IsParallelQeury
        {
            get
            {
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("IsParallelQeury") && this.DataEntity["IsParallelQeury"] != null && Convert.ToBoolean(this.DataEntity["IsParallelQeury"]);
            }
            set
            {
                this.DataEntity["IsParallelQeury"] = value;
            }
        }

        /// <summary>
        /// 具有唯一性匹配字段
        /// </summary>
        public string UniqueMatchKey
        {
            get
            {
                // A null value, or an entity type without "UniqueMatchField", gives string.Empty
                // rather than null.
                if (this.DataEntity.DynamicObjectType.Properties.Contains("UniqueMatchField") && this.DataEntity["UniqueMatchField"] != null)
                {
                    return Convert.ToString(this.DataEntity["UniqueMatchField"]);
                }
                return string.Empty;
            }
            set
            {
                this.DataEntity["UniqueMatchField"] = value;
            }
        }

        /// <summary>
        /// 快速录入搜索类型
        /// </summary>
        public BOSEnums.Enu_QuickInputSearchType QuickInputSearchType
        {
            get
            {
                if (this.DataEntity.DynamicObjectType.Properties.Contains("QuickInputSearchType") && this.DataEntity["QuickInputSearchType"] != null)
                {
                    BOSEnums.Enu_QuickInputSearchType quickInputSearchType;
                    // The stored value is parsed from its text form, so both an enum name and a
                    // numeric string are accepted. Text that does not parse falls through to
                    // ExactMatch below.
                    if (Enum.TryParse<BOSEnums.Enu_QuickInputSearchType>(this.DataEntity["QuickInputSearchType"].ToString(), out quickInputSearchType))
                    {
                        return quickInputSearchType;
                    }
                }
                // ExactMatch is the default for a missing property, a null value or text that does
                // not parse.
                return BOSEnums.Enu_QuickInputSearchType.ExactMatch;
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.Contains("QuickInputSearchType"))
                {
                    // Stores the enum value itself. ControlModel, LimitType and
                    // EmptyFilterLimitType store value.ToString() instead. Both forms read back,
                    // because the getter parses ToString() of the stored value.
                    this.DataEntity["QuickInputSearchType"] = value;
                }
            }
        }

        /// <summary>
        /// 是否显示子类标签页
        /// </summary>
        public bool ShowGroupTree
        {
            get
            {
                // Guarded read: a missing property or a null value gives false.
                return this.DataEntity.DynamicObjectType.Properties.Contains("ShowGroupTree") && this.DataEntity["ShowGroupTree"] != null && Convert.ToBoolean(this.DataEntity["ShowGroupTree"]);
            }
            set
            {
                this.DataEntity["ShowGroupTree"] = value;
            }
        }

        /// <summary>
        /// 编码子类过滤启用整体形式
        /// </summary>
        public bool EnableGroupFullNum
        {
            get
            {
                return this.DataEntity.DynamicObjectType.Properties.Contains("EnableGroupFullNum") && this.DataEntity["EnableGroupFullNum"] != null && Convert.ToBoolean(this.DataEntity["EnableGroupFullNum"]);
            }
            set
            {
                this.DataEntity["EnableGroupFullNum"] = value;
            }
        }

        public string GroupSplitChar
        {
            get
            {
                // An unset or absent separator reads as string.Empty. Callers splitting on this
                // value have to handle the empty case.
                if (this.DataEntity.DynamicObjectType.Properties.Contains("GroupSplitChar") && this.DataEntity["GroupSplitChar"] != null)
                {
                    return Convert.ToString(this.DataEntity["GroupSplitChar"]);
                }
                return string.Empty;
            }
            set
            {
                this.DataEntity["GroupSplitChar"] = value;
            }
        }

        public bool IsAddNewBillAutoDraft
        {
            get
            {
                // Guarded read: false unless the property exists and holds a true value.
                return this.DataEntity.DynamicObjectType.Properties.Contains("IsAddNewBillAutoDraft") && this.DataEntity["IsAddNewBillAutoDraft"] != null && Convert.ToBoolean(this.DataEntity["IsAddNewBillAutoDraft"]);
            }
            set
            {
                this.DataEntity["IsAddNewBillAutoDraft"] = value;
            }
        }

        /// <summary>
        /// 启用列表查询控制
        /// </summary>
        public bool IsListQueryControlEnabled
        {
            get
            {
                // The stored key "FEnableListQueryControl" differs from the property name. All
                // three conditions must hold for the result to be true.
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("FEnableListQueryControl")
                    && this.DataEntity["FEnableListQueryControl"] != null
                    && Convert.ToBoolean(this.DataEntity["FEnableListQueryControl"]);
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FEnableListQueryControl"))
                {
                    this.DataEntity["FEnableListQueryControl"] = value;
                }
            }
        }

        /// <summary>
        /// 列表控制模式
        /// </summary>
        public BOSEnums.Enu_ControlModel ControlModel
        {
            get
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FControlModel") && this.DataEntity["FControlModel"] != null)
                {
                    BOSEnums.Enu_ControlModel controlMode;
                    // For example, a stored "Limited" parses back to Enu_ControlModel.Limited.
                    // Text that does not parse, or a missing or null value, falls back to Limited
                    // below.
                    if (Enum.TryParse<BOSEnums.Enu_ControlModel>(this.DataEntity["FControlModel"].ToString(), out controlMode))
                    {
                        return controlMode;
                    }
                }
                return BOSEnums.Enu_ControlModel.Limited;
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FControlModel"))
                {
                    // Stored as the enum name so that the getter's TryParse can read it back.
                    this.DataEntity["FControlModel"] = value.ToString();
                }
            }
        }

        /// <summary>
        /// 日期查询字段
        /// </summary>
        public string FilterDateField
        {
            get
            {
                // When "FDateField" is missing or null, the getter returns the field key
                // "FCreateDate" as the date to filter on.
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FDateField") && this.DataEntity["FDateField"] != null)
                {
                    return Convert.ToString(this.DataEntity["FDateField"]);
                }
                // The same default applies whenever no date field has been configured.
                return "FCreateDate";
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FDateField"))
                {
                    this.DataEntity["FDateField"] = value;
                }
            }
        }

        /// <summary>
        /// 仅支持单一模糊搜索
        /// </summary>
        public bool IsPartSearchOnlySingle
        {
            get
            {
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("IsPartSearchOnlySingle") && this.DataEntity["IsPartSearchOnlySingle"] != null && Convert.ToBoolean(this.DataEntity["IsPartSearchOnlySingle"]);
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("IsPartSearchOnlySingle"))
                {
                    this.DataEntity["IsPartSearchOnlySingle"] = value;
                }
            }
        }

        /// <summary>
        /// 是否过滤指定组织作为查询条件
        /// </summary>
        public bool IsFilterSearchByLoginOrg
        {
            get
            {
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("FFilterUseLoginOrg") && this.DataEntity["FFilterUseLoginOrg"] != null && Convert.ToBoolean(this.DataEntity["FFilterUseLoginOrg"]);
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FFilterUseLoginOrg"))
                {
                    this.DataEntity["FFilterUseLoginOrg"] = value;
                }
            }
        }

        /// <summary>
        /// 强制查询天数
        /// </summary>
        public int QueryDays
        {
            get
            {
                // Convert.ToInt32 runs only on a non-null value. Otherwise the getter returns 90,
                // so an unset value reads as 90, not 0.
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FQueryDays") && this.DataEntity["FQueryDays"] != null)
                {
                    return Convert.ToInt32(this.DataEntity["FQueryDays"]);
                }
                return 90;
            }
            set
            {
                // Unguarded: this writes "FQueryDays" without checking that the entity type
                // declares it. A stored 0 then reads back as 0, not as the default 90.
                this.DataEntity["FQueryDays"] = value;
            }
        }

        /// <summary>
        /// 期间限制控制类型
        /// </summary>
        public BOSEnums.Enu_LimitType LimitType
        {
            get
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FLimitType") && this.DataEntity["FLimitType"] != null)
                {
                    BOSEnums.Enu_LimitType limitType;
                    // Parses the stored text back to the enum. Forceful is the result when the
                    // property is absent, null or not parseable.
                    if (Enum.TryParse<BOSEnums.Enu_LimitType>(this.DataEntity["FLimitType"].ToString(), out limitType))
                    {
                        return limitType;
                    }
                }
                return BOSEnums.Enu_LimitType.Forceful;
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FLimitType"))
                {
                    // Stored as the enum name, which the getter parses back.
                    this.DataEntity["FLimitType"] = value.ToString();
                }
            }
        }

        /// <summary>
        /// 查询条件框非空限制
        /// </summary>
        public bool IsEmptyFilterNotAllowed
        {
            get
            {
                // Guarded read: a missing property or a null value gives false.
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("FIsEmptyFilterNotAllowed") && this.DataEntity["FIsEmptyFilterNotAllowed"] != null && Convert.ToBoolean(this.DataEntity["FIsEmptyFilterNotAllowed"]);
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FIsEmptyFilterNotAllowed"))
                {
                    this.DataEntity["FIsEmptyFilterNotAllowed"] = value;
                }
            }
        }

        public BOSEnums.Enu_EmptyFilterLimitType EmptyFilterLimitType
        {
            get
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FEmptyFilterLimitType") && this.DataEntity["FEmptyFilterLimitType"] != null)
                {
                    BOSEnums.Enu_EmptyFilterLimitType limitType;
                    // Same parse-or-default pattern as ControlModel, with Limited as the fallback.
                    if (Enum.TryParse<BOSEnums.Enu_EmptyFilterLimitType>(this.DataEntity["FEmptyFilterLimitType"].ToString(), out limitType))
                    {
                        return limitType;
                    }
                }
                return BOSEnums.Enu_EmptyFilterLimitType.Limited;
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("FEmptyFilterLimitType"))
                {
                    // Stored as the enum name. When the property is absent, the write is skipped.
                    this.DataEntity["FEmptyFilterLimitType"] = value.ToString();
                }
            }
        }

        public bool CodeWhenCreate
        {
            get
            {
                // False unless the entity type declares "CodeWhenCreate" and holds a true value.
                return this.DataEntity.DynamicObjectType.Properties.ContainsKey("CodeWhenCreate") && this.DataEntity["CodeWhenCreate"] != null
                    && Convert.ToBoolean(this.DataEntity["CodeWhenCreate"]);
            }
            set
            {
                this.DataEntity["CodeWhenCreate"] = value;
            }
        }

        /// <summary>
        /// 是否组织控制
        /// 新单据编码在创建时即产生的情况下，是否按组织维度控制单据编码唯一性（不作组织控制则全局唯一）
        /// <br>仅在新单据编码在创建时即产生的情况下，此参数有实际意义</br>
        /// </summary>
        public bool IsOrgCtrlBillCode
        {
            get
            {
                // Reads "FOrgCtrlBillCode" through the same three-step guard. Per its summary, the
                // value only matters when CodeWhenCreate is true.
                return DataEntity.DynamicObjectType.Properties.ContainsKey("FOrgCtrlBillCode") && DataEntity["FOrgCtrlBillCode"] != null && Convert.ToBoolean(DataEntity["FOrgCtrlBillCode"]);
            }
            set
            {
                if (DataEntity.DynamicObjectType.Properties.ContainsKey("FOrgCtrlBillCode"))
                {
                    DataEntity["FOrgCtrlBillCode"] = value;
                }
            }
        }
        #endregion

        #region 操作

        #region 集合操作
        #region 字段参数
        /// <summary>
        /// Searches a fresh snapshot from ParamFieldEntries and returns the first entry whose
        /// FieldKey equals key, or null if none does. An entry with a null FieldKey would throw
        /// when Equals is called on it.
        /// </summary>
        public BillGlobalParamField GetParamFieldEntryByKey(string key)
        {
            return ParamFieldEntries.Where(p => p.FieldKey.Equals(key)).FirstOrDefault();
        }
        /// <summary>
        /// Adds only when no entry with the same FieldKey exists, so a duplicate key is ignored
        /// silently.
        /// </summary>
        public void AddParamFieldEntry(BillGlobalParamField paramField)
        {
            // Besides checking for duplicates, this call goes through the ParamFieldEntries
            // getter, which builds _paramFieldEntry. That is why the Add below can use the field
            // directly.
            var curObj = GetParamFieldEntryByKey(paramField.FieldKey);
            if (curObj == null)
            {
                this._paramFieldEntry.Add(paramField);
            }
        }
        /// <summary>
        /// The getter call in the condition builds the cache before Clear runs. The getter returns
        /// a list rather than null, so the check passes once the view exists.
        /// </summary>
        public void ClearParamFieldEntry()
        {
            if (ParamFieldEntries != null)
            {
                this._paramFieldEntry.Clear();
            }
        }

        public void RemoveParamFieldEntry(int index)
        {
            // Removes only when index is below the current count. For example, with 3 entries,
            // index 2 is removed and index 3 is ignored. Each getter call here builds a new
            // snapshot just to read the count.
            if (ParamFieldEntries != null && ParamFieldEntries.Count > index)
            {
                this._paramFieldEntry.RemoveAt(index);
            }
        }
        #endregion

        #region 单据搜索
        /// <summary>
        /// Looks up a search setting by FieldKey in a snapshot and returns null when there is no
        /// match.
        /// </summary>
        public BillGlobalParamSearch GetParamSearchEntryByKey(string key)
        {
            return ParamSearchEntries.Where(p => p.FieldKey.Equals(key)).FirstOrDefault();
        }
        /// <summary>
        /// Skips the add when an entry with the same FieldKey exists. The lookup also builds
        /// _paramSearchEntry before it is used.
        /// </summary>
        public void AddParamSearchEntry(BillGlobalParamSearch paramSearch)
        {
            var curObj = GetParamSearchEntryByKey(paramSearch.FieldKey);
            if (curObj == null)
            {
                this._paramSearchEntry.Add(paramSearch);
            }
        }
        /// <summary>
        /// Calling the getter first makes sure _paramSearchEntry is built before Clear.
        /// </summary>
        public void ClearParamSearchEntry()
        {
            if (ParamSearchEntries != null)
            {
                this._paramSearchEntry.Clear();
            }
        }
        /// <summary>
        /// The count check uses a snapshot. An index equal to or above that count is ignored.
        /// </summary>
        public void RemoveParamSearchEntry(int index)
        {
            if (ParamSearchEntries != null && ParamSearchEntries.Count > index)
            {
                this._paramSearchEntry.RemoveAt(index);
            }
        }
        #endregion

        #region 操作权限
        /// <summary>
        /// Matches on OperationCode, not FieldKey, and returns the first match or null.
        /// </summary>
        public BillGlobalParamOperation GetParamOperationByCode(string key)
        {
            return ParamOperationEntries.Where(p => p.OperationCode.Equals(key)).FirstOrDefault();
        }
        /// <summary>
        /// Adds the operation entry only if its OperationCode is not already present. The lookup
        /// builds _paramOperationEntry first.
        /// </summary>
        public void AddGetParamOperationEntry(BillGlobalParamOperation paramField)
        {
            var curObj = GetParamOperationByCode(paramField.OperationCode);
            if (curObj == null)
            {
                this._paramOperationEntry.Add(paramField);
            }
        }
        /// <summary>
        /// Reading ParamOperationEntries in the condition builds the cache before Clear runs.
        /// </summary>
        public void ClearParamOperationEntry()
        {
            if (ParamOperationEntries != null)
            {
                this._paramOperationEntry.Clear();
            }
        }

        /// <summary>
        /// Removes the entry at index only when index is below the snapshot's count.
        /// </summary>
        public void RemoveParamOperationEntry(int index)
        {
            if (ParamOperationEntries != null && ParamOperationEntries.Count > index)
            {
                this._paramOperationEntry.RemoveAt(index);
            }
        }
        #endregion

        #region 云平台短信下发配置
        /// <summary>
        /// Matches SMS settings on SMSOperationCode and returns the first match or null.
        /// </summary>
        public BillGlobalParamSendSMS GetParamSMSOperationByCode(string key)
        {
            return ParamOperationSendSMSEntries.Where(p => p.SMSOperationCode.Equals(key)).FirstOrDefault();
        }
        /// <summary>
        /// Adds only when no entry shares the SMSOperationCode. The lookup goes through
        /// ParamOperationSendSMSEntries, which builds _paramSendSMSEntry first.
        /// </summary>
        public void AddGetSMSParamOperationEntry(BillGlobalParamSendSMS paramField)
        {
            var curObj = GetParamSMSOperationByCode(paramField.SMSOperationCode);
            if (curObj == null)
            {
                this._paramSendSMSEntry.Add(paramField);
            }
        }
        /// <summary>
        /// The getter call in the condition makes sure _paramSendSMSEntry exists before Clear.
        /// </summary>
        public void ClearSMSParamOperationEntry()
        {
            if (ParamOperationSendSMSEntries != null)
            {
                this._paramSendSMSEntry.Clear();
            }
        }

        /// <summary>
        /// Removes the entry at index only when index is below the snapshot's count.
        /// </summary>
        public void RemoveSMSParamOperationEntry(int index)
        {
            if (ParamOperationSendSMSEntries != null && ParamOperationSendSMSEntries.Count > index)
            {
                this._paramSendSMSEntry.RemoveAt(index);
            }
        }
        #endregion
        #endregion

        #region 深复制

        public BillGlobalParameter Copy()
        {
            // Serializes and deserializes DataEntity with the binary formatter, so the copy's
            // child collections are separate objects from the original's.
            var copyValue = ObjectUtils.CreateCopy(this.DataEntity,FormatterType.BinaryFormatter);
            // The new wrapper starts with all four entry caches null, so it never shares a view
            // with this instance.
            return new BillGlobalParameter((DynamicObject)copyValue);
        }
        #endregion

        /// <summary>
        /// Explicit interface implementation: callers must go through
        /// IComparable&lt;BillGlobalParameter&gt; to reach it. It returns only 1 (differs) or 0
        /// (same) and never a negative value. A null other throws when EnabledInWf is read.
        /// </summary>
        int IComparable<BillGlobalParameter>.CompareTo(BillGlobalParameter other)
        {
            // EnabledInWf is checked first, so a mismatch there returns 1 before any entry is
            // compared.
            if (this.EnabledInWf.CompareTo(other.EnabledInWf) != 0)
            {
                return 1;
            }
            // An inner join on FieldKey pairs only the entries that exist on both sides. For
            // example, with this = {A, B} and other = {A, C}, only the two A entries are compared,
            // so an entry present on one side only does not count as a difference.
            var usedParamList = this.ParamFieldEntries.Join(
                                    other.ParamFieldEntries,
                                    f => f.FieldKey,
                                    f2 => f2.FieldKey,
                                    (f, f2) => new { f, f2 })
                                .Where(a => ((IComparable<BillGlobalParamField>)a.f).CompareTo(a.f2) != 0)
                                .Select(a => a.f);

            // 字段参数
            if (usedParamList.Count() != 0)
            {
                return 1;
            }

            // 单据搜索
            var usedSearchList = this.ParamSearchEntries.Join(
                                    other.ParamSearchEntries,
                                    f => f.FieldKey,
                                    f2 => f2.FieldKey,
                                    (f, f2) => new { f, f2 })
                                .Where(a => ((IComparable<BillGlobalParamSearch>)a.f).CompareTo(a.f2) != 0)
                                .Select(a => a.f);
            // Any paired search entry whose own CompareTo is non-zero makes the whole result 1.
            if (usedSearchList.Count() != 0)
            {
                return 1;
            }

            // 操作权限
            var usedOperationList = this.ParamOperationEntries.Join(
                                    other.ParamOperationEntries,
                                    f => f.OperationCode,
                                    f2 => f2.OperationCode,
                                    (f, f2) => new { f, f2 })
                                .Where(a => ((IComparable<BillGlobalParamOperation>)a.f).CompareTo(a.f2) != 0)
                                .Select(a => a.f);
            // Operation entries are paired on OperationCode, and any mismatch returns 1.
            if (usedOperationList.Count() != 0)
            {
                return 1;
            }

            // 云平台短信下发配置
            var usedSendSMSList = this.ParamOperationSendSMSEntries.Join(
                                    other.ParamOperationSendSMSEntries,
                                    f => f.SMSOperationCode,
                                    f2 => f2.SMSOperationCode,
                                    (f, f2) => new { f, f2 })
                                .Where(a => ((IComparable<BillGlobalParamSendSMS>)a.f).CompareTo(a.f2) != 0)
                                .Select(a => a.f);
            // SMS entries are paired on SMSOperationCode. This is the last check before the sets
            // are reported as equal.
            if (usedSendSMSList.Count() != 0)
            {
                return 1;
            }

            // Reached only when EnabledInWf matches and no entry pair differs. The scalar
            // properties other than EnabledInWf are not compared.
            return 0;
        }
        #endregion
    }
}
