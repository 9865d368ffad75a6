/*
 * Row contract matching IExcelRow plus two int-to-int dictionaries for column and row spans;
 * ExcelBuilder takes IExcelRow, not this type.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Excel
{
    public interface IExcelRow2
    {
        object this[int cellIndex] { get; set; }

        int CellCount { get; }

        int Height { get; set; }

        object GetCellValue(int cellIndex);

        void SetCellStyle(int cellIndex, CellStyle style);

        CellStyle GetCellStyle(int cellIndex);

        Dictionary<int, int> ColumnSpanDictionary { get; set; }
        Dictionary<int, int> RowSpanDictionary { get; set; }

    }
}
