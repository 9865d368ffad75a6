/*
 * Builds signed request URLs for sending and checking verification codes during offline start, and
 * checks a typed code locally against a value derived from a check code, a passport id and today's
 * date. There are two kinds of URL: one keyed by uid against the configured open API host, and one
 * keyed by an activation code against the cloud account address. Each URL builder treats a contact
 * containing '@' as an email. It hashes a fixed-order string of client id, client secret,
 * identifiers, contact and a seconds timestamp with SHA-256, and sends the hex digest as signiture
 * with method sha256. CheckPhone is a format check that can run before a code is requested, and
 * GetActivateCode turns a numeric passport id into the activation code. No state is shared beyond
 * configuration and passport constants.
 */
using System;
using System.Linq;
using System.Web;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 离线启动 验证码处理辅助类
    /// </summary>
    public class CloudErpVcodeHelper
    {
        #region PC端离线启动
        /// <summary>
        /// Every URL from the uid-keyed builders starts with this setting, and no separator is
        /// added before the relative path, so any slash between host and path has to come from the
        /// setting itself.
        /// </summary>
        private static string GetAPIHost()
        {
            return KDConfiguration.Current.MCloudOpenAPI;
        }

        /// <summary>
        /// Starts from a successful result that carries the phone as its data, and only switches it
        /// to failure with a localized message. A space anywhere fails first. A null phone throws
        /// at IndexOf.
        /// </summary>
        public static ResultInfo<string> CheckPhone(string phone)
        {
            ResultInfo<string> result = new ResultInfo<string>(string.Empty, phone, true);
            int spaceIndex = phone.IndexOf(" ");
            if (spaceIndex >= 0)
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("用户的手机号格式不正确，手机号不能含有空格", "002024030031751", SubSystemType.BOS);
                return result;
            }
            // A value starting with 00 fails unless it also has a hyphen, so 0085212345678 is
            // rejected while 852-12345678 and a plain domestic number pass.
            if (phone.StartsWith("00") && !phone.Contains("-"))
            {
                result.Successful = false;
                result.Message = ResManager.LoadKDString("用户的手机号格式不正确，中国大陆以外的国家或者地区请按照【国际区号-手机号】的格式填写。例如：中国香港手机格式：852-66668888", "002024000004862", SubSystemType.BOS);
                return result;
            }
            return result;
        }

        /// <summary>
        /// 获取发送验证码url
        /// </summary>
        public static string GetVcodeRequestUrl(string uid, string prod_inst_code, string phone)
        {
            // Passes an empty type, so no type parameter is appended.
            return GetVcodeRequestUrl(uid, prod_inst_code, phone, string.Empty);
        }

        public static string GetVcodeRequestUrl(string uid, string prod_inst_code, string phone, string type)
        {
            //签名生成的系统级参数
            string client_id = PassportConst.ClientId;
            string client_secret = PassportConst.ClientSecret;
            // Unix time in whole seconds, since integer division drops the milliseconds (5999 ms
            // gives 5). The same value goes into both the signed string and the query.
            long timestamp = DateTimeFormatUtils.CurrentTimeMillis() / 1000;

            var email = string.Empty;
            // A contact with '@' is moved into email and phone is cleared, so exactly one of the
            // two is non-empty and only that one contributes to the signed string.
            if (phone.Contains("@"))
            {
                email = phone;
                phone = string.Empty;
            }

            //生成签名
            string waitForSecret = string.Format("{0}{1}{2}{3}{4}{5}{6}",
                client_id, client_secret, uid, prod_inst_code, phone, email, timestamp);

            // The hashed string joins client id, client secret, uid, product instance code, phone,
            // email and timestamp with no separators. The secret is only hashed and never placed
            // in the URL, and any change to the order or fields changes every signature.
            string signiture = KDSHA256.Sha256Hex(waitForSecret);

            string vcodeUrlPhysicalPath = string.Empty;
            // The email form inserts values as given, while the phone form URL-encodes each value.
            // The timestamp and method need no encoding.
            if (email != string.Empty)
            {
                vcodeUrlPhysicalPath = string.Format("clouderp/account/vcode?client_id={0}&uid={1}&prod_inst_code={2}&email={3}&timestamp={4}&signiture={5}&method={6}",
                client_id, uid, prod_inst_code, email, timestamp, signiture, "sha256");
            }
            else
            {
                vcodeUrlPhysicalPath = string.Format("clouderp/account/vcode?client_id={0}&uid={1}&prod_inst_code={2}&phone={3}&timestamp={4}&signiture={5}&method={6}",
                HttpUtility.UrlEncode(client_id), HttpUtility.UrlEncode(uid), HttpUtility.UrlEncode(prod_inst_code), HttpUtility.UrlEncode(phone), timestamp, HttpUtility.UrlEncode(signiture), "sha256");
            }
            // type is appended after signing, so it is not part of the signed string, and it is
            // added without URL encoding.
            if (!string.IsNullOrEmpty(type))
            {
                vcodeUrlPhysicalPath += "&type=" + type;
            }
            return GetAPIHost() + vcodeUrlPhysicalPath;
        }

        /// <summary>
        /// 获取校验验证码Url
        /// </summary>
        public static string GetVerifyingRequestUrl(string uid, string prod_inst_code, string phone, string vcode)
        {
            //签名生成的系统级参数
            string client_id = PassportConst.ClientId;
            string client_secret = PassportConst.ClientSecret;
            long timestamp = DateTimeFormatUtils.CurrentTimeMillis() / 1000;
            var email = string.Empty;
            if (phone.Contains("@"))
            {
                email = phone;
                phone = string.Empty;
            }
            //生成签名
            string waitForSecret = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}",
                client_id, client_secret, uid, prod_inst_code, phone, email, vcode, timestamp);

            // Same scheme as the send URL, but the typed vcode is placed between email and
            // timestamp in the signed string and is also sent as its own query parameter.
            string signiture = KDSHA256.Sha256Hex(waitForSecret);

            string verifyUrlPhysicalPath = string.Empty;
            if (email != string.Empty)
            {
                verifyUrlPhysicalPath = string.Format("clouderp/account/vcode/verifying?client_id={0}&uid={1}&prod_inst_code={2}&email={3}&timestamp={4}&vcode={5}&signiture={6}&method={7}",
                client_id, uid, prod_inst_code, email, timestamp, vcode, signiture, "sha256");
            }
            else
            {
                // In this form only the phone is URL-encoded; uid, product instance code, vcode
                // and signature go in as given.
                verifyUrlPhysicalPath = string.Format("clouderp/account/vcode/verifying?client_id={0}&uid={1}&prod_inst_code={2}&phone={3}&timestamp={4}&vcode={5}&signiture={6}&method={7}",
                client_id, uid, prod_inst_code, HttpUtility.UrlEncode(phone), timestamp, vcode, signiture, "sha256");
            }
            return GetAPIHost() + verifyUrlPhysicalPath;
        }
        #endregion

        #region 账号后端验证，Passport改变，E3账号不变情况下-离线启动验证
        /// <summary>
        /// 获取发送验证码url
        /// </summary>
        public static string GetOffLineVcodeRequestUrl(string activeCode, string prod_inst_code, string phone, string type)
        {
            //签名生成的系统级参数
            string client_id = PassportConst.ClientId;
            string client_secret = PassportConst.ClientSecret;
            long timestamp = DateTimeFormatUtils.CurrentTimeMillis() / 1000;
            var email = string.Empty;
            if (phone.Contains("@"))
            {
                email = phone;
                phone = string.Empty;
            }
            //生成签名
            string waitForSecret = string.Format("{0}{1}{2}{3}{4}{5}{6}",
                client_id, client_secret, prod_inst_code, phone, email, activeCode, timestamp);

            // This signed string leaves out uid and puts the activation code after phone and
            // email, just before the timestamp. The activation code is then sent in the vcode
            // parameter.
            string signiture = KDSHA256.Sha256Hex(waitForSecret);

            string vcodeUrlPhysicalPath = string.Empty;
            if (email != string.Empty)
            {
                // These paths start with a slash and are joined to the cloud account address
                // setting rather than the open API host. Both forms also carry a fixed
                // code_method=sha256.
                vcodeUrlPhysicalPath = string.Format("/active/erp?client_id={0}&vcode={1}&prod_inst_code={2}&email={3}&timestamp={4}&signiture={5}&method={6}&code_method=sha256",
                client_id, activeCode, prod_inst_code, email, timestamp, signiture, "sha256");
            }
            else
            {
                vcodeUrlPhysicalPath = string.Format("/active/erp?client_id={0}&vcode={1}&prod_inst_code={2}&phone={3}&timestamp={4}&signiture={5}&method={6}&code_method=sha256",
                HttpUtility.UrlEncode(client_id), HttpUtility.UrlEncode(activeCode), HttpUtility.UrlEncode(prod_inst_code), HttpUtility.UrlEncode(phone), timestamp, HttpUtility.UrlEncode(signiture), "sha256");
            }
            // As in the uid form, type stays outside the signature and is not encoded.
            if (!string.IsNullOrEmpty(type))
            {
                vcodeUrlPhysicalPath = vcodeUrlPhysicalPath + "&type=" + type;
            }
            string fullName = KDConfiguration.Current.KingdeeCloudAccountUrl + vcodeUrlPhysicalPath;
            // When debug logging is on, the full URL, including signature and contact, is written
            // to the log.
            if (KDConfiguration.Current.IsStartWriteDebugLog)
            {
                Logger.Info("BOS GetOffLineVcodeRequestUrl:", fullName);
            }
            return fullName;
        }

        /// <summary>
        /// 校验验证码【已过时，建议改用VerifyingOffLineVcode(string checkcode, string passportId, string vCode)】
        /// </summary>
        [Obsolete("使用新方法VerifyingOffLineVcode")]
        [System.ComponentModel.Description("由于云平台是针对所有领域无法修改,已修改使用VerifyingOffLineVcode 方法，此方法后续废弃使用")]
        public static bool VerifyingVcode(string checkcode, string passportId, string vCode)
        {
            // The string ends with the local date, so a code only matches on the calendar day it
            // was made. The MD5 is taken as upper-case hex, and each of its first six characters
            // is mapped to its character code mod 9. For example 'A' (65) gives 2 and '0' (48)
            // gives 3, so the result is always six digits from 0 to 8.
            string str = string.Format("{0}{1}{2}", checkcode, passportId, DateTime.Now.ToString("yyyy-MM-dd"));
            var md5Str = str.ToMD5String().ToUpperInvariant();
            var md5Array = md5Str.Substring(0, 6).ToCharArray();
            string strTemp = string.Empty;
            foreach (var item in md5Array)
            {
                strTemp += (Convert.ToInt32(item) % 9).ToString();
            }
            if (strTemp == vCode)
                return true;
            else
                return false;
        }

        public static bool VerifyingOffLineVcode(string checkcode, string passportId, string vCode)
        {
            // Same derivation as VerifyingVcode but with SHA-256 in place of MD5, so the two
            // methods generally give different codes for the same input.
            string str = string.Format("{0}{1}{2}", checkcode, passportId, DateTime.Now.ToString("yyyy-MM-dd"));
            var shaStr = KDSHA256.Sha256Hex(str).ToUpperInvariant();
            var shaArray = shaStr.Substring(0, 6).ToCharArray();
            string strTemp = string.Empty;
            foreach (var item in shaArray)
            {
                strTemp += (Convert.ToInt32(item) % 9).ToString();
            }
            // Ordinal string comparison, so a null, shorter or padded vCode fails.
            if (strTemp == vCode)
                return true;
            else
                return false;
        }

        public static string GetActivateCode(string passportId)
        {
            int passportIdNumber = 0;
            // Any input that does not parse as an int, including null, gives an empty string.
            if (Int32.TryParse(passportId, out passportIdNumber))
            {
                // For example "10" gives (10 - 4) * 7 + 5 = 47.
                return ((passportIdNumber - 4) * 7 + 5).ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
