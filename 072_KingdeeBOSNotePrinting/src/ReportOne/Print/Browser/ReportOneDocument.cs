/*
 * A DevExpress PSDocument that splits content vertically in smart mode. Begin adds a fresh
 * DocumentBandContainer to the root bands as the current detail container, while NewBegin runs
 * only the base Begin. End clears the active band and sets band parents before the base End runs.
 */
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Browser
{
    public class ReportOneDocument : PSDocument
    {
        public ReportOneDocument(PrintingSystem ps)
            : base(ps)
        {
            this.VerticalContentSplitting = VerticalContentSplitting.Smart;
        }

        public void NewBegin() {
            base.Begin();
        }

        protected override void Begin()
        {
            base.Begin();
            currentDetailContainer = new DocumentBandContainer();
            this.Root.Bands.Add(currentDetailContainer);
        }
        
        protected override void End(bool buildPagesInBackground)
        {
            ActiveBand = null;
            Root.SetParents();
            base.End(buildPagesInBackground);
        }
    }
}
