/*
 * Argument raised before imported data is processed. Each constructor overload sets one more value
 * in turn: the data set, then the import view, then the match fields, and leaves the rest null.
 * Cancel starts false, and a handler sets it true to signal cancellation.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;
using System.Data;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class BeforeImportDataArgs : EventArgs
    {
        public BeforeImportDataArgs()
        {
        }

        public BeforeImportDataArgs(DataSet dataSource)
        {
            DataSource = dataSource;
        }

        public BeforeImportDataArgs(DataSet dataSource, IDynamicFormView importDataView)
        {
            DataSource = dataSource;
            ImportDataView = importDataView;
        }

        public BeforeImportDataArgs(DataSet dataSource, IDynamicFormView importDataView, List<Field> matchFields)
        {
            DataSource = dataSource;
            ImportDataView = importDataView;
            MatchFields = matchFields;
        }

        public DataSet DataSource { get; set; }

        public IDynamicFormView ImportDataView { get; set; }

        public List<Field> MatchFields { get; set; }

        public bool Cancel { get; set; }
    }
}
