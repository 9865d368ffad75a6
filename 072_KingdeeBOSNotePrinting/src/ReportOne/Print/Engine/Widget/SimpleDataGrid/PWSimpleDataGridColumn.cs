/*
 * Column of a simple data grid that only records a width. It cannot be executed on its own:
 * Execute throws, Executing does nothing, and Copy carries the width into the copy.
 */
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid
{
    public class PWSimpleDataGridColumn : AbstractPrintWidget
    {

        private int _width;
        public void setWidth(int w)
        {
            _width = w;
        }

        public int getWidth()
        {
            return _width;
        }

        public override IPrintWidget Execute(IWidgetExecuteHelper helper)
        {
            // Any attempt to execute a column directly fails with a localized "unsupported method"
            // exception.
            throw new Exception(ResManager.LoadKDString("不支持的方法", "002024030007198", SubSystemType.REPORTFORM));
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        { }

        public override IPrintWidget Copy()
        {
            PWSimpleDataGridColumn column = (PWSimpleDataGridColumn)base.Copy();
            column._width = _width;
            return column;
        }
    }
}
