using System;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 序列号快照
    /// </summary>
    [Serializable]
    public class SimpleSerialSnap
    {
        /// <summary>
        /// 是否是序列号历史表中序列号
        /// </summary>
        public bool IsArchived { set; get; }

        /// <summary>
        /// 序列号编码
        /// </summary>
        public string Number { set; get; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string SN { set; get; }

        /// <summary>
        /// IMEI1
        /// </summary>
        public string IMEI1 { set; get; }

        /// <summary>
        /// IMEI2
        /// </summary>
        public string IMEI2 { set; get; }

        /// <summary>
        /// IMEI3
        /// </summary>
        public string IMEI3 { set; get; }

        /// <summary>
        /// KEY
        /// </summary>
        public long Id { set; get; }

        /// <summary>
        /// 序列号管理对象
        /// </summary>
        public long MaterialMasterId { set; get; }

        /// <summary>
        /// 物料标识
        /// </summary>
        public long MaterialId { set; get; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialNumebr { set; get; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { set; get; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public long StockOrgId { set; get; }

        /// <summary>
        /// 库存组织编码
        /// </summary>
        public string StockOrgNumber { set; get; }

        /// <summary>
        /// 库存组织名称
        /// </summary>
        public string StockOrgName { set; get; }

        /// <summary>
        /// 业务组织
        /// </summary>
        public long OrgId { set; get; }

        /// <summary>
        /// 业务组织编码
        /// </summary>
        public string OrgNumber { set; get; }

        /// <summary>
        /// 业务组织名称
        /// </summary>
        public string OrgName { set; get; }

        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnerType { set; get; }

        /// <summary>
        /// 货主对象
        /// </summary>
        public long OwnerMasterId { set; get; }

        /// <summary>
        /// 货主
        /// </summary>
        public long OwnerId { set; get; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string OwnerNumber { set; get; }

        /// <summary>
        /// 货主名称
        /// </summary>
        public string OwnerName { set; get; }

        /// <summary>
        /// 保管者类型
        /// </summary>
        public string KeeperType { set; get; }

        /// <summary>
        /// 保管者对象
        /// </summary>
        public long KeeperMasterId { set; get; }

        /// <summary>
        /// 保管者
        /// </summary>
        public long KeeperId { set; get; }

        /// <summary>
        /// 保管者编码
        /// </summary>
        public string KeeperNumber { set; get; }

        /// <summary>
        /// 保管者名称
        /// </summary>
        public string KeeperName { set; get; }

        /// <summary>
        /// 仓库标识
        /// </summary>
        public long StockId { set; get; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string StockNumber { set; get; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StockName { set; get; }

        /// <summary>
        /// 仓位标识
        /// </summary>
        public long StockLocId { set; get; }

        /// <summary>
        /// 仓位编码
        /// </summary>
        public string StockLocNumber { set; get; }

        /// <summary>
        /// 辅助属性标识
        /// </summary>
        public long AuxPropid { set; get; }

        /// <summary>
        /// 辅助属性编码
        /// </summary>
        public string AuxPropNumber { set; get; }

        /// <summary>
        /// 库存状态标识
        /// </summary>
        public long StockStatusId { set; get; }

        /// <summary>
        /// 库存状态编码
        /// </summary>
        public string StockStatusNumber { set; get; }

        /// <summary>
        /// 库存状态名称
        /// </summary>
        public string StockStatusName { set; get; }

        /// <summary>
        /// 批号
        /// </summary>
        public long LotId { set; get; }

        /// <summary>
        /// 批号编码
        /// </summary>
        public string LotNumber { set; get; }

        /// <summary>
        /// BOM标识
        /// </summary>
        public long BomId { set; get; }

        /// <summary>
        /// BOM对应的主档Id
        /// </summary>
        public long BomMasterId { set; get; }

        /// <summary>
        /// BOM编码
        /// </summary>
        public string BomNumber { set; get; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProduceDate { set; get; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? ExpiryDate { set; get; }

        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public string MtoNo { set; get; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { set; get; }

        /// <summary>
        /// 仓库
        /// </summary>
        public long WMSStockId { set; get; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WMSStockNumber { set; get; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WMSStockName { set; get; }

        /// <summary>
        /// 库区
        /// </summary>
        public long StockAreaId { set; get; }

        /// <summary>
        /// 库区编码
        /// </summary>
        public string StockAreaNumber { set; get; }

        /// <summary>
        /// 库区名称
        /// </summary>
        public string StockAreaName { set; get; }

        /// <summary>
        /// 货架
        /// </summary>
        public long GoodsShelfId { set; get; }

        /// <summary>
        /// 货架编码
        /// </summary>
        public string GoodsShelfNumber { set; get; }

        /// <summary>
        /// 货架名称
        /// </summary>
        public string GoodsShelfName { set; get; }

        /// <summary>
        /// 仓位或库位
        /// </summary>
        public long WMSStockLocId { set; get; }

        /// <summary>
        /// 仓位或库位编码
        /// </summary>
        public string WMSStockLocNumber { set; get; }

        /// <summary>
        /// 仓位或库位名称
        /// </summary>
        public string WMSStockLocName { set; get; }

        /// <summary>
        /// 容器标识
        /// </summary>
        public long ContainerId { set; get; }

        /// <summary>
        /// 容器编码
        /// </summary>
        public string ContainerNumber { set; get; }

        /// <summary>
        /// 容器名称
        /// </summary>
        public string ContainerName { set; get; }

        /// <summary>
        /// SKU
        /// </summary>
        public long SKUId { set; get; }

        /// <summary>
        /// SKU编码
        /// </summary>
        public string SKUNumber { set; get; }

        /// <summary>
        /// SKU名称
        /// </summary>
        public string SKUName { set; get; }

        /// <summary>
        /// 包装码
        /// </summary>
        public long PackCodeId { set; get; }

        /// <summary>
        /// 包装码编码
        /// </summary>
        public string PackCodeNumber { set; get; }

        /// <summary>
        /// 包装码名称
        /// </summary>
        public string PackCodeName { set; get; }

        /// <summary>
        /// 序列号状态
        /// </summary>
        public string State { set; get; }

        /// <summary>
        /// 最后一次出入库单据FormID
        /// </summary>
        public string LastBillFormId { set; get; }

        /// <summary>
        /// 最后一次出入库单据BillId
        /// </summary>
        public long LastBillId { set; get; }

        /// <summary>
        /// 最后一次出入库单据EntryId
        /// </summary>
        public long LastBillEntryId { set; get; }

        /// <summary>
        /// 最后一次出入库单据BillEntityKey
        /// </summary>
        public string LastBillEntityKey { set; get; }

        /// <summary>
        /// 禁用状态
        /// </summary>
        public string ForBidStatus { set; get; }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierNumber { set; get; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName { set; get; }

        /// <summary>
        /// 首次入库单据FormID
        /// </summary>
        public string FirstBillFormId { set; get; }
        /// <summary>
        /// 首次入库单据BillId
        /// </summary>
        public long FirstBillId { set; get; }
        /// <summary>
        /// 首次入库单据EntryId
        /// </summary>
        public long FirstBillEntryId { set; get; }
        /// <summary>
        /// 首次入库单据BillEntityKey
        /// </summary>
        public string FirstBillEntityKey { set; get; }

        /// <summary>
        /// 是否匹配当前单据行
        /// </summary>
        public bool IsMatchCurRow { get; set; }
    }
}
