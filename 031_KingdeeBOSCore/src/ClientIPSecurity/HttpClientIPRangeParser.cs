/*
 * Works out the client IP of an HTTP request by trying sources in a fixed order: the gateway
 * header, then two forwarded-for server variables, then the socket address. The forwarded-for
 * values are not used raw. Each one goes through the inherited GetXForwardForIP together with the
 * match rules, and only a non-blank result is kept. When debug logging is on, every input and the
 * chosen value are logged before the result is returned.
 */
using Kingdee.BOS.Core.IPSecurity.Rule;
using Kingdee.BOS.Log;
using System;
using System.Web;

namespace Kingdee.BOS.Core.ClientIPSecurity
{
    /// <summary>
    /// 有代理时获取客户端IP
    /// </summary>
    public class HttpClientIPRangeParser : HttpClientIPSignelParser
    {
        /// <summary>
        /// The key is handed to the base parser; in this class Key is only read by the debug log.
        /// </summary>
        public HttpClientIPRangeParser(string key) : base(key)
        {

        }

        /// <summary>
        /// 获取客户端IP
        /// </summary>
        /// <param name="ipMatchRuleCollection"></param>
        /// <param name="httpRequest"></param>
        /// <returns></returns>
        public override string GetClientIp(IPMatchRuleCollection ipMatchRuleCollection, HttpRequest httpRequest)
        {
            // A missing request gives an empty string rather than null, so callers can compare the
            // result without a null check.
            if (httpRequest == null)
            {
                return string.Empty;
            }
            #region 识别客户端IP，BeasAPP、TcpProxyAPP、应用服务器之前独立处理，其余走通用逻辑
            // The gateway value is taken as it stands and is never passed to GetXForwardForIP, so
            // the match rules have no effect on it.
            string strIP = httpRequest.ServerVariables["X-Gw-Client-Ip"];
            // X-Gw-Client-Ip:网关传入，跳过黑名单判断，优先识别，仅BeasAPP、TcpProxyAPP支持
            if (string.IsNullOrWhiteSpace(strIP))
            {
                // 获取请求头 X_Forwarded_For
                strIP = httpRequest.ServerVariables["HTTP_X_FORWARDED_FOR"];
                // 近端的HTTP_X_FORWARDED_FOR判断是否匹配，优先判断识别
                strIP = GetXForwardForIP(ipMatchRuleCollection, strIP);
            }
            // Each later source is read only when every earlier one gave null, empty or
            // whitespace, so the first non-blank value wins.
            if (string.IsNullOrWhiteSpace(strIP))
            {
                // 获取请求头 X_Forwarded_For
                strIP = httpRequest.ServerVariables["X_FORWARDED_FOR"];
                // 近端的X_FORWARDED_FOR判断是否匹配，优先判断识别
                strIP = GetXForwardForIP(ipMatchRuleCollection, strIP);
            }
            // REMOTE_ADDR is the last fallback and is used unfiltered; if it is also absent, the
            // method can still return null or blank.
            if (string.IsNullOrWhiteSpace(strIP))
            {
                // 最后取当前请求 IP
                strIP = httpRequest.ServerVariables["REMOTE_ADDR"];
            }
            #endregion
            #region 调试日志
            if (KDConfiguration.Current.IsStartWriteDebugLog)
            {
                // Logging is wrapped so that any failure while reading or writing these values is
                // only logged and never changes the returned IP.
                try
                {
                    Logger.Info("BOS ClientIP HttpClientIPRangeParser Key", Key);
                    Logger.Info("BOS ClientIP HttpClientIPRangeParser Key_value", httpRequest.ServerVariables[Key]);
                    Logger.Info("BOS ClientIP HttpClientIPRangeParser X-Gw-Client-Ip", httpRequest.ServerVariables["X-Gw-Client-Ip"]);
                    Logger.Info("BOS ClientIP HttpClientIPRangeParser HTTP_X_FORWARDED_FOR", httpRequest.ServerVariables["HTTP_X_FORWARDED_FOR"]);
                    Logger.Info("BOS ClientIP HttpClientIPRangeParser X_FORWARDED_FOR", httpRequest.ServerVariables["X_FORWARDED_FOR"]);
                    Logger.Info("BOS ClientIP HttpClientIPRangeParser REMOTE_ADDR", httpRequest.ServerVariables["REMOTE_ADDR"]);
                    Logger.Info("BOS ClientIP HttpClientIPRangeParser UserHostAddress", httpRequest.UserHostAddress);
                    Logger.Info("BOS ClientIP HttpClientIPRangeParser strIP", strIP);
                }
                catch (Exception ex)
                {
                    Logger.Error("BOS ClientIP ", ex.Message, ex);
                }
            }
            #endregion
            return strIP;
        }
    }
}
