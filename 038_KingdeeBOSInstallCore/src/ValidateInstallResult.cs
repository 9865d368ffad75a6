/*
 * Serializable outcome of an install validation: success flag, error code, message and a list of
 * warnings, each with a subtype and text.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Warns has no initializer and stays null until a list is assigned, so check it before
    /// iterating.
    /// </summary>
    [Serializable()]
    [DataContract]
    public class ValidateInstallResult
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        [DataMember]
        public bool IsSuccessfull { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// 安装校验警告
        /// </summary>
        [DataMember]
        public List<WarnningItem> Warns { get; set; }
    }
}
