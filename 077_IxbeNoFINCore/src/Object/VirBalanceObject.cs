/*
 * Holds account balance records and account quantity balance records, each in a string-keyed
 * dictionary. The key format is set by whoever fills them, and both dictionaries stay null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    public class VirBalanceObject
    {
        /// <summary>
        /// 科目余额入账信息1.年初余额 2.借贷方金额，科目统计是否本期发生额
        /// </summary>
        public Dictionary<string, BalanceInfoObject> DicBalanceInfo { get; set; }

        /// <summary>
        /// 科目数量余额入账信息
        /// </summary>
        public Dictionary<string, BalanceQtyInfoObject> DicBalanceQtyInfo { get; set; }
    }
}
