/*
 * Declares the page source that a print job receives through IPrintJob.SetPageProvider. Get
 * returns the page at an index for the given paper information.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.Model;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// Supplies the pages of a print job by index.
    /// </summary>
    public interface IPageProvider
    {
        /// <summary>
        /// Paper info is passed with every call rather than held by the provider.
        /// </summary>
        Ctrl.Print.UI.Component.Page Get(int index, Ctrl.Print.Control.PaperInfo info);
    }
}
