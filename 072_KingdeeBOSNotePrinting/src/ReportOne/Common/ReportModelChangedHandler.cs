using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common
{
    /// <summary>
    /// Handler of ReportModel.ModelChanged.
    /// </summary>
    public delegate void ReportModelChangedHandler(object sender, ReportModelEventArgs e);
}
