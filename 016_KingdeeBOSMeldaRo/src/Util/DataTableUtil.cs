/*
 * Moves tabular data between DataTable objects and files, using a delimited text reader and writer
 * plus an NPOI-based Excel reader that returns one DataTable per usable sheet. Both text methods
 * use UTF-16 (Encoding.Unicode) and put the column names on the first line. The writer ends every
 * field with a tab and strips punctuation from values through DelQuota. The reader splits on
 * commas as well as tabs, so a file written here reads back with one extra column from the empty
 * last header field. The path and FileInfo Excel overloads only open the file and pass its
 * extension on to the stream overload, which does all the parsing.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace Kingdee.BOS.MeldaRo.Util
{
    /// <summary>
    /// DataTable工具类
    /// </summary>
    public class DataTableUtil
    {
        /// <summary>   
        /// 获取csv文件的DataTable
        /// </summary>     
        /// <param name="fileName">文件绝对路径</param>  
        /// <returns>返回表格数据</returns> 
        public static DataTable CSV2DataTable(string fileName)
        {
            DataTable result = new DataTable();

            // Opened read-only; FileMode.Open throws FileNotFoundException when the file does not
            // exist.
            FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            // UTF-16 decoding matches what DataTable2CSV writes; a file saved in another encoding
            // without a byte order mark is misread.
            StreamReader sr = new StreamReader(fs, Encoding.Unicode);
            string data = "";
            string[] dataArray;
            int colNum = 0;
            bool isColume = true;
            while ((data = sr.ReadLine()) != null)
            {
                // There is no quote handling, so every comma or tab splits: the line a,"x,y"
                // yields the three fields a, "x and y".
                dataArray = data.Split(new char[] { ',', '\t' });
                // The first line, whatever it holds, becomes the column names and fixes colNum; an
                // empty file returns a table with no columns.
                if (isColume)
                {
                    isColume = false;
                    colNum = dataArray.Length;
                    for (int i = 0; i < colNum; i++)
                    {
                        // Columns.Add throws DuplicateNameException when two header fields share a
                        // name.
                        System.Data.DataColumn dc = new System.Data.DataColumn(dataArray[i]);
                        result.Columns.Add(dc);
                    }
                }
                else
                {
                    System.Data.DataRow dr = result.NewRow();
                    // Fields beyond the header width are dropped, and missing trailing fields stay
                    // DBNull. With three columns, "1,2" leaves the third cell DBNull and "1,2,3,4"
                    // loses the 4.
                    for (int j = 0; j < colNum && j < dataArray.Length; j++)
                    {
                        dr[j] = dataArray[j];
                    }
                    result.Rows.Add(dr);
                }
            }
            sr.Close();
            fs.Close();
            return result;
        }

        /// <summary>
        /// DataTable保存到csv文件
        /// </summary>
        /// <param name="dt">数据</param>
        /// <param name="absoluteFilePath">csv文件绝对路径</param>
        public static void DataTable2CSV(DataTable dt, string absoluteFilePath)
        {
            // FileMode.Create truncates an existing file or creates a new one, so the previous
            // contents are gone even if writing fails later.
            FileStream fs = new FileStream(absoluteFilePath, System.IO.FileMode.Create,
                       System.IO.FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.Unicode);

            //首先把列名写入
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Every name, including the last, is followed by a tab, so each written line ends
                // with a tab. Column names are written as they are, without DelQuota.
                sw.Write(dt.Columns[i].ColumnName);
                sw.Write("\t");
            }
            sw.WriteLine("");
            //逐行写入
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // Values pass through DelQuota before writing. DBNull cells print as empty
                    // text, so a missing amount becomes an empty field between two tabs.
                    sw.Write(DelQuota(dt.Rows[i][j].ToString()));
                    sw.Write("\t");
                }
                sw.WriteLine("");
            }
            // Flush pushes buffered text out, and closing the writer also closes fs, so fs needs
            // no separate Close.
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// 将Excel文件转为DataTable
        /// </summary>
        /// <param name="fullPath">Excel文件绝对路径（含文件后缀名）</param>
        /// <param name="isColumnName">是否显示Excel的列标题，如果不显示，则是column + 数字形式作为DataTable的列名</param>
        /// <returns>Excel中所有数据</returns>
        public static List<DataTable> Excel2DataTable(string fullPath, bool isColumnName)
        {
            // The using block disposes the stream only after the inner overload has returned. The
            // extension is everything from the last dot, so C:\data\in.xlsx gives .xlsx. A path
            // with no dot makes LastIndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            using (FileStream fileStream = System.IO.File.OpenRead(fullPath))
            {
                //获取文件后缀名
                string extension = fullPath.Substring(fullPath.LastIndexOf('.'));
                return Excel2DataTable(fileStream, extension, isColumnName);
            }
        }

        public static List<DataTable> Excel2DataTable(FileInfo fileInfo, bool isColumnName)
        {
            using (FileStream fileStream = fileInfo.OpenRead())
            {
                // FileInfo.Extension includes the dot and is empty when the name has none; an
                // empty extension falls through to the KDException below.
                return Excel2DataTable(fileStream, fileInfo.Extension, isColumnName);
            }
        }

        /// <summary>
        /// The two overloads above open and dispose the stream; this overload only reads it. The
        /// workbook it builds is closed in finally.
        /// </summary>
        public static List<DataTable> Excel2DataTable(FileStream fileStream, string extension, bool isColumnName)
        {
            IWorkbook workbook = null;

            try
            {
                List<DataTable> dataTables = new List<DataTable>();

                //处理Excel文件（兼容EXCEL 2003和EXCEL 2007及以上版本）
                if (StringUtils.EqualsIgnoreCase(extension, ".xlsx"))
                {
                    // The extension check ignores case, so .XLSX and .Xls are accepted. An .xlsx
                    // file goes to XSSFWorkbook (OOXML), and an .xls file goes to HSSFWorkbook
                    // (the older binary format).
                    workbook = new XSSFWorkbook(fileStream);
                }
                else if (StringUtils.EqualsIgnoreCase(extension, ".xls"))
                {
                    workbook = new HSSFWorkbook(fileStream);
                }
                else
                {
                    // Any other extension, such as .csv, fails here before any sheet is read.
                    throw new KDException(string.Empty, ResManager.LoadKDString("文件后缀名需为.xlsx或.xls", "00215202030040454", SubSystemType.GARTEDOR, new object[0]));
                }

                //按sheet读取
                for (int i = 0; i < workbook.NumberOfSheets; i++)
                {
                    ISheet sheet = workbook.GetSheetAt(i);

                    DataTable dt = new DataTable();

                    // A null sheet still yields an empty table, which the column-count check after
                    // the sheet drops.
                    if (sheet != null)
                    {
                        // LastRowNum is zero-based, so rowCount > 0 needs at least two rows. A
                        // sheet whose only content is row 0 produces no table, even when
                        // isColumnName is false.
                        int rowCount = sheet.LastRowNum;   //最后一行行号（从0开始）
                        if (rowCount > 0)
                        {
                            // Row 0 defines the columns for the whole sheet, from FirstCellNum up
                            // to LastCellNum - 1, because LastCellNum is one past the last cell.
                            // Cells in B, C and D give FirstCellNum 1 and LastCellNum 4, so three
                            // columns. If row 0 was never created, firstRow is null and reading
                            // its cell numbers throws NullReferenceException.
                            IRow firstRow = sheet.GetRow(0);
                            int cellCount = firstRow.LastCellNum;   //最后一列的列标
                            int startRow = 0;   //起始行号

                            //根据是否显示列名创建DataTable主键及索引
                            if (isColumnName)
                            {
                                // Row 0 is the header here, so data starts at row 1.
                                startRow = 1;

                                for (int j = firstRow.FirstCellNum; j < cellCount; j++)
                                {
                                    ICell cell = firstRow.GetCell(j);
                                    // A missing header cell still adds an unnamed column, which
                                    // keeps the column positions aligned with the cell indexes.
                                    // Two header cells with the same text make Columns.Add throw
                                    // DuplicateNameException.
                                    if (cell != null && cell.StringCellValue != null)
                                    {
                                        DataColumn column = new DataColumn(cell.StringCellValue);
                                        dt.Columns.Add(column);
                                    }
                                    else
                                    {
                                        dt.Columns.Add(new DataColumn());
                                    }
                                }
                            }
                            else
                            {
                                for (int j = firstRow.FirstCellNum; j < cellCount; j++)
                                {
                                    // Names use the absolute cell index plus one, so a first row
                                    // starting at column C (index 2) yields column3, column4 and
                                    // so on, not column1.
                                    DataColumn column = new DataColumn("column" + (j + 1));
                                    dt.Columns.Add(column);
                                }
                            }

                            //将数据设置入DataTable
                            for (int j = startRow; j <= rowCount; j++)
                            {
                                // Rows that were never created come back null and are skipped, so
                                // the table can hold fewer rows than the sheet spans.
                                IRow row = sheet.GetRow(j);
                                if (row != null)
                                {
                                    DataRow dataRow = dt.NewRow();

                                    // Only cells inside the first row's range are read, and col
                                    // rebases k to the zero-based DataTable column.
                                    for (int k = firstRow.FirstCellNum; k < cellCount; k++)
                                    {
                                        int col = k - firstRow.FirstCellNum;
                                        ICell cell = row.GetCell(k);
                                        if (cell != null)
                                        {
                                            switch (cell.CellType)
                                            {
                                                case CellType.Blank:
                                                    dataRow[col] = "";
                                                    break;
                                                case CellType.Numeric:
                                                    // A numeric cell whose style format is one of the
                                                    // listed built-in format indexes is stored as a
                                                    // DateTime. Any other numeric cell, including a date
                                                    // in a format outside this list, is stored as its
                                                    // double value.
                                                    short format = cell.CellStyle.DataFormat;
                                                    //对时间格式（2015.12.5、2015.12.05、2015.12、2015/12/5、2015/12/05、2015/12、2015-12-5、2015-12-05、2015-12）的处理
                                                    if (format == 14 || format == 31 || format == 57 || format == 58)
                                                        dataRow[col] = cell.DateCellValue;
                                                    else
                                                        dataRow[col] = cell.NumericCellValue;
                                                    break;
                                                case CellType.String:
                                                    dataRow[col] = cell.StringCellValue;
                                                    break;
                                                case CellType.Boolean:
                                                    dataRow[col] = cell.BooleanCellValue;
                                                    break;
                                                case CellType.Formula:
                                                    // Formula cells use their cached result and are not
                                                    // evaluated again. Any other cached result type
                                                    // leaves the DataRow cell DBNull, and so does an
                                                    // Error cell, which has no case in the switch.
                                                    if (cell.CachedFormulaResultType == CellType.Numeric)
                                                        dataRow[col] = cell.NumericCellValue;
                                                    else if (cell.CachedFormulaResultType == CellType.Boolean)
                                                        dataRow[col] = cell.BooleanCellValue;
                                                    else if (cell.CachedFormulaResultType == CellType.String)
                                                        dataRow[col] = cell.StringCellValue;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            dataRow[col] = "";
                                        }
                                    }

                                    dt.Rows.Add(dataRow);
                                }
                            }
                        }
                    }

                    // Sheets with no columns are left out, so a list index need not equal the
                    // sheet index. If sheet 0 is empty and sheet 1 has data, the result holds one
                    // table, the one for sheet 1.
                    if (dt.Columns.Count > 0)
                    {
                        dataTables.Add(dt);
                    }
                }

                return dataTables;
            }
            finally
            {
                // Runs both on success and on any exception thrown while reading sheets; workbook
                // is null only when the extension was rejected.
                if (workbook != null)
                {
                    workbook.Close();
                }
            }
        }

        /// <summary>
        /// 大范围去除字符
        /// </summary>
        private static string DelQuota(string str)
        {
            string result = str;
            // Each listed string is removed wherever it occurs, in list order, so "1,234.50"
            // becomes "123450" and "a/b" becomes "ab". Letters, digits, spaces and double quotes
            // are kept.
            string[] strQuota = { "~", "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "`", ";", "'", ",", ".", "/", ":", "/,", "<", ">", "?" };
            for (int i = 0; i < strQuota.Length; i++)
            {
                if (result.IndexOf(strQuota[i]) > -1)
                    result = result.Replace(strQuota[i], "");
            }
            return result;
        }
    }
}
