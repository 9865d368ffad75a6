using System;
using Kingdee.BOS.JSON;

namespace IxbeNo.Core.Mobile.GWB.MiniProgram
{
    /// <summary>
    /// 小程序代码管理 ComponentResult 返回结果
    /// </summary>
    public class ComponentResult
    {
        /// <summary>
        /// 0为成功，-1为失败
        /// </summary>
        public int ErrCode { get; set; }

        /// <summary>
        /// 返回描述
        /// </summary>
        public string ErrMsg { get; set;}

        /// <summary>
        /// 重组结果
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// 小程序版本实体
    /// </summary>
    public class MiniProgramVersionInfo
    {
        /// <summary>
        /// 小程序应用ID
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// 小程序应用AppSecret
        /// </summary>
        public string AppSecret { get; set; }
        /// <summary>
        /// 小程序版本配置ID
        /// </summary>
        public int VersionId { get; set; }
        /// <summary>
        /// 小程序版本描述
        /// </summary>
        public string VersionDesc { get; set; }
        /// <summary>
        /// 已上传的版本号
        /// </summary>
        public string UploadVersionNo { get; set; }
        /// <summary>
        /// 版本上传时间
        /// </summary>
        public DateTime UploadTime { get; set; }
        /// <summary>
        /// 最新提交的版本号
        /// </summary>
        public string CommitVersionNo { get; set; }
        /// <summary>
        /// 最近提交时间
        /// </summary>
        public DateTime CommitTime { get; set; }
        /// <summary>
        /// 最新发布的版本号
        /// </summary>
        public string ReleaseVersionNo { get; set; }
        /// <summary>
        /// 最近发布时间
        /// </summary>
        public DateTime ReleaseTime { get; set; }

        /// <summary>
        /// AnalyseID
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 小程序代码管理 小程序模板的版本
        /// </summary>
        public string LatestVersionNo { get; set; }

        /// <summary>
        /// Every string starts as a single space and VersionId as -1, so a new instance is never
        /// null but is not an empty string either; checks for "not set" must compare against these
        /// values. All three times start at construction time, not DateTime.MinValue.
        /// </summary>
        public MiniProgramVersionInfo()
        {
            AppId = " ";
            AppSecret = " ";
            VersionId = -1;
            VersionDesc = " ";
            LatestVersionNo = " ";
            UploadVersionNo = " ";
            UploadTime = DateTime.Now;
            CommitVersionNo = " ";
            CommitTime = DateTime.Now;
            ReleaseVersionNo = " ";
            ReleaseTime = DateTime.Now;
            FileId = " ";
        }
    }
}
