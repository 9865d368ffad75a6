/*
 * Looks up, by reflection, a compatibility service and two types that hold constants, any of which
 * may fail to load, and exposes their results as plain values. The static constructor runs Init
 * once. Init caches two static method handles and copies every non-null public static field of the
 * two constant types into case-insensitive name-to-string dictionaries. IsCompatibleServerVersion
 * and StrNoCompatibleInfo turn a field name into its stored value and pass that value to the
 * cached method. When anything is missing they fall back to false or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Kingdee.BOS.NotePrinting.Util
{
    internal static class CloudIDEUtils
    {
        private static MethodInfo _isCompatibleServerVersionMethod;
        private static MethodInfo _strNoCompatibleInfoMethod;
        /// <summary>
        /// Maps field name to value text. StringComparer.OrdinalIgnoreCase makes lookups such as
        /// "v1" and "V1" hit the same entry.
        /// </summary>
        private static Dictionary<string, string> _buildVererionDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> _publicDateDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static CloudIDEUtils()
        {
            Init();
        }
        private static void Init()
        {
            string fullName1 = "Kingdee.BOS.WinForm.CloudIDEService,Kingdee.BOS.WinForm";
            string fullName2 = "Kingdee.BOS.WinForm.C_IDEBuildVerConstDefine,Kingdee.BOS.WinForm";
            string fullName3 = "Kingdee.BOS.WinForm.C_IDEPubDateConstDefine,Kingdee.BOS.WinForm";
            Type type = null;
            // Type.GetType returns null when a type cannot be resolved, so each of the three
            // lookups is skipped on its own. An exception from any step is swallowed, keeping only
            // what was cached before it.
            try
            {
                type = Type.GetType(fullName1);
                if (type != null)
                {
                    _isCompatibleServerVersionMethod = type.GetMethod("IsCompatibleServerVersion", BindingFlags.Public | BindingFlags.Static);
                    _strNoCompatibleInfoMethod = type.GetMethod("StrNoCompatibleInfo", BindingFlags.Public | BindingFlags.Static);
                }
                type = Type.GetType(fullName2);
                if (type != null)
                {
                    var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static);
                    if (fields != null && fields.Length > 0)
                    {
                        for (int i = 0; i < fields.Length; i++)
                        {
                            var f = fields[i];
                            var v = f.GetValue(null);
                            // Null-valued fields are left out, so their names later behave as
                            // unknown keys.
                            if (v != null)
                            {
                                _buildVererionDic[f.Name] = v.ToString();
                            }
                        }
                    }
                }
                type = Type.GetType(fullName3);
                if (type != null)
                {
                    var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static);
                    if (fields != null && fields.Length > 0)
                    {
                        for (int i = 0; i < fields.Length; i++)
                        {
                            var f = fields[i];
                            var v = f.GetValue(null);
                            if (v != null)
                            {
                                _publicDateDic[f.Name] = v.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        internal static bool IsCompatibleServerVersion(string BuildVersions)
        {
            bool result = false;
            // Both the method handle and the key must exist. The method receives the field's
            // stored value, not the name passed in.
            if (_isCompatibleServerVersionMethod != null && _buildVererionDic.ContainsKey(BuildVersions))
            {
                var v = _isCompatibleServerVersionMethod.Invoke(null, new object[] { _buildVererionDic[BuildVersions] });
                if (v != null)
                {
                    result = (bool)v;
                }
            }
            return result;
        }
        public static string StrNoCompatibleInfo(String publishDate)
        {
            string result = string.Empty;
            if (_strNoCompatibleInfoMethod != null && _publicDateDic.ContainsKey(publishDate))
            {
                var v = _strNoCompatibleInfoMethod.Invoke(null, new object[] { _publicDateDic[publishDate] });
                if (v != null)
                {
                    result = v.ToString();
                }
            }
            return result;
        }

    }
}
