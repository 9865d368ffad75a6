/*
 * Runs a batch-edit grid for production order entries, where a user changes, deletes or
 * batch-fills rows and saves the selected ones back. OnInitialize keeps the caller's parameters
 * and registers CalcDateWithCalendar as a grid rule. BeforeBindData then builds one row per passed
 * order entry and skips entries removed earlier in the session. On the first load it also starts
 * network control per order and leaves out orders whose start failed. Saving sets refreshFlg and
 * refreshes the form, so BeforeBindData reloads the rows without starting network control again.
 * BeforeClosed commits all collected network control results; the per-org exclusion table is
 * loaded once and reused by the date rule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SFC;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单批改表单插件
    /// </summary>
    [Description("生产订单批改表单插件")]
    public class MoBatchEditPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        ///  插件传入的参数
        /// </summary>
        private Dictionary<string, object> dicParam = new Dictionary<string, object>();
        /// <summary>
        /// 批改时需要删除的生产订单分录id集合
        /// </summary>
        private List<long> delMoEntryIds = new List<long>();
        /// <summary>
        /// 日期计算服务
        /// </summary>
        private FormBusinessService workCalendarCalcService;

        /// <summary>
        /// 各个业务组织排除计算的字段
        /// </summary>
        private Dictionary<long, List<string>> orgExcludeFieldOnPlanFinishDate =
            new Dictionary<long, List<string>>();

        /// <summary>
        /// Builds, per production organisation on the grid, the list of changed fields that must
        /// not trigger the finish-date recalculation, and marks the result as loaded so later rule
        /// calls reuse it.
        /// </summary>
        void GetOrgCalcDateWithCalendarParam()
        {
            // Once a non-empty parameter result has been cached, every later call returns here at
            // once; an empty result leaves the flag false, so the lookup is tried again on the
            // next rule call.
            if (isLoadExcludeFieldFinish)
                return;
            // The dictionary is rebuilt from scratch; without clearing, the Add below would throw
            // on an org id already present.
            orgExcludeFieldOnPlanFinishDate.Clear();
            // Reads the grid rows directly from the form's data object; with no rows there is no
            // organisation to ask about.
            DynamicObjectCollection entity = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            if (ListUtils.IsEmpty(entity))
                return;
            //直属公司组织id集合
            List<long> orgIdlist = entity.Select(o => o.GetDynamicValue<long>("PrdOrgId_Id")).ToList();
            // Each organisation is queried once, even when many rows share it.
            orgIdlist = orgIdlist.Distinct().ToList();
            //获取各个业务组织的排除计算字段的系统参数值
            //All排除 工作中心 开工日期 基本数量 生产数量
            Dictionary<long, object> dic =
                SystemParameterServiceHelper.GetParamter(Context, orgIdlist, 0, "MFG_ProducutonParameter", "ExcludeFieldOnPlanFinishDate");
            // No parameter values means no exclusions, and the loaded flag stays false.
            if (ListUtils.IsEmpty(dic))
                return;
            // The flag is set before parsing, so the parsed table counts as final for this form
            // instance.
            isLoadExcludeFieldFinish = true;
            foreach (KeyValuePair<long, Object> kv in dic)
            {
                // Every returned org gets an entry even if its value lists no codes; such an org
                // then excludes nothing.
                orgExcludeFieldOnPlanFinishDate.Add(kv.Key, new List<string>());
                // The parameter is a comma-separated code list. For example "1,3" yields
                // FWorkShopId, FBasePrdQty and FPrdQty for that org, while "2" yields only
                // FPlanStartDate.
                string[] arrayParam = kv.Value.ToString().Split(',');
                if (arrayParam.Contains("1"))
                {
                    orgExcludeFieldOnPlanFinishDate[kv.Key].Add("FWorkShopId");
                }
                if (arrayParam.Contains("2"))
                {
                    orgExcludeFieldOnPlanFinishDate[kv.Key].Add("FPlanStartDate");
                }
                if (arrayParam.Contains("3"))
                {
                    // Code 3 covers both quantity fields, so a change to either the base or the
                    // production quantity is skipped.
                    orgExcludeFieldOnPlanFinishDate[kv.Key].Add("FBasePrdQty");
                    orgExcludeFieldOnPlanFinishDate[kv.Key].Add("FPrdQty");
                }
            }
        }


        /// <summary>
        ///  界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The base call runs first, and then the custom parameters are captured for
            // BeforeBindData to read.
            base.OnInitialize(e);
            // The MoEntryIds list passed by the caller comes in here; without it BeforeBindData
            // builds no rows.
            this.dicParam = e.Paramter.GetCustomParameters(); // 获取传入参数

            // Any change to one of these five row fields, once its value is set, runs
            // CalcDateWithCalendar for the affected rows. Field FBasePrdQty is listed, but FPrdQty
            // is not.
            View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.DataChanged_AfterSetFieldsValue, CalcDateWithCalendar,
                new string[] { "FPrdOrgId", "FWorkShopId", "FMaterialId", "FPlanStartDate", "FBasePrdQty" });
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // Runs when the form closes, after Refresh and save cycles, so every result gathered
            // on the first load reaches the commit helper.
            base.BeforeClosed(e);
            // Hands the accumulated network control results, both successful and failed starts, to
            // the shared commit helper.
            MFGCommonUtil.DoCommitNetworkCtrl(this.Context, this.networkCtrlResults);
        }

        /// <summary>
        ///  界面加载数据绑定之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Without caller parameters the grid stays empty.
            if (ListUtils.IsEmpty(this.dicParam))
            {
                return;
            }
            object moEntryIds = null;
            List<long> ids = new List<long>();
            if (this.dicParam.TryGetValue("MoEntryIds", out moEntryIds))
            {
                // The parameter must be a List<long> of order entry ids.
                ids = moEntryIds as List<long>;
                // Drops entries removed with the delete-row button, so a refresh after saving does
                // not bring them back.
                ids = ids.Where(w => !delMoEntryIds.Contains(w)).ToList();
                Dictionary<long, DynamicObject> headInfo =
                    MoBatchEditServiceHelper.GetMoHeadInfo(this.Context, ids);
                if (ListUtils.IsEmpty(headInfo))
                {
                    return;
                }

                // The order form metadata is needed only to start network control on the orders.
                FormMetadata moFormMeta = MetaDataServiceHelper.Load(
                    this.View.Context,
                    "PRD_MO",
                    true) as FormMetadata;
                // This form's own metadata gives the entry entity, whose DynamicObjectType is used
                // to create the new grid rows.
                FormMetadata editFormMeta = MetaDataServiceHelper.Load(
                    this.Context,
                    "PRD_MoBatchEdit",
                    true) as FormMetadata;
                EntryEntity entryEntity = editFormMeta.BusinessInfo.GetEntryEntity("FEntity");
                DynamicObjectCollection entity = this.View.Model.GetEntityDataObject(entryEntity);

                // On a refresh, orders whose network control start failed on the first load are
                // still known here, so their entries stay off the grid.
                List<long> failMoIds = ListUtils.IsEmpty(this.networkCtrlResults)
                    ? new List<long>()
                    : this.networkCtrlResults.Where(w => !w.StartSuccess).Select(s => Convert.ToInt64(s.InterID)).ToList();
                StringBuilder errMessage = new StringBuilder();
                //只有第一次进入批改界面时才启动网控
                if (!this.refreshFlg)
                {
                    //初始化网控集合
                    if (ListUtils.IsEmpty(this.networkCtrlResults))
                    {
                        // Created only when absent, so a refresh keeps the results already
                        // collected for commit on close.
                        this.networkCtrlResults = new List<NetworkCtrlResult>();
                    }

                    //获取需要启动网控的单据信息（生产订单单据编号不唯一。例如有生产订单有正常和红字订单，编号相同）
                    Dictionary<object, string> billInfo = new Dictionary<object, string>();
                    foreach (KeyValuePair<long, DynamicObject> mobill in headInfo)
                    {
                        // Several entries of one order share one FID, so the order is added once
                        // and network control starts once per order, keyed by the internal id
                        // rather than the bill number.
                        if (!billInfo.Keys.Contains(mobill.Value.GetDynamicValue<object>("FID")))
                        {
                            billInfo.Add(
                                mobill.Value.GetDynamicValue<object>("FID"),
                                mobill.Value.GetDynamicValue<string>("FBILLNO"));
                        }
                    }
                    // Starts network control in edit mode for every distinct order, and returns
                    // one result per order with its success flag and message.
                    List<NetworkCtrlResult> result = MFGCommonUtil.StartNetworkCtrl(
                         this.Context,
                         moFormMeta,
                         billInfo,
                         "Edit",
                         ResManager.LoadKDString("生产订单批改", "0151515153530000021413", SubSystemType.MFG));
                    //记录网控集合
                    if (!ListUtils.IsEmpty(result))
                    {
                        // Every result, successful or not, is kept, so BeforeClosed can commit
                        // them all.
                        this.networkCtrlResults.AddRange(result);
                        result.ForEach(f =>
                        {
                            if (!f.StartSuccess)
                            {
                                // The failed order's internal id is matched against each entry's
                                // FId below, which removes all entries of that order.
                                failMoIds.Add(Convert.ToInt64(f.InterID));
                                // Failure messages are collected and shown together after the grid
                                // is built.
                                errMessage.AppendLine(f.Message);
                            }
                        });
                    }
                }
                // Grid sequence numbers start at 1. CalcDateWithCalendar and the FBillDate handler
                // later turn Seq into a row index by subtracting 1.
                long seq = 1; // 序号
                // The rows are added straight to the entity collection between BeginIniti and
                // EndIniti.
                this.Model.BeginIniti();
                foreach (KeyValuePair<long, DynamicObject> item in headInfo)
                {
                    long fid = item.Value.GetDynamicValue<long>("FId");
                    long entryid = item.Value.GetDynamicValue<long>("FENTRYID");
                    // Skips every entry of an order whose network control did not start, so no row
                    // is editable without the order held.
                    if (failMoIds.Contains(fid))
                    {
                        continue;
                    }
                    DynamicObject row = new DynamicObject(entryEntity.DynamicObjectType);
                    row.SetDynamicObjectItemValue("Seq", seq++);
                    // The entry id is kept on the row so that deletion can record it and the field
                    // map can match it through FMoEntryId.
                    row.SetDynamicObjectItemValue("MoEntryId", entryid);
                    row.SetDynamicObjectItemValue("Moid", fid);
                    row.SetDynamicObjectItemValue("MoSeq", item.Value.GetDynamicValue<long>("FSEQ"));
                    row.SetDynamicObjectItemValue("MoBillNo", item.Value.GetDynamicValue<string>("FBILLNO"));

                    entity.Add(row);
                }
                this.Model.EndIniti();

                // 创建展开表单字段映射，并加载生产订单分录的扩展字段
                this.LoadMoEntryFieldMaps();

                // Redraws the grid so the rows added directly to the collection appear.
                this.View.UpdateView("FEntity");

                // Shown only when at least one order failed network control.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(errMessage))
                {
                    View.ShowMessage(errMessage.ToString());
                }
            }
        }

        /// <summary>
        ///  按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys are upper-cased, so the case labels match regardless of the key's letter case.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBSAVE":
                    #region 按钮【保存】事件
                    // 类型要求：表格类型；主界面数据状态：使用中；Key: 表格关联实体标识
                    EntryEntity entity = View.BusinessInfo.GetEntity("FEntity") as EntryEntity;
                    // 类型要求：动态对象集合类型；主界面数据状态：编辑中
                    DynamicObjectCollection mobatchCol = View.Model.GetEntityDataObject(entity);
                    // 获取当前选中行
                    List<DynamicObject> currSelectRows = mobatchCol.Where(w =>
                        w.GetDynamicValue<bool>("IsSelect") == true).ToList();
                    // Saving with no row ticked is cancelled with a message and nothing is sent.
                    if (ListUtils.IsEmpty(currSelectRows))
                    {
                        View.ShowMessage(ResManager.LoadKDString("当前表体没有选中数据行！", "0151515153530030041547", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }

                    // Only ticked rows are sent to the update service; unticked rows keep their
                    // edits on screen only.
                    IOperationResult result = MoBatchEditServiceHelper.UpdateMoInfo(this.Context, currSelectRows);
                    if (result.IsSuccess)
                    {
                        View.ShowMessage(ResManager.LoadKDString("保存成功！", "0151515153530000021415", SubSystemType.MFG));
                        // The flag must be set before Refresh, because Refresh runs BeforeBindData
                        // again and this flag makes it skip starting network control a second
                        // time.
                        this.refreshFlg = true;
                        // 保存后刷新界面以读取数据库中的最新生产订单的数据。
                        // 刷新时不再重新启动网控。
                        View.Refresh();
                    }
                    else
                    {
                        // On failure the form is not refreshed, so the user's edits remain for
                        // correction.
                        FormUtils.ShowOperationResult(View, result);
                    }
                    #endregion
                    break;
                case "TBDELETEROW":
                    #region 按钮【删除选中行】事件
                    // 类型要求：表格类型；主界面数据状态：使用中；Key: 表格关联实体标识
                    EntryEntity entity1 = View.BusinessInfo.GetEntity("FEntity") as EntryEntity;
                    // 类型要求：动态对象集合类型；主界面数据状态：编辑中
                    DynamicObjectCollection mobatchCol1 = View.Model.GetEntityDataObject(entity1);
                    // 获取当前选中行
                    List<DynamicObject> currSelectRows1 = mobatchCol1.Where(w =>
                        w.GetDynamicValue<bool>("IsSelect") == true).ToList();
                    // Deleting with no row ticked is cancelled with a message.
                    if (ListUtils.IsEmpty(currSelectRows1))
                    {
                        View.ShowMessage(ResManager.LoadKDString("当前表体没有选中数据行！", "0151515153530030041547", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    // 先备份一份选中行的记录，在循环遍历中对状态进行修改的话，当前选中行的状态会更改，导致删除效果变为删除所有行
                    List<DynamicObject> currSelectRows2 = currSelectRows1.ToList();
                    currSelectRows2.ForEach(f =>
                        {
                            // 取得删除行的索引
                            int index = View.Model.GetRowIndex(entity1, f);
                            delMoEntryIds.Add(f.GetDynamicValue<long>("MoEntryId"));//删除时记录MoEntryId供后续刷新批改界面数据时过滤
                            View.Model.DeleteEntryRow("FEntity", index);
                        });
                    #endregion
                    break;
                case "TBEXIT":
                    #region 按钮【退出】事件
                    // Closing runs BeforeClosed, which commits the network control results.
                    View.Close();
                    #endregion
                    break;
                case "TBBATCHFILL":
                    {
                        // 类型要求：元数据类型；主界面数据状态：编辑中；Key: 单据元数据标识
                        FormMetadata metadata = MetaDataServiceHelper.Load(
                            this.Context, "PRD_MO_BILLPARAM", true) as FormMetadata;
                        // 类型要求：动态业务对象类型；主界面数据状态：使用中
                        var parameter = UserParamterServiceHelper.Load(
                            this.Context, metadata.BusinessInfo, Context.UserId, "PRD_MO", "UserParameter");

                        CustomBatchFillUtil batchFillUtil =
                            new CustomBatchFillUtil(View, Model);
                        if (!ObjectUtils.IsNullOrEmpty(parameter))
                        {
                            // Copies the FBatchFillIsNull user setting into the fill helper, with
                            // false when it is absent; if no parameters are stored, the helper
                            // keeps its own default.
                            batchFillUtil.FBatchFillIsNull
                            = parameter.GetDynamicObjectItemValue<bool>("FBatchFillIsNull", false);
                        }
                        // The helper calls this hook before filling each target row, so the hook
                        // can cancel single rows.
                        CustomBatchFillUtil.BeforeEachBatchFillDelegate beforeEachBatchFill = BeforeEachBatchFill;

                        // Fills the focused column of FEntity from the source row down to the
                        // target rows.
                        batchFillUtil.ExecuteOperation("FEntity", beforeEachBatchFill);
                    }
                    break;
            }
        }

        /// <summary>
        /// 在批量填充之前的处理。当该方法返回后，开始执行批量填充。
        /// </summary>
        /// <param name="args">批量填充参数，包括字段标识、源行、开始行及是否取消批量填充。
        /// 在此方法的实现中，可以通过设置Cancel为true来取消后续的批量填充。
        /// </param>
        public virtual void BeforeEachBatchFill(BeforeEachBatchFillArgs args)
        {
            // Begin【批量填充】工作中心字段
            if (args.FieldKey.ToUpperInvariant() == "FWORKSHOPID")
            {
                // The row at StartIndex is compared with the row about to be filled.
                DynamicObject row = this.View.Model.GetEntityDataObject(args.entity, args.StartIndex);
                // If either row is missing, Cancel is left untouched and the fill goes ahead.
                if (!ObjectUtils.IsNullOrEmpty(row) && !ObjectUtils.IsNullOrEmpty(args.nowRow))
                {
                    // 源行与当前行的生产组织不同时不允许填充
                    args.Cancel = row.GetDynamicValue<long>("PrdOrgId_Id") !=
                        args.nowRow.GetDynamicValue<long>("PrdOrgId_Id");
                }
            }
            // End【批量填充】
        }


        /// <summary>
        /// 数据更新前
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FPlanStartDate":// 计划开工日期
                    // An empty start date is rejected, and the old value stays.
                    if (ObjectUtils.IsNullOrEmpty(e.Value))
                    {
                        View.ShowMessage(ResManager.LoadKDString("计划开工日期不能为空！", "0151515153530030041549", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    // The order date is read from the same grid row being edited.
                    DateTime d_startTime = MFGBillUtil.GetValue<DateTime>(((IDynamicFormModel)this.View.Model), "FBillDate", e.Row);
                    DateTime u_startTime = Convert.ToDateTime(e.Value);
                    // Only a start earlier than the order date is refused; a start on the order
                    // date itself passes.
                    if (DateTime.Compare(u_startTime, d_startTime) < 0)// 开工日期不能小于生产订单日期
                    {
                        View.ShowMessage(ResManager.LoadKDString("计划开工日期不能早于单据日期！", "0151515153530030041550", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "FPlanFinishDate":// 计划完工日期
                    if (ObjectUtils.IsNullOrEmpty(e.Value))
                    {
                        View.ShowMessage(ResManager.LoadKDString("计划完工日期不能为空！", "0151515153530030041551", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    // The finish date is checked against the row's current start date, not against
                    // any pending start change.
                    DateTime d_startDate = MFGBillUtil.GetValue<DateTime>(((IDynamicFormModel)this.View.Model), "FPlanStartDate", e.Row);
                    DateTime u_finishedDate = Convert.ToDateTime(e.Value);
                    // A finish equal to the start is accepted; only an earlier finish is
                    // cancelled.
                    if (DateTime.Compare(u_finishedDate, d_startDate) < 0)// 完工日期不能小于开工日期
                    {
                        View.ShowMessage(ResManager.LoadKDString("计划完工日期不能早于开工日期！", "0151515153530000021419", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// 数据变更
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FWorkShopId":
                    {
                        // Gets the order entry behind the changed row, so its operation planning
                        // can be checked.
                        long moEntryId = MFGBillUtil.GetValue<long>((IDynamicFormModel)this.View.Model, "FMoEntryId", e.Row);
                        // If operation planning already exists for this entry, a new work center
                        // does not replace the routing.
                        bool isExist = OperationPlanningServiceHelper.IsExistMoOperationPlanning(this.Context, moEntryId);
                        // 已存在工序计划时不重新取工艺路线
                        if (isExist)
                        {
                            break;
                        }
                        // 重新取默认工艺路线
                        this.SetRoutingId(e);
                    }
                    break;

                case "FBillDate":
                    {
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObjectCollection dycoll = this.View.Model.GetEntityDataObject(entity);
                        // The changed row is read by its index, so its Moid and new FBillDate can
                        // be copied to the other rows.
                        DynamicObject changeRow = this.View.Model.GetEntityDataObject(entity, e.Row);
                        List<DynamicObject> mos =
                            dycoll.Where(w => w.GetDynamicValue<string>("Moid") == changeRow.GetDynamicValue<string>("Moid")).ToList();
                        if (ListUtils.IsEmpty(mos))
                        {
                            return;
                        }
                        foreach (DynamicObject mo in mos)
                        {
                            // The changed row itself is skipped; only its sibling rows are set.
                            if (changeRow.GetDynamicValue<int>("Seq") != mo.GetDynamicValue<int>("Seq"))
                            {
                                // The sibling's Seq minus 1 serves as its row index; for example,
                                // the row with Seq 3 is set at index 2. This holds only while Seq
                                // matches grid position.
                                this.Model.SetValue("FBillDate", changeRow.GetDynamicValue<DateTime>("BillDate"), mo.GetDynamicValue<int>("Seq") - 1);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 取默认工艺路线
        /// </summary>
        /// <param name="e"></param>
        private void SetRoutingId(DataChangedEventArgs e)
        {
            // 按单据类型参数自动取默认工艺路线
            long fOrgId = MFGBillUtil.GetValue<long>((IDynamicFormModel)this.Model, "FPrdOrgId", e.Row);
            // The order id, billing type and organisation of the changed row are read through the
            // model before the automatic-routing check.
            long fMoId = MFGBillUtil.GetValue<long>((IDynamicFormModel)this.View.Model, "FMoId", e.Row);
            // Routing source starts as planned ("C") and changes to shop-floor ("F") only for
            // flexible production billing types.
            string routingSource = "C"; //工艺路线来源。C代表计划，F代表现场。
            string fBillTypeId = MFGBillUtil.GetValue<string>((IDynamicFormModel)this.View.Model, "FBillType", e.Row);
            Dictionary<string, object> autoGetRoutingParam = OperationPlanningServiceHelper.IsAutoGetRouting(this.Context, fBillTypeId);
            // When the billing type does not enable automatic routing, the routing field is left
            // as it is.
            if (!Convert.ToBoolean(autoGetRoutingParam["autoGetRouting"]))
            {
                return;
            }
            DynamicObject billtypePara = BusinessDataServiceHelper.LoadBillTypePara(
                            this.Context, "MoBillTypeParaSetting", fBillTypeId, true);
            // A missing billing-type parameter object keeps the source at "C".
            if (!ObjectUtils.IsNullOrEmpty(billtypePara)
                && billtypePara.GetDynamicValue<bool>("FlexibleProduce", false))//是否为柔性生产
            {
                routingSource = "F";
            }

            // Reads the row's fields directly from the data object; the work center, material and
            // quantity are the row's current values after the change.
            DynamicObjectCollection entitys = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            DynamicObject rowData = entitys[e.Row];
            long fWorkShopId = rowData.GetDynamicObjectItemValue<long>("WorkShopId_Id");
            long fMaterialId = rowData.GetDynamicObjectItemValue<long>("MaterialId_Id");
            decimal fqty = rowData.GetDynamicObjectItemValue<decimal>("PrdQty");
            DateTime fStartDate = rowData.GetDynamicObjectItemValue<DateTime>("PlanStartDate");

            long fBomVerId = rowData.GetDynamicValue<long>("BomVerId_Id");
            long fAuxPropId = rowData.GetDynamicValue<long>("AuxPropId_Id");
            long fUnitID = rowData.GetDynamicValue<long>("UnitID_Id");
            // Asks for the default routing that matches the org, work center, material, BOM
            // version, auxiliary property, quantity, start date, source, billing type and unit.
            long defaultRoutingId = RouteServiceHelper.GetDefaultRoutingId(
                this.Context,
                fOrgId,
                fWorkShopId,
                fMaterialId,
                fBomVerId,
                fAuxPropId,
                fqty,
                fStartDate,
                routingSource,
                fBillTypeId,
                fUnitID);

            // 取到默认工艺路线时赋值
            if (defaultRoutingId > 0)
            {
                // Only a positive id is written; when none is found, the row keeps its existing
                // routing.
                this.Model.SetValue("FRoutingId", defaultRoutingId, e.Row);
            }
        }

        /// <summary>
        /// 创建展开表单字段映射，并加载生产订单分录的扩展字段
        /// </summary>
        private void LoadMoEntryFieldMaps()
        {
            // Looks up the form operation that holds the order-to-batch-edit field map by its
            // number, ignoring case.
            FormOperation fieldMaps = this.View.BusinessInfo.GetForm().FormOperations.Where(
                w => w.Operation.EqualsIgnoreCase("MoToMoBatchEditFieldMap")).First();
            if (ObjectUtils.IsNullOrEmpty(fieldMaps))
            {
                return;
            }

            // Describes how grid rows map to order entries: FMoId and FMoEntryId on each row of
            // Entity point to the PRD_MO bill and entry.
            ExtFieldMapOption fieldMapOption = new ExtFieldMapOption();
            fieldMapOption.FormId = "PRD_MoBatchEdit";
            fieldMapOption.EntryKey = "FEntity";
            fieldMapOption.EntryProp = "Entity";
            fieldMapOption.OperationNumber = "MoToMoBatchEditFieldMap";
            fieldMapOption.BillFormId = "PRD_MO";
            fieldMapOption.BillInterIdKey = "FMoId";
            fieldMapOption.BillEntryIdKey = "FMoEntryId";
            // The whole form data object is passed, so the helper can write the extension field
            // values into the existing grid rows.
            fieldMapOption.Data = this.View.Model.DataObject;

            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(
               base.Context, fieldMapOption);
        }

        /// <summary>
        /// 日期回算时根据工作日历计算
        /// </summary>
        /// <param name="ruleContext"></param>
        private void CalcDateWithCalendar(BOSActionExecuteContext ruleContext)
        {
            // The exclusion table is loaded lazily, on the first rule call.
            if (!isLoadExcludeFieldFinish)
                GetOrgCalcDateWithCalendarParam();
            // The calendar date service is created once per form instance and reused for every
            // later change.
            if (workCalendarCalcService == null)
            {
                workCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(
                  base.Context,
                  new DateCalcByCalendarExpr
                  {
                      DstDateFieldKey = "FPlanFinishDate",// 结束日期
                      SrcDateFieldKey = "FPlanStartDate",// 开始日期
                      IsForwardCalc = true,// 正算
                      CalRefIdFieldKey = "FWorkShopId",// 工作中心
                      CalRefIdFieldType = Enums.Enu_CalendarOwnerLayerType.KdWorkcenter,// 引用对象的类型
                      MainOrgFieldKey = "FPrdOrgId",// 生产组织
                      MaterialFieldKey = "FMaterialId",// 物料
                      BaseQtyFieldKey = "FBasePrdQty",// 基本单位数量
                      IgnoreQCLead = true,// 计算时，是否去掉前置期、后置期和质检时间
                  });
            }
            // The entry's sequence property is used to find each rule row's position in the grid.
            EntryEntity entryEntity = base.View.BillBusinessInfo.GetEntryEntity("FEntity");
            DynamicProperty dyEntitySeqProperty = entryEntity.SeqDynamicProperty;
            object dataEntity;
            foreach (var item in ruleContext.DataEntities)
            {
                dataEntity = item;
                if (!(dataEntity is DynamicObject))
                {
                    continue;
                }
                DynamicObject curRow = dataEntity as DynamicObject;
                int rowIndex = -1;
                if (dyEntitySeqProperty != null)
                {
                    // Seq is 1-based, so Seq 4 gives row index 3; without a sequence property the
                    // index stays -1.
                    rowIndex = dyEntitySeqProperty.GetValue<int>(curRow) - 1;
                }
                DynamicObject prdOrg = MFGBillUtil.GetValue<DynamicObject>((IDynamicFormModel)this.Model, "FPrdOrgId", rowIndex);
                // Rows with no production organisation are skipped, since the calendar needs the
                // org.
                if (prdOrg == null)
                {
                    continue;
                }
                long orgId = prdOrg.GetDynamicValue<long>("Id");
                // Exclusions apply only when a field change triggered the rule, and only the first
                // event source is checked. FPrdOrgId and FMaterialId changes always recalculate,
                // because no code maps to them.
                if (orgExcludeFieldOnPlanFinishDate.ContainsKey(orgId) && !ListUtils.IsEmpty(ruleContext.RaiseEventSources) &&
                          ruleContext.RaiseEventSources[0].RaiseEventType == RaiseEventType.DataChanged_AfterSetFieldsValue)
                {
                    // 取得排除的field
                    string dataChangeFieldKey = ruleContext.RaiseEventSources[0].Field.Field.Key;
                    // For example, with org parameter "2", editing FPlanStartDate leaves
                    // FPlanFinishDate unchanged for that org's rows.
                    if (orgExcludeFieldOnPlanFinishDate[orgId].Contains(dataChangeFieldKey))
                        continue;
                }

                // Calculates FPlanFinishDate forward from FPlanStartDate on the work center's
                // calendar for the organisation, material and base quantity, ignoring lead and
                // inspection times, and writes it to the row at rowIndex.
                FormBusinessServiceUtil.InvokeService(
                    ruleContext.View,
                    ruleContext.RaiseEventSources,
                    workCalendarCalcService,
                    "FEntity",
                    dataEntity as DynamicObject,
                    rowIndex);
            }
        }

        /// <summary>
        /// False on the first data load, so network control is started; the save button sets it
        /// true before refreshing.
        /// </summary>
        private bool refreshFlg;
        //初始化检查网控单据集合
        private List<NetworkCtrlResult> networkCtrlResults;

        /// <summary>
        /// Set once a non-empty exclusion parameter result is cached, so the system parameters are
        /// not read on every field change.
        /// </summary>
        bool isLoadExcludeFieldFinish;
    }
}
