/*
 * A print format that is itself a string-keyed dictionary. Typed properties read and write fixed
 * keys, Put sets any key, and GetJSONObject copies every entry into JSON. It also keeps a static
 * cache of System.Drawing font families and resolves a comma-separated list of font names to one
 * family, with fallbacks.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Printer.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Kingdee.BOS.Mobile.Printer.Entities
{
    public class PrintFormatBase : Dictionary<string, object>, IPrintFormat
    {
        /// <summary>
        /// Static, so one cache is shared by all formats and subclasses. Keys are real family
        /// names, plus requested names mapped to the fallback family they resolved to.
        /// </summary>
        protected static Dictionary<string, FontFamily> FontFamilies = new Dictionary<string, FontFamily>();

        /// <summary>
        /// Tries each comma-separated name in order and returns the first family that resolves. If
        /// none does, it falls back to SimSun, then to the first installed family.
        /// </summary>
        protected static FontFamily GetFontFamily(string names)
        {
            FontFamily ret = null;
            try
            {
                // Fills the cache with every installed family once, when it is empty. Later
                // lookups only add to it.
                if (FontFamilies.Count == 0)
                {
                    foreach (FontFamily item in FontFamily.Families)
                    {
                        FontFamilies[item.Name] = item;
                    }
                }
                string[] split = names.Split(new char[] { ',' });
                bool fontFound = false;
                foreach (string name in split)
                {
                    // A blank entry, such as the empty one after "Arial,", or an empty names
                    // string, is treated as simsun.
                    string real = string.IsNullOrWhiteSpace(name) ? "simsun" : name.Trim();
                    // Once a name resolves, the || skips further lookups and the loop breaks.
                    fontFound = fontFound || GetSingleFontFamily(real, out ret);
                    if (fontFound)
                    {
                        break;
                    }
                }
                // No name resolved. Example: for "Foo, Bar", both lookups fail, so simsun and then
                // SimSun are tried.
                if (!fontFound)
                {
                    string real = split.FirstOrDefault();
                    real = string.IsNullOrWhiteSpace(real) ? "simsun" : real.Trim();
                    fontFound = GetSingleFontFamily("simsun", out ret) || GetSingleFontFamily("SimSun", out ret);
                    if (fontFound)
                    {
                        // A found fallback is cached under the first requested name ("Foo"), so a
                        // later call with the same list resolves on its first try.
                        FontFamilies[real] = ret;
                    }
                }
                // This is the last resort: the first installed family, which is null when none is
                // installed, cached under the first requested name.
                if (!fontFound)
                {
                    string real = split.FirstOrDefault();
                    real = string.IsNullOrWhiteSpace(real) ? "simsun" : real.Trim();
                    ret = FontFamily.Families.FirstOrDefault();
                    FontFamilies[real] = ret;
                    fontFound = true;
                }
            }
            catch
            {
                // Any exception, including the NullReferenceException from Split when names is
                // null, returns the first installed family without caching it.
                ret = FontFamily.Families.FirstOrDefault();
            }
            return ret;
        }

        /// <summary>
        /// Returns true with a cached family, or creates, caches and returns a new one. A name the
        /// system cannot find makes the FontFamily constructor throw, which gives false and a null
        /// family.
        /// </summary>
        private static bool GetSingleFontFamily(string name, out FontFamily ret)
        {
            bool familyReady = false;
            try
            {
                familyReady = FontFamilies.TryGetValue(name, out ret);
                if (!familyReady)
                {
                    ret = new FontFamily(name);
                    FontFamilies[name] = ret;
                }
                // Reached only when no exception occurred, so a freshly created family also
                // reports true.
                familyReady = true;

            }
            catch
            {
                ret = null;
            }
            return familyReady;
        }



        /// <summary>
        /// 图形打印
        /// </summary>
        public bool GraphicMode
        {
            get
            {
                // A missing key reads as false. A stored value goes through Convert.ToBoolean, so
                // the string "true" also reads true.
                return TryGetValue("graphicmode", out object onj) && Convert.ToBoolean(onj);
            }
            set
            {
                this["graphicmode"] = value;
            }
        }

        /// <summary>
        /// 打印宽度
        /// </summary>
        public double Width
        {
            get
            {
                if (TryGetValue("width", out object onj))
                {
                    return Convert.ToDouble(onj);
                }
                return 0;
            }
            set
            {
                this["width"] = value;
            }
        }
        /// <summary>
        /// 打印高度
        /// </summary>
        public double Height
        {
            get
            {
                if (TryGetValue("height", out object onj))
                {
                    return Convert.ToDouble(onj);
                }
                return 0;
            }
            set
            {
                this["height"] = value;
            }
        }

        /// <summary>
        /// Same as the indexer: it adds the key or overwrites it, and the key and value are not
        /// checked.
        /// </summary>
        public void Put(string key, object value)
        {
            this[key] = value;
        }

        /// <summary>
        /// Copies every entry, in the dictionary's enumeration order, into a new JSONObject. Values
        /// are put as stored, with no conversion.
        /// </summary>
        public virtual JSONObject GetJSONObject()
        {
            JSONObject obj = new JSONObject();
            foreach (var key in this.Keys)
            {
                obj.Put(key, this[key]);
            }
            return obj;
        }
    }
}
