namespace Kingdee.BOS.Core.Const
{
    /// <summary>
    /// Key for the SMS prompting configuration check extension.
    /// </summary>
    public static class PlugInConst
    {
        /// <summary>
        /// SMS Prompting ;配置检查扩展
        /// </summary>
        public const string SMSPromptingConst = "SMSPrompting";
    }
}
