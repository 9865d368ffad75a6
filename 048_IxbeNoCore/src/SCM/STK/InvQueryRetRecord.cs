using System;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 查询库存现存量返回记录结果
    /// </summary>
    public class InvQueryRetRecord
    {
        /// <summary>
        /// 唯一库存标识
        /// </summary>
        public string InventoryID { get; set; }
        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialID { get; set; }
        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgID { get; set; }
        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnerTypeID { get; set; }
        /// <summary>
        /// 货主
        /// </summary>
        public long OwnerID { get; set; }
        /// <summary>
        /// 保管者类型
        /// </summary>
        public string KeeperTypeID { get; set; }
        /// <summary>
        /// 保管者
        /// </summary>
        public long KeeperID { get; set; }
        /// <summary>
        /// BOM
        /// </summary>
        public long BOMID { get; set; }
        /// <summary>
        /// 属性组合
        /// </summary>
        public long AuxpropertyID { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public long Lot { get; set; }
        /// <summary>
        /// 批号文本
        /// </summary>
        public string Lot_Text { get; set; }
        /// <summary>
        /// 物料主档
        /// </summary>
        public long Material_MasterID { get; set; }
        /// <summary>
        /// MTO号
        /// </summary>
        public string MtoNo { get; set; }
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public Nullable<DateTime> ProduceDate { get; set; }
        /// <summary>
        /// 有效期至
        /// </summary>
        public Nullable<DateTime> ValidateTo { get; set; }
        /// <summary>
        /// 仓库
        /// </summary>
        public long StockID { get; set; }
        /// <summary>
        /// 仓位
        /// </summary>
        public long StockPlaceID { get; set; }
        /// <summary>
        /// 库存状态
        /// </summary>
        public long StockStatusID { get; set; }
        /// <summary>
        /// 基本单位
        /// </summary>
        public long BaseUnitID { get; set; }
        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseQty { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public long UnitID { get; set; }
        /// <summary>
        /// 主数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 辅助单位
        /// </summary>
        public long SecUnitID { get; set; }
        /// <summary>
        /// 辅助单位数量
        /// </summary>
        public decimal SecQty { get; set; }
        /// <summary>
        /// 锁库数量
        /// </summary>
        public decimal LockQty { get; set; }
        /// <summary>
        /// 基本单位锁库数量
        /// </summary>
        public decimal BaseLockQty { get; set; }
        /// <summary>
        /// 辅助单位锁库数量
        /// </summary>
        public decimal SecLockQty { get; set; }
    }

    /// <summary>
    /// 查询库存现存量返回扩展记录结果（InvQueryRetRecord + MaterialNumber、OwnerNumber 等编码）
    /// </summary>
    public class InvQueryRetRecordExt
    {
        /// <summary>
        /// 唯一库存标识
        /// </summary>
        public string InventoryID { get; set; }
        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialID { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialNumber { get; set; }
        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgID { get; set; }
        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnerTypeID { get; set; }
        /// <summary>
        /// 货主
        /// </summary>
        public long OwnerID { get; set; }
        /// <summary>
        /// 货主编码
        /// </summary>
        public string OwnerNumber { get; set; }
        /// <summary>
        /// 保管者类型
        /// </summary>
        public string KeeperTypeID { get; set; }
        /// <summary>
        /// 保管者
        /// </summary>
        public long KeeperID { get; set; }
        /// <summary>
        /// 保管者编码
        /// </summary>
        public string KeeperNumber { get; set; }
        /// <summary>
        /// BOM
        /// </summary>
        public long BOMID { get; set; }
        /// <summary>
        /// BOM编码
        /// </summary>
        public string BomNumber { get; set; }
        /// <summary>
        /// 属性组合
        /// </summary>
        public long AuxpropertyID { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public long Lot { get; set; }
        /// <summary>
        /// 批号文本
        /// </summary>
        public string Lot_Text { get; set; }
        /// <summary>
        /// 物料主档
        /// </summary>
        public long Material_MasterID { get; set; }
        /// <summary>
        /// MTO号
        /// </summary>
        public string MtoNo { get; set; }
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public Nullable<DateTime> ProduceDate { get; set; }
        /// <summary>
        /// 有效期至
        /// </summary>
        public Nullable<DateTime> ValidateTo { get; set; }
        /// <summary>
        /// 仓库
        /// </summary>
        public long StockID { get; set; }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string StockNumber { get; set; }
        /// <summary>
        /// 仓位
        /// </summary>
        public long StockPlaceID { get; set; }
        /// <summary>
        /// 库存状态
        /// </summary>
        public long StockStatusID { get; set; }
        /// <summary>
        /// 基本单位
        /// </summary>
        public long BaseUnitID { get; set; }
        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseQty { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public long UnitID { get; set; }
        /// <summary>
        /// 主数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 辅助单位
        /// </summary>
        public long SecUnitID { get; set; }
        /// <summary>
        /// 辅助单位数量
        /// </summary>
        public decimal SecQty { get; set; }
        /// <summary>
        /// 锁库数量
        /// </summary>
        public decimal LockQty { get; set; }
        /// <summary>
        /// 基本单位锁库数量
        /// </summary>
        public decimal BaseLockQty { get; set; }
        /// <summary>
        /// 辅助单位锁库数量
        /// </summary>
        public decimal SecLockQty { get; set; }
    }
}
