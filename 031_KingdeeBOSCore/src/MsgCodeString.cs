/*
 * Gives each MsgCode member as a string through a static property of the same name. Every getter
 * calls ToString on the matching MsgCode value each time it is read, so the strings stay in step
 * with MsgCode and nothing is stored. The class has only static members, so it never needs to be
 * instantiated.
 */
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// The members are properties, not const fields, so their values can't be used where C# needs a
    /// compile-time constant, such as case labels or attribute arguments.
    /// </summary>
    public class MsgCodeString
    {
        /// <summary>
        /// 默认
        /// </summary>
        public static string Default
        {
            get
            {
                // Every getter in this class uses this same pattern: one MsgCode member turned
                // into a new string on each read.
                return MsgCode.Default.ToString();
            }
        }

        /// <summary>
        /// 上下文为空
        /// </summary>
        public static string ContextIsNull
        {
            get
            {
                return MsgCode.ContextIsNull.ToString();
            }
        }

        /// <summary>
        /// 权限不足
        /// </summary>
        public static string NoPermssion
        {
            get
            {
                // The property name keeps MsgCode's spelling, NoPermssion, because the value comes
                // from that member.
                return MsgCode.NoPermssion.ToString();
            }
        }

        /// <summary>
        /// 未知操作
        /// </summary>

        public static string OpNotFound
        {
            get
            {
                return MsgCode.OpNotFound.ToString();
            }
        }

        /// <summary>
        /// 操作失败，捕获异常
        /// </summary>
        public static string KDException
        {
            get
            {
                return MsgCode.KDException.ToString();
            }
        }

        /// <summary>
        /// formid不存在
        /// </summary>
        public static string FormIdNotFound
        {
            get
            {
                return MsgCode.FormIdNotFound.ToString();
            }
        }

        /// <summary>
        /// 插入数据失败
        /// </summary>
        public static string DBExecException
        {
            get
            {
                // The summary describes a failed insert, but the value is just the DBExecException
                // member's string.
                return MsgCode.DBExecException.ToString();
            }
        }

        /// <summary>
        /// License异常
        /// </summary>
        public static string LicenseError
        {
            get
            {
                // The result is just MsgCode.LicenseError's string. Any text shown to users is
                // built elsewhere.
                return MsgCode.LicenseError.ToString();
            }
        }

        /// <summary>
        /// 输入的参数非法
        /// </summary>
        public static string ArgInvalid
        {
            get
            {
                return MsgCode.ArgInvalid.ToString();
            }
        }

        /// <summary>
        /// KEY 找不到
        /// </summary>
        public static string KeyNotFound
        {
            get
            {
                return MsgCode.KeyNotFound.ToString();
            }
        }

        /// <summary>
        /// 没找到数据
        /// </summary>
        public static string NoData
        {
            get
            {
                return MsgCode.NoData.ToString();
            }
        }

        /// <summary>
        /// 数据不合法
        /// </summary>
        public static string ValidFailed
        {
            get
            {
                return MsgCode.ValidFailed.ToString();
            }
        }

        /// <summary>
        /// 非法操作
        /// </summary>
        public static string NotOperate
        {
            get
            {
                return MsgCode.NotOperate.ToString();
            }
        }

        /// <summary>
        /// 网络异常
        /// </summary>
        public static string NetCtrl
        {
            get
            {
                // As with the other getters, a change to the MsgCode member's name changes this
                // string too.
                return MsgCode.NetCtrl.ToString();
            }
        }

        /// <summary>
        /// 限制登录
        /// </summary>
        public static string LimitNoPass
        {
            get
            {
                return MsgCode.LimitNoPass.ToString();
            }
        }

        /// <summary>
        /// 禁用Admin
        /// </summary>
        public static string DisableAdminLogin
        {
            get
            {
                // Last of the getters. Each property name matches the MsgCode member it reads, so
                // callers can compare against either one.
                return MsgCode.DisableAdminLogin.ToString();
            }
        }
    }
}
