/*
 * Names the session keys for the login verification code, the forgot-password verification code
 * and their matching change or send markers, and each value is the same text as its constant name.
 */
namespace Kingdee.BOS.Core.Const
{
    public class SessionConst
    {
        public const string VerificationCode = "VerificationCode";

        public const string IsChangeVerificationCode = "IsChangeVerificationCode";

        /// <summary>
        /// 用户忘记密码校验时输入的验证码
        /// </summary>
        public const string ForgetPwdVerificationCode = "ForgetPwdVerificationCode";

        /// <summary>
        /// 是否发送验证码
        /// </summary>
        public const string IsChangeForgetPwdVerifiCode = "IsChangeForgetPwdVerifiCode";
    }
}
