namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
    /// <summary>
    /// 校验前委托
    /// </summary>
    public delegate void BeforeValidationDelegate(double processValue, string plugIn);
}
