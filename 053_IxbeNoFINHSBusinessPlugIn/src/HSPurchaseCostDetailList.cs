/*
 * Adds a "get cost detail" command to the purchase cost detail list and sets a default sort order.
 * BarItemClick chooses the bills to process: the selected rows, or the whole list after a
 * confirmation when it holds more than 10 bills. UpdateCostDetail builds a map from id to bill
 * number. It sets aside each bill that the common service reports as already having a voucher and
 * records a failed result for it. It passes the rest to DoUpdateCostDetail. That method shows a
 * progress form while the cost service runs, then closes the form and shows the results. The list
 * view is refreshed after every run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 采购费用明细列表插件
    /// </summary>
    [HotUpdate]
    [Description("采购费用明细列表插件")]
    public class HSPurchaseCostDetailList : AbstractListPlugIn
    {
        /// <summary>
        /// Only fills in a sort when none was given. If the cost entry is among the selected
        /// entities and is marked selected, rows sort by bill number and then cost sequence;
        /// otherwise they sort by bill number alone.
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);

            // FirstOrDefault yields null when no FENTITYCOST entity is listed, and the null check
            // below covers that case.
            var checkedEntity =
                e.SelectedEntities.Where(entity => entity.Key.EqualsIgnoreCase("FENTITYCOST")).FirstOrDefault();


            if (string.IsNullOrWhiteSpace(e.SortString))
            {
                if (checkedEntity != null && checkedEntity.Selected)
                {
                    e.SortString = "FBILLNO,FCOSTSEQ";
                }
                else
                {
                    e.SortString = "FBILLNO";
                }
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbGetCostDetail":
                    {
                        // The license check for this operation runs before any rows are read.
                        LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("获取成本明细", "003043000022265", SubSystemType.FIN));

                        ListSelectedRowCollection lstRows = this.ListView.SelectedRowsInfo;
                        // With a selection, only the selected bills are processed; with no
                        // selection, the whole list is processed.
                        if (lstRows != null && lstRows.Count > 0)
                        {
                            this.UpdateCostDetail(lstRows);
                        }
                        else
                        {
                            var lstPkData = this.ListModel.GetPKData();
                            // The prompt appears only above 10 bills: 11 bills ask for
                            // confirmation, while 10 or fewer run straight away.
                            if (lstPkData.Count > 10)
                            {
                                this.View.ShowMessage(ResManager.LoadKDString("确定要对当前列表所有单据获取成本明细？", "003043000039681", SubSystemType.FIN),
                                    MessageBoxOptions.YesNo, r =>
                                    {

                                        if (r == MessageBoxResult.Yes)
                                        {
                                            this.UpdateCostDetail();
                                            return;
                                        }

                                        // Answering No cancels the bar item event, so no update
                                        // runs.
                                        e.Cancel = true;
                                    });
                            }
                            else
                            {
                                this.UpdateCostDetail();
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// A null or empty selection means the whole list. Bills that already have a voucher are
        /// filtered out before the service call, and each of them is reported as a failed operate
        /// result.
        /// </summary>
        private void UpdateCostDetail(ListSelectedRowCollection selectedRows = null)
        {
            IOperationResult result = new OperationResult();
            Dictionary<long, string> dctFidBillNo = new Dictionary<long, string>();
            if (selectedRows != null && selectedRows.Count > 0)
            {
                foreach (var selectedRow in selectedRows)
                {
                    // A repeated primary key keeps a single entry, holding the last bill number
                    // written for it.
                    dctFidBillNo[Convert.ToInt64(selectedRow.PrimaryKeyValue)] = selectedRow.BillNo;
                }
            }
            else
            {
                dctFidBillNo = GetFidBillNoDct();
            }

            List<long> lstPkValue = new List<long>();

            // Ids absent from the returned dictionary are treated as having no voucher and are
            // kept for the update.
            var dctResult = CommonServiceHelper.JudgeIsGenerateVoucher(this.Context, "HS_PurchaseExpenseDetail", dctFidBillNo.Keys);
            foreach (KeyValuePair<long, string> kvp in dctFidBillNo)
            {
                bool bGenerate = false;
                if (dctResult.TryGetValue(kvp.Key, out bGenerate))
                {
                    if (bGenerate == true)
                    {
                        OperateResult operateResult = new OperateResult();
                        operateResult.Name = ResManager.LoadKDString("凭证生成检查", "003043000039679", SubSystemType.FIN);
                        operateResult.Message = string.Format(ResManager.LoadKDString("费用应付单：{0} 已生成凭证，不能重新获取成本明细。", "003043000039680", SubSystemType.FIN), kvp.Value);
                        operateResult.SuccessStatus = false;
                        result.OperateResult.Add(operateResult);
                        // A bill with a voucher is skipped here, so it never reaches the list sent
                        // to the cost service.
                        continue;
                    }
                }
                lstPkValue.Add(kvp.Key);
            }

            // When every bill was rejected, the rejection results are shown here, because
            // DoUpdateCostDetail, which would otherwise show them, is not called.
            if (lstPkValue.Count > 0)
            {
                DoUpdateCostDetail(lstPkValue, result);
            }
            else if (result.OperateResult.Count > 0)
            {
                this.View.ShowOperateResult(result.OperateResult);
            }

            
            // The refresh runs whether the update happened, failed or was skipped entirely.
            this.View.Refresh();

            
        }
        

        /// <summary>
        /// Runs the cost service for the given ids behind a progress form. In every outcome it
        /// closes that form and shows the rejections collected in opResult. It reports success only
        /// if the service did not throw.
        /// </summary>
        private void DoUpdateCostDetail(List<long> lstPkValue, IOperationResult opResult)
        {
            //进度条
            string strProgress = ResManager.LoadKDString("正在获取成本", "003018000024650", SubSystemType.FIN, new object[0]);
            // The progress form gets an empty callback, and its page id is kept so the form can be
            // found and closed in the finally block.
            DynamicFormShowParameter showParameter = ViewUtils.ShowProcessForm(this.View, t =>
            { }, false, strProgress);

            // The current language is set from the context before the service call.
            CultureInfoUtils.SetCurrentLanguage(this.Context);

            bool bErr = false;
            try
            {
                PurchaseCostDetailServiceHelper.UpdatePurchaseCostDetail(this.Context, lstPkValue);
            }
            catch (Exception exc)
            {
                // The message and stack trace of any exception are shown to the user, and the
                // error flag suppresses the success notice.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(exc.Message);
                sb.AppendLine(exc.StackTrace);

                this.View.ShowErrMessage(sb.ToString());
                bErr = true;
            }
            finally
            {
                // The progress value is set to 100 and the form is closed even after an exception;
                // the closed view is sent as a form action to the client.
                this.View.Session["ProcessRateValue"] = 100;

                var processView = this.View.GetView(showParameter.PageId);
                if (processView != null)
                {
                    processView.Close();

                    this.View.SendDynamicFormAction(processView);
                }

                if (opResult.OperateResult.Count > 0)
                {
                    this.View.ShowOperateResult(opResult.OperateResult);
                }

                if (!bErr)
                {
                    // The count shown is the number of ids sent to the service, not a figure
                    // returned by it.
                    this.View.ShowNotificationMessage(string.Format(ResManager.LoadKDString("总共有{0}张费用应付单更新成本信息成功。", "003043000021559", SubSystemType.FIN), lstPkValue.Count));
                }
            }
        }

        private Dictionary<long, string> GetFidBillNoDct()
        {
            // Reads rows from 0 up to the number of primary keys, so every row in the list model
            // is read for its FID and FBILLNO.
            var dctFidBillNo = this.ListModel.GetData(0, this.ListModel.GetPKData().Count, false);

            Dictionary<long, string> dct = new Dictionary<long, string>();
            foreach (var dynamicObject in dctFidBillNo)
            {
                dct[Convert.ToInt64(dynamicObject["FID"])] = Convert.ToString(dynamicObject["FBILLNO"]);
            }

            return dct;
        }

        private string GetDefultFilter()
        {
            var date = TimeServiceHelper.GetSystemDateTime(this.Context);
            // Builds a half-open range for the current month: a system date in month m gives the
            // first day of m up to, but not including, the first day of m+1. AddMonths rolls
            // December into January of the next year.
            DateTime startDate = Convert.ToDateTime($"{date.Year}-{date.Month}-01");
            DateTime endDate = startDate.AddMonths(1);

            return string.Format("FDATE>={0} AND FDATE<{1}", DateTimeFormatUtils.ToKSQlFormat(startDate), DateTimeFormatUtils.ToKSQlFormat(endDate));
        }
    }
}
