namespace Kingdee.BOS.Core.Objects.MainConsole
{
    /// <summary>
    /// Form ids of the main console screens.
    /// </summary>
    public static class FormIdConst
    {
        public const string BOS_MainConsoleSutra = "BOS_MainConsoleSutra";

        public const string BOS_HtmlConsoleMain = "BOS_HtmlConsoleMain";

        public const string BOS_O2OHtmlConsoleMain = "BOS_O2OHtmlConsoleMain";

        public const string BOS_MainConsoleNewSutra = "BOS_MainConsoleNewSutra";

        public const string BOS_INFOPANEL = "BOS_INFOPANEL";

        /// <summary>
        /// 图表方案
        /// </summary>
        public const string BOS_ChartScheme = "BOS_ChartScheme";

        /// <summary>
        /// 权限项
        /// </summary>
        public const string SEC_PermissionItem = "SEC_PermissionItem";

        /// <summary>
        /// 图表查询、图表设置
        /// </summary>
        public const string BOS_ChartQuery = "BOS_ChartQuery";

        public const string BOS_ChartConfig = "BOS_ChartConfig";
    }
}
