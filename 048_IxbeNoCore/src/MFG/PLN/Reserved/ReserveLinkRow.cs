/*
 * Data shapes for reserve-link work. A ReserveLinkSelectRow pairs one demand row with any number
 * of supply rows. ReserveLinkDeamndRow and ReserveLinkSupplyRow carry each side's bill identities,
 * organisation, material, date, unit conversion and loss figures, and ConvertSelectRow adds to a
 * supply row the identities before and after a bill conversion. ReserveLogicaUnit<T> is the base
 * for reserve logic units, holding a configuration and a result that flows in and out.
 * ReserveOriBillCompare lets OriBillInfo values act as keys in hash-based collections, compared by
 * form, header and entry ids.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
    using Kingdee.BOS.Core.BusinessPolicyModel;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Orm.DataEntity;
    using static IxbeNo.Core.MFG.EnumConst.Enums;
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// 预留的查询结果
    /// </summary>
    [Serializable]
    public class ReserveLinkSelectRow
    {
        /// <summary>
        /// Both are created in the constructor and exposed without setters, so a select row always
        /// has exactly one demand object and one supply list.
        /// </summary>
        private ReserveLinkDeamndRow _demand;
        private List<ReserveLinkSupplyRow> _supplyRows;

        public ReserveLinkSelectRow()
        {
            _demand = new ReserveLinkDeamndRow();
            _supplyRows = new List<ReserveLinkSupplyRow>();
        }

        /// <summary>
        /// 需求行
        /// </summary>
        public ReserveLinkDeamndRow DemandRow
        {
            get { return this._demand; }
        }

        /// <summary>
        /// 供应行(单需求多供应)
        /// </summary>
        public List<ReserveLinkSupplyRow> SupplyRows
        {
            // Returns the live list, so adding or removing supply rows through this property
            // changes the select row itself.
            get { return this._supplyRows; }
        }        
    }

    /// <summary>
    /// 预留需求数据表记录行
    /// </summary>
    [Serializable]
    public class ReserveLinkDeamndRow
    {
        /// <summary>
        /// The demand, parent-demand and source-demand identities are created in the constructor
        /// and start non-null, though the setters can still replace them with null.
        /// </summary>
        private OriBillInfo _demandInfo;
        private OriBillInfo _parentDemandInfo;
        private OriBillInfo _srcDemandInfo; 
        /// <summary>需求折算为基本单位的需求固定损耗数量(BaseDemandQty计算时已经考虑，仅用于反算)</summary>
        private decimal _BaseFixScrapQty;
        /// <summary>需求的损耗率，千分比</summary>
        private decimal _ScrapRate;
        /// <summary>领料方式</summary>
        private string _DosageType = "2";
        /// <summary>供应比例</summary>
        private decimal _SupRate = 100;
        #region 构造函数
        /// <summary>
        /// Besides the three identities, a new demand row starts with DosageType "2", SupRate 100,
        /// and ScrapRate and BaseFixScrapQty at zero, taken from the field initialisers above.
        /// </summary>
        public ReserveLinkDeamndRow()
        {
            this._demandInfo = new OriBillInfo();
            this._parentDemandInfo = new OriBillInfo();
            this._srcDemandInfo = new OriBillInfo();
        }
        #endregion 构造函数
        /// <summary>
        /// 需求(目标单据的表头和表体数据，比如一个生产订单的表头和物料清单的主子体时对应的标识信息，目前是FID+FEntryID+FSEQ)
        /// </summary>
        public OriBillInfo DemandInfo
        {
            get { return _demandInfo; }
            set { _demandInfo = value; }
        }

        /// <summary>
        /// 父级需求
        /// </summary>
        public OriBillInfo ParentDemandInfo
        {
            get { return _parentDemandInfo; }
            set { _parentDemandInfo = value; }
        }
        /// <summary>
        /// 原始初始需求
        /// </summary>
        public OriBillInfo SrcDemandInfo
        {
            get { return _srcDemandInfo; }
            set { _srcDemandInfo = value; }
        }

        /// <summary>
        /// 需求组织(进保留组织)
        /// </summary>
        public long DemandOrgID { get; set; }

        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime? DemandDate { get; set; }

        /// <summary>
        /// 需求物料
        /// </summary>
        public long DemandMaterialID { get; set; }

        /// <summary>
        /// 预留模式(同一需求行的各需求预留模式必须一致)
        /// </summary>
        public string ReserveType { get; set; }

        /// <summary>
        /// 需求优先级
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 需求产生BOMID分录内码
        /// </summary>
        public long BomEntryId { get; set; }

        /// <summary>基本单位需求数量分子</summary>
        public decimal BaseNumerator { get; set; }

        /// <summary>基本单位需求数量分母</summary>
        public decimal BaseDenominator { get; set; }

        /// <summary>基本单位需求数量(BaseDemandQty = 需求数量 * BaseNumerator / BaseDenominator) </summary>
        public decimal BaseDemandQty { get; set; }

        /// <summary>需求折算为基本单位的需求固定损耗数量(BaseDemandQty计算时已经考虑，仅用于反算)</summary>
        public decimal BaseFixScrapQty { get { return _BaseFixScrapQty; } set { _BaseFixScrapQty = value; } }

        /// <summary>需求的损耗率，千分比</summary>
        public decimal ScrapRate { get { return _ScrapRate; } set { _ScrapRate = value; } }

        /// <summary>领料方式(领料：1；倒冲：2)</summary>
        public string DosageType { get { return _DosageType; } set { _DosageType = value; } }

        /// <summary>供应比例</summary>
        public decimal SupRate { get { return _SupRate; } set { _SupRate = value; } }

        /// <summary>
        /// 基本单位
        /// </summary>
        public long BaseUnitId { get; set; }
    }

    /// <summary>
    /// 预留供应数据表记录行
    /// </summary>
    [Serializable]
    public class ReserveLinkSupplyRow
    {
        /// <summary>
        /// The supply, reserve-source and inventory identities are all created in the constructor,
        /// so a new supply row never starts with a null identity.
        /// </summary>
        private OriBillInfo _supplyBillInfo;
        private OriBillInfo _reserveBillInfo;
        private OriBillInfo _InventoryInfo;
        private DynamicObject billData;
        private decimal _BaseDenominator = 1;
        private decimal _BaseNumerator = 1;
        /// <summary>
        /// Backs YieldRate, so every new supply row starts with a yield rate of 100, the same
        /// starting figure the demand row uses for SupRate.
        /// </summary>
        private decimal _YieldRate = 100;

        public ReserveLinkSupplyRow()
        {
            this._supplyBillInfo = new OriBillInfo();
            this._reserveBillInfo = new OriBillInfo();
            this._InventoryInfo = new OriBillInfo();
        }

        /// <summary>
        /// 供应(目标单据的表头和表体数据，比如一个生产订单的表头和物料清单的主子体时对应的标识信息，目前是FID+FEntryID+FSEQ)
        /// </summary>
        public OriBillInfo SupplyBillInfo
        {
            get { return _supplyBillInfo; }
            set { _supplyBillInfo = value; }
        }

        /// <summary>
        /// 预留的源单标识信息
        /// </summary>
        public OriBillInfo ReserveBillInfo
        {
            get { return this._reserveBillInfo; }
            set { this._reserveBillInfo = value; }
        }        

        /// <summary>
        /// 供应物料
        /// </summary>
        public long SupplyMaterialID { get; set; }

        /// <summary>
        /// 供应组织(进保留组织)
        /// </summary>
        public long SupplyOrgID { get; set; }

        /// <summary>
        /// 供应日期
        /// </summary>
        public DateTime? SupplyDate { get; set; }

        /// <summary>
        /// 基本单位
        /// </summary>
        public long BaseSupplyUnitID { get; set; }

        /// <summary>
        /// 基本单位供应数量(供应时可能会对供应数量乘一个成品率)
        /// </summary>
        public decimal BaseSupplyQty { get; set; }

        /// <summary>
        /// 辅助单位可用数量
        /// </summary>
        public decimal SecInvQty { get; set; }

        /// <summary>
        /// 供应库存
        /// </summary>
        public long SupplyStockID { get; set; }

        /// <summary>
        /// 供应仓位
        /// </summary>
        public long SupplyStockLocID { get; set; }

        /// <summary>
        /// 供应产生BOMID
        /// </summary>
        public long SupplyBomID { get; set; }

        /// <summary>
        /// 供应批次
        /// </summary>
        public long SupplyLotId { get; set; }

        /// <summary>
        /// 供应批号
        /// </summary>
        public string SupplyLot_Text { get; set; }

        /// <summary>
        /// 供应项目阶段
        /// </summary>
        public string SupplyMtoNO { get; set; }

        /// <summary>
        /// 供应项目号
        /// </summary>
        public string SupplyProjectNO { get; set; }

        /// <summary>
        /// 供应辅助属性
        /// </summary>
        public long SupplyAuxpropID { get; set; }

        /// <summary>
        /// 供应优先级
        /// </summary>
        public int SupplyPriority { get; set; }

        /// <summary>
        /// 供应的数据库标识信息        /// </summary>
        public OriBillInfo InventoryInfo
        {
            // Kept separate from SupplyBillInfo, so a supply row can carry both the supply bill's
            // identity and the identity of its inventory record.
            get { return _InventoryInfo; }
            set { _InventoryInfo = value; }
        }
        /// <summary>
        /// 关系类型
        /// </summary>
        public PLN_ReserveModel.Enu_ReserveBuildType LinkType { get; set; }

        /// <summary>
        /// 子项对应的分录
        /// </summary>
        public string SubItemEntryId { get; set; }

        /// <summary>
        /// 主产品基本单位数量
        /// </summary>
        public decimal BaseMainItemQty { get; set; }

        /// <summary>
        /// 子项基本单位数量
        /// </summary>
        public decimal BaseSubItemQty { get; set; }

        /// <summary>
        /// 成品率
        /// </summary>
        public decimal YieldRate { get { return this._YieldRate; } set { this._YieldRate = value; } }

        /// <summary>
        /// 分子
        /// </summary>
        public decimal BaseNumerator { get; set; }       

        /// <summary>
        /// 分母
        /// </summary>
        public decimal BaseDenominator { get; set; }      

        /// <summary>
        /// 供应的损耗率
        /// </summary>
        public decimal Scraprate { get; set; }

        /// <summary>
        /// 供应的固定损耗
        /// </summary>
        public decimal BaseFixScrapQty { get; set; }     
    }

    /// <summary>
    /// 转换的供需行
    /// </summary>
    [Serializable]
    public class ConvertSelectRow : ReserveLinkSupplyRow
    {
        #region 构造函数
        /// <summary>
        /// The base constructor runs first, so the supply, reserve and inventory identities are
        /// already non-null. This constructor adds only the source identity; ParentBillInfo and
        /// TempBillInfo start null and NoDirectReserve starts false.
        /// </summary>
        public ConvertSelectRow()
        {
            this._srcBillInfo = new OriBillInfo();
        }
        #endregion 构造函数

        /// <summary>
        /// 转换前源需求标识
        /// </summary>
        public OriBillInfo SrcBillInfo
        {
            get { return this._srcBillInfo; }
            set { this._srcBillInfo = value; }
        }

        /// <summary>
        /// 父级需求标识
        /// </summary>
        public OriBillInfo ParentBillInfo { get { return _parentBillInfo; } set { _parentBillInfo = value; } }

        /// <summary>
        /// 是否可以直接生成预留(不需要再查询建预留关系)，通常转换时目的需求是按照需求数量生成的需求行，则直接建预留关系，而不需要再查询供应
        /// </summary>
        public bool NoDirectReserve { get { return _noDirectReserve; } set { _noDirectReserve = value; } }

        /// <summary>
        /// 转换前单据体标识
        /// </summary>
        public long BeforeConvEntryId { get; set; }

        /// <summary>
        /// 转换后单据体标识
        /// </summary>
        public long AfterConvEntryId { get; set; }

        /// <summary>
        /// 临时单据
        /// </summary>
        public OriBillInfo TempBillInfo { get; set; }

        OriBillInfo _srcBillInfo;
        OriBillInfo _parentBillInfo;
        /// <summary>
        /// Starts false, so a converted row has NoDirectReserve off until a caller sets it.
        /// </summary>
        bool _noDirectReserve = false;
    }

    /// <summary>
    /// 预留业务逻辑基类
    /// </summary>
    /// <typeparam name="T">具体类型</typeparam>
    public abstract class ReserveLogicaUnit<T> : LogicalUnit
    {      
        /// <summary>
        /// Can be assigned only through the internal setter of Configuration, so code outside this
        /// assembly can read it but not change it; until assigned it holds default(T).
        /// </summary>
        T _configuration;
        /// <summary>
        /// 具体类型
        /// </summary>
        public T Configuration
        {
            get
            {
                return _configuration;
            }
            internal set
            {
                _configuration = value;
            }
        }

        #region inout型
        /// <summary>
        /// 逻辑执行结果
        /// </summary>
        [InputProperty, OutputProperty]
        public ReserveOperationResult ReserveOperationResult { get; set; }
        #endregion inout型
    }

    /// <summary>
    /// 预留的操作结果
    /// </summary>
    [Serializable]
    public class ReserveOperationResult : OperationResult
    {
        /// <summary>
        /// 待删除预留关系的FID(ListObject)
        /// </summary>
        public List<object> DeleteLinkId { get; set; }

        /// <summary>
        /// 目标数据
        /// </summary>
        public IEnumerable<ExtendedDataEntity> TargetDataEntities { get; set; }
    }

    /// <summary>
    /// 预留单据标识比较
    /// </summary>
    public class ReserveOriBillCompare : IEqualityComparer<OriBillInfo>
    {
        /// <summary>
        /// Two identities are equal only when EntryID, FormID and InterID all match. Equals is
        /// called on x's members, so x and y must both be non-null.
        /// </summary>
        public bool Equals(OriBillInfo x, OriBillInfo y)
        {
            return x.EntryID.Equals(y.EntryID) && x.FormID.Equals(y.FormID) && x.InterID.Equals(y.InterID);
        }

        /// <summary>
        /// Hashes the key from OriBillInfo.GetPkKey(), so obj must be non-null; Equals then checks
        /// the three ids of values that share a bucket.
        /// </summary>
        public int GetHashCode(OriBillInfo obj)
        {
            return obj.GetPkKey().GetHashCode();
        }
    }
}
