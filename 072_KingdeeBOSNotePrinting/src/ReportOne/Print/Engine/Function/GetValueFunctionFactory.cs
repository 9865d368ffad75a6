/*
 * Creates the function objects that evaluate GetValue and GetDataSourceValue calls for a widget.
 * Both methods reject a null helper with KDNotePrintRuntimeException and report the widget ID, or
 * an empty string when the widget is null.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;
using System;
using Kingdee.BOS.NotePrinting.Framework;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
    internal static class GetValueFunctionFactory
    {
        internal static GetValueFunction CreateInstance(AbstractPrintWidget outputWidget, IWidgetExecuteHelper helper)
        {
            if (helper == null)
            {
                throw new KDNotePrintRuntimeException("NotePrint",
                    string.Format("Create a GetValueFunction error, {0} is not a AbstractPrintWidgetText", (outputWidget == null ? "" : outputWidget.ID)),
                    new ArgumentException());
            }

            // GetValue is only available for data grid and simple data grid cells; any other
            // widget, including null, falls through to the exception below.
            if (outputWidget is PWDataGridCell)
            {
                // Each call builds a new function object, so no state carries over between
                // evaluations.
                var funtion = new DataGridGetValueFunction();
                funtion.Init(outputWidget as PWDataGridCell, helper);
                return funtion;
            }
            else if (outputWidget is PWSimpleDataGridCell)
            {
                var funtion = new SimpleDataGridGetValueFunction();
                funtion.Init(outputWidget as PWSimpleDataGridCell, helper);
                return funtion;
            }

            throw new KDNotePrintRuntimeException("NotePrint",string.Format("Create a GetValueFunction error, {0} doesn't match any GetValueFunction instance", (outputWidget == null ? "" : outputWidget.ID)),
                    new ArgumentException());
        }

        /// <summary>
        /// Unlike CreateInstance, this accepts any widget type, and a null widget is passed on to
        /// Init as it is.
        /// </summary>
        internal static GetValueFunction CreateDataSourceInstance(AbstractPrintWidget outputWidget, IWidgetExecuteHelper helper)
        {
            if (helper == null)

            {
                throw new KDNotePrintRuntimeException("NotePrint",
                    string.Format("Create a GetDataSoureValueFunction error, {0} is not a AbstractPrintWidgetText", (outputWidget == null ? "" : outputWidget.ID)),
                    new ArgumentException());
            }

           
            var funtion = new DataSourceGetValueFunction();
            funtion.Init(outputWidget, helper);
            return funtion;
        }
    }
}
