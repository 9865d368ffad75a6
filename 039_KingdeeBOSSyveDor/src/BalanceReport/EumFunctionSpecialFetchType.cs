namespace Kingdee.BOS.SyveDor.BalanceReport
{
    /// <summary>
    /// 取数项的取数方式（FunctionFetchProperty.FetchType）：0 默认、1 SQL 都按原字段取数，其余为聚合取数
    /// </summary>
    public enum EumFunctionSpecialFetchType
    {
        Sum = 2,
        Count = 3,
        Max = 4,
        Min = 5,
        Top = 6
    }
}
