/*
 * Static helpers for login statistics: one returns the JSON text of a new object built here, the
 * other finds a local IPv4 address.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace Kingdee.BOS.Core.Objects.Stat
{
    /// <summary>
    /// KD用户登录日志记录
    /// </summary>
    public class KDMobileStatUtils
    {

        /// <summary>
        /// 发送登录统计数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string SendLoginStatData(JSONObject data)
        {
            JSONObject rst_json = new JSONObject();
            return rst_json.ToJSONString();
        }

        public static string GetLocalAddressIP()
        {
            string AddressIP = string.Empty;
            try
            {
                // Starts from the host name, so the host name is what is returned when no IPv4
                // address is found.
                AddressIP = Dns.GetHostName();
                foreach (var ip in Dns.GetHostEntry(AddressIP).AddressList)
                {
                    // "InterNetwork" is the IPv4 address family; each match overwrites the
                    // previous one, so the last IPv4 address listed wins.
                    if (ip.AddressFamily.ToString() == "InterNetwork")
                    {
                        AddressIP = ip.ToString();
                    }
                }
            }
            catch (Exception)
            {
                
            }
            // Any exception is swallowed and the value reached so far is returned: empty if the
            // host name lookup failed, or the host name if the address lookup failed.
            return AddressIP;
        }
    }
}
