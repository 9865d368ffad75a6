// Stand-in for the licence-reply decryptor of the cloud user licence (the cloud's keys are not
// had here, and none is made): it always refuses, so a licence reply is never taken as valid.
using Kingdee.BOS.BusinessEntity.Lic.Subscription;

namespace Kingdee.BOS.Security.Subscription
{
    /// <summary>
    /// 解密云端返回的用户授权信息（此处总是拒绝：抛出授权异常）
    /// </summary>
    public static class KDProductUserEncryptor
    {
        public static void Decrypt(AuthUserResult data)
        {
            throw new KDExceptionLicense("Subscription", "The user licence reply cannot be verified.");
        }
    }
}
