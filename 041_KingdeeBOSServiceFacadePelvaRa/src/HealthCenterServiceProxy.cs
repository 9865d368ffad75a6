/*
 * Sends health-center commands and their results through the inherited ExecuteService with a
 * two-minute timeout. ExcuteCommad flattens its parameter dictionary into a JSON string before the
 * call, while SetExcuteCommadResult passes the result object as it is.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 用于健康度相关的服务
    /// </summary>
    public class HealthCenterServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.HealthCenterService"; }
        }

        public HealthCenterServiceProxy()
        {
            TimeOut = new TimeSpan(0, 2, 0);
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        public ResultInfo<string> ExcuteCommad(Context mgCtx, string command, Dictionary<string, string> parameters)
        {
            var pl = new JSONObject();
            // A null dictionary skips the loop, so the service receives the serialized empty
            // JSONObject rather than null.
            if (parameters != null)
            {
                foreach (KeyValuePair<string, string> item in parameters)
                {
                    // Dictionary keys are unique, so each pair becomes one JSON property holding a
                    // string value. For example, {"a":"1"} serializes with a single property a.
                    pl[item.Key] = item.Value;
                }
            }
            // The operation string keeps the method's own spelling, "ExcuteCommad", and must stay
            // identical to it.
            return base.ExecuteService<ResultInfo<string>>("ExcuteCommad", new object[] { mgCtx, command, pl.ToJSONString() });
        }

        /// <summary>
        /// 设置任务执行结果
        /// </summary>
        public ResultInfo SetExcuteCommadResult(Context mgCtx, string taskId, ResultInfo<string> result)
        {
            return base.ExecuteService<ResultInfo>("SetExcuteCommadResult", new object[] { mgCtx, taskId, result });
        }
    }
}
