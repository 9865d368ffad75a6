/*
 * Defines the data contracts for a synchronization record and for the installed package that a
 * record can carry. Only members marked DataMember are serialized. Every property in both classes
 * is marked.
 */
using System;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 同步数据结构
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SyncRecord
    {
        /// <summary>
        /// 同步记录的Id
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string ID
        { get; set; }
        /// <summary>
        /// 记录类型
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string RecordType
        { get; set; }

        /// <summary>
        /// 记录ID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string RecordID
        { get; set; }

        /// <summary>
        /// 记录日期
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime RecordDate
        { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string SyncState
        { get; set; }
        /// <summary>
        /// Holds the installed package this record refers to. It is null unless assigned, for
        /// example on records that are not about a package.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public InstalledPkgItem PkgItem
        { get; set; }
    }
    /// <summary>
    /// Describes one installed package: its ID, date, version, vendor ID, developer code and name.
    /// The same type appears in the InstalledPkgItems list of UploadFullDCInfo.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class InstalledPkgItem
    {
        /// <summary>
        /// 安装包Id
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string PKGID { get; set; }
        /// <summary>
        /// A DateTime rather than nullable, so an unset date shows up as DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime Date { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Version { get; set; }
        /// <summary>
        /// Stored beside PKGID, and nothing here checks that the two are consistent.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string ISVID { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string DevCode { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }
    }
}
