// Kingdee.BOS.App.Security — plain stand-in for the application server's sign-in service (the server is not had
// here; 063's ServiceFactory names "Kingdee.BOS.App.Security.AlleTraLoginService, Kingdee.BOS.App.Security").
// Login signs a user in on the local data centre (the site's database, KDDBConnectionString) under the account id
// the login names: the user of that name in T_SEC_USER (FNAME) gets a context with a new user token. It checks no
// password, because the sign-in service that would check it is not had; a name the table does not hold is refused.
// The login checks (CheckLoginInfo) answer a failed LoginResult without a context; the other members answer
// "no"/nothing. The licence checks that follow a login (in its callers) stay in force.
using System;
using System.Globalization;
using Kingdee.BOS.App.Data;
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

        public LoginResult Login(PerformanceContext ctx, LoginInfo loginInfo)
        {
            Context context = new K3DataCenterService().GetManagementDataCenterContext();
            context.DBId = loginInfo.AcctID;
            long userId = DBUtils.ExecuteScalar<long>(context, "SELECT FUSERID FROM T_SEC_USER WHERE FNAME = @FNAME", 0L,
                new SqlParam("@FNAME", KDDbType.String, loginInfo.Username ?? string.Empty));
            if (userId == 0)
            {
                return new LoginResult { LoginResultType = LoginResultType.Failed, Message = "The user is not known to the local data centre." };
            }
            context.UserId = userId;
            context.UserName = loginInfo.Username;
            context.UserToken = Guid.NewGuid().ToString();
            context.UserLocale = new CultureInfo(loginInfo.Lcid > 0 ? loginInfo.Lcid : 2052);
            return new LoginResult { LoginResultType = LoginResultType.Success, Context = context };
        }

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
