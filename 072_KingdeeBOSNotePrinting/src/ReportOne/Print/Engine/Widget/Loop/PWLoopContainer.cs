/*
 * Prints one "name:value" line in a loop layout, reading the "itemName" and "itemValue" fields of
 * its data source into the output copy. If a field cell value is attached, that field's value
 * replaces the line. Execution is skipped whenever the lazily created LoopContainerContext marks
 * the current row as blank. The widget also records a row and column index and holds child widgets
 * in a list that is only created on first use.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop.Context;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop
{
    public class PWLoopContainer : AbstractPrintWidgetText, IPrintWidgetContainer
    {
        private int _rowIdx;

        private int _colIdx;

        private ACellValue _cellValue;

        private ArrayList _children;

        public override IPrintWidget Copy()
        {
            // The copy holds the same ACellValue object as this widget, so changing that object
            // affects both.
            PWLoopContainer pWLoopContainer = (PWLoopContainer)base.Copy();
            pWLoopContainer.setCellValue(getCellValue());
            return pWLoopContainer;
        }

        public override ExecuteContext GetContext()
        {
            return getMyContext();
        }

        internal LoopContainerContext getMyContext()
        {
            // The context is created on first use. The cast assumes any context already assigned
            // is a LoopContainerContext; any other kind throws InvalidCastException.
            if (_executeContext == null)
            {
                _executeContext = new LoopContainerContext();
            }
            return (LoopContainerContext)_executeContext;
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            // For a blank row the output widget is left exactly as it was copied, with no value
            // and no formatting.
            if (getMyContext().isBlankRow())
            {
                return;
            }
            PWLoopContainer pWLoopContainer = (PWLoopContainer)outputWidget;
            object fieldValue = GetDataHelper(helper, getDatasource()).GetFieldValue(getDatasource(), "itemName");
            object fieldValue2 = GetDataHelper(helper, getDatasource()).GetFieldValue(getDatasource(), "itemValue");
            // Both values are joined even when one is null, because C# concatenates null as an
            // empty string. For example, a name "Qty" with value 5 gives "Qty:5", and a null name
            // with value 5 gives ":5".
            pWLoopContainer.setOutputValue(fieldValue + ":" + fieldValue2);
            pWLoopContainer.formatOutput();
            ACellValue cellValue = getCellValue();
            if (cellValue == null)
            {
                return;
            }
            // Only cell type 2 is handled; it is cast to CellValueField and its field is read from
            // the same data source. Any other type throws.
            switch (cellValue.getCellType())
            {
                default:
                    throw new Exception("Programmer must be dizzy.");
                case 2:
                    {
                        string field = ((CellValueField)cellValue).getField();
                        pWLoopContainer.setOutputValue(GetDataHelper(helper, getDatasource()).GetFieldValue(getDatasource(), field));
                        pWLoopContainer.formatOutput();
                        break;
                    }
            }
        }

        public void AddChild(IPrintWidget w)
        {
            GetChildren().Add(w);
        }

        public IList GetChildren()
        {
            // GetChildren creates the list, but HasChildren does not, so asking HasChildren never
            // allocates it.
            if (_children == null)
            {
                _children = new ArrayList();
            }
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

        public void setCellValue(ACellValue cellValue)
        {
            _cellValue = cellValue;
        }

        public ACellValue getCellValue()
        {
            return _cellValue;
        }

        public void setRowIdx(int idx)
        {
            _rowIdx = idx;
        }

        public int getRowIdx()
        {
            return _rowIdx;
        }

        public void setColIdx(int idx)
        {
            _colIdx = idx;
        }

        public int getColIdx()
        {
            return _colIdx;
        }
    }
}
