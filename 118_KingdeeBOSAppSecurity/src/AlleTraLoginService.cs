// Kingdee.BOS.App.Security — plain stand-in for the application server's sign-in service (the server is not had
// here; 063's ServiceFactory names "Kingdee.BOS.App.Security.AlleTraLoginService, Kingdee.BOS.App.Security").
// It signs no one in: every login and login check answers a failed LoginResult without a context; the other
// members answer "no"/nothing.
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.App.Security
{
    public class AlleTraLoginService : ILoginService
    {
        private static LoginResult Refuse()
        {
            return new LoginResult
            {
                LoginResultType = LoginResultType.Failed,
                Message = "No sign-in service here: the user is not signed in."
            };
        }

        public LoginResult Login(PerformanceContext ctx, LoginInfo loginInfo) { return Refuse(); }

        public LoginResult CheckLoginInfo(Context ctx, LoginInfo loginInfo) { return Refuse(); }

        public LoginResult CheckLoginInfo(Context ctx, LoginInfo loginInfo, VerifyPasswordInfo verifyPasswordInfo) { return Refuse(); }

        public void Logout(Context ctx) { }

        public void RecordUserLoginSituation(Context ctx) { }

        public void SetContextTimeZone(Context ctxValidate) { }

        public DynamicObject GetAuthenticationMethods(Context ctx) { return null; }

        public bool IsModifyPwd(Context ctx, int acctID, string username) { return false; }

        public bool CheckCPUserExists(Context ctx, string username) { return false; }

        public SimplePassport GetSimplePassportInfo(PerformanceContext ctx, string acctId, string appID) { return null; }

        public bool IsForcedApiGW(PerformanceContext ctx, string acctId) { return false; }

        public AdminParamConfig GetAdminParaConfig(Context ctx) { return null; }

        public string GetIsLoginAddrChange(Context ctx) { return string.Empty; }

        public bool IsValidToken(Context ctx, string token) { return false; }
    }
}
