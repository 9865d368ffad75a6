/*
 * String constants for field comparison codes and a password-reset salt.
 */
namespace Kingdee.BOS.Core.Objects.Const
{
    /// <summary>
    /// 字段比较类型常量
    /// </summary>
    public static class FiledCompareTypeConst
    {
        /// <summary>
        /// These codes are strings, so compare them by string equality: "-1" is the other type, and
        /// "1" to "4" are the rest.
        /// </summary>
        public const string COMPARETYPR_OTHER = "-1";
        public const string COMPARETYPR_TEXT = "1";
        public const string COMPARETYPR_NUMBER = "2";
        public const string COMPARETYPR_DATE = "3";
        public const string COMPARETYPR_BASEINFO = "4";
    }

    /// <summary>
    /// 忘记密码常量
    /// </summary>
    public static class ForgetPwdConst
    {
        public const string Salt = "<FORGET_PWD_SALT_PLACEHOLDER>";
    }
}
