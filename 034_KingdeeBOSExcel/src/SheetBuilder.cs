/*
 * Writes one worksheet per Build call into a streaming SXSSF workbook. Build checks the parameter,
 * creates the sheet and writes header rows and column widths. It then calls FuncGetRows again and
 * again, writing each batch's rows until a batch reports no more data, asks to stop or asks to
 * remove the sheet, or the row limit is passed; footer rows come last. SetCellValue turns each
 * value into a number with a cached format style, a PNG picture anchored to its cell, or truncated
 * text. Failures after validation are caught and reported in the returned result, and Dispose
 * deletes the temporary XML file of the most recent sheet.
 */
using Kingdee.BOS.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.Util;
using NPOI.XSSF.Streaming;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Kingdee.BOS.Excel
{
    /// <summary>
    /// 工作表建立者
    /// </summary>
    internal class SheetBuilder : IDisposable
    {
        /// <summary>
        /// 每个工作簿最大行数量
        /// </summary>
        private static int EXCELMAXROWCOUNT = 1000000;

        /// <summary>
        /// 临时文件全名
        /// </summary>
        private string _tempXmlFileFullName;

        /// <summary>
        /// Excel文件格式
        /// </summary>
        private NPOI.XSSF.Streaming.SXSSFWorkbook _wb;

        /// <summary>
        /// 样式集
        /// </summary>
        private Dictionary<string, ICellStyle> _dicStyles = new Dictionary<string, ICellStyle>();

        /// <summary>
        /// 工作表建立者
        /// </summary>
        /// <param name="wb">Excel文件格式</param>
        public SheetBuilder(NPOI.XSSF.Streaming.SXSSFWorkbook wb)
        {
            this._wb = wb;
        }


        /// <summary>
        /// 构建Sheet
        /// </summary>
        /// <param name="parameter">构建参数</param>
        public SheetBuildResult Build(SheetBuildParameter parameter)
        {
            // These checks throw to the caller, because they run before the try block that turns
            // errors into a failed result.
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            string sheetName = parameter.SheetName;
            sheetName = ExcelTool.GetValidSheetName(sheetName);
            if (string.IsNullOrEmpty(sheetName))
            {
                throw new ArgumentException("The Property[SheetName] of parameter could not be empty");
            }

            if (parameter.FuncGetRows == null)
            {
                throw new ArgumentException("The Property[FuncGetRows] of parameter could not be null");
            }

            var result = new SheetBuildResult();

            try
            {
                // The cast is needed to reach the sheet writer's temporary file path.
                SXSSFSheet sheet = (SXSSFSheet)this._wb.CreateSheet(sheetName);

                this._tempXmlFileFullName = sheet._writer.TemporaryFilePath();


                bool isBreak = false;//是否中断
                bool isRemove = false;//是否移除
                int rowIndex = 0;// 行索引

                /* 写入表头 */
                if (parameter.Header != null)
                {
                    for (int columnIndex = 0; columnIndex < parameter.Header.CellCount; columnIndex++)
                    {
                        // The header width is scaled by 20 * 2.44 into the units SetColumnWidth
                        // takes, so the default width 100 becomes 4880.
                        sheet.SetColumnWidth(columnIndex, (int)(parameter.Header.GetColumnWidth(columnIndex) * 20 * 2.44));
                    }

                    if (parameter.Header.Rows != null)
                    {
                        for (int rowHeaderIndex = 0; rowHeaderIndex < parameter.Header.Rows.Count; rowHeaderIndex++)
                        {
                            // Header rows take indexes from 0 upward, and rowIndex carries on from
                            // there into the data and footer rows.
                            var row = sheet.CreateRow(rowIndex);
                            var rowHeader = parameter.Header.Rows[rowHeaderIndex];

                            for (int cellIndex = 0; cellIndex < rowHeader.CellCount; cellIndex++)
                            {

                                var cell = row.CreateCell(cellIndex);
                                SetCellValue(this._wb, cell, rowHeader, rowIndex, cellIndex);

                            }

                            rowIndex++;
                        }
                    }
                }

                /* 写入数据区 */
                bool hasNext = true;
                while (hasNext)
                {
                    // Called with no arguments, so the callback has to track its own position
                    // between batches.
                    var source = parameter.FuncGetRows();

                    //移除该工作表(sheet)
                    if (source.RemoveSheet)
                    {
                        isRemove = true;
                        // The sheet is looked up again by its validated name, since its workbook
                        // index is not kept.
                        this._wb.RemoveSheetAt(this._wb.GetSheetIndex(sheetName));
                        break;
                    }

                    // 中断写入
                    if (source.IsBreak)
                    {
                        isBreak = true;
                        break;
                    }

                    //继续取数
                    hasNext = source.HasNext;
                    if (!hasNext)
                    {
                        // Set even when this last batch carries no rows.
                        result.IsAllDataRowsLoaded = true;
                    }

                    if (source.Rows == null || source.Rows.Count == 0)
                    {
                        // An empty batch writes nothing; the loop still ends here if HasNext was
                        // false.
                        continue;
                    }

                    //写入数据行集
                    for (int rowAddIndex = 0; rowAddIndex < source.Rows.Count; rowAddIndex++)
                    {
                        var row = sheet.CreateRow(rowIndex);

                        var rowData = source.Rows[rowAddIndex];

                        //写入数据行
                        for (int cellIndex = 0; cellIndex < rowData.CellCount; cellIndex++)
                        {
                            var cell = row.CreateCell(cellIndex);
                            SetCellValue(this._wb, cell, rowData, rowIndex, cellIndex);

                        }

                        rowIndex++;

                        //是否超过最大行数量
                        if (rowIndex > SheetBuilder.EXCELMAXROWCOUNT)
                        {
                            result.IsMaxRowCount = true;
                            // Keeps the batch's rows after the one just written; for example, a
                            // batch of 500 that passes the limit at rowAddIndex 199 leaves 300
                            // rows here.
                            result.RawDataRows = source.Rows.Skip(rowAddIndex + 1).ToList();
                            break;//放弃本批次剩余数据
                        }
                    }

                    // 是否超过最大行数量
                    if (result.IsMaxRowCount)
                        break;
                }

                /* 写入表尾 */
                if (!isBreak && parameter.Footer != null && parameter.Footer.Count > 0)
                {
                    for (int footerIndex = 0; footerIndex < parameter.Footer.Count; footerIndex++)
                    {
                        var row = sheet.CreateRow(rowIndex);
                        var rowFooter = parameter.Footer[footerIndex];

                        //写入数据行
                        for (int cellIndex = 0; cellIndex < rowFooter.CellCount; cellIndex++)
                        {
                            var cell = row.CreateCell(cellIndex);
                            SetCellValue(this._wb, cell, rowFooter, rowIndex, cellIndex);
                        }

                        rowIndex++;
                    }
                }

                result.Success = true;
                result.IsBreak = isBreak;
                result.IsRemove = isRemove;

            }
            catch (Exception ex)
            {
                // The message holds both the exception message and its stack trace.
                result.Success = false;
                result.Message = string.Format("Message:{0}, StackTrace:{1}", ex.Message, ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 设置Excel单元的值
        /// </summary>
        /// <param name="wb">WorkBook</param>
        /// <param name="cell">单元格</param>
        /// <param name="row"></param>
        /// <param name="cellIndex">列序号</param>
        private void SetCellValue(IWorkbook wb, ICell cell, IExcelRow2 row, int rowIndex, int cellIndex)
        {
            object objvalue = row[cellIndex];

            // An empty value leaves the cell created but with no value and no style.
            if (this.IsEmptyValue(objvalue))
            {
                return;
            }

            var cellStyle = row.GetCellStyle(cellIndex);

            //写入数据
            if (cellStyle != null)
            {
                //处理单元格格式
                if (cellStyle.CellType == ExcelCellType.Numeric || cellStyle.CellType == ExcelCellType.Currency)
                {
                    //如果该单元格以数值进行解析
                    string strDoubleVal = Convert.ToString(objvalue);
                    System.Double doubleVal;
                    // The value is turned into text and parsed back, so a string such as "12.5"
                    // also becomes a number; text that does not parse, such as "N/A", is written
                    // as plain text without the format.
                    if (double.TryParse(strDoubleVal, out doubleVal))
                    {
                        cell.SetCellValue(doubleVal);

                        if (!string.IsNullOrEmpty(cellStyle.Format))
                        {
                            ICellStyle styleDecimal = null;
                            if (this._dicStyles.ContainsKey(cellStyle.Format))
                            {
                                styleDecimal = this._dicStyles[cellStyle.Format];
                            }
                            else
                            {
                                styleDecimal = wb.CreateCellStyle();
                                styleDecimal.DataFormat = wb.CreateDataFormat().GetFormat(cellStyle.Format);
                                this._dicStyles[cellStyle.Format] = styleDecimal;
                            }

                            cell.CellStyle = styleDecimal;
                        }
                        return;
                    }
                    else
                    {
                        cell.SetCellValue(strDoubleVal);
                        return;
                    }
                }
                else if (cellStyle.CellType == ExcelCellType.Image)
                {
                    //图片
                    byte[] datas = objvalue as byte[];
                    if (datas == null)
                    {
                        // Under an image style, a value of any type other than byte[] leaves the
                        // cell blank.
                        cell.SetCellType(CellType.Blank);
                        return;
                    }

                    if (datas.Length == 0)
                    {
                        return;
                    }

                    SXSSFSheet shxs = (SXSSFSheet)cell.Sheet;
                    // The bytes are always registered as PNG, whatever their real format.
                    int pictureIdx = shxs.Workbook.AddPicture(datas, PictureType.PNG);

                    // The anchor spans exactly one cell, from (cellIndex, rowIndex) to the next
                    // column and row.
                    XSSFClientAnchor anchor = new XSSFClientAnchor(0, 0, 0, 0, cellIndex, rowIndex, cellIndex + 1, rowIndex + 1);
                    anchor.AnchorType = AnchorType.MoveDontResize;

                    IDrawing drawing = shxs._sh.CreateDrawingPatriarch();
                    IPicture pict = drawing.CreatePicture(anchor, pictureIdx);

                    this.StretchAndScaleResize(pict);

                    return;
                }
            }

            // Values without a style, or with a style of any other cell type, are written as their
            // string form.
            cell.SetCellValue(TruncateString(Convert.ToString(objvalue))); // Excel单元数据截取          
        }

        private string TruncateString(string source)
        {
            // Text of 32767 characters or more is cut to exactly its first 32767.
            if (source.Length < 32767) //OOXML文件格式的单元格容量
            {
                return source;
            }

            return source.Substring(0, 32767);
        }

        /// <summary>
        /// 是否为空值
        /// </summary>
        /// <param name="val"></param>
        private bool IsEmptyValue(object val)
        {
            // Null, DBNull, the empty string and an empty byte array count as empty; a string of
            // spaces does not.
            if (val is System.DBNull || val == null)
            {
                return true;
            }

            if (val is string && string.IsNullOrEmpty(val as string))
            {
                return true;
            }

            byte[] data = val as byte[];
            if (data != null && data.Length == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary> 
        /// 拉伸及约缩 
        /// 图片适应框 
        /// </summary>
        /// <param name="pic">要设置的图片</param>
        private void StretchAndScaleResize(IPicture pic)
        {
            // Any failure while measuring or resizing is ignored, and the picture keeps its
            // one-cell anchor.
            try
            {
                #region 比较图片长度，框的长度比例算法

                // Both sizes end up in pixels: the image's own size, and the anchor's size divided
                // by EMU_PER_PIXEL with integer division, so partial pixels are dropped.
                Size size = ImageUtils.GetImageDimension(new MemoryStream(pic.PictureData.Data), pic.PictureData.PictureType);
                //拿到原始图片的高宽 
                Size anchorSize = ImageUtils.GetDimensionFromAnchor(pic);

                double width = anchorSize.Width / Units.EMU_PER_PIXEL;
                double height = anchorSize.Height / Units.EMU_PER_PIXEL;
                double dx = 1;
                double dy = 1;
                double dx1 = width / size.Width;
                double dy1 = height / size.Height;
                // Worked example: an anchor of 100 x 50 px and an image of 200 x 50 px give dx1
                // 0.5 and dy1 1, so this branch sets dx to 1 and dy to 0.5 * 50 / 50 = 0.5.
                if (dx1 < dy1)
                {
                    dx = 1;
                    dy = dx1 * size.Height / height;
                }
                else
                {
                    dx = dy1 * size.Width / width;
                    dy = 1;
                }

                #endregion 比较图片长度，框的长度比例算法

                //图片自动和框匹配大小，但是会拉升 
                pic.Resize(dx, dy);
            }
            catch { }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Errors while deleting are ignored, and the workbook itself is not closed here.
                if (File.Exists(this._tempXmlFileFullName))
                {
                    File.Delete(this._tempXmlFileFullName);
                }
            }
            catch { }
        }
    }
}
