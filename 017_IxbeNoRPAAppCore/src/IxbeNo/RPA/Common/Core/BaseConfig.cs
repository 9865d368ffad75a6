/*
 * Defines the RPA interface settings and token result types, and builds the settings from
 * appSettings each time GetApiConfig is called; CustomApi and TokenManager read them to decide
 * whether calls are allowed, where they go and how to log in.
 */
using System;
using System.Configuration;
using Kingdee.BOS;

namespace IxbeNo.RPA.Common.Core
{
    /// <summary>
    /// 小K-RPA接口配置：是否启用、服务地址和登录账号
    /// </summary>
    public class BaseConfig
    {
        public bool IsEnable { get; set; }

        /// <summary>
        /// 接口服务地址，如 http://127.0.0.1:8080/api/
        /// </summary>
        public string ServerUrl { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// 获取Token的返回结果；失败时 errorMsg 有值
    /// </summary>
    public class GetTokenResponse
    {
        public string token { get; set; }

        public string orgId { get; set; }

        public string errorMsg { get; set; }
    }

    /// <summary>
    /// 读取小K-RPA接口配置（应用程序配置 appSettings 的 RpaApiEnable、RpaApiServerUrl、RpaApiUserName、RpaApiPassword）
    /// </summary>
    public static class ConfigHelper
    {
        public static BaseConfig GetApiConfig(Context ctx)
        {
            var settings = ConfigurationManager.AppSettings;
            bool isEnable;
            return new BaseConfig
            {
                IsEnable = bool.TryParse(settings["RpaApiEnable"], out isEnable) && isEnable,
                ServerUrl = settings["RpaApiServerUrl"],
                UserName = settings["RpaApiUserName"],
                Password = settings["RpaApiPassword"]
            };
        }
    }
}
