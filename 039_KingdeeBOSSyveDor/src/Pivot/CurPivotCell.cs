/*
 * Records where the current pivot cell sits (sheet, row, column, and the size of the range in rows
 * and columns), together with the cell itself, its data model and a list of pivot cells.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [System.Serializable]
    public class CurPivotCell
    {
        private List<PivotCell> _pivotCells = new List<PivotCell>();
        public int SheetIndex { get;  set; }

        public int RowIndex { get;  set; }

        public int ColumnIndex { get;  set; }

        public int RowCount { get;  set; }

        public int ColumnCount { get;  set; }

        //当前PivotCells
        public PivotCell PivotCell { get; set; }

        public PivotDataModel PivotDataModel { get; set; }

        public List<PivotCell> PivotCells
        {
            get
            {
                return _pivotCells;
            }

            set
            {
            }
        }
    }
}
