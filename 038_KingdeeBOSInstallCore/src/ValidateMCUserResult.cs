/*
 * Serializable pass/fail result with a message, shaped like ValidateInstallResult but without the
 * code and warnings.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    [Serializable()]
    [DataContract]
    public class ValidateMCUserResult
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        [DataMember]
        public bool IsSuccessfull { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
