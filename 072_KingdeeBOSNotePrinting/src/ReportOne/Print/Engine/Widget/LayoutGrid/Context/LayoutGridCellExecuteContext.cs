/*
 * Execution context for a layout grid cell. It adds one flag, false by default, recording whether
 * the cell was output while its height was adjusted.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context
{
    public class LayoutGridCellExecuteContext : ExecuteContext
    {
        public void setOutputedWhenAdjustHeight(bool b)
        {
            _isOutputedWhenAdjustHeight = b;
        }

        public bool isOutputedWhenAdjustHeight()
        {
            return _isOutputedWhenAdjustHeight;
        }

        private bool _isOutputedWhenAdjustHeight = false;
    }
}
