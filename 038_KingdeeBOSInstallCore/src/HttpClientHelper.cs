/*
 * Client for the remote gateway services used during installation: certificate decryption, install
 * reporting, install logs, data-center uploads and sign control. It resolves two base URLs, each
 * once, and caches them in static fields: first from KDConfiguration app settings, then from
 * ConfigurationManager, then from built-in addresses chosen by probing. Reachability is a TCP
 * connect plus a probe request to a version endpoint, and the result is cached for 30 minutes.
 * Most calls serialize an argument to JSON, encrypt it with PlaintTextHelper, post it through
 * PostJson, then decrypt and deserialize the reply. BeginInstallOnLine and CompleteInstallOnLine
 * wrap the report calls, skip them when logging is off and only log failures.
 */
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Configuration;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 负责与CDP网关层通讯 功能包含：
    /// 1、检测与CDP主站连线功能         <para/>
    /// 2、检测与报表云连线状况          <para/>
    /// 3、非对称式解密数据              <para/>
    /// 4、实时向报表云服务上报软件安装信息<para/>
    /// </summary>
    public class HttpClientHelper
    {

        /// <summary>
        /// 远程连线地址
        /// </summary>
        public static String IAlleTraServiceUrl
        {
            get
            {
                // Resolved on the first read and then cached for the process lifetime; concurrent
                // first reads may each run the lookup.
                if (String.IsNullOrWhiteSpace(iAlleTraServiceUrl))
                {
                    string url = null;
                    string key = "IAlleTraServiceUrl";
                    // Every link of the configuration chain is null-checked, and any exception
                    // from the settings indexer is swallowed so the lookup falls through to
                    // ConfigurationManager.
                    if (KDConfiguration.Current != null
                        && KDConfiguration.Current.CommonConfiguration != null
                        && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                    {
                        try
                        {
                            if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[key] != null)
                            {
                                url = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[key].Value;
                            }
                        }
                        catch { }

                    }
                    // Only a null result moves on to the next source. A configured empty string is
                    // returned as is, and because the cache test uses IsNullOrWhiteSpace, the
                    // lookup runs again on the next read.
                    if (url == null)
                    {
                        url = System.Configuration.ConfigurationManager.AppSettings[key];
                    }
                    // With no setting anywhere, the development address is probed with CheckOnLine
                    // (TCP connect plus a version request) and used if it answers; otherwise the
                    // second built-in address is used without a probe. The probe can block this
                    // getter for as long as the connect takes.
                    if (url == null)
                    {
                        //开发版
                        string calleTraServiceUrl_dev = "http://cloud.devopen.example/AlleTra/";
                        Uri baseUrl1 = new Uri(calleTraServiceUrl_dev);
                        bool onLine = CheckOnLine(baseUrl1.Host, baseUrl1.Port, calleTraServiceUrl_dev);
                        if (onLine)
                        {
                            url = calleTraServiceUrl_dev;
                        }
                        else
                        {
                            url = "http://sgw.open.example/AlleTra/";
                        }
                    }
                    // The chosen address is stored even when it is the unprobed fallback, so it is
                    // not probed again in this process.
                    iAlleTraServiceUrl = url;
                }
                return iAlleTraServiceUrl;
            }
        }

        /// <summary>
        /// 远程连线报表云地址
        /// </summary>
        public static String IAlleTraReportCtxUrl
        {
            get
            {
                if (String.IsNullOrWhiteSpace(iAlleTraReportCtxUrl))
                {
                    string url = null;
                    // This key differs from the service URL's, so the two addresses are configured
                    // separately.
                    string key = "iAlleTraReportCtxUrl";
                    if (KDConfiguration.Current != null
                        && KDConfiguration.Current.CommonConfiguration != null
                        && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                    {
                        try
                        {
                            if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[key] != null)
                            {
                                url = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[key].Value;
                            }
                        }
                        catch { }

                    }
                    if (url == null)
                    {
                        url = System.Configuration.ConfigurationManager.AppSettings[key];
                    }

                    // Fallback chain of three built-in addresses: the development report address
                    // if reachable, else the second report address if reachable, else the gateway
                    // address used without a probe.
                    if (url == null)
                    {
                        //开发版
                        url = "http://report.devopen.example/alletrareport/";
                        Uri baseUrl1 = new Uri(url);
                        bool onLine = CheckOnLine(baseUrl1.Host, baseUrl1.Port, url);
                        if (!onLine)
                        {
                            url = "http://rpt.open.example/AlleTra/";
                            baseUrl1 = new Uri(url);
                            onLine = CheckOnLine(baseUrl1.Host, baseUrl1.Port, url);

                            if (!onLine)
                            {
                                url = "http://sgw.open.example/AlleTra/";
                            }
                        }
                    }
                    iAlleTraReportCtxUrl = url;
                }
                return iAlleTraReportCtxUrl;
            }
        }


        /// <summary>
        /// 非对称式解密
        /// </summary>
        /// <param name="cerNumber">证书编号</param>
        /// <param name="context">需要解密字符内容</param>
        /// <returns>解密明文</returns>
        public static string DecryptByCer(string cerNumber, string context)
        {
            string url = IAlleTraServiceUrl;
            // The base URL is normalized to end in "/" here; the other calls in this class
            // concatenate the base and the method name directly.
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            // Arguments are positional: ap0 is the certificate number and ap1 the ciphertext. They
            // go out as multipart form fields rather than JSON.
            Dictionary<string, string> txtParams = new Dictionary<string, string>();
            txtParams.Add("ap0", cerNumber);
            txtParams.Add("ap1", context);
            // The fixed method path is appended after the normalized base, and the reply text is
            // returned without decryption.
            return InvokeMethod(string.Format("{0}{1}", url, "Kingdee.CDP.ServiceFacade.ServicesStub.CDPService.DecryptByCer.common.kdsvc"), txtParams);
        }


        #region 远程服务接口调用

        /// <summary>
        /// Empty until the matching property getter first resolves it.
        /// </summary>
        private static String iAlleTraServiceUrl = String.Empty;
        private static String iAlleTraReportCtxUrl = String.Empty;

        /// <summary>
        /// 远程调用
        /// </summary>
        /// <param name="methodUrl"></param>
        /// <param name="txtParams"></param>
        /// <returns></returns>
        private static string InvokeMethod(string methodUrl, Dictionary<string, string> txtParams)
        {
            HttpWebRequest htr = WebRequest.Create(methodUrl) as HttpWebRequest;
            // A GUID with hyphens removed gives 32 hex characters; the same value goes into the
            // Content-Type header and the body so the two agree.
            String boundary = Guid.NewGuid().ToString().Replace("-", "");
            htr.Method = "POST";
            htr.ContentType = "multipart/form-data;boundary=" + boundary;
            htr.Headers.Add("Accept-Charset", UTF8Encoding.UTF8.HeaderName.ToLower());
            // The body is written and its stream closed before GetResponse sends the request.
            SetRequestContent(htr.GetRequestStream(), txtParams, boundary);
            string responseTextString = "";
            using (Stream readerStream = htr.GetResponse().GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(readerStream, UTF8Encoding.UTF8))
                {
                    responseTextString = sr.ReadToEnd();
                    sr.Close();
                }
            }
            // The service reports failure in-band with this prefix. Here the whole text, prefix
            // included, becomes the exception message, whereas GetResponseAsString strips the
            // prefix.
            if (responseTextString.StartsWith("response_error:"))
            {
                throw new Exception(responseTextString);
            }
            return responseTextString;
        }

        /// <summary>
        /// 设置远程调用参数
        /// </summary>
        /// <param name="reqStream"></param>
        /// <param name="txtParams"></param>
        /// <param name="boundary"></param>
        private static void SetRequestContent(Stream reqStream, Dictionary<string, string> txtParams, String boundary = null)
        {
            // This default is used only when no boundary is passed; InvokeMethod always passes
            // one.
            if (boundary == null)
            {
                boundary = Guid.NewGuid().ToString().Replace("-", "");
            }
            // For txtParams {ap0: A} and boundary B the body is CRLF--B CRLF, the
            // Content-Disposition and Content-Type lines, a blank line, A, then CRLF--B-- CRLF.
            string partBoundary = "\r\n--" + boundary + "\r\n";
            string endBoundary = "\r\n--" + boundary + "--\r\n";
            string reqdata = "Content-Disposition:form-data;name=\"{0}\"\r\nContent-Type:text/plain\r\n\r\n{1}";
            // Disposing the writer flushes it and closes the request stream.
            using (StreamWriter sw = new StreamWriter(reqStream, UTF8Encoding.UTF8))
            {
                foreach (KeyValuePair<string, string> param in txtParams)
                {
                    string data = string.Format(reqdata, param.Key, param.Value);
                    sw.Write(partBoundary);
                    sw.Write(data);
                }
                // An empty dictionary produces an empty body with no closing boundary.
                if (txtParams.Count > 0)
                {
                    sw.Write(endBoundary);
                }
            }
        }

        #endregion

        #region Private Data

        /// <summary>
        /// Last reachability result for each base URL, with its check time; null until the first
        /// check.
        /// </summary>
        static CheckOnLineRet checkRet = null;
        static CheckOnLineRet checkReportRet = null;
        #endregion
        #region 联网检测

        /// <summary>
        /// 检查是否处于联网模式
        /// 缓存30分钟
        /// </summary>
        /// <returns></returns>
        public static bool CheckOnLine()
        {
            if (checkRet != null)
            {
                // A result, online or offline, is reused while it is under 30 minutes old. A check
                // at 10:00 answers every call until just before 10:30, and the next call probes
                // again.
                if (DateTime.Now.Subtract(checkRet.LastCheckTime).TotalMinutes < 30)
                {
                    return checkRet.IsOnLine;
                }
            }

            Uri baseUrl = new Uri(IAlleTraServiceUrl);
            // IAlleTraServiceUrl is cached after its first read, so both uses here see the same
            // address.
            bool isOnline = CheckOnLine(baseUrl.Host, baseUrl.Port, IAlleTraServiceUrl);
            checkRet = new CheckOnLineRet { IsOnLine = isOnline, HostName = baseUrl.Host, Port = baseUrl.Port, LastCheckTime = DateTime.Now };
            return isOnline;
        }

        /// <summary>
        /// 检查报表云是否处于联网模式
        /// 缓存30分钟
        /// </summary>
        /// <returns></returns>
        public static bool CheckReportOnLine()
        {
            if (checkReportRet != null)
            {
                if (DateTime.Now.Subtract(checkReportRet.LastCheckTime).TotalMinutes < 30)
                {
                    return checkReportRet.IsOnLine;
                }
            }

            Uri reportUrl = new Uri(IAlleTraReportCtxUrl);
            bool isOnline = CheckOnLine(reportUrl.Host, reportUrl.Port, IAlleTraReportCtxUrl);
            checkReportRet = new CheckOnLineRet { IsOnLine = isOnline, HostName = reportUrl.Host, Port = reportUrl.Port, LastCheckTime = DateTime.Now };
            return isOnline;
        }

        /// <summary>
        /// 检查是否处于联网模式 
        /// 请求版本接口 看返回是否为错误页
        /// </summary>
        /// <returns></returns>
        private static bool CheckOnLine(string hostName, int port, string baseUrl)
        {
            try
            {
                // The TCP connect comes first so an unreachable host fails before any HTTP
                // request; any exception in either step yields false.
                TcpClient client = new TcpClient();
                client.Connect(hostName, port);
                if (client.Connected)
                {
                    try
                    {
                        //发送实验数据 检查是否可用
                        string getApiVer = string.Format("{0}Kingdee.CDP.ServiceFacade.ServicesStub.CloudService.GetAPIVersion.cdpgw", baseUrl);
                        // Posts a fixed short string to the version endpoint under the base URL,
                        // so baseUrl must end in "/".
                        string ret = PostJson(getApiVer, "kingdee");
                        // Any reply without the error-page title counts as online, including an
                        // empty one.
                        return ret.IndexOf("<TITLE>Error</TITLE") == -1;
                    }
                    catch
                    {
                        return false;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 开始监测网络状况
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="port"></param>
        /// <param name="callback"></param>
        public static void BeginCheckOnLine(string hostName, int port, AsyncCallback callback)
        {
            try
            {
                TcpClient client = new TcpClient();
                // The client is passed as the state object so the callback can reach it through
                // AsyncState to finish the connect. An exception thrown synchronously is
                // swallowed, and the callback may then never run.
                client.BeginConnect(hostName, port, callback, client);
            }
            catch { }
        }
        #endregion
        #region 私有方法

        /// <summary>
        /// 远程提交Get请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="txtParams"></param>
        /// <returns></returns>
        protected static string DoGet(string url, ParaDictionary txtParams)
        {
            // Builds the query string; the first pair gets no "&". For key=a and installID=b the
            // URL gains "?key=a&installID=b". Values are appended as given, and an empty
            // dictionary leaves a trailing "?".
            string paramStr = "?";
            foreach (string key in txtParams.Keys)
            {
                if (paramStr == "?")
                {
                    paramStr += string.Format("{0}={1}", key, txtParams[key]);
                }
                else
                {
                    paramStr += string.Format("&{0}={1}", key, txtParams[key]);
                }
            }
            url += paramStr;
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "GET";
            webRequest.KeepAlive = true;
            using (HttpWebResponse rsp = (HttpWebResponse)webRequest.GetResponse())
            {
                // Non-OK statuses that GetResponse does not already throw for raise an exception
                // carrying the status description.
                if (rsp.StatusCode == HttpStatusCode.OK)
                {
                    return GetResponseAsString(rsp, System.Text.Encoding.GetEncoding("UTF-8"));
                }
                else
                {
                    throw new Exception(rsp.StatusDescription);
                }
            }
        }

        private static string GetResponseAsString(HttpWebResponse rsp, Encoding encoding)
        {
            // ContentLength is -1 when the reply has no Content-Length header, so such replies
            // throw here even if a body follows.
            if (rsp.ContentLength < 0)
            {
                throw new Exception("no response ");
            }

            using (Stream stream = rsp.GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(stream, encoding))
                {
                    string resp = sr.ReadToEnd();
                    if (resp.StartsWith("response_error:"))
                    {
                        // Only the text after the prefix becomes the message: "response_error:bad
                        // key" throws with "bad key".
                        throw new Exception(resp.Substring("response_error:".Length));
                    }
                    else
                    {
                        return resp;
                    }
                }

            }
        }

        internal static string PostJson(string url, string json)
        {
            HttpWebRequest request = WebRequestHelper.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // Disposing the writer closes the request stream before GetResponse. The reply is
            // returned raw, with no response_error check, and decryption is left to the caller.
            using (StreamWriter sw = new StreamWriter(request.GetRequestStream(), System.Text.Encoding.UTF8))
            {
                sw.Write(json);
            }
            using (Stream stream = request.GetResponse().GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }

            }
        }
        #endregion

        #region Get

        /// <summary>
        /// 获取软件成功安装访问基地址
        /// </summary>
        /// <param name="key"></param>
        /// <param name="installID"></param>
        /// <returns></returns>
        public static string GetInstallReportURL(string key, string installID)
        {
            Dictionary<string, string> txtParams = new Dictionary<string, string>();
            txtParams.Add("key", key);
            txtParams.Add("installID", installID);
            // The base URL is concatenated directly, so it must end in "/" for the method name to
            // form a valid path.
            string url = string.Format("{0}Kingdee.CDP.ServiceFacade.ServicesStub.CDPService.GetInstallReportURL.cdpgw", IAlleTraServiceUrl);
            return DoGet(url, new ParaDictionary(txtParams));
        }

        /// <summary>
        /// 获取安装日志访问上传基地址
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetInstallLogUploadURL(string key)
        {
            Dictionary<string, string> txtParams = new Dictionary<string, string>();
            txtParams.Add("key", key);
            string url = string.Format("{0}Kingdee.CDP.ServiceFacade.ServicesStub.CDPService.GetInstallLogUploadURL.cdpgw", IAlleTraServiceUrl);
            return DoGet(url, new ParaDictionary(txtParams));
        }
        #endregion

        #region Post        

        /// <summary>
        /// 发送-预安装请求
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static PreInstallRet PreInstall(PreInstallArg arg)
        {
            string url = string.Format("{0}{1}", HttpClientHelper.IAlleTraReportCtxUrl, "Kingdee.CDP.ServiceFacade.ServicesStub.CloudService.PreInstallPkg.cdpgw");
            // Follows the same pipeline as the other report calls: serialize, encrypt, post to the
            // report base URL, decrypt, deserialize. Exceptions propagate to the caller.
            string json = KDObjectConverter.SerializeObject(arg);
            json = PlaintTextHelper.EncryptPlaintText(json);
            json = PostJson(url, json);
            json = PlaintTextHelper.DecryptPlaintText(json);
            PreInstallRet preInstallRet = KDObjectConverter.DeserializeObject<PreInstallRet>(json);
            return preInstallRet;
        }

        /// <summary>
        /// 发送-开始安装请求
        /// </summary>
        /// <param name="arg"></param>
        public static BeginInstallRet BeginInstall(BeginInstallArg arg)
        {
            string url = string.Format("{0}{1}", HttpClientHelper.IAlleTraReportCtxUrl, "Kingdee.CDP.ServiceFacade.ServicesStub.CloudService.BeginInstallPkg.cdpgw");
            string json = KDObjectConverter.SerializeObject(arg);
            json = PlaintTextHelper.EncryptPlaintText(json);
            json = PostJson(url, json);
            json = PlaintTextHelper.DecryptPlaintText(json);
         
            return KDObjectConverter.DeserializeObject<BeginInstallRet>(json);
        }

        /// <summary>
        /// 发送-安装上报请求
        /// </summary>
        /// <param name="arg"></param>
        public static ReportInstallRet ReportInstall(ReportInstallerArg arg)
        {
            string url = string.Format("{0}{1}", HttpClientHelper.IAlleTraReportCtxUrl, "Kingdee.CDP.ServiceFacade.ServicesStub.CloudService.ReportInstallEx.cdpgw");
            string json = KDObjectConverter.SerializeObject(arg);
            json = PlaintTextHelper.EncryptPlaintText(json);
            json = PostJson(url, json);
            json = PlaintTextHelper.DecryptPlaintText(json);
            
            ReportInstallRet ret = KDObjectConverter.DeserializeObject<ReportInstallRet>(json);
          
            return ret;
        }

        /// <summary>
        /// 发送-完成本次安装请求
        /// </summary>
        /// <param name="arg"></param>
        public static CompleteInstallRet CompleteInstall(CompleteInstallArg arg)
        {
            string url = string.Format("{0}{1}", HttpClientHelper.IAlleTraReportCtxUrl, "Kingdee.CDP.ServiceFacade.ServicesStub.CloudService.CompleteInstallPkg.cdpgw");
            string json = KDObjectConverter.SerializeObject(arg);
            json = PlaintTextHelper.EncryptPlaintText(json);
            json = PostJson(url, json);
            json = PlaintTextHelper.DecryptPlaintText(json);
                
            CompleteInstallRet ret = KDObjectConverter.DeserializeObject<CompleteInstallRet>(json);
           
            return ret;
        }


        /// <summary>
        /// 获取安装日志
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <returns></returns>
        public static List<InstallLogInfo> GetInstallReportByQuery(InstallLogQuery query)
        {
            try
            {
                // This call goes to the service URL, not the report URL. Any failure, including a
                // null reply object when List is read, is logged and turned into an empty list.
                string url = string.Format("{0}{1}", HttpClientHelper.IAlleTraServiceUrl, "Kingdee.CDP.ServiceFacade.ServicesStub.CloudService.GetInstallReportByQuery.cdpgw");
                string json = KDObjectConverter.SerializeObject(query);
                json = PlaintTextHelper.EncryptPlaintText(json);
                json = PostJson(url, json);
                json = PlaintTextHelper.DecryptPlaintText(json);
                InstallLogInfoColletion retObj = KDObjectConverter.DeserializeObject<InstallLogInfoColletion>(json);
                return retObj.List;
            }
            catch (Exception ex)
            {
                Logger.Error("", "HttpClientHelper.GetInstallReportByQuery Fail", ex);
                return new List<InstallLogInfo>();
            }
        }

        /// <summary>
        /// 上报全量数据中心信息
        /// </summary>
        /// <param name="fullDCInfo"></param>
        public static bool UploadFullDCInfo(UploadFullDCInfo fullDCInfo)
        {
            try
            {
                string url = string.Format("{0}{1}", HttpClientHelper.IAlleTraServiceUrl, "Kingdee.CDP.ServiceFacade.ServicesStub.GDataCenterService.UploadFullDCInfo.cdpgw");
                string json = KDObjectConverter.SerializeObject(fullDCInfo);
                json = PlaintTextHelper.EncryptPlaintText(json);
                json = PostJson(url, json);
                // The reply is deserialized without decryption, unlike the query calls. Code "0"
                // means success; anything else is logged and returns false.
                OpenBaseResponse resp = KDObjectConverter.DeserializeObject<OpenBaseResponse>(json);
                if (resp.Code == "0")
                {
                    return true;
                }
                else
                {
                    Logger.Info("BOS", "HttpClientHelper.UploadSyncRecord Fail:" + resp.Msg);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("", "HttpClientHelper.UploadSyncRecord Fail", ex);
                return false;
            }
        }

        /// <summary>
        /// 获取安装策略
        /// </summary>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        public static SignControlInfo GetSignControlInfo(string macAddress)
        {
            try
            {
                string url = string.Format("{0}{1}", HttpClientHelper.IAlleTraServiceUrl, "Kingdee.CDP.ServiceFacade.ServicesStub.SignControlService.GetSignControlInfo.cdpgw");

                // The MAC address string itself is serialized as the JSON payload.
                string json = KDObjectConverter.SerializeObject(macAddress);
                json = PlaintTextHelper.EncryptPlaintText(json);
                json = PostJson(url, json);
                 return  KDObjectConverter.DeserializeObject<SignControlInfo>(json);
            }
            catch (Exception ex)
            {
                Logger.Error("", "HttpClientHelper.GetSignControlInfo Fail", ex);
                // On any failure the caller gets a default with Level 0 instead of an exception.
                return new SignControlInfo() { Level = 0 };
            }
        }

        #endregion
        /// <summary>
        /// 参数格式转化
        /// </summary>
        public class ParaDictionary : Dictionary<string, string>
        {
            public ParaDictionary(IDictionary<string, object> dicts, bool compressed)
            {
                foreach (KeyValuePair<string, object> entry in dicts)
                {
                    // Each value is converted with ToString.
                    this.Add(entry.Key, entry.Value.ToString());
                }
            }


            public ParaDictionary(IDictionary<string, string> dicts)
            {
                foreach (KeyValuePair<string, string> entry in dicts)
                {
                    this.Add(entry.Key, entry.Value);
                }
            }
        }

        public static string BeginInstallOnLine(PkgTopview tv)
        {
            string installID = "";
            int logLevel = InstallLogUtil.LogLevel;
            // Log level 0 turns online reporting off, and the method then returns an empty
            // installID.
            if (logLevel != 0)
            {
                BeginInstallRet ret = null;
                BeginInstallArg arg = new BeginInstallArg() { Data = tv, OccurTime = DateTime.Now, Invoker = "PackageTool", MachineName = Environment.MachineName };
                try
                {
                    // BeginInstall runs only when the report endpoint check passes (cached for 30
                    // minutes). Errors are logged, not thrown.
                    if (HttpClientHelper.CheckReportOnLine())
                    {
                        ret = HttpClientHelper.BeginInstall(arg);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("", "MC.BeginInstall", ex);
             
                }
                if (ret != null)
                {
                    // ret stays null when offline or when BeginInstall threw, leaving installID
                    // empty.
                    installID = ret.InstallID;
                }
            }
            return installID;
        }


        public static void CompleteInstallOnLine(string installID, bool isSuccussfully)
        {
            int logLevel = InstallLogUtil.LogLevel;
            if (logLevel != 0)
            {
                
                Action<CompleteInstallArg> completeFun;
                try
                {
                    // OccurTime records when completion was requested, not when the report is
                    // actually sent.
                    CompleteInstallArg completeArg = new CompleteInstallArg() { InstallID = installID, Succussfully = isSuccussfully, OccurTime = DateTime.Now, Invoker = "MCProxy", MachineName = Environment.MachineName };
                    // The lambda uses the captured completeArg, which is the same object passed to
                    // BeginInvoke.
                    completeFun = new Action<CompleteInstallArg>((myCompleteArg) =>
                    {
                        try
                        {
                            if (HttpClientHelper.CheckReportOnLine())
                            {
                                HttpClientHelper.CompleteInstall(completeArg);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("", "MC CompleteInstall Fail", ex);
                        }
                    });
                    // Fire-and-forget: the report is sent on a background thread and this method
                    // returns at once; failures inside it are only logged.
                    completeFun.BeginInvoke(completeArg, null, null);
                }
                catch (Exception ex)
                {
                    Logger.Error("", "MC.CompleteInstall Fail", ex);
                }
            }
        }
    }
}
