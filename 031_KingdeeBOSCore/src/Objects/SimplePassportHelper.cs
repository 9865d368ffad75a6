/*
 * Computes and verifies signatures for third-party login requests, with the algorithm chosen by a
 * configured version string. The static constructor reads that version once and registers one sign
 * and one check delegate per version in two dictionaries. The public methods look up the
 * configured version and fall back to the latest, V2, when it is not registered. V1 and V2 each
 * compute their own signature from the value array, V0 signs in the latest format but accepts a
 * signature matching any other version, and checks compare case-insensitively without stopping at
 * the first differing character.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Objects
{
    /// <summary>
    /// 第三方登录授权可选择签名校验算法版本
    /// 根据配置的SimplePassportVersion控制
    /// V0:表示兼容V1与V2的签名校验算法
    /// V1:表示使用SHA1的签名校验算法
    /// V2:表示使用SHA 256的签名校验算法(默认)
    /// </summary>
    public class SimplePassportHelper
    {
        #region 字段和构造函数
        private const string V0 = "V0";
        private const string V1 = "V1";
        private const string V2 = "V2";
        /// <summary>
        /// Starts as V2 and is replaced from configuration in the static constructor; an
        /// unregistered value makes the public methods use _latestVer.
        /// </summary>
        static string _version = V2;
        static string _latestVer = V2;
        private delegate string GetSignDelegate(string[] arr);
        private delegate bool CheckSignDelegate(string[] arr, string SignInfo);
        static Dictionary<string, GetSignDelegate> actions = new Dictionary<string, GetSignDelegate>();
        static Dictionary<string, CheckSignDelegate> checkactions = new Dictionary<string, CheckSignDelegate>();
        static SimplePassportHelper()
        {
            // Read once per process; changing the configuration later has no effect on this class.
            _version = KDConfiguration.Current.SimplePassportVersion;
            actions.Add(V0, GetSign_V0);
            actions.Add(V1, GetSign_V1);
            actions.Add(V2, GetSign_V2);

            checkactions.Add(V0, CheckSign_V0);
            checkactions.Add(V1, CheckSign_V1);
            checkactions.Add(V2, CheckSign_V2);
        }
        #endregion

        #region 公开方法，根据配置获取签名
        /// <summary>
        /// 将未加密的签名信息数组，根据指定方法的规则，返回签名信息
        /// </summary>
        /// <param name="arr">未加密的签名信息数组</param>
        /// <returns>签名信息</returns>
        public static string GetSignInfo(string[] arr)
        {
            GetSignDelegate areaDelegate;
            // 如果当前没有指定的方法，返回容器版本对于的方法，如果无法找到，将返回最新版本的方法
            if (actions.TryGetValue(_version, out areaDelegate))
            {

                return areaDelegate(arr);

            }
            // Fallback example: a configured "V3", or a lower-case "v2" since the dictionary uses
            // the default case-sensitive comparer, has no entry, so V2 signing is used.
            return actions[_latestVer](arr);
        }
        #endregion

        #region 公开方法，根据配置的版本校验签名
        /// <summary>
        /// 校验客户端的签名信息，根据配置的版本选择校验方法，找不到时使用最新版本的方法
        /// </summary>
        /// <param name="arr">未加密的是签名信息数组</param>
        /// <param name="signInfo">签名信息</param>
        /// <returns>是否一致</returns>
        public static bool CheckSignInfo(string[] arr, string signInfo)
        {
            CheckSignDelegate areaDelegate;
            // 如果当前没有指定的方法，返回容器版本对于的方法，如果无法找到，将返回最新版本的方法
            if (checkactions.TryGetValue(_version, out areaDelegate))
            {
                return areaDelegate(arr, signInfo);
            }
            return checkactions[_latestVer](arr, signInfo);
        }
        #endregion

        #region 公开方法，根据单点登录的签名信息判断老版本问题
        /// <summary>
        /// 根据客户端传递过来的签名判断是否是老版本客户端提交
        /// </summary>
        /// <param name="signInfo"></param>
        /// <returns></returns>
        public static string CheckSignVersion(string signInfo)
        {
            string errorMsg = "";
            if (StringUtils.EqualsIgnoreCase(_version, V2))
            {
                // A hex SHA-256 digest has 64 characters, so under V2 a shorter signature is
                // treated as coming from an old client and gets a localized message; any other
                // version, or a long enough signature, returns an empty string.
                if (signInfo.Count() < 64)
                {
                    errorMsg = ResManager.LoadKDString("为了提升系统集成安全性，第三方登录授权接口做了加密算法升级，请使用SHA256签名算法生成签名后重新登录！", "00215141000009449", SubSystemType.BOS, new object[0]);
                }
            }
            return errorMsg;
        }
        #endregion

        #region 私有方法，获取签名与校验签名
        /// <summary>
        /// 获取签名(V0), 获取最高版本的签名方式
        /// </summary>
        /// <param name="arr">签名数组</param>
        /// <returns>签名字符串</returns>
        private static string GetSign_V0(string[] arr)
        {
            GetSignDelegate area;
            if (actions.TryGetValue(_latestVer, out area))
            {
                // Signs with whatever _latestVer names, so V0 produces the newest signature
                // format, with V2 as the fallback.
                return area(arr);
            }
            return actions[V2](arr);
        }

        /// <summary>
        /// 获取签名(V1), 指定版本的签名方式
        /// </summary>
        /// <param name="arr">签名数组</param>
        /// <returns>签名字符串</returns>
        private static string GetSign_V1(string[] arr)
        {
            return SHA1Util.GetSignature(arr);
        }

        /// <summary>
        /// 获取签名(V2), 指定版本的签名方式
        /// </summary>
        /// <param name="arr">签名数组</param>
        /// <returns>签名字符串</returns>
        private static string GetSign_V2(string[] arr)
        {
            // 对字符组数进行排序
            Array.Sort(arr, StringComparer.Ordinal);
            // The sort above reorders the caller's array in place, so the input order does not
            // change the signature, but the caller sees its array sorted afterwards. Example:
            // {"b","a"} is joined as "ab" before hashing.
            var arrJoin = string.Join(string.Empty, arr);
            var str = KDSHA256.Sha256Hex(arrJoin);
            return str;
        }

        /// <summary>
        /// 校验签名(V0),遍历V0以外的方式，哪一个方法一致返回true
        /// </summary>
        /// <param name="arr">签名数组</param>
        /// <param name="signInfo">签名字符</param>
        /// <returns>返回是否匹配</returns>
        private static bool CheckSign_V0(string[] arr, string signInfo)
        {
            var res = false;
            // Tries each registered check except V0 itself, which keeps this method from calling
            // itself; a null, empty or blank signature never matches, and the first match ends the
            // loop.
            foreach (var areaItem in checkactions)
            {
                if (!StringUtils.EqualsIgnoreCase(areaItem.Key, V0) && (!(ObjectUtils.IsNullOrEmptyOrWhiteSpace(signInfo))) && areaItem.Value(arr, signInfo))
                {
                    res = true;
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// 校验签名(V1),按V1的签名方式校验
        /// </summary>
        /// <param name="arr">签名数组</param>
        /// <param name="signInfo">签名字符</param>
        /// <returns>返回是否匹配</returns>
        private static bool CheckSign_V1(string[] arr, string signInfo)
        {
            var newSignature = GetSign_V1(arr);
            return FixedTimeEqualsIgnoreCase(newSignature, signInfo);
        }

        /// <summary>
        /// 校验签名(V2),按V2的签名方式校验
        /// </summary>
        /// <param name="arr">签名数组</param>
        /// <param name="signInfo">签名字符</param>
        /// <returns>返回是否匹配</returns>
        private static bool CheckSign_V2(string[] arr, string signInfo)
        {
            var newSignature = GetSign_V2(arr);
            return FixedTimeEqualsIgnoreCase(newSignature, signInfo);
        }

        /// <summary>
        /// 不区分大小写比较签名，比较耗时与不一致的位置无关
        /// </summary>
        /// <param name="expected">计算出的签名</param>
        /// <param name="actual">客户端签名</param>
        /// <returns>是否一致</returns>
        private static bool FixedTimeEqualsIgnoreCase(string expected, string actual)
        {
            // Two nulls count as equal and one null as unequal; a length mismatch returns at once,
            // before any character is compared.
            if (expected == null || actual == null)
            {
                return expected == null && actual == null;
            }
            if (expected.Length != actual.Length)
            {
                return false;
            }
            int diff = 0;
            // Every position is compared, and differences are ORed together instead of returning
            // early. Example: "ab1" and "AB1" XOR to zero at each position after upper-casing, so
            // diff stays 0; "ab1" and "ab2" leave 3 from '1'^'2', so the result is false.
            for (int i = 0; i < expected.Length; i++)
            {
                diff |= char.ToUpperInvariant(expected[i]) ^ char.ToUpperInvariant(actual[i]);
            }
            return diff == 0;
        }
        #endregion
    }

}
