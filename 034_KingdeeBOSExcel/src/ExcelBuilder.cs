/*
 * Writes tabular data into a single-sheet .xlsx file through NPOI's streaming SXSSFWorkbook. Build
 * first lays down the rows given to SetHeader. It then calls the caller's getRows delegate batch
 * by batch, appending each batch below the earlier rows, until a batch reports no more data or
 * asks to stop. Finally it adds the SetFooter rows and saves the file. SetCellValue turns each
 * value into a number, text, formatted number or anchored picture according to the row's
 * CellStyle. Build records the path of the sheet's temporary file, and Dispose deletes that file,
 * so Dispose belongs after Build.
 */
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.Streaming;
using System;
using System.Collections.Generic;
using System.IO;

namespace Kingdee.BOS.Excel
{
    public class ExcelBuilder : IDisposable
    {
        /// <summary>
        /// Temporary file path of the streamed sheet from the most recent Build; before any Build
        /// it is null, which File.Exists treats as absent, so Dispose then does nothing.
        /// </summary>
        private string tempXmlFileFullName;

        private string _outputDiretory;
        public string OutputDiretory
        {
            get
            {
                // Null, empty or whitespace falls back to an Output folder under the application
                // base directory, and the fallback is stored so later reads return the same path.
                if (string.IsNullOrWhiteSpace(_outputDiretory))
                {
                    _outputDiretory = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Output");
                }
                return _outputDiretory;
            }
            set
            {
                _outputDiretory = value;
            }
        }

        public string OutputExcelName { get; set; }

        public ExcelBuilder()
        {
        }

        public ExcelBuilder(string outputExcelName)
        {
            OutputExcelName = outputExcelName;
        }

        private ExcelHeader header;

        private List<IExcelRow> footer;

        /// <summary>
        /// Keyed by the exact format string; values are styles created in the workbook of the
        /// current Build.
        /// </summary>
        private Dictionary<string, ICellStyle> dicStyles = new Dictionary<string, ICellStyle>();

        /// <summary>
        /// 设置Excel表头
        /// </summary>
        /// <param name="header"></param>
        public void SetHeader(ExcelHeader header)
        {
            this.header = header;
        }

        /// <summary>
        /// 设置Excel脚注
        /// </summary>
        /// <param name="footer"></param>
        public void SetFooter(List<IExcelRow> footer)
        {
            this.footer = footer;
        }

