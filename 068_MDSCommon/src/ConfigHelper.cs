/*
 * Reads three appSettings values the first time each property is accessed and caches each result
 * in a nullable static field. Later reads return the cached value and do not consult the
 * configuration again. Each getter follows the same steps: return the cache if set, otherwise
 * check whether the key exists, convert its string, or fall back to a default (-1 for the count,
 * false for both flags).
 */
using System;
using System.Configuration;
using System.Linq;

namespace MDS.Common
{
    /// <summary>
    /// 配置信息的读取，一次读取全局使用
    /// </summary>
    public static class ConfigHelper
    {
        public static class AppConfig
        {
            public static class AppSettings
            {

                #region 最大允许多少台机器可以授权登录单据详情

                /// <summary>
                /// Null means the setting has not been read yet. Once assigned, nothing clears it,
                /// so the value stays fixed for the rest of the process.
                /// </summary>
                static int? _maxAllowedCommunicatorCount;
                /// <summary>
                /// 最大允许多少台机器可以授权登录单据详情，-1代表不限制
                /// </summary>
                public static int MaxAllowedCommunicatorCount
                {
                    get
                    {
                        if (_maxAllowedCommunicatorCount.HasValue)
                        {
                            return _maxAllowedCommunicatorCount.Value;
                        }
                        var key = "MaxAllowedCommunicatorCount";
                        // Checking AllKeys separates a missing key, which gives -1, from a present
                        // one. A present value that is not an integer, such as "abc", makes
                        // Convert.ToInt32 throw and leaves the field null, so the next read tries
                        // again.
                        if (ConfigurationManager.AppSettings.AllKeys.Contains(key) == true)
                        {
                            _maxAllowedCommunicatorCount = Convert.ToInt32(ConfigurationManager.AppSettings[key]);
                        }
                        else
                        {
                            _maxAllowedCommunicatorCount = -1;
                        }
                        return _maxAllowedCommunicatorCount.Value;
                    }
                }
                #endregion


                #region debug

                static bool? _debug;
                /// <summary>
                /// Debug
                /// </summary>
                public static bool Debug
                {
                    get
                    {
                        if (_debug.HasValue)
                        {
                            return _debug.Value;
                        }
                        var key = "Debug";
                        // Convert.ToBoolean accepts "true" or "false" in any letter case. Other
                        // text, such as "1", throws and leaves the cache unset.
                        if (ConfigurationManager.AppSettings.AllKeys.Contains(key) == true)
                        {
                            _debug = Convert.ToBoolean(ConfigurationManager.AppSettings[key]);
                        }
                        else
                        {
                            _debug = false;
                        }
                        return _debug.Value;
                    }
                }
                #endregion

                #region Test

                static bool? _test;
                /// <summary>
                /// Test
                /// </summary>
                public static bool Test
                {
                    get
                    {
                        if (_test.HasValue)
                        {
                            return _test.Value;
                        }
                        var key = "Test";
                        // A missing "Test" key caches false, the same fallback as Debug.
                        if (ConfigurationManager.AppSettings.AllKeys.Contains(key) == true)
                        {
                            _test = Convert.ToBoolean(ConfigurationManager.AppSettings[key]);
                        }
                        else
                        {
                            _test = false;
                        }
                        return _test.Value;
                    }
                }
                #endregion


            }
        }


    }
}
