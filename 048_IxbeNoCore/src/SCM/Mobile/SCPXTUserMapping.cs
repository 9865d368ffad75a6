using System;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 用于表示SCP让渡授权用户表(T_SCP_SENBCHANGEUSER)
    /// </summary>
    [Serializable]
    public class SCPXTUserMapping
    {
        /// <summary>
        /// 业务系统Id
        /// </summary>
        public string OpenId { get; set; }
        /// <summary>
        /// 轻应用唯一标识
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// 云之家传入用户Id
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 云之家传入企业Id
        /// </summary>
        public string EId { get; set; }
    }
}
