/*
 * Lists the save file types as an enum whose six values, through DataContract and EnumMember, are
 * serialized by member name in data contracts.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Kingdee.BOS.ServiceHelper.Excel
{
    [DataContract, Serializable, Description("保存文件类型枚举形")]
    public enum SaveFileType
    {
        [EnumMember]
        XLSX,
        [EnumMember]
        XLS,
        [EnumMember]
        PDF,
        [EnumMember]
        CSV,
        [EnumMember]
        BIGEXCEL,
        [EnumMember]
        DEFAULT
    }
}
