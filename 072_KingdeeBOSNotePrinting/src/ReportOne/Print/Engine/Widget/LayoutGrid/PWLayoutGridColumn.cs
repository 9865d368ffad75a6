/*
 * Describes one layout grid column by its width and an adjust-width flag; the column takes no part
 * in output. Execute throws a localized not-supported exception and Executing does nothing, so a
 * column is only read for its settings.
 */
using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid
{
    public class PWLayoutGridColumn : AbstractPrintWidget
    {
        private int _width;
        private bool _isAdjustWidth;

        public void setWidth(int w)
        {
            _width = w;
        }
    
        public int getWidth()
        {
            return _width;
        }
    
        public void setAdjustWidth(bool flag)
        {
            _isAdjustWidth = flag;
        }
    
        public bool isAdjustWidth()
        {
            return _isAdjustWidth;
        }
    
        public override IPrintWidget Execute(IWidgetExecuteHelper helper)
        {
            throw new Exception(ResManager.LoadKDString("不支持的方法", "002024030007198", SubSystemType.REPORTBASE));
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            return;
        }

        public override IPrintWidget Copy()
        {
            PWLayoutGridColumn copy = (PWLayoutGridColumn)base.Copy();

            // Both settings are assigned explicitly onto the object returned by base.Copy.
            copy._width = _width;
            copy._isAdjustWidth = _isAdjustWidth;

            return copy;
        }
    }
}
