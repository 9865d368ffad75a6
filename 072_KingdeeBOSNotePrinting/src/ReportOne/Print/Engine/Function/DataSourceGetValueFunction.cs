/*
 * Evaluates a GetDataSourceValue call. The text between the quotes is split on
 * GetValueFunction.Separator, the first part names the data source, and the remaining parts go to
 * the inherited GetValue overloads. Init must supply the widget and helper before Execute runs.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;
using Kingdee.BOS.NotePrinting.Framework;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
    internal class DataSourceGetValueFunction : WidgetGetValueFunction
    {
        private IWidgetExecuteHelper Helper;
        private AbstractPrintWidget PrintWidget;
        private string dataSource;

        internal void Init(AbstractPrintWidget widget, IWidgetExecuteHelper helper)
        {
            PrintWidget = widget;
            Helper = helper;
        }

        public override string GetFunctionKey()
        {
            // A format template that the helper fills with the matched argument text to rebuild
            // the exact call, so x becomes GetDataSourceValue("x"), which is then replaced by the
            // result.
            return "GetDataSourceValue(\"{0}\")";
        }

        public override IWidgetExecuteHelper ExecuteHelper
        {
            get
            {
                return Helper;
            }
        }

        public override AbstractPrintWidget Widget
        {
            get { return PrintWidget; }
        }

        public override string DataSource
        {
            get { return dataSource; }
        }

        public override Object Execute(string args)
        {
            var ss = args.Split(GetValueFunction.Separator, StringSplitOptions.None);
            return InnerExecute(ss);
        }

        private object InnerExecute(params string[] args)
        {
            // Fewer than two parts, or more than four, return null; with more than four,
            // dataSource is still updated first.
            if (args.Length <= 1) return null;

            dataSource = args[0];

            object obj = null;
            if (args.Length == 2)
            {
                obj = GetValue(args[1]);
            }
            else if (args.Length== 3)
            {
                obj = GetValue(args[1], args[2]);
            }
            else if (args.Length == 4)
            {
                obj = GetValue(args[1], args[2],args[3]);
            }
            return obj;
        }
    }
}
