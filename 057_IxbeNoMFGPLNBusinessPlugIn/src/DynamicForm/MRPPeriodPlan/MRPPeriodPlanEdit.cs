/*
 * Runs a report form that fills the FEntity grid with MRP period-plan rows for one MRP run, and
 * opens related reports from it. A filter form supplies a FilterParameter. AfterFilter turns it
 * into an MRPPeriodPlanOption, checks that the run's compute id still exists in the MRP log,
 * updates the header and the visible columns, and then fetches rows from the period-plan service.
 * The fetch is either a direct call or a background task behind a loading form. FilterPara and
 * MPPOption are shared state set by that pass. The drill-down buttons and the row double-click
 * read MPPOption, so they do nothing until a filter has been applied.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MRPPeriodPlan
{
    /// <summary>
    /// MRP周计划表单插件
    /// </summary>
    [Description("MRP周计划 - 表单")]
    public class MRPPeriodPlanEdit : BaseControlRpt
    {
        /// <summary>
        /// The most recent filter result. It is null until OnLoad or the filter form callback
        /// assigns it, and AfterFilter and ShowOrHideFields return early while it is null.
        /// </summary>
        protected FilterParameter FilterPara;

        /// <summary>
        /// Options built by GetMPPOption on each filter pass. CheckFilterData, SetHeadTitle and the
        /// drill-down methods read this property rather than a parameter, so GetMPPOption must run
        /// before any of them.
        /// </summary>
        protected MRPPeriodPlanOption MPPOption { get; set; }

        /// <summary>
        /// 固定显示列
        /// </summary>
        protected List<string> FixDisFieldKeys
        {
            // Entry columns that ShowOrHideFields always makes visible, whatever the filter's
            // column list holds. The getter builds a new list on every read, so callers cannot
            // change the set.
            get
            {
                return new List<string>()
                {
                    "FMaterialId",
                    "FBaseUnitID",
                    "FPeriodScope",
                    "FOpenStockQty",
                    "FSumDemandQty",
                    "FSumSupplyQty",
                    "FEndSupplyQty"
                };
            }
        }

        public override void OnLoad(EventArgs e)
        {
            // Calls the base first so the view is ready before the filter form is opened on top of
            // it.
            base.OnLoad(e);
            // Receives the saved scheme id from GetDefaultcheme when that call succeeds.
            string schemeId = string.Empty;
            bool defaultResult = GetDefaultcheme("PLN_MRPPeriodPlan", "PLN_MRPPeriodPlanFilter", out this.FilterPara, out schemeId);
            // Both branches open the filter form. A found default scheme is only preselected, and
            // the data is not loaded until the user confirms the filter.
            if (!defaultResult)
            {
                this.ShowFilter("");
                return;
            }
            this.ShowFilter(schemeId, null);
        }
        #region 基本事件
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Both header lookups get the same settings here and in BeforeSetItemValueByNumber, so
            // picking from the F7 list and typing a number behave alike.
            switch (e.FieldKey)
            {
                case "FHMrpLogId":
                case "FHSchemeId":
                    // These two flags are turned off only for the two header fields. Every other
                    // field keeps the base behaviour.
                    e.IsShowUsed = false;
                    e.IsShowApproved = false;
                    break;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            switch (e.BaseDataFieldKey)
            {
                case "FHMrpLogId":
                case "FHSchemeId":
                    e.IsShowUsed = false;
                    e.IsShowApproved = false;
                    break;
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick (e);
            // "tbRefresh" re-runs the query with the current FilterPara without reopening the
            // filter form. The other keys open a filter form or a related report.
            switch (e.BarItemKey)
            {
                case "tbFilter": //过滤
                    this.ShowFilter("");
                    break;
                case "tbRefresh":
                    this.AfterFilter();
                    break;
                case "tbDSDetail"://供需明细
                    this.ShowMtrlSupplyDemandRpt();
                    break;
                case "tbExpMsg"://消息明细查询
                    this.ShowExpMsgAdjustForm();
                    break;
                case "tbSubSuggestion"://替代建议报告
                    this.ShowMtrlSubSuggestionRpt();
                    break;
                default:
                    break;
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);

            // A double-click passes the row index, so the supply-demand report is narrowed to that
            // row's group and dates. The toolbar button calls the same method without a row, which
            // covers every material in the grid.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FEntity"))
            {
                this.ShowMtrlSupplyDemandRpt(e.Row);
            }
        }
        #endregion

        /// <summary>
        /// 显示过滤条件窗体
        /// </summary>
        /// <param name="defaultSchemeId"></param>
        private void ShowFilter(string defaultSchemeId = "",JSONObject customParams = null )
        {
            // The callback runs only when the filter form returns a FilterParameter. Any other
            // return value leaves FilterPara and the grid unchanged.
            MFGBillUtil.ShowFilterForm(this.View, "PLN_MRPPeriodPlan", defaultSchemeId, (filterResult) =>
            {
                if (filterResult.ReturnData is FilterParameter)
                {
                    this.FilterPara = filterResult.ReturnData as FilterParameter;
                    this.AfterFilter();
                }
            }, customParams, "PLN_MRPPeriodPlanFilter");
        }
        /// <summary>
        /// 过滤后
        /// 1、查询数据
        /// 2、绑定数据
        /// </summary>
        private void AfterFilter()
        {
            // The order of the steps below matters. GetMPPOption fills this.MPPOption, which
            // CheckFilterData and SetHeadTitle then read. The header and the column visibility are
            // updated before the data arrives.
            if (ObjectUtils.IsNullOrEmpty(this.FilterPara)) return;
            //查询数据
            MRPPeriodPlanOption emaOption = this.GetMPPOption();
            // The same OperateOption goes to the service in both branches. In the async branch it
            // also carries the task id.
            OperateOption syncOption = OperateOption.Create();
            //检查过滤数据是否可查询
            string errMsg = string.Empty;
            bool checkResult = this.CheckFilterData(out errMsg);
            // If the check fails, the grid keeps its previous rows and only a notice is shown.
            if (!checkResult)
            {
                this.View.ShowErrMessage(errMsg,"",MessageBoxType.Notice);
                return;
            }
            this.SetHeadTitle(emaOption);
            this.ShowOrHideFields();
            // "SynQuery" in the custom filter picks a blocking call when true. It defaults to
            // false, which means the background task.
            bool isSyncQuery = this.FilterPara.CustomFilter.GetDynamicValue<bool>("SynQuery", false);
            if (isSyncQuery)
            {
                //同步获取数据
                IOperationResult result = MRPPeriodPlanServiceHelper.GetMRPPeriodPlanDatas(this.Context, emaOption, syncOption);
                // Rows are bound only when the result is present and marked successful. A failed
                // call leaves the grid as it was.
                if (!ObjectUtils.IsNullOrEmpty(result)
                    && result.IsSuccess)
                {
                    List<DynamicObject> resultEntrys = result.FuncResult as List<DynamicObject>;
                    this.BindEntitys(resultEntrys);
                }
            }
            else
            {
                //异步获取数据
                var taskItem = new TaskProxyItem();
                // The task id is stored in the option so the server-side method can tell which
                // running task it belongs to.
                syncOption.SetVariableValue("TaskId", taskItem.TaskId);
                taskItem.Parameters = new List<object>() { this.Context, emaOption, syncOption }.ToArray();
                // The task is resolved by type and method name at run time. The parameter array
                // must match that method's signature: context, option, operate option.
                taskItem.ClassName = "IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.MRPPeriodPlanService,IxbeNo.MFG.PLN.App.Core";
                taskItem.MethodName = "GetMRPPeriodPlanDatas";
                FormUtils.ShowLoadingForm(this.View, taskItem, null, false, result =>
                {
                    // The callback can arrive after the page has closed. In that case the view is
                    // gone and nothing is bound.
                    if (ObjectUtils.IsNullOrEmpty(this.View)) return;
                    if (!ObjectUtils.IsNullOrEmpty(result)
                    && result.IsSuccess)
                    {
                        List<DynamicObject> resultEntrys = result.FuncResult as List<DynamicObject>;
                        this.BindEntitys(resultEntrys);
                    }
                });
            }           
        }

        /// <summary>
        /// 检查过滤数据是否合法
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool CheckFilterData(out string errMsg)
        {
            bool result = true;
            StringBuilder sbMsg = new StringBuilder();
            bool isNotExitst = false;
            //1、运算编号是否存在
            string computeId = this.MPPOption.ComputeIdNo.Key;
            // The log lookup runs only for a non-blank compute id. A blank id skips the query and
            // fails in the check below.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
            {
                var selectItems = new List<SelectorItemInfo>()
                {
                    new SelectorItemInfo("FID"),
                    new SelectorItemInfo("FNumber"),
                    new SelectorItemInfo("FSchemeId"),
                    new SelectorItemInfo("FComputeId") //运算ID
                };
                // The compute id is passed as a bound parameter, not spliced into the filter text.
                string filterClauseWihtKey = "FCOMPUTEID=@ComputeId";
                var parameter = new QueryBuilderParemeter()
                {
                    FormId = "PLN_MRPLOG",
                    SelectItems = selectItems,
                    FilterClauseWihtKey = filterClauseWihtKey
                };
                var sqlParam = new List<SqlParam>() { new SqlParam("@ComputeId", KDDbType.AnsiString, computeId) };
                DynamicObjectCollection dyColl = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter, sqlParam);
                // Only whether a row exists matters. The selected columns are not read here.
                DynamicObject firstData = dyColl.FirstOrDefault();
                isNotExitst = ObjectUtils.IsNullOrEmpty(firstData);
            }
            // This is the only rule checked. A missing id and an id that no longer matches any MRP
            // log row give the same message.
            if ((ObjectUtils.IsNullOrEmptyOrWhiteSpace(computeId))
                || isNotExitst)
            {
                sbMsg.AppendLine(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG));
                result = false;
            }
            errMsg = sbMsg.ToString();
            return result;
        }

        /// <summary>
        /// 获取周计划参数对象
        /// </summary>
        /// <returns></returns>
        private MRPPeriodPlanOption GetMPPOption()
        {
            MRPPeriodPlanOption emaOption = new MRPPeriodPlanOption();
            DynamicObject customFilter = this.FilterPara.CustomFilter;
            // OrgIds is a comma-separated string. Each piece goes through Convert.ToInt64, so
            // every piece must be numeric. For example, "1,2" becomes [1, 2].
            string orgIdStr = customFilter.GetDynamicValue<string>("OrgIds", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgIdStr))
            {
                emaOption.OrgIds = customFilter.GetDynamicValue<string>("OrgIds", null)
                    .Split(',').Select(s => Convert.ToInt64(s)).ToList();
            }
            // The key is the run's compute id, used for queries and drill-downs. The value is the
            // MRP bill number, which SetHeadTitle shows.
            emaOption.ComputeIdNo = new KeyValuePair<string, string>(
                customFilter.GetDynamicValue<string>("ComputeId", null),
                customFilter.GetDynamicValue<string>("MrpBillNo", null));

            //物料范围
            var matBgMateral = customFilter.GetDynamicValue<DynamicObject>("MaterialBegin");
            // The range bounds are material numbers, not ids. Either bound may stay unset.
            if (!ObjectUtils.IsNullOrEmpty(matBgMateral))
            {
                emaOption.BeginMaterialNumber = matBgMateral.GetDynamicValue<string>("Number");
            }
            //{物料范围结束}
            var matEndMateral = customFilter.GetDynamicValue<DynamicObject>("MaterialEnd");
            if (!ObjectUtils.IsNullOrEmpty(matEndMateral))
            {
                emaOption.EndMaterialNumber = matEndMateral.GetDynamicValue<string>("Number");
            }
            var matGrpNumbers = customFilter.GetDynamicValue<DynamicObjectCollection>("MaterialGroups");
            if (!ListUtils.IsEmpty(matGrpNumbers))
            {
                // Duplicate group ids are removed before they are expanded to sub-group ids.
                // MaterialGroupIds is set only when the expansion returns something, so an empty
                // expansion leaves it unset.
                var lstMatGrpIds = matGrpNumbers.Select(s => s.GetDynamicValue<long>("MaterialGroups_Id")).Distinct().ToList();
                var lstSubIds = SupplyDemandStateRptServiceHelper.GetMtrlSubGroupIds(this.Context, lstMatGrpIds);
                if (!ListUtils.IsEmpty(lstSubIds))
                {
                    emaOption.MaterialGroupIds = lstSubIds;
                }
            }
            
            //新增物料范围
            emaOption.MtrlMastIds = new Dictionary<long, long>();
            var matMuitiMateral = customFilter.GetDynamicValue<DynamicObjectCollection>("MaterialIds");
            if (!ListUtils.IsEmpty(matMuitiMateral))
            {
                foreach (var item in matMuitiMateral)
                {
                    var matMuMateral = item.GetDynamicValue<DynamicObject>("MaterialIds");
                    if (!ObjectUtils.IsNullOrEmpty(matMuMateral))
                    {
                        emaOption.MtrlMastIds[matMuMateral.GetDynamicValue<long>("Id")] = matMuMateral.GetDynamicValue<long>("MsterId");
                    }
                }
            }

            string erpClsIdStr = customFilter.GetDynamicValue<string>("ErpClsID", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(erpClsIdStr))
            {
                // The ERP class and plan strategy strings are split on commas and kept as strings.
                emaOption.ErpClsIds = erpClsIdStr.Split(',').ToList();
            }
            string planStr = customFilter.GetDynamicValue<string>("PlanStrategy", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(planStr))
            {
                emaOption.PlanStrategys = planStr.Split(',').ToList();
            }
            //计划跟踪号范围处理
            string mtoNoGroup = customFilter.GetDynamicValue<string>("MtoNos", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNoGroup))
            {
                // Full-width semicolons are first turned into ASCII ones, so both separators work.
                // Blank pieces are dropped. For example, "A；B;;C" yields [A, B, C].
                string[] mtoNoArray = mtoNoGroup.Replace("；", ";")
                    .Split(';');
                emaOption.MtoNos = mtoNoArray.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w)).ToList();
            }
            //其他参数
            emaOption.DisEmptyMtoNo = customFilter.GetDynamicValue<bool>("DisEmptyMtoNo", false);
            emaOption.ShowNoDSMtrl = customFilter.GetDynamicValue<bool>("ShowNoDSMtrl", false);
            emaOption.OnlyDisSumRow = customFilter.GetDynamicValue<bool>("OnlyDisSumRow", false);
            emaOption.IsExpandMtrl = customFilter.GetDynamicValue<bool>("IsExpandMtrl", false);
            emaOption.AllRowDisMtrlInfo = customFilter.GetDynamicValue<bool>("AllRowDisMtrlInfo", false);
            emaOption.DisBusUnitQty = customFilter.GetDynamicValue<bool>("DisBusUnitQty", false);
            emaOption.SupplyDateRule = customFilter.GetDynamicValue<string>("SupplyDateRule", null);
            // Exception messages are loaded only when the FHasExpMsg column is both present in the
            // filter's column list and visible.
            emaOption.LoadExpMsg = this.FilterPara.ColumnInfo.Any(w => StringUtils.EqualsIgnoreCase(w.Key, "FHasExpMsg") && w.Visible);
            emaOption.PLNTimeZoneSettings = this.GetPLNTimeZoneSettings(customFilter);
            this.MPPOption = emaOption;
            return emaOption;
        }

        /// <summary>
        /// 设置报告头部内容
        /// </summary>
        /// <param name="emaOption"></param>
        protected virtual void SetHeadTitle(MRPPeriodPlanOption emaOption)
        {
            // The header MRP log field is set by number using the bill number. The field update
            // service then runs that field's dependent updates, as if a user had entered it.
            this.View.Model.SetItemValueByNumber("FHMrpLogId",this.MPPOption.ComputeIdNo.Value,-1);
            this.View.InvokeFieldUpdateService("FHMrpLogId", -1);
            // The scope reads "begin - end" when both bounds are set. It reads just "end" when
            // there is no begin, and "begin - " when there is no end.
            string materialRangeStr =  this.MPPOption.BeginMaterialNumber;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialRangeStr))
            {
                materialRangeStr += " - ";
            }
            materialRangeStr += this.MPPOption.EndMaterialNumber;
            this.View.Model.SetValue("FMaterialScope", materialRangeStr);
        }

        /// <summary>
        /// 绑定实体
        /// </summary>
        /// <param name="resultEntrys"></param>
        protected virtual void BindEntitys( List<DynamicObject> resultEntrys)
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dycEntitys = this.View.Model.GetEntityDataObject(entity);
            // The existing rows are cleared first, so an empty or failed-to-cast result leaves the
            // grid empty rather than stale.
            dycEntitys.Clear();
            if (ListUtils.IsEmpty(resultEntrys))
            {
                this.View.UpdateView("FEntity");
                return;
            }
            int seqIndex = 1;
            // The whole load is bracketed by BeginIniti and EndIniti. Each row gets Seq 1, 2, 3…
            // in result order before it is added.
            this.Model.BeginIniti();
            foreach (var rowData in resultEntrys)
            {
                rowData.SetDynamicObjectItemValue("Seq", seqIndex++);
                dycEntitys.Add(rowData);
            }
            this.Model.EndIniti();
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 根据过滤条件
        /// 显示或隐藏字段
        /// </summary>
        private void ShowOrHideFields()
        {
            if (ObjectUtils.IsNullOrEmpty(this.FilterPara)) return;
            List<string> allKeys = new List<string>();
            // The filter's column keys decide which non-fixed columns appear. The Visible flag of
            // each ColumnInfo item is not consulted here.
            if (!ListUtils.IsEmpty(this.FilterPara.ColumnInfo))
            {
                allKeys.AddRange(this.FilterPara.ColumnInfo.Select(s => s.Key));
            }
            List<string> toShowKeys = new List<string>();
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            foreach (var field in entity.Fields)
            {
                // Only entry fields are toggled. Fields that belong to the header entity, and
                // fields without a control, are left alone.
                if (field.Entity is HeadEntity) continue;
                var control = this.View.GetControl(field.Key);
                if (ObjectUtils.IsNullOrEmpty(control)) continue;
                if (this.FixDisFieldKeys.Contains(field.Key))
                {
                    control.Visible = true;
                    toShowKeys.Add(field.Key);
                    continue;
                }
                // A non-fixed field is hidden when the filter's column list does not name it, and
                // shown when it does.
                if (!allKeys.Contains(field.Key))
                {
                    control.Visible = false;
                    continue;
                }
                control.Visible = true;
                toShowKeys.Add(field.Key);
            }
        }

        /// <summary>
        /// 获取计划期间配置
        /// </summary>
        /// <param name="filterObj"></param>
        /// <returns></returns>
        private List<PLNTimeZoneSetting> GetPLNTimeZoneSettings(DynamicObject filterObj)
        {
            List<PLNTimeZoneSetting> result = new List<PLNTimeZoneSetting>();
            //TimeUnitSet
            var timeUnitSets = filterObj.GetDynamicValue<DynamicObjectCollection>("TimeUnitSet", null);
            // With no TimeUnitSet rows the list is empty and the service receives no period
            // settings.
            if (ListUtils.IsEmpty(timeUnitSets))
            {
                return result;
            }
            int seqIndex = 1;
            foreach (var item in timeUnitSets)
            {
                int length = item.GetDynamicValue<int>("Length");
                int number = item.GetDynamicValue<int>("Number");
                string unit = item.GetDynamicValue<string>("Unit", null);
                bool isNatural = item.GetDynamicValue<bool>("IsKeepNatural", false);
                bool isExists = false;
                // Rows with the same Unit and Length are merged by adding their Number. The first
                // row keeps its IsKeepNatural flag. For example, (Day,1,7), (Week,1,4), (Day,1,3)
                // give Day/1 with Number 10 and Seq 1, then Week/1 with Number 4 and Seq 2.
                if (!ListUtils.IsEmpty(result))
                {
                    foreach (var timeSetItem in result)
                    {
                        if (timeSetItem.Unit == unit
                            && timeSetItem.Length == length)
                        {
                            timeSetItem.Number += number;
                            isExists = true;
                            break;
                        }
                    }
                }
                if (!isExists)
                {
                    PLNTimeZoneSetting timeZoneSetting = new PLNTimeZoneSetting();
                    timeZoneSetting.IsKeepNatural = isNatural;
                    timeZoneSetting.Unit = unit;
                    timeZoneSetting.Number = number;
                    timeZoneSetting.Length = length;
                    timeZoneSetting.Seq = seqIndex;
                    result.Add(timeZoneSetting);
                    // Seq counts only the distinct settings, so merged rows leave no gaps.
                    seqIndex++;
                }
            }
            return result;
        }
        /// <summary>
        /// 显示物料供需明细表
        /// </summary>
        /// <param name="rowIndex">实体行</param>
        private void ShowMtrlSupplyDemandRpt(int rowIndex = -1)
        {
            // This needs a prior filter pass. Before that, MPPOption is null and nothing opens.
            if (ObjectUtils.IsNullOrEmpty(this.MPPOption)) return;
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dycEntitys = this.View.Model.GetEntityDataObject(entity);
            Dictionary<long, long> dicMatIds = new Dictionary<long, long>();
            Dictionary<string, List<string>> dicMatIdDic = new Dictionary<string, List<string>>();
            // One scan of the grid builds two maps. The first maps each material id to its master
            // id, and the first occurrence wins. The second maps each GroupId to the material ids
            // of its rows, with repeats allowed. Rows without a material are skipped.
            foreach (var rowData in dycEntitys)
            {
                var materialObj = rowData.GetDynamicValue<DynamicObject>("MaterialId");
                if (ObjectUtils.IsNullOrEmpty(materialObj)) continue;
                string groupId = rowData.GetDynamicValue<string>("GroupId", null);
                //基础资料ID
                long materialId = materialObj.GetDynamicValue<long>("Id", 0);
                //物料主ID
                long materialMasterId = materialObj.GetDynamicValue<long>("MsterId", 0);
                if(!dicMatIds.Keys.Contains(materialId))
                {
                    dicMatIds.Add(materialId, materialMasterId);
                }
                if (!dicMatIdDic.Keys.Contains(groupId))
                {
                    dicMatIdDic.Add(groupId, new List<string>()
                    {
                        materialId.ToString()
                    });
                }
                else
                {
                    dicMatIdDic[groupId].Add(materialId.ToString());
                }
            }

            SysReportShowParameter showReportParameter = new SysReportShowParameter();
            // The report opens in a new main tab without its own filter. It receives the run's
            // compute id and bill number.
            showReportParameter.FormId = "PLN_MtrlSupplyDemandDetailRpt"; //物料供需明细报告单的报表ID
            showReportParameter.ParentPageId = this.View.PageId; //本页面ID
            showReportParameter.PageId = SequentialGuid.NewGuid().ToString(); //页面ID
            showReportParameter.OpenStyle.ShowType = ShowType.MainNewTabPage; //显示方式：新TABPAGE页显示
            showReportParameter.IsShowFilter = false; //不显示过滤界面
            showReportParameter.CustomParams.Add("ParentFormId", "PLN_MRPPeriodPlan");
            showReportParameter.CustomParams.Add("ComputeId", this.MPPOption.ComputeIdNo.Key);
            showReportParameter.CustomParams.Add("ComputerNo", this.MPPOption.ComputeIdNo.Value);
            // Without a row, every material in the grid is sent. With a valid row, that row's
            // dates and its group's materials are sent instead.
            if (rowIndex < 0)
            {
                showReportParameter.CustomComplexParams.Add("LstMaterialId", dicMatIds.Select(s => s.Key.ToString()).ToList());
            }
            else if (dycEntitys.Count > rowIndex)
            {
                var rowData = dycEntitys[rowIndex];
                DateTime dtBegin = rowData.GetDynamicValue<DateTime>("BeginDate", default);
                // A date is passed only when it is later than the system minimum date. Rows with a
                // default or minimum date therefore do not narrow the report.
                if (!ObjectUtils.IsNullOrEmpty(dtBegin) && dtBegin > KDTimeZone.MinSystemDateTime.Date)
                {
                    showReportParameter.CustomComplexParams.Add("OpenBeginDate", dtBegin);
                }
                DateTime dtEnd = rowData.GetDynamicValue<DateTime>("EndDate", default);
                if (!ObjectUtils.IsNullOrEmpty(dtEnd) && dtEnd > KDTimeZone.MinSystemDateTime.Date)
                {
                    showReportParameter.CustomComplexParams.Add("OpenEndDate", dtEnd);
                }
                string groupId = rowData.GetDynamicValue<string>("GroupId", null);
                if (dicMatIdDic.TryGetValue(groupId, out List<string> lstMatIds))
                {
                    // The group's list can repeat an id, so it is deduplicated here. If the group
                    // is not found, the code falls back to all materials in the grid.
                    showReportParameter.CustomComplexParams.Add("LstMaterialId", lstMatIds.Distinct().ToList());
                }
                else
                {
                    showReportParameter.CustomComplexParams.Add("LstMaterialId", dicMatIds.Select(s => s.Key.ToString()).ToList());
                }
            }
            this.View.ShowForm(showReportParameter);
        }
        /// <summary>
        /// 展示消息调整单
        /// </summary>
        private void ShowExpMsgAdjustForm()
        {
            // This also requires a prior filter pass. It hands over the run's compute id and bill
            // number under the keys the adjustment form reads.
            if (ObjectUtils.IsNullOrEmpty(this.MPPOption)) return;
            DynamicFormShowParameter dynamicParameter = new DynamicFormShowParameter();
            dynamicParameter.FormId = "PLN_ExpMsgAdjust";
            dynamicParameter.ParentPageId = this.View.PageId; //本页面ID
            dynamicParameter.PageId = Guid.NewGuid().ToString(); //页面ID
            dynamicParameter.OpenStyle.ShowType = ShowType.MainNewTabPage; //显示方式：新TABPAGE页显示
            dynamicParameter.CustomComplexParams.Add("WS_ComputeId", this.MPPOption.ComputeIdNo.Key);
            dynamicParameter.CustomComplexParams.Add("WS_MRPBillNo", this.MPPOption.ComputeIdNo.Value);
            this.View.ShowForm(dynamicParameter);
        }
        /// <summary>
        /// 展示替代建议报告
        /// </summary>
        private void ShowMtrlSubSuggestionRpt()
        {
            // This opens the substitution suggestion report for the same run, with the same parent
            // id and run keys as the supply-demand report. No material list or dates are passed.
            if (ObjectUtils.IsNullOrEmpty(this.MPPOption)) return;
            SysReportShowParameter showReportParameter = new SysReportShowParameter();
            showReportParameter.FormId = "PLN_MtrlSubSuggestionRpt";
            showReportParameter.ParentPageId = this.View.PageId; //本页面ID
            showReportParameter.PageId = SequentialGuid.NewGuid().ToString(); //页面ID
            showReportParameter.OpenStyle.ShowType = ShowType.MainNewTabPage; //显示方式：新TABPAGE页显示
            showReportParameter.IsShowFilter = false; //不显示过滤界面
            showReportParameter.CustomParams.Add("ParentFormId", "PLN_MRPPeriodPlan");
            showReportParameter.CustomParams.Add("ComputeId", this.MPPOption.ComputeIdNo.Key);
            showReportParameter.CustomParams.Add("ComputerNo", this.MPPOption.ComputeIdNo.Value);
            this.View.ShowForm(showReportParameter);
        }
    }
}
