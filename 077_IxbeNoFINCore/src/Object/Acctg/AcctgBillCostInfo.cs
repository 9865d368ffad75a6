/*
 * Holds cost figures for one business bill entry: source form, entry ID, price, amount, outsourced
 * processing amount and a material key, plus a dictionary of extra amounts keyed by long IDs. The
 * dictionary is created lazily, so readers never see null from ExpenseDatas. Flags mark settlement
 * and stock-return updates. The class is Serializable, so the backing field travels with the
 * object.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// 单据成本信息
    /// </summary>
    [Serializable]
    public class AcctgBillCostInfo
    {
        /// <summary>
        /// Stays null until ExpenseDatas is first read, which avoids allocating a dictionary for
        /// entries that have no extra amounts.
        /// </summary>
        private Dictionary<long, decimal> _expenseDatas;

        public AcctgBillCostInfo()
        {
        }

        /// <summary>
        /// materidalKey is optional and defaults to an empty string. OutsourceProcessAmount, SeqId
        /// and the flags are left at their defaults, 0 and false.
        /// </summary>
        public AcctgBillCostInfo(string fromId, long billEntryId, decimal dPrice, decimal dAmount, string materidalKey = "")
        {
            BillFromId = fromId;
            BillEntryId = billEntryId;
            Price = dPrice;
            Amount = dAmount;
            MaterialKey = materidalKey;
        }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string BillFromId { get; set; }

        /// <summary>
        /// 业务分录Id
        /// </summary>
        public long BillEntryId { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 委外加工费金额
        /// </summary>
        public decimal OutsourceProcessAmount { get; set; }

        /// <summary>
        /// 物料键
        /// </summary>
        public string MaterialKey { get; set; }

        /// <summary>
        /// 费用数据
        /// </summary>
        public Dictionary<long, decimal> ExpenseDatas
        {
            get
            {
                // Setting ExpenseDatas to null does not stick: the next read creates a new empty
                // dictionary, so earlier entries are gone.
                if (_expenseDatas == null)
                {
                    _expenseDatas = new Dictionary<long, decimal>();
                }
                return _expenseDatas;
            }
            set
            {
                _expenseDatas = value;
            }
        }

        /// <summary>
        /// 序列Id
        /// </summary>
        public long SeqId { get; set; }

        /// <summary>
        /// 是否结算
        /// </summary>
        public bool IsSettle { get; set; }

        /// <summary>
        /// 是否退库更新
        /// </summary>
        public bool IsRetStockUpdate { get; set; }
    }
}
