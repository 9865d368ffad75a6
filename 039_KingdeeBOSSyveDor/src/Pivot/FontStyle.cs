/*
 * Font names; the five Chinese-named members take 0 to 4, and the English-named ones follow from
 * 5.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum FontStyle
    {
        宋体,
        楷体,
        仿宋,
        黑体,
        新宋体,
        //改成英文命名 以前中文命名单词算不出来
        SimSun,
        KaiTi,
        FangSong,
        SimHei,
        NSimSun,
        Arial,
        ArialBlack,
        Calibri,
        Cambria,
        Candara,
        Century,
        ComicSansMS,
        /// <summary>
        /// Fixed at 28, so 17 to 27 stay unused, while ComicSansMS ends the implicit run at 16.
        /// </summary>
        Times = 28
    }
}
