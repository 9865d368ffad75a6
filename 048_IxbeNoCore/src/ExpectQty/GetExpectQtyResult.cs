using IxbeNo.Core.SCM.Args;
using System;

namespace IxbeNo.Core.ExpectQty
{
    /// <summary>
    /// 期望库存查询返回值
    /// </summary>
    [Serializable]
    public class GetExpectQtyResult : GetInvStockResult
    {
        /// <summary>期望出库基本单位数量合计  </summary>
        public decimal ExpectOutBaseUnitQty { get; set; }
        /// <summary>期望出库库存单位数量合计  </summary>
        public decimal ExpectOutQty { get; set; }
        /// <summary>期望入库基本单位数量合计  </summary>
        public decimal ExpectInBaseUnitQty { get; set; }
        /// <summary>期望入库库存单位数量合计  </summary>
        public decimal ExpectInQty { get; set; }
        /// <summary>期望进销存库存数量计算:期望入库基本单位数量 - 期望出库基本单位数量  </summary>
        public decimal ExpectBaseUnitQty { get; set; }
        /// <summary>期望进销存库存数量计算:期望入库库存单位数量 - 期望出库库存单位数量  </summary>
        public decimal ExpectQty { get; set; }
        /// <summary>锁库基本单位数量 （提示用户查询出的现存量无效）  </summary>
        public decimal LockBaseQty { get; set; }
        /// <summary>锁库基本库存单位数量 （提示用户查询出的现存量无效）  </summary>
        public decimal LockQty { get; set; }
        /// <summary>保留锁库基本单位数量（锁库数量扣减表单上本身单据对库存的占用，可以被其他单据使用）  </summary>
        public decimal KeepLockBaseQty { get; set; }
        /// <summary>保留锁库基本库存单位数量  </summary>
        public decimal KeepLockQty { get; set; }
        /// <summary>库存组织内码  </summary>
        public long StockOrgId { get; set; }
        /// <summary>期望入库欠料数  </summary>
        public decimal ExpectNoInQty { get; set; }
        /// <summary>期望入库基本单位欠料数  </summary>
        public decimal ExpectNoInBaseUnitQty { get; set; }
        /// <summary>物料编码</summary>
        public string MaterialNumber { get; set; }
        /// <summary>计量单位编码</summary>
        public string UnitNumber { get; set; }
        /// <summary>基本计量单位编码</summary>
        public string BaseUnitNumber { get; set; }
        /// <summary>库存辅助单位编码</summary>
        public string ExtAuxUnitNumber { get; set; }
        /// <summary>仓库内码  </summary>
        public long StockId { get; set; }
        /// <summary>仓库编码  </summary>
        public string StockNumber { get; set; }
        /// <summary>仓位内码  </summary>
        public long StockLocId { get; set; }
        /// <summary>批号内码  </summary>
        public long LotId { get; set; }
        /// <summary>批号  </summary>
        public string LotId_Text { get; set; }
        /// <summary>货主类型  </summary>
        public string OwnerType { get; set; }
        /// <summary>货主内码  </summary>
        public long OwerId { get; set; }
        /// <summary>保管者类型  </summary>
        public string KeeperType { get; set; }
        /// <summary>保管者内码  </summary>
        public long KeeperId { get; set; }
        /// <summary>辅助属性类型内码  </summary>
        public long AuxPropId { get; set; }
        /// <summary>BOM版本  </summary>
        public long BomId { get; set; }
        /// <summary>库存状态内码  </summary>
        public long StockStatusId { get; set; }
        /// <summary>生产日期  </summary>
        public DateTime ProduceDate { get; set; }
        /// <summary>失效日期  </summary>
        public DateTime ExpiryDate { get; set; }
        /// <summary>跟踪号  </summary>
        public string MtoNo { get; set; }
    }
}
