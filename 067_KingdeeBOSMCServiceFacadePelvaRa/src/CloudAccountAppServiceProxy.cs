/*
 * Forwards three calls to the inherited ExecuteService, each passing an operation name and its
 * arguments packed into an object array, and returns the result typed as ResultInfo<JSONObject>.
 * One static string supplies the service name, both through the ServiceName property and by being
 * copied into the inherited serviceName field.
 */
using System.ServiceModel;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    public class CloudAccountAppServiceProxy : RouterServiceProxy
    {
        /// <summary>
        /// Shared by ServiceName and OnSetServiceName, so both give the base class the same value
        /// for every instance.
        /// </summary>
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.CloudAccountAppService";
        protected override string ServiceName
        {
            get
            {
                return _ServiceName;
            }
        }

        protected override void OnSetServiceName()
        {
           serviceName = _ServiceName;
        }

        /// <summary>
        /// The string names the operation and the array carries the arguments in parameter order,
        /// ctx first; the next two methods follow the same pattern.
        /// </summary>
        public ResultInfo<JSONObject> GetDbAccountServiceApp(Context ctx, string tenantId, string instanceId) { return base.ExecuteService<ResultInfo<JSONObject>>("GetDbAccountServiceApp", new object[] { ctx, tenantId, instanceId }); }

        public ResultInfo<JSONObject> CreateAccountServiceApp(Context ctx, JSONObject productInfoJsobj) { return base.ExecuteService<ResultInfo<JSONObject>>("CreateAccountServiceApp", new object[] { ctx, productInfoJsobj }); }

        public ResultInfo<JSONObject> GetAccountServiceApp(Context ctx, JSONObject productIdJsobj) { return base.ExecuteService<ResultInfo<JSONObject>>("GetAccountServiceApp", new object[] { ctx, productIdJsobj }); }
    }
}
