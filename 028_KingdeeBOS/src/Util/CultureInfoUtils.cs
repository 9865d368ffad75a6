/*
 * Sets the current thread's formatting culture and UI culture from a user's locale. Later number
 * formatting, date formatting and resource lookups on that thread then follow it.
 */
using System.Globalization;
using System.Threading;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 当前线程的语言设置
    /// </summary>
    public static class CultureInfoUtils
    {
        /// <summary>
        /// 把当前线程的语言设为上下文用户的语言
        /// </summary>
        public static void SetCurrentLanguage(Context ctx)
        {
            // With no context or no user locale, the thread's culture is left unchanged.
            if (ctx != null && ctx.UserLocale != null)
            {
                SetCurrentLanguage(ctx, ctx.UserLocale.LCID);
            }
        }

        /// <summary>
        /// 把当前线程的语言设为指定的LCID
        /// </summary>
        public static void SetCurrentLanguage(Context ctx, int lcid)
        {
            // A zero or negative LCID is ignored, so the thread keeps its previous culture.
            if (lcid <= 0)
            {
                return;
            }
            // GetCultureInfo returns a shared read-only culture and throws
            // CultureNotFoundException for an LCID it does not know.
            CultureInfo culture = CultureInfo.GetCultureInfo(lcid);
            // Both cultures are set so that formatting and UI resource lookups use the same
            // language.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
