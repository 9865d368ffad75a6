/*
 * Two serializable data holders. The global session carries a session id, a trust level, and
 * Chinese and English site record numbers with their link URLs. The request names the cloud
 * service URL and this service's virtual directory.
 */
using System;
using System.Runtime.Serialization;

using Kingdee.BOS;

namespace Kingdee.BOS
{
    /// <summary>
    /// No member has a DataMember attribute, so data contract serialization writes none of them,
    /// and the same holds for KDGSRequest below. Binary serialization still covers every property.
    /// </summary>
    [Serializable()]
    [DataContract]
    public class KDGlobalSession
    {

        /// <summary>
        /// GSID
        /// </summary>
        public string Gsid { get; set; }

        /// <summary>
        /// 信任级别
        /// </summary>
        public int TRLevel { get; set; }

        /// <summary>
        /// 备案号-中文
        /// </summary>
        public string SiteRecordNop { get; set; }

        /// <summary>
        /// 备案号-英文
        /// </summary>
        public string SiteRecordNoe { get; set; }

        /// <summary>
        /// 备案号链接Url-中文
        /// </summary>
        public string SiteRecordNopUrl { get; set; }

        /// <summary>
        /// 备案号链接Url-英文
        /// </summary>
        public string SiteRecordNoeUrl { get; set; }
    }

    [Serializable()]
    [DataContract]
    public class KDGSRequest
    {
        /// <summary>
        /// 云星空服务网址
        /// </summary>
        public string GSUrl { get; set; }
        /// <summary>
        /// 本服务的虚拟目录
        /// </summary>
        public string ServerUrl { get; set; }

    }
}
