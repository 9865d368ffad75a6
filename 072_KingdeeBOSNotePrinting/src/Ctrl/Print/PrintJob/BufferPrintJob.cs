/*
 * Serves a print job's pages from its page provider and records each page's height by index, so
 * that after one buffering pass the total page count and page heights are known. GetPage prefers
 * the base class's modified pages, then reads the buffer when IsBuffered is set and the provider
 * otherwise. BufferPrint walks the provider from index 0 until it returns null, storing heights
 * and setting pageCount. Clear and RePagination reset the flag so the next pass starts fresh.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using System.Collections;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Framework.Object;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// 作业缓存打印作业
    /// 实现了基于页的带缓存的打印过程
    /// </summary>
    public class BufferPrintJob : AbstractPrintJob
    {
        /// <summary>
        /// 是否已缓存，为了提高打印预览的速度
        /// </summary>
        public bool IsBuffered
        {
            get { return isbuffered; }
            set { isbuffered = value; }
        }

        //缓存方式是分页面对象来缓存，缓存页面是采用的hash
        private IDictionary pagesHeightBuffer; //验证用这个hashtable存放pages的高度，用来显示jlable
        /// <summary>
        /// Set by BufferPrint when a pass ends, even after an exception; ClearBuffer, Clear and
        /// RePagination reset it.
        /// </summary>
        protected bool isbuffered = false; //当前页面是缓存(默认无缓存)

        /// <summary>
        /// 当启用300DPI显示时缓存页缓存的最大个数
        /// </summary>
        private int memoryBufferCount = 50;
        /// <summary>
        /// KDPrint4.5 当启用300DPI显示时缓存页缓存的最大个数
        /// </summary>
        /// <returns>memoryBufferCount</returns>
        public int MemoryBufferCount
        {
            get { return memoryBufferCount; }
            set { memoryBufferCount = value; }
        }


        /// <summary>
        /// 默认的构造方法
        /// </summary>
        public BufferPrintJob() : base()
        {
        }

        public BufferPrintJob(string id):base(id)
        {
            
        }

        public BufferPrintJob(StaticResource resCahce):base(resCahce) { }

        internal BufferPrintJob(NotePrintOption option) : base(option) { }

        /// <summary>
        /// 根据索引返回纸张
        /// </summary>
        /// <param name="index">索引号</param>
        /// <returns>返回纸张</returns>
        public override Paper GetPaper(int index)
        {
            return CreatePaper(index);
        }

        /// <summary>
        /// 从可打印页面返回相应页面
        /// </summary>
        /// <param name="index">索引值</param>
        /// <returns>返回相应页面</returns>
        public override Page GetPage(int index)
        {
            // A page from the base class's modified-page buffer takes precedence and keeps its own
            // painter info.
            Page page = base.GetPage(index);
            if(page == null) {
                if(isbuffered) {
                    page = GetPageFromBuffer(index); //得到从缓存页面数组中指定index的页面
                } else {
                    page = GetPageFromProvider(index); //获得新的
                    // Heights are also recorded as pages are fetched one at a time, not only
                    // during BufferPrint.
                    if(page != null) BufferPageHeight(index, page); //缓存高度值
                }
                if(page != null) {
                    page.setPainterInfo(GetPrintPainterInfo());
                }
            }
            if(page!=null) {
                // Index is set to the requested index on every page returned, including modified
                // ones.
                page.Index = index;
            }
            return page;
        }

        /// <summary>
        ///从缓存中得到页面高度的page,目的是为了验证所有的高度节省时间也不建立真实的page对象
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>        
        public Page GetBoundsPage(int index)
        {
            // Needs a finished buffering pass. For a buffered job of 3 pages, indexes 0 to 2 give
            // a page 1 wide with the stored height, and index 3 gives null. The index must not be
            // negative.
            if (!isbuffered) {
                return null;
            }
            else if (pagesHeightBuffer == null) return null;
            else if (!(index < pagesHeightBuffer.Count)) return null;
            else {
                float height = (float)pagesHeightBuffer[(int)index];
                Page page = new Page();
                page.setPainterSize(1, height);
                return page;
            }
        }

        /// <summary>
        ///从缓存得到相应的页面
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>        
        private Page GetPageFromBuffer(int index)
        {
            return null;
        }

        /// <summary>
        /// 返回页面总数
        /// </summary>
        /// <returns></returns>
        public override int GetPageCount()
        {
            return pageCount;
        }

        /// <summary>
        /// 从打印任务的页面提供者返回一个页面
        /// </summary>
        /// <param name="index">页面索引值</param>
        /// <returns>返回页面</returns>
        private Page GetPageFromProvider(int index)
        {
            Page page = null;

            PaperInfo paperInfo = GetPaperInfo();
            page = GetPageProvider().Get(index, paperInfo);
            // In frugal mode the next page is fetched as well, only to learn whether this one is
            // last. With pages 0 to 4, fetching page 4 tries page 5, gets null and flags the last
            // page.
            if (paperInfo.isUseFrugalPaintable() && page != null) {
                Page temp = GetPageProvider().Get(index + 1, paperInfo);
                //最后一页新增标志
                paperInfo.addLastPageHeight((float)page.getPainterSize().Height, temp == null);
            }
            return page;
        }

        /// <summary>
        /// 打印缓存
        /// </summary>
        public override void BufferPrint()
        {
            // A finished pass is not repeated until ClearBuffer, Clear or RePagination resets the
            // flag.
            if(isbuffered)
            {
                return;
            }
            int i = 0;
            Page page = null;
            if(pagesHeightBuffer != null)
                pagesHeightBuffer.Clear();
            while ((page = GetPageFromProvider(i)) != null)
            {
                //优化分页效率,打印作业停止分页,页面处理数大于0
                if(printer.isStopPagination())
                {
                    pageCount = -1;
                    return;
                }
                try
                {
                    //指定指定位置的高度和page,用缓存列表相应的变量来分别存储高度，和page
                    BufferPageHeight(i, page);
                    i++;
                }
                catch (System.Exception)
                {
                    // On an exception the job is marked buffered, but pageCount is left as it was
                    // and the heights cover only the pages before the failing one.
                    isbuffered = true;
                    return;
                }
            }
            // The loop ends at the first null page, so pages 0 to 9 give i = 10.
            pageCount = i;   //到这里就是表示正在给总也数赋值
            isbuffered = true;
        }

        /// <summary>
        /// 往缓存行高度的列表里添加一个高度值
        /// </summary>
        /// <param name="i">缓存列表当前存储的个数，即存储的位置</param>
        /// <param name="page">待添加的高度值，这里是页面形式</param>
        private void BufferPageHeight(int i, Page page)
        {
            if (pagesHeightBuffer == null) pagesHeightBuffer = new Hashtable();
            if(page == null) return;
            // Hashtable.Add rejects an existing key, so any older height for this index is removed
            // first.
            if(pagesHeightBuffer.Contains(i)) {
                pagesHeightBuffer.Remove(i);
            }
            pagesHeightBuffer.Add(i, page.getPainterSize().Height);
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        public void ClearBuffer()
        {
            isbuffered = false;
        }
        public override void RePagination()
        {
            base.RePagination();
            // Leaves the buffer unmarked so the next BufferPrint walks the provider again.
            isbuffered = false;
        }
        
        public override bool IsEmpty()
        {
            // KDPrinter therefore always treats a job of this type as having content and
            // repaginates it.
            return false;
        }

        public override void Clear() {
            base.Clear();
            ClearBuffer();
            if (pagesHeightBuffer != null)
                pagesHeightBuffer.Clear();
        }
    }
}
