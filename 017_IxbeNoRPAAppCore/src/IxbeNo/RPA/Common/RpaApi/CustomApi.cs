/*
 * Calls the RPA HTTP interface. CustomApi reads the settings once, and every typed method goes
 * through Post, which refuses when the interface is disabled, gets a token from TokenManager and
 * sends the request as JSON through PostJson. TokenManager logs in through the same PostJson on
 * first use of Token or OrgId, keeps the result, and logs in again whenever no token is held.
 * Replies are deserialized into CustomApiResponseData with the expected data type.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Kingdee.BOS;
using IxbeNo.RPA.Common.Core;
using Newtonsoft.Json;

namespace IxbeNo.RPA.Common.RpaApi
{
    /// <summary>
    /// 小K-RPA接口客户端：按配置的服务地址以JSON POST调用接口，请求头带上Token
    /// </summary>
    public class CustomApi
    {
        private readonly BaseConfig config;

        public CustomApi(Context ctx)
        {
            // Settings are read once, so later changes to appSettings need a new CustomApi.
            this.config = ConfigHelper.GetApiConfig(ctx);
            this.TokenManager = new TokenManager(this.config);
        }

        /// <summary>
        /// 接口配置已启用且有服务地址
        /// </summary>
        public bool IsConfigEnable
        {
            // Enabled but with a blank ServerUrl still counts as off.
            get { return this.config.IsEnable && !string.IsNullOrWhiteSpace(this.config.ServerUrl); }
        }

        public TokenManager TokenManager { get; private set; }

        public CustomApiResponseData<Dictionary<string, int>> GetLicenseRobotModelCount(GetLicenseRobotModelCountRequest request)
        {
            return this.Post<Dictionary<string, int>>("license/getLicenseRobotModelCount", request);
        }

        public CustomApiResponseData<List<GetRobotListResponse>> GetRobotList(GetRobotListRequest request)
        {
            return this.Post<List<GetRobotListResponse>>("robot/getRobotList", request);
        }

        public CustomApiResponseData<List<GetTerminalListResponse>> GetTerminalList(ApiRequestBase request)
        {
            return this.Post<List<GetTerminalListResponse>>("terminal/getTerminalList", request);
        }

        public CustomApiResponseData<AddTaskResponse> AddTask(AddTaskRequest request)
        {
            return this.Post<AddTaskResponse>("task/addTask", request);
        }

        public CustomApiResponseData<TaskData> GetTaskInfo(GetTaskInfoRequest request)
        {
            return this.Post<TaskData>("task/getTaskInfo", request);
        }

        private CustomApiResponseData<T> Post<T>(string path, object request)
        {
            if (!this.IsConfigEnable)
            {
                // A disabled configuration returns a failed response without any network call, so
                // callers check success rather than catching.
                return new CustomApiResponseData<T> { success = false, message = "小K-RPA接口配置未启用！" };
            }
            // Reading Token logs in first when no token is held yet; a failed login leaves it
            // empty, and the request then goes without the token header.
            string json = PostJson(this.config, path, request, this.TokenManager.Token);
            return JsonConvert.DeserializeObject<CustomApiResponseData<T>>(json);
        }

        internal static string PostJson(BaseConfig config, string path, object request, string token)
        {
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                if (!string.IsNullOrEmpty(token))
                {
                    client.Headers["token"] = token;
                }
                var url = new Uri(new Uri(config.ServerUrl.TrimEnd('/') + "/"), path);
                // UploadString sends a POST and returns the body decoded as UTF-8; an HTTP error
                // status throws WebException.
                return client.UploadString(url, JsonConvert.SerializeObject(request));
            }
        }
    }

    /// <summary>
    /// 管理接口Token：首次使用时用配置的账号登录获取，之后复用
    /// </summary>
    public class TokenManager
    {
        private readonly BaseConfig config;

        public TokenManager(BaseConfig config)
        {
            this.config = config;
            // Starts with an empty result, so the first read of Token or OrgId triggers a login.
            this.GetTokenResponse = new GetTokenResponse();
        }

        /// <summary>
        /// 最近一次获取Token的结果
        /// </summary>
        public GetTokenResponse GetTokenResponse { get; private set; }

        public string Token
        {
            get
            {
                // A failed login leaves token empty, so every later read tries again.
                if (string.IsNullOrEmpty(this.GetTokenResponse.token))
                {
                    this.GetToken();
                }
                return this.GetTokenResponse.token;
            }
        }

        public string OrgId
        {
            get
            {
                if (string.IsNullOrEmpty(this.GetTokenResponse.token))
                {
                    this.GetToken();
                }
                return this.GetTokenResponse.orgId;
            }
        }

        /// <summary>
        /// 用配置的账号登录获取Token；失败信息写入 GetTokenResponse.errorMsg
        /// </summary>
        public void GetToken()
        {
            // Serializes to {"userName":...,"password":...} and is sent without a token header.
            var login = new { userName = this.config.UserName, password = this.config.Password };
            string json = CustomApi.PostJson(this.config, "auth/getToken", login, null);
            var response = JsonConvert.DeserializeObject<CustomApiResponseData<GetTokenResponse>>(json);
            if (response != null && response.success && response.data != null)
            {
                this.GetTokenResponse = response.data;
            }
            else
            {
                // The previous token is dropped on failure; errorMsg holds the server's message,
                // or a fixed text when the reply deserialized to null.
                this.GetTokenResponse = new GetTokenResponse { errorMsg = response == null ? "获取Token失败！" : response.message };
            }
        }
    }
}
