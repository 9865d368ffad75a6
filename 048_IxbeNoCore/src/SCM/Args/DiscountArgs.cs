using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 满约退返计算的参数
    /// </summary>
    [Serializable]
    public class DiscountArgs
    {
        /// <summary>
        /// Backing field for the lazily created list of rebate entries.
        /// </summary>
        private List<DiscountDetailArg> _discountDetailArg;

        /// <summary>
        /// 满约退返方案内码
        /// </summary>
        public Int64 DiscountListId { get; set; }

        /// <summary>
        /// 销售组织
        /// </summary>
        public Int64 SaleOrgId { get; set; }

        /// <summary>
        /// 取价日期
        /// </summary>
        public DateTime BillDate { get; set; }
        
        /// <summary>
        /// 满约退返分录列表
        /// </summary>
        public List<DiscountDetailArg> DiscountDetailArg
        {
            // Never returns null. An empty or reset list comes back as a new empty list, so
            // callers can call Add on it right away.
            get
            {
                if (_discountDetailArg == null)
                {
                    _discountDetailArg = new List<DiscountDetailArg>();
                }
                return _discountDetailArg;
            }
            set { _discountDetailArg = value; }
        }


    }
    /// <summary>
    /// 满约退返分录数据
    /// </summary>
    [Serializable]
    public class DiscountDetailArg
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        public Int64 MaterialId { get; set; }

        /// <summary>
        /// 物料母模内码
        /// </summary>
        public Int64 MaterialMasterId { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal AllAmount { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 计量单位ID
        /// </summary>
        public Int64 UnitId { get; set; }

        /// <summary>
        /// 价格单位ID
        /// </summary>
        public Int64 MaterialPriceUnitId { get; set; }

        /// <summary>
        /// 辅助属性内码
        /// </summary>
        public Int64 AuxPropId { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// BOM
        /// </summary>
        public Int64 BomId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 物料组
        /// </summary>
        public Int64 MaterialGroupId { get; set; }

        /// <summary>
        /// 行价目表ID
        /// </summary>
        public long EntryPriceListId { get; set; }
    }
}
