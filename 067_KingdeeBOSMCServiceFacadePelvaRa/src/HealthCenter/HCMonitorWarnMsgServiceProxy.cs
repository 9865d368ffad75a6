/*
 * Proxy for health-center monitor warning messages: it marks a message as read and fetches counts,
 * top lists and per-level counts. Most replies arrive as JSON text and are parsed into JSONObject
 * or JSONArray before being returned. GetWarnMessagsCount differs from the others by packing its
 * arguments into one JSON object string instead of passing them by position.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MC.ServiceFacade.PelvaRa.HealthCenter;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa.HealthCenter
{
   public class HCMonitorWarnMsgServiceProxy : RouterServiceProxy
    {

        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.HealthCenter.HCMonitorWarnMsgService";
        protected override string ServiceName
        {
            get { return _ServiceName; }
        }
        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }

        public void UpdateMessagsReadedStatus(Context ctx, int id)
        {
           base.ExecuteService<ResultInfo>("UpdateMessagsReadedStatus",id);
        }

        public JSONObject  GetMessagsCount(string hostId, int readStatus, int warnType, int warnLevle)
        {
            // The service replies with JSON text that is parsed as an object, so this call relies
            // on the reply being a JSON object rather than an array.
            var result= base.ExecuteService<string>("GetMessagsCount", hostId, readStatus, warnType, warnLevle);            
            return JSONObject.Parse(result);
        }

        public JSONArray GetTopCountMessags(int topCount,string hostId, int readStatus, int warnType, int warnLevle)
        {
            // topCount goes first, ahead of the same filter values GetMessagsCount sends, and the
            // reply is parsed as an array.
            var result = base.ExecuteService<string>("GetTopCountMessags", topCount, hostId, readStatus, warnType, warnLevle);
            return JSONArray.Parse(result);
        }

        public JSONArray GetWarnMessagsLevleCount(string hostId, DateTime sTime, DateTime eTime)
        {
            var result = base.ExecuteService<string>("GetWarnMessagsLevleCount", hostId, sTime, eTime);
            return JSONArray.Parse(result);
        }

        public JSONArray GetWarnMessagsCount(string hostId,DateTime? sTime, DateTime? eTime)
        {
            // Arguments travel as one JSON object under the keys hostId, sTime and eTime, so the
            // remote side must read those exact names; null times are added as they are.
            JSONObject temp = new JSONObject();
            temp.Add("hostId",hostId);
            temp.Add("sTime", sTime);
            temp.Add("eTime", eTime);
            var result = base.ExecuteService<string>("GetWarnMessagsCount", temp.ToJSONString());
            return JSONArray.Parse(result);
        }
    }
}
