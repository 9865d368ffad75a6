// Part 121: the further forms of IxbeNo.FIN.App.Core.CommonFunction members that 051's cost reports
// call (a work-table list, no drop flag, the amount decimals alone, a nullable date).
using System;
using Kingdee.BOS;
using Kingdee.BOS.JSON;

namespace IxbeNo.FIN.App.Core
{
    public static partial class CommonFunction
    {
        /// <summary>Drops each work table that exists.</summary>
        public static void DropTempTable(Context ctx, string[] tableNames, bool isImmediate)
        {
            foreach (string tableName in tableNames ?? new string[0])
            {
                DropTempTable(ctx, tableName, isImmediate);
            }
        }

        /// <summary>Drops the work table when it exists.</summary>
        public static void DropTempTable(Context ctx, string tableName)
        {
            DropTempTable(ctx, tableName, true);
        }

        /// <summary>The currency's amount decimals (2 when the currency is not found).</summary>
        public static int GetCurrencyDecimal(Context ctx, long currencyId)
        {
            int priceDigit;
            return GetCurrencyDecimal(ctx, currencyId, out priceDigit);
        }

        /// <summary>The policy's period holding the date (the server's today when none is given); null when none does.</summary>
        public static JSONObject GetYearPeriodInfoByPolicy(Context ctx, long acctPolicyId, DateTime? date)
        {
            return GetYearPeriodInfoByPolicy(ctx, acctPolicyId, date ?? GetSystemTime(ctx));
        }
    }
}
