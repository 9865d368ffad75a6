using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 启动包信息
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class StartPkgInfo
    {
        /// <summary>
        /// New packages default to the Business dependency type.
        /// </summary>
        public StartPkgInfo()
        {
            this.DepType = DepType.Business;
        }
        /// <summary>
        /// 包ID
        /// </summary>
        [DataMember()]
        public string PkgId { get; set; }

        /// <summary>
        /// 包名
        /// </summary>
        [DataMember()]
        public string PkgName { get; set; }

        /// <summary>
        /// 包版本
        /// </summary>
        [DataMember()]
        public string Version { get; set; }

        /// <summary>
        /// 包地址
        /// </summary>
        [DataMember()]
        public string Uri { get; set; }

        /// <summary>
        /// 操作执行序号(0代表系统最先执行，99代表最后执行)
        /// </summary>
        [DataMember()]
        public int RunSeq { get; set; } 

        /// <summary>
        /// 环境依赖类型
        /// </summary>
        [DataMember()]
        public DepType DepType { get; set; }

        /// <summary>
        /// 统一编码
        /// </summary>
        [DataMember()]
        public string MasterId { get; set; }

        /// <summary>
        /// 低于该版本的补丁可以启用该补丁
        /// </summary>
        [XmlIgnore()]
        [IgnoreDataMember()]
        public string LessThenVersion { get; set; }

        /// <summary>
        /// 父补丁信息（依赖于哪个补丁）
        /// </summary>
        [DataMember]
        public ParentPkgInfo Parent { get; set; }

        /// <summary>
        /// 包类型
        /// </summary>
        [DataMember]
        public string PkgType { get; set; }
    }
}
