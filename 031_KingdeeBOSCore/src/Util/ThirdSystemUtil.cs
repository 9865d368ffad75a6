/*
 * Handles login data exchanged with a third-party app platform using an RSA key pair from
 * PassportConst. Outgoing payloads are encrypted and signed; incoming ones are checked with
 * PublicPkForThrid and decrypted with PrivatePkForThrid. GetUserInfo and GetXTContextDTO each
 * verify a signed token, decrypt it, and reject it if its millisecond timestamp is more than
 * 300000 ms (five minutes) from the local clock in either direction. GetUserInfo then passes the
 * decrypted login fields to GetThirdUserInfo, which posts an encrypted, signed request to the
 * configured open API and verifies and decrypts the reply. Most failures come back as a result
 * object with a success flag and message; errors raised outside a try block, such as decryption in
 * GetUserInfo, propagate.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ThirdSystem;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 第三方集成工具类
    /// </summary>
    public static class ThirdSystemUtil
    {
        /// <summary>
        /// 描述：获取第三方用户信息，从云之家小程序框架中获取“明细相同的云手之家有相应对等接口
        /// </summary>
        /// <param name="tokenObject">签名令牌</param>
        /// <param name="thirdLoginInfo">解密后的第三方登录信息</param>
        /// <returns>接口返回数据</returns>
        public static ResultInfo<ThirdSysUserInfo> GetUserInfo(JSONObject tokenObject, ref ThirdSysLoginInfo thirdLoginInfo)
        {
            ResultInfo<ThirdSysUserInfo> resultInfo = new ResultInfo<ThirdSysUserInfo>();

            // The token must carry "content" (the ciphertext) and "signature"; the signature is
            // checked over the ciphertext before anything is decrypted.
            string content = tokenObject.GetString("content");
            string signature = tokenObject.GetString("signature");
            bool result = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, content, signature);
            if (!result)
            {
                resultInfo.Successful = false;
                resultInfo.Message = ResManager.LoadKDString("签名校验失败，请重新登录！","00215141000003929",SubSystemType.BOS);
                return resultInfo;
            }

            string strContent= KDRSAUtli.Decrypt(content, PassportConst.PrivatePkForThrid);
            // thirdLoginInfo is assigned as soon as it is parsed, so on an expired timestamp the
            // caller still receives the decoded login info; after a failed signature it is left as
            // passed in.
            thirdLoginInfo = KDObjectConverter.DeserializeObject<ThirdSysLoginInfo>(strContent);
            long timeStamp = DateTimeFormatUtils.CurrentTimeMillis();
      
            // Accepts timestamps within 300000 ms of now either way: with now 1,000,000 a token at
            // 600,000 fails because 1,000,000 > 900,000, while one at 1,250,000 passes because it
            // is not above 1,300,000.
            if (timeStamp.CompareTo(thirdLoginInfo.timestamp + 300000L) > 0
                || thirdLoginInfo.timestamp.CompareTo(timeStamp + 300000L) > 0)
            {
                var msg = ResManager.LoadKDString("签名已过期，请查看本地服务器时间是否与标准时间存在差异!","00215141000003928",SubSystemType.BOS);
                resultInfo.Message = msg;
                resultInfo.Successful = false;
                return resultInfo;
            }
            
            // Only these login fields are forwarded; timestamp is not copied, so GetThirdUserInfo
            // fills it with the current time if it is blank.
            ThirdSysUserRequest param = new ThirdSysUserRequest();
            param.entryrole = thirdLoginInfo.entryrole;
            param.userticket = thirdLoginInfo.userticket;
            param.accesstoken = thirdLoginInfo.accesstoken;
            param.appid = thirdLoginInfo.appid;
            param.agentid = thirdLoginInfo.agentid;
            param.option = thirdLoginInfo.option;
            param.token = thirdLoginInfo.token;
            param.suiteid = thirdLoginInfo.suiteid;

            // Each request gets a fresh nonce, a GUID in "N" form: 32 hex digits without hyphens.
            param.nonce = Guid.NewGuid().ToString("N");
            XTResultData<ThirdSysUserInfo> userInfoResult = GetThirdUserInfo(param);
            // On failure the remote message is passed through; on success Result holds the user
            // info, whose entryrole GetThirdUserInfo copied from the request.
            if (userInfoResult.success==false)
            {
                resultInfo.Successful = false;
                resultInfo.Message = userInfoResult.message;
                return resultInfo;
            }
            resultInfo.Successful = true;
            resultInfo.Result = userInfoResult.data;
            return resultInfo;
        }


        /// <summary>
        /// 描述：校验签名并解密，获取云之家上下文信息
        /// </summary>
        /// <param name="tokenObject"></param>
        /// <returns></returns>
        public static ResultInfo<XTContextDTO> GetXTContextDTO(JSONObject tokenObject)
        { 
            ResultInfo<XTContextDTO> resultInfo = new ResultInfo<XTContextDTO>();
            try
            {
                // This token uses the keys "xtContent" and "xtSignature", and blank values are
                // rejected before any verification.
                string content = tokenObject.GetString("xtContent");
                string signature = tokenObject.GetString("xtSignature");
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(signature))
                {
                    resultInfo.Successful = false;
                    resultInfo.Message = ResManager.LoadKDString("签名信息为空，校验失败，请重新登录！","00215199000004283",SubSystemType.BOS);
                    return resultInfo;
                }
                bool result = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, content, signature);
                if (!result)
                {
                    resultInfo.Successful = false;
                    resultInfo.Message = ResManager.LoadKDString("签名校验失败，请重新登录！","00215141000003929",SubSystemType.BOS);
                    return resultInfo;
                }
                //解密
                var decypt = KDRSAUtli.Decrypt(content, PassportConst.PrivatePkForThrid);
                // Errors while decrypting or parsing, including a null context when Timestamp is
                // read, are caught below and returned as the message.
                XTContextDTO xtContext = KDObjectConverter.DeserializeObject<XTContextDTO>(decypt);
                long timeStamp = DateTimeFormatUtils.CurrentTimeMillis();
                // Same five-minute window as GetUserInfo, measured against Timestamp.
                if (timeStamp.CompareTo(xtContext.Timestamp + 300000L) > 0
                    || xtContext.Timestamp.CompareTo(timeStamp + 300000L) > 0)
                {
                    var msg = ResManager.LoadKDString("签名已过期，请查看本地服务器时间是否与标准时间存在差异!","00215141000003928",SubSystemType.BOS);
                    resultInfo.Message = msg;
                    resultInfo.Successful = false;
                    return resultInfo;
                }
                resultInfo.Successful = true;
                resultInfo.Result = xtContext;
                return resultInfo;
            }
            catch (Exception ex)
            {
                resultInfo.Successful = false;
                resultInfo.Message = ex.Message;
                // The exception message is always returned, but it is logged only when debug
                // logging is switched on in configuration.
                if (KDConfiguration.Current.IsStartWriteDebugLog)
                {
                    Logger.Error("BOS GetXTContextDTO Error", ex.Message, ex);
                }
                return resultInfo;
            }
        }

        public static XTResultData<ThirdSysUserInfo> GetThirdUserInfo(ThirdSysUserRequest param)
        {
            XTResultData<ThirdSysUserInfo> resultInfo = new XTResultData<ThirdSysUserInfo>();
            // Adds a trailing slash to the configured API base if it is missing, so "base" and
            // "base/" both become "base/" before LightAppManagerAPI and the fixed path are
            // appended.
            string urlBase = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : (KDConfiguration.Current.MCloudOpenAPI + "/");
            string autoLoginUrl = $"{urlBase}{KDConfiguration.Current.LightAppManagerAPI}/kd/getuserinfo3rd?client_id={PassportConst.ClientId}&client_secret={PassportConst.ClientSecret}";
            // A blank timestamp is filled with the current time in milliseconds as text, so
            // callers may leave it unset.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.timestamp))
            {
                param.timestamp = ObjectUtils.GetString(DateTimeFormatUtils.CurrentTimeMillis());
            }

            string jsonData = KDObjectConverter.SerializeObject(param);
            // The request is encrypted with the public key and the ciphertext is then signed with
            // the private key; the reply is checked with the same pair.
            string enContent = KDRSAUtli.Encrypt(jsonData, PassportConst.PublicPkForThrid);
            string enSignature = KDRSAUtli.Sign(enContent, PassportConst.PrivatePkForThrid);
            Dictionary<string, string> dataPara = new Dictionary<string, string>();
            dataPara["content"] = enContent;
            dataPara["signature"] = enSignature;
            try
            {
                // Posts the two form fields with a 30000 ms timeout; network errors and unparsable
                // replies end in the catch below.
                string userInfo = KDHttpUtility.RequestUtility.HttpPost(autoLoginUrl, dataPara, 30000, null);
                XTResultData<LightAppLicInfo<string>> thirdUserInfo = KDObjectConverter.DeserializeObject<XTResultData<LightAppLicInfo<string>>>(userInfo);
                // Status fields are copied first, so errorCode reaches the caller on both success
                // and failure.
                resultInfo.success = thirdUserInfo.success;
                resultInfo.message = thirdUserInfo.message;
                resultInfo.errorCode = thirdUserInfo.errorCode;
                if (thirdUserInfo.success)
                {
                
                    string content = thirdUserInfo.data.content;
                    // The reply's signData must verify against its content under the public key
                    // before the content is decrypted.
                    bool result = KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, content, thirdUserInfo.data.signData);
                    if (!result)
                    {
                        resultInfo.success = false;
                        resultInfo.message = ResManager.LoadKDString("信息已经被串改，请重新获取!", "002002030032215", SubSystemType.BOS);
                        return resultInfo;
                    }
                    var decypt = KDRSAUtli.Decrypt(thirdUserInfo.data.content, PassportConst.PrivatePkForThrid);
                    resultInfo.success = true;
                    resultInfo.data = KDObjectConverter.DeserializeObject<ThirdSysUserInfo>(decypt);
                    resultInfo.data.entryrole = param.entryrole;//入口身份，第三方用户ID直接拼接的，需要入口身份区分一下
                }
                else
                {
                    resultInfo.success = false;
                    // The message copied above is replaced by a fixed prefix wrapping the remote
                    // message.
                    resultInfo.message = string.Format("获取第三方用户信息失败，失败原因：{0}", thirdUserInfo.message);
                }
            }
            catch(Exception ex)
            {
                // Unlike GetXTContextDTO, this path logs the exception without checking the
                // debug-log setting.
                resultInfo.success = false;
                resultInfo.message = string.Format("获取第三方用户信息失败，失败原因：{0}", ex.Message);
                //写入调用异常日志
                Logger.Error("BOS GetThirdUserInfo Error", ex.Message, ex);
            }
            return resultInfo;
        }
    }
}
