/*
 * Lets the user download an Excel template for a bill, then upload a filled workbook whose rows
 * are handed back to the opening form. Template columns come from the metadata of the form passed
 * in as "FormID". The import button starts disabled and is enabled only once the upload control
 * reports a file with an accepted extension, whose physical path is kept in _filePath. Importing
 * reads that file, optionally with the columns passed in as "ExcelField", and returns the data
 * with the chosen import type before closing.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.CostRelated
{
    /// <summary>
    /// 产品成本通用EXCEL外部引入
    /// </summary>
    [Description("产品成本通用EXCEL外部引入")]
    public class ExcelImport : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Set when an upload is accepted and read by ImportData; stays null until then.
        /// </summary>
        private string _filePath;
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            // Keys are compared in upper case; other buttons get only the base handling.
            switch (e.Key.ToUpperInvariant())
            {
                case "FIMPORTTEMPLATE":
                    DownImportFile();
                    break;
                case "FIMPORTDATA":
                    ImportData();
                    break;
            }
        }
        public override void CustomEvents(CustomEventsArgs e)
        {
            if (e.Key.ToUpperInvariant() == "FFILEUPDATE")
            {
                // Reset on every event from the upload control, before the event name is examined.
                this.View.GetControl("FFILEUPDATE").SetCustomPropertyValue("NeedCallback", true);
                this.View.GetControl("FFILEUPDATE").SetCustomPropertyValue("IsRequesting", false);

                if (e.EventName.ToUpperInvariant() == "FILECHANGED")
                {
                    var grid = KDObjectConverter.DeserializeObject<JSONObject>(e.EventArgs);
                    if (grid != null)
                    {
                        // NewValue lists the uploaded files; only the first entry's server file
                        // name is used.
                        var changeRows = new JSONArray(grid["NewValue"].ToString());
                        if (changeRows.Count > 0)
                        {
                            var fileName = (changeRows[0] as Dictionary<string, object>)["ServerFileName"].ToString();
                            // Throws on a wrong extension, which leaves _filePath and the button
                            // state unchanged.
                            this.CheckFile(fileName);
                            _filePath = GetFilePath(fileName);
                            this.View.StyleManager.SetEnabled("FIMPORTDATA", "uploadLock", true);
                        }
                        else
                        {
                            // An empty file list, as when the file is removed, disables import
                            // again.
                            this.View.StyleManager.SetEnabled("FIMPORTDATA", "uploadLock", false);
                        }
                    }
                }
                else if (e.EventName.ToUpperInvariant() == "STATECHANGED")
                {
                    var IsCompleted = KDObjectConverter.DeserializeObject<JSONObject>(e.EventArgs);

                    // Any upload state other than "2" disables the import button; "2" leaves it as
                    // it is.
                    if (IsCompleted["State"].ToString() != "2")
                    {
                        this.View.StyleManager.SetEnabled("FIMPORTDATA", "uploadLock", false);
                    }
                }
            }
        }
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Import stays disabled until an upload enables it under the same "uploadLock" key.
            this.View.StyleManager.SetEnabled("FIMPORTDATA", "uploadLock", false);
        }
        /// <summary>
        /// 下载模板文件
        /// </summary>
        protected virtual void DownImportFile()
        {
            var OpenParamFormId = View.OpenParameter.GetCustomParameter("FormID");
            if (OpenParamFormId == null || string.IsNullOrWhiteSpace(OpenParamFormId.ToString()))
            {
                this.View.ShowMessage(ResManager.LoadKDString("未指定单据标识，下载模板失败！", "003192000012415", SubSystemType.FIN));
                return;
            }
            // The entity list of the loaded metadata is sorted in place below.
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, OpenParamFormId.ToString(), true) as FormMetadata;
            List<Field> fieldInfo = new List<Field>();
            var entitys = meta.BusinessInfo.Entrys;
            //将单据体类型为普通单据体的排在前面
            entitys.Sort((a, b) =>
            {
                // Within one entity type, entities keep their Seq order; subtraction gives the
                // comparison sign.
                if (a.EntityType == b.EntityType)
                    return a.Seq - b.Seq;
                return a.EntityType - b.EntityType;
            });
            foreach (var item in entitys)
            {
                // From the header, only FISWW can become a column, and only if it passes the
                // template export check. Other entities contribute every named field that passes
                // it.
                if (item is HeadEntity)
                {
                    List<Field> opFields = item.Fields
                        .Where(o =>
                            !string.IsNullOrWhiteSpace(o.FieldName)
                            && o.FieldName == "FISWW"
                            && o.IsExportFieldTemplateControl())
                        .ToList();
                    if (opFields != null && opFields.Count > 0)
                    {
                        fieldInfo.AddRange(opFields);
                    }
                }
                else
                {
                    fieldInfo.AddRange(
                            item.Fields
                            .Where(o =>
                                !string.IsNullOrWhiteSpace(o.FieldName)
                                && o.IsExportFieldTemplateControl())
                            .ToList());
                }
            }

            if (fieldInfo.Count == 0)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("单据【{0}】不存在可引出的字段，下载模板失败！", "003192000012416", SubSystemType.FIN), OpenParamFormId.ToString()));
                return;
            }
            List<ExcelField> excelFields = new List<ExcelField>();
            ExcelField excelField;
            foreach (var item in fieldInfo)
            {
                excelField = new ExcelField();
                // Caption in the current user's language.
                excelField.Caption = item.Name.GetString(Context.UserLocale.LCID);
                if (item is BaseDataField)
                {
                    // Base data columns take the field name plus "_FNUMBER", so "FX" becomes
                    // "FX_FNUMBER".
                    excelField.FieldName = item.FieldName + "_FNUMBER";
                }
                else
                {
                    excelField.FieldName = item.FieldName;
                    if (excelField.FieldName == "FISWW")
                    {
                        // Appends the meaning of the 1 and 0 values to the FISWW header.
                        excelField.Caption += ResManager.LoadKDString("(1=是，0=否)", "003192000015628", SubSystemType.FIN);
                    }
                }
                excelFields.Add(excelField);
            }
            // For CA_BOMSET, a column for the BOM use organisation code is added after all
            // metadata columns.
            if (OpenParamFormId != null && OpenParamFormId.ToString() == "CA_BOMSET")
            {
                ExcelField excelField2 = new ExcelField();
                excelField2.FieldName = "FORGANIZATION_FNUMBER";
                excelField2.Caption = ResManager.LoadKDString("BOM使用组织编码", "003192000022060", SubSystemType.FIN);
                excelFields.Add(excelField2);
            }

            BaseFunction.DownLoadImportTemplateFile(this.View, OpenParamFormId.ToString(), excelFields);
        }

        private string GetFilePath(string serverFileName)
        {
            var dirName = "FileUpLoadServices\\UploadFiles";
            // Uploaded files are resolved by their server-side name under the upload service
            // folder.
            return PathUtils.GetPhysicalPath(dirName, serverFileName);
        }
        private void CheckFile(string fileName)
        {
            var lastStr = fileName.Split('.');
            // Only names with exactly one dot are checked: "a.csv" throws, "a.xlsx" and "a.XLS"
            // pass, and "a.b.csv" or a name without a dot passes unchecked.
            if (lastStr.Length == 2 && !StringUtils.EqualsIgnoreCase(lastStr[1], "xls") && !StringUtils.EqualsIgnoreCase(lastStr[1], "xlsx"))
                throw new KDBusinessException(ResManager.LoadKDString("文件上传", "003192000011356", SubSystemType.FIN), ResManager.LoadKDString("请选择正确的文件进行引入", "003192000011357", SubSystemType.FIN));
        }
        /// <summary>
        /// EXCEL导入
        /// </summary>
        private void ImportData()
        {
            try
            {
                ExcelOperation operation = new ExcelOperation(this.View);
                List<ExcelField> excelFields = GetExcelField();
                DataSet dsData = new DataSet();
                // With no ExcelField list, the file is read without field definitions; otherwise
                // the listed fields are used. The 2 and 0 arguments are the same in both calls.
                if (excelFields == null || excelFields.Count == 0)
                {
                    dsData = operation.ReadFromFile(_filePath, 2, 0);
                }
                else
                {
                    dsData = operation.ReadFromFile(excelFields, _filePath, 2, 0);
                }
                ExcelImportObject excelImportObject = new ExcelImportObject();
                excelImportObject.ImportData = dsData;
                // FAPPENDIMPORT's integer value, 0 when unset, is cast to ExcelImportType and sent
                // to the parent with the data.
                excelImportObject.ImportType = (ExcelImportType)this.View.Model.GetValue<int>("FAPPENDIMPORT", -1, 0);
                this.View.ReturnToParentWindow(excelImportObject);
                this.View.Close();
            }
            catch
            {
                // Any failure, including reading the file, becomes one generic import error; the
                // original exception is not passed on.
                throw new KDException(ResManager.LoadKDString("外部引入", "003192000012417", SubSystemType.FIN), ResManager.LoadKDString("引入错误，请检查引入模板及数据是否正确。", "003192000012418", SubSystemType.FIN));
            }
        }
        private List<ExcelField> GetExcelField()
        {
            List<ExcelField> excelFields = new List<ExcelField>();
            string customParameter = "";
            // Entries are split by ';', each "FieldName" or "FieldName:TypeName"; a missing
            // parameter becomes an empty string and so an empty list.
            customParameter = Convert.ToString(View.Model.OpenParameter.GetCustomParameter("ExcelField"));
            if ((customParameter ?? "") == "")
                return excelFields;
            string[] excelFieldList = customParameter.Split(';');
            foreach(string s in excelFieldList)
            {
                if ((s ?? "") == "")
                    continue;
                // "FQTY:System.Decimal;FNAME" gives FQTY typed as decimal and FNAME untyped.
                // Type.GetType yields null for a name it cannot resolve, text after a second colon
                // is ignored, and captions are always null.
                if(s.Split(':').Length < 2)
                {
                    excelFields.Add(new ExcelField() { Caption = null, FieldName = s.Split(':')[0] });
                }
                else
                {

                    excelFields.Add(new ExcelField() { Caption = null, FieldName = s.Split(':')[0], ColumnType = Type.GetType(s.Split(':')[1]) });
                }
            }
            return excelFields;
        }


    }
}
