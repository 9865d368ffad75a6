using Kingdee.BOS.Authentication.DC;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Guard服务接口
    /// </summary>
    public interface IGuardService
    {
        /// <summary>
        /// 变更用户对隐私协议和使用协议的阅读状态
        /// </summary>
        /// <param name="ctxnew"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool SetGuardUserAgreementAndPrivacyPolicy(Context ctxnew, bool value);
    }
}
