/*
 * Shared list behaviour for the receipt, receipt refund, payment and payment refund lists.
 * Field-name metadata (BillRecPayBillInfo, BillBlendInfo) is keyed by form id: PreOpenForm builds
 * it, and the properties also build it on first read. Two drill-downs, OpenUsedBillList and
 * OpenBlendRecordDetails, follow the same path. Each requires exactly one selected row, loads the
 * whole bill, checks view permission for its settlement org, joins entry IDs into a
 * comma-separated string, and opens a list in a new main tab with those IDs as custom parameters.
 * Subclasses must fill TargetFormId, CurQueryEntry and CurQueryEntryId before OpenUsedBillList can
 * work, because all three start empty.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>  
    /// 收款单、收款退款单、付款单、付款退款单序时薄通用抽象插件
    /// </summary>
    [Description("收款单、收款退款单、付款单、付款退款单序时薄通用抽象插件")]
    public abstract class AbstractRecPayRefundList : AbstractListPlugIn
    {
        #region Propertys

        /// <summary>
        /// Backing field that PreOpenForm fills, or that the property fills on first read from the
        /// view's form id.
        /// </summary>
        protected BillRecPayBillInfo _BillRecPayBillInfo;

        /// <summary>
        /// 收款、收退、付款、付退单据关键属性
        /// </summary>
        public BillRecPayBillInfo BillRecPayBillInfo
        {
            get
            {
                // Built lazily so that reads made before PreOpenForm has run still get metadata
                // for the current form.
                if (_BillRecPayBillInfo == null)
                {
                    _BillRecPayBillInfo = new BillRecPayBillInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return _BillRecPayBillInfo;
            }
        }

        /// <summary>
        /// 要联查的目标报表FormId
        /// </summary>
        public string TargetFormId = "";


        /// <summary>
        /// 当前联查报表中，要查询的单据号字段
        /// </summary>
        public string CurQueryEntry = "";

        /// <summary>
        /// CurQueryEntry的id
        /// </summary>
        public string CurQueryEntryId = "";

        /// <summary>
        /// 抽象的手工勾兑信息类
        /// </summary>
        protected BillBlendInfo _BillBlendInfo;

        /// <summary>
        /// 抽象的手工勾兑信息类
        /// </summary>
        public BillBlendInfo BillBlendInfo
        {
            get
            {
                // Same lazy pattern as BillRecPayBillInfo, keyed by the view's form id.
                if (_BillBlendInfo is null)
                {
                    _BillBlendInfo = new BillBlendInfo(this.View.BillBusinessInfo.GetForm().Id);
                }
                return _BillBlendInfo;
            }
        }

        /// <summary>
        ///页面打开赋值关键属性
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);

            // Both metadata objects are rebuilt from the opening parameter's FormId, replacing any
            // that were built lazily earlier.
            _BillRecPayBillInfo = new BillRecPayBillInfo(e.OpenParameter.FormId);
            _BillBlendInfo = new BillBlendInfo(e.OpenParameter.FormId);

        }
        #endregion


        #region 工具条点击
        /// <summary>
        /// 工具条补点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // The split-query and query-blend buttons both open the same blend record list, and
            // the key comparison ignores case.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbSplitQuery") || StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryBlend"))
            {
                OpenBlendRecordDetails();
            }
        }
        /// <summary>
        /// 工具条点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Every clicked key, including ones handled below, first goes to ShowMatchRecord
            // together with the subsystem key for this form.
            string subSystemKey = BaseFunction.GetSubSystemKeyByFormID(this.View);
            //显示匹配记录
            ShowMatchRecord.ShowMatchRecordForList(e.BarItemKey, View, ListView, subSystemKey);


            // Each handled key returns at once, so later checks never see it.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryReceiptBill"))
            {
                //票据导航
                BaseFunction.ShowReceiptBill(View);
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbQueryTradeDetailBill"))
            {
                //银行交易明细导航
                BaseFunction.ShowTradeDetailBill(View);
                return;
            }
        }
        /// <summary>
        /// 打开使用的票据列表
        /// </summary>
        public virtual void OpenUsedBillList()
        {
            // Zero selected rows and more than one selected row are both rejected; the drill-down
            // works on exactly one row.
            if (this.ListView.SelectedRowsInfo is null || this.ListView.SelectedRowsInfo.Count <= 0 || this.ListView.SelectedRowsInfo.Count > 1)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("请选择一条分录再进行联查！", "003192000009325", SubSystemType.FIN, new object[] { }));
                return;
            }
            // The first selected primary key is parsed as a long and used as the bill's Fid when
            // querying its settlement org.
            string[] pkValues = ListView.SelectedRowsInfo.GetPrimaryKeyValues();
            long currOrgId = Convert.ToInt64(pkValues[0]);
            string filter = $"Fid = {currOrgId}";
            DynamicObject billObj = BaseFunction.GetBasePerpty(Context, ListView.BillBusinessInfo.GetForm().Id, "FSETTLEORGID", filter).FirstOrDefault();
            // This settlement org is the org whose view permission on TargetFormId is checked
            // next.
            Int64 settleOrgId = Convert.ToInt64(billObj["FSETTLEORGID"]);

            if (!AccessServiceHelper.PermissionAuthExView(this.Context, View.OpenParameter.SubSystemId, TargetFormId, settleOrgId))
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有查看票据的权限！", "003192000009323", SubSystemType.FIN));
                return;
            }
            // The full bill is loaded so that the entry collection named by CurQueryEntry can be
            // read.
            var dataobj = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(this.Context, this.ListView.SelectedRowsInfo[0].PrimaryKeyValue, this.View.BillBusinessInfo.GetDynamicObjectType());
            if (ObjectUtils.IsNullOrEmpty(dataobj))
            {
                return;
            }
            var itemList = dataobj[CurQueryEntry] as DynamicObjectCollection;
            if (itemList is null || itemList.Count <= 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前单据没有使用的票据！", "003192000009324", SubSystemType.FIN));
                return;
            }
            string priKeyValue = string.Empty;
            // Rows that are null or have a null CurQueryEntryId are skipped, so entry IDs 5, null
            // and 7 give "5,7". The query is deferred and runs again for Count and for Join.
            var qryValueList = itemList.Where((dy) => dy != null && dy[CurQueryEntryId] != null).Select((dy) => Convert.ToInt64(dy[CurQueryEntryId]));
            if (qryValueList != null && qryValueList.Count() > 0)
            {
                priKeyValue = string.Join(",", qryValueList);
            }
            // A result of exactly "0", meaning a single entry with ID 0, is treated the same as
            // having no used bills.
            if (priKeyValue.IsNullOrEmptyOrWhiteSpace() || priKeyValue == "0")
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前单据没有使用的票据！", "003192000009324", SubSystemType.FIN));
                return;
            }
            ListShowParameter lsp = new ListShowParameter();
            lsp.PageId = Guid.NewGuid().ToString();
            lsp.FormId = TargetFormId;
            // Org isolation is turned off for the opened list.
            lsp.IsIsolationOrg = false;
            lsp.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // AbstractRecPayList.PrepareFilterParameter reads this key to filter on these IDs.
            lsp.CustomParams.Add("BillPrimaryKeys", priKeyValue);
            this.View.ShowForm(lsp);
        }
        /// <summary>
        /// 打开勾兑记录表
        /// </summary>
        public virtual void OpenBlendRecordDetails()
        {
            if (this.ListView.SelectedRowsInfo is null || this.ListView.SelectedRowsInfo.Count <= 0 || this.ListView.SelectedRowsInfo.Count > 1)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("请选择一条分录再进行联查！", "003192000009325", SubSystemType.FIN));
                return;
            }
            var billObj = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(this.Context, this.ListView.SelectedRowsInfo[0].PrimaryKeyValue, this.View.BillBusinessInfo.GetDynamicObjectType());
            if (ObjectUtils.IsNullOrEmpty(billObj))
            {
                return;
            }
            // The settlement org is read from the fixed "SETTLEORGID_Id" property, not from
            // BillBlendInfo's org fields.
            var orgId = Convert.ToInt64(billObj["SETTLEORGID_Id"]);

            // Permission is checked on the CN_BLENDDATA form for the bill's settlement org.
            if (!AccessServiceHelper.PermissionAuthExView(this.Context, this.View.OpenParameter.SubSystemId, "CN_BLENDDATA", orgId))
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有查看勾兑记录的权限！", "003192000009326", SubSystemType.FIN));
                return;
            }

            // ProEntry comes from BillBlendInfo and is empty for form ids that BillBlendInfo does
            // not map.
            var blendEntry = billObj[this.BillBlendInfo.ProEntry] as DynamicObjectCollection;
            // A missing or empty entry collection returns without showing any message.
            if (ObjectUtils.IsNullOrEmpty(blendEntry) || blendEntry.Count <= 0)
            {
                return;
            }
            string priKeyValue = string.Empty;
            // Only rows whose blend flag is true contribute their ID, so rows {ID 11 true, ID 12
            // false} give "11".
            var qryValueList = blendEntry.Where((dy) => dy != null && dy[this.BillBlendInfo.ProBlend] != null && Convert.ToBoolean(dy[this.BillBlendInfo.ProBlend])).Select((dy) => Convert.ToInt64(dy["ID"]));
            if (qryValueList is null || qryValueList.Count() <= 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前选中单据没有勾对！", "003192000009328", SubSystemType.FIN));
                return;
            }
            priKeyValue = string.Join(",", qryValueList);
            ListShowParameter listParameter = new ListShowParameter();
            listParameter.PageId = Guid.NewGuid().ToString();
            listParameter.FormId = "CN_BLENDDATA";
            listParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // The blend list receives the source form id and the blended entry IDs.
            listParameter.CustomParams.Add("SRCBILLFORMID", this.View.BillBusinessInfo.GetForm().Id);
            listParameter.CustomParams.Add("SRCENTRYID", priKeyValue);
            this.View.ShowForm(listParameter);
        }
        #endregion


        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // The helper's result replaces e.Cancel outright, so a cancel set by the base call is
            // overwritten by this value.
            e.Cancel = BaseFunction.ControlUnAuditWhenMatch(this.Context, this.View, e);
        }
    }
}
