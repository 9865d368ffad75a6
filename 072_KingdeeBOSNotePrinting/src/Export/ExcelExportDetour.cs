/*
 * Through a method hook on DevExpress's XlFont, replaces the default body font used in Excel
 * export with a 10-point, Swiss-family, minor-scheme font in the theme's first dark color.
 */
using DevExpress.Export.Xl;
using Kingdee.BOS.Detour;

namespace Kingdee.BOS.NotePrinting.Export
{
    public class ExcelExportDetour : IMethodHook
    {
        /// <summary>
        /// Excel导出的默认正文字体
        /// </summary>
        [HookMethod("DevExpress.Export.Xl.XlFont")]
        public static XlFont BodyFont()
        {
            var bodyFont = new XlFont();
            bodyFont.Name = "Calibri";
            bodyFont.Size = 10D;
            bodyFont.FontFamily = XlFontFamily.Swiss;
            bodyFont.SchemeStyle = XlFontSchemeStyles.Minor;
            bodyFont.Color = XlColor.FromTheme(XlThemeColor.Dark1, 0D);
            return bodyFont;
        }

        /// <summary>
        /// Marked as the original-method entry that pairs with the BodyFont hook.
        /// </summary>
        [OriginalMethod]
        public static string BodyFont_Original()
        {
            return null;
        }
    }
}
