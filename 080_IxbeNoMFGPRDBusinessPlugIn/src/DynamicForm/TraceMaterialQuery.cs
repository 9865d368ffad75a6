/*
 * Runs a material trace query form: it takes a production/outsourcing organization and a lack
 * analysis bill number, gets trace data from TraceMtrlQueryServiceHelper, and loads it into three
 * entries. These are the main FEntity, the purchase order trace entry and the demand trace entry.
 * FPrdOrgId and FLANumber are set first, either from the opening lack analysis bill or by the user
 * through the org default and the bill picker, and FillEntitys reads both. FillEntitys empties and
 * reloads all three entries, then applies extension field mappings to each one. The push toolbar
 * item sends selected purchase order trace rows to build purchase plan data. Export and the
 * purchase order cell button each run their own query instead of reading the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    [Description("追料查询插件")]
    public class TraceMaterialQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Each operation code and its three following keys form one group: the mapping operation
        /// plus the field keys that hold the source form id, header id and entry id. FillEntitys
        /// passes each group to LoadEntryMappingExtField for one entry.
        /// </summary>
        private readonly string entryExtFieldMapsOperate = "EntryExtFieldMaps";

        private readonly string keyEnityFormId = "FSelBillFormId";

        private readonly string keyEntityEntryId = "FSelBillEntryId";

        private readonly string keyEntityInterId = "FSelBillInterId";

        private readonly string reqSumExtFieldMapsOperate = "ReqSumExtFieldMaps";

        private readonly string keyDmTraceFormId = "FDMTraceFormId";

        private readonly string keyDmTraceEntryId = "FDMTraceEntryId";

        private readonly string keyDmTraceInterId = "FDMTraceInterId";

        private readonly string purSumExtFieldMapsOperate = "PurSumExtFieldMaps";

        private readonly string keyPOTraceFormId = "FPOTraceFormId";

        private readonly string keyPOTraceEntryId = "FPOTraceEntryId";

        private readonly string keyPOTraceInterId = "FPOTraceInterId";

        /// <summary>
        /// Adds entry-controller rules so row coloring runs again whenever the rule fires for
        /// either trace entry. FEntity gets no coloring rule.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            View.RuleContainer.AddPluginRule("FPOTraceEntity", RaiseEventType.EntryController, delegate (BOSActionExecuteContext dynobj)
            {
                SetEntityRowColor(View.BusinessInfo.GetEntryEntity("FPOTraceEntity"));
            });
            View.RuleContainer.AddPluginRule("FDemandTraceEntity", RaiseEventType.EntryController, delegate (BOSActionExecuteContext dynobj)
            {
                SetEntityRowColor(View.BusinessInfo.GetEntryEntity("FDemandTraceEntity"));
            });
        }

        /// <summary>
        /// Colors the rows whose RowType reads as 0, using each row's position in the collection as
        /// the grid row index. For RowType values 0, 1, 0 the rows at indexes 0 and 2 are colored.
        /// </summary>
        private void SetEntityRowColor(EntryEntity entity)
        {
            EntryGrid entryGrid = View.GetControl<EntryGrid>(entity.Key);
            DynamicObjectCollection entityDataObject = Model.GetEntityDataObject(entity);
            List<KeyValuePair<int, string>> colorRowList = (from i in entityDataObject
                                                            where i.GetDynamicValue("RowType", 0) == 0
                                                            select new KeyValuePair<int, string>(entityDataObject.IndexOf(i), "#D8E5C1")).ToList();
            // Skips the grid call when no row matches.
            if (!ListUtils.IsEmpty(colorRowList))
            {
                entryGrid.SetRowBackcolor(colorRowList);
            }
        }

        /// <summary>
        /// Only a lack analysis bill parent passes an organization and bill number. Every other
        /// opening, with or without a parent, just defaults the organization.
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IDynamicFormView parentFormView = View.ParentFormView;
            if (parentFormView == null)
            {
                InitPrdOrgId("FPrdOrgId");
                return;
            }
            string id = parentFormView.BillBusinessInfo.GetForm().Id;
            if (id.Equals("PRD_LackAnalyeBill"))
            {
                // The values come from the custom parameters "PrdOrgId" and "BillNo" set by the
                // opener, and the entries are filled at once without a refresh click.
                long value = Convert.ToInt64(View.OpenParameter.GetCustomParameter("PrdOrgId"));
                string passedBillNo = Convert.ToString(View.OpenParameter.GetCustomParameter("BillNo"));
                View.Model.SetValue("FPrdOrgId", value);
                View.Model.SetValue("FLANumber", passedBillNo);
                FillEntitys();
            }
            else
            {
                InitPrdOrgId("FPrdOrgId");
            }
        }

        /// <summary>
        /// FLANumber gets a custom picker in place of the standard F7. For FPrdOrgId, used
        /// organizations are hidden only when the forbid-org-query setting is on. No other field is
        /// changed.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string fieldKey = e.FieldKey;
            if (fieldKey == "FLANumber")
            {
                SelectLABillNo(e, "FLANumber");
            }
            else
            {
                if (fieldKey != "FPrdOrgId")
                {
                    return;
                }
                if (MFGServiceHelper.IsEnabledForbidOrgQuery(base.Context))
                {
                    e.IsShowUsed = false;
                }
            }
        }

        /// <summary>
        /// tbRefresh validates and reloads, tbExit closes the form, and tbPushPurPlan pushes rows
        /// unless the user is view-only. Any other item does nothing.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string barItemKey = e.BarItemKey;
            if (!(barItemKey == "tbRefresh"))
            {
                if (barItemKey == "tbExit")
                {
                    View.Close();
                }
                else
                {
                    if (barItemKey != "tbPushPurPlan")
                    {
                        return;
                    }
                    if (MFGBillUtil.IsViewOnlyUser(View, e))
                    {
                        return;
                    }
                    PushEntrysToDB();
                }
                return;
            }
            // When validation fails, the message is shown, the click is cancelled and the grids
            // are left as they were.
            if (!RefreashVerify(out string errMsg))
            {
                View.ShowErrMessage(errMsg);
                e.Cancel = true;
            }
            else
            {
                FillEntitys();
                // FillEntitys only changes the data objects, so each of the three grids is redrawn
                // here.
                View.UpdateView("FEntity");
                View.UpdateView("FPOTraceEntity");
                View.UpdateView("FDemandTraceEntity");
            }
        }

        /// <summary>
        /// Only the ENTITYEXPORT operation is checked, and it is cancelled when the permission
        /// check fails.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            string text = e.Operation.FormOperation.Id.ToUpperInvariant();
            if (text != null && text == "ENTITYEXPORT" && !ValidatePermission(e))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The export data for FEntity is queried again with the current organization and bill
        /// number, so the exported rows come from the service and not from the grid. The two trace
        /// entries get no data source here.
        /// </summary>
        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            base.BeforeEntityExport(e);
            long value = MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId", -1);
            string laNumber = MFGBillUtil.GetValue<string>(View.Model, "FLANumber", -1);
            IOperationResult traceMtrlEntityData = TraceMtrlQueryServiceHelper.GetTraceMtrlEntityData(base.Context, value, laNumber);
            List<DynamicObject> funcResult = (List<DynamicObject>)traceMtrlEntityData.FuncResult;
            Dictionary<string, List<DynamicObject>> dataSource = new Dictionary<string, List<DynamicObject>>
            {
                {
                    "FEntity",
                    funcResult
                }
            };
            e.DataSource = dataSource;
        }

        /// <summary>
        /// A button click on the purchase order number cell opens that purchase order.
        /// </summary>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            string text = e.FieldKey.ToUpperInvariant();
            if (text != null && text == "FPURORDERNUMBER")
            {
                ShowBill(e, "FPurOrderNumber", "PUR_PurchaseOrder");
            }
        }

        /// <summary>
        /// Builds purchase plan data from the purchase order trace rows whose RowType is "1". The
        /// PushDateRange user parameter of the current user decides which of those rows are sent.
        /// </summary>
        private void PushEntrysToDB()
        {
            DynamicObjectCollection dynamicObjectCollection = View.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("POTraceEntity", null);
            DynamicObjectCollection dynamicObjectItemValue = View.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("Entity", null);
            FormMetadata parameterFormMetadata = ((FormMetadata)MetaDataServiceHelper.Load(base.View.Context, "PRD_LaUserParam", true));
            DynamicObject parameterDynamicObject = UserParamterServiceHelper.Load(base.View.Context, parameterFormMetadata.BusinessInfo, base.View.Context.UserId, "PRD_LaUserParam", "UserParameter");
            int pushDateRange = parameterDynamicObject.GetDynamicObjectItemValue("PushDateRange", 0);
            DateTime curDate = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
            DateTime curMaxDate = curDate.AddDays(pushDateRange);
            List<DynamicObject> pushGroupEntrys = new List<DynamicObject>();
            // A range of 1 sends every matching row whatever its date. Any other value keeps only
            // rows with DemandDate from today 00:00 up to, but not including, today plus the
            // range. With a range of 3 on the 10th, rows dated the 10th, 11th and 12th are kept. A
            // range of 0 makes the window empty, so the message below is shown.
            if (pushDateRange == 1)
            {
                pushGroupEntrys = dynamicObjectCollection.Where((DynamicObject x) => x.GetDynamicObjectItemValue<string>("RowType", null).Equals("1")).ToList();
            }
            else
            {
                pushGroupEntrys = dynamicObjectCollection.Where(delegate (DynamicObject x)
                {
                    if (x.GetDynamicObjectItemValue<string>("RowType", null).Equals("1"))
                    {
                        return x.GetDynamicObjectItemValue("DemandDate", DateTime.MinValue) >= curDate && x.GetDynamicObjectItemValue("DemandDate", DateTime.MinValue) < curMaxDate;
                    }
                    return false;
                }).ToList();
            }
            if (ListUtils.IsEmpty(pushGroupEntrys))
            {
                View.ShowErrMessage(ResManager.LoadKDString("没有需要推送的数据！", "0151515151805030039852", SubSystemType.MFG));
                return;
            }
            TraceMtrlPushPurOption option = new TraceMtrlPushPurOption();
            string value = MFGBillUtil.GetValue<string>(View.Model, "FLANumber", -1);
            option.lackBillNo = value;
            option.NeedPushPurGroupEntrys = pushGroupEntrys;
            // The detail rows sent are the main entry rows that have a non-blank purchase order
            // number.
            option.detailEntrys = dynamicObjectItemValue.Where((DynamicObject x) => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.GetDynamicObjectItemValue<string>("PurOrderNumber", null))).ToList();
            try
            {
                IOperationResult operationResult = TraceMtrlQueryServiceHelper.CreatePurPlanData(base.View.Context, option);
                if (operationResult.IsSuccess)
                {
                    // The push flag is set only after success, on the lack analysis bill named by
                    // FLANumber.
                    TraceMtrlQueryServiceHelper.UpdateLackBillPushFlag(base.Context, value);
                    View.ShowMessage(ResManager.LoadKDString("推送成功", "0151515151805030039853", SubSystemType.MFG));
                }
                else
                {
                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("推送失败,检查对应采购订单数据是否存在！结果为：{0}", "0151515151805030039854", SubSystemType.MFG), operationResult.FuncResult));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the service are shown with their message and stack trace, and
                // the push flag is left unset.
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("生成采购推送计划表发生异常:{0}堆栈信息为{1}", "0151515151805030039855", SubSystemType.MFG), ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Reloads the three entries for the current organization and bill number. All three are
        /// cleared before the result is checked, so a failed or empty query leaves them empty.
        /// </summary>
        private void FillEntitys()
        {
            long value = MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId", -1);
            string refreshLaNumber = MFGBillUtil.GetValue<string>(View.Model, "FLANumber", -1);
            IOperationResult traceMtrlEntityData = TraceMtrlQueryServiceHelper.GetTraceMtrlEntityData(base.Context, value, refreshLaNumber);
            List<DynamicObject> list = (List<DynamicObject>)traceMtrlEntityData.FuncResult;
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            Entity poTraceEntity = View.BusinessInfo.GetEntity("FPOTraceEntity");
            DynamicObjectCollection entityDataObject = View.Model.GetEntityDataObject(poTraceEntity);
            entityDataObject.Clear();
            DynamicObjectCollection dynamicObjectCollection = Model.DataObject["DemandTraceEntity"] as DynamicObjectCollection;
            dynamicObjectCollection.Clear();
            DynamicObjectCollection mainEntryRows = View.Model.GetEntityDataObject(entity);
            mainEntryRows.Clear();
            if (!traceMtrlEntityData.IsSuccess || ListUtils.IsEmpty(list))
            {
                return;
            }
            // The main rows come from FuncResult, while both trace collections are read from the
            // first object of SuccessDataEnity.
            DynamicObject[] array = (DynamicObject[])traceMtrlEntityData.SuccessDataEnity;
            DynamicObject dynamicObject = array.FirstOrDefault();
            DynamicObjectCollection resultPoTraceRows = dynamicObject["POTraceEntity"] as DynamicObjectCollection;
            DynamicObjectCollection resultDemandTraceRows = dynamicObject["DemandTraceEntity"] as DynamicObjectCollection;
            Model.BeginIniti();
            foreach (DynamicObject item in list)
            {
                mainEntryRows.Add(item);
            }
            foreach (DynamicObject poTraceRow in resultPoTraceRows)
            {
                entityDataObject.Add(poTraceRow);
            }
            foreach (DynamicObject demandTraceRow in resultDemandTraceRows)
            {
                dynamicObjectCollection.Add(demandTraceRow);
            }
            // The mappings run after the rows are added because each mapping is handed the whole
            // model data object. They run inside the BeginIniti/EndIniti pair together with the
            // row loading.
            LoadEntryMappingExtField(purSumExtFieldMapsOperate, "FPOTraceEntity", "POTraceEntity", keyPOTraceFormId, keyPOTraceInterId, keyPOTraceEntryId);
            LoadEntryMappingExtField(reqSumExtFieldMapsOperate, "FDemandTraceEntity", "DemandTraceEntity", keyDmTraceFormId, keyDmTraceInterId, keyDmTraceEntryId);
            LoadEntryMappingExtField(entryExtFieldMapsOperate, "FEntity", "Entity", keyEnityFormId, keyEntityInterId, keyEntityEntryId);
            Model.EndIniti();
        }

        /// <summary>
        /// Finds the form operation whose code matches mapOperateCode, ignoring case. When the form
        /// has no such operation, the entry is left unmapped.
        /// </summary>
        private void LoadEntryMappingExtField(string mapOperateCode, string entryKey, string entryProp, string billFormIdKey, string billInterIdKey, string billEntryIdKey)
        {
            FormOperation formOperation = View.BusinessInfo.GetForm().FormOperations.Where((FormOperation w) => w.Operation.EqualsIgnoreCase(mapOperateCode)).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(formOperation))
            {
                return;
            }
            ExtFieldMapOption extFieldMapOption = new ExtFieldMapOption();
            extFieldMapOption.FormId = "PRD_TraceMaterialQuery";
            extFieldMapOption.EntryKey = entryKey;
            extFieldMapOption.EntryProp = entryProp;
            extFieldMapOption.OperationNumber = mapOperateCode;
            extFieldMapOption.BillFormIdKey = billFormIdKey;
            extFieldMapOption.BillInterIdKey = billInterIdKey;
            extFieldMapOption.BillEntryIdKey = billEntryIdKey;
            extFieldMapOption.Data = View.Model.DataObject;
            ExtFieldMapOption option = extFieldMapOption;
            // The service gets the whole data object, the entry key and property, and the three
            // key field names. Only this entry's grid is redrawn, and only when the service
            // returns a non-empty FuncResult.
            IOperationResult operationResult = SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(base.Context, option);
            if (!ObjectUtils.IsNullOrEmpty(operationResult.FuncResult))
            {
                View.UpdateView(option.EntryKey);
            }
        }

        /// <summary>
        /// The field is set to the current organization only when that organization's FunctionIds
        /// include 104. Otherwise the field keeps its value.
        /// </summary>
        private void InitPrdOrgId(string fieldKey)
        {
            if (base.Context.CurrentOrganizationInfo.FunctionIds.Contains(104L))
            {
                View.Model.SetValue(fieldKey, base.Context.CurrentOrganizationInfo.ID);
            }
        }

        /// <summary>
        /// Bill selection needs an organization first. When FPrdOrgId reads as 0 the picker is
        /// cancelled and an error is shown.
        /// </summary>
        private void SelectLABillNo(BeforeF7SelectEventArgs e, string curField)
        {
            long value = MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId", -1);
            if (value == 0L)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先选择生产/委外组织!", "0151515151805000012792", SubSystemType.MFG));
                e.Cancel = true;
            }
            else
            {
                // The formatted filter is " FDocumentStatus='C' And FReserved='3'", which limits
                // the list to lack analysis bills with those two values.
                string filter = string.Format(" FDocumentStatus='{0}' And FReserved='3'", 'C');
                GetBillNoByF7(e, "PRD_LackAnalyeBill", curField, value, filter);
            }
        }

        /// <summary>
        /// Opens a single-select lookup list of formId for the given organization, with bill
        /// numbers sorted descending and the approved-view flag taken from the F7 event. An empty
        /// formId opens nothing.
        /// </summary>
        private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, long prdOrgId, string filter = "")
        {
            if (formId.Length == 0)
            {
                return;
            }
            ListSelBillShowParameter listSelBillShowParameter = new ListSelBillShowParameter
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = View.PageId,
                MultiSelect = false,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                UseOrgId = prdOrgId,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = $" {filter} ",
                    OrderBy = " FBILLNO DESC "
                }
            };
            View.ShowForm(listSelBillShowParameter, delegate (FormResult result)
            {
                // The callback acts only when at least one row is returned.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection listSelectedRowCollection = (ListSelectedRowCollection)result.ReturnData;
                    long entryId = 0L;
                    // When the first row's entry key parses to a number of 0 or less, a message is
                    // shown and the field is unchanged. A key that parses to a positive number, or
                    // does not parse at all, falls through to set the field.
                    if (long.TryParse(listSelectedRowCollection[0].EntryPrimaryKeyValue, out entryId) && entryId <= 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择缺料分析单的一条分录", "0151515151805000012793", SubSystemType.MFG));
                    }
                    else
                    {
                        // The selected bill numbers are joined with ";" and the trailing separator
                        // is trimmed. One row "A1" gives "A1;" and then "A1".
                        string text = string.Empty;
                        foreach (ListSelectedRow item in listSelectedRowCollection)
                        {
                            text = text + item.BillNo + ";";
                        }
                        View.Model.SetValue(selectColumn, text.TrimEnd(';'));
                    }
                }
            });
        }

        /// <summary>
        /// Gathers each failed check as a line of errMsg, which is empty when every check passes.
        /// At present the only check is that FPrdOrgId is not 0.
        /// </summary>
        private bool RefreashVerify(out string errMsg)
        {
            bool result = true;
            StringBuilder stringBuilder = new StringBuilder();
            if (MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId", -1) == 0L)
            {
                stringBuilder.AppendLine(ResManager.LoadKDString("请至少选择一个生产/委外组织来进行追料查询。", "0151515151805000012794", SubSystemType.MFG));
                result = false;
            }
            errMsg = stringBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Checks the operation's permission item against the form of this view, and shows a
        /// message with the operation name in the user's locale when the check fails.
        /// </summary>
        private bool ValidatePermission(BeforeDoOperationEventArgs e)
        {
            bool hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(View, View.BillBusinessInfo.GetForm().Id, e.Operation.FormOperation.PermissionItemId);
            if (!hasPermission)
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("没有追料查询的{0}权限！", "0151515151805000012795", SubSystemType.MFG), e.Operation.FormOperation.OperationName[View.Context.UserLocale.LCID]));
                hasPermission = false;
            }
            return hasPermission;
        }

        /// <summary>
        /// Looks up the bill's FID by bill number and opens the first match in view mode. Nothing
        /// opens when there is no match.
        /// </summary>
        private void ShowBill(EntryButtonCellClickEventArgs e, string fieldKey, string formId)
        {
            string text = Model.GetValue(fieldKey, e.Row) as string;
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
            {
                FormId = formId
            };
            queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FID"));
            // Single quotes in the bill number are doubled inside the literal, and a null value is
            // matched as an empty string.
            queryBuilderParemeter.FilterClauseWihtKey = $" FBillNo = '{(text ?? string.Empty).Replace("'", "''")}' ";
            DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, null);
            if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
            {
                long num = Convert.ToInt64(dynamicObjectCollection[0][0]);
                BillShowParameter billShowParameter = new BillShowParameter
                {
                    FormId = formId,
                    Status = OperationStatus.VIEW,
                    PKey = num.ToString()
                };
                View.ShowForm(billShowParameter);
            }
        }
    }
}
