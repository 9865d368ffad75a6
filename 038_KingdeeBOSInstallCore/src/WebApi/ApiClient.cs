/*
 * Calls management center services over HTTP. Each public method names a service method, and
 * Execute posts the parameters as JSON, then turns the reply back into a typed value. Cookies from
 * one call are kept in the instance's container and sent with later calls, so reusing one client
 * keeps one session. Instances come only from CreateInstance, which checks the URL first.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// 管理中心WebApi客户端：以 服务名.common.kdsvc 调用管理中心的服务
    /// </summary>
    public class ApiClient
    {
        private const string ManagementCenterService = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.ManagementCenterService";
        private const string PackageMgtService = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.PackageMgtService";

        private readonly string serverUrl;
        private readonly CookieContainer cookies = new CookieContainer();

        private ApiClient(string serverUrl)
        {
            // A URL without a trailing slash gets one appended and one that has it is kept, so
            // service paths can be appended directly.
            this.serverUrl = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
        }

        /// <summary>
        /// 创建指定服务器地址的客户端
        /// </summary>
        public static ApiClient CreateInstance(string serverUrl)
        {
            // Whitespace-only URLs are rejected too, and the check runs before the constructor
            // would call EndsWith on a null.
            if (string.IsNullOrWhiteSpace(serverUrl))
            {
                throw new ArgumentNullException("serverUrl");
            }
            return new ApiClient(serverUrl);
        }

        /// <summary>
        /// 上报安装日志
        /// </summary>
        public void ReportInstallLog(ReportInstallerArg arg)
        {
            // The argument is serialized to a JSON string first and sent as the single parameter;
            // the reply is discarded.
            Execute<object>(PackageMgtService + ".LogInstall", KDObjectConverter.SerializeObject(arg));
        }

        /// <summary>
        /// 取数据中心的全局标识
        /// </summary>
        public string GetGlobalDCId(string dataCenterId)
        {
            return Execute<string>(ManagementCenterService + ".GetGlobalDCID", dataCenterId);
        }

        /// <summary>
        /// 请管理中心同步数据中心信息
        /// </summary>
        public void SyncFullDCInfo(string dataCenterId, string ptNo)
        {
            Execute<object>(ManagementCenterService + ".SyncFullDCInfo", dataCenterId, ptNo);
        }

        /// <summary>
        /// The request object supplies the target URI, the shared cookie container, the encoder and
        /// the JSON body, and the same encoder reads the reply.
        /// </summary>
        private T Execute<T>(string serviceName, params object[] parameters)
        {
            var request = new ApiServiceRequest(serverUrl, false, Encoding.UTF8, cookies, serviceName, parameters);
            try
            {
                var webRequest = (HttpWebRequest)WebRequest.Create(request.ServiceUri);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.CookieContainer = request.Cookies;
                byte[] body = request.Encoder.GetBytes(request.ToJsonString());
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                string text;
                using (var response = (HttpWebResponse)webRequest.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), request.Encoder))
                {
                    text = reader.ReadToEnd();
                }
                // An empty or whitespace reply gives default(T), which is null for the string and
                // object calls here. Otherwise the text is parsed as JSON, and a parse error is
                // not wrapped.
                return string.IsNullOrWhiteSpace(text) ? default(T) : Newtonsoft.Json.JsonConvert.DeserializeObject<T>(text);
            }
            catch (WebException ex)
            {
                // Only WebException is wrapped, prefixed with the service name so the failing call
                // shows in the message; the original error is kept as InnerException.
                throw new ServiceException(string.Format("{0}: {1}", serviceName, ex.Message), ex);
            }
        }
    }
}
