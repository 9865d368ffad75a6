/*
 * Opens attachment management for the record the user is on, from a bill, a list or a dynamic
 * form. ExecuteOperation picks the view kind. The matching Execute method checks the selection and
 * fills the shared AttachmentKey field with form id, bill number, bill and entry ids and status.
 * ShowAttachmentList then collects the attachment-count field keys and, outside fast mode, opens
 * the BOS_Attachment list modally and refreshes those fields when it closes. AttachFastUpload
 * reuses the same checks but stores the serialized key on its view and asks the client for a batch
 * upload form, so an Execute method must return true before the key is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 附件管理
    /// </summary>
    public class AttachmentOperation : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Set at the start of each ExecuteOperation; when true, ShowAttachmentList only collects
        /// count field keys and does not open the attachment list.
        /// </summary>
        protected bool bIsFastMode = false;

        /// <summary>
        /// Replaced by each Execute method on every call, even one that later returns false, and
        /// read afterwards by ShowAttachmentList and by AttachFastUpload, which serializes it.
        /// </summary>
        protected AttachmentKey AttachmentKey;

        /// <summary>
        /// 附件单据或附件单据体分录的Key, 具体的表单插件类有两种选择的, 需要从插件类所在表单传入
        /// </summary>
        protected virtual string OperationObjectKey
        {
            get 
            {
                // Without an operation parameter the key is empty, which the bill path reads as
                // header-level attachments.
                if (this.FormOperation.Parmeter != null)
                {
                    return this.FormOperation.Parmeter.OperationObjectKey;
                }
                return "";
            }
        }

        public override IFormOperation GetNewInstance()
        {
            return new AttachmentOperation();
        }

        protected override bool DoAuthPermission(IOperationResult result)
        {
            // The permission check is skipped only for a bill view whose open parameter carries
            // WF_AssignmentOpenAttach as a true value; every other view goes through the base
            // check.
            if((this.View is Core.Bill.IBillView) && (this.View.OpenParameter!=null) &&
                ObjectUtils.Object2Bool(this.View.OpenParameter.GetCustomParameter("WF_AssignmentOpenAttach")))
            {
                return true;
            }
            return base.DoAuthPermission(result);
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // True only when this instance is an AttachFastUpload.
            this.bIsFastMode = this is AttachFastUpload;
            // List views take precedence over bill views, and anything else is treated as a
            // dynamic form; the bool results are ignored and null is always returned.
            if (this.ListView != null)
            {
                ExecuteListOperation(this.ListView);
            }
            else if (this.BillView != null)
            {
                ExecuteBillOperation(this.BillView);
            }
            else
            {
                ExecuteDynamicFormOperation(this.View);
            }
            return null;
        }

        /// <summary>
        /// 执行单据界面操作
        /// </summary>
        /// <returns></returns>
        protected bool ExecuteBillOperation(Kingdee.BOS.Core.Bill.IBillView billView)
        {
            // Refuses an unsaved bill: no Id property, a blank Id, or, for a non-string primary
            // key, an Id that converts to 0 (for example a new bill whose Id is still 0). With a
            // string key, an Id of "0" passes this check.
            if (!billView.Model.DataObject.DynamicObjectType.Properties.ContainsKey("Id") || 
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(billView.Model.DataObject["Id"]) ||
                (billView.Model.BusinessInfo != null 
                && billView.Model.BusinessInfo.GetForm().PkFieldType != EnumPkFieldType.STRING
                && ObjectUtils.Object2Int64(billView.Model.DataObject["Id"], 0L) == 0))
            {
                billView.ShowMessage(ResManager.LoadKDString("请先保存单据！", "002012030003220", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                return false;
            }
            object billInterId = billView.Model.DataObject["Id"];
            var form = billView.BillBusinessInfo.GetForm();
            string billNo = "";
            var field = billView.BusinessInfo.GetBillNoField();
            if (field != null)
            {
                // The bill number stays empty when the form has no bill number field.
                billNo = ObjectUtils.GetString(billView.Model.GetValue(field.Key));
            }

            // The new key is created before the entry row is checked, so a later false return
            // leaves it partly filled.
            AttachmentKey = new AttachmentKey();
            AttachmentKey.BillType = form.Id;
            AttachmentKey.BillNo = billNo;
            AttachmentKey.BillInterID = billInterId.ToString();
            // The bill's own open status is passed through, unlike the list and dynamic form
            // paths, which always use VIEW.
            AttachmentKey.OperationStatus = billView.OpenParameter.Status;
            // Defaults to false when the operation option does not set ForceEnableAttachOperate.
            AttachmentKey.ForceEnableAttachOperate = this.Option.GetVariableValue("ForceEnableAttachOperate", false);

            if (string.IsNullOrEmpty(OperationObjectKey))
            {
                // A single space, not an empty string, marks header-level attachments;
                // ShowAttachmentList treats it as blank through IsNullOrWhiteSpace, and -1 stands
                // for no entry row.
                AttachmentKey.EntryKey = " ";
                AttachmentKey.EntryInterID = "-1";
                AttachmentKey.RowIndex = 0;
            }
            else
            {
                var entry = billView.GetControl<EntryGrid>(OperationObjectKey);
                // Only the first selected row is used, even when several are selected.
                int[] rows = entry.GetSelectedRows();
                if (rows == null || rows.Length <= 0)
                {
                    billView.ShowMessage(ResManager.LoadKDString("请选择单据体行！", "002012030003223", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                    return false;
                }
                var entity = (Kingdee.BOS.Core.Metadata.EntityElement.Entity)billView.BusinessInfo.GetEntity(OperationObjectKey);
                var currDataRow = billView.Model.GetEntityDataObject(entity, rows[0]);
                // A missing row object and a row whose Id is blank or the string "0" get the same
                // select-a-row message.
                if (currDataRow == null)
                {
                    billView.ShowMessage(ResManager.LoadKDString("请选择单据体行！", "002012030003223", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                    return false;
                }
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currDataRow["Id"]) ||
                    (currDataRow["Id"]).ToString() == "0")
                {
                    billView.ShowMessage(ResManager.LoadKDString("请选择单据体行！", "002012030003223", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                    return false;
                }

                AttachmentKey.EntryKey = OperationObjectKey;
                AttachmentKey.EntryInterID = (currDataRow["Id"]).ToString();
                // RowIndex is kept so the count fields of that row can be refreshed after the
                // attachment list closes.
                AttachmentKey.RowIndex = rows[0];
            }

            ShowAttachmentList(billView, AttachmentKey);
            
            return true;
        }

        /// <summary>
        /// 执行列表操作
        /// </summary>
        /// <returns></returns>
        protected bool ExecuteListOperation(IListView listView)
        {
            // Exactly one selected row with a non-blank primary key is required; zero rows and a
            // blank key share one message, and more than one row gets another.
            if (listView.SelectedRowsInfo == null || listView.SelectedRowsInfo.Count <= 0)
            {
                listView.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                return false;
            }

            if (listView.SelectedRowsInfo.Count > 1)
            {
                listView.ShowWarnningMessage(ResManager.LoadKDString("只能选择单条数据进行附件操作", "002012030035555", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                return false;
            }

            if (listView.CurrentSelectedRowInfo == null 
                || string.IsNullOrWhiteSpace(listView.CurrentSelectedRowInfo.PrimaryKeyValue))
            {
                listView.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                return false;
            }

            string billId = listView.CurrentSelectedRowInfo.PrimaryKeyValue;
            string billNo = listView.CurrentSelectedRowInfo.BillNo;
            var form = listView.BillBusinessInfo.GetForm();
            AttachmentKey = new AttachmentKey();
            AttachmentKey.BillType = form.Id;
            AttachmentKey.BillNo = billNo;
            AttachmentKey.BillInterID = billId;
            // Lists always attach at header level in VIEW status; RowIndex is not set here.
            AttachmentKey.EntryKey = " ";
            AttachmentKey.EntryInterID = "-1";
            AttachmentKey.OperationStatus = OperationStatus.VIEW;
            AttachmentKey.ForceEnableAttachOperate = this.Option.GetVariableValue("ForceEnableAttachOperate", false);
            
            ShowAttachmentList(listView, AttachmentKey);

            return true;
        }

        /// <summary>
        /// 执行动态表单界面操作
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        protected bool ExecuteDynamicFormOperation(IDynamicFormView view)
        {
            // The option is checked first and the view's open parameter only when the option is
            // not "1"; either one holding "1" (case-insensitive) enables the operation.
            string strEnableAttachOperation = this.Option.GetVariableValue("EnableDynamicFormAttachOperation", "0");
            if (!strEnableAttachOperation.EqualsIgnoreCase("1"))
            {
                strEnableAttachOperation = ObjectUtils.GetString(view.OpenParameter.GetCustomParameter("EnableDynamicFormAttachOperation"));
                if (!strEnableAttachOperation.EqualsIgnoreCase("1"))
                {
                    view.ShowWarnningMessage(ResManager.LoadKDString("动态表单暂不支持附件操作！", "002012030032761", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                    return false;
                }
            }

            // The bill id comes from the option DynamicFormBillInterID and is "-1" when absent;
            // the bill number is left empty.
            string strBillInterId = this.Option.GetVariableValue("DynamicFormBillInterID", "-1");
            var form = view.BillBusinessInfo.GetForm();
            AttachmentKey = new AttachmentKey();
            AttachmentKey.BillType = form.Id;
            AttachmentKey.BillNo = "";
            AttachmentKey.BillInterID = strBillInterId;
            AttachmentKey.EntryKey = " ";
            AttachmentKey.EntryInterID = "-1";
            AttachmentKey.OperationStatus = OperationStatus.VIEW;
            AttachmentKey.ForceEnableAttachOperate = this.Option.GetVariableValue("ForceEnableAttachOperate", false);

            ShowAttachmentList(view, AttachmentKey);

            return true;
        }

        /// <summary>
        /// 附件管理
        /// </summary>
        /// <param name="view"></param>
        private void ShowAttachmentList(IDynamicFormView view, AttachmentKey attachmentKey)
        {
            // Header-level keys scan only the main entity for attachment count fields, while an
            // entry key scans just that entity; found keys are appended to the key's collection.
            if (string.IsNullOrWhiteSpace(attachmentKey.EntryKey))
            {
                foreach (var entity in view.BillBusinessInfo.Entrys)
                {
                    if (entity.EntityType != Core.Metadata.EntityElement.EnumEntityType.MainEntity) { continue; }
                    foreach (var field in entity.Fields)
                    {
                        if (field is Core.Metadata.FieldElement.AttachmentCountField)
                        {
                            attachmentKey.AttachmentCountFieldKeys.Add(field.Key);
                        }
                    }
                }
            }
            else
            {
                var entity = view.BillBusinessInfo.GetEntity(attachmentKey.EntryKey);
                foreach (var field in entity.Fields)
                {
                    if (field is Core.Metadata.FieldElement.AttachmentCountField)
                    {
                        attachmentKey.AttachmentCountFieldKeys.Add(field.Key);
                    }
                }
            }

            // Fast mode stops after collecting count field keys; the caller opens the upload form
            // instead.
            if (!this.bIsFastMode)
            {
                // The filter for the attachment list is built from the key by the business data
                // service.
                string filter = BusinessDataServiceHelper.GetAttachmentListFilter(view.Context, attachmentKey, view.BillBusinessInfo);
                ListShowParameter showParameter = new ListShowParameter();
                showParameter.IsLookUp = false;
                // The serialized key travels with the list form so it can read the same bill,
                // entry and status.
                showParameter.CustomParams.Add("AttachmentKey", AttachmentKey.ConvertToString(attachmentKey));
                showParameter.OpenStyle.ShowType = ShowType.Modal;
                showParameter.Caption = ResManager.LoadKDString("附件管理", "002012030003226", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]);
                showParameter.FormId = "BOS_Attachment";
                showParameter.MultiSelect = true;
                // Ties the modal page id to the parent page, e.g. parent page id ABC gives
                // ABC_BOS_Attachment_F7.
                showParameter.PageId = string.Format("{0}_{1}_F7", view.PageId, showParameter.FormId);
                showParameter.Width = 800;
                showParameter.Height = 500;
                showParameter.ListFilterParameter.Filter = filter;
                showParameter.IsShowQuickFilter = false;

                // When the modal closes, each collected count field is refreshed at the key's
                // RowIndex, whatever the result.
                view.ShowForm(showParameter, (result) =>
                {
                    foreach (var fieldKey in attachmentKey.AttachmentCountFieldKeys)
                    {
                        view.UpdateView(fieldKey, attachmentKey.RowIndex);
                    }
                });
            }
        }
    }

    /// <summary>
    /// 附件快传
    /// </summary>
    public class AttachFastUpload : AttachmentOperation
    {
        /// <summary>
        /// 附件单据主表或子表的Key, 具体的表单插件类有两种选择的, 需要从插件类所在表单传入
        /// </summary>
        protected override string OperationObjectKey
        {
            // When a list is open on top of a bill view, the entry key comes from the list's open
            // parameter EntityAttachmentOperationKey; otherwise it falls back to the operation
            // parameter as in the base.
            get
            {
                if (this.View is Core.List.IListView && this.View.ParentFormView is Core.Bill.IBillView)
                {
                    return ObjectUtils.GetString(this.View.OpenParameter.GetCustomParameter("EntityAttachmentOperationKey"));
                }
                if (this.FormOperation.Parmeter != null)
                {
                    return this.FormOperation.Parmeter.OperationObjectKey;
                }
                return "";
            }
        }

        public override IFormOperation GetNewInstance()
        {
            return new AttachFastUpload();
        }

        /// <summary>
        /// 重载，快传不需要界面参数
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // Fast mode is set here directly because this override does not run the base
            // ExecuteOperation.
            this.bIsFastMode = true;
            if (this.BillView != null)
            {
                // Fast upload from a bill view is refused while its status is ADDNEW or EDIT.
                if (this.View.OpenParameter.Status == OperationStatus.ADDNEW || this.View.OpenParameter.Status == OperationStatus.EDIT)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("新增和查看模式下不支持附件快传。", "002012030037230", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                    return null;
                }

                // The key is stored on this view's open parameter only after the check succeeds;
                // only then is the client told to open the upload form.
                if (this.ExecuteBillOperation(this.BillView))
                {
                    this.View.OpenParameter.SetCustomParameter("AttachmentKey", AttachmentKey.ConvertToString(AttachmentKey));
                    this.OpenFileDialog();
                    return null;
                }
            }
            else if (this.ListView != null)
            {
                // From a list, only the BOS_Attachment list is accepted, and the type of that
                // list's parent decides which Execute method builds the key.
                if (!this.View.BillBusinessInfo.GetForm().Id.EqualsIgnoreCase("BOS_Attachment"))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("附件快传操作仅支持单据界面！", "002012030033239", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                    return null;
                }

                if (this.ListView.ParentFormView is Core.Bill.IBillView)
                {
                    if (this.ExecuteBillOperation(this.ListView.ParentFormView as Core.Bill.IBillView))
                    {
                        this.View.OpenParameter.SetCustomParameter("AttachmentKey", AttachmentKey.ConvertToString(AttachmentKey));
                        this.OpenFileDialog();
                        return null;
                    }
                }
                else if (this.ListView.ParentFormView is Core.List.IListView)
                {
                    if (this.ExecuteListOperation(this.ListView.ParentFormView as Core.List.IListView))
                    {
                        this.View.OpenParameter.SetCustomParameter("AttachmentKey", AttachmentKey.ConvertToString(AttachmentKey));
                        this.OpenFileDialog();
                        return null;
                    }
                }
                else if (this.View.ParentFormView != null)
                {
                    if (this.ExecuteDynamicFormOperation(this.View.ParentFormView))
                    {
                        this.View.OpenParameter.SetCustomParameter("AttachmentKey", AttachmentKey.ConvertToString(AttachmentKey));
                        this.OpenFileDialog();
                        return null;
                    }
                }
            }

            // Null is returned on every path.
            return null;
        }

        /// <summary>
        /// Queues a client action that opens the BOS_AttachBatch upload form, passing this page id
        /// as its parent and the upload type fast.
        /// </summary>
        private void OpenFileDialog()
        {
            var jsonObject = new Kingdee.BOS.JSON.JSONObject();
            jsonObject["formid"] = "BOS_AttachBatch";
            jsonObject["upcontrol"] = "FILEUPDATE";
            // An upload URL is added only when a file server is in use for this context.
            bool usedFileServer = Kingdee.BOS.ServiceHelper.FileServer.FileServerHelper.UsedFileServer(this.View.Context);
            if (usedFileServer)
            {
                jsonObject["extandurl"] = "FileUpLoadServices/FileService.svc/upload2attachment/";
            }
            jsonObject["data"] = new Kingdee.BOS.JSON.JSONArray
            {
                new Kingdee.BOS.JSON.JSONArray
                {
                    FormConst.PARENTPAGEID,
                    this.View.PageId
                },
                new Kingdee.BOS.JSON.JSONArray
                {
                    "UploadType",
                    "fast"
                }
            };

            this.View.AddAction("ShowSpecialUploadForm", jsonObject);
        }
    }
}
