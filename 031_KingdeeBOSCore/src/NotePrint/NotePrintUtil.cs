/*
 * Turns an export file-name definition into a name template: fixed text is copied as it is, and
 * every other member becomes a {key} placeholder.
 */
using Kingdee.BOS.Util;
using System;
using System.Data;

namespace Kingdee.BOS.Core.NotePrint
{
    public static class NotePrintUtil
    {
        public static string CreateExportDynamicFileName(ExprotFileName exprotFileName)
        {
            string str = string.Empty;
            // A null definition gives an empty template.
            if (exprotFileName == null)
            {
                return str;
            }
            // Example: FixedText "SO_", Field FBillNo and BaseData FCustId with FieldKey FName
            // give "SO_{FBillNo}{FCustId.FName}". Members of any other type are skipped.
            foreach (ConditionMember member in exprotFileName.ConditionMembers)
            {
                if (member.Type == MemberType.FixedText)
                {
                    str += member.Value;
                }
                else if (member.Type == MemberType.SystemVariables)
                {
                    str = str + "{" + member.BaseDataKey + "}";
                }
                else if (member.Type == MemberType.Field)
                {
                    str = str + "{" + member.FieldKey + "}";
                }
                else if (member.Type == MemberType.BaseData)
                {
                    // Without a field key, a base-data member becomes {BaseDataKey}, the same form
                    // a system variable takes.
                    if (ObjectUtils.IsNullOrEmpty(member.FieldKey))
                    {
                        str = str + "{" + member.BaseDataKey + "}";
                    }
                    else
                    {
                        str = str + "{" + member.BaseDataKey + "." + member.FieldKey + "}";
                    }
                }
            }
            return str;
        }
    }
}
