using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 物料组合源数据
    /// </summary>
    [Serializable]
    public class MatSuiteSource
    {
        /// <summary>
        /// 单据主键ID
        /// </summary>
        public long FId { get; set; }
        /// <summary>
        /// 单据分录ID
        /// </summary>
        public long EntryId { get; set; }
        /// <summary>
        /// BomId
        /// </summary>
        public long BomId { get; set; }
        /// <summary>
        /// 下层
        /// </summary>
        public List<SonData> SonMaterial { get; set; }
        /// <summary>
        /// 行ID
        /// </summary>
        public string RowId { get; set; }
    }

    #region SonData
    /// <summary>
    /// 下层数据
    /// </summary>
    public class SonData
    {
        /// <summary>
        /// 物料标识
        /// </summary>
        public long MasterId { get; set; }
        /// <summary>
        /// 副件用量
        /// </summary>
        public decimal BaseUnitQty { get; set; }
    }
    #endregion

    #region BomData
    /// <summary>
    /// Bom表数据
    /// </summary>
    public class BomData
    {
        /// <summary>
        /// BomID
        /// </summary>
        public long BomId { get; set; }
        /// <summary>
        /// Bom分录
        /// </summary>
        public List<BomChildData> BomChild { get; set; }
    }

    /// <summary>
    /// Bom子项数据
    /// </summary>
    public class BomChildData
    {
        /// <summary>
        /// 物料标识
        /// </summary>
        public long MasterId { get; set; }
        /// <summary>
        /// 基本用量分子
        /// </summary>
        public decimal BaseNumerator { get; set; }
        /// <summary>
        /// 基本用量分母
        /// </summary>
        public decimal BaseDenominator { get; set; }

    }
    #endregion

    #region 【EntryId|Base|Sale】
    /// <summary>
    /// 父件上层基本单位、销售单位 的数量
    /// </summary>
    public class NewParentQtyData
    {
        /// <summary>
        /// 单据行ID
        /// </summary>
        public long EntryId { get; set; }
        /// <summary>
        /// 父件、套件物料的数量
        /// </summary>
        public decimal ParentBaseQty { get; set; }
        /// <summary>
        /// 父件上层 销售数量
        /// </summary>
        public decimal ParentSaleQty { get; set; }

        /// <summary>
        /// 父件行ID
        /// </summary>
        public string ParentRowId { get; set; }
    }
    #endregion
}
