/*
 * Holds the identity and version data shared by packages, and decides version compatibility by
 * exact match first, then by the attached VersionPolicy.
 */
using System;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class BaseModule
    {
        public BaseModule()
        {
        }

        /// <summary>
        /// 模块唯一关键字
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 模块的主键,若多个二进制同属于一个模块,以此主键标识
        /// </summary>
        public string MasterId { get; set; }
        /// <summary>
        /// 模块的名字
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 模块的描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 开发商
        /// </summary>
        public ISV Developer { get; set; }
        /// <summary>
        /// 产品版本,非序列化，对应于VersionStr,不直接读写Version字符串
        /// </summary>
        [XmlIgnore]
        public Version Version
        {
            get
            {
                Version ret;
                if (Version.TryParse(VersionStr, out ret))
                {
                    return ret;
                }

                return new Version(0, 0, 0, 0);
            }
            // Writes through to VersionStr, which is the value that gets serialized. The text
            // keeps only the parts the Version was built with, so new Version(1, 2) is stored as
            // 1.2.
            set
            {
                VersionStr = value.ToString();
            }
        }

        /// <summary>
        /// 序列化用的的版本号属性
        /// </summary>
        [XmlElement("Version")]
        public string VersionStr { get; set; }
        /// <summary>
        /// 版本策略
        /// </summary>
        public VersionPolicy VersionPolicy { get; set; }

        /// <summary>
        /// 探测当前插件是否与指定版本是兼容
        /// </summary>
        /// <param name="ver"></param>
        /// <returns></returns>
        public Compatibility CompatibleWith(Version ver)
        {
            if (Version == null || ver == null)
            {
                return Compatibility.NotDetermined;
            }
            // Equality compares all four parts, and an unset part differs from zero. A VersionStr
            // of 10.0.1765 therefore does not equal 10.0.1765.0, and that case falls through to
            // the policy.
            if (ver == Version)
            {
                return Compatibility.Compatible;
            }
            if (VersionPolicy != null)
            {
                return VersionPolicy.CompatibleWith(ver);
            }
            return Compatibility.NotDetermined;
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
