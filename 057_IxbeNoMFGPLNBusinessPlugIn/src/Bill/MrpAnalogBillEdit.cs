/*
 * Runs MRP simulation on the bill being edited and opens selection dialogs that fill its entries.
 * The tbMrpSimulate toolbar item and the FMrpSimulate button both pass the current data object to
 * RunMrp with a fresh operate option, but only the toolbar path refreshes the view afterward.
 * Entry toolbar items pick a selection policy. The plan schema those policies need is loaded once
 * and kept in two fields until the bill's FPlanSchemaId changes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.Business.PlugIn.Bill.SelPlanObj;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    [Description("MRP计算模拟单据维护插件")]
    public class MrpAnalogBillEdit : AbstractMFGBillPlugIn
    {
        #region 类成员变量

        /// <summary>
        /// 计划方案数据对象
        /// </summary>
        private DynamicObject _planSchemDataObject;

        /// <summary>
        /// 已加载计划方案的内码
        /// </summary>
        private long _planSchemId;

        #endregion 类成员变量

        #region 事件
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            var barItemKey = e.BarItemKey;
            // Any other toolbar item is ignored here.
            if (barItemKey != "tbMrpSimulate")
            {
                return;
            }
            MrpComputeServiceHelper.RunMrp(Context, this.Model.DataObject, OperateOption.Create());
            this.View.Refresh();
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            AbstractSelPlanObjPolicy selPolicy = null;
            long planSchem = MFGBillUtil.GetValue<long>(this.View, "FPlanSchemaId", this.Model.DataObject);
            // The plan schema is cached and reloaded whenever FPlanSchemaId no longer matches
            // the schema loaded.
            if (_planSchemDataObject == null || _planSchemId != planSchem)
            {
                _planSchemDataObject = IxbeNo.MFG.ServiceHelper.PLN.PlanSchemaServiceHelper.LoadSchemaData(Context, planSchem);
                _planSchemId = planSchem;
            }
            // A missing schema raises the plan-scheme-not-exist error, so no policy runs without
            // one.
            if (_planSchemDataObject == null)
            {
                ErrorIdUtil.ThrowError(MFGErrorIdConst.PLNErrorId.PlanSchemeNotExistError);
            }

            switch (e.BarItemKey)
            {
                // tbSelBill and tbSelSO share the sales-order policy. Material selection does not
                // take the schema, and unknown keys leave selPolicy null so nothing executes.
                case "tbSelBill":
                case "tbSelSO":
                    selPolicy = new SelSOComputeData(this.View, (PlanSchemaDataView)_planSchemDataObject);
                    break;
                case "tbSelFO":
                    selPolicy = new SelFOComputeData(this.View, (PlanSchemaDataView)_planSchemDataObject);
                    break;
                case "tbSelMtrl":
                    selPolicy = new SelMtrlComputeData(this.View);
                    break;
                default:
                    break;
            }
            if (selPolicy != null)
            {
                selPolicy.Execute();
            }
        }
        #endregion

        #region 重载方法
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FMrpSimulate"))
            {
                MrpComputeServiceHelper.RunMrp(Context, this.Model.DataObject, OperateOption.Create());
            }
        }
        #endregion
    }
}
