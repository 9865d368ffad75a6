using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Kingdee.BOS.NotePrinting.Model
{
    // FontInfo类用于表示字体信息，包括字体名称、文件路径、是否支持中文等属性，以及一个字符到字形的映射表。
    // 该类还提供了一个方法用于加载字体的扩展信息（即字符到字形的映射表等）。
    internal class FontInfo
    {
        /// <summary>
        /// 字体名称
        /// </summary>
        internal string FontFamilyName { get; set; }

        /// <summary>
        /// 字体文件路径
        /// </summary>
        internal string FilePath { get; set; }

        /// <summary>
        /// 是否为TTC
        /// </summary>
        internal bool IsTTC { get; set; }
        /// <summary>
        /// 如果是TTC，则表示当前字体为其中的第几个
        /// </summary>
        internal int TTCIndex { get; set; }
        /// <summary>
        /// 是否创建包含中文的PDF
        /// </summary>
        internal bool SupportCN { get; set; }
        /// <summary>
        /// 映射表，Key是Unicode码点，Value是GlyphIndex索引
        /// </summary>
        internal IDictionary<int, UInt16> CharacterMap { get; set; }

        /// <summary>
        /// Starting with an empty map makes LoadExtendInfo see a count of 0, so the first call
        /// loads the font file.
        /// </summary>
        internal FontInfo()
        {
            CharacterMap = new Dictionary<int, UInt16>();
        }

        internal FontInfo(string fontFamilyName, string filePath) : this()
        {
            this.FontFamilyName = fontFamilyName;
            this.FilePath = filePath;
        }
        /// <summary>
        /// 加载字体拓展信息，如字符，Glyf，HMetric(横向布局下的字形度量信息)，VMetric(垂直布局下的字形度量信息)等。
        /// </summary>
        internal void LoadExtendInfo()
        {
            // Loading happens only once. A non-empty map from an earlier call or from the setter
            // is kept as it is.
            if (CharacterMap == null || CharacterMap.Count < 1)
            {
                var collection = Fonts.GetFontFamilies(FilePath);
                // Each family with a usable glyph typeface overwrites CharacterMap and SupportCN,
                // so the last such family in the file wins. Families with no typefaces or no glyph
                // data are skipped.
                foreach (FontFamily family in collection)
                {
                    var typeFace = family.GetTypefaces();
                    if (typeFace == null || typeFace.Count <= 0) continue;
                    var first = typeFace.First();
                    if (first.TryGetGlyphTypeface(out var gt) == false) continue;
                    CharacterMap = gt.CharacterToGlyphMap;
                    // SupportCN is true only when this code point has a glyph in the chosen
                    // typeface's map.
                    SupportCN = CharacterMap.ContainsKey(34678);
                }
            }
        }
    }
}
