// Stand-in for FarPoint Spread's cell range: a block of cells (first row and column, and its size).
namespace FarPoint.Win.Spread.Model
{
    public class CellRange
    {
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            this.Row = row;
            this.Column = column;
            this.RowCount = rowCount;
            this.ColumnCount = columnCount;
        }

        public int Row { get; private set; }

        public int Column { get; private set; }

        public int RowCount { get; private set; }

        public int ColumnCount { get; private set; }
    }
}
