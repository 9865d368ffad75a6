using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// Query argument for stock detail lookups. EntryId and Row are carried back unchanged in
    /// GetInvStockResult so the caller can match each result to its request; pass 0 when that is
    /// not needed. Id fields whose comments ask for a value greater than 0 are identifiers, and the
    /// comments read 0 as not supplied.
    /// </summary>
    [Serializable]
    public class GetInvStockDetailArg
    {
        /// <summary>
        /// 用来回带查询值, 如果不想用, 请传0
        /// </summary>
        public object EntryId { get; set; }

        /// <summary>
        /// 用来回带查询值, 如果不想用, 请传0
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 物料标识,物料标识(未启用辅助属性、未启用保质期、未启用仓位)
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料标识（物料主文件）
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 备货组织标识
        /// </summary>
        public long StockOrgId { get; set; }

        /// <summary>
        /// 保管者类型
        /// </summary>
        public string KeeperTypeId { get; set; }

        /// <summary>
        /// 保管者标识
        /// </summary>
        public long KeeperId { get; set; }

        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnerTypeId { get; set; }

        /// <summary>
        /// 货主标识
        /// </summary>
        public long OwnerId { get; set; }

        /// <summary>
        /// 仓库标识,传入大于0的值
        /// </summary>
        public long StockId { get; set; }

        /// <summary>
        /// 仓位标识,传入大于0的值
        /// </summary>
        public long StockLocId { get; set; }

        /// <summary>
        /// 辅助属性标识,传入大于0的值
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 库存状态标识
        /// </summary>
        public long StockStatusId { get; set; }

        /// <summary>
        /// 批号标识,传入大于0的值
        /// </summary>
        public long LotId { get; set; }

        /// <summary>
        /// 批号文本
        /// </summary>
        public string LotText { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime ProductDate { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// BOM版本,传入大于0的值
        /// </summary>
        public long BomId { get; set; }

        /// <summary>
        /// 跟踪号
        /// </summary>
        public string MtoNo { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 单位标识
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 基本计量单位数量
        /// </summary>
        public decimal BaseUnitQty { get; set; }

        /// <summary>
        /// 基本计量单位标识
        /// </summary>
        public long BaseUnitId { get; set; }

        /// <summary>
        /// 辅助计量单位数量
        /// </summary>
        public decimal SecUnitQty { get; set; }

        /// <summary>
        /// 辅助计量单位标识
        /// </summary>
        public long SecUnitId { get; set; }

        /// <summary>
        /// 库存辅助单位标识
        /// </summary>
        public long ExtAuxUnitId { get; set; }

        /// <summary>
        /// 单位精度 isAux=false
        /// </summary>
        public int UnitIdPrecision { get; set; }

        /// <summary>
        /// 库存辅助单位精度  isAux=true
        /// </summary>
        public int ExtAuxUnitIdPrecision { get; set; }

    }
}
