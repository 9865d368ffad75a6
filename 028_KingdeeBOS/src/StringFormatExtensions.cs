// Kingdee.BOS (part 028, own logic written from its callers: 081 StockDetail/*GetData.cs, 053 InitCalculateList.cs):
// string.Format as an extension of the format text.
namespace Kingdee.BOS
{
    public static class StringFormatExtensions
    {
        /// <summary>The format text with its {n} items replaced by the arguments (string.Format, current culture).</summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
