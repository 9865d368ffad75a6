/*
 * Each Language pairs a locale id with a display alias. A static, thread-safe registry is seeded
 * with three languages and grows as contexts report further system or used languages. getLanguage
 * looks up this registry, and the GetAll methods add any missing languages from a context before
 * returning ids or objects. GetMultiLanguageValue picks a list of locale ids, either one given id
 * or the registry or context list, and joins each LocaleValue's texts for those ids into one
 * comma-separated string.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using static Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.R1PrintEngine;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    public class Language
    {
        /// <summary>
        /// Display name returned by getAlias and ToString.
        /// </summary>
        private string _alias;

        /// <summary>
        /// Locale id used as the registry key.
        /// </summary>
        private int _loacle;
        /// <summary>
        /// 简体中文
        /// </summary>
        public static Language zh_CN = new Language(2052, ResManager.LoadKDString("简体中文", "002425030019639", SubSystemType.UI));

        /// <summary>
        /// 英文
        /// </summary>
        public static Language en = new Language(1033, ResManager.LoadKDString("英文", "002425030019642", SubSystemType.UI));

        /// <summary>
        /// 繁体中文
        /// </summary>
        public static Language zh_TW = new Language(3076, ResManager.LoadKDString("繁体中文", "002425030019645", SubSystemType.UI));

        /// <summary>
        /// Registry shared by all callers. In this code entries are added but never removed or
        /// replaced once present.
        /// </summary>
        private static ConcurrentDictionary<int, Language> language = new ConcurrentDictionary<int, Language>();

        /// <summary>
        /// 中英文三种
        /// </summary>
        public static Language[] SUPPORT_LANGUAGES = { zh_CN, zh_TW, en };

        /// <summary>
        /// Static field initializers run before this constructor body, so the three languages
        /// already exist when they are stored.
        /// </summary>
        static Language()
        {
            language[2052] = zh_CN;
            language[1033] = en;
            language[3076] = zh_TW;
        }

        public Language(int loacle, string alias)
        {
            _loacle = loacle;
            _alias = alias;
        }

        /// <summary>
        /// 根据locale获取一个Language
        /// </summary>
        /// <param name="locale"></param>
        /// <returns></returns>
        public static Language getLanguage(int locale)
        {
            Language lang;
            // Unknown locales and null entries fall back to simplified Chinese. For example, 1041
            // returns zh_CN unless a context has already registered it.
            if (language.TryGetValue(locale, out lang))
            {
                if (lang == null)
                {
                    return zh_CN;
                }
                else
                {
                    return lang;
                }
            }

            return zh_CN;
        }


        public string getAlias()
        {
            return _alias;
        }

        public int getLocale()
        {
            return _loacle;
        }

        /// <summary>  
        /// 获取所有语言的ID
        /// </summary>  
        public static List<int> GetAllLanguageIds(Kingdee.BOS.Context ctx)
        {
            // Missing system languages are registered, and existing entries keep their alias. The
            // returned keys include the three seeded ids even when the context lacks them, and
            // their order follows the concurrent dictionary, not the context.
            if (ctx != null)
            {
                if (ctx.SysLanguages != null)
                {
                    foreach (var info in ctx.SysLanguages)
                    {
                        if (!language.ContainsKey(info.LocaleId))
                        {
                            language[info.LocaleId] = new Language(info.LocaleId, info.LocaleName);
                        }
                    }
                }
            }

            if (language != null)
                return language.Keys.ToList();
            else
                return null;
        }

        /// <summary>
        /// 根据系统设置获取所有语言的ID
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <returns></returns>
        public static List<int> GetAllUseLanguageIds(Kingdee.BOS.Context ctx)
        {
            // Used languages are registered in the same way as in GetAllLanguageIds.
            if (ctx != null)
            {
                if (ctx.UseLanguages != null)
                {
                    foreach (var info in ctx.UseLanguages)
                    {
                        if (!language.ContainsKey(info.LocaleId))
                        {
                            language[info.LocaleId] = new Language(info.LocaleId, info.LocaleName);
                        }
                    }
                }
            }

            // The context's own used-language id list wins over the registry keys whenever it is
            // present.
            if (ctx != null && ctx.UseLanguageIds != null)
            {
                return ctx.UseLanguageIds;
            }
            else if (language != null)
                return language.Keys.ToList();

            return null;
        }

        public static string GetMultiLanguageValue(IWidgetExecuteHelper executeHelper, List<LocaleValue> lvObjs, int languageId)
        {
            return GetMultiLanguageValue(executeHelper, lvObjs, languageId, false);
        }

        /// <summary>  
        /// 获取多语言字段
        /// </summary>
        public static string GetMultiLanguageValue(IWidgetExecuteHelper executeHelper, List<LocaleValue> lvObjs, int languageId, bool isUseByMerge)
        {
            List<string> OutBodr = new List<string>();
            List<int> lanIds = new List<int>();
            // A positive id limits output to that single locale. Otherwise the id list comes from
            // the print context or from the registry.
            if (languageId > 0)
            {
                lanIds.Add(languageId);
            }
            else
            {
                // The context is reachable only through an ExecuteHelper whose engine's runtime
                // model has a BaseDataProvider. Otherwise ctx stays null and only the registry is
                // used.
                Context ctx = null;
                if (executeHelper != null && executeHelper is ExecuteHelper)
                {
                    ExecuteHelper exEtt = (ExecuteHelper)executeHelper;
                    if (exEtt != null
                        && exEtt.r1PrintEngine != null
                        && exEtt.r1PrintEngine.CurrentRuntimeModel != null
                        && exEtt.r1PrintEngine.CurrentRuntimeModel.DataProvider != null
                        && exEtt.r1PrintEngine.CurrentRuntimeModel.DataProvider is Kingdee.BOS.NotePrinting.DataProvider.BaseDataProvider
                         && (exEtt.r1PrintEngine.CurrentRuntimeModel.DataProvider as
                            Kingdee.BOS.NotePrinting.DataProvider.BaseDataProvider) != null)
                        ctx = (exEtt.r1PrintEngine.CurrentRuntimeModel.DataProvider as
                            Kingdee.BOS.NotePrinting.DataProvider.BaseDataProvider).Context;
                }
                if (isUseByMerge)
                    lanIds = GetAllUseLanguageIds(ctx);
                else
                    lanIds = GetAllLanguageIds(ctx);
            }

            // A null id list produces an empty string.
            if (lanIds == null)
                return string.Empty;

            List<string> values;
            bool hasValue;
            int j;
            string itemValue;
            foreach (LocaleValue lvObj in lvObjs)
            {
                values = new List<string>();
                hasValue = false;
                for (j = 0; j < lanIds.Count; j++)
                {
                    itemValue = string.Empty;
                    lvObj.TryGetValue(lanIds[j], out itemValue);
                    // Without merge, only non-empty texts are kept. With merge, empty slots are
                    // kept too, so positions match the id list: ids [2052, 1033] with text "A" and
                    // an empty text give "A," when merging, and "A" otherwise.
                    if (isUseByMerge || !string.IsNullOrEmpty(itemValue))
                    {
                        if (!string.IsNullOrEmpty(itemValue))
                            hasValue = true;

                        values.Add(itemValue);
                    }
                }

                // An object with no text for any locale adds null, which string.Join renders as an
                // empty item.
                if (hasValue)
                    OutBodr.Add(string.Join(",", values.ToArray()));
                else
                    OutBodr.Add(null);
            }
            // The outer separator is also a comma, so object boundaries cannot be told apart from
            // locale boundaries in the result.
            return string.Join(",", OutBodr.ToArray()); 
        }

        /// <summary>
        /// 返回所有语言
        /// </summary>
        /// <returns></returns>
        public static List<Language> GetAllLanguages(Kingdee.BOS.Context ctx)
        {
            // Registers missing system languages like GetAllLanguageIds, but returns the Language
            // objects instead of their ids.
            if (ctx != null)
            {
                if (ctx.SysLanguages != null)
                {
                    foreach (var info in ctx.SysLanguages)
                    {
                        if (!language.ContainsKey(info.LocaleId))
                            language[info.LocaleId] = new Language(info.LocaleId, info.LocaleName);
                    }
                }
            }
            if (language != null)
                return language.Values.ToList();
            else
                return null;
        }

        /// <summary>
        /// toString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _alias;
        }
    }
}
