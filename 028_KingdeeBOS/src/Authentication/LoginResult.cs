using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 登录结果
    /// </summary>
    public enum LoginResultType
    {
        /// <summary>
        /// 失败
        /// </summary>
        Failure = 0,

        /// <summary>
        /// 失败（同Failure）
        /// </summary>
        Failed = Failure,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 成功（同Success）
        /// </summary>
        Successful = Success,

        /// <summary>
        /// 管理员登录失败
        /// </summary>
        AdminFailure = 2,

        /// <summary>
        /// 演示版已过期
        /// </summary>
        DemoTimeOut = 3,

        /// <summary>
        /// 没有启用的数据中心
        /// </summary>
        EnabledDataCenterNotExists = 4
    }

    /// <summary>
    /// 登录校验的结果
    /// </summary>
    [Serializable]
    [DataContract]
    public class LoginResult
    {
        /// <summary>
        /// 结果类型
        /// </summary>
        [DataMember]
        public LoginResultType LoginResultType { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// 结果消息的代码（成功时为"$$Successful"）
        /// </summary>
        public string MessageCode { get; set; }

        /// <summary>
        /// 登录成功后的上下文
        /// </summary>
        [DataMember]
        public Context Context { get; set; }

        /// <summary>
        /// 失败时的异常堆栈
        /// </summary>
        [DataMember]
        public string ErrorStackTrace { get; set; }

        /// <summary>
        /// 登录会话的kdservice-sessionid
        /// </summary>
        [DataMember]
        public string KDSVCSessionId { get; set; }
    }

    /// <summary>
    /// 登录结果类型的判断
    /// </summary>
    public static class LoginResultTypeExt
    {
        public static bool IsSuccessfull(LoginResultType type)
        {
            return type == LoginResultType.Success;
        }
    }
}
