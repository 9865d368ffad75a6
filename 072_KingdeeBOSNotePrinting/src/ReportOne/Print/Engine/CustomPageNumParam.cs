/*
 * Tracks custom page numbering for one key: a page index within a group and a cross-page sequence,
 * each changed only by explicit calls. The group total is not stored here; GroupPageTotalKey is a
 * bracketed token built from the key, so key "abc" gives "[abc_GroupPageTotal]".
 * IsCrossPageUsedRealNum is a flag that only its setter changes.
 */
using System.Diagnostics;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    [DebuggerDisplay("{DebugDisplay()}")]
    public sealed class CustomPageNumParam
    {
        /// <summary>
        /// 唯一标识符：UUID
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// 分组内的页码
        /// </summary>
        public int GroupPageIndex { get; private set; } = 0;
        /// <summary>
        /// 分组内的页码总数
        /// </summary>
        public string GroupPageTotalKey { get; private set; }
        /// <summary>
        /// 跨页序列号
        /// </summary>
        public int CrossPageIndex { get; private set; } = 0;
        /// <summary>
        /// 是否使用跨页真实总页数
        /// </summary>
        public bool IsCrossPageUsedRealNum { get; private set; } = false;

        public CustomPageNumParam(string key)
        {
            Key = key;
            GroupPageTotalKey = string.Format("[{0}_GroupPageTotal]", key);
        }

        /// <summary>
        /// Both counters start at 0 and have no lower bound, so a subtract before any add makes
        /// them negative.
        /// </summary>
        public void AddGroupPage()
        {
            GroupPageIndex += 1;
        }
        public void SubtractGroupPage()
        {
            GroupPageIndex -= 1;
        }
        public void AddCrossPage()
        {
            CrossPageIndex += 1;
        }
        public void SubtractCrossPage()
        {
            CrossPageIndex -= 1;
        }

        /// <summary>
        /// Adds pageTotal to the current CrossPageIndex: index 2 with pageTotal 5 gives 7.
        /// </summary>
        public void SetCrossPage(int pageTotal)
        {
            CrossPageIndex += pageTotal;
        }

        public void SetIsCrossPageUsedRealNum(bool isCrossPageUsedRealNum)
        {
            IsCrossPageUsedRealNum = isCrossPageUsedRealNum;
        }

        private string DebugDisplay()
        {
            return string.Format("Key:{0},GroupPageIndex:{1}，CrossPageIndex：{2}", Key, GroupPageIndex.ToString(), CrossPageIndex.ToString());
        }

    }
}
