/*
 * Passes the key of the clicked menu item, plus Cancel, to the before and after button-click
 * handlers.
 */
namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    public class MenuArgs : AbstractReportArgs
    {
        public string Key { get; set; }
    }
}
