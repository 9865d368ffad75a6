using System;

namespace Kingdee.BOS.Mobile.Business
{
    /// <summary>
    /// Data for one check-in: the user, the coordinates, the address and the time.
    /// </summary>
    public class SignInInfo
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 签到纬度
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// 签到经度
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// 签到位置的地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 签到时间
        /// </summary>
        public DateTime SignInTime { get; set; }
    }
}
