/*
 * Static helpers for the mobile layer. They read a font size from a JSON style string and issue
 * and check short-lived JSON Web Tokens for file downloads. Others build attachment and thumbnail
 * file names, strip characters from names, convert JSON objects to and from Base64, and detect an
 * OAuth entry role. The three token methods share one cache region, service name and key prefix:
 * CreateJsonWebToken records each token under its jti, ValidateJsonWebToken accepts a token only
 * while that record exists, and RemoveJsonWebToken deletes the record.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Mobile.Const;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using JWT;
using Newtonsoft.Json;

namespace Kingdee.BOS.Mobile
{
    public static class CommonFunctionUtil
    {
        /// <summary>
        /// Returns 20.25 when fontString is null, empty or only whitespace; otherwise the text is
        /// parsed as a JSON object and its fontSize entry converted to float, so {"fontSize":14}
        /// gives 14. Parse and conversion errors are not caught here.
        /// </summary>
        public static float GetFontSize(string fontString)
        {
            float fontSize = 20.25f;
            if (fontString != null)
            {
                if (fontString.Trim().Length > 0)
                {
                    JSONObject json = StringUtils.ToJSONObject(fontString);
                    fontSize = Convert.ToSingle(json.Get("fontSize"));
                }
            }
            return fontSize;
        }

         #region 用于文件下载的token跟校验

        /// <summary>
        /// 创建文件下载的jwt
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="secret"></param>
        /// <param name="expiredTime">创建Token过期时间,秒</param>
        /// <returns></returns>
        public static string CreateJsonWebToken(Dictionary<string, object> payload, string secret, int expiredTime = 180)
        {
            //注意：如果不填secret，产生的token将和其他组件的不兼容，导致无法使用
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(secret))
            {
                secret = "<DEFAULT_JWT_SECRET>";
            }

            double nowDate = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;//UTC时间
            string jtiKey = Guid.NewGuid().ToString();

            // The caller's dictionary is written to directly, so existing iat, exp or jti keys are
            // overwritten and a null payload throws. With expiredTime 180 and now at 1000.5
            // seconds since the epoch, exp becomes 1180.5.
            payload["iat"] = nowDate;  // token创建时间，unix时间戳格式
            payload["exp"] = nowDate + expiredTime; // token过期时间，unix时间戳格式
            payload["jti"] = jtiKey;        // 该Token的唯一ID

            string jwtToken = Kingdee.BOS.Util.JwtUtils.Encode(payload, secret);

            //记录该tokenId
            string cacheKey = "CreateJsonWebToken_" + jtiKey;
            string cacheSerivceName = typeof(CommonFunctionUtil).FullName;
            string cacheRegionName = "FileToken"; // 自定义区域
            TimeSpan cacheExpired = new TimeSpan(1, 0, 0); // 配置文件下载项默认过期时间为1小时
            // This record is kept for one hour whatever expiredTime is. ValidateJsonWebToken needs
            // both this record and the exp window, so a token stays usable only for the shorter of
            // the two.
            CacheUtil.SetCache(cacheRegionName, cacheSerivceName, cacheKey, jwtToken, cacheExpired);

            return jwtToken;
        }

        /// <summary>
        /// 验证json web token
        /// </summary>
        /// <param name="token">要验证的token</param>
        /// <param name="secret"></param>
        /// <param name="disposable">token是否只能验证一次，不传时只要未过期，可以任意次数使用</param>
        /// <returns></returns>
        public static Dictionary<string, object> ValidateJsonWebToken(string token, string secret, bool disposable = false)
        {
            // Every failure returns null instead of throwing: a token that fails to decode, a
            // payload missing jti, iat or exp (the dictionary indexer throws), or an unconvertible
            // number all end in the catch.
            try
            {
                //注意：如果不填secret，产生的token将和其他组件的不兼容，导致无法使用
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(secret))
                {
                    secret = "<DEFAULT_JWT_SECRET>";
                }

                var json = Kingdee.BOS.Util.JwtUtils.Decode(token, secret, true);
                var payLoad = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

                //判断该token是否已过期、是否存在token
                string jtiKey = Convert.ToString(payLoad["jti"]);
                string cacheKey = "CreateJsonWebToken_" + jtiKey;
                string cacheSerivceName = typeof(CommonFunctionUtil).FullName;
                string cacheRegionName = "FileToken"; // 自定义区域

                //缓存中token存在才验证
                string hasToken = CacheUtil.GetCache(cacheRegionName, cacheSerivceName, cacheKey) as string;
                // A token whose record is gone is rejected even with valid times. The record can
                // be gone because its hour passed, an earlier disposable validation cleared it, or
                // RemoveJsonWebToken removed it.
                if (hasToken != null)
                {
                    double iatTime = Convert.ToDouble(payLoad["iat"]);
                    double expTime = Convert.ToDouble(payLoad["exp"]);
                    double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                    // Both bounds are inclusive, and an iat later than this server's clock is
                    // rejected. With iat 1000 and exp 1180, now 1180 passes and 1180.1 fails.
                    if (iatTime <= now && now <= expTime)
                    {
                        // The record is cleared only after the time check passes, so a second
                        // disposable or normal call then returns null.
                        if (disposable)
                        {
                            // 清空token
                            CacheUtil.ClearCache(cacheRegionName, cacheSerivceName, cacheKey);
                        }

                        return payLoad;
                    }
                }

                return null;
            }
            catch (Exception)
            {
                // do nothing
                return null;
            }
        }

        /// <summary>
        /// 如果暂时没有调用ValidateJsonWebToken,可以在这里标记清理文件名凭据
        /// </summary>
        /// <param name="token"></param>
        public static void RemoveJsonWebToken(string token)
        {
            // The argument goes into the key as-is, and CreateJsonWebToken builds that key shape
            // from the jti, so a record is removed only when the value passed equals its jti.
            string cacheKey = "CreateJsonWebToken_" + token;
            string cacheSerivceName = typeof(CommonFunctionUtil).FullName;
            string cacheRegionName = "FileToken"; // 自定义区域
            CacheUtil.ClearCache(cacheRegionName, cacheSerivceName, cacheKey);
        }
        #endregion

        /// <summary>
        /// 获取文件的保存名称
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="attId">附件Id</param>
        /// <param name="attName">附件名称</param>
        /// <returns></returns>
        public static string GetFileName(Context ctx, String attId, String attName)
        {
         
            // Uses the server's local date, so the same attachment gets a different name on
            // another day; db1, 100 and a/b?.txt give db1_100_ then the date, then _ab.txt.
            string tempName = ctx.DBId + "_" + attId + "_" + System.DateTime.Now.ToString("yyyyMMdd");
            return tempName + "_" + FilterOpSysInvalidCharacterForFileName(attName);
        }

        /// <summary>
        /// 获取图片缩略图的保存名称
        /// </summary>
        /// <param name="tempFileName">临时文件名</param>
        /// <param name="thumbnailType">缩略图类型</param>
        /// <param name="toWidth">截取宽度</param>
        /// <param name="toHeight">截取高度</param>
        /// <returns></returns>
        public static string GetThumbImageName(string tempFileName, int thumbnailType, int toWidth, int toHeight)
        {
            // Width, height, type, then the original name: 200, 100, type 1 and f.jpg give
            // 200X100_1_f.jpg.
            return toWidth + "X" + toHeight + "_" + thumbnailType + "_" + tempFileName;
        }

        #region 文件名中的特殊字符处理
        /// <summary>
        /// 文件名中有如下特殊字符时要进行过滤（URL相关）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string FilterInvalidCharacterForFileName(string fileName)
        {
            // Null, empty or whitespace names come back unchanged; otherwise matches are simply
            // deleted, so my file#1&2.txt becomes myfile12.txt.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
            {
                fileName = fileName.Replace(" ", "");
                fileName = fileName.Replace("%", "");
                fileName = fileName.Replace("#", "");
                fileName = fileName.Replace("%", "");
                fileName = fileName.Replace("^", "");
                fileName = fileName.Replace("&", "");
                fileName = fileName.Replace("+", "");
            }
            return fileName;
        }

        /// <summary>
        /// 文件名中有如下特殊字符时要进行过滤（操作系统相关）
        /// 文件名存储顺序：系统默认 > 系统配置 > 硬编码写死
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string FilterOpSysInvalidCharacterForFileName(string fileName)
        {
            // Deletes the characters Windows forbids in file names, so a:b?.txt becomes ab.txt,
            // and a name made only of them ends up empty.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
            {
                fileName = fileName.Replace("\\", "");
                fileName = fileName.Replace("/", "");
                fileName = fileName.Replace(":", "");
                fileName = fileName.Replace("*", "");
                fileName = fileName.Replace("?", "");
                fileName = fileName.Replace("\"", "");
                fileName = fileName.Replace("<", "");
                fileName = fileName.Replace(">", "");
                fileName = fileName.Replace("|", "");
            }

            return fileName;
        }
        #endregion


        /// <summary>
        /// BASE64字符串转成JsonObject
        /// </summary>
        /// <param name="base64"></param>
        /// <returns></returns>
        public static JSONObject Base64ToJson(string base64)
        {
            // Null or whitespace gives null, but text that is not valid Base64 throws from
            // Convert.FromBase64String. UTF-8 matches JsonToBase64, so the two round-trip.
            if(string.IsNullOrWhiteSpace(base64)) return null;
            var bytes = Convert.FromBase64String(base64);
            string jsonStr = System.Text.Encoding.UTF8.GetString(bytes);
            var jo = KDObjectConverter.DeserializeObject<JSONObject>(jsonStr);
            return jo;
        }

        /// <summary>
        /// JsonObject转成BASE64字符串
        /// </summary>
        /// <param name="jsonObject"></param>
        /// <returns></returns>
        public static string JsonToBase64(JSONObject jsonObject)
        {
            // A null object yields an empty string, which Base64ToJson maps back to null.
            if (jsonObject == null) return string.Empty ;
            var jsonStr = KDObjectConverter.SerializeObject(jsonObject);
            var bytes = System.Text.Encoding.UTF8.GetBytes(jsonStr);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 通过上下文中的入口点 是否是OAuth登录进入
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns></returns>
        public static bool IsOAuthEntry(Context context)
        {
            // False for a null context or null EntryRole; otherwise true only when the role equals
            // OAuth or OO, ignoring case.
            return context != null && context.EntryRole != null
                            && (StringUtils.EqualsIgnoreCase(context.EntryRole, "OAuth")
                                || StringUtils.EqualsIgnoreCase(context.EntryRole, "OO")
                                );
        }

    }
}
