using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 警告子类型
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class WarnningItem
    {
        /// <summary>
        /// 警告子类型
        /// </summary>
        [DataMember]
        public string SubType { get; set; }

        /// <summary>
        /// 警告信息
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
