/*
 * Wraps a single ExcelHelper and forwards Excel export, import, template filling and file saving
 * to it, so callers work through one object. Every instance method passes its arguments straight
 * through to the helper. The one extra step is that a failed import falls back to NPOIExcelHelper.
 * Because the helper is created once in the constructor and kept for the object's life, a sequence
 * of calls on one instance (begin export, add sheets, fill data, save) all act on the same helper
 * state. Dispose releases that helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.InputOutput;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.ExcelToolHelper;
using Kingdee.BOS.Excel;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceHelper.Excel
{
    /// <summary>
    /// Implements IDisposable so a using block can release the wrapped helper when a caller has
    /// finished with the export or import.
    /// </summary>
    public class ExcelOperation : IDisposable
    {
        /// <summary>
        /// This is the only state in the class. It is assigned in each constructor and never
        /// reassigned, so every forwarding call on one instance reaches the same helper.
        /// </summary>
        private ExcelHelper _excelHelper;

        /// <summary>
        /// There are three constructors (from a form view, from business metadata, or with no
        /// context), and each simply chooses which ExcelHelper constructor builds the shared
        /// helper.
        /// </summary>
        public ExcelOperation(IDynamicFormView view)
        {
            _excelHelper = new ExcelHelper(view);
        }

        public ExcelOperation(BusinessInfo businessInfo)
        {
            _excelHelper = new ExcelHelper(businessInfo);
        }

        public ExcelOperation()
        {
            _excelHelper = new ExcelHelper();
        }

        /// <summary>
        /// Returns the helper's result unchanged; this wrapper adds no checks of its own.
        /// </summary>
        public bool BeginExport()
        {
            return _excelHelper.BeginExport();
        }

        public void AddSheet(string sheetName)
        {
            _excelHelper.AddSheet(sheetName);
        }

        /// <summary>
        /// Takes list-style headers, unlike the ExcelField overloads below, and forwards them to
        /// the helper's own ExportToFile.
        /// </summary>
        public void ExportToFile(List<ListHeader> listHeaders, DataTable dataTable, string message = null)
        {
            _excelHelper.ExportToFile(listHeaders, dataTable, message);
        }

        public void ExportToExcel(List<ExcelField> listHeaders, DataTable dataTable, bool isNeedBorder = true, string message = null)
        {
            _excelHelper.ExportToExcel(listHeaders, dataTable, isNeedBorder, message);
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="listHeaders">表头支持合并列。如果表头内容为null或者""，则不显示这个表头。</param>
        /// <param name="dataTable">数据</param>
        /// <param name="message">提示信息</param>
        public void ExportToFile(List<ExcelField> listHeaders, DataTable dataTable, string message = null)
        {
            // Passes false for isNeedBorder, so this overload writes without borders while a
            // direct ExportToExcel call defaults to true.
            ExportToExcel(listHeaders, dataTable, false, message);
        }

        public void ExportFileWithoutPlugIn(List<ExcelField> listHeaders, DataTable dataTable, string message = null)
        {
            // Calls the helper's Export rather than ExportToFile, with no border and a trailing
            // false argument; the DataSet variant below does the same.
            _excelHelper.Export(listHeaders, dataTable, false, message, false);
        }

        public void FillColumnName(List<string> columnNames, int rowIndex = 0)
        {
            _excelHelper.FillColumnName(columnNames, rowIndex);
        }

        /// <summary>
        /// 根据指定行写入列字段名称
        /// </summary>
        /// <param name="columnNames">列字段</param>
        /// <param name="rowIndex">指定行</param>
        public void FillColumnName(List<ExcelField> columnNames, int rowIndex = 0)
        {
            _excelHelper.FillColumnName(columnNames, rowIndex);
        }

        public void FillMergeHeaders(List<ExcelField> columnNames, int rowIndex = 0)
        {
            _excelHelper.FillMergeHeaders(columnNames, rowIndex);
        }

        /// <summary>
        /// startRow defaults to 0 and is handed to the helper as given.
        /// </summary>
        public void ExportToFile(DataTable dataTable, string message = null, int startRow = 0)
        {
            _excelHelper.ExportToFile(dataTable, message, startRow);
        }

        public void ExportToFile(DataSet dataSet, string message = null)
        {
            _excelHelper.ExportToFile(dataSet, message);
        }

        public void ExportToFile(DataSet dataSet, bool isautofillcolor, string message = null)
        {
            _excelHelper.ExportToFile(dataSet, isautofillcolor, message);
        }

        public void ExportFileWithoutPlugIn(DataSet dataSet, bool isautofillcolor, string message = null)
        {
            _excelHelper.Export(dataSet, isautofillcolor, message, false);
        }

        public DataSet ReadFromFileCustom(string filePath, int dataStartIndex, int colStartIndex)
        {
            return _excelHelper.ReadFromFileCustom(filePath, dataStartIndex, colStartIndex);
        }

        /// <summary>
        /// A colNameIndex of -1 is the default and is forwarded unchanged; any meaning it has is
        /// decided by the helper.
        /// </summary>
        public DataSet ReadFromFile(string filePath, int dataStartIndex, int colNameIndex = -1)
        {
            return _excelHelper.ReadFromFile(filePath, dataStartIndex, colNameIndex);
        }

        /// <summary>
        /// 读取文件数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dataStartIndex"></param>
        /// <param name="colNameIndex"></param>
        /// <returns></returns>
        public DataSet ReadDataFromFile(string filePath, int dataStartIndex, int colNameIndex = -1)
        {
            return _excelHelper.ReadDataFromFile(filePath, dataStartIndex, colNameIndex);
        }

        /// <summary>
        /// 单据体插件的导入数据预备时，如果列名有误，例如中文，会导致数据在子程序中的分录没有数据,此方法用于导入时用
        /// </summary>
        /// <param name="excelFields"></param>
        /// <param name="filePath"></param>
        /// <param name="dataStartIndex"></param>
        /// <param name="colNameIndex"></param>
        /// <returns></returns>
        public DataSet ReadFromFile(List<ExcelField> excelFields, string filePath, int dataStartIndex, int colNameIndex = -1)
        {
            return _excelHelper.ReadFromFile(excelFields, filePath, dataStartIndex, colNameIndex);
        }

        public DataSet ReadFromFile(System.IO.Stream stream, int dataStartIndex, int colNameIndex = -1)
        {
            return _excelHelper.ReadFromFile(stream, dataStartIndex, colNameIndex);
        }

        /// <summary>
        /// 读取导入文件的数据
        /// </summary>
        /// <param name="iParameter"></param>
        /// <returns></returns>
        public DataSet ReadFromFile(ImportBatchParameter iParameter)
        {
            // Any exception from the primary reader is caught here, not only file-format errors.
            try
            {
                return _excelHelper.ReadFromFile(iParameter);
            }
            catch (Exception ex)
            {
                // The first failure is logged with its message and exception object before the
                // fallback runs. If NPOIExcelHelper also throws, that second exception reaches the
                // caller, and the first one is kept only in the log.
                Logger.Error("BOS", string.Format("ExcelHelper ReadFromFile: {0}", ex.Message), ex);
                // 用新方式读取文件异常，则尝试用旧的方式读取文件
                return NPOIExcelHelper.ReadFromFile(iParameter);
            }
        }

        public void EndExport(string filePath, SaveFileType type)
        {
            // The public SaveFileType is converted to the helper's ExcelSaveFileType before
            // saving, so callers never deal with the helper's enum.
            _excelHelper.EndExport(filePath, ConvertFileType(type));
        }

        public void TableToExcel(DataTable dt, bool isColumnNameShown, int startRow, int startCol)
        {
            _excelHelper.TableToExcel(dt, isColumnNameShown, startRow, startCol);
        }

        /// <summary>
        /// Keeps the DateSet spelling and forwards to the helper method of the same name. The
        /// DataSetToExcel overloads below also take list headers.
        /// </summary>
        public void DateSetToExcel(DataSet ds, bool isColumnNameShown)
        {
            _excelHelper.DateSetToExcel(ds, isColumnNameShown);
        }

        public void DataSetToExcel(DataSet ds, bool isColumnNameShown, List<ListHeader> listHeaders)
        {
            _excelHelper.DataSetToExcel(ds, isColumnNameShown, listHeaders);
        }

        public void DataSetToExcel(DataSet ds, bool isColumnNameShown, List<List<ListHeader>> listHeaders)
        {
            _excelHelper.DataSetToExcel(ds, isColumnNameShown, listHeaders);
        }

        public void DownLoadFile(string url)
        {
            _excelHelper.DownLoadFile(url);
        }

        /// <summary>
        /// Only PDF and XLS are matched explicitly. For example, SaveFileType.XLS becomes
        /// ExcelSaveFileType.XLS, while XLSX or any other value reaches the final return.
        /// </summary>
        private ExcelSaveFileType ConvertFileType(SaveFileType type)
        {
            if (type == SaveFileType.PDF)
                return ExcelSaveFileType.PDF;
            if (type == SaveFileType.XLS)
                return ExcelSaveFileType.XLS;
            // This is the default for every type not matched above, so unrecognised save types are
            // written as XLSX.
            return ExcelSaveFileType.XLSX;
        }

        /// <summary>
        /// 导出自定义模板的Excel文件,填充指定起始行
        /// </summary>
        /// <param name="data"></param>
        /// <param name="srcFielPath"></param>
        /// <param name="sheetName"></param>
        /// <param name="isWrittenColumnName"></param>
        /// <param name="newFilePath"></param>
        public void DataTableToExcelTemplate(DataTable data, string srcFielPath, string sheetName,
            bool isWrittenColumnName, string newFilePath, int startRowIndex = 0)
        {
            // startRowIndex defaults to 0 and is passed on together with the template path, sheet
            // name and output path.
            _excelHelper.DataTableToExcelTemplate(data, srcFielPath, sheetName, isWrittenColumnName, newFilePath, startRowIndex);
        }

        /// <summary>
        /// 获取颜色
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static Color String2Color(string v)
        {
            return ExcelHelper.String2Color(v);
        }

        /// <summary>
        /// 获取RBG颜色
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static Color RGBString2Color(string v)
        {
            return ExcelHelper.RGBString2Color(v);
        }

        public void Dispose()
        {
            // Releases only the wrapped helper. The field is not cleared, so later calls on this
            // object still reach the disposed helper.
            _excelHelper.Dispose();
        }
    }
}
