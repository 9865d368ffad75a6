/*
 * Reads a parameter form id and organisation, account book and accounting policy ids from a JSON
 * string, then loads the matching system parameter settings through
 * SystemParameterServiceHelper.Load using the context given to the constructor. Load always
 * returns a dictionary whose "Result" entry is an inner dictionary holding "ResponseStatus" and,
 * on success, the loaded parameters under its own "Result" key. Any exception is caught and
 * reported in ResponseStatus instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// 参数赋值部分
    /// </summary>
    class SysParameterService
    {
        private Context _ctx = null;
        /// <param name="ctx">上下文</param>
        public SysParameterService(Context ctx)
        {
            _ctx = ctx;
            // Marks the held context as a web service call before any Load uses it.
            this._ctx.ServiceType = WebType.WebService;
        }
        /// <summary>
        /// 根据传入的Json内容加载参数设置
        /// </summary>
        /// <param name="data">Json格式内容</param>
        public object Load(string data)
        {
            Dictionary<string, object> jsonResult = new Dictionary<string, object>();
            Dictionary<string, object> result = new Dictionary<string, object>();

            // The inner dictionary is added before it is filled, so later writes to it appear in
            // the returned object.
            jsonResult.Add("Result", result);

            OperationResult opResult = new OperationResult();
            opResult.IsSuccess = true;
            try
            {
                JSONObject jsonObj = JSONObject.Parse(Convert.ToString(data));

                String formId;
                // A missing key leaves the form id empty and, below, each id at 0.
                jsonObj.TryGetValue("ParameterObjId", string.Empty, out formId);

                long orgId, boId, acctPolicyId;

                jsonObj.TryGetValue("OrgId", 0L, out orgId);
                jsonObj.TryGetValue("AcctBookId", 0L, out boId);
                jsonObj.TryGetValue("AcctpolicyID", 0L, out acctPolicyId);

                var sysPara = SystemParameterServiceHelper.Load(_ctx, 
                    orgId, 
                    boId, 
                    formId, 
                    acctPolicyId,
                    true);

                // On success the OperationResult object is stored as is, while the failure path
                // converts it first.
                result["ResponseStatus"] = opResult;
                result["Result"] = sysPara;
                return jsonResult;
            }
            catch (Exception ex)
            {
                opResult.IsSuccess = false;
                // The exception message goes into Name and the stack trace into Message.
                opResult.OperateResult.Add(new OperateResult() { SuccessStatus = false, Name = ex.Message, Message = ex.StackTrace });
                result["ResponseStatus"] = ResultConvertor.ResultConvert(opResult);
                return jsonResult;
            }
        }
    }
}
