/*
 * Holds the inputs of an inventory material re-inspection due query. These are a base query with
 * filter, sort and fields, id lists for stocks, materials and lots, flags that pick which
 * inventory dimensions to query, and a zero-quantity switch. The constructor creates only
 * BaseQueryOption. The three id lists stay null until set, and every flag, ZeroQtyNotReCheck
 * included, starts false.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 库存物料复检到期查询参数
    /// </summary>
    public class StkMtlReinspExpirQueryOption
    {
        public StkMtlReinspExpirQueryOption()
        {
            this.BaseQueryOption = new QueryOption();
        }
        /// <summary>
        /// 基本查询条件
        /// </summary>
        public QueryOption BaseQueryOption { get; set; }

        /// <summary>
        /// 从指令界面传入的库存组织，仓库，仓库仓位， 物料，批次;特俗情制忽略存货状态和存货范围的判断
        /// </summary>
        public List<long> StockIds { get; set; }

        public List<long> MaterialIds { get; set; }

        public List<long> LotIds { get; set; }

        public bool isStock { get; set; }

        public bool isStockLoc { get; set; }

        public bool isOrg { get; set; }

        public bool isStockStatus { get; set; }

        public bool isOwnerType { get; set; }

        public bool isOwner { get; set; }

        public bool isKeeperType { get; set; }

        public bool isKeeper { get; set; }

        public bool notSelectAll { get; set; }

        /// <summary>
        /// 零库存的不需求重新检验
        /// </summary>
        public bool ZeroQtyNotReCheck { set; get; } = false;
    }
}
