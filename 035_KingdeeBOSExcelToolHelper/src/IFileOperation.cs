using Kingdee.BOS.Core.List;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Kingdee.BOS.ExcelToolHelper
{
    /// <summary>
    /// 保存到的文件类型
    /// </summary>
    public enum ExcelSaveFileType
    {
        /// <summary>
        /// XLSX
        /// </summary>
        XLSX,

        /// <summary>
        /// XLS
        /// </summary>
        XLS,

        /// <summary>
        /// PDF
        /// </summary>
        PDF
    }

    /// <summary>
    /// Contract for writing tables and data sets to a workbook and reading sheets back.
    /// Implementations are expected to be used in order: BeginExport, then one or more fill or
    /// export calls, then EndExport to save; writes made after EndExport are not covered by this
    /// contract.
    /// </summary>
    interface IFileOperation
    {

        /// <summary>
        /// 写入文件前先格式化
        /// </summary>
        bool BeginExport();

        /// <summary>
        /// Writes the given names as one header row at rowIndex, which defaults to the first row,
        /// one name per column in list order.
        /// </summary>
        void FillColumnName(List<string> columnNames, int rowIndex = 0);

        /// <summary>
        /// 将用户手写的列名列表写入到文件
        /// </summary>
        /// <param name="listHeaders">用户手写的列名列表</param>
        void ExportToFile(List<ListHeader> listHeaders, DataTable dataTable, string message = null);

        /// <summary>
        /// 将DataTable数据写入到文件
        /// </summary>
        /// <param name="dataTable">数据源</param>
        /// <param name="message">保存文件时传入的参数</param>
        void ExportToFile(DataTable dataTable, string message = null, int startRow = 0);

        /// <summary>
        /// 将DataSet数据写入到文件
        /// </summary>
        /// <param name="dataSet">数据源</param>
        void ExportToFile(DataSet dataSet, string message = null);

        /// <summary>
        /// Same as the other DataSet export, with isautofillcolor choosing whether cells are
        /// coloured automatically; message is passed through to the save step.
        /// </summary>
        void ExportToFile(DataSet dataSet, bool isautofillcolor,string message = null);

        /// <summary>
        /// 将Table数据集导出到EXCEL
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <param name="isColumnNameShown">是否第一行显示列名</param>
        /// <param name="startRow">起始行</param>
        /// <param name="startCol">起始列</param>
        void TableToExcel(DataTable dt, bool isColumnNameShown, int startRow, int startCol);

        /// <summary>
        /// 将DataSet数据集写入到EXCEL
        /// </summary>
        /// <param name="ds">DataSet数据集</param>
        /// <param name="isColumnNameShown">是否第一行显示列名</param>
        void DateSetToExcel(DataSet ds, bool isColumnNameShown);

        /// <summary>
        /// 读取表头到内存
        /// </summary>
        /// <param name="filePath">文件保存路径</param>
        /// <param name="dataStartIndex">数据开始行索引（实际行）</param>
        /// <param name="colNameIndex">列名索引行</param>
        /// <returns>添加了列名的DataSet</returns>
        DataSet ReadFromFile(string filePath, int dataStartIndex, int colNameIndex = -1);

        /// <summary>
        /// 从 Stream(流) 中读取数据
        /// </summary>
        /// <param name="stream">流</param>
        /// <param name="dataStartIndex">数据开始索引</param>
        /// <param name="colNameIndex">列名索引</param>
        /// <returns>添加了列名的DataSet</returns>
        DataSet ReadFromFile(Stream stream, int dataStartIndex, int colNameIndex = -1);

        /// <summary>
        /// 读取表头
        /// </summary>
        /// <param name="filePath">文件保存路径</param>
        /// <param name="dataStartIndex">数据开始行索引</param>
        /// <param name="colNameIndex">列名索引行</param>
        /// <returns>添加了列名的DataSet</returns>
        DataSet ReadDataFromFile(string filePath, int dataStartIndex, int colNameIndex = -1);

        /// <summary>
        /// 自定义读取数据
        /// </summary>
        DataSet ReadFromFileCustom(string filePath, int dataStartIndex, int colStartIndex);

        /// <summary>
        /// 写入文件后保存
        /// </summary>
        /// <param name="filePath">保存文件的路径</param>
        /// <param name="type">保存的文件类型</param>
        void EndExport(string filePath, ExcelSaveFileType type);

        /// <summary>
        /// 对外提供的下载文件方法
        /// </summary>
        void DownLoadFile(string url);
    }
}
