/*
 * Runs outbound stock cost accounting through a queue and shows its progress on the form.
 * RunOutStockAcctgCal submits each entry of the inherited ParameterList as a queue calculation.
 * OnQueryProgressValue polls the server for the matching task rows, turns their progress into one
 * overall percentage, and passes the rows to UpdateCalEntity. UpdateCalEntity either updates the
 * FCalEntity queue grid in place or rebuilds it. Buttons in the grid open the error summary or the
 * task sequence for a row, and changing FINSTOCKCALBOX is gated by a permission check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Business.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;


namespace IxbeNo.FIN.HS.Business.PlugIn
{
    [Description("出库成本核算(队列模式)客户端插件")]
    public class OutStockAcctgQueueEdit : OutStockAcctgEdit
    {

        /// <summary>
        /// Accepts any number of selected organizations in queue mode.
        /// </summary>
        protected override bool CheckSelectOrgCount(int count)
        {
            return true;
        }

        /// <summary>
        /// 执行出库成本核算
        /// </summary>
        protected override void RunOutStockAcctgCal()
        {
            foreach (var parameter in ParameterList)
            {
                // Every parameter is switched to the queue service type before it is sent to
                // OutStockAcctg.
                parameter.CalServiceType = CalServiceType.QueueCalServiceType;
                string cacheKey = AcctgStencilServiceHelper.OutStockAcctg(this.View.Context, parameter);
                // 若缓存key不是为空，则重新设置计算ID，这样重新计算时才能定位到对应计算
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cacheKey))
                {
                    ParamUtil.ResetComputeId(parameter, cacheKey);
                }
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            switch (e.Key.ToUpperInvariant())
            {
                case "FINSTOCKCALBOX":
                    // Ticking or clearing FINSTOCKCALBOX is cancelled unless the user holds the
                    // given permission item on HS_CALSTOCKIN. Other fields pass through unchanged.
                    if (!this.IsPermissionAuthored("HS_CALSTOCKIN",
                            "6e44119a58cb4a8e86f6c385e14a17ad"))
                    {
                        e.Cancel = true;
                        return;
                    }
                    break;
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // A negative row means no data row was clicked, so nothing opens.
            if (e.Row < 0)
            {
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FCalReport"))
            {
                // 查看核算错误信息
                long acctgId = this.View.Model.GetValue<long>("FAcctgId", e.Row);
                // A zero accounting id means the row has no error log, so a message is shown.
                // Otherwise HS_AcctgErrorLogSum opens and receives the id as the AcctgId custom
                // parameter.
                if (acctgId == 0)
                {
                    View.ShowMessage(ResManager.LoadKDString("没有核算错误信息！", "003043000000913",
                        SubSystemType.FIN));
                    return;
                }

                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "HS_AcctgErrorLogSum";
                showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
                showParameter.CustomComplexParams.Add("AcctgId", acctgId);
                this.View.ShowForm(showParameter);
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FCalLog"))
            {
                // 查看核算日志处理进度
                long taskId = this.View.Model.GetValue<long>("FTaskId", e.Row);
                // The task sequence bill opens in a new main tab, keyed by the row's task id.
                var showParameter = new BillShowParameter();
                showParameter.PKey = taskId.ToString();
                showParameter.FormId = "HS_CalTaskSeq";
                showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
                this.View.ShowForm(showParameter);
            }
        }

        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // Polling stops once the bar reaches 100 or when nothing has been submitted.
            if (ListUtils.IsEmpty(this.ParameterList) || e.Value >= 100)
            {
                return;
            }

            // 获取所有核算对应的核算任务数据项，若无任务数据则跳过
            var calProcessRows = AcctgStencilServiceHelper.GetCalProgressEntity(this.Context, this.ParameterList);
            if (ListUtils.IsEmpty(calProcessRows))
            {
                return;
            }

            // Overall progress is the mean of the task percentages. The sum is first rounded to a
            // whole number, then divided by the task count and converted to int. For example,
            // tasks at 40.5, 60.2 and 100 sum to 200.7, which rounds to 201, and 201 / 3 gives 67.
            decimal totalProgress = MathUtil.Round(calProcessRows.Sum(o => Convert.ToDecimal(o["FCALPROGRESS"])),
                0, RoundMode.MidpointRounding);

            e.Value = Convert.ToInt32(totalProgress / calProcessRows.Count());
            this.UpdateCalEntity(calProcessRows);
        }

        /// <summary>
        /// 刷新核算队列处理进度
        /// </summary>
        /// <param name="calProcessRows"></param>
        private void UpdateCalEntity(IEnumerable<DynamicObject> calProcessRows)
        {
            Entity calentity = this.View.BusinessInfo.GetEntity("FCalEntity");
            DynamicObjectCollection modelEntity = this.View.Model.GetEntityDataObject(calentity);
            // When the grid has as many rows as there are tasks, rows are matched by task id and
            // only progress, status and time span change. FID must be unique here, since
            // ToDictionary throws on a repeated key. A grid row with no matching task keeps its
            // old values but is still redrawn.
            if (modelEntity.Count == calProcessRows.Count())
            {
                // 关联核算任务ID一致，使用核算任务ID做关联
                var queueRowDict = calProcessRows.ToDictionary(o => Convert.ToInt64(o["FID"]), o => o);
                foreach (var queueRow in modelEntity)
                {
                    long taskId = Convert.ToInt64(queueRow["TaskId"]);
                    if (queueRowDict.TryGetValue(taskId, out var processTask))
                    {
                        // Progress is shown with two decimals and a percent sign, so 33.456
                        // becomes 33.46%.
                        queueRow["CalProgress"] = $"{MathUtil.Round(Convert.ToDecimal(processTask["FCALPROGRESS"]), 2, RoundMode.MidpointRounding)}%";
                        queueRow["CalStatus"] = processTask["FTASKSTATUS"];
                        queueRow["CalSpanTime"] = processTask["FCALTIMESPAN"];
                    }

                    this.View.UpdateView("FCalProgress", modelEntity.IndexOf(queueRow));
                    this.View.UpdateView("FCalStatus", modelEntity.IndexOf(queueRow));
                    this.View.UpdateView("FCalSpanTime", modelEntity.IndexOf(queueRow));
                }
            }
            else
            {
                // 初始化或缺少部分核算任务时，重新刷新队列明细
                modelEntity.Clear();
                // A count mismatch, including the first poll on an empty grid, rebuilds the grid
                // from the task rows. The rows are numbered from 1 in the order the service
                // returned them.
                int seq = 1;
                foreach (var row in calProcessRows)
                {
                    var newRow = calentity.DynamicObjectType.CreateInstance() as DynamicObject;
                    newRow["TaskId"] = row["FID"];
                    newRow["CalSeq"] = seq++;
                    newRow["TaskCreateTime"] = row["FTASKCREATETIME"];
                    newRow["CalStatus"] = row["FTASKSTATUS"];
                    newRow["CalProgress"] = $"{MathUtil.Round(Convert.ToDecimal(row["FCALPROGRESS"]), 2, RoundMode.MidpointRounding)}%";
                    newRow["CalSpanTime"] = row["FCALTIMESPAN"];
                    newRow["AcctgSystem"] = row["FACCTSYSTEM"];
                    newRow["AcctgOrg"] = row["FACCTORG"];
                    newRow["AcctgId"] = row["FACCTGID"];
                    newRow["AcctPolicy"] = row["FACCTPOLICY"];
                    // Year and period are packed as year × 100 + period, so year 2000 with period
                    // 7 becomes 200007, and the values sort by year and then by period.
                    newRow["YearPeriod"] =
                        Convert.ToInt32(row["FYEAR"]) * 100 + Convert.ToInt32(row["FPERIOD"]);
                    newRow["CalLog"] = ResManager.LoadKDString("查看", "0034861000023297", SubSystemType.FIN);
                    newRow["CalReport"] = "查看";
                    modelEntity.Add(newRow);
                }

                // After a rebuild the whole FCalEntity grid is redrawn.
                this.View.UpdateView("FCalEntity");
            }
        }

        /// <summary>
        /// 预打开。
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The license check runs with the caption of the form being opened, before the base
            // pre-open handling.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }
    }
}
