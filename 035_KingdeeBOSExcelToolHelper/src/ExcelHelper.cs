/*
 * Builds Excel workbooks from DataTables and DataSets through an in-memory FarPoint spread, and
 * reads workbooks back into DataSets. Export methods write into the active sheet, into new sheets,
 * or into sheets matched by table name, and append after the rows already filled. They pick a
 * writer for each value from field metadata (the form view's business info, list headers or
 * ExcelField types): number, amount, image or text. Text that starts with a formula-like character
 * is stored as a text cell. BeginExport creates the spread if needed, the fill methods add rows,
 * and EndExport or ExportExcelToStream saves and disposes it. Read methods replace the spread with
 * the opened file, build one table per accepted sheet from a header row, and copy rows until the
 * first blank one; the batch reader keeps the file across calls and cuts batches at bill-number
 * boundaries in column 0.
 */
namespace Kingdee.BOS.ExcelToolHelper
{
    using FarPoint.Excel;
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using Kingdee.BOS;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.InputOutput;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Metadata.FieldElement;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// One FarPoint spread lives per instance, together with cell-type and number-format caches
    /// that persist across calls until Dispose. The caches are filled on first use, so an instance
    /// keeps the number format and base number cell settings chosen by the first number it writes.
    /// </summary>
    public class ExcelHelper : AbstractFileOperation, IDisposable
    {
        private const int FONT_SIZE = 11;
        /// <summary>
        /// Marker text in a column name or header cell that separates groups of columns. The
        /// colour-filling export switches header colour at each column containing it, and the
        /// multi-table reader starts a new table at each header that begins with it.
        /// </summary>
        private const string splitCol = "*Split*";
        private FarPoint.Win.Spread.FpSpread spread;
        private IDynamicFormView _view;
        private BusinessInfo _businessInfo;
        private NumberCellType _numbercell;
        /// <summary>
        /// Number cell types keyed by decimal-place count. Each is cloned from _numbercell the
        /// first time that precision is needed, so all cells with the same precision share one
        /// instance.
        /// </summary>
        private Dictionary<int, NumberCellType> numTypeDict = new Dictionary<int, NumberCellType>();
        private TextCellType _textCell;
        private CurrencyCellType _currencycell;
        private NumberFormatInfo _numberFormat;
        private ImageCellType _imageCell;
        private DateTimeCellType _dateCell;
        /// <summary>
        /// Images decoded for image cells, kept so Dispose can release them after the spread is
        /// done with them.
        /// </summary>
        private List<Image> _images = new List<Image>();
        private static string FONT_STYLE = "宋体";
        private bool disposed;
        /// <summary>
        /// Leading characters that IsValidText treats as formula-like. Text starting with any of
        /// them, such as "-5" or "=A1", is written through SetInvalidTextValue as a text cell
        /// instead of a plain value.
        /// </summary>
        private static readonly string[] InvalidCharArray = new string[] { "=", "+", "-", "&", @"\", "@" };

        /// <summary>
        /// With a form view, field metadata from BillBusinessInfo drives number, amount and image
        /// formatting. The view's region number format is used, plug-in events are raised, and
        /// DownLoadFile can open its form.
        /// </summary>
        public ExcelHelper(IDynamicFormView view)
        {
            this._view = view;
            if (this.spread == null)
            {
                this.spread = new FarPoint.Win.Spread.FpSpread();
            }
        }

        /// <summary>
        /// With business info only, FillToExcel uses it to highlight must-input and entry columns.
        /// _view stays null, so no view-based typing and no plug-in events happen.
        /// </summary>
        public ExcelHelper(BusinessInfo businessInfo)
        {
            this._businessInfo = businessInfo;
            if (this.spread == null)
            {
                this.spread = new FarPoint.Win.Spread.FpSpread();
            }
        }

        /// <summary>
        /// With neither view nor business info, values are typed only from ListHeader or ExcelField
        /// metadata passed into a call; every other path writes text.
        /// </summary>
        public ExcelHelper()
        {
            if (this.spread == null)
            {
                this.spread = new FarPoint.Win.Spread.FpSpread();
            }
        }

        /// <summary>
        /// 导出开始，必须先引用该方法，才能用filetoexcel方法，
        /// </summary>
        /// <returns></returns>
        public override bool BeginExport()
        {
            // The spread is recreated only when EndExport, ExportExcelToStream or Dispose has
            // released it. A live spread is kept along with its sheets, so content from an earlier
            // unsaved export stays in the workbook.
            this.isFirstExport = true;
            if (this.spread == null || this.spread.IsDisposed)
            {
                this.spread = new FarPoint.Win.Spread.FpSpread();
            }
            return this.isFirstExport;
        }

        public void AddSheet(string sheetName)
        {
            // The new sheet becomes the active sheet, so the following ExportToFile, Export or
            // FillColumnName calls write into it. Sheets made by AddSheetByName are not activated
            // this way.
            sheetName = ExcelUtils.GetValidSheetName(sheetName);
            SheetView sheetView = new SheetView(sheetName);
            sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
            sheetView.PrintInfo.ShowGrid = false;
            sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
            sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
            sheetView.PrintInfo.UseMax = true;
            sheetView.Protect = false;
            this.spread.Sheets.Add(sheetView);
            this.spread.ActiveSheet = sheetView;
        }



        /// <summary>
        /// Columns are placed by their position in listHeaders, not by their position in dataTable.
        /// A header whose FieldName is not a table column leaves its cell empty. Rows are appended
        /// after the sheet's non-empty rows: with one title row already present, a 3-row table
        /// lands in rows 1 to 3.
        /// </summary>
        public override void ExportToFile(System.Collections.Generic.List<Kingdee.BOS.Core.List.ListHeader> listHeaders, System.Data.DataTable dataTable, string message = null)
        {
            // An empty table writes nothing, not even the message, and raises no plug-in event.
            if (dataTable.Rows.Count == 0)
            {
                return;
            }

            this.FireBeforeExportDataNew(dataTable);

            FarPoint.Win.Spread.SheetView sheetView = this.spread.ActiveSheet;

            // Without an active sheet, a new sheet named after the table is added with the same
            // print setup and font as AddSheet.
            if (sheetView == null)
            {
                string sheetName = ExcelUtils.GetValidSheetName(dataTable.TableName);
                sheetView = new FarPoint.Win.Spread.SheetView(sheetName);
                sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                sheetView.PrintInfo.ShowGrid = false;
                sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.UseMax = true;
                sheetView.Protect = false;

                spread.Sheets.Add(sheetView);
            }

            // NonEmptyRowCount is the append point; each value is written at rowIndex + rowNum.
            int rowIndex = sheetView.NonEmptyRowCount;

            sheetView.AddRows(rowIndex, dataTable.Rows.Count);

            for (int rowNum = 0; rowNum < dataTable.Rows.Count; rowNum++)
            {
                DataRow dr = dataTable.Rows[rowNum];
                for (int colNum = 0; colNum < listHeaders.Count; colNum++)
                {
                    ListHeader column = listHeaders[colNum];

                    if (!dataTable.Columns.Contains(column.FieldName))
                        continue;

                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr[column.FieldName]))
                    {
                        // Only these five SQL types are parsed as numbers. SqlMoney goes through
                        // SetNumberValue here, whereas AutoFillDt2SheetByListHeader sends it to
                        // SetAmountValue.
                        if (column.ColType.Equals(SqlStorageType.SqlDecimal)
                            || column.ColType.Equals(SqlStorageType.SqlInt)
                            || column.ColType.Equals(SqlStorageType.SqlNumeric)
                            || column.ColType.Equals(SqlStorageType.SqlFloat)
                            || column.ColType.Equals(SqlStorageType.SqlMoney))
                        {
                            SetNumberValue(ref sheetView, dr[column.FieldName], rowIndex + rowNum, colNum, this._view);
                        }
                        else
                        {
                            string value = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr[column.FieldName]) ? string.Empty : dr[column.FieldName].ToString();
                            // Text starting with a formula-like character becomes a text cell; any
                            // other text is written as a plain string value.
                            if (!IsValidText(value))
                            {
                                SetInvalidTextValue(ref sheetView, dr[column.FieldName], rowIndex + rowNum, colNum);
                            }
                            else
                            {
                                sheetView.SetValue(rowIndex + rowNum, colNum, value);
                            }
                        }
                    }
                }
            }

