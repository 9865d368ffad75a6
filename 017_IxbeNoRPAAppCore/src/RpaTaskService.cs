/*
 * Submits tasks and reads task info through CustomApi. Before submitting, AddTask derives
 * clientName from a secret, the token manager's OrgId and the current time, and stores it with
 * clientTime on the caller's request. GetTaskInfo forwards its request unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Kingdee.BOS;
using IxbeNo.RPA.Common.RpaApi;
using IxbeNo.RPA.Contracts;

namespace IxbeNo.RPA.App.Core
{
    public class RpaTaskService : IRpaTaskService
    {
        public CustomApiResponseData<AddTaskResponse> AddTask(Context ctx, AddTaskRequest request)
        {
            var result = new CustomApiResponseData<AddTaskResponse>();
            try
            {
                var clientSecret = "<CLIENT_SECRET>";
                var api = new CustomApi(ctx);
                var token = api.TokenManager.Token;
                var orgId = api.TokenManager.OrgId;
                var md5 = new MD5CryptoServiceProvider();
                // clientId is the MD5 hash of the secret followed by OrgId. BitConverter.ToString
                // writes it as uppercase hex pairs joined by dashes, and removing the dashes
                // leaves 32 hex characters.
                var clientId = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(clientSecret + orgId))).Replace("-", "");
                // Local time as 14 digits, from year down to second. The same string is hashed
                // into clientName and sent as clientTime, so the two match.
                var clientTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                var clientName = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(clientId + clientTime))).Replace("-", "");
                // The caller's request object is modified in place before it is sent.
                request.clientName = clientName;
                request.clientTime = clientTime;
                result = api.AddTask(request);
            }
            catch (Exception e)
            {
                // Errors from hashing, token access or the call itself give success=false with the
                // exception message.
                result.success = false;
                result.message = e.Message;
            }
            return result;
        }

        public CustomApiResponseData<TaskData> GetTaskInfo(Context ctx, GetTaskInfoRequest request)
        {
            var result = new CustomApiResponseData<TaskData>();
            try
            {
                var api = new CustomApi(ctx);
                result = api.GetTaskInfo(request);
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
            }
            return result;
        }
    }
}
