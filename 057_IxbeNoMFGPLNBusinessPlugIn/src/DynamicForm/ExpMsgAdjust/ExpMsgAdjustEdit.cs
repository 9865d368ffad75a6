/*
 * Lists exception messages from a planning computation, with their detail rows, and lets the user
 * filter, open the source documents and adjust the messages. OnLoad either shows the filter dialog
 * or, when the form is opened with a computation bill number and id, writes them into the default
 * scheme's filter and loads at once. Both routes end in AfterFilter, which sends the filter
 * options to a server service through a loading form and stores the returned header and detail
 * dictionaries. EntryDatas and DEntryDatas keep the full result, while SubEntryDatas and
 * SubDEntryDatas keep the part currently shown; BindEntitys rebuilds both grids from whichever
 * pair it receives. Toolbar items and the ExpAdjust operation add conflict clearing, a conflict
 * list and the adjustment of selected unadjusted rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.ExpMsgAdjust
{
    [Description("例外信息调整 - 表单")]
    public class ExpMsgAdjustEdit : BaseControlRpt
    {
        // 单据体数据（筛选结果集），键是行标识
        protected Dictionary<string, DynamicObject> EntryDatas = new Dictionary<string, DynamicObject>();
        // 带二级筛选的单据体数据，键是行标识
        protected Dictionary<string, DynamicObject> SubEntryDatas = new Dictionary<string, DynamicObject>();
        // 单据体明细数据（筛选结果集），键是关联的单据体行标识
        protected Dictionary<string, List<DynamicObject>> DEntryDatas = new Dictionary<string, List<DynamicObject>>();
        // 带二级筛选的明细数据，键是关联的单据体行标识
        protected Dictionary<string, List<DynamicObject>> SubDEntryDatas = new Dictionary<string, List<DynamicObject>>();
        /// <summary>
        /// Set by the filter dialog callback or, in OnLoad, by the default scheme lookup.
        /// AfterFilter, GetEmaOption, SetHeadTitle and ShowOrHideFields all read it, and
        /// GetEmaOption and SetHeadTitle read its CustomFilter without a null check.
        /// </summary>
        protected FilterParameter FilterPara;

        /// <summary>
        /// Builds a new list on every read. ShowOrHideFields hides an FEntity column only when its
        /// key is in this list and also absent from the scheme's column info. A key outside this
        /// list stays visible whatever the scheme says.
        /// </summary>
        protected List<string> CanHideFieldKeys
        {
            get
            {
                return new List<string>()
                {
                    "FOrgId",
                    "FBillStatus",
                    "FPLOBStatus",
                    "FMWOBStatus",
                    "FMaterialModel",
                    "FAuxPropId",
                    "FBomId",
                    "FMTONO",
                    "FExpMsg",
                    "FSupplierId",
                    "FWorkShopId",
                    "FBusinesserId",
                    "FBuyerId",
                    "FApplicantId",
                    "FAdjustId",
                    "FAdjustStatus",
                    "FAdjustDate",
                    "FCHBillNoSeq"
                };
            }
        }

        public override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Filled through the out parameter of GetDefaultcheme. hasScheme tells whether a
            // default scheme for this form and filter form was found.
            string defaultSchemeId = string.Empty;
            // 界面方案默认
            bool hasScheme = GetDefaultcheme("PLN_ExpMsgAdjust", "PLN_ExpMsgAdjustFilter", out FilterPara, out defaultSchemeId);

            JSONObject customFilterOption = new JSONObject();
            // 从计算结果报表过来
            Dictionary<string, object> customParam = View.OpenParameter.GetCustomParameters();
            // Both keys must be present. Only then are their values passed on, either into the
            // scheme filter or as custom options for the filter dialog.
            if (customParam != null
                && customParam.ContainsKey("WS_MRPBillNo") && customParam.ContainsKey("WS_ComputeId"))
            {
                customFilterOption.Add("WS_MRPBillNo", customParam["WS_MRPBillNo"]);
                customFilterOption.Add("WS_ComputeId", customParam["WS_ComputeId"]);
                // When a scheme filter exists, the dialog is skipped: the values go into
                // CustomFilter, the data loads and the method returns. When FilterPara is null,
                // control falls through and shows the dialog with the two values as options.
                if (FilterPara != null)
                {
                    // A scheme may have no custom filter object yet. An empty one of the filter
                    // form's dynamic type is created so the two values have a target.
                    if (FilterPara.CustomFilter == null)
                    {
                        FormMetadata filterMetadata = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_ExpMsgAdjustFilter");
                        FilterPara.CustomFilter = new DynamicObject(filterMetadata.BusinessInfo.GetDynamicObjectType());
                    }

                    // Both values are stored as strings via ToString, so the custom parameters
                    // must not be null here.
                    FilterPara.CustomFilter.SetDynamicObjectItemValue("MRPBillNo", customParam["WS_MRPBillNo"].ToString());
                    FilterPara.CustomFilter.SetDynamicObjectItemValue("ComputeId", customParam["WS_ComputeId"].ToString());
                    AfterFilter();
                    return;
                }
            }

            // The dialog opens with the default scheme id when one exists, otherwise with an empty
            // id. The options object is empty unless the report parameters were present.
            if (hasScheme)
            {
                this.ShowFilter(defaultSchemeId, customFilterOption);
            }
            else
            {
                this.ShowFilter("", customFilterOption);
            }
        }

        public override void AfterBindData(System.EventArgs e)
        {
            base.AfterBindData(e);
            // Runs after every data bind so the exception type combo always shows the restricted
            // list.
            SetExpTypes();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Only tbClearConflict is guarded by the view-only user check. Filtering, refreshing
            // and viewing the conflict list run for any user.
            switch (e.BarItemKey)
            {
                case "tbFilter":
                    ShowFilter();
                    break;
                case "tbRefresh":
                    AfterFilter();
                    break;
                case "tbClearConflict":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e)) { return; }
                    ClearConfict();
                    break;
                case "tbConflictList":
                    ViewConflictList();
                    break;
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                // Rejects a suggested quantity below the row's executed quantity. Example:
                // executed 30, input 25 shows the error and cancels the edit, while input 30 is
                // accepted. Input that does not parse as a decimal fails TryParse, so this check
                // does not block it.
                case "FSuggestQty":
                    decimal suggestQty = 0;
                    var excutedQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FExcutedQty", e.Row);
                    if (Decimal.TryParse(Convert.ToString(e.Value), out suggestQty) && suggestQty < excutedQty)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("建议数量不能小于已执行数量", "0151515153521000022711", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FQueryObjects":
                    // The multi-select value arrives as a string array. It is joined with commas
                    // to match the split in FilterByTypeStr, and a null or empty array becomes an
                    // empty string.
                    string[] values = e.NewValue as string[];
                    string value = values.IsEmpty() ? string.Empty : string.Join(",", values);
                    FilterByTypeStr(value, "DObjectTypeId_Id");
                    break;
                case "FExceptionTypes":
                    // The exception type combo value is already a comma-separated string, so it is
                    // passed through as is.
                    FilterByTypeStr(Convert.ToString(e.NewValue), "DExceptionType");
                    break;
            }
        }

        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // Only row clicks in the header grid move the focus in the detail grid.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FEntity"))
            {
                LocationDEntrys(e.Row);
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Every button cell click is forwarded. ShowBizForm acts only on the FBILLNO and
            // FDBILLNO keys and ignores the rest.
            ShowBizForm(e.FieldKey, e.Row);
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // A missing or failed operation result returns before the switch, so no adjustment
            // runs after a failed ExpAdjust.
            if (ObjectUtils.IsNullOrEmpty(e.OperationResult) || !e.OperationResult.IsSuccess) { return; }
            switch (e.Operation.Operation)
            {
                case "ExpAdjust":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e)) { return; }
                    // The operation's own result object is passed in, so ExecuteAdjust can clear
                    // it and merge the conflict and adjustment results into it.
                    ExecuteAdjust(e.OperationResult);
                    break;
            }
        }

        #region 筛选、数据绑定
        /// <summary>
        /// 显示界面方案
        /// </summary>
        private void ShowFilter(string defaultSchemeId = "", JSONObject customParams = null)
        {
            MFGBillUtil.ShowFilterForm(this.View, "PLN_ExpMsgAdjust", defaultSchemeId, filterResult =>
            {
                // Only a FilterParameter return replaces FilterPara and reloads. Any other return
                // data leaves the current filter and grids untouched.
                if (filterResult.ReturnData is FilterParameter)
                {
                    FilterPara = filterResult.ReturnData as FilterParameter;
                    AfterFilter();
                }
            }, customParams, "PLN_ExpMsgAdjustFilter");
        }

        /// <summary>
        /// 处理筛选返回的数据
        /// </summary>
        private void AfterFilter()
        {
            // With no filter there is nothing to query, so the grids keep their previous contents.
            if (ObjectUtils.IsNullOrEmpty(FilterPara)) { return; }
            // The option is built first. The header fields and column visibility are set from it
            // before the asynchronous load starts.
            ExpMsgAdjustOption option = GetEmaOption();
            // 设置头部查询方案的内容
            SetHeadTitle(option);
            // 显示隐藏字段
            ShowOrHideFields();
            // The service receives context, filter, option and an OperateOption in this order. The
            // OperateOption carries this task's own id under "TaskId".
            TaskProxyItem task = new TaskProxyItem();
            var varable = OperateOption.Create();
            varable.SetVariableValue("TaskId", task.TaskId);
            List<object> paraList = new List<object>();
            paraList.Add(this.Context);
            paraList.Add(FilterPara);
            paraList.Add(option);
            paraList.Add(varable);
            task.Parameters = paraList.ToArray();
            // An assembly-qualified type name given as a string. Renaming or moving the service
            // class means updating this string and MethodName as well.
            task.ClassName = "IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.ExpMsgAdjustService,IxbeNo.MFG.PLN.App.Core";
            task.MethodName = "GetExpMsgAdjustDatas";

            // 取值后的操作
            FormUtils.ShowLoadingForm(View, task, null, false, (result) =>
            {
                // The view may already be closed when the callback runs, so nothing is bound then.
                if (ObjectUtils.IsNullOrEmpty(View))
                {
                    return;
                }
                // On a failed or empty result nothing is reassigned, and the previous data stays
                // on screen.
                if (!ObjectUtils.IsNullOrEmpty(result) && result.IsSuccess)
                {
                    // FuncResult is expected to hold header rows keyed by row id (Item1) and lists
                    // of detail rows keyed by their header's row id (Item2).
                    Tuple<Dictionary<string, DynamicObject>, Dictionary<string, List<DynamicObject>>> datas = (Tuple<Dictionary<string, DynamicObject>, Dictionary<string, List<DynamicObject>>>)result.FuncResult;
                    if (!ObjectUtils.IsNullOrEmpty(datas))
                    {
                        // The full and shown references point to the same dictionaries after a
                        // load. FilterByTypeStr later replaces only the Sub references with new
                        // dictionaries and never changes the full ones.
                        this.EntryDatas = this.SubEntryDatas = datas.Item1;
                        this.DEntryDatas = this.SubDEntryDatas = datas.Item2;
                    }
                    else
                    {
                        // A null tuple gives empty dictionaries, so the grids are cleared instead
                        // of keeping stale rows.
                        this.EntryDatas = this.SubEntryDatas = new Dictionary<string, DynamicObject>();
                        this.DEntryDatas = this.SubDEntryDatas = new Dictionary<string, List<DynamicObject>>();
                    }
                    BindEntitys(this.EntryDatas, this.DEntryDatas);
                }
            });
        }

        protected virtual void SetExpTypes()
        {
            // Only these six codes stay selectable in the header combo. A code missing from the
            // field's metadata is simply left out.
            HashSet<string> disExpTypeCodes = new HashSet<string>
            {
                "10",  // 提前下单
                "11",  // 推迟下单
                "15",  // 提前交货
                "16",  // 推迟交货
                "21",  // 取消采购
                "20",  // 取消计划订单
            };
            MulComboField field = this.View.BusinessInfo.GetField("FExceptionTypes") as MulComboField;
            var enums = field.EnumObject;
            // Sorting by Seq keeps the combo in metadata order rather than the order of the code
            // set.
            var orginItems = enums.GetDynamicValue<DynamicObjectCollection>("Items", null).OrderBy(g => g.GetDynamicValue<int>("Seq", 0)).ToList();
            var items = orginItems.Where(w => disExpTypeCodes.Contains(w.GetDynamicValue<string>("Value", null))).ToList();
            List<EnumItem> enumItems = new List<EnumItem>();
            foreach (var item in items)
            {
                // Value, caption and sequence are copied from the metadata items, so captions keep
                // their localized values.
                enumItems.Add(new EnumItem { Value = item.GetDynamicValue<string>("Value", null), Caption = item.GetDynamicValue<LocaleValue>("Caption", null), Seq = item.GetDynamicValue<int>("Seq", 0) });
            }

            ComboFieldEditor fieldEdit = this.View.GetControl<ComboFieldEditor>("FExceptionTypes");
            fieldEdit.SetComboItems(enumItems);
        }

        /// <summary>
        /// 获取界面方案的数据
        /// </summary>
        /// <returns></returns>
        private ExpMsgAdjustOption GetEmaOption()
        {
            // Translates the filter form's custom filter object into the option the server service
            // takes. Properties whose filter value is empty keep the option's defaults.
            ExpMsgAdjustOption option = new ExpMsgAdjustOption();

            DynamicObject customFilter = this.FilterPara.CustomFilter;
            // 组织
            List<long> orgIds = new List<long>();
            // Organization multi-select entries each give their OrgIds_Id. An empty selection
            // leaves an empty list rather than null.
            DynamicObjectCollection orgs = customFilter.GetDynamicValue<DynamicObjectCollection>("OrgIds", null);
            if (!orgs.IsEmpty())
            {
                orgIds = orgs.Select(s => s.GetDynamicValue<long>("OrgIds_Id", 0)).ToList();
            }
            option.OrgIds = orgIds;
            // 业务对象
            List<string> queryObjectFormIds = new List<string>();
            DynamicObjectCollection queryObjecies = customFilter.GetDynamicValue<DynamicObjectCollection>("QueryObject", null);
            if (!queryObjecies.IsEmpty())
            {
                queryObjectFormIds = queryObjecies.Select(s => s.GetDynamicValue<string>("QueryObject_Id", null)).ToList();
            }
            option.QueryObject = queryObjectFormIds;
            // 例外类型
            string exceptionType = customFilter.GetDynamicValue<string>("ExceptionType", null);
            // Exception type, plan strategy, order status and operation plan status are
            // comma-separated strings. A blank value leaves the option's list unassigned.
            if (!exceptionType.IsNullOrEmptyOrWhiteSpace())
            {
                option.ExceptionType = exceptionType.Split(',').ToList();
            }
            // 物料范围
            DynamicObject beginMtrlId = customFilter.GetDynamicValue<DynamicObject>("BeginMaterialId", null);
            // The material range is passed as material numbers, not ids. A missing begin or end
            // material gives an empty string.
            string beginMtrlNumber = beginMtrlId.IsNullOrEmpty() ? string.Empty : beginMtrlId.GetDynamicValue<string>("Number", null);
            DynamicObject endMtrlId = customFilter.GetDynamicValue<DynamicObject>("EndMaterialId", null);
            string endMtrlNumber = endMtrlId.IsNullOrEmpty() ? string.Empty : endMtrlId.GetDynamicValue<string>("Number", null);
            option.BeginMtrlNumber = beginMtrlNumber;
            option.EndMtrlNumber = endMtrlNumber;
            // 计划策略
            string planStrategy = customFilter.GetDynamicObjectItemValue<string>("PlanStrategy", null);
            if (!planStrategy.IsNullOrEmptyOrWhiteSpace())
            {
                option.PlanStrategy = planStrategy.Split(',').ToList();
            }
            // 工单状态
            string moStatus = customFilter.GetDynamicObjectItemValue<string>("MoStatus", null);
            if (!moStatus.IsNullOrEmptyOrWhiteSpace())
            {
                option.MoStatus = moStatus.Split(',').ToList();
            }
            // 工序计划状态
            string woStatus = customFilter.GetDynamicObjectItemValue<string>("WOStatus", null);
            if (!woStatus.IsNullOrEmptyOrWhiteSpace())
            {
                option.WoStatus = woStatus.Split(',').ToList();
            }
            // 物料追溯号：分号分隔
            string mtoNos = customFilter.GetDynamicValue<string>("MtoNos", null);
            if (!mtoNos.IsNullOrEmptyOrWhiteSpace())
            {
                // Full-width semicolons are turned into ASCII ones before splitting, and blank
                // pieces are dropped. Example: "A；B;;C" gives A, B and C.
                string[] ctx = mtoNos.Replace("；", ";").Split(';');
                option.MtoNos = ctx.Where(w => !w.IsNullOrEmptyOrWhiteSpace()).ToList();
            }
            // Defaults to false when the filter has no value for it.
            option.DisEmptyMtoNo = customFilter.GetDynamicValue<bool>("DisEmptyMtoNo", false);
            // 物料供应商
            DynamicObject supplierId = customFilter.GetDynamicValue<DynamicObject>("SupplierId", null);
            if (!supplierId.IsNullOrEmpty())
            {
                // Supplier, planner, buyer, workshop and applicant each pass the MsterId of the
                // selected base data. A field left unselected leaves the option value at its
                // default.
                option.MSupplierId = supplierId.GetDynamicValue<long>("MsterId", 0);
            }
            // 计划员
            DynamicObject planerId = customFilter.GetDynamicValue<DynamicObject>("PlanerId", null);
            if (!planerId.IsNullOrEmpty())
            {
                option.MPlanerId = planerId.GetDynamicValue<long>("MsterId", 0);
            }
            // 采购员
            DynamicObject buyerId = customFilter.GetDynamicValue<DynamicObject>("BuyerId", null);
            if (!buyerId.IsNullOrEmpty())
            {
                option.MBuyerId = buyerId.GetDynamicValue<long>("MsterId", 0);
            }
            // 生产车间
            DynamicObject workShopId = customFilter.GetDynamicValue<DynamicObject>("WorkShopId", null);
            if (!workShopId.IsNullOrEmpty())
            {
                option.MWorkShopId = workShopId.GetDynamicValue<long>("MsterId", 0);
            }
            // 制单人
            DynamicObject applicantId = customFilter.GetDynamicValue<DynamicObject>("ApplicantId", null);
            if (!applicantId.IsNullOrEmpty())
            {
                option.MApplicantId = applicantId.GetDynamicValue<long>("MsterId", 0);
            }
            // Computation number and id. In the report path, OnLoad writes them into the custom
            // filter before this runs.
            option.ComputeNo = customFilter.GetDynamicValue<string>("MrpBillNo", null);
            option.ComputeId = customFilter.GetDynamicValue<string>("ComputeId", null);
            return option;
        }

        /// <summary>
        /// 设置头部查询方案的内容
        /// </summary>
        protected virtual void SetHeadTitle(ExpMsgAdjustOption emaOption)
        {
            DynamicObject customFilter = this.FilterPara.CustomFilter;
            // Mirrors the option into the header fields, so the header shows which filter produced
            // the grids.
            this.View.Model.SetValue("FOrgIds", emaOption.OrgIds);
            this.View.Model.SetValue("FQueryObjects", emaOption.QueryObject);
            string exceptionType = string.Join(",", emaOption.ExceptionType);
            this.View.Model.SetValue("FExceptionTypes", exceptionType);
            // Both material numbers are combined into one display text by the base class helper.
            this.View.Model.SetValue("FMaterialScope", GetTitleScope(emaOption.BeginMtrlNumber, emaOption.EndMtrlNumber));
            // MtoNos are joined with semicolons, the same separator GetEmaOption splits on.
            this.View.Model.SetValue("FHMtoNo", string.Join(";", emaOption.MtoNos));
            this.View.Model.SetValue("FHSupplierId", emaOption.MSupplierId);
            this.View.Model.SetValue("FHPlanerId", emaOption.MPlanerId);
            this.View.Model.SetValue("FHBuyerId", emaOption.MBuyerId);
            this.View.Model.SetValue("FMrpBillNo", emaOption.ComputeNo);
            this.View.Model.SetValue("FComputeId", emaOption.ComputeId);
        }

        /// <summary>
        /// 绑定第一层级实体和二层级实体数据
        /// </summary>
        /// <param name="entryDatas"></param>
        /// <param name="dEntryDatas"></param>
        protected virtual void BindEntitys(Dictionary<string, DynamicObject> entryDatas, Dictionary<string, List<DynamicObject>> dEntryDatas)
        {
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            Entity dEntryEntity = this.View.BusinessInfo.GetEntity("FDEntity");
            DynamicObjectCollection entrys = this.View.Model.GetEntityDataObject(entryEntity);
            DynamicObjectCollection dEntrys = this.View.Model.GetEntityDataObject(dEntryEntity);
            // Both grids are cleared first so that rebinding replaces the rows instead of
            // appending to them.
            entrys.Clear();
            dEntrys.Clear();

            // 处理映射界面，否则引用关系无法触发
            this.Model.BeginIniti();
            // 赋值单据体实体
            int entrySeq = 1;
            foreach (var item in entryDatas)
            {
                //单据体分录序号
                var obj = item.Value;
                // Seq is renumbered from 1 in dictionary enumeration order. The objects added are
                // the dictionary values themselves, so the new Seq is also written into the stored
                // entries.
                obj.SetDynamicObjectItemValue("Seq", entrySeq++);
                entrys.Add(obj);
            }

            // 必须跟第二层实体分开赋值，否则会出现序号串行
            // 赋值关键字段实体明细
            int detailSeq = 1;
            // Detail Seq runs on across all groups rather than restarting per header row. Example:
            // groups of 2 and 3 details get 1 to 5, and each group stays contiguous.
            foreach (var item in dEntryDatas)
            {
                var details = item.Value.ToList();

                foreach (var detail in details)
                {
                    detail.SetDynamicObjectItemValue("Seq", detailSeq++);
                    dEntrys.Add(detail);
                }          
            }
            // Closes the initialization bracket opened before the rows were added; UpdateView
            // comes after it so the grids redraw with the complete data.
            this.Model.EndIniti();
            // 界面刷新
            View.UpdateView("FEntity");
            View.UpdateView("FDEntity");
        }

        /// <summary>
        /// 显示或隐藏字段
        /// </summary>
        private void ShowOrHideFields()
        {
            // Without a filter there is no column info, so visibility is left as it is.
            if (ObjectUtils.IsNullOrEmpty(this.FilterPara)) { return; }
            List<string> columnKeys = new List<string>();
            // The scheme's column info lists the keys the user chose to show.
            if (!ListUtils.IsEmpty(FilterPara.ColumnInfo))
            {
                columnKeys.AddRange(FilterPara.ColumnInfo.Select(s => s.Key));
            }
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            foreach (var field in entity.Fields)
            {
                // Header fields are skipped; only grid columns of FEntity are toggled.
                if (field.Entity is HeadEntity) continue;
                var control = this.View.GetControl(field.Key);
                if (control == null) { continue; }
                // 如果方案中的字段不显示需要判断该字段是否在默认不显示的字段值内；如果在默认不显示的字段值内则不显示，否则显示
                if (!columnKeys.Contains(field.Key) && this.CanHideFieldKeys.Contains(field.Key))
                {
                    control.Visible = false;
                }
                else
                {
                    control.Visible = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// 根据选择的行定位明细数据的位置
        /// </summary>
        /// <param name="rowIndex"></param>
        private void LocationDEntrys(int rowIndex)
        {
            DynamicObject dataRow;
            // The rowIndex argument is overwritten by the model's current row, so the current row
            // is used rather than the clicked index.
            if (!this.View.Model.TryGetEntryCurrentRow("FEntity", out dataRow, out rowIndex))
            {
                return;
            }
            string rowId = dataRow.GetDynamicValue<string>("RowId", null);
            List<DynamicObject> dEntrys;
            // The lookup uses the shown detail set, so positioning follows the active filter. A
            // header row without shown details leaves the focus where it is.
            if (!this.SubDEntryDatas.TryGetValue(rowId, out dEntrys))
            {
                return;
            }
            // BindEntitys adds each group's details together, so the first detail marks the top of
            // that header row's block.
            DynamicObject dEntry = dEntrys.First();
            // 查询到明细具体位置
            Entity dEntryEntity = this.View.BusinessInfo.GetEntity("FDEntity");
            DynamicObjectCollection dEntrysDataSet = this.View.Model.GetEntityDataObject(dEntryEntity);
            // IndexOf matches by reference. It finds the row because the grid holds the same
            // objects as the dictionaries.
            var locationRow = dEntrysDataSet.IndexOf(dEntry);
            this.View.SetEntityFocusRow("FDEntity", locationRow);
        }

        /// <summary>
        /// 根据例外类型过滤
        /// </summary>
        /// <param name="typeStr"> eg. 例外类型： '1111,0222'， 对象类型："ENG_ENGINEERING,PLN_MATERIALREQLIST"</param>
        private void FilterByTypeStr(string typeStr, string propertyName)
        {
            // 重置二次刷新的数据
            HashSet<string> typeIdStr = new HashSet<string>(typeStr.Split(','));
            // Fresh dictionaries are built each time, so the full result in EntryDatas and
            // DEntryDatas stays intact for the next filter.
            this.SubEntryDatas = new Dictionary<string, DynamicObject>();
            this.SubDEntryDatas = new Dictionary<string, List<DynamicObject>>();
            foreach (var dEntrys in DEntryDatas)
            {
                var entrys = dEntrys.Value;
                foreach (var entry in entrys)
                {
                    var type = entry.GetDynamicValue<string>(propertyName, null);
                    if (typeIdStr.Contains(type))
                    {
                        // 找对应的单据体数据，如果没有则新增
                        string rowId = entry.GetDynamicValue<string>("DRowId", null);
                        if (SubDEntryDatas.Keys.Contains(rowId))
                        {
                            SubDEntryDatas[rowId].Add(entry);
                        }
                        else
                        {
                            SubDEntryDatas.Add(rowId, new List<DynamicObject> { entry });

                        }
                        // Each header row is added once. A header id missing from EntryDatas is
                        // skipped, so its details can be shown without a header row.
                        if (!SubEntryDatas.Keys.Contains(rowId))
                        {
                            DynamicObject entryDy;
                            if (EntryDatas.TryGetValue(rowId, out entryDy))
                            {
                                SubEntryDatas.Add(rowId, entryDy);
                            }
                        }
                    }
                }
            }

            // Rebinding renumbers Seq on both levels for the filtered subset.
            BindEntitys(SubEntryDatas, SubDEntryDatas);
        }

        /// <summary>
        /// 显示业务对象
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="row"></param>
        private void ShowBizForm(string fieldKey, int row)
        {
            // A blank key does nothing. Keys are matched in upper case, so the comparison ignores
            // case.
            if (fieldKey.IsNullOrEmptyOrWhiteSpace()) { return; }
            Entity entry = this.View.BusinessInfo.GetEntity("FEntity");
            Entity dEntry = this.View.BusinessInfo.GetEntity("FDEntity");
            DynamicObject dataRow, dRow;
            // 对象类型标识，单据标识，组织
            string typeIdStr = string.Empty, billIdStr = string.Empty;
            long orgId = 0;
            switch (fieldKey.ToUpperInvariant())
            {
                case "FBILLNO":
                    // FBILLNO reads the header row and FDBILLNO reads the detail row at the same
                    // index, each from its own set of type, bill id and org properties.
                    dataRow = this.View.Model.GetEntityDataObject(entry, row);
                    typeIdStr = dataRow.GetDynamicValue<string>("ObjectTypeId_Id", null);
                    billIdStr = dataRow.GetDynamicValue<string>("BillId", null);
                    orgId = dataRow.GetDynamicValue<long>("OrgId_Id", 0);
                    ShowBizBill(typeIdStr, billIdStr, orgId);
                    break;
                case "FDBILLNO":
                    dRow = this.View.Model.GetEntityDataObject(dEntry, row);
                    typeIdStr = dRow.GetDynamicValue<string>("DObjectTypeId_Id", null);
                    billIdStr = dRow.GetDynamicValue<string>("DBillId", null);
                    orgId = dRow.GetDynamicValue<long>("DOrgId_Id", 0);
                    ShowBizBill(typeIdStr, billIdStr, orgId);
                    break;
            }
        }

        /// <summary>
        /// 查看业务单据
        /// </summary>
        /// <param name="formId">对象类型标识</param>
        /// <param name="billId">单据标识</param>
        /// <param name="orgId">组织</param>
        protected virtual void ShowBizBill(string formId, string billId, long orgId)
        {
            // Blank form or bill ids do nothing. An orgId of 0 or less skips the permission check
            // and opens the bill directly.
            if (formId.IsNullOrEmptyOrWhiteSpace() || billId.IsNullOrEmptyOrWhiteSpace()) { return; }
            // 有组织时校验业务对象权限
            if (orgId > 0)
            {
                var isSuccess = this.PermissionFromId(formId, orgId);
                if (!isSuccess)
                {
                    return;
                }
            }
            BillShowParameter showPara = new BillShowParameter();
            showPara.FormId = formId;
            showPara.PKey = billId;
            // The bill opens in view status as a child of this page.
            showPara.Status = Kingdee.BOS.Core.Metadata.OperationStatus.VIEW;
            showPara.ParentPageId = this.View.PageId;
            this.View.ShowForm(showPara);
        }

        private bool PermissionFromId(string formId, long orgId)
        {
            // Asks the permission service which organizations hold the given permission item for
            // this business object. Access is refused when that list is empty, or when orgId is
            // positive and not in it. Example: the service returns 100 and 200, orgId 300 gives a
            // warning and false.
            bool result = true;

            var businessObject = new BusinessObject() { Id = formId };
            //根据FormId获取 拥有指定权限功能 的有效组织,如果我没有这个组织下该业务对象的查看权限，那么我就不能操作单据
            List<long> orgIdList = PermissionServiceHelper.GetPermissionOrg(this.View.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (ListUtils.IsEmpty(orgIdList) || (orgId > 0 && !orgIdList.Contains(orgId)))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 清除冲突
        /// </summary>
        private void ClearConfict()
        {
            // Deletes the conflict data stored for this business form id.
            MFGServiceHelper.DeleteAllBusinessConflictData(this.Context, "PLN_ExpMsgAdjust", "");
            string businessName = ResManager.LoadKDString("例外信息", "015098000021369", SubSystemType.MFG);
            string successMsg = businessName + ResManager.LoadKDString("冲突清除成功", "0151515153521000022712", SubSystemType.MFG);
            OperateResultCollection results = new OperateResultCollection();
            // One successful result carrying the message is built so it can be written to the
            // operation log.
            OperateResult result = new OperateResult() { Message = successMsg, SuccessStatus = true };
            results.Add(result);
            string formId = this.View.BillBusinessInfo.GetForm().SubsysId;
            string operateName = ResManager.LoadKDString("清除冲突", "015098000012560", SubSystemType.MFG);
            // The log entry uses the form's subsystem id together with this form id.
            MFGCommonUtil.WriteSystemOperateLog(this.Context, formId, "PLN_ExpMsgAdjust", successMsg, results);
            this.View.ShowMessage(successMsg);
        }

        /// <summary>
        /// 查看冲突单
        /// </summary>
        private void ViewConflictList()
        {
            // Opens the conflict list as a multi-select lookup, restricted to this form's conflict
            // records and the same permission item used in PermissionFromId.
            ListShowParameter showPara = new ListShowParameter();
            showPara.FormId = "MFG_BusinessConflict";
            showPara.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            showPara.IsLookUp = true;
            showPara.MultiSelect = true;
            showPara.ListFilterParameter.Filter = string.Format(" FBizFormId='{0}' ", "PLN_ExpMsgAdjust");
            List<long> orgIdList = new List<long>();
            // The org filter uses the header organizations. Example: orgs 100 and 200 give "
            // FBizFormId='PLN_ExpMsgAdjust' " AND " FCONTROLORGID IN(100,200) ".
            DynamicObjectCollection orgs = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrgIds", null);
            if (!orgs.IsEmpty())
            {
                orgIdList = orgs.Select(s => s.GetDynamicValue<long>("OrgIds_Id", 0)).ToList();
                string filter1 = string.Format(" FCONTROLORGID IN({0}) ", string.Join<long>(",", orgIdList));
                showPara.ListFilterParameter.Filter = StringUtils.JoinFilterString(showPara.ListFilterParameter.Filter, filter1, "AND");
            }
            // 增加筛选界面过滤
            showPara.ListFilterParameter.Filter = StringUtils.JoinFilterString(showPara.ListFilterParameter.Filter, "", "AND");
            this.View.ShowForm(showPara);
        }

        /// <summary>
        /// Runs after a successful ExpAdjust operation. It keeps selected rows whose status is "N",
        /// reports the others, registers conflicts, adjusts the bills and then removes the
        /// conflicts again.
        /// </summary>
        private void ExecuteAdjust(IOperationResult adjustResult)
        {
            // 获取选择数据
            DynamicObjectCollection entityAdjust = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            // Selection is read from the rows currently in the model, which is the filtered subset
            // after FilterByTypeStr.
            var seledRows = entityAdjust.Where(w => w.GetDynamicValue<bool>("Selected", false)).ToList();
            // 必须求选择数据
            if (seledRows.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015098000017213", SubSystemType.MFG));
                return;
            }
            // 剔除已经解决的数据
            List<DynamicObject> rows = new List<DynamicObject>();
            List<long> invalidRows = new List<long>();
            foreach (var row in seledRows)
            {
                var status = row.GetDynamicValue<string>("AdjustStatus", null);
                // Only status "N", compared ignoring case, proceeds. Example: selected rows with
                // Seq 2 and 5, where row 5 has another status, report 5 and adjust row 2.
                if (!StringUtils.EqualsIgnoreCase(status, "N"))
                {
                    var seq = row.GetDynamicValue<long>("Seq", 0);
                    invalidRows.Add(seq);
                    continue;
                }
                else
                {
                    rows.Add(row);
                }
            }
            string showMsg;
            if (!invalidRows.IsEmpty())
            {
                showMsg = string.Format(ResManager.LoadKDString("选择的序号为{0}的分录不为未调整，无需调整。", "0151515153521030042737", SubSystemType.MFG), string.Join<long>(",", invalidRows));
                View.ShowMessage(showMsg);
            }
            // 必须求未调整的选择数据
            if (!adjustResult.OperateResult.IsEmpty())
            {
                // The operation's own messages are cleared before the conflict and adjustment
                // results are merged in.
                adjustResult.OperateResult.Clear();
            }
            if (rows.IsEmpty())
            {
                return;
            }
            // 冲突校验
            var conflictResult = ExpMsgAdjustServiceHelper.SetExpMsgAdjustConflict(this.Context,
                rows);
            adjustResult.MergeResult(conflictResult);
            // 通过需求调整
            if (!conflictResult.SuccessDataEnity.IsEmpty())
            {
                var dict = conflictResult.FuncResult as List<long>;
                try
                {
                    // The adjustment service gets the whole model data object, not only the
                    // filtered row list.
                    var adjustBillRes = ExpMsgAdjustServiceHelper.AdjustBillByAdjustInfo(this.View.Context, this.View.Model.DataObject, OperateOption.Create());
                    if (adjustBillRes != null && !adjustBillRes.ValidationErrors.IsEmpty())
                    {
                        // Validation errors from the adjustment are copied onto the operation
                        // result, and it is marked unsuccessful.
                        adjustResult.ValidationErrors.AddRange(adjustBillRes.ValidationErrors);
                        adjustResult.IsSuccess = false;
                    }
                    if (!adjustBillRes.OperateResult.IsEmpty())
                    {
                        foreach(var res in adjustBillRes.OperateResult)
                        {
                            adjustResult.OperateResult.Add(res);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception is shown as an error message. The finally block still runs
                    // afterward.
                    View.ShowErrMessage(ex.Message);
                }
                finally
                {
                    // 移除冲突
                    ExpMsgAdjustServiceHelper.DelExpMsgAdjustConflict(this.Context,
                        dict);
                    // Rows whose AdjustStatus is no longer "N" after the call are deselected. Rows
                    // still "N" stay selected.
                    foreach (var row in rows)
                    {
                        var status = row.GetDynamicValue<string>("AdjustStatus", null);
                        if (!StringUtils.EqualsIgnoreCase(status, "N"))
                        {
                            row.SetDynamicObjectItemValue("Selected", false);
                        }
                    }
                    // Refreshes the header grid so the selection and status changes become
                    // visible.
                    this.View.UpdateView("FEntity");
                }
            }
        }
    }
}
