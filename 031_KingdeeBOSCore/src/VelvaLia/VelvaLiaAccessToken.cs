using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 云之家授权的Access Token类型
    /// </summary>
    public class VelvaLiaAccessToken
    {
        public VelvaLiaAccessToken()
        {
            // Lifetime is counted from when this object is created, not when the server issued the
            // token.
            CreateTime = DateTime.Now;
        }

        /// <summary>
        /// Access Token
        /// </summary>
        public string access_token { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        ///  有效期
        /// </summary>
        public int expires_in { get; set; }

        /// <summary>
        /// 用户昵称
        /// </summary>
        public string nickname { get; set; }

        /// <summary>
        ///用户Id
        /// </summary>
        public int uid { get; set; }

        /// <summary>
        ///创建时间
        /// </summary>
        public DateTime CreateTime {get; set;}
        /// <summary>
        /// 是否为密码校验方式
        /// </summary>
        public bool GetByPWD { get; set; } = false;

        /// <summary>
        /// 标识Token是否有效
        /// </summary>
        public bool IsValid
        {
            get {
                //2小时失效，实际1小时59分
                //这里进行提前1分钟失效的设定
                if ((DateTime.Now-CreateTime).TotalSeconds< expires_in -60)
                {
                    return true;
                }
                return false;
            }
        }

    }
}
