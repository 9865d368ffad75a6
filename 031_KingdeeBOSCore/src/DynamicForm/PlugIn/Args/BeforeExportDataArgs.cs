/*
 * Carries the column list and row list of an export to a handler, which can swap either one. The
 * parameterless constructor leaves both null.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class BeforeExportDataArgs : EventArgs
    {
        public BeforeExportDataArgs()
        {
        }

        public BeforeExportDataArgs(List<ExcelField> headers, List<DynamicObject> dataSource)
        {
            Headers = headers;
            DataSource = dataSource;
        }

        public List<ExcelField> Headers { get; set; }

        public List<DynamicObject> DataSource { get; set; }
    }
}
