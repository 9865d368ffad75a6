/*
 * Draws a profit-margin line chart on the FChart control. It runs when the chart raises its
 * asynchronous point request or when the FREFRES button is clicked. Each refresh restyles the
 * chart and reads per-period value pairs from CostMonitorServiceHelper. It turns each pair into a
 * percentage point and pushes one red series back to the control.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.CardBill
{
    [Description("销售利润趋势分析卡片插件")]
    public class SaleProfitTrendCard : AbstractDynamicFormPlugIn
    {
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);

            // Only this event name together with the FChart key loads data. All other custom
            // events go to the base class alone.
            if (StringUtils.EqualsIgnoreCase(e.EventName, "asynSeiersPoint") && StringUtils.EqualsIgnoreCase(e.Key, "FChart"))
            {
                UpdateChartData();
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            switch (e.Key)
            {
                case "FREFRES":
                    UpdateChartData();
                    break;
                default:
                    break;
            }
        }

        private void UpdateChartData()
        {
            // Style and the percent axis template are set before the empty check, so an empty
            // result still restyles the chart.
            View.GetControl("FChart").InvokeControlMethod("setStyleKey", new string[]
                {
                    "KDChartControlLineStyle"
                });
            View.GetControl("FChart").InvokeControlMethod("setValueAxisLabelsTemplate", new string[]
                {
                    "#= value.toFixed(2) #%"
                });

            Collection<KDChartSeries> series1 = new Collection<KDChartSeries>();
            Dictionary<string, Tuple<decimal, decimal>> dicProfit = CostMonitorServiceHelper.GetHistoryProfitByReceive(this.Context);
            if(ListUtils.IsEmpty(dicProfit))
            {
                return;
            }

            #region 利润率
            KDChartSeries series = new KDChartSeries();
            series.Brush = "red";
            Collection<KDChartSeriesPoint> seriesPoints = new Collection<KDChartSeriesPoint>();
            // The first key, in "Year_Period" form, is taken as the latest period. A key without
            // two numeric parts throws here.
            var firstPeriods = dicProfit.First().Key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
            var startYP = new YearPeriod()
            {
                Year = Convert.ToInt32(firstPeriods[0]),
                Period = Convert.ToInt32(firstPeriods[1])
            };
            for (int p = 0; p < dicProfit.Count; p++)
            {
                // The offset runs from -(Count-1) up to 0, so points go from oldest to latest.
                // With three entries, p = 0, 1 and 2 give offsets -2, -1 and 0.
                var curYP = startYP.AddPeriod(-1 * (dicProfit.Count - p - 1));
                // Every derived period must be a key in the dictionary, or the indexer throws
                // KeyNotFoundException.
                var profit = dicProfit[$"{curYP.Year}_{curYP.Period}"];
                KDChartSeriesPoint point = new KDChartSeriesPoint();
                point.XText = string.Format(ResManager.LoadKDString("{0}期", "003043000038336", SubSystemType.FIN, new object[0]), curYP.Period);
                point.XValue = p;
                // Margin is (Item1 - Item2) / Item1 as a percentage, rounded to two decimals. For
                // example, 200 and 150 give 25. When Item1 is zero, the point is 0 to avoid
                // dividing by zero.
                point.YValue = (profit.Item1 == 0) ? 0 : MathUtil.Round((profit.Item1 - profit.Item2) * 100 / profit.Item1, 2);
                seriesPoints.Add(point);
            }
            series.Points = seriesPoints;
            series1.Add(series);
            #endregion

            // The whole series collection replaces the chart's points in one call.
            View.GetControl("FChart").InvokeControlMethod("updateSeriersPoints", new object[]
                {
                    ChartAppearance.GetChartSeiers(series1)
                });
        }
    }
}
