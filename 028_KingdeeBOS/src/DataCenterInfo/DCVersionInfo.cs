/*
 * Describes a data center's product version together with its history of major versions and
 * patches. The types are data contracts whose DataMember properties make up the serialized shape.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 有关于数据中心的版本信息
    /// </summary>
    [Serializable]
    [DataContract]
    public class DCVersionInfo
    {
        /// <summary>
        /// 产品版本号
        /// </summary>
        [DataMember]
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// 产品的主版本号列表
        /// </summary>
        [DataMember]
        public List<MajorVerInfo> Majors
        {
            // Stays null until assigned. Each entry records one major version with its latest
            // patch number and dates.
            get;
            set;
        }

        /// <summary>
        /// 本补丁总数量
        /// </summary>
        [DataMember]
        public string CurPatchNum
        {
            // Held as a string even though it counts patches, so callers must parse it before
            // doing arithmetic.
            get;
            set;
        }

        /// <summary>
        /// 本补丁日期
        /// </summary>
        [DataMember]
        public DateTime CurPatchDate
        {
            // A DateTime rather than nullable, so an unset value shows up as DateTime.MinValue.
            get;
            set;
        }
    }

    /// <summary>
    /// 有关具体版本的信息
    /// </summary>
    [Serializable]
    [DataContract]
    public class MajorVerInfo
    {
        /// <summary>
        /// 主版本号
        /// </summary>
        [DataMember]
        public int MajorVer
        {
            // The only numeric version field, which allows major versions to be ordered directly.
            get;
            set;
        }

        /// <summary>
        /// 创建主版本号的时间
        /// </summary>
        [DataMember]
        public DateTime MajorVerDate
        {
            get;
            set;
        }

        /// <summary>
        /// 补丁包的版本号
        /// </summary>
        [DataMember]
        public string PatchNum
        {
            get;
            set;
        }

        /// <summary>
        /// 创建补丁包的时间
        /// </summary>
        [DataMember]
        public DateTime PatchDate
        {
            get;
            set;
        }
    }


}
