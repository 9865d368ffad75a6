/*
 * Provides two service operations that use the session's application context. One looks up a user
 * id in T_SEC_USER by phone number and name with a parameterized query. The other resets a user's
 * password through UserServiceHelper and logs the outcome.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Linq;
using Kingdee.BOS.ServiceHelper;
namespace Kingdee.BOS.WebApi.ServicesStub
{
    public class UserService : KDBaseService
    {
        public UserService(KDServiceContext context)
            : base(context)
        {

        }

        public long GetUserIdByTelNo(string mobile, string userName)
        {
            // Stays -1 when no row matches, and callers receive that as the not-found result.
            long fValue = -1;
            Logger.Info("CP-dataArryByTel", string.Format("mobile{0} userName:{1}", mobile, userName));

            string strSql = @"select  FUSERID from  T_SEC_USER WHERE FPHONE=@FPHONE and FNAME=@FNAME";
            // The values are passed as parameters, so mobile and userName never become part of the
            // SQL text.
            SqlParam[] parameter = new SqlParam[] {
                    new SqlParam("@FPHONE", KDDbType.String, mobile),
                 new SqlParam("@FNAME", KDDbType.String, userName)};
            DynamicObjectCollection result = DBServiceHelper.ExecuteDynamicObject((Context)this.KDContext.Session.AppContext, strSql, null, null, System.Data.CommandType.Text, parameter);
            if (result == null || result.Count <= 0)
            {
                return fValue;
            }
            else
            {
                // When several rows match, each pass overwrites fValue, so the last row's FUSERID
                // is returned.
                foreach (DynamicObject item in result)
                {
                    fValue = Convert.ToInt64(item["FUSERID"]);
                }
            }
            return fValue;
        }

        public ResultInfo ResetPwd(long userId, string password)
        {
            try
            {
                var retuls= UserServiceHelper.ResetUserPassword((Context)this.KDContext.Session.AppContext, userId, password);
                Logger.Info("CP-ResetPwdResult", string.Format("{0}", retuls));
                return retuls;
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and turned into a failed ResultInfo whose Message holds
                // the exception text, so callers never receive the throw.
                Logger.Info("CP-ResetPwd", string.Format("{0}", ex));
                return new ResultInfo {Successful=false,Message=Convert.ToString(ex) };
            }
        }
    }
}
