/*
 * Scans font folders for .ttf and .ttc files and records each font family under its English name
 * in a static, case-insensitive map, then serves font bytes and family choices from that map. Load
 * must run before any lookup, or every lookup misses and callers get the SimSun fallback name or
 * the default bytes. Load uses double-checked locking so only one thread scans. During the scan
 * the first SimSun face found inside a .ttc is extracted to standalone TTF bytes and kept as the
 * default font. GetFont returns those bytes for unknown names.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Util.Fonts
{
    /// <summary>
    /// 字体加载类
    /// </summary>
    public class FontLoader
    {
        /// <summary>
        /// LCID 1033 (en-US), passed to GetName so each family is keyed by its English name
        /// whatever the system's UI language is.
        /// </summary>
        private const int EnglishLanguage = 1033;
        /// <summary>
        /// Maps an English family name to its file and face index; keys ignore case, so "simsun"
        /// and "SimSun" find the same entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, FontInfo> _fontInfos = new ConcurrentDictionary<string, FontInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Read without the lock by Load's outer check and by IsInitialized.
        /// </summary>
        private static bool _initialized = false;
        /// <summary>
        /// Families whose extended info is loaded eagerly during the scan; all other families load
        /// it lazily on their first character or Chinese-support query.
        /// </summary>
        private static readonly HashSet<string> _defaultFontsHashSet = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Stays null if no SimSun face is found in any .ttc, in which case GetFont returns null
        /// for names that are not in the map.
        /// </summary>
        private static byte[] _defaultFontBytes;

        /// <summary>
        /// 是否已初始化字体信息
        /// </summary>
        public static bool IsInitialized
        {
            get { return _initialized; }
        }

        static FontLoader()
        {
            _defaultFontsHashSet.Add("SimSun");
            _defaultFontsHashSet.Add("Arial");
            _defaultFontsHashSet.Add("MS Serif");
        }

        /// <summary>
        /// Serialises the scan so two threads calling Load at once don't both walk the font
        /// folders.
        /// </summary>
        static object _lockObj = new object();

        /// <summary>
        /// 初始化字体信息, 完成后设置_initialized
        /// </summary>
        /// <returns></returns>
        public static void Load()
        {
            // The outer check skips the lock once loading has finished.
            if (!_initialized)
            {
                lock (_lockObj)
                {
                    // The second check stops a thread that waited on the lock from scanning again
                    // after another thread finished.
                    if (!_initialized)
                    {
                        Logger.Debug("BOS", "FontLoader Load Start");
                        var fontFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts);
                        LoadFont(fontFolder);
                        // Under Mono the Fonts folder is the user's ~/.fonts; the system's fonts
                        // stand in /usr/share/fonts.
                        if (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
                            LoadFont("/usr/share/fonts");
                        // Set only after both folders are scanned, so IsInitialized does not
                        // report true for a partial load; if GetFiles throws, the flag stays false
                        // and the next Load retries.
                        _initialized = true;
                        Logger.Debug("BOS", "FontLoader Load End");
                    }
                }
            }
        }

        /// <summary>
        /// 重新加载字体信息
        /// </summary>
        public static void ReLoad()
        {
            // The map is not cleared, and LoadFont only adds names that are missing, so a reload
            // picks up newly installed families but keeps every entry already found.
            _initialized = false;
            Load();
        }

        /// <summary>
        /// 加载字体信息
        /// </summary>
        /// <param name="dirPath">字体目录</param>        
        private static void LoadFont(string dirPath)
        {
            if (!string.IsNullOrWhiteSpace(dirPath))
            {
                if (System.IO.Directory.Exists(dirPath))
                {
                    // Searches all subfolders and keeps only .ttc and .ttf files, matched ignoring
                    // case; other font formats are not loaded.
                    var files = System.IO.Directory.GetFiles(dirPath, "*.*", System.IO.SearchOption.AllDirectories).Where(x => x.EndsWith(".ttc", StringComparison.OrdinalIgnoreCase) || x.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase)).ToArray();
                    if (files != null && files.Length > 0)
                    {
                        foreach (var fileName in files)
                        {
                            // A new collection for each file, so Families lists only this file's
                            // families and the loop index i is what gets stored as TTCIndex.
                            var pfc = new System.Drawing.Text.PrivateFontCollection();

                            try
                            {
                                pfc.AddFontFile(fileName);

                                if (pfc.Families != null && pfc.Families.Length > 0)
                                {
                                    for (var i = 0; i < pfc.Families.Length; i++)
                                    {
                                        var fontFamily = pfc.Families[i];
                                        var nameInEn = fontFamily.GetName(EnglishLanguage);

                                        // The first file that provides a name wins. The platform
                                        // Fonts folder is scanned before /usr/share/fonts, so its
                                        // copies take precedence.
                                        if (!_fontInfos.ContainsKey(nameInEn))
                                        {
                                            var fontInfo = new FontInfo(nameInEn, fileName);
                                            fontInfo.IsTTC = fileName.EndsWith(".ttc", StringComparison.OrdinalIgnoreCase);
                                            fontInfo.TTCIndex = i;

                                            // Default families (SimSun, Arial, MS Serif) get their
                                            // extended info now rather than on first query.
                                            if (_defaultFontsHashSet.Contains(nameInEn))
                                            {
                                                fontInfo.LoadExtendInfo();
                                            }

                                            // Only a SimSun inside a .ttc sets the default, and
                                            // only the first one, because the null check blocks
                                            // later overwrites; a SimSun shipped as .ttf leaves
                                            // the default null.
                                            if ("simsun".Equals(nameInEn, StringComparison.OrdinalIgnoreCase) && fontInfo.IsTTC && _defaultFontBytes == null)
                                            {
                                                var ttcToTtf = new FontHelper(fileName);
                                                _defaultFontBytes = ttcToTtf.TTCToTTF(i);
                                            }

                                            _fontInfos[nameInEn] = fontInfo;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An unreadable or unsupported file is skipped so the remaining fonts still load.
                                Logger.Debug("BOS", "FontLoader skipped " + fileName + ": " + ex.Message);
                            }
                            finally
                            {
                                // The collection is disposed after each file, whether the file
                                // loaded or threw.
                                if (pfc != null)
                                    pfc.Dispose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据字体名称获取字体
        /// </summary>
        /// <param name="fontFamilyName"></param>
        /// <returns></returns>
        public static byte[] GetFont(string fontFamilyName)
        {
            // Lookup ignores case. A miss returns the default SimSun bytes, which may be null.
            if (_fontInfos.ContainsKey(fontFamilyName))
            {
                var fontInfo = _fontInfos[fontFamilyName];

                // TTC faces are re-extracted on every call; the bytes are not cached.
                if (fontInfo.IsTTC)
                {
                    var ttc = new FontHelper(fontInfo.FilePath);
                    return ttc.TTCToTTF(fontInfo.TTCIndex);
                }
                else
                {
                    using (var fs = new System.IO.FileStream(fontInfo.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        // Reads the whole file into one buffer sized from the stream length.
                        var fontLength = (int)fs.Length;
                        var fontdata = new byte[fontLength];
                        fs.Read(fontdata, 0, fontLength);

                        return fontdata;
                    }
                }                
            }
            else
            {
                return GetDefault();
            }
        }

        /// <summary>
        /// 获取默认字体
        /// </summary>
        /// <returns></returns>
        internal static byte[] GetDefault()
        {
            return _defaultFontBytes;
        }


        /// <summary>
        /// 获取字体名称
        /// </summary>
        /// <param name="fontFamilies"></param>
        /// <returns></returns>
        internal static string GetFontFamilyName(string[] fontFamilies)
        {
            // Falls back to "SimSun" when no candidate is loaded, even if SimSun itself was not
            // found.
            string fontFamilyName = "SimSun";

            // Candidates are tried in the caller's order: {"Foo", "Arial"} with only Arial loaded
            // returns "Arial". An empty array returns "SimSun".
            foreach (var item in fontFamilies)
            {
                if (_fontInfos.ContainsKey(item))
                {
                    fontFamilyName = item;
                    break;
                }
            }

            return fontFamilyName;
        }


        /// <summary>
        /// 获取包含指定字符的字体名称
        /// </summary>
        /// <param name="fontFamilies"></param>
        /// <param name="Character"></param>
        /// <returns></returns>
        internal static string GetCharFontFamily(string[] fontFamilies, char Character)
        {
            string fontFamilyName = "SimSun";

            foreach (var item in fontFamilies)
            {
                if (_fontInfos.ContainsKey(item))
                {
                    var fontInfo = _fontInfos[item];

                    // Extended info is loaded on demand so that CharacterMap is available for this
                    // candidate.
                    fontInfo.LoadExtendInfo();

                    // The char is one UTF-16 code unit, and its numeric value is the key looked up
                    // in CharacterMap.
                    var intCharacter = (int)Character;

                    if (fontInfo.CharacterMap.ContainsKey(intCharacter))
                    {
                        fontFamilyName = item;
                        break;
                    }
                }
            }

            return fontFamilyName;
        }


        /// <summary>
        /// 是否支持中文
        /// </summary>
        /// <param name="fontFamilyName"></param>
        /// <returns></returns>
        internal static bool IsSupportCN(string fontFamilyName)
        {
            if (_fontInfos.ContainsKey(fontFamilyName))
            {
                var fontInfo = _fontInfos[fontFamilyName];

                // Chinese support comes from the extended info, so it is loaded first. A name that
                // is not in the map returns false.
                fontInfo.LoadExtendInfo();

                return fontInfo.SupportCN;
            }
            else
                return false;
        }
    }
}
