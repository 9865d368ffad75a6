/*
 * Keeps a title's settings in one string-keyed dictionary, and each typed property reads and
 * writes its own key, so a value placed into Dict directly is read back the same way. When a key
 * is absent, the getters fall back to defaults: empty text, height 23, Aqua for both colors, and
 * not visible. Colors are stored as ColorConverter strings. Height and Visible are stored as raw
 * values and parsed back from their ToString form.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
namespace Kingdee.BOS.SyveDor.Model
{
    [Serializable]
    public class KDTitleInfo
    {
        /// <summary>
        /// Backing store for every property below; the Dict setter swaps the whole store, so all
        /// properties then read from the new dictionary.
        /// </summary>
        private Dictionary<string, object> mDict;
        /// <summary>
        /// 存放辅助信息
        /// </summary>
        public Dictionary<string, object> Dict
        {
            get { return mDict; }
            set { mDict = value; }
        }

        public KDTitleInfo()
        {
            this.mDict = new Dictionary<string, object>();
        }
        public string Text
        {
            get
            {
                string value = "";
                if (this.mDict.ContainsKey("Text"))
                {
                    value = this.mDict["Text"].ToString();
                }
                return value;
            }
            set
            {
                this.mDict["Text"] = value;
            }
        }

        public int Height
        {
            get
            {
                int value = 23;
                if (this.mDict.ContainsKey("Height"))
                {
                    // int.TryParse sets value to 0 when the stored text is not an integer, so a
                    // malformed entry yields 0 rather than the default 23.
                    int.TryParse(this.mDict["Height"].ToString(), out value);
                }
                return value;
            }
            set
            {
                this.mDict["Height"] = value;
            }
        }

        public Color BackColor
        {
            get
            {
                Color color = Color.FromKnownColor(KnownColor.Aqua);
                if (this.mDict.ContainsKey("BackColor"))
                {
                    ColorConverter colorConverter = new ColorConverter();
                    // The stored text must be a form ColorConverter can parse back, such as the
                    // string the setter below writes.
                    color = (Color)colorConverter.ConvertFromString(this.mDict["BackColor"].ToString());
                }
                return color;
            }
            set
            {
                ColorConverter colorConverter = new ColorConverter();
                this.mDict["BackColor"] = colorConverter.ConvertToString(value);
            }
        }

        public Color ForeColor
        {
            get
            {
                Color color = Color.FromKnownColor(KnownColor.Aqua);
                if (this.mDict.ContainsKey("ForeColor"))
                {
                    ColorConverter colorConverter = new ColorConverter();
                    color = (Color)colorConverter.ConvertFromString(this.mDict["ForeColor"].ToString());
                }
                return color;
            }
            set
            {
                ColorConverter colorConverter = new ColorConverter();
                this.mDict["ForeColor"] = colorConverter.ConvertToString(value);
            }
        }
        public bool Visible
        {
            get
            {
                bool value = false;
                if (this.mDict.ContainsKey("Visible"))
                {
                    // bool.TryParse accepts only "True" or "False" in any letter case and leaves
                    // false for anything else.
                    bool.TryParse(this.mDict["Visible"].ToString(), out value);
                }
                return value;
            }
            set
            {
                this.mDict["Visible"] = value;
            }
        }
    }
}
