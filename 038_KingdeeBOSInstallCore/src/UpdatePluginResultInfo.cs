/*
 * Serializable result of a plugin update: error code, message and success flag, each set
 * independently.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    [Serializable()]
    [DataContract()]
    public class UpdatePluginResultInfo
    {
        [DataMember()]
        public int ErrorCode { get; set; }

        [DataMember()]
        public string Message { get; set; }

        [DataMember()]
        public bool Successful { get; set; }
    }
}
