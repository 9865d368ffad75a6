namespace Kingdee.BOS.NotePrinting.ReportOne
{
    /// <summary>
    /// Currency codes and locale ids the currency renderers compare with (simplified Chinese 2052,
    /// traditional Chinese 3076, English 1033).
    /// </summary>
    public static class LanguageConstants
    {
        public const string CODE_CNY = "CNY";
        public const string CODE_RMB = "RMB";
        public const string CODE_HKD = "HKD";
        public const string CODE_USD = "USD";

        public const int lcId_C_CH = 2052;
        public const int lcId_C_HK = 3076;
        public const int lcId_ENG = 1033;
    }

    /// <summary>
    /// Font sizes (points) the grid renderers use for their captions and padding.
    /// </summary>
    public static class FontConstants
    {
        public const int FONT_SIZE_8 = 8;
        public const int FONT_SIZE_16 = 16;
    }
}
