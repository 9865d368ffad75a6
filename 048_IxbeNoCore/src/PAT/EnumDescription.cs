/*
 * Turns an enum member's name into its display text through a name-to-text dictionary built from
 * the constants in ChkStatus and CheckResultConst. GetEnumName gets that dictionary from
 * GetEnumDic and looks the value up in it. A new dictionary is built on every call, so the texts
 * are read afresh each time.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.PAT.Model;

namespace IxbeNo.Core.PAT
{
    /// <summary>
    /// 枚举
    /// </summary>
    public static class EnumDescription
    {
        /// <summary>
        /// 根据枚举类型和字符串值获取相应的名称
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="enumType">枚举类型</param>
        /// <param name="enumValue">枚举值</param>
        /// <returns></returns>
        public static string GetEnumName(Context ctx, Type enumType, string enumValue)
        {
            // If enumValue is not a key, TryGetValue sets enumName to null, so the method returns
            // null rather than an empty string. A null enumValue makes TryGetValue throw
            // ArgumentNullException.
            string enumName = string.Empty;
            Dictionary<string, string> enumDic = GetEnumDic(enumType);
            enumDic.TryGetValue(enumValue, out enumName);
            return enumName;
        }

        /// <summary>
        /// 根据枚举类型获取相应的枚举字典
        /// </summary>
        /// <param name="enumType">枚举类型</param>
        /// <returns>Dictionary[枚举值,枚举名称]</returns>
        public static Dictionary<string, string> GetEnumDic(Type enumType)
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            // The switch compares only the type's simple Name, so a type with either name in any
            // namespace matches, and any other type yields an empty dictionary. Example:
            // CheckResult.Warning.ToString() gives the key "Warning", which maps to
            // CheckResultConst.Warning.
            switch (enumType.Name)
            {
                case "PatrolCheckStatus":
                    keyValuePairs.Add(PatrolCheckStatus.Ready.ToString(), ChkStatus.Ready);
                    keyValuePairs.Add(PatrolCheckStatus.Doing.ToString(), ChkStatus.Doing);
                    keyValuePairs.Add(PatrolCheckStatus.Over.ToString(), ChkStatus.Over);
                    keyValuePairs.Add(PatrolCheckStatus.Disable.ToString(), ChkStatus.Disable);
                    break;
                case "CheckResult":
                    keyValuePairs.Add(CheckResult.Default.ToString(), CheckResultConst.Default);
                    keyValuePairs.Add(CheckResult.Pass.ToString(), CheckResultConst.Pass);
                    keyValuePairs.Add(CheckResult.NotPass.ToString(), CheckResultConst.NotPass);
                    keyValuePairs.Add(CheckResult.Warning.ToString(), CheckResultConst.Warning);
                    keyValuePairs.Add(CheckResult.Error.ToString(), CheckResultConst.Error);
                    break;
            }
            return keyValuePairs;
        }
    }
}
