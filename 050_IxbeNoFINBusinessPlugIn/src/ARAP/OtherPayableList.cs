/*
 * Extends HiddenMenuList for the other payable and other receivable lists. Before the base filter
 * runs, it chooses which amount fields are compared. It also adds merged push operations for the
 * other receivable list, trims conversion rules, and hides image buttons when the image system is
 * off. For the three receivable push buttons it loads the selected bills and requires them all to
 * share one FISENTRYMATCH flag. It then picks a target form, a by-entry or by-bill conversion rule
 * and a merge scheme before calling BaseFunction.PushBill. Every button click is also passed to
 * ShowMatchRecord with the list's subsystem key.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    [Description("其他应付单、应收单列表插件")]
    public class OtherPayableList : HiddenMenuList
    {
        /// <summary>
        /// Field keys that PrepareFilterParameter assigns to the inherited F_ControlField and
        /// F_RalateField.
        /// </summary>
        private string FNOTSETTLEAMOUNTFOR = "FNOTSETTLEAMOUNTFOR";
        private string FRelateHadPayAmount = "FRelateHadPayAmount";
        private string FAMOUNTFOR = "FAMOUNTFOR";

        /// <summary>
        /// 界面操作前处理
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // 根据主键ID获取行实体
            if (ViewUtils.GetFormId(View) == "AR_OtherRecAble")
            {
                // Keys are upper-cased for this membership check. The later EqualsIgnoreCase
                // comparisons against the mixed-case keys match the same three buttons.
                if (new string[] { "TBPUSHAPPLY", "TBPUSHRECEIVE", "TBPUSHRERECEIVE"}.Contains(e.BarItemKey.ToUpperInvariant()))
                {
                    var selectRows = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues();
                    var selectedRowInfo = this.ListView.SelectedRowsInfo;
                    // With nothing selected, a notice is shown and nothing is pushed.
                    if (selectRows.Count() == 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择数据", "0032904030035572", SubSystemType.GL), MessageBoxOptions.OK, "", MessageBoxType.Notice);
                        return;
                    }
                    // Loads the selected bills to read their bill numbers and FISENTRYMATCH flag.
                    var rows = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.Context, selectRows, this.View.BillBusinessInfo.GetDynamicObjectType());
                    var ls = rows.Select(a => new { billNo = a["BillNo"], isEntryMatch = Convert.ToBoolean(a["FISENTRYMATCH"]) });
                    var l2 = ls.Select(a => a.isEntryMatch);
                    // Two distinct flag values mean a mix. For example, bill A (true) and bill B
                    // (false) produce a message naming A as selected and B as not selected, and
                    // the push stops.
                    if (l2.Distinct().Count() > 1)
                    {
                        // 所选单据需全部选择或全部不选择‘按费用项目明细收款’才可以合并下推
                        var l1 = ls.Where(a => a.isEntryMatch == true).Select(a => a.billNo);
                        var l3 = ls.Where(a => a.isEntryMatch == false).Select(a => a.billNo);
                        View.ShowMessage(string.Format(ResManager.LoadKDString("所选单据需全部选择\\不选择‘按费用项目明细收款’才可以合并下推，其中【{0}】单据选择了‘按费用项目明细收款’，【{1}】单据未选择‘按费用项目明细收款’。", "0032904030035573", SubSystemType.GL), string.Join(",", l1),string.Join(",",l3)), MessageBoxOptions.OK, "", MessageBoxType.Notice);
                        return;
                    }
                    // All bills share one flag at this point, so the first bill's value chooses
                    // the by-entry or by-bill rule for the whole push.
                    var isexm = ls.First().isEntryMatch;
                    string targetFormId = "", ruleId = "", orderMergeSchemeId = "";
                    if (e.BarItemKey.EqualsIgnoreCase("tbPushApply"))
                    {
                        targetFormId = "CN_PAYAPPLY";
                        ruleId = isexm ? "AR_OtherRecAbleToCN_PAYAPPLYByEntry" : "AR_OtherRecAbleToCN_PAYAPPLY";
                        orderMergeSchemeId = "78acc0ac3462ba8b11e300bc43d04c32";
                    }else if (e.BarItemKey.EqualsIgnoreCase("tbPushReceive"))
                    {
                        targetFormId = "AR_RECEIVEBILL";
                        ruleId = isexm ? "AR_otherAbleToRecbillByEntry" : "AR_otherAbleToRecbill";
                        orderMergeSchemeId = "670b3608188c425a9f696d7ccb47843d";
                    }
                    else if (e.BarItemKey.EqualsIgnoreCase("tbPushReReceive"))
                    {
                        targetFormId = "AR_REFUNDBILL";
                        ruleId = isexm ? "AR_OtherAbleToRefundByEntry" : "AR_OtherAbleToRefund";
                        orderMergeSchemeId = "e7cb39ee01cf467ea6afcc36f08f5227";
                    }
                    // ruleId stays empty only if no branch matched, and then nothing is pushed.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ruleId))
                    {
                        BaseFunction.PushBill(this.Context, this.View, selectedRowInfo, ViewUtils.GetFormId(View), targetFormId, ruleId, orderMergeSchemeId);
                    }
                }
   
            }
            // Runs for every button click, not just the receivable push buttons.
            string subSystemId = ShowMatchRecord.GetSubSystemKey(this.View);
            ShowMatchRecord.ShowMatchRecordForList(e.BarItemKey.ToUpperInvariant(), this.View, this.ListView, subSystemId);
        }

        /// <summary>
        /// 下推操作调取的转换页面显示前
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            string subSystemId = ShowMatchRecord.GetSubSystemKey(this.View);
            // Subsystem key "AP" (compared after upper-casing) passes the AP payment and refund
            // forms to RemoveConverRule. Any other key passes the AR receipt and refund forms.
            // IsNeed, set during filtering, is passed along with them.
            if (subSystemId.ToUpperInvariant().Equals("AP"))
            {
                BaseFunction.RemoveConverRule(e, "AP_PAYBILL", "AP_REFUNDBILL", IsNeed);
            }
            else
            {
                BaseFunction.RemoveConverRule(e, "AR_RECEIVEBILL", "AR_REFUNDBILL", IsNeed);
            }
        }

        /// <summary>
        /// 列表数据过滤前
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // These fields must be set before base.PrepareFilterParameter, which builds the
            // appended filter from them. The related field is the same for both forms.
            F_RalateField = FRelateHadPayAmount;

            // Form IDs other than the two listed keep whatever control field was set before.
            switch (this.View.OpenParameter.FormId)
            {
                case "AP_OtherPayable":   // 其他应付单
                    F_ControlField = FNOTSETTLEAMOUNTFOR;
                    break;

                case "AR_OtherRecAble":      // 其他应收单
                    F_ControlField =FAMOUNTFOR;
                    break;
            }

            base.PrepareFilterParameter(e);
        }

        /// <summary>
        /// 绑定控件数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 影像查看隐藏判断
            HideScanControl();
        }

        /// <summary> 设置工具栏影像控件的初始状态</summary>
        public override void AfterUpdateViewState(EventArgs e)
        {
            // Called here as well as after binding, so the image buttons are hidden again after a
            // view-state update.
            base.AfterUpdateViewState(e);

            // 影像查看隐藏判断
            HideScanControl();
        }

        /// <summary> 隐藏影像按钮</summary>
        private void HideScanControl()
        {
            // Reads the FUseImageSystem system parameter. A null result, or text equal to "False"
            // ignoring case, hides all three image-related buttons.
            object ret = SystemParameterServiceHelper.GetParamter(this.Context, 0, 0, "ASC_SysParameter", "FUseImageSystem", 0);

            if (ret == null || ret.ToString().EqualsIgnoreCase(false.ToString()))        //false表示不启用影像系统
            {
                BarItemControl barViewImage = View.GetMainBarItem("tbViewImage");
                barViewImage.Visible = false;
                BarItemControl barCover = View.GetMainBarItem("tbBtnCover");
                barCover.Visible = false;
                BarItemControl barCoverView = View.GetMainBarItem("tbBtnCoverView");
                barCoverView.Visible = false;
            }
        }
    }
}
