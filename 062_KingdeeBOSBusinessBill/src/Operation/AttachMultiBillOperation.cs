/*
 * Lets a user upload attachments to several bills chosen in a list at once. ExecuteOperation runs
 * Check on the list view and, when it passes, opens BOS_AttachMultiBill inside a container under
 * the list, with an AttachmentMultiBillKey as its AttachKey. The key is built once per operation
 * instance from the selected rows and is shared by the menu-control, network-control and
 * permission checks. It also carries a CheckUploadableEvent that reruns Check against whatever
 * view it is given. Each check that fails gathers per-bill results and reports them through
 * ShowOperateResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper.FileServer;
using KdResManager = Kingdee.BOS.Resource.ResManager;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Objects.Attachment;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class AttachMultiBillOperation : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Permission item id passed to the list model's FuncPermissionAuth as the upload right
        /// checked on every selected bill.
        /// </summary>
        private const string FileUploadPermItem = "fc118492fd6945bba5d6b9aad1532828";
        /// <summary>
        /// Cached key, built lazily by GetAttachmentMultiBillKey and reused by every later check
        /// and by the opened form.
        /// </summary>
        private AttachmentMultiBillKey _attachmentMultiBillKey;

        /// <summary>
        /// The new instance has no cached key, so a key built for one selection is not carried into
        /// an instance created here.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new AttachMultiBillOperation();
        }
        protected override IOperationResult ExecuteOperation()
        {
            // The operation's own view receives the messages, so warnings from the first check show
            // even when the operation was not started from a list.
            if (Check(ListView, this.View))
            {
                ShowBosAttachMultiBillForm(ListView);
            }
            return null;
        }
        /// <summary>
        /// Built only on the first call; later calls return the cached key even when given a
        /// different listView. Rows are keyed by their primary key as a string, so two selected
        /// rows with the same key value collapse into one entry, and the later row's bill number
        /// wins.
        /// </summary>
        private AttachmentMultiBillKey GetAttachmentMultiBillKey(IListView listView)
        {
            if (this._attachmentMultiBillKey == null)
            {
                Dictionary<string, string> billInterIdAndNo = new Dictionary<string, string>();

                foreach (ListSelectedRow selectedRows in listView.SelectedRowsInfo)
                {
                    var interId = Convert.ToString(selectedRows.PrimaryKeyValue);
                    var billNo = Convert.ToString(selectedRows.BillNo);
                    billInterIdAndNo[interId] = billNo;
                }

                this._attachmentMultiBillKey = new AttachmentMultiBillKey() { BillInterIdAndNo = billInterIdAndNo, ListView = listView, AttachmentCountFieldKeys = new List<string>() };

                // Only normal entities are scanned, and the key of every AttachmentCountField
                // found there is recorded on the key object.
                foreach (Entity entity in listView.BillBusinessInfo.Entrys.Where(a => a.EntityType == EntityType.Normal))
                {
                    foreach (Field fieldItem in entity.Fields)
                    {
                        if (fieldItem is AttachmentCountField)
                        {
                            this._attachmentMultiBillKey.AttachmentCountFieldKeys.Add(fieldItem.Key);
                        }
                    }
                }

                // The handler captures this operation and the listView. Rerunning Check through it
                // therefore reuses the cached key and the same selection, while sending its
                // messages to the caller's view.
                this._attachmentMultiBillKey.CheckUploadableEvent += (messageView) =>
                {
                    return this.Check(listView, messageView);
                };
            }

            return this._attachmentMultiBillKey;
        }
        /// <summary>
        /// The list and selection checks come first because every later step reads listView and
        /// builds the key from its selected rows.
        /// </summary>
        private bool Check(IListView listView, IDynamicFormView messageView)
        {
            if (listView == null)
            {
                messageView.ShowWarnningMessage(KdResManager.LoadKDString("仅单据列表支持多选单据上传附件。", "00231853000037010", SubSystemType.BOS), "",  MessageBoxOptions.OK);
                return false;
            }
            // A null or empty selection stops here, before GetAttachmentMultiBillKey would build a
            // key from SelectedRowsInfo.
            if (listView.SelectedRowsInfo == null || listView.SelectedRowsInfo.Count <= 0)
            {
                messageView.ShowWarnningMessage(KdResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "",  MessageBoxOptions.OK);
                return false;
            }
            if (!FileServerHelper.UsedFileServer(listView.Context))
            {
                messageView.ShowWarnningMessage(KdResManager.LoadKDString("当前使用的是数据库方式存储文件，不支持多选单据上传附件。", "00231853000008986", SubSystemType.BOS), "",  MessageBoxOptions.OK);
            }
            if (!CheckAttachMenuControl(listView, messageView))
            {
                return false;
            }

            if (!CheckNetCtrl(listView, messageView))
            {
                return false;
            }

            if (!FuncPermissionAuth(listView, messageView))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads only the control field for the selected bills and blocks the whole upload when any
        /// bill's status locks all three upload menu keys. It passes when the form has no menu
        /// control info, has no control field, or the field key is not found.
        /// </summary>
        private bool CheckAttachMenuControl(IListView listView, IDynamicFormView messageView)
        {
            AttachmentMultiBillKey attachmentMultiBillKey = this.GetAttachmentMultiBillKey(listView);
            Form form = listView.BillBusinessInfo.GetForm();
            AttachmentMenuControlInfo attachmentMenuControl = form.AttachmentMenuControlInfo;

            if (attachmentMenuControl == null || attachmentMenuControl.ControlField == null)
            {
                return true;
            }
            Field controlField = listView.BillBusinessInfo.GetField(attachmentMenuControl.ControlField);
            if (controlField == null)
            {
                return true;
            }

            // A sub-business-info holding just the control field means the load returns that
            // field's data. The primary key name used below is read from the same type.
            DynamicObjectType tableData = listView.BillBusinessInfo.GetSubBusinessInfo(new List<string>() { controlField.Key }).GetDynamicObjectType();

            DynamicObject[] dynamicObjects = BusinessDataServiceHelper.Load(listView.Context, attachmentMultiBillKey.BillInterIdAndNo.Keys.ToArray(), tableData);

            // Each bill starts from a fresh copy of this set. Keys removed by its matching status
            // items accumulate for that bill only, and an empty copy reports a block.
            HashSet<string> uploadMenus = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "tbNew", "tbBatchNew", "tbBtnFastUpload" };

            string masterIdName = tableData.PrimaryKey.Name;

            OperateResultCollection operateResults = new OperateResultCollection();

            foreach (DynamicObject bill in dynamicObjects)
            {
                HashSet<string> remainingMenus = new HashSet<string>(uploadMenus, StringComparer.OrdinalIgnoreCase);
                string controlFieldValue = "";
                if (bill.Contains(controlField.PropertyName))
                {
                    controlFieldValue = bill[controlField.PropertyName].GetString();
                }
                // The status name only feeds the message; when it is blank, the raw field value is
                // shown instead.
                string statusName = ((BillStatusField)controlField).GetStatusName(controlFieldValue);

                if (string.IsNullOrWhiteSpace(statusName))
                {
                    statusName = controlFieldValue;
                }

                string masterId = "";
                if (bill.Contains(masterIdName))
                {
                    masterId = bill[masterIdName].GetString();
                }

                // Items for other status values, or with no locked menus, are skipped. Example:
                // for value B, one item locks tbNew and tbBatchNew and another locks
                // tbBtnFastUpload. The copy empties at the second item and one result is added. A
                // status that leaves any upload key unlocked adds none.
                foreach (ControlStatusItem controlStatusItem in attachmentMenuControl.ControlStatusItems)
                {
                    if (controlStatusItem.StatusValue != controlFieldValue || controlStatusItem.LockedListMenuItem.IsNullOrEmpty())
                    {
                        continue;
                    }
                    List<LockedMenu> lockedListMenuItems = controlStatusItem.LockedListMenuItem;
                    // Only locked keys that are among the three upload menus count. Matching
                    // ignores case because uploadMenus uses OrdinalIgnoreCase.
                    IEnumerable<string> uploadKeys = lockedListMenuItems.Where(m => uploadMenus.Contains(m.MenuKey)).Select(m => m.MenuKey);

                    remainingMenus.ExceptWith(uploadKeys);
                    if (remainingMenus.Count == 0)
                    {
                        OperateResult result = new OperateResult()
                        {
                            Name = attachmentMultiBillKey.BillInterIdAndNo.ContainsKey(masterId) ? attachmentMultiBillKey.BillInterIdAndNo[masterId] : masterId,
                            MessageType = MessageType.Normal,
                            SuccessStatus = false,
                            Message = string.Format(KdResManager.LoadKDString("附件菜单控制已限制{0}状态上传附件。", "00231853000008998", SubSystemType.BOS), statusName),
                        };
                        // A bill found in the map but with a blank bill number falls back to its
                        // primary key as the name.
                        if (attachmentMultiBillKey.BillInterIdAndNo.ContainsKey(masterId) && string.IsNullOrWhiteSpace(result.Name))
                        {
                            result.Name = masterId;
                        }
                        operateResults.Add(result);
                        // One message per bill is enough, so the remaining status items are
                        // skipped once this bill is blocked.
                        break;
                    }
                }
            }

            // Any blocked bill fails the whole check, and all collected results are shown
            // together.
            if (operateResults.Count > 0)
            {
                this.ShowOperateResult(messageView, operateResults);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs the network-control check for attachment maintenance, keyed by the id of the list's
        /// View operation. With no View operation, an empty id, or no network control configured,
        /// the check passes without any per-bill check.
        /// </summary>
        private bool CheckNetCtrl(IListView listView, IDynamicFormView messageView)
        {
            var form = listView.BillBusinessInfo.GetForm();

            string operationId = "";
            LocaleValue operationName = new LocaleValue();
            listView.TryGetFormOperation(FormOperationEnum.View, out IFormOperation formOperation);
            if (formOperation != null)
            {
                operationId = formOperation.FormOperation.Id;
                operationName = formOperation.FormOperation.OperationName;
            }

            if (!string.IsNullOrWhiteSpace(operationId))
            {
                var netCtrl = NetworkCtrlServiceHelper.GetNetCtrl(listView.Context, form.Id,
                       NetworkCtrlType.AttachmentMaintenance,
                       operationId);
                if (netCtrl != null)
                {
                    AttachmentMultiBillKey attachmentMultiBillKey = this.GetAttachmentMultiBillKey(listView);

                    // Builds one runtime parameter per selected bill id, each labelled with the
                    // form name and the View operation's name.
                    List<NetWorkRunTimeParam> netWorkRunTimeParams = attachmentMultiBillKey.BillInterIdAndNo.Keys.Select(id =>
                    {
                        return new NetWorkRunTimeParam()
                        {
                            BillName = form.Name,
                            InterID = id,
                            OperationName = operationName,
                            OperationDesc = (string)operationName,
                        };
                    }).ToList();

                    var checkResults = NetworkCtrlServiceHelper.CheckNetCtrl(listView.Context, netCtrl, netWorkRunTimeParams);

                    if (checkResults != null)
                    {
                        OperateResultCollection operateResults = new OperateResultCollection();
                        foreach (NetworkCtrlResult checkResult in checkResults)
                        {
                            // Null entries and bills whose start succeeded are skipped, so only
                            // bills the control refused are reported.
                            if (checkResult == null || checkResult.StartSuccess)
                            {
                                continue;
                            }

                            OperateResult result = new OperateResult()
                            {
                                Name = attachmentMultiBillKey.BillInterIdAndNo.ContainsKey(checkResult.InterID) ? attachmentMultiBillKey.BillInterIdAndNo[checkResult.InterID] : checkResult.InterID,
                                MessageType = MessageType.Normal,
                                SuccessStatus = checkResult.StartSuccess,
                                Message = checkResult.Message
                            };
                            // A mapped bill with a blank bill number is named by its id instead.
                            if (attachmentMultiBillKey.BillInterIdAndNo.ContainsKey(checkResult.InterID) && string.IsNullOrWhiteSpace(result.Name))
                            {
                                result.Name = checkResult.InterID;
                            }
                            operateResults.Add(result);
                        }

                        // Results are shown only when at least one bill was refused; a null result
                        // list from CheckNetCtrl also lets the check pass.
                        if (operateResults.Count > 0)
                        {
                            this.ShowOperateResult(messageView, operateResults);
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Asks the list model for the upload permission item on every selected bill id. Each
        /// refused bill yields a result named by its bill number, or by its id when unmapped. A
        /// null entry yields a result with no name. A null or empty answer counts as one failure,
        /// so getting no answer never counts as permission.
        /// </summary>
        private bool FuncPermissionAuth(IListView listView, IDynamicFormView messageView)
        {
            AttachmentMultiBillKey attachmentMultiBillKey = this.GetAttachmentMultiBillKey(listView);
            var permResult = listView.Model.FuncPermissionAuth(attachmentMultiBillKey.BillInterIdAndNo.Keys.ToArray(), FileUploadPermItem, null, false);

            OperateResultCollection operateResults = new OperateResultCollection();

            if (permResult != null && permResult.Count > 0)
            {
                foreach (var result in permResult)
                {
                    if (result == null)
                    {
                        OperateResult operateResult = new OperateResult()
                        {
                            MessageType = MessageType.Normal,
                            SuccessStatus = false,
                            Message = KdResManager.LoadKDString("附件上传权限项为空，无法上传。", "00231853000008987", SubSystemType.BOS),
                        };
                        operateResults.Add(operateResult);
                        continue;
                    }
                    if (result.Passed == false)
                    {
                        OperateResult resultItem = new OperateResult()
                        {
                            Name = attachmentMultiBillKey.BillInterIdAndNo.ContainsKey(result.Id) ? attachmentMultiBillKey.BillInterIdAndNo[result.Id] : result.Id,
                            MessageType = MessageType.Normal,
                            SuccessStatus = false,
                            Message = result.Message
                        };
                        operateResults.Add(resultItem);
                    }
                }
            }
            else
            {
                OperateResult operateResult = new OperateResult()
                {
                    MessageType = MessageType.Normal,
                    SuccessStatus = false,
                    Message = KdResManager.LoadKDString("附件上传权限项为空，无法上传。", "00231853000008987", SubSystemType.BOS),
                };
                operateResults.Add(operateResult);
            }

            if (operateResults.Count > 0)
            {
                this.ShowOperateResult(messageView, operateResults);
                return false;
            }

            return true;
        }
        private void ShowBosAttachMultiBillForm(IListView listView)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter()
            {
                FormId = "BOS_AttachMultiBill",
                ParentPageId = listView.PageId,
            };

            // The form is shown in a container under the list page rather than as a modal dialog.
            showParameter.OpenStyle.ShowType = ShowType.InContainer;

            // The same cached key that Check used is handed over, carrying the selection, the
            // attachment count field keys and the recheck handler.
            showParameter.CustomComplexParams.Add("AttachKey", GetAttachmentMultiBillKey(listView));

            listView.ShowForm(showParameter);
        }
        /// <summary>
        /// An empty collection shows nothing. Exactly one result shows only its message as an
        /// error. Two or more results go to the view's ShowOperateResult with the BOS_BatchTips
        /// form.
        /// </summary>
        private void ShowOperateResult(IDynamicFormView messageView, OperateResultCollection operateResults)
        {
            if (operateResults.Count == 0)
            {
                return;
            }

            if (operateResults.Count == 1)
            {
                var operateResult = operateResults[0];
                messageView.ShowErrMessage(operateResult.Message);
            }
            else
            {
                messageView.ShowOperateResult(operateResults, "BOS_BatchTips");
            }
        }
    }
}
