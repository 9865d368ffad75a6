/*
 * Drives a multi-line production order scheduling form by working on a copy of the form metadata.
 * OnSetBusinessInfo builds business info and layout from that copy, sets colCount from a saved
 * user parameter and calls ReBuildFields; OnSetLayoutInfo then returns the layout kept from that
 * step, so the two hooks depend on running in that order. Toolbar buttons show the order list,
 * update scheduled quantities or close the form. Network control results kept in
 * networkCtrlResults are partly cleared before the list is shown and committed when the form
 * closes. Entry export is cancelled when the permission check fails, and the line column is frozen
 * after data binding.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单 多产线排程表单插件
    /// </summary>
    [Description("多产线生产订单排产")]
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 网控结果集
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults;
        /// <summary>
        /// Both fields come from the same copied metadata in OnSetBusinessInfo, which keeps the
        /// business info and the layout matched; OnSetLayoutInfo reads _currLayout.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.BusinessInfo _currInfo;
        private Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo _currLayout;

        /// <summary>
        /// 打开表单前校验许可
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            MFGLicenseVerifier.CheckDailyProduction(e.Context, 300);
        }

    
        /// <summary>
        /// 设置单据实体/动态单据实体
        /// 在加载界面元数据阶段动态设置界面元素之前制动态修改实体信息为界面准备对应的实体信息
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Works on the object returned by CreateCopy instead of the open parameter's metadata,
            // so the column rebuild below applies to this copy.
            FormMetadata formMetadata = (FormMetadata)ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData);
            _currInfo = formMetadata.BusinessInfo;
            _currLayout = formMetadata.GetLayoutInfo();
            // The same business info serves as both the form and the bill business info.
            e.BusinessInfo = this._currInfo;
            e.BillBusinessInfo = this._currInfo;

            // 读取用户参数，根据用户参数来配置列信息、排程信息
            var param =  (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MoScheduleParam", true);
            var paramResults = UserParamterServiceHelper.Load(this.Context, param.BusinessInfo, this.Context.UserId, this.View.BillBusinessInfo.GetForm().Id,
                "UserParameter");
            // With no saved parameters, colCount keeps its current value. A missing
            // ScheduleDisplayDays value becomes 0 through Convert.ToInt32, while non-numeric text
            // throws a FormatException.
            if (!paramResults.IsNullOrEmptyOrWhiteSpace())
            {
                colCount = Convert.ToInt32(paramResults["ScheduleDisplayDays"]);
            }
            // 动态配置列
            ReBuildFields(colCount);
        }

        /// <summary>
        /// 设置单据实体布局外观
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // Hands back the layout captured in OnSetBusinessInfo, so it contains any columns
            // rebuilt there; the field is only set in that hook.
            e.LayoutInfo = this._currLayout;
            e.BillLayoutInfo = this._currLayout;
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // 计划开工日期变化时根据日历重算日期
            View.RuleContainer.AddPluginRule("FMoSchedulingEntity", RaiseEventType.ValueChanged, CalcDateWithCalendar, "FPlanStartDatenew");
        }

        /// <summary>
        /// 界面加载UI
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// 关闭前提交网控
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Commits whatever results are held at close time, including results added after the
            // last draw.
            MFGCommonUtil.DoCommitNetworkCtrl(this.View.Context, this.networkCtrlResults);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbDraw":
                    // 无任何订单
                    if (!ValidatePush())
                    {//判断是否存在生成的生产订单
                        // A failed check also skips clearing network control and showing the order
                        // list.
                        return;
                    }
                    // 清除网控
                    if (!this.networkCtrlResults.IsEmpty())
                    {
                        // 当前所有排程单明细
                        var schedulingEntrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity").Select(x => x.GetDynamicObjectItemValue<string>("MoId", null)).ToList();
                        // 不在排程明细中的生产订单ID
                        var allOrders = this.networkCtrlResults.Where(x => !schedulingEntrys.Contains(Convert.ToString(x.InterID))).Select(x => x.InterID).ToList();
                        // Orders that are still on the schedule keep their control. For example,
                        // if networkCtrlResults holds InterIDs 101 and 102 and the entry has MoId
                        // "101", only 102 is passed for clearing. The match is made on the string
                        // form of InterID.
                        this.ClearNetWorkControl(allOrders);
                    }
                    // 展示生产订单列表界面
                    ShowMoListForm();
                    return;
                // 更新生产订单的已排产数量
                case "tbUpdateScheduledQty":
                    // 排程单明细
                    var schedulingMoEntrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity").ToList();
                    // An empty schedule entry leaves quantities untouched.
                    if (schedulingMoEntrys.IsEmpty())
                    {
                        return;
                    }
                    // 更新生产订单已排程数
                    UpdateScheduledQtyAMoScheduedDetail(schedulingMoEntrys);
                    break;
                // 关闭排产界面
                case "tbExit":
                    this.View.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 导出权限校验
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Only the EntityExport operation is checked; every other operation continues
            // unchanged.
            if (e.Operation.FormOperation.IsEqualOperation("EntityExport"))
            {
                if (!this.ValidateExPortPermission(e))
                {
                    // Setting Cancel stops the export before it runs.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 列加载完成后冻结产线列
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // 冻结产线列
            var lineEntry = View.GetControl<TreeEntryGrid>("FLineEntity");
            // Freezes the grid at the FPrdLine column so that the production line stays visible
            // when the day columns scroll.
            lineEntry.SetFrozen("FPrdLine", " ");
        }
    }
}
