/*
 * Builds an Excel template from an entry's fields, opens an import dialog with a link to it, and
 * then fills the entry's rows from the file the user picks. ExecuteOperation checks flow control,
 * writes the template under the temp path and hands its URL to DoImportDataIntoEntry. When the
 * dialog returns a JSON result, DoImport runs on a worker thread while a progress form is shown.
 * DoImport reads the sheet into a DataTable, creates the rows and sends each cell through
 * SetValue, which picks a per-field-type setter. Each setter writes through View.Model.SetValue,
 * and only when ValueEqual reports a change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Excel;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ImportEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new ImportEntry();
        }

        protected override bool ExecuteOperation()
        {

            // Stops before any file is written when the file server reports flow control;
            // CheckIsFlowControlled has already shown the message.
            if (CheckIsFlowControlled())
            {
                return false;
            }
            var entity = View.BusinessInfo.GetEntity(this.OperationObjectKey);
            DataSet ds = new DataSet();
            var dt = new DataTable("Sheet1");
            // Ordering by Tabindex makes the template's column order follow the entry's layout;
            // each column is keyed by the field key, which DoImport later matches against the
            // uploaded sheet.
            List<Field> fields = entity.Fields.OrderBy(p => p.Tabindex).ToList();
            foreach (Field fld in fields)
            {
                dt.Columns.Add(fld.Key);
            }
            // The template holds exactly two rows, the field keys and then the field display
            // names, so users see both identifiers under each column.
            DataRow colName = dt.NewRow();
            DataRow colValue = dt.NewRow();
            dt.Rows.Add(colName);
            dt.Rows.Add(colValue);

            foreach (Field fld in fields)
            {
                colName[fld.Key] = fld.Key;
                colValue[fld.Key] = fld.Name.ToString();
            }

            ds.Tables.Add(dt);
            // The file name is a localized prefix plus the current date and time with '-', '/' and
            // ':' removed, which keeps it valid as a file name and distinct per second.
            string fullFileName = ResManager.LoadKDString("分录引入模版", "002012030003370", SubSystemType.BOS) + DateTime.Now.ToShortDateString().Replace("-", "").Replace("/", "") + DateTime.Now.ToLongTimeString().Replace(":", "") + ".xlsx";

            string tempFileAbsolutePath = KeyConst.TEMPFILEPATH;

            // MapPath resolves against the current HTTP request, so this operation needs a live
            // web request context; the folder is created on first use.
            var path = System.Web.HttpContext.Current.Server.MapPath(tempFileAbsolutePath);
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            // The physical path is where NPOI writes the file, while the server-relative URL is
            // what the dialog receives so the client can download the template.
            string filePath = PathUtils.GetPhysicalPath(tempFileAbsolutePath, fullFileName);
            string urlPath = PathUtils.GetServerPath(tempFileAbsolutePath, fullFileName);
            NPOIExcelHelper.ExportExcelFile(ds, filePath);

            this.DoImportDataIntoEntry(this.OperationObjectKey, urlPath);
            return true;

        }

        /// <summary>
        /// Opens the import form in a new tab and passes the template URL as the TemplateFilePath
        /// custom parameter. The callback runs only when the form closes with return data.
        /// </summary>
        private void DoImportDataIntoEntry(string EntryKey, string templateFilePath)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "BOS_ImportDataIntoEntry";
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.Resizable = false;
            param.CustomParams.Add("TemplateFilePath", templateFilePath);
            this.View.ShowForm(param, (result) =>
            {
                if (result.ReturnData != null)
                {
                    //show process bar form
                    var progressFormParameter = ViewUtils.ShowProcessForm(this.View, (r1) => { }, ResManager.LoadKDString("正在引入分录", "002012030031971", SubSystemType.BOS));

                    var jsonObject = result.ReturnData as JSONObject;
                    if (jsonObject == null)
                    {
                        return;
                    }

                    // The dialog's JSON supplies the uploaded file path, whether rows are appended
                    // instead of replacing existing ones, and which Excel reader to use.
                    string filePath = jsonObject.GetString("filePath");
                    bool appendOnly = jsonObject.GetBool("appendOnly");
                    bool isNpoiType = jsonObject.GetBool("NPOIType");
                    // The import runs as a queued background task so the UI can keep polling the
                    // progress form while rows are created.
                    MainWorker.QuequeTask(this.View.Context, () =>
                     {
                         try
                         {
                             DoImport(EntryKey, filePath, appendOnly, isNpoiType);
                             // Setting ProcessRateValue to 100 in both the success and failure
                             // paths lets the progress form finish whichever way the import ends.
                             this.View.Session["ProcessRateValue"] = 100;
                         }
                         catch (Exception ex)
                         {
                             // On failure the stack trace is shown on the parent view, and the
                             // progress form is closed and pushed to the client before rethrowing.
                             // The rethrow makes the completion callback see a failed result and
                             // log it.
                             this.View.Session["ProcessRateValue"] = 100;
                             this.View.ParentFormView.ShowErrMessage(
                                 ex.StackTrace, ResManager.LoadKDString("执行引入分录操作", "002012030031972", SubSystemType.BOS), MessageBoxType.Error);

                             DynamicFormShowParameter showParameter = progressFormParameter;
                             var thisform = this.View.GetView(showParameter.PageId);
                             if (thisform != null)
                             {
                                 thisform.Close();
                                 this.View.SendDynamicFormAction(thisform);
                             }

                             throw;
                         }
                     }, (ar) =>
                     {
                         if (!ar.Success && ar.Exception != null)
                         {
                             Logger.Error("ImportEntry", "执行引入分录操作出错。", ar.Exception);
                         }
                     }

                    );
                }
            });
        }

        /// <summary>
        /// Fills the entry identified by key from the file. Without append, existing rows are
        /// cleared first. With append, new rows start after the current count. Row 0 of the read
        /// table is skipped, and each later row becomes one entry row.
        /// </summary>
        private void DoImport(string key, string filepath, bool isAppendOnly, bool isNopiType)
        {
            DataTable dt = this.InitExcelFile(filepath, isNopiType);

            //处理数据
            var entity = (EntryEntity)View.Model.BusinessInfo.GetEntity(key);

            int rowIndexInParent = -1;
            // A sub-entry needs a selected parent row; when the parent entity has no current row
            // (-1), an error is shown and nothing is imported.
            if (entity is SubEntryEntity)
            {
                rowIndexInParent = View.Model.GetEntryCurrentRowIndex((entity as SubEntryEntity).ParentEntityKey);
                if (rowIndexInParent == -1)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("子单据体所属的父单据体没有数据，无法添加行!", "002012030003361", SubSystemType.BOS));
                    return;
                }
            }
            var datas = View.Model.GetEntityDataObject(entity);

            int startPos = 0;
            if (!isAppendOnly)
            {
                View.Model.GetEntityDataObject(entity).Clear();//清空原数据
                datas.Clear();//清空原数据
            }
            else
            {
                startPos = datas.Count;
            }
            IOperationResult result = null;
            // Only fields that appear as columns in the file and pass IsImportFieldControl are
            // written. They are ordered by Tabindex so values are set in layout order, which
            // matters when setting one field triggers changes in another.
            var fields = entity.Fields.Where(fld => dt.Columns.Contains(fld.Key) && fld.IsImportFieldControl()).OrderBy(p => p.Tabindex).ToList();

            // The count excludes the skipped first row. For a table of 4 rows with 5 existing rows
            // in append mode, 3 rows are created, startPos is 5, and indexes 1..3 map to rows 5, 6
            // and 7.
            int i = dt.Rows.Count - 1;

            View.Model.BatchCreateNewEntryRow(OperationObjectKey, i);
            for (int index = 1; index < dt.Rows.Count; index++)
            {
                int dataRowIndex = startPos + index - 1;

                DataRow row = dt.Rows[index];
                // The current row is moved to each target row before setting values, so per-row
                // logic in the model acts on the row being filled.
                View.Model.SetEntryCurrentRowIndex(OperationObjectKey, dataRowIndex);

                DynamicObject entityData = View.Model.GetEntityDataObject(entity, dataRowIndex);

                foreach (var field in fields)
                {
                    var value = row[field.Key];
                    // Empty cells are skipped, so in append mode the new row keeps its defaults
                    // and in replace mode the field stays as created.
                    if (value is DBNull)
                    {
                        continue;
                    }
                    // Date-typed fields go through GetExcelDate first, because Excel can deliver
                    // dates as OLE Automation day numbers rather than date text.
                    if (field.DynamicProperty.PropertyType.IsAssignableFrom(typeof(DateTime)) ||
                        field.DynamicProperty.PropertyType.IsAssignableFrom(typeof(DateTime?)))
                    {
                        value = GetExcelDate(value);
                    }
                    this.SetValue(field, entityData, dataRowIndex, value.ToString(), ref result);
                }
            }
            // Focuses the last row of the entry and refreshes only this entity's grid.
            int totalrow = View.Model.GetEntryRowCount(OperationObjectKey) - 1;
            View.GetControl<EntryGrid>(OperationObjectKey).SetDefaultFocusRowIndex(totalrow);
            View.UpdateView(entity.Key);
        }

        /// <summary>
        /// Chooses between the NPOI-based ExcelReader on Sheet1 and the spread-based reader; the
        /// dialog's NPOIType flag decides which.
        /// </summary>
        private DataTable InitExcelFile(string filepath, bool isNpoiType)
        {
            if (isNpoiType)
            {
                ExcelReader reader = new ExcelReader(filepath);
                var dt = reader.ReadSheet("Sheet1", 0, 1);
                return dt;
            }
            else
            {
                return this.ReadExcelBySpread(filepath);
            }
        }

        #region 处理Excel

        private DataTable ReadExcelBySpread(string filepath)
        {
            using (var excelOper = new Kingdee.BOS.ServiceHelper.Excel.ExcelOperation(this.View))
            {
                // When the spread reader yields no tables, an empty DataTable is returned, so
                // DoImport creates no rows.
                var dtResult = excelOper.ReadFromFile(filepath, 1, 0);
                if (dtResult != null && dtResult.Tables.Count > 0)
                {
                    return dtResult.Tables[0];
                }
            }
            return new DataTable();
        }
        #endregion

        #region 赋值

        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="entityData"></param>
        /// <param name="rowIndexInParent"></param>
        /// <param name="value"></param>
        /// <param name="result"></param>
        private void SetValue(Field field, DynamicObject entityData, int rowIndexInParent, string value, ref IOperationResult result)
        {
            try
            {
                // Bill type fields are never imported. The first matching branch wins, so the
                // order of these type checks decides which setter a field gets.
                if (field is BillTypeField)
                {
                    return;
                }
                else if (field is ItemClassTypeField)
                {
                    SetItemClassTypeValue(field as ItemClassTypeField, entityData, rowIndexInParent, value, ref result);
                }
                else if (field is ComboField)
                {
                    SetComboFieldValue(field as ComboField, entityData, rowIndexInParent, value, ref result);
                }
                else if (field is CheckBoxField)
                {
                    SetCheckBoxFieldValue(field as CheckBoxField, entityData, rowIndexInParent, value, ref result);
                }
                else if (field is IntegerField)
                {
                    SetIntegerFieldValue(field as IntegerField, entityData, rowIndexInParent, value, ref result);
                }
                else if (field is BaseDataField)
                {
                    // Base data is matched by its number (code) text, not by internal id.
                    this.View.Model.SetItemValueByNumber(field.Key, value, rowIndexInParent);
                }
                else
                {
                    SetNormalFieldValue(field, entityData, rowIndexInParent, value, ref result);
                }

            }
            catch (Exception)
            {

                return;
            }

        }

        private void SetComboFieldValue(ComboField field, DynamicObject entityData, int rowIndexInParent, string value, ref IOperationResult result)
        {

            // Text is trimmed and matched against enum captions, ignoring case. A matched caption
            // stores the enum's value; unmatched text is stored as given, so a cell can hold the
            // stored value directly.
            value = value.Trim();
            object oldValue = null;
            var eo = (EnumObject)field.EnumObject;
            var enumItem = eo.Items.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Caption.ToString(), value));
            if (enumItem != null)
            {
                object setValue = enumItem.Value;
                if (!field.ValueEqual(setValue, entityData, out oldValue))
                {
                    this.View.Model.SetValue(field.Key, enumItem.Value, rowIndexInParent);
                }
            }
            else
            {
                object setValue = value;
                if (!field.ValueEqual(setValue, entityData, out oldValue))
                {
                    this.View.Model.SetValue(field.Key, setValue, rowIndexInParent);
                }
            }
        }
        private void SetItemClassTypeValue(ItemClassTypeField field, DynamicObject entityData, int rowIndexInParent, string value, ref IOperationResult result)
        {
            object oldValue = null;
            // Blank text is written as-is to clear the field. Otherwise the text must match a
            // lookup object's Name, ignoring case, and that object's FormId is stored; unmatched
            // text changes nothing.
            if (string.IsNullOrWhiteSpace(value))
            {
                if (!field.ValueEqual(value, entityData, out oldValue))
                {
                    this.View.Model.SetValue(field.Key, value, rowIndexInParent);
                }
            }
            else
            {
                var lookUpObj = field.LookUpObjectList.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(value, p.Name));
                if (lookUpObj != null)
                {
                    var formId = lookUpObj.FormId;
                    if (!field.ValueEqual(formId, entityData, out oldValue))
                    {
                        this.View.Model.SetValue(field.Key, formId, rowIndexInParent);
                    }
                }

            }
        }

        private void SetCheckBoxFieldValue(CheckBoxField field, DynamicObject entityData, int rowIndexInParent, string value, ref IOperationResult result)
        {
            bool booleanValue = false;
            // Blank or unparsable text is ignored. bool.TryParse accepts only "true" or "false" in
            // any case, so values like "1" or "Y" leave the checkbox untouched.
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }
            else if (!bool.TryParse(value, out booleanValue))
            {
                return;
            }
            object oldValue = null;
            if (!field.ValueEqual(booleanValue, entityData, out oldValue))
            {
                this.View.Model.SetValue(field.Key, booleanValue, rowIndexInParent);
            }
        }

        private void SetIntegerFieldValue(IntegerField field, DynamicObject entityData, int rowIndexInParent, string value, ref IOperationResult result)
        {
            // Blank becomes 0; any other text is passed on unconverted, and a FormatException from
            // comparing or setting it is swallowed, leaving the field unchanged.
            object setValue = value;
            if (string.IsNullOrWhiteSpace(value))
            {
                setValue = 0;
            }
            try
            {
                object oldValue = null;
                if (!field.ValueEqual(setValue, entityData, out oldValue))
                {
                    this.View.Model.SetValue(field.Key, setValue, rowIndexInParent);
                }
            }
            catch (FormatException)
            {

                return;
            }

        }

        private void SetNormalFieldValue(Field field, DynamicObject entityData, int rowIndexInParent, string value, ref IOperationResult result)
        {
            try
            {
                object oldValue = null;
                // Blank text is still written, so an imported blank can clear an existing value
                // when ValueEqual reports a difference.
                if (string.IsNullOrWhiteSpace(value))
                {
                    if (!field.ValueEqual(value, entityData, out oldValue))
                    {
                        this.View.Model.SetValue(field.Key, value, rowIndexInParent);
                    }
                }
                else
                {
                    object setValue = value;
                    // For date-typed fields, text that DateTime.TryParse accepts is stored as a
                    // DateTime; text that fails stays a string and is handed to SetValue
                    // unchanged.
                    if (field.DynamicProperty.PropertyType.IsAssignableFrom(typeof(DateTime)) || field.DynamicProperty.PropertyType.IsAssignableFrom(typeof(DateTime?)))
                    {
                        DateTime dt;
                        if (DateTime.TryParse(value, out dt))
                        {
                            setValue = dt;
                        };

                    }
                    if (!field.ValueEqual(setValue, entityData, out oldValue))
                    {
                        this.View.Model.SetValue(field.Key, setValue, rowIndexInParent);
                    }
                }


            }
            catch (FormatException)
            {
                return;
            }

        }

        /// <summary>
        /// 流控下不允许导出
        /// </summary>
        /// <returns></returns>
        private bool CheckIsFlowControlled()
        {
            // Shows the flow-control message and returns true when the file server is flow
            // controlled, so the caller stops.
            if (FileServerHelper.GetIsFlowControlled(this.View.Context))
            {
                this.View.ShowErrMessage(MessageResource.FlowControlledMessage);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Turns an Excel cell into a date value. Blank input and text that has no '.' and already
        /// parses as a date come back unchanged. Otherwise the text is read as a decimal day count
        /// and converted with DateTime.FromOADate. Zero, negative or non-numeric text is returned
        /// unchanged.
        /// </summary>
        private object GetExcelDate(object dateText)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dateText))
            {
                return dateText;
            }
            var text = dateText.ToString();
            DateTime tempDate;
            // The '.' check makes numbers such as "0.5" go through the day-count path, even though
            // the culture's date parser might accept them as a date.
            if (!text.Contains(".") && DateTime.TryParse(text, out tempDate))
            {
                return dateText;
            }
            decimal daysInExcel = new decimal(0);
            decimal.TryParse(text, out daysInExcel);
            if (daysInExcel > 0)
            {
                text = ObjectUtils.GetString(DateTime.FromOADate((double)daysInExcel));
            }
            else
            {
                return dateText;
            }
            DateTime dt;

            if (!DateTime.TryParse(text, out dt))
            {
                return dateText;
            }
            // Day counts below 1 fall on the OLE Automation base day in 1899, which means a time
            // of day only. For example, 0.5 is noon on that base day, and it is moved to noon
            // today by shifting year, month and day to the current date.
            if (dt.Year == 1899)
            {
                DateTime now = DateTime.Now;
                dt = dt.AddYears(now.Year - dt.Year);
                dt = dt.AddMonths(now.Month - dt.Month);
                dt = dt.AddDays(now.Day - dt.Day);
            }
            return dt;
        }
        #endregion
    }
}
