/*
 * Writes a DataSet to an .xlsx file with one sheet per DataTable: row 0 holds the column names,
 * each data row follows at its index plus one, and every value is stored as a string. Style, row
 * height and column width are asked for cell by cell through the optional events, each given a
 * CellFlag. A style with the same wrap setting and font colour is reused from _cellStyles, and
 * text starting with a listed prefix gets a text-format copy of its style. BuildByDataSet does all
 * the writing; Dispose then closes the workbook and deletes the streaming sheets' temporary files.
 */
using Kingdee.BOS.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.Streaming;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Kingdee.BOS.Excel
{
    public class SimpleExcelBuilder : IDisposable
    {
        /// <summary>
        /// A file name with any other extension gets this one instead.
        /// </summary>
        private const string FILE_EXTEND = ".xlsx";

        private NPOI.SS.UserModel.IWorkbook _wb;
        private DataSet _ds;

        /// <summary>
        /// excel临时文件
        /// </summary>
        private List<string> _tempXmlFiles = new List<string>();

        /// <summary>
        /// 所有的样式。以宽带（为字体、背景颜色）
        /// </summary>
        private List<XSSFCellStyle> _cellStyles = new List<XSSFCellStyle>();

        /// <summary>
        /// Text-format copies of the shared styles, keyed by the index of the shared style.
        /// </summary>
        private Dictionary<short, ICellStyle> _textStyles = new Dictionary<short, ICellStyle>();


        #region 定义回调委托

        /// <summary>
        /// Each event fills its out value for the given CellFlag; with no handler the value is
        /// default(T), so wrap is false, the font colour is Color.Empty and sizes are 0, which
        /// leaves heights and widths unset.
        /// </summary>
        public event StyleHandler<bool> GetCellWrapTextValue;

        public event StyleHandler<int> GetRowHeightInPixel;

        public event StyleHandler<int> GetColumnWidthInPixel;

        public event StyleHandler<Color> GetCellFontColor;

        #endregion 定义回调委托


        public void BuildByDataSet(string fullPathFileName, DataSet ds)
        {
            this._ds = ds;
            // For example "out/report.csv" becomes "out/report.xlsx".
            fullPathFileName = GetCorrectFullPathFileName(fullPathFileName);
            var xssfwb = new SXSSFWorkbook();
            this._wb = xssfwb;
            SXSSFSheet sheet;

            foreach (DataTable dt in ds.Tables)
            {
                sheet = CreateSheet(xssfwb, dt.TableName);
                // Column names form the sheet's first row and go through the same cell path as
                // data, so they get styles, widths and the prefix check too.
                AddRow(sheet, 0, dt.Columns
                                    .Cast<DataColumn>()
                                    .Select(col => { return col.ColumnName; })
                                    .ToArray());


                for (int rowIndex = 0; rowIndex < dt.Rows.Count; rowIndex++)
                {
                    AddRow(sheet, rowIndex + 1, dt.Rows[rowIndex].ItemArray);
                }
            }


            // File.Create replaces any existing file at that path.
            using (FileStream outStream = File.Create(fullPathFileName))
            {
                xssfwb.Write(outStream);
            }
        }

        private SXSSFSheet CreateSheet(SXSSFWorkbook wb, string sheetName)
        {
            var sheet = (SXSSFSheet)wb.CreateSheet(sheetName);
            // Recorded so Dispose can delete every sheet's temporary file.
            this._tempXmlFiles.Add(sheet._writer.TemporaryFilePath());
            return sheet;
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="cellValue"></param>
        private void AddRow(SXSSFSheet sheet, int rowIndex, object[] cellValue)
        {
            var row = sheet.CreateRow(rowIndex);

            if (cellValue != null && cellValue.Length > 0)
            {
                for (int cellIndex = 0; cellIndex < cellValue.Length; cellIndex++)
                {
                    this.SetCellsValue(row, rowIndex, cellIndex, cellValue[cellIndex]);
                }
            }


            // The row height is asked for with column index -1. Worked example: a handler giving
            // 20 px yields 20 * 72 / 96 = 15 points in integer arithmetic; 0 leaves the default
            // height.
            int height = this.GetValue(sheet.SheetName, rowIndex, -1, this.GetRowHeightInPixel);
            height = height * 72 / 96;//以像素为单位换算会以磅为单位
            if (height > 0)
            {
                row.HeightInPoints = height;
            }
        }

        /// <summary>
        /// 填充数据区，必须在Excel单元格中存储的格式都是文本，因为K3已经控制数据类型
        /// </summary>
        /// <param name="row"></param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        private void SetCellsValue(IRow row, int rowIndex, int columnIndex, object objValue)
        {
            string strValue = string.Empty;

            //转换值
            if (objValue != null && objValue != DBNull.Value)
            {
                // Null and DBNull both become the empty string; any other value uses its ToString.
                strValue = objValue.ToString();
            }

            var cell = row.CreateCell(columnIndex);

            strValue = TruncateString(Convert.ToString(strValue)); // Excel单元数据截取 

            IWorkbook wb = row.Sheet.Workbook;

            // Must run before the prefix check, because GetTextStyle builds its copy from the
            // style set here.
            this.SetCellStyle(cell, rowIndex, columnIndex);

            //将Excel数据定义为文本，防止全数字的字符被认为是数字
            if (!IsValidText(strValue))
            {
                // Text starting with one of the listed prefixes is given the "@" text format so it
                // is not read as a formula; one text-format copy is kept per shared style.
                cell.CellStyle = this.GetTextStyle(wb, cell.CellStyle);
                cell.SetCellValue(strValue);
            }
            else
            {
                cell.SetCellType(CellType.String);
                cell.SetCellValue(strValue);
            }


            //设置列宽
            int width = this.GetValue(cell.Sheet.SheetName, rowIndex, columnIndex, this.GetColumnWidthInPixel);
            // Width is asked for every cell, so the last cell written in a column decides its
            // width. Worked example: 100 px gives 100 * 65536 / 2050 = 3196 in integer arithmetic;
            // results above 65280 are capped.
            width = width * 256 * 256 / (2050);//以像素为单位换算会以字符宽度，
            if (width > 0)
            {
                const int MAX_WIDTH = 65280;//Excel最宽能够256倍，否则宽度变为0
                cell.Sheet.SetColumnWidth(columnIndex, width > MAX_WIDTH ? MAX_WIDTH : width);
            }
        }

        private void SetCellStyle(ICell cell, int rowIndex, int columnIndex)
        {
            var flag = this.CreateFlag(cell.Sheet.SheetName, rowIndex, columnIndex);

            bool wrapText = this.GetValue(flag, this.GetCellWrapTextValue);
            var fontColor = this.GetValue(flag, this.GetCellFontColor);

            // A style is reused only when both its wrap setting and its font colour match.
            // Otherwise a new one is made with an 11 point font, centred vertically and stored for
            // later cells.
            var styles = this.GetWrapTextStyles(_cellStyles, wrapText);

            styles = this.GetStylesByFontColor(styles, fontColor);

            XSSFCellStyle cellStyle = null;
            if (styles == null || styles.Count == 0)
            {
                cellStyle = this.CreateCommonStyle();
                cellStyle.WrapText = wrapText;

                //修改字体
                var font = (_wb.CreateFont() as XSSFFont);
                font.SetColor(new XSSFColor(fontColor));
                font.FontHeightInPoints = 11;
                cellStyle.SetFont(font);

                cellStyle.VerticalAlignment = VerticalAlignment.Center;//竖直方向上居中
            }
            else
            {
                cellStyle = styles.First();
            }

            cell.CellStyle = cellStyle;
        }

        /// <summary> 
        /// 获取指定字体颜色的样式
        /// </summary>
        /// <param name="styles"></param>
        /// <param name="fontColor"></param>
        /// <returns></returns>
        private List<XSSFCellStyle> GetStylesByFontColor(List<XSSFCellStyle> styles, Color fontColor)
        {
            return styles.Where(s => s.GetFont().GetXSSFColor().Equals(new XSSFColor(fontColor))).ToList();
        }

        /// <summary>
        /// 获取匹配样式
        /// </summary>
        /// <param name="styles">所有样式</param>
        /// <param name="wrapText">是否换行</param>
        /// <returns></returns>
        private List<XSSFCellStyle> GetWrapTextStyles(List<XSSFCellStyle> styles, bool wrapText)
        {
            return styles.Where(s => s.WrapText == wrapText).ToList();
        }

        private bool IsValidText(string input)
        {
            // Empty or blank text returns true.
            if (string.IsNullOrWhiteSpace(input))
            {
                return true;
            }

            // Returns false for text that starts with any prefix in _invalidCharArray: "-5" and
            // "=A1" return false, "abc" returns true.
            foreach (var prefix in _invalidCharArray)
            {
                if (input.StartsWith(prefix))
                {
                    return false;
                }
            }

            return true;
        }

        private static readonly string[] _invalidCharArray = new string[] { "=", "+", "-", "&", @"\", "@" };

        private string TruncateString(string source)
        {
            const int MAX_LENGTH = 32767;

            // Null and blank strings come back unchanged; otherwise text of 32767 characters or
            // more is cut to its first 32767.
            if (string.IsNullOrWhiteSpace(source) || source.Length < MAX_LENGTH) //OOXML文件格式的单元格容量
            {
                return source;
            }

            return source.Substring(0, MAX_LENGTH);
        }

        /*Excel文件格式一定是.xlsx结尾，否则文件打开失败*/
        private string GetCorrectFullPathFileName(string fullPathFileName)
        {
            // The extension is compared without regard to case, so "Report.XLSX" keeps its name.
            if (!Path.GetExtension(fullPathFileName).Equals(FILE_EXTEND, System.StringComparison.OrdinalIgnoreCase))
            {
                return Path.Combine(Path.GetDirectoryName(fullPathFileName), Path.GetFileNameWithoutExtension(fullPathFileName) + FILE_EXTEND);
            }

            return fullPathFileName;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Close comes before the deletes; an exception from either is swallowed, which
                // also ends any remaining deletions.
                this._wb.Close();

                foreach (string xmlFile in this._tempXmlFiles)
                {
                    if (File.Exists(xmlFile))
                        File.Delete(xmlFile);
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// 获取单值，具有重载
        /// </summary>
        /// <typeparam name="T">值类型</typeparam>
        /// <param name="sheetName">Excel Sheet名称</param>
        /// <param name="rowIndex">行索引</param>
        /// <param name="colIndex">列索引</param>
        /// <param name="handler">设置单值的表达式</param>
        /// <returns>返回值</returns>
        private T GetValue<T>(string sheetName, int rowIndex, int colIndex, StyleHandler<T> handler)
        {
            return this.GetValue(CreateFlag(sheetName, rowIndex, colIndex), handler);
        }

        /// <summary>
        /// Any handler attached to the event is called; with none, default(T) is returned.
        /// </summary>
        private T GetValue<T>(CellFlag flag, StyleHandler<T> handler)
        {
            var val = default(T);
            if (handler != null)
            {
                handler(flag, out val);
            }
            return val;
        }

        private CellFlag CreateFlag(string sheetName, int rowIndex, int colIndex)
        {
            return new CellFlag()
            {
                DataSet = this._ds,
                SheetName = sheetName,
                RowIndex = rowIndex,
                ColumnIndex = colIndex
            };
        }

        private ICellStyle GetTextStyle(IWorkbook wb, ICellStyle baseStyle)
        {
            ICellStyle textStyle;
            // One copy is kept per base style index, so cells that share a base style share one
            // text style. Only the wrap setting, vertical alignment and font are copied, and then
            // the "@" format is set.
            if (!this._textStyles.TryGetValue(baseStyle.Index, out textStyle))
            {
                // The shared style's settings are copied one by one: NPOI's CloneStyleFrom leaves
                // the copy outside the workbook's style table, so nothing set on it is saved.
                textStyle = wb.CreateCellStyle();
                textStyle.WrapText = baseStyle.WrapText;
                textStyle.VerticalAlignment = baseStyle.VerticalAlignment;
                textStyle.SetFont(baseStyle.GetFont(wb));
                textStyle.DataFormat = wb.CreateDataFormat().GetFormat("@");
                this._textStyles[baseStyle.Index] = textStyle;
            }
            return textStyle;
        }

        private XSSFCellStyle CreateCommonStyle()
        {
            var cellStyle = this._wb.CreateCellStyle() as XSSFCellStyle;
            // Added to _cellStyles so later cells with the same wrap setting and font colour reuse
            // it.
            this._cellStyles.Add(cellStyle);
            return cellStyle;
        }
    }

    /// <summary>
    /// Handlers write their answer to val; the CellFlag names the sheet, row and column being asked
    /// about.
    /// </summary>
    public delegate void StyleHandler<T>(CellFlag flag, out T val);

    /// <summary>
    /// 区域标记
    /// </summary>
    public class CellFlag
    {
        /// <summary>
        /// 创建该区域数据源
        /// </summary>
        public DataSet DataSet { get; set; }

        /// <summary>
        /// Excel Sheet名称
        /// </summary>
        public string SheetName { get; set; }

        /// <summary>
        /// Excel行索引
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Excel列索引
        /// </summary>
        public int ColumnIndex { get; set; }
    }
}
