/*
 * Switches process-wide serializer settings to plain Json when the IsAllowCloudIDE app setting is
 * true and the server reports a site BOS version at or below 8.1.725.9. Any failure, from parsing
 * the setting to fetching or parsing the version, is logged and swallowed, and the serializer
 * settings stay as they were.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.ServiceFacade.PelvaRa.Cloud;
using Kingdee.BOS.VersionInfor;
using System;
using System.Configuration;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.CloudIDE
{
    /// <summary>
    /// 云IDE 的帮助类
    /// </summary>
    /// <exclude />
    public class CloudIDEHelper
    {
        /// <summary>
        /// 对云IDE进行兼容处理 (8.1.725.9及其以下的服务器版本的BOS引擎代码不兼容, 云IDE同时检查BOS引擎版本)
        /// </summary>
        public static void CompatibilityCloudIDE()
        {
            try
            {
                //检查配置项决定是否进行兼容调整 (未定义配置项默认为关闭兼容)
                var isAllowCloudIDE = ConfigurationManager.AppSettings["IsAllowCloudIDE"] ?? "false";

                // bool.Parse accepts only true or false in any letter case, so a value such as 1
                // throws FormatException, which the catch below logs.
                var isAllowFlag = bool.Parse(isAllowCloudIDE);
                if (isAllowFlag)
                {
                    // 获得服务端版本号
                    var clienterServiceProxy = new ClienterServiceProxy();
                    string seriServerVersion = clienterServiceProxy.GetServerVersion("");
                    ServerVersion serverVersion = JSON.KDObjectConverter.DeserializeObject<ServerVersion>(seriServerVersion);
                    var serverBosDllVersion = serverVersion.SiteVer.Version;
                    Kingdee.BOS.Log.Logger.Info("BOS", $"CompatibilityCloudIDE serverBosDllVersion = {serverBosDllVersion}");
                    Version serverBosDllVersionObj = new Version(serverBosDllVersion);
                    Version stopVersion = new Version("8.1.725.9");
                    if (serverBosDllVersionObj <= stopVersion)
                    {
                        //兼容BOS引擎低于8.1.725.9新序列化代码
                        SerializerManager.EnableKDSVCJsonProg = false;
                        SerializerManager.KDSVCDefaultFormat = MessageFormats.Json;
                    }
                }
            }
            catch (Exception e)
            {
                Kingdee.BOS.Log.Logger.Error("BOS", $"CompatibilityCloudIDE Init exception", e);
            }
        }
    }
}
