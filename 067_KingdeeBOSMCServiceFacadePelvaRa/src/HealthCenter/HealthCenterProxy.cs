/*
 * Proxy for the health-center service: it fetches server nodes, runs a command, reports a command
 * result under a task ID, asks for a pending task command, and reads block data, product info and
 * cloud report data. Optional string dictionaries are flattened by GetJsonString into one JSON
 * object string before they are sent. Some replies arrive already typed, while others arrive as
 * JSON text that is deserialized with KDObjectConverter or parsed into JSONObject or JSONArray and
 * wrapped in a ResultInfo here.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa.HealthCenter
{
    public class HealthCenterProxy: RouterServiceProxy
    {
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.HealthCenter.HealthCenterService";
        protected override string ServiceName
        {
            get { return _ServiceName; }
        }
        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }
        /// <summary>
        /// 获取中台服务地址
        /// </summary>
        public ResultInfo<string> GetServerNodesInfo(Dictionary<string, string> parameters = null)
        {
            // Receives ResultInfo<string> directly from the remote call, while ExcuteCommad
            // receives text and deserializes it itself.
            return base.ExecuteService<ResultInfo<string>>("GetServerNodesInfo", GetJsonString(parameters));
        }

        public ResultInfo<string> ExcuteCommad(string command, Dictionary<string, string> parameters = null)
        {
            // The reply is JSON text that KDObjectConverter turns into ResultInfo<string>, so its
            // shape must match that type.
            var resultStr = base.ExecuteService<string>("ExcuteCommad", command, GetJsonString(parameters));
            var result = KDObjectConverter.DeserializeObject<ResultInfo<string>>(resultStr);
            return result;
        }


        /// <summary>
        /// 更新任务执行结果
        /// </summary>
        public ResultInfo SetExcuteCommadResult(string taskId, ResultInfo<string> result)
        {
            // result is sent as an object, and the reply comes back as text that is deserialized
            // into a plain ResultInfo.
            var resultStr = base.ExecuteService<string>("SetExcuteCommadResult", taskId, result);
            var results = KDObjectConverter.DeserializeObject<ResultInfo>(resultStr);
            return results;
        }

        public ResultInfo<TaskCommandInfo> TryGetTaskCommandFormMC(string hostId)
        {
           return base.ExecuteService<ResultInfo<TaskCommandInfo>>("TryGetTaskCommandFormMC", hostId);
        }
        /// <summary>
        /// 获取区块数据
        /// </summary>
        public ResultInfo<JSONArray> GetHealthCenterDatas(string hostid, string hostType, string dataType, Dictionary<string, string> parameters = null)
        {
            // results.Result is parsed only when Successful is true, so a failed call returns its
            // status and message without parsing the payload.
            var results = base.ExecuteService<ResultInfo<string>>("GetHealthCenterDatas", hostid, hostType, dataType, GetJsonString(parameters));
            var result = new ResultInfo<JSONArray>();
            result.Successful = results.Successful;
            if (results.Successful) result.Result = JSONArray.Parse(results.Result);
            result.Message = results.Message;
            return result;
        }
        public ResultInfo<JSONObject> GetProductInfos()
        {
            //到管控中心获取，由服务判断走不同路径
            var results = base.ExecuteService<string>("GetProductInfos");
            var result = new ResultInfo<JSONObject>();
            // The reply carries no status, so Successful is set to true and the text is parsed
            // straight into the Result object.
            result.Successful = true;
            result.Result = JSONObject.Parse(results);
            return result;
        }

        public ResultInfo<JSONObject> GetCloudReportData(bool isOnline=true)
        {
            //到管控中心获取，由服务判断走不同路径
            var results = base.ExecuteService<string>("GetCloudReportData",isOnline);
            // Built the same way as in GetProductInfos; isOnline, which defaults to true, is the
            // only argument sent.
            var result = new ResultInfo<JSONObject>();
            result.Successful = true;
            result.Result = JSONObject.Parse(results);
            return result;
        }
        /// <summary>
        /// Copies each dictionary pair into a JSONObject by key, so { a = "1", b = "2" } becomes an
        /// object with fields a and b. A null dictionary adds nothing and yields the text of an
        /// empty JSONObject instead of null.
        /// </summary>
        private string GetJsonString(Dictionary<string, string> parameters)
        {
            var jsonParameters = new JSONObject();
            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    jsonParameters[item.Key] = item.Value;
                }
            }
            return jsonParameters.ToJSONString();
        }
    }
}
