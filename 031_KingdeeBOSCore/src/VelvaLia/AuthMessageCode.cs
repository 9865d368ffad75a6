/*
 * Static string result codes for authorization failures. Each property returns its own name as the
 * text, so callers compare a returned code with these values by plain string equality.
 */
using Kingdee.BOS.Msg;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 用于异常返回处理结果常量值类
    /// </summary>
    public static class AuthMessageCode
    {
        /// <summary>
        /// 密码不对
        /// </summary>
        public static string InvalidPassword
        {
            get { return "InvalidPassword"; }
        }

        /// <summary>
        /// 未激活的结果码
        /// </summary>
        public static string NoActivated
        {
            get { return "NoActivated"; }
        }

        /// <summary>
        /// 云之家用户与AlleTra用户没有建立关系
        /// </summary>
        public static string NoAlleTraUser
        {
            get { return "NoAlleTraUser"; }
        }
    }
}
