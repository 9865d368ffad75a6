/*
 * Serializable arguments for a printer query: a remote print address, three flags and a job id.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataEntity.KDPrint
{
    [Serializable]
    [DataContract]
    public class KDPrinterQueryInfoArg
    {
        /// <summary>
        /// 远程服务器打印机，非本地打印机
        /// </summary>
        [DataMember]
        public string PrintAddress { get; set; }

        [DataMember]
        public bool IsDialog { get; set; }

        [DataMember]
        public bool IsDefaultInfo { get; set; }

        [DataMember]
        public bool IncludeAll { get; set; }

        /// <summary>
        /// Carries the same name as the JobId on KDPrinterQueryInfoResult.
        /// </summary>
        [DataMember]
        public string JobId { get; set; }

    }
}
