/*
 * Carries one flag for a loop container: whether the current run prints a blank row. PWLoopArea
 * sets it before each container execution.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop.Context
{
    public class LoopContainerContext : ExecuteContext, IBlankRowContext
    {
        private bool _isBlankRow;

        public void setBlankRow(bool isBlankRow)
        {
            this._isBlankRow = isBlankRow;
        }

        public bool isBlankRow()
        {
            return _isBlankRow;
        }
    }
}
