/*
 * Provides the shared edit-form behaviour for receipt bills and payment bills, and picks the
 * receipt or payment variant by comparing FormId with "AR_RECEIVEBILL" or "AP_PAYBILL".
 * GenerateDataChangedActions adds handlers to the base class's dictionaries: BeforeChanges for
 * checks that can cancel an edit, DataChangesWo for follow-up actions, and F7Selects for lookup
 * filters. The binding events run in order: BeforeBindData fills bill info, hides the order entry
 * and sets the settlement currency, and AfterBindData shows or hides the note entry and recomputes
 * available balances. Note rows load their note freshly through GetBillDynamicObject, and each
 * used amount is capped by that note's remaining balance. RecordsSalesPurOrderInfo maps a detail
 * row index to an order ID and prepayment ceiling, which derived classes fill and
 * CheckPreRecAmount reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>
    /// 收款单、付款单维护通用抽象插件
    /// </summary>
    [Description("收款单、付款单维护通用抽象插件")]
    public abstract class AbstractRecPayEdit : AbstractRecPayRefundEdit
    {
        #region 收款单、付款单维护通用抽象插件

        /// <summary>
        /// 订单Id
        /// </summary>
        public string SalesPurFormId
        {
            // A payment bill maps to the purchase order form; every other form id, including the
            // receipt bill, maps to the sales order form.
            get
            {
                return FormId.EqualsIgnoreCase("AP_PAYBILL") ? "PUR_PurchaseOrder" : "SAL_SaleOrder";
            }

            // The setter is empty, so any assignment is discarded and the value is always derived
            // from FormId.
            private set { }
        }

        /// <summary>
        /// 上游单据需要传递的ID
        /// </summary>
        public long LBillID
        {
            // SetBillID reads this to prefill the note on the first note row; zero means nothing
            // is prefilled.
            get;
            set;
        }

        /// <summary>
        /// 预收/预付需要传递的外币金额
        /// </summary>
        public decimal DParAmountFor
        {
            // SetParAmtForAndPayAmtFor writes nothing when this is zero.
            get;
            set;
        }

        /// <summary>
        /// 上游单据需要传递的单据类型
        /// </summary>
        public string SBillType
        {
            // SetSettleType compares this with the integer values of CNBillType written as
            // strings, so it must hold the numeric code, e.g. "2", and not an enum name.
            get;
            set;
        }

        /// <summary>
        /// Field keys written directly through Model.SetValue by the private helpers, and by
        /// DataChanged for the settlement type.
        /// </summary>
        private const string FSETTLETYPEID = "FSettleTypeID";

        private const string FBILLTYPE = "FBillType";

        private const string FBILLID = "FBillID";

        private const string FUSEDAMOUNTFOR = "FUSEDAMOUNTFOR";

        private const string FPAYTOTALAMOUNTFOR = "FPAYTOTALAMOUNTFOR";

        private const string FPARAMOUNTFOR = "FPARAMOUNTFOR";

        private const string FRECTOTALAMOUNTFOR = "FRECTOTALAMOUNTFOR";

        /// <summary>
        /// 付款单付款明细
        /// </summary>
        private const string FBILLPAYABLEENTRY = "FBILLPAYABLEENTRY";

        /// <summary>
        /// 收款单收款明细
        /// </summary>
        private const string FBILLRECEIVABLEENTRY = "FBILLRECEIVABLEENTRY";

        /// <summary>
        /// 记录销售订单或非获取订单的ID以及当记的预收付款金额
        /// </summary>
        protected internal Dictionary<int, SalesPurOrderInfo> RecordsSalesPurOrderInfo = new Dictionary<int, SalesPurOrderInfo>();

        /// <summary>
        /// 记录销售订单或非获取订单的ID以及当记的预收付款金额
        /// </summary>
        protected internal class SalesPurOrderInfo
        {
            /// <summary>
            /// 销售订单ID
            /// </summary>
            public long SalesPurOrderID { get; set; }

            /// <summary>
            /// 预收付款金额
            /// </summary>
            public decimal PreAmount { get; set; }

            /// <summary>
            /// Both start at zero, and CheckPreRecAmount treats an order ID of zero or less as "no
            /// order recorded" and skips its check.
            /// </summary>
            public SalesPurOrderInfo()
            {
                SalesPurOrderID = 0;
                PreAmount = 0;
            }
        }

        #region 通用表单事件

        /// <summary>
        /// 创建新数据后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // The organization hook runs before the base handler, so anything it sets on the model
            // is already present when base processing of the new data happens.
            SetMainOrgID();
            base.AfterCreateNewData(e);
        }

        /// <summary>
        /// 设置元数据
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Base setup runs first, so the field lookup below sees the completed business info.
            base.OnSetBusinessInfo(e);
            // 获取单据ID字段，设置其引用的元数据
            var abstractField = View.BusinessInfo.GetField("FBillId") as BaseDataField;
            // FBillId must be a base data field with a lookup form, because its referenced form's
            // metadata is loaded by that form id.
            FormMetadata busiMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, abstractField.LookUpObject.FormId, true);
            // The referenced object type becomes the full type of the looked-up form instead of
            // the field's default reference type.
            abstractField.RefFormDynamicObjectType = busiMetadata.BusinessInfo.GetDynamicObjectType();
            // Asks again for the bill's dynamic type with true, so the type is rebuilt to include
            // the changed reference type.
            View.BusinessInfo.GetDynamicObjectType(true);
        }

        /// <summary>
        /// 更新表单模型之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            // Base binding runs first, then the derived hook SetBillInfos, then the entry hiding
            // and the new-bill currency handling.
            base.BeforeBindData(e);

            // 设置收款单、付款单相关单据信息
            SetBillInfos();

            // Only the order entry that matches the form is hidden; other form ids leave both
            // visible.
            HideBillChildEntry();

            DealWithBeforeBindData();
        }

        /// <summary>
        /// 根据数据更新界面后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Shows or hides the note entry from the current settlement rows, and for a new bill
            // with note settlement ensures one empty note row.
            ControlTabBillPage(false);

            // Runs after binding, so the loaded note rows exist before available balances are
            // recomputed.
            ReCalParLeftAmount();
        }

        /// <summary>
        /// 数据改变
        /// </summary>
        /// <param name="e">行号和当前值</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only a settlement type change defaults the account, passing the cash account and
            // account field keys to the base helper.
            if (((AbstractElement)e.Field).Key.EqualsIgnoreCase(FSETTLETYPEID))
            {
                // 结算账户
                SetDefAccount(e.Row, "FCASHACCOUNT", "FACCOUNTID");
            }
        }
        #endregion

        #region 通用事件

        /// <summary>
        /// 生成表单值更新前事件
        /// </summary>
        public override void GenerateDataChangedActions()
        {
            // 基类的初始化
            base.GenerateDataChangedActions();

            // Edits to a note row's used amount are checked against returned notes and the
            // available balance before they are accepted.
            BeforeChanges.Add(BillRecPayBillInfo.FUSEDAMOUNTFOR.ToUpperInvariant(), CheckCurrentUsedAmountMoreCanUsedAmount);

            // 收/付款类别不为空的时候校验
            if (!BillMainDetailInfo.FRECPAYITEMTYPE.IsNullOrEmptyOrWhiteSpace())
            {
                // Registered only when the derived metadata defines a receipt/payment item type
                // field.
                BeforeChanges.Add(BillMainDetailInfo.FRECPAYITEMTYPE.ToUpperInvariant(), CheckPreRecPayItemType);
            }
            // The ContainsKey guard stops Dictionary.Add from throwing when the base class has
            // already registered a business-amount check.
            if (!BillMainDetailInfo.FBUSINESSAMOUNT.IsNullOrEmptyOrWhiteSpace() && !BeforeChanges.ContainsKey(BillMainDetailInfo.FBUSINESSAMOUNT.ToUpperInvariant()))
            {
                // 业务金额 校验 预收预付情况下判断超系统参数允许超单或合同预收/预付金额（系统保存和审核时判断）
                BeforeChanges.Add(BillMainDetailInfo.FBUSINESSAMOUNT.ToUpperInvariant(), CheckPreRecAmount);
            }

            // After a note is chosen on a row, that row's available and used amounts are filled.
            DataChangesWo.Add(BillRecPayBillInfo.FBILLID.ToUpperInvariant(), SetUsedAmountValue);

            // The filter comes from the virtual GetBillFilter, which adds no condition by default.
            F7Selects.Add(BillRecPayBillInfo.FBILLID.ToUpperInvariant(), GetBillFilter);

            // 引用预收款单明细的F7字段
            if (!BillRecPayBillInfo.FBILLRECID.IsNullOrEmptyOrWhiteSpace())
            {
                F7Selects.Add(BillRecPayBillInfo.FBILLRECID.ToUpperInvariant(), GetFilterBillRec);
            }
            // The settlement type filter passes through unchanged unless a derived class overrides
            // GetSettleTypeFilter.
            F7Selects.Add(BillMainDetailInfo.FSETTLETYPEID.ToUpperInvariant(), GetSettleTypeFilter);
        }

        /// <summary>
        /// 付款明细分录-结算方式改变后控制账号设置页签隐藏和显示
        /// 记会计账
        /// </summary>
        /// <param name="row"></param>
        public override void UpdatedBySettleTypeChanged(int row)
        {
            // A settlement type change in a detail row can add or remove note settlement, so the
            // note entry is re-evaluated with true.
            ControlTabBillPage(true);
        }

        #endregion

        #region 推式生单传递

        /// <summary>
        /// 设置销售组织的币种
        /// 由于采用传递产生的对方库存组织预收付款业务单的币种不能根据往来单位带出来
        /// 因此传递的情况下不能为通过往来单位带出币种
        /// </summary>
        public override void SetCurrencyByContactUnit()
        {
            // When note rows exist, the currency is kept instead of being taken from the contact
            // unit.
            DynamicObjectCollection entryRows = this.View.Model.DataObject[this.BillRecPayBillInfo.BILLENTRYPROPERTY] as DynamicObjectCollection;
            if ((entryRows != null) && (entryRows.Count > 0))
            {
                // Any referenced note makes the sum positive: rows with BILLID_Id 0 and 105 sum to
                // 105, so the method returns without calling base. A null id converts to 0.
                if (entryRows.Sum(p => Convert.ToInt64(p["BILLID_Id"])) > 0)
                {
                    return;
                }
            }
            base.SetCurrencyByContactUnit();
        }

        /// <summary>
        /// 打开预销售单/非获取订单单列表
        /// </summary>
        /// <param name="row"></param>
        public virtual void OpenPreSalesPurOrderList(int row)
        {
            // A settlement organization is required before orders can be listed.
            if (this.View.Model.GetBaseDataID(BillHeadInfo.FSETTLEORGID) <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先录入结算组织的内容！", "003192000009318", SubSystemType.FIN), "");
                return;
            }
            // 设置拆分单据F7不显示明细行数=0
            BaseFunction.UnDisplayDetailToF8(this.Context, "SAL_SaleOrder");
            // Opens a lookup list of the order form from SalesPurFormId, with organization
            // isolation off and approved and used documents shown.
            ListShowParameter parameter = new ListShowParameter();
            parameter.IsIsolationOrg = false;
            parameter.FormId = this.SalesPurFormId;
            parameter.MultiSelect = false;
            parameter.IsShowApproved = true;//显示已审核的单据
            parameter.IsShowUsed = true;//选择数据列表中显示已使用的单据
            parameter.IsLookUp = true;//sql语句末尾加with（nolock）
            // Sales orders allow several selections; purchase orders stay single-select.
            if (SalesPurFormId.EqualsIgnoreCase("SAL_SaleOrder"))
            {
                parameter.MultiSelect = true;
            }
            parameter.PageId = Guid.NewGuid().ToString();
            parameter.ParentPageId = this.View.PageId;
            parameter.ListType = 2;
            // Appends the derived filter, which is empty by default, to the list's existing
            // filter.
            parameter.ListFilterParameter.Filter += GetFilterSalesPurOredr();

            // The closure captures row, so the callback knows which detail row started the
            // selection.
            this.View.ShowForm(parameter, new Action<FormResult>(r =>
            {
                SelectSalesPurOrderCallBack(r, row);
            }));
        }

        /// <summary>
        /// 获取过滤条件
        /// </summary>
        /// <returns></returns>
        public virtual string GetFilterSalesPurOredr()
        {
            // No extra condition by default; derived classes supply the order filter.
            return string.Empty;
        }

        /// <summary>
        /// 销售/采购订单点击窗体返回值
        /// </summary>
        /// <param name="result">返回值</param>
        /// <param name="row">行</param>
        public virtual void SelectSalesPurOrderCallBack(FormResult result, int row)
        {

        }

        /// <summary>
        /// 记录预销售订单或者非获取订单的ID和预收付金额
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="id">订单ID</param>
        /// <param name="amount">预收付款金额</param>
        protected virtual void RecordSalesPurOrderInfo(int row, long id, decimal amount)
        {
            // Works as an upsert by row: choosing an order again on the same row overwrites its ID
            // and amount instead of adding an entry.
            if (RecordsSalesPurOrderInfo.ContainsKey(row))
            {
                RecordsSalesPurOrderInfo[row].SalesPurOrderID = id;
                RecordsSalesPurOrderInfo[row].PreAmount = amount;
            }
            else
            {
                SalesPurOrderInfo a = new SalesPurOrderInfo();
                a.SalesPurOrderID = id;
                a.PreAmount = amount;
                RecordsSalesPurOrderInfo.Add(row, a);
            }
        }

        /// <summary>
        /// 获取有关联的收款单名下关联的订单的金额和
        /// </summary>
        /// <param name="pursalesOrderId"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        protected virtual decimal GetAlreadyRelateAmount(long pursalesOrderId, int row)
        {
            // Returns zero by default, meaning no amount is counted as already linked.
            return 0.0M;
        }

        #endregion

        #region 推式校验
        /// <summary>
        /// 检查收付款类型
        /// </summary>
        /// <param name="e">行号和当前值</param>
        public virtual void CheckPreRecPayItemType(BeforeUpdateValueEventArgs e)
        {

        }

        /// <summary>
        /// 校验当前的预收付金额是不是大于订单上的预收
        /// </summary>
        /// <param name="e"></param>
        public override void CheckPreRecAmount(BeforeUpdateValueEventArgs e)
        {
            // Checks only rows with a recorded order ID above zero; any other row accepts the
            // amount.
            if (!RecordsSalesPurOrderInfo.ContainsKey(e.Row) || RecordsSalesPurOrderInfo[e.Row] == null || RecordsSalesPurOrderInfo[e.Row].SalesPurOrderID <= 0)
            {
                return;
            }
            // The row's order ID field must also hold a positive value, otherwise nothing is
            // checked.
            object s = this.View.Model.GetValue(this.BillMainDetailInfo.FSALESPURORDERID, e.Row);
            if (s == null || Convert.ToInt64(s) <= 0)
            {
                return;
            }

            // Only receipt bills consult this system parameter, read at organization 0.
            if (this.FormId.EqualsIgnoreCase("AR_RECEIVEBILL"))
            {
                // When FAllowOverAmount is true and the row has no material, the ceiling check is
                // skipped.
                object v = Kingdee.BOS.Contracts.ServiceFactory.GetSystemParameterService(this.Context).GetParamter(this.Context, 0, 0, "CN_SystemParameter", "FAllowOverAmount", 0);
                if (!v.IsNullOrEmptyOrWhiteSpace() && Convert.ToBoolean(v))
                {
                    if (this.View.Model.GetBaseDataID("FMATERIALID", e.Row) == 0)
                    {
                        return;
                    }
                }
            }

            string strMsg = string.Empty;
            // 应付金额超系统参数“是否允许预付超订单业务金额”的最大浮动范围，系统不允许保存
            if (this.FormId.EqualsIgnoreCase("AP_PAYBILL"))
            {
                strMsg = ResManager.LoadKDString("应付金额的值不可以大于引用订单的预付款金额！", "003192000009319", SubSystemType.FIN);
            }
            else
            {
                strMsg = ResManager.LoadKDString("应收金额的值不可以大于引用订单的预收款金额！", "003192000009320", SubSystemType.FIN);
            }

            // An empty value passes. Example: PreAmount 1000 and an entered 1200 show the message
            // and cancel the edit.
            if ((!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value)) &&
                (Convert.ToDecimal(e.Value) > RecordsSalesPurOrderInfo[e.Row].PreAmount))
            {
                this.View.ShowMessage(strMsg);
                e.Cancel = true;
                // Redraws the business amount so the form shows the value that remains after the
                // cancelled edit.
                this.View.UpdateView(BillMainDetailInfo.FBUSINESSAMOUNT);
            }
        }

        /// <summary>
        /// 校验票据是否退票
        /// </summary>
        /// <param name="row"></param>
        public virtual bool CheckBillIsReturnedBill(int row)
        {
            bool result = false;
            // A row without a note is never treated as returned.
            long l = this.View.Model.GetBaseDataID(BillRecPayBillInfo.FBILLID, row);
            if (l <= 0)
            {
                return result;
            }
            // Reloads the note from storage and compares its SETTLESTATUS text with the
            // returned-note enum value as a string.
            DynamicObject o = this.GetBillDynamicObject(l);
            // 退票状态
            if (o["SETTLESTATUS"].ToString().Equals(BillRecPayBillInfo.ReturnBillEnumValue.ToString()))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 校验当前的占用金额大于可用金额
        /// </summary>
        /// <param name="e"></param>
        public virtual void CheckCurrentUsedAmountMoreCanUsedAmount(BeforeUpdateValueEventArgs e)
        {
            // A returned note blocks every change to the used amount, whatever the value.
            if (CheckBillIsReturnedBill(e.Row))
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前的票据已经退票，不能修改当前占用金额！", "003192000009321", SubSystemType.FIN));
                e.Cancel = true;
                return;
            }

            // 获取值
            decimal v = Convert.ToDecimal(e.Value);
            decimal b = Convert.ToDecimal(this.View.Model.GetValue(BillRecPayBillInfo.FPARLEFTAMOUNTFOR, e.Row));

            // Example: an available balance of 500 and an entry of 600 cancel the edit and redraw
            // the used amount.
            if (v > b)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前占用金额不能大于可用余额！", "003192000009322", SubSystemType.FIN));
                e.Cancel = true;
                View.UpdateView(BillRecPayBillInfo.FUSEDAMOUNTFOR, e.Row);
            }
        }
        #endregion

        #region 推式变化后事件


        /// <summary>
        /// 页签和表体的变化
        /// </summary>
        public virtual void ControlTabBillPage(bool flag = true)
        {
            // 是否存在票据结算方式
            bool result = IsExistBillSettleType();

            // The note entry's container tab is shown or hidden as a whole.
            string s = View.GetControl(BillRecPayBillInfo.FBILLENTRY).ControlAppearance.Container;
            View.GetControl(s).Visible = result;
            // 不存在票据结算方式时，清空单据分录并隐藏
            if (!result)
            {
                // Without note settlement, FBILLID is cleared and all note entry rows are deleted,
                // which drops any used amounts on them.
                this.Model.SetValue(BillRecPayBillInfo.FBILLID, null);
                this.Model.DeleteEntryData(BillRecPayBillInfo.FBILLENTRY);
            }
            else if (View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                int rc = this.View.Model.GetEntryRowCount(BillRecPayBillInfo.FBILLENTRY);
                if (rc == 0)
                {
                    this.Model.CreateNewEntryRow(BillRecPayBillInfo.FBILLENTRY);
                }
            }

            // The entry is enabled only when note settlement exists, then redrawn, and the
            // container key and result go to the base helper.
            View.GetControl(BillRecPayBillInfo.FBILLENTRY).Enabled = result;
            View.UpdateView(BillRecPayBillInfo.FBILLENTRY);
            SetH5TabPandVisble(s, result);
        }

        /// <summary>
        /// 重新计算单据的可用金额
        /// </summary>
        public virtual void ReCalParLeftAmount()
        {
            bool b = false;
            // Only bills loaded from the database are recomputed; new bills keep the values from
            // SetUsedAmountValue.
            if (!this.View.Model.DataObject.DataEntityState.FromDatabase)
            {
                return;
            }

            // 作废状态下
            if (this.View.Model.DataObject["CancelStatus"].ToString().Equals(CancelStatus.Canceled.ToString()))
            {
                b = true;
            }
            Entity entity = this.View.BusinessInfo.GetEntity(BillRecPayBillInfo.FBILLENTRY);
            DynamicObjectCollection entitys = this.View.Model.GetEntityDataObject(entity);
            if (entitys == null || entitys.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < entitys.Count; i++)
            {
                // Rows without a note are skipped; the loop index doubles as the row index for
                // GetValue and SetValue.
                if ((entitys[i] != null) && (entitys[i]["BILLID"] != null))
                {
                    DynamicObject o = GetBillDynamicObject(entitys[i]["BILLID_ID"]);
                    decimal a = Convert.ToDecimal(this.View.Model.GetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, i));
                    // The note's stored remaining balance already excludes this bill's usage, so a
                    // live bill adds the row's used amount back. Example: remaining 300 plus used
                    // 200 makes 500 available.
                    decimal c = b ? Convert.ToDecimal(o["PARLEFTAMOUNTFOR"]) : Convert.ToDecimal(o["PARLEFTAMOUNTFOR"]) + a;
                    this.View.Model.SetValue(BillRecPayBillInfo.FPARLEFTAMOUNTFOR, c, i); ;
                }
            }
        }


        /// <summary>
        /// 设置占用金额
        /// </summary>
        /// <param name="row"></param>
        public virtual void SetUsedAmountValue(int row)
        {
            // Returns when the row's note is cleared, leaving its amounts unchanged.
            DynamicObject billObject = this.View.Model.GetValue(BillRecPayBillInfo.FBILLID, row) as DynamicObject;
            if (billObject == null)
            {
                return;
            }
            // Reloads the note by id, so the balance below reflects stored data and not the lookup
            // copy.
            billObject = this.GetBillDynamicObject(billObject["id"]);

            decimal c = Convert.ToDecimal(billObject["PARLEFTAMOUNTFOR"]);
            // 可用金额改成取单据的占用余额
            this.View.Model.SetValue(BillRecPayBillInfo.FPARLEFTAMOUNTFOR, c, row);
            // Zeroing this row first keeps it out of GetUsedTotalAmount, so only the other rows
            // count.
            this.View.Model.SetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, 0, row);
            decimal realcount = this.GetRealRecAmountWithBillBiz();
            decimal usedtotalcount = this.GetUsedTotalAmount();
            // With no note-type settlement amount, the used amount is the whole available balance.
            if (realcount != 0)
            {
                // When the other rows already exceed the settlement total, this row stays at zero.
                if (usedtotalcount > realcount)
                {
                    return;
                }
                // Otherwise takes the smaller of the balance and what is left. Example: total
                // 1000, others 300 and balance 500 give 500; with a balance of 900 it gives 700.
                if (realcount - usedtotalcount > c)
                {
                    this.View.Model.SetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, c, row);
                    return;
                }
                else
                {
                    this.View.Model.SetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, realcount - usedtotalcount, row);
                    return;
                }
            }
            else
            {
                this.View.Model.SetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, c, row);
            }
        }

        #endregion

        #region 进入维护界面处理/控制F7的引用条件

        /// <summary>
        /// 返回F7过滤条件
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public virtual string GetBillFilter(string strSource)
        {
            // Adds no lookup condition by default.
            string strFilter = string.Empty;

            return strFilter;
        }

        /// <summary>
        /// 返回F7过滤条件
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public virtual string GetFilterBillRec(string strSource)
        {
            // Adds no lookup condition by default.
            string strFilter = string.Empty;

            return strFilter;
        }

        /// <summary>
        /// 控制结算方式类型
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public virtual string GetSettleTypeFilter(string strSource)
        {
            // Returns the incoming filter unchanged.
            return strSource;
        }

        #endregion

        #region 内部方法

        /// <summary>
        /// 设置结算方式默认值
        /// </summary>
        private void SetSettleType()
        {
            // 退款单或者退票单不是占用退和物料款的时候给结算方式赋值
            // 2:退款 1:退票 7:占用退 6:物料
            if (this.SBillType == ((int)CNBillType.Refund).ToString())
            {
                // A refund source gets the material-payment settlement type and a returned-note
                // source gets occupy-back; any other SBillType leaves the field unchanged.
                this.View.Model.SetValue(AbstractRecPayEdit.FSETTLETYPEID, (long)CNSettleType.MATERIALPAY);
            }
            else if (this.SBillType == ((int)CNBillType.ReturnBill).ToString())
            {
                this.View.Model.SetValue(AbstractRecPayEdit.FSETTLETYPEID, (long)CNSettleType.OCCUPYBACK);
            }
        }

        /// <summary>
        /// 设置占用金额和收/付款金额
        /// </summary>
        private void SetParAmtForAndPayAmtFor()
        {
            // A non-zero amount fills the first row's used amount and the header total: the
            // payment total on payment bills, the receipt total on every other form.
            if (DParAmountFor != 0.0M)
            {
                this.View.Model.SetValue(AbstractRecPayEdit.FUSEDAMOUNTFOR, this.DParAmountFor, 0);

                if (this.FormId == "AP_PAYBILL")
                {
                    this.View.Model.SetValue(AbstractRecPayEdit.FPAYTOTALAMOUNTFOR, this.DParAmountFor, 0);
                }
                else
                {
                    this.View.Model.SetValue(AbstractRecPayEdit.FRECTOTALAMOUNTFOR, this.DParAmountFor, 0);
                }
            }
        }

        /// <summary>
        /// 设置主组织ID
        /// </summary>
        protected virtual void SetMainOrgID()
        {

        }

        /// <summary>
        /// 设置收款单、付款单相关单据信息
        /// </summary>
        protected virtual void SetBillInfos()
        {
        }

        /// <summary>
        /// 设置单据ID
        /// </summary>
        /// <param name="e"></param>
        private void SetBillID(CreateNewEntryEventArgs e)
        {
            // Applies only to payable or receivable note entries, and only to the first new row
            // when LBillID is non-zero.
            if (e.Entity.Key == AbstractRecPayEdit.FBILLPAYABLEENTRY ||
                e.Entity.Key == AbstractRecPayEdit.FBILLRECEIVABLEENTRY)
            {
                if (this.LBillID != 0 && e.Row == 0)
                {
                    this.View.Model.SetValue(AbstractRecPayEdit.FBILLID, this.LBillID, 0);
                }
            }
        }

        /// <summary>
        /// 根据单据ID
        /// </summary>
        /// <param name="pkvalue"></param>
        /// <returns></returns>
        private DynamicObject GetBillDynamicObject(object pkvalue)
        {
            // Clears the cached note before loading, so values such as PARLEFTAMOUNTFOR and
            // SETTLESTATUS come from current data.
            CommonServiceHelper.ClearCache(this.Context, this.BillRecPayBillInfo.BillFormId, Convert.ToInt64(pkvalue));
            FormMetadata m = MetaDataServiceHelper.GetFormMetaData(this.Context, this.BillRecPayBillInfo.BillFormId);
            return BusinessDataServiceHelper.LoadSingle(this.Context, pkvalue, m.BusinessInfo.GetDynamicObjectType());
        }

        /// <summary>
        /// 是否存在票据结算方式
        /// </summary>
        /// <returns></returns>
        private bool IsExistBillSettleType()
        {
            // 存在票据结算方式
            bool result = false;

            // With no detail rows the result is false, which hides the note entry.
            Entity entity = this.View.BusinessInfo.GetEntity(BillRecPayBillInfo.FDETAILBILLENTRY);
            DynamicObjectCollection entitys = this.View.Model.GetEntityDataObject(entity);
            if (entitys == null || entitys.Count <= 0)
            {
                return result;
            }
            foreach (var item in entitys)
            {
                // A row counts only if its settlement type has the note TYPE and its ID is not the
                // accounting type; one such row is enough and stops the loop.
                if (item["SETTLETYPEID"] != null)
                {
                    DynamicObject o = item["SETTLETYPEID"] as DynamicObject;
                    // 判断结算方式类型
                    if (o["TYPE"].ToString().Equals(((int)CNSettleTypeEnum.ECD).ToString()))
                    {
                        // 记账方式
                        if (!Convert.ToInt64(o["ID"]).Equals((long)CNSettleType.ACCOUNTING))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取收款单、付款单上票据结算方式的实际结算总额
        /// </summary>
        /// <returns></returns>
        private decimal GetRealRecAmountWithBillBiz()
        {
            // The sum is the cap that SetUsedAmountValue applies to the used amounts of all note
            // rows together.
            decimal dM = 0;

            Entity entity = this.View.BusinessInfo.GetEntity(BillRecPayBillInfo.FDETAILBILLENTRY);
            DynamicObjectCollection entitys = this.View.Model.GetEntityDataObject(entity);
            if (entitys == null || entitys.Count <= 0)
            {
                return dM;
            }

            foreach (var item in entitys)
            {
                if (item["SETTLETYPEID"] != null)
                {
                    DynamicObject o = item["SETTLETYPEID"] as DynamicObject;
                    // 判断结算方式类型
                    if (o["TYPE"].ToString().Equals(((int)CNSettleTypeEnum.ECD).ToString()))
                    {
                        // Adds REALAMOUNTFOR of every note-type row; unlike IsExistBillSettleType,
                        // this sum does not exclude the accounting settlement type.
                        dM += Convert.ToDecimal(item[BillRecPayBillInfo.REALAMOUNTFOR]);
                    }
                }
            }
            return dM;
        }

        /// <summary>
        /// 获取占用总金额
        /// </summary>
        /// <returns></returns>
        private decimal GetUsedTotalAmount()
        {
            decimal r = 0;

            Entity entity = this.View.BusinessInfo.GetEntity(BillRecPayBillInfo.FBILLENTRY);
            DynamicObjectCollection entitys = this.View.Model.GetEntityDataObject(entity);
            if (entitys == null || entitys.Count <= 0)
            {
                return r;
            }

            // Sums every note row's used amount, and a null converts to zero.
            r = entitys.Sum(o => Convert.ToDecimal(o["USEDAMOUNTFOR"]));

            return r;
        }

        /// <summary>
        /// 隐藏指定单据关联分录-A/R 隐藏销售订单分录，A/P隐藏采购订单分录
        /// </summary>
        private void HideBillChildEntry()
        {
            // The comparisons are case-sensitive; other form ids hide no entry.
            if (FormId.Equals("AR_RECEIVEBILL"))
            {
                View.GetControl("FASSSALESORDER").Visible = false;
            }
            else if (FormId.Equals("AP_PAYBILL"))
            {
                View.GetControl("FASSPURCHASEORDER").Visible = false;
            }
        }


        /// <summary>
        /// Applies only when a bill is being added; bills that are opened or viewed are not
        /// changed.
        /// </summary>
        protected virtual void DealWithBeforeBindData()
        {
            if (!View.OpenParameter.Status.Equals(OperationStatus.ADDNEW))
            {
                return;
            }
            // 下推和复制的设置结算币种

            CreateFrom createFrom = View.OpenParameter.CreateFrom;
            // For push-down or copy, the settlement currency is set to the header currency ID; a
            // manually created new bill keeps its value.
            if (createFrom == CreateFrom.CreateFromBill ||
                createFrom == CreateFrom.Copy)
            {
                // 结算币种
                this.View.Model.SetValue(this.BillHeadInfo.FSETTLECUR, this.View.Model.GetBaseDataID(this.BillHeadInfo.FCURRENCYID));
            }
        }
        #endregion

        #endregion
    }
}
