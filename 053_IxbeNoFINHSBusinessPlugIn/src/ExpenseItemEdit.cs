/*
 * Backs a pop-up form for picking expense items and amounts for a bill entry, and sends the rows
 * and their total back to the calling form. On creation it works out the accounting system,
 * organisation and policy from open parameters or defaults, then reads the currency, a lock tag
 * and any expense rows already held from the parent form's parameters. BindEntry then fills the
 * entry grid, either from those passed rows or from a service query. The lock tag hides the add
 * and delete row buttons, and a filter is applied to F7 and code lookups on the expense field. OK
 * checks the rows, returns them with their summed amount, and closes the form.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 存货核算-费用项目选择动态表单插件
    /// </summary>
    [System.ComponentModel.Description("存货核算-费用项目选择动态表单插件")]
    public class ExpenseItemEdit : AbstractDynamicFormPlugIn
    {
        #region 字段ID
        /// <summary>
        /// 费用项目明细 实体
        /// </summary>
        string FEntity = "FExpEntity";
        /// <summary>
        /// 费用项目
        /// </summary>
        string FEXPENSEID = "FEXPENSEID";
        /// <summary>
        /// 费用金额
        /// </summary>
        string FEXPAmount = "FEXPAmount";
        /// <summary>
        /// 币别
        /// </summary>
        string FCURRENCYID = "FCurrencyID";
        /// <summary>
        /// 是否锁定
        /// </summary>
        string FLockTag = "FLockTag";
        /// <summary>
        /// 确定按钮
        /// </summary>
        string CMDOK = "FCMDOK";
        /// <summary>
        /// 取消按钮
        /// </summary>
        string CMDCANCLE = "FCMDCANCLE";
        /// <summary>
        /// 工具条 添加行
        /// </summary>
        string tbExpAddLine = "tbExpAddLine";
        /// <summary>
        /// 工具条 删除行
        /// </summary>
        string tbExpDelLine = "tbExpDelLine";
        #endregion
        /// <summary>
        /// 验收单/入库单费用项目
        /// </summary>
        DynamicObjectCollection expenseData = null;
        /// <summary>
        /// 动态对象集合是否为空，为0时，传过来的动态对象集合为空
        /// </summary>
        private int flag = 0;
        /// <summary>
        /// 是否锁定
        /// </summary>
        private string LockFlag = null;
        /// <summary>
        /// 是否显示禁用的费用项目
        /// </summary>
        private bool ShowDisabledExpense = false;
        /// <summary>
        /// F1帮助标识
        /// </summary>
        private string _helpContextId = "";

        /// <summary>
        /// 创建数据后(next,create,copy,reedit)，可操作界面控件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Each id is taken from this form's open parameters. A missing value or "0" falls back
            // to a default that a service helper looks up.
            base.AfterCreateNewData(e);
            //获取核算体系
            object objstr = View.OpenParameter.GetCustomParameter("acctSysId");
            long lAcctSysID = 0;
            if (objstr != null && objstr.ToString() != "0")
            {
                lAcctSysID = Convert.ToInt64(objstr);
            }
            else
            {
                //为取到核算体系，则通过当前会计体系获取默认的核算体系ID
                lAcctSysID = CommonServiceHelper.GetDefaultAccountSystemID(Context);
            }
            //获取核算组织
            objstr = View.OpenParameter.GetCustomParameter("acctOrgId");
            long lAcctOrgID = 0;
            if (objstr != null && objstr.ToString() != "0")
            {
                lAcctOrgID = Convert.ToInt64(objstr);
            }
            else
            {
                // Without an organisation parameter, the main organisation of the user's current
                // organisation is used.
                lAcctOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(Context, Convert.ToInt64(View.Context.CurrentOrganizationInfo.ID));
            }

            //获取会计政策
            objstr = View.OpenParameter.GetCustomParameter("acctPolicyId");
            long lAcctPolicyID = 0;
            if (objstr != null && objstr.ToString() != "0")
            {
                lAcctPolicyID = Convert.ToInt64(objstr);
            }
            else
            {
                // The default policy depends on both ids resolved above, so the organisation and
                // system must be settled first.
                lAcctPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(Context, lAcctOrgID, lAcctSysID);
            }
            //获取单据分录ID
            objstr = View.OpenParameter.GetCustomParameter("entryID");
            // The entry id and bill form id get no defaults; they stay 0 and "" when missing.
            long lEntryID = 0;
            if (objstr != null && objstr.ToString() != "0")
            {
                lEntryID = Convert.ToInt64(objstr);
            }
            //获取单据FormID
            objstr = View.OpenParameter.GetCustomParameter("billFormID");
            string strBillFormID = "";
            if (objstr != null && objstr.ToString() != "")
            {
                strBillFormID = Convert.ToString(objstr);
            }

            #region 设置界面某些控件值
            //当通过转单创建时，单据打开参数里面会有币别ID的参数，此时弹出的动态表单的币别默认为打开参数里面的币别
            IDynamicFormView vDynamicFormView = View.ParentFormView;
            // Currency, lock tag and existing expense rows come from the parent form's open
            // parameters rather than this form's. Without a parent form none of them are set.
            if (vDynamicFormView != null)
            {
                objstr = vDynamicFormView.OpenParameter.GetCustomParameter("CurrencyID");
                if (objstr != null && objstr.ToString() != "")
                {
                    long currencyid = Convert.ToInt64(objstr);
                    View.Model.SetValue(FCURRENCYID, currencyid);
                }
                //是否锁定
                objstr = vDynamicFormView.OpenParameter.GetCustomParameter("LockTag");
                if (objstr != null && objstr.ToString() != "")
                {
                    string lockTag = objstr.ToString();
                    View.Model.SetValue(FLockTag, lockTag);
                }
                // 费用项目明细数据
                object expObjs = vDynamicFormView.OpenParameter.GetCustomParameter("ExpenseItemData");
                if (expObjs != null)
                {
                    // flag = 1 records that the parent supplied rows, so BindEntry does not query
                    // the service.
                    flag = 1;   //动态对象集合不为空，为1
                    expenseData = (DynamicObjectCollection)expObjs;
                }
            }

            #region 设置F1帮助标识
            if (View.ParentFormView != null)
            {
                this._helpContextId = View.ParentFormView.Model.BusinessInfo.GetForm().HelpContextId;
            }
            #endregion
            #endregion

            #region 获取锁定标识
            //是否锁定
            if ((View.Model.GetValue(FLockTag)) != null)
            {
                // Read after the lock tag may have been written above, so LockFlag reflects the
                // parent's value when one was passed.
                this.LockFlag = View.Model.GetValue(FLockTag).ToString();
            }
            #endregion
            JSONObject obj = new JSONObject();
            obj.Add("acctSysId", lAcctSysID);
            obj.Add("acctOrgId", lAcctOrgID);
            obj.Add("acctPolicyId", lAcctPolicyID);
            obj.Add("entryID", lEntryID);
            obj.Add("billFormID", strBillFormID);
            // The flag is true only for the duration of BindEntry, so any F7 or code lookup
            // handled while binding sets IsShowUsed to false.
            this.ShowDisabledExpense = true;
            BindEntry(obj, expenseData);   //绑定费用项目明细
            this.ShowDisabledExpense = false;
        }

        /// <summary>
        /// 按F1，跳转到帮助中心，自动查找相应表单帮助
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF1Click(F1ClickArgs e)
        {
            // Without a context id from the parent form, F1 returns early and base.BeforeF1Click
            // is not called.
            if (string.IsNullOrEmpty(this._helpContextId))
            {
                return;
            }
            e.HelpContextId = this._helpContextId;//如果帮助中心内有此上下文ID的页面，则跳转到该页面，如果没有，则打开帮助中心首页。

            base.BeforeF1Click(e);
        }

        /// <summary>
        /// 数据绑定后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Only the exact string "1" locks the grid. Null or any other value leaves the add and
            // delete row buttons visible.
            if (LockFlag == "1")
            {
                this.View.GetBarItem(FEntity, tbExpAddLine).Visible = false;
                this.View.GetBarItem(FEntity, tbExpDelLine).Visible = false;
            }
            else
            {
                this.View.GetBarItem(FEntity, tbExpAddLine).Visible = true;
                this.View.GetBarItem(FEntity, tbExpDelLine).Visible = true;
            }
        }

        /// <summary>
        /// F7处理
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Outside of binding, ShowDisabledExpense is false and IsShowUsed keeps whatever value
            // the event arrived with.
            if (ShowDisabledExpense)
            {
                e.IsShowUsed = false;
            }
            string curFieldKeyUpper = e.FieldKey.ToUpperInvariant();
            string strFilter = this.GetFilter(curFieldKeyUpper, e.Row);
            // An empty filter, given for any field other than the expense field, leaves the
            // lookup's filter untouched.
            if (!string.IsNullOrEmpty(strFilter))
            {
                e.ListFilterParameter.Filter = strFilter;
            }
        }

        /// <summary>
        /// 根据按F7输入的编码带出名称
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Mirrors BeforeF7Select for values typed as codes, so both ways of entering an
            // expense use the same filter.
            base.BeforeSetItemValueByNumber(e);
            if (ShowDisabledExpense)
            {
                e.IsShowUsed = false;
            }
            string curFieldKeyUpper = e.BaseDataFieldKey.ToUpperInvariant();
            string strFilter = this.GetFilter(curFieldKeyUpper, e.Row);
            if (!string.IsNullOrEmpty(strFilter))
            {
                e.Filter = strFilter;
            }
        }
        /// <summary>
        /// 设置费用项目的过滤条件
        /// </summary>
        /// <param name="curFieldKeyUpper"></param>
        /// <param name="row"></param>
        private string GetFilter(string curFieldKeyUpper, int row)
        {
            StringBuilder expenseFilter = new StringBuilder();
            switch (curFieldKeyUpper)
            {
                case "FEXPENSEID":
                    // Collects the expense ids already chosen in the grid for this row and builds
                    // the lookup filter from them.
                    List<long> lstSelectedExpItemID = CommonBusinessUtils.GetSelectedExpItemId(this.View, row, FEntity, "EXPENSEID");
                    expenseFilter.AppendLine(CommonBusinessUtils.GetExpenseItemFilter(lstSelectedExpItemID));
                    break;
            }
            return expenseFilter.ToString();
        }
        /// <summary>
        /// 绑定费用项目明细
        /// </summary>
        /// <param name="json"></param>
        private void BindEntry(JSONObject json, DynamicObjectCollection objs = null)
        {
            // Queries the service only when no rows were passed and the parent supplied none. flag
            // is 1 only when expenseData is non-null, so objs is never null by the loop.
            if (objs == null && this.flag == 0)
                objs = StorageAcctListServiceHelper.GetExpenseItemData(this.Context, json);
            // Clearing first makes the new rows start at index 0, so row i lines up with objs[i]
            // in BindEntryRow.
            View.Model.DeleteEntryData(FEntity);
            for (int i = 0; i < objs.Count; i++)
            {
                DynamicObject obj = objs[i];
                BindEntryRow(i, obj);
            }
            // The grid is refreshed once, after every row has been written.
            View.UpdateView(FEntity);
        }
        /// <summary>
        /// 绑定当前行
        /// </summary>
        /// <param name="i">当前行</param>
        /// <param name="obj">对象</param>
        private void BindEntryRow(int i, DynamicObject obj)
        {
            // Appends a row and then writes into row index i, which is only correct because
            // BindEntry cleared the grid and adds rows in order.
            View.Model.CreateNewEntryRow(FEntity);
            View.Model.BeginIniti();
            //费用项目
            View.Model.SetValue(FEXPENSEID, Convert.ToInt64(obj["EXPENSEID_Id"]), i);
            //费用金额
            View.Model.SetValue(FEXPAmount, Convert.ToDecimal(obj["EXPAmount"]), i);
            View.Model.EndIniti();
        }

        /// <summary>
        /// 按钮事件处理
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // CMDOK is already upper-case, so the test matches the button key in any casing; the
            // cancel test works the same way.
            if (e.Key.ToUpperInvariant() == CMDOK)
            {
                Dictionary<string, object> reDic = new Dictionary<string, object>();
                // 费用项目总金额
                decimal totalAmount = 0;
                //获取费用项目明细实体
                Entity entity = this.View.Model.BusinessInfo.GetEntity(FEntity);
                //获取所有的费用项目行
                DynamicObjectCollection entityDentryData = this.View.Model.GetEntityDataObject(entity);
                if (entityDentryData != null && entityDentryData.Count > 0)
                {
                    // When the check fails the click is cancelled and the method returns before
                    // Close, so the user stays on the form to correct rows.
                    bool isSuccess = CommonBusinessUtils.CheckInputData(this.View, entityDentryData, "EXPENSEID_Id");   //费用项目重复和费用项目带出费用金额为零时报提示
                    if (!isSuccess)
                    {
                        e.Cancel = true;    //取消单击事件
                        return; //直接跳出
                    }
                    foreach (DynamicObject dy in entityDentryData)
                    {
                        // The total is a plain sum of the amounts: rows of 100.50 and 20 return
                        // 120.50 as FTotalExpAmount.
                        totalAmount += Convert.ToDecimal(dy["EXPAmount"]);
                    }
                    reDic.Add("ExpenDynamicObject", entityDentryData);
                    reDic.Add("FTotalExpAmount", totalAmount);
                    this.View.ReturnToParentWindow(reDic);
                }
                else
                {
                    // An empty grid sends a null result back to the parent, and the form still
                    // closes below.
                    this.View.ReturnToParentWindow((FormResult)null);
                }
                this.View.Close();
            }

            if (e.Key.ToUpperInvariant() == CMDCANCLE)
            {
                this.View.Close();
            }
        }
    }
}
