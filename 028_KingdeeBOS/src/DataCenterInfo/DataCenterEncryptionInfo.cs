using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 加密平台信息类
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataCenterEncryptionInfo
    {
        /// <summary>
        /// FID
        /// </summary>
        [DataMember]
        public string FID { get; set; }

        /// <summary>
        /// 0服务器  1小应用(用于公钥加密数据流传递数据中心)
        /// </summary>
        [DataMember]
        public string DatacenterId { get; set; }

        /// <summary>
        /// 私钥
        /// </summary>
        [DataMember]
        public string PrivateKey { get; set; }

        /// <summary>
        /// 公钥
        /// </summary>
        [DataMember]
        public string PublicKey { get; set; }

        /// <summary>
        /// 加密方式
        /// </summary>
        [DataMember]
        public string FENCRYPTIONTYPE { get; set; }
    }
}
