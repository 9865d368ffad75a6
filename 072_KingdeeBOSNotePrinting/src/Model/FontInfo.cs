using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Kingdee.BOS.NotePrinting.Util.Fonts;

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
                // The character map is read from the font file's cmap table (Mono has no WPF
                // GlyphTypeface); for a collection, from the font at TTCIndex.
                byte[] data = IsTTC ? new FontHelper(FilePath).TTCToTTF(TTCIndex) : File.ReadAllBytes(FilePath);
                foreach (var record in new FontHelper(data).AnalysisTTF().TableRecords)
                {
                    if (record.tableTag != 0x636D6170) continue; // "cmap"
                    CharacterMap = ReadCmap(data, (int)record.Offset);
                    // SupportCN is true only when this code point has a glyph in the font's map.
                    SupportCN = CharacterMap.ContainsKey(34678);
                }
            }
        }

        /// <summary>
        /// Code point to glyph index from a cmap table: the Windows Unicode full-repertoire
        /// subtable (format 12) when present, else the Unicode BMP one (format 4).
        /// </summary>
        private static IDictionary<int, UInt16> ReadCmap(byte[] d, int cmap)
        {
            Func<int, int> u16 = p => (d[p] << 8) | d[p + 1];
            Func<int, long> u32 = p => ((long)d[p] << 24) | ((long)d[p + 1] << 16) | ((long)d[p + 2] << 8) | d[p + 3];
            var map = new Dictionary<int, UInt16>();
            int best = -1, bestFormat = 0;
            for (int i = 0, n = u16(cmap + 2); i < n; i++)
            {
                int rec = cmap + 4 + i * 8, sub = cmap + (int)u32(rec + 4), format = u16(sub);
                bool unicode = u16(rec) == 0 || (u16(rec) == 3 && (u16(rec + 2) == 1 || u16(rec + 2) == 10));
                if (unicode && (format == 12 || (format == 4 && bestFormat != 12))) { best = sub; bestFormat = format; }
            }
            if (bestFormat == 12)
            {
                for (long g = 0, groups = u32(best + 12); g < groups; g++)
                {
                    int p = best + 16 + (int)g * 12;
                    long start = u32(p), end = u32(p + 4), glyph = u32(p + 8);
                    for (long c = start; c <= end; c++) map[(int)c] = (UInt16)(glyph + c - start);
                }
            }
            else if (bestFormat == 4)
            {
                int segX2 = u16(best + 6), ends = best + 14, starts = ends + segX2 + 2, deltas = starts + segX2, ranges = deltas + segX2;
                for (int s = 0; s < segX2; s += 2)
                {
                    int end = u16(ends + s), start = u16(starts + s), delta = u16(deltas + s), range = u16(ranges + s);
                    for (int c = start; c <= end && c != 0xFFFF; c++)
                    {
                        int glyph = range == 0 ? c + delta : u16(ranges + s + range + (c - start) * 2);
                        if (range != 0 && glyph != 0) glyph += delta;
                        if ((glyph & 0xFFFF) != 0) map[c] = (UInt16)(glyph & 0xFFFF);
                    }
                }
            }
            return map;
        }
    }
}
