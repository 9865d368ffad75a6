/*
 * Defines two enums: a fetch-mode code for account cash values with fixed numeric ids, and a
 * negative/positive flag.
 */
namespace Kingdee.BOS.MeldaRo.Enums
{
    public enum AcctCashTakingTypeEnum
    {
        Unknown = 0,            // 未知
        None = 78,              // 常规取数
        Amount = 90,            // 大写金额取数
        AmountFor = 89,         // 中文外币级次大写金额取数
    }

    public enum NetWorthType
    {
        Negative = 0,
        Positive = 1,
    }
}
