/*
 * Exports the rows of a cross report's data table to an XLSX file as a background task.
 * ExecuteExport resets the header map and starts ExportCrossRptDetail asynchronously. That method
 * checks row limits, then the Excel builder takes the header from GetExcelHeader and the rows from
 * GetCrossReportData. GetExcelHeader fills _headerFields with the columns to export and their
 * fields, and GetCrossReportData writes exactly those columns, using each field to decide on
 * numeric cell styling. Column captions come from the report's setting fields, which are loaded
 * once into _settingFields.
 */
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.CrossReport;
using Kingdee.BOS.Core.Report.PivotReport;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Excel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ExportCrossReportDetail : AbstractExport
    {
        /// <summary>
        /// Lazily filled union of the pivot setting's row title, column title, aggregate and
        /// selected fields, reused for every header lookup.
        /// </summary>
        private List<SettingField> _settingFields;
        /// <summary>
        /// Maps each exported column name, case-insensitively, to its field. A null field marks the
        /// identity column and gets no numeric styling.
        /// </summary>
        private Dictionary<string, Field> _headerFields;

        public override IFormOperation GetNewInstance()
        {
            return new ExportCrossReportDetail();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // Any other kind of view gets a null result and nothing is exported.
            if (!(View is ICrossReportView))
            {
                // 只支持交叉表报表
                return null;
            }
            return base.ExecuteOperation();
        }

        protected override IOperationResult ExecuteExport()
        {
            // Starts empty on each export so that columns from an earlier run never reach the new
            // file.
            _headerFields = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);
            this.AsyncExport(new Action(this.ExportCrossRptDetail), ResManager.LoadKDString("引出透视表明细数据", "00215177000008196"));
            return null;
        }

        protected override bool BeforeExecuteExportCheck()
        {
            // Only XLSX passes; any other file type shows an error and returns true.
            if (this._fileType != SaveFileType.XLSX)
            {

                View.ShowErrMessage(ResManager.LoadKDString("此操作暂不支持Excel97-2003(.xls)格式", "00215177000007274"));
                return true;
            }
            return false;
        }

        private void ExportCrossRptDetail()
        {
            var crossReportView = View as ICrossReportView;
            if (crossReportView == null)
            {
                return;
            }

            var dt = crossReportView.Model.DataSource;
            var rowCount = dt.Rows.Count;
            // Stops without exporting when any of the row-count or memory-usage checks returns
            // true.
            if (CheckMaxExportCount(View, rowCount) || CheckExcelMaxRowCount(rowCount) || CheckIsOverLimitMemoryUsage(rowCount))
            {
                return;
            }

            ImportExportUtils.ExecuteExportExcelTask(this.View, "引出透视表明细数据", rowCount, exportBreak =>
            {
                //引出前业务对象可以插入自定义的表头信息
                List<ExportExcelTitle> titles = new List<ExportExcelTitle>();
                this.FireBeforeExportTitle(ref titles);
                 
                var currentDownLoadFilePathList = new List<string> { FilePath };

                BuildResult buildResult;
                // SetHeader runs before Build, which matters because GetCrossReportData needs the
                // _headerFields filled by GetExcelHeader. The builder is disposed before the file
                // is downloaded or deleted.
                using (var excelBuilder = ExcelBuilder2.GetNewInstance(base.FileNameWithSuffix))
                {
                    excelBuilder.OutputDiretory = _directioy;
                    excelBuilder.SetHeader(this.GetExcelHeader());
                    buildResult = excelBuilder.Build(GetCrossReportData);
                }

                // On failure the file at FilePath is deleted instead of downloaded.
                if (buildResult.Success)
                {
                    this.DownLoadFile(this.OutServicePath);
                }
                else
                {
                    this.DeleteFiles(currentDownLoadFilePathList);
                }

                return new ExportResult { Success = buildResult.Success, Message = buildResult.Message };
            });
        }

        /// <summary>
        /// Returns every data-table row in one batch (HasNext false). Cells follow the enumeration
        /// order of _headerFields, which has to match the header order built in GetExcelHeader.
        /// </summary>
        private GetRowsResult2 GetCrossReportData()
        {
            if (null == this._headerFields)
            {
                this._headerFields = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);
            }

            DataTable crossRptDt = ((ICrossReportView)this.View).Model.DataSource;
            int headerCount = this._headerFields.Count;
            var rowList = new List<IExcelRow2>();
            
            // 生成数据行
            foreach (DataRow dr in crossRptDt.Rows)
            {
                int colIndex = 0;
                var row = new ExcelRow2(headerCount);
                foreach (KeyValuePair<string, Field> pair in this._headerFields)
                {
                    string key = pair.Key;
                    // Null, empty or whitespace values become an empty string.
                    string cellValue = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr[key]) ? string.Empty : dr[key].ToString();
                    Field field = pair.Value;
                    // The numeric style is computed from each cell's text, so it is set per cell
                    // rather than per column.
                    if (null != field && IsNumberHeader(field))
                    {
                        CellStyle cellStyle = GetNumericCellStyle(cellValue);
                        row.SetCellStyle(colIndex, cellStyle);
                    }

                    row[colIndex] = cellValue;
                    colIndex++;
                }

                rowList.Add((IExcelRow2)row);
            }
            // 返回可输出的数据
            return new GetRowsResult2
            {
                HasNext = false,
                Rows = rowList
            };
        }

        /// <summary>
        /// Builds a single header row. The identity column is kept under its raw name with no
        /// field. Any other column is kept only if a setting field has that key, so columns with
        /// blank names or no matching setting field are left out of both the header and the data.
        /// </summary>
        private ExcelHeader2 GetExcelHeader()
        {
            ICrossReportModel crossRptModel = ((ICrossReportView)this.View).Model;
            string identityFieldName = crossRptModel.ReportProperty.IdentityFieldName;
            DataTable crossRptDt = crossRptModel.DataSource;
            List<string> headerList = new List<string>();
            if (null == this._headerFields)
            {
                this._headerFields = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);
            }

            for (int i = 0; i < crossRptDt.Columns.Count; i++)
            {
                string crossRptColName = crossRptDt.Columns[i].ColumnName;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(crossRptColName))
                {
                    continue;
                }

                if (crossRptColName.EqualsIgnoreCase(identityFieldName))
                {
                    this._headerFields[crossRptColName] = (Field)null;
                    headerList.Add(crossRptColName);
                }
                else
                {
                    string text;
                    Field field;
                    if (this.TryGetHeaderName(crossRptColName, out text, out field))
                    {
                        this._headerFields[crossRptColName] = field;
                        // An ampersand after the first character turns the caption into a
                        // bracketed form, so "A&B" becomes "(A)B"; a leading ampersand is left
                        // alone.
                        if (text.IndexOf("&") > 0)
                        {
                            text = "(" + text.Replace("&", ")");
                        }

                        headerList.Add(text);
                    }
                }
            }
            int headerCount = headerList.Count;

            ExcelHeader2 header = new ExcelHeader2(headerCount);
            ExcelRow2 row = new ExcelRow2(headerCount);
            for (int j = 0; j < headerList.Count; j++)
            {
                row[j] = headerList[j];
            }

            header.Rows.Add(row); 
            
            return header;
        }

        /// <summary>
        /// Takes the first setting field whose FieldKey matches, ignoring case. On a miss it
        /// returns the column name and a null field, and GetExcelHeader then drops the column.
        /// </summary>
        private bool TryGetHeaderName(string colName, out string headerName, out Field field)
        {
            this.GetSettingFields();
            SettingField settingField = this._settingFields.FirstOrDefault(f => f.FieldKey.EqualsIgnoreCase(colName));

            if (settingField != null)
            {
                headerName = settingField.Caption;
                field = settingField.Field;
                return true;
            }
            else
            {
                headerName = colName;
                field = null;
                return false;
            }
        }

        /// <summary>
        /// True only for a fixed set of nine field type codes.
        /// </summary>
        private bool IsNumberHeader(Field field)
        {
            if (field.FieldType == 48 || field.FieldType == 52 || field.FieldType == 56 || field.FieldType == 60 || field.FieldType == 62 || field.FieldType == 106 || field.FieldType == 108 || field.FieldType == 122 || field.FieldType == 127)
            {
                return true;
            }
            return false;
        }

        private void GetSettingFields()
        {
            if (null == this._settingFields)
            {
                PivotReportSettingInfo settingInfo = ((ICrossReportView)this.View).Model.SettingInfo;
                // Union removes duplicate entries across the four lists before caching.
                this._settingFields = settingInfo.RowTitleFields.Union(settingInfo.ColTitleFields).Union(settingInfo.AggregateFields).Union(settingInfo.SelectedFields).ToList();
            }
        }
    }
}
