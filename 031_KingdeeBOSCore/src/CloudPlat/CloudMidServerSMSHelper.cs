/*
 * Client for a cloud SMS gateway. It enables the service, syncs templates and signatures, sends
 * messages, creates, updates, lists, queries and deletes signatures and templates, and reports a
 * used-message count. Each public method builds a dictionary and serializes it to JSON. It
 * encrypts the JSON with KDRSAUtli under PublicPkForThrid, signs the ciphertext with
 * PrivatePkForThrid, and posts the two as the form fields content and signature. The reply
 * envelope's data.content is signature-checked first and then decrypted. Most methods then parse
 * that plaintext as CloudApiResult and treat errcode 0 as success. The class holds no fields, and
 * outcomes come back through ResultInfo.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.CloudPlatform.SMS;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Web;

namespace Kingdee.BOS.Core.CloudPlat
{
    /// <summary>
    /// Static helper with no fields of its own. Each public method makes one HTTP round trip and
    /// fills a ResultInfo in stages: first from the transport envelope, then, in most methods, from
    /// the decrypted business result. Message is rewritten at several points, with the server text,
    /// localized text, an exception message or description_cn, so callers should read it only after
    /// checking Successful.
    /// </summary>
    public class CloudMidServerSMSHelper
    {
        /// <summary>
        /// Maps a gateway error code string to a localized message through ResManager.LoadKDString,
        /// keyed by its second argument. Only the fifteen codes in the switch are known. Any other
        /// value, including null, which a C# string switch simply does not match, yields
        /// string.Empty. ChangeErroInfoToMultiLanguage reads that empty string as "no translation".
        /// </summary>
        private static string GetInterfaceErroInfo(string code)
        {
            string interfaceErrorInfo = string.Empty;
            string errCode = code;
            // Matching is exact string equality, so a code must arrive in exactly the listed form.
            // For example, "6002" matches, but "06002" or "6002 " falls through and gives the
            // empty result.
            switch (errCode)
            {
                case "6005":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("账户已禁用", "00215199030031895", SubSystemType.BASE);
                    }
                    break;
                case "6004":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("未找到相关签名", "00215199000012457", SubSystemType.BASE);
                    }
                    break;
                case "6003":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("未找到相关模版", "00215199030031897", SubSystemType.BASE);
                    }
                    break;
                case "6002":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("短信剩余数不足", "00215199030031898", SubSystemType.BASE);
                    }
                    break;
                case "6001":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("未找到配置信息", "00215199030031899", SubSystemType.BASE);
                    }
                    break;
                case "7004":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("模版和签名同时存在", "00215199030031900", SubSystemType.BASE);
                    }
                    break;
                case "7003":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("模版已存在", "00215199000012462", SubSystemType.BASE);
                    }
                    break;
                case "7002":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("签名已存在", "00215199030031902", SubSystemType.BASE);
                    }
                    break;
                case "7001":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("已启用云短信", "00215199030031903", SubSystemType.BASE);
                    }
                    break;
                case "90001":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("通用错误", "00215199030031904", SubSystemType.BASE);
                    }
                    break;
                case "90002":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("校验异常", "00215199030031905", SubSystemType.BASE);
                    }
                    break;
                case "5302":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("签名ID无效", "00215199030031906", SubSystemType.BASE);
                    }
                    break;
                case "53108":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("模板ID无效", "00215199030031907", SubSystemType.BASE);
                    }
                    break;
                case "53204":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("存在相同的模板名称", "00215199000012670", SubSystemType.BASE);
                    }
                    break;
                case "5314":
                    {
                        interfaceErrorInfo = ResManager.LoadKDString("权限不足", "00215199000012671", SubSystemType.BASE);
                    }
                    break;
            }
            return interfaceErrorInfo;
        }

        /// <summary>
        /// Replaces result.Message with localized text when result.ErrorCode is one of the codes
        /// GetInterfaceErroInfo knows, and otherwise leaves the message untouched. The
        /// envelope-failure branches call it right after they copy recJson.message into Message.
        /// Calling it before that copy would let the raw server message overwrite the translation.
        /// </summary>
        private static void ChangeErroInfoToMultiLanguage(ResultInfo result)
        {
            if (result == null)
            {
                return;
            }
            // ObjectUtils.GetString turns the code into the string form the switch compares
            // against; a numeric code 6002 becomes "6002". An empty string stops here and leaves
            // Message as it is.
            string code = ObjectUtils.GetString(result.ErrorCode);
            if (string.IsNullOrEmpty(code))
            {
                return;
            }
            string errInfo = GetInterfaceErroInfo(code);
            // An unmapped code keeps the message already stored, so server codes outside the table
            // still surface the server's own wording.
            if (!string.IsNullOrEmpty(errInfo))
            {
                result.Message = errInfo;
            }
        }

        /// <summary>
        /// 初始化云短信
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ResultInfo<string> InitCloudInfo(Dictionary<string, string> param)
        {
            // Enables cloud SMS for this client through the enableCloudMessage endpoint. This
            // method never assigns Result, so callers learn the outcome only from Successful,
            // Message and ErrorCode.
            ResultInfo<string> result = new ResultInfo<string>();
            try
            {
                // Writes the three client identifiers from PassportConst into the caller's
                // dictionary, overwriting any values already under these keys. The dictionary is
                // the caller's own instance, so it still holds these entries after the call
                // returns.
                param["sms_dev_id"] = PassportConst.CliDevID;
                param["sms_project_id"] = PassportConst.CliProjectID;
                param["sms_user_id"] = PassportConst.CliUserID;
                // The whole parameter dictionary, including the identifiers just added, is
                // serialized as one JSON object. Every key in param therefore travels to the
                // server inside the encrypted content.
                var json = KDObjectConverter.SerializeObject(param);
                // The signature covers the encrypted text, not the JSON. The content and signature
                // fields must therefore stay paired exactly as produced here; re-encrypting
                // content alone would invalidate the signature.
                var encContent = KDRSAUtli.Encrypt(json, PassportConst.PublicPkForThrid);
                var sign = KDRSAUtli.Sign(encContent, PassportConst.PrivatePkForThrid);

                // Only these two fields form the POST body; every business parameter travels
                // inside content.
                Dictionary<string, string> paramSource = new Dictionary<string, string>();
                paramSource["content"] = encContent;
                paramSource["signature"] = sign;

                // Normalizes the configured gateway base so that exactly one slash separates it
                // from LightAppManagerAPI. A base "x" becomes "x/", and "x/" stays unchanged.
                string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
                // The endpoint is base + LightAppManagerAPI + "/cloudsms/enableCloudMessage". The
                // client id and secret are placed into the query string as they are, without URL
                // encoding.
                var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/enableCloudMessage?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, PassportConst.ClientId, PassportConst.ClientSecret);
                // Blocking POST of the two form fields. A transport exception skips the rest of
                // the try and is turned into an unsuccessful result by the catch below.
                string _sResult = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //注册返回结果为加密格式，需要解密
                var recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(_sResult);
                // The envelope's success, message and errorCode are copied up front. Every later
                // exit therefore carries the server's message and code unless a branch overwrites
                // them.
                result.Successful = recJson.success;
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;

                // On an envelope that reports success, the content is accepted only after its
                // signature verifies against PublicPkForThrid. The check runs before decryption so
                // that unverified content is never decrypted.
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    // A failed check downgrades an envelope that claimed success. Successful is
                    // forced false and Message becomes the localized tampering notice, while
                    // ErrorCode keeps the value the server sent.
                    if (!isSignRes)
                    {
                        result.Successful = false;
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    var decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // On a server-side failure, the message is re-read from the envelope and
                    // passed through ChangeErroInfoToMultiLanguage, so a known code such as 7001
                    // yields localized text. The plaintext JSON request and the raw reply are
                    // logged together for diagnosis.
                    result.Successful = false;
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.InitCloudInfo KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", json, _sResult));
                }
            }
            catch (Exception e)
            {
                // Any exception becomes Successful false with the exception's own message. That
                // covers serialization, encryption and transport, or a reply whose data object is
                // missing when content is read. It is logged only when IsStartWriteDebugLog is on,
                // so with that switch off these failures leave no log entry.
                result.Successful = false;
                result.Message = e.Message;
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Error("BOS InitCloudInfo", e.Message, e);
                }
            }
            return result;
        }

        /// <summary>
        /// 同步初始化模型
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ResultInfo<string> InitCloudModelInfo(Dictionary<string, string> param)
        {
            // Same envelope and verification flow as InitCloudInfo, but against the
            // synchronTemplate endpoint. The caller's dictionary is sent untouched: no client
            // identifiers are injected, so any identifiers must already be present in param.
            ResultInfo<string> result = new ResultInfo<string>();
            try
            {
                // Serialized as given; unlike InitCloudInfo, this method does not modify param.
                var json = KDObjectConverter.SerializeObject(param);
                var encContent = KDRSAUtli.Encrypt(json, PassportConst.PublicPkForThrid);
                var sign = KDRSAUtli.Sign(encContent, PassportConst.PrivatePkForThrid);

                Dictionary<string, string> paramSource = new Dictionary<string, string>();
                paramSource["content"] = encContent;
                paramSource["signature"] = sign;

                string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
                // Posts to synchronTemplate with the client id and secret placed unencoded in the
                // query string.
                var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/synchronTemplate?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, PassportConst.ClientId, PassportConst.ClientSecret);
                string _sResult = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                var recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(_sResult);
                result.Successful = recJson.success;
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                // The envelope's own success flag decides whether verification runs. Verification
                // comes before decryption, as in InitCloudInfo, and a mismatch returns with
                // Successful false and the tampering notice.
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Successful = false;
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    var decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // The failure path localizes known codes and logs the plaintext request
                    // together with the raw reply; Result is left unset.
                    result.Successful = false;
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.InitCloudModelInfo KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", json, _sResult));
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported with their raw message and are logged only under the
                // debug-log switch.
                result.Successful = false;
                result.Message = e.Message;
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Error("BOS InitCloudModelInfo", e.Message, e);
                }
            }
            return result;
        }

        /// <summary>
        /// 同步签名
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ResultInfo<string> InitCloudSignInfo(Dictionary<string, string> param)
        {
            // Sibling of InitCloudModelInfo for the synchronSign endpoint. param is forwarded
            // unmodified, and only the envelope outcome is reported; Result is never assigned.
            ResultInfo<string> result = new ResultInfo<string>();
            try
            {
                var json = KDObjectConverter.SerializeObject(param);
                var encContent = KDRSAUtli.Encrypt(json, PassportConst.PublicPkForThrid);
                var sign = KDRSAUtli.Sign(encContent, PassportConst.PrivatePkForThrid);

                Dictionary<string, string> paramSource = new Dictionary<string, string>();
                paramSource["content"] = encContent;
                paramSource["signature"] = sign;

                string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
                // Endpoint synchronSign; the client credentials go into the query string without
                // URL encoding.
                var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/synchronSign?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, PassportConst.ClientId, PassportConst.ClientSecret);
                string _sResult = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                var recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(_sResult);
                result.Successful = recJson.success;
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // Verifies data.content against signData with the public key; a false result
                    // ends the call before any decryption.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Successful = false;
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    var decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // The server-side failure keeps the envelope's errorCode, replaces the message
                    // with localized text when the code is known, and logs request and reply.
                    result.Successful = false;
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.InitCloudSignInfo KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", json, _sResult));
                }
            }
            catch (Exception e)
            {
                // A caught exception yields Successful false with its message; logging depends on
                // IsStartWriteDebugLog.
                result.Successful = false;
                result.Message = e.Message;
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Error("BOS InitCloudSignInfo", e.Message, e);
                }
            }
            return result;
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ResultInfo<string> SendKingdeeSMS(Dictionary<string, string> param)
        {
            // Sends a message. On success the decrypted server reply is returned as Result.
            // Successful is set true only on the verified-and-decrypted path, so every other exit
            // leaves the result unsuccessful.
            ResultInfo<string> result = new ResultInfo<string>(string.Empty, (string)null, false);
            // Serialized outside the try so the catch block can include the plaintext request in
            // its log. A failure during this serialization is therefore not caught inside this
            // method.
            var json = KDObjectConverter.SerializeObject(param);
            var decContent = string.Empty;
            // Declared outside the try so the catch block can log the raw reply, or an empty
            // string if the POST never returned.
            var _sResult = string.Empty;
            try
            {
                var encContent = KDRSAUtli.Encrypt(json, PassportConst.PublicPkForThrid);
                var sign = KDRSAUtli.Sign(encContent, PassportConst.PrivatePkForThrid);

                Dictionary<string, string> paramSource = new Dictionary<string, string>();
                paramSource["content"] = encContent;
                paramSource["signature"] = sign;

                string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
                var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/sendSmsMessage?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, PassportConst.ClientId, PassportConst.ClientSecret);
                _sResult = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                var recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(_sResult);
                // Unlike the Init methods, this method does not copy Successful from the envelope;
                // only message and errorCode are taken here.
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        // A signature mismatch is marked with ErrorCode 40, distinct from the 50
                        // set for exceptions below, so callers can tell the two failure kinds
                        // apart. Successful stays false.
                        result.ErrorCode = 40;
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // The decrypted text becomes Result as it is, without being parsed as a
                    // CloudApiResult, so callers receive the server's plaintext and must interpret
                    // it themselves.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                    result.Result = decContent;
                }
                else
                {
                    // A server-reported failure keeps the envelope's message and errorCode as sent
                    // and logs the plaintext request with the raw reply.
                    result.Message = recJson.message;
                    Logger.Error("CloudMidServerSMSHelper.SendKingdeeSMS KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", json, _sResult));
                }
            }
            catch (Exception e)
            {
                // Exceptions set ErrorCode 50 and the raw exception message. They are logged every
                // time, with the plaintext request and whatever reply had arrived.
                result.Message = e.Message;
                result.ErrorCode = 50;
                Logger.Error("CloudMidServerSMSHelper.SendKingdeeSMS", string.Format("message:{0}, data:{1}, response:{2} ", e.Message, json, _sResult), e);
            }

            if (!result.Successful)
            {
                return result;
            }
            result.Result = decContent;
            return result;
        }


        #region 短信签名接口（云之家模板申请接口）

        /// <summary>
        /// 申请签名接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSSignAndModInfo> CreateSMSSign(CloudSMSCreateRequest smsInfo)
        {
            // Applies for a signature and a template together through createTemplateAndSign, in
            // two stages. The envelope stage sets Successful true only after signature check and
            // decryption. The business stage then parses the plaintext as
            // CloudApiResult<CloudSMSSignAndModInfo>, and errcode decides the final outcome.
            ResultInfo<CloudSMSSignAndModInfo> result = new ResultInfo<CloudSMSSignAndModInfo>() { Successful = false };

            // The client credentials are read once and URL-encoded into the query string when the
            // endpoint is built below.
            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            // Each identifier falls back to its PassportConst value when the request value is
            // null, empty or whitespace only. For example, sms_dev_id "  " is replaced by
            // PassportConst.CliDevID, while any other value is sent unchanged.
            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;
            var json = new Dictionary<string, string>();
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            json["identificationID"] = smsInfo.identificationID;

            // name, sign, receivePhone, approve, prod_inst_code and identificationID are copied
            // from the request without defaults.
            json["templateName"] = smsInfo.name;
            // A blank app_id falls back to the client id, the same value that goes into the query
            // string.
            json["app_id"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.app_id) ? PassportConst.ClientId : smsInfo.app_id;
            // The dictionary holds only strings, so type is converted with ObjectUtils.GetString
            // before it is stored.
            json["templateType"] = ObjectUtils.GetString(smsInfo.type);
            json["signContent"] = smsInfo.sign;
            // Blank content is replaced with the placeholder "{{.}}", so templateContent is never
            // sent blank from this method.
            json["templateContent"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.content) ? "{{.}}" : smsInfo.content;
            // limit is always the fixed string "100"; the request object offers no way to change
            // it.
            json["limit"] = "100";
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            json["approve_notify_phone"] = smsInfo.receivePhone;
            json["approve"] = smsInfo.approve;
            // prdSerialNo is converted with ObjectUtils.GetString here, whereas CreateSMSSignature
            // assigns it directly.
            json["prdSerialNo"] = ObjectUtils.GetString(smsInfo.prdSerialNo);
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            // The same envelope as everywhere in this class: encrypt the JSON with the public key,
            // then sign the ciphertext with the private key.
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            // Here the client id and secret are URL-encoded with HttpUtility.UrlEncode, so
            // characters such as "+" or "&" in them cannot split the query string.
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/createTemplateAndSign?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            // Declared before the try so the deserialization-error log in the second stage can
            // still reach the raw reply.
            var responseBody = string.Empty;

            var decContent = string.Empty;
            CloudApiResult<CloudSMSSignAndModInfo> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;

            try
            {
                // With debug logging on, this method logs the plaintext request dictionary before
                // sending. Most methods below log the encrypted form fields instead.
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Info("CreateSMSSign formData", KDObjectConverter.SerializeObject(json));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                // The envelope message and code are copied first. On the full success path Message
                // is later replaced by description_cn, while ErrorCode keeps the envelope value.
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    // A mismatch returns at once, with Successful still false from construction
                    // and the tampering notice as Message; decryption is never attempted.
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // The decrypted JSON waits in decContent for the second stage. Successful true
                    // at this point only means the envelope was valid, not that the business call
                    // succeeded.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // On a server-side failure, known codes are localized, the plaintext request
                    // and raw reply are logged, and Successful stays false so the gate after the
                    // try returns.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.CreateSMSSign KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // Any exception in the round trip is logged and reported as a localized
                // network-error line containing the exception text. A second localized line with a
                // remedy follows, and each line ends with Environment.NewLine.
                Logger.Error("CloudMidServerSMSHelper.CreateSMSSign", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Gate between the two stages: any envelope, signature or transport failure stops
            // here, so decContent is parsed only when it came from a verified and decrypted reply.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            apiResult = null;
            try
            {
                // Second stage: the plaintext is parsed into CloudApiResult, whose errcode,
                // description_cn and data drive the final result.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<CloudSMSSignAndModInfo>>(decContent);
            }
            catch (Exception e)
            {
                // A parse failure logs the raw envelope body, resets Successful to false and
                // returns a localized "cannot deserialize" message.
                Logger.Info("CloudMidServerSMSHelper.CreateSMSSign.Deserialize.Error", responseBody);
                Logger.Error("CloudMidServerSMSHelper.CreateSMSSign", e.Message, e);
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            //如果能反序列化但是apiResult结果是空的，就自己构造一个结果，返回服务意外错误
            if (apiResult == null)
            {
                // If parsing yields null without throwing, the caller gets the same message as for
                // a parse failure, so both cases look alike to callers.
                Logger.Info("BOS", "CloudMidServerSMSHelper.CreateSMSSign apiResult is null");
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 is the only success value: it sets Successful and copies data into Result.
            // Any other value, say 53204, marks failure and leaves Result unset.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // description_cn replaces Message in both branches, so on this path the final message
            // comes from the business result and not from the envelope.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 申请签名接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<SignInfo> CreateSMSSignature(CloudSMSSignRequest smsInfo)
        {
            // Applies for a signature on its own through createSmsSign. It uses the same two-stage
            // flow as CreateSMSSign and returns the parsed SignInfo as Result when errcode is 0.
            ResultInfo<SignInfo> result = new ResultInfo<SignInfo>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            // Blank identifiers fall back to the PassportConst values, exactly as in
            // CreateSMSSign.
            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;
            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            // approve, receivePhone, prod_inst_code, identificationID and the signature text are
            // copied without defaults; the signature goes out under signatureContent.
            json["approve"] = smsInfo.approve;
            json["approve_notify_phone"] = smsInfo.receivePhone;
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            json["identificationID"] = smsInfo.identificationID;

            json["signatureContent"] = smsInfo.signature;
            // prdSerialNo is stored directly into a string dictionary, so the request's property
            // must already be a string.
            json["prdSerialNo"] = smsInfo.prdSerialNo;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            // createSmsSign endpoint; the client id and secret are URL-encoded into the query
            // string.
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/createSmsSign?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var responseBody = string.Empty;

            var decContent = string.Empty;
            CloudApiResult<SignInfo> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;

            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // The debug log records the encrypted form fields rather than the plaintext
                    // dictionary.
                    Logger.Info("CreateSMSSign formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // Verification precedes decryption; a mismatch returns with Successful false
                    // and the tampering notice.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // Successful becomes true only for the envelope stage; the errcode check below
                    // can still turn it back to false.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // On a server failure, the message is localized when its code is known and the
                    // request is logged with the reply; the gate below then returns.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.CreateSMSSignature KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // An exception is logged and converted into the two-line localized network-error
                // message that embeds the exception text.
                Logger.Error("CloudMidServerSMSHelper.CreateSMSSignature", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Stops before parsing whenever the envelope stage did not succeed.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            apiResult = null;
            try
            {
                // Parses the plaintext as CloudApiResult<SignInfo>; the failure handling below
                // mirrors CreateSMSSign.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<SignInfo>>(decContent);
            }
            catch (Exception e)
            {
                // On a parse error the raw envelope body is logged, and the caller gets the
                // localized deserialization message.
                Logger.Info("CloudMidServerSMSHelper.CreateSMSSignature.Deserialize.Error", responseBody);
                Logger.Error("CloudMidServerSMSHelper.CreateSMSSignature", e.Message, e);
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            //如果能反序列化但是apiResult结果是空的，就自己构造一个结果，返回服务意外错误
            if (apiResult == null)
            {
                // A null parse result is logged and reported with the same message as a parse
                // exception.
                Logger.Info("BOS", "CloudMidServerSMSHelper.CreateSMSSignature apiResult is null");
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // Only errcode 0 puts the SignInfo into Result; other codes leave Result at its
            // default.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The business description replaces any earlier message, whether or not errcode was 0.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 更新签名接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> UpdateSMSSignature(CloudSMSSignRequest smsInfo)
        {
            // Updates an existing signature through updateSmsSign; the signature is chosen by
            // smsInfo.sid, sent as signId. When errcode is 0, the server's data string comes back
            // as Result.
            ResultInfo<string> result = new ResultInfo<string>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;
            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            // The body carries the identifiers, signature text, approve flag, signId and notify
            // phone. Unlike the create call, it does not include prod_inst_code, identificationID
            // or prdSerialNo.
            json["signatureContent"] = smsInfo.signature;
            json["approve"] = smsInfo.approve;
            // sid is forwarded without any blank check.
            json["signId"] = smsInfo.sid;
            json["approve_notify_phone"] = smsInfo.receivePhone;

            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            // updateSmsSign endpoint with URL-encoded credentials.
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/updateSmsSign?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var responseBody = string.Empty;

            var decContent = string.Empty;
            CloudApiResult<string> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;

            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // In debug mode only the encrypted envelope fields are logged.
                    Logger.Info("CloudMidServerSMSHelper.UpdateSMSSignature formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // The signature over the encrypted reply must verify before it is decrypted;
                    // otherwise the method returns with the tampering notice.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // Decrypted business JSON, parsed below once the gate confirms success.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // On a server failure, known codes are translated, the request and reply are
                    // logged, and control reaches the gate with Successful false.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.UpdateSMSSignature KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // Exception path: the error is logged and the localized network-error text with
                // the remedy line is returned.
                Logger.Error("CloudMidServerSMSHelper.UpdateSMSSignature", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Only a verified, decrypted reply proceeds to parsing.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            apiResult = null;
            try
            {
                // The business result's data is a plain string here.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<string>>(decContent);
            }
            catch (Exception e)
            {
                // A parse error logs the raw envelope body and returns the localized
                // deserialization message.
                Logger.Info("CloudMidServerSMSHelper.UpdateSMSSignature.Deserialize.Error", responseBody);
                Logger.Error("CloudMidServerSMSHelper.UpdateSMSSignature", e.Message, e);
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // A null parse result is treated like a parse failure; unlike the create methods, it
            // produces no log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 means success, and data becomes Result; any other code leaves Successful
            // false.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message ends up as the server's description_cn in both branches.
            result.Message = apiResult.description_cn;
            return result;
        }


        /// <summary>
        /// 同步签名列表接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSSignInfo>> GetSMSSignatureList(CloudSMSRequest smsInfo)
        {
            // Fetches the signature list from GetSignList and returns the parsed
            // List<CloudSMSSignInfo>, using the same envelope-then-errcode flow as the other
            // calls.
            ResultInfo<List<CloudSMSSignInfo>> result = new ResultInfo<List<CloudSMSSignInfo>>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;

            // The endpoint is built before the request body here. Neither depends on the other, so
            // the order has no effect.
            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/GetSignList?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            json["identificationID"] = smsInfo.identificationID;
            // state defaults to "0" when null or empty. Unlike the identifier fallbacks this uses
            // string.IsNullOrEmpty, so a whitespace-only state such as " " is sent as it is.
            json["state"] = string.IsNullOrEmpty(smsInfo.state) ? "0" : smsInfo.state;
            json["prdSerialNo"] = smsInfo.prdSerialNo;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            var responseBody = string.Empty;

            var decContent = string.Empty;
            CloudApiResult<List<CloudSMSSignInfo>> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;

            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // The debug log records the encrypted envelope fields.
                    Logger.Info("CloudMidServerSMSHelper.GetSMSSignatureList formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // The reply content is verified against its signature with the public key
                    // before it is decrypted with the private key.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // Failure branch: the message is localized by code and the request is logged
                    // together with the raw reply.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.GetSMSSignatureList KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                    // Returns directly instead of falling through to the gate; the outcome is the
                    // same, because Successful is still false.
                    return result;
                }
            }
            catch (Exception e)
            {
                // An exception is logged and reported as the localized network error followed by
                // the remedy line.
                Logger.Error("CloudMidServerSMSHelper.GetSMSSignatureList", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            //反序列化
            if (!result.Successful)
            {
                return result;
            }
            // Reached only after a successful envelope stage, so decContent holds verified,
            // decrypted JSON.
            apiResult = null;
            try
            {
                // The decrypted text is parsed as a list of signature records.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<List<CloudSMSSignInfo>>>(decContent);
            }
            catch (Exception e)
            {
                // On a parse failure this method logs the decrypted text rather than the raw
                // envelope, and sets the localized deserialization message.
                Logger.Info("CloudPlatHelper.GetSMSSignatureList.Deserialize.Error", decContent);
                Logger.Error("CloudPlatHelper.GetSMSSignatureList", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // A null parse result returns the same deserialization message, without logging.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 returns the parsed list as Result; any other code reports failure with
            // Result unset.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The final message is the server's Chinese description from the business result.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 同步签名状态接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSSignInfo> GetSMSSignature(CloudSMSSigleSignRequest smsInfo)
        {
            // Queries the state of one signature through GetSignMessage. The signature is chosen
            // by sid, sent as signId, and the parsed CloudSMSSignInfo is returned.
            ResultInfo<CloudSMSSignInfo> result = new ResultInfo<CloudSMSSignInfo>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;
            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            json["signId"] = smsInfo.sid;
            json["approve_notify_phone"] = smsInfo.receivePhone;
            json["identificationID"] = smsInfo.identificationID;
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            // state is forwarded without a default here, unlike the list methods, which substitute
            // "0" when it is empty.
            json["state"] = smsInfo.state;
            json["prdSerialNo"] = smsInfo.prdSerialNo;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            // GetSignMessage endpoint; the credentials are URL-encoded.
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/GetSignMessage?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var responseBody = string.Empty;

            var decContent = string.Empty;
            CloudApiResult<CloudSMSSignInfo> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;

            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // The debug log shows only the encrypted content and signature fields.
                    Logger.Info("GetSMSSignature formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // The signature check must pass before decryption; if it fails, the method
                    // returns the tampering notice with Successful false.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // The decrypted reply is kept for the parsing stage; Successful true here
                    // reflects only the envelope.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // A server failure is localized where possible and logged with the plaintext
                    // request and reply.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.GetSMSSignature KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // Exceptions become the two-line localized network-error message.
                Logger.Error("CloudMidServerSMSHelper.GetSMSSignature", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // The parsing stage runs only after a fully successful envelope stage.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            apiResult = null;
            try
            {
                // The plaintext is parsed as the result for a single signature.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<CloudSMSSignInfo>>(decContent);
            }
            catch (Exception e)
            {
                // A parse error logs the raw reply body and returns the localized deserialization
                // message.
                Logger.Info("CloudMidServerSMSHelper.GetSMSSignature.Deserialize.Error", responseBody);
                Logger.Error("CloudMidServerSMSHelper.GetSMSSignature", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // A null parse result is reported the same way as a parse error.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // Only errcode 0 fills Result with the signature record.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message is overwritten with description_cn whatever errcode was.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 获取签名审批列表
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSSignApproveInfo>> GetSMSSignApproveList(CloudSMSRequest smsInfo)
        {
            // Lists signature approval records through getSignApproveList. The body has the same
            // shape and defaults as GetSMSSignatureList, and the reply is parsed into
            // List<CloudSMSSignApproveInfo>.
            ResultInfo<List<CloudSMSSignApproveInfo>> result = new ResultInfo<List<CloudSMSSignApproveInfo>>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/getSignApproveList?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            json["identificationID"] = smsInfo.identificationID;
            // An empty or null state becomes "0", the same default as the signature list call.
            json["state"] = string.IsNullOrEmpty(smsInfo.state) ? "0" : smsInfo.state;
            json["prdSerialNo"] = smsInfo.prdSerialNo;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            var responseBody = string.Empty;

            var decContent = string.Empty;
            CloudApiResult<List<CloudSMSSignApproveInfo>> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;

            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // Debug logging records the encrypted envelope fields.
                    Logger.Info("CloudMidServerSMSHelper.GetSMSSignApproveList formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // Verification of data.content against signData gates decryption.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.GetSMSSignApproveList KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                    // A failed envelope returns right away, with the localized or server message
                    // and the envelope's code.
                    return result;
                }
            }
            catch (Exception e)
            {
                // A caught exception is logged and reported with the localized network-error and
                // remedy lines.
                Logger.Error("CloudMidServerSMSHelper.GetSMSSignApproveList", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            //反序列化
            if (!result.Successful)
            {
                return result;
            }
            // Only a verified and decrypted reply reaches this point.
            apiResult = null;
            try
            {
                // Parses the approval list from the decrypted JSON.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<List<CloudSMSSignApproveInfo>>>(decContent);
            }
            catch (Exception e)
            {
                // A parse error logs the decrypted text and returns the localized deserialization
                // message.
                Logger.Info("CloudPlatHelper.GetSMSSignApproveList.Deserialize.Error", decContent);
                Logger.Error("CloudPlatHelper.GetSMSSignApproveList", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // A null parse result returns the same message without logging.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 puts the approval list into Result; any other code leaves Result unset.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message is replaced by description_cn in both outcomes.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 删除短信签名接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> DeleteSMSSign(CloudSMSRequest smsInfo, string signID)
        {
            // Deletes a signature through deleteSmsSign. The id comes from the separate signID
            // argument; smsInfo supplies only the three identifiers.
            ResultInfo<string> result = new ResultInfo<string>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;
            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            // signID is sent without any check.
            json["signId"] = signID;

            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            // deleteSmsSign endpoint with URL-encoded credentials.
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/deleteSmsSign?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var responseBody = string.Empty;
            var decContent = string.Empty;
            CloudApiResult<string> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;

            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // With debug logging on, only the encrypted form fields are written.
                    Logger.Info("CloudMidServerSMSHelper.CreateSMSSign formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // The reply content must pass signature verification before it is decrypted.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // The decrypted JSON is parsed below; this Successful reflects the envelope
                    // only.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // On a server failure, the code is translated when known and the request and
                    // reply are logged; the gate below returns.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.DeleteSMSSign KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // An exception yields the localized network-error message with the remedy line.
                Logger.Error("CloudMidServerSMSHelper.DeleteSMSSign", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            //反序列化
            if (!result.Successful)
            {
                // Stops before parsing when the envelope stage failed.
                return result;
            }
            apiResult = null;
            try
            {
                // The business data for a delete is a plain string.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<string>>(decContent);
            }
            catch (Exception e)
            {
                // A parse error logs the raw envelope body and reports the deserialization
                // message.
                Logger.Info("CloudMidServerSMSHelper.DeleteSMSSign.Deserialize.Error", responseBody);
                Logger.Error("CloudMidServerSMSHelper.DeleteSMSSign", e.Message, e);
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // A null parse result is reported like a parse failure.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 marks the delete successful and returns data as Result.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The final message is the server's description from the business result.
            result.Message = apiResult.description_cn;
            return result;
        }


        /// <summary>
        /// 创建短信模型接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<int> CreateSMSModel(CloudSMSModelRequest smsInfo)
        {
            // Creates a template through createSmsTemplate and returns its numeric id as Result.
            // In the decrypted reply, data is an object with a mid field. It is unwrapped into a
            // CloudApiResult<int> before the usual errcode check.
            ResultInfo<int> result = new ResultInfo<int>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;
            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;

            // The type goes out twice: as "type" via ToString, and as "templateType", which
            // becomes "0" when ObjectUtils.IsNullOrEmpty reports it empty.
            json["templateName"] = smsInfo.name;
            json["app_id"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.app_id) ? PassportConst.ClientId : smsInfo.app_id;
            json["type"] = smsInfo.type.ToString();
            // sign_id is converted with ToString, so here the signature is referenced by its id,
            // whereas CreateSMSSign sends signature text.
            json["signId"] = smsInfo.sign_id.ToString();
            // Blank content becomes the "{{.}}" placeholder, as in CreateSMSSign.
            json["templateContent"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.content) ? "{{.}}" : smsInfo.content;
            json["approve_notify_phone"] = smsInfo.receivePhone;
            // limit is always sent as "100".
            json["limit"] = "100";
            json["templateType"] = ObjectUtils.IsNullOrEmpty(smsInfo.type) ? "0" : ObjectUtils.GetString(smsInfo.type);
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            json["identificationID"] = smsInfo.identificationID;
            json["prdSerialNo"] = smsInfo.prdSerialNo;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/createSmsTemplate?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var responseBody = string.Empty;

            var decContent = string.Empty;
            // tReturn receives the raw parsed reply; apiResult is the int-typed view built from
            // it.
            CloudApiResult<CreateModelResult> tReturn;
            CloudApiResult<int> apiResult;

            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Info("CloudMidServerSMSHelper.CreateSMSModel formData", KDObjectConverter.SerializeObject(paramSource));
                }
                // POST of the encrypted envelope; exceptions go to the catch below.
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                var recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                // The envelope message and code are copied first; later steps may overwrite
                // Message.
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // The signature is checked before decryption; a mismatch ends the call with
                    // the tampering notice.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // The decrypted text is held for the unwrap step; Successful true so far
                    // covers only the envelope.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // A server failure is localized and logged, and the gate below returns it.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.CreateSMSModel KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as the localized network-error message with
                // the remedy line.
                Logger.Error("CloudMidServerSMSHelper.CreateSMSModel", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Parsing happens only after a verified, decrypted reply.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            tReturn = null;
            apiResult = null;
            try
            {
                // Parsing and unwrapping share one try. If the reply parses to null or its data is
                // null, reading tReturn.data.mid throws, and the catch reports it as a
                // deserialization error. For example, data {"mid": 42} with errcode 0 ends with
                // Result 42.
                tReturn = KDObjectConverter.DeserializeObject<CloudApiResult<CreateModelResult>>(decContent);
                // apiResult is always constructed on this path, so no null check is needed before
                // errcode is read.
                apiResult = new CloudApiResult<int>();
                apiResult.errcode = tReturn.errcode;
                apiResult.description_cn = tReturn.description_cn;
                apiResult.data = tReturn.data.mid;
            }
            catch (Exception e)
            {
                // A failure here logs the decrypted text and returns the localized deserialization
                // message.
                Logger.Info("CloudMidServerSMSHelper.CreateSMSModel.Deserialize.Error", decContent);
                Logger.Error("CloudMidServerSMSHelper.CreateSMSModel", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // errcode 0 makes the extracted mid the Result; any other code leaves Successful
            // false.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message becomes the server's description_cn regardless of errcode.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 更新短信模型接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> UpdateSMSModel(CloudSMSModelRequest smsInfo)
        {
            // Updates an existing template through updateSmsTemplate; the template is chosen by
            // smscode, sent as templateId. When errcode is 0, the server's data string is returned
            // as Result.
            ResultInfo<string> result = new ResultInfo<string>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;
            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            // Several keys differ in case from CreateSMSModel, for example "TemplateName" here
            // against "templateName" there. They are distinct dictionary keys and are serialized
            // exactly as written.
            json["TemplateName"] = smsInfo.name;
            json["app_id"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.app_id) ? PassportConst.ClientId : smsInfo.app_id;
            json["type"] = smsInfo.type.ToString();
            json["signId"] = smsInfo.sign_id.ToString();
            // Content goes out twice. "content" gets the "{{.}}" placeholder when blank, while
            // "TemplateContent" a few lines below carries smsInfo.content unchanged, blank or not.
            json["content"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.content) ? "{{.}}" : smsInfo.content;
            // smscode selects the template to update and is sent without a blank check; no
            // prod_inst_code, identificationID or prdSerialNo is included.
            json["templateId"] = smsInfo.smscode;
            json["approve_notify_phone"] = smsInfo.receivePhone;
            json["limit"] = "100";
            json["TemplateType"] = ObjectUtils.IsNullOrEmpty(smsInfo.type) ? "0" : ObjectUtils.GetString(smsInfo.type);
            json["TemplateContent"] = smsInfo.content;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/updateSmsTemplate?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var responseBody = string.Empty;
            var decContent = string.Empty;

            CloudApiResult<string> apiResult;
            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // The debug log holds only the encrypted envelope fields.
                    Logger.Info("UpdateSMSModel formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                var recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // Verification must succeed before the content is decrypted; otherwise the
                    // method returns with the tampering notice.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // The decrypted JSON is parsed after the gate; Successful is provisional until
                    // errcode is read.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // A server failure is translated by code and logged with the plaintext request
                    // and reply.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.UpdateSMSModel KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // An exception is converted into the localized network-error text plus the remedy
                // line.
                Logger.Error("CloudMidServerSMSHelper.UpdateSMSModel", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Any failure so far ends the call before parsing.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            apiResult = null;
            try
            {
                // The business data for an update is a plain string.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<string>>(decContent);
            }
            catch (Exception e)
            {
                // A parse error logs the raw envelope body and returns the localized
                // deserialization message.
                Logger.Info("CloudMidServerSMSHelper.UpdateSMSModel.Deserialize.Error", responseBody);
                Logger.Error("CloudMidServerSMSHelper.UpdateSMSModel", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // A null parse result produces the same message as a parse error.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // Only errcode 0 counts as success and copies data into Result.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // description_cn replaces Message in both branches.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 删除短信模型API
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> DeleteSMSModel(CloudSMSRequest smsInfo, string modelID)
        {
            // Deletes a template through deleteSmsTemplate, using the modelID argument as
            // templateId; smsInfo supplies only the three identifiers.
            ResultInfo<string> result = new ResultInfo<string>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/deleteSmsTemplate?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            // modelID is sent without any check.
            json["templateId"] = modelID;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var encContenRequest = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(encContenRequest, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = encContenRequest;
            paramSource["signature"] = sign;

            // _sResult plays the role that responseBody plays in the other methods: the raw reply,
            // kept for the failure log.
            var _sResult = string.Empty;
            var decContent = string.Empty;
            CloudApiResult<string> apiResult;
            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // Debug logging writes the encrypted form fields.
                    Logger.Info("DeleteSMSModel formData", KDObjectConverter.SerializeObject(paramSource));
                }
                _sResult = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                var recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(_sResult);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // The content signature is checked before decryption; a mismatch returns the
                    // tampering notice.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // Decryption succeeded; only the envelope stage is complete at this point.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.DeleteSMSModel KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, _sResult));
                    // A failed envelope returns at once with the localized or server message.
                    return result;
                }
            }
            catch (Exception e)
            {
                // An exception is logged and reported with the two localized lines.
                Logger.Error("CloudMidServerSMSHelper.DeleteSMSModel", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // A failed envelope or exception never reaches parsing.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            apiResult = null;
            try
            {
                // The plaintext is parsed; its data is a string.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<string>>(decContent);
            }
            catch (Exception e)
            {
                // A parse failure logs the decrypted text and returns the localized
                // deserialization message.
                Logger.Info("CloudMidServerSMSHelper.DeleteSMSModel.Deserialize.Error", decContent);
                Logger.Error("CloudMidServerSMSHelper.DeleteSMSModel", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // A null parse result is treated as a deserialization failure.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 confirms the delete and returns data; anything else reports failure.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The final message is taken from description_cn.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 获取短信模型状态接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSModelInfo> GetSMSModel(CloudSMSSigleModelRequest smsInfo)
        {
            // Queries one template's state through getTemplateMessage; the template is chosen by
            // smscode, and the parsed CloudSMSModelInfo is returned.
            ResultInfo<CloudSMSModelInfo> result = new ResultInfo<CloudSMSModelInfo>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/getTemplateMessage?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            json["identificationID"] = smsInfo.identificationID;
            json["templateId"] = smsInfo.smscode;
            json["prdSerialNo"] = smsInfo.prdSerialNo;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;
            var responseBody = string.Empty;
            var decContent = string.Empty;
            CloudApiResult<CloudSMSModelInfo> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;
            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Info("CloudMidServerSMSHelper.GetSMSModel formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                // Unlike its siblings, this method copies message and errorCode from the envelope
                // only on failure. On the success path, Message is untouched until description_cn
                // is assigned, and ErrorCode is never set from the envelope.
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // Decrypts reContent, the same data.content string that was just verified.
                    decContent = KDRSAUtli.Decrypt(reContent, PassportConst.PrivatePkForThrid);
                    result.Successful = true;
                }
                else
                {
                    // Failure branch: the envelope message and code are copied here, then
                    // translated when the code is known, and the request is logged with the reply.
                    result.Message = recJson.message;
                    result.ErrorCode = recJson.errorCode;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.GetSMSModel KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // An exception becomes the localized network-error message with the remedy line.
                Logger.Error("CloudMidServerSMSHelper.GetSMSModel", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Parsing runs only after a verified and decrypted reply.
            if (!result.Successful)
            {
                return result;
            }
            //反序列化
            apiResult = null;
            try
            {
                // Parses the single template record from the decrypted JSON.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<CloudSMSModelInfo>>(decContent);
            }
            catch (Exception e)
            {
                // A parse error logs the raw envelope body and returns the localized
                // deserialization message.
                Logger.Info("CloudMidServerSMSHelper.GetSMSModel.Deserialize.Error", responseBody);
                Logger.Error("CloudMidServerSMSHelper.GetSMSModel", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // A null parse result returns the same message.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 puts the template record into Result; any other code leaves Result unset.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message becomes the server's description in both outcomes.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 获取短信模型列表接口
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSModelInfo>> GetSMSModelList(CloudSMSRequest smsInfo)
        {
            // Lists templates through getTemplateList and returns the parsed
            // List<CloudSMSModelInfo>. The body holds the identifiers plus prod_inst_code,
            // identificationID and prdSerialNo, with no state filter.
            ResultInfo<List<CloudSMSModelInfo>> result = new ResultInfo<List<CloudSMSModelInfo>>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/getTemplateList?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            json["identificationID"] = smsInfo.identificationID;
            json["prdSerialNo"] = smsInfo.prdSerialNo;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            var responseBody = string.Empty;

            var decContent = string.Empty;
            CloudApiResult<List<CloudSMSModelInfo>> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;
            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // Only the encrypted envelope fields are logged in debug mode.
                    Logger.Info("GetSMSModelList formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);
                // The envelope is parsed straight after the POST; the rest of the flow matches the
                // other list calls.
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // The signature over content is verified before decryption; a mismatch returns
                    // the tampering notice.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // The decrypted list JSON waits for the gate below.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // A server failure is localized and logged, and falls through to the gate with
                    // Successful false.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.GetSMSModelList KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // An exception is logged and reported with the localized network-error and remedy
                // lines.
                Logger.Error("CloudMidServerSMSHelper.GetSMSModelList", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Stops before parsing when the envelope stage failed.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            apiResult = null;
            try
            {
                // Parses the template list.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<List<CloudSMSModelInfo>>>(decContent);
            }
            catch (Exception e)
            {
                // A parse error logs the decrypted text and returns the localized deserialization
                // message.
                Logger.Info("CloudMidServerSMSHelper.GetSMSModelList.Deserialize.Error", decContent);
                Logger.Error("CloudMidServerSMSHelper.GetSMSModelList", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // A null parse result is reported like a parse failure.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 returns the list as Result; any other code marks failure.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message is replaced by description_cn.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 同步模型审批列表，用户短信模型失败再测试和审批
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSModelApproveInfo>> GetSMSModelApproveList(CloudSMSRequest smsInfo)
        {
            // Lists template approval records through getTemplateApproveList and returns the
            // parsed List<CloudSMSModelApproveInfo>.
            ResultInfo<List<CloudSMSModelApproveInfo>> result = new ResultInfo<List<CloudSMSModelApproveInfo>>() { Successful = false };

            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;

            var smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? PassportConst.CliDevID : smsInfo.sms_dev_id;
            var smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? PassportConst.CliProjectID : smsInfo.sms_project_id;
            var smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? PassportConst.CliUserID : smsInfo.sms_user_id;

            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/getTemplateApproveList?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            var json = new Dictionary<string, string>();
            json["sms_dev_id"] = smsDevID;
            json["sms_project_id"] = smsProjectID;
            json["sms_user_id"] = smsUserID;
            json["prod_inst_code"] = smsInfo.prod_inst_code;
            json["identificationID"] = smsInfo.identificationID;
            // state defaults to "1" here. A caller that leaves state empty therefore sends "1" to
            // this endpoint but "0" from GetSMSSignatureList and GetSMSSignApproveList.
            json["state"] = string.IsNullOrEmpty(smsInfo.state) ? "1" : smsInfo.state;
            json["prdSerialNo"] = smsInfo.prdSerialNo;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            var responseBody = string.Empty;

            var decContent = string.Empty;
            CloudApiResult<List<CloudSMSModelApproveInfo>> apiResult;
            XTResultData<LightAppLicInfo<string>> recJson;

            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // The debug log records the encrypted envelope fields.
                    Logger.Info("GetSMSModelApproveList formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // Verification of content against signData comes before decryption.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    // Decrypted JSON for the approval list; Successful covers only the envelope so
                    // far.
                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    result.Successful = true;
                }
                else
                {
                    // A server failure is translated by code and logged with the plaintext request
                    // and raw reply.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    Logger.Error("CloudMidServerSMSHelper.GetSMSModelList KDHttpUtility.RequestUtility.HttpPost error", string.Format("data:{0}, response:{1}", jsonRequest, responseBody));
                }
            }
            catch (Exception e)
            {
                // An exception becomes the two-line localized network-error message.
                Logger.Error("CloudMidServerSMSHelper.GetSMSModelApproveList", e.Message, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Any earlier failure returns here without parsing.
            if (!result.Successful)
            {
                return result;
            }

            //反序列化
            apiResult = null;
            try
            {
                // Parses the template approval list.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<List<CloudSMSModelApproveInfo>>>(decContent);
            }
            catch (Exception e)
            {
                // A parse error logs the raw envelope body and returns the localized
                // deserialization message.
                Logger.Info("CloudMidServerSMSHelper.GetSMSModelApproveList.Deserialize.Error", responseBody);
                Logger.Error("CloudMidServerSMSHelper.GetSMSModelApproveList", e.Message, e);
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                result.Successful = false;
                return result;
            }

            // A null parse result yields the same message.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问金蝶云网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.BASE);
                return result;
            }

            // errcode 0 puts the list into Result; any other code leaves Successful false.
            var errcode = apiResult.errcode;
            if (errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The final message is the server's description_cn.
            result.Message = apiResult.description_cn;
            return result;
        }

        /// <summary>
        /// 同步短信发送数到中间服务器
        /// </summary>
        /// <param name="syncInfo"></param>
        /// <returns></returns>
        public static ResultInfo<object> SyncInitValueToMidServer(CloudSmsSyncInitValueInfo syncInfo)
        {
            // Reports a used-message count through synchronSmsSendCount. Only the envelope stage
            // runs: the reply is verified and decrypted, but the plaintext is not parsed. Success
            // therefore means the envelope reported success and its signature verified, and Result
            // is never assigned here.
            var result = new ResultInfo<object>("", null, false);
            var clientID = PassportConst.ClientId;
            var clientSecret = PassportConst.ClientSecret;


            string _sPlatformURL = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var _AddLocalRegConfigurl = string.Format("{0}{1}/cloudsms/synchronSmsSendCount?client_id={2}&client_secret={3}", _sPlatformURL, KDConfiguration.Current.LightAppManagerAPI, HttpUtility.UrlEncode(clientID), HttpUtility.UrlEncode(clientSecret));

            // Uses a Dictionary<string, object>, so useSmsCount and the other fields are
            // serialized with their own types instead of being turned into strings as in the other
            // methods.
            Dictionary<string, object> json = new Dictionary<string, object>();
            // The body carries only these seven fields; none of the sms_dev_id, sms_project_id or
            // sms_user_id identifiers is sent.
            json["prod_inst_code"] = syncInfo.prod_inst_code;
            json["identificationID"] = syncInfo.identificationID;
            json["prdSerialNo"] = syncInfo.prdSerialNo;

            json["useSmsCount"] = syncInfo.useSmsCount;
            json["customerName"] = syncInfo.customerName;
            json["dataCenterId"] = syncInfo.dataCenterId;
            json["url"] = syncInfo.url;
            var jsonRequest = KDObjectConverter.SerializeObject(json);
            var contenEnc = KDRSAUtli.Encrypt(jsonRequest, PassportConst.PublicPkForThrid);
            var sign = KDRSAUtli.Sign(contenEnc, PassportConst.PrivatePkForThrid);

            Dictionary<string, string> paramSource = new Dictionary<string, string>();
            paramSource["content"] = contenEnc;
            paramSource["signature"] = sign;

            var responseBody = string.Empty;
            var decContent = string.Empty;
            try
            {
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    // The debug log writes the encrypted envelope fields.
                    Logger.Info("SyncInitValueToMidServer formData", KDObjectConverter.SerializeObject(paramSource));
                }
                responseBody = KDHttpUtility.RequestUtility.HttpPost(_AddLocalRegConfigurl, paramSource, 30000);

                //，注册返回结果为加密格式，需要解密
                var recJson = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(responseBody);
                result.Message = recJson.message;
                result.ErrorCode = recJson.errorCode;
                if (recJson.success)
                {
                    //验签
                    var reContent = recJson.data.content;
                    // The reply content must verify against its signature; a mismatch returns with
                    // Successful still false and the tampering notice.
                    var isSignRes = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, reContent, recJson.data.signData);
                    if (!isSignRes)
                    {
                        result.Message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BASE);
                        return result;
                    }

                    decContent = KDRSAUtli.Decrypt(recJson.data.content, PassportConst.PrivatePkForThrid);

                    // Successful true here is the final outcome; the tail of the method only
                    // confirms it.
                    result.Successful = true;
                }
                else
                {
                    // On a server failure, the code is localized when known. The sync info is
                    // serialized with Util.JsonUtil and logged with the raw reply under the "BAS"
                    // tag, and Successful is set false explicitly.
                    result.Message = recJson.message;
                    ChangeErroInfoToMultiLanguage(result);
                    var logMsg = $"CloudMidServerSMSHelper.SyncInitValueToMidServer, {Util.JsonUtil.Serialize(syncInfo, true)}, {responseBody} ";
                    Logger.Error("BAS", logMsg);
                    result.Successful = false;
                }
            }
            catch (Exception e)
            {
                // The exception log includes the serialized sync info but not the reply; the
                // caller gets the localized network-error and remedy lines.
                var logMsg = $"CloudMidServerSMSHelper.SyncInitValueToMidServer, {Util.JsonUtil.Serialize(syncInfo, true)}";
                Logger.Error("CloudMidServerSMSHelper.SyncInitValueToMidServer", logMsg, e);
                result.Message = string.Format(ResManager.LoadKDString("访问金蝶云网络期间发生错误，详细错误：{0}。", "00215199000005233", SubSystemType.BASE), e.Message) + Environment.NewLine;
                result.Message = result.Message + ResManager.LoadKDString("解决方案：开通ERP服务器访问金蝶云服务（api.kingdee.com）的连接。", "002024030035268", SubSystemType.BASE) + Environment.NewLine;
            }

            // Any failure returns as it is; the lines after this only repeat success.
            if (!result.Successful)
            {
                return result;
            }

            result.Successful = true;
            return result;
        }

        /// <summary>
        /// Shape of the data object in the decrypted createSmsTemplate reply. Only its mid value is
        /// kept, and it becomes CreateSMSModel's Result.
        /// </summary>
        private class CreateModelResult
        {
            /// <summary>
            /// Template id in the reply; as an int it cannot be null, unlike the data object that
            /// holds it.
            /// </summary>
            public int mid { get; set; }
        }
        #endregion
    }
}
