/*
 * Provides the edit behaviour for AR/AP bills, which can be opened in a restricted toolbar mode or
 * in normal mode. At initialization the "FFUNCTION" open parameter is read from the view or its
 * parent: any value turns the mode on and is kept as ShowMode. After data binding and after each
 * view-state update, the toolbar is trimmed to the operations BaseFunction allows for that mode.
 * Before any operation, BaseFunction.ControlUnAuditWhenMatch decides whether it is cancelled.
 * Clicking tbRecSettleBill on the other-receivable or other-payable form opens a floating
 * settlement-bill list filtered to the current bill.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Business.Bill;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Business.Bill.Service.Tax;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;


namespace IxbeNo.FIN.Business.PlugIn.ARAP
{

    /// <summary>
    ///  Base表单编辑插件
    /// </summary>
    [Description("Base表单编辑插件")]
    public class BaseCommonBillEdit : AbstractBillPlugIn
    {


        /// <summary>
        /// 是否为代开发票生成界面
        /// </summary>
        public bool IsNeed { get; set; }

        /// <summary>
        ///  下推接收的参数：显示上游单据 1:应收，2:预收，3:应付，4:预付
        /// </summary>
        public short ShowMode { get; set; }


        /// <summary>
        /// 表单初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // IsNeed and ShowMode are set only here, and HideMainBarItems reads both later, so
            // this must run before any toolbar hiding.
            this.IsNeed = GetCustomerPara(View);
        }

        /// <summary>
        /// 绑定数据之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Hiding runs both after binding and after each view-state update, so the trimmed
            // toolbar is applied on both events.
            this.HideMainBarItems(this.View);
        }
        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);
            this.HideMainBarItems(this.View);
        }

        // 单据操作前
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Assignment rather than OR-ing, so whatever cancel flag the base handler left is
            // replaced by the helper's answer.
            e.Cancel = BaseFunction.ControlUnAuditWhenMatch(Context, View, e);
        }
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // 应收结算，其他应收单，应付结算，其他应付单界面调整：
            // 1.自定义“下游单据”菜单的显示逻辑
            //如果单据主键没有值或者单据类型不是上游单据(1:应收，2:预收，3:应付，4:预付)，显示空界面；
            //如果单据主键有值并且单据类型是 1:应收，2:预收，则过滤条件为：关联单据编号=当前单据ID 并且 退款提示或者转预收类型不为空（红冲生成预收，退款提示会回写C）

            // 3.自定义“下游单据”菜单的显示逻辑                                                                                        
            //如果单据主键没有值或者单据类型不是上游单据(1:应收，2:预收，3:应付，4:预付)，显示空界面；
            // 如果单据主键有值并且单据类型是 3:应付，4:预付，则过滤条件为：关联单据编号=当前单据ID 并且 退款提示或者转预收类型不为空（红冲生成预付，退款提示会回写C）
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbRecSettleBill"))
            {
                // Only the two "other" bill forms react to this toolbar key; on any other form the
                // click does nothing here.
                if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AR_OtherRecAble")
                    || StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AP_OtherPayable"))
                {
                    ShowRecOrPaySettleBill();
                }
            }

        }
        /// <summary>
        ///  获取当前功能菜单控制配置参数
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        protected bool GetCustomerPara(IDynamicFormView view)
        {
            // The view's own open parameter is tried first, then the parent view's; for example
            // "3" gives IsNeed true and ShowMode 3, while a non-numeric value makes
            // Convert.ToInt16 throw.
            object obj = view.OpenParameter.GetCustomParameter("FFUNCTION");
            bool isNeed = false;

            if (null == obj && this.View.ParentFormView != null)
            {
                obj = View.ParentFormView.OpenParameter.GetCustomParameter("FFUNCTION");
            }

            if (obj != null)
            {
                isNeed = true;
                ShowMode = Convert.ToInt16(obj.ToString());
            }

            return isNeed;
        }

        /// <summary>
        /// 隐藏工具栏菜单
        /// </summary>
        /// <param name="view"></param>
        protected void HideMainBarItems(IDynamicFormView view)
        {
            if (!this.IsNeed)
            {
                return;
            }
            // ShowMode is cast to HiddenMenuCondition, so the numeric value picks which operation
            // ids stay visible.
            List<long> ids = BaseFunction.GetVisibleOperationIDs((HiddenMenuCondition)ShowMode);
            BaseFunction.HideMainBarItems(view, ids);
        }
        protected void ShowRecOrPaySettleBill()
        {
            // An unsaved bill has no primary key, and Convert.ToInt64 turns a null into 0, which
            // leads to the empty-list branch below.
            long pkValue = Convert.ToInt64(View.Model.GetPKValue());
            string source = BillExtension.GetValue<string>(this.View.Model, "FSOURCESYSTEM");
            // FSOURCESYSTEM is compared as a string against "1" to "4"; any other value, including
            // null, shows the empty list.
            List<string> billSourceMap = new List<string> { "1", "2", "3", "4" };
            // 指定结算单单据界面,动态域是4：应收应付集成
            ListShowParameter param = new ListShowParameter();
            // A fresh GUID is used as page id on every click, so each click opens its own list
            // page.
            param.PageId = Guid.NewGuid().ToString();
            // Only the two other-bill forms reach here, so the receivable form maps to the receipt
            // settlement list and the payable form to the payment settlement list.
            param.FormId = StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AR_OtherRecAble") ? "CN_BILLRECSETTLE" : "CN_BILLPAYSETTLE";
            param.IsIsolationOrg = false;
            param.OpenStyle.ShowType = ShowType.Floating;
            // Both conditions are needed: for example, pkValue 1001 with source "2" filters on
            // FRELATEDBILLID=1001 plus the form-specific status conditions.
            if (pkValue != 0 && billSourceMap.Contains(source))
            {
                if (StringUtils.EqualsIgnoreCase(param.FormId, "CN_BILLRECSETTLE"))
                {
                    // 应收结算
                    param.ListFilterParameter.Filter = $" FRELATEDBILLID={pkValue} and ((FSETTLESTATUS in ('3','4') and  FENDORSETYPE='3') or  (FSETTLESTATUS='5' and  FENDORSETYPE!='8'))";
                }
                else
                {
                    // 应付结算
                    param.ListFilterParameter.Filter = $" FRELATEDBILLID={pkValue} and  FSOURCERETURN in ('A','C') ";
                }
            }
            else
            {
                // "1=2" is never true, so the list still opens but shows no rows.
                param.ListFilterParameter.Filter = "1=2";
            }
            this.View.ShowForm(param);
        }


    }
}
