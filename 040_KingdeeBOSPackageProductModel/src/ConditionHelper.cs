/*
 * Evaluates install conditions of the form key, operator, value, such as "$(Platform)==X64" or
 * "$(IIS)>=7", and returns true when a resource should apply. Values in the caller's dictionary
 * take precedence. Otherwise the platform comes from the running OS and the IIS version from the
 * registry. Empty, unmatched or unknown-key conditions all evaluate to true, so only the two
 * recognised keys can exclude anything.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Kingdee.BOS.Package.ProductModel
{
    public class ConditionHelper
    {
        public static bool ExecuteCondition(string condition)
        {
            return ExecuteCondition(condition, new System.Collections.Generic.Dictionary<string, string>());
        }
        public static bool ExecuteCondition(string condition, System.Collections.Generic.Dictionary<string, string> vals)
        {
            if (string.IsNullOrWhiteSpace(condition))
            {
                return true;
            }
            // The lazy key group stops at the first run of '=', '<' or '>' characters, and the
            // operator group takes that run whole. The value is the rest, so "'$(IIS)'>='7'"
            // splits into "'$(IIS)'", ">=" and "'7'".
            Regex reg = new Regex(@"(?<key>.*?)(?<c>[\=\>\<]+)(?<val>.*?)$", RegexOptions.IgnoreCase);

            var m = reg.Match(condition);
            if (m.Success)
            {
                // Only single quotes at the ends are removed and spaces remain, so "$(IIS) >= 7"
                // yields key "$(IIS) " and matches neither key below.
                var key = m.Groups["key"].Value.TrimStart("'".ToCharArray()).TrimEnd("'".ToCharArray());
                var val = m.Groups["val"].Value.TrimStart("'".ToCharArray()).TrimEnd("'".ToCharArray());
                var c = m.Groups["c"].Value.TrimStart("'".ToCharArray()).TrimEnd("'".ToCharArray());
                // Key matching is case-sensitive. With a supplied Platform value, the operator is
                // ignored and only case-insensitive equality counts.
                if (key.Equals("$(Platform)"))
                {
                    if (vals.ContainsKey("Platform"))
                    {
                        return val.Equals(vals["Platform"], StringComparison.CurrentCultureIgnoreCase);
                    }
                    return Platform(val);
                }
                if (key.Equals("$(IIS)"))
                {
                    if (vals.ContainsKey("IIS"))
                    {
                        int iisVal, condVal;
                        // A supplied IIS value is compared numerically only for operators
                        // containing '<' or '>' and only when both sides parse as integers. "=="
                        // or non-numeric text falls back to string equality.
                        if ((c.Contains(">") || c.Contains("<")) && int.TryParse(vals["IIS"], out iisVal) && int.TryParse(val, out condVal))
                        {
                            return CompareVer(iisVal, condVal, c);
                        }
                        return val.Equals(vals["IIS"], StringComparison.CurrentCultureIgnoreCase);
                    }
                    return IISVer(val, c);
                }

                return true;
            }
            else
            {
                return true;
            }

        }

        private static bool Platform(string val)
        {
            if (val.Equals("X64", StringComparison.CurrentCultureIgnoreCase) && Environment.Is64BitOperatingSystem)
            {
                return true;
            }
            if (val.Equals("X86", StringComparison.CurrentCultureIgnoreCase) && !Environment.Is64BitOperatingSystem)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The installed version is 0 when it cannot be read, so "$(IIS)&lt;8" holds without IIS.
        /// int.Parse throws on a non-integer value, and a single "=" or any other operator gives
        /// false.
        /// </summary>
        private static bool IISVer(string val, string c)
        {
            var ver = GetIISVer();


            int iisVer = int.Parse(val);
            if (c.Equals("=="))
            {
                if (ver != iisVer)
                {
                    return false;
                }
                return true;
            }
            else if (c.Equals(">"))
            {
                if (ver <= iisVer)
                {
                    return false;
                }
                return true;
            }
            else if (c.Equals(">="))
            {
                if (ver < iisVer)
                {
                    return false;
                }
                return true;
            }
            else if (c.Equals("<"))
            {
                if (ver >= iisVer)
                {
                    return false;
                }
                return true;
            }
            else if (c.Equals("<="))
            {
                if (ver > iisVer)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only operators containing '&lt;' or '&gt;' reach here, and text such as "=&gt;" returns
        /// false.
        /// </summary>
        private static bool CompareVer(int ver, int iisVer, string c)
        {
            switch (c)
            {
                case ">": return ver > iisVer;
                case ">=": return ver >= iisVer;
                case "<": return ver < iisVer;
                case "<=": return ver <= iisVer;
                default: return false;
            }
        }

        /// <summary>
        /// 获取IIS的版本信息
        /// </summary>
        /// <returns></returns>
        public static int GetIISVer()
        {
            // Any exception while reading or parsing MajorVersion is swallowed, leaving 0 as the
            // result.
            int iisVer = 0;
            try
            {
                var v = RegistryHelper.Read(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\InetStp", "MajorVersion", (value) =>
                {
                    return int.Parse(value.ToString());
                });
                iisVer = v;

            }
            catch (Exception)
            {
            }
            return iisVer;
        }
    }
}
