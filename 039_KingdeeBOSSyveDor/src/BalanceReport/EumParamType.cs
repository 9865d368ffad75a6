namespace Kingdee.BOS.SyveDor.BalanceReport
{
    /// <summary>
    /// 函数参数类型（FunctionParameterEntity.Type），取值同 FunctionElementAdpter 按类型建参数控件的分支：
    /// 1 基础资料，3 整数，4 日期（BaseFuncValidator 以 4 校验日期）；5、8 按文本编辑
    /// </summary>
    public enum EumParamType
    {
        None = 0,
        Base = 1,
        Interger = 3,
        Date = 4,
        Text = 5,
        Decimal = 8
    }
}
