namespace Kingdee.BOS.SyveDor.BalanceReport
{
    /// <summary>
    /// SQL函数参数的取值方式（FunctionParamProperty.SelectType：1 普通，2 范围，3 包含）；包含时参数按列表（表参数）传入
    /// </summary>
    public enum EumSQLFuncParaSelectType
    {
        MaterialList = 3
    }
}
