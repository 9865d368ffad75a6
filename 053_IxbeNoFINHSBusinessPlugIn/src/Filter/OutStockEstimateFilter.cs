/*
 * Runs the filter screen of out-stock cost maintenance. The bill-form combo is bound from a fixed
 * list of eighteen form IDs, keeping those found by the bill-form lookup and sorting them by form
 * ID. The default selects six of them as one comma-separated value. The bill-type lookup is then
 * limited to the allowed bill types of the forms chosen in that combo.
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
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;


namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 出库成本维护过滤界面插件
    /// </summary>
    [Description("出库成本维护过滤界面插件")]
    public class OutStockEstimateFilter:AbstractHSFilter
    {
        #region 初始化

        /// <summary>
        /// 界面初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Items are bound only here and are not rebuilt on tree-node or policy changes, since
            // the fixed list does not depend on the book.
            BandingBillForm();
        }

        /// <summary>
        /// F7过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FBILLTYPEID":
                    var fBillTypeList = IxbeNo.FIN.HS.ServiceHelper.HSBillReportServiceHelper.GetAllHSBillTypeID(this.Context, AcctSysID, AcctOrgID,"C");
                    var stockBillFormID = Convert.ToString(this.View.Model.GetValue("FBILLFORMID"));
                    // Without a selected form, the lookup is cancelled.
                    if (string.IsNullOrWhiteSpace(stockBillFormID))
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Each comma in the combo value becomes a quoted separator and quotes are
                    // doubled, so "SAL_OUTSTOCK,SUB_EXCONSUME" gives FBILLFORMID in
                    // ('SAL_OUTSTOCK','SUB_EXCONSUME'). The bill types come from the "C" list for
                    // this system and organization.
                    var stockBillFileter = string.Format("  FBillTypeID in ('{0}') and FBILLFORMID in ('{1}') ", string.Join("','", fBillTypeList), stockBillFormID.Replace("'", "''").Replace(",", "','"));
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
            // The default holds six form IDs in one comma-separated string, the format that the F7
            // filter above splits.
            this.View.Model.SetValue("FBILLFORMID", "SAL_RETURNSTOCK,PRD_ReturnMtrl,REM_ReturnMtrl,SUB_RETURNMTRL,SP_ReturnMtrl,STK_MisDelivery");
        }

        #endregion

        #region 单据类型
        /// <summary>
        /// 获取过滤的单据
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> GetBillFormFilter()
        {
            // This is virtual so a derived filter can supply another fixed list. BandingBillForm
            // quotes and joins the IDs.
            return new List<string> { 
            "SAL_RETURNSTOCK", "PRD_ReturnMtrl", "REM_ReturnMtrl", 
            "SUB_RETURNMTRL", "SP_ReturnMtrl", "STK_MisDelivery", 
            "PRD_PickMtrl", "PRD_FeedMtrl", "SP_PickMtrl",
            "SUB_PickMtrl", "SUB_FEEDMTRL", "STK_TRANSFERIN",
            "STK_TRANSFEROUT", "SAL_OUTSTOCK", "STK_StockCountLoss", 
            "SUB_EXCONSUME", "REM_PickMtrl", "STK_TransferDirect"};
        }

        /// <summary>
        /// 绑定单据类型
        /// </summary>
        private void BandingBillForm()
        {
            var forms = string.Format("'{0}'", string.Join("','", GetBillFormFilter()));
            var items = new List<EnumItem>();
            // Forms that the lookup does not return get no item.
            var billforms = InStockEstimateServiceHelper.GetBillFormAndName(this.Context, forms);
            if (billforms != null && billforms.Count > 0)
            {
                // Unlike the in-stock report filter, items are sorted by form ID rather than by
                // name.
                var billformList = billforms.OrderBy(i => i["FBILLFORMID"]).ToList();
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
            combox.SetComboItems(items);
        }
        #endregion

    }
}
