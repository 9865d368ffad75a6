/*
 * Drives a report form that lists timely-costing check results for one accounting system,
 * organization and policy, and lets the user open or export the details behind each check item.
 * The three IDs are set either by the opener or by the filter dialog, whose callback stores the
 * filter object and refills the header and grid. Every later action reads those IDs: the row
 * button opens a detail form for one check item, and the export button sends the non-passing items
 * to the service and downloads the file it returns. Without the feature license the form is
 * blocked unless the product is a demo version.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 即时成本检查报告客户端插件
    /// </summary>
    [System.ComponentModel.Description("即时成本检查报告客户端插件")]
    public class TimelyAcctgCheckReportPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Last filter object returned by the filter dialog; it is handed back to the dialog as its
        /// default, so reopening the filter shows the previous choice. It is null until the first
        /// filter is confirmed.
        /// </summary>
        private DynamicObject _dy;

        /// <summary>
        /// These IDs are public so an opener can set them before the form initializes; zero means
        /// no scope has been chosen yet.
        /// </summary>
        public long _acctgSystemId { get; set; }
        public long _acctgOrgId { get; set; }
        public long _acctgPolicyId { get; set; }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // A zero system ID means nothing preset the scope, so the filter opens in on-load
            // mode, where cancelling closes the whole form instead of leaving it empty.
            if (_acctgSystemId == 0)
            {
                ShowFilter(true);
            }
        }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            var productModelContainer = ProductModelContainerFactory.TryGetCurrent(e.Context);
            KDProduct product = productModelContainer.KDProduct;
            // The feature check runs only when product information is available and it is not a
            // demo version.
            if (product != null && !product.BOS.IsDemoVersion)
            {
                FeatureVerifier.CheckFeature(e.Context, "JSCBHS");
            }
        }

        /// <summary>
        /// 工具栏按钮后事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            if (e.BarItemKey.Equals("tbFilter"))
            {
                ShowFilter();
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // Upper-casing makes this key match regardless of case, while the filter key above is
            // compared case-sensitively.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBALLINFOBUTTON":
                    DoExportAllInfo();
                    break;
            }
        }

        /// <summary>
        /// 引出所有
        /// </summary>
        private void DoExportAllInfo()
        {
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            List<DynamicObject> dynamicObjs = View.Model.GetEntityDataObject(entity).ToList();

            //检查项对应字典
            Dictionary<long, string> checkItemIdNames = new Dictionary<long, string>();
            foreach (DynamicObject dy in dynamicObjs)
            {
                // Only rows whose result is not "0" are exported. A check item ID appearing in two
                // such rows would make Add throw.
                if (!dy["CheckResult"].Equals("0"))
                {
                    checkItemIdNames.Add(Convert.ToInt64(dy["CheckItem_Id"]),
                        (dy["CheckItem"] as DynamicObject)["Name"].ToString());
                }
            }

            // The service builds the export for the collected items using the detail form's layout
            // and returns file URLs. Only the first URL is downloaded.
            List<string> urlList = TimelyAccountingServiceHelper.DoOutPutCheckDetail(Context,
                _acctgSystemId, _acctgOrgId, _acctgPolicyId, checkItemIdNames, "HS_TimelyLogDetail");
            if (urlList.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("没有需要引出的数据！", "003043000010733", SubSystemType.FI));
                return;
            }
            DownLoadFile(urlList[0]);
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        private void DownLoadFile(string url)
        {
            //打开文件下载界面
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "BOS_FileDownLoad";
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            // These parameters tell the download form which generated file to offer.
            showParameter.CustomParams.Add("IsExportData", "true");
            showParameter.CustomParams.Add("url", url);
            View.ShowForm(showParameter);
        }

        /// <summary>
        /// 分录按钮列点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Negative row indexes are ignored because they do not point at a data row.
            if (e.Row < 0)
            {
                return;
            }
            // The IDs are passed as strings because custom parameters are string-valued. The
            // detail form receives the same scope plus the clicked row's check item.
            long checkItemId = this.View.Model.GetBaseDataID("FCheckItem", e.Row);
            var showParams = new DynamicFormShowParameter();
            showParams.FormId = "HS_TimelyLogDetail";
            showParams.CustomParams.Add("AcctgSystemId", Convert.ToString(_acctgSystemId));
            showParams.CustomParams.Add("AcctgOrgId", Convert.ToString(_acctgOrgId));
            showParams.CustomParams.Add("AcctgPolicyId", Convert.ToString(_acctgPolicyId));
            showParams.CustomParams.Add("CheckItemId", Convert.ToString(checkItemId));

            // Setting the parent page ties the new tab to this report page.
            showParams.ParentPageId = View.PageId;
            showParams.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(showParams);
        }

        /// <summary>
        /// 显示过滤界面
        /// </summary>
        /// <param name="isOnload"></param>
        private void ShowFilter(bool isOnload = false)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "HS_TimelyAcctgLogFilter";
            showParameter.CustomComplexParams.Add("default", _dy);

            View.ShowForm(showParameter, delegate (FormResult result)
            {
                // Only a confirmed filter returns a FilterParameter. Missing IDs fall back to
                // zero, and the grid is rebuilt right after the scope changes.
                if (result.ReturnData is FilterParameter tempFilter)
                {

                    _dy = tempFilter.CustomFilter;
                    _acctgSystemId = _dy.GetValue("AcctgSystemId_Id", 0L);
                    _acctgOrgId = _dy.GetValue("AcctgOrgId_Id", 0L);
                    _acctgPolicyId = _dy.GetValue("AcctgPolicyId_Id", 0L);
                    BindErrorLog();
                }
                else
                {
                    //进入页面时要求过滤，点取消关闭界面
                    if (isOnload)
                    {
                        View.Close();
                    }
                }
            });
        }

        /// <summary>
        /// 绑定过滤后数据
        /// </summary>
        private void BindErrorLog()
        {
            DynamicObject metaData = TimelyAccountingServiceHelper.GetTimelyCostTable(View.Context, _acctgSystemId, _acctgOrgId, _acctgPolicyId);
            // Header fields are filled only when the service finds a matching record, so stale
            // header values can remain; the grid below is refreshed either way.
            if (metaData != null)
            {
                View.Model.SetValue("FAcctgSystem", metaData["AcctgSystem"]);
                View.Model.SetValue("FAcctgOrg", metaData["AcctgOrg"]);
                View.Model.SetValue("FAcctgPolicy", metaData["AcctgPolicy"]);
                View.Model.SetValue("FBeginTime", metaData["FACCTGSTARTTIME"]);
                View.Model.SetValue("FEndTime", metaData["FACCTGENDTIME"]);
                // The period label is built from the localized "{0}年{1}期" template, with FYEAR and
                // FPERIOD filling the two slots.
                View.Model.SetValue("FCurPeriod", string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758", SubSystemType.FI), metaData["FYEAR"], metaData["FPERIOD"]));
            }
            BindErrorLogDetail();
        }

        /// <summary>
        /// 绑定错误日志
        /// </summary>
        private void BindErrorLogDetail()
        {
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            var rows = TimelyAccountingServiceHelper.GetCheckReportEntity(View.Context, _acctgSystemId, _acctgOrgId, _acctgPolicyId, entity.DynamicObjectType);
            // When the service returns no rows, the grid is emptied, so a filter that finds
            // nothing shows no rows.
            if (rows.IsEmpty())
            {
                // Wrapping the change in BeginIniti/EndIniti applies the bulk edit as
                // initialization, and UpdateView then redraws the grid from the model.
                View.Model.BeginIniti();
                View.Model.GetEntityDataObject(entity).Clear();
                View.Model.EndIniti();
                View.UpdateView("FEntity");
                return;
            }

            View.Model.BeginIniti();
            DynamicObjectCollection collectionObj = View.Model.GetEntityDataObject(entity);
            collectionObj.Clear();
            // Sequence numbers are reassigned from 1 in service order, so three returned rows get
            // Seq 1, 2 and 3 whatever values they carried.
            int num = 1;
            foreach (var dy in rows)
            {
                dy["Seq"] = num;
                collectionObj.Add(dy);
                num++;
            }
            View.Model.EndIniti();
            View.UpdateView("FEntity");
        }
    }
}
