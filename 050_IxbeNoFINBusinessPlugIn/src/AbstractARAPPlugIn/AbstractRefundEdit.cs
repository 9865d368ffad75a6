/*
 * Shared form-event logic for receipt-refund and payment-refund bills keeps three entries in step
 * with the settle types picked in the detail entry: the bill-link entry (FBILLENTRY), the
 * real-receipt entry (BillRealRecFormId) and the refund source-bill entry. GetSettleType reduces
 * the detail rows to one SettleIDType value, and ControlTabBillPage uses it to show, hide, enable,
 * clear or seed those entries; it runs again after a row delete, a settle-type update or a
 * source-entry change. Handlers registered in GenerateDataChangedActions check and fill a
 * bill-link row's used amount. These handlers reload the linked bill through GetBillDynamicObject,
 * which clears that bill's cache before each load. ReCalParLeftAmount recomputes each linked
 * bill's remaining amount when a saved refund is opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>
    /// 收款退款单、付款退款单通用抽象插件
    /// </summary>
    [Description("收款退款单、付款退款单维护通用抽象插件")]
    public abstract class AbstractRefundEdit : AbstractRecPayRefundEdit
    {
        /// <summary>
        /// Runs after the form is filled. The remaining amounts are recomputed first, and then the
        /// inner-account field's visibility is set from the pay and settle organizations.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //单据打开后重算退款金额
            this.ReCalParLeftAmount();
            ControlInnerAccountShow();
        }
        /// <summary>
        /// Only a change to FSETTLETYPEID triggers work here. The inherited SetDefAccount fills
        /// that detail row's default account, given the cash-account key and the account field key.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FSETTLETYPEID"))
            {
                SetDefAccount(e.Row, "FCASHACCOUNT","FACCOUNTID");
            }
        }

        /// <summary>
        /// For the bill lookup, keeps only the selected rows whose FCONTACTUNIT_Id equals the first
        /// row's, so every linked bill shares one contact unit; other lookups are left untouched.
        /// </summary>
        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            base.AfterF7Select(e);

            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FBILLID"))
            {
                var contactUnitIds = e.SelectRows.Select(p => Convert.ToInt64(p.DataRow["FCONTACTUNIT_Id"])).Distinct().ToList();
                // With zero or one distinct contact unit nothing needs removing. Example: units
                // 10, 20, 10, 30 give three distinct ids, so the loop below collects indexes 1 and
                // 3.
                if (contactUnitIds.Count <= 1)
                {
                    return;
                }

                List<int> removeIndex = new List<int>();//记录需要删除的行索引
                long firstBusinessUnitId = Convert.ToInt64(e.SelectRows[0].DataRow["FCONTACTUNIT_Id"]);//第一条记录业务往来单位

                for (int i = 0; i < e.SelectRows.Count; i++)
                {
                    long businessUnitId = Convert.ToInt64(e.SelectRows[i].DataRow["FCONTACTUNIT_Id"]);
                    if (!firstBusinessUnitId.Equals(businessUnitId))
                    {
                        removeIndex.Add(i);
                    }
                }
                //循环结束每次删除一行i的角标会被覆盖，需要处理
                for (int i = removeIndex.Count - 1; i >= 0; i--)
                {
                    // Removing from the highest collected index down keeps the lower indexes
                    // valid. With [1, 3], index 3 goes first and index 1 still points at the row
                    // it named.
                    e.SelectRows.RemoveAt(removeIndex[i]);
                }
            }
        }

        /// <summary>
        /// 当单据的分录出发弹出菜单事件的时候触发。不管表单的编辑界面的值是否被修改，都可以触发该事件。
        /// </summary>
        /// <param name="e"></param>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);

            // Only TBDELETE re-applies the entry layout, because the rows left after a delete may
            // give a different settle type; other toolbar items need nothing extra here.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBDELETE"://删除行
                    ControlTabBillPage();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Registers field handlers, keyed by upper-cased field key, into collections kept by the
        /// base class. BeforeChanges handlers can cancel a new value, DataChangesWo handlers run
        /// after a value is set, and F7Selects handlers supply lookup filters.
        /// </summary>
        public override void GenerateDataChangedActions()
        {
            base.GenerateDataChangedActions();

            //账单关联使用金额修改后动作
            BeforeChanges.Add(BillRecPayBillInfo.FUSEDAMOUNTFOR.ToUpperInvariant(), this.CheckCurrentUsedAmountMoreCanUsedAmount);

            //设置账单关联的账单数据包
            this.DataChangesWo.Add(BillRecPayBillInfo.FBILLID.ToUpperInvariant(), SetUsedAmountValue);

            //账单F7过滤
            F7Selects.Add(BillRecPayBillInfo.FBILLID.ToUpperInvariant(), this.GetBillFilter);

            //收/付款单
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillRecPayBillInfo.FBILLRECID))
            {
                // The receipt/payment bill lookup filter is registered only when FBILLRECID is
                // non-blank. Here GetFilterBillRec adds no condition, so a subclass that needs one
                // overrides it.
                F7Selects.Add(BillRecPayBillInfo.FBILLRECID.ToUpperInvariant(), this.GetFilterBillRec);
            }
        }

        /// <summary>
        /// The inner-account field compares the pay org with the settle org, so its visibility is
        /// checked again after the settle org changes.
        /// </summary>
        protected override void UpdatedAfterSettleOrgChanged()
        {
            base.UpdatedAfterSettleOrgChanged();
            ControlInnerAccountShow();
        }

        /// <summary>
        /// Replaces the base behaviour and ignores row. The layout is rebuilt from all detail rows,
        /// because one row's settle type can change the type of the whole bill.
        /// </summary>
        public override void UpdatedBySettleTypeChanged(int row)
        {
            ControlTabBillPage();
        }

        /// <summary>
        /// The base adjusts the source entry first, and the entry layout is re-applied afterwards
        /// so it matches the current settle types.
        /// </summary>
        public override void ControlSrcEntryBySrcBill()
        {
            base.ControlSrcEntryBySrcBill();
            ControlTabBillPage();
        }


        /// <summary>
        /// Lets the base set the currency from the contact unit only while nothing is linked yet:
        /// no bill-link row and, depending on the form, no linked payment bill (AP_REFUNDBILL) or
        /// receipt bill (AR_REFUNDBILL). Once a bill is linked, the currency is left as it is.
        /// </summary>
        public override void SetCurrencyByContactUnit()
        {
            var entity = View.BusinessInfo.GetEntity(BillRecPayBillInfo.FBILLENTRY);
            var entryRows = View.Model.GetEntityDataObject(entity);
            // Convert.ToInt64 turns a null id into 0, so empty rows add nothing. For example, ids
            // 0, 0, 0 sum to 0 and the check goes on, while any row holding id 55 makes the sum
            // positive and returns.
            long billId = entryRows.Sum(p => Convert.ToInt64(p["BILLID_Id"]));
            if (billId > 0)
            {
                return;
            }
            else
            {
                // The payable-entry check applies only to the payment-refund form, whose refund
                // entry holds FPAYBILLID.
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_REFUNDBILL"))
                {
                    var payableEntity = View.BusinessInfo.GetEntity("FREFUNDBILLPAYABLEENTRY");
                    var payableRows = View.Model.GetEntityDataObject(payableEntity);
                    long FPayBillId = payableRows.Sum(p => Convert.ToInt64(p["FPAYBILLID_id"]));
                    if (FPayBillId>0)
                    {
                        return;
                    }
                }
                // The receivable-entry check applies only to the receipt-refund form, whose refund
                // entry holds FRECBILLID.
                if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AR_REFUNDBILL"))
                {
                    var receiveEntity = View.BusinessInfo.GetEntity("FREFUNDBILLRECEIVENTRY");
                    var receiveRows = View.Model.GetEntityDataObject(receiveEntity);
                    long FRecBillID = receiveRows.Sum(p => Convert.ToInt64(p["FRECBILLID_ID"]));
                    if (FRecBillID > 0)
                    {
                        return;
                    }
                }
                base.SetCurrencyByContactUnit();
            }
        }

        /// <summary>
        /// 控制是否显示退款单信息
        /// </summary>
        protected virtual void ControlTabBillPage()
        {
            // Without a real-receipt entry key there is nothing to lay out, so the method does
            // nothing at all, not even the view refresh at its end.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillRecPayBillInfo.BillRealRecFormId))
                return;

            // Computed once from the detail rows and used to pick the single case below.
            SettleIDType settleType = GetSettleType();
            // showCtl is the container of the real-receipt entry and hideCtl is the container of
            // the bill-link entry; each case sets the visibility of both, whatever their names
            // suggest.
            string showCtl = View.GetControl(this.BillRecPayBillInfo.BillRealRecFormId).ControlAppearance.Container;
            string hideCtl = View.GetControl(this.BillRecPayBillInfo.FBILLENTRY).ControlAppearance.Container;

            // Filled only in the form-specific branches below, with the refund source-bill entry's
            // container, before it is passed to SetH5TabPandVisble.
            var refundBillTabCtl = string.Empty;
            string entityKey;
            switch (settleType)
            {
                // No recognised settle type, including an empty detail entry. Every linked data is
                // wiped: the bill head field and both entries are cleared, hidden on desktop and
                // H5, and disabled, and the refund source-bill field and entry are cleared and
                // hidden as well.
                case SettleIDType.Origin:
                    {
                        this.Model.DeleteEntryData(BillRecPayBillInfo.BillRealRecFormId);

                        View.Model.SetValue(BillRecPayBillInfo.FBILLID, null);
                        this.Model.DeleteEntryData(BillRecPayBillInfo.FBILLENTRY);

                        View.GetControl(hideCtl).Visible = false;
                        View.GetControl(showCtl).Visible = false;
                        SetH5TabPandVisble(hideCtl, false);
                        SetH5TabPandVisble(showCtl, false);
                        View.GetControl(BillRecPayBillInfo.BillRealRecFormId).Enabled = false;
                        View.GetControl(BillRecPayBillInfo.FBILLENTRY).Enabled = false;
                        if (StringUtils.EqualsIgnoreCase(View.BillBusinessInfo.GetForm().Id, "AR_REFUNDBILL"))
                        {
                            View.Model.SetValue("FRECBILLID", null);
                            this.Model.DeleteEntryData(BillRecPayBillInfo.REFUNDRECBILLENTRY);
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).ControlAppearance.Container;
                            View.GetControl(refundBillTabCtl).Visible = false;
                            View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).Enabled = false;
                        }
                        if (StringUtils.EqualsIgnoreCase(View.BillBusinessInfo.GetForm().Id, "AP_REFUNDBILL"))
                        {
                            View.Model.SetValue("FPAYBILLID", null);
                            this.Model.DeleteEntryData(BillRecPayBillInfo.REFUNDPAYBILLENTRY);
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).ControlAppearance.Container;
                            View.GetControl(refundBillTabCtl).Visible = false;
                            View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).Enabled = false;
                        }
                        SetH5TabPandVisble(refundBillTabCtl, false);
                        break;
                    }
                // Only the refund source-bill entry is used. The payment-refund form uses
                // REFUNDPAYBILLENTRY and any other form uses REFUNDRECBILLENTRY. Unlike the other
                // cases, the hidden bill-link and real-receipt entries are only hidden and
                // disabled, not emptied.
                case SettleIDType.Reserve://转账
                    {
                        if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AP_REFUNDBILL"))
                        {
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).ControlAppearance.Container;
                            entityKey = BillRecPayBillInfo.REFUNDPAYBILLENTRY;
                        }
                        else
                        {
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).ControlAppearance.Container;
                            entityKey = BillRecPayBillInfo.REFUNDRECBILLENTRY;
                        }

                        View.GetControl(hideCtl).Visible = false;
                        View.GetControl(showCtl).Visible = false;
                        View.GetControl(refundBillTabCtl).Visible = true;
                        SetH5TabPandVisble(hideCtl, false);
                        SetH5TabPandVisble(showCtl, false);
                        SetH5TabPandVisble(refundBillTabCtl, true);
                        View.GetControl(BillRecPayBillInfo.BillRealRecFormId).Enabled = false;
                        View.GetControl(BillRecPayBillInfo.FBILLENTRY).Enabled = false;
                        View.GetControl(entityKey).Enabled = true;
                        // A new bill whose source entry is still empty gets one blank row to type
                        // into; opened or existing rows are not touched.
                        if (((DynamicFormOpenParameter)View.OpenParameter).Status == OperationStatus.ADDNEW && View.Model.GetEntryRowCount(entityKey) == 0)
                        {
                            this.Model.CreateNewEntryRow(entityKey);
                        }
                        break;
                    }
                // Reached when GetSettleType OR-combines AccountTransferSettle with
                // BankTransferSettle, that is, when the detail rows hold both kinds. Both the
                // bill-link and the real-receipt entries are shown and enabled, while the refund
                // source-bill data is cleared and hidden.
                case SettleIDType.AccountTransferSettle | SettleIDType.BankTransferSettle://转账和结算
                    {
                        View.GetControl(hideCtl).Visible = true;
                        View.GetControl(showCtl).Visible = true;
                        SetH5TabPandVisble(hideCtl, true);
                        SetH5TabPandVisble(showCtl, true);
                        View.GetControl(BillRecPayBillInfo.BillRealRecFormId).Enabled = true;
                        View.GetControl(BillRecPayBillInfo.FBILLENTRY).Enabled = true;
                        // On a new bill each of the two entries gets one blank row if it is empty,
                        // so both can be filled in at once.
                        if (((DynamicFormOpenParameter)View.OpenParameter).Status == OperationStatus.ADDNEW)
                        {
                            if (View.Model.GetEntryRowCount(BillRecPayBillInfo.BillRealRecFormId) == 0)
                            {
                                this.Model.CreateNewEntryRow(BillRecPayBillInfo.BillRealRecFormId);
                            }
                            if (View.Model.GetEntryRowCount(BillRecPayBillInfo.FBILLENTRY) == 0)
                            {
                                this.Model.CreateNewEntryRow(BillRecPayBillInfo.FBILLENTRY);
                            }
                        }
                        if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AR_REFUNDBILL"))
                        {
                            View.Model.SetValue("FRECBILLID", null);
                            this.Model.DeleteEntryData(BillRecPayBillInfo.REFUNDRECBILLENTRY);
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).ControlAppearance.Container;
                            View.GetControl(refundBillTabCtl).Visible = false;
                            View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).Enabled = false;
                        }
                        if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AP_REFUNDBILL"))
                        {
                            View.Model.SetValue("FPAYBILLID", null);
                            this.Model.DeleteEntryData(BillRecPayBillInfo.REFUNDPAYBILLENTRY);
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).ControlAppearance.Container;
                            View.GetControl(refundBillTabCtl).Visible = false;
                            View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).Enabled = false;
                        }
                        SetH5TabPandVisble(refundBillTabCtl, false);
                        break;
                    }
                // Only BankTransferSettle rows are present, so the bill-link entry is shown and
                // editable, the real-receipt entry is hidden and locked, and the refund
                // source-bill data is cleared.
                case SettleIDType.BankTransferSettle://结算
                    {
                        View.GetControl(hideCtl).Visible = true;
                        View.GetControl(showCtl).Visible = false;
                        SetH5TabPandVisble(hideCtl, true);
                        SetH5TabPandVisble(showCtl, false);
                        View.GetControl(BillRecPayBillInfo.BillRealRecFormId).Enabled = false;
                        View.GetControl(BillRecPayBillInfo.FBILLENTRY).Enabled = true;
                        if (((DynamicFormOpenParameter)View.OpenParameter).Status == OperationStatus.ADDNEW
                            && View.Model.GetEntryRowCount(BillRecPayBillInfo.FBILLENTRY) == 0)
                        {
                            this.Model.CreateNewEntryRow(BillRecPayBillInfo.FBILLENTRY);
                        }
                        if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AR_REFUNDBILL"))
                        {
                            View.Model.SetValue("FRECBILLID", null);
                            this.Model.DeleteEntryData(BillRecPayBillInfo.REFUNDRECBILLENTRY);
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).ControlAppearance.Container;
                            View.GetControl(refundBillTabCtl).Visible = false;
                            View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).Enabled = false;
                        }
                        if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AP_REFUNDBILL"))
                        {
                            View.Model.SetValue("FPAYBILLID", null);
                            this.Model.DeleteEntryData(BillRecPayBillInfo.REFUNDPAYBILLENTRY);
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).ControlAppearance.Container;
                            View.GetControl(refundBillTabCtl).Visible = false;
                            View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).Enabled = false;
                        }
                        SetH5TabPandVisble(refundBillTabCtl, false);
                        break;
                    }
                // Only an AccountTransferSettle row is present, so the real-receipt entry is shown
                // and editable, the bill-link entry is hidden and locked, and the refund
                // source-bill data is cleared.
                case SettleIDType.AccountTransferSettle://转账
                    {
                        View.GetControl(hideCtl).Visible = false;
                        View.GetControl(showCtl).Visible = true;
                        SetH5TabPandVisble(hideCtl, false);
                        SetH5TabPandVisble(showCtl, true);
                        View.GetControl(BillRecPayBillInfo.BillRealRecFormId).Enabled = true;
                        View.GetControl(BillRecPayBillInfo.FBILLENTRY).Enabled = false;
                        if (((DynamicFormOpenParameter)View.OpenParameter).Status == OperationStatus.ADDNEW
                            && View.Model.GetEntryRowCount(BillRecPayBillInfo.BillRealRecFormId) == 0)
                        {
                            this.Model.CreateNewEntryRow(BillRecPayBillInfo.BillRealRecFormId);
                        }
                        if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AP_REFUNDBILL"))
                        {
                            View.Model.SetValue("FPAYBILLID", null);
                            this.Model.DeleteEntryData(BillRecPayBillInfo.REFUNDPAYBILLENTRY);
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).ControlAppearance.Container;
                            View.GetControl(refundBillTabCtl).Visible = false;
                            View.GetControl(BillRecPayBillInfo.REFUNDPAYBILLENTRY).Enabled = false;
                        }
                        if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "AR_REFUNDBILL"))
                        {
                            View.Model.SetValue("FRECBILLID", null);
                            this.Model.DeleteEntryData(BillRecPayBillInfo.REFUNDRECBILLENTRY);
                            refundBillTabCtl = View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).ControlAppearance.Container;
                            View.GetControl(refundBillTabCtl).Visible = false;
                            View.GetControl(BillRecPayBillInfo.REFUNDRECBILLENTRY).Enabled = false;
                        }
                        SetH5TabPandVisble(refundBillTabCtl, false);
                        break;
                    }
                // Any other value leaves visibility, enabling and rows as they were; the two
                // entries below are still refreshed.
                default:
                    break;
            }
            // Redraws both entries so the rows deleted or created and the enabled states changed
            // above show on screen.
            View.UpdateView(BillRecPayBillInfo.BillRealRecFormId);
            View.UpdateView(BillRecPayBillInfo.FBILLENTRY);
        }

        /// <summary>
        /// 校验账单关联，修改后金额是否大于共享余额
        /// </summary>
        public virtual void CheckCurrentUsedAmountMoreCanUsedAmount(BeforeUpdateValueEventArgs e)
        {
            //如果账单已经退票，则账单修改后的金额不能大于账单的已退票金额
            if (CheckBillIsReturnedBill(e.Row))
            {
                // A bill whose settle status marks it as returned cannot have its used amount
                // changed at all, so the value check below is skipped.
                this.View.ShowMessage(ResManager.LoadKDString("当前的票据已经退票，不能修改当前占用金额！", "003192000009321", SubSystemType.FIN), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }

            // The new value is compared with the row's FPARLEFTAMOUNTFOR. Example: entering 800
            // against a remaining 500 shows the notice, cancels the change and redraws the cell;
            // entering exactly 500 is accepted.
            decimal currentUsedAmt = Convert.ToDecimal(e.Value);//当前占用金额
            decimal curentParLeftAmount = Convert.ToDecimal(this.View.Model.GetValue(BillRecPayBillInfo.FPARLEFTAMOUNTFOR, e.Row));//当前可用余额
            if (currentUsedAmt > curentParLeftAmount)
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前占用金额不能大于可用余额！", "003192000009322", SubSystemType.FIN), MessageBoxType.Notice);
                e.Cancel = true;
                this.View.UpdateView(BillRecPayBillInfo.FUSEDAMOUNTFOR, e.Row);
            }
        }

        /// <summary>
        /// 校验账单关联修改时对应账单是否退票
        /// </summary>
        /// <param name="row">行号</param>
        /// <returns></returns>
        protected virtual bool CheckBillIsReturnedBill(int row)
        {
            bool isReturn = false;

            // Gives 0 or less when the row has no linked bill, and such a row counts as not
            // returned.
            long billId = this.View.Model.GetBaseDataID(BillRecPayBillInfo.FBILLID, row);
            //如果票据为空，则直接返回
            if (billId <= 0)
            {
                return isReturn;
            }

            // The bill is reloaded rather than read from the row, so a status change made after
            // this refund was saved is seen. The comparison is done on the string forms of
            // SETTLESTATUS and ReturnBillEnumValue.
            DynamicObject selectedBill = GetBillDynamicObject(billId);
            if (selectedBill["SETTLESTATUS"].ToString().Equals(BillRecPayBillInfo.ReturnBillEnumValue.ToString()))
            {
                isReturn = true;
            }
            return isReturn;
        }

        /// <summary>
        /// 打开单据后刷新账单关联退款金额；解决账单在退款单保存后退票后退款单账单关联金额未释放的问题
        /// </summary>
        protected virtual void ReCalParLeftAmount()
        {
            // Only documents loaded from the database are recomputed; a new bill has no stored
            // usage to account for.
            bool isWriteToZero = false;
            //新增单据
            if (!this.View.Model.DataObject.DataEntityState.FromDatabase)
            {
                return;
            }

            // A cancelled document, or one still in Save status, shows the bill's stored remaining
            // amount as is. For other statuses this row's used amount is added back. Example:
            // stored remaining 300 and used 200 shows 500 for an audited refund but 300 for a
            // saved one.
            if (this.View.Model.DataObject["CancelStatus"].ToString().Equals(CancelStatus.Cancel.ToString()) ||
            this.View.Model.DataObject["DocumentStatus"].ToString().Equals(DocumentStatus.Save.ToString()))
            {
                isWriteToZero = true;
            }
            var entity = View.BusinessInfo.GetEntity(BillRecPayBillInfo.FBILLENTRY);
            var entryRows = View.Model.GetEntityDataObject(entity);
            if (entryRows == null || entryRows.Count <= 0)
            {
                //没有和账单关联时
                return;
            }
            for (int row = 0; row < entryRows.Count; row++)
            {
                // Empty rows and rows without a linked bill are skipped, so their remaining amount
                // keeps whatever value it had.
                if (entryRows[row] == null) continue;
                if (entryRows[row]["BILLID"] == null) continue;
                DynamicObject billObj = GetBillDynamicObject(entryRows[row]["BILLID_ID"]);
                decimal currentUsedAmt = Convert.ToDecimal(this.View.Model.GetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, row));//当前单据使用的账单占用金额
                decimal afterAmt = isWriteToZero == true ? Convert.ToDecimal(billObj["PARLEFTAMOUNTFOR"]) : (Convert.ToDecimal(billObj["PARLEFTAMOUNTFOR"]) + currentUsedAmt);//账单可用余额=账单原可用余额+当前使用金额
                // The result is written row by row, through the model, into FPARLEFTAMOUNTFOR.
                View.Model.SetValue(BillRecPayBillInfo.FPARLEFTAMOUNTFOR, afterAmt, row);
            }
        }

        /// <summary>
        /// 根据可用金额、结算方式实收合计计算占用金额
        /// 仿照对应场景：付款申请单--付款单
        /// </summary>
        /// <param name="row"></param>
        protected virtual void SetUsedAmountValue(int row)
        {
            // Handler run after FBILLID changes. It fills the row's remaining amount from the
            // freshly loaded bill and proposes a used amount limited by the real-received total.
            DynamicObject billSrc = this.View.Model.GetValue(BillRecPayBillInfo.FBILLID, row) as DynamicObject;
            //账单信息为空
            if (billSrc == null)
            {
                return;
            }
            // The reference held in the row may be partial, so the full bill is reloaded by its id
            // to read PARLEFTAMOUNTFOR.
            billSrc = GetBillDynamicObject(billSrc["id"]);
            //可用余额
            decimal canUsedAmount = Convert.ToDecimal(billSrc["PARLEFTAMOUNTFOR"]);
            // Written before any early return, so the remaining amount is always refreshed even
            // when the used amount is left alone.
            this.View.Model.SetValue(BillRecPayBillInfo.FPARLEFTAMOUNTFOR, canUsedAmount, row);
            //实收合计
            decimal realrecAmountForByAccountId = GetRealRecAmountWithBillBiz();
            //已用余额合计
            decimal amountUsed = GetUsedTotalAmount();

            //币别存在实收款
            if (realrecAmountForByAccountId != 0)
            {
                //已用金额大于实收款时不进行设置占用金额
                if (amountUsed > realrecAmountForByAccountId)
                {
                    return;
                }

                //实收款-已用金额>可用余额:实收款-已用金额
                if (realrecAmountForByAccountId - amountUsed > canUsedAmount)
                {
                    // Example: real received 1000, already used 300, remaining 500. The gap of 700
                    // exceeds 500, so the used amount is capped at the bill's remaining 500.
                    this.View.Model.SetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, canUsedAmount, row);
                    return;
                }
                else //可用余额>可用余额-已用金额:可用余额-已用金额
                {
                    // Example: real received 1000, already used 800, remaining 500. The gap of 200
                    // fits, so 200 is used. The used total includes this row's previous used
                    // amount, so relinking a row counts its old value.
                    this.View.Model.SetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, realrecAmountForByAccountId - amountUsed, row);
                    return;
                }
            }
            else //币别不存在实收款：占用金额=可用余额
            {
                // With no real-received total from the qualifying settle types, the whole
                // remaining amount is proposed, for example 500 of 500.
                this.View.Model.SetValue(BillRecPayBillInfo.FUSEDAMOUNTFOR, canUsedAmount, row);
            }
        }

        /// <summary>
        /// 控制业务往来单位和结算组织不相同的时候，才进行显示内部账户对象
        /// </summary>
        private void ControlInnerAccountShow()
        {
            // The inner-account field FInnerAccountID_B is shown only when the pay org and the
            // settle org differ. It is first made visible so that each call resets it and a
            // previous hide does not stick.
            var pkIdPay = this.View.Model.GetBaseDataID(BillHeadInfo.FPAYORGID);
            var pkIdSettle=this.View.Model.GetBaseDataID(BillHeadInfo.FSETTLEORGID);
            var entryFieldEditor = (FieldEditor)this.View.GetControl("FInnerAccountID_B");
            entryFieldEditor.Visible = true;
            if (pkIdPay.Equals(pkIdSettle))
            {
                entryFieldEditor.Visible = false;
            }
        }

        /// <summary>
        /// 获取结算方式为票据的实收金额合计
        /// </summary>
        private decimal GetRealRecAmountWithBillBiz()
        {
            // Sums REALAMOUNTFOR over the detail rows whose settle type id is "6" or "7". Rows
            // without a settle type are skipped, and an empty entry yields 0. Example: rows of
            // type 6 at 300, type 9 at 200 and type 7 at 100 give 400.
            decimal realAmount = 0;
            var entity = View.BusinessInfo.GetEntity(BillRecPayBillInfo.FDETAILBILLENTRY);
            var entryRows = View.Model.GetEntityDataObject(entity);
            if (entryRows == null || entryRows.Count <= 0)
            {
                return realAmount;
            }
            foreach (var item in entryRows)
            {
                if (item["SETTLETYPEID"] != null)
                {
                    var settleTypeObj = item["SETTLETYPEID"] as DynamicObject;
                    if (settleTypeObj["ID"].ToString() == "6" || settleTypeObj["ID"].ToString() == "7")
                    {
                        realAmount += Convert.ToDecimal(item[BillRecPayBillInfo.REALAMOUNTFOR]);
                    }
                }
            }
            return realAmount;
        }

        /// <summary>
        /// 获取账单关联已用金额合计
        /// </summary>
        private decimal GetUsedTotalAmount()
        {
            decimal amountUsed = 0;
            var entity = View.BusinessInfo.GetEntity(BillRecPayBillInfo.FBILLENTRY);
            var entryRows = View.Model.GetEntityDataObject(entity);
            if (entryRows == null || entryRows.Count <= 0)
            {
                return amountUsed;
            }
            // The total covers every bill-link row, including the one being edited, and null
            // amounts convert to 0.
            amountUsed = entryRows.Sum(o => Convert.ToDecimal(o["USEDAMOUNTFOR"]));
            return amountUsed;
        }

        /// <summary>
        /// 根据账单关联分录获取对应的单据包
        /// </summary>
        private DynamicObject GetBillDynamicObject(object pkvalue)
        {
            // The bill's cache entry is cleared before loading, so LoadSingle reads current values
            // such as SETTLESTATUS and PARLEFTAMOUNTFOR. Loading uses the bill form's full object
            // type, looked up from its metadata.
            CommonServiceHelper.ClearCache(base.Context, this.BillRecPayBillInfo.BillFormId, Convert.ToInt64(pkvalue));
            var billMetadata = MetaDataServiceHelper.GetFormMetaData(base.Context, this.BillRecPayBillInfo.BillFormId);
            return BusinessDataServiceHelper.LoadSingle(base.Context, pkvalue, billMetadata.BusinessInfo.GetDynamicObjectType());
        }

        #region F7过滤设置
        /// <summary>
        /// 账单F7动态过滤条件
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        protected virtual string GetBillFilter(string strSource)
        {
            // Builds an SQL condition for the bill lookup. It always excludes settle status 5 and
            // bills with no remaining amount, and adds each header value only when it is set.
            // Example: currency 7, contact unit 100, settle org 1 and pay org 2 add FCURRENCYID =
            // '7', FCONTACTUNIT = 100, (FSETTLEORGID = 1 OR FSETTLEORGID = 0) and FPAYORGID = 2.
            StringBuilder strWhere = new StringBuilder();
            strWhere.Append(string.Format(" FSETTLESTATUS<>'{0}' AND FPARLEFTAMOUNTFOR > 0", 5));
            long currencyId = this.View.Model.GetBaseDataID(BillHeadInfo.FCURRENCYID);
            if (currencyId > 0)
                strWhere.AppendFormat(" AND FCURRENCYID = '{0}' ",
                    currencyId);

            //业务往来单位类型
            string businessUnitType = ((object)this.View.Model.GetValue(BillHeadInfo.FBUSINESSUNITTYPE)).ToString();
            // The contact-unit type is a text value, so its single quotes are doubled before it is
            // embedded in the quoted literal; an empty type adds no condition.
            if (businessUnitType != "")
            {
                strWhere.AppendFormat(" AND FCONTACTUNITTYPE = '{0}' ",
                    businessUnitType.Replace("'", "''"));
            }

            long businessUnitId = this.View.Model.GetBaseDataID(BillHeadInfo.FBUSINESSUNIT);
            if (businessUnitId > 0)
                strWhere.AppendFormat(" AND FCONTACTUNIT = {0}",
                    businessUnitId);

            long settleOrgId = this.View.Model.GetBaseDataID(BillHeadInfo.FSETTLEORGID);
            // A bill whose settle org is 0 also matches, so bills without a settle org stay
            // selectable.
            if (settleOrgId > 0)
                strWhere.AppendFormat(" AND (FSETTLEORGID = {0} OR FSETTLEORGID = 0) ",
                    settleOrgId);
            long payOrgId = this.View.Model.GetBaseDataID(BillHeadInfo.FPAYORGID);
            if (payOrgId > 0)
                strWhere.AppendFormat(" AND FPAYORGID = {0} ",
                    payOrgId);
            //根据字段策略过滤
            strWhere = GetFilterRecOrPayBillBySettleType(strWhere);
            // The built condition is ANDed onto any incoming filter. A null or whitespace-only
            // incoming filter is replaced by the built condition outright.
            return string.IsNullOrWhiteSpace(strSource) ? strWhere.ToString() : strSource + " AND " + strWhere.ToString();
        }

        /// <summary>
        /// 收/付款单F7动态过滤条件
        /// </summary>
        /// <param name="srourceFilter"></param>
        /// <returns></returns>
        public virtual string GetFilterBillRec(string srourceFilter)
        {
            // Adds no condition to the receipt/payment bill lookup; subclasses override it to
            // filter.
            return string.Empty;
        }
        #endregion F7过滤设置

        /// <summary>
        /// 获取退款单类型
        /// </summary>
        /// <returns>转账、退款或两者组合，无结算方式时为Origin</returns>
        private SettleIDType GetSettleType()
        {
            // Reads the main detail entry through BillMainDetailInfo. An empty entry gives Origin,
            // which makes ControlTabBillPage hide and clear every linked entry.
            Entity entity = View.BusinessInfo.GetEntity(this.BillMainDetailInfo.FDETAILBILLENTRY);
            DynamicObjectCollection entryRows = View.Model.GetEntityDataObject(entity);

            if (entryRows == null || entryRows.Count <= 0)
            {
                return SettleIDType.Origin;
            }

            SettleIDType settleIDTypeTransfer = SettleIDType.Origin;
            SettleIDType settleIDTypeBackMoney = SettleIDType.Origin;

            // Id 9 sets AccountTransferSettle and id 20610 sets Reserve; a later row overrides an
            // earlier one, so ids 9 then 20610 give Reserve. Any other type-3 settle type sets
            // BankTransferSettle, and rows without a settle type are ignored.
            foreach (var item in entryRows)
            {
                if (item["SETTLETYPEID"] != null)
                {
                    var dataSet = item["SETTLETYPEID"] as DynamicObject;
                    if ((Convert.ToInt64(dataSet["ID"]) == 9))
                    {
                        settleIDTypeTransfer = SettleIDType.AccountTransferSettle;
                    }
                    if ((Convert.ToInt64(dataSet["ID"]) == 20610))
                    {
                        settleIDTypeTransfer = SettleIDType.Reserve;
                    }
                    if (Convert.ToInt64(dataSet["TYPE"]) == 3
                        && Convert.ToInt64(dataSet["ID"]) != 9
                        && Convert.ToInt64(dataSet["ID"]) != 20610)
                    {
                        settleIDTypeBackMoney = SettleIDType.BankTransferSettle;
                    }
                }
            }

            // If only one kind was seen, that kind is returned, and Origin is returned if none was
            // seen. If both were seen they are OR-combined; for example, a row with id 9 and a
            // type-3 row with id 12 give AccountTransferSettle | BankTransferSettle.
            if (settleIDTypeTransfer == SettleIDType.Origin)
            {
                return settleIDTypeBackMoney;
            }
            else if (settleIDTypeBackMoney == SettleIDType.Origin)
            {
                return settleIDTypeTransfer;
            }
            else
            {
                return settleIDTypeTransfer | settleIDTypeBackMoney;
            }
        }
    }
}
