using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 签名模型
    /// </summary>
    [Serializable]
    public class Signature
    {
        /// <summary>
        /// 签名文件
        /// </summary>
        [XmlIgnore]
        public SignatureObject Content { get; set; }
        /// <summary>
        /// 签名类型
        /// </summary>
        public string SignatureType { get; set; }
        /// <summary>
        /// CER文件摘要
        /// </summary>
        public string CERNumber { get; set; }
        /// <summary>
        /// 清单文件签名内容Hash
        /// </summary>
        public string ContentHash { get; set; }

    }

    /// <summary>
    /// 要签名的文件对象
    /// </summary>
    [Serializable]
    public class SignatureObject
    {
        /// <summary>
        /// 功能供应商
        /// </summary>
        public string ISV { get; set; }
        /// <summary>
        /// 功能供应商代码
        /// </summary>
        public string ISVCode { get; set; }
        /// <summary>
        /// 程序包主题，或叫程序名称
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// 机器码
        /// </summary>
        public string ManchineKey { get; set; }
        /// <summary>
        /// 签名文件列表
        /// </summary>
        [XmlArray("Resource")]
        public List<ResourceItem> ResourceItems { get; set; }

        /// <summary>
        /// 签名文件摘要
        /// </summary>
        public string ManifestHash { get; set; }

        /// <summary>
        /// Returns the object serialized as XML rather than a display name.
        /// </summary>
        public override string ToString()
        {
            return Serializer.SerializeToXml(this);
        }
    }
}
