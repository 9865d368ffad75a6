using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 锁库参数
    /// </summary>
    public class LockStockArgs
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public long FID { get; set; }
        /// <summary>
        /// 单据分录内码
        /// </summary>
        public long FEntryID { get; set; }
        /// <summary>
        /// 库存明细表关联键
        /// </summary>
        public string FInvDetailID { get; set; }
        /// <summary>
        /// 应用标识，如SAL_SaleOrder
        /// </summary>
        public string ObjectId { get; set; }
        /// <summary>
        /// 业务单据ID
        /// </summary>
        public string BillId { get; set; }
        /// <summary>
        /// 单据体KEY
        /// </summary>
        public string EntiryKey { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string BillTypeID { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 单据分录Id
        /// </summary>
        public string BillDetailID { get; set; }
        /// <summary>
        /// 单据分录序号
        /// </summary>
        public int BillSEQ { get; set; }
        /// <summary>
        /// 需求组织
        /// </summary>
        public long DemandOrgId { get; set; }
        /// <summary>
        /// 需求物料
        /// </summary>
        public long DemandMaterialId { get; set; }
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime? DemandDateTime { get; set; }
        /// <summary>
        /// 需求优先级
        /// </summary>
        public string DemandPriority { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID { get; set; }
        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgID { get; set; }
        /// <summary>
        /// 货主类型
        /// ValueType-String
        /// ValueRange-Not null
        /// </summary>
        public string OwnerTypeID { get; set; }
        /// <summary>
        /// 货主
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long OwnerID { get; set; }
        /// <summary>
        /// 保管者类型
        /// ValueType-String
        /// ValueRange-Not null
        /// </summary>
        public string KeeperTypeID { get; set; }
        /// <summary>
        /// 保管者
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long KeeperID { get; set; }
        /// <summary>
        /// BOMID
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long BOMID { get; set; }
        /// <summary>
        /// 属性组合动态对象
        /// ValueType-Object
        /// </summary>
        public DynamicObject AuxProp { get; set; }
        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long AuxPropId { get; set; }
        /// <summary>
        /// 批号
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long Lot { get; set; }
        /// <summary>
        /// 批号文本
        /// ValueType-String
        /// </summary>
        public string LotNo { get; set; }
        /// <summary>
        /// 计划跟踪号
        /// ValueType-String
        /// </summary>
        public string MtoNo { get; set; }
        /// <summary>
        /// 项目号
        /// ValueType-String
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProduceDate { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        /// <summary>
        /// 仓库ID
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long STOCKID { get; set; }
        /// <summary>
        /// 仓位ID
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long StockLocID { get; set; }
        /// <summary>
        /// 库存状态ID
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long StockStatusID { get; set; }
        /// <summary>
        /// 锁库数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal LockQty { get; set; }
        /// <summary>
        /// 解锁数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal UnLockQty { get; set; }
        /// <summary>
        /// 数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 单位ID
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long UnitID { get; set; }
        /// <summary>
        /// 基本单位锁库数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal LockBaseQty { get; set; }
        /// <summary>
        /// 基本单位解锁数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal UnLockBaseQty { get; set; }
        /// <summary>
        /// 基本单位数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal BaseQty { get; set; }
        /// <summary>
        /// 基本单位unitID
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long BaseUnitID { get; set; }
        /// <summary>
        /// 辅助单位锁库数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal LockSecQty { get; set; }
        /// <summary>
        /// 解锁辅助数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal UnLockSecQty { get; set; }
        /// <summary>
        /// 辅助数量
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public decimal SecQty { get; set; }
        /// <summary>
        /// 辅助单位ID
        /// ValueType-Number
        /// ValueRange-8
        /// ValueRangeStop-False
        /// </summary>
        public long SecUnitID { get; set; }
        /// <summary>
        /// 已订未发锁库
        /// ValueType-number
        /// ValueRange-8
        /// </summary>
        public decimal OrderAccLockQty { get; set; }
        /// <summary>
        /// 是否按单预留
        /// </summary>
        public string IsMto { get; set; }
        /// <summary>
        /// 预留日期
        /// </summary>
        public DateTime? ReserveDate { get; set; }
        /// <summary>
        /// 预留天数
        /// </summary>
        public int ReserveDays { get; set; }
        /// <summary>
        /// 预留超期日期
        /// </summary>
        public DateTime? ReLeaseDate { get; set; }
        /// <summary>
        /// 需求备注
        /// </summary>
        public string RequestNote { get; set; }
        /// <summary>
        /// 供应备注
        /// </summary>
        public string SupplyNote { get; set; }
        /// <summary>
        /// 解锁备注
        /// </summary>
        public string UnLockNote { get; set; }
        /// <summary>
        /// 分配序号
        /// </summary>
        public int SortOrderSeq { get; set; }
        /// <summary>
        /// 分配顺序
        /// </summary>
        public int SortSetSeq { get; set; }
        /// <summary>
        /// 可用基本库存数量
        /// </summary>
        public decimal BaseLeftQty { get; set; }
        /// <summary>
        /// 可用辅助库存数量
        /// </summary>
        public decimal SecLeftQty { get; set; }
        /// <summary>
        /// 根据缺货控制设置分配不足时不锁定库存
        /// </summary>
        public bool IsControlWhenLack { get; set; }
        /// <summary>
        /// 本级物料与库存物料不一致时可以锁定的替代物料数量
        /// </summary>
        public decimal SubValidQty { get; set; }
        /// <summary>
        /// 本级物料与库存物料不一致时可以锁定的替代物料基本数量
        /// </summary>
        public decimal SubBaseValidQty { get; set; }

        /// <summary>
        /// 本级物料与库存物料不一致时可以锁定的替代物料辅助数量
        /// </summary>
        public decimal SubSecValidQty { get; set; }

        /// <summary>
        /// 替代物料的已锁定基本数量
        /// </summary>
        public decimal SubBaseLockQty { get; set; }

        /// <summary>
        /// 替代物料的已锁定数量
        /// </summary>
        public decimal SubLockQty { get; set; }

        /// <summary>
        /// 原始仓库Id
        /// </summary>
        public long OriginalStockId { get; set; }

        /// <summary>
        /// 原始仓位Id
        /// </summary>
        public long OriginalStockLocId { get; set; }

        /// <summary>
        /// 需求物料名称
        /// </summary>
        public string DemandMaterialName { get; set; }

        /// <summary>
        /// 锁库构成
        /// </summary>
        public List<LockStockArgs> AutoLockStockInfos = new List<LockStockArgs>();
    }

      /// <summary>
    /// 自动锁库 参数
    /// </summary>
    public class AutoLockAndUnlockStockArgs
    {
        /// <summary>
        /// 销售订单，业务类型
        /// </summary>
        public const string OPTYPE4SALEORDER = "SaleOrder";
        /// <summary>
        /// 销售订单标识
        /// </summary>
        public const string OBJECTID4SALEORDER = "SAL_SaleOrder";
    }

    /// <summary>
    /// 锁库参数配置
    /// </summary>
    public class LockStockOption
    {
        /// <summary>
        /// 仅按照库存锁库
        /// </summary>
        public bool OnlyLockStock { get; set; }

        /// <summary>
        /// 排除非可销售的库存状态
        /// </summary>
        public bool ExcludeNoSalableStockStatus { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="onlyLockStock"></param>
        /// <param name="excludeNoSalableStockStatus"></param>
        public LockStockOption(bool onlyLockStock, bool excludeNoSalableStockStatus)
        {
            // Both flags are fixed at construction, and the class has no parameterless
            // constructor, so every caller has to choose both values explicitly.
            this.OnlyLockStock = onlyLockStock;
            // When true, stock statuses that are not salable are kept out of locking.
            this.ExcludeNoSalableStockStatus = excludeNoSalableStockStatus;
        }
    }
}
