/*
 * Builds the filter screen of the in-stock cost maintenance report. It fills the bill-form combo
 * with the forms that have cost-estimate index rows, and it limits the bill-type lookup to the
 * forms picked in that combo. BandingBillForm rebuilds the combo items from GetBillFormFilter. The
 * default path and the book-policy path call it before writing FBILLFORMID, and the tree-node path
 * calls it before writing the saved choice back. A tree-node refresh keeps the user's bill form
 * and bill type across the rebuild, and a material entry with several rows turns off multi-select
 * on the end material field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 入库暂估报表过滤条件类
    /// </summary>
    [Description("入库成本维护（报表）过滤界面插件")]
    public class InStockEsitimateRptFilter:AbstractHSFilter
    {
        /// <summary>
        /// 界面初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        /// <summary>
        /// 字段值改变，新值<>旧值，则触发此事件
        /// </summary>                               
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // Field keys are compared in upper case. A change to the material field passes its new
            // value and the end material key to the shared multi-select helper.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case FMaterialID:
                    CommonBusinessUtils.SetMultiSelectView(this.View, e.NewValue, FEndMaterialID);
                    break;
            }
        }

        /// <summary>
        /// 单据类型F7过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FBILLTYPE":
                    var fBillTypeList = HSBillReportServiceHelper.GetAllHSBillTypeID(this.Context, AcctSysID, AcctOrgID,"C");
                    var stockBillFormID = Convert.ToString(this.View.Model.GetValue("FBILLFORMID"));
                    // With no bill form chosen there is nothing to limit the bill types to, so the
                    // lookup is cancelled.
                    if (string.IsNullOrWhiteSpace(stockBillFormID))
                    { 
                        e.Cancel = true;
                        return;
                    }
                    // The combo value may hold several form IDs separated by commas. Quotes are
                    // doubled and each comma becomes a quoted separator, so "A,B" gives
                    // FBILLFORMID in ('A','B'). This sits alongside the allowed bill-type IDs
                    // joined the same way.
                    var stockBillFileter = string.Format("  FBillTypeID in ('{0}') and FBILLFORMID in ('{1}') ", string.Join("','", fBillTypeList), stockBillFormID.Replace("'", "''").Replace(",","','"));         
                    e.ListFilterParameter.Filter = stockBillFileter;
                    break;
            }
        }

        

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            // The combo items are bound before the default is written, so the default is set
            // against the freshly built list. A subclass can change the default through the
            // virtual SetDefaultBillForms.
            BandingBillForm();
            SetDefaultBillForms();
        }


        //刷新期间
        public override void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            base.RebindYearPeriodComboxAfterTreeNodeClick();
            // Both values are read before BandingBillForm replaces the combo items and are written
            // back afterwards, so the user's choice survives the tree-node click.
            var fBILLFORMID = Convert.ToString(this.View.Model.GetValue("FBILLFORMID"));
            var fInBillType = this.View.Model.GetValue("FBillType");
            BandingBillForm();
            this.View.Model.SetValue("FBILLFORMID", fBILLFORMID);
            this.View.Model.SetValue("FBillType", fInBillType);
            //判断单据体是否多行
            var entry = this.View.Model.GetValue(FMaterialID) as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(entry) && entry.Count > 1)
                this.View.StyleManager.SetEnabled(FEndMaterialID, "MultiSelect", false);          
        }

        /// <summary>
        /// 账簿策略改变
        /// </summary>
        public override void AcctpolicyChanged()
        {
            base.AcctpolicyChanged();
            // The end-initialization check in GetBillFormFilter uses the policy ID, so a policy
            // change rebuilds the combo and resets it to the default form.
            BandingBillForm();
            SetDefaultBillForms();
        }

        #region 单据类型

        /// <summary>
        /// 获取过滤的单据
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> GetBillFormFilter()
        {
            var result = new List<string>();
            // Only index rows flagged FIsCostEstimate = '1' are read for the current book system
            // and organization.
            string outinStockFilter = string.Format(" {0}= '{1}' ", "FIsCostEstimate", 1);
            DynamicObjectCollection outinStockColl = OutInStockIndexServiceHelper.GetOutInStockIndexData(this.Context,
                AcctSysID, AcctOrgID, outinStockFilter);

            // isInit comes from the end-initialization check for "CB" on this organization, system
            // and policy. When it is true, the six forms tested below are dropped.
            var isInit = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.IsEndInit(this.Context, AcctOrgID, AcctSysID, this.AcctPolicyID,"CB");
            // Form IDs are de-duplicated, so each form appears once however many index rows share
            // it.
            var stockBillforms = outinStockColl.Select(p => p["FBillFromId"].ToString()).Distinct().ToList();
            // Transfer-in and transfer-out forms stay in the list only when the organization's
            // AllowDifferentPriceTransfer parameter is true.
            var isAllowDifferentPriceTransfer = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(Context, AcctOrgID, 0L, "HS_SystemParameter", "AllowDifferentPriceTransfer", 0L));
            if (!ListUtils.IsEmpty(stockBillforms))
            {
                foreach (var stockbill in stockBillforms)
                {
                    if (isInit && (stockbill.Equals("SP_InStock") || stockbill.Equals("SP_OUTSTOCK") ||
                         stockbill.Equals("PRD_INSTOCK") || stockbill.Equals("PRD_RetStock") || 
                         stockbill.Equals("REM_INSTOCK") || stockbill.Equals("REM_OUTSTOCK"))
                      )
                        continue;
                    if (!isAllowDifferentPriceTransfer && (stockbill == "STK_TRANSFERIN" || stockbill == "STK_TRANSFEROUT"))
                        continue;

                    result.Add(stockbill);
                }
            }
                
            // An empty index query gives an empty list, and the combo then gets no items.
            return result;
        }


        /// <summary>
        /// 绑定单据类型
        /// </summary>
        private void BandingBillForm()
        {
            // The IDs are joined into a quoted list, so ["A","B"] gives 'A','B'.
            var forms = string.Format("'{0}'", string.Join("','", GetBillFormFilter()));
            var items = new List<EnumItem>();
            var billforms = InStockEstimateServiceHelper.GetBillFormAndName(this.Context, forms);
            if (billforms != null && billforms.Count > 0)
            {
                // Items are sorted by display name. Each item's ID and value are the form ID, and
                // its caption is the name in the user's locale.
                var billformList = billforms.OrderBy(i => i["FNAME"]).ToList();
                foreach (var formItem in billformList)
                {
                    EnumItem item = new EnumItem();
                    item.EnumId = formItem["FBILLFORMID"].ToString();
                    item.Value = formItem["FBILLFORMID"].ToString();
                    item.Caption = new LocaleValue(formItem["FName"].ToString(), Context.UserLocale.LCID);
                    items.Add(item);
                }
            }
            ComboFieldEditor combox = this.View.GetControl<ComboFieldEditor>("FBILLFORMID");
            // This runs even when no forms are returned, so an empty result leaves the combo with
            // no items.
            combox.SetComboItems(items);

        }

        /// <summary>
        /// 默认值
        /// </summary>
        protected virtual void SetDefaultBillForms()
        {
            // This is virtual so a derived filter can choose another default bill form.
            this.View.Model.SetValue("FBILLFORMID", "STK_InStock");
        }
        #endregion

    }
}
