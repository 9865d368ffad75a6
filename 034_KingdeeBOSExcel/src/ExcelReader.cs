/*
 * Reads one worksheet of an .xlsx file into a DataTable. ReadSheet opens the workbook from the
 * stored path and takes the named sheet, or the first sheet if that name is not found. It turns
 * the header row into columns, then copies each row from the data start index to the last row,
 * converting each cell by its type. An empty table comes back when there is no sheet, no header
 * row or a header row without cells. Once the workbook is open, the finally block closes it on
 * every path.
 */
using System;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Data;
using NPOI.XSSF.UserModel;

namespace Kingdee.BOS.Excel
{
    public class ExcelReader
    {
        /// <summary>
        /// Excel文件
        /// </summary>
        private string _filePath;
        /// <summary>
        /// When true, a missing row in the data range still yields a table row of empty strings;
        /// the one-argument constructor leaves it false, so missing rows are skipped.
        /// </summary>
        private bool _readEmptyRow;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="filePath">Excel文件</param>
        public ExcelReader(string filePath)
        {
            _filePath = filePath;
        }

        public ExcelReader(string filePath, bool readEmptyRow)
        {
            _filePath = filePath;
            _readEmptyRow = readEmptyRow;
        }


        /// <summary>
        /// Both indexes are zero-based. Columns run from the header's FirstCellNum up to but not
        /// including its LastCellNum, and data cells are read over that same range: for a header in
        /// B..D (FirstCellNum 1, LastCellNum 4) there are three columns, sheet column B fills table
        /// column 0, and data outside that range is dropped.
        /// </summary>
        public System.Data.DataTable ReadSheet(string sheetName, int columnNameRowIndex, int dataStartRowIndex)
        {
            // Declared outside the try so the finally block can close it once it has been opened.
            XSSFWorkbook hssfworkbook = null;

            try
            {

                // The table keeps the requested name even when the first sheet is used instead.
                System.Data.DataTable sheetTable = new System.Data.DataTable(sheetName);


                hssfworkbook = new XSSFWorkbook(_filePath);
                var sheet = hssfworkbook.GetSheet(sheetName);
                if (sheet == null)
                {
                    sheet = hssfworkbook.GetSheetAt(0);
                }

                if (sheet == null)
                {
                    return sheetTable;
                }

                var headerRow = sheet.GetRow(columnNameRowIndex);
                if (headerRow == null)
                {
                    return sheetTable;
                }

                // NPOI reports -1 here for a row that has no cells.
                if(headerRow.FirstCellNum < 0)
                {
                    return sheetTable;
                }

                //表头
                for (int j = headerRow.FirstCellNum; j < headerRow.LastCellNum; j++)
                {
                    string strColumnName = string.Empty;

                    if (headerRow.GetCell(j) != null)
                    {
                        // Text and text-formula header cells are read by their text; other header
                        // cells by their displayed value.
                        ICell headerCell = headerRow.GetCell(j);
                        strColumnName = headerCell.CellType == CellType.Formula && headerCell.CachedFormulaResultType == CellType.String
                            ? headerCell.StringCellValue : headerCell.ToString();
                    }
                    else
                    {
                        // A missing header cell names its column by its sheet index, for example
                        // "2".
                        strColumnName = j.ToString();
                    }

                    // A repeated header name gets a generated column name, so the table has one
                    // column per header column.
                    if (!sheetTable.Columns.Contains(strColumnName))
                    {
                        sheetTable.Columns.Add(strColumnName);
                    }
                    else
                    {
                        sheetTable.Columns.Add();
                    }
                }

                //数据区
                for (int i = dataStartRowIndex; i <= sheet.LastRowNum; i++)
                {
                    var row = sheet.GetRow(i);
                    if (row == null)
                    {
                        if (!_readEmptyRow)
                        {
                            continue;
                        }
                        else
                        {
                            // The new row has no cells, so every column of this table row gets an
                            // empty string.
                            row = sheet.CreateRow(i);
                        }
                    }

                    DataRow dataRow = sheetTable.NewRow();
                    for (int j = headerRow.FirstCellNum, columnIndex = 0; j < headerRow.LastCellNum; j++, columnIndex++)
                    {
                        var cell = row.GetCell(j);
                        if (cell == null)
                        {
                            dataRow[columnIndex] = string.Empty;
                        }
                        else
                        {
                            switch (cell.CellType)
                            {
                                case CellType.Blank:
                                    dataRow[columnIndex] = "";
                                    break;
                                case CellType.Numeric:
                                    var dataFmt = cell.CellStyle.DataFormat;
                                    // Numeric cells with one of these four format indices are
                                    // stored as DateTime; every other numeric cell is stored as
                                    // its double value.
                                    if (dataFmt == 14 || dataFmt == 31 || dataFmt == 57 || dataFmt == 58)
                                    {
                                        //日期
                                        dataRow[columnIndex] = cell.DateCellValue;
                                    }
                                    else
                                    {
                                        dataRow[columnIndex] = cell.NumericCellValue;
                                    }
                                    break;
                                case CellType.String:
                                    dataRow[columnIndex] = cell.StringCellValue;
                                    break;
                                default:
                                    // Formula cells are read by their cached result; other cell
                                    // types are read as their text.
                                    if (cell.CellType == CellType.Formula && cell.CachedFormulaResultType == CellType.String)
                                        dataRow[columnIndex] = cell.StringCellValue;
                                    else if (cell.CellType == CellType.Formula && cell.CachedFormulaResultType == CellType.Numeric)
                                        dataRow[columnIndex] = cell.NumericCellValue;
                                    else if (cell.CellType == CellType.Formula && cell.CachedFormulaResultType == CellType.Boolean)
                                        dataRow[columnIndex] = cell.BooleanCellValue.ToString();
                                    else
                                        dataRow[columnIndex] = cell.ToString();
                                    break;
                            }
                        }
                    }

                    sheetTable.Rows.Add(dataRow);
                }
                return sheetTable;
            }
            finally
            {
                // Runs whether ReadSheet returns normally or throws after the workbook was opened.
                if (hssfworkbook != null)
                {
                    hssfworkbook.Close();
                }
            }
        }
    }
}
