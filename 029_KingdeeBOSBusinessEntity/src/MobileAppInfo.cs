using System;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 移动端App信息
    /// </summary>
    public class MobileAppInfo
    {

        /// <summary>
        /// 移动应用标识
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 移动终端标识
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 移动终端类型，AndroidPhone, iPhone, WindowsPhone等
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// 客户端QCloud移动门户客户端的版本
        /// </summary>
        public string ClientVersion { get; set; }

        /// <summary>
        /// 终端运行操作系统
        /// </summary>
        public string ClientOS { get; set; }

        /// <summary>
        /// 企业号（企业号需要WEB端管理员审核后才能正常访问移动门户）
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 移动终端型号，当前版本未使用
        /// </summary>
        public string DeviceModel { get; set; }

        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime EffectiveDate { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime ExpirationDate { get; set; }
    }
}
