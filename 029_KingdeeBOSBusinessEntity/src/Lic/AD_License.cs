/*
 * Holds the response shapes for license building. LicenseBuildResult returns a job ID in its data,
 * and LicenseBuildProcessResult reports progress as finished and total counts with a status code.
 * LicenseFileInfo holds a license file's bytes together with its ID, description, package, date
 * and type.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.Lic
{
    public class LicenseBuildData
    {
        public string job_id { get; set; }
    }

    /// <summary>
    /// finish and total are counts, so a running job (status 2) with finish 3 and total 12 still
    /// has 9 left.
    /// </summary>
    public class LicenseBuildProcessData
    {
        /// <summary>
        /// 执行个数
        /// </summary>
        public int finish { get; set; }
        /// <summary>
        /// 1-执行完毕，0-执行失败，2-执行中
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 总含执行个数
        /// </summary>
        public int total { get; set; }
    }

    /// <summary>
    /// data holds the progress counts, and it is meaningful only when errcode is 0.
    /// </summary>
    public class LicenseBuildProcessResult
    {
        /// <summary>
        /// 错误码，0-成功，非0-失败
        /// </summary>
        public int errcode { get; set; }
        /// <summary>
        /// 接口调用不成功的情况下，错误信息描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 返回数据
        /// </summary>
        public LicenseBuildProcessData data { get; set; }
    }

    /// <summary>
    /// data holds the job ID, and it is meaningful only when errcode is 0.
    /// </summary>
    public class LicenseBuildResult
    {
        /// <summary>
        /// 错误码，0-成功，非0-失败
        /// </summary>
        public int errcode { get; set; }
        /// <summary>
        /// 接口调用不成功的情况下，错误信息描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 返回数据
        /// </summary>
        public LicenseBuildData data { get; set; }
    }

    public class LicenseFileInfo
    {
        public string Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Content holds the raw file bytes and is null until it is assigned.
        /// </summary>
        public byte[] Content { get; set; }
        public string PackageId { get; set; }
        public DateTime Date { get; set; }
        public int Type { get; set; }
    }
}
