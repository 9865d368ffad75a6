using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 记录被授权过轻应用的人员信息 ，暂时不支持轻应用授权操作。所以会出现授权帐号失效无法授权等问题。
    /// </summary>
    public class LightAppAuthUserInfo
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime Time { get; set; }

    }
}
