/*
 * Sends an email through the Microsoft Graph sendMail endpoint, authorised by an OAuth
 * client-credentials access token. SendEmail checks the OAuth settings and reuses a token from the
 * static per-tenant cache while it is unexpired; otherwise it calls GetAccessToken. It then builds
 * the JSON request with the message (subject, body, recipients and base64 file attachments) and
 * the saveToSentItems flag, and posts it through OAuthRequestHelper. If that post throws, it logs
 * the error, fetches a fresh token and posts the same JSON once more. Both the send and token
 * endpoints, the scope and the grant type can be overridden by the configured MicrosoftGraphParams
 * tuple.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mail.OAuth;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace Kingdee.BOS.Mail.OAuth
{
    /// <summary>
    /// 邮件OAuth帮助类
    /// </summary>
    public class EmailOAuthUtils
    {
        /// <summary>
        /// Token cache keyed by tenant id, with each value pairing a local expiry time and its
        /// access token. The field is static, so every call in the process shares it. Only
        /// GetAccessToken writes to it, and only when expires_in converts to a positive integer.
        /// </summary>
        private static ConcurrentDictionary<string, Tuple<DateTime, string>> DicTenantIdExpireToken = new ConcurrentDictionary<string, Tuple<DateTime, string>>();

        /// <summary>
        /// EWS方式发送邮件
        /// </summary>
        /// <param name="info"></param>
        public static void SendEmail(EmailMessageInfo info)
        {
            // EmailMessageInfo's constructor creates an EmailOAuth instance, so this is null only
            // when a caller has replaced that default with null.
            if (info.OAuthInfo == null)
            {
                throw new KDException("EmailOAuthUtils-SendEmail", ResManager.LoadKDString("现代认证方式配置信息不能为空。", "00215190000010261", SubSystemType.BOS));
            }
            // 获取accessToken
            var accessToken = string.Empty;
            var oAuthInfo = info.OAuthInfo;
            // 参数元组：Item1：发送邮件地址的前缀；Item2：发送邮件的完整地址；Item3：获取令牌地址的前缀；Item4：获取令牌的完整地址；Item5：获取令牌时使用的scope；Item6：获取令牌时使用的grant_type。
            var tupleParams = KDConfiguration.Current.MicrosoftGraphParams;
            Tuple<DateTime, string> oTuple;
            // A cached token is used only while its expiry is later than DateTime.Now. An expired
            // entry stays in the dictionary until GetAccessToken overwrites it.
            if (DicTenantIdExpireToken.ContainsKey(oAuthInfo.TenantId))
            {
                oTuple = DicTenantIdExpireToken[oAuthInfo.TenantId];
                if (oTuple.Item1 > DateTime.Now)
                    accessToken = oTuple.Item2;

            }

            // Reached both when the tenant has no cache entry and when its entry has expired.
            if (accessToken == string.Empty)
                accessToken = GetAccessToken(info.OAuthInfo, tupleParams);
            var jsonParams = new JSONObject();

            // message
            var messageJson = new JSONObject();

            jsonParams.Add("message", messageJson);
            // Tells Graph whether to keep a copy of the message in the sender's Sent Items folder.
            if (info.OAuthInfo.IsSaveEmail) // 发件箱里保存
            {
                jsonParams.Add("saveToSentItems", "true");
            }
            else
            {
                jsonParams.Add("saveToSentItems", "false");
            }
 

            // 1.主题
            messageJson.Add("subject", info.Subject);

            // 2.内容
            var bodyJson = new JSONObject();
            messageJson.Add("body", bodyJson);
            // The contentType value sets how Graph treats content. IsBodyHtml defaults to true in
            // EmailMessageInfo.
            if (info.IsBodyHtml)
            {
                bodyJson.Add("contentType", "Html");
            }
            else
            {
                bodyJson.Add("contentType", "Text");
            }
            bodyJson.Add("content", info.Body);

            // In normal mode, To, Cc and BCC each become their own array of
            // {"emailAddress":{"address":...}} entries, and an empty list leaves its key out of
            // the message.
            if (!info.IsMailBCC)
            {
                // 3.收件人
                if (!ListUtils.IsEmpty(info.To))
                {
                    var toList = new JSONArray();
                    messageJson.Add("toRecipients", toList);
                    foreach (var item in info.To)
                    {
                        var toJS = new JSONObject();
                        toList.Add(toJS);
                        var senderEmailAddJS = new JSONObject();
                        toJS.Add("emailAddress", senderEmailAddJS);
                        senderEmailAddJS.Add("address", item);
                    }
                }

                // 4.抄送人
                if (!ListUtils.IsEmpty(info.Cc))
                {
                    var toList = new JSONArray();
                    messageJson.Add("ccRecipients", toList);
                    foreach (var item in info.Cc)
                    {
                        var toJS = new JSONObject();
                        toList.Add(toJS);
                        var senderEmailAddJS = new JSONObject();
                        toJS.Add("emailAddress", senderEmailAddJS);
                        senderEmailAddJS.Add("address", item);
                    }
                }

                // 5.密送人
                if (!ListUtils.IsEmpty(info.BCC))
                {
                    var toList = new JSONArray();
                    messageJson.Add("bccRecipients", toList);                    
                    foreach (var item in info.BCC)
                    {
                        var toJS = new JSONObject();
                        var senderEmailAddJS = new JSONObject();
                        toList.Add(toJS);
                        toJS.Add("emailAddress", senderEmailAddJS);
                        senderEmailAddJS.Add("address", item);
                    }
                }
            }
            else
            {
                // 当BCC密送时，将收件人\抄送\密送收件人全部加入密送收件人列表
                var bccList = new List<string>();
                bccList.AddRange(info.To);
                bccList.AddRange(info.Cc);
                bccList.AddRange(info.BCC);
                var toList = new JSONArray();
                messageJson.Add("bccRecipients", toList);
                foreach (var item in bccList)
                {
                    var toJS = new JSONObject();
                    var senderEmailAddJS = new JSONObject();
                    toList.Add(toJS);
                    toJS.Add("emailAddress", senderEmailAddJS);
                    senderEmailAddJS.Add("address", item);
                }
            }

            // 6.附件
            var attachmentsJson = new JSONArray();
            // The attachments array is added even when it is empty, so the message carries the key
            // in every case.
            messageJson.Add("attachments", attachmentsJson);

            if (!ListUtils.IsEmpty(info.Attachments))
            {
                // Each file is read fully into memory and base64-encoded. Only the file name,
                // without its directory, is sent as name, and the MIME type is looked up from that
                // name.
                foreach (var filePath in info.Attachments)
                {
                    var file = new FileInfo(filePath);
                    var fileName = file.Name;
                    var contentType = MimeMappingUtils.GetMimeMapping(fileName);
                    var bytes = File.ReadAllBytes(filePath);
                    var content = Convert.ToBase64String(bytes);
                    // 组织Json格式
                    var fileJson = new JSONObject();
                    fileJson.Add("@odata.type", "#microsoft.graph.fileAttachment");
                    fileJson.Add("name", fileName);
                    fileJson.Add("contentType", contentType);
                    fileJson.Add("contentBytes", content);
                    attachmentsJson.Add(fileJson);
                }
            }
            if (!ListUtils.IsEmpty(info.AttachmentStream))
            {
                foreach (var item in info.AttachmentStream)
                {
                    var fileName = item.Key;
                    var contentType = MimeMappingUtils.GetMimeMapping(fileName);
                    var bytes = new byte[] { };
                    // The using block disposes the caller's stream after copying it, so those
                    // streams cannot be reused once SendEmail has run. CopyTo reads from the
                    // stream's current position.
                    using (var sr = item.Value)
                    using (var ms = new MemoryStream())
                    {
                        sr.CopyTo(ms);
                        bytes = ms.ToArray();
                    }
                    // 组织Json格式
                    var content1 = Convert.ToBase64String(bytes);
                    var fileJson = new JSONObject();
                    fileJson.Add("@odata.type", "#microsoft.graph.fileAttachment");
                    fileJson.Add("name", fileName);
                    fileJson.Add("contentType", contentType);
                    fileJson.Add("contentBytes", content1);
                    attachmentsJson.Add(fileJson);
                }
            }

            try
            {
                // 获取v1地址
                var url = $"https://graph.microsoft.com/v1.0/users/{oAuthInfo.AZureID}/sendMail";
                if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tupleParams.Item2))
                    url = tupleParams.Item2;
                else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tupleParams.Item1))
                    url = $"{tupleParams.Item1}/v1.0/users/{oAuthInfo.AZureID}/sendMail";
                OAuthRequestHelper.SendEmailRequest(url, jsonParams.ToString(), accessToken);
            }
            catch (Exception ex)
            {
                // accessToken 可能会过期 再请求一次试试看
                Logger.Error("OAuthRequestHelper->SendEmail", ex.Message, ex);
                // The retry ignores the cache and requests a new token, rebuilds the same URL and
                // resends the same JSON. A second failure propagates to the caller.
                accessToken = GetAccessToken(info.OAuthInfo, tupleParams);
                var url = $"https://graph.microsoft.com/v1.0/users/{oAuthInfo.AZureID}/sendMail";
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tupleParams.Item2))
                    url = tupleParams.Item2;
                else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tupleParams.Item1))
                    url = $"{tupleParams.Item1}/v1.0/users/{oAuthInfo.AZureID}/sendMail";
                OAuthRequestHelper.SendEmailRequest(url, jsonParams.ToString(), accessToken);
            }
        }

        /// <summary>
        /// 获取accessToken
        /// </summary>
        /// <param name="oAuthInfo"></param>
        /// <param name="tupleParams">Microsoft Graph接口参数</param>
        /// <returns></returns>
        private static string GetAccessToken(EmailOAuth oAuthInfo, Tuple<string, string, string, string, string, string> tupleParams)
        {
            var paramDic = new Dictionary<string, string>();
            paramDic["client_id"] = oAuthInfo.AppClientId;
            // The stored secret passes through ConfidentialDataSecurityUtil.DoProclaimText before
            // it is form-encoded.
            paramDic["client_secret"] = ConfidentialDataSecurityUtil.DoProclaimText(oAuthInfo.ClientSecret);

            paramDic["scope"] = "https://graph.microsoft.com/.default";
            if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tupleParams.Item5))
                paramDic["scope"] = tupleParams.Item5;

            paramDic["grant_type"] = "client_credentials";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tupleParams.Item6))
                paramDic["grant_type"] = tupleParams.Item6;

            //获取access_token
            var sb = new System.Text.StringBuilder();
            // Each value is URL-encoded and the pairs are joined as key=value&, then the trailing
            // '&' is trimmed, giving a body such as
            // client_id=a&client_secret=b&scope=...&grant_type=client_credentials.
            foreach (var item in paramDic)
            {
                sb.Append(string.Format("{0}={1}&", item.Key, System.Web.HttpUtility.UrlEncode(item.Value)));
            }
            var sbParams = sb.ToString().Trim(new char[] { '&' });
            // 获取v1地址
            var url = $"https://login.microsoftonline.com/{oAuthInfo.TenantId}/oauth2/v2.0/token";
            // Same precedence as the send URL: the full token URL in Item4, else Item3 +
            // "/{TenantId}/oauth2/v2.0/token", else the login.microsoftonline.com default.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tupleParams.Item4))
                url = tupleParams.Item4;
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tupleParams.Item3))
                url = $"{tupleParams.Item3}/{oAuthInfo.TenantId}/oauth2/v2.0/token";
            string jsonContent = OAuthRequestHelper.SendTokenRequest(url, sbParams);  
            // The timestamp is taken after the response arrives, so expiry counts from receipt.
            // For example, receipt at 10:00:00 with expires_in 3599 caches the token until
            // 10:59:59.
            var token = DateTime.Now;
            var res = KDObjectConverter.DeserializeObject<Dictionary<string, string>>(jsonContent);                
            // A response without access_token throws with the raw response text in the message,
            // and nothing is cached.
            if (!res.TryGetValue("access_token", out var accessToken))
            {
                var message = string.Format(ResManager.LoadKDString("输入的参数有误，未取到令牌，返回的结果为：{0}", "00215190000007492", SubSystemType.BOS), (object)jsonContent);
                throw new KDException("GetAccessToken", message);
            }
            // If expires_in is absent or converts to zero or less, the token is returned but not
            // cached, so the next send requests a new one.
            res.TryGetValue("expires_in", out string expires_in);
            var expires_inInt = ObjectUtils.Object2Int(expires_in);
            if (expires_inInt > 0)
            {
                var timeExpire = token.AddSeconds(expires_inInt);
                var oTuple = Tuple.Create(timeExpire, accessToken);
                DicTenantIdExpireToken[oAuthInfo.TenantId] = oTuple;
            }
            return accessToken;
        }
    }
}
