/*
 * Packs pages from several runtime models onto shared sheets of paper and exports the result as
 * XAML strings. ExecutePage is called once per page model. The first call fixes the print info and
 * creates one engine listener sized to the printable area. Later calls must match that paper, and
 * every call passes the listener to the runtime args before the page is generated. The listener's
 * end output is held back until GenerateAllXaml or EndEconomize releases it. GenerateAllXaml then
 * builds all pages and can install a hook that rewrites page-number placeholders before export.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Browser;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.KDNote
{
    /// <summary>
    /// 节纸生成器
    /// </summary>
    public class EconomizeGenerator : IDisposable
    {
        #region 常量
        /// <summary>
        /// Placeholder in brick text that is replaced with the total page count.
        /// </summary>
        private const string PageTotalReplaceKey = "GetPageTotal()";
        /// <summary>
        /// Placeholder that is replaced with the 1-based page position, only when real cross-page
        /// numbering is enabled.
        /// </summary>
        private const string PageIndexReplaceKey = "GetPageNumber()";
        #endregion

        #region Field
        /// <summary>
        /// 打印控件
        /// </summary>
        private readonly R1PrintCtrl PrintCtrl;

        /// <summary>
        /// 打印信息
        /// </summary>
        private R1PrintInfo _printInfo;

        /// <summary>
        /// 节省样式时的引擎监听者
        /// </summary>
        private R1PrintPageProvider.EngineListener EconomizeListener;
        #endregion

        #region 属性
        public R1PrintCtrl R1PrintCtrl => this.PrintCtrl;

        /// <summary>
        /// 打印信息
        /// </summary>
        public R1PrintInfo PrintInfo
        {
            get { return _printInfo; }
            private set { _printInfo = value; }
        }

        /// <summary>
        /// 当前页是否节满
        /// </summary>
        public bool IsPageFull
        {
            get
            {
                if (this.PrintCtrl != null && this.PrintCtrl.EconomizePageProvider != null)
                {
                    return PrintCtrl.EconomizePageProvider.IsPageListFull;
                }
                // With no control or provider, the page is reported as full.
                return true;
            }
        }
        #endregion

        #region 构造函数
        public EconomizeGenerator()
        {
            this.PrintCtrl = new R1PrintCtrl(null);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 执行生成一页
        /// </summary>
        public void ExecutePage(RuntimeArgs runtimeArgs)
        {
            if (runtimeArgs == null)
                return;
            // 遍历完一次报表设计器要改变第一次执行的逻辑 保证每次都是PrintInfo都是从Runtimeargs获取的
            R1PrintInfo print = runtimeArgs.GetPrintInfo();
            // The first call's print info becomes the reference. Later print info is only compared
            // and never stored, so the paper is fixed by the first model.
            if (this.PrintInfo == null)
            {
                this.PrintInfo = print;
            }
            else
            {
                // Pages of different height, width or horizontal economize setting cannot share a
                // sheet, so a mismatch throws KDNotePrintRuntimeException.
                CheckPrintInfo(this.PrintInfo, print);
            }
            // 创建省纸打印监听
            if (this.EconomizeListener == null)
            {
                // The listener is created only once, so the print area is measured from the first
                // print info.
                Size area = this.GetPrintArea();
                this.EconomizeListener = new R1PrintPageProvider.EngineListener(this.PrintCtrl.EconomizePageProvider, area.Height, area.Width);
                // Stops the listener from ending output by itself after each page, so content from
                // later calls can still be packed onto the current sheet until GenerateAllXaml or
                // EndEconomize clears this flag.
                this.EconomizeListener.CancelEndOutput = true;
            }
            // 赋值监听
            runtimeArgs.EconomizeListener = this.EconomizeListener;
            // 生成单页
            this.PrintCtrl.GeneratePage(runtimeArgs);
        }

        /// <summary>
        /// 检查打印信息
        /// </summary>
        /// <param name="lhs">源打印信息</param>
        /// <param name="rhs">目标打印信息</param>
        private void CheckPrintInfo(R1PrintInfo lhs, R1PrintInfo rhs)
        {
            if (lhs.PaperHeight == rhs.PaperHeight
                && lhs.PaperWidth == rhs.PaperWidth
                && lhs.IsHorEconomizePaper == rhs.IsHorEconomizePaper)
            {
                // 允许走下去
            }
            else
            {
                throw new KDNotePrintRuntimeException(
                    "NotePrint.EconomizeGenerator",
                    ResManager.LoadKDString("纸张规格不一，无法进行节纸", "00215212000008814", SubSystemType.SCP),
                    null);
            }
        }

        /// <summary>
        /// 生成所有的Xaml打印数据表达式
        /// </summary>
        public List<string> GenerateAllXaml()
        {
            return GenerateAllXaml(null);
        }

        /// <summary>
        /// Returns null if ExecutePage has never run with non-null args.
        /// </summary>
        internal List<string> GenerateAllXaml(List<CustomPageNumParam> pageNumParamList)
        {
            if (this.PrintInfo == null || this.EconomizeListener == null)
                return null;
            // Releasing the held-back output flushes the last, partly filled sheet before
            // BuildAllPage builds every page.
            this.EconomizeListener.CancelEndOutput = false;
            this.EconomizeListener.EndOutput();
            this.PrintCtrl.BuildAllPage(this.PrintInfo);

            //如果分组的自定义页码数据不为空，需要在生成的图片标签上替换页码
            if (pageNumParamList != null && pageNumParamList.Count > 0) {
                // Only the first entry's flag is read, and it governs the whole list.
                var isCrossPageUsedRealNum = pageNumParamList.Select(x => x.IsCrossPageUsedRealNum).FirstOrDefault();
                // The default total is the largest CrossPageIndex. For example, indexes 1, 2 and 3
                // give a total of 3 unless real numbering replaces it with pages.Count.
                var total = pageNumParamList.Max(x => x.CrossPageIndex);
                this.PrintCtrl.BeforeExportXamlAction =(pages)=> {
                    if (pages != null && pages.Count > 0) {
                        int i = 1;
                        foreach (var page in pages) {
                            // The continue skips the i++ at the end of the loop, so empty or null
                            // pages do not advance the page number.
                            if (page == null || page.InnerBricks == null || page.InnerBricks.Count == 0) continue;
                            foreach (var block in page.InnerBricks) {
                                // Only text bricks nested one level inside composite bricks are
                                // rewritten. Text bricks at the top level keep their placeholders.
                                if (block as CompositeBrick == null) continue;
                                foreach (var brick in (block as CompositeBrick).InnerBricks) {
                                    var textBrikc = brick as TextBrickBase;
                                    if (textBrikc != null) {
                                        //如果启用全局的页码，这里需要做全局的替换，主要是替换整个页码
                                        if (isCrossPageUsedRealNum) {
                                            total = pages.Count;
                                            textBrikc.Text = textBrikc.Text.Replace(PageIndexReplaceKey, i.ToString());
                                        }
                                        // The total is substituted before the group keys, each of
                                        // which is then replaced by its own GroupPageIndex.
                                        textBrikc.Text = textBrikc.Text.Replace(PageTotalReplaceKey, total.ToString());
                                        foreach (var pageNumParam in pageNumParamList) {
                                            textBrikc.Text = textBrikc.Text.Replace(pageNumParam.GroupPageTotalKey, pageNumParam.GroupPageIndex.ToString());
                                        }
                                    }
                                }
                            }
                            i++;
                        }
                    }
                };
            }

            return this.PrintCtrl.ExportAllXamlOnly();
        }

        /// <summary>
        /// 结束节纸
        /// </summary>
        public void EndEconomize()
        {
            // Performs the same release as GenerateAllXaml, but without building or exporting any
            // pages.
            if (this.PrintInfo == null || this.EconomizeListener == null)
                return;
            this.EconomizeListener.CancelEndOutput = false;
            this.EconomizeListener.EndOutput();
        }

        /// <summary>
        /// 获得打印区域尺寸
        /// </summary>
        /// <returns></returns>
        private Size GetPrintArea()
        {
            Size area = this.PrintInfo.GetPrintableAreaSize();
            if (this.PrintInfo.IsDynamicPaper)
            {
                // Dynamic paper has no fixed height, so int.MaxValue keeps height from limiting
                // the listener.
                area.Height = int.MaxValue;
            }
            return area;
        }

        public void Dispose()
        {
            // Only the print control is disposed here.
            if (PrintCtrl != null) PrintCtrl.Dispose();
        }
        #endregion
    }
}
