/*
 * Represents one printed page. It holds its child widgets, a background image and offset, its
 * index and optional group paging values. Executing stores the page rectangle's width and height
 * in a static resource cache, using the template's cache when one is available. Before its
 * children run, the output page becomes the owner of the shared execute context and receives the
 * same context object. The page number and total fall back to the page index and a delayed
 * pageTotal sign unless group values override them.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using System.Collections;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    public class PWPage : AbstractPrintWidget, IPrintWidgetContainer
    {
        /// <summary>
        /// Created up front, so GetChildren never returns null.
        /// </summary>
        private IList _children = new ArrayList();

        private byte[] backgroundPicure;

        private Point backgroundOffset;

        /// <summary>
        /// Counts pending uncertain items; IsUnsure is true only while it is positive. There is no
        /// lower bound, so an unpaired UnsureReduce makes it negative and IsUnsure false.
        /// </summary>
        private int unsureCount;

        private int pageIndex;

        internal int? GroupPageIndex { get; set; }

        internal string GroupPageTotalKey { get; set; }

        public byte[] BackgroundPicure
        {
            get
            {
                return backgroundPicure;
            }
            set
            {
                backgroundPicure = value;
            }
        }

        public Point BackgroundOffset
        {
            get
            {
                return backgroundOffset;
            }
            set
            {
                backgroundOffset = value;
            }
        }

        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
            set
            {
                pageIndex = value;
            }
        }

        internal DelayVarProvider VarProvider { get; set; }

        public override IPrintWidget Copy()
        {
            PWPage pWPage = (PWPage)base.Copy();
            // The background byte array and VarProvider are assigned by reference, so the copy and
            // this page share them.
            pWPage.BackgroundPicure = BackgroundPicure;
            pWPage.BackgroundOffset = BackgroundOffset;
            pWPage.PageIndex = PageIndex;
            pWPage.GroupPageIndex = GroupPageIndex;
            pWPage.GroupPageTotalKey = GroupPageTotalKey;
            pWPage.VarProvider = VarProvider;
            return pWPage;
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            Resources.StaticResource runtimeCache = GetRuntimeCache(helper,outputWidget.TemplateId);
            // If there is no helper, print engine, runtime model or cache, nothing is registered.
            if (runtimeCache == null) return;
            runtimeCache.RegisProperty("Page", "RectangleWidth", (object)Rectangle.Width);
            runtimeCache.RegisProperty("Page", "RectangleHeight", (object)Rectangle.Height);
        }

        private Resources.StaticResource GetRuntimeCache(IWidgetExecuteHelper helper,string templateId)
        {
            if (helper == null) return null;

            R1PrintEngine curPrintEngine = helper.GetCurPrintEngine();
            if (curPrintEngine == null || curPrintEngine.CurrentRuntimeModel == null)
                return null;

            Resources.StaticResource res = curPrintEngine.CurrentRuntimeModel.StaticRes;
            // A template cache is used only when a cache manager exists and a template id is
            // given; otherwise the model's StaticRes is used.
            if (curPrintEngine.CurrentRuntimeModel.PrintCacheManager != null && !string.IsNullOrEmpty(templateId))
            {
                res = curPrintEngine.CurrentRuntimeModel.PrintCacheManager.GetResourceByTemplateId(templateId);
            }
            return res;
        }

        protected override void DoBeforeExecuteChildren(IPrintWidget output)
        {
            // Ownership is set before the output page takes this same context object, so children
            // executed under the output page see it as owner.
            GetContext().setOwner((PWPage)output);
            ((PWPage)output)._executeContext = _executeContext;
        }

        public void AddChild(IPrintWidget w)
        {
            _children.Add(w);
        }

        public IList GetChildren()
        {
            return _children;
        }

        public bool HasChildren()
        {
            if (_children == null || _children.Count == 0)
            {
                return false;
            }
            return true;
        }

        public bool IsUnsure()
        {
            return unsureCount > 0;
        }

        public void UnsureIncrease()
        {
            unsureCount++;
        }

        public void UnsureReduce()
        {
            unsureCount--;
        }

        public override int GetPageNumber()
        {
            // A group page index is returned as it is. Otherwise the zero-based PageIndex is
            // shifted, so index 0 prints as page 1.
            if (GroupPageIndex.HasValue)
            {
                return GroupPageIndex.Value;
            }
            return PageIndex + 1;
        }

        public override object GetPageTotal()
        {
            if (!string.IsNullOrWhiteSpace(GroupPageTotalKey))
            {
                return GroupPageTotalKey;
            }
            // Returns a pageTotal variable sign instead of a number. The instance provider makes
            // it when one is set; otherwise the static makeVarSign does.
            return (VarProvider != null) ? VarProvider.MakeInstVarSign("pageTotal") : DelayVarProvider.makeVarSign("pageTotal");
        }
    }
}
