/*
 * Checks whether one data-intelligence application is licensed for the current session.
 * VerifyIntelligenceDataLicense builds an IntelligenceDataLicenseRequest from the session, posts
 * it as JSON through DoPost, deserializes the reply into IntelligenceDataLicenseResponse and scans
 * its data list for the entry whose appId matches. The outcome comes back as an
 * IntelligenceDataLicense whose MainMsg holds a localized message for the user. status is set to
 * -1 only when something inside the request and parsing block throws. AppIdType supplies the
 * application id strings.
 */
using Kingdee.BOS;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace IxbeNo.FIN.Core
{
    public class IntelligenceDataLicenseRequest
    {
        /// <summary>
        /// Appended to the service host URL read from system parameters to form the POST target.
        /// </summary>
        public const string PATH_SEGMENT = "/ids/alletra/license/info";

        /// <summary>
        /// 当前用户登录token
        /// </summary>
        public string userToken { get; set; }
        /// <summary>
        /// 客户端服务器地址
        /// </summary>
        public string serverUrl { get; set; }
        /// <summary>
        /// 应用id，见AppIdType的静态字段
        /// </summary>
        public string appIds { get; set; }

        /// <summary>
        /// Defaults appIds to the AppIdBadDebtForecast id. The object initializer in
        /// VerifyIntelligenceDataLicense sets only userToken and serverUrl, so this default is the
        /// value that gets sent.
        /// </summary>
        public IntelligenceDataLicenseRequest()
        {
            appIds = String.Format("{0}", AppIdType.AppIdBadDebtForecast);
        }
    }

    /// <summary>
    /// Public static fields rather than constants, so they can be reassigned at run time. Each
    /// holds a numeric application id as text, compared by string equality with appId in the
    /// response.
    /// </summary>
    public class AppIdType
    {
        /// <summary>
        /// 销售额预测
        /// </summary>
        public static string AppIdStoreSaleForecast = "1002";
        /// <summary>
        /// 智慧采购预测
        /// </summary>
        public static string AppIdIntellAcqForecast = "1003";
        /// <summary>
        /// 智慧销售预测
        /// </summary>
        public static string AppIdIntellSaleForecast = "1004";

        /// <summary>
        /// 客户价值分析
        /// </summary>
        public static string AppIdCustomerValue = "1005";

        /// <summary>
        /// 订单风险预警
        /// </summary>
        public static string AppIdOrderRiskForewarning = "1006";

        /// <summary>
        /// 产品价值管理
        /// </summary>
        public static string AppIdProductValueManage = "1008";

        /// <summary>
        /// 坏账率预测
        /// </summary>
        public static string AppIdBadDebtForecast = "1009";

    }

    /// <summary>
    /// Shape of the license service reply. errcode 0 means success, and any other value makes the
    /// caller report descriptionCn. The constructor starts data as an empty list, but the caller
    /// still checks it for null.
    /// </summary>
    public class IntelligenceDataLicenseResponse
    {
        public int errcode { get; set; }
        public string description { get; set; }
        public string descriptionCn { get; set; }
        public List<IntelligenceDataLicenseResponsetInnerData> data { get; set; }

        public IntelligenceDataLicenseResponse()
        {
            data = new List<IntelligenceDataLicenseResponsetInnerData>();
        }
    }

    /// <summary>
    /// One application's license entry. isbought chooses between the purchased branch and the trial
    /// branch in the caller; trialStatus, trialRemainingDays and status then decide the message.
    /// </summary>
    public class IntelligenceDataLicenseResponsetInnerData
    {
        public const string DateFormat = "yyyy-MM-dd";
        public string appId { get; set; }
        public int trialStatus { get; set; }
        public string trialExpireDate { get; set; }
        public int trialRemainingDays { get; set; }
        public int status { get; set; }
        public bool isbought { get; set; }
        public int remainingLicenseDays { get; set; }
        public string expireDate { get; set; }
    }

    public class IntelligenceDataLicense
    {
        /// <summary>
        /// Failures inside the try block (posting, deserializing, scanning) are caught and turned
        /// into a message. The session lookups and the Uri parsing run before that block, so a
        /// malformed EntryPageUrl still throws to the caller.
        /// </summary>
        public static IntelligenceDataLicense VerifyIntelligenceDataLicense(Context ctx, string appId)
        {
            var baseUrl = IntelligenceDataServiceHelper.GetServiceHostUrl(ctx); //从系统参数获取数据服务器地址，格式为http://localhost:80
            var userToken = LightAnalysisServiceHelper.GetUserToken(ctx); //根据企业中心信息生成用户TOKEN
            var clientPageUrl = ctx.ClientInfo.EntryPageUrl;  //客户端实体页面URL,格式为http://localhost/alletra/                        
            var uri = new Uri(clientPageUrl);
            var serverUrl = String.Format("{0}://{1}", uri.Scheme, uri.Authority);
            if (uri.Segments.Length > 1)
            {
                //加上虚拟目录
                serverUrl += uri.Segments[0] + uri.Segments[1];
            }
            var url = baseUrl + IntelligenceDataLicenseRequest.PATH_SEGMENT;

            var requestData = new IntelligenceDataLicenseRequest
            {
                userToken = userToken,
                serverUrl = serverUrl
            };

            // status starts at 0 and MainMsg at null; both are set further down.
            var licenseInfo = new IntelligenceDataLicense();
            var msgInfolist = new List<MsgInnerInfo>();

            var info = new StringBuilder();
            string response = string.Empty;
            // Records whether any entry matched appId. At the end it decides whether the "no
            // authorization info returned" message can be added.
            var isfind = false;
            try
            {
                // DoPost throws on a timeout or a non-success HTTP status, because GetResponse
                // raises WebException. Control then reaches the catch with response still empty. A
                // null deserialization result also ends there, when errcode is read.
                response = DoPost(url, JsonUtil.Serialize(requestData, true));
                var returnValue = KDObjectConverter.DeserializeObject<IntelligenceDataLicenseResponse>(response);
                if (returnValue.errcode == 0)
                {
                    if (returnValue.data != null && returnValue.data.Count > 0)
                    {
                        // Only the first entry whose appId matches is examined, because every
                        // branch inside the match ends in break.
                        foreach (var dataInfo in returnValue.data)
                        {
                            if (dataInfo.appId == appId)
                            {
                                isfind = true;
                                // Purchased branch: status -1 asks the user to enable the service,
                                // 4 or 5 reports the app as offline, any other value except 3
                                // reports data still being prepared, and 3 adds no message.
                                if (dataInfo.isbought)
                                {
                                    if (dataInfo.status == -1)
                                    {
                                        info.AppendFormat(ResManager.LoadKDString("没有数据结果，请到“星空云服务-数据智能服务”下启用。", "00444538000013912", SubSystemType.FIN), string.Empty);
                                        break;
                                    }
                                    else if (dataInfo.status == 4 || dataInfo.status == 5)
                                    {
                                        info.AppendFormat(ResManager.LoadKDString("应用已下线，如需继续使用，请联系您的服务商开通。", "0032939000024213", SubSystemType.FIN), string.Empty);
                                        break;
                                    }
                                    else if (dataInfo.status != 3)
                                    {
                                        info.AppendFormat(ResManager.LoadKDString("数据准备中，请等待示例软件开通。", "0032939000024214", SubSystemType.FIN), string.Empty);
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    // The trial branch applies only when trialStatus is 1. The
                                    // remaining-days check comes first, so a trial with
                                    // trialRemainingDays of 0 or less is reported as ended
                                    // whatever its status; otherwise status is handled as for
                                    // purchased apps.
                                    if (dataInfo.trialStatus == 1)
                                    {

                                        if (dataInfo.trialRemainingDays <= 0)
                                        {

                                            info.AppendFormat(ResManager.LoadKDString("试用结束，如需继续使用，请联系您的服务商购买。", "00444538000014289", SubSystemType.FIN), string.Empty);
                                            break;
                                        }
                                        else if (dataInfo.status == -1)
                                        {
                                            info.AppendFormat(ResManager.LoadKDString("没有数据结果，请到“星空云服务-数据智能服务”下启用。", "00444538000013912", SubSystemType.FIN), string.Empty);
                                            break;
                                        }
                                        else if (dataInfo.status == 4 || dataInfo.status == 5)
                                        {
                                            info.AppendFormat(ResManager.LoadKDString("应用已下线，如需继续使用，请联系您的服务商开通。", "0032939000024213", SubSystemType.FIN), string.Empty);
                                            break;
                                        }
                                        else if (dataInfo.status != 3)
                                        {
                                            info.AppendFormat(ResManager.LoadKDString("数据准备中，请等待示例软件开通。", "0032939000024214", SubSystemType.FIN), string.Empty);
                                            break;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the app is neither bought nor in
                                        // trialStatus 1; the user is told to buy it or apply for a
                                        // trial.
                                        info.AppendFormat(ResManager.LoadKDString("您还未购买对应的数据智能应用，请联系您的服务商购买或前往“星空云服务-数据智能服务”菜单申请试用。", "00444538000014290", SubSystemType.FIN), string.Empty);

                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With errcode 0 and a null or empty data list, isfind stays false, but
                        // MainMsg now holds this text, so the final not-found message is not
                        // applied.
                        info.AppendFormat(ResManager.LoadKDString("数据智能服务许可校验接口返回为空。", "0032939000024216", SubSystemType.FIN), string.Empty);
                    }
                }
                else
                {
                    // A nonzero errcode appends descriptionCn after the fixed prefix. The prefix
                    // stays even if descriptionCn is null, so MainMsg is never blank on this path.
                    info.Append(
                        ResManager.LoadKDString("数据智能服务许可校验接口失败(errcode!=0)：", "00444538000013916", SubSystemType.FIN))
                        .Append(returnValue.descriptionCn);
                }

            }
            catch (Exception ex)
            {
                // This is the only place status is set. The message carries the exception text
                // plus whatever raw response was read, which is empty if DoPost itself threw. The
                // same text and exception are logged.
                licenseInfo.status = -1;
                info.Append(
                    ResManager.LoadKDString("数据智能服务许可校验接口失败：", "00444538000013917", SubSystemType.FIN) +
                            ex.Message + response);
                Logger.Error("AR", ex.Message + Environment.NewLine + response, ex);
            }
            licenseInfo.MainMsg = info.ToString();

            if (msgInfolist.Count > 0)
            {
                licenseInfo.MsgInfos = new Queue<MsgInnerInfo>(msgInfolist);
            }
            // Every path that leaves isfind false has already written MainMsg, except a non-empty
            // data list with no matching appId. A matched entry with status 3 also leaves MainMsg
            // empty but sets isfind, so it is the only way to get an empty MainMsg back.
            if (!isfind)
            {
                if (string.IsNullOrWhiteSpace(licenseInfo.MainMsg))
                {
                    licenseInfo.MainMsg = ResManager.LoadKDString("数据智能服务许可校验接口未返回应用授权信息。", "0032939000024217", SubSystemType.FIN);
                }
            }
            return licenseInfo;
        }

        public Queue<MsgInnerInfo> MsgInfos { get; set; }

        public string MainMsg { get; set; }

        public int status { get; set; }


        /// <summary>
        /// Posts the JSON body with a 60-second timeout and returns the whole response body decoded
        /// as UTF-8. Any WebException or I/O error propagates to the caller.
        /// </summary>
        private static string DoPost(string url, string postJsonData)
        {
            string returnString = null;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            //超时设置为1分钟
            request.Timeout = 60000;
            string postString = postJsonData;
            // The writer's default encoding is UTF-8. Disposing it closes the request stream,
            // which has to happen before GetResponse is called.
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(postString);
                writer.Flush();
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        returnString = reader.ReadToEnd();
                    }
                }
            }
            return returnString;
        }
    }
}
