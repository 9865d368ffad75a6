using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 登录请求参数
    /// </summary>
    [Serializable]
    [DataContract]
    public class LoginInfo : LoginInfoBase
    {
        /// <summary>
        /// 第三方应用ID
        /// </summary>
        [DataMember]
        public string AppId { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        [DataMember]
        public string SignedData { get; set; }

        /// <summary>
        /// 时间戳（秒）
        /// </summary>
        [DataMember]
        public long Timestamp { get; set; }

        /// <summary>
        /// 登录类型（缺省为普通登录）
        /// </summary>
        [DataMember]
        public LoginType LoginType { get; set; }

        /// <summary>
        /// 踢出已登录会话的方式
        /// </summary>
        [DataMember]
        public int KickoutFlag { get; set; }

        /// <summary>
        /// 第三方平台标识（JSON）
        /// </summary>
        [DataMember]
        public string OpenToken { get; set; }

        /// <summary>
        /// 用户输入的图片验证码
        /// </summary>
        public string ValidationCode { get; set; }

        /// <summary>
        /// 客户端地址
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// 客户端计算机名
        /// </summary>
        public string ComputerName { get; set; }
    }
}
