/*
 * Contract exposing only the number of balance rows an implementer holds.
 */
using System;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    public interface IBalanceInfo
    {
        /// <summary>
        /// 余额个数
        /// </summary>
        int GetRowCount();
    }
}
