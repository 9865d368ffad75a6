using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 单点登录类
    /// </summary>
    [Serializable]
    public class SendUserExpaInfo
    {
        /// <summary>
        /// 是否需要重新发送（不需要则回复成功）
        /// </summary>
        public bool NeedSend { get; set; }

        /// <summary>
        /// 上次发送的用户
        /// 记录下发送单点登录时用户的变更情况
        /// </summary>
        public Int64 SendUser { get; set; }

        public string SendInfo { get; set; }

        /// <summary>
        /// Null until assigned. The same user may appear more than once, under different
        /// SendUserType values.
        /// </summary>
        public List<SendUserInfo> SendUsers { get; set; }

        //这个时间是用来避免拿到的数据时间还没到点的
        public DateTime ObtainDataTime { get; set; }

        /// <summary>
        /// 记录下本次同步的时间段
        /// </summary>
        public string SendInfoPeriod { get; set; }

        /// <summary>
        /// 记录下本次同步的数据状态接口返回
        /// </summary>
        public Kingdee.BOS.JSON.JSONArray SendInfoStates { get; set; }
    }
}
