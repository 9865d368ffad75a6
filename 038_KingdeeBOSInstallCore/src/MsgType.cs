using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 消息类型
    /// </summary>
    [Serializable]
    [DataContract]
    [Flags]
   public enum MsgType
    {
        //
        // 摘要:
        //     信息。
        [EnumMember]
        Info = 1,
        //
        // 摘要:
        //     警告。
        [EnumMember]
        Warning = 2,
        //
        // 摘要:
        //     错误。
        [EnumMember]
        Error = 4,
        //
        // 摘要:
        //     致命错误。
        [EnumMember]
        FatalError = 8,

    }
}
