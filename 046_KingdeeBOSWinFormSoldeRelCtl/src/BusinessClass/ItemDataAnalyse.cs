/*
 * Opens the item data analysis dynamic form for the selected cell of a report workbook. The
 * constructor keeps the context and the report control, cast to CRReportCtl.
 * ShowItemDataAnalyseForm takes the workbook's unit, currency, cycle, year, period and scope and
 * the active cell's value type and item number. It passes them as parameters to
 * "CR_ItemDataAnalyse", shown through the client proxy.
 */
using Kingdee.BOS.Client;
using Kingdee.BOS.Client.Core;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.WinForm.GARTEDORFunc;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    public class ItemDataAnalyse
    {		
        private readonly Context _context;
        private readonly CRReportCtl _currWorkBook;
        private KDCell _activeKDCell;
		
        public ItemDataAnalyse(Context ctx, ReportCtl rptCtl)
		{
            _context = ctx;
            // The cast throws InvalidCastException when rptCtl is not a CRReportCtl.
            _currWorkBook = (CRReportCtl)rptCtl;
		}

        public void ShowItemDataAnalyseForm()
        {
            XPFClientAppProxy clientAppProxy = new XPFClientAppProxy(_context);
            //取数参数
            var analyseParam = GetAnalyseParam();
            // Without an active cell the form is not shown.
            if (analyseParam == null)
                return;
            clientAppProxy.ShowClientDynamicForm("CR_ItemDataAnalyse", null, analyseParam);
        }

        
        private ItemDataAnalyseParam GetAnalyseParam()
        {
            if (ActiveKDCell == null)
                return null;
            ItemDataAnalyseParam itemDataAnalyseParam = new ItemDataAnalyseParam
            {
                CurrUnitId = _currWorkBook.FCurrUnitID,
                CurrencyId = _currWorkBook.FCurrencyID,
                CycleType = (int)_currWorkBook.FCycleID,
                Year = _currWorkBook.FYear,
                Period = _currWorkBook.FPeriod,
                ScopeId = _currWorkBook.FScopeId,
                ScopeTypeId = _currWorkBook.FScopeTypeId,
                ItemDataTypeNumber = ActiveKDCell.ItemDataTypeNumber,
                CurrentItemNumber = ActiveKDCell.ItemNumber
            };
            // Every request carries the same fixed DataSource value.
            itemDataAnalyseParam.DataSource = 16;
            return itemDataAnalyseParam;
        }

        /// <summary>
        /// The cell is looked up from the active sheet's name and the selected row and column. The
        /// first result is cached, so a later change of selection is not seen by this instance.
        /// </summary>
        private KDCell ActiveKDCell
        {
            get
            {
                if (_activeKDCell != null) return _activeKDCell;
                int rIdx = _currWorkBook.ActiveSheet.ActiveCell.RowIndex;
                int cIdx = _currWorkBook.ActiveSheet.ActiveCell.ColumnIndex;
                string sheetName = _currWorkBook.ActiveSheet.Name;
                _activeKDCell = _currWorkBook.GetEDalvaVia().WorkBook.GetSheet(sheetName).GetCell(rIdx, cIdx);
                return _activeKDCell;
            }
        }
    }

}
