namespace Kingdee.BOS.Core.IPSecurity
{
    /// <summary>
    /// IP验证接口
    /// </summary>
    public interface IIPAuthentication
    {
        /// <summary>
        /// 是否开启IP验证功能
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// 根据IP地址验证授权情况
        /// </summary>
        bool IsAuthed(string strIPAddress);
    }
}
