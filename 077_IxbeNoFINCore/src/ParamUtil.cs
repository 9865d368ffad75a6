namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Reads and sets the calculation steps of a stock-accounting run: OutStockAcctgParameters.AcctgCalProperty
    /// holds the CalFlag bits of the steps asked for (0 = none; CalFlag.All sets every bit).
    /// </summary>
    public static class ParamUtil
    {
        /// <summary>
        /// True when every bit of the flag is set in the parameters' calculation property.
        /// </summary>
        public static bool HasCalType(OutStockAcctgParameters para, CalFlag calFlag)
        {
            return (para.AcctgCalProperty & (long)calFlag) == (long)calFlag;
        }

        /// <summary>
        /// Adds the flag's bits to the parameters' calculation property.
        /// </summary>
        public static void AddCalType(OutStockAcctgParameters para, CalFlag calFlag)
        {
            para.AcctgCalProperty |= (long)calFlag;
        }

        /// <summary>
        /// Points the parameters at the calculation the service started (its compute id).
        /// </summary>
        public static void ResetComputeId(OutStockAcctgParameters para, string computeId)
        {
            para.ComputeId = computeId;
        }
    }
}
