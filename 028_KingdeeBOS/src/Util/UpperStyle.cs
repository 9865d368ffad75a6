namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 转换类型枚举
    /// </summary>
    public enum UpperStyle
    {
        /// <summary>
        /// 人名币风格
        /// </summary>
        ChineseRmbStyle,

        /// <summary>
        /// 英市惯用风格
        /// </summary>
        EnglishDollarStyle,

        /// <summary>
        /// 英语小写风格
        /// </summary>
        EnglishWithoutStyle,

        /// <summary>
        /// 人名币正风格
        /// </summary>
        ChineseRmbZhengStyle,

        /// <summary>
        /// 人名币正元风格
        /// </summary>
        ChineseRmbZhengYuanStyle,

        /// <summary>
        /// 英语分大写风格
        /// </summary>
        EnglishUppercaseCentsStyle,

        /// <summary>
        /// 英语元大写风格
        /// </summary>
        EnglishUppercaseDollarsStyle,

        /// <summary>
        /// 英语点大写风格
        /// </summary>
        EnglishUppercasePointStyle,

        /// <summary>
        /// 英语分数大写风格
        /// </summary>
        EnglishUppercaseFractionStyle
    }

}
