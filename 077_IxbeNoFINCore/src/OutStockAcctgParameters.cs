/*
 * Collects many settings and much of the working state of an out-stock cost calculation in one
 * serializable object that is passed between steps. The constructor assigns the starting values
 * the calculation relies on, among them the adjustment bill type, full org and material ranges,
 * KdToEven rounding, AcctgByAuditDate sequencing and a fresh session dictionary. Several
 * collection properties create an empty list or dictionary on first read, so callers can add to
 * them without null checks. The Session pair lets steps pass values by key with read-once
 * retrieval, and a few getters normalise or cache what they return.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm;
using IxbeNo.FIN.Core.Attributes;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Parameters;
using System.ComponentModel;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 计算参数
    /// </summary>
	[Serializable]
	public class OutStockAcctgParameters
    {
        /// <summary>
        /// 数据的上游单据集合
        /// </summary>
		public List<AcctgBillCostInfo> _billFromEntrys;

		/// <summary>
		/// Backing field for SuccessDimeInfos; it stays null until the property is first read.
		/// </summary>
		private List<AcctgDimensionInfo> _successDimeInfos;

		/// <summary>
		/// Backing field for SuccessProcessEntryIDDict, keyed by entry id; the property creates it
		/// on first read.
		/// </summary>
		private Dictionary<long, bool> _successProcessEntryIDDict;

		/// <summary>
		/// Backing field for ProcessOrderByIds, mapping a long id to an int; it stays null until
		/// the property is first read.
		/// </summary>
		private Dictionary<long, int> _processOrderByIds;

		/// <summary>
		/// 核算失败的计算维度信息
		/// </summary>
		private List<AcctgDimensionInfo> _failureDimeInfos;

		/// <summary>
		/// 优先计算的表头体类型
		/// </summary>
		private string _strPriorityCal;

		/// <summary>
		/// 材料范围
		/// </summary>
		private string _strMaterialRange;

		/// <summary>
		/// Backing field for YearPeriodInfo; the getter replaces null with a new YearPeriod.
		/// </summary>
		private YearPeriod _yearPeriodInfo;

		/// <summary>
		/// Backing fields for MaterialsIds and AcctgRangeIds; both are created empty on first read.
		/// </summary>
		private List<long> _listMaterialsIds;

		private List<long> _listAcctgRangeIds;

		/// <summary>
		/// A public field rather than a property, so it is read and written directly with no logic,
		/// and it starts at 0.
		/// </summary>
		public int Count;

		/// <summary>
		/// 计算价格精度
		/// </summary>
		private int _calPricePrecision;

		/// <summary>
		/// 是否已获取价格精度
		/// </summary>
		private bool _bGetPricePrecision;

		/// <summary>
		/// 核算维度表名
		/// </summary>
		private string _hsDimeTempTable;

        /// <summary>
        /// 数据的上游单据集合
        /// </summary>
		public List<AcctgBillCostInfo> BillFromEntrys
        {
            // The list is created on first read, so a caller can Add to it directly. Assigning
            // null only causes a new empty list to be made on the next read.
            get
            {
                if (_billFromEntrys == null)
                {
                    _billFromEntrys = new List<AcctgBillCostInfo>();
                }
                return _billFromEntrys;
            }
            set
            {
                // The assigned list is kept by reference, so later changes the caller makes to it
                // show up here too.
                _billFromEntrys = value;
            }
        }

        /// <summary>
        /// 自定义校验，使用委托调用
        /// </summary>
        public List<AcctgCheckAttribute> CheckAttrs
        {
            // The constructor does not set this, so it stays null until a caller assigns a list.
            get;
            set;
        }

        /// <summary>
        /// 线下模式下，统一采集业务单据权重依据，用于调用核算计算费用分配
        /// </summary>
        public List<OtherBillWeightInfo> OtherCalBillWeightInfoList
        {
            // Null until assigned; unlike BillFromEntrys, it has no lazy creation, so readers must
            // guard before enumerating it.
            get;
            set;
        }

        /// <summary>
        /// 线下模式下，单据装配费的汇总。
        /// </summary>
        public Dictionary<string, decimal> OtherCalAssemblyFeeDict
        {
            // Also null until assigned, so readers must check it before indexing or enumerating.
            get;
            set;
        }

        /// <summary>
        /// 核算前是否删除调整数据。
        /// </summary>
        public bool DeleteAdjustDataBeforeCal
        {
            get;
            set;
        }

        /// <summary>
        /// 是否重算暂估成本。
        /// </summary>
        public bool ReCalEstimateCost
        {
            get;
            set;
        }

        /// <summary>
        /// 核算的入库类型
        /// </summary>
        public Dictionary<InstockCalType, bool> SelectInstockTypeDict
        {
            // Null until assigned. Reading an absent InstockCalType through the indexer throws
            // KeyNotFoundException, so code that checks types which may be missing should use
            // TryGetValue.
            get;
            set;
        }

        /// <summary>
        /// 循环计算
        /// </summary>
        public bool LevelCycleCal
        {
            get;
            set;
        }

        /// <summary>
        /// 当前参数使用的Session
        /// </summary>
        private Dictionary<string, object> _session { get; set; }

        /// <summary>
        /// 当前参数使用的Session
        /// </summary>
        public Dictionary<string, object> Session
        {
            // Returns the same dictionary that SetCurrParameter and GetCurrParameter use, so a
            // value written through either path is visible to the other.
            get
            {
                return this._session;
            }
            set
            {
                // Replacing the dictionary drops every value stored so far. Setting it to null
                // makes both accessor methods throw NullReferenceException.
                this._session = value;
            }
        }

        /// <summary>
        /// 设置当前参数的会话中的值，使用key获取
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetCurrParameter(string key, object value)
        {
            // Writes through the indexer, so an existing key is overwritten rather than rejected;
            // a null key throws ArgumentNullException.
            this._session[key] = value;
        }

        /// <summary>
        /// 获取当前参数的会话中的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="isRemove">是否移除KEY及VALUE</param>
        /// <returns></returns>
        public object GetCurrParameter(string key, bool isRemove = true)
        {
            object obj = null;
            // TryGetValue leaves obj null when the key is absent, so a missing key and a stored
            // null look the same to the caller.
            this._session.TryGetValue(key, out obj);
            // By default a value is read once: the key is removed after the read, so a second call
            // with the same key returns null unless the first call passed isRemove false. Removing
            // an absent key does nothing.
            if (isRemove)
            {
                this._session.Remove(key);
            }
            return obj;
        }

        /// <summary>
        /// PP-BOM单耗核算方式
        /// </summary>
        public PPBOMCalType PPBOMCalType
        {
            // Starts as CalNone, which the constructor sets.
            get; set;
        }        

        /// <summary>
        /// 构造函数
        /// </summary>
        public OutStockAcctgParameters()
        {
            // This line sets the same value that the DefaultValue attribute on AdjBillType names;
            // the attribute by itself assigns nothing.
            this.AdjBillType = "d040f688e69b406186aecfb5d9a86101";
            // Both flags start true here; the DefaultValue attributes on the properties name the
            // same value but do not set it.
            this.IsAcctgAllAcctgRange = true;
            this.IsAcctgAllMaterial = true;
            this.SubOrgDetail = new List<long>();
            // Session must exist before SetCurrParameter or GetCurrParameter is called, because
            // both methods index it directly.
            Session = new Dictionary<string, object>();
            this.ProductInfoTempTable = string.Empty;
            Option = OperateOption.Create();
            // AcctgCalProperty, RoundType and AcctgSeq get explicit starting values here. Enum
            // properties not assigned in this constructor, such as MinusPriceDealType,
            // SelectEstimateType and PrecisionType, keep their zero value.
            AcctgCalProperty = 0L;
            RoundType = BOSEnums.Enu_RoundType.KdToEven;
            AcctgSeq = AcctgSeqType.AcctgByAuditDate;
            NoUpdateLocalCurrId = true;
            // CurrentCalStep starts at NoneCal and PPBOMCalType at CalNone, so a fresh instance
            // reports no step in progress.
            CurrentCalStep = CalStep.NoneCal;
            PPBOMCalType = Core.PPBOMCalType.CalNone;
            // TrackHistoryPeriodCount starts at 3. PeriodCountGetPreCost is not set here, so it
            // starts at 0 even though its attribute names 2.
            TrackHistoryPeriodCount = 3;
            // Both average-price flags are set false explicitly, which is the same as their
            // default.
            RecordCalAveragePrice = false;
			ReadCalAveragePrice = false;
			// InPutQtySrcType, ProDuctGroupAlloType and NestSelectTypeForFIFO start at OperReport,
			// ByProductingGroup and AutoSkip.
			InPutQtySrcType = InPutQtySrcType.OperReport;
			ProDuctGroupAlloType = ProDuctGroupAlloType.ByProductingGroup;
			NestSelectTypeForFIFO = FIFONestSelectType.AutoSkip;
			// GlobalTempTableCreateIndexDict and OutReturnAutoGetPriceSetting start empty.
			// AutoGetPriceSetting is not created here and stays null until assigned.
			GlobalTempTableCreateIndexDict = new Dictionary<string, bool>();
			this.HsOption = new HsOperateOptionParameters();
			this.OutReturnAutoGetPriceSetting = new List<string>();
        }

        /// <summary>
        /// 参数控制选项
        /// </summary>
        public HsOperateOptionParameters HsOption
        {
            get;
            set;
        }

        /// <summary>
        /// 成本中心
        /// </summary>
        public long ConsumerId
        {
            get; set;
        }       

        /// <summary>
        /// 追踪历史期次数
        /// </summary>
        public int TrackHistoryPeriodCount
        {
            get; set;
        }

        /// <summary>
        /// 核算数据供给的临时表名。
        /// </summary>
        [Description("成本计算的合法性检查和费用分配使用")]
        public string ProductInfoTempTable
        {
            // The constructor starts this as an empty string, so any check for a usable table name
            // must test for empty as well as null.
            get;
            set;
        }

        /// <summary>
        /// 是否按组织核算
        /// </summary>
        public bool IsOrgAcct
        {
            get;
            set;
        }

        /// <summary>
        /// 不做回写成本
        /// </summary>
        public bool noWriteBack { get; set; }

        /// <summary>
        /// 批量核算其他类型业务单据
        /// </summary>
        public bool BatchCalOtherBillAfterCal { get; set; }

        /// <summary>
        /// 核算结果
        /// </summary>
        public Hs_OutAcctgTable AcctgTable
        {
            get;
            set;
        }

        /// <summary>
        /// 费用分配方式
        /// </summary>
        public string Diviedbasis
        {
            get;
            set;
        }

        /// <summary>
        /// 核算号.
        /// </summary>
        public long AcctgId
        {
            get;
            set;
        }

        /// <summary>
        /// 调整单单据类型.
        /// </summary>
        [DefaultValue("d040f688e69b406186aecfb5d9a86101")]
        public string AdjBillType
        {
            get;
            set;
        }

		/// <summary>
		/// 成本汇总方式
		/// </summary>
		public ProDuctGroupAlloType ProDuctGroupAlloType
		{
			get;
			set;
		}

		/// <summary>
		/// 超投料差异金额
		/// </summary>
		public int ProGroupAlloSdt
		{
			get;
			set;
		}

		/// <summary>
		/// 计算成本的产量来源
		/// </summary>
		public InPutQtySrcType InPutQtySrcType
		{
			get;
			set;
		}

        /// <summary>
        /// 核算成功的核算维度集合。
        /// </summary>
        public List<AcctgDimensionInfo> SuccessDimeInfos
        {
            // Uses the same lazy pattern as BillFromEntrys: the list is created empty on first
            // read and again after null is assigned.
            get
            {
                if (_successDimeInfos == null)
                {
                    _successDimeInfos = new List<AcctgDimensionInfo>();
                }
                return _successDimeInfos;
            }
            set
            {
                _successDimeInfos = value;
            }
        }

        /// <summary>
        /// 核算成功的ProcessEntryID集合。
        /// </summary>
        public Dictionary<long, bool> SuccessProcessEntryIDDict
        {
            // Created on first read. Because Dictionary.Add throws on a duplicate key, code that
            // may mark the same entry twice has to use the indexer.
            get
            {
                if (_successProcessEntryIDDict == null)
                {
                    _successProcessEntryIDDict = new Dictionary<long, bool>();
                }
                return _successProcessEntryIDDict;
            }
            set
            {
                _successProcessEntryIDDict = value;
            }
        }

        /// <summary>
        /// ProcessEntryId集合。
        /// </summary>
        public Dictionary<long, int> ProcessOrderByIds
        {
            // Created on first read, in the same way as SuccessProcessEntryIDDict.
            get
            {
                if (_processOrderByIds == null)
                {
                    _processOrderByIds = new Dictionary<long, int>();
                }
                return _processOrderByIds;
            }
            set
            {
                _processOrderByIds = value;
            }
        }

        /// <summary>
        /// 核算失败的核算维度集合。
        /// </summary>
        public List<AcctgDimensionInfo> FailureDimeInfos
        {
            // Created on first read, like SuccessDimeInfos, so failures can be appended without a
            // null check.
            get
            {
                if (_failureDimeInfos == null)
                {
                    _failureDimeInfos = new List<AcctgDimensionInfo>();
                }
                return _failureDimeInfos;
            }
            set
            {
                _failureDimeInfos = value;
            }
        }

        /// <summary>
        /// 是否当前循环计算
        /// </summary>
        public bool CurInnerCycleCal
        {
            get;
            set;
        }

        /// <summary>
        /// 默认采购入库对应的费用项目
        /// </summary>
        public long DefaluteExpenseItemId
        {
            get;
            set;
        }

        /// <summary>
        /// 默认采购入库对应的费用项目
        /// </summary>
        public long DefaluteAseemblyExpenseItemId
        {
            get;
            set;
        }

        /// <summary>
        /// 默认采购退料对应的费用项目
        /// </summary>
        public long DefaluteDeaseemblyExpenseItemId
        {
            get;
            set;
        }

        /// <summary>
        /// 对应的采购出库
        /// </summary>
        public string InStockToOutStock
        {
            get;
            set;
        }       

        /// <summary>
        /// 无调整数据时仍核算
        /// </summary>
        public bool IsAcctgNoDeleteAdj
        {
            get;
            set;
        }

        /// <summary>
        /// 先进先出采购入库计算出入库顺序过账时，调用采集回填采购入库单造价
        /// </summary>
		public bool FifousePurGetUpCost
		{
			get;
			set;
		}

        /// <summary>
        /// 辅助属性核算维度表名
        /// </summary>
        public string AidPropertyTable
        {
            get;
            set;
        }

        /// <summary>
        /// 优先计算的表头体类型
        /// </summary>
        public string PriorityCal
        {
            // Normalises on read: null, or any text other than Assembly or Dassembly, is replaced
            // by Assembly and written back to the field. For example, after "assembly" is set in
            // lower case, the getter returns "Assembly", because the comparison is case-sensitive.
            get
            {
                if (this._strPriorityCal == null)
                {
                    _strPriorityCal = "Assembly";
                }
                else if (_strPriorityCal != "Assembly" && _strPriorityCal != "Dassembly")
                {
                    _strPriorityCal = "Assembly";
                }
                return this._strPriorityCal;
            }
            set
            {
                // The setter stores any string without checking it; the value is only checked when
                // it is next read.
                _strPriorityCal = value;
            }
        }

        /// <summary>
        /// 材料范围
        /// </summary>
        public string MaterialRange
        {
            // Follows the same pattern with the codes "1" and "2": null, "" or "3" all come back
            // as "1", and the field is overwritten with "1".
            get
            {
                if (_strMaterialRange == null)
                {
                    this._strMaterialRange = "1";
                }
                else if (_strMaterialRange != "1" && _strMaterialRange != "2")
                {
                    this._strMaterialRange = "1";
                }

                return _strMaterialRange;
            }
            set
            {
                this._strMaterialRange = value;
            }
        }

        /// <summary>
        /// 本位币ID。
        /// </summary>
        public long LocalCurrId
        {
            get;
            set;
        }

        /// <summary>
        /// 计算精度
        /// </summary>
        public int PriceAccuracy { get; set; }

        /// <summary>
        /// 金额精度
        /// </summary>
        public int AmountAccuracy { get; set; }

        /// <summary>
        /// 汇率类型ID
        /// </summary>
        public long RateTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId
        {
            get;
            set;
        }

        /// <summary>
        /// 凭证保存时更新结存
        /// </summary>
        public bool VoucherIsUpdateBalance
        {
            get;
            set;
        }

        /// <summary>
        /// 维度ID。
        /// </summary>
        public long DimensionId
        {
            get;
            set;
        }

        /// <summary>
        /// 年期间信息。
        /// </summary>
        public YearPeriod YearPeriodInfo
        {
            // Creates a new YearPeriod on first read or after null is assigned, so this getter
            // never returns null.
            get
            {
                if (this._yearPeriodInfo == null)
                {
                    _yearPeriodInfo = new YearPeriod();
                }
                return _yearPeriodInfo;
            }
            set
            {
                _yearPeriodInfo = value;
            }
        }

		/// <summary>
		/// 物料计算线程数
		/// </summary>
        public long MultithreadingQty
        {
            // MultithreadingQty, MaterialsCalQty and EnabledMultithreading all start at zero or
            // false; the constructor chooses no thread count.
            get;
            set;
        }

		/// <summary>
		/// 每执行一个线程的物料数
		/// </summary>
		public int MaterialsCalQty
		{
			get;
			set;
		}

        /// <summary>
        /// 是否开启多线程
        /// </summary>
        public bool EnabledMultithreading
        {
            get;
            set;
        }

        /// <summary>
        /// 错误停止。
        /// </summary>
        public bool ErrStop
        {
            get;
            set;
        }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel
        {
            get;
            set;
        }

        /// <summary>
        /// 默认核算体系。
        /// </summary>
        public bool DefaultSys
        {
            get;
            set;
        }

        /// <summary>
        /// 默认会计政策。
        /// </summary>
        public bool DefaultAcctPolicy
        {
            get;
            set;
        }       

        /// <summary>
        /// 写错误日志。
        /// </summary>
        public bool WriteErrLog
        {
            get;
            set;
        }

        /// <summary>
        /// 写成本核算过程表。
        /// </summary>
        public bool WriteCostCalTable
        {
            get;
            set;
        }

        /// <summary>
        /// 仅写错误日志。
        /// </summary>
        public bool WriteOnlyErr
        {
            get;
            set;
        }

        /// <summary>
        /// 不更新出入库单的成本。
        /// </summary>
        public bool NoUpdateAcctgBillCost
        {
            get;
            set;
        }

        /// <summary>
        /// 是否由出入库核销单清理生成的核算单
        /// </summary>
        public bool IsAcctgBillCall { get; set; }

        /// <summary>
        /// 是否会计供应链联合部署。
        /// </summary>
        public bool IntoOtherAcctg
        {
            get;
            set;
        }

        /// <summary>
        /// 是否核算范围内全部的核算组织。
        /// </summary>
        [DefaultValue(true)]
        public bool IsAcctgAllAcctgRange
        {
            get;
            set;
        }

        /// <summary>
        /// 暂估费用分配汇总临时表。
        /// </summary>
        public string ExpenseEstimateTempTable
        {
            // These temporary table names start null. Among the table-name properties, only
            // ProductInfoTempTable is given a value by the constructor, an empty string.
            get;
            set;
        }

        /// <summary>
        /// 二维暂估费用分配汇总临时表。
        /// </summary>
        public string ExpenseEstimateByDimTempTable
        {
            get;
            set;
        }

		/// <summary>
		/// 出库退料暂估费用分配汇总临时表。
		/// </summary>
		public string OutRetrunExpenseEstimateTempTable
		{
			get;
			set;
		}

		/// <summary>
		/// 出库退料二维暂估费用分配汇总临时表。
		/// </summary>
		public string OutRetrunExpenseEstimateByDimTempTable
		{
			get;
			set;
		}

        /// <summary>
        /// 物料ID集合。
        /// </summary>
        public List<long> MaterialsIds
        {
            // Created empty on first read or after null is assigned.
            get
            {
                if (this._listMaterialsIds == null)
                {
                    this._listMaterialsIds = new List<long>();
                }
                return this._listMaterialsIds;
            }
            set
            {
                this._listMaterialsIds = value;
            }
        }

        /// <summary>
        /// 是否核算所有物料。
        /// </summary>
        [DefaultValue(true)]
        public bool IsAcctgAllMaterial
        {
            get;
            set;
        }

        /// <summary>
        /// 是否入库核算。
        /// </summary>
        [DefaultValue(false)]
        public bool IsAcctgInStock
        {
            // The constructor does not set this, so it starts false, which matches its attribute.
            get;
            set;
        }

        /// <summary>
        /// 零价时按出入库类型取价
        /// </summary>
        [DefaultValue(false)]
        public bool IsZeroCostAutoGetPrice { get; set; }

        /// <summary>
        /// 出库时按出入库类型取不同价格
        /// </summary>
        public List<string> AutoGetPriceSetting { get; set; }

        /// <summary>
        /// 出库退料单 按出入库类型取不同价格
        /// </summary>
        public List<string> OutReturnAutoGetPriceSetting { get; set; }

        /// <summary>
        /// 核算组织。
        /// </summary>
        public NumberNameId AcctgOrg
        {
            // AcctgOrg, AcctgSys and AcctPolicy are object references the constructor leaves null,
            // so callers must assign them before reading their members.
            get;
            set;
        }

        /// <summary>
        /// 核算体系。
        /// </summary>
        public NumberNameId AcctgSys
        {
            get;
            set;
        }       

        /// <summary>
        /// 会计政策。
        /// </summary>
        public NumberNameId AcctPolicy
        {
            get;
            set;
        }

        /// <summary>
        /// 多业务组织下的传来的组织ID
        /// </summary>
        public List<long> SubOrgDetail
        {
            // The constructor creates this empty, so org ids can be added to it at once.
            get;
            set;
        }

        /// <summary>
        /// 舍入方式
        /// </summary>
        public BOSEnums.Enu_RoundType RoundType
        {
            get;
            set;
        }

        /// <summary>
        /// 核算范围ID。
        /// </summary>
        public List<long> AcctgRangeIds
        {
            // Created lazily, like MaterialsIds.
            get
            {
                if (this._listAcctgRangeIds == null)
                {
                    this._listAcctgRangeIds = new List<long>();
                }

                return this._listAcctgRangeIds;
            }
            set
            {
                this._listAcctgRangeIds = value;
            }
        }
        /// <summary>
        /// 计算步骤中间结果表
        /// </summary>
        public string OutAcctgSeqTable { get; set; }

        /// <summary>
        /// 核算结果数据表
        /// </summary>
        public string OutAcctgDataTable { get; set; }

        /// <summary>
        /// 用于查询库存领料时寻源核算范围
        /// </summary>
        public string OwnerStockFindAcctgRange { get; set; }

        /// <summary>
        /// 用于一级委外用料传递到二级委外入库的临时表
        /// </summary>
        public string UpBillTempTable { get; set; }

        /// <summary>
        /// 核算过程表名。
        /// </summary>
        public string AcctgProcessTempTable
        {
            get;
            set;
        }

        /// <summary>
        /// 废弃残余值。
        /// </summary>
        public bool IsRejectResidualValue { get; set; }
        
        /// <summary>
        /// 是否费用分配。
        /// </summary>
        public bool IsExpenseCal
        {
            get;
            set;
        }        

		/// <summary>
		/// 是否计算出入库金额校验
		/// </summary>
		public bool IsOutAcctgCheck
		{
			get;
			set;
		}      

        /// <summary>
        /// A reflection handle that travels with the parameters; this class only stores it.
        /// </summary>
        public System.Reflection.MethodInfo WriteErrLogMethodInfo { get; set; }

        /// <summary>
        /// 系统名称
        /// </summary>
        public string SysName { get; set; }

        /// <summary>
        /// 核算服务调用模式
        /// </summary>
        public CalServiceType CalServiceType { get; set; }

        /// <summary>
        /// 操作选项对象
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 开启跟踪记录
        /// </summary>
        public bool WriteTrace { get; set; }

        /// <summary>
        /// 退料单负价时使用暂估价，已废弃
        /// </summary>
        [Obsolete("此属性已废弃使用。使用参数“出库加权平均价为负数时出库单据成本处理”替代")]
        public bool UseEstimatePriceWhenAveragePriceIsMinus { get; set; }

        /// <summary>
        /// 出库负成本单据处理方式
        /// </summary>
        public MinusCalPriceDealType MinusPriceDealType { get; set; }

        /// <summary>
        /// 暂估选择规则
        /// </summary>
        public EstimateType SelectEstimateType { get; set; }

        /// <summary>
        /// 采购出库单计算出库成本，使用负成本关联蓝字采购入库单的成本价
        /// </summary>
        public bool UseRelatedBillCost { get; set; }

        /// <summary>
        /// 生成核算业务数据进度条
        /// </summary>
        public int Progress { get; set; }

        /// <summary>
        /// 核算计算核算业务数据不用事务
        /// </summary>
        public bool AcctgBillCalNoUseTrans { get; set; }

        /// <summary>
        /// 材料取核算业务数据每次分包多通过事务重新取一次核算业务单据主键
        /// </summary>
        public bool ReGetAcctgBill { get; set; }

        /// <summary>
        /// 费用项目ID对应的名称和编码，用于凭证汇总时按费用项目显示
        /// </summary>
        public Dictionary<long, NumberName> ExpenseNumberNameDict { get; set; }

        /// <summary>
        /// 计算材料是否先计算材料，保证材料先计算完成
        /// </summary>
        public bool CalRawMaterialBeforeCostCal { get; set; }

        /// <summary>
        /// 自动调整余额开关
        /// </summary>
        public bool IsAutoAdjustBalance { get; set; }

        /// <summary>
        /// 自动调整余额范围
        /// </summary>
        public decimal AutoAdjustBalAmoutRange { get; set; }

        /// <summary>
        /// 入库出库按配置暂未核算
        /// </summary>
        public Dictionary<long, OutInStockType> EsitmateConfigDict { get; set; }

        /// <summary>
        /// 每个会计核算计算项中出入库 ，作为实际核算的入出库，仅服务于核算体系（按仓库查看成本时）使用
        /// 用于管理只用暂估维度算入库的库存入库
        /// </summary>
        public Dictionary<long, OutInStockType> EsitmateForCalConfigDict { get; set; }

        /// <summary>
        /// 配置本次实际计算的入出库后有无单据
        /// </summary>
        public Dictionary<long, string> ConfigHaveOutInStockData { get; set; }

        /// <summary>
        /// 核算计算属性
        /// </summary>
        public long AcctgCalProperty { get; set; }

        /// <summary>
        /// 计算核算业务数据
        /// </summary>
        public string ComputeId { get; set; }        

        /// <summary>
        /// Starts true from the constructor, unlike most flags in this class, which start false.
        /// </summary>
        public bool NoUpdateLocalCurrId { get; set; }        

        /// <summary>
        /// 记录详细的费用分配计算重算过程
        /// </summary>
        public bool WriteExpCalDetail { get; set; }

        /// <summary>
        /// 使用前期间文本框估算的权重
        /// </summary>
        public bool UsePreOtherCalWeight { get; set; }

        /// <summary>
        /// 存货核算仅计算一套核算维度
        /// </summary>
        public bool OnlyOneCalDimensionForHS { get; set; }

		/// <summary>
		/// 料成本不参与分配，只产出到料上，不产出到履历，剩余部分参与分配
		/// </summary>
		public bool CostMaterialNotAllocate { get; set; }

        /// <summary>
        /// 计算步骤方式：按发生日期计算、按过账日期计算、按单据日期计算
        /// </summary>
        public AcctgSeqType AcctgSeq { get; set; }

        /// <summary>
        /// 当前计算的步骤
        /// </summary>
        public CalStep CurrentCalStep { get; set; }

        /// <summary>
        /// 需要循环计算的数量
        /// </summary>
        public int NeedCycleCalCount { get; set; }

        /// <summary>
        /// 根据料品组装结果计算工单汇总成本
        /// </summary>
        public int AssemblyCycleCalCount { get; set; }

        /// <summary>
        /// 按确认暂估金额计算出库
        /// </summary>
        public bool UseOneCentCostEstimateBill { get; set; }

        /// <summary>
        /// 计算出入库时检测单据金额超出单据所在金额
        /// </summary>
        public bool CheckBillAmountOutOfRange { get; set; }

        /// <summary>
        /// 出库取相同顺序启用平均价退料均价为0
        /// </summary>
        public bool CalAverageForReturn { get; set; }

        /// <summary>
        /// 退料不采用成本单价=加权平均
        /// </summary>
        public bool ReturnExcludeAverage { get; set; }

        /// <summary>
        /// FIFO模式下使用核算维度量
        /// </summary>
        public bool FIFOUseHSDime { get; set; }

        /// <summary>
        /// 单据有原始成本时，采用原始成本
        /// </summary>
        public bool SrcBillHaveCostNeedFix { get; set; }

        /// <summary>
        /// 选择是否采用上游单据合同成本
        /// </summary>
        public bool NoUseUpBillCost { get; set; }

        /// <summary>
        /// 是否记录核算的加权平均价
        /// </summary>
        public bool RecordCalAveragePrice { get; set; }

        /// <summary>
        /// 出入库计算成本时 调用核算的加权平均价
        /// </summary>
        public bool ReadCalAveragePrice { get; set; }

        /// <summary>
        /// *入库成本=0 采用出入库暂估成本计算加权平均价
        /// </summary>
        public bool ZeroCostStockInBillCalAvrPrice { get; set; }

        /// <summary>
        /// 启用先进先出单据序列
        /// </summary>
        public bool UseFIFOSeqCal { get; set; }

        /// <summary>
        /// 采用低价先出还是高价先出
        /// </summary>
        public FIFONestSelectType NestSelectTypeForFIFO { get; set; }

        /// <summary>
        /// 当前出入库数量为0时，将出入库金额转到下一序列中
        /// </summary>
        [DefaultValue(false)]
        public bool ZeroQtySeqSetBalanceAmoutToNextSeqForFIFO { get; set; }

        /// <summary>
        /// 从核算业务单据再重新取出物料和库存组织
        /// </summary>
        [DefaultValue(false)]
        public bool GetMaterialRangeFromInitAndCurBill { get; set; }

        /// <summary>
        /// 计算出库默认读取目前存在的时间期间
        /// </summary>
        [DefaultValue(2)]
        public int PeriodCountGetPreCost { get; set; }

        /// <summary>
        /// 维护当次计算环节过程中创建的全局临时表的临时表名，表索引是否创建
        /// </summary>
        public Dictionary<string, bool> GlobalTempTableCreateIndexDict { get; set; }

        /// <summary>
        /// 存在核算接口调整 核算引擎 组织入库后  无法结算 存在过账的业务但不务实际加权平均价的场景
        /// </summary>
        public bool OverOrgInSeqNoSettleCalAvg { get; set; }

        /// <summary>
        /// 出入库如果出库计算出负成本，关联此物料的所有出库单重新计算一遍成本，直到全部出库成本为正数
        /// </summary>
        public bool ReworkNestOutSeqToInSeq { get; set; }

        /// <summary>
        /// 计算价格精度方式
        /// </summary>
        [DefaultValue(CalPricePrecisionType.DataPrecision)]
        public CalPricePrecisionType PrecisionType { get; set; }

        /// <summary>
        /// 装配拆卸成本计算单先调用暂估核算，根据暂估的表头料品成本计算装配折卸值
        /// </summary>
        public bool CostCalAssemblyBillSetAcctgBillEdit { get; set; }        

        /// <summary>
        /// 价格精度
        /// </summary>
        public int CalPricePrecision
        {
            // Computed once and then cached. On the first read it becomes 10 when PrecisionType is
            // MaxPrecision, and otherwise the current PriceAccuracy; after that, the flag makes
            // each later read return the cached number. For example, with PrecisionType
            // DataPrecision and PriceAccuracy 4, the first read gives 4, and raising PriceAccuracy
            // to 6 afterwards still reads 4.
            get
            {
				if (_bGetPricePrecision)
				{
					return _calPricePrecision;
				}
                if (PrecisionType == CalPricePrecisionType.MaxPrecision)
                {
                    _calPricePrecision = 10;
                }
                else
                {
                    _calPricePrecision = PriceAccuracy;
				}
				// The flag is set only here, so caching begins after the first read, and nothing
				// in this class clears it.
				_bGetPricePrecision = true;
                return _calPricePrecision;
            }
			set
			{
				// The setter writes the cached number but not the flag. A value set before the
				// first read is replaced when the getter runs, while one set after it is returned
				// as it is.
				_calPricePrecision = value;
			}
        }

        /// <summary>
        /// 用于存货核算的核算维度表
        /// </summary>
        public string HSDimeTempTable
        {
			get
			{
				// Null, empty or whitespace names fall back to T_HS_StockDimension. The fallback
				// is returned but not stored, so the field keeps whatever was assigned.
				if (string.IsNullOrWhiteSpace(this._hsDimeTempTable) || 
					string.IsNullOrEmpty(this._hsDimeTempTable))
				{
					return "T_HS_StockDimension";
				}
				return this._hsDimeTempTable;
			}

			set
			{
				this._hsDimeTempTable = value;
			}

        }

        /// <summary>
        /// 结算单可用于成本核算
        /// </summary>
        public bool SettleBillCanEstimate { get; set; }

        /// <summary>
        /// 存货核算费用分配使用核算组织设置中的核算维度
        /// </summary>
        public bool UseHSDimeSet { get; set; }

        /// <summary>
        /// 计算价差调整影响费用差异
        /// </summary>
        public bool CalPriceDiffAdjustExpCost { get; set; }
    }


}
