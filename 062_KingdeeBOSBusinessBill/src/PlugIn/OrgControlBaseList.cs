/*
 * Plug-ins for business bill lists and forms. BillManager puts a bill view into add-new status,
 * sets its title from the form name and the New operation's name, and creates fresh model data.
 * OrgControlBaseList reads the form's base-data strategy type when the list initializes. After
 * binding it uses that type to show or hide the allocate and issue menu items. Before a delete it
 * drops and reports rows that are allocated to other organizations or whose creation record has
 * gone through an organization change. The two ShareCenter plug-ins fill print-cover data for the
 * first bill printed, keyed by a configured barcode field.
 */
using System.Linq;

namespace Kingdee.BOS.Business.Bill.PlugIn {
    internal static class BillManager {
        /// <summary>
        /// Switches the view to add-new status, retitles it, and only then creates new model data,
        /// so the new data is built while the open parameter already says ADDNEW.
        /// </summary>
        internal static void ClearBill(Kingdee.BOS.Core.Bill.IBillView view) {
            ((Kingdee.BOS.Core.DynamicForm.DynamicFormOpenParameter)view.OpenParameter).Status = Kingdee.BOS.Core.Metadata.OperationStatus.ADDNEW;
            Kingdee.BOS.Core.DynamicForm.IFormOperation newOperation = null;
            ((Kingdee.BOS.Core.DynamicForm.IDynamicFormView)view).TryGetFormOperation(Kingdee.BOS.Core.DynamicForm.FormOperationEnum.New, out newOperation);
            // If the view has no New operation, the title is left as it was, but the model is
            // still reset.
            if (newOperation != null) {
                SetFormTitle(view, newOperation.FormOperation.OperationName);
            }
            view.CreateNewModelData();
        }
        /// <summary>
        /// Builds the title from two localized parts: the form name is merged first with no
        /// separator, then the operation name is appended with " - " between them.
        /// </summary>
        private static void SetFormTitle(Kingdee.BOS.Core.Bill.IBillView view, LocaleValue OperationTilte) {
            new Kingdee.BOS.JSON.JSONObject();
            LocaleValue lv = ((Kingdee.BOS.Core.DynamicForm.IDynamicFormView)view).BusinessInfo.GetForm().Name;
            LocaleValue _tL = new LocaleValue();
            _tL.Merger(lv, "", true);
            _tL.Merger(OperationTilte, " - ", true);
            ((Kingdee.BOS.Core.DynamicForm.IDynamicFormView)view).SetFormTitle(_tL);
        }
    }
}
namespace Kingdee.BOS.Business.Bill.PlugIn {
    public class OrgControlBaseList : Kingdee.BOS.Core.List.PlugIn.AbstractListPlugIn {
        private string formId = null;
        /// <summary>
        /// Filled from GetBaseDataType in OnInitialize. Value 2 turns on the allocate menu item and
        /// the delete checks. Any other value, including the default 0, leaves both off.
        /// </summary>
        private int strategyType = 0;
        private int bCanIssue = 0;
        private System.Collections.Generic.Dictionary<long, long> dctPK = null;
        private long currentOrgID = 0;
        public override void AfterBindData(System.EventArgs e) {
            // F7 lookup lists (bill or base data) skip the allocate and issue menu logic.
            if (((Kingdee.BOS.Core.List.ListOpenParameter)(object)View.OpenParameter).ListType != Kingdee.BOS.Core.List.ListType.BillF7 && ((Kingdee.BOS.Core.List.ListOpenParameter)(object)View.OpenParameter).ListType != Kingdee.BOS.Core.List.ListType.BaseDataF7) {
                Kingdee.BOS.Core.Metadata.BarElement.BarDataManager ml1 = ((Kingdee.BOS.Core.List.IListView)(object)View).BillLayoutInfo.GetFormAppearance().ListMenu;
                // The allocate item is shown only when strategyType is 2 and the form's IsCanIssue
                // is not 1. For example, strategyType 2 with IsCanIssue 1 hides it, and
                // strategyType 0 hides it whatever IsCanIssue is.
                if (strategyType != 2 || View.BillBusinessInfo.GetForm().IsCanIssue == 1) {
                    Kingdee.BOS.Core.Metadata.FormElement.FormOperation.SetMenuVisibleByOperationId(View, ml1, Kingdee.BOS.Core.Metadata.FormElement.FormOperation.GetAllocateOperationId(), false);
                }
                else {
                    Kingdee.BOS.Core.Metadata.FormElement.FormOperation.SetMenuVisibleByOperationId(View, ml1, Kingdee.BOS.Core.Metadata.FormElement.FormOperation.GetAllocateOperationId(), true);
                }
                if (View.BillBusinessInfo.GetForm().IsCanIssue == 1) {
                    Kingdee.BOS.Core.Metadata.FormElement.FormOperation.SetMenuVisibleByOperationId(View, ml1, Kingdee.BOS.Core.Metadata.FormElement.FormOperation.GetIssueOperationId(), true);
                }
            }
            // Runs after the block above and for every list type, so in a single-organization
            // context it hides the issue item even where the form allows issuing and the previous
            // block just showed it.
            if (!Context.IsMultiOrg && View.BillBusinessInfo.GetForm().IsCanIssue == 1) {
                Kingdee.BOS.Core.Metadata.BarElement.BarDataManager ml2 = ((Kingdee.BOS.Core.List.IListView)(object)View).BillLayoutInfo.GetFormAppearance().ListMenu;
                Kingdee.BOS.Core.Metadata.FormElement.FormOperation.SetMenuVisibleByOperationId(View, ml2, Kingdee.BOS.Core.Metadata.FormElement.FormOperation.GetIssueOperationId(), false);
            }
            base.AfterBindData(e);
        }
        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e) {
            base.OnInitialize(e);
            // The current organization id and form id are stored here, and strategyType is read
            // before any binding or operation handler uses it.
            currentOrgID = System.Convert.ToInt64(Context.CurrentOrganizationInfo.ID);
            formId = e.Paramter.FormId;
            strategyType = Kingdee.BOS.ServiceHelper.OrganizationServiceHelper.GetBaseDataType(View.Context, formId);
        }
        public override void BeforeDoOperation(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeDoOperationEventArgs e) {
            base.BeforeDoOperation(e);
            // The operation code is upper-cased, so the case labels match whatever letter case the
            // metadata uses.
            switch (e.Operation.FormOperation.Operation.ToUpper()) {
                case "DELETE":
                    // With no current selected row, the method returns at once and the delete goes
                    // ahead with e.Ids unchanged.
                    if (((Kingdee.BOS.Core.List.IListView)(object)View).CurrentSelectedRowInfo == null) {
                        return;
                    }
                    if (strategyType == 2) {
                        Kingdee.BOS.Core.List.ListSelectedRowCollection canDealWithRows = ((Kingdee.BOS.Core.List.IListView)(object)View).CanDealWithRows;
                        object[] pks = canDealWithRows.GetPrimaryKeyValues();
                        GetPKIDString(pks, ((Kingdee.BOS.Core.List.IListView)(object)View).BillBusinessInfo.GetForm().PkFieldType);
                        // The allocated-record lookup uses e.Ids, the ids the delete will act on,
                        // not the pks read from the selected rows.
                        object[] records = Kingdee.BOS.ServiceHelper.OrganizationServiceHelper.GetAllocatedRecord(Context, View.BillBusinessInfo, e.Ids);
                        if (records.Count() != 0) {
                            foreach (object obj in records) {
                                var er = e.Result.OperateResult;
                                // Each allocated id gets its own failed result saying it is
                                // already allocated to another organization and can't be deleted.
                                er.Add(new Kingdee.BOS.Core.DynamicForm.OperateResult() {
                                    Message = Kingdee.BOS.Resource.ResManager.LoadKDString("已经分配给其他组织使用，不允许删除！", "002012030003640", Kingdee.BOS.Resource.SubSystemType.YZGL, new object[0]),
                                    PKValue = obj,
                                    MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                                    SuccessStatus = false
                                });
                            }
                            // Allocated ids are taken out of e.Ids, so the delete skips them and
                            // the create-organization check below only looks at the ids that
                            // remain. No id is reported twice.
                            e.Ids = e.Ids.Where((object obj) => { return !records.Contains(obj); }).ToArray();
                        }
                        // Second filter: ids whose original creation record has gone through an
                        // organization change are reported as failed and removed from e.Ids in the
                        // same way.
                        object[] createOrgRecords = Kingdee.BOS.ServiceHelper.OrganizationServiceHelper.HasBeenCreateOrgRecord(Context, View.BillBusinessInfo, e.Ids);
                        if (createOrgRecords.Length > 0) {
                            foreach (object obj in createOrgRecords) {
                                var er = e.Result.OperateResult;
                                er.Add(new Kingdee.BOS.Core.DynamicForm.OperateResult() {
                                    Message = Kingdee.BOS.Resource.ResManager.LoadKDString("原始的创建记录经过组织变更后不能删除！", "002012030033305", Kingdee.BOS.Resource.SubSystemType.YZGL, new object[0]),
                                    PKValue = obj,
                                    MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal,
                                    SuccessStatus = false
                                });
                            }
                            e.Ids = e.Ids.Where((object obj) => { return !createOrgRecords.Contains(obj); }).ToArray();
                        }
                    }
                    break;
                case "VIEWALLOCATELOG":
                    ViewAllocateLog();
                    break;
            }
        }
        /// <summary>
        /// Opens the list of ORG_AutoAllocateLogInfo in a new main tab. No filter is passed, so
        /// nothing narrows it to the selected rows.
        /// </summary>
        private void ViewAllocateLog() {
            Kingdee.BOS.Core.List.ListShowParameter showParam = new Kingdee.BOS.Core.List.ListShowParameter();
            showParam.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.MainNewTabPage;
            showParam.FormId = "ORG_AutoAllocateLogInfo";
            View.ShowForm(showParam);
        }
        /// <summary>
        /// Builds a comma-separated id list. Numeric keys are left bare, for example 1,2,3, and
        /// string keys are quoted, for example 'a','b'. An empty pkIds gives "". Any other key type
        /// throws.
        /// </summary>
        private string GetPKIDString(object[] pkIds, Kingdee.BOS.Core.Metadata.FormElement.EnumPkFieldType pkFieldType) {
            string pkIdsStr = "";
            switch (pkFieldType) {
                case Kingdee.BOS.Core.Metadata.FormElement.EnumPkFieldType.INT:
                case Kingdee.BOS.Core.Metadata.FormElement.EnumPkFieldType.LONG:
                    // The first key is written bare, and every later key is appended after a
                    // comma. For keys 1, 2, 3 the string goes "1", then "1,2", then "1,2,3".
                    foreach (var pkId in pkIds) {
                        if (pkIdsStr == "") {
                            pkIdsStr = pkId.ToString();
                        }
                        else {
                            pkIdsStr = string.Format("{0},{1}", pkIdsStr, pkId);
                        }
                    }
                    break;
                case Kingdee.BOS.Core.Metadata.FormElement.EnumPkFieldType.STRING:
                    foreach (var pkId in pkIds) {
                        if (pkIdsStr == "") {
                            pkIdsStr = string.Format("'{0}'", pkId);
                        }
                        else {
                            pkIdsStr = string.Format("{0},'{1}'", pkIdsStr, pkId);
                        }
                    }
                    break;
                default:
                    throw new System.SystemException(Kingdee.BOS.Resource.ResManager.LoadKDString("未知的主键类型.", "002012030003172", Kingdee.BOS.Resource.SubSystemType.YZGL, new object[0]));
            }
            return pkIdsStr;
        }
        /// <summary>
        /// Loads the records that the base-data field named key may look up. It builds the field's
        /// core filter from the first row of the field's entity and reads only the lookup form's
        /// primary key column. It returns true when a row's "Id" equals value.
        /// </summary>
        private bool IsValidOrg(string key, long value) {
            Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField field = (Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField)View.BillBusinessInfo.GetField(key);
            // The lookup form's metadata comes from the form metadata cache, keyed by the field's
            // LookUpObject.FormId.
            Kingdee.BOS.Core.Metadata.FormMetadata f = Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(Context, field.LookUpObject.FormId);
            Kingdee.BOS.Core.Metadata.BusinessInfo targetBusinessInfo = f.BusinessInfo;
            Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity = View.Model.GetEntityDataObject(field.Entity, 0);
            string filterString = field.Controller.BuildCoreFilter(new Kingdee.BOS.Core.BasedataController.Args.BuildCoreFilterArgs(View.Model, field, dataEntity));
            System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SelectorItemInfo> lstMetaColumn = new System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SelectorItemInfo>();
            lstMetaColumn.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo(field.LookUpObject.PkFieldName));
            Kingdee.BOS.Orm.DataEntity.DynamicObject[] queryObjs = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(Context, targetBusinessInfo, lstMetaColumn, Kingdee.BOS.Core.Metadata.OQLFilter.CreateHeadEntityFilter(filterString));
            foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject filterObj in queryObjs) {
                // The "Id" property of each loaded row is converted to long and compared with
                // value. The loop stops at the first match, and no rows gives false.
                if (System.Convert.ToInt64(filterObj["Id"]) == value) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// pkIDs is a preformatted id string, as GetPKIDString builds. The organization list holds
        /// only the current organization, so the check covers that single organization.
        /// </summary>
        private bool IsIssueBaseData(string pkIDs) {
            System.Collections.Generic.List<long> orgIds = new System.Collections.Generic.List<long>();
            orgIds.Add(Context.CurrentOrganizationInfo.ID);
            return Kingdee.BOS.ServiceHelper.OrganizationServiceHelper.IsIssueData(Context, View.BillBusinessInfo, pkIDs, orgIds);
        }
    }
}
namespace Kingdee.BOS.Business.Bill.PlugIn.ShareCenter {
    public class ShareCenterListPlugIn : Kingdee.BOS.Core.List.PlugIn.AbstractListPlugIn {
        public string BarcodeKey {
            get; set;
        }
        public override void OnPrepareNotePrintData(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.PreparePrintDataEventArgs e) {
            base.OnPrepareNotePrintData(e);
            // With no bill ids there is nothing to print, so neither the BarcodeKey check nor the
            // fill runs.
            if (e.BillIds != null && e.BillIds.Count > 0) {
                string message;
                // A missing BarcodeKey throws an error about wrong print-cover operation
                // parameters. It is raised only when there are bills to print.
                if (string.IsNullOrEmpty(BarcodeKey)) {
                    message = Kingdee.BOS.Resource.ResManager.LoadKDString("打印封面操作参数配置错误，条码动态字段标识不能为空！", "002012030032100", Kingdee.BOS.Resource.SubSystemType.YZGL);
                    throw new System.Exception(message);
                }
                string formId = View.BillBusinessInfo.GetForm().Id;
                // Only the first bill id is passed, so cover data is filled for one bill even when
                // several are printed.
                string primaryKey = e.BillIds[0];
                Kingdee.BOS.Workflow.ServiceHelper.ShareCenterServiceHelper.FillPrintCoverData(Context, e, formId, primaryKey, BarcodeKey);
            }
        }
    }
}
namespace Kingdee.BOS.Business.Bill.PlugIn.ShareCenter {
    public class ShareCenterFormPlugIn : Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn {
        public string BarcodeKey {
            get; set;
        }
        /// <summary>
        /// Same flow as the list plug-in, but the form id comes from View.BusinessInfo, because a
        /// form view has no bill business info.
        /// </summary>
        public override void OnPrepareNotePrintData(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.PreparePrintDataEventArgs e) {
            base.OnPrepareNotePrintData(e);
            if (e.BillIds != null && e.BillIds.Count > 0) {
                string message;
                if (string.IsNullOrEmpty(BarcodeKey)) {
                    message = Kingdee.BOS.Resource.ResManager.LoadKDString("打印封面操作参数配置错误，条码动态字段标识不能为空！", "002012030032100", Kingdee.BOS.Resource.SubSystemType.YZGL);
                    throw new System.Exception(message);
                }
                string formId = View.BusinessInfo.GetForm().Id;
                string primaryKey = e.BillIds[0];
                Kingdee.BOS.Workflow.ServiceHelper.ShareCenterServiceHelper.FillPrintCoverData(Context, e, formId, primaryKey, BarcodeKey);
            }
        }
    }
}
