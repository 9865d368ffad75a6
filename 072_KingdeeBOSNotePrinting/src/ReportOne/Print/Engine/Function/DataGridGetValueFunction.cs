/*
 * Implements the GetValue formula for a data grid cell. Init binds the cell and the execute
 * helper; the argument text is then split into one to three parts, and each count goes to the
 * matching base GetValue overload. That overload reads from the cell's data source through the
 * helper's current data helper.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using System;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
    /// <summary>
    /// WPDatagridCell专用，设置数据源的行数据，不影响其它模块取数
    /// 公式支持单个参数，以及单个参数时按列自动带出;也支持多参数，同网格GetValue,根据数据集名，字段名取数
    /// </summary>
    internal class DataGridGetValueFunction : WidgetGetValueFunction
    {
        private static readonly string Description = "数据表格单元格GetValue函数说明：" +
                                                    "\r\n" + "<0>单个参数GetValue(\"fieldKey\"),fieldKey为字段标识," +
                                                    "\r\n" + $"直接对数据进行取数，示例：GetValue(\"FMaterialId.FNumber\");" +
                                                    "\r\n" + "<1>两个参数GetValue(\"fieldKey\",\"formatStr\"),fieldKey为字段标识，formatStr为套打格式化字符串（可通过套打控件右键属性窗，打开格式页签的自定义格式获取）," +
                                                    "\r\n" + $"对数据进行取数比进行格式化，示例：GetValue(\"FMaterialId.FNumber\",\"yyyy-m-d\")" +
                                                    "\r\n" + "<2>三个参数GetValue(\"fieldKey\",\"formatStr\",\"jsonStr\"),,fieldKey为字段标识，formatStr为套打格式化字符串,jsonStr为json属性（支持修改格式化时部分属性）," +
                                                    "\r\n" + $"对数据进行取数比进行格式化，示例：GetValue(\"FMaterialId.FNumber\",\"yyyy-m-d\",\"{{IgnoreDecimal:true,IgnoreZero:true,NotShowZero:true}}\")";
        IWidgetExecuteHelper Helper;
        PWDataGridCell DataGridCell;
        /// <summary>
        /// Must run before Execute. Without a helper, plain reads return null; without a cell,
        /// DataSource is null.
        /// </summary>
        internal void Init(PWDataGridCell widget, IWidgetExecuteHelper helper)
        {
            Helper = helper;
            DataGridCell = widget;
        }


        public override string GetFunctionKey()
        {
            return "GetValue(\"{0}\")";
        }

        public override IWidgetExecuteHelper ExecuteHelper
        {
            get { return Helper; }
        }

        public override AbstractPrintWidget Widget
        {
            get { return DataGridCell; }
        }

        public override string DataSource
        {
            get
            {
                if (DataGridCell == null) return null;
                // The cell's data source is read on each call, so a later change on the cell is
                // picked up.
                return DataGridCell.getDatasource();
            }
        }

        public override object Execute(string args)
        {
            // Arguments are split on a quote-comma-quote sequence; for example, the text a","b
            // gives two parts, a and b. A bare comma inside one part does not split it.
            var innerArgs = args.Split(Separator, StringSplitOptions.None);
            return InnertExecute(innerArgs);
        }

        private object InnertExecute(params string[] args)
        {
            if (args.Length == 1)
            {
                return GetValue(args[0]);
            }
            else if (args.Length == 2)
            {
                return GetValue(args[0], args[1]);
            }
            else if (args.Length == 3)
            {
                return GetValue(args[0], args[1], args[2]);
            }
            // Any other count, including four or more parts, throws with the cell ID, the
            // arguments and the usage text.
            throw new KDNotePrintRuntimeException("NotePrint", $"GetValue 函数传入参数错误,请检查控件{DataGridCell.ID}的参数:{string.Join(",", args)}\r\n{Description}", null);
        }
    }
}
