/*
 * Shows the log of an automated cost workbench run. When the form creates its new data, it first
 * fills the header fields from the open parameters. It then builds one entry row for each record
 * in "BILLENTRYS" that has a matching business-info entry in "busInfoDic". While the rows are
 * built, it collects two texts, numbered handling suggestions and reasons why checks could not
 * run, and writes them into the "FSuggest" and "FSimpleMsg" controls.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    [Description("成本工作台智能执行日志")]
    public class WorkbenchAutomateLogEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 界面加载好后显示数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            BindHeadData();

            BindEntryData();
        }

        /// <summary>
        /// 绑定页面数据
        /// </summary>
        private void BindHeadData()
        {
            // Each id and the year/period come from the open parameters; a missing parameter
            // converts to 0 rather than failing.
            var strAcctgSystemID = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctSystemID"));
            var strAcctgOrgID = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("finOrgID"));
            var strAcctPolicyId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctPolicyId"));
            var year = Convert.ToInt32(this.View.OpenParameter.GetCustomParameter("year"));
            var period = Convert.ToInt32(this.View.OpenParameter.GetCustomParameter("Period"));

            this.View.Model.SetValue("FACCTGSYSTEMID", strAcctgSystemID);
            this.View.Model.SetValue("FACCTGORGID", strAcctgOrgID);
            this.View.Model.SetValue("FACCTPOLICYID", strAcctPolicyId);
            // The year and period fill the two placeholders of the localized period text.
            this.View.Model.SetValue("FYEARPERIOD", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FIN), year, period));
        }

        /// <summary>
        /// 绑定执行日志明细
        /// </summary>
        private void BindEntryData()
        {
            // Both parameters must be supplied with exactly these types, because the loop below
            // uses them without null checks.
            var entryObjs = this.View.OpenParameter.GetCustomParameter("BILLENTRYS") as DynamicObjectCollection;
            var dataObjDic = this.View.OpenParameter.GetCustomParameter("busInfoDic") as Dictionary<string, DynamicObject>;

            // Only counts rows actually created, so it stays aligned with the new entry row when
            // records without business info are skipped.
            var rowIndex = 0;
            // Rows are filled between this call and EndIniti, and the grid is refreshed once
            // afterwards.
            this.View.Model.BeginIniti();
            // 无法检查原因备注
            var unCheckedMsg = new StringBuilder();
            // Starts the reasons text with the summary message; a missing parameter converts to an
            // empty line.
            unCheckedMsg.AppendLine(Convert.ToString(this.View.OpenParameter.GetCustomParameter("SimpleMsg")));

            // 自动生成了建议的处理意见
            var suggestMsg = new StringBuilder();
            var suggestSeq = 0;

            // Sorting by SEQ fixes both the row order and the order in which suggestions are
            // numbered.
            var orderSortObjs = entryObjs.OrderBy(i => Convert.ToInt32(i["SEQ"])).ToList();
            foreach (var item in orderSortObjs)
            {
                // The key joins the check item id and the sequence, e.g. "HS_OutStockAcctg_3".
                // Records without a matching key produce no row and add no text.
                var uniqueKey = string.Format("{0}_{1}", item["CheckItemId_Id"], item["SEQ"]);
                if (dataObjDic.ContainsKey(uniqueKey))
                {
                    // 业务名称
                    var busName = Convert.ToString(dataObjDic[uniqueKey]["BusinessObjectName"]);
                    if (string.IsNullOrWhiteSpace(busName))
                    {
                        // Falls back to the name of the linked business object when no business
                        // name is stored.
                        busName = Convert.ToString((dataObjDic[uniqueKey]["BusinessObjectId"] as DynamicObject)["Name"]);
                    }
                    // 出库成本核算还需要获取检查原因备注
                    if (Convert.ToString(item["CheckItemId_Id"]) == "HS_OutStockAcctg")
                    {
                        var errMsg = Convert.ToString(item["AutoMateLog"]);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            // Only the out-stock accounting check adds its log to the reasons
                            // text, one sentence per line.
                            unCheckedMsg.AppendLine(Convert.ToString(item["AutoMateLog"]) + "。");
                        }
                    }

                    // 插入单据行
                    this.View.Model.CreateNewEntryRow("FEntity");
                    this.Model.SetValue("FBusinessName", busName, rowIndex);
                    this.Model.SetValue("FCheckResult", item["CheckResult"], rowIndex);
                    var autoStatus = Convert.ToString(item["AutoMateStatus"]);
                    var autoMateLog = Convert.ToString(item["AutoMateLog"]);
                    this.Model.SetValue("FAutoMateStatus", autoStatus, rowIndex);
                    // Statuses are compared as the enums' numeric strings. A finished run whose
                    // check was already completed, automatically or by hand, shows a fixed message
                    // instead of its own log.
                    if (autoStatus == WorkbenchAutoMateStatus.Finish.ToString("D"))
                    {
                        var compStatus = Convert.ToString(item["CompStatus"]);
                        if (compStatus == WorkbenchStatus.Completed.ToString("D") || compStatus == WorkbenchStatus.CompletedByManmade.ToString("D"))
                        {
                            autoMateLog = ResManager.LoadKDString("检查结果已完成，无需执行", "0034861000022402", SubSystemType.FIN);
                        }
                    }
                    this.Model.SetValue("FAutoMateLog", autoMateLog, rowIndex);
                    this.Model.SetValue("FAutoMateStartDate", item["AutoMateStartDate"], rowIndex);
                    this.Model.SetValue("FAutoMateEndDate", item["AutoMateEndDate"], rowIndex);
                    // Elapsed minutes are rounded to two decimals; a start of 10:00:00 and an end
                    // of 10:01:30 give 1.5.
                    var time = Math.Round((Convert.ToDateTime(item["AutoMateEndDate"]) - Convert.ToDateTime(item["AutoMateStartDate"])).TotalMinutes, 2);
                    this.Model.SetValue("FElapsedTime", time, rowIndex);
                    // 建议处理意见
                    var suggest = Convert.ToString(item["AutoMateSuggest"]);
                    if (!string.IsNullOrWhiteSpace(suggest))
                    {
                        // The counter advances only for non-empty suggestions, so the list reads
                        // "1、", "2、" without gaps.
                        suggestMsg.Append(++suggestSeq + "、");
                        suggestMsg.AppendLine(Convert.ToString(item["AutoMateSuggest"]) + "；");
                    }
                    rowIndex++;
                }
            }
            this.View.Model.EndIniti();
            this.View.UpdateView("FEntity");
            // Both texts are set on the controls directly rather than through the model.
            this.View.GetControl("FSuggest").Text = suggestMsg.ToString();
            this.View.GetControl("FSimpleMsg").Text = unCheckedMsg.ToString();
        }
    }
}
