/*
 * Reads and writes system parameters through a routed parameter service, forwarding each call by
 * operation name with its arguments in declaration order. Named parameters are read and set as
 * plain strings. GetSysParamter instead returns a whole DynamicObject addressed by organisation
 * id, account book id and parameter object id. ServiceName and OnSetServiceName share one static
 * field.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.MC.ServiceFacade.PelvaRa.Interface;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    public class MCSysParameterProxy : RouterServiceProxy, IMCSysParameterProxy
    {
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.SysParameterService";

        protected override string ServiceName
        {
            get
            {
                return _ServiceName;
            }
        }

        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }

       public string GetParamter(string parameterName, string parameterRegion = "")
        {
            // parameterRegion is always part of the call, so omitting it sends the default value
            // rather than dropping the argument.
            return base.ExecuteService<string>("GetParamter", parameterName, parameterRegion);
        }

       public string GetUserParamter(string parameterName, bool isRefresh, string parameterRegion = "")
       {
           // isRefresh sits between the name and the region in the argument list, and the call
           // must keep that order.
           return base.ExecuteService<string>("GetUserParamter", parameterName, isRefresh, parameterRegion);
       }

        /// <summary>
        /// 返回指定系统参数对象
        /// </summary>
       public DynamicObject GetSysParamter(long orgId, long acctBookId, string parameterObjId)
       {
           return base.ExecuteService<DynamicObject>("GetSysParamter", orgId, acctBookId, parameterObjId);
       }

       public ResultInfo SetParamter(string parameterName, string valueText, string parameterRegion = "")
       {
           // The value travels as text, and this proxy converts nothing. The reply only reports
           // the outcome in a ResultInfo.
           return base.ExecuteService<ResultInfo>("SetParamter", parameterName, valueText, parameterRegion);
       }
    }
}
