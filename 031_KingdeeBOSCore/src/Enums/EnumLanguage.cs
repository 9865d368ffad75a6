namespace Kingdee.BOS.Core.Enums
{
    /// <summary>
    /// 语言（值为LCID）
    /// </summary>
    public enum EnumLanguage
    {
        /// <summary>
        /// 中文简体
        /// </summary>
        CHS = 2052,
        /// <summary>
        /// 中文繁体
        /// </summary>
        CHT = 3076
    }
}
