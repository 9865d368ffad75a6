/*
 * Feeds a home-page pie chart card that splits the current user's production orders into fully,
 * partly and not in-stocked. The refresh button and the chart's asynchronous custom event both
 * lead to UpdateChartData. That method checks the function permission on PRD_MO, loads order rows
 * for the current user and today's date, and counts each category. It then pushes the chart style
 * and one three-point series to the FChart control through client-side methods. After data
 * binding, the title's full text is also copied into its tooltip.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Permission;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// H5图标卡片生产情况看板插件 首页显示
    /// </summary>
    public class CompletionOfProduction : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 界面绑定事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(System.EventArgs e)
        {
            // The base call runs first so the title control already holds its bound text when that
            // text is copied into the tooltip.
            base.AfterBindData(e);
            this.View.GetControl("FTitle").SetCustomPropertyValue("ToolTip", View.GetControl("FTitle").Text);
        }

        /// <summary>
        /// 自定义事件处理
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            // Only the asynSeiersPoint event raised by FChart refreshes the chart; every other
            // custom event is ignored.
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

            // The key is upper-cased so the match is case-insensitive; FREFRES is the only key
            // handled.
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
            //图标卡片标题加上ToolTip属性，显示全部文字
            this.View.GetControl("FTitle").SetCustomPropertyValue("ToolTip", View.GetControl("FTitle").Text);
            Kingdee.BOS.Core.Permission.BusinessObject businessObj = new Kingdee.BOS.Core.Permission.BusinessObject();
            businessObj.Id = "PRD_MO";
            // Checks the given permission item against the PRD_MO business object for the current
            // context.
            var authResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(this.Context, businessObj, "6e44119a58cb4a8e86f6c385e14a17ad");
            // Without permission the method returns before the style or data are sent, so the
            // chart keeps whatever it showed before.
            if (!authResult.Passed)
            {
                return;
            }

            // 统一调用JS方法进行不同类型图形setStyleKey
            this.View.GetControl("FChart").InvokeControlMethod("setStyleKey", new object[] { "KDChartControlPieStyle" });

            // Date drops the time of day, so the query receives midnight of the server's current
            // date.
            DateTime sysdate = TimeServiceHelper.GetSystemDateTime(base.Context).Date;
            string userName = base.Context.UserName;
            DynamicObjectCollection userOrganization = MOServiceHelper.GetMOAnalysisData(base.Context, userName, sysdate);

            int moTotalQty = userOrganization.Count();
           

            // A row counts as fully in-stocked when its in-stocked quantity reaches its limit; a
            // missing value reads as 0.
            int moInStockQty = userOrganization.Where(x => x.GetDynamicValue("MOINSTOCKEDQTY", (decimal)0) >= x.GetDynamicValue("MOINSTOCKQTYLIMIT",(decimal)0)).Count();
            // A row counts as not in-stocked when its in-stocked quantity is 0 or less, including
            // when the value is missing.
            int moUnInStockQty = userOrganization.Where(x => x.GetDynamicValue("MOINSTOCKEDQTY", (decimal)0) <= (decimal)0).Count();

            //要展示的数据是， <系列<点<系列>>>
            Collection<KDChartSeries> seriers = new Collection<KDChartSeries>();
            //系列
            KDChartSeries chart = new KDChartSeries();
            //点
            Collection<KDChartSeriesPoint> pointHasInStocked = new Collection<KDChartSeriesPoint>();
         
            //系列点
            KDChartSeriesPoint inStock = new KDChartSeriesPoint();
            inStock.XText = ResManager.LoadKDString("已入库", "015078000036374", SubSystemType.PRD); // 横坐标是维度字段
            inStock.YValue = moInStockQty; // 纵坐标是度量字段
            inStock.Brush = "blue";
            pointHasInStocked.Add(inStock);

           
            KDChartSeriesPoint partInStock = new KDChartSeriesPoint();
            partInStock.XText = ResManager.LoadKDString("部分入库", "015078000036375", SubSystemType.PRD);// 横坐标是维度字段
            // Partial is the remainder after the other two counts, e.g. 10 orders with 4
            // in-stocked and 3 not in-stocked gives 3.
            partInStock.YValue = moTotalQty - moInStockQty - moUnInStockQty;// 纵坐标是度量字段
            partInStock.Brush = "Orange";
            pointHasInStocked.Add(partInStock);

            KDChartSeriesPoint unInStock = new KDChartSeriesPoint();
            unInStock.XText = ResManager.LoadKDString("未入库", "015078000036376", SubSystemType.PRD);// 横坐标是维度字段
            unInStock.YValue = moUnInStockQty;// 纵坐标是度量字段
            unInStock.Brush = "Green";
            pointHasInStocked.Add(unInStock);
            // All three slices go into a single series, which is what the pie style draws.
            chart.Points = pointHasInStocked;
            seriers.Add(chart);
            // 统一调用JS方法进行不同类型图形的数据赋值
            this.View.GetControl("FChart").InvokeControlMethod("updateSeriersPoints", new object[] { ChartAppearance.GetChartSeiers(seriers) });
        }
    }
}
