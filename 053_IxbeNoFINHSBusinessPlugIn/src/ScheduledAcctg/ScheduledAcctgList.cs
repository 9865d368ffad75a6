/*
 * List plug-in for scheduled accounting records. The left tree is built from accounting system,
 * organization and policy node lists, and clicking a node sets the list's tree filter. Toolbar
 * clicks store a target form id or a task status, which AfterDoOperation reads once the matching
 * operation succeeds. BeforeDoOperation blocks a trial run outside the allowed daily time window
 * and requires a selection for DELETE, RUNTEST and SETSTATUS. It stores the selected schedule type
 * ids in ScheduleTypeIds, which AfterDoOperation uses to delete, run or change status. Most of
 * these paths then clear the cached schedule type objects so later reads load fresh data.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.ScheduledAcctg
{
    /// <summary>
    /// 计划任务核算列表客户端插件
    /// </summary>
    [Description("计划任务核算列表客户端插件")]
    public class ScheduledAcctgList : AbstractListPlugIn
    {

        /// <summary>
        /// 单据FormID
        /// </summary>
        protected string FormID { get; set; }

        /// <summary>
        /// 计划任务状态设置
        /// </summary>
        protected ScheduleStatus TaskStatus { get; set; }

        /// <summary>
        /// 要操作的计划任务类型ID
        /// </summary>
        protected string[] ScheduleTypeIds { get; set; }

        /// <summary>
        /// 权限控制
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.PreOpenFormEventArgs e)
        {
            // 权限控制，强制转换为只读的使用组织判断
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);

            base.PreOpenForm(e);
        }



        /// <summary>
        /// 附过滤条件加载
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // The list filter is replaced with the string built from the organizations the user is
            // authorized for, matched on FACCTGORGID; the helper receives e and the model.
            string strOrgFilter = BaseFunction.GetFilterForBillListByAuthOrgs(this.Context, Model, e,
                "FACCTGORGID", true, false, "CustOrgList");
            e.FilterString = strOrgFilter;
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 标准产品，隐藏即时重算按钮
            if (this.Context.IsStandardEdition())
            {
                // In the standard edition the timely recalculation item is hidden.
                this.View.GetMainBarItem("tbAddTimelyReCal").Visible = false;
            }
        }

        /// <summary>
        /// Node lists filled when the tree root is requested and searched by TreeNodeClick to build
        /// the filter; they stay null until the root has been loaded.
        /// </summary>
        protected List<TreeNode> nodeAcctSys = null;
        protected List<TreeNode> nodeAcctOrg = null;
        protected List<TreeNode> nodeAcctPol = null;
        protected TreeNode currentNode;
        /// <summary>
        /// 获取树节点数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs e)
        {
            // A root request (empty id or "0") rebuilds all three lists but returns only the
            // accounting system nodes; other requests go to the base handler.
            if (string.IsNullOrEmpty(e.NodeId) || e.NodeId =="0")
            {
                //获取树型数据
                //初始化树节点
                CommonBusinessUtils.InitTreeNodeList(Context, out nodeAcctSys, out nodeAcctOrg, out nodeAcctPol, this.Model);
                return nodeAcctSys;
            }
            else
            {
                return base.GetTreeViewData(e);
            }



        }

        /// <summary>
        /// 树型控件节点点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Also stores the matched node in currentNode.
            var filter = CommonBusinessUtils.GetClickNodeFilter(e.NodeId, out currentNode, nodeAcctSys, nodeAcctOrg, nodeAcctPol);
            (Model as ITreeListModel).TreeViewFilterParameter = filter;
        }

        /// <summary>
        /// 菜单项单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys are upper-cased, so the cases below match regardless of letter case.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                // 成本估价
                case "TBSPLITNEW":
                // Both new items target the out-stock accounting form, which AfterDoOperation
                // opens after NEWSCHEDULEDACCTG succeeds.
                case "TBNEW":
                    this.FormID = "HS_OutStockAcctg";
                    break;

                case "TBCOSTCAL":
                    this.FormID = "CB_CostCall";
                    break;

                // 设置为允许
                case "TBSETTOREADY":
                    // The status is stored here and written only when the SETSTATUS operation
                    // succeeds.
                    this.TaskStatus = ScheduleStatus.Ready;
                    break;

                // 设置为停用
                case "TBSETTOSTOP":
                    this.TaskStatus = ScheduleStatus.Stop;
                    break;

                // 添加及时重新核算表
                case "TBADDTIMELYRECAL":
                    // This form opens at once rather than after an operation.
                    this.OpenForm("HS_TIMELYACCTGRECAL");
                    break;
                case "BTNSEARCH":

                    // 点击搜索按钮，清理配置相关缓存
                    if (!ListUtils.IsEmpty(this.ListView.CurrentPageRowsInfo))
                    {
                        // Before a search, cached schedule types for every row on the current page
                        // are cleared so the search shows current data; an empty page is skipped.
                        var scheduleTypeIds = this.ListView.CurrentPageRowsInfo
                                .Select(i => Convert.ToString(i.DataRow["FSCHEDULEDID_ID"]))
                                .ToArray();

                        this.CleanScheduleCache(scheduleTypeIds);
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 判断当前核算是否在允许品使用的计划任务核算时间段
        /// </summary>
        private bool CheckHsTime()
        {
            // 检查允不允许修改核算日期
            var result = CommonServiceHelper.GetSystemParaData(this.Context, 0, "ALLOWHSTIME",
                         "HS_SystemParameter", 0L);

            // When the ALLOWHSTIME parameter is off, no time window applies and accounting is
            // always allowed.
            var allowHsTime = Convert.ToBoolean(result);
            if (!allowHsTime)
            {
                return true;
            }

            // 获取系统时间
            DateTime nowTime = CommonServiceHelper.GetSystemTime(this.Context);

            // 当前核算期间
            var hsbeginTime = CommonServiceHelper.GetSystemParaData(this.Context, 0, "HSBEGINTIME",
                              "HS_SystemParameter", 0L);

            var hsendTime = CommonServiceHelper.GetSystemParaData(this.Context, 0, "HSENDTIME",
                              "HS_SystemParameter", 0L);

            // 结束时间
            DateTime endTime = Convert.ToDateTime(hsendTime);

            // 开始时间
            DateTime beginTime = Convert.ToDateTime(hsbeginTime);


            // Each time is reduced to seconds since midnight, so dates are ignored; 22:00:00 gives
            // 79200 and 06:00:00 gives 21600.
            Int64 beginT = (beginTime.Hour * 3600) + (beginTime.Minute * 60) + beginTime.Second;
            Int64 endT = (endTime.Hour * 3600) + (endTime.Minute * 60) + endTime.Second;
            Int64 nowT = (nowTime.Hour * 3600) + (nowTime.Minute * 60) + nowTime.Second;

            // 开始时间大于结束时间，时间段跨天
            if (beginT > endT)
            {
                // 当前时间在结束时间与开始时间之间，不允许开始核算
                if ((nowT > endT) && (nowT < beginT))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前核算时间，不在允许的核算时间段，如需核算请联系系统管理员修改设置", "003043000024577", SubSystemType.FI));
                    return false;
                }
            }
            // 开始时间小于结束时间
            else if (beginT < endT)
            {
                // 当前时间在开始时间之前或结束时间之后，不允许开始核算
                if ((nowT > endT && nowT > beginT) || (nowT < endT && nowT < beginT))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前核算时间，不在允许的核算时间段，如需核算请联系系统管理员修改设置", "003043000024577", SubSystemType.FI));
                    return false;
                }
            }

            // Equal start and end match neither branch, so any time is allowed.
            return true;
        }

        /// <summary>
        /// 操作执行前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // An operation already cancelled or failed is left alone.
            if (e.Cancel || !e.Result.IsSuccess)
            {
                return;
            }

            // The time window is checked before the selection, so a trial run outside it is
            // cancelled even with rows selected.
            if (e.Operation.FormOperation.Operation.ToUpperInvariant() == "RUNTEST"
                && !this.CheckHsTime())
            {
                e.Cancel = true;
                return;
            }

            if (e.Operation.FormOperation.Operation.ToUpperInvariant() == "DELETE"
                || e.Operation.FormOperation.Operation.ToUpperInvariant() == "RUNTEST"
                || e.Operation.FormOperation.Operation.ToUpperInvariant() == "SETSTATUS")
            {
                // The empty check uses e.Ids, while the ids kept below come from the selected
                // rows' FSCHEDULEDID_ID column.
                if (e.Ids == null || e.Ids.Length <= 0)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "003043000017583", Kingdee.BOS.Resource.SubSystemType.FI));
                    e.Cancel = true;
                    return;
                }

                // AfterDoOperation reads these ids, so they must be captured here while the
                // selection is still current.
                this.ScheduleTypeIds = this.ListView.SelectedRowsInfo.Select(i => Convert.ToString(i.DataRow["FSCHEDULEDID_ID"]))
                                    .ToArray();
            }

            // 刷新操作，清理计划任务库存表
            if (e.Operation.FormOperation.Operation.ToUpperInvariant() == "REFRESH" &&
                this.ListView.CurrentPageRowsInfo != null && this.ListView.CurrentPageRowsInfo.Count > 0)
            {
                // A refresh clears cached schedule types for the rows on the current page.
                var scheduleTypeIds = this.ListView.CurrentPageRowsInfo
                                 .Select(i => Convert.ToString(i.DataRow["FSCHEDULEDID_ID"]))
                                 .ToArray();

                this.CleanScheduleCache(scheduleTypeIds);
            }
        }

        /// <summary>
        /// 操作执行后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Only successful operations continue.
            if ((e.OperationResult == null) || (!e.OperationResult.IsSuccess))
            {
                return;
            }

            switch (e.Operation.Operation.ToUpperInvariant())
            {
                // 新建成本估价/成本计算单
                case "NEWSCHEDULEDACCTG":
                case "TBCOSTCAL":
                    // Opens whatever form id the last toolbar click stored; TBCOSTCAL sets
                    // CB_CostCall.
                    OpenForm(FormID);
                    break;

                // 删除成本估价/成本计算配置表单
                case "DELETE":

                    // 删除计划配置表
                    var scheduleType = (FormMetadata)MetaDataServiceHelper.Load(Context, "BOS_SCHEDULETYPE", true);
                    // The schedule type records for the selected ids are deleted first.
                    BusinessDataServiceHelper.Delete(Context, scheduleType.BusinessInfo, ScheduleTypeIds);

                    // 删除计划任务表
                    var finIds = this.GetFinIds(ScheduleTypeIds);
                    // GetFinIds returns null when no schedule info rows reference these ids, and
                    // then the second delete is skipped.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(finIds))
                    {
                        var scheduleInfo = (FormMetadata)MetaDataServiceHelper.Load(Context, "FIN_SCHEDULEINFO", true);
                        BusinessDataServiceHelper.Delete(Context, scheduleInfo.BusinessInfo, finIds);
                    }
                    break;

                // 立即执行试算
                case "RUNTEST":
                    // Only the first selected schedule type is run, even when several rows are
                    // selected.
                    var schedule = ScheduleBusinessServiceHelper.GetScheduleByTypeId(Context, ScheduleTypeIds[0]);
                    if (schedule != null && !string.IsNullOrEmpty(schedule.ScheduleId))
                    {
                        schedule.IsDebug = true;
                        // The run uses debug mode, then the cache for all selected ids is cleared
                        // and the list refreshed.
                        PaaSScheduleServiceHelper.RunSchedule(this.Context, schedule);
                        this.CleanScheduleCache(ScheduleTypeIds);
                        this.ListView.Refresh();
                    }
                    else
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("检测到计划配置的时间不正确，请调整！", "003043000020031", Kingdee.BOS.Resource.SubSystemType.FI));
                    }
                    break;

                // 更新任务状态
                case "SETSTATUS":
                    // Writes the stored status as its integer text into FSTATUS of every
                    // T_BAS_SCHEDULEINFO row whose FSCHEDULETYPEID is selected.
                    BusinessDataServiceHelper.SetState(this.Context, "T_BAS_SCHEDULEINFO", "FSTATUS",
                                                     ((Int32)this.TaskStatus).ToString("D"), "FSCHEDULETYPEID", ScheduleTypeIds);

                    this.CleanScheduleCache(ScheduleTypeIds);

                    // 此处代码不写的话，列表界面不会刷新到新值，而且虽然内容是错误的，但单据界面已经保存成功了
                    e.OperationResult.IsShowMessage = true;
                    this.ListView.Refresh();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 清理计划任务类型缓存，用于在试算、作废、修改应用周期时通知PaaS服务刷新缓存
        /// </summary>
        /// <param name="scheduleTypeIds">计划任务类型ID</param>
        private void CleanScheduleCache(string[] scheduleTypeIds)
        {
            // Metadata is loaded on each call so the cache entries can be addressed by the
            // schedule type's object type.
            var scheduleType = (FormMetadata)MetaDataServiceHelper.Load(Context, "BOS_SCHEDULETYPE", true);
            BusinessDataServiceHelper.ClearCache(this.Context, scheduleType.BusinessInfo.GetDynamicObjectType(), scheduleTypeIds);
        }

        /// <summary>
        /// 根据核算计划任务ID，获取对应的FID
        /// </summary>
        /// <param name="scheduledIds">核算计划任务ID数组</param>
        /// <returns>计划任务FID</returns>
        private string[] GetFinIds(object[] scheduledIds)
        {
            // Each id is converted to text with single quotes doubled before joining, so ids a and
            // b's give FSCHEDULEID in ('a','b''s').
            QueryBuilderParemeter parameter = new QueryBuilderParemeter()
            {
                FormId = "FIN_SCHEDULEINFO",
                SelectItems = SelectorItemInfo.CreateItems("FID"),
                FilterClauseWihtKey = string.Format(" FSCHEDULEID in ('{0}') ", string.Join("','", scheduledIds.Select(id => Convert.ToString(id).Replace("'", "''"))))
            };

            var result = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter);
            if (result != null && result.Count > 0)
            {
                return result.Select(i => i["FID"].ToString()).ToArray();
            }

            // Null rather than an empty array when nothing matches.
            return null;
        }

        /// <summary>
        /// Opens the form in a new main tab and marks it with ScheduledAcctg=true; the list
        /// refreshes when that form closes.
        /// </summary>
        private void OpenForm(string formId)
        {
            var parameter = new DynamicFormShowParameter();
            parameter.FormId = formId;
            parameter.ParentPageId = this.View.PageId;
            parameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.MainNewTabPage;
            parameter.CustomComplexParams.Add("ScheduledAcctg", true);
            this.View.ShowForm(parameter, result =>
            {
                this.View.Refresh();
            });
        }
    }
}
