/*
 * Encodes and decodes JWT tokens signed with HMAC-SHA256 through the JWT library, using a Json.NET
 * serializer and base64url encoding. Each method builds its own algorithm, serializer and encoder
 * objects on every call, so no state is shared between calls. Encode signs a payload dictionary
 * with the key. Decode returns the payload as a JSON string, and DecodeToDictionary returns it as
 * a dictionary. When verify is true, both decoders check the signature and validate time claims
 * against the current UTC time.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Util
{
    public static class JwtUtils
    {
        #region 加密
        /// <summary>
        /// 使用HMAC算法加密
        /// </summary>
        /// <param name="payload">数据载体</param>
        /// <param name="key">秘钥</param>
        /// <returns>字符串</returns>
        public static string Encode(Dictionary<string, object> payload, string key)
        {
            //编码
            JWT.Algorithms.IJwtAlgorithm _IJwtAlgorithm = new JWT.Algorithms.HMACSHA256Algorithm();//HMAC算法
            JWT.IJsonSerializer _IJsonSerializer = new JWT.Serializers.JsonNetSerializer();//序列化Json
            JWT.IBase64UrlEncoder _IBase64UrlEncoder = new JWT.JwtBase64UrlEncoder();
            JWT.IJwtEncoder _IJwtEncoder = new JWT.JwtEncoder(_IJwtAlgorithm, _IJsonSerializer, _IBase64UrlEncoder);
            // The key is the HMAC secret, and the same key must be passed to the decoders for
            // verification to pass.
            return _IJwtEncoder.Encode(payload, key);
        }
        #endregion
        #region 解密
        /// <summary>
        /// 使用HMAC算法解密
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="key">秘钥</param>
        /// <param name="verify">是否校验合法性</param>
        /// <returns>数据体</returns>
        public static string Decode(string token, string key, bool verify = true)
        {
            JWT.Algorithms.IJwtAlgorithm _IJwtAlgorithm = new JWT.Algorithms.HMACSHA256Algorithm();//HMAC算法
            JWT.IJsonSerializer _IJsonSerializer = new JWT.Serializers.JsonNetSerializer();//序列化Json
            JWT.IBase64UrlEncoder _IBase64UrlEncoder = new JWT.JwtBase64UrlEncoder();
            //日期处理
            JWT.IDateTimeProvider _IDateTimeProvider = new JWT.UtcDateTimeProvider();
            // The validator checks time claims such as expiry against UTC now, and only when
            // verify is true.
            JWT.IJwtValidator _IJwtValidator = new JWT.JwtValidator(_IJsonSerializer, _IDateTimeProvider);
            JWT.IJwtDecoder _IJwtDecoder = new JWT.JwtDecoder(_IJsonSerializer, _IJwtValidator, _IBase64UrlEncoder, _IJwtAlgorithm);
            // With verify false, the payload is returned without checking the signature.
            return _IJwtDecoder.Decode(token, key, verify);
        }

        /// <summary>
        /// 解码
        /// </summary>
        public static IDictionary<string, object> DecodeToDictionary(string token, string key, bool verify = true)
        {
            JWT.Algorithms.IJwtAlgorithm _IJwtAlgorithm = new JWT.Algorithms.HMACSHA256Algorithm();//HMAC算法
            JWT.IJsonSerializer _IJsonSerializer = new JWT.Serializers.JsonNetSerializer();//序列化Json
            JWT.IBase64UrlEncoder _IBase64UrlEncoder = new JWT.JwtBase64UrlEncoder();
            //日期处理
            JWT.IDateTimeProvider _IDateTimeProvider = new JWT.UtcDateTimeProvider();
            JWT.IJwtValidator _IJwtValidator = new JWT.JwtValidator(_IJsonSerializer, _IDateTimeProvider);
            JWT.IJwtDecoder _IJwtDecoder = new JWT.JwtDecoder(_IJsonSerializer, _IJwtValidator, _IBase64UrlEncoder, _IJwtAlgorithm);
            // Uses the same pipeline as Decode but deserializes the payload into a dictionary
            // instead of returning raw JSON.
            return _IJwtDecoder.DecodeToObject(token, key, verify);
        }
        #endregion
    }
}
