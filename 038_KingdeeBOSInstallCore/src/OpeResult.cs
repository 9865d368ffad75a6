using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 通用操作结果枚举。
    /// </summary>
    [Serializable]
    [DataContract]
    public enum OpeResult
    {
        //
        // 摘要:
        //     0 执行成功。
        [EnumMember]
        Successfull = 0,
        //
        // 摘要:
        //     1 执行失败。
        [EnumMember]
        Fail = 1,
        //
        // 摘要:
        //     2 执行完成。
        [EnumMember]
        Complete = 2,
    }
}