            // FillMessage places the message below the data, after a gap of blank rows.
            if (!string.IsNullOrWhiteSpace(message))
            {
                FillMessage(sheetView, message);
            }
        }

        /// <summary>
        /// 将数据表导出到excel
        /// </summary>
        /// <param name="listHeaders"></param>
        /// <param name="dataTable"></param>
        /// <param name="isNeedBorder"></param>
        /// <param name="message"></param>
        /// <param name="isExecPlugIn">是否执行插件边际</param>
        public void Export(List<ExcelField> listHeaders, DataTable dataTable, bool isNeedBorder, string message, bool isExecPlugIn)

        {
            if (dataTable.Rows.Count == 0)
            {
                return;
            }
            if (isExecPlugIn)
            {
                this.FireBeforeExportDataNew(dataTable);
            }

            var complexBorderSide = new ComplexBorderSide(Color.Black, 1, DashStyle.Solid);
            FarPoint.Win.IBorder border = new ComplexBorder(complexBorderSide, complexBorderSide, complexBorderSide, complexBorderSide);
            FarPoint.Win.Spread.SheetView sheetView = this.spread.ActiveSheet;

            if (sheetView == null)
            {
                string sheetName = ExcelUtils.GetValidSheetName(dataTable.TableName);
                sheetView = new FarPoint.Win.Spread.SheetView(sheetName);
                sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                sheetView.PrintInfo.ShowGrid = false;
                sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.UseMax = true;
                sheetView.Protect = false;
                spread.Sheets.Add(sheetView);
            }
            int rowIndex = sheetView.NonEmptyRowCount;

            sheetView.AddRows(rowIndex, dataTable.Rows.Count);

            List<string> imgColumns = new List<string>();//图片列名称列表
            List<string> shortTextColumns = new List<string>();//短文本名称列表

            // Image columns are recognised by field key: image and picture fields, and base-data
            // property fields whose source field is one of those. Each key is compared with the
            // ExcelField's FieldKey, not its FieldName.
            if (this._view != null && this._view.BillBusinessInfo != null)
            {
                foreach (Field field in this._view.BillBusinessInfo.GetFieldList())
                {
                    if (field is ImageField || field is ImageFileServerField || field is PictureField)
                    {
                        imgColumns.Add(field.Key);
                    }
                    else if (field is BasePropertyField)
                    {
                        Field source = ((BasePropertyField)field).SourceField;
                        if (source is ImageField || source is ImageFileServerField || source is PictureField)
                        {
                            imgColumns.Add(field.Key);
                        }
                    }
                    else if (field is DateField || field is DateTimeField)
                    {
                        shortTextColumns.Add(field.Key);
                    }
                }
            }

            for (int rowNum = 0; rowNum < dataTable.Rows.Count; rowNum++)
            {
                DataRow dr = dataTable.Rows[rowNum];
                for (int colNum = 0; colNum < listHeaders.Count; colNum++)
                {
                    ExcelField column = listHeaders[colNum];

                    if (!dataTable.Columns.Contains(column.FieldName))
                        continue;

                    object originalValue = dr[column.FieldName];

                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(originalValue))
                    {
                        // The tests run in a fixed order: decimal before image, and image before
                        // text, for a column that matches more than one.
                        if (column.ColumnType == typeof(decimal))
                        {
                            SetNumberValue(ref sheetView, originalValue, rowIndex + rowNum, colNum, this._view);
                        }
                        else if (imgColumns.Contains(column.FieldKey))
                        {
                            SetImageValue(ref sheetView, originalValue, rowIndex + rowNum, colNum);
                        }
                        else
                        {
                            string value = originalValue.ToString();
                            if (!IsValidText(value))
                            {
                                SetInvalidTextValue(ref sheetView, originalValue, rowIndex + rowNum, colNum);
                            }
                            else
                            {
                                sheetView.SetValue(rowIndex + rowNum, colNum, value);
                            }
                        }
                    }
                    // Border and colours are applied to every cell in the written row range,
                    // including cells left empty, so the data block gets a full grid. String2Color
                    // throws ArgumentException unless BackColor and ForeColor hold six or eight
                    // hex digits, optionally wrapped in '#'.
                    sheetView.Cells[rowIndex + rowNum, colNum].Border = border;
                    sheetView.Cells[rowIndex + rowNum, colNum].BackColor = String2Color(column.BackColor);
                    sheetView.Cells[rowIndex + rowNum, colNum].ForeColor = String2Color(column.ForeColor);
                    // An Align value of 1 means right alignment; any other value keeps the sheet's
                    // default alignment.
                    if (column.Align == 1)
                    {
                        sheetView.Cells[rowIndex + rowNum, colNum].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(message))
            {
                FillMessage(sheetView, message);
            }
        }

        /// <summary>
        /// 将数据表导出到excel
        /// </summary>
        /// <param name="listHeaders">列标题</param>
        /// <param name="dataTable">表数据</param>
        /// <param name="isNeedBorder">是否需要表格边框</param>
        /// <param name="message">导出到excel，标题处的提示信息</param>
        public void ExportToExcel(List<ExcelField> listHeaders, DataTable dataTable, bool isNeedBorder = true, string message = null)
        {
            // This method always raises the plug-in event before writing.
            this.Export(listHeaders, dataTable, isNeedBorder, message, true);
        }


        public void ExportToFile(List<ExcelField> listHeaders, DataTable dataTable, string message = null)
        {
            // Passes isNeedBorder false and keeps the plug-in event on.
            this.ExportToExcel(listHeaders, dataTable, false, message);
        }

        /// <summary>
        /// Rows.Add inserts one row at rowIndex and pushes any rows already there down, so titles
        /// can be placed above data written earlier. Each titled column is set to width 100.
        /// </summary>
        public override void FillColumnName(List<string> columnNames, int rowIndex = 0)
        {
            FarPoint.Win.Spread.SheetView sheetView = this.spread.ActiveSheet;
            if (sheetView == null)
            {
                sheetView = new FarPoint.Win.Spread.SheetView();
                sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                sheetView.PrintInfo.ShowGrid = false;
                sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.UseMax = true;
                sheetView.Protect = false;
                spread.Sheets.Add(sheetView);
            }

            sheetView.Rows.Add(rowIndex, 1);

            for (int index = 0; index < columnNames.Count; index++)
            {
                sheetView.SetValue(rowIndex, index, columnNames[index]);
                sheetView.Columns[index].Width = 100.0f;
            }
        }

        /// <summary>
        /// 填入列标题
        /// </summary>
        /// <param name="columnNames"></param>
        /// <param name="rowIndex"></param>
        public void FillColumnName(List<ExcelField> columnNames, int rowIndex = 0)
        {
            FarPoint.Win.Spread.SheetView sheetView = this.spread.ActiveSheet;
            if (sheetView == null)
            {
                sheetView = new FarPoint.Win.Spread.SheetView();
                sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                sheetView.PrintInfo.ShowGrid = false;
                sheetView.PrintInfo.ShowRowHeaders = false;
                sheetView.Protect = false;
                spread.Sheets.Add(sheetView);
            }

            sheetView.Rows.Add(rowIndex, 1);

            for (int index = 0; index < columnNames.Count; index++)
            {
                sheetView.SetValue(rowIndex, index, columnNames[index].FieldName);
                sheetView.SetValue(rowIndex + 1, index, columnNames[index].Caption);
                sheetView.Columns[index].Width = 100.0f;
            }
        }

        /// <summary>
        /// 填入合并之后的标题
        /// </summary>
        /// <param name="columnNames"></param>
        /// <param name="rowIndex"></param>
        public void FillMergeHeaders(List<ExcelField> columnNames, int rowIndex = 0)
        {
            FarPoint.Win.Spread.SheetView sheetView = this.spread.ActiveSheet;
            if (sheetView == null)
            {
                sheetView = new FarPoint.Win.Spread.SheetView();
                sheetView.PrintInfo.ShowGrid = false;
                sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.UseMax = true;
                spread.Sheets.Add(sheetView);
            }

            // Header cells get a bold font and a thin black border. The sheet's default style is
            // set to centred text, which also applies to data written into this sheet later.
            Font headerFont = new Font(FONT_STYLE, FONT_SIZE, FontStyle.Bold);
            var borderStyle = new ComplexBorderSide(Color.Black, 1, DashStyle.Solid);
            FarPoint.Win.IBorder cellBorder = new ComplexBorder(borderStyle, borderStyle, borderStyle, borderStyle);
            sheetView.DefaultStyle.Font = new Font(FONT_STYLE, FONT_SIZE);
            sheetView.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            sheetView.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sheetView.Protect = false;

            List<int> deep = columnNames.Select(x => x.Profix.Count).ToList();
            int maxDepth = (deep.Count > 0 ? deep.Max() : 0) + 1;

            // All header rows are inserted at once at rowIndex, which shifts existing rows down by
            // maxDepth.
            sheetView.Rows.Add(rowIndex, maxDepth);
            if (maxDepth > 1)
            {
                MergeHeader(columnNames, sheetView, headerFont, cellBorder, maxDepth, rowIndex);
            }
            else
            {
                // Single-level headers go on one row, and column widths come from each ExcelField.
                for (int index = 0; index < columnNames.Count; index++)
                {
                    sheetView.Columns[index].Width = (float)columnNames[index].Width;
                    string value = columnNames[index].Caption;
                    sheetView.SetValue(rowIndex, index, value);
                    sheetView.Cells[rowIndex, index].BackColor = Color.FromArgb(255, 191, 219, 255);
                    sheetView.Cells[rowIndex, index].Font = headerFont;
                    sheetView.Cells[rowIndex, index].Border = cellBorder;
                }
            }
        }

        /// <summary>
        /// Unlike the header-driven overloads, columns follow the DataTable's own order, and types
        /// come from the view's field metadata matched by column name. Rows with an index below
        /// startRow are written as raw strings, with no number, image or formula-character
        /// handling.
        /// </summary>
        public override void ExportToFile(DataTable dataTable, string message = null, int startRow = 0)

        {
            if (dataTable.Rows.Count == 0)
            {
                return;
            }

            this.FireBeforeExportDataNew(dataTable);

            FarPoint.Win.Spread.SheetView sheetView = this.spread.ActiveSheet;

            if (sheetView == null)
            {
                string sheetName = ExcelUtils.GetValidSheetName(dataTable.TableName);
                sheetView = new FarPoint.Win.Spread.SheetView(sheetName);
                sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                sheetView.PrintInfo.ShowGrid = false;
                sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.UseMax = true;
                sheetView.Protect = false;
                spread.Sheets.Add(sheetView);
            }
            int rowIndex = sheetView.NonEmptyRowCount;

            sheetView.AddRows(rowIndex, dataTable.Rows.Count);

            List<string> numColumnsKeys = new List<string>();//数字列名称列表
            List<string> amountColumnsKeys = new List<string>();//金额列的Key
            List<string> BaseNumColumnsNames = new List<string>();//基础资料数字列名称列表
            List<string> BaseAmountColumnsNames = new List<string>();//基础资料金额列名称列表
            List<string> imgColumnsName = new List<string>();//图片列名称列表
            List<string> shortTextColumns = new List<string>();//短文本名称列表
            List<string> longTextColumns = new List<string>();//长文本列名称列表
            // Without a view every list stays empty, so every value goes down the text path.
            if (!ObjectUtils.IsNullOrEmpty(this._view))
            {
                foreach (Field field in this._view.BillBusinessInfo.GetFieldList())
                {
                    if (field is AmountField || field is PriceField)
                    {
                        amountColumnsKeys.Add(field.Key);
                    }
                    else if (field is IntegerField || field is DecimalField)
                    {
                        numColumnsKeys.Add(field.Key);
                    }
                    else if (field is ImageField || field is ImageFileServerField || field is PictureField)
                    {
                        imgColumnsName.Add(field.Key);
                    }
                    else if (field is BasePropertyField)
                    {
                        Field source = ((BasePropertyField)field).SourceField;
                        if (source is ImageField || source is ImageFileServerField || source is PictureField)//基础资料属性字段是图片
                        {
                            imgColumnsName.Add(field.Key);
                        }

                    }
                    else if (field is DateField || field is DateTimeField)
                    {
                        shortTextColumns.Add(field.Key);
                    }
                }

                // In a list view the data columns are named by list header FieldName, so field
                // keys are translated through the list model's headers, and base-data property
                // headers are classified by their source field. For any other view the field keys
                // themselves are taken as the column names.
                if (this._view is IListView)
                {
                    List<ListHeader> listHeaders = ((IListModel)this._view.Model).Header.GetChilds();
                    foreach (ListHeader listHeader in listHeaders)
                    {
                        if (numColumnsKeys.Contains(listHeader.Key))//数字类型的
                            BaseNumColumnsNames.Add(listHeader.FieldName);
                        if (amountColumnsKeys.Contains(listHeader.Key))//金额字段类型的
                            BaseAmountColumnsNames.Add(listHeader.FieldName);
                        // Image columns are collected into longTextColumns; the image branch below
                        // checks that list.
                        if (imgColumnsName.Contains(listHeader.Key))//图片字段类型的
                            longTextColumns.Add(listHeader.FieldName);
                        if (listHeader.FieldAppearance is BasePropertyFieldAppearance)
                        {
                            HandleBaseDataPropertyField(BaseNumColumnsNames, BaseAmountColumnsNames, listHeader);
                        }
                    }
                }
                else
                {
                    BaseNumColumnsNames = numColumnsKeys;
                    BaseAmountColumnsNames = amountColumnsKeys;
                    longTextColumns = imgColumnsName;
                }
            }

            for (int rowNum = 0; rowNum < dataTable.Rows.Count; rowNum++)
            {
                for (int colNum = 0; colNum < dataTable.Columns.Count; colNum++)
                {
                    string value = Convert.ToString(dataTable.Rows[rowNum][colNum]);
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        if (rowNum >= startRow)
                        {
                            // Column names are matched case-insensitively. Amount is tested before
                            // number, and number before image.
                            if (!ObjectUtils.IsNullOrEmpty(this._view) && BaseAmountColumnsNames.Contains(dataTable.Columns[colNum].ToString(), StringComparer.OrdinalIgnoreCase))
                            {
                                SetAmountValue(ref sheetView, value, rowIndex + rowNum, colNum, this._view);
                            }
                            else if (!ObjectUtils.IsNullOrEmpty(this._view) && BaseNumColumnsNames.Contains(dataTable.Columns[colNum].ToString(), StringComparer.OrdinalIgnoreCase))
                            {
                                SetNumberValue(ref sheetView, value, rowIndex + rowNum, colNum, this._view);
                            }
                            else if (!ObjectUtils.IsNullOrEmpty(this._view) && longTextColumns.Contains(dataTable.Columns[colNum].ToString(), StringComparer.OrdinalIgnoreCase))
                            { //写入图片数据
                                // The raw cell object, not its string form, is passed here,
                                // because SetImageValue only draws byte arrays.
                                SetImageValue(ref sheetView, dataTable.Rows[rowNum][colNum], rowIndex + rowNum, colNum);
                            }
                            else
                            {
                                if (!IsValidText(value))
                                {
                                    SetInvalidTextValue(ref sheetView, value, rowIndex + rowNum, colNum);
                                }
                                else
                                {
                                    sheetView.SetValue(rowIndex + rowNum, colNum, value);
                                }
                            }
                        }
                        else
                        {
                            sheetView.SetValue(rowIndex + rowNum, colNum, value);
                        }
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(message))
            {
                FillMessage(sheetView, message);
            }
        }


        /// <summary>
        /// The message sheet is created before FillToExcel runs, so it comes before the data sheets
        /// in the workbook. The plug-in event fires after the message sheet is built and receives
        /// only the data set.
        /// </summary>
        public override void ExportToFile(DataSet dataSet, string message = null)

        {
            if (!string.IsNullOrWhiteSpace(message))
            {
                FarPoint.Win.Spread.SheetView view = new FarPoint.Win.Spread.SheetView(ResManager.LoadKDString("引入模板说明", "002037030014440", SubSystemType.BOS));
                view.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                view.PrintInfo.ShowGrid = false;
                view.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                view.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                view.PrintInfo.UseMax = true;
                view.Protect = false;
                spread.Sheets.Add(view);

                FillMessage(view, message);
            }

            this.FireBeforeExportDataNew(dataSet);

            this.FillToExcel(dataSet);
        }


        /// <summary>
        /// isautofillcolor selects the FillToExcel overload that colours header rows by
        /// split-column groups and freezes panes. Otherwise must-input columns are highlighted.
        /// </summary>
        public void Export(DataSet dataSet, bool isautofillcolor, string message = null, bool isExecPlugin = true)

        {
            if (!string.IsNullOrWhiteSpace(message))
            {
                FarPoint.Win.Spread.SheetView view = new FarPoint.Win.Spread.SheetView(ResManager.LoadKDString("引入模板说明", "002037030014440", SubSystemType.BOS));
                view.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                view.Protect = false;
                view.PrintInfo.ShowGrid = false;
                view.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                view.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                view.PrintInfo.UseMax = true;
                spread.Sheets.Add(view);
                FillMessage(view, message);
            }

            if (isExecPlugin)
            {
                this.FireBeforeExportDataNew(dataSet);
            }

            if (isautofillcolor)
            {
                this.FillToExcel(dataSet, true);
            }
            else
            {
                this.FillToExcel(dataSet);
            }
        }

        public override void ExportToFile(DataSet dataSet, bool isautofillcolor, string message = null)

        {
            this.Export(dataSet, isautofillcolor, message, true);
        }



        /// <summary>
        /// Replaces any spread being built with a new one holding the opened file. A sheet is kept
        /// whenever its data reaches past the first column, however few rows it has; BuildTable
        /// would also require at least three rows.
        /// </summary>
        public override DataSet ReadFromFileCustom(string filePath, int dataStartIndex, int colStartIndex)

        {
            spread = new FarPoint.Win.Spread.FpSpread();
            // The file is opened without recalculating formulas after load. Failure to open raises
            // KDException.
            if (!spread.OpenExcel(filePath, ExcelOpenFlags.DoNotRecalculateAfterLoad))
            {
                throw new KDException("ReadFromFileCustom", ResManager.LoadKDString("打开Excel失败！", "002037030014443", SubSystemType.BOS));
            }

            DataSet dsResult = new DataSet();
            foreach (SheetView view in spread.Sheets)
            {
                DataTable dataTable = BuildTableCustom(view, colStartIndex);
                if (dataTable != null)
                {
                    // Data rows start at dataStartIndex whatever colStartIndex is; colStartIndex
                    // only picks the row that names the columns.
                    FillData(dataTable, view, dataStartIndex);
                    dsResult.Tables.Add(dataTable);
                }
            }

            return dsResult;
        }

        /// <summary>
        /// Produces one DataTable per sheet that BuildTable accepts, named from the sheet through
        /// SheetNameToTableName. Rejected sheets are left out of the result rather than added as
        /// empty tables.
        /// </summary>
        public override DataSet ReadFromFile(string filePath, int dataStartIndex, int colNameIndex = -1)

        {
            spread = new FarPoint.Win.Spread.FpSpread();
            if (!spread.OpenExcel(filePath, ExcelOpenFlags.DoNotRecalculateAfterLoad))
            {
                throw new KDException("ReadFromFile", ResManager.LoadKDString("打开Excel失败！", "002037030014443", SubSystemType.BOS));
            }

            DataSet dsResult = new DataSet();
            foreach (SheetView view in spread.Sheets)
            {
                DataTable dataTable = BuildTable(view, colNameIndex);
                if (dataTable != null)
                {
                    FillData(dataTable, view, dataStartIndex);
                    dsResult.Tables.Add(dataTable);
                }
            }

            return dsResult;
        }

        /// <summary>
        /// Works like the path overload, but FillData converts numeric ExcelField columns to
        /// decimal. excelFields is indexed by column position on every sheet.
        /// </summary>
        public override DataSet ReadFromFile(List<ExcelField> excelFields, string filePath, int dataStartIndex, int colNameIndex = -1)

        {
            spread = new FarPoint.Win.Spread.FpSpread();
            if (!spread.OpenExcel(filePath, ExcelOpenFlags.DoNotRecalculateAfterLoad))
            {
                throw new KDException("ReadFromFile", ResManager.LoadKDString("打开Excel失败！", "002037030014443", SubSystemType.BOS));
            }

            DataSet dsResult = new DataSet();
            foreach (SheetView view in spread.Sheets)
            {
                DataTable dataTable = BuildTable(view, colNameIndex);
                if (dataTable != null)
                {
                    FillData(excelFields, dataTable, view, dataStartIndex);
                    dsResult.Tables.Add(dataTable);
                }
            }

            return dsResult;
        }

        /// <summary>
        /// Works like the path overload, but reads the workbook from a stream.
        /// </summary>
        public override DataSet ReadFromFile(Stream stream, int dataStartIndex, int colNameIndex = -1)
        {
            spread = new FarPoint.Win.Spread.FpSpread();
            if (!spread.OpenExcel(stream, ExcelOpenFlags.DoNotRecalculateAfterLoad))
            {
                throw new KDException("ReadFromFile", ResManager.LoadKDString("打开Excel失败！", "002037030014443", SubSystemType.BOS));
            }

            DataSet dsResult = new DataSet();
            foreach (SheetView view in spread.Sheets)
            {
                DataTable dataTable = BuildTable(view, colNameIndex);
                if (dataTable != null)
                {
                    FillData(dataTable, view, dataStartIndex);
                    dsResult.Tables.Add(dataTable);
                }
            }

            return dsResult;
        }

        /// <summary>
        /// XLSX saves with the OOXML flag and XLS uses the default save. Any other type saves
        /// nothing, but the spread is disposed in every case, so BeginExport must run again before
        /// the next export.
        /// </summary>
        public override void EndExport(string filePath, ExcelSaveFileType type)

        {
            this.isFirstExport = true;

            switch (type)
            {
                case ExcelSaveFileType.XLS:
                    this.spread.SaveExcel(filePath);
                    break;
                case ExcelSaveFileType.XLSX:
                    this.spread.SaveExcel(filePath, ExcelSaveFlags.UseOOXMLFormat);
                    break;
                default:
                    break;
            }
            this.spread.Dispose();
        }

        /// <summary>
        /// Always writes OOXML and disposes the spread afterwards. The returned flag is SaveExcel's
        /// success result.
        /// </summary>
        public bool ExportExcelToStream(Stream stream)
        {
            this.isFirstExport = true;
            bool isScuess = this.spread.SaveExcel(stream, ExcelSaveFlags.UseOOXMLFormat);
            this.spread.Dispose();
            return isScuess;
        }
        /// <summary>
        /// 把数据表中数据填到excel模板上生成新的excel文件并保存
        /// </summary>
        /// <param name="data">数据表</param>
        /// <param name="srcFielPath">模板路径</param>
        /// <param name="sheetName">指定要导出的sheet</param>
        /// <param name="isWrittenColumnName">是否写入列名</param>
        /// <param name="newFilePath">导出到的新文件的目录</param>
        public void DataTableToExcelTemplate(DataTable data, string srcFielPath, string sheetName, bool isWrittenColumnName, string newFilePath, int startRowIndex = 0)
        {
            spread = new FarPoint.Win.Spread.FpSpread();
            if (!spread.OpenExcel(srcFielPath, ExcelOpenFlags.DoNotRecalculateAfterLoad))
            {
                throw new KDException("DataTableToExcelTemplate", ResManager.LoadKDString("打开Excel失败！", "002037030014443", SubSystemType.BOS));
            }
            SheetView view = spread.Sheets.Find(sheetName);
            if (view == null)
            {
                throw new KDException("DataTableToExcelTemplate", string.Format(ResManager.LoadKDString("未找到指定的工作表{0}", "0022863030027310", SubSystemType.BOS), sheetName));
            }

            this.FireBeforeExportDataNew(data);

            if (isWrittenColumnName)
            {

                // With isWrittenColumnName, a row is inserted at the top and filled with column
                // names. Data rows are still placed at startRowIndex + row, independent of that
                // insert.
                view.AddRows(0, 1);
                for (int column = 0; column < data.Columns.Count; column++)
                {
                    view.SetValue(0, column, data.Columns[column].ColumnName);
                }
            }

            for (int row = 0; row < data.Rows.Count; row++)
            {
                for (int column = 0; column < data.Columns.Count; column++)
                {
                    string value = Convert.ToString(data.Rows[row][column]);

                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        view.SetValue(startRowIndex + row, column, value);
                    }
                }
            }
            // ".xlsx" is tested first because ".xls" also occurs inside ".xlsx": "out.xlsx" saves
            // as OOXML and "out.xls" as the default format. A path with neither extension is not
            // saved, and a match at index 0 does not count.
            if (newFilePath.IndexOf(".xlsx") > 0)
            {
                spread.SaveExcel(newFilePath, ExcelSaveFlags.UseOOXMLFormat);
            }
            else if (newFilePath.IndexOf(".xls") > 0)
            {
                spread.SaveExcel(newFilePath);
            }

        }

        /// <summary>
        /// Column widths are set from startCol. The header row in AutoFillDt2Sheet is also written
        /// from startCol.
        /// </summary>
        public override void TableToExcel(DataTable dt, bool isColumnNameShown, int startRow, int startCol)
        {
            // Writes into the active sheet and creates a named sheet only when none exists. The
            // plug-in event fires only after the null and empty checks pass.
            if (dt == null || dt.Rows.Count == 0 || dt.Columns.Count == 0) return;
            this.FireBeforeExportDataNew(dt);
            FarPoint.Win.Spread.SheetView sheetView = this.spread.ActiveSheet;

            if (sheetView == null)
            {
                string sheetName = ExcelUtils.GetValidSheetName(dt.TableName);
                sheetView = AddSheetByName(sheetName);
            }

            for (int i = startCol; i < dt.Columns.Count + startCol; i++)
            {
                sheetView.Columns[i].Width = 100.0F;
            }
            AutoFillDt2Sheet(dt, sheetView, isColumnNameShown, startRow, startCol);
        }

        /// <summary>
        /// Each table gets its own new sheet, and AddSheetByName makes its name unique against the
        /// sheets already present. Dispose is called on each table after it is written.
        /// </summary>
        public override void DateSetToExcel(DataSet ds, bool isFieldNameShown)
        {
            if (ds == null || ds.Tables.Count == 0) return;
            this.FireBeforeExportDataNew(ds);
            HashSet<string> usedSheetNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int tablecount = ds.Tables.Count;
            for (int j = 0; j < tablecount; j++)
            {
                DataTable dt = ds.Tables[j];
                string sheetName = ExcelUtils.GetValidSheetName(dt.TableName);
                if (usedSheetNames.Contains(sheetName))
                {
                    sheetName = string.Format("{0}{1}", sheetName, j);
                }
                FarPoint.Win.Spread.SheetView sheetView = this.AddSheetByName(sheetName);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    sheetView.Columns[i].Width = 100.0F;
                }
                AutoFillDt2Sheet(dt, sheetView, isFieldNameShown);
                dt.Dispose(); dt = null;
            }
        }


        /// <summary>
        /// A null listHeaders falls back to DateSetToExcel, which raises the plug-in event again
        /// for the same data set. Otherwise the same header list types every table, by column
        /// position.
        /// </summary>
        public override void DataSetToExcel(DataSet ds, bool isFieldNameShown, List<ListHeader> listHeaders)
        {
            if (ds == null || ds.Tables.Count == 0) return;
            this.FireBeforeExportDataNew(ds);
            if (listHeaders == null)
            {
                DateSetToExcel(ds, isFieldNameShown);
                return;
            }
            int tablecount = ds.Tables.Count;
            HashSet<string> usedSheetNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int j = 0; j < tablecount; j++)
            {
                DataTable dt = ds.Tables[j];
                string sheetName = ExcelUtils.GetValidSheetName(dt.TableName);
                if (usedSheetNames.Contains(sheetName))
                {
                    sheetName = string.Format("{0}{1}", sheetName, j);
                }
                FarPoint.Win.Spread.SheetView sheetView = this.AddSheetByName(sheetName);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    sheetView.Columns[i].Width = 100.0F;
                }
                AutoFillDt2SheetByListHeader(dt, sheetView, isFieldNameShown, listHeaders);
                dt.Dispose(); dt = null;
            }
        }

        /// <summary>
        /// listHeaders[j] pairs the j-th header list with the j-th table, so the outer list needs
        /// one entry per table.
        /// </summary>
        public override void DataSetToExcel(DataSet ds, bool isFieldNameShown, List<List<ListHeader>> listHeaders)
        {
            if (ds == null || ds.Tables.Count == 0) return;
            this.FireBeforeExportDataNew(ds);
            if (listHeaders == null)
            {
                DateSetToExcel(ds, isFieldNameShown);
                return;
            }
            int tablecount = ds.Tables.Count;
            HashSet<string> usedSheetNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int j = 0; j < tablecount; j++)
            {
                DataTable dt = ds.Tables[j];
                string sheetName = ExcelUtils.GetValidSheetName(dt.TableName);
                if (usedSheetNames.Contains(sheetName))
                {
                    sheetName = string.Format("{0}{1}", sheetName, j);
                }
                FarPoint.Win.Spread.SheetView sheetView = this.AddSheetByName(sheetName);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    sheetView.Columns[i].Width = 100.0F;
                }
                AutoFillDt2SheetByListHeader(dt, sheetView, isFieldNameShown, listHeaders[j]);
                dt.Dispose(); dt = null;
            }
        }

        /// <summary>
        /// Shows the BOS_FileDownLoad form in server-download mode, passing the url and an export
        /// flag as custom parameters. Without a view nothing happens.
        /// </summary>
        public override void DownLoadFile(string url)

        {
            if (this._view != null)
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "BOS_FileDownLoad";
                showParameter.OpenStyle.ShowType = ShowType.UrlDownLoadFromServer;
                showParameter.CustomParams.Add("IsExportData", "true");
                showParameter.CustomParams.Add("url", url);
                this._view.ShowForm(showParameter);
            }
        }

        /// <summary>
        /// Raised before any cell is written, handing the DataTable or DataSet object to the model
        /// plug-in proxy. With no view or no proxy service the event is skipped.
        /// </summary>
        private void FireBeforeExportDataNew(object obj)
        {
            if (this._view != null)
            {
                DynamicFormModelPlugInProxy service = this._view.GetService<DynamicFormModelPlugInProxy>();
                if (service != null)
                {
                    BeforeExportDataNewArgs args = new BeforeExportDataNewArgs(obj);
                    service.FireBeforeExportDataNew(args);
                }
            }
        }
        #region 合并表头
        /// <summary>
        /// The first pass writes each header cell and spans equal vertical runs within a column.
        /// The second pass reads the written values back and spans equal horizontal runs within a
        /// row. rowStart, colStart and rowSpan carry over between columns. A run still open when a
        /// column ends is closed when the next column's first value differs from the reset
        /// lastHeader; for the last column it is closed after the loop.
        /// </summary>
        private void MergeHeader(List<ExcelField> columnNames, FarPoint.Win.Spread.SheetView sheetView, Font headerFont, FarPoint.Win.IBorder cellBorder, int maxDepth, int rowIndex)
        {
            //先纵向合并
            int rowStart = rowIndex;
            int colStart = 0;
            int rowSpan = 1;
            for (int col = 0; col < columnNames.Count; col++)
            {
                sheetView.Columns[col].Width = (float)columnNames[col].Width;
                string lastHeader = string.Empty;
                for (int row = rowIndex; row < rowIndex + maxDepth; row++)
                {
                    // Profix is indexed relative to rowIndex, so each column's levels start at the
                    // first header row.
                    string value = row - rowIndex >= columnNames[col].Profix.Count ? columnNames[col].Caption : columnNames[col].Profix[row - rowIndex];
                    sheetView.SetValue(row, col, value);
                    // Example: a column with Profix ["Qty"] at depth 3 reads Qty, Caption,
                    // Caption. The caption repeats below the Profix levels, so rows 2 and 3 form a
                    // run that is spanned over two rows.
                    if (value != lastHeader)
                    {
                        if (rowSpan != 1)
                        {
                            //刚才的区域需要合并
                            sheetView.AddSpanCell(rowStart, colStart, rowSpan, 1);
                            sheetView.Cells[rowStart, colStart].Border = cellBorder;
                        }
                        //新的开始
                        rowStart = row;
                        colStart = col;
                        lastHeader = value;
                        rowSpan = 1;
                    }
                    else
                    {
                        rowSpan++;
                    }
                    // Colour, font and border are set on every header cell, including cells later
                    // covered by a span.
                    sheetView.Cells[row, col].BackColor = Color.FromArgb(255, 191, 219, 255);
                    sheetView.Cells[row, col].Font = headerFont;
                    sheetView.Cells[row, col].Border = cellBorder;
                }
            }
            if (rowSpan != 1)
            {
                sheetView.AddSpanCell(rowStart, colStart, rowSpan, 1);
                sheetView.Cells[rowStart, colStart].Border = cellBorder;
            }

            //横向合并
            colStart = 0;
            rowStart = rowIndex;
            rowSpan = 1;
            for (int row = rowIndex; row < rowIndex + maxDepth; row++)
            {
                string lastHeader = string.Empty;
                for (int col = 0; col < columnNames.Count; col++)
                {
                    // Values are read back from the sheet, so this pass also sees the captions
                    // that were repeated for shallower columns.
                    string value = sheetView.GetValue(row, col).ToString();
                    // Example: a row reading Qty, Qty, Price gives one span of two columns
                    // starting at column 0. Price starts a new run of length one, which is not
                    // spanned.
                    if (value != lastHeader)
                    {
                        if (rowSpan != 1)
                        {
                            //刚才的区域需要合并
                            sheetView.AddSpanCell(rowStart, colStart, 1, rowSpan);
                            sheetView.Cells[rowStart, colStart].Border = cellBorder;
                        }
                        //新的开始
                        rowStart = row;
                        colStart = col;
                        lastHeader = value;
                        rowSpan = 1;
                    }
                    else
                    {
                        rowSpan++;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Looks up the header's field by key. When its source field is an amount or price field,
        /// or an integer or decimal field, the header's FieldName (the data column name) is added
        /// to the matching list.
        /// </summary>
        private void HandleBaseDataPropertyField(List<string> numFieldNameList, List<string> amountFieldNameList, ListHeader header)
        {
            BasePropertyField field = this._view.BillBusinessInfo.GetField(header.Key) as BasePropertyField;
            if (field.SourceField != null)
            {
                if (field.SourceField is AmountField || field.SourceField is PriceField)
                {
                    amountFieldNameList.Add(header.FieldName);
                }
                else if (field.SourceField is IntegerField || field.SourceField is DecimalField)
                {
                    numFieldNameList.Add(header.FieldName);
                }
            }
        }

        /// <summary>
        /// On a case-insensitive clash, the index of the first clashing sheet is appended. For
        /// sheets ["Data"], a new "data" becomes "data0". The result is not checked again.
        /// </summary>
        private string GetUniqueSheetName(string sheetName)
        {
            if (this.spread == null || this.spread.Sheets == null)
            {
                return sheetName;
            }
            for (int index = 0; index < this.spread.Sheets.Count; index++)
            {
                SheetView sheet = this.spread.Sheets[index];
                if (sheet != null && sheet.SheetName != null && StringUtils.EqualsIgnoreCase(sheet.SheetName, sheetName))
                {
                    return string.Format("{0}{1}", sheetName, index);
                }
            }
            return sheetName;
        }

        /// <summary>
        /// Adds the sheet without making it active, using the same print setup and default font as
        /// the other sheet creators.
        /// </summary>
        private FarPoint.Win.Spread.SheetView AddSheetByName(string sheetName)
        {
            sheetName = GetUniqueSheetName(sheetName);
            FarPoint.Win.Spread.SheetView sheetView = new FarPoint.Win.Spread.SheetView(sheetName);
            sheetView.PrintInfo.ShowGrid = false;
            sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
            sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
            sheetView.PrintInfo.UseMax = true;
            sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
            sheetView.Protect = false;
            this.spread.Sheets.Add(sheetView);
            return sheetView;
        }

        /// <summary>
        /// Numbers and amounts are recognised by matching DataTable column names case-sensitively
        /// against the view's field keys, amount first. Without a view every value is text.
        /// </summary>
        private void AutoFillDt2Sheet(DataTable dt, FarPoint.Win.Spread.SheetView sheetView, bool isColumnNameShown, int startRow = 0, int startCol = 0)
        {
            List<string> numColumnsKeys = new List<string>();//数字列的Key
            List<string> amountColumnsKeys = new List<string>();//金额列的Key
            if (this._view != null)
            {
                numColumnsKeys = this._view.BillBusinessInfo.GetFieldList()
                    .Where(f => f is DecimalField || f is IntegerField)
                    .Select(f => f.Key).ToList();
                amountColumnsKeys = this._view.BillBusinessInfo.GetFieldList()
                    .Where(f => f is AmountField || f is PriceField)
                    .Select(f => f.Key).ToList();
            }

            int rowCount = sheetView.NonEmptyRowCount;
            if (isColumnNameShown)
            {
                // Rows to add are the table rows plus startRow, minus the rows already non-empty,
                // plus one for the header. Example on an empty sheet with startRow 2, 5 rows and
                // headers shown: AddRows(0, 8) creates rows 0 to 7, with the header at row 2 and
                // data at rows 3 to 7.
                sheetView.AddRows(rowCount, dt.Rows.Count + startRow - rowCount + 1);
                for (int col = 0; col < dt.Columns.Count; col++)
                {
                    sheetView.SetValue(startRow, startCol + col, dt.Columns[col].ColumnName);
                }
                startRow++;
            }
            else
            {
                sheetView.AddRows(rowCount, dt.Rows.Count + startRow - rowCount);
            }

            // Data goes at startRow onward, not after existing content; startRow advances together
            // with the row loop.
            for (int row = 0; row < dt.Rows.Count; row++, startRow++)
            {
                int colIndex = startCol;
                for (int col = 0; col < dt.Columns.Count; col++)
                {
                    object value = dt.Rows[row][col];
                    // The target column advances even for blank values, so columns stay aligned
                    // from startCol, as the header row is.
                    int targetCol = colIndex++;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                        continue;

                    if (amountColumnsKeys.Contains(dt.Columns[col].ToString()))
                    {
                        SetAmountValue(ref sheetView, value, startRow, targetCol, this._view);
                    }
                    else if (numColumnsKeys.Contains(dt.Columns[col].ToString()))
                    {
                        SetNumberValue(ref sheetView, value, startRow, targetCol, this._view);
                    }
                    else
                    {
                        string text = value.ToString();
                        if (!IsValidText(text))
                        {
                            SetInvalidTextValue(ref sheetView, value, startRow, targetCol);
                        }
                        else
                        {
                            sheetView.SetValue(startRow, targetCol, text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each DataTable column is typed by the ListHeader at the same position, so listHeaders
        /// must be at least as long as the table's column list. A null entry leaves that column
        /// empty. Unlike AutoFillDt2Sheet, the header row is written from column 0 while data
        /// starts at startCol.
        /// </summary>
        private void AutoFillDt2SheetByListHeader(DataTable dt, FarPoint.Win.Spread.SheetView sheetView, bool isColumnNameShown, List<ListHeader> listHeaders, int startRow = 0, int startCol = 0)
        {
            int rowCount = sheetView.NonEmptyRowCount;
            if (isColumnNameShown)
            {
                sheetView.AddRows(rowCount, dt.Rows.Count + startRow - rowCount + 1);
                for (int col = 0; col < dt.Columns.Count; col++)
                {
                    sheetView.SetValue(startRow, col, dt.Columns[col].ColumnName);
                }
                startRow++;
            }
            else
            {
                sheetView.AddRows(rowCount, dt.Rows.Count + startRow - rowCount);
            }

            for (int row = 0; row < dt.Rows.Count; row++, startRow++)
            {
                int colIndex = startCol;
                for (int col = 0; col < dt.Columns.Count; col++)
                {
                    object value = dt.Rows[row][col];
                    int targetCol = colIndex++;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                        continue;

                    ListHeader header = listHeaders[col];
                    if (header == null)
                        continue;

                    // Numeric SQL types go through SetNumberValue and SqlMoney through
                    // SetAmountValue. Without a view, SetAmountValue writes the raw object.
                    if (header.ColType.Equals(SqlStorageType.SqlDecimal)
                        || header.ColType.Equals(SqlStorageType.SqlInt)
                        || header.ColType.Equals(SqlStorageType.SqlNumeric)
                        || header.ColType.Equals(SqlStorageType.SqlFloat))
                    {
                        SetNumberValue(ref sheetView, value, startRow, targetCol, this._view);
                    }
                    else if (header.ColType.Equals(SqlStorageType.SqlMoney))
                    {
                        SetAmountValue(ref sheetView, value, startRow, targetCol, this._view);
                    }
                    else
                    {
                        string text = value.ToString();
                        if (!IsValidText(text))
                        {
                            SetInvalidTextValue(ref sheetView, value, startRow, targetCol);
                        }
                        else
                        {
                            sheetView.SetValue(startRow, targetCol, text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The bounds come from the base number cell type. A value outside them returns true, and
        /// SetNumberValue then writes the original text instead of a number.
        /// </summary>
        private bool IsOverSize(NumberCellType numbercell, decimal val)
        {
            if (numbercell == null)
                return false;

            if (val > (decimal)numbercell.MaximumValue || val < (decimal)numbercell.MinimumValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any ':' in the text counts as a time part and selects the region's full date-time
        /// pattern; otherwise the short date pattern is used. The view must be non-null.
        /// </summary>
        private string GetExcelDateFormat(object val, IDynamicFormView view)
        {
            if (Convert.ToString(val).Contains(":"))
            {
                return view.Context.Region.DateTimeFormat.FullDateTimePattern;
            }
            return view.Context.Region.DateTimeFormat.ShortDatePattern;
        }

        /// <summary>
        /// Six blank rows are inserted after the content, and message lines are written from the
        /// non-empty row count plus six, one line per row. Example: with 10 non-empty rows, "a\nb"
        /// puts a at row 16 and b at row 17. Splitting on '\n' alone leaves a trailing '\r' on each
        /// line of CRLF text.
        /// </summary>
        private void FillMessage(FarPoint.Win.Spread.SheetView view, string msg)

        {
            view.AddUnboundRows(view.NonEmptyRowCount, 6);
            string[] rows = msg.Split(new char[] { '\n' });
            int rowIndex = view.NonEmptyRowCount + 6;
            foreach (string row in rows)
            {
                view.AddRows(rowIndex, 1);
                view.SetValue(rowIndex, 0, row);
                rowIndex++;
            }
        }

        /// <summary>
        /// Each table is written into the sheet whose name matches its sanitised table name
        /// case-insensitively, or into a new sheet; rows are appended after existing content.
        /// Column names are matched case-sensitively against view field keys to choose amount or
        /// number writing.
        /// </summary>
        private void FillToExcel(DataSet dataSet)
        {
            List<string> numColumnsKeys = new List<string>();//数字列的Key
            List<string> amountColumnsKeys = new List<string>();//金额列的Key
            List<string> dateColumnsKeys = new List<string>();//日期列的Key
            if (this._view != null)
            {
                foreach (Field field in this._view.BillBusinessInfo.GetFieldList())
                {
                    if (field is DecimalField || field is IntegerField)
                    {
                        numColumnsKeys.Add(field.Key);
                    }
                    if (field is AmountField)
                    {
                        amountColumnsKeys.Add(field.Key);
                    }
                    if (field is DateField || field is DateTimeField)
                    {
                        dateColumnsKeys.Add(field.Key);
                    }
                }
            }

            // Must-input field keys and entry keys together decide which header columns are
            // highlighted. Both lists stay empty without business info.
            List<string> mustInputKeys = new List<string>();//必录字段及分录的Key
            if (!ObjectUtils.IsNullOrEmpty(this._businessInfo))
            {
                mustInputKeys = this._businessInfo.GetFieldList().Where(f => f.IsMustInput()).Select(f => f.Key).ToList();
            }
            List<string> entryKeys = new List<string>();
            if (!ObjectUtils.IsNullOrEmpty(this._businessInfo))
            {
                entryKeys = this._businessInfo.Entrys.Select(f => f.Key).ToList();
            }
            mustInputKeys.AddRange(entryKeys);

            foreach (DataTable dataTable in dataSet.Tables)
            {
                string sheetName = ExcelUtils.GetValidSheetName(dataTable.TableName);
                FarPoint.Win.Spread.SheetView sheetView = this.spread.Sheets.Cast<FarPoint.Win.Spread.SheetView>()
                    .FirstOrDefault(p => p.SheetName.Equals(sheetName, StringComparison.OrdinalIgnoreCase));
                if (sheetView == null)
                {
                    sheetView = new FarPoint.Win.Spread.SheetView(sheetName);
                    sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                    sheetView.PrintInfo.ShowGrid = false;
                    sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                    sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                    sheetView.PrintInfo.UseMax = true;
                    sheetView.Protect = false;
                    this.spread.Sheets.Add(sheetView);
                }

                int rowIndex = sheetView.NonEmptyRowCount;
                sheetView.AddRows(rowIndex, dataTable.Rows.Count);

                for (int rowNum = 0; rowNum < dataTable.Rows.Count; rowNum++)
                {
                    for (int colNum = 0; colNum < dataTable.Columns.Count; colNum++)
                    {
                        if (rowNum == 0)
                        {
                            sheetView.Columns[colNum].Width = 150f;
                        }
                        // The first two table rows are treated as header rows. Colour is set at
                        // sheet rows 0 and 1, not offset by rowIndex, so appending to a filled
                        // sheet still colours its top rows.
                        if (rowNum < 2)
                        {
                            //标题行：必录列标记颜色
                            string fieldKey = dataTable.Columns[colNum].ToString().Trim().Split(new char[] { '(', ')' })[0];
                            if (!ObjectUtils.IsNullOrEmpty(this._businessInfo))
                            {
                                if (mustInputKeys.Contains(fieldKey))
                                {
                                    sheetView.Cells[rowNum, colNum].BackColor = Color.FromArgb(197, 217, 241);
                                }
                                else
                                {
                                    // Otherwise, a caption in table row 1 that starts with '*'
                                    // also marks the column. This reads Rows[1], so with business
                                    // info set the table needs at least two rows.
                                    string caption = Convert.ToString(dataTable.Rows[1][colNum]);
                                    if (caption.StartsWith("*"))
                                    {
                                        sheetView.Cells[rowNum, colNum].BackColor = Color.FromArgb(197, 217, 241);
                                    }
                                }
                            }
                        }

                        string value = Convert.ToString(dataTable.Rows[rowNum][colNum]);
                        if (string.IsNullOrWhiteSpace(value))
                            continue;

                        if (amountColumnsKeys.Contains(dataTable.Columns[colNum].ToString()))
                        {
                            SetAmountValue(ref sheetView, value, rowIndex + rowNum, colNum, this._view);
                        }
                        else if (numColumnsKeys.Contains(dataTable.Columns[colNum].ToString()))
                        {
                            SetNumberValue(ref sheetView, value, rowIndex + rowNum, colNum, this._view);
                        }
                        else
                        {
                            if (!IsValidText(value))
                            {
                                SetInvalidTextValue(ref sheetView, value, rowIndex + rowNum, colNum);
                            }
                            else
                            {
                                sheetView.SetValue(rowIndex + rowNum, colNum, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Types come from GetNumAndAmoutFieldKeys, which also classifies base-data property fields
        /// by their source type. In this overload, header colour follows split columns.
        /// </summary>
        private void FillToExcel(DataSet dataSet, bool isautofillcolor)
        {
            List<string> numColumnsKeys = new List<string>();//数字列的Key
            List<string> amountColumnsKeys = new List<string>();//金额列的Key
            GetNumAndAmoutFieldKeys(numColumnsKeys, amountColumnsKeys);

            List<string> mustInputKeys = new List<string>();
            if (!ObjectUtils.IsNullOrEmpty(this._businessInfo))
            {
                mustInputKeys = this._businessInfo.GetFieldList().Where(f => f.IsMustInput()).Select(f => f.Key).ToList();
            }
            List<string> entryKeys = new List<string>();
            if (!ObjectUtils.IsNullOrEmpty(this._businessInfo))
            {
                entryKeys = this._businessInfo.Entrys.Select(f => f.Key).ToList();
            }
            mustInputKeys.AddRange(entryKeys);

            foreach (DataTable dataTable in dataSet.Tables)
            {
                string sheetName = ExcelUtils.GetValidSheetName(dataTable.TableName);
                FarPoint.Win.Spread.SheetView sheetView = this.spread.Sheets.Cast<FarPoint.Win.Spread.SheetView>()
                    .FirstOrDefault(p => p.SheetName.Equals(sheetName, StringComparison.OrdinalIgnoreCase));
                if (sheetView == null)
                {
                    sheetView = new FarPoint.Win.Spread.SheetView(sheetName);
                    sheetView.DefaultStyle.Font = new System.Drawing.Font(FONT_STYLE, FONT_SIZE);
                    sheetView.PrintInfo.ShowGrid = false;
                    sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                    sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                    sheetView.PrintInfo.UseMax = true;
                    sheetView.Protect = false;
                    this.spread.Sheets.Add(sheetView);
                    sheetView.ColumnCount = dataTable.Columns.Count;
                }

                int rowIndex = sheetView.NonEmptyRowCount;
                sheetView.AddRows(rowIndex, dataTable.Rows.Count);

                //遇到分隔列时，标题行颜色在两种颜色间切换
                Color currentColor = Color.FromArgb(197, 217, 241);
                Color firstColor = Color.FromArgb(197, 217, 241);
                Color secondColor = Color.FromArgb(83, 213, 55);
                int splitCount = 0;
                // Example: columns A, B, X*Split*, C colour A and B with the first colour, then
                // X*Split* and C with the second. The toggle happens before the split column
                // itself is coloured, and a further split column switches back.
                for (int colNum = 0; colNum < dataTable.Columns.Count; colNum++)
                {
                    if (dataTable.Columns[colNum].ColumnName.Contains(splitCol))
                    {
                        splitCount++;
                        currentColor = currentColor.Equals(firstColor) ? secondColor : firstColor;
                    }
                    sheetView.GetPreferredColumnWidth(colNum, true);
                    sheetView.Columns[colNum].Width = 150f;
                    for (int rowNum = 0; rowNum < dataTable.Rows.Count; rowNum++)
                    {
                        if (rowNum < 2)
                        {
                            // As in the other overload, colour goes to absolute sheet rows 0 and
                            // 1.
                            sheetView.Cells[rowNum, colNum].BackColor = currentColor;
                        }

                        string value = Convert.ToString(dataTable.Rows[rowNum][colNum]);
                        if (string.IsNullOrWhiteSpace(value))
                            continue;

                        if (amountColumnsKeys.Contains(dataTable.Columns[colNum].ToString()))
                        {
                            SetAmountValue(ref sheetView, value, rowIndex + rowNum, colNum, this._view);
                        }
                        else if (numColumnsKeys.Contains(dataTable.Columns[colNum].ToString()))
                        {
                            SetNumberValue(ref sheetView, value, rowIndex + rowNum, colNum, this._view);
                        }
                        else
                        {
                            if (!IsValidText(value))
                            {
                                SetInvalidTextValue(ref sheetView, value, rowIndex + rowNum, colNum);
                            }
                            else
                            {
                                sheetView.SetValue(rowIndex + rowNum, colNum, value);
                            }
                        }
                    }
                }

                // Two leading and two trailing rows and columns are frozen, which keeps both
                // header rows and the edge columns in view.
                sheetView.FrozenColumnCount = 2;
                sheetView.FrozenRowCount = 2;
                sheetView.FrozenTrailingColumnCount = 2;
                sheetView.FrozenTrailingRowCount = 2;
                sheetView.PrintInfo.ShowColumnHeader = FarPoint.Win.Spread.PrintHeader.Hide;
                sheetView.PrintInfo.ShowRowHeader = FarPoint.Win.Spread.PrintHeader.Hide;
            }
        }

        /// <summary>
        /// Base-data property fields are classified by their source field. Only AmountField counts
        /// as an amount here; a PriceField is added to neither list.
        /// </summary>
        private void GetNumAndAmoutFieldKeys(List<string> numFieldKeyList, List<string> amountFieldKeyList)
        {
            if (this._view == null)
            {
                return;
            }
            foreach (Field field in this._view.BillBusinessInfo.GetFieldList())
            {
                if (field is BasePropertyField)
                {
                    BasePropertyField propertyField = field as BasePropertyField;
                    if (propertyField.SourceField is AmountField)
                    {
                        amountFieldKeyList.Add(field.Key);
                    }
                    else if (propertyField.SourceField is IntegerField || propertyField.SourceField is DecimalField)
                    {
                        numFieldKeyList.Add(field.Key);
                    }
                }
                else if (field is AmountField)
                {
                    amountFieldKeyList.Add(field.Key);
                }
                else if (field is IntegerField || field is DecimalField)
                {
                    numFieldKeyList.Add(field.Key);
                }
            }
        }

        /// <summary>
        /// Columns run from 0 to the last non-empty data column, and a sheet whose data ends in
        /// column 0 is rejected. There is no row minimum and no duplicate check, so a repeated
        /// header name is left to DataTable.Columns.Add, which throws DuplicateNameException.
        /// </summary>
        private DataTable BuildTableCustom(SheetView view, int colNameIndex)
        {
            DataTable dataTable = new DataTable();
            dataTable.TableName = SheetNameToTableName(view.SheetName);

            int lastCol = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
            if (lastCol == 0)
            {
                return null;
            }

            for (int col = 0; col <= lastCol; col++)
            {
                // -1 means there is no header row, and the DataTable supplies default names
                // Column1, Column2 and so on.
                if (colNameIndex == -1)
                {
                    dataTable.Columns.Add();
                }
                else
                {
                    dataTable.Columns.Add(Convert.ToString(view.GetValue(colNameIndex, col)));
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Returns null unless the last data row index is at least 2 and the data reaches past
        /// column 0. A sheet using only rows 0 and 1, or only column A, yields no table.
        /// </summary>
        private DataTable BuildTable(SheetView view, int colNameIndex)
        {
            DataTable dataTable = new DataTable();
            dataTable.TableName = SheetNameToTableName(view.SheetName);

            int lastRow = view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            int lastCol = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);

            if ((lastRow < 2) || (lastCol == 0))
            {
                return null;
            }

            for (int col = 0; col <= lastCol; col++)
            {
                if (colNameIndex == -1)
                {
                    dataTable.Columns.Add();
                }
                else
                {
                    string colName = Convert.ToString(view.GetValue(colNameIndex, col));
                    // A repeated header name raises KDException carrying the column and table
                    // names.
                    if (dataTable.Columns.Contains(colName))
                    {
                        throw new KDException("BuildTable", string.Format(ResManager.LoadKDString("名为“{0}”的列已属于名为“{1}”的 DataTable。", "0022863000003981", SubSystemType.BOS), colName, dataTable.TableName));
                    }
                    dataTable.Columns.Add(colName);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Uses the same loop as ReadFromFile, but BuildDataTable accepts smaller sheets: two rows
        /// or a single column are enough.
        /// </summary>
        public override DataSet ReadDataFromFile(string filePath, int dataStartIndex, int colNameIndex = -1)
        {
            spread = new FarPoint.Win.Spread.FpSpread();
            if (!spread.OpenExcel(filePath, ExcelOpenFlags.DoNotRecalculateAfterLoad))
            {
                throw new KDException("ReadFromFile", ResManager.LoadKDString("打开Excel失败！", "002037030014443", SubSystemType.BOS));
            }

            DataSet dsResult = new DataSet();
            foreach (SheetView view in spread.Sheets)
            {
                DataTable dataTable = BuildDataTable(view, colNameIndex);
                if (dataTable != null)
                {
                    FillData(dataTable, view, dataStartIndex);
                    dsResult.Tables.Add(dataTable);
                }
            }

            return dsResult;
        }

        /// <summary>
        /// Splits one sheet into several tables at header cells in row startRow that start with
        /// "*Split*". The marker column itself becomes no column, and each table after it is named
        /// from the cells to its right.
        /// </summary>
        private List<DataTable> BuildTable(SheetView view, int startRow, bool isMulti)
        {
            List<DataTable> tables = new List<DataTable>();
            string colName = string.Empty;
            // firstColName, the sheet's first header, is added as the second column of every later
            // table, so each split table carries it. In the first table it is already column 0.
            string firstColName = Convert.ToString(view.GetValue(startRow, 0));
            DataTable dataTable = new DataTable();
            dataTable.TableName = SheetNameToTableName(view.SheetName);

            int lastRow = view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            int lastCol = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
            if ((lastRow < 2) || (lastCol == 0))
            {
                return null;
            }

            for (int col = 0; col <= lastCol; col++)
            {
                if (startRow == -1)
                {
                    dataTable.Columns.Add();
                }
                else
                {
                    colName = Convert.ToString(view.GetValue(startRow, col));
                    if (colName.Trim().StartsWith(splitCol, StringComparison.Ordinal))
                    {
                        //遇到分隔列，开始新的表
                        tables.Add(dataTable);
                        dataTable = new DataTable();
                        // Example: a cell reading "*FEntity(Entry)" below and to the right of the
                        // marker becomes "*FEntity" after the parenthesis split and "FEntity"
                        // after the '*' split. The table is then named FEntity(x), where x is the
                        // header to the right of the marker.
                        string entryName = Convert.ToString(view.GetValue(startRow + 1, col + 1));
                        string[] parts = entryName.Split(new char[] { '(', ')' });
                        if (parts.Length >= 1)
                        {
                            entryName = parts[0];
                        }
                        parts = entryName.Split(new char[] { '*' });
                        if (parts.Length >= 2)
                        {
                            entryName = parts[1];
                        }
                        dataTable.TableName = string.Format("{0}({1})", entryName, Convert.ToString(view.GetValue(startRow, col + 1)));
                    }
                    else
                    {
                        dataTable.Columns.Add(Convert.ToString(view.GetValue(startRow, col)));
                        if (dataTable.Columns.Count == 1 && !dataTable.Columns.Contains(firstColName))
                        {
                            dataTable.Columns.Add(firstColName);
                        }
                    }
                }
            }
            // The last table is added after the loop. An undersized sheet returns null instead of
            // a list.
            tables.Add(dataTable);
            return tables;
        }

        /// <summary>
        /// Copies rows from dataStartIndex to the last data row, cell by cell up to the last data
        /// column, matching the columns BuildTable created. Reading stops at the first row with no
        /// non-blank cell, so rows after a gap are dropped.
        /// </summary>
        private void FillData(DataTable dataTable, SheetView view, int dataStartIndex)
        {
            int lastRow = view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            int lastCol = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
            for (int row = dataStartIndex; row <= lastRow; row++)
            {
                DataRow itemRow = dataTable.NewRow();
                for (int col = 0; col <= lastCol; col++)
                {
                    itemRow[col] = view.GetValue(row, col);
                }

                //遇到空行则停止
                bool hasValue = itemRow.ItemArray.Any(p => p != null && !string.IsNullOrWhiteSpace(p.ToString()));
                if (!hasValue)
                {
                    return;
                }
                dataTable.Rows.Add(itemRow);
            }
        }

        /// <summary>
        /// excelFields is indexed by column position and must cover every column up to the last
        /// non-empty one. Integer and decimal columns are parsed as decimal with the current
        /// culture, so "1,200.5" becomes 1200.5 where ',' is the grouping mark. Text that does not
        /// parse keeps the raw cell value.
        /// </summary>
        private void FillData(List<ExcelField> excelFields, DataTable dataTable, SheetView view, int dataStartIndex)
        {
            int lastRow = view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            int lastCol = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
            for (int row = dataStartIndex; row <= lastRow; row++)
            {
                DataRow itemRow = dataTable.NewRow();
                for (int col = 0; col <= lastCol; col++)
                {
                    ExcelField field = excelFields[col];
                    if (field.ColumnType == typeof(short) || field.ColumnType == typeof(int)
                        || field.ColumnType == typeof(long) || field.ColumnType == typeof(decimal))
                    {
                        string text = Convert.ToString(view.GetValue(row, col));
                        decimal number;
                        if (decimal.TryParse(text, NumberStyles.Any, null, out number))
                        {
                            itemRow[col] = number;
                        }
                        else
                        {
                            itemRow[col] = view.GetValue(row, col);
                        }
                    }
                    else
                    {
                        itemRow[col] = view.GetValue(row, col);
                    }
                }

                //遇到空行则停止
                bool hasValue = itemRow.ItemArray.Any(p => p != null && !string.IsNullOrWhiteSpace(p.ToString()));
                if (!hasValue)
                {
                    return;
                }
                dataTable.Rows.Add(itemRow);
            }
        }

        /// <summary>
        /// 以文本类型写入（避免被当作公式）
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="value"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        private void SetInvalidTextValue(ref FarPoint.Win.Spread.SheetView sv, object value, int row, int col)
        {
            string val = value.ToString().Trim();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                return;

            if (_textCell == null)
                _textCell = new TextCellType();
            sv.Cells[row, col].CellType = _textCell;
            sv.SetValue(row, col, val, false);

        }

        /// <summary>
        /// The number of shown decimal places follows the input text: "12.50" gets a two-place
        /// number cell. A value that fails to parse with the cached format, or falls outside
        /// ±9.99999999999999E+14, is written as the trimmed string.
        /// </summary>
        private void SetNumberValue(ref FarPoint.Win.Spread.SheetView sv, object value, int row, int col, IDynamicFormView view)
        {
            string val = value.ToString().Trim();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                return;

            decimal result = 0;
            // The number format is taken from the first view passed in and reused for the life of
            // this helper. Without a view the current culture's format is used.
            if (this._numberFormat == null)
                this._numberFormat = view != null ? view.Context.Region.NumberFormat : NumberFormatInfo.CurrentInfo;

            // GetDecimalPlaces looks for '.' whatever the culture, so "1,234.5" gives 1 place.
            int decimalPlaces = GetDecimalPlaces(val);
            if (this._numbercell == null)
            {
                this._numbercell = new NumberCellType
                {
                    DecimalSeparator = ".",
                    ShowSeparator = true,
                    Separator = ",",
                    MaximumValue = 9.99999999999999E+14,
                    MinimumValue = -9.99999999999999E+14
                };

            }

            // Each precision is cloned once from the base type and then shared by every cell with
            // that precision.
            NumberCellType cachedNumberCellType = null;
            if (!numTypeDict.TryGetValue(decimalPlaces, out cachedNumberCellType))
            {
                cachedNumberCellType = this._numbercell.Clone() as NumberCellType;
                cachedNumberCellType.DecimalPlaces = decimalPlaces;
                numTypeDict.Add(decimalPlaces, cachedNumberCellType);
            }

            // The range check uses the base type's bounds, which every clone inherits.
            if (decimal.TryParse(val, NumberStyles.Any, this._numberFormat, out result) && !IsOverSize(this._numbercell, result))
            {
                sv.Cells[row, col].CellType = cachedNumberCellType;
                sv.SetValue(row, col, result);
            }
            else
            {
                sv.SetValue(row, col, val);
            }
        }

        /// <summary>
        /// Amounts use a new currency cell type per cell, with the symbol hidden and the region's
        /// currency decimal separator. Parsing still uses the region number format. No view, or a
        /// view without a Region, writes the raw object unformatted.
        /// </summary>
        private void SetAmountValue(ref FarPoint.Win.Spread.SheetView sv, object value, int row, int col, IDynamicFormView view)
        {
            if (view != null && view.Context.Region != null)
            {
                string val = value.ToString().Trim();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                    return;

                decimal result = 0;
                // The format cache is shared with SetNumberValue. If a number was written without
                // a view first, amounts are parsed with the current culture's format instead of
                // the region's.
                if (this._numberFormat == null)
                    this._numberFormat = view.Context.Region.NumberFormat;

                CurrencyCellType curcell = new CurrencyCellType();
                // Amounts get no oversize check; the currency cell's own bounds are set, and any
                // parsed value is written as a number.
                curcell = new CurrencyCellType
                {
                    CurrencySymbol = this._numberFormat.CurrencySymbol,
                    DecimalPlaces = GetDecimalPlaces(val),
                    DecimalSeparator = this._numberFormat.CurrencyDecimalSeparator,
                    ShowCurrencySymbol = false,
                    ShowSeparator = true,
                    MaximumValue = 999999999999999.0M,
                    MinimumValue = -999999999999999.0M
                };

                if (decimal.TryParse(val, NumberStyles.Any, this._numberFormat, out result))
                {
                    sv.Cells[row, col].CellType = curcell;
                    sv.SetValue(row, col, result);
                }
                else
                {
                    sv.SetValue(row, col, val);
                }
            }
            else
            {
                sv.SetValue(row, col, value);
            }
        }

        /// <summary>
        /// Counts the characters after the first '.'. "3.14159" has length 7 with '.' at index 1,
        /// giving 7 - 1 - 1 = 5. Text without '.' gives 0, and any non-digit characters after the
        /// '.' are counted too.
        /// </summary>
        private int GetDecimalPlaces(string strValue)
        {
            int result = 0;

            if (strValue.IndexOf(".") >= 0)
            {
                result = strValue.Length - strValue.IndexOf(".") - 1;
            }

            return result;
        }


        /// <summary>
        /// Only non-empty byte arrays are drawn; any other value type leaves the cell empty. Images
        /// stretch and scale to the cell through one shared ImageCellType, and each decoded image
        /// is kept in _images for Dispose.
        /// </summary>
        private void SetImageValue(ref FarPoint.Win.Spread.SheetView sv, object value, int row, int col)
        {
            if (value == null)
            {
                return;
            }
            if (this._imageCell == null)
            {
                this._imageCell = new ImageCellType(RenderStyle.StretchAndScale);
            }

            byte[] imageByteArray = value as byte[];
            if (imageByteArray != null && imageByteArray.Length > 0)
            {
                Image image = ImageCellType.GetImage(imageByteArray);
                if (image != null)
                {
                    sv.Cells[row, col].CellType = this._imageCell;
                    sv.SetValue(row, col, image);
                }
                this._images.Add(image);
            }
        }



        #region 颜色转换

        /// <summary>
        /// Accepts RRGGBB or AARRGGBB hex, with '#' trimmed from both ends. "#FF8000" gives alpha
        /// 255, red 255, green 128, blue 0. Any other length throws ArgumentException, and a
        /// non-hex pair throws from int.Parse.
        /// </summary>
        public static Color String2Color(string v)
        {
            v = v.Trim(new char[] { '#' });
            int[] colors = new int[4];
            if (v.Length == 8)
            {
                colors[0] = int.Parse(v.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                colors[1] = int.Parse(v.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                colors[2] = int.Parse(v.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                colors[3] = int.Parse(v.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
            }
            else if (v.Length == 6)
            {
                colors[0] = 255;
                colors[1] = int.Parse(v.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                colors[2] = int.Parse(v.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                colors[3] = int.Parse(v.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            }
            else
                throw new ArgumentException(ResManager.LoadKDString("错误的颜色值", "002037030014446", SubSystemType.BOS));
            return System.Drawing.Color.FromArgb(colors[0], colors[1], colors[2], colors[3]);
        }

        /// <summary>
        /// Reads comma-separated decimal channels and always returns an opaque colour; missing
        /// channels are 0. "12,34" gives red 12, green 34, blue 0, and four or more parts give
        /// black. Each part must parse as an integer, and values above 255 make Color.FromArgb
        /// throw.
        /// </summary>
        public static Color RGBString2Color(string v)
        {
            string[] arrary = v.Split(new char[] { ',' });
            int[] colors = new int[4];
            if (arrary.Length == 3)
            {
                colors[0] = 255;
                colors[1] = Convert.ToInt32(arrary[0]);
                colors[2] = Convert.ToInt32(arrary[1]);
                colors[3] = Convert.ToInt32(arrary[2]);
            }
            else if (arrary.Length == 2)
            {
                colors[0] = 255;
                colors[1] = Convert.ToInt32(arrary[0]);
                colors[2] = Convert.ToInt32(arrary[1]);
                colors[3] = 0;
            }
            else if (arrary.Length == 1)
            {
                colors[0] = 255;
                colors[1] = Convert.ToInt32(arrary[0]);
                colors[2] = 0;
                colors[3] = 0;
            }
            else
            {
                colors[0] = 255;
                colors[1] = 0;
                colors[2] = 0;
                colors[3] = 0;
            }
            return System.Drawing.Color.FromArgb(colors[0], colors[1], colors[2], colors[3]);
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// Keeps the text after the last '#': "Order#FEntity" becomes FEntity. A name without '#'
        /// is returned unchanged.
        /// </summary>
        private string SheetNameToTableName(string sheetName)
        {
            string[] nameArry = sheetName.Split(new char[] { '#' });
            if (nameArry.Length > 1)
            {
                return nameArry.Last();
            }
            return sheetName;
        }


        /// <summary>
        /// Subtracts one random amount between 30 and 254 from every channel and takes the absolute
        /// value. Example: red 200 with 50 gives 150, and red 20 with 50 gives 30.
        /// </summary>
        private Color GetDarkerColor(Color color)
        {
            Random rd = new Random(Guid.NewGuid().GetHashCode());
            int bg = rd.Next(30, 255);
            int r = Math.Abs(Math.Min(color.R - bg, 255));
            int g = Math.Abs(Math.Min(color.G - bg, 255));
            int b = Math.Abs(Math.Min(color.B - bg, 255));
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Each channel is drawn from 0 to 254 by its own Random. When red plus green exceeds 380,
        /// blue is replaced by the excess: 250 and 200 give blue 70.
        /// </summary>
        private Color GetRandomColor()
        {
            Guid gId = Guid.NewGuid();
            Random randomR = new Random(gId.GetHashCode());
            System.Threading.Thread.Sleep(randomR.Next(1));
            int r = randomR.Next(255);
            Random randomG = new Random((int)DateTime.Now.Ticks);
            int g = randomG.Next(255);
            Random randomB = new Random(Guid.NewGuid().GetHashCode());
            int b = randomB.Next(255);
            b = r + g > 380 ? (r + g) - 380 : b;
            b = b > 255 ? 255 : b;
            return System.Drawing.Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Accepts text that StringUtils.IsNumeric takes as it is, or after removing commas, or, as
        /// a last try, after dropping a leading '-' and the commas. Only that last path sets
        /// isNegative.
        /// </summary>
        private bool isNumber(string value, out bool isNegative)
        {
            isNegative = false;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(value.Trim()))
            {
                return false;
            }

            if (StringUtils.IsNumeric(value))
            {
                return true;
            }
            else
            {
                if (StringUtils.IsNumeric(value.Replace(",", "").Trim()))
                {
                    return true;
                }
                else if (value.Trim().Substring(0, 1).Equals("-") && StringUtils.IsNumeric(value.Trim().Substring(1).Replace(",", "").Trim()))
                {
                    isNegative = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Blank input counts as valid. Otherwise the text is invalid when it starts with any entry
        /// of InvalidCharArray, using the current culture's StartsWith comparison.
        /// </summary>
        private bool IsValidText(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return true;
            }
            foreach (var r in InvalidCharArray)
            {
                if (input.StartsWith(r))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// Releases the cached cell types, the spread and every image kept by SetImageValue. A
        /// second call returns at once because of the disposed flag, and a later BeginExport
        /// creates a fresh spread.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(false);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)

        {
            if (this.disposed)
                return;
            if (this._currencycell != null)
            {
                this._currencycell.Dispose();
                this._currencycell = null;

            }
            if (this._numbercell != null)
            {
                this._numbercell.Dispose();
                this._numbercell = null;
            }
            if (this._imageCell != null)
            {
                this._imageCell = null;
            }
            if (this.numTypeDict != null)
            {
                this.numTypeDict = null;
            }
            if (this.spread != null)
            {
                this.spread.Dispose();
                this.spread = null;
            }
            foreach (var image in this._images)
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }
            this.disposed = true;
        }
        #endregion

        #region 分批引入
        /// <summary>
        /// 从excel中读取单据数据
        /// </summary>
        /// <param name="param">入口参数</param>
        /// <returns>返回结果</returns>
        public DataSet ReadFromFile(ImportBatchParameter param)

        {
            //生成Excel相应的数据
            if ((this.spread == null) || (this.spread.Sheets == null)
                || (this.spread.Sheets.Count == 0) || param.IsFirst)
            {
                // The file is opened only on the first call, or when no spread with sheets is
                // loaded. Later calls keep reading the same spread, so the workbook is loaded once
                // across batches.
                spread = new FarPoint.Win.Spread.FpSpread();
                if (!spread.OpenExcel(param.FilePath, ExcelOpenFlags.DoNotRecalculateAfterLoad))
                {
                    throw new KDException("ReadFromFile", ResManager.LoadKDString("打开Excel失败，请确保Excel和Excel中的任何单元格没有加锁。", "0022863030032781", SubSystemType.BOS));
                }
            }

            DataSet dsResult = new DataSet();
            bool isFoundSheet = false;

            foreach (SheetView view in spread.Sheets)
            {
                bool isBatchTb = false;
                string tbName = SheetNameToTableName(view.SheetName);
                DataTable dataTable = null;
                // On the first call every sheet is read: the sheet whose table name ends with
                // BatchTbName is read in batches and the others in full. Later calls read only the
                // batch sheet.
                if (param.IsFirst)
                {
                    dataTable = BuildTable(view, param.ColNameIndex);
                    if (tbName.EndsWith(param.BatchTbName))
                    {
                        isBatchTb = true;
                        isFoundSheet = true;

                        #region 引入单据数量限制
                        if (param.MaxImportCount > 0)
                        {
                            // 统计第一列中不同的单据编号，超过最大引入数量时抛出异常
                            int lastRow = view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
                            HashSet<string> bills = new HashSet<string>();
                            // Counting covers all rows, including the header rows, whose column-0
                            // values are allowed for by subtracting 2. Example: a limit of 100
                            // with two header values and 101 distinct bill numbers gives 103 - 2 =
                            // 101 > 100, so KDException is thrown.
                            for (int row = 0; row <= lastRow; row++)
                            {
                                var bill = ObjectUtils.GetString(view.GetValue(row, 0));
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bill) && !bills.Contains(bill))
                                {
                                    bills.Add(bill);
                                }
                            }
                            // 去掉列名行
                            if ((bills.Count - 2) > param.MaxImportCount)
                            {
                                throw new KDException("###", string.Format(ResManager.LoadKDString("为了保障您的业务顺畅，系统对引入数据量进行了限流。您当前引入的单据量已超过最大数据量{0}的限制，建议您分批引入。", "0022863030048233", SubSystemType.BOS), param.MaxImportCount));
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    if (!tbName.EndsWith(param.BatchTbName)) continue;
                    dataTable = BuildTable(view, param.ColNameIndex);
                    isBatchTb = true;
                }
                if (dataTable != null)
                {
                    if (isBatchTb)
                    {
                        BatchFillData(param, dataTable, view);
                    }
                    else
                    {
                        FillData(dataTable, view, param.DataStartIndex);
                    }
                    dsResult.Tables.Add(dataTable);
                }
            }

            // IsContinue becomes false on the first call when no batch sheet was found. IsFirst is
            // cleared so the next call reuses the loaded spread.
            if (param.IsFirst && !isFoundSheet)
            {
                param.IsContinue = false; //表示根本就没有数据
            }
            param.IsFirst = false;

            return dsResult;
        }
        /// <summary>
        /// 分批填充数据
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dataTable"></param>
        /// <param name="view"></param>
        private void BatchFillData(ImportBatchParameter param,
                                   DataTable dataTable, SheetView view)
        {
            int rowCount = view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            int columnCount = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
            int endIndex = 0;
            // When the remaining rows fit in one batch, this is the last batch: IsContinue goes
            // false and every row to the end is taken.
            if ((rowCount - param.BatchDataStartIndex) <= param.BatchCount)
            {
                param.IsContinue = false;
                endIndex = rowCount;
            }
            else
            {
                endIndex = param.BatchDataStartIndex + param.BatchCount - 1;
            }
            // singleNo holds the last non-blank bill number inside the batch range; str holds the
            // current row's column-0 text.
            string singleNo = string.Empty;//只取单据编号，第1列
            string str = string.Empty;
            for (int row = param.BatchDataStartIndex; row <= rowCount; row++)
            {
                DataRow itemRow = dataTable.NewRow();
                for (int col = 0; col <= columnCount; col++)
                {
                    object value = view.GetValue(row, col);
                    itemRow[col] = value;
                    if (param.IsContinue)
                    {
                        if (col == 0)//判断第1列
                        {
                            string tmp = ObjectUtils.Object2String(value);
                            str = tmp;
                            if ((row <= endIndex) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmp))//在batch之内记录单据编号
                            {
                                singleNo = tmp;
                            }
                        }
                    }
                }

                // A fully blank row ends the whole import, not just this batch.
                bool b1 = itemRow.ItemArray.All
                    (p => (p == null || string.IsNullOrWhiteSpace(p.ToString())));
                if (b1)
                {
                    //遇到空行则停止
                    param.IsContinue = false;
                    return;
                }
                if (param.IsContinue && (row > endIndex))//超出了单批范围
                {
                    // A row beyond the end with a blank column 0 is taken without moving the start
                    // index.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))//将无单据编号行的引入
                    {
                        dataTable.Rows.Add(itemRow);
                        // Reaching the last row while still taking rows ends batching.
                        if (row == rowCount)
                        {
                            param.IsContinue = false;
                        }
                        continue;
                    }
                    if (StringUtils.EqualsIgnoreCase(str, singleNo))
                    {
                        param.BatchDataStartIndex = row + 1;
                        dataTable.Rows.Add(itemRow);
                        if (row == rowCount)
                        {
                            param.IsContinue = false;//避免无限循环
                        }
                        continue;
                    }
                    else if (!StringUtils.EqualsIgnoreCase(str, singleNo))
                    {
                        //不是原来的单据编号才行
                        param.BatchDataStartIndex = row;
                        break;
                    }
                }
                else //未超出范围这下面添加的行都是要返回的
                {
                    dataTable.Rows.Add(itemRow);
                }
            }
        }

        /// <summary>
        /// Looser than BuildTable: a sheet needs only a last data row index of 1 or more and any
        /// data column. Duplicate header names still throw KDException.
        /// </summary>
        private DataTable BuildDataTable(SheetView view, int colNameIndex)
        {
            DataTable dataTable = new DataTable();
            dataTable.TableName = SheetNameToTableName(view.SheetName);

            int lastRow = view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
            int lastCol = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);

            if ((lastRow < 1) || (lastCol < 0))
            {
                return null;
            }

            for (int col = 0; col <= lastCol; col++)
            {
                if (colNameIndex == -1)
                {
                    dataTable.Columns.Add();
                }
                else
                {
                    string colName = Convert.ToString(view.GetValue(colNameIndex, col));
                    if (dataTable.Columns.Contains(colName))
                    {
                        throw new KDException("BuildTable", string.Format(ResManager.LoadKDString("名为“{0}”的列已属于名为“{1}”的 DataTable。", "0022863000003981", SubSystemType.BOS), colName, dataTable.TableName));
                    }
                    dataTable.Columns.Add(colName);
                }
            }

            return dataTable;
        }

        #endregion

    }
}
