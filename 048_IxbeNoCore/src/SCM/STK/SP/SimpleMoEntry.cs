using System;
namespace IxbeNo.Core.SCM.STK.SP
{
    /// <summary>
    /// 简化的生产计划单
    /// </summary>
    [Serializable]
    public struct SimpleMoEntry
    {
        /// <summary>
        /// 生产物料编码
        /// </summary>
        public string mtrlNumber;
        /// <summary>
        /// 物料的BOM编码
        /// </summary>
        public string bomNumber;
        /// <summary>
        /// 生产计划数量
        /// </summary>
        public decimal qty;
        /// <summary>
        /// 开工日期
        /// </summary>
        public DateTime planStartDate;
        /// <summary>
        /// 生产车间ID
        /// </summary>
        public long workShopId;
        // 080 MOBillEdit.cs (the MO rows handed to the BOM selection through SelBOMParamByMO.SpMoEntryLst)
        public int productType;
        public long auxPropId;
        public long unitId;
        public string mtoNo;
        public int priority;
        public long entryId;
        public int seq;
        public string ownerTypeId;
        public long ownerId;
        public long saleOrderEntryId;
        public string saleOrderEntrySeq;
        public long saleOrderId;
        public string saleOrderNo;
        public string reqSrc;
    }
}
