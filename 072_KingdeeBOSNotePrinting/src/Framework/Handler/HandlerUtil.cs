/*
 * Helpers that keep a RuntimeTrackInfo told about note template pages and real output pages while
 * a document prints. Each handler resets its kind of page on the tracker when it is constructed,
 * and then reports one page per Add call. A null tracker turns every call into a no-op.
 * NotePageHandler also works out whether each page is the first or last before reporting it.
 */
using System;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.NotePrinting.Framework.Handler
{
    internal class NotePageHandler
    {
        private readonly RuntimeTrackInfo TrackInfo = null;

        private readonly int CurPageCnt = 0;

        /// <summary>
        /// One-based count of note pages reported so far plus one; only its value of 1 marks the
        /// first page.
        /// </summary>
        private int PageIdx = 1;

        /// <summary>
        /// Evaluated afresh on each AddNotePage call, so the caller decides "last" at the moment
        /// the page is added.
        /// </summary>
        private Func<bool> IsLastPageFunc = null;

        /// <param name="trackInfo">NOTE模板页跟踪信息</param>
        /// <param name="isLastPageFunc">是否最后一页的判断方法</param>
        public NotePageHandler(RuntimeTrackInfo trackInfo, Func<bool> isLastPageFunc)
        {
            this.IsLastPageFunc = isLastPageFunc;
            this.TrackInfo = trackInfo;
            if (this.TrackInfo == null) return;
            // Resets the tracker's note-page state before any page is added; a handler therefore
            // starts a new sequence.
            this.TrackInfo.RefreshNotePage();
        }

        /// <summary>
        /// 添加一页NOTE模板页
        /// </summary>
        public void AddNotePage()
        {
            if (this.TrackInfo == null) return;
            // True only on the first call, because PageIdx starts at 1 and is incremented after
            // every reported page.
            bool isFirst = this.PageIdx == 1;
            // A missing callback means no page is ever flagged as last.
            bool isLast = this.IsLastPageFunc != null ? this.IsLastPageFunc() : false;
            this.TrackInfo.AddNotePage(isFirst, isLast);
            this.PageIdx++;
        }
    }

    internal class RealPageHandler
    {
        private readonly RuntimeTrackInfo TrackInfo = null;

        public RealPageHandler(RuntimeTrackInfo trackInfo)
        {
            this.TrackInfo = trackInfo;
            if (this.TrackInfo == null) return;
            // Resets the tracker's real-page state so pages are counted afresh for this handler.
            this.TrackInfo.RefreshRealPage();
        }

        /// <summary>
        /// 添加一页实际输出页
        /// </summary>
        public void AddRealPage()
        {
            if (this.TrackInfo == null) return;
            this.TrackInfo.AddRealPage();
        }
    }
}
