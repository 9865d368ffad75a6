namespace IxbeNo.Core.SCM.Base
{
    /// <summary>
    /// Names of the stock tables the SCM services join (058 StockInvService).
    /// </summary>
    public static class STKTableName
    {
        public const string T_STK_INVENTORY = "T_STK_INVENTORY";

        public const string T_STK_INVSUMQUERY = "T_STK_INVSUMQUERY";

        public const string T_BD_MATERIAL = "T_BD_MATERIAL";

        public const string T_BD_MATERIALSTOCK = "T_BD_MATERIALSTOCK";

        public const string T_BD_LOTMASTER = "T_BD_LOTMASTER";
    }
}
