namespace Kingdee.BOS.Core.IPSecurity.Rule
{
    /// <summary>
    /// IP规则验证
    /// </summary>
    public interface IIPMatchRule
    {
        /// <summary>
        /// 符合匹配规则
        /// </summary>
        bool IsMatch(IPAddressExtend ipAddress);
    }
}
