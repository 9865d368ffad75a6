using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// Holds one material, aux property and currency combination for a purchase history price
    /// lookup.
    /// </summary>
    public class POHistoryPriceArgs
    {
        #region
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId;
        /// <summary>
        /// 辅助属性ID
        /// </summary>
        public long AuxProId;
        /// <summary>
        /// 币别ID
        /// </summary>
        public long CurrencyId;
        #endregion
    }

    /// <summary>
    /// Bundles the per-row lookup arguments with a cursor. CurrentRow is 1-based and starts at 1,
    /// and TakePriceResultCount defaults to five history rows.
    /// </summary>
    public class POHistoryPriceArgsPackage
    {
        #region properties
        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurchaseOrgId;
        /// <summary>
        /// 当前行
        /// </summary>
        public int CurrentRow = 1;
        /// <summary>
        /// 当前行数据
        /// </summary>
        public POHistoryPriceArgs CurrentRowArg
        {
            get
            {
                // Turns the 1-based row into a list index. For example, CurrentRow 3 with 3 items
                // returns index 2, while CurrentRow 4 returns null. A CurrentRow of 0 or less
                // passes this check and makes the indexer throw.
                if (HistoryPriceArgs != null && HistoryPriceArgs.Count >= CurrentRow)
                {
                    return HistoryPriceArgs[CurrentRow - 1];
                }
                return null;
            }
        }
        /// <summary>
        /// 总行数
        /// </summary>
        public int TotalRowCount;
        /// <summary>
        /// 参数集
        /// </summary>
        public List<POHistoryPriceArgs> HistoryPriceArgs = new List<POHistoryPriceArgs>();
        /// <summary>
        /// 取值集合必要个数
        /// </summary>
        public int TakePriceResultCount = 5;
        #endregion

        
    }
}
