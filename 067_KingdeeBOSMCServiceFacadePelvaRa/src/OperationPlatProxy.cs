/*
 * Fetches online tip records and tip mould records from the operation platform service, plus their
 * id lists, each wrapped in ResultInfo. The request-based methods send the OnLineTipsRequestInfo
 * object after the operation name. The id methods send the operation name alone. ServiceName and
 * OnSetServiceName read the same static field.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.OnLineTips;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 获取运营平台在线提示的代理类
    /// </summary>
    public class OperationPlatProxy : RouterServiceProxy
    {
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.OperationPlatService";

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


        public ResultInfo<List<OnLineTipsInfo>> GetOnLineTipsInfoToDB(Context ctx,OnLineTipsRequestInfo request)
        {
            // Tip entries come back as a list of OnLineTipsInfo. GetOnLineTipsMouldToDB does the
            // same for OnLineTipsMouldInfo with the same request type.
            return base.ExecuteService<ResultInfo<List<OnLineTipsInfo>>>("GetOnLineTipsInfoToDB",request);
        }

        public ResultInfo<List<OnLineTipsMouldInfo>> GetOnLineTipsMouldToDB(Context ctx, OnLineTipsRequestInfo request)
        {
            return base.ExecuteService<ResultInfo<List<OnLineTipsMouldInfo>>>("GetOnLineTipsMouldToDB", request);
        }

        public ResultInfo<List<long>> GetOnLineTipsId(Context ctx)
        {
            // Ids arrive as a list of long values inside ResultInfo. GetOnLineTipsMouldId follows
            // the same pattern for mould ids.
            return base.ExecuteService<ResultInfo<List<long>>>("GetOnLineTipsId");
        }

        public ResultInfo<List<long>> GetOnLineTipsMouldId(Context ctx)
        {
            return base.ExecuteService<ResultInfo<List<long>>>("GetOnLineTipsMouldId");
        }
    }
}
