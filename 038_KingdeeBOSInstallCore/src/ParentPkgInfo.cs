/*
 * Data contract naming the package another package depends on, by id, version and dependency type,
 * as carried in StartPkgInfo.Parent.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 父包信息
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class ParentPkgInfo
    {
        [DataMember()]
        public string PkgId { get; set; }

        [DataMember()]
        public string Version { get; set; }

        [DataMember()]
        public DepType DepType { get; set; } 
    }
}
