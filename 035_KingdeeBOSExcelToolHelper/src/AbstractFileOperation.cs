/*
 * Gives the Excel import and export helpers a common base that implements IFileOperation, leaving
 * every operation abstract except one convenience overload. Exports are framed by BeginExport and
 * EndExport, which takes the target path and ExcelSaveFileType, with ExportToFile, TableToExcel or
 * DataSetToExcel in between. Reading goes through the ReadFromFile family, which returns a
 * DataSet. The protected isFirstExport flag is the only state shared with subclasses, and they
 * maintain it themselves.
 */
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Kingdee.BOS.ExcelToolHelper
{
    /// <summary>
    /// 文件导入导出操作的基类：IFileOperation的各方法，以及按字段列表读取、按多级表头写入DataSet
    /// </summary>
    public abstract class AbstractFileOperation : IFileOperation
    {
        /// <summary>
        /// 是否首次写入（BeginExport、EndExport时重置）
        /// </summary>
        protected bool isFirstExport;

        public abstract bool BeginExport();

        public abstract void FillColumnName(List<string> columnNames, int rowIndex = 0);

        public abstract void ExportToFile(List<ListHeader> listHeaders, DataTable dataTable, string message = null);

        public abstract void ExportToFile(DataTable dataTable, string message = null, int startRow = 0);

        public abstract void ExportToFile(DataSet dataSet, string message = null);

        public abstract void ExportToFile(DataSet dataSet, bool isautofillcolor, string message = null);

        /// <summary>
        /// startRow and startCol give the top-left cell where the table goes; the two-argument
        /// overload below passes 0, 0.
        /// </summary>
        public abstract void TableToExcel(DataTable dt, bool isColumnNameShown, int startRow, int startCol);

        /// <summary>
        /// Writes the table at the top left of the current sheet (row 0, column 0).
        /// </summary>
        public void TableToExcel(DataTable dt, bool isColumnNameShown)
        {
            // Forwarding to the abstract four-argument overload means subclasses implement
            // placement only once, so any change to placement belongs there.
            this.TableToExcel(dt, isColumnNameShown, 0, 0);
        }

        public abstract void DateSetToExcel(DataSet ds, bool isColumnNameShown);

        public abstract void DataSetToExcel(DataSet ds, bool isFieldNameShown, List<ListHeader> listHeaders);

        public abstract void DataSetToExcel(DataSet ds, bool isFieldNameShown, List<List<ListHeader>> listHeaders);

        /// <summary>
        /// In every read overload, colNameIndex falls back to -1 when the caller names no
        /// column-name row. dataStartIndex has no default and must always be given.
        /// </summary>
        public abstract DataSet ReadFromFile(string filePath, int dataStartIndex, int colNameIndex = -1);

        public abstract DataSet ReadFromFile(List<ExcelField> excelFields, string filePath, int dataStartIndex, int colNameIndex = -1);

        public abstract DataSet ReadFromFile(Stream stream, int dataStartIndex, int colNameIndex = -1);

        public abstract DataSet ReadDataFromFile(string filePath, int dataStartIndex, int colNameIndex = -1);

        public abstract DataSet ReadFromFileCustom(string filePath, int dataStartIndex, int colStartIndex);

        /// <summary>
        /// The file format is chosen only here, when the export is saved.
        /// </summary>
        public abstract void EndExport(string filePath, ExcelSaveFileType type);

        public abstract void DownLoadFile(string url);
    }
}
