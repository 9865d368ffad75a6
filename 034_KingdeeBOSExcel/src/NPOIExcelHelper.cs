/*
 * Moves tabular data between DataSets and Excel files through NPOI. ExportExcelFile streams every
 * DataTable into an .xlsx sheet as text. ReadFromFile turns an .xls or .xlsx workbook into
 * DataTables and supports batched import. Its ImportBatchParameterBase argument carries state
 * between calls: IsFirst, IsContinue and BatchDataStartIndex. The first call reads every sheet and
 * checks the import limit. Later calls reread only the sheet whose name ends with BatchTbName.
 * BatchFillData moves BatchDataStartIndex forward, so each call returns the next group of rows
 * without splitting a group that shares a column-0 code.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.Streaming;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using kd = Kingdee.BOS.Resource.ResManager;

namespace Kingdee.BOS.Excel
{
    public static class NPOIExcelHelper
    {
        /// <summary>
        /// 导出数据至Excel文件(只支持简单表格头，无合并单元格，无格式设置的表格)
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="fullFileName"></param>
        public static void ExportExcelFile(DataSet dataSource, string fullFileName)
        {
            if (dataSource == null)
            {
                throw new ArgumentException("dataSource");
            }

            if (string.IsNullOrWhiteSpace(fullFileName))
            {
                throw new ArgumentException("fullFileName");
            }

            SXSSFWorkbook mem = null;
            List<string> tempFileList = new List<string>();
            try
            {
                // SXSSFWorkbook keeps only a window of rows in memory and spills the rest of each
                // sheet to a temporary file. Those files are collected so the finally block can
                // remove them.
                mem = new SXSSFWorkbook();

                for (int tabIndex = 0; tabIndex < dataSource.Tables.Count; tabIndex++)
                {
                    DataTable table = dataSource.Tables[tabIndex];
                    string tableName = table.TableName ?? string.Format("Sheet{0}", tabIndex + 1);
                    var sheet = (SXSSFSheet)mem.CreateSheet(tableName);

                    // The sheet's temporary file path is recorded as soon as the sheet exists, so
                    // it is deleted even if filling the sheet throws.
                    string tempFilePath = sheet._writer.TemporaryFilePath();//临时文件列表
                    tempFileList.Add(tempFilePath);

                    for (int row = 0; row < table.Rows.Count; row++)
                    {
                        IRow excelRow = sheet.CreateRow(row);
                        for (int col = 0; col < table.Columns.Count; col++)
                        {
                            object value = table.Rows[row][col];
                            ICell cell = excelRow.CreateCell(col);
                            // Every value becomes a string cell, numbers and dates included. A
                            // DBNull is not null, so it produces a cell with its empty-string
                            // text.
                            if (value != null)
                                cell.SetCellValue(value.ToString());
                        }
                    }
                    using (FileStream fileWriter = File.Create(fullFileName))
                    {
                        mem.Write(fileWriter);
                    }
                }
            }
            finally
            {
                // Close comes before DeleteTempFile so the workbook has stopped using its
                // temporary files before deletion is attempted.
                if (mem != null)
                    mem.Close();

                DeleteTempFile(tempFileList);
            }
            
        }

        /// <summary>
        /// Any exception ends the loop silently, so files later in the list are left on disk.
        /// Cleanup never masks the export result.
        /// </summary>
        private static void DeleteTempFile(List<string> tempFileList)
        {
            try
            {
                foreach (string tempFile in tempFileList)
                {
                    if (File.Exists(tempFile))
                        File.Delete(tempFile);
                }
            }
            catch { }
        }

        public static DataSet ReadFromFile(ImportBatchParameterBase param)
        {
            using (var fs = new FileStream(param.FilePath, FileMode.Open, FileAccess.Read))
            {
                DataSet result = new DataSet();
                bool succ = false;

                IWorkbook workbook;
                // The reader is chosen by extension, ignoring case: XSSF for .xlsx and HSSF for
                // .xls. Any other extension returns null instead of a DataSet.
                string fileExt = Path.GetExtension(param.FilePath).ToLower();
                if (fileExt == ".xlsx") { workbook = new XSSFWorkbook(fs); }
                else if (fileExt == ".xls") { workbook = new HSSFWorkbook(fs); }
                else { workbook = null; }
                if (workbook == null) { return null; }
                for (int sheetNum = 0; sheetNum < workbook.NumberOfSheets; sheetNum++)
                {
                    ISheet sheet = workbook.GetSheetAt(sheetNum);
                    //操作批数据
                    bool operation = false;
                    // The table name is the sheet name after its last '#'. Matching it against
                    // BatchTbName with EndsWith decides which sheet is read in batches.
                    string tableName = SheetNameToTableName(sheet.SheetName);
                    DataTable dataTable = null;
                    // On the first call, every sheet becomes a table. Only the batch sheet goes
                    // through BatchFillData; the rest use FillData from DataStartIndex.
                    if (param.IsFirst)
                    {
                        dataTable = BuildTable(sheet, param.ColNameIndex);
                        //批操作表数据跳过
                        if (tableName.EndsWith(param.BatchTbName))
                        {
                            operation = true;
                            succ = true;
                            //数量校验
                            if (param.MaxImportCount > 0)
                            {
                                // The limit counts distinct non-blank values in the first column
                                // over every physical row. Two of these values are not counted
                                // against the limit. With MaxImportCount 100, 103 distinct values
                                // throw (101 > 100), while 102 pass.
                                int rowCount = sheet.LastRowNum;
                                var cacheHs = new HashSet<string>();
                                for (int rowNum = 0; rowNum <= rowCount; rowNum++)
                                {
                                    var row = sheet.GetRow(rowNum);
                                    if (row == null)
                                        continue;
                                    var cell = row.GetCell(0);
                                    if (cell == null)
                                        continue;
                                    string cellStr = (GetCellValueByType(cell) ?? "").ToString();
                                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cellStr) && !cacheHs.Contains(cellStr))
                                        cacheHs.Add(cellStr);
                                }
                                if (cacheHs.Count - 2 > param.MaxImportCount)//第三标签页和当前页签
                                    throw new KDException("###", string.Format(kd.LoadKDString("为了保障您的业务顺畅，系统对引入数据量进行了限流。您当前引入的单据量已超过最大数据量{0}的限制，建议您分批引入。", "0022863030048233", SubSystemType.BOS), param.MaxImportCount));
                            }
                        }
                    }
                    else
                    {
                        // On later calls, every sheet except the batch sheet is skipped, so the
                        // result holds only the next batch.
                        if (!tableName.EndsWith(param.BatchTbName)) { continue; }
                        dataTable = BuildTable(sheet, param.ColNameIndex);
                        operation = true;
                    }
                    if (dataTable != null)
                    {
                        if (operation)
                            //批操作表数据(单表)
                            BatchFillData(param, dataTable, sheet);
                        else
                            FillData(dataTable, sheet, param.DataStartIndex);
                        result.Tables.Add(dataTable);
                    }
                }
                // A first call that found no batch sheet clears IsContinue, so there is nothing
                // left to request.
                if (param.IsFirst && !succ)
                {
                    param.IsContinue = false;
                }
                // Clearing IsFirst makes the next call take the batch-only path, which starts at
                // param.BatchDataStartIndex.
                param.IsFirst = false;
                return result;
            }
        }
        //移除标签页"#"之前的前缀
        private static string SheetNameToTableName(string sheetName)
        {
            // For example, "A#B#C" gives "C" and "Orders" stays "Orders". A trailing '#' as in
            // "A#" gives an empty name.
            string[] tagSplit = sheetName.Split(new char[] { '#' });
            return tagSplit.Length > 1 ? tagSplit.Last() : sheetName;
        }

        /// <summary>
        /// 将Excel解析配置的前三行数据改变为对应一行新数据,返回自动生成属性的DataTable
        /// </summary>
        /// <param name="view"></param>
        /// <param name="colNameIndex">字段行轴</param>
        /// <returns></returns>
        private static DataTable BuildTable(ISheet view, int colNameIndex)
        {
            // One column is added per cell position in row 0. Columns are named from row
            // colNameIndex, or given default names when colNameIndex is -1. A null result tells
            // ReadFromFile to skip the sheet.
            DataTable dataTable = new DataTable();
            dataTable.TableName = SheetNameToTableName(view.SheetName);
            int rowCount = view.LastRowNum;//行数
            // Width comes from the cell count of row 0 minus one, used as the last column index; a
            // missing row 0 yields no table.
            IRow firstRow = view.GetRow(0);
            if (firstRow == null)
                return null;
            int colCount = firstRow.Count() - 1;//列数
            // LastRowNum is zero-based, so a sheet needs at least three rows and row 0 needs at
            // least two cells to produce a table.
            if (rowCount < 2 || colCount == 0)//只有字段名与系统表名
                return null;
            for (int colNum = 0; colNum <= colCount; colNum++)
            {
                if (colNameIndex == -1)
                {
                    dataTable.Columns.Add();
                }
                else
                {
                    IRow row = view.GetRow(colNameIndex);
                    ICell cell = row.GetCell(colNum);
                    // A missing header cell adds a column with a default name, so values filled by
                    // index stay in place.
                    if (cell != null)
                    {
                        string columnName = cell == null ? "" : Convert.ToString(GetCellValueByType(cell));
                        // A repeated header name is rejected with a KDException and not renamed,
                        // so two columns cannot end up under the same name.
                        if (dataTable.Columns.Contains(columnName))
                        {
                            throw new KDException("BuildTable", string.Format(kd.LoadKDString("名为“{0}”的列已属于名为“{1}”的 DataTable。", "0022863000003981", SubSystemType.BOS), columnName, dataTable.TableName));
                        }

                        dataTable.Columns.Add(columnName);
                    }
                    else
                    {
                        dataTable.Columns.Add();
                    }
                }
            }
            return dataTable;
        }
        /// <summary>
        /// 将sheet除一三行数据的内容填充到得到的新DataTable当中
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="view"></param>
        /// <param name="dataStartIndex"></param>
        private static void FillData(DataTable dataTable, ISheet view, int dataStartIndex)
        {
            // Column width comes from row 0, like BuildTable, so data cells to the right of row
            // 0's last cell are not read.
            int rowCount = view.LastRowNum;//行数
            int colCount = view.GetRow(0).Count() - 1;//列数
            for (int rowNum = dataStartIndex; rowNum <= rowCount; rowNum++)
            {
                DataRow dataRow = dataTable.NewRow();
                for (int colNum = 0; colNum <= colCount; colNum++)
                {
                    IRow row = view.GetRow(rowNum);
                    ICell cell = row == null ? null : row.GetCell(colNum);
                    if (cell != null)
                        dataRow[colNum] = GetCellValueByType(cell);
                }
                // Reading stops at the first row whose values are all null or whitespace. Rows
                // after such a gap are never loaded.
                bool isNull = dataRow.ItemArray.Any(t => t != null && !string.IsNullOrWhiteSpace(t.ToString()));
                if (!isNull) { return; }
                dataTable.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// 批处理填充，注意校验快表头，单据体存在固定字段标识是否为批“ID”,批头第一列一定是编码，不为空，大致问题不大；标识位为ImportBatchParameterBase.IsFirstCreate
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dataTable"></param>
        /// <param name="view"></param>
        private static void BatchFillData(ImportBatchParameterBase param, DataTable dataTable, ISheet view)
        {
            // Builds one batch starting at param.BatchDataStartIndex. The batch holds up to
            // BatchCount rows, extended past that point only while rows still belong to the same
            // column-0 code, and BatchDataStartIndex is updated for the next call.
            int rowCount = view.LastRowNum;//行数
            int colCount = view.GetRow(0).Count() - 1;//列数
            int qualifiedIndex = 0;//达标线
            //回传达标线坐标
            if (rowCount - param.BatchDataStartIndex <= param.BatchCount)
            {
                param.IsContinue = false;
                qualifiedIndex = rowCount;
            }
            else { qualifiedIndex = param.BatchDataStartIndex + param.BatchCount - 1; }
            string previousValue = string.Empty;
            string value = string.Empty;
            for (int rowNum = param.BatchDataStartIndex; rowNum <= rowCount; rowNum++)
            {
                DataRow dataRow = dataTable.NewRow();
                for (int colNum = 0; colNum <= colCount; colNum++)
                {
                    IRow row = view.GetRow(rowNum);
                    ICell cell = row == null ? null : row.GetCell(colNum);
                    if (cell != null)
                    {
                        var cellValue = GetCellValueByType(cell);
                        dataRow[colNum] = cellValue;
                        if (param.IsContinue)
                        {
                            if (colNum == 0)
                            {
                                // value is updated only when column 0 has a cell. previousValue
                                // remembers the last non-blank code at or above the cut-off row,
                                // which is the group that must be finished.
                                string newV = Kingdee.BOS.Util.ObjectUtils.Object2String(cellValue);
                                value = newV;
                                if (rowNum <= qualifiedIndex && !newV.IsNullOrEmptyOrWhiteSpace())
                                    previousValue = newV;
                            }
                        }
                    }
                }
                // The first all-blank row ends the data and clears IsContinue, so no further batch
                // is requested.
                bool isNull = dataRow.ItemArray.Any(p => p != null && !string.IsNullOrWhiteSpace(p.ToString()));
                if (!isNull)
                {
                    param.IsContinue = false;
                    return;
                }
                //不进行判断时单表数据生效
                if (param.IsContinue)
                {
                    // Rows at or above the cut-off row are always taken. Below it, a row is taken
                    // only while it continues the current group.
                    if (rowNum > qualifiedIndex)//在达标线之下
                    {
                        // A blank column-0 code marks a detail line of the current header, so it
                        // is added without moving BatchDataStartIndex.
                        if (value.IsNullOrEmptyOrWhiteSpace())//快头为空进入要先添加一波数据(行上填写了子表数据)
                        {
                            dataTable.Rows.Add(dataRow);
                            if (rowNum == rowCount) { param.IsContinue = false; }
                        }
                        else if (value.EqualsIgnoreCase(previousValue))//本轮子单在达标线之下
                        {
                            // The next batch will start after this row, which still belongs to the
                            // group begun above the cut-off row.
                            param.BatchDataStartIndex = rowNum + 1;
                            dataTable.Rows.Add(dataRow);
                            if (rowNum == rowCount) { param.IsContinue = false; }
                        }
                        else if (!value.EqualsIgnoreCase(previousValue))//主表已经跨越达标线
                        {
                            // A new code below the cut-off row starts the next group. The batch
                            // ends here, and the next call begins at this row.
                            param.BatchDataStartIndex = rowNum;
                            return;
                        }
                    }
                    else
                    {
                        dataTable.Rows.Add(dataRow);
                    }
                }
                else//只有单表操作会进这个位置
                {
                    // Reached in the final batch, or for a sheet with no further batches, where
                    // every row up to the first blank row is added.
                    dataTable.Rows.Add(dataRow);
                }
            }
        }
        /// <summary>
        /// 实例中title返回为字符串，数值返回为数值decimal
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private static object GetCellValueByType(ICell cell)
        {
            // Types are kept rather than turned into text. Numeric cells come back as double, and
            // dates stored as numbers also come back as double.
            if (cell == null) { return null; }
            switch (cell.CellType)
            {
                case CellType.Blank: return null;
                case CellType.Boolean: return cell.BooleanCellValue;
                case CellType.Numeric: return cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue;
                case CellType.Error: return cell.ErrorCellValue;
                // Formula cells, and any other type not listed, return the formula text with a
                // leading "=" rather than the calculated result.
                default: return "=" + cell.CellFormula;
            }
        }

    }
}
