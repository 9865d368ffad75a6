/*
 * Logs a user into the management center by one of two transport paths, chosen by the inherited
 * Mode. Both paths send the username, the password after ConfidentialDataSecurityUtil.CipherText,
 * and the lcid.
 */
using System.Text;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    public class MCUserServiceProxy : RouterServiceProxy, IMCUserServiceProxy, IAbstractProxy
    {
        protected override void OnSetServiceName()
        {
            this.serviceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.MCUserService";
        }

       public LoginResult LoginMgtCenter(string username, string password, int lcid = 2052)
       {
           // In Agent mode the call goes through AgentInvoke, with the service name and an extra
           // empty string placed before the user name. The reply's Result must then be
           // deserialized here.
           if (Mode == RouterMode.Agent)
           {
               var resultInfo = AgentInvoke(this.ServiceName, "LoginMgtCenter", "", username, ConfidentialDataSecurityUtil.CipherText(password), lcid);
               // Deserializes Result as UTF-8 JSON into a LoginResult. The as cast yields null
               // instead of throwing when the object is of another type.
               return new Kingdee.BOS.ServiceFacade.SerializerProxy(Kingdee.BOS.ServiceFacade.MessageFormats.Json, Encoding.UTF8, false).Deserialize(resultInfo.Result, typeof(LoginResult)) as LoginResult;
           }
           return this.ExecuteService<LoginResult>("LoginMgtCenter", username, ConfidentialDataSecurityUtil.CipherText(password), lcid);
       }
    }
}
