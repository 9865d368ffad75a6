/*
 * Builds LocaleValue objects that hold one translated text per locale, asking ResManager for the
 * resource text in each culture. The three loaders differ only in which locales they fill: the
 * current user's languages from the context, a fixed set of three, or a list the caller supplies.
 */
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Globalization;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 平台多语言使用工具类
    /// </summary>
    public static class MultiLangUtil
    {
        /// <summary>
        /// 默从翻译资源文本
        /// </summary>
        /// <returns></returns>
        public static string GetMultiLangTextEmptyTipString()
        {
            return "<No Trans>";
        }

        /// <summary>
        /// 加载当前登录用户所有支持的语种
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="description">资源文字（中文）</param>
        /// <param name="resourceID">资源ID</param>
        /// <param name="systemType">子系统type值</param>
        /// <param name="args">args</param>
        /// <returns></returns>
        public static LocaleValue LoadUseLanguageValue(this Context ctx,string description, string resourceID, SubSystemType systemType, params object[] args)
        {
            LocaleValue result = new LocaleValue();

            // Context为空时，系统默认语种
            if (ctx == null)
            {
                result = new LocaleValue(ResManager.LoadResFormat(description, resourceID, systemType, args));
                return result;
            }
            foreach (LanguageInfo lang in ctx.UseLanguages)
            {
                // 中文，直接传keyString（2052，中国大陆）
                if (lang.LocaleId == 2052)
                {
                    // For 2052 the description itself is the text, formatted with args only when
                    // some are given, so a description without args is returned unchanged and
                    // never passed to string.Format.
                    result[lang.LocaleId] = (args != null && args.Length > 0) ? string.Format(description, args) : description;
                    continue;
                }
                // Every other locale is looked up by its culture name; a LocaleId that CultureInfo
                // does not recognise throws at this point.
                result[lang.LocaleId] = ResManager.LoadResFormat(description, resourceID, new CultureInfo(lang.LocaleId).Name, systemType, args);
            }
            return result;
        }

        /// <summary>
        /// 加载所有支持的语种
        /// </summary>
        /// <param name="description">资源文字（中文）</param>
        /// <param name="resourceID">资源ID</param>
        /// <param name="systemType">子系统type值</param>
        /// <param name="args">args</param>
        ///.<returns></returns>
        public static LocaleValue LoadAllLanguageValue(string description, string resourceID, SubSystemType systemType, params object[] args)
        {
            LocaleValue result = new LocaleValue();

            // Unlike LoadUseLanguageValue, this fixed set sends 2052 through the resource lookup
            // instead of using the description directly, and it does not consult any user's
            // languages.
            int[] langes = new int[] { 2052, 1033, 3076 };
            foreach (int lang in langes)
            {
                result[lang] = ResManager.LoadResFormat(description, resourceID, new CultureInfo(lang).Name, systemType, args);
            }
            return result;
        }

        /// <summary>
        /// 加载语种
        /// </summary>
        /// <param name="langes">语种数组</param>
        /// <param name="description">资源文字（中文）</param>
        /// <param name="resourceID">资源ID</param>
        /// <param name="systemType">子系统type值</param>
        /// <param name="args">args</param>
        ///.<returns></returns>
        public static LocaleValue LoadLanguageValue(List<LanguageInfo> langes, string description, string resourceID, SubSystemType systemType, params object[] args)
        {
            LocaleValue result = new LocaleValue();
            // Every entry, 2052 included, comes from the resource lookup, so the caller decides
            // exactly which locales are filled.
            foreach (LanguageInfo lang in langes)
            {
                result[lang.LocaleId] = ResManager.LoadResFormat(description, resourceID, new CultureInfo(lang.LocaleId).Name, systemType, args);
            }
            return result;
        }
    }
}
