/*
 * Shows the accounting calculation queue on a form: waiting tasks (status "A") fill the FEntity
 * grid and running tasks (status "B") fill FCalEntity, each with resource and task totals. After
 * binding, system parameters set the header counts and the pause and resume buttons. One fetch of
 * progress rows then fills both grids, and the progress bar is started when a task was drawn. Each
 * later OnQueryProgressValue call fetches the rows again and repeats the same update until none
 * are left, which sets the value to 100. The four Cur*ID properties hold the ID range last drawn
 * for each grid, so unchanged lists are not rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.OutStockAcctg
{
    [Description("核算队列任务执行状况客户端插件")]
    public class OutStockCalQueueViewEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// The Queue pair holds the highest and lowest FID of the waiting tasks last written to
        /// FEntity, and the Cal pair does the same for FCalEntity. Each refresh compares against
        /// them to decide whether to rebuild a grid, and ClearData resets all four to 0.
        /// </summary>
        private long CurMaxQueueID { get; set; }
        private long CurMinQueueID { get; set; }
        private long CurMaxCalID { get; set; }
        private long CurMinCalID { get; set; }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 获取系统参数
            GetSystemParaData();

            // Parameters are loaded first so the counts and buttons are set even when no task
            // exists. The bar starts only if this update left a positive ID in either max
            // property, meaning at least one waiting or running task was drawn.
            IEnumerable<DynamicObject> calProcessRows = AcctgStencilServiceHelper.GetCalProgressEntity(this.Context);
            UpdateEntityData(calProcessRows);
            // 初始化进度条
            if (CurMaxCalID > 0 || CurMaxQueueID > 0)
            {
                // 启动进度条
                SetProgressStart();
            }
        }
        /// <summary>
        /// 单据工具栏
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpperInvariant())
            {
                // 暂停队列任务
                case "FBTNPAUSE":
                    UpdateQueueTaskStatus(true);
                    break;
                // 恢复队列任务
                case "FBTNRECOVER":
                    UpdateQueueTaskStatus(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 执行进度更新
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // Once the value has reached 100 the bar is finished, so nothing is fetched.
            if (e.Value >= 100)
            {
                return;
            }
            // 如果没有正在运行的计算任务或者队列执行任务，结束进度条
            IEnumerable<DynamicObject> dyRows = AcctgStencilServiceHelper.GetCalProgressEntity(this.Context);
            // An empty result sets 100 to end the bar. UpdateEntityData below then clears both
            // grids and the ID state, so the next run rebuilds from scratch.
            if (ListUtils.IsEmpty(dyRows))
            {
                e.Value = 100;
            }
            UpdateEntityData(dyRows);
        }
        protected void SetProgressBarHide()
        {
            // Only resets the bar to 0. It is reached when no tasks are left.
            ProgressBar progressBar = View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FProgressBar");
            if (progressBar != null)
            {
                progressBar.SetValue(0);
            }
        }

        protected void SetProgressStart()
        {
            ProgressBar progressBar = View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FProgressBar");
            if (progressBar != null)
            {
                // The bar is reset to 0 before Start, so a restarted bar does not carry an old
                // value.
                progressBar.InvokeControlMethod("SetCurrentValue", new object[] { 0 });
                progressBar.SetFoldingStyle(true);
                progressBar.Start(10);
            }

        }
        /// <summary>
        /// 初始化系统参数值
        /// </summary>
        private void GetSystemParaData()
        {
            // The two counts are written to the header fields below. A QueueCalTaskPause value of
            // "1" means the queue is paused, so only Recover is enabled; any other value,
            // including "0", enables only Pause, the same pairing UpdateQueueTaskStatus sets.
            int calResCount = Convert.ToInt32(CommonServiceHelper.GetSystemParaData(Context, 0, "CALRESCOUNT", "HS_SystemParameter", 0));
            int calTaskCount = Convert.ToInt32(CommonServiceHelper.GetSystemParaData(Context, 0, "CALTASKCOUNT", "HS_SystemParameter", 0));
            string paraValue = CommonServiceHelper.GetHSSystemProfile(Context, "HS", "QueueCalTaskPause", 0, 0, 0, "0");
            if (paraValue == "1")
            {
                View.GetControl<Button>("FBtnPause").Enabled = false;
                View.GetControl<Button>("FBtnRecover").Enabled = true;
            }
            else
            {
                View.GetControl<Button>("FBtnPause").Enabled = true;
                View.GetControl<Button>("FBtnRecover").Enabled = false;
            }
            View.Model.SetValue("FCalResSumCount", calResCount);
            View.Model.SetValue("FSetTaskCount", calTaskCount);
            View.UpdateView("FCalResSumCount", 0);
            View.UpdateView("FSetTaskCount", 0);
        }

        /// <summary>
        /// 更新单据体数据
        /// </summary>
        /// <param name="dyRows">队列任务、执行任务集合</param>
        protected virtual void UpdateEntityData(IEnumerable<DynamicObject> dyRows)
        {
            // 如果队列、执行记录为空，清空分录
            if (ListUtils.IsEmpty(dyRows))
            {
                // With no rows at all, both grids, the bar and all totals and IDs are reset.
                // Otherwise each grid filters its own status from the same rows.
                View.Model.DeleteEntryData("FEntity");
                View.Model.DeleteEntryData("FCalEntity");
                SetProgressBarHide();
                ClearData();
                return;
            }
            UpdateQueueCalEntity(dyRows);
            UpdateCurCalEntity(dyRows);
        }
        /// <summary>
        /// 队列、执行任务为空时清空数据
        /// </summary>
        private void ClearData()
        {
            View.Model.SetValue("FQueueCalResCount", 0);
            View.Model.SetValue("FCurQueueTaskCount", 0);
            View.Model.SetValue("FCurResSumCount", 0);
            View.Model.SetValue("FCurTaskCount", 0);
            CurMaxCalID = 0;
            CurMaxQueueID = 0;
            CurMinCalID = 0;
            CurMinQueueID = 0;
        }
        /// <summary>
        /// 排队中核算队列分录更新
        /// </summary>
        /// <param name="calProcessRows"></param>
        private void UpdateQueueCalEntity(IEnumerable<DynamicObject> calProcessRows)
        {
            if (ListUtils.IsEmpty(calProcessRows))
            {
                return;
            }
            // 排队中队列任务
            var queueTaskRows = calProcessRows.Where(p => p["FTASKSTATUS"].ToString() == "A").ToList();
            if (ListUtils.IsEmpty(queueTaskRows))
            {
                View.Model.SetValue("FQueueCalResCount", 0);
                View.Model.SetValue("FCurQueueTaskCount", 0);
                View.Model.DeleteEntryData("FEntity");
                return;
            }
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryRows = View.Model.GetEntityDataObject(entity);

            //取最后的队列任务ID
            long maxQueueID = queueTaskRows.Max(p => Convert.ToInt64(p["FID"]));
            // 取最早的队列任务ID
            long minQueueID = queueTaskRows.Min(p => Convert.ToInt64(p["FID"]));
            // 任务并未新增或者删除,任务ID没有发生变化，无需重新生成分录记录
            if (this.CurMaxQueueID == maxQueueID && this.CurMinQueueID == minQueueID)
            {
                return;
            }
            this.CurMaxQueueID = maxQueueID;
            this.CurMinQueueID = minQueueID;
            // The grid is rebuilt from scratch, in the order the rows were returned, numbered from
            // 1.
            entryRows.Clear();
            // 队列排队的总计算资源数
            var queueCalResSum = queueTaskRows.Sum(p => Convert.ToInt32(p["FCALRESCOUNT"]));
            int seq = 1;
            foreach (var dyRow in queueTaskRows)
            {
                var dyNewRow = (DynamicObject)entity.DynamicObjectType.CreateInstance();
                dyNewRow["SEQ"] = seq++;
                dyNewRow["FQueueCreateTime"] = dyRow["FTASKCREATETIME"];
                dyNewRow["FQueueAcctSysName"] = dyRow["FACCTSYSTEM"];
                dyNewRow["FQueueAcctOrgName"] = dyRow["FACCTORG"];
                dyNewRow["FQueueTaskResCount"] = dyRow["FCALRESCOUNT"];
                dyNewRow["FQueueAcctPolicyName"] = dyRow["FACCTPOLICY"];
                // Year and period are packed into one number, year * 100 + period, so period 7 of
                // year Y becomes Y07.
                dyNewRow["FQueueYearPeriod"] = Convert.ToInt32(dyRow["FYEAR"]) * 100 + Convert.ToInt32(dyRow["FPERIOD"]);
                entryRows.Add(dyNewRow);
            }
            View.Model.SetValue("FQueueCalResCount", queueCalResSum);
            View.Model.SetValue("FCurQueueTaskCount", queueTaskRows.Count());
            View.UpdateView("FEntity");
        }
        /// <summary>
        /// 计算中核算队列分录更新
        /// </summary>
        /// <param name="calProcessRows"></param>
        private void UpdateCurCalEntity(IEnumerable<DynamicObject> calProcessRows)
        {
            if (ListUtils.IsEmpty(calProcessRows))
            {
                return;
            }
            // 计算中任务
            var queueTaskRows = calProcessRows.Where(p => p["FTASKSTATUS"].ToString() == "B").ToList();
            if (ListUtils.IsEmpty(queueTaskRows))
            {
                View.Model.SetValue("FCurResSumCount", 0);
                View.Model.SetValue("FCurTaskCount", 0);
                CurMaxCalID = 0;
                CurMinCalID = 0;
                View.Model.DeleteEntryData("FCalEntity");
                return;
            }
            Entity entity = View.BusinessInfo.GetEntity("FCalEntity");
            DynamicObjectCollection entryRows = View.Model.GetEntityDataObject(entity);

            //计算中最大的执行任务ID
            long maxCalID = queueTaskRows.Max(p => Convert.ToInt64(p["FID"]));
            // 计算中最小的执行任务ID
            long minCalID = queueTaskRows.Min(p => Convert.ToInt64(p["FID"]));
            // 任务并未新增或者删除,任务ID没有发生变化，无需重新生成分录记录
            if (this.CurMaxCalID == maxCalID && this.CurMinCalID == minCalID
                && entryRows.Select(r => Convert.ToInt64(r["TaskId"])).OrderBy(x => x)
                    .SequenceEqual(queueTaskRows.Select(p => Convert.ToInt64(p["FID"])).OrderBy(x => x)))
            {
                // 计算任务保持不变，只更新进度
                var calTaskRowsDic = queueTaskRows.ToDictionary(o => Convert.ToInt64(o["FID"]), o => o);
                foreach (var row in entryRows)
                {
                    long taskID = Convert.ToInt64(row["TaskId"]);
                    DynamicObject curRow;
                    if (calTaskRowsDic.TryGetValue(taskID, out curRow))
                    {
                        // Progress is rounded to two decimals and shown with a percent sign, so
                        // 45.678 becomes "45.68%".
                        row["CalProgress"] = string.Format("{0}%", MathUtil.Round(Convert.ToDecimal(curRow["FCALPROGRESS"]), 2));
                    }
                    // Each row's progress cell is refreshed using its index in the grid.
                    View.UpdateView("FCalProgress", entryRows.IndexOf(row));
                }
                return;
            }
            entryRows.Clear();
            this.CurMaxCalID = maxCalID;
            this.CurMinCalID = minCalID;
            // 计算中的总计算资源数
            var calResSum = queueTaskRows.Sum(p => Convert.ToInt32(p["FCALRESCOUNT"]));
            int seq = 1;
            foreach (var dyRow in queueTaskRows)
            {
                var dyNewRow = (DynamicObject)entity.DynamicObjectType.CreateInstance();
                // TaskId is stored so later refreshes can match grid rows to running tasks by FID.
                dyNewRow["TaskId"] = dyRow["FID"];
                dyNewRow["Seq"] = seq++;
                dyNewRow["TaskCreateTime"] = dyRow["FTASKCREATETIME"];
                dyNewRow["CalProgress"] = string.Format("{0}%", MathUtil.Round(Convert.ToDecimal(dyRow["FCALPROGRESS"]), 2));
                dyNewRow["AcctgSystem"] = dyRow["FACCTSYSTEM"];
                dyNewRow["AcctgOrg"] = dyRow["FACCTORG"];
                dyNewRow["AcctgId"] = dyRow["FACCTGID"];
                dyNewRow["AcctPolicy"] = dyRow["FACCTPOLICY"];
                dyNewRow["YearPeriod"] = Convert.ToInt32(dyRow["FYEAR"]) * 100 + Convert.ToInt32(dyRow["FPERIOD"]);
                dyNewRow["FUseResCount"] = dyRow["FCALRESCOUNT"];
                entryRows.Add(dyNewRow);
            }
            View.Model.SetValue("FCurResSumCount", calResSum);
            View.Model.SetValue("FCurTaskCount", queueTaskRows.Count());
            View.UpdateView("FCalEntity");
        }
        protected virtual void UpdateQueueTaskStatus(bool pause)
        {
            // The service call comes first. The buttons then flip so only the opposite action is
            // available.
            CommonServiceHelper.UpdateQueueCalTaskStatus(Context, pause);
            if (pause)
            {
                View.GetControl<Button>("FBtnPause").Enabled = false;
                View.GetControl<Button>("FBtnRecover").Enabled = true;
            }
            else
            {
                View.GetControl<Button>("FBtnPause").Enabled = true;
                View.GetControl<Button>("FBtnRecover").Enabled = false;
            }
        }
    }
}
