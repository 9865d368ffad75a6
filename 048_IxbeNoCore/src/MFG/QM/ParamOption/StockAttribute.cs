using System;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 存货属性结构
    /// </summary>
    [Serializable]
    public struct StockAttribute
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public long MaterialId_Id { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public long StockId_Id { get; set; }

        /// <summary>
        /// 仓位Id
        /// </summary>
        public long StocklocId_Id { get; set; }

        /// <summary>
        /// 库存状态Id
        /// </summary>
        public long StockStatusId_Id { get; set; }

        /// <summary>
        /// 批次Id
        /// </summary>
        public long Lot_Id { get; set; }

        /// <summary>
        /// mto单号
        /// </summary>
        public string MtoNo { get; set; }

        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long AuxpropId_Id { get; set; }

        /// <summary>
        /// BOM版本Id
        /// </summary>
        public long BomId_Id { get; set; }

        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnertypeId { get; set; }

        /// <summary>
        /// 货主Id
        /// </summary>
        public long OwnerId_Id { get; set; }

        /// <summary>
        /// 保管者类型
        /// </summary>
        public string KeeperTypeId { get; set; }

        /// <summary>
        /// 保管者Id
        /// </summary>
        public long KeeperId_Id { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime ProduceDate { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public DateTime ExpiryDate { get; set; }
    }
}