        /// <summary>
        /// 构建Excel
        /// </summary>
        /// <param name="getRows"></param>
        /// <returns></returns>
        public BuildResult Build(Func<GetRowsResult> getRows)
        {
            if (getRows == null)
            {
                throw new ArgumentNullException(nameof(getRows));
            }

            // Directory creation and path building run before the try block, so failures here,
            // such as a null OutputExcelName in Path.Combine, reach the caller as exceptions
            // rather than as a failed BuildResult.
            if (!Directory.Exists(OutputDiretory))
            {
                Directory.CreateDirectory(OutputDiretory);
            }

            string excelFilePath = Path.Combine(OutputDiretory, OutputExcelName);
            // Only a name with no extension gets .xlsx appended: "Report" becomes "Report.xlsx",
            // while "Report.xls" is kept as given.
            if (string.IsNullOrEmpty(Path.GetExtension(excelFilePath)))
            {
                excelFilePath += ".xlsx";
            }

            var result = new BuildResult();
            SXSSFWorkbook wb = null;

            try
            {
                // 优化Excel导出，使用SXSSFWorkbook
                wb = new SXSSFWorkbook();
                // The cached styles were created in the previous Build's workbook, so the cache is
                // emptied for the new one.
                this.dicStyles.Clear();
                SXSSFSheet sheet = (SXSSFSheet)wb.CreateSheet("Sheet1");
                // Keeps the sheet writer's temporary file path so Dispose can delete it later.
                tempXmlFileFullName = sheet._writer.TemporaryFilePath();

                bool isBreak = false;
                int headerRowCount = 0;
                int excelRowCount = 0;
                if (header != null)
                {
                    for (int i = 0; i < header.CellCount; i++)
                    {
                        // Widths go to NPOI in units of 1/256 of a character: the default header
                        // width of 100 becomes 100 * 20 * 2.44 = 4880, about 19 characters.
                        // Columns past header.CellCount keep the sheet default.
                        sheet.SetColumnWidth(i, ((int)(header.GetColumnWidth(i) * 20 * 2.44)));
                    }

                    if (header.Rows != null)
                    {
                        for (int i = 0; i < header.Rows.Count; i++)
                        {
                            headerRowCount++;

                            // Header rows take sheet rows 0 to headerRowCount - 1, and
                            // headerRowCount is the offset from which every data and footer row
                            // index starts.
                            IRow row = sheet.CreateRow(i);
                            var erow = header.Rows[i];
                            for (int j = 0; j < erow.CellCount; j++)
                            {
                                var cell = row.CreateCell(j);
                                this.SetCellValue(wb, cell, erow, i, j);
                            }
                        }
                    }
                }

                bool hasNext = true;
                while (hasNext)
                {
                    // 获取每次要导入的数据
                    var rr = getRows();

                    // An abort skips the footer and the file write, and is reported through
                    // IsBreak below.
                    if (rr.IsBreak)
                    {
                        // 通知终止处理
                        isBreak = true;
                        break;
                    }

                    // HasNext is read before the empty check, so an empty batch with HasNext false
                    // still ends the loop, while an empty batch with HasNext true just asks again.
                    hasNext = rr.HasNext;
                    // 暂时没有数据返回，继续获取
                    if (rr.Rows == null || rr.Rows.Count <= 0)
                    {
                        continue;
                    }

                    // 循环处理每次获取的数据
                    for (int i = 0; i < rr.Rows.Count; i++)
                    {
                        // Rows continue straight after the header and all earlier batches: with 2
                        // header rows and a first batch of 3, rows land at 2, 3 and 4, and the
                        // next batch starts at 5. The same index reaches SetCellValue, which uses
                        // it to anchor pictures.
                        int currRowIndex = headerRowCount + excelRowCount + i;
                        IRow row = sheet.CreateRow(currRowIndex);
                        var erow = rr.Rows[i];
                        for (int j = 0; j < erow.CellCount; j++)
                        {
                            var cell = row.CreateCell(j);
                            SetCellValue(wb, cell, erow, currRowIndex, j);
                        }
                    }

                    excelRowCount += rr.Rows.Count;
                }

                if (!isBreak)
                {
                    if (footer != null && footer.Count > 0)
                    {
                        for (int i = 0; i < footer.Count; i++)
                        {
                            // Footer rows follow the last data row; with no header and 10 data
                            // rows, the first footer row is row 10.
                            int currRowIndex = headerRowCount + excelRowCount + i;
                            IRow row = sheet.CreateRow(currRowIndex);
                            var erow = footer[i];
                            for (int j = 0; j < erow.CellCount; j++)
                            {
                                var cell = row.CreateCell(j);
                                this.SetCellValue(wb, cell, erow, currRowIndex, j);
                            }
                        }
                    }

                    // File.Create overwrites any existing file of that name before the streamed
                    // sheet is written into it.
                    using (var stream = File.Create(excelFilePath))
                    {
                        wb.Write(stream);
                    }
                }

                result.IsBreak = isBreak;
                // Success is also true on an abort, so callers tell a stop from a finished file
                // only through IsBreak.
                result.Success = true;
            }
            catch (Exception e)
            {
                result.Success = false;
                // Exceptions from getRows, cell writing or saving end up here; the message and
                // stack trace are joined into Message, and none of them leaves Build.
                result.Message = string.Format("Message:{0}, StackTrace:{1}", e.Message, e.StackTrace);
            }
            finally
            {
                // Runs on success, abort and failure alike; wb is null only if the SXSSFWorkbook
                // constructor itself failed.
                wb?.Close();
            }

            return result;
        }

