/*
 * Declares authentication checks for dynamic passwords, CA signatures and certificates, each
 * returning an AuthResult, plus helpers that read names from a certificate subject string.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Authentication.CA;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Contracts
{
    public interface IAuthService
    {
        AuthResult VerifyDynamicPassword(Context ctx, Kingdee.BOS.Authentication.DC.DynamicPasswordInfo password);
        AuthResult SyncDynamicPasswordTime(Context ctx, Kingdee.BOS.Authentication.DC.DynamicPasswordInfo password);
        AuthResult VerifySignature(Context ctx, CASignDataInfo signDataInfo);
        AuthResult VerifyCertificate(Context ctx, CertificateInfo certInfo);
        /// <summary>
        /// Unlike the verification methods, both subject helpers take no Context and work on the
        /// subject string alone.
        /// </summary>
        string GetCNName(string subject);
        string GetCompanyName(string subject);
    }
}
