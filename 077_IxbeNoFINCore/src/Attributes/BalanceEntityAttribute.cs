/*
 * Attribute that only stores two table names as strings.
 */
using System;

namespace IxbeNo.FIN.Core.Attributes
{
    public class BalanceEntityAttribute : Attribute
    {

        public string AcctgTableName { get; set; }

        public string StockTableName { get; set; }

    }
}
