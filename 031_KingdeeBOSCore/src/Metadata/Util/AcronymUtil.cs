using System;

namespace Kingdee.BOS.Core.Metadata.Util
{
    /// <summary>
    /// 汉字首字母（GB2312 二级字库）
    /// Last step of GetAcronym/GetAcronymNew for a character that neither the level-one code ranges
    /// nor the acronym dictionary service know. GB2312 level-two characters are ordered by radical
    /// and stroke, not by pinyin, so their initials need a per-character table; the tree holds none
    /// and no package serves one: such a character yields no initial ("").
    /// </summary>
    public static class AcronymUtil
    {
        public static string GetSpellFromLevelTwo(string cnChar)
        {
            return string.Empty;
        }
    }
}
