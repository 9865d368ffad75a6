using System;
using System.ComponentModel;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// A column of a PivotTable, found by ColumnName; DataModel follows the table's model.
    /// </summary>
    [Serializable]
    public class PivotColumn
    {
        private PivotDataModel _dataModel;

        public PivotColumn(PivotDataModel dataModel)
        {
            this._dataModel = dataModel;
        }

        public string ColumnName { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PivotDataModel DataModel
        {
            get { return this._dataModel; }
            set { this._dataModel = value; }
        }
    }
}
