/*
 * Runs a Kingdee BOS child dialog where processing-fee and material-cost expense amounts for an
 * inbound stock bill ("STK_InStock") are entered. AfterCreateNewData reads custom open parameters
 * from the parent view and from this view. It fills the header fields and the two entry grids,
 * FExpEntity and FMatEntity, from dictionaries that map an expense item id to an amount. Amount
 * edits and row deletions add the grids up again into the header FFeeAmount and FMaterialAmount.
 * Expense lookups get a filter built from the rows already chosen. On OK the grids are validated,
 * packed into two OutSrcInStockCalObject instances and returned to the parent together with
 * FUpdateAll, and the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN;
using IxbeNo.FIN.Core;
using Kingdee.BOS;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// State is shared across form events and is filled in AfterCreateNewData. The flags are kept
    /// as the strings "0" and "1", not as booleans.
    /// </summary>
    [Description("委外入库生成费用单界面插件")]
    public class OutSrcInStockFee : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Comes from the "Hooked" open parameter. When it is "1", BindProcessList marks every
        /// expense row as FHooked.
        /// </summary>
        private string _hookedFlag = "0";

        /// <summary>
        /// Comes from "CalDetail". "0" lets a header FMaterialAmount edit rebuild the material
        /// grid; "1" turns on the zero-amount check in CheckEntryData.
        /// </summary>
        private string _CalDetailFlag = "0";

        /// <summary>
        /// Maps expense id to amount, from the parent's "HookedExpenseData". BindProcessList turns
        /// each pair into one FExpEntity row.
        /// </summary>
        private Dictionary<long, decimal> _hookedExpenseData;

        /// <summary>
        /// Maps expense id to amount, from the parent's "MaterialCostList". BindMatCostList turns
        /// each pair into one FMatEntity row.
        /// </summary>
        private Dictionary<long, decimal> _materialCostList;

        private Dictionary<long, string> _expenseTypeDic;
        /// <summary>
        /// Comes from "CBInited". It controls FCBInited and whether the returned update object
        /// carries processing costs.
        /// </summary>
        private bool _cbInited = false;
        /// <summary>
        /// 材料费用项目内码
        /// </summary>
        private long MaterialCostExpenseId
        {
            get
            {
                // The getter is not cached, so every read calls the service again.
                return CommonServiceHelper.GetDefaultMaterialExpenseID(this.Context);
            }
        }

        /// <summary>
        /// 加工费项目内码
        /// </summary>
        private long ProcessExpenseId
        {
            get
            {
                return CommonServiceHelper.GetDefaultProcessExpenseID(this.Context);
            }
        }

        private long CurrencyID
        {
            get
            {
                DynamicObject vouchMode = this.Model.GetValue("FCurrency") as DynamicObject;
                if (null != vouchMode)
                {
                    return Convert.ToInt64(vouchMode["Id"]);
                }
                else
                {
                    return 0;
                }
            }
        }

        private long SrcCurrencyID
        {
            get
            {
                DynamicObject vouchMode = this.Model.GetValue("FSrcCurrency") as DynamicObject;
                if (null != vouchMode)
                {
                    return Convert.ToInt64(vouchMode["Id"]);
                }
                else
                {
                    return 0;
                }
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Setup runs only when the form is opened as a child of another form; without a
            // parent, the fields and grids stay as created.
            IDynamicFormView pview = this.View.ParentFormView;
            if (pview == null)
            {
                return;
            }

            _expenseTypeDic = OutSrcInStockCalServiceHelper.GetExpenseTypes(Context);
            // 获取被钩稽数据
            if (pview.OpenParameter != null)
            {
                // The "as" casts give null when a parameter is missing or has another type, and
                // the fallbacks below handle that.
                _hookedExpenseData =
                    pview.OpenParameter.GetCustomParameter("HookedExpenseData") as Dictionary<long, decimal>;
                _materialCostList =
                    pview.OpenParameter.GetCustomParameter("MaterialCostList") as Dictionary<long, decimal>;
            }
            // An empty or missing dictionary becomes one row with the default processing expense
            // id and amount 0, so the expense grid never opens empty. The material list below
            // works the same way.
            if (_hookedExpenseData == null || _hookedExpenseData.Count == 0)
            {
                _hookedExpenseData = new Dictionary<long, decimal>();
                _hookedExpenseData.Add(this.ProcessExpenseId, 0);
            }
            if (_materialCostList == null || _materialCostList.Count == 0)
            {
                _materialCostList = new Dictionary<long, decimal>();
                _materialCostList.Add(this.MaterialCostExpenseId, 0);
            }

            // The scalar parameters come from this view's own OpenParameter, not from the
            // parent's. They are turned into strings and written to the header fields.
            var strCurrencyID = View.OpenParameter.GetCustomParameter("CURRENCYID", true).ToString();
            // "Hooked" defaults to "0" when it is absent.
            _hookedFlag = View.OpenParameter.GetCustomParameter<string>("Hooked", "0").ToString();//表头赋值，钩稽则不可改
            Model.SetValue("FHookedForHead", _hookedFlag);

            _CalDetailFlag = View.OpenParameter.GetCustomParameter<string>("CalDetail", "0").ToString();
            var billtypeId = View.OpenParameter.GetCustomParameter("FBILLTYPEID", true).ToString();
            var materialId = View.OpenParameter.GetCustomParameter("FMATERIALID", true).ToString();
            var billNo = View.OpenParameter.GetCustomParameter("FBILLNO", true).ToString();
            var FBASEQTY = View.OpenParameter.GetCustomParameter("FBASEQTY", true).ToString();

            var FMaterialAmount = View.OpenParameter.GetCustomParameter("FMaterialAmount", true).ToString();
            var FFeeAmount = View.OpenParameter.GetCustomParameter("FFeeAmount", true).ToString();


            _cbInited = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("CBInited", true).ToString());
            var RestockByEdit = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("RestockByEdit", true).ToString());
            var isBillLock = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("BILLLOCK", true).ToString());

            View.Model.SetValue("FBillTypeID", billtypeId);
            View.Model.SetValue("FMaterialID", materialId);
            View.Model.SetValue("FBILLNO", billNo);
            View.Model.SetValue("FQty", FBASEQTY);
            View.Model.SetValue("FMaterialAmount", FMaterialAmount);
            View.Model.SetValue("FFeeAmount", FFeeAmount);

            // Runs the update service for the material and the three amount fields, so values set
            // in code get the same dependent updates as user input.
            View.InvokeFieldUpdateService("FMaterialID", 0);
            InvokeAmountUpdate();

            bool disable = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("DISABLE", true)); //按单取消

            // The DISABLE parameter maps straight to FLockFlag, "1" or "0".
            if (disable)
            {
                View.Model.SetValue("FLockFlag", "1");
            }
            else
            {
                View.Model.SetValue("FLockFlag", "0");
            }
            if (_cbInited)
            {
                View.Model.SetValue("FCBInited", "1");
            }

            // This reset must come after FCBInited is set to "1". For example, CBInited,
            // RestockByEdit and BILLLOCK all true gives "0"; if either of the last two is false it
            // stays "1". _cbInited itself stays true, so GetUpdateSameMatZeroCostObject still adds
            // processing costs.
            if (_cbInited)//已初始化
            {
                if (RestockByEdit)//按单重计算，性能优化  有缓存
                {
                    if (isBillLock)
                    {
                        View.Model.SetValue("FCBInited", "0");
                    }

                }
            }

            View.Model.SetValue("FCalDetail", _CalDetailFlag); //是否明细核算

            //单据的原币
            var srcCurrencyID = View.OpenParameter.GetCustomParameter("SRCCURRENCYID", true);
            // A missing source currency is written as "0".
            var strSrcCurrencyID = (srcCurrencyID == null) ? "0" : (srcCurrencyID.ToString());
            View.Model.SetValue("FCurrency", strCurrencyID);
            View.Model.SetValue("FSrcCurrencyId", strSrcCurrencyID);
            //分录初始化
            BindProcessList();
            BindMatCostList();
        }

        /// <summary>
        /// 加工费数据显示到界面
        /// </summary>
        private void BindProcessList()
        {
            // The grid is cleared first, so the row counter matches the index of each newly
            // created row. Rows follow the dictionary's enumeration order.
            Model.DeleteEntryData("FExpEntity");
            View.Model.BeginIniti();
            int row = 0;
            foreach (KeyValuePair<long, decimal> kvp in _hookedExpenseData)
            {
                View.Model.CreateNewEntryRow("FExpEntity");
                View.Model.SetValue("FEXPENSEID", kvp.Key, row);
                View.Model.SetValue("FEXPAmount", kvp.Value, row);
                if (this._hookedFlag == "1")
                {
                    // FHooked is given the char '1' here, not the string "1".
                    View.Model.SetValue("FHooked", '1', row);
                }
                row++;
            }
            View.Model.EndIniti();
            this.View.UpdateView("FExpEntity");
        }

        //材料费数据显示
        private void BindMatCostList()
        {
            // Same pattern as BindProcessList. Each key goes into FMatExpNumber as the expense id.
            Model.DeleteEntryData("FMatEntity");
            View.Model.BeginIniti();
            int row = 0;
            foreach (var item in this._materialCostList)
            {

                View.Model.CreateNewEntryRow("FMatEntity");
                View.Model.SetValue("FMatExpNumber", item.Key, row);
                View.Model.SetValue("FMatExpAmount", item.Value, row);
                row++;
            }
            View.Model.EndIniti();
            this.View.UpdateView("FMatEntity");
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Keys are compared in upper case. "FCMDCANCLE" is the button key exactly as it is
            // spelled.
            switch (e.Key.ToUpperInvariant())
            {
                case "FCMDOK":
                    // When ReturnData fails validation the click is cancelled and the dialog stays
                    // open.
                    e.Cancel = !ReturnData();
                    break;
                case "FCMDCANCLE":
                    // Cancel hands a null result back to the parent before closing.
                    View.ReturnToParentWindow((FormResult)null);
                    View.Close();
                    break;
            }
        }

        #region F7过滤
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            //费用项目过滤
            base.BeforeF7Select(e);
            // Only the two expense fields get a filter. For any other key the empty string leaves
            // the list's existing filter untouched.
            string filter = GetFilter(e.FieldKey.ToUpperInvariant(), e.Row);
            if(!string.IsNullOrEmpty(filter)){
                 e.ListFilterParameter.Filter = filter;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Applies the same filter when a value is typed by number instead of picked through
            // F7.
            base.BeforeSetItemValueByNumber(e);
            string keyUpper = e.BaseDataFieldKey.ToUpperInvariant();
            string filter = GetFilter(keyUpper, e.Row);
            if (!string.IsNullOrEmpty(filter))
            {
                e.Filter = filter;
            }
        }
        #endregion

        #region DataChanged
        /// <summary>
        /// 界面数据变化
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            //更新共通费用的合计字段
            if (e.Field.Key.ToUpperInvariant() == "FEXPAMOUNT" || e.Field.Key.ToUpperInvariant() == "FMATEXPAMOUNT")
            {
                // Editing an amount in either grid recalculates both header totals.
                SetHeadAmountByEntry();
            }
            else if (_CalDetailFlag == "0" && e.Field.Key.ToUpperInvariant() == "FMATERIALAMOUNT") // 按分厂/整个单据按汇总计算材料费用
            {
                // In summary mode, typing a header material amount replaces the whole material
                // grid with a single row holding the default material expense id. For example,
                // entering 500 leaves one row (default id, 500), and earlier rows are dropped.
                decimal materialAmount = Convert.ToDecimal(View.Model.GetValue("FMaterialAmount"));
                // 匹配专门的材料费用项目
                Model.DeleteEntryData("FMatEntity");
                View.Model.BeginIniti();
                View.Model.CreateNewEntryRow("FMatEntity");
                View.Model.SetValue("FMatExpNumber", MaterialCostExpenseId, 0);
                View.Model.SetValue("FMatExpAmount", materialAmount, 0);
                View.Model.EndIniti();
                this.View.UpdateView("FMatEntity");
            }
        }
        #endregion

        #region AfterDeleteRow
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Deleting a row from either grid changes the totals, so the header is summed again.
            SetHeadAmountByEntry();
        }
        #endregion

        #region 界面金额字段处理
        /// <summary>
        /// 根据分录信息，更新表头的合计金额
        /// </summary>
        private void SetHeadAmountByEntry()
        {
            // The sums run over GetExpenseData dictionaries, so a repeated expense id counts only
            // once and rows without an id or an amount are left out. For example, rows (A,100),
            // (A,50), (B,30) give 130.
            decimal processCost = 0;
            decimal materialCost = 0;
            var matEntityDic = GetExpenseData("FMatEntity", "FMatExpNumber", "FMatExpAmount");//材料费用项
            var processEntityDic = GetExpenseData("FExpEntity", "FEXPENSEID", "FEXPAmount");//加工费用项
            materialCost = matEntityDic.Sum(p => p.Value);
            processCost = processEntityDic.Sum(p => p.Value);

            this.SetHeadAmount(processCost, materialCost);
        }

        /// <summary>
        /// 设置表头的材料费和加工费
        /// </summary>
        private void SetHeadAmount(decimal processCost, decimal materialCost)
        {
            this.View.Model.SetValue("FMaterialAmount", materialCost);
            this.View.Model.SetValue("FFeeAmount", processCost);
            // After writing the header, dependent fields are refreshed through the update service.
            InvokeAmountUpdate();
        }

        private void InvokeAmountUpdate()
        {
            // The order is fee, then material, then the FAmount total.
            View.InvokeFieldUpdateService("FFeeAmount", 0);
            View.InvokeFieldUpdateService("FMaterialAmount", 0);
            View.InvokeFieldUpdateService("FAmount", 0);
        }
        #endregion

        #region 工具类
        /// <summary>
        /// 获取费用项目界面的过滤条件
        /// </summary>
        /// <param name="keyUpper"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetFilter(string keyUpper, int row)
        {
            // Builds the expense item filter from the ids that CommonBusinessUtils collects for
            // the given row. Any key other than the two cases returns an empty string. AppendLine
            // adds a trailing newline to the filter text.
            StringBuilder sbFilter = new StringBuilder();
            switch (keyUpper)
            {
                case "FEXPENSEID":
                    List<long> excludeEItemIds = CommonBusinessUtils.GetSelectedExpItemId(View, row, "FExpEntity", "EXPENSEID");
                    sbFilter.AppendLine(CommonBusinessUtils.GetExpenseItemFilter(excludeEItemIds));
                    break;
                case "FMATEXPNUMBER":
                    List<long> excludeMatEItemIds = CommonBusinessUtils.GetSelectedExpItemId(View, row,
                        "FMatEntity", "FMatExpNumber");
                    sbFilter.AppendLine(CommonBusinessUtils.GetExpenseItemFilter(excludeMatEItemIds));
                    break;
            }
            return sbFilter.ToString();
        }

        /// <summary>
        /// 返回费用数据
        /// </summary>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private Dictionary<long, decimal> GetExpenseData(string entityKey, string expenseIdKey, string expAmountKey)
        {
            // Rows with a null id or a null amount are skipped, and a repeated id keeps the first
            // row's amount. An empty grid returns an empty dictionary.
            Dictionary<long, decimal> result = new Dictionary<long, decimal>();

            int rowCount = View.Model.GetEntryRowCount(entityKey);
            if (rowCount == 0) return result;
            for (int row = 0; row < rowCount; row++)
            {
                object expenseId = View.Model.GetValue(expenseIdKey, row);
                object expenseAmount = Model.GetValue(expAmountKey, row);
                if (expenseId != null && expenseAmount != null)
                {
                    // The id field holds a base-data object, and its "Id" property is the expense
                    // item id.
                    long expenseItemId = Convert.ToInt64((expenseId as DynamicObject)["Id"]);
                    decimal expenseAmt = Convert.ToDecimal(expenseAmount);
                    if (!result.ContainsKey(expenseItemId))
                    {
                        result.Add(expenseItemId, expenseAmt);
                    }
                }
            }
            return result;
        }

        private Dictionary<long, Tuple<decimal, string, string>> GetProcessExpenseData()
        {
            Dictionary<long, Tuple<decimal, string, string>> result =
                new Dictionary<long, Tuple<decimal, string, string>>();

            int rowCount = View.Model.GetEntryRowCount("FExpEntity");
            if (rowCount == 0) return result;
            for (int row = 0; row < rowCount; row++)
            {
                object expenseId = View.Model.GetValue("FEXPENSEID", row);
                object expenseAmount = Model.GetValue("FEXPAmount", row);
                if (expenseId != null && expenseAmount != null)
                {
                    long expenseItemId = Convert.ToInt64((expenseId as DynamicObject)["Id"]);
                    decimal expenseAmt = Convert.ToDecimal(expenseAmount);
                    // A repeated expense id is skipped here as it is in GetExpenseData, so the
                    // first row wins. The two string parts of the tuple are always empty.
                    if (!result.ContainsKey(expenseItemId))
                    {
                        result.Add(expenseItemId, new Tuple<decimal, string, string>(expenseAmt, "", ""));
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// 返回信息给调用界面
        /// </summary>
        private bool ReturnData()
        {
            // If validation fails, nothing is returned and the caller keeps the form open.
            if (!CheckEntryData())
            {
                return false;
            }
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            Dictionary<long, Tuple<decimal, string, string>> processCostList = new Dictionary<long, Tuple<decimal, string, string>>();

            var matEntityDic = this.GetExpenseData("FMatEntity", "FMatExpNumber", "FMatExpAmount");
            var processEntityDic = GetExpenseData("FExpEntity", "FEXPENSEID", "FEXPAmount");

            // processCostList is created empty just above, so the constructor always gets an empty
            // expense dictionary and zeros. The real amounts are assigned through the two list
            // properties next.
            OutSrcInStockCalObject currentSetData = new OutSrcInStockCalObject(0, "STK_InStock", processCostList.Count > 0 ? processCostList : new Dictionary<long, Tuple<decimal, string, string>>(), 0, 0, 0, 0, 0);
            currentSetData.ProcessAmountList = processEntityDic;
            currentSetData.MaterialAmountList = matEntityDic;
            // The copy is taken after both lists are assigned, so it starts from the same amounts.
            OutSrcInStockCalObject updateSameMatZeroCostData = GetUpdateSameMatZeroCostObject(currentSetData);


            dicData.Add("DetailData", currentSetData); //带出具体的金额
            dicData.Add("UpdateData", updateSameMatZeroCostData); //带出具体的金额
            // FUpdateAll is read from the header, with "0" as the default.
            dicData.Add("FUpdateAll", Model.GetValue<string>("FUpdateAll", 0, "0"));

            // Returning true makes ButtonClick leave e.Cancel false.
            this.View.ReturnToParentWindow(dicData);
            this.View.Close();
            return true;
        }


        private OutSrcInStockCalObject GetUpdateSameMatZeroCostObject(OutSrcInStockCalObject srcSetData)
        {
            // Copies the returned data. When cost initialization is on, ExpenseAmount is also
            // filled from the processing grid as tuples with two empty strings.
            OutSrcInStockCalObject setData = ObjectUtils.CreateCopy(srcSetData) as OutSrcInStockCalObject;
            if (_cbInited)
            {
                //往set里面写入加工费
                Dictionary<long, Tuple<decimal, string, string>> processCostList = GetProcessExpenseData();
                setData.ExpenseAmount = processCostList;
            }
            return setData;
        }

        private bool CheckEntryData()
        {
            bool result = true;
            // The check applies only in detail mode ("1"). Any other flag value passes at once.
            if (this._CalDetailFlag != "1")//非明细核算，不检查费用项目不能为0
            {
                return result;
            }
            //费用不能为0
            int rowCount = View.Model.GetEntryRowCount("FExpEntity");
            if (rowCount == 0) return true;
            // Stops at the first row whose amount is 0 and shows one message. Rows missing an id
            // or an amount are not checked, and an empty grid passes.
            for (int row = 0; row < rowCount; row++)
            {
                object expenseId = View.Model.GetValue("FEXPENSEID", row);
                object expenseAmount = Model.GetValue("FEXPAmount", row);
                decimal expenseAmt = 0;
                if (expenseId != null && expenseAmount != null)
                {
                    expenseAmt = Convert.ToDecimal(expenseAmount);
                    if (expenseAmt == 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("费用项目金额不能为0，请修改！", "003043000010962", SubSystemType.FIN,
                            new object[0]));
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
