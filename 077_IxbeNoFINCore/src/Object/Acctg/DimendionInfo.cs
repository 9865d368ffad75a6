using System;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// 维度信息
    /// </summary>
    [Serializable]
	public class DimensionInfo
    {
        #region 基础属性
        /// <summary>
        /// 料品代码
        /// </summary>
        public string MaterialNumber { get; set; }

        /// <summary>
        /// 料品名
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 料品内码
        /// </summary>
        public long MasterId { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public long StockId { get; set; }

        /// <summary>
        /// 货位
        /// </summary>
        public long StockLocId { get; set; }

        /// <summary>
        /// bom
        /// </summary>
        public long BomId { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// MTO号
        /// </summary>
        public string MtoNo { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxpropId { get; set; }

        #endregion
    }

    /// <summary>
    /// 库存维度信息
    /// </summary>
    [Serializable]
	public class StockDimensionInfo : DimensionInfo
    {

        #region 基础属性

        /// <summary>
        /// DimensionInfo holds material, stock, location, BOM, project, MTO and auxiliary property.
        /// StockDimensionInfo adds lot, owner, stock organisation and stock state.
        /// AdjustBillStockDimension adds two source levels: the adjustment's own source, and the
        /// bill that generated that source. Stock state is held twice, as a long id and as
        /// AcctgStockState, and nothing here keeps the two in step. All types are [Serializable],
        /// so a member added with a non-serializable type breaks serialization of the whole chain.
        /// </summary>
        public long StockDimeEntryId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public long Lot { get; set; }

        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnerTypeId { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public long OwnerId { get; set; }

        /// <summary>
        /// 物流组织
        /// </summary>
        public long StockOrgId { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public long StockState { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public AcctgStockState AcctgStockState { get; set; }

        #endregion
    }

    /// <summary>
    /// 调整单源单库存维度
    /// </summary>
    [Serializable]
    public class AdjustBillStockDimension : StockDimensionInfo
    {

        /// <summary>
        /// 源单类型代码
        /// </summary>
        public string SrcBillTypeId { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string SrcBillNo { get; set; }

        /// <summary>
        /// 源单内码
        /// </summary>
        public long SrcBillID { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public long SrcBillEntryID { get; set; }

        /// <summary>
        /// 源单序号
        /// </summary>
        public long SrcBillSeqID { get; set; }

        /// <summary>
        /// 部门ID
        /// </summary>
        public long DepartmentId { get; set; }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public long SupplierID { get; set; }

        /// <summary>
        /// 核算金额
        /// </summary>
        public decimal AcctgAmount { get; set; }

        /// <summary>
        /// 生成源单的源单类型
        /// </summary>
        public string SrcStockBillTypeId { get; set; }
        /// <summary>
        /// 生成源单的源单编号
        /// </summary>
        public string SrcStockBillNo { get; set; }

        /// <summary>
        /// 生成源单的源单内码
        /// </summary>
        public long SrcStockBillID { get; set; }

        /// <summary>
        /// 生成源单的源单分录内码
        /// </summary>
        public long SrcStockBillEntryID { get; set; }

        /// <summary>
        /// 生成源单的源单序号
        /// </summary>
        public long SrcStockBillSeqID { get; set; }

    }
}
