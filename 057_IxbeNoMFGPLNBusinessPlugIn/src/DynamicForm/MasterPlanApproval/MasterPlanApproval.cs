using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

// 基于泛型控件的主计划核准
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MasterPlanApproval
{
    /// <summary>
    /// The plug-in keeps its state in instance fields across form events. The metadata fields are
    /// set in OnSetBusinessInfo and read in OnSetLayoutInfo, and the query result is replaced each
    /// time FillEntry's callback runs.
    /// </summary>
    [Description("主计划核准")]
    public class MasterPlanApproval : BaseControlRpt
    {
        /// <summary>
        /// Filled by InitQueryParam and the bucket step of OnSetBusinessInfo, then passed whole to
        /// the server in FillEntry; its TimeZoneField list drives every per-bucket loop, so its
        /// buckets and the generated grid columns match.
        /// </summary>
        protected MasterPlanApprovalQueryParam _queryParam = new MasterPlanApprovalQueryParam();
        /// <summary>
        /// Stays an empty QueryResultDatas until FillEntry's callback replaces it. MtrlUniConvert,
        /// MtrlUniConvertTBase and PlanSupplyReserveDataResult are all keyed by a parent row's
        /// ReserveLinkId. SaveAllData also reuses this object as the save payload.
        /// </summary>
        protected QueryResultDatas returnResult = new QueryResultDatas();
        /// <summary>
        /// Daily capacity load from the last query, handed to the schedule-adjust dialog as
        /// ScheduleAdjustOption.DailyLoad.
        /// </summary>
        protected List<DynamicObject> CenterDailyOjs = new List<DynamicObject>();
        /// <summary>
        /// 选单行计划订单的排产POST数据
        /// </summary>
        protected Dictionary<String, ScheduleAdjustOption> AllScheduleAdjustData = new Dictionary<String, ScheduleAdjustOption>();
        protected DynamicObject _userOption;
        /// <summary>
        /// Produced together with _businessInfo in OnSetBusinessInfo; OnSetLayoutInfo hands it to
        /// the framework, so the business-info event must have run first.
        /// </summary>
        protected LayoutInfo _layoutInfo;
        protected BusinessInfo _businessInfo;
        /// <summary>
        /// True only between the tbModify toolbar click and the next refresh or rebind; passed to
        /// the schedule-adjust dialog so it knows whether the grid is editable.
        /// </summary>
        protected bool isModifyStatus = false;
        protected Tuple<QueryResultDatas, List<DynamicObject>> returnResultTup { get; set; }



        /// <summary>
        /// Runs the view-only license check against the opening context before the form is built.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        #region 打开一次计算一次
        /// <summary>
        /// Builds the form metadata once per open: without a "filterParam" custom parameter it
        /// returns and leaves the metadata untouched; otherwise it fills the query parameters,
        /// derives the time buckets and swaps in generated metadata carrying one column per bucket.
        /// </summary>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            var filterParams = View.OpenParameter.GetCustomParameter("filterParam", true);
            var userOption = View.OpenParameter.GetCustomParameter("userOption", true);
            if (filterParams == null)
            {
                return;
            }

            var filterParam = (FilterParameter)filterParams;
            if (userOption != null)
            {
                this._userOption = userOption as DynamicObject;
            }
            // Must run before GetTimeZoneField, because the helper receives _queryParam and so
            // sees the dates, organizations and workshop days filled here.
            InitQueryParam(filterParam);

            // 时段提取和header初始化，一个动态表一个静态表
            List<PLNTimeZoneSetting> timeZoneSettings = GetTimeZoneSetting(filterParam);
            // The computed buckets are stored back into _queryParam, so the columns, the server
            // query and every later per-bucket loop share one list.
            List<PLNTimeZoneField> timeZoneFields = MasterPlanApprovalServiceHelper.GetTimeZoneField(Context,_queryParam,timeZoneSettings);
            _queryParam.TimeZoneField = timeZoneFields;
            FormMetadata detail = MetaDataServiceHelper.GetFormMetaData(this.Context, View.BusinessInfo.GetForm().Id) as FormMetadata;
            var entityKey = new List<string>() { "FOrderEntity", "FCenterEntity" };
            // Receives the two grid entity keys, the bucket list and the FTemplateQty key, and
            // returns a business/layout pair. Elsewhere the code addresses a bucket cell by the
            // field key "FOrderEntity" plus the bucket Key.
            var newBusinessInfoTup = MasterPlanApprovalServiceHelper.GetNewBusinessInfo(this.Context, detail, entityKey, timeZoneFields, "FTemplateQty");
            _businessInfo = newBusinessInfoTup.Item1;
            _layoutInfo = newBusinessInfoTup.Item2;
            // 需要重新返回businessInfo
            e.BillBusinessInfo = _businessInfo;
            // Both properties are replaced, so View.BusinessInfo (used for entity lookups) and
            // View.BillBusinessInfo (used by ShowOrHideField) expose the bucket fields.
            e.BusinessInfo = _businessInfo;
        }

        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            base.OnSetLayoutInfo(e);
            // Hands over the layout built in OnSetBusinessInfo, then rebuilds both grid controls
            // from their appearances in that layout so the generated bucket columns are shown.
            e.LayoutInfo = _layoutInfo;

            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid entrygrid = View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>("FOrderEntity");
            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid entrygrid1 = View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>("FCenterEntity");
            entrygrid.CreateDyanmicList(_layoutInfo.GetEntityAppearance("FOrderEntity"));
            entrygrid1.CreateDyanmicList(_layoutInfo.GetEntityAppearance("FCenterEntity"));
        }
        #endregion

        #region // 填充值
        /// <summary>
        /// 绑定过滤条件
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            // With no buckets there are no quantity columns to fill, so the three messages are
            // shown together and neither the header nor the grids are loaded.
            if (ListUtils.IsEmpty(_queryParam.TimeZoneField))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(ResManager.LoadKDString("时段设置为空", "015098000012696", SubSystemType.MFG));
                sb.AppendLine(ResManager.LoadKDString("请检查过滤方案是否过期！", "015098000012697", SubSystemType.MFG));
                sb.AppendLine(ResManager.LoadKDString("请检查在当前查询组织下是否设置了工作日历!", "015098000033573", SubSystemType.MFG));
                View.ShowErrMessage(sb.ToString());
                return;
            }
            var orderEntry = View.GetControl<EntryGrid>("FOrderEntity");
            // Freezes the order grid at the material column, so the identifying columns stay
            // visible while scrolling across many buckets.
            string frozenFilter = "FMaterialId";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(frozenFilter))
            {
                orderEntry.SetFrozen(frozenFilter, string.Empty);
            }

            // 定义一个FieldKey标识， 经常性有需要影藏的字段需求，统一在这里定义
            var alwaysJudgeFields = new List<string>() { "FReqOrgId", "FSrcFormId", "FMaterialId",
                "FMaterialName","FSpecification","FBomId","FMTONO","FInvQty","FMoQty","FSubQty","FPlanQty"};
            // Columns listed in the filter's ShowFields take the visibility saved there; columns
            // in alwaysJudgeFields with no saved setting are hidden.
            ShowOrHideField(_queryParam.ShowFields, alwaysJudgeFields);

            // The header is filled synchronously; FillEntry then starts the background load, and
            // the grids are filled only in its callback.
            BuildTitle();
            FillEntry();
        }

        #endregion

        #region // 工具栏事件

        /// <summary>
        /// Toolbar handler. Events whose key has no view are ignored. Save and modify are refused
        /// for view-only users.
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            IDynamicFormView view = View.GetView(e.Key);

            if (ObjectUtils.IsNullOrEmpty(view))
            {
                return;
            }

            switch (e.EventName) // 事件需要参数这里写上关联
            {
                case "tbExportOrderData":
                    this.View.InvokeFormOperation("EntityExport");
                    break;
                case "tbExportCenterData":
                    this.View.InvokeFormOperation("EntityExportCenter");
                    break;
                case "tbRefresh":
                    // The modify flag is cleared so that dialogs opened after the refresh get
                    // isModifyStatus false.
                    this.View.InvokeFormOperation(FormOperationEnum.Refresh);
                    isModifyStatus = false;
                    break;
                // The save runs in this order: the view-only check, the quantity check,
                // adjustments from single-day buckets, then adjustments stored from multi-day
                // dialogs, and finally the server save. Saving is refused when both sources
                // produce nothing.
                case "tbSave":
                    if (MFGBillUtil.IsViewOnlyUser(View))
                    {
                        break;
                    }
                    var isValid = this.ValidateQty();
                    if (!isValid)
                    {
                        break;
                    }
                    var oneTimeDatas = this.BeforeSaveOneTimeData();
                    // AllScheduleAdjustData is filled only by the schedule-adjust dialog callback,
                    // so it is empty when no multi-day bucket was adjusted.
                    if (!ListUtils.IsEmpty(AllScheduleAdjustData))
                    {
                        var multiTimeDatas = this.BeforeSaveMultiTimeData();
                        if (!ListUtils.IsEmpty(multiTimeDatas))
                        {
                            oneTimeDatas.AddRange(multiTimeDatas);
                        }
                    }
                    if (ListUtils.IsEmpty(oneTimeDatas))
                    {
                        View.ShowMessage("没有需要保存的数据，请先调整后选择！", MessageBoxType.Notice);
                        break;
                    }
                    SaveAllData(oneTimeDatas);
                    break;
                case "tbModify":
                    if (MFGBillUtil.IsViewOnlyUser(View))
                    {
                        break;
                    }
                    // Unlocks the selection column and the single-day bucket cells of the child
                    // rows; see ChangeOrderEntityEnable for the rules.
                    ChangeOrderEntityEnable(true);
                    break;
            }
        }
        #endregion

        #region //数据变化的时候是量是跟随变化的， 已经打开的下层需要改同层的状态
        /// <summary>
        /// Keeps selection consistent within a group, since saving works per parent row: checking
        /// or unchecking any row sets the whole group (the parent plus all rows whose PARENTROWID
        /// equals the parent's ROWID) to the same value.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)//判断发生值变化的字段标识
            {
                case "FIsSelect":
                    {
                        var entity = View.BusinessInfo.GetEntity("FOrderEntity");
                        DynamicObjectCollection dynamicObjectCollection = View.Model.GetEntityDataObject(entity);
                        // e.Row indexes the same OrderEntity collection that was fetched through
                        // the entity just above, so the index positions of the two agree.
                        var curEntry = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity")[e.Row];
                        string parentRowStr = curEntry.GetDynamicValue<string>("PARENTROWID", null);
                        // A row with a blank PARENTROWID is a parent row. Child rows carry their
                        // parent's ROWID in PARENTROWID.
                        bool isSelected = e.NewValue.ConvertTo<bool>(false);
                        // 主行的话就把整组都选上
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRowStr))
                        {
                            // Parent row case: every child whose PARENTROWID equals this ROWID
                            // gets the new value, and its checkbox cell is refreshed by index.
                            var curRowId = curEntry.GetDynamicValue<string>("ROWID", null);
                            var subEntrys = dynamicObjectCollection.Where(x => x.GetDynamicValue("PARENTROWID", "").Equals(curRowId)).ToList();
                            if (!ListUtils.IsEmpty(subEntrys))
                            {
                                foreach (var curSubEntry in subEntrys)
                                {
                                    var curSubIndex = dynamicObjectCollection.IndexOf(curSubEntry);
                                    curSubEntry.SetDynamicObjectItemValue("IsSelect", isSelected);
                                    this.View.UpdateView("FIsSelect", curSubIndex);

                                }
                            }

                        }
                        else // 分行的话就把对应的主行也，如果需要的话把关联的分行都选上
                        {
                            // Child row case: the parent is found by ROWID and set, then every row
                            // sharing the same PARENTROWID is set too, including the edited row
                            // itself. For example, unchecking one child clears its parent and all
                            // of its siblings.
                            var parentEntry = dynamicObjectCollection.Where(x => x.GetDynamicValue<string>("ROWID", null).Equals(parentRowStr)).FirstOrDefault();
                            var parentIndex = dynamicObjectCollection.IndexOf(parentEntry);
                            parentEntry.SetDynamicObjectItemValue("IsSelect", isSelected);
                            this.View.UpdateView("FIsSelect", parentIndex);
                            var subEntrys = dynamicObjectCollection.Where(x => x.GetDynamicValue("PARENTROWID", "").Equals(parentRowStr)).ToList();
                            if (!ListUtils.IsEmpty(subEntrys))
                            {
                                foreach (var curSubEntry in subEntrys)
                                {
                                    var curSubIndex = dynamicObjectCollection.IndexOf(curSubEntry);
                                    curSubEntry.SetDynamicObjectItemValue("IsSelect", isSelected);
                                    this.View.UpdateView("FIsSelect", curSubIndex);
                                }
                            }
                        }
                        break;
                    }
            }
        }
        #endregion

        #region // 大计划时段点击
        /// <summary>
        /// Double-click entry point for both grids. The clicked column is matched to the first
        /// bucket whose Key occurs in the column key, so clicks on non-bucket columns or on the
        /// header row (Row -1) do nothing.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            var curField = this._queryParam.TimeZoneField.Where(x => e.ColKey.Contains(x.Key)).Select(x => x).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(curField))
            {
                return;
            }
            // 能力中心详情入口
            if (e.Row != -1 && e.ColKey.Contains("FCenterEntity".ToUpperInvariant()))
            {
                // Opening the resource-adjust form needs view permission on the capacity-center
                // base data; ValidatePermission shows its own message when permission is denied.
                if (!this.ValidatePermission("PLN_CompetentCenter"))
                {
                    return;
                }
                var curEntryCenter = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("CenterEntity")[e.Row];
                // A center id of zero or less means the row has no capacity center, so no resource
                // form is opened.
                var centerId = curEntryCenter.GetDynamicObjectItemValue<long>("CapeCenterIdD_Id");
                if (centerId <= 0)
                {
                    View.ShowErrMessage("未获取到当前行的能力中心数据！");
                    return;
                }
                if (ObjectUtils.IsNullOrEmpty(curField))
                {
                    View.ShowErrMessage("未获取到当前行的日期数据！");
                }
                // Opens PLN_ResourceAdjust as a floating form, passing the row's center id and the
                // clicked bucket.
                var curParam = new DynamicFormShowParameter();
                curParam.OpenStyle.ShowType = ShowType.Floating;
                curParam.FormId = "PLN_ResourceAdjust";
                curParam.CustomComplexParams.Add("capCenterId", centerId);
                curParam.CustomComplexParams.Add("curTimeField", curField);
                // After any close other than tbCancel, the daily load of every center in the grid
                // is reloaded from CurrDate and the whole center grid is rebuilt, because an
                // adjustment may change loads beyond the clicked cell.
                View.ShowForm(curParam, (result) =>
                {
                    if (ObjectUtils.IsNullOrEmpty(View)
                    || StringUtils.EqualsIgnoreCase("tbCancel", result.ReturnData.ConvertTo<string>(null)))
                    {
                        return;
                    }
                    var curEntrys = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("CenterEntity");
                    if (ListUtils.IsEmpty(curEntrys))
                    {
                        return;
                    }
                    var allCenterIds = curEntrys.Select(x => x.GetDynamicObjectItemValue<long>("CapeCenterIdD_Id")).ToList();
                    var resultData = MasterPlanApprovalServiceHelper.GetDailyLoad(Context, this._queryParam.CurrDate, allCenterIds);
                    var entity = View.BusinessInfo.GetEntity("FCenterEntity");
                    var newSet = MasterPlanApprovalServiceHelper.BindCenterEntry(Context, allCenterIds, resultData, this._queryParam.TimeZoneField, entity.DynamicObjectType);
                    BindCenterEntitys(newSet);
                });
            }// 订单双击领情
            else if (e.Row != -1 && e.ColKey.Contains("FOrderEntity".ToUpperInvariant()))
            {
                // 需要合并的行数如果是小于等于1的，不进入独立排产
                DateTime endDateBag = curField.EndDate;
                // Only buckets spanning more than one day open the schedule-adjust dialog. For
                // example, a bucket spanning 7 days gives Days 7 and opens it, while a one-day
                // bucket gives Days 1 and returns; single-day cells are edited directly and saved
                // by BeforeSaveOneTimeData.
                var testSpan = endDateBag.Subtract(curField.BeginDate);
                if (testSpan.Days <= 1)
                {
                    return;
                }
                var entity = View.BusinessInfo.GetEntity("FOrderEntity");
                List<DynamicObject> dataEntity = View.Model.GetEntityDataObject(entity).ToList();
                var curEntry = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity")[e.Row];
                string parentRowId = curEntry.GetDynamicValue<string>("PARENTROWID", null);
                // Parent rows return here; only child rows, each tied to one capacity center, can
                // be scheduled.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRowId))
                {
                    return;
                }
                var centerId = curEntry.GetDynamicObjectItemValue<long>("CapCenterId_Id");
                var centerObj = curEntry.GetDynamicObjectItemValue<DynamicObject>("CapCenterId");
                var parentOrderEntry = dataEntity.Where(x => x.GetDynamicValue<string>("ROWID", null).Equals(parentRowId))
                    .FirstOrDefault();
                // The key joins parent row, center and bucket, e.g. parent "R1", center 1001,
                // bucket "K3" give "R1_1001_K3". A repeated double-click on the same cell finds
                // the stored option and reuses it, so the CurAdjustReturnData from the previous
                // dialog stays on it.
                var dicKey = parentRowId + '_' + centerId + '_' + curField.Key;
                ScheduleAdjustOption scheduleOption = null;
                if (!this.AllScheduleAdjustData.TryGetValue(dicKey, out scheduleOption))
                {
                    scheduleOption = new ScheduleAdjustOption();
                }
                // The parent row's ReserveLinkId is the key into both the unit-conversion
                // dictionary and the planned-order groups of the last query.
                var mtrlkey = parentOrderEntry.GetDynamicValue("ReserveLinkId", ((long)0));
                IxbeNo.Core.BD.UnitConvert curMtrlBaseUC = null;
                // Without a unit conversion the planned quantities cannot be compared with the
                // grid, so the dialog is not opened.
                if (!returnResult.MtrlUniConvert.TryGetValue(mtrlkey, out curMtrlBaseUC))
                {
                    View.ShowErrMessage("获取不到当前物料的单位换算！");
                    return;
                }
                scheduleOption.ParentRowId = parentRowId;
                scheduleOption.CurMtrlUC = curMtrlBaseUC;

                IGrouping<long, DynamicObject> tarPlansMatrl = null;
                returnResult.PlanSupplyReserveDataResult.TryGetValue(mtrlkey, out tarPlansMatrl);

                scheduleOption.ParentRow = parentOrderEntry;
                scheduleOption.DailyLoad = CenterDailyOjs;
                scheduleOption.CurDateTimeZone = curField;
                scheduleOption.CenterId = centerId;
                scheduleOption.CenterObj = centerObj;
                // Keeps the planned orders of this material with release status "0", schedule day
                // within [BeginDate, EndDate) of the bucket, forbid status "A", document status
                // "C", and an FCENTERID equal to the clicked row's center. The result is null when
                // the material has no planned-order group.
                List<DynamicObject> curPlanOrders = ListUtils.IsEmpty(tarPlansMatrl) ? null :
                    tarPlansMatrl.Where(x =>
                    {
                        string releaseStatus = x.GetDynamicValue<String>("FRELEASESTATUS", null);
                        if (releaseStatus == "0")
                        {
                            DateTime Fscheduledate = DateTimeFormatUtils.BeginDateTimeOfDay(x.GetDynamicValue<DateTime>("FSCHEDULEDATE"));
                            DateTime dateBagBegin = curField.BeginDate;
                            DateTime datebagEnd = curField.EndDate;
                            if (Fscheduledate >= dateBagBegin)
                            {
                                if (Fscheduledate < datebagEnd && x.GetDynamicValue<String>("FFORBIDSTATUS", null) == "A")
                                {
                                    string docuStatus = x.GetDynamicValue<String>("FDOCUMENTSTATUS", null);
                                    if (docuStatus == "C")
                                    {

                                        return x.GetDynamicValue<long>("FCENTERID", 0) == centerId;

                                    }
                                }
                            }
                        }
                        return false;
                    }).ToList();

                // The dialog always receives a list, empty when nothing matched.
                scheduleOption.CurDateTimeZonePlanOrder = ListUtils.IsEmpty(curPlanOrders) ? new List<DynamicObject>() : curPlanOrders;

                var curParam = new DynamicFormShowParameter();
                curParam.OpenStyle.ShowType = ShowType.Floating;
                curParam.FormId = "PLN_ScheduleAdjust";
                curParam.CustomComplexParams.Add("scheduleOption", scheduleOption);
                curParam.CustomComplexParams.Add("isModifyStatus", this.isModifyStatus);
                View.ShowForm(curParam, (result) =>
                {
                    if (ObjectUtils.IsNullOrEmpty(View))
                    {
                        return;
                    }
                    // Only a non-empty DynamicObject sequence counts as a result. The cell becomes
                    // the sum of ScheduleQty: for example, returned days of 30 and 20 set the cell
                    // to 50. The option, with its returned rows, is then stored under dicKey for
                    // BeforeSaveMultiTimeData.
                    if (result.ReturnData is IEnumerable<DynamicObject> returnData)
                    {
                        if (ListUtils.IsEmpty(returnData))
                        {
                            return;
                        }
                        scheduleOption.CurAdjustReturnData = returnData.ToList();
                        var newTargetQty = returnData.Sum(x => x.GetDynamicValue<decimal>("ScheduleQty", 0));
                        curEntry.SetDynamicObjectItemValue(curField.PropertyKey, newTargetQty);
                        this.AllScheduleAdjustData[dicKey] = scheduleOption;
                        // Refreshes just the edited cell; its field key is the entity key followed
                        // by the bucket Key.
                        View.UpdateView("FOrderEntity" + curField.Key, e.Row);
                    }
                });
            }
        }
        #endregion

        #region // 保存事件前端的其他验证，提前校验
        /// <summary>
        /// Rejects a save when there is no selected child row, or when a parent's net added
        /// quantity would push its covered quantity above NeedQty. Returns false at the first
        /// failure after showing a message.
        /// </summary>
        private bool ValidateQty()
        {
            bool isValid = true;
            var entity = View.BusinessInfo.GetEntity("FOrderEntity");
            DynamicObjectCollection dynamicObjectCollection = View.Model.GetEntityDataObject(entity);
            var seletDynamicObj = dynamicObjectCollection.Where(x => x.GetDynamicValue<bool>("IsSelect", false)
                                                               && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.GetDynamicValue<string>("PARENTROWID", null))).ToList();
            if (ListUtils.IsEmpty(seletDynamicObj))
            {
                View.ShowMessage(ResManager.LoadKDString("请选择需要保存的行数据！", "0151515153521030050491", SubSystemType.MFG));
                isValid = false;
                return isValid;
            }
            // Parent rows indexed by ROWID; ToDictionary throws if two parent rows share a ROWID.
            var allDynamicObj = dynamicObjectCollection.Where(x => ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.GetDynamicValue<string>("PARENTROWID", null)))
                .ToDictionary(x => x.GetDynamicValue<string>("ROWID", null), x => x);
            // Selected child rows grouped under their parent's ROWID, so each demand row is
            // checked once.
            var selectDynamics = seletDynamicObj.GroupBy(x => x.GetDynamicValue<string>("PARENTROWID", null)).ToDictionary(x => x.Key);
            foreach (var curGpData in selectDynamics)
            {
                // 查询主物料
                var linkId = curGpData.Value.FirstOrDefault().GetDynamicValue<long>("ReserveLinkId", 0);
                // The ReserveLinkId of the group's first selected child is used for the whole
                // group.
                IGrouping<long, DynamicObject> tarPlans = null;
                returnResult.PlanSupplyReserveDataResult.TryGetValue(linkId, out tarPlans);
                IxbeNo.Core.BD.UnitConvert curMtrlBaseUC = null;
                // A group without a unit conversion or without a matching parent row is skipped
                // and does not block the save.
                if (!this.returnResult.MtrlUniConvert.TryGetValue(linkId, out curMtrlBaseUC))
                {
                    continue;
                }
                var parntRowId = curGpData.Key;
                // 找主行数据
                DynamicObject curParentEntry = null;
                if (!allDynamicObj.TryGetValue(parntRowId, out curParentEntry))
                {
                    continue;
                }

                // Quantities from the parent row: NeedQty is the limit, and the other five are
                // added to it in the final check.
                var targetQty = curParentEntry.GetDynamicValue("NeedQty", (decimal)0);
                var moQty = curParentEntry.GetDynamicValue("MoQty", (decimal)0);
                var planQty = curParentEntry.GetDynamicValue("PlanQty", (decimal)0);
                var subQty = curParentEntry.GetDynamicValue("SubQty", (decimal)0);
                var invQty = curParentEntry.GetDynamicValue("InvQty", (decimal)0);
                var reqQty = curParentEntry.GetDynamicValue("ReqQty", (decimal)0);
                var billNoWhole = curParentEntry.GetDynamicValue<string>("BillNo", null);
                decimal changedQtySum = 0;

                // For each bucket, change = sum of the selected children's bucket cells minus the
                // bucket's existing planned base quantity converted to the grid unit; the
                // per-bucket changes are added into changedQtySum.
                foreach (var timeSection in this._queryParam.TimeZoneField)
                {
                    decimal curTimeChangedSum = 0;
                    DateTime startDateBag = timeSection.BeginDate;
                    DateTime endDateBag = timeSection.EndDate;
                    // This filter keeps orders by schedule day, release status "0", forbid status
                    // "A" and document status "C", with no center condition, so the bucket's
                    // planned orders for all centers are compared with the sum over all selected
                    // children.
                    var curPlanOrders = ListUtils.IsEmpty(tarPlans) ? new List<DynamicObject>() :
                        tarPlans.Where(x =>
                        {
                            DateTime Fscheduledate = DateTimeFormatUtils.BeginDateTimeOfDay(x.GetDynamicValue<DateTime>("FSCHEDULEDATE"));
                            DateTime dateBagBegin = startDateBag;
                            DateTime datebagEnd = endDateBag;
                            if (Fscheduledate >= dateBagBegin)
                            {
                                if (Fscheduledate < datebagEnd)
                                {
                                    string releaseStatus = x.GetDynamicValue<String>("FRELEASESTATUS", null);
                                    if (releaseStatus == "0")
                                    {
                                        if (x.GetDynamicValue<String>("FFORBIDSTATUS", null) == "A")
                                        {
                                            string docuStatus = x.GetDynamicValue<String>("FDOCUMENTSTATUS", null);
                                            if (docuStatus == "C")
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                            return false;
                        }).ToList();
                    foreach (var curPlanOrder in curGpData.Value)
                    {
                        curTimeChangedSum += curPlanOrder.GetDynamicValue<decimal>(timeSection.PropertyKey, 0);
                    }
                    var curPlanDateQty = ListUtils.IsEmpty(curPlanOrders) ? 0 : curPlanOrders.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY", 0));
                    // FBASEQTY totals are converted with MtrlUniConvert, so they can be compared
                    // with the grid values.
                    var curPlanDateQtyUnit = curMtrlBaseUC.ConvertQty(curPlanDateQty, "");
                    var changedQty = curTimeChangedSum - curPlanDateQtyUnit;
                    changedQtySum += changedQty;
                }
                // Only a net increase is checked. Example: NeedQty 100, MoQty 20, PlanQty 50,
                // others 0; a change of 10 gives 80 and passes, a change of 40 gives 110 and
                // fails.
                if (changedQtySum > 0)
                {
                    var finalPlanQty = moQty + planQty + subQty + invQty + reqQty + changedQtySum;
                    if (finalPlanQty > targetQty)
                    {
                        View.ShowErrMessage(string.Format(
                        ResManager.LoadKDString("订单编号/行号{0}修改后的数量大于订单需求数量，请调整排产数量！", "0151515153521030050494", SubSystemType.MFG),
                        billNoWhole));
                        isValid = false;
                        return isValid;
                    }
                }
            }
            return isValid;

        }
        #endregion

        #region // 处理不需要弹窗的时间区域数据
        /// <summary>
        /// Builds adjustment records for the selected child rows in buckets of at most one day.
        /// Multi-day buckets are skipped here because their changes come from
        /// AllScheduleAdjustData.
        /// </summary>
        private List<AdjustObjectView> BeforeSaveOneTimeData()
        {
            var adjustDatas = new List<AdjustObjectView>();
            var entity = View.BusinessInfo.GetEntity("FOrderEntity");
            var dynamicWholeObjColl = View.Model.GetEntityDataObject(entity);
            // Parent rows may be selected too (DataChanged selects whole groups), but the loop
            // skips them.
            var seletDynamicObj = dynamicWholeObjColl.Where(x => x.GetDynamicValue<bool>("IsSelect", false)).ToList();
            if (ListUtils.IsEmpty(seletDynamicObj))
            {
                return adjustDatas;
            }
            var allDynamicObj = dynamicWholeObjColl.Where(x => ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.GetDynamicValue<string>("PARENTROWID", null)))
                .ToDictionary(x => x.GetDynamicValue<string>("ROWID", null), x => x);
            foreach (var curSelectEntry in seletDynamicObj)
            {
                // 主行不处理
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(curSelectEntry.GetDynamicValue<string>("PARENTROWID", "")))
                {
                    continue;
                }
                // 查询主物料
                var linkId = curSelectEntry.GetDynamicValue<long>("ReserveLinkId", 0);
                IGrouping<long, DynamicObject> tarPlans = null;
                returnResult.PlanSupplyReserveDataResult.TryGetValue(linkId, out tarPlans);
                IxbeNo.Core.BD.UnitConvert curMtrlBaseUC = null;
                IxbeNo.Core.BD.UnitConvert curMtrlBaseAuxUC = null;
                if (!returnResult.MtrlUniConvert.TryGetValue(linkId, out curMtrlBaseUC))
                {
                    // If either unit conversion is missing for a row, the method returns only the
                    // records collected so far, and the remaining rows are not processed.
                    return adjustDatas;
                }
                if (!returnResult.MtrlUniConvertTBase.TryGetValue(linkId, out curMtrlBaseAuxUC))
                {
                    return adjustDatas;
                }
                var parntRowId = curSelectEntry.GetDynamicValue<string>("PARENTROWID", null);
                // 找主行数据
                DynamicObject curParentEntry = null;
                // Existing planned orders are matched to this row by the workshop of the row's
                // capacity center, not by center id or status fields.
                long curCtWorkShopId = curSelectEntry.GetDynamicValue<DynamicObject>("CapCenterId", null).GetDynamicValue<long>("WorkShopID_Id", 0);
                allDynamicObj.TryGetValue(parntRowId, out curParentEntry);
                foreach (var timeSection in this._queryParam.TimeZoneField)
                {
                    // A bucket spanning more than one day is left to BeforeSaveMultiTimeData.
                    DateTime startDateBag = timeSection.BeginDate;
                    DateTime endDateBag = timeSection.EndDate;
                    // 需要合并的行数如果是大于1的，走弹窗逻辑
                    if (endDateBag.Subtract(startDateBag).Days > 1)
                    {
                        continue;
                    }
                    var curPlanOrders = ListUtils.IsEmpty(tarPlans) ? new List<DynamicObject>() :
                        tarPlans.Where(x =>
                        {
                            DateTime Fscheduledate = DateTimeFormatUtils.BeginDateTimeOfDay(x.GetDynamicValue<DateTime>("FSCHEDULEDATE"));
                            DateTime dateBagBegin = startDateBag;
                            DateTime datebagEnd = endDateBag;
                            if (Fscheduledate >= dateBagBegin)
                            {
                                if (Fscheduledate < datebagEnd)
                                {
                                    return x.GetDynamicValue<long>("FWORKSHOPID", 0) == curCtWorkShopId;
                                }
                            }
                            return false;
                        }).ToList();
                    // The cell value is compared with the converted planned total of the bucket.
                    // Equal skips. Lower with a cell of 0 or less terminates every matched order;
                    // lower otherwise reduces orders. Higher with no planned quantity creates a
                    // new order; higher otherwise increases orders. Example: planned 30 and cell 0
                    // terminates, cell 20 reduces, cell 50 increases; planned 0 and cell 50
                    // creates.
                    var curOrderDate = curSelectEntry.GetDynamicValue<decimal>(timeSection.PropertyKey, 0);
                    var curPlanDateQty = ListUtils.IsEmpty(curPlanOrders) ? 0 : curPlanOrders.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY", 0));
                    var curPlanDateQtyUnit = curMtrlBaseUC.ConvertQty(curPlanDateQty, "");
                    if (curOrderDate == curPlanDateQtyUnit)
                    {
                        continue;
                    }
                    else if (curOrderDate < curPlanDateQtyUnit) //需要减少数量
                    {
                        if (curOrderDate <= 0)
                        {
                            TerminalPlanRow(adjustDatas, curPlanOrders, curParentEntry);
                        }
                        else
                        {
                            ModifyPlanRow(adjustDatas, curOrderDate, curMtrlBaseAuxUC, curPlanOrders, false, curParentEntry);
                        }
                    }
                    else
                    {
                        // 需要增加数量
                        // 如果当天日期根本就没有，就新增一行, 需要新增
                        if (curPlanDateQtyUnit <= 0)
                        {
                            var CapCenterId = curSelectEntry.GetDynamicValue<DynamicObject>("CapCenterId");
                            // A new order starts at the start of the bucket's day and takes the
                            // center object of the child row.
                            CreateNewPlanRow(adjustDatas, DateTimeFormatUtils.BeginDateTimeOfDay(startDateBag), curOrderDate, curMtrlBaseAuxUC, curParentEntry, CapCenterId);
                        }
                        else // 如果当天已有那么就不用新增行，只需要改对应值,需要修改
                        {
                            // The cell value is passed in the grid unit together with
                            // MtrlUniConvertTBase; ModifyPlanRow converts it to base units before
                            // comparing with FBASEQTY.
                            ModifyPlanRow(adjustDatas, curOrderDate, curMtrlBaseAuxUC, curPlanOrders, true, curParentEntry);
                        }
                    }
                }
            }
            return adjustDatas;
        }
        #endregion
        #region// 需要弹窗处理的时间
        /// <summary>
        /// Turns stored dialog results into adjustment records, one comparison per returned day.
        /// Options whose parent row is not selected are skipped, so an adjustment is saved only
        /// when its group is checked.
        /// </summary>
        private List<AdjustObjectView> BeforeSaveMultiTimeData()
        {
            var adjustDatas = new List<AdjustObjectView>();
            foreach (var curAdjustOption in this.AllScheduleAdjustData)
            {
                var curModifyParent = curAdjustOption.Value.ParentRow;
                // 这一组数据被选中了再继续
                if (ObjectUtils.IsNullOrEmpty(curModifyParent) || !curModifyParent.GetDynamicValue<bool>("IsSelect", false))
                {
                    continue;
                }
                var curDatePlanOrders = curAdjustOption.Value.CurDateTimeZonePlanOrder;
                // 查询主物料
                var linkId = curModifyParent.GetDynamicValue<long>("ReserveLinkId", 0);
                IxbeNo.Core.BD.UnitConvert curMtrlBaseUC = null;
                IxbeNo.Core.BD.UnitConvert curMtrlBaseAuxUC = null;
                if (!returnResult.MtrlUniConvert.TryGetValue(linkId, out curMtrlBaseUC))
                {
                    // As in BeforeSaveOneTimeData, a missing conversion ends the method with the
                    // records collected so far.
                    return adjustDatas;
                }
                if (!returnResult.MtrlUniConvertTBase.TryGetValue(linkId, out curMtrlBaseAuxUC))
                {
                    return adjustDatas;
                }
                // Each returned row carries one ScheduleDate and its ScheduleQty; the bucket's
                // stored planned orders are narrowed to those scheduled on that day,
                // [ScheduleDate, ScheduleDate + 1 day).
                foreach (var curAdjustRowData in curAdjustOption.Value.CurAdjustReturnData)
                {
                    var scheduleDate = curAdjustRowData.GetDynamicValue<DateTime>("ScheduleDate");
                    var curDateTimePlanOrders = ListUtils.IsEmpty(curDatePlanOrders) ? new List<DynamicObject>() :
                        curDatePlanOrders.Where(x =>
                        {
                            DateTime Fscheduledate = DateTimeFormatUtils.BeginDateTimeOfDay(x.GetDynamicValue<DateTime>("FSCHEDULEDATE"));
                            return Fscheduledate >= scheduleDate && Fscheduledate < scheduleDate.AddDays(1);
                        }).ToList();
                    var curOrderDate = curAdjustRowData.GetDynamicValue<decimal>("ScheduleQty", 0);
                    var curPlanDateQty = ListUtils.IsEmpty(curDateTimePlanOrders) ? 0 : curDateTimePlanOrders.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY", 0));
                    var curPlanDateQtyUnit = curMtrlBaseUC.ConvertQty(curPlanDateQty, "");
                    // Same three-way comparison as for single-day buckets: equal skips, lower
                    // terminates or reduces, higher creates or increases.
                    if (curOrderDate == curPlanDateQtyUnit)
                    {
                        continue;
                    }
                    else if (curOrderDate < curPlanDateQtyUnit) //需要减少数量
                    {
                        if (curOrderDate <= 0)
                        {
                            TerminalPlanRow(adjustDatas, curDateTimePlanOrders, curModifyParent);
                        }
                        else
                        {
                            ModifyPlanRow(adjustDatas, curOrderDate, curMtrlBaseAuxUC, curDateTimePlanOrders, false, curModifyParent);
                        }
                    }
                    else
                    {
                        // 需要增加数量
                        // 如果当天日期根本就没有，就新增一行, 需要新增
                        if (curPlanDateQtyUnit <= 0)
                        {
                            // New orders here take the center object stored on the option when the
                            // dialog was opened.
                            CreateNewPlanRow(adjustDatas, scheduleDate, curOrderDate, curMtrlBaseAuxUC,
                                curModifyParent, curAdjustOption.Value.CenterObj);
                        }
                        else // 如果当天已有那么就不用新增行，只需要改对应值,需要修改
                        {
                            ModifyPlanRow(adjustDatas, curOrderDate, curMtrlBaseAuxUC, curDateTimePlanOrders, true, curModifyParent);
                        }
                    }
                }

            }


            return adjustDatas;
        }
        #endregion
        #region // 保存数据
        /// <summary>
        /// Sends the records to the server method SaveModifyDatas behind a loading form, packed
        /// with the context, the whole query result and the task id. Stored dialog adjustments are
        /// cleared and the form refreshed only on success; on failure they are kept for another
        /// attempt.
        /// </summary>
        private void SaveAllData(List<AdjustObjectView> adjustDatas)
        {
            if (!ListUtils.IsEmpty(adjustDatas))
            {
                // The adjustments travel inside the query result, so the server also receives the
                // data it was computed from.
                returnResult.PlanOrderAdjustObjects = adjustDatas;
                var curProxy = new TaskProxyItem();
                var parameters = new List<object>();
                parameters.Add(base.Context);
                parameters.Add(returnResult);
                parameters.Add(curProxy.TaskId);
                curProxy.Parameters = parameters.ToArray();
                curProxy.ClassName = "IxbeNo.MFG.PLN.App.Core.MasterPlanApproval.MasterPlanApprovalService,IxbeNo.MFG.PLN.App.Core";
                curProxy.MethodName = "SaveModifyDatas";
                FormUtils.ShowLoadingForm(View, curProxy, null, true, (result) =>
                {
                    if (ObjectUtils.IsNullOrEmpty(result))
                    {
                        return;
                    }
                    if (!ObjectUtils.IsNullOrEmpty(View) && result.IsSuccess)
                    {
                        this.AllScheduleAdjustData.Clear();
                        this.View.InvokeFormOperation(FormOperationEnum.Refresh);
                    }
                });
            }
        }
        #endregion
        #region // helper method
        /// <summary>
        /// Applies column visibility only to detail fields of the two grids that have a property
        /// name and a control. A saved setting wins; for example, "FBomId" with no saved setting is
        /// hidden because it is in alwaysJudgeFields, while a column in neither list keeps its
        /// current visibility.
        /// </summary>
        protected void ShowOrHideField(Dictionary<string, bool> showFields, List<string> alwaysJudgeFields)
        {
            var lstFields = View.BillBusinessInfo.GetFieldList();
            foreach (Field curField in lstFields)
            {
                if (curField.Entity is HeadEntity)
                {
                    continue;
                }
                if (!StringUtils.EqualsIgnoreCase(curField.EntityKey, "FOrderEntity")
                    && !StringUtils.EqualsIgnoreCase(curField.EntityKey, "FCenterEntity"))
                {
                    continue;
                }
                if (ObjectUtils.IsNullOrEmpty(curField.PropertyName))
                {
                    continue;
                }
                var curControl = View.GetControl(curField.Key);
                if (curControl == null)
                {
                    continue;
                }
                if (showFields.Keys.Contains(curField.Key))
                {
                    curControl.Visible = showFields[curField.Key];
                }
                else if (alwaysJudgeFields.Contains(curField.Key) && !showFields.Keys.Contains(curField.Key))
                {
                    curControl.Visible = false;
                }
            }
        }
        /// <summary>
        /// 创建新的排产行
        /// </summary>
        /// <param name="adjustDatas"></param>
        /// <param name="scheduleDate"></param>
        /// <param name="curNewPlanQty"></param>
        /// <param name="curMtrlBaseUC"></param>
        /// <param name="parentOrderEntry"></param>
        /// <param name="curRowCenterId"></param>
        private void CreateNewPlanRow(List<AdjustObjectView> adjustDatas, DateTime scheduleDate, decimal curNewPlanQty, IxbeNo.Core.BD.UnitConvert curMtrlBaseUC, DynamicObject parentOrderEntry,
            DynamicObject curRowCenterId)
        {
            // Adjustment type "A" with no source order, so the existing quantities are 0 and the
            // relation ids are empty. FAAdjustQty is the grid quantity and FABaseAdjustQty that
            // quantity run through the converter passed in (callers pass MtrlUniConvertTBase).
            var newRow = new AdjustObjectView();
            newRow.FAAdjustQty = curNewPlanQty;
            var baseAdjustQty = curMtrlBaseUC.ConvertQty(curNewPlanQty, "");
            newRow.FABaseAdjustQty = baseAdjustQty;
            newRow.FABaseQty = 0;
            newRow.FAQty = 0;
            newRow.FABaseUnitId = parentOrderEntry.GetDynamicValue<long>("BaseUnitID_Id");
            newRow.FABizOrgId = parentOrderEntry.GetDynamicValue<long>("ReqOrgId_Id");
            // FADate takes the demand date of the parent row, while FAPlanStartDate is the day
            // being scheduled.
            newRow.FADate = parentOrderEntry.GetDynamicValue<DateTime>("DemandDatetime");
            newRow.FAdjType = "A";
            newRow.FAMaterialId = parentOrderEntry.GetDynamicValue<long>("MaterialId_Id");
            newRow.FMaterial = parentOrderEntry.GetDynamicValue<DynamicObject>("MaterialId", null);
            newRow.FAPlanStartDate = scheduleDate;
            newRow.FARelationBillNo = string.Empty;
            newRow.FARelationEntryId = 0;
            newRow.FARelationEntrySeq = string.Empty;
            newRow.FARelationFormId = "PLN_PLANORDER";
            newRow.FARelationInterId = 0;
            newRow.FAStockId = 0;
            newRow.FAStockLocId = 0;
            newRow.FAUnitId = parentOrderEntry.GetDynamicValue<long>("UnitID_Id");
            // The parent BillNo is split on '/': the part before it is the bill number and the
            // part after it the entry sequence. For example, "SO001/3" gives "SO001" and 3, and a
            // non-numeric sequence gives 0.
            string[] strFSN = parentOrderEntry.GetDynamicValue<string>("BillNo").Split('/');
            newRow.FDemandBillInfo = strFSN[0];
            newRow.FDemandBillEntryId = parentOrderEntry.GetDynamicValue<long>("OrderEntryId");
            newRow.FDemandBillFormId = parentOrderEntry.GetDynamicValue<string>("SrcFormId_Id");
            newRow.FDemandBillId = parentOrderEntry.GetDynamicValue<long>("OrderInterid");
            newRow.FDemandBillEntrySeq = strFSN[1].ConvertTo<int>(0);
            newRow.FOrderEntryRowID = string.Empty;
            newRow.FReservLinkId = parentOrderEntry.GetDynamicValue<long>("ReserveLinkId");
            newRow.FReservLinkEntryId = 0;
            newRow.FCenterId = curRowCenterId;
            if (!ObjectUtils.IsNullOrEmpty(newRow.FMaterial))
            {
                // The release type is set only when the parent row has a material object loaded.
                newRow.FReleaseType = this.GetReleaseType(newRow.FMaterial);
            }
            adjustDatas.Add(newRow);
        }
        /// <summary>
        /// 终止排产
        /// </summary>
        /// <param name="adjustDatas"></param>
        /// <param name="curDatePlanOrders"></param>
        /// <param name="parentOrderEntry"></param>
        private void TerminalPlanRow(List<AdjustObjectView> adjustDatas, List<DynamicObject> curDatePlanOrders, DynamicObject parentOrderEntry)
        {
            // Writes one type "C" record for each order in the list, linked by supply bill number
            // and supply inter id. Demand ids come from the planned order, and the bill number and
            // sequence from the parent's BillNo; an empty list adds nothing.
            foreach (var planOrder in curDatePlanOrders)
            {
                var newRow = new AdjustObjectView();
                newRow.FAdjType = "C";
                newRow.FARelationBillNo = planOrder.GetDynamicValue<string>("FSUPPLYBILLNO");
                newRow.FARelationEntryId = 0;
                newRow.FARelationEntrySeq = string.Empty;
                newRow.FARelationFormId = "PLN_PLANORDER";
                newRow.FARelationInterId = planOrder.GetDynamicValue<long>("FSUPPLYINTERID");
                string[] strFSN = parentOrderEntry.GetDynamicValue<string>("BillNo").Split('/');
                newRow.FDemandBillInfo = strFSN[0];
                newRow.FDemandBillEntryId = planOrder.GetDynamicValue<long>("FDEMANDENTRYID");
                newRow.FDemandBillFormId = planOrder.GetDynamicValue<string>("FDEMANDFORMID");
                newRow.FDemandBillId = planOrder.GetDynamicValue<long>("FDEMANDINTERID");
                newRow.FDemandBillEntrySeq = strFSN[1].ConvertTo<int>(0);
                adjustDatas.Add(newRow);
            }
        }


        /// <summary>
        /// 按顺序遍历，修改或者终止当前排产计划
        /// </summary>
        /// <param name="adjustDatas"></param>
        /// <param name="curNewPlanQty"></param>
        /// <param name="curMtrlBaseUC"></param>
        /// <param name="curDatePlanOrders"></param>
        /// <param name="isAddQty"></param>
        /// <param name="parentOrderEntry"></param>
        private void ModifyPlanRow(List<AdjustObjectView> adjustDatas, decimal curNewPlanQty, IxbeNo.Core.BD.UnitConvert curMtrlBaseUC, List<DynamicObject> curDatePlanOrders, bool isAddQty, DynamicObject parentOrderEntry)
        {
            // Orders are sorted latest schedule date first, then by supply bill number, so
            // reductions hit the latest orders first. remindQty = existing base total − new base
            // quantity: positive means excess to remove, negative means quantity to add.
            curDatePlanOrders = curDatePlanOrders.OrderByDescending(x => x.GetDynamicValue<DateTime>("FSCHEDULEDATE")).ThenBy(x => x.GetDynamicValue<string>("FSUPPLYBILLNO")).ToList();
            var curNewPlanQtyUnit = curMtrlBaseUC.ConvertQty(curNewPlanQty, "");
            var curDayAllQty = curDatePlanOrders.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY", 0));
            var remindQty = curDayAllQty - curNewPlanQtyUnit;
            var terminalDatas = new List<DynamicObject>();
            foreach (var curDateTimePlanOrder in curDatePlanOrders)
            {
                var planOrder = curDateTimePlanOrder;
                var curPlanOrderDay = planOrder.GetDynamicValue<decimal>("FBASEQTY");
                // Reducing: each order fully covered by the excess is queued for termination and
                // its quantity subtracted. The first order larger than the remaining excess gets a
                // "B" record, after which the excess is 0 and the next pass breaks. Example:
                // orders 10, 15, 20 (total 45), new 18, excess 27: terminate 10 (17 left),
                // terminate 15 (2 left), then the 20 becomes 18.
                if (!isAddQty)
                {
                    if (remindQty <= 0)
                    {
                        break;
                    }
                    else if (remindQty >= curPlanOrderDay)
                    {
                        terminalDatas.Add(curDateTimePlanOrder);
                        remindQty -= curPlanOrderDay;
                        continue;
                    }
                }

                var newRow = new AdjustObjectView();
                var papId = planOrder.GetDynamicValue<long>("FID");
                var papEntryId = planOrder.GetDynamicValue<long>("FENTRYID");
                // When increasing, remindQty is negative, so the first (latest) order gets its
                // quantity plus the increase and every later order gets a "B" record at its own
                // quantity. Example: orders 10 and 20, new 50, remindQty −20, records 30 and 20.
                newRow.FABaseAdjustQty = curPlanOrderDay - remindQty;
                remindQty = 0;
                newRow.FABaseQty = curPlanOrderDay;
                newRow.FAdjType = "B";
                newRow.FAMaterialId = planOrder.GetDynamicValue<long>("FMATERIALID");
                newRow.FARelationBillNo = planOrder.GetDynamicValue<string>("FSUPPLYBILLNO");
                newRow.FARelationEntryId = 0;
                newRow.FARelationEntrySeq = string.Empty;
                newRow.FARelationFormId = "PLN_PLANORDER";
                newRow.FARelationInterId = planOrder.GetDynamicValue<long>("FSUPPLYINTERID");
                string[] strFSN = parentOrderEntry.GetDynamicValue<string>("BillNo").Split('/');
                newRow.FDemandBillInfo = strFSN[0];
                newRow.FDemandBillEntryId = planOrder.GetDynamicValue<long>("FDEMANDENTRYID");
                newRow.FDemandBillFormId = planOrder.GetDynamicValue<string>("FDEMANDFORMID");
                newRow.FDemandBillId = planOrder.GetDynamicValue<long>("FDEMANDINTERID");
                newRow.FDemandBillEntrySeq = strFSN[1].ConvertTo<int>(0);
                newRow.FAStockId = 0;
                newRow.FAStockLocId = 0;
                newRow.FOrderEntryRowID = string.Empty;
                // On modification records the reserve link fields hold the planned order's FID and
                // FENTRYID.
                newRow.FReservLinkId = papId;
                newRow.FReservLinkEntryId = papEntryId;
                newRow.FIsAddQty = isAddQty;
                newRow.FAUnitId = parentOrderEntry.GetDynamicValue<long>("UnitID_Id");
                adjustDatas.Add(newRow);

            }
            if (!ListUtils.IsEmpty(terminalDatas))
            {
                // Termination records are appended after all modification records of the same day.
                TerminalPlanRow(adjustDatas, terminalDatas, parentOrderEntry);
            }
        }

        /// <summary>
        /// 取物料的排产类型
        /// </summary>
        /// <param name="materialData"></param>
        /// <returns></returns>
        private string GetReleaseType(DynamicObject materialData)
        {
            // The release type is derived from the ErpClsID of the first MaterialBase row of the
            // material. A value that does not parse as an integer becomes 0 and falls to the
            // default branch. The result is the enum's numeric text ("D" format).
            string curReleaseType = string.Empty;
            DynamicObject materiaBaseData = (materialData["MaterialBase"] as DynamicObjectCollection).First();
            string type = materiaBaseData.GetDynamicValue<string>("ErpClsID", null);
            int newNumber = 0;
            int.TryParse(type, out newNumber);
            switch (newNumber)
            {
                // ErpClsID 2, 5, 9, 12 and 13 map to VirtualMaterial, 3 maps to PurChase, and
                // every other value maps to Happened.
                case 2:
                case 5:
                case 9:
                case 12:
                case 13:
                    curReleaseType = Enums.Enu_ReleaseType.VirtualMaterial.ToString("D");
                    break;
                case 3:
                    curReleaseType = Enums.Enu_ReleaseType.PurChase.ToString("D");
                    break;
                default:
                    curReleaseType = Enums.Enu_ReleaseType.Happened.ToString("D");
                    break;
            }
            return curReleaseType;
        }

        /// <summary>
        /// Sets the modify flag and the per-row cell locks. Off: every bucket cell and the checkbox
        /// of every order row are disabled. On: the checkbox is enabled; parent rows keep all
        /// bucket cells disabled; child rows get single-day bucket cells enabled and multi-day
        /// bucket cells disabled, since those are changed only through the double-click dialog.
        /// </summary>
        private void ChangeOrderEntityEnable(bool isModify)
        {
            this.isModifyStatus = isModify;
            var entity = View.BusinessInfo.GetEntity("FOrderEntity");
            DynamicObjectCollection dynamicObjectCollection = View.Model.GetEntityDataObject(entity);
            foreach (var curEntry in dynamicObjectCollection)
            {
                if (!isModify)
                {
                    foreach (var curTimeField in this._queryParam.TimeZoneField)
                    {
                        this.View.StyleManager.SetEnabled("FOrderEntity" + curTimeField.Key, curEntry, "locked", false);
                    }
                    // In read mode the selection checkbox is also disabled, so nothing can be
                    // chosen for saving until tbModify is used.
                    this.View.StyleManager.SetEnabled("FIsSelect", curEntry, "locked", false);
                }
                else
                {
                    this.View.StyleManager.SetEnabled("FIsSelect", curEntry, "locked", isModify);
                    string parentRowStr = curEntry.GetDynamicValue<string>("PARENTROWID", "");
                    // 主行不可点
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRowStr))
                    {
                        if (isModify)
                        {
                            foreach (var curTimeField in this._queryParam.TimeZoneField)
                            {
                                this.View.StyleManager.SetEnabled("FOrderEntity" + curTimeField.Key, curEntry, "locked", false);
                            }
                            continue;
                        }
                    }
                    foreach (var curTimeField in this._queryParam.TimeZoneField)
                    {
                        DateTime startDateBag = curTimeField.BeginDate;
                        DateTime endDateBag = curTimeField.EndDate;
                        // Uses the same more-than-one-day test as the double-click handler and the
                        // save routines, so each bucket is edited in exactly one way.
                        if (endDateBag.Subtract(startDateBag).Days > 1)
                        {
                            this.View.StyleManager.SetEnabled("FOrderEntity" + curTimeField.Key, curEntry, "locked", false);
                        }
                        else
                        {
                            this.View.StyleManager.SetEnabled("FOrderEntity" + curTimeField.Key, curEntry, "locked", true);
                        }
                    }
                }
            }
        }

        #endregion

        #region 绑定分录
        /// <summary>
        /// Loads both grids through the server method GetEntryDatas behind a loading form, passing
        /// the context, the query parameters, both entity object types and the task id. The
        /// callback replaces returnResult and the daily load, rebinds both grids and puts the form
        /// back into read mode.
        /// </summary>
        private void FillEntry()
        {
            var curProxy = new TaskProxyItem();
            var entity = View.BusinessInfo.GetEntity("FOrderEntity");
            var entityCenter = View.BusinessInfo.GetEntity("FCenterEntity");
            var parameters = new List<object>();
            parameters.Add(base.Context);
            parameters.Add(this._queryParam);
            parameters.Add(entity.DynamicObjectType);
            parameters.Add(entityCenter.DynamicObjectType);
            parameters.Add(curProxy.TaskId);
            curProxy.Parameters = parameters.ToArray();
            curProxy.ClassName = "IxbeNo.MFG.PLN.App.Core.MasterPlanApproval.MasterPlanApprovalService,IxbeNo.MFG.PLN.App.Core";
            curProxy.MethodName = "GetEntryDatas";
            FormUtils.ShowLoadingForm(View, curProxy, null, true, (result) =>
            {
                if (ObjectUtils.IsNullOrEmpty(result))
                {
                    return;
                }
                if (!ObjectUtils.IsNullOrEmpty(View) && result.IsSuccess)
                {
                    // Everything that reads returnResult from here on (validation, double-click,
                    // save) uses this latest result.
                    returnResult = result.FuncResult as QueryResultDatas;
                    this.CenterDailyOjs = returnResult.CurDailyLoad;
                    this.BindOrderEntitys();
                    if (!ObjectUtils.IsNullOrEmpty(returnResult.CenterEntryDatas))
                    {
                        this.BindCenterEntitys(returnResult.CenterEntryDatas);

                    }
                    // 绑定完成后，先关闭修改状态
                    this.ChangeOrderEntityEnable(false);

                }
            });
        }

        /// <summary>
        /// Replaces the order rows with the server rows. An empty result returns before the clear,
        /// leaving the existing rows in place.
        /// </summary>
        private void BindOrderEntitys()
        {
            if (ObjectUtils.IsNullOrEmpty(returnResult))
            {
                return;
            }
            List<DynamicObject> entryDatas = returnResult.OrderEntryDatas;
            if (ListUtils.IsEmpty(entryDatas))
            {
                return;
            }
            BusinessInfo view = View.BusinessInfo;
            Entity entity = view.GetEntity("FOrderEntity");
            DynamicObjectCollection dataEntity = View.Model.GetEntityDataObject(entity);
            dataEntity.Clear();
            // Rows are added between BeginIniti and EndIniti, as model initialization rather than
            // user edits.
            base.Model.BeginIniti();
            foreach (DynamicObject item in entryDatas)
            {
                dataEntity.Add(item);
            }
            base.Model.EndIniti();
            // Loads the referenced base-data objects for the new rows, such as the MaterialId
            // object read by CreateNewPlanRow and GetReleaseType.
            DBServiceHelper.LoadReferenceObject(base.Context, dataEntity.ToArray(), entity.DynamicObjectType, false);
            View.UpdateView("FOrderEntity");
        }

        /// <summary>
        /// Replaces the center rows the same way as the order rows; called after the initial load
        /// and after a resource adjustment.
        /// </summary>
        private void BindCenterEntitys(List<DynamicObject> centerEntrys)
        {
            if (ListUtils.IsEmpty(centerEntrys))
            {
                return;
            }
            BusinessInfo view = View.BusinessInfo;
            Entity entity = view.GetEntity("FCenterEntity");
            DynamicObjectCollection dataEntity = View.Model.GetEntityDataObject(entity);
            dataEntity.Clear();
            base.Model.BeginIniti();
            foreach (DynamicObject item in centerEntrys)
            {
                dataEntity.Add(item);
            }
            base.Model.EndIniti();
            DBServiceHelper.LoadReferenceObject(base.Context, dataEntity.ToArray(), entity.DynamicObjectType, false);
            View.UpdateView("FCenterEntity");
        }
        #endregion
        /// <summary>
        /// Fills the header fields: organization names joined with ",", the material range only
        /// when both ends are given, the date range as yyyy/MM/dd, planner and customer, and sales
        /// and forecast order numbers joined with ";".
        /// </summary>
        private void BuildTitle()
        {
            Dictionary<long, string> dictOrgName = MFGServiceHelper.GetOrgName(Context, _queryParam.OrgIds);
            View.Model.SetValue("FOrgId", string.Join(",", dictOrgName.Values));

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_queryParam.BeginMaterialNumber)
                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(_queryParam.EndMaterialNumber))
            {
                View.Model.SetValue("FMaterialIds",
                    GetTitleScope(_queryParam.BeginMaterialNumber, _queryParam.EndMaterialNumber));
            }

            View.Model.SetValue("FDateRange", GetTitleScope(_queryParam.BeginDate.ToString("yyyy/MM/dd"), _queryParam.EndDate.ToString("yyyy/MM/dd")));
            View.Model.SetValue("FPlanner", _queryParam.PlanerId);
            View.Model.SetValue("FCustIds", _queryParam.CustId);
            if (!ListUtils.IsEmpty(_queryParam.SalOrderNumbers))
            {
                View.Model.SetValue("FSalOrderNumberRange", string.Join(";", _queryParam.SalOrderNumbers));
            }
            if (!ListUtils.IsEmpty(_queryParam.FoOrderNumbers))
            {
                View.Model.SetValue("FFONumberRange", string.Join(";", _queryParam.FoOrderNumbers));
            }
        }
        /// <summary>
        /// 根据参数匹配对应时间区块
        /// </summary>
        /// <param name="filterParam"></param>
        /// <returns></returns>
        private List<PLNTimeZoneSetting> GetTimeZoneSetting(FilterParameter filterParam)
        {
            // Reads the TimeUnitSet rows of the filter and merges rows with the same Unit and
            // Length by adding up their Number. Example: rows (Day, length 1, 7), (Week, length 1,
            // 4), (Day, length 1, 3) give Day/1 with Number 10 and Seq 1, then Week/1 with Number
            // 4 and Seq 2. IsKeepNatural comes from the first row of each pair.
            var timeZoneSettings = new List<PLNTimeZoneSetting>();
            DynamicObjectCollection timeFilter = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("TimeUnitSet", null);
            if (ListUtils.IsEmpty(timeFilter))
            {
                return timeZoneSettings;
            }
            var seqIndex = 1;
            foreach (var row in timeFilter)
            {
                var length = row.GetDynamicValue<int>("Length", 0);
                var number = row.GetDynamicValue<int>("Number", 0);
                var curUnit = row.GetDynamicValue<string>("Unit", null);
                var isKeep = row.GetDynamicValue<bool>("IsKeepNatural", false);
                var isUnitExist = false;
                if (!ListUtils.IsEmpty(timeZoneSettings))
                {
                    foreach (var curSetting in timeZoneSettings)
                    {
                        if (curSetting.Unit == curUnit && curSetting.Length == length)
                        {
                            curSetting.Number += number;
                            isUnitExist = true;
                            break;
                        }
                    }
                }
                if (!isUnitExist)
                {
                    var curSetting = new PLNTimeZoneSetting()
                    {
                        IsKeepNatural = isKeep,
                        Unit = curUnit,
                        Number = number,
                        Length = length,
                        Seq = seqIndex
                    };
                    timeZoneSettings.Add(curSetting);
                    // Seq counts only new settings, so merged rows keep the sequence number of
                    // their first appearance.
                    seqIndex++;
                }
            }
            return timeZoneSettings;
        }
        private void InitQueryParam(FilterParameter filterParam)
        {
            // ShowFields is cleared first because _queryParam is a field of the plug-in.
            _queryParam.ShowFields.Clear();
            // OrgId is a comma-separated id list; Convert.ToInt64 throws on any part that is not
            // numeric.
            string[] orgIds = filterParam.CustomFilter.GetDynamicValue<string>("OrgId", null).Split(',');
            _queryParam.OrgIds = orgIds.Select(s => Convert.ToInt64(s)).ToList();

            _queryParam.BeginDate = filterParam.CustomFilter.GetDynamicValue<DateTime>("BeginDate", default);
            _queryParam.EndDate = filterParam.CustomFilter.GetDynamicValue<DateTime>("EndDate", default);

            _queryParam.PlanerId = filterParam.CustomFilter.GetDynamicValue<long>("PlanerId_Id", 0);

            var strMTONo = filterParam.CustomFilter.GetDynamicValue<String>("MtoNo", "");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMTONo))
            {
                // MTO numbers accept full-width or ASCII semicolons as separators, and blank
                // entries are dropped.
                string[] mtoNos = strMTONo.Replace("；", ";").Split(';');
                _queryParam.MtoNos = mtoNos.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w)).ToList();
            }

            DynamicObject beginMat = filterParam.CustomFilter.GetDynamicValue<DynamicObject>("MaterialBegin", null);
            if (!ObjectUtils.IsNullOrEmpty(beginMat))
            {
                _queryParam.BeginMaterialNumber = beginMat.GetDynamicValue<String>("Number", null);
            }

            DynamicObject endMat = filterParam.CustomFilter.GetDynamicValue<DynamicObject>("MaterialEnd", null);
            if (!ObjectUtils.IsNullOrEmpty(endMat))
            {
                _queryParam.EndMaterialNumber = endMat.GetDynamicValue<String>("Number", null);
            }
            string salbillNo = filterParam.CustomFilter.GetDynamicValue<string>("SalBillNo", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(salbillNo))
            {
                // Sales and forecast order numbers are split on ASCII ';' only, with blank entries
                // kept.
                _queryParam.SalOrderNumbers = salbillNo.Split(';').ToList();
            }
            string foBillNo = filterParam.CustomFilter.GetDynamicValue<string>("FOBillNo", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(foBillNo))
            {
                _queryParam.FoOrderNumbers = foBillNo.Split(';').ToList();
            }

            IEnumerable<DynamicObject> result = SupplyDemandStateRptServiceHelper.GetWorkShopDays(Context,
                 _queryParam.OrgIds, _queryParam.BeginDate, _queryParam.EndDate);
            if (!ListUtils.IsEmpty(result))
            {
                // Workshop calendar days of the selected organizations in the date range, reduced
                // to distinct dates. The property is left unset when the service returns none.
                _queryParam.WorkShopDays = new HashSet<DateTime>(result.Select(s => s.GetDynamicValue<DateTime>("FDAY", default).Date));
            }

            long custId = filterParam.CustomFilter.GetDynamicValue<long>("CustId_Id", 0);
            // A customer id of 0 or less leaves CustId as it is.
            if (custId > 0)
            {
                _queryParam.CustId = custId;
            }

            // When a column key appears more than once in ColumnInfo, the first entry's visibility
            // is kept.
            filterParam.ColumnInfo.ForEach(i =>
            {
                if (!_queryParam.ShowFields.Keys.Contains(i.Key))
                {
                    _queryParam.ShowFields.Add(i.Key, i.Visible);
                }
            });

            // The server's system date, cut to the start of the day; the resource-adjust callback
            // reloads daily load from this date.
            _queryParam.CurrDate = DateTimeFormatUtils.BeginDateTimeOfDay(MFGServiceHelper.GetSysDate(Context));
        }

        /// <summary>
        /// 验证基础资料权限
        /// </summary>
        private bool ValidatePermission(String formId)
        {
            // Checks the user's right on the given form id using a fixed permission item id before
            // the related form opens.
            bool ret = MFGCommonUtil.AuthPermissionBeforeShowF7Form(View, formId, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!ret)
            {
                String infoFormatId = String.Empty;
                // Only PLN_CompetentCenter has a display name in the message; any other form id
                // produces a message with an empty name.
                if (formId.Equals("PLN_CompetentCenter"))
                {
                    infoFormatId = "能力中心";
                }
                View.ShowMessage($"没有{infoFormatId}的“查看”权限！");
                ret = false;
            }

            return ret;
        }
    }
}
