/*
 * Pipeline check that passes when the service does not require login, or when the session token is
 * non-empty according to UserVerifier.
 */
namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class VerifyUserModule : BaseModule
    {
        public override bool OnProcess(KDServiceContext context)
        {
            return !context.KDService.RequireLogin || UserVerifier.Verify(context.Session.Token);
        }
    }
}
