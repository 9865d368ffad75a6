/*
 * Digital signature record for a package. Content holds the signed subject fields as a
 * SignatureObject, next to the signature type, certificate number and a hash of the content.
 * Content is XmlIgnore, so XmlSerializer writes only the three string fields.
 */
using System;

namespace Kingdee.BOS.Install.Core.Model
{
    /// <summary>
    /// 数字签名对象
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    [Serializable]
    public class Signature
    {
        /// <summary>
        /// Signature内容
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SignatureObject Content { get; set; }
        /// <summary>
        /// 数字签名类型
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SignatureType { get; set; }
        /// <summary>
        /// 证书编号
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CERNumber { get; set; }
        /// <summary>
        /// 内容的HashValue
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContentHash { get; set; }
    }

    /// <summary>
    /// Carries the ISV, ISVCode, Subject, ManchineKey and ManifestHash values placed in
    /// Signature.Content.
    /// </summary>
    [Serializable]
    public class SignatureObject
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ISV { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ISVCode { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Subject { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ManchineKey { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ManifestHash { get; set; }
    }

}
