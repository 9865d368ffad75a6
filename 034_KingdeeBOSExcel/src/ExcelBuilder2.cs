/*
 * Writes Excel .xlsx workbooks with NPOI's streaming SXSSF workbook, pulling rows from
 * caller-supplied callbacks in batches so large exports never hold every row in memory at once.
 * The three build entry points share one pattern. They ensure the output folder exists, create a
 * workbook and write header rows. They then call a supplier repeatedly until it reports no more
 * data or a break, write the file only when no break occurred, and always close the workbook.
 * Header, footer, data-set headers and format settings are set through the setters before a build
 * and read during it. Dispose removes the streaming temp files and disposes the per-sheet
 * builders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS.Excel.Setting;
using Kingdee.BOS.Resource;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.Streaming;
using NPOI.XSSF.UserModel;
namespace Kingdee.BOS.Excel
{
    /// <summary>
    /// Meant to be created through GetNewInstance and disposed after a build, because each
    /// streaming sheet leaves a temporary file that only Dispose deletes.
    /// </summary>
    public class ExcelBuilder2 : IDisposable
    {
        /// <summary>
        /// Temp file of the first sheet created by Build(Func), removed in Dispose.
        /// </summary>
        private string tempXmlFileFullName = null;
        /// <summary>
        /// Rows appended after the data by Build(Func); set through SetFooter.
        /// </summary>
        private List<IExcelRow2> footer = null;
        /// <summary>
        /// Single header used by Build(Func); it is rewritten at the top of every overflow sheet as
        /// well.
        /// </summary>
        private ExcelHeader2 header = null;
        /// <summary>
        /// Header tables for BuildByDataSet: each table becomes a sheet whose rows are written as
        /// header rows.
        /// </summary>
        private DataSet headDataSet = null;
        /// <summary>
        /// Per-sheet headers for BuildByDataSet, keyed by validated sheet name and compared
        /// case-insensitively; when present they take priority over headDataSet.
        /// </summary>
        private Dictionary<string, ExcelHeader2> _headers = null;
        /// <summary>
        /// Shared cache of created cell styles, keyed either by a number or date format string or,
        /// for interval fill colours, by column name, so repeated keys reuse one style instead of
        /// creating a new style per cell.
        /// </summary>
        private readonly Dictionary<string, ICellStyle> dicStyles = new Dictionary<string, ICellStyle>();
        /// <summary>
        /// Optional format settings; when null, BuildByDataSet writes every value as plain text
        /// with no numeric, picture, colour or freeze-pane handling.
        /// </summary>
        private ExcelSetting excelSetting = null;
        private string outputDiretory;
        /// <summary>
        /// Every SheetBuilder created by DoBuild, including overflow sheets, kept so Dispose can
        /// dispose them all.
        /// </summary>
        private readonly List<SheetBuilder> _sheetBuilders = new List<SheetBuilder>();
        /// <summary>
        /// Temp files of sheets created in the BuildByDataSet header phase, deleted in Dispose.
        /// </summary>
        private List<string> tempFileList = new List<string>();

        public string OutputDiretory
        {
            get
            {
                // The default is resolved lazily: a null, empty or whitespace value falls back to
                // an "Output" folder under the application base directory, and that path is stored
                // so later reads return the same folder.
                if (string.IsNullOrWhiteSpace(this.outputDiretory))
                {
                    this.outputDiretory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Output");
                }

                return this.outputDiretory;
            }

            set
            {
                this.outputDiretory = value;
            }
        }

        public string OutputExcelName { get; set; }

        /// <summary>
        /// Private so callers go through GetNewInstance, which wraps construction in its
        /// assembly-load error handling.
        /// </summary>
        private ExcelBuilder2()
        {
        }

        [Obsolete("请使用 ExcelBuilder2.GetNewInstance 新建对象，可以处理 NPOI 组件异常")]
        public ExcelBuilder2(string outputExcelName)
        {
            this.OutputExcelName = outputExcelName;
        }

        /// <summary>
        /// Any FileLoadException raised while constructing the builder is caught here and, when
        /// possible, replaced by a localized explanation instead of reaching the caller as a bare
        /// load error.
        /// </summary>
        public static ExcelBuilder2 GetNewInstance(string outputExcelName = null)
        {
            try
            {
                return new ExcelBuilder2()
                {
                    OutputExcelName = outputExcelName
                };
            }
            catch (FileLoadException ex)
            {
                Exception realEx = ex;
                while (realEx.InnerException != null)
                {
                    realEx = realEx.InnerException;
                }

                // If the message names an assembly with a version, a new FileLoadException
                // carrying the localized text built from that name and version is thrown instead;
                // otherwise the bare throw below rethrows the original with its stack trace
                // intact.
                var result = HandleFileLoadExceptionMessage(ex);
                if (result.Item1)
                {
                    throw new FileLoadException(result.Item2);
                }

                throw;
            }
        }

        /// <summary>
        /// Builds one workbook from several ordered sheet parameters, each filled by DoBuild.
        /// Failures inside the build are turned into Success = false with a message rather than
        /// thrown, and the result reflects the last sheet built.
        /// </summary>
        public BuildResult Build(ExcelBuildParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            // An empty list is rejected up front, which also guarantees res is non-null after the
            // loop below.
            List<SheetBuildParameter> sbps = parameter.GetOrderedSheetBuildParameters();
            if (sbps.Count == 0)
            {
                throw new ArgumentException("The excel build parameter has no sheet build parameter");
            }

            // Creating the folder first means the later File.Create does not fail on a missing
            // directory.
            if (!Directory.Exists(this.OutputDiretory))
            {
                Directory.CreateDirectory(this.OutputDiretory);
            }

            // Path.Combine throws when OutputExcelName is null; since this is outside the try
            // block, that exception reaches the caller instead of becoming a failed result.
            string fullOutputName = Path.Combine(this.OutputDiretory, this.OutputExcelName);
            // Only a name with no extension gets ".xlsx": "report" becomes "report.xlsx", while
            // "report.xls" is kept unchanged.
            if (string.IsNullOrEmpty(Path.GetExtension(fullOutputName)))
            {
                fullOutputName += ".xlsx";
            }

            BuildResult br = new BuildResult();
            SXSSFWorkbook wb = null;
            try
            {
                // Names of sheets whose builder reported IsRemove; if every sheet did, no file is
                // written.
                HashSet<string> noResultSheet = new HashSet<string>();
                wb = new SXSSFWorkbook();
                SheetBuildResult res = null;
                foreach (SheetBuildParameter sbp in sbps)
                {
                    // Processing stops at the first sheet that fails or breaks, so later
                    // parameters are never built and res holds that sheet's result.
                    res = this.DoBuild(wb, sbp);
                    if (!res.Success || res.IsBreak)
                    {
                        break;
                    }

                    if (res.IsRemove)
                    {
                        noResultSheet.Add(sbp.SheetName);
                    }
                }

                // Compared with the full parameter count: 3 parameters with 3 removals give
                // NoSheet true; if the loop stopped early, the count stays lower and NoSheet is
                // false.
                bool noSheet = noResultSheet.Count == sbps.Count;
                if (res.Success && !res.IsBreak)
                {
                    if (!noSheet)
                    {
                        // File.Create overwrites an existing file of the same name; the workbook
                        // is streamed out only after every sheet succeeded without a break.
                        using (FileStream file = File.Create(fullOutputName))
                        {
                            wb.Write(file);
                        }
                    }
                }

                // The reported message is the last built sheet's message, not a combination of all
                // sheets.
                br.Success = res.Success;
                br.IsBreak = res.IsBreak;
                br.Message = res.Message;
                br.NoSheet = noSheet;

            }
            catch (Exception ex)
            {
                // Exceptions are unwrapped to their innermost cause and turned into a message
                // rather than rethrown.
                br.Success = false;
                br.Message = HandleExceptionMessage(ex);
            }
            finally
            {
                // Close runs on success and failure alike; the streaming temp files themselves are
                // removed only in Dispose.
                if (wb != null)
                {
                    wb.Close();
                }
            }

            return br;
        }

        /// <summary>
        /// 构建 Sheet
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private SheetBuildResult DoBuild(SXSSFWorkbook wb, SheetBuildParameter parameter)
        {
            // The validated name is used only as the prefix of overflow sheet names; the first
            // builder receives the parameter unchanged.
            string sheetName = parameter.SheetName;
            sheetName = ExcelTool.GetValidSheetName(sheetName);
            SheetBuilder builder = new SheetBuilder(wb);
            this._sheetBuilders.Add(builder);
            // Each sheet gets its own SheetBuilder on the shared workbook, tracked in
            // _sheetBuilders for disposal.
            SheetBuildResult res = builder.Build(parameter);
            int sheetIndex = 1;
            // Continues while the previous sheet stopped at its row limit yet still holds fetched
            // rows it could not place, and nothing failed or broke. Each pass adds one sheet: a
            // parameter named "Orders" that overflows twice yields "Orders", "Orders_1" and
            // "Orders_2".
            while (res.IsMaxRowCount && res.RawDataRows != null && res.RawDataRows.Count > 0 && res.Success && !res.IsBreak)
            {
                var nextBuilder = new SheetBuilder(wb);
                bool firstGetData = true;
                this._sheetBuilders.Add(nextBuilder);
                // The overflow sheet reuses the original header and footer but gets a new row
                // supplier that first hands over the leftover rows and then falls back to the
                // original FuncGetRows.
                res = nextBuilder.Build(new SheetBuildParameter(
                    string.Format("{0}_{1}", sheetName, sheetIndex),
                    parameter.Header,
                    parameter.Footer,
                    () =>
                    {
                        // The lambda reads res while nextBuilder.Build is still running, so it
                        // sees the previous sheet's result; res is reassigned only after Build
                        // returns. The first call returns the leftover rows, with HasNext false
                        // when the previous sheet had already loaded all data.
                        if (firstGetData
                            && res.RawDataRows != null
                            && res.RawDataRows.Count > 0)
                        {
                            firstGetData = false;
                            return new GetRowsResult2
                            {
                                Rows = res.RawDataRows,
                                HasNext = !res.IsAllDataRowsLoaded
                            };
                        }

                        // Later calls, or a first call with no leftovers, return null once all
                        // data was loaded and otherwise pull the next batch from the original
                        // supplier.
                        firstGetData = false;
                        if (res.IsAllDataRowsLoaded)
                        {
                            return null;
                        }

                        return parameter.FuncGetRows();
                    }));
                sheetIndex++;
            }

            // Returns the result of the last sheet created for this parameter, so Build sees its
            // IsRemove, Success and IsBreak.
            return res;
        }

        /// <summary>
        /// Used by Build(Func), which writes these rows at the top of the first sheet and of every
        /// overflow sheet.
        /// </summary>
        public void SetHeader(ExcelHeader2 excelHeader)
        {
            this.header = excelHeader;
        }

        /// <summary>
        /// Used by BuildByDataSet only when no per-sheet headers were set through the dictionary
        /// overload.
        /// </summary>
        public void SetHeader(DataSet dsHeader)
        {
            this.headDataSet = dsHeader;
        }

        /// <summary>
        /// Replaces, rather than merges, headers from earlier calls. A null dictionary throws when
        /// enumerated, and two keys that become equal after validation, or differ only by case,
        /// make Add throw an ArgumentException.
        /// </summary>
        public void SetHeader(Dictionary<string, ExcelHeader2> headers)
        {
            if (this._headers == null)
            {
                this._headers = new Dictionary<string, ExcelHeader2>(StringComparer.OrdinalIgnoreCase);
            }
            this._headers.Clear();
            foreach (var item in headers)
            {
                this._headers.Add(ExcelTool.GetValidSheetName(item.Key), item.Value);
            }
        }

        /// <summary>
        /// Read by BuildByDataSet and its helpers for numeric formats, picture columns, interval
        /// colours and the freeze pane; Build(Func) does not consult it.
        /// </summary>
        public void SetExcelFormat(ExcelSetting setting)
        {
            excelSetting = setting;
        }

        /// <summary>
        /// Only Build(Func) writes these rows, after the last data row and only when the build was
        /// not broken.
        /// </summary>
        public void SetFooter(List<IExcelRow2> excelFooter)
        {
            this.footer = excelFooter;
        }
        /// <summary>
        /// 根据 Dataset 格式获取数据，Table 的列名为表头名, Table 的 TableName 为 Excel 工作簿名称
        /// </summary>
        /// <param name="getRows"></param>
        /// <returns></returns>
        public BuildResult BuildByDataSet(Func<GetRowsResult2> getRows)
        {
            // Needs header data from one of the SetHeader overloads, with the dictionary form
            // winning when both are set. Table i of every batch is appended below whatever sheet i
            // already holds.
            if (getRows == null)
            {
                throw new ArgumentNullException(nameof(getRows));
            }

            // Throws outside the try block, so the caller gets the exception rather than a failed
            // result, when neither headDataSet nor a non-empty header dictionary is set.
            if (this.headDataSet == null)
            {
                if (this._headers == null || !this._headers.Any())
                {
                    throw new Exception("headDataSet is null");
                }
            }


            if (!Directory.Exists(this.OutputDiretory))
            {
                Directory.CreateDirectory(this.OutputDiretory);
            }

            string fullOutputName = Path.Combine(this.OutputDiretory, this.OutputExcelName);
            if (string.IsNullOrEmpty(Path.GetExtension(fullOutputName)))
            {
                fullOutputName += ".xlsx";
            }

            BuildResult br = new BuildResult();
            SXSSFWorkbook wb = null;
            try
            {
                wb = new SXSSFWorkbook();
                bool isBreak = false;
                // Sheets in creation order; table index i of each batch is written to
                // lstSheets[i].
                List<SXSSFSheet> lstSheets = new List<SXSSFSheet>();
                // Next free row per sheet index, advanced after the header and after every batch
                // so batches stack without overwriting each other.
                Dictionary<int, int> sheetRows = new Dictionary<int, int>();
                //表头
                #region 表头
                if (this._headers != null && this._headers.Any())
                {
                    // Sheet indexes follow the dictionary's enumeration order, which is therefore
                    // the order in which body tables are matched to these sheets.
                    int sheetIndex = -1;
                    foreach (var item in this._headers)
                    {
                        sheetIndex++;
                        SXSSFSheet sheet = (SXSSFSheet)wb.CreateSheet(item.Key);
                        lstSheets.Add(sheet);
                        string tempFileName = sheet._writer.TemporaryFilePath();
                        tempFileList.Add(tempFileName);
                        // The returned header row count becomes the first data row of this sheet.
                        int rowIndex = this.BuildExcelHeaderByHeaders(wb, sheet);
                        sheetRows[sheetIndex] = rowIndex;
                    }
                }
                else
                {
                    // Each header table becomes its own sheet; its rows, not its column names, are
                    // written as header rows, while the column names decide formatting.
                    for (int currTableIndex = 0; currTableIndex < this.headDataSet.Tables.Count; currTableIndex++)
                    {
                        int rowIndex = 0;
                        // Unnamed tables get "Sheet1", "Sheet2" and so on from their 1-based
                        // position.
                        string sheetName = string.Format("Sheet{0}", currTableIndex + 1);
                        DataTable dataTable = this.headDataSet.Tables[currTableIndex];
                        if (!string.IsNullOrWhiteSpace(dataTable.TableName))
                        {
                            sheetName = dataTable.TableName;
                        }

                        sheetName = ExcelTool.GetValidSheetName(sheetName);
                        SXSSFSheet sheet = (SXSSFSheet)wb.CreateSheet(sheetName);
                        lstSheets.Add(sheet);
                        string tempFileName = sheet._writer.TemporaryFilePath();
                        tempFileList.Add(tempFileName);
                        // SetColumnWidth works in 1/256ths of a character, so this is 17
                        // characters plus 16/256, applied to every column of the table.
                        int columnWidth = 17 * 256 + 16;
                        for (int hIndex = 0; hIndex < dataTable.Columns.Count; hIndex++)
                        {
                            sheet.SetColumnWidth(hIndex, columnWidth);
                        }

                        // The freeze pane keeps ColSplit columns and RowSplit rows fixed, as given
                        // in the settings.
                        if (this.excelSetting != null && this.excelSetting.FrozenSetting != null)
                        {
                            sheet.CreateFreezePane(this.excelSetting.FrozenSetting.ColSplit, this.excelSetting.FrozenSetting.RowSplit);
                        }

                        // Colour state starts fresh for each header table and is carried across
                        // its columns and rows by reference.
                        bool isMainColor = true;
                        for (int rIndex = 0; rIndex < dataTable.Rows.Count; rIndex++)
                        {
                            IRow row = sheet.CreateRow(rIndex);
                            for (int cIndex = 0; cIndex < dataTable.Columns.Count; cIndex++)
                            {
                                ICell cell = row.CreateCell(cIndex);
                                // The column name is passed so SetCellFormat can look it up in the
                                // numeric and picture column lists.
                                this.SetCellFormat(dataTable.Columns[cIndex].ColumnName, wb, cell, rIndex + rowIndex, cIndex, dataTable.Rows[rIndex][cIndex]);

                                // Only the first two rows of a header table receive the interval
                                // fill colour.
                                if (rIndex <= 1)
                                {
                                    this.SetCellColor(dataTable.Columns[cIndex].ColumnName, wb, cell, ref isMainColor);
                                }
                            }
                        }

                        rowIndex = rowIndex + dataTable.Rows.Count;
                        sheetRows[currTableIndex] = rowIndex;
                    }
                }
                #endregion

                //表体
                #region 表体
                bool hasMoreData = true;
                // Keeps pulling batches until one reports HasNext false; a break stops immediately
                // and no file is written.
                while (hasMoreData)
                {
                    GetRowsResult2 gr = getRows();
                    // A null result from getRows throws here and ends as a failed result through
                    // the catch below.
                    if (gr.IsBreak)
                    {
                        isBreak = true;
                        break;
                    }

                    // HasNext is read before the data is written, so the rows of the final batch
                    // are still written.
                    hasMoreData = gr.HasNext;
                    if (gr.RowDataSet != null)
                    {
                        for (int currTableIndex = 0; currTableIndex < gr.RowDataSet.Tables.Count; currTableIndex++)
                        {
                            int rowIndex = 0;
                            // A table index with no recorded row starts at row 0.
                            if (sheetRows.ContainsKey(currTableIndex))
                            {
                                rowIndex = sheetRows[currTableIndex];
                            }

                            DataTable dataTable = gr.RowDataSet.Tables[currTableIndex];
                            SXSSFSheet sheet = null;
                            // A table beyond the known sheets creates a new sheet named after the
                            // table, or "Sheet{n}" when unnamed; later batches then append to it
                            // through sheetRows.
                            if (lstSheets.Count > currTableIndex)
                            {
                                sheet = lstSheets[currTableIndex];
                            }
                            else
                            {
                                string sheetName = dataTable.TableName;
                                if (string.IsNullOrWhiteSpace(sheetName))
                                {
                                    sheetName = string.Format("Sheet{0}", currTableIndex + 1);
                                }
                                sheetName = ExcelTool.GetValidSheetName(sheetName);
                                sheet = (SXSSFSheet)wb.CreateSheet(sheetName);
                                lstSheets.Add(sheet);
                            }
                            for (int rIndex = 0; rIndex < dataTable.Rows.Count; rIndex++)
                            {
                                // Rows are offset by the sheet's next free row: a sheet with 2
                                // header rows receiving a 3-row batch gets rows 2, 3 and 4, after
                                // which sheetRows holds 5.
                                IRow row = sheet.CreateRow(rIndex + rowIndex);
                                for (int cIndex = 0; cIndex < dataTable.Columns.Count; cIndex++)
                                {
                                    ICell cell = row.CreateCell(cIndex);
                                    this.SetCellFormat(dataTable.Columns[cIndex].ColumnName, wb, cell, rIndex + rowIndex, cIndex, dataTable.Rows[rIndex][cIndex]);
                                }
                            }
                            rowIndex = rowIndex + dataTable.Rows.Count;
                            sheetRows[currTableIndex] = rowIndex;
                        }
                    }
                }
                #endregion

                // A break leaves no output file, yet the result still reports Success true with
                // IsBreak set.
                if (!isBreak)
                {
                    using (FileStream file = File.Create(fullOutputName))
                    {
                        wb.Write(file);
                    }
                }
                br.IsBreak = isBreak;
                br.Success = true;

            }
            catch (Exception ex)
            {
                br.Success = false;
                br.Message = HandleExceptionMessage(ex);
            }
            finally
            {
                if (wb != null)
                {
                    wb.Close();
                }
            }

            return br;
        }
        /// <summary>
        /// 按分隔列区分间隔颜色
        /// </summary>
        /// <param name="colName"></param>
        /// <param name="wb"></param>
        /// <param name="cell"></param>
        /// <param name="isMainColor"></param>
        private void SetCellColor(string colName, SXSSFWorkbook wb, ICell cell, ref bool isMainColor)
        {
            // Does nothing when there are no settings or when IsIntervalColor is off.
            if (this.excelSetting == null)
            {
                return;
            }
            var isIntervalColor = excelSetting.IsIntervalColor;
            if (isIntervalColor)
            {
                // Every column whose name contains SplitCol flips the colour before it is styled,
                // starting a new band. With SplitCol "X" and columns a, bX, c, dX, e: a is pale
                // blue, bX and c sea green, dX and e pale blue again.
                if (isMainColor && colName.Contains(excelSetting.SplitCol))
                {
                    isMainColor = false;
                }
                else if (!isMainColor && colName.Contains(excelSetting.SplitCol))
                {
                    isMainColor = true;
                }

                // The style is cached by column name, so the colour decided the first time a name
                // is seen is reused for that name in all later rows and tables.
                ICellStyle style = null;
                if (this.dicStyles.ContainsKey(colName))
                {
                    style = this.dicStyles[colName];
                }
                else
                {
                    style = wb.CreateCellStyle();
                    style.FillForegroundColor = isMainColor ? HSSFColor.PaleBlue.Index : HSSFColor.SeaGreen.Index;
                    style.FillPattern = FillPattern.SolidForeground;
                    this.dicStyles[colName] = style;
                }
                cell.CellStyle = style;
            }
        }

        /// <summary>
        /// Counts the digits after the first '.' in the value's text: "12.345" has '.' at index 2
        /// and length 6, giving 6 - 2 - 1 = 3; "100" gives 0.
        /// </summary>
        private static int GetDecimalScale(string strValue)
        {
            int scale = 0;
            if (strValue.IndexOf('.') >= 0)
            {
                scale = strValue.Length - strValue.IndexOf('.') - 1;
            }

            return scale;
        }

        /// <summary>
        /// Chooses how to write one BuildByDataSet value from its column name. Numeric columns
        /// become numbers with a thousands-separator format, picture columns become embedded
        /// images, and everything else becomes text.
        /// </summary>
        private void SetCellFormat(string colName, SXSSFWorkbook wb, ICell cell, int rowIndex, int colIndex, object val)
        {
            // Without settings, every value is written as text from its ToString, with no
            // empty-value check.
            if (this.excelSetting == null)
            {
                string strVal = val.ToString();
                this.SetTextCellValue(wb, cell, strVal);
                return;
            }
            // With settings, empty values (null, DBNull, whitespace strings, empty byte arrays)
            // leave the cell blank.
            if (IsEmptyValue(val))
            {
                return;
            }

            if (excelSetting.NumbericFieldList != null
                && excelSetting.NumbericFieldList.Contains(colName))
            {
                string strVal = val.ToString();
                CellStyle cs = new CellStyle();
                // Pattern 0 selects accounting-style negatives shown in parentheses.
                bool isParenthesis = excelSetting.NumberNegativePattern == 0;
                // The displayed decimals match the digits in the value itself, so "1234.50" and
                // "1234.5" get different formats.
                int decimalScale = GetDecimalScale(strVal);
                if (isParenthesis)
                {
                    // Scale 2 gives "#,##0.00;(#,##0.00)", so -1234.5 displays as (1,234.50);
                    // scale 0 gives "#,##0;(#,##0)".
                    cs.Format = decimalScale > 0 ? string.Format("#,##0.{0};(#,##0.{0})", new string('0', decimalScale)) : "#,##0;(#,##0)";
                }
                else
                {
                    cs.Format = decimalScale > 0 ? string.Format("#,##0.{0}", new string('0', decimalScale)) : "#,##0";
                }

                double douVal;
                // Text that does not parse as a double takes the text path instead and gets no
                // number format.
                if (double.TryParse(strVal, out douVal))
                {
                    cell.SetCellValue(douVal);
                    ICellStyle style;
                    // Styles are cached by format string, so every value with the same scale and
                    // sign pattern shares one style.
                    if (this.dicStyles.ContainsKey(cs.Format))
                    {
                        style = this.dicStyles[cs.Format];
                    }
                    else
                    {
                        style = wb.CreateCellStyle();
                        style.DataFormat = wb.CreateDataFormat().GetFormat(cs.Format);
                        this.dicStyles[cs.Format] = style;
                    }

                    cell.CellStyle = style;
                }
                else
                {
                    this.SetTextCellValue(wb, cell, strVal);
                }
            }
            else if (excelSetting.PictureFieldList != null
                && excelSetting.PictureFieldList.Contains(colName))
            {
                // The picture is anchored using the row and column indexes passed in, which must
                // match the cell's real position.
                this.SetImageData(wb, cell, rowIndex, colIndex, val);
            }
            else
            {
                this.SetTextCellValue(wb, cell, val.ToString());
            }
        }

        /// <summary>
        /// Truncates long text; text starting with one of InvalidCharArray gets a fresh style with
        /// the "@" Text format, otherwise the cell's style is left as is.
        /// </summary>
        private void SetTextCellValue(SXSSFWorkbook wb, ICell cell, string strVal)
        {
            string truncateString = this.TruncateString(Convert.ToString(strVal));
            if (!this.IsValidText(truncateString))
            {
                ICellStyle style = wb.CreateCellStyle();
                style.DataFormat = wb.CreateDataFormat().GetFormat("@");
                cell.CellStyle = style;
                cell.SetCellValue(truncateString);
            }
            else
            {
                cell.SetCellValue(truncateString);
            }
        }

        /// <summary>
        /// Single-source export: the header from SetHeader(ExcelHeader2), then batches of
        /// IExcelRow2 rows below it, then the footer. Unlike the other overloads, it moves to a new
        /// sheet when a sheet would exceed 1,000,000 data rows.
        /// </summary>
        public BuildResult Build(Func<GetRowsResult2> getRows)
        {
            if (getRows == null)
            {
                throw new ArgumentNullException(nameof(getRows));
            }

            if (!Directory.Exists(this.OutputDiretory))
            {
                Directory.CreateDirectory(this.OutputDiretory);
            }

            string fullOutputName = Path.Combine(this.OutputDiretory, this.OutputExcelName);
            if (string.IsNullOrEmpty(Path.GetExtension(fullOutputName)))
            {
                fullOutputName += ".xlsx";
            }

            BuildResult br = new BuildResult();
            SXSSFWorkbook wb = null;
            try
            {
                wb = new SXSSFWorkbook();
                // The first sheet is always named "Sheet1".
                SXSSFSheet sheet = (SXSSFSheet)wb.CreateSheet("Sheet1");
                // Only this first sheet's temp file path is recorded for Dispose.
                this.tempXmlFileFullName = sheet._writer.TemporaryFilePath();
                bool isBreak = false;
                int headerRowCount = 0;
                int rowIndex = 0;
                int sheetIndex = 1;
                // The header row count is the offset for every data row on this sheet; it is 0
                // when no header is set.
                headerRowCount = this.BuildExcelHeader(wb, sheet);
                bool hasMoreData = true;
                while (hasMoreData)
                {
                    GetRowsResult2 gr = getRows();
                    if (gr.IsBreak)
                    {
                        isBreak = true;
                        break;
                    }

                    hasMoreData = gr.HasNext;
                    // Empty batches are skipped after HasNext was read, so an empty batch with
                    // HasNext true simply leads to the next call.
                    if (gr.Rows == null || gr.Rows.Count == 0)
                    {
                        continue;
                    }

                    // A batch is never split across sheets. With 999,500 rows written and a batch
                    // of 600, the total of 1,000,100 exceeds the limit, so "Sheet2" is created,
                    // its header rebuilt and rowIndex reset to 0. Header rows do not count toward
                    // the limit.
                    if (rowIndex + gr.Rows.Count > 1000000)
                    {
                        sheetIndex++;
                        rowIndex = 0;
                        sheet = (SXSSFSheet)wb.CreateSheet(string.Format("Sheet{0}", sheetIndex));
                        headerRowCount = this.BuildExcelHeader(wb, sheet);
                    }

                    for (int rIndex = 0; rIndex < gr.Rows.Count; rIndex++)
                    {
                        // Absolute row = header rows + data rows already on this sheet + position
                        // in the batch.
                        int rIdx = headerRowCount + rowIndex + rIndex;
                        IRow row = sheet.CreateRow(rIdx);
                        IExcelRow2 erow = gr.Rows[rIndex];
                        for (int cIndex = 0; cIndex < erow.CellCount; cIndex++)
                        {
                            ICell cell = row.CreateCell(cIndex);
                            this.SetCellValue(wb, cell, erow, rIdx, cIndex);
                        }
                    }

                    rowIndex += gr.Rows.Count;
                }

                // The footer lands directly after the last data row of the last sheet.
                if (!isBreak)
                {
                    if (this.footer != null && this.footer.Count > 0)
                    {
                        for (int rIndex = 0; rIndex < this.footer.Count; rIndex++)
                        {
                            int rIdx = headerRowCount + rowIndex + rIndex;
                            IRow row = sheet.CreateRow(rIdx);
                            IExcelRow2 erow = this.footer[rIndex];
                            for (int cIndex = 0; cIndex < erow.CellCount; cIndex++)
                            {
                                ICell cell = row.CreateCell(cIndex);
                                this.SetCellValue(wb, cell, erow, rIdx, cIndex);
                            }
                        }
                    }

                    using (FileStream file = File.Create(fullOutputName))
                    {
                        wb.Write(file);
                    }
                }

                // As in the other overloads, a broken build reports Success true with IsBreak set
                // and writes no file.
                br.IsBreak = isBreak;
                br.Success = true;

            }
            catch (Exception ex)
            {
                br.Success = false;
                br.Message = HandleExceptionMessage(ex);
            }
            finally
            {
                if (wb != null)
                {
                    wb.Close();
                }
            }

            return br;
        }

        /// <summary>
        /// Writes the ExcelHeader2 rows from row 0 and returns how many rows it wrote, or 0 without
        /// a header. Column widths are set for header.CellCount columns even when Rows is null.
        /// </summary>
        private int BuildExcelHeader(SXSSFWorkbook wb, SXSSFSheet sheet)
        {
            int rowCount = 0;
            if (this.header != null)
            {
                int columnWidth = 17 * 256 + 16;
                for (int hIndex = 0; hIndex < this.header.CellCount; hIndex++)
                {
                    sheet.SetColumnWidth(hIndex, columnWidth);
                }

                if (this.header.Rows != null)
                {
                    for (int rIndex = 0; rIndex < this.header.Rows.Count; rIndex++)
                    {
                        rowCount++;
                        IRow row = sheet.CreateRow(rIndex);
                        IExcelRow2 erow = this.header.Rows[rIndex];
                        for (int cIndex = 0; cIndex < erow.CellCount; cIndex++)
                        {
                            ICell cell = row.CreateCell(cIndex);
                            this.SetCellValue(wb, cell, erow, rIndex, cIndex);
                        }
                        // ColumnSpanDictionary maps a start column to the number of extra columns
                        // to merge: {2: 3} in row 0 merges columns 2 to 5 of that row.
                        // Non-positive spans are ignored.
                        if (erow.ColumnSpanDictionary != null && erow.ColumnSpanDictionary.Count > 0)
                        {
                            foreach (var item in erow.ColumnSpanDictionary)
                            {
                                if (item.Value > 0)
                                {
                                    var cra = new CellRangeAddress(rIndex, rIndex, item.Key, item.Key + item.Value);
                                    sheet.AddMergedRegion(cra);
                                    var firstCell = sheet.GetRow(rIndex).GetCell(item.Key);
                                    this.SetCenter(wb, firstCell);
                                }
                            }
                        }

                        // RowSpanDictionary maps a column to the number of extra rows to merge
                        // below it: {0: 1} in row 0 merges rows 0 and 1 of column 0.
                        if (erow.RowSpanDictionary != null && erow.RowSpanDictionary.Count > 0)
                        {
                            foreach (var item in erow.RowSpanDictionary)
                            {
                                if (item.Value > 0)
                                {
                                    var cra = new CellRangeAddress(rIndex, rIndex + item.Value, item.Key, item.Key);
                                    sheet.AddMergedRegion(cra);
                                    var firstCell = sheet.GetRow(rIndex).GetCell(item.Key);
                                    this.SetCenter(wb, firstCell);
                                }
                            }
                        }
                    }
                }

            }

            return rowCount;
        }
        /// <summary>
        /// 使用 Headers 数据创建表头
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="sheet"></param>
        /// <returns></returns>
        private int BuildExcelHeaderByHeaders(SXSSFWorkbook wb, SXSSFSheet sheet)
        {
            // Looks the header up by the sheet's own name, so the sheet must have been created
            // with the dictionary key itself; a missing key throws KeyNotFoundException. Otherwise
            // it mirrors BuildExcelHeader and adds the optional freeze pane.
            ExcelHeader2 ecelHeader = this._headers[sheet.SheetName];
            int rowCount = 0;
            if (this._headers.Any())
            {
                //设置列宽
                int columnWidth = 17 * 256 + 16;
                for (int hIndex = 0; hIndex < ecelHeader.CellCount; hIndex++)
                {
                    sheet.SetColumnWidth(hIndex, columnWidth);
                }
                if (this.excelSetting != null && this.excelSetting.FrozenSetting != null)
                {
                    sheet.CreateFreezePane(this.excelSetting.FrozenSetting.ColSplit, this.excelSetting.FrozenSetting.RowSplit);
                }

                for (int rIndex = 0; rIndex < ecelHeader.Rows.Count; rIndex++)
                {
                    rowCount++;
                    IRow row = sheet.CreateRow(rIndex);
                    IExcelRow2 erow = ecelHeader.Rows[rIndex];
                    for (int cIndex = 0; cIndex < erow.CellCount; cIndex++)
                    {
                        ICell cell = row.CreateCell(cIndex);
                        this.SetCellValue(wb, cell, erow, rIndex, cIndex);
                    }
                    if (erow.ColumnSpanDictionary != null && erow.ColumnSpanDictionary.Count > 0)
                    {
                        foreach (var item in erow.ColumnSpanDictionary)
                        {
                            if (item.Value > 0)
                            {
                                var cra = new CellRangeAddress(rIndex, rIndex, item.Key, item.Key + item.Value);
                                sheet.AddMergedRegion(cra);
                                var firstCell = sheet.GetRow(rIndex).GetCell(item.Key);
                                this.SetCenter(wb, firstCell);
                            }
                        }
                    }

                    if (erow.RowSpanDictionary != null && erow.RowSpanDictionary.Count > 0)
                    {
                        foreach (var item in erow.RowSpanDictionary)
                        {
                            if (item.Value > 0)
                            {
                                var cra = new CellRangeAddress(rIndex, rIndex + item.Value, item.Key, item.Key);
                                sheet.AddMergedRegion(cra);
                                var firstCell = sheet.GetRow(rIndex).GetCell(item.Key);
                                this.SetCenter(wb, firstCell);
                            }
                        }
                    }
                }



            }
            return rowCount;
        }

        /// <summary>
        /// Creates a new, uncached style on every call and replaces the cell's existing style, so
        /// any number format already on that cell is replaced by plain centring.
        /// </summary>
        private void SetCenter(SXSSFWorkbook wb, ICell cell)
        {
            ICellStyle style = wb.CreateCellStyle();
            style.VerticalAlignment = VerticalAlignment.Center;
            style.Alignment = HorizontalAlignment.Center;
            cell.CellStyle = style;
        }

        /// <summary>
        /// Writes one IExcelRow2 value according to the CellStyle the row gives for that column.
        /// Numbers and currency are written as doubles, dates are parsed with the style's format,
        /// images become pictures, and anything else, or a cell with no style, becomes text. Empty
        /// values leave the cell blank.
        /// </summary>
        private void SetCellValue(IWorkbook wb, ICell cell, IExcelRow2 row, int rowIndex, int cellIndex)
        {
            object val = row[cellIndex];
            if (IsEmptyValue(val))
            {
                return;
            }
            CellStyle style = row.GetCellStyle(cellIndex);
            if (style != null)
            {
                if (style.CellType == ExcelCellType.Numeric
                    || style.CellType == ExcelCellType.Currency)
                {
                    string strVal = Convert.ToString(val);
                    double douVal;
                    // Numeric text that fails to parse, such as "N/A", is written as a plain
                    // string with no format.
                    if (double.TryParse(strVal, out douVal))
                    {
                        cell.SetCellValue(douVal);

                        // The format is applied only when given, and its style is shared through
                        // dicStyles under the format string.
                        if (!string.IsNullOrEmpty(style.Format))
                        {
                            ICellStyle iStyle = null;
                            if (this.dicStyles.ContainsKey(style.Format))
                            {
                                iStyle = this.dicStyles[style.Format];
                            }
                            else
                            {
                                iStyle = wb.CreateCellStyle();
                                iStyle.DataFormat = wb.CreateDataFormat().GetFormat(style.Format);
                                this.dicStyles[style.Format] = iStyle;
                            }

                            cell.CellStyle = iStyle;
                        }

                    }
                    else
                    {
                        cell.SetCellValue(strVal);
                    }
                }
                else if (style.CellType == ExcelCellType.Image)
                {
                    this.SetImageData(wb, cell, rowIndex, cellIndex, val);
                }
                else if (style.CellType == ExcelCellType.Date)
                {
                    string strVal = Convert.ToString(val);
                    DateTime dtVal;
                    // The date text must match style.Format exactly under the invariant culture,
                    // and that same string then serves as the Excel display format; non-matching
                    // text is written as plain text.
                    if (DateTime.TryParseExact(strVal, style.Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtVal))
                    {

                        cell.SetCellValue(dtVal);

                        if (!string.IsNullOrEmpty(style.Format))
                        {
                            ICellStyle iStyle = null;
                            if (this.dicStyles.ContainsKey(style.Format))
                            {
                                iStyle = this.dicStyles[style.Format];
                            }
                            else
                            {
                                iStyle = wb.CreateCellStyle();
                                iStyle.DataFormat = wb.CreateDataFormat().GetFormat(style.Format);
                                this.dicStyles[style.Format] = iStyle;
                            }

                            cell.CellStyle = iStyle;
                        }
                    }
                    else
                    {
                        cell.SetCellValue(strVal);
                    }
                }
                else
                {
                    // Other cell types use the same text path as unstyled cells: truncate, then
                    // apply the "@" Text format when the text starts with one of InvalidCharArray.
                    string truncateString = this.TruncateString(Convert.ToString(val));
                    if (!this.IsValidText(truncateString))
                    {
                        ICellStyle iStyle = wb.CreateCellStyle();
                        iStyle.DataFormat = wb.CreateDataFormat().GetFormat("@");
                        cell.CellStyle = iStyle;
                        cell.SetCellValue(truncateString);
                    }
                    else
                    {
                        cell.SetCellValue(truncateString);
                    }
                }
            }
            else
            {
                string truncateString = this.TruncateString(Convert.ToString(val));
                if (!this.IsValidText(truncateString))
                {
                    ICellStyle iStyle = wb.CreateCellStyle();
                    iStyle.DataFormat = wb.CreateDataFormat().GetFormat("@");
                    cell.CellStyle = iStyle;
                    cell.SetCellValue(truncateString);
                }
                else
                {
                    cell.SetCellValue(truncateString);
                }
            }

        }

        /// <summary>
        /// Embeds a byte array as a picture that fills one cell. A non-byte-array value blanks the
        /// cell, and an empty array leaves the cell untouched.
        /// </summary>
        private void SetImageData(IWorkbook wb, ICell cell, int rowIndex, int cellIndex, object val)
        {
            byte[] data = val as byte[];
            if (data == null)
            {
                cell.SetCellType(CellType.Blank);
                return;
            }

            if (data.Length == 0)
            {
                return;
            }

            SXSSFSheet sheet = (SXSSFSheet)cell.Sheet;
            // The bytes are always registered as PNG, whatever they contain.
            int pictureIdx = sheet.Workbook.AddPicture(data, PictureType.PNG);
            // The anchor spans exactly the target cell, from (col, row) to (col + 1, row + 1),
            // with zero offsets.
            XSSFClientAnchor anchor = new XSSFClientAnchor(0, 0, 0, 0, cellIndex, rowIndex, cellIndex + 1, rowIndex + 1);
            // MoveDontResize makes the picture move with its cell while keeping its size when rows
            // or columns are resized.
            anchor.AnchorType = AnchorType.MoveDontResize;
            // _sh is the underlying XSSF sheet, through which the drawing and picture are created.
            IDrawing drawing = sheet._sh.CreateDrawingPatriarch();
            IPicture pic = drawing.CreatePicture(anchor, pictureIdx);
            // Then shrinks the picture within its cell so its aspect ratio is kept.
            this.StretchAndScaleResize(pic);

        }

        /// <summary>
        /// Returns false when the text starts with one of InvalidCharArray, such as "=SUM(A1)" or
        /// "-5"; null, empty and whitespace-only text count as valid.
        /// </summary>
        private bool IsValidText(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return true;
            }
            foreach (string invalidChar in InvalidCharArray)
            {
                if (input.StartsWith(invalidChar))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Caps text at 32,767 characters, Excel's per-cell text limit: shorter strings are
        /// returned unchanged, longer ones keep only their first 32,767 characters.
        /// </summary>
        private string TruncateString(string source)
        {
            int validLength = 32767;
            if (source.Length < validLength)
            {
                return source;
            }
            return source.Substring(0, validLength);
        }

        private bool IsEmptyValue(dynamic val)
        {
            if (val == null
                || val is DBNull
                || (val is string && string.IsNullOrWhiteSpace(val as string))
                || (val is byte[] && (val as byte[]).Length == 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scales the picture so it fits its anchored cell without distortion. For a 100×20 px cell
        /// and a 200×50 px image, rateW is 0.5 and rateH 0.4; since rateW is not smaller, scaleY is
        /// 1 and scaleX is 0.4×200/100 = 0.8. Any error leaves the picture at its anchor size.
        /// </summary>
        private void StretchAndScaleResize(IPicture pic)
        {
            try
            {
                // img is the picture's natural pixel size, and dim is the anchor's size in EMUs,
                // converted to pixels below by dividing by EMU_PER_PIXEL.
                var img = ImageUtils.GetImageDimension(new MemoryStream(pic.PictureData.Data), pic.PictureData.PictureType);
                var dim = ImageUtils.GetDimensionFromAnchor(pic);

                //计算图片的实际大小
                double w = dim.Width / NPOI.Util.Units.EMU_PER_PIXEL;
                double h = dim.Height / NPOI.Util.Units.EMU_PER_PIXEL;

                double newScaleX = 1d;
                double newScaleY = 1d;

                double rateW = w / img.Width;
                double rateH = h / img.Height;
                // The smaller ratio decides the fit: the picture keeps full size on that axis, and
                // the other axis is scaled so both sides shrink by the same ratio.
                if (rateW < rateH)
                {
                    newScaleX = 1f;
                    newScaleY = ((rateW * img.Height) / h);
                }
                else
                {
                    newScaleY = 1f;
                    newScaleX = ((rateH * img.Width) / w);
                }

                pic.Resize(newScaleX, newScaleY);
            }
            catch
            {

            }

        }

        /// <summary>
        /// 释放当前对象
        /// </summary>
        public void Dispose()
        {
            // Errors while deleting temp files are swallowed, so disposal still goes on to the
            // sheet builders.
            try
            {
                if (File.Exists(this.tempXmlFileFullName))
                {
                    File.Delete(tempXmlFileFullName);
                }

                foreach (string tempFile in tempFileList)
                {
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                }
            }
            catch
            {
            }

            // Builders are disposed even when deleting the temp files failed.
            foreach (var builder in this._sheetBuilders)
            {
                builder.Dispose();
            }
        }

        /// <summary>
        /// 处理 System.IO.FileLoadException 类型异常的消息
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static Tuple<bool, string> HandleFileLoadExceptionMessage(Exception ex)
        {
            // Only a FileLoadException is handled; any other exception returns (false, empty).
            if (ex is FileLoadException)
            {
                // Looks for an assembly display name followed by ", Version=" and a dotted number.
                // It then splits that into the leading name of letters and dots and the trailing
                // version digits, which fill placeholders {0} and {1} of the localized message.
                Match reg = Regex.Match(ex.Message, @"[A-Za-z\.]*, Version=\d+(.\d+)*");
                if (reg.Success)
                {
                    Match regComponent = Regex.Match(reg.Value, @"^[A-Za-z\.]*");
                    Match regVersion = Regex.Match(reg.Value, @"\d+(.\d+)*$");
                    if (regComponent.Success && regVersion.Success)
                    {
                        string message = string.Format(ResManager.LoadKDString("引出无法完成，因为引出使用的“{0}”组件版本不对导致，建议去应用服务器安装目录下“\\alletra\\WebSite\\bin”下找到“{0}.dll”，查看该组件的版本是否为“{1}”，如果不是请修改，如果版本正确，一般重启 IIS 可以解决", "00217185030046853", SubSystemType.ALL), regComponent.Value, regVersion.Value);
                        return new Tuple<bool, string>(true, message);
                    }
                }
            }

            // False tells callers to build their own message instead.
            return new Tuple<bool, string>(false, string.Empty);

        }

        /// <summary>
        /// Unwraps to the innermost exception first, so a load failure nested inside another
        /// exception still gets the localized text; otherwise it returns that innermost message
        /// together with its stack trace.
        /// </summary>
        private string HandleExceptionMessage(Exception ex)
        {
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            var tuple = HandleFileLoadExceptionMessage(ex);
            if (tuple.Item1)
            {
                return tuple.Item2;
            }
            return string.Format("Message:{0}, StackTrace:{1}", ex.Message, ex.StackTrace);
        }

        /// <summary>
        /// Leading characters that make IsValidText return false, so that such text is written with
        /// the Text format.
        /// </summary>
        private static readonly string[] InvalidCharArray = new string[] { "=", "+", "-", "&", @"\", "@" };
    }


}
