/*
 * Records one use of a mobile light-app license: the third-party and ERP identities of the user,
 * the app and form, whether the app is standard or license-controlled, and the license type and
 * entry role.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 移动轻应用授权消费日志
    /// </summary>
    [Serializable]
    public class MobLightAppLicenseLog : BaseLogInfo
    {
        public MobLightAppLicenseLog(long invokingId)
            : base(invokingId)
        {
        }

        public string Eid { get; set; }

        public string CompanyName { get; set; }

        public string OpenId { get; set; }

        public string ThirdUserName { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        public string AppId { get; set; }

        public string FormId { get; set; }

        /// <summary>
        /// 是否标准轻应用
        /// </summary>
        public bool IsStandard { get; set; }

        /// <summary>
        /// 是否受许可控制
        /// </summary>
        public bool IsContorl { get; set; }

        public string LicenseType { get; set; }

        public string EntryRole { get; set; }
    }
}
