/*
 * Wraps a remote SMS service's signature and template endpoints as static calls that each return a
 * ResultInfo instead of throwing on service errors. Every method follows one path: blank
 * developer, project and user IDs are replaced by PassportConst defaults, the endpoint path gets
 * the URL-encoded client ID and secret, and the path is appended to
 * KDConfiguration.Current.MCloudOpenAPI. Create and update calls POST a form dictionary, while
 * reads and deletes put their values in a GET query string. The reply is deserialized into
 * CloudApiResult<T>; errcode 0 copies data into Result, and description_cn becomes Message either
 * way. No state is kept between calls, so they can be made in any order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Resource;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.Util;
using Kingdee.BOS.BusinessEntity.CloudPlatform.SMS;
using System.Web;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.CloudPlat
{
    /// <summary>
    /// 云创建短信签名，创建短信模板。
    /// </summary>
    public class CloudPlatSMSHelper
    {
        #region SMS

        /// <summary>
        /// 创建完整短信签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSSignAndModInfo> CreateSMSSign(CloudSMSCreateRequest smsInfo)
        {
            // The result object is created first so that every early return below can hand back a
            // message. On the network-failure path only Message is assigned, so Successful keeps
            // whatever default ResultInfo gives it.
            ResultInfo<CloudSMSSignAndModInfo> result = new ResultInfo<CloudSMSSignAndModInfo>();

            // The client ID and secret come from constants, not from the request, so every call
            // through this class runs under the same client credentials whatever the caller passes
            // in smsInfo.
            string clientId =Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            // Whitespace-only input counts as missing: an sms_dev_id of "  " is replaced by
            // CliDevID, just as null or "" would be. The next two lines apply the same rule to
            // project and user IDs. Reading smsInfo's members here means a null smsInfo throws a
            // NullReferenceException before any try block, so callers must pass a non-null
            // request.
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id; 
            // UrlEncode escapes reserved characters so the secret cannot split the query string; a
            // secret containing "a&b" is sent as "a%26b". The remaining fields travel in the POST
            // body, not in this query.
            string controllerAction = string.Format("msgsrv/sms/create?client_id={0}&client_secret={1}", HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret));
            // Fields are set through the indexer, so assigning a key twice keeps the last value
            // rather than throwing as Add would; the key names must match the field names the
            // endpoint reads.
            Dictionary<string, string> requestFormData = new Dictionary<string, string>() ;
            requestFormData["sms_dev_id"] = smsDevID;
            requestFormData["sms_project_id"] = smsProjectID;
            requestFormData["sms_user_id"] = smsUserID;
            // Sign, approve and name are copied as given, with no fallback, so a null or blank
            // value reaches the service as it is and any rejection comes back through errcode and
            // description_cn.
            requestFormData["sign"] = smsInfo.sign;
            requestFormData["approve"] = smsInfo.approve;
            requestFormData["name"] = smsInfo.name;
            // A blank app_id falls back to ClientId, the same value already sent as client_id in
            // the query string.
            requestFormData["app_id"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.app_id)? Const.PassportConst.ClientId: smsInfo.app_id;
            requestFormData["type"] = smsInfo.type.ToString();
            // When the caller gives no content, the literal "{{.}}" is sent in its place, so the
            // content field is never posted empty.
            requestFormData["content"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.content)? "{{.}}": smsInfo.content;
            // The caller's receivePhone is posted under the key approve_notify_phone; the property
            // name and the form key differ, so renaming either side must keep this mapping.
            requestFormData["approve_notify_phone"] = smsInfo.receivePhone;
            // The limit field is always "100" here; nothing in the request can change it.
            requestFormData["limit"] = "100";
            // The endpoint URL is plain string concatenation, so MCloudOpenAPI must end with "/"
            // for "msgsrv/..." to become its own path segment; no separator is added.
            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // The form data is serialized for logging only when debug logging is switched on
                // in the configuration, so normal runs skip the serialization cost.
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Info("CreateSMSSign formData", KDObjectConverter.SerializeObject(requestFormData));
                }

                // The POST passes 30000 as its timeout argument, ten times the 3000 that the GET
                // methods in this class use. The raw reply body is kept in data for the parsing
                // step below.
                data = RequestUtility.HttpPost(url, requestFormData,30000);

            }
            catch (Exception ex)
            {
                // Any exception from building the log entry or from the POST lands here. The error
                // is logged with its stack, and the user-facing message combines the exception
                // text with a second localized hint line, each ending in a newline.
                Logger.Error("CloudPlatHelper.CreateSMS", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }

            //序列化
            CloudApiResult<CloudSMSSignAndModInfo> apiResult = null;
            try
            {
                // Parsing is kept in its own try block so that a reply which arrives but is not
                // valid for CloudApiResult is reported differently from a network failure.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<CloudSMSSignAndModInfo>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged at Info level before the error itself, so the body that
                // failed to parse can be inspected alongside the exception.
                Logger.Info("CloudPlatHelper.CreateSMS.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.CreateSMS", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }

            // Covers a reply that deserializes without error yet yields no object; it gets the
            // same localized message as a parse failure, and Successful is set false explicitly
            // here.
            if (apiResult == null)
            {
                Logger.Info("BOS", "CloudPlatHelper.CreateSMS apiResult is null");
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // Only errcode 0 counts as success; any other code, positive or negative, marks the
            // call failed and leaves Result unset, so callers should test Successful before
            // reading Result.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // description_cn is copied on both success and failure, so Message carries the
            // service's own text in either case rather than a local one.
            result.Message = apiResult.description_cn;

            return result;
        }
        /// <summary>
        /// 创建签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<SignInfo> CreateSMSSignature(CloudSMSSignRequest smsInfo)
        {
            // Creates a signature on its own, through the signature/create endpoint, returning the
            // service's SignInfo. It posts fewer fields than CreateSMSSign: no name, app_id, type,
            // content or limit.
            ResultInfo<SignInfo> result = new ResultInfo<SignInfo>();

            // Credentials and the three ID fallbacks follow the same rules as in CreateSMSSign; a
            // whitespace-only ID is replaced by its PassportConst default.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // Only the path differs from the other POST methods; the client ID and secret are
            // URL-encoded into the query the same way.
            string controllerAction = string.Format("msgsrv/signature/create?client_id={0}&client_secret={1}", HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret));
            Dictionary<string, string> requestFormData = new Dictionary<string, string>();
            requestFormData["sms_dev_id"] = smsDevID;
            requestFormData["sms_project_id"] = smsProjectID;
            requestFormData["sms_user_id"] = smsUserID;
            // The signature text and approve value are posted as given, without fallbacks; empty
            // values are left for the service to reject through errcode.
            requestFormData["signature"] = smsInfo.signature;
            requestFormData["approve"] = smsInfo.approve;
            requestFormData["approve_notify_phone"] = smsInfo.receivePhone;

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Form data is logged only with debug logging on, under its own tag so entries
                // from this method can be told apart from CreateSMSSign.
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Info("CreateSMSSignature formData", KDObjectConverter.SerializeObject(requestFormData));
                }

                // Same 30000 timeout argument as the other POST calls; the reply body is parsed
                // below into CloudApiResult<SignInfo>.
                data = RequestUtility.HttpPost(url, requestFormData, 30000);

            }
            catch (Exception ex)
            {
                // Network failures produce the same two-line localized message as in
                // CreateSMSSign, with Successful left unassigned.
                Logger.Error("CloudPlatHelper.CreateSMSSignature", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<SignInfo> apiResult = null;
            try
            {
                // A reply whose data does not fit SignInfo makes deserialization throw and lands
                // in the catch below.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<SignInfo>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception so the unparsable body can be
                // examined.
                Logger.Info("CloudPlatHelper.CreateSMSSignature.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.CreateSMSSignature", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }

            // A reply that parses to nothing is reported with the same text as a parse failure.
            // The Info entry carries the CreateSMS wording, so log searches for null replies match
            // both this method and CreateSMSSign.
            if (apiResult == null)
            {
                Logger.Info("BOS", "CloudPlatHelper.CreateSMS apiResult is null");
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // errcode 0 alone copies data into Result; any other value leaves Result at its
            // default.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The service's description is passed through as Message for both outcomes.
            result.Message = apiResult.description_cn;

            return result;
        }
        /// <summary>
        /// 更新签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> UpdateSMSSignature(CloudSMSSignRequest smsInfo)
        {
            // Updates an existing signature through signature/update. The form matches
            // CreateSMSSignature plus sign_id, and Result is the reply's data read as a string.
            ResultInfo<string> result = new ResultInfo<string>();

            // Credentials and ID fallbacks follow the same rules as the create methods.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // Like the other POST methods, only client_id and client_secret go in the query;
            // everything else travels in the form body.
            string controllerAction = string.Format("msgsrv/signature/update?client_id={0}&client_secret={1}", HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret));
            Dictionary<string, string> requestFormData = new Dictionary<string, string>();
            requestFormData["sms_dev_id"] = smsDevID;
            requestFormData["sms_project_id"] = smsProjectID;
            requestFormData["sms_user_id"] = smsUserID;
            requestFormData["signature"] = smsInfo.signature;
            requestFormData["approve"] = smsInfo.approve;
            // The caller's sid property is posted under the key sign_id and tells the service
            // which signature to update; a blank sid is sent as it is, with no fallback.
            requestFormData["sign_id"] = smsInfo.sid;
            requestFormData["approve_notify_phone"] = smsInfo.receivePhone;

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Debug logging of the form follows the same switch as the create methods, under
                // an UpdateSMSSignature tag.
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Info("UpdateSMSSignature formData", KDObjectConverter.SerializeObject(requestFormData));
                }

                // Same 30000 timeout argument as the other POSTs; the reply is parsed below as
                // CloudApiResult<string>.
                data = RequestUtility.HttpPost(url, requestFormData, 30000);

            }
            catch (Exception ex)
            {
                // Network failures build the same two-line localized message and return without
                // setting Successful.
                Logger.Error("CloudPlatHelper.UpdateSMSSignature", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<string> apiResult = null;
            try
            {
                // data is read as a string here, so the reply's data field must deserialize to a
                // string for this step to succeed.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<string>>(data);
            }
            catch (Exception ex)
            {
                // The unparsable reply body is logged before the exception, as in the other
                // methods.
                Logger.Info("CloudPlatHelper.UpdateSMSSignature.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.UpdateSMSSignature", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // As in the create methods, a reply that parses to null is reported with the same
            // message as one that cannot be parsed.
            if (apiResult == null)
            {
                Logger.Info("BOS", "CloudPlatHelper.UpdateSMSSignature apiResult is null");
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // Success again depends only on errcode being 0; Result then holds the reply's data
            // string.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message carries the service's description on both paths.
            result.Message = apiResult.description_cn;

            return result;
        }
        /// <summary>
        /// 获取签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSSignInfo> GetSMSSignature(CloudSMSSigleSignRequest smsInfo)
        {
            // Reads one signature through a GET to signature/get, identified by smsInfo.sid; the
            // result is the service's CloudSMSSignInfo.
            ResultInfo<CloudSMSSignInfo> result = new ResultInfo<CloudSMSSignInfo>();
            // Credentials and ID fallbacks follow the same rules as the POST methods, but here
            // every value travels in the query string.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // Only the client ID and secret pass through UrlEncode; the IDs and sid are inserted
            // as they are, so they must hold only characters that are valid in a query string. A
            // null sid formats as an empty value.
            string controllerAction = string.Format("msgsrv/signature/get?client_id={0}&client_secret={1}&sms_dev_id={2}&sms_project_id={3}&sms_user_id={4}&sid={5}",
                HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret),
                smsDevID, 
                smsProjectID, 
                smsUserID, 
                smsInfo.sid);

            // The same base URL is used as for the POSTs, so the trailing "/" requirement on
            // MCloudOpenAPI applies here too.
            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // GET calls pass 3000 as their timeout argument, a tenth of the POST value. There
                // is no debug logging of the request on the GET paths.
                data = RequestUtility.HttpGet(url, 3000);

            }
            catch (Exception ex)
            {
                // A network failure yields the same localized two-line message as the POST
                // methods, and the method returns with Successful unassigned.
                Logger.Error("CloudPlatHelper.GetSMSSignature", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<CloudSMSSignInfo> apiResult = null;
            try
            {
                // The reply must fit CloudApiResult<CloudSMSSignInfo>; anything else throws and is
                // caught below.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<CloudSMSSignInfo>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception so the body that failed to parse
                // can be inspected.
                Logger.Info("CloudPlatHelper.GetSMSSignature.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.GetSMSSignature", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // Unlike the create and update paths, this null branch writes no log entry before
            // returning the parse-failure message.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // Only errcode 0 copies the signature into Result; otherwise Result stays at its
            // default.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message is the service's description for both outcomes.
            result.Message = apiResult.description_cn;

            return result;
        }

        /// <summary>
        /// 批量获取签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSSignInfo>> GetSMSSignatureList(CloudSMSRequest smsInfo)
        {
            // Lists every signature visible to the resolved developer, project and user IDs
            // through signature/gets; no signature ID is sent.
            ResultInfo<List<CloudSMSSignInfo>> result = new ResultInfo<List<CloudSMSSignInfo>>();
            // Credentials and ID fallbacks follow the same rules as GetSMSSignature.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // The query carries only credentials and the three IDs, all unencoded apart from the
            // client ID and secret.
            string controllerAction = string.Format("msgsrv/signature/gets?client_id={0}&client_secret={1}&sms_dev_id={2}&sms_project_id={3}&sms_user_id={4}",
                HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret),
                smsDevID, smsProjectID, smsUserID);

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Same 3000 timeout argument as the other GETs.
                data = RequestUtility.HttpGet(url, 3000);

            }
            catch (Exception ex)
            {
                // Log entries in this method use the GetSMSSignature tag, so searching the log by
                // that name matches failures from both the single and the list call.
                Logger.Error("CloudPlatHelper.GetSMSSignature", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<List<CloudSMSSignInfo>> apiResult = null;
            try
            {
                // The data field must deserialize to a list of CloudSMSSignInfo.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<List<CloudSMSSignInfo>>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged first, under the shared GetSMSSignature tag.
                Logger.Info("CloudPlatHelper.GetSMSSignature.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.GetSMSSignature", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // A null parse result returns the parse-failure message without a log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // errcode 0 copies the list into Result; whether an empty list or null arrives when
            // nothing matches is decided by the service's reply.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The service's description is returned as Message on both paths.
            result.Message = apiResult.description_cn;

            return result;
        }


        /// <summary>
        /// 获取批量审批信息列表
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSSignApproveInfo>> GetSMSSignApproveList(CloudSMSRequest smsInfo)
        {
            // Lists approval records for signatures through signature/approve/gets, using only the
            // resolved developer, project and user IDs.
            ResultInfo<List<CloudSMSSignApproveInfo>> result = new ResultInfo<List<CloudSMSSignApproveInfo>>();
            // Credentials and ID fallbacks follow the same rules as the other GET methods.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // Same unencoded ID values in the query as the other list calls; only the path adds
            // the approve segment.
            string controllerAction = string.Format("msgsrv/signature/approve/gets?client_id={0}&client_secret={1}&sms_dev_id={2}&sms_project_id={3}&sms_user_id={4}",
                HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret),
                smsDevID, smsProjectID, smsUserID);

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Same 3000 timeout argument as the other GETs.
                data = RequestUtility.HttpGet(url,3000);

            }
            catch (Exception ex)
            {
                // Log entries here use a GetSMSSignApprove tag, distinct from the signature list
                // call.
                Logger.Error("CloudPlatHelper.GetSMSSignApprove", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<List<CloudSMSSignApproveInfo>> apiResult = null;
            try
            {
                // The reply's data must deserialize to a list of CloudSMSSignApproveInfo.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<List<CloudSMSSignApproveInfo>>>(data);
            }
            catch (Exception ex)
            {
                // The unparsable reply is logged before the exception.
                Logger.Info("CloudPlatHelper.GetSMSSignApprove.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.GetSMSSignApprove", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // A null parse result is reported with the parse-failure text and no log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // errcode 0 alone makes the call successful and fills Result with the approval list.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message carries the service's description either way.
            result.Message = apiResult.description_cn;

            return result;
        }

         
        /// <summary>
        /// 删除签名
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <param name="signID"></param>
        /// <returns></returns>
        public static ResultInfo<string> DeleteSMSSign(CloudSMSRequest smsInfo, string signID)
        {
            // Deletes a signature by sending signID to signature/delete in a GET query; the
            // request object supplies only the three IDs.
            ResultInfo<string> result = new ResultInfo<string>();
            // Credentials and ID fallbacks follow the same rules as the other GET calls.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // signID is placed in the query unencoded under the key sign_id, so it must contain
            // only query-safe characters; a null signID formats as an empty value.
            string controllerAction = string.Format("msgsrv/signature/delete?client_id={0}&client_secret={1}&sms_dev_id={2}&sms_project_id={3}&sms_user_id={4}&sign_id={5}",
                HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret),
                smsDevID, smsProjectID, smsUserID, signID);

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Deletion goes through HttpGet with the 3000 timeout argument, like the read
                // calls.
                data = RequestUtility.HttpGet(url, 3000);

            }
            catch (Exception ex)
            {
                // Network failures return the usual two-line localized message with Successful
                // unassigned.
                Logger.Error("CloudPlatHelper.DeleteSMSSign", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<string> apiResult = null;
            try
            {
                // The reply's data is read as a string, as in UpdateSMSSignature.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<string>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception, under the DeleteSMSSign tag.
                Logger.Info("CloudPlatHelper.DeleteSMSSign.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.DeleteSMSSign", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // A null parse result is reported with the parse-failure text and no log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // Only errcode 0 counts as a completed deletion; Result then holds the reply's data
            // string.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The service's description becomes Message on both paths.
            result.Message = apiResult.description_cn;

            return result;
        } 
       /// <summary>
       /// 创建短信模板
       /// </summary>
       /// <param name="smsInfo"></param>
       /// <returns></returns>
        public static ResultInfo<int> CreateSMSModel(CloudSMSModelRequest smsInfo)
        {
            // Creates a template through module/create; Result is an int read from the reply's
            // data field.
            ResultInfo<int> result = new ResultInfo<int>();

            // Credentials and ID fallbacks follow the same rules as the signature methods.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // As with the other POSTs, only the client ID and secret go in the query string.
            string controllerAction = string.Format("msgsrv/module/create?client_id={0}&client_secret={1}", HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret));
            Dictionary<string, string> requestFormData = new Dictionary<string, string>();
            requestFormData["sms_dev_id"] = smsDevID;
            requestFormData["sms_project_id"] = smsProjectID;
            requestFormData["sms_user_id"] = smsUserID;
            // The template name is posted as given, without any fallback.
            requestFormData["name"] = smsInfo.name;
            // A blank app_id falls back to ClientId, matching CreateSMSSign.
            requestFormData["app_id"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.app_id) ? Const.PassportConst.ClientId : smsInfo.app_id;
            requestFormData["type"] = smsInfo.type.ToString();
            // sign_id comes from the request's sign_id and is converted to text with ToString
            // before posting; it links the template to a signature.
            requestFormData["sign_id"] = smsInfo.sign_id.ToString();
            // Blank content is replaced by the literal "{{.}}", as in CreateSMSSign.
            requestFormData["content"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.content) ? "{{.}}" : smsInfo.content;
            requestFormData["approve_notify_phone"] = smsInfo.receivePhone;
            // limit is fixed at "100" and cannot be set from the request.
            requestFormData["limit"] = "100";

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Form data is logged only when debug logging is enabled, under the CreateSMSModel
                // tag.
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Info("CreateSMSModel formData", KDObjectConverter.SerializeObject(requestFormData));
                }

                // Same 30000 timeout argument as the other POSTs.
                data = RequestUtility.HttpPost(url, requestFormData, 30000);

            }
            catch (Exception ex)
            {
                // Network failures build the same localized two-line message and return with
                // Successful unassigned.
                Logger.Error("CloudPlatHelper.CreateSMSModel", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }

            //序列化
            CloudApiResult<int> apiResult = null;
            try
            {
                // The reply's data must deserialize to an int, so a non-numeric data value makes
                // this throw and lands in the catch.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<int>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception so the offending body can be
                // examined.
                Logger.Info("CloudPlatHelper.CreateSMSModel.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.CreateSMSModel", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }

            // A null parse result returns the parse-failure message without a log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // errcode 0 copies the int into Result; on any other code Result keeps its default.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message is the service's description on both outcomes.
            result.Message = apiResult.description_cn;

            return result;
        }
        /// <summary>
        /// 更新短信模板
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> UpdateSMSModel(CloudSMSModelRequest smsInfo)
        {
            // Updates a template through module/update. It posts the same fields as CreateSMSModel
            // plus smscode, and Result is the reply's data read as a string.
            ResultInfo<string> result = new ResultInfo<string>();
            // Credentials and ID fallbacks follow the same rules as CreateSMSModel.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // Only the path differs from CreateSMSModel's query string.
            string controllerAction = string.Format("msgsrv/module/update?client_id={0}&client_secret={1}", HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret));
            Dictionary<string, string> requestFormData = new Dictionary<string, string>();
            requestFormData["sms_dev_id"] = smsDevID;
            requestFormData["sms_project_id"] = smsProjectID;
            requestFormData["sms_user_id"] = smsUserID;
            requestFormData["name"] = smsInfo.name;
            // The app_id fallback, the content default of "{{.}}" and the fixed limit below all
            // match CreateSMSModel, so an update resends a full template description.
            requestFormData["app_id"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.app_id) ? Const.PassportConst.ClientId : smsInfo.app_id;
            requestFormData["type"] = smsInfo.type.ToString();
            requestFormData["sign_id"] = smsInfo.sign_id.ToString();
            requestFormData["content"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.content) ? "{{.}}" : smsInfo.content;
            // The caller's smscode is posted under the key smscode and tells the service which
            // template to update; it is sent as given, with no fallback.
            requestFormData["smscode"] = smsInfo.smscode;
            requestFormData["approve_notify_phone"] = smsInfo.receivePhone;
            requestFormData["limit"] = "100";

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // The debug entry here uses the "CreateSMSModel formData" tag, so with debug
                // logging on, creates and updates both appear under that name.
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Info("CreateSMSModel formData", KDObjectConverter.SerializeObject(requestFormData));
                }

                // Same 30000 timeout argument as the other POSTs.
                data = RequestUtility.HttpPost(url, requestFormData, 30000);

            }
            catch (Exception ex)
            {
                // Failures are logged under UpdateSMSModel, unlike the debug entry above.
                Logger.Error("CloudPlatHelper.UpdateSMSModel", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }

            //序列化
            CloudApiResult<string> apiResult = null;
            try
            {
                // The reply's data is read as a string.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<string>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception.
                Logger.Info("CloudPlatHelper.UpdateSMSModel.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.UpdateSMSModel", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }

            // A null parse result is reported with the parse-failure text and no log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // errcode 0 alone marks success and fills Result with the reply's data string.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message carries the service's description either way.
            result.Message = apiResult.description_cn;

            return result;
        }
        /// <summary>
        /// 删除短信模板
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <param name="modelID"></param>
        /// <returns></returns>
        public static ResultInfo<string> DeleteSMSModel(CloudSMSRequest smsInfo, string modelID)
        {
            // Deletes a template by sending modelID to module/delete in a GET query, alongside the
            // three resolved IDs.
            ResultInfo<string> result = new ResultInfo<string>();
            // Credentials and ID fallbacks follow the same rules as DeleteSMSSign.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // modelID is sent under the key sms_code, with an underscore, while GetSMSModel's
            // query and the update form both use smscode; each key must match its own endpoint.
            // modelID is inserted unencoded.
            string controllerAction = string.Format("msgsrv/module/delete?client_id={0}&client_secret={1}&sms_dev_id={2}&sms_project_id={3}&sms_user_id={4}&sms_code={5}",
                HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret),
                smsDevID, smsProjectID, smsUserID, modelID);

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Same 3000 timeout argument as the other GETs.
                data = RequestUtility.HttpGet(url,3000);

            }
            catch (Exception ex)
            {
                // Network failures return the usual two-line localized message.
                Logger.Error("CloudPlatHelper.DeleteSMSModel", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<string> apiResult = null;
            try
            {
                // The reply's data is read as a string.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<string>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception, under the DeleteSMSModel tag.
                Logger.Info("CloudPlatHelper.DeleteSMSModel.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.DeleteSMSModel", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // A null parse result is reported with the parse-failure text and no log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // Only errcode 0 counts as a completed deletion.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message is the service's description on both paths.
            result.Message = apiResult.description_cn;

            return result;
        }
        /// <summary>
        /// 获取单个短信模板
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSModelInfo> GetSMSModel(CloudSMSSigleModelRequest smsInfo)
        {
            // Reads one template through module/get, identified by the request's smscode; the
            // result is the service's CloudSMSModelInfo.
            ResultInfo<CloudSMSModelInfo> result = new ResultInfo<CloudSMSModelInfo>();
            // Credentials and ID fallbacks follow the same rules as the other GET methods.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // smscode is placed in the query unencoded under the key smscode; a null value formats
            // as empty.
            string controllerAction = string.Format("msgsrv/module/get?client_id={0}&client_secret={1}&sms_dev_id={2}&sms_project_id={3}&sms_user_id={4}&smscode={5}",
                HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret),
                smsDevID, smsProjectID, smsUserID, smsInfo.smscode);

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Same 3000 timeout argument as the other GETs.
                data = RequestUtility.HttpGet(url, 3000);

            }
            catch (Exception ex)
            {
                // Network failures build the same localized message and return with Successful
                // unassigned.
                Logger.Error("CloudPlatHelper.GetSMSModel", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<CloudSMSModelInfo> apiResult = null;
            try
            {
                // The reply's data must fit CloudSMSModelInfo.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<CloudSMSModelInfo>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception, under the GetSMSModel tag.
                Logger.Info("CloudPlatHelper.GetSMSModel.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.GetSMSModel", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // A null parse result is reported with the parse-failure text and no log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // errcode 0 copies the template into Result; otherwise Result keeps its default.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message carries the service's description either way.
            result.Message = apiResult.description_cn;

            return result;
        }

        /// <summary>
        /// 获取短信模板
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSModelInfo>> GetSMSModelList(CloudSMSRequest smsInfo)
        {
            // Lists templates through module/gets using only the resolved developer, project and
            // user IDs.
            ResultInfo<List<CloudSMSModelInfo>> result = new ResultInfo<List<CloudSMSModelInfo>>();
            // Credentials and ID fallbacks follow the same rules as GetSMSSignatureList.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // The query carries only credentials and the three unencoded IDs.
            string controllerAction = string.Format("msgsrv/module/gets?client_id={0}&client_secret={1}&sms_dev_id={2}&sms_project_id={3}&sms_user_id={4}",
                HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret),
                smsDevID, smsProjectID, smsUserID);

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Same 3000 timeout argument as the other GETs.
                data = RequestUtility.HttpGet(url, 3000);

            }
            catch (Exception ex)
            {
                // Log entries here reuse the GetSMSModel tag, so searches by that name match both
                // the single and the list template call.
                Logger.Error("CloudPlatHelper.GetSMSModel", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<List<CloudSMSModelInfo>> apiResult = null;
            try
            {
                // The reply's data must deserialize to a list of CloudSMSModelInfo.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<List<CloudSMSModelInfo>>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception, under the shared tag.
                Logger.Info("CloudPlatHelper.GetSMSModel.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.GetSMSModel", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // A null parse result is reported with the parse-failure text and no log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // errcode 0 alone fills Result with the template list.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // The service's description becomes Message on both paths.
            result.Message = apiResult.description_cn;

            return result;
        }

        /// <summary>
        /// 批量获取短信模板信息列表
        /// </summary>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSModelApproveInfo>> GetSMSModelApproveList(CloudSMSRequest smsInfo)
        {
            // Lists template approval records through module/approve/gets, returning
            // CloudSMSModelApproveInfo items.
            ResultInfo<List<CloudSMSModelApproveInfo>> result = new ResultInfo<List<CloudSMSModelApproveInfo>>();
            // Credentials and ID fallbacks follow the same rules as the other list calls.
            string clientId = Const.PassportConst.ClientId;
            string clientSecret = Const.PassportConst.ClientSecret;
            string smsDevID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_dev_id) ? Const.PassportConst.CliDevID : smsInfo.sms_dev_id;
            string smsProjectID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_project_id) ? Const.PassportConst.CliProjectID : smsInfo.sms_project_id;
            string smsUserID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(smsInfo.sms_user_id) ? Const.PassportConst.CliUserID : smsInfo.sms_user_id;
            // Same query layout as GetSMSModelList, with the approve segment added to the path.
            string controllerAction = string.Format("msgsrv/module/approve/gets?client_id={0}&client_secret={1}&sms_dev_id={2}&sms_project_id={3}&sms_user_id={4}",
                HttpUtility.UrlEncode(clientId), HttpUtility.UrlEncode(clientSecret),
                smsDevID, smsProjectID, smsUserID);

            string url = KDConfiguration.Current.MCloudOpenAPI + controllerAction;
            string data = string.Empty;
            try
            {
                // Same 3000 timeout argument as the other GETs.
                data = RequestUtility.HttpGet(url, 3000);

            }
            catch (Exception ex)
            {
                // Log entries in this method use the GetSMSSignature tag, so template approval
                // failures appear in the log under the signature read's name.
                Logger.Error("CloudPlatHelper.GetSMSSignature", ex.Message, ex);
                result.Message = string.Format(ResManager.LoadKDString("访问云平台网络期间发生错误，详细错误：{0}", "00215199000005233", SubSystemType.STC), ex.Message) + Environment.NewLine;
                result.Message += ResManager.LoadKDString("解决方案一：开通ERP服务器访问云平台服务（api.cloudplatform.example）的连接。", "002024030035268", SubSystemType.STC) + Environment.NewLine;
                return result;
            }
            //序列化
            CloudApiResult<List<CloudSMSModelApproveInfo>> apiResult = null;
            try
            {
                // The reply's data must deserialize to a list of CloudSMSModelApproveInfo.
                apiResult = KDObjectConverter.DeserializeObject<CloudApiResult<List<CloudSMSModelApproveInfo>>>(data);
            }
            catch (Exception ex)
            {
                // The raw reply is logged before the exception, also under the GetSMSSignature
                // tag.
                Logger.Info("CloudPlatHelper.GetSMSSignature.Deserialize.Error", data);
                Logger.Error("CloudPlatHelper.GetSMSSignature", ex.Message, ex);
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);

                return result;
            }
            // A null parse result is reported with the parse-failure text and no log entry.
            if (apiResult == null)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("访问云平台网络期间发生错误，接口返回异常，无法序列化，请联系系统管理员！", "002024000004487", SubSystemType.STC);
                return result;
            }

            // Only errcode 0 marks success and copies the approval list into Result.
            if (apiResult.errcode == 0)
            {
                result.Successful = true;
                result.Result = apiResult.data;
            }
            else
            {
                result.Successful = false;
            }

            // Message carries the service's description for both outcomes.
            result.Message = apiResult.description_cn;

            return result;
        }

        #endregion

    }
}
