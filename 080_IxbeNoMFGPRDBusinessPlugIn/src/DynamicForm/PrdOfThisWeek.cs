/*
 * Feeds a home-page bar chart card comparing order quantity and in-stock quantity for each of six
 * days, today and the five days before it. The refresh button and the chart's asynchronous custom
 * event both call UpdateChartData. That method checks the PRD_MO function permission and sets the
 * column style. It then sums the rows from GetMOQtyOfThisWeek per day into two series and pushes
 * them to FChart. The legend is moved to the top only after the data has been sent.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using IxbeNo.MFG.ServiceHelper.PRD;
using System.ComponentModel;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System.Collections.ObjectModel;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Permission;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    [Description("H5图标卡片本周生产情况插件")]
    public class PrdOfThisWeek : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 自定义事件处理
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            // Only the asynSeiersPoint event raised by FChart refreshes the chart; other custom
            // events are ignored.
            if (e.EventName.EqualsIgnoreCase("asynSeiersPoint")
                && e.Key.EqualsIgnoreCase("FChart"))
            {
                //自定义事件触发后刷新数据，并推送给前端
                UpdateChartData();
            }
        }

        /// <summary>
        /// 界面控件事件重写
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            // The key is upper-cased so the match is case-insensitive; only FREFRES triggers a
            // refresh.
            switch (e.Key.ToUpperInvariant())
            {
                case "FREFRES":
                    UpdateChartData();
                    break;
            }
        }

        /// <summary>
        /// 对图表组件赋值
        /// </summary>
        private void UpdateChartData()
        {
            Kingdee.BOS.Core.Permission.BusinessObject businessObj = new Kingdee.BOS.Core.Permission.BusinessObject();
            businessObj.Id = "PRD_MO";
            var authResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(this.Context, businessObj, "6e44119a58cb4a8e86f6c385e14a17ad");
            // Without permission the method returns before any style, data or legend call, so the
            // chart is left unchanged.
            if (!authResult.Passed)
            {
                return;
            }
            // 统一调用JS方法进行不同类型图形setStyleKey
            this.View.GetControl("FChart").InvokeControlMethod("setStyleKey", new object[] { "KDChartControlPillarStyle" });

            //要展示的数据是， <系列<点<系列>>>
            Collection<KDChartSeries> seriers = new Collection<KDChartSeries>();
            //系列
            KDChartSeries chart = new KDChartSeries();
            chart.Brush = "red"; // 颜色
            chart.DisplayName = ResManager.LoadKDString("订单数量", "015078000036377", SubSystemType.PRD); //系列名。可在设置系列属性后，不设或设置为 “” ，从数据信息文本中获取。
            chart.Group = "Group1"; // 分组名，同一组图形会进行合并显示，可为””
            chart.Name = "Name1"; // 系列名称，设置系列属性后，不设或设置为 “” ，为X或Y属性名称。
            //另一个系列
            KDChartSeries chart2 = new KDChartSeries();
            chart2.Brush = "blue"; // 颜色
            chart2.DisplayName = ResManager.LoadKDString("入库数量", "015078000036378", SubSystemType.PRD); //系列名。可在设置系列属性后，不设或设置为 “” ，从数据信息文本中获取。
            chart2.Group = "Group2"; // 分组名，同一组图形会进行合并显示，可为””
            chart2.Name = "Name2"; // 系列名称，设置系列属性后，不设或设置为 “” ，为X或Y属性名称。

            //点
            Collection<KDChartSeriesPoint> points1 = new Collection<KDChartSeriesPoint>();
            Collection<KDChartSeriesPoint> points2 = new Collection<KDChartSeriesPoint>();
            //系列点
            DateTime sysdate = TimeServiceHelper.GetSystemDateTime(base.Context);
            for (int i = 5; i >= 0; i--)
            {
                KDChartSeriesPoint point = new KDChartSeriesPoint();
                decimal yValue = 0;
                point.XText = sysdate.AddDays(-i).ToString("MM/dd");// 横坐标是维度字段，表示系统当前日期及前5天的日期列表
                point.YValue = yValue; // 纵坐标是度量字段，默认设置为0
                point.XValue = sysdate.AddDays(-i).ToString("yyyy-MM-ddTHH:mm:ss");//上下钻转到列表用于过滤的字段值，一般都是做时间字段，注意时间格式化

                points1.Add(point);// 多个点形成系列
                points2.Add(point);
            }

            // 根据当前用户通过服务助手方法获取生产订单数据，根据指定日期进行统计
            string userName = base.Context.UserName;
            // The server time is passed with its time of day intact, unlike a date-only value.
            DynamicObjectCollection userOrganization = MOServiceHelper.GetMOQtyOfThisWeek(base.Context, userName, sysdate);
            points1.Clear();
            points2.Clear();
            // Counting j down from 5 to 0 orders the points from oldest to newest, so today is
            // always the last bar.
            for (int j = 5; j >= 0; j--)
            {
                KDChartSeriesPoint point = new KDChartSeriesPoint();
                KDChartSeriesPoint point2 = new KDChartSeriesPoint();
                // 获取统计数据中，生产订单日期等于当前point点X轴时间的相关数据，并累计计数
                string dateScope = sysdate.AddDays(-j).ToString("yyyy-MM-dd");
                decimal moqty = 0;
                decimal instockqty = 0;
                // Every day makes a full pass over all rows, so a row adds to whichever of the six
                // days its FDATE falls on; rows outside the range add to none.
                foreach (var row in userOrganization)
                {
                    if (dateScope.Equals(row.GetDynamicValue<DateTime>("FDATE").ToString("yyyy-MM-dd")))
                    {
                        // Missing quantities read as 0, so they do not change the sums.
                        moqty += row.GetDynamicValue("MOQTY", (decimal)0);
                        instockqty += row.GetDynamicValue("INSTOCKQTY", (decimal)0);
                    }
                }
                point.XText = sysdate.AddDays(-j).ToString("MM/dd");// 横坐标是维度字段，表示系统当前日期及前5天的日期列表
                // A day with no matching rows keeps the initial 0 and still gets a bar.
                point.YValue = moqty; // 纵坐标是度量字段，表示日期对应的生产订单数量，没有订单的为0
                // Because the server time was not truncated, this filter value carries the current
                // time of day rather than midnight.
                point.XValue = sysdate.AddDays(-j).ToString("yyyy-MM-ddTHH:mm:ss");//上下钻转到列表用于过滤的字段值，一般都是做时间字段，注意时间格式化

                points1.Add(point);// 多个点形成系列

                // A separate point object is used so the two series hold independent values for
                // the same day.
                point2.XText = sysdate.AddDays(-j).ToString("MM/dd");// 横坐标是维度字段，表示系统当前日期及前5天的日期列表
                point2.YValue = instockqty; // 纵坐标是度量字段，表示日期对应的入库数量，没有入库的为0
                point2.XValue = sysdate.AddDays(-j).ToString("yyyy-MM-ddTHH:mm:ss");//上下钻转到列表用于过滤的字段值，一般都是做时间字段，注意时间格式化

                points2.Add(point2);// 多个点形成系列
            }

            chart.Points = points1;
            chart2.Points = points2;
            // Order quantity is added first and in-stock quantity second, which fixes their order
            // in the chart.
            seriers.Add(chart);
            seriers.Add(chart2);

            // 统一调用JS方法进行不同类型图形的数据赋值
            this.View.GetControl("FChart").InvokeControlMethod("updateSeriersPoints", new object[] { ChartAppearance.GetChartSeiers(seriers) });
            // This is sent after the data update, so the legend position applies to the series
            // just pushed.
            this.View.GetControl("FChart").InvokeControlMethod("setLegendPosition", new object[] { "top" });
        }
    }
}
