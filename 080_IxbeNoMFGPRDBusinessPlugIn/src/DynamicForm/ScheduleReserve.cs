/*
 * Backs a daily production-schedule reservation form. OnLoad reads the organisation, MO entry ids,
 * bill numbers, materials, workshops and production lines from the opener's custom parameters. It
 * copies them into header fields and fills the entry grid through FillScheduleData. Refresh
 * rebuilds the same MulScheduleIssueOption from the header fields after RefreshVerify passes. The
 * MO picker writes semicolon-joined bill numbers into FBillNo, which Refresh splits again. Reserve
 * sends the ticked grid rows and their distinct MO entry ids to the PRD_REQORDERRESERVE form in a
 * new tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// Plugin for reserving against the daily production schedule, attached to the form that
    /// carries the FEntity grid and the header filter fields used below.
    /// </summary>
    [Description("生产日排产预留插件")]
    public class ScheduleReserve : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Organisation id taken from the PRDORGID open parameter; it is used only for the first
        /// grid fill, since later refreshes read FPrdOrgId from the model.
        /// </summary>
        private long prdOrgId { get; set; }
        /// <summary>
        /// These lists start empty, but OnLoad overwrites each one with an `as` cast, so any of
        /// them becomes null when the opener passes no parameter or a value of another type.
        /// </summary>
        private List<string> moBillNos = new List<string>();
        private List<long> workShopIds = new List<long>();
        private List<long> prdLines = new List<long>();
        private List<long> materialIds = new List<long>();
        private List<long> moEntryIds = new List<long>();

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.moEntryIds = this.View.OpenParameter.GetCustomParameter("MOENTRYIDS") as List<long>;
            // Convert.ToInt64 turns a missing (null) parameter into 0, which RefreshVerify later
            // treats as "no organisation chosen".
            this.prdOrgId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("PRDORGID"));
            this.moBillNos = this.View.OpenParameter.GetCustomParameter("MOBILLNOS") as List<string>;
            this.materialIds = this.View.OpenParameter.GetCustomParameter("MATERIALIDS") as List<long>;
            this.workShopIds = this.View.OpenParameter.GetCustomParameter("WORKSHOPIDS") as List<long>;
            this.prdLines = this.View.OpenParameter.GetCustomParameter("PRDLINES") as List<long>;

            this.View.Model.SetValue("FHeadWorkShopID", this.workShopIds);
            this.View.Model.SetValue("FPrdOrgId", this.prdOrgId);
            this.View.Model.SetValue("FHeadPrdLine", this.prdLines);
            this.View.Model.SetValue("FHeadMaterialId", this.materialIds);
            // Bill numbers are joined with ';', the separator the Refresh handler splits on;
            // ["MO001","MO002"] becomes "MO001;MO002".
            this.View.Model.SetValue("FBillNo", string.Join(";", this.moBillNos));
            // Midnight today plus one day gives the displayed deadline; opened at 15:30, the field
            // shows 00:00 of the next day.
            DateTime dateTime = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
            this.View.Model.SetValue("FScheduleDeadLine", dateTime.AddDays(1));

            MulScheduleIssueOption option = new MulScheduleIssueOption();
            option.moEntryIds = this.moEntryIds;
            // The query bound is the end of that next day, not its start; Refresh applies
            // EndDateTimeOfDay to the field as well, so both paths query through the same moment.
            option.endDate = DateTimeFormatUtils.EndDateTimeOfDay(dateTime.AddDays(1));
            option.prdOrgId = this.prdOrgId;
            option.prdLines = this.prdLines;
            option.materialIds = this.materialIds;
            option.moBillNos = this.moBillNos;
            option.workShopIds = this.workShopIds;
            this.FillScheduleData(option);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbRefresh":
                    {
                        string errMsg = string.Empty;
                        // Refresh is refused without a production organisation; the message comes
                        // from RefreshVerify.
                        if (!this.RefreshVerify(out errMsg))
                        {
                            this.View.ShowMessage(errMsg);
                            e.Cancel = true;
                            return;
                        }
                        MulScheduleIssueOption option = new MulScheduleIssueOption();
                        // GetValue falls back to 0 when the field is empty.
                        option.prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0, null);
                        // SplitBaseData returns null rather than an empty list when a multi-select
                        // field has no rows, so these option lists may be null.
                        option.materialIds = this.SplitBaseData("FHeadMaterialId");
                        option.prdLines = this.SplitBaseData("FHeadPrdLine");
                        option.workShopIds = this.SplitBaseData("FHeadWorkShopID");

                        string billNoStr = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo", -1, null, null);
                        List<string> billNos = new List<string>();
                        // An empty FBillNo leaves the list empty; "MO001;MO002" yields two
                        // entries.
                        if (!ObjectUtils.IsNullOrEmpty(billNoStr)) { billNos.AddRange(billNoStr.Split(';')); }
                        option.moBillNos = billNos;
                        // The deadline field is widened to the end of its day before querying.
                        option.endDate = DateTimeFormatUtils.EndDateTimeOfDay(MFGBillUtil.GetValue<DateTime>(this.View.Model, "FScheduleDeadLine", -1, default(DateTime), null));
                        this.FillScheduleData(option);
                        break;
                    }
                case "tbReserve":
                    // Opens the reservation form for the ticked rows; ShowMoReserve cancels the
                    // click when nothing qualifies.
                    this.ShowMoReserve(e);
                    break;
                case "tbExit":
                    this.View.Close();
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FHeadPrdLine":
                    {
                        // A production-line lookup needs both an organisation and at least one
                        // workshop in the header.
                        long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null);
                        List<long> workShopIds = this.SplitBaseData("FHeadWorkShopID");
                        if (prdOrgId <= 0 || ListUtils.IsEmpty(workShopIds))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先录入生产组织跟生产车间", "0151515153530000021438", SubSystemType.MF));
                            e.Cancel = true;
                            return;
                        }
                        // The condition is ANDed onto the lookup's existing filter; with
                        // organisation 100 and workshops [5,7] it adds "FUSEORGID = 100 AND
                        // FWORKSHOPID IN (5,7)".
                        StringUtils.JoinFilterString(e.ListFilterParameter.Filter, $" FUSEORGID = {prdOrgId} AND FWORKSHOPID IN ({string.Join(",", workShopIds)}) ", "AND");
                        break;
                    }
                case "FBillNo":
                    {
                        string errMsg = string.Empty;
                        // FBillNo lookups use the same organisation check as Refresh, then open a
                        // custom MO list instead of the field's default lookup.
                        if (!this.RefreshVerify(out errMsg))
                        {
                            this.View.ShowMessage(errMsg);
                            e.Cancel = true;
                            return;
                        }
                        this.ShowMoBillListForm(e);
                        break;
                    }
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FAdviseReserveQty":
                    // The new quantity is checked against the row's production quantity. With
                    // PrdQty 50, entering 60 or 0 shows a warning and writes the old value
                    // straight back to the row object, while 50 is kept.
                    if (e.OldValue != e.NewValue)
                    {
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObject dynamicObject = this.View.Model.GetEntityDataObject(entity, e.Row);
                        decimal entryPrdQty = dynamicObject.GetDynamicValue<decimal>("PrdQty", 0);
                        decimal adviserQty = Convert.ToDecimal(e.NewValue);
                        if (adviserQty > entryPrdQty || adviserQty <= 0)
                        {
                            this.View.ShowWarnningMessage(ResManager.LoadKDString("建议预留数量不允许大于生产数量或者小于等于0，请重新输入！", "0151515153530030041572", SubSystemType.MF));
                            dynamicObject.SetDynamicObjectItemValue("AdviseReserveQty", Convert.ToDecimal(e.OldValue));
                        }
                    }
                    break;
            }
        }

        #region Private method
        /// <summary>
        /// Opens the production-order list as a lookup. It is restricted by fixed product-type,
        /// document, cancel, suspend and entry-status codes and by the header organisation. When
        /// workshops are set, it is also limited to those workshops. Newest bill numbers are listed
        /// first.
        /// </summary>
        private void ShowMoBillListForm(BeforeF7SelectEventArgs e)
        {
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null);
            List<long> workShopIds = this.SplitBaseData("FHeadWorkShopID");
            StringBuilder filter = new StringBuilder();
            filter.AppendLine($" FProductType='1' AND FDocumentStatus = 'C' AND FCancelStatus = 'A' AND FIsSuspend ='0' AND FStatus in ('2','4','3')   AND FPRDORGID = {prdOrgId} ");
            if (!ListUtils.IsEmpty(workShopIds))
            {
                filter.AppendLine($" AND FWORKSHOPID IN ({string.Join(",", workShopIds)})");
            }
            ListSelBillShowParameter showParameter = new ListSelBillShowParameter
            {
                FormId = "PRD_MO",
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = this.View.PageId,
                IsLookUp = true,
                IsShowApproved = e.IsShowApproved,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = filter.ToString(),
                    OrderBy = "FBILLNO DESC"
                }
            };
            this.View.ShowForm(showParameter, result =>
            {

                // The callback exits quietly when the list was closed without a result, returned
                // no data or an empty selection, or when the view is gone.
                if (ObjectUtils.IsNullOrEmpty(result))
                {
                    return;
                }
                if (ObjectUtils.IsNullOrEmpty(result.ReturnData))
                {
                    return;
                }
                if (ListUtils.IsEmpty(result.ReturnData as ListSelectedRowCollection))
                {
                    return;
                }

                if (ObjectUtils.IsNullOrEmpty(this.View))
                {
                    return;
                }


                ListSelectedRowCollection resultData = result.ReturnData as ListSelectedRowCollection;
                long entity = 0;
                // Only the first selected row's entry key is tested. A key that parses to 0 or
                // less means a whole order was picked without an entry row, so a message is shown
                // and FBillNo is left unchanged. A key that does not parse is let through.
                if (long.TryParse(resultData[0].EntryPrimaryKeyValue, out entity))
                {
                    if (entity <= 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一行分录", "0151515153530030041573", SubSystemType.MF));
                        return;
                    }
                }

                // Every selected row contributes its bill number, and a trailing separator is
                // trimmed before the value goes to FBillNo.
                string billNos = string.Join(";", resultData.Select(s => s.BillNo));
                this.View.Model.SetValue("FBillNo", billNos.TrimEnd(';'));
            });
        }

        /// <summary>
        /// Collects error lines in a StringBuilder so further checks can add to one message; at
        /// present only the organisation is required, and success stays true otherwise.
        /// </summary>
        private bool RefreshVerify(out string errMsg)
        {
            bool success = true;
            StringBuilder sbErrorMsg = new StringBuilder();
            // 判断生产组织

            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null);
            if (prdOrgId <= 0)
            {
                success = false;
                sbErrorMsg.AppendLine(ResManager.LoadKDString("请选择生产组织！", "0151515153530000012876", SubSystemType.MF));
            }
            errMsg = sbErrorMsg.ToString();
            return success;
        }

        /// <summary>
        /// Maps a multi-select base-data field to the ids in its rows' "_Id" property, defaulting
        /// to 0 per row. Unknown keys give an empty list, and a field with no rows gives null.
        /// </summary>
        private List<long> SplitBaseData(string key)
        {
            List<long> retIds = new List<long>();
            DynamicObjectCollection datas = MFGBillUtil.GetValue<DynamicObjectCollection>(this.Model, key, -1, null, null);
            if (ListUtils.IsEmpty(datas))
            {
                return null;
            }
            switch (key)
            {
                case "FHeadWorkShopID":
                    {
                        retIds.AddRange(datas.Select(s => s.GetDynamicObjectItemValue("HeadWorkShopID_Id", 0L)));
                        break;
                    }
                case "FHeadPrdLine":
                    {
                        retIds.AddRange(datas.Select(s => s.GetDynamicObjectItemValue("HeadPrdLine_Id", 0L)));
                        break;
                    }
                case "FHeadMaterialId":
                    {
                        retIds.AddRange(datas.Select(s => s.GetDynamicObjectItemValue("HeadMaterialId_Id", 0L)));
                        break;
                    }
            }

            return retIds;
        }

        private void FillScheduleData(MulScheduleIssueOption option)
        {
            // Queries the schedule rows for the option; the result is read from FuncResult as a
            // List<DynamicObject>, and any other type counts as empty.
            IOperationResult retResult = ScheduleReserveHelper.GetMoScheduleDatas(this.Context, option);
            var datasources = retResult.FuncResult as List<DynamicObject>;
            Entity entity = this.View.BillBusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityDatas = this.View.Model.GetEntityDataObject(entity);
            // The grid is cleared before checking the result, so a failed or empty query leaves no
            // stale rows behind.
            entityDatas.Clear();
            if (!retResult.IsSuccess || ListUtils.IsEmpty(datasources))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(ResManager.LoadKDString("表体生产订单数据为空，请按如下检查：", "0151515153530000016492", SubSystemType.MF));
                sb.AppendLine(ResManager.LoadKDString("1.表头过滤条件是否设置正确", "0151515153530000016493", SubSystemType.MF));
                sb.AppendLine(ResManager.LoadKDString("2.生产订单需要是已审核，未挂起，未作废，订单分录状态为下达，开工，完工", "0151515153530000016494", SubSystemType.MF));
                // The message tells the user to check the header filters and the order statuses;
                // the view is still refreshed so the cleared grid is shown.
                this.View.ShowErrMessage(sb.ToString());
                this.View.UpdateView("FEntity");
                return;
            }
            // The returned objects are added as grid rows between BeginIniti and EndIniti, then
            // the grid is redrawn.
            this.Model.BeginIniti();
            foreach (DynamicObject data in datasources)
            {
                entityDatas.Add(data);
            }
            this.Model.EndIniti();
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 预留界面展示
        /// </summary>
        /// <param name="e"></param>
        private void ShowMoReserve(BarItemClickEventArgs e)
        {
            //明细分录
            DynamicObjectCollection entryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            // Reads the grid rows from the data object's "Entity" collection and cancels the click
            // when the grid is empty.
            if (ListUtils.IsEmpty(entryDatas))
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前已排产明细分录为空！", "0151515153530030041574", SubSystemType.MF));
                e.Cancel = true;
                return;
            }
            // 判断是否选中
            List<DynamicObject> sels = entryDatas.Where(w => w.GetDynamicValue<bool>("IsSelect", false)).ToList();
            if (ListUtils.IsEmpty(sels))
            {
                this.View.ShowMessage(ResManager.LoadKDString("至少选择一行已排产明细分录确认！", "0151515153530000021436", SubSystemType.MF));
                e.Cancel = true;
                return;
            }
            // Duplicate entry ids collapse: ticked rows for entries 11, 11 and 12 give [11, 12].
            List<long> prdEntryIds = sels.Select(s => s.GetDynamicValue<long>("MoEntryId", 0)).Distinct().ToList();

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "PRD_REQORDERRESERVE";
            param.ParentPageId = this.View.PageId;
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.CustomComplexParams.Add("MOENTRYIDS", prdEntryIds);
            // The ticked rows themselves go along with the ids, under the SCHEDATAS key, for the
            // reservation form to read.
            param.CustomComplexParams.Add("SCHEDATAS", sels);
            this.View.ShowForm(param);
        }
        #endregion
    }
}
