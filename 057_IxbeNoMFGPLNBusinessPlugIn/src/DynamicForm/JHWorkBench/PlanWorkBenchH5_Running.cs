/*
 * Fills a grid with the plan schemes now running, showing who started each one, its scheme number,
 * its start time and an expected run time in minutes. The data loads once when the model is
 * created and again whenever the refresh button is clicked, and both paths go through
 * GetMRPRunningData. That method clears the FEntity rows and fetches the running schemes. It then
 * overlays each scheme's FNEEDMINUTE with the rounded-up cost of its earlier runs when one is
 * found, writes one row per scheme and refreshes the grid.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.JHWorkBench
{
    /// <summary>
    /// 计划工作台-正在运行的运算-表单插件
    /// </summary>
    [Description("计划工作台-正在运行的运算-表单插件")]
    public class PlanWorkBenchH5_Running: PlanWorkBenchH5_Base
    {
       

        /// <summary>
        /// 方案内码
        /// </summary>
        private const string fSCHEMEID = "FSCHEMEID";
        /// <summary>
        /// 方案编号
        /// </summary>
        private const string fSCHEMENUMBER = "FPLANSLN";
        /// <summary>
        /// 运算耗时
        /// </summary>
        private const string fNEEDMINUTE = "FNEEDMINUTE";
        /// <summary>
        /// 最近运算数据数量
        /// </summary>
        private const int lastlyRunDataCount = 10;

        /// <summary>
        /// This override only defers to the base; loading happens at model creation instead.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
        }


        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
            this.View.GetControl<Button>("FBTNREFRESH").InvokeControlMethod("setStylekey", new object[] { "kd-h5cardconsole-refreshbtn" });
            //加载正在运行的运算
            this.GetMRPRunningData();
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="e"></param>
        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            base.AfterButtonClick(e);

            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNREFRESH":
                    {
                        this.GetMRPRunningData();
                    }
                    break;
                
                default:
                    break;
            }
        }



        /// <summary>
        /// 单据体运行中的运算信息数据加载
        /// </summary>
        private void GetMRPRunningData()
        {
            //清除单据体内容
            this.ClearEntityData("FEntity");
            //获取正在运行的方案数据
            var runningSchemes = PlanPlatForgaldeRoHelper.MRPRunningDatas(this.Context);
            // With no running schemes the method stops after clearing, so no rows are added.
            if (ListUtils.IsEmpty(runningSchemes))
            {
                return;
            }
            int schemeCount = runningSchemes.Count();

            //获取上次运算消耗时间
            var planSlnNumbers = runningSchemes.Select(o => o.GetDynamicObjectItemValue<string>(fSCHEMENUMBER)).ToList();
            // The running scheme numbers and lastlyRunDataCount go to the helper, and the returned
            // rows are read by FPLANSLN and FNEEDMINUTE.
            DynamicObjectCollection lastlyRunDatas = PlanPlatForgaldeRoHelper.MRPLastlySchemeRunCost(this.Context, planSlnNumbers, lastlyRunDataCount);
            if (!ListUtils.IsEmpty(lastlyRunDatas))
            {
                // Each cost is rounded up to whole minutes, so 2.3 becomes 3. Each scheme number
                // may appear only once in the result, since ToDictionary throws on a repeated key.
                Dictionary<string, decimal> lastlyTimeDic = lastlyRunDatas.ToDictionary(key => key.GetDynamicValue<string>(fSCHEMENUMBER), val => Math.Ceiling(val.GetDynamicValue<decimal>(fNEEDMINUTE)));
                foreach (var sln in runningSchemes)
                {
                    string schemeNumber = sln.GetDynamicValue<string>(fSCHEMENUMBER);
                    // A scheme with no past cost keeps the FNEEDMINUTE value it arrived with.
                    if (!lastlyTimeDic.ContainsKey(schemeNumber)) continue;

                    // A matched cost of 0 is shown as 1 minute, and the value is stored as text.
                    sln.SetDynamicObjectItemValue(fNEEDMINUTE, (lastlyTimeDic[schemeNumber] == 0 ? 1 : lastlyTimeDic[schemeNumber]).ToString());
                }
            }

            for (int i = 0; i < schemeCount; i++)
            {
                // Row i is created and then filled at index i; the index lines up only because the
                // entry was cleared before the loop.
                View.Model.CreateNewEntryRow("FEntity");
                var item = runningSchemes[i];
                View.Model.SetValue("FExecuteUser", item["FEXECUTEUSER"], i);
                View.Model.SetValue("FPlanSln", item[fSCHEMENUMBER], i);
                View.Model.SetValue("FStartTime", item["FSTARTTIME"], i);
                View.Model.SetValue("FNeedMinute", item[fNEEDMINUTE], i);

            }
            View.UpdateView("FEntity");
        }
    }
}
