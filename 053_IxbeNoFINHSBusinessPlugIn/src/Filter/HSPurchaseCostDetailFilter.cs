/*
 * Filter form for purchase expense details. On load it marks the model as not coming from the
 * filter and swaps a fixed scheme for the form's default scheme. Pressing OK sets the flag to true
 * before the base handler runs, and two tabs are hidden after binding.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Model.CommonFilter;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("采购费用明细过滤界面")]
    public partial class HSPurchaseCostDetailFilter : AbstractListFilterPlugIn
    {
        /// <summary>
        /// 采购费用明细报表方案，采购方案，客户不允许修改
        /// </summary>
        private const string DEFAULT_SCHEMEID = "5aaa029459141f";

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // 交货批次， 费用关系不需要显示
            this.View.GetControl("FTab_PBatch").Visible = false;
            this.View.GetControl("FTab_P11").Visible = false;
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //加载，默认加载过滤条件的数据
            this.Model.SetValue("FIsFromFilter", false);
            this.SetDefaultFilterSchemeInfo();
        }
        
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    // The flag is set before base.ButtonClick, so the base OK handling already
                    // sees it as true.
                    this.Model.SetValue("FIsFromFilter", true);
                    break;
            }
            base.ButtonClick(e);
        }

        private void SetDefaultFilterSchemeInfo()
        {
            // The model is cast through object to FilterModel to reach the scheme. Only the fixed
            // scheme ID triggers the swap; any other scheme stays as loaded.
            var schemeID = ((FilterModel)(object)this.Model).SchemeEntity.SchemeID;
            if (schemeID == DEFAULT_SCHEMEID)
            {
                this.SetDefaultFilterScheme();
            }
        }

        /// <summary>
        /// 固定的采购费用明细方案客户不允许修改：打开时换成表单的默认方案（用户自己的优先）
        /// </summary>
        private void SetDefaultFilterScheme()
        {
            ((FilterModel)(object)this.Model).LoadDefaultScheme();
        }
    }
}
