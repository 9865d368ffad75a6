/*
 * Runs a production direct-sending form. On load it sets the header date. When the form is opened
 * from a PRD_MORPT or PRD_MO parent, it copies the organization, bill number, dates and MO number
 * from the open parameters and fills the entry grid. Lookup and typed-number events narrow the BOM
 * and stock-status lists. Toolbar keys refresh the grid, check export permission or dispatch to
 * helper methods, and entry field changes route to per-field helpers. The networkCtrlResults list
 * is kept on the instance and handed to MFGCommonUtil when the form is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    [Description("生产直送表单插件")]
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Passed to MFGCommonUtil.DoCommitNetworkCtrl in Dispose; if nothing has assigned it, null
        /// is what gets passed there.
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults;

        /// <summary>
        /// Reads the "SourceBill" property of the model's data object, falling back to null as the
        /// given default.
        /// </summary>
        private string currentSourceBillType
        {
            get
            {
                return DataEntityExtend.GetDynamicValue<string>(base.View.Model.DataObject, "SourceBill", null);
            }
        }

        /// <summary>
        /// Reads the "InteractiveSend" property of the model's data object, falling back to false
        /// as the given default.
        /// </summary>
        private bool isInteractiveSend
        {
            get
            {
                return DataEntityExtend.GetDynamicValue<bool>(base.View.Model.DataObject, "InteractiveSend", false);
            }
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A null parent view means the form was opened on its own, without a calling bill.
            var view = base.View.ParentFormView;
            var now = TimeServiceHelper.GetSystemDateTime(base.View.Context);
            // The round trip through ToShortDateString drops the time of day, so a current time of
            // 15:30 gives yesterday at 00:00; parsing relies on the same culture that formatted
            // it.
            var afterYesDate = Convert.ToDateTime((now.AddDays(-1)).ToShortDateString());
            // Without a parent there are no open parameters to copy, so only the default header
            // date is set.
            if (view == null)
            {
                base.View.Model.SetValue("FHeadBillDate", afterYesDate);
                return;
            }

            var currParentBillFormId = view.BillBusinessInfo.GetForm().Id;
            // Only these two parent forms supply the custom parameters read below; any other
            // parent just gets yesterday's date.
            if (currParentBillFormId.Equals("PRD_MORPT") || currParentBillFormId.Equals("PRD_MO"))
            {
                // Convert.ToInt64 turns a missing (null) parameter into 0, and Convert.ToDateTime
                // below turns null into DateTime.MinValue rather than throwing.
                var orgId = Convert.ToInt64(base.View.OpenParameter.GetCustomParameter("PrdOrgId"));
                var billNo = Convert.ToString(base.View.OpenParameter.GetCustomParameter("BillNo"));
                var billDate = Convert.ToDateTime(base.View.OpenParameter.GetCustomParameter("BillDate"));
                var moBillNo = Convert.ToString(base.View.OpenParameter.GetCustomParameter("MoBillNo"));
                var mtrlNum = Convert.ToString(base.View.OpenParameter.GetCustomParameter("MtrlNum"));

                base.View.Model.SetValue("FHeadBillDate", billDate);
                // The end date is one day after the bill date, so a bill dated day D gives an
                // FEndDate of D+1.
                base.View.Model.SetValue("FEndDate", billDate.AddDays(1));
                base.View.Model.SetValue("FOrgId", orgId);
                base.View.Model.SetValue("FHeadMoBillId", moBillNo);
                base.View.Model.SetValue("FHeadBillNo", billNo);
                if (currParentBillFormId.Equals("PRD_MO"))
                {
                    // Only a PRD_MO parent supplies a workshop, so FWorkShop is left untouched for
                    // PRD_MORPT.
                    var workshop = Convert.ToString(base.View.OpenParameter.GetCustomParameter("WorkShopId"));
                    base.View.Model.SetValue("FWorkShop", workshop);
                }
                // Stores the parent form id; BeforeF7Select later reads FSourceBill and passes it
                // to ShowSourceBill.
                base.View.Model.SetValue("FSourceBill", currParentBillFormId);
                // Runs after all header values are set, so the grid is filled from the copied
                // organization and bill values.
                FillEntryItems();
            }
            else
            {
                base.View.Model.SetValue("FHeadBillDate", afterYesDate);
            }
        }

        #region 过滤条件

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Header fields are read with row index -1; both values are read once, even for cases
            // that ignore them.
            DynamicObject orgInfo = MFGBillUtil.GetValue<DynamicObject>(View.Model, "FOrgId", -1, null, null);
            string sourceBill = MFGBillUtil.GetValue<string>(View.Model, "FSourceBill", -1, null, null);
            string fieldKey = e.FieldKey;
            
            switch (fieldKey)
            {
                case "FHeadMoBillId":
                    {
                        // The MO and bill-number lookups both depend on the organization id, so
                        // without it the lookup is cancelled and a notice is shown.
                        if (orgInfo == null)
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                            e.Cancel = true;
                            return;
                        }
                        // FMatchFinishMo defaults to false when unset and is passed through to
                        // ShowHeadMoBill.
                        var isMatchFinishMo = MFGBillUtil.GetValue<bool>(View.Model, "FMatchFinishMo", -1, false, null);
                        
                        ShowHeadMoBill(Convert.ToInt64(orgInfo["Id"]), isMatchFinishMo);
                        return;
                    }
                case "FHeadBillNo":
                    {
                        if (orgInfo == null)
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                            e.Cancel = true;
                            return;
                        }
                        ShowSourceBill(Convert.ToInt64(orgInfo["Id"]), sourceBill);
                        return;
                    }   
                case "FMoBillNo":
                    {
                        // The entry row index is passed so the helper works on the clicked row.
                        ShowPPBOMListForm(e.Row);
                        return;
                    }
                case "FBomId":
                    {
                        string filter = GetBomListFilterByMaterial(e.Row);
                        // Joining with AND keeps any filter the platform already set and adds the
                        // material-based BOM condition.
                        e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, filter, "AND");
                        return;
                    }
                case "FStockStatusId":
                    {
                        string filterStr = string.Empty;
                        // Only FStockStatusId yields a filter from GetF7AndSetNumberEvent, built
                        // from the row's stock.
                        GetF7AndSetNumberEvent(e.FieldKey, e.Row, out filterStr);
                        
                        e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, filterStr, "AND");
                        return;
                    }

                default: return;
            }
        }

        /// <summary>
        /// Applies the same BOM and stock-status filters when a value is typed in by number, so
        /// typed entries obey the same limits as the lookup list.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string fieldKey = e.BaseDataFieldKey;
            string filterStr;
            switch (fieldKey)
            {
                case "FBomId":
                    filterStr = GetBomListFilterByMaterial(e.Row);
                    e.Filter = StringUtils.JoinFilterString(e.Filter, filterStr, "AND");
                    return;
                case "FStockStatusId":
                    this.GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out filterStr);
                    e.Filter = StringUtils.JoinFilterString(e.Filter, filterStr, "AND");
                    return;
                default: return;
            }
        }

        #endregion

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Upper-casing the key makes the toolbar match case-insensitive against the upper-case
            // labels below.
            string text = e.BarItemKey.ToUpperInvariant();
            switch (text)
            {
                case "TBREFRESH":
                    // 检查是否填完必填项
                    var org = base.View.Model.GetValue("FOrgId");
                    // The grid cannot be refreshed without a header organization, so a notice is
                    // shown and nothing is filled.
                    if (org == null)
                    {
                        base.View.ShowErrMessage(ResManager.LoadKDString("请先录入表头组织的内容！", "015078000002386", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                        return;
                    }
                    else
                    {
                        FillEntryItems();
                    }
                    // After the switch nothing else runs, so break and return end the handler the
                    // same way.
                    break;
                case "TBONEKEYSEND":
                    this.BuildTargetBills();
                    break;
                case "TBSTOCKIN":
                    this.BuildTargetStockInBills();
                    return;
                case "TBPICKMTRL":
                    this.BuildTargetPickMtrlBills();
                    return;
                case "TBEXIST":
                    base.View.Close();
                    return;
                case "TBEXPORT":
                    Context ctx = this.View.Context;
                    BusinessObject businessObject = new BusinessObject();
                    businessObject.Id = "PRD_DirectSending";
                    PermissionAuthResult permissionAuthResult;
                    // Checks the current user's function permission on the PRD_DirectSending
                    // business object for the given permission item id.
                    permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(ctx, businessObject, "1ce1e2c39990476d900a34b07d664343");
                    // Cancelling the event stops the export from going ahead when the check fails.
                    if (!permissionAuthResult.Passed)
                    {
                        base.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有生产直送的引出权限！", "0151515151805000013181", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }
                    // When permission passes, the event is left uncancelled so the platform's own
                    // export handling continues.
                    break;
                default: return;
            }
           
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            string fieldKey;
            if ((fieldKey = e.FieldKey.ToUpperInvariant()) != null)
            {
                // Only the FMOBILLNO button cell is handled; the key was upper-cased above, so the
                // comparison ignores case.
                if (!(fieldKey == "FMOBILLNO"))
                {
                    return;
                }
                this.ShowMoBill(e, "FMoBillNo");
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            string text;
            // Entry toolbar keys are compared case-sensitively, unlike the main toolbar; keys
            // other than these three are ignored.
            if ((text = e.BarItemKey) != null)
            {
                if (!(text == "tbInsertRow"))
                {
                    if (!(text == "tbDeleteEntry"))
                    {
                        if (text == "tbAutoMatch")
                        {
                            this.AutoMatchPickMtrl();
                            return;
                        }
                    }
                    else
                    {
                        this.PickMtrlDeleteEntry();
                    }
                }
                else
                {
                    this.PickMtrlInsertNewEntry();
                }
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Runs after data binding so the organization is set up once the model holds its data.
            this.InitPrdOrgId();
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string key = e.Field.Key;
            string fieldKey;
            if ((fieldKey = key) != null)
            {
                // A stock change both updates the row's related values and updates row locking
                // based on the stock location.
                if (fieldKey == "FStockId")
                {
                    this.SetDefaultValueByPickMtrlRow(key, e);
                    this.LockEntityByStockLocId(e);
                    return;
                }
                if (fieldKey == "FStockLocId")
                {
                    this.SetDefaultValueByPickMtrlRow(key, e);
                    return;
                }
                if (fieldKey == "FOrgId")
                {
                    // Changing the organization resets the search parameters and removes every
                    // FEntity row, since those rows were filled for the previous organization.
                    this.InitalSearchParam();
                    base.View.Model.DeleteEntryData("FEntity");
                    return;
                }
                if (fieldKey == "FLot")
                {
                    this.SetDefaultValueByPickMtrlRow(key, e);
                    return;
                }
                if (fieldKey == "FAuxpropId")
                {
                    // A cleared auxiliary property goes through the general per-field path; a
                    // non-empty value uses the auxiliary-property helper for that row.
                    if (ObjectUtils.IsNullOrEmpty(e.NewValue))
                    {
                        this.SetDefaultValueByPickMtrlRow(key, e);
                        return;
                    }
                    this.SetDefaultAuxpropIdValueByPickMtrlRow(key, e.Row);
                    return;
                }
                else if (fieldKey == "FInStockType")
                {
                    this.SetDefaultValueByPickMtrlRow(key, e);
                    return;
                }
                else if (fieldKey == "FStockStatusId")
                {
                    this.SetDefaultValueByPickMtrlRow(key, e);
                    return;
                }
                else if (fieldKey == "FInStockOrPickMtrlQty")
                {
                    // Quantity changes use their own refresh helper instead of the shared
                    // per-field path.
                    this.SetRefreshPickMtrlQty(e);
                    return;
                }
                else if (fieldKey == "FProduceDate")
                {
                    this.SetDefaultValueByPickMtrlRow(key, e);
                    return;
                }
                else if (fieldKey == "FExpiryDate")
                {
                    this.SetDefaultValueByPickMtrlRow(key, e);
                    return;
                }
                else if (fieldKey == "FBomId")
                {
                    this.SetDefaultValueByPickMtrlRow(key, e);
                    return;
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The base disposal runs first, then the collected network-control results are
            // committed with the view's context.
            MFGCommonUtil.DoCommitNetworkCtrl(base.View.Context, this.networkCtrlResults);
        }

        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            // Only a confirmed (Yes) result from the FAuxpropId flex form is handled; other flex
            // fields and results are ignored.
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.Yes && StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxpropId"))
            {
                this.SetDefaultAuxpropIdValueByPickMtrlRow(e.FlexField.Key, e.Row);
                // The grid is refreshed before re-locking and re-aligning, so those steps act on
                // the updated rows.
                base.View.UpdateView("FEntity");
                LockEntity();
                SetRowTypeCellTextAlign();
            }
        }

        #region 获取一些信息的方法

        private void GetF7AndSetNumberEvent(string fieldKey, int eRow, out string filter)
        {
            // The filter starts empty and stays empty for any key other than FStockStatusId.
            filter = "";
            string text;
            if ((text = fieldKey) != null)
            {
                if (!(text == "FStockStatusId"))
                {
                    return;
                }
                // The stock-status filter is derived from the same row's FStockId value.
                this.GetStockStatusFilterStr(eRow, "FStockId", out filter);
            }

        }
        /// <summary>
        /// Returns true when the stock is not entered (and a notice is shown), leaving filter null;
        /// returns false once a filter is built. Callers in this class ignore the result.
        /// </summary>
        protected bool GetStockStatusFilterStr(int eRow, string stockKey, out string filter)
        {
            filter = null;
            bool result = false;
            DynamicObject repObj = MFGBillUtil.GetValue<DynamicObject>(this.Model, stockKey, eRow, null, null);
            BaseDataField bdf = (BaseDataField)this.View.BillBusinessInfo.GetField(stockKey);
            if (repObj != null)
            {
                // The stock's StockStatusType value is placed directly into an IN list; for a
                // value of "1,2" the filter becomes "FType in (1,2)".
                string strType = bdf.GetRefPropertyValue2(repObj, "StockStatusType").ToString();
                filter = string.Format("FType in ({0})", strType);
            }
            else
            {
                result = true;
                // The notice names the stock field by its display name so the user knows which
                // field to fill first.
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("请先录入{0}的内容", "015065000002523", SubSystemType.MFG, new object[0]), bdf.Name), MessageBoxType.Notice);
            }
            return result;
        }
        #endregion
    }
}
