/*
 * Supplies a pipeline module that always lets the request continue, and a generic helper whose
 * Verify returns null for every nonce.
 */
using System.Web;
using Kingdee.BOS.DataEntity;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class VerifyNonceModule : BaseModule
    {
        public override bool OnProcess(KDServiceContext context)
        {
            return true;
        }
    }
    public class NonceVerifier<T> where T : class, new()
    {
        public static T Verify(string nonce)
        {
            return null;
        }
    }
}
