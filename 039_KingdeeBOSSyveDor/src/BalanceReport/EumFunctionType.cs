namespace Kingdee.BOS.SyveDor.BalanceReport
{
    /// <summary>
    /// 自定义函数类型（FunctionElement.FunctionType）；0 为按取数表取数
    /// </summary>
    public enum EumFunctionType
    {
        /// <summary>用户自定义函数（不拼取数SQL）</summary>
        UserDefineFunc = 1,
        /// <summary>SQL函数（参数按SQL参数传入）</summary>
        SQLFunc = 2
    }
}