        /// <summary>
        /// Fills one cell that has already been created. Null or DBNull leaves the cell blank.
        /// Values with no CellStyle, or with a style type other than Numeric, Currency or Image,
        /// are written raw. rowIndex and cellIndex are sheet coordinates, used only to anchor
        /// pictures.
        /// </summary>
        private void SetCellValue(IWorkbook wb, ICell cell, IExcelRow row, int rowIndex, int cellIndex)
        {
            dynamic rawVal = row[cellIndex];
            if (rawVal is DBNull || rawVal == null)
            {
                cell.SetCellType(CellType.Blank);
                return;
            }

            var cellStyle = row.GetCellStyle(cellIndex);
            if (cellStyle != null)
            {
                // 货币，保留原有处理逻辑
                if (cellStyle.CellType == ExcelCellType.Numeric || cellStyle.CellType == ExcelCellType.Currency)
                {
                    // Numeric and Currency values pass through their string form and
                    // double.TryParse in the current culture, so "12.5" becomes the number 12.5,
                    // while text that fails to parse is written as a string with no format.
                    string val = Convert.ToString(rawVal);

                    double dtmp;
                    if (double.TryParse(val, out dtmp))
                    {
                        cell.SetCellValue(dtmp);

                        if (!string.IsNullOrEmpty(cellStyle.Format))
                        {
                            ICellStyle nStyle = null;
                            // One cell style per format string is cached for the current Build,
                            // so repeated formats do not create new workbook styles.
                            if (this.dicStyles.ContainsKey(cellStyle.Format))
                            {
                                nStyle = this.dicStyles[cellStyle.Format];
                            }
                            else
                            {
                                nStyle = wb.CreateCellStyle();
                                nStyle.DataFormat = wb.CreateDataFormat().GetFormat(cellStyle.Format);
                                this.dicStyles[cellStyle.Format] = nStyle;
                            }
                            cell.CellStyle = nStyle;
                        }
                    }
                    else
                    {
                        cell.SetCellValue(val);
                    }
                }
                else if (cellStyle.CellType == ExcelCellType.Image)
                {
                    // An Image cell whose value is not a byte array is left blank.
                    var bytes = rawVal as byte[];
                    if (bytes == null)
                    {
                        cell.SetCellType(CellType.Blank);
                        return;
                    }

                    // 没图片，直接返回
                    if (bytes.Length == 0)
                    {
                        // An empty array returns without setting a value or adding a picture.
                        return;
                    }

                    // The bytes are registered as PNG, and the anchor covers exactly one cell,
                    // from the top-left corner of (cellIndex, rowIndex) to that of (cellIndex + 1,
                    // rowIndex + 1).
                    SXSSFSheet sheet = (SXSSFSheet)cell.Sheet;

                    // 添加图片
                    var picIndex = sheet.Workbook.AddPicture(bytes, PictureType.PNG);
                    // 创建图片锚点
                    var pAnchor = new NPOI.XSSF.UserModel.XSSFClientAnchor(
                        0, 0,
                        0, 0,
                        cellIndex, rowIndex,
                        cellIndex + 1, rowIndex + 1);

                    // 设置图片随单元格移动但不调整大小
                    pAnchor.AnchorType = AnchorType.MoveDontResize;
                    var patriarch = sheet._sh.CreateDrawingPatriarch();


                    var pic = patriarch.CreatePicture(pAnchor, picIndex);
                    // 自动适应图片大小，图片铺满
                    this.StretchAndScaleResize(pic);
                }
                else
                {
                    // Date and the other style types get no number format here; the value is
                    // written as it is.
                    cell.SetCellValue(rawVal);
                }
            }
            else
            {
                // Dynamic binding picks the SetCellValue overload from the value's runtime type,
                // so a type with no matching overload throws, and Build reports that as a failure.
                cell.SetCellValue(rawVal);
            }
        }

        /// <summary>
        /// Fits the picture inside its one-cell anchor while keeping the image's width-to-height
        /// ratio. Any failure while measuring or resizing is swallowed, and the picture keeps the
        /// size it had before.
        /// </summary>
        private void StretchAndScaleResize(IPicture pic)
        {
            try
            {
                var image = new MemoryStream(pic.PictureData.Data);
                // Natural image size in pixels, read from the stored picture bytes.
                var size1 = NPOI.SS.Util.ImageUtils.GetImageDimension(image, pic.PictureData.PictureType);

                var size2 = NPOI.SS.Util.ImageUtils.GetDimensionFromAnchor(pic);
                // The anchor size comes in EMUs and is divided down to pixels so that both sizes
                // share a unit.
                double w2 = size2.Width / NPOI.Util.Units.EMU_PER_PIXEL;
                double h2 = size2.Height / NPOI.Util.Units.EMU_PER_PIXEL;

                // 图片铺满
                double scaleX = 1;
                double scaleY = 1;
                var scaleX2 = w2 / size1.Width;
                var scaleY2= h2 / size1.Height;
                // The side with the smaller fit ratio fills the anchor (factor 1), and the other
                // side is shrunk to match. For a 200x100 px anchor and a 400x100 px image, scaleX2
                // = 0.5 and scaleY2 = 1, so scaleX = 1 and scaleY = 0.5 * 100 / 100 = 0.5.
                if (scaleX2 < scaleY2)
                {
                    scaleX = 1;
                    scaleY = scaleX2 * size1.Height / h2;
                }
                else
                {
                    scaleX = scaleY2 * size1.Width / w2;
                    scaleY = 1;
                }

                pic.Resize(scaleX, scaleY);
            }
            catch { }
        }

        public void Dispose()
        {
            try
            {
                // Any error while deleting is ignored, so Dispose never throws.
                if (File.Exists(tempXmlFileFullName))
                {
                    File.Delete(tempXmlFileFullName);
                }
            }
            catch
            {
            }
        }
    }
}
