/*
 * Fills a mobile view's report table controls and ECharts chart controls with data, driven by the
 * view's layout and its filter values. LoadReport and LoadChart either walk every matching control
 * or resolve a single one from a filter button's related control key, falling back to the first
 * control of that kind. For each control, filter rows are built from the model values of the
 * keyword fields, which can write default dates or "-1" back into the model, and are handed to a
 * MobileDataSourceProvider. Table data is stored as JSON text, while chart rows are grouped by a
 * category column, aggregated per value field and stored as a chart-type specific object. Each
 * loaded control is then refreshed through UpdateView.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.ControlElement;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Report;
using Kingdee.BOS.Mobile.Report.ChartDataModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.DynamicForm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Mobile.Web.Report
{
    /// <summary>
    /// 移动报表抽象工具类
    /// </summary>
    internal class MobileReportHelper
    {
        /// <summary>
        /// 加载报表控件数据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="button"></param>
        internal static void LoadReport(MobileView view, FilterButtonAppearance button = null)
        {
            // A null button means a full load of every table control in the layout. A button
            // narrows the load to the one table it resolves to, so a filter button refreshes only
            // its own report.
            if (button == null)
            {
                var tableControls = view.LayoutInfo.Appearances.Where(t => t is TableFieldAppearance);
                foreach (var tableControl in tableControls)
                {
                    // The cast cannot fail because the Where above kept only TableFieldAppearance
                    // items.
                    var table = (TableFieldAppearance)tableControl;
                    LoadReportData(view, table);
                }
            }
            else
            {
                // The resolved table may be null when the layout holds no table control.
                // LoadReportData then builds an empty filter list and skips the load, so nothing
                // is refreshed.
                var table = Gettablefield(view, button);
                LoadReportData(view, table);
            }
        }

        /// <summary>
        /// 加载Echarts控件数据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="button"></param>
        internal static void LoadChart(MobileView view, FilterButtonAppearance button = null)
        {
            // Same split as LoadReport: no button loads every ECharts control, and a button loads
            // only the chart it resolves to.
            if (button == null)
            {
                var charts = view.LayoutInfo.Appearances.Where(t => t is EChartsFieldAppearance);
                foreach (var chartControl in charts)
                {
                    var chart = (EChartsFieldAppearance)chartControl;
                    LoadChartData(view, chart);
                }
            }
            else
            {
                // A null chart from the lookup passes straight through, and LoadChartData's own
                // null check turns the call into a no-op.
                var chart = GetEchartsField(view, button);
                LoadChartData(view, chart);
            }
        }

        /// <summary>
        /// 加载报表数据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="tablefield"></param>
        internal static void LoadReportData(MobileView view, TableFieldAppearance tablefield)
        {
            // Filter rows are built before the null check because GetMobileFilterRows returns an
            // empty list for a null table. Building them can also write default values into the
            // model, so this runs even when the data source check below then rejects the table.
            List<MobileFilterRow> filterRows = GetMobileFilterRows(view, tablefield);

            if (tablefield != null)
            {
                // Data is fetched only for a SQL source with non-blank SQL text, or for an easy
                // report with settings, each matched to its DataSourceType. Any other mix leaves
                // the control's model value and display untouched.
                if ((tablefield.SQLDataSource != null && !string.IsNullOrWhiteSpace(tablefield.SQLDataSource.SQL)
                    && tablefield.DataSourceType == (int)MobileDataSourceType.SqlType) || (tablefield.EasyReportSettingInfo != null
                     && tablefield.DataSourceType == (int)MobileDataSourceType.EasyReport))
                {
                    MobileDataSourceProvider provider = new MobileDataSourceProvider(view, tablefield);
                    // The filter rows must be set before GetJSONData so the fetch sees the current
                    // filter values.
                    provider.MobileFilterRows = filterRows;
                    JSONObject jsonData = provider.GetJSONData();
                    // The table's value is the JSON text of the fetched data, stored under the
                    // control key. UpdateView then pushes just that control.
                    view.Model.SetValue(tablefield.Key, jsonData.ToString());
                    view.UpdateView(tablefield.Key);
                }
            }
        }

        /// <summary>
        /// 加载报表数据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="field"></param>
        internal static void LoadChartData(MobileView view, EChartsFieldAppearance field)
        {
            // 获他数据源构造Echarts数据
            if (field != null && field.MobECharts != null)
            {
                // Each source type is accepted only when its matching source object exists, so a
                // Sql type that has only an object source set loads nothing.
                if ((field.MobECharts.DataSourceObj != null && field.MobECharts.DataSourceType == DataSourceType.Object)
                    || (field.MobECharts.DataSourceSql != null && field.MobECharts.DataSourceType == DataSourceType.Sql)
                    || (field.MobECharts.DataSourceApi != null && field.MobECharts.DataSourceType == DataSourceType.Api))
                {
                    MobileDataSourceProvider provider = new MobileDataSourceProvider(view, field);

                    // Filter rows are attached before GetChartDataTable so the fetched rows
                    // reflect the filter panel values.
                    List<MobileFilterRow> filterRows = GetMobileFilterRows(view, field);
                    provider.MobileFilterRows = filterRows;

                    EChartsData data = field.MobECharts;
                    DataTable dt = provider.GetChartDataTable();
                    // The field list starts empty and is replaced only for the Object and Sql
                    // types. For the Api type it stays empty, so the branches below find no
                    // category or value fields.
                    List<GridField> chartFields = new List<GridField>();
                    if (field.MobECharts.DataSourceType == DataSourceType.Object)
                    {
                        chartFields = field.MobECharts.DataSourceObj.ChartFieldList;
                    }
                    if (field.MobECharts.DataSourceType == DataSourceType.Sql)
                    {
                        chartFields = field.MobECharts.DataSourceSql.FieldList;
                    }

                    // 柱状图
                    if (data.EChartsType == EChartsType.BarChart)
                    {
                        // The bar chart is laid out horizontally: the x axis is the value axis and
                        // the distinct category values become the y axis labels. Grid margins are
                        // given left and right as percentages and top and bottom as the pixel
                        // count 40.
                        BarChartData barData = new BarChartData();
                        barData.title = data.title;
                        barData.title.textAlign = null;
                        barData.title.subtext = null;
                        barData.legend = data.legend;
                        // The legend list is legendData split on commas without trimming, so
                        // "Sales,Cost" gives ["Sales","Cost"] while "Sales, Cost" gives a second
                        // entry " Cost" with a leading space. Series names take entries from this
                        // list by value field position.
                        barData.legend.data = data.legend.legendData.Split(',').ToList();
                        barData.xAxis.type = "value";
                        barData.xAxis.boundaryGap = true;
                        barData.xAxis.axisLine.show = true;
                        barData.grid.x = "15%";
                        barData.grid.x2 = "5%";
                        barData.grid.y = "40";
                        barData.grid.y2 = "40";

                        // 获取该图表类型对应的分类坐标名称
                        GridField categoryField = chartFields.Where(x => x.AxisType == "Category").FirstOrDefault();
                        // Only the first Category field supplies labels; any further Category
                        // fields are ignored.
                        if (categoryField != null)
                        {
                            List<string> axisDatas = new List<string>();
                            // Collects distinct category texts in order of first appearance, so
                            // rows with categories A, B, A give labels [A, B]. GroupBy below keeps
                            // the same first-appearance order, so each series value lines up with
                            // its label.
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (!axisDatas.Contains(dr[categoryField.FieldName].ToString()))
                                {
                                    axisDatas.Add(dr[categoryField.FieldName].ToString());
                                }
                            }
                            barData.yAxis.data = axisDatas;
                            barData.yAxis.boundaryGap = true;
                            barData.yAxis.axisTick.show = true;
                            barData.yAxis.axisTick.inside = true;
                            barData.yAxis.axisLabel.textStyle.align = null;
                        }

                        // 获取该图表类型对应的数据
                        var valueFields = chartFields.Where(x => x.AxisType == "Value").ToList();
                        int index = 0;
                        // Each Value field is a candidate series, taken in the order of the field
                        // list.
                        foreach (var column in valueFields)
                        {
                            BarChartSeries series = new BarChartSeries();
                            series.name = column.FieldName;
                            series.itemStyle = null;
                            // The legend entry at the same position as this value field, when there
                            // is one, overwrites the field-name assignment above. Legend entries
                            // pair with value fields in order, skipped fields included.
                            series.name = barData.legend.data.ElementAtOrDefault(valueFields.IndexOf(column)) ?? column.FieldName;
                            series.data = new List<decimal>();

                            // A column is used only if every row parses as a decimal. One failure
                            // skips the whole column instead of drawing a partial series. A DBNull
                            // cell turns into an empty string, which fails to parse, and an empty
                            // table passes the check. Passing it also keeps decimal.Parse below
                            // from throwing, since both use the current culture.
                            bool result = true;
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (!(decimal.TryParse(dr[column.FieldName].ToString(), out decimal res)))
                                {
                                    result = false;
                                    break;
                                }
                            }
                            if (!result)
                            {
                                continue;
                            }

                            var enumerableDt = dt.AsEnumerable();
                            // Rows are grouped by category text, and the projection is lazy, so
                            // each group's statistics are computed while the loop below runs. For
                            // a group A with values 3 then 5, No is 3 (the first row's value),
                            // Count is 2, Sum is 8, Max is 5, Min is 3 and Average is 4.
                            var groups = enumerableDt.GroupBy(t => t[categoryField.FieldName].ToString());
                            var groupRows = groups.Select(m => new
                            {
                                Key = m.Key,
                                No = m.Select(x => (decimal)decimal.Parse(x[column.FieldName].ToString())).First(),
                                Count = m.Count(),
                                Sum = m.Sum(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Max = m.Max(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Min = m.Min(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Average = m.Average(x => (decimal)decimal.Parse(x[column.FieldName].ToString()))
                            });

                            // 获取行数据
                            foreach (var row in groupRows)
                            {
                                // StatisticType picks which statistic fills each point. A value
                                // outside the six listed cases adds nothing for that group, so the
                                // series ends up shorter than the axis labels.
                                switch (column.StatisticType)
                                {
                                    case "No":
                                        series.data.Add(row.No);
                                        break;
                                    case "Count":
                                        // Count is an int and is widened to decimal when added.
                                        series.data.Add(row.Count);
                                        break;
                                    case "Sum":
                                        series.data.Add(row.Sum);
                                        break;
                                    case "Max":
                                        series.data.Add(row.Max);
                                        break;
                                    case "Min":
                                        series.data.Add(row.Min);
                                        break;
                                    case "Average":
                                        series.data.Add(row.Average);
                                        break;
                                }
                            }
                            barData.series.Add(series);
                            // index advances only for series that were added. The legend name
                            // follows the value field's own position, so a skipped column does not
                            // shift later names.
                            index += 1;
                        }

                        // The finished chart object itself, not JSON text, is stored as the
                        // control's value. The refresh happens once at the end of this method.
                        view.Model.SetValue(field.Key, barData);
                    }

                    // 折线图
                    if (data.EChartsType == EChartsType.HistogramChart)
                    {
                        // This branch computes the same data as the bar chart but lays it out
                        // vertically. Categories go on the x axis, the y axis is the value axis,
                        // and the left grid margin is narrower at 10%.
                        HistogramChartData histogramData = new HistogramChartData();
                        histogramData.title = data.title;
                        histogramData.title.textAlign = null;
                        histogramData.title.subtext = null;
                        histogramData.legend = data.legend;
                        histogramData.legend.data = data.legend.legendData.Split(',').ToList();
                        histogramData.yAxis.type = "value";
                        histogramData.yAxis.boundaryGap = true;
                        histogramData.yAxis.axisLine.show = true;
                        histogramData.yAxis.axisLabel.textStyle.align = null;
                        histogramData.grid.x = "10%";
                        histogramData.grid.x2 = "5%";
                        histogramData.grid.y = "40";
                        histogramData.grid.y2 = "40";

                        // 获取该图表类型对应的分类坐标名称
                        GridField categoryField = chartFields.Where(x => x.AxisType == "Category").FirstOrDefault();
                        // As in the bar chart, only the first Category field supplies labels, here
                        // on the x axis.
                        if (categoryField != null)
                        {
                            List<string> axisDatas = new List<string>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (!axisDatas.Contains(dr[categoryField.FieldName].ToString()))
                                {
                                    axisDatas.Add(dr[categoryField.FieldName].ToString());
                                }
                            }
                            histogramData.xAxis.data = axisDatas;
                            histogramData.xAxis.boundaryGap = true;
                            histogramData.xAxis.axisTick.show = true;
                            histogramData.xAxis.axisTick.inside = true;
                        }

                        // 获取该图表类型对应的数据
                        var valueFields = chartFields.Where(x => x.AxisType == "Value").ToList();
                        int index = 0;
                        foreach (var column in valueFields)
                        {
                            HistogramChartSeries series = new HistogramChartSeries();
                            series.name = column.FieldName;
                            series.itemStyle = null;
                            // With legend ["Sales"] and value fields Amount and Qty, the first
                            // series is named Sales and the second falls back to its field name,
                            // Qty.
                            series.name = histogramData.legend.data.ElementAtOrDefault(valueFields.IndexOf(column)) ?? column.FieldName;
                            series.data = new List<decimal>();
                            series.yAxisIndex = null;

                            // Same all-rows decimal check as the bar chart: one unparseable cell
                            // drops this series only.
                            bool result = true;
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (!(decimal.TryParse(dr[column.FieldName].ToString(), out decimal res)))
                                {
                                    result = false;
                                    break;
                                }
                            }
                            if (!result)
                            {
                                continue;
                            }

                            var enumerableDt = dt.AsEnumerable();
                            // Grouping and statistics match the bar chart, so the point order
                            // follows the x axis labels.
                            var groups = enumerableDt.GroupBy(t => t[categoryField.FieldName].ToString());
                            var groupRows = groups.Select(m => new
                            {
                                Key = m.Key,
                                No = m.Select(x => (decimal)decimal.Parse(x[column.FieldName].ToString())).First(),
                                Count = m.Count(),
                                Sum = m.Sum(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Max = m.Max(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Min = m.Min(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Average = m.Average(x => (decimal)decimal.Parse(x[column.FieldName].ToString()))
                            });

                            // 获取行数据
                            foreach (var row in groupRows)
                            {
                                switch (column.StatisticType)
                                {
                                    case "No":
                                        series.data.Add(row.No);
                                        break;
                                    case "Count":
                                        series.data.Add(row.Count);
                                        break;
                                    case "Sum":
                                        series.data.Add(row.Sum);
                                        break;
                                    case "Max":
                                        series.data.Add(row.Max);
                                        break;
                                    case "Min":
                                        series.data.Add(row.Min);
                                        break;
                                    case "Average":
                                        series.data.Add(row.Average);
                                        break;
                                }
                            }
                            histogramData.series.Add(series);
                            index += 1;
                        }

                        view.Model.SetValue(field.Key, histogramData);
                    }

                    // 线图
                    if (data.EChartsType == EChartsType.PointLineChart)
                    {
                        // Same vertical layout and steps as the branch above, except that
                        // yAxisIndex is left as constructed.
                        PointLineChartData pointLineData = new PointLineChartData();
                        pointLineData.title = data.title;
                        pointLineData.title.textAlign = null;
                        pointLineData.title.subtext = null;
                        pointLineData.legend = data.legend;
                        pointLineData.legend.data = data.legend.legendData.Split(',').ToList();
                        pointLineData.yAxis.type = "value";
                        pointLineData.yAxis.boundaryGap = true;
                        pointLineData.yAxis.axisLine.show = true;
                        pointLineData.yAxis.axisLabel.textStyle.align = null;
                        pointLineData.grid.x = "10%";
                        pointLineData.grid.x2 = "5%";
                        pointLineData.grid.y = "40";
                        pointLineData.grid.y2 = "40";

                        // 获取该图表类型对应的分类坐标名称
                        GridField categoryField = chartFields.Where(x => x.AxisType == "Category").FirstOrDefault();
                        if (categoryField != null)
                        {
                            List<string> axisDatas = new List<string>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (!axisDatas.Contains(dr[categoryField.FieldName].ToString()))
                                {
                                    axisDatas.Add(dr[categoryField.FieldName].ToString());
                                }
                            }
                            pointLineData.xAxis.data = axisDatas;
                            pointLineData.xAxis.boundaryGap = true;
                            pointLineData.xAxis.axisTick.show = true;
                            pointLineData.xAxis.axisTick.inside = true;
                        }

                        // 获取该图表类型对应的数据
                        var valueFields = chartFields.Where(x => x.AxisType == "Value").ToList();
                        int index = 0;
                        foreach (var column in valueFields)
                        {
                            PointLineChartSeries series = new PointLineChartSeries();
                            series.name = column.FieldName;
                            series.itemStyle = null;
                            series.name = pointLineData.legend.data.ElementAtOrDefault(valueFields.IndexOf(column)) ?? column.FieldName;
                            series.data = new List<decimal>();

                            bool result = true;
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (!(decimal.TryParse(dr[column.FieldName].ToString(), out decimal res)))
                                {
                                    result = false;
                                    break;
                                }
                            }
                            if (!result)
                            {
                                continue;
                            }

                            var enumerableDt = dt.AsEnumerable();
                            var groups = enumerableDt.GroupBy(t => t[categoryField.FieldName].ToString());
                            var groupRows = groups.Select(m => new
                            {
                                Key = m.Key,
                                No = m.Select(x => (decimal)decimal.Parse(x[column.FieldName].ToString())).First(),
                                Count = m.Count(),
                                Sum = m.Sum(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Max = m.Max(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Min = m.Min(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Average = m.Average(x => (decimal)decimal.Parse(x[column.FieldName].ToString()))
                            });

                            // 获取行数据
                            foreach (var row in groupRows)
                            {
                                switch (column.StatisticType)
                                {
                                    case "No":
                                        series.data.Add(row.No);
                                        break;
                                    case "Count":
                                        series.data.Add(row.Count);
                                        break;
                                    case "Sum":
                                        series.data.Add(row.Sum);
                                        break;
                                    case "Max":
                                        series.data.Add(row.Max);
                                        break;
                                    case "Min":
                                        series.data.Add(row.Min);
                                        break;
                                    case "Average":
                                        series.data.Add(row.Average);
                                        break;
                                }
                            }
                            pointLineData.series.Add(series);
                            index += 1;
                        }

                        view.Model.SetValue(field.Key, pointLineData);
                    }

                    // 饼图
                    if (data.EChartsType == EChartsType.PieChart)
                    {
                        // A pie chart holds at most one series, built from the first Category
                        // field and the first Value field. Each distinct category becomes one
                        // named slice.
                        PieChartData pieData = new PieChartData();
                        pieData.title = data.title;
                        pieData.title.textAlign = null;
                        pieData.title.subtext = null;
                        pieData.legend = data.legend;
                        pieData.legend.data = data.legend.legendData.Split(',').ToList();

                        // 只取第一个分类字段
                        GridField field1 = chartFields.Where(x => x.AxisType == "Category").FirstOrDefault();

                        // 只取第一个数据字段
                        GridField field2 = chartFields.Where(x => x.AxisType == "Value").FirstOrDefault();

                        // Both a category field and a value field are needed. Without either, the
                        // pie is stored with no series.
                        if (!(field1 == null || field2 == null))
                        {
                            PieChartSeries series = new PieChartSeries();
                            series.name = field1.FieldName;
                            series.itemStyle = null;
                            series.name = pieData.legend.data.ToString();
                            series.data = new List<PieChartSeriesItem>();

                            bool result = true;
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (!(decimal.TryParse(dr[field2.FieldName].ToString(), out decimal res)))
                                {
                                    result = false;
                                    break;
                                }
                            }
                            // Unlike the other chart types, a non-numeric value returns from the
                            // whole method. The pie data is not stored, UpdateView is not reached,
                            // and the control keeps its previous value.
                            if (!result)
                            {
                                return;
                            }

                            var enumerableDt = dt.AsEnumerable();
                            // With categories A, A, B, values 2, 4, 5 and a Sum statistic, the
                            // slices are A with 6 and B with 5.
                            var groups = enumerableDt.GroupBy(t => t[field1.FieldName].ToString());
                            var groupRows = groups.Select(m => new
                            {
                                Key = m.Key,
                                No = m.Select(x => (decimal)decimal.Parse(x[field2.FieldName].ToString())).First(),
                                Count = m.Count(),
                                Sum = m.Sum(x => (decimal)decimal.Parse(x[field2.FieldName].ToString())),
                                Max = m.Max(x => (decimal)decimal.Parse(x[field2.FieldName].ToString())),
                                Min = m.Min(x => (decimal)decimal.Parse(x[field2.FieldName].ToString())),
                                Average = m.Average(x => (decimal)decimal.Parse(x[field2.FieldName].ToString()))
                            });

                            // 获取行数据
                            foreach (var row in groupRows)
                            {
                                switch (field2.StatisticType)
                                {
                                    case "No":
                                        // Each slice is named by its category text, which lets the
                                        // legend match slices by that text.
                                        series.data.Add(new PieChartSeriesItem() { name = row.Key, value = row.No });
                                        break;
                                    case "Count":
                                        series.data.Add(new PieChartSeriesItem() { name = row.Key, value = row.Count });
                                        break;
                                    case "Sum":
                                        series.data.Add(new PieChartSeriesItem() { name = row.Key, value = row.Sum });
                                        break;
                                    case "Max":
                                        series.data.Add(new PieChartSeriesItem() { name = row.Key, value = row.Max });
                                        break;
                                    case "Min":
                                        series.data.Add(new PieChartSeriesItem() { name = row.Key, value = row.Min });
                                        break;
                                    case "Average":
                                        series.data.Add(new PieChartSeriesItem() { name = row.Key, value = row.Average });
                                        break;
                                }
                            }
                            pieData.series.Add(series);
                        }

                        view.Model.SetValue(field.Key, pieData);
                    }

                    // 雷达图
                    if (data.EChartsType == EChartsType.RadarChart)
                    {
                        // The radar chart has one polar with an indicator per distinct category,
                        // and a single series holding one item per usable value field. Each item's
                        // values follow the indicator order.
                        RadarChartData radarData = new RadarChartData();
                        radarData.title = data.title;
                        radarData.title.textAlign = null;
                        radarData.title.subtext = null;
                        radarData.legend = data.legend;
                        radarData.legend.data = data.legend.legendData.Split(',').ToList();

                        // 获取该图表类型对应的分类坐标名称
                        GridField categoryField = chartFields.Where(x => x.AxisType == "Category").FirstOrDefault();
                        if (categoryField != null)
                        {
                            PolarItem polar = new PolarItem();
                            // Axis and split line colors and the two alternating split area fills
                            // are fixed here rather than taken from the configured chart.
                            polar.axisLine.lineStyle.color = "#ccc";
                            polar.splitLine.lineStyle.color = "#ccc";
                            polar.splitArea.areaStyle.color = new List<string>() { "rgba(250,250,250,0.3)", "rgba(200,200,200,0.3)" };

                            // Indicators are added once per distinct category text, in order of
                            // first appearance. GroupBy yields the same order, so the i-th value
                            // of every item belongs to the i-th indicator.
                            foreach (var dr in dt.Rows)
                            {
                                var dr2 = (DataRow)dr;
                                var indicators = polar.indicator;
                                if (indicators.Count(x => x.text == dr2[categoryField.FieldName].ToString()) == 0)
                                {
                                    IndicatorItem indicator = new IndicatorItem();
                                    indicator.text = dr2[categoryField.FieldName].ToString();
                                    // The max starts at 0 and is replaced later by the largest
                                    // value any value field has for this category.
                                    indicator.max = new decimal(0);
                                    polar.indicator.Add(indicator);
                                }
                            }
                            radarData.polar.Add(polar);
                        }

                        // One series is created for all value fields and added after the loop,
                        // even when every field is skipped and it holds no items.
                        RadarChartSeries series = new RadarChartSeries();
                        series.itemStyle = null;
                        series.data = new List<RadarChartSeriesItem>();

                        // 获取该图表类型对应的数据
                        var valueFields = chartFields.Where(x => x.AxisType == "Value").ToList();
                        int index = 0;
                        foreach (var column in valueFields)
                        {
                            RadarChartSeriesItem item = new RadarChartSeriesItem();
                            item.value = new List<decimal>();
                            decimal maxValue = new decimal(0);

                            // A field with any unparseable cell adds no item and raises no
                            // indicator max.
                            bool result = true;
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (!(decimal.TryParse(dr[column.FieldName].ToString(), out decimal res)))
                                {
                                    result = false;
                                    break;
                                }
                            }
                            if (!result)
                            {
                                continue;
                            }

                            var enumerableDt = dt.AsEnumerable();
                            var groups = enumerableDt.GroupBy(t => t[categoryField.FieldName].ToString());
                            var groupRows = groups.Select(m => new
                            {
                                Key = m.Key,
                                No = m.Select(x => (decimal)decimal.Parse(x[column.FieldName].ToString())).First(),
                                Count = m.Count(),
                                Sum = m.Sum(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Max = m.Max(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Min = m.Min(x => (decimal)decimal.Parse(x[column.FieldName].ToString())),
                                Average = m.Average(x => (decimal)decimal.Parse(x[column.FieldName].ToString()))
                            });

                            // 获取行数据
                            foreach (var row in groupRows)
                            {
                                // The item name is the legend entry at the field's position, or
                                // the field name when the legend is shorter. It is the same for
                                // every group of this field.
                                item.name = radarData.legend.data.ElementAtOrDefault(valueFields.IndexOf(column)) ?? column.FieldName;

                                // Unlike the other chart types, an unmatched StatisticType still
                                // adds a value of 0, so the item keeps one value per indicator.
                                decimal rowValue = new decimal(0);
                                switch (column.StatisticType)
                                {
                                    case "No":
                                        rowValue = row.No;
                                        break;
                                    case "Count":
                                        rowValue = (decimal)row.Count;
                                        break;
                                    case "Sum":
                                        rowValue = row.Sum;
                                        break;
                                    case "Max":
                                        rowValue = row.Max;
                                        break;
                                    case "Min":
                                        rowValue = row.Min;
                                        break;
                                    case "Average":
                                        rowValue = row.Average;
                                        break;
                                }
                                item.value.Add(rowValue);
                                maxValue = rowValue > maxValue ? rowValue : maxValue;
                            }
                            series.data.Add(item);
                            // Each indicator's max becomes the largest statistic any value field
                            // has for that category. Indicators are one per distinct category, in
                            // the same order as the groups. With values 3 and 8 the max is 8, and
                            // because the max starts at 0, all-negative values give a max of 0.
                            var indicatorList = radarData.polar.FirstOrDefault().indicator.ToArray();
                            // The loop stops at the shorter of the indicator list and the item's
                            // values, so a short item leaves later indicators unchanged.
                            for (int i = 0; i < indicatorList.Length && i < item.value.Count; i++)
                            {
                                if (item.value[i] > indicatorList[i].max)
                                {
                                    indicatorList[i].max = item.value[i];
                                }
                            }
                            index += 1;
                        }
                        radarData.series.Add(series);
                        view.Model.SetValue(field.Key, radarData);
                    }

                    // One refresh covers whichever branch stored data. When EChartsType matches
                    // none of the branches, nothing is stored and the control is refreshed with
                    // its current value.
                    view.UpdateView(field.Key);
                }
            }
        }

        /// <summary>
        /// 获取字段的动态建
        /// </summary>
        /// <param name="view"></param>
        /// <param name="tablefield"></param>
        /// <returns></returns>
        private static List<MobileFilterRow> GetMobileFilterRows(MobileView view, TableFieldAppearance tablefield)
        {
            // Returns an empty list when the table is null or the view has no filter panel at all.
            // The panel is only checked for presence; values are read from the view model.
            var result = new List<MobileFilterRow>();
            if (tablefield == null)
                return result;
            FilterPanelViewAppearance filterPanel = GetFilterPanel(view, tablefield);
            if (filterPanel == null)
                return result;
            if (tablefield.DataSourceType == (int)MobileDataSourceType.SqlType && tablefield.SQLDataSource != null && !string.IsNullOrWhiteSpace(tablefield.SQLDataSource.SQL))
            {
                // Each SQL keyword yields one filter row keyed by its raw Key. Entries whose
                // DataSource is "-1" are left out.
                foreach (var item in tablefield.SQLDataSource.KeyWordList)
                {
                    if (item.DataSource == "-1")
                        continue;
                    // The model lookup uses the key with every "#" and "@" removed, so keyword
                    // "#FDept#" reads model field "FDept" while the filter row keeps "#FDept#".
                    string fieldKey = item.Key.Replace("#", "").Replace("@", "");
                    string value = "";
                    // Base data and date-time fields go through their own formatting. Any other
                    // field uses the model value's ToString, and an empty model value gives an
                    // empty string.
                    if (item.Field is BaseDataField)
                    {
                        value = GetBaseDataValue(view, item, fieldKey);
                    }
                    else if (item.Field is DateTimeField)
                    {
                        value = GetDateTimeValue(view, item, fieldKey);
                    }
                    else if (view.Model.GetValue(fieldKey) != null)
                    {
                        value = view.Model.GetValue(fieldKey).ToString();
                    }

                    result.Add(new MobileFilterRow
                    {
                        KeyWord = item.Key,
                        Value = value
                    });
                }
            }
            else if (tablefield.DataSourceType == (int)MobileDataSourceType.EasyReport
                && tablefield.EasyReportSettingInfo != null
                && !ListUtils.IsEmpty(tablefield.EasyReportSettingInfo.FilterFields))
            {
                // Easy report filter fields use FieldKey both to read the model and as the filter
                // row key.
                foreach (var item in tablefield.EasyReportSettingInfo.FilterFields)
                {
                    var value = view.Model.GetValue(item.FieldKey);
                    // An empty value gets a default chosen by FieldElementType, and that default
                    // is also written back into the model, so the filter panel and later loads see
                    // it. Element types not listed keep their empty value.
                    if (ObjectUtils.IsNullOrEmpty(value))
                    {
                        switch (item.FieldElementType)
                        {
                            case 4:
                            case 26:
                            case 28:
                                {
                                    // The row gets today's short date text in the current culture,
                                    // while the model receives today as a DateTime.
                                    value = DateTime.Today.ToShortDateString();
                                    view.Model.SetValue(item.FieldKey, DateTime.Today);
                                    break;
                                }
                            case 5:
                                {
                                    // Here the text is today's full date and time string, with the
                                    // time at midnight.
                                    value = DateTime.Today.ToString();
                                    view.Model.SetValue(item.FieldKey, DateTime.Today);
                                    break;
                                }
                            case 43:
                                {
                                    // The text is the current time of day in long form, and the
                                    // model receives the current moment.
                                    value = DateTime.Now.ToLongTimeString();
                                    view.Model.SetValue(item.FieldKey, DateTime.Now);
                                    break;
                                }
                            case 13:
                            case 40:
                            case 44:
                                {
                                    // "-1" is stored in the model as a string as well as used in
                                    // the filter row.
                                    value = "-1";
                                    view.Model.SetValue(item.FieldKey, value);
                                    break;
                                }
                        }
                    }
                    // A null value becomes an empty string so the ToString below does not throw.
                    value = value == null ? string.Empty : value;
                    result.Add(new MobileFilterRow
                    {
                        KeyWord = item.FieldKey,
                        Value = value.ToString()
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 获取字段的动态建
        /// </summary>
        /// <param name="view"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private static List<MobileFilterRow> GetMobileFilterRows(MobileView view, EChartsFieldAppearance field)
        {
            // Follows the SQL keyword branch of the table overload. Charts have no easy-report
            // path, so Object and Api sources get an empty list even when a filter panel exists.
            // MobECharts is dereferenced without a check, relying on LoadChartData having
            // confirmed it is set.
            var result = new List<MobileFilterRow>();
            if (field == null)
                return result;
            FilterPanelViewAppearance filterPanel = GetFilterPanel(view, field);
            if (filterPanel == null)
                return result;
            if (field.MobECharts.DataSourceType == DataSourceType.Sql && field.MobECharts.DataSourceSql != null && !string.IsNullOrWhiteSpace(field.MobECharts.DataSourceSql.SQL))
            {
                foreach (var item in field.MobECharts.DataSourceSql.KeyWordList)
                {
                    // Same rules as for tables: "-1" entries are dropped, and the model key is the
                    // keyword with "#" and "@" removed.
                    if (item.DataSource == "-1")
                        continue;
                    string fieldKey = item.Key.Replace("#", "").Replace("@", "");
                    string value = "";
                    if (item.Field is BaseDataField)
                    {
                        value = GetBaseDataValue(view, item, fieldKey);
                    }
                    else if (item.Field is DateTimeField)
                    {
                        value = GetDateTimeValue(view, item, fieldKey);
                    }
                    else if (view.Model.GetValue(fieldKey) != null)
                    {
                        value = view.Model.GetValue(fieldKey).ToString();
                    }

                    result.Add(new MobileFilterRow
                    {
                        KeyWord = item.Key,
                        Value = value
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 获取报表的字段
        /// </summary>
        /// <param name="view"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        private static TableFieldAppearance Gettablefield(MobileView view, FilterButtonAppearance button)
        {
            // The button's related control key is tried first. If it is blank or unknown, or names
            // a control that is not a table, the first table in the layout is used instead. Null
            // is returned when the layout has no table.
            TableFieldAppearance tablefield = null;

            if (button != null && !string.IsNullOrWhiteSpace(button.RelateControlKey))
            {
                // 获取报表控件
                tablefield = view.LayoutInfo.GetAppearance(button.RelateControlKey) as TableFieldAppearance;
            }

            if (tablefield == null)
            {
                // 获取视图中的第一个TableField
                tablefield = view.LayoutInfo.Appearances.FirstOrDefault(t => t is TableFieldAppearance) as TableFieldAppearance;
            }

            return tablefield;
        }

        /// <summary>
        /// 获取Echarts控件
        /// </summary>
        /// <param name="view"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        private static EChartsFieldAppearance GetEchartsField(MobileView view, FilterButtonAppearance button)
        {
            // Same lookup order as Gettablefield, for ECharts controls: the related control when
            // it is a chart, otherwise the first chart, otherwise null.
            EChartsFieldAppearance field = null;

            if (button != null && !string.IsNullOrWhiteSpace(button.RelateControlKey))
            {
                // 获取Echarts控件
                field = view.LayoutInfo.GetAppearance(button.RelateControlKey) as EChartsFieldAppearance;
            }

            if (field == null)
            {
                // 获取视图中的第一个ChartField
                field = view.LayoutInfo.Appearances.FirstOrDefault(t => t is EChartsFieldAppearance) as EChartsFieldAppearance;
            }

            return field;
        }

        /// <summary>
        /// 获取报表筛选控件
        /// </summary>
        /// <param name="view"></param>
        /// <param name="tablefield"></param>
        /// <returns></returns>
        private static FilterPanelViewAppearance GetFilterPanel(MobileView view, TableFieldAppearance tablefield)
        {
            // The table must not be null, since FilterPanelKey is read directly; both callers
            // check it first. A bound panel key wins, and a blank or unresolved key falls back to
            // the first filter panel in the layout.
            FilterPanelViewAppearance filterPanel = null;
            if (!string.IsNullOrWhiteSpace(tablefield.FilterPanelKey))
            {
                // 先取绑定的动态筛选面板
                filterPanel = view.LayoutInfo.GetAppearance(tablefield.FilterPanelKey) as FilterPanelViewAppearance;
            }
            if (filterPanel == null)
            {
                // 若绑定的面板找不到，可能是老数据，则取视图中的第一个
                filterPanel = view.LayoutInfo.Appearances.FirstOrDefault(t => t is FilterPanelViewAppearance) as FilterPanelViewAppearance;
            }
            return filterPanel;
        }

        /// <summary>
        /// 获取图表筛选控件
        /// </summary>
        /// <param name="view"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private static FilterPanelViewAppearance GetFilterPanel(MobileView view, EChartsFieldAppearance field)
        {
            // Same rules as the table overload; the chart must be non-null.
            FilterPanelViewAppearance filterPanel = null;
            if (!string.IsNullOrWhiteSpace(field.FilterPanelKey))
            {
                // 先取绑定的动态筛选面板
                filterPanel = view.LayoutInfo.GetAppearance(field.FilterPanelKey) as FilterPanelViewAppearance;
            }
            if (filterPanel == null)
            {
                // 若绑定的面板找不到，可能是老数据，则取视图中的第一个
                filterPanel = view.LayoutInfo.Appearances.FirstOrDefault(t => t is FilterPanelViewAppearance) as FilterPanelViewAppearance;
            }
            return filterPanel;
        }

        /// <summary>
        /// 获取日期型
        /// </summary>
        /// <param name="view"></param>
        /// <param name="keyWord"></param>
        /// <param name="fieldKey"></param>
        private static string GetDateTimeValue(MobileView view, KeyWordField keyWord, string fieldKey)
        {
            // This default is used only when the model holds no value. It is today's short date
            // for a DateField, and today's full date-time string with a midnight time for other
            // date-time fields.
            string value = keyWord.Field is DateField ? DateTime.Today.ToShortDateString() : DateTime.Today.ToString();
            if (view.Model.GetValue(fieldKey) != null)
            {
                value = view.Model.GetValue(fieldKey).ToString();
                // ValueType reshapes the model's text into a date only, a full date and time, or a
                // time of day, so a value at 14:30 gives "14:30:00" for TimeFormat.
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // text it cannot read. Any other ValueType keeps the model's text unchanged.
                switch (keyWord.ValueType)
                {
                    case (int)DynamicFormKeyWordDateType.DateFomat:
                        value = Convert.ToDateTime(value).Date.ToShortDateString();
                        break;
                    case (int)DynamicFormKeyWordDateType.DateTimeFormat:
                        value = Convert.ToDateTime(value).ToString();
                        break;
                    case (int)DynamicFormKeyWordDateType.TimeFormat:
                        value = Convert.ToDateTime(value).TimeOfDay.ToString();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // An empty model value is filled with today, so the filter panel shows the date
                // used for the query.
                view.Model.SetValue(fieldKey, DateTime.Today);
            }

            return value;
        }

        /// <summary>
        /// 获取基础资料型的值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="keyWord"></param>
        /// <param name="fieldKey"></param>
        private static string GetBaseDataValue(MobileView view, KeyWordField keyWord, string fieldKey)
        {
            // Returns an empty string when the model value is null.
            string value = "";
            if (view.Model.GetValue(fieldKey) != null)
            {
                BaseDataField baseDataField = view.BusinessInfo.GetField(fieldKey) as BaseDataField;

                // 文本框基础资料过滤
                if (baseDataField is EditBaseDataField)
                {
                    // For a text-edited base data field, the filter uses the typed text read from
                    // the model's data object rather than the referenced record, and the method
                    // returns at once.
                    object valueobj = ((EditBaseDataField)baseDataField).TextDynamicProperty.GetValue(view.Model.DataObject);
                    if (valueobj != null)
                    {
                        value = valueobj.ToString();
                    }

                    return value;
                }

                DynamicObject baseDataObj = (DynamicObject)view.Model.GetValue(fieldKey);
                // FieldName chooses the value passed to the query: "0" gives the record Id, "1"
                // its number and "2" its name, read through the field's number and name
                // properties. Any other FieldName leaves the empty string. A missing record with
                // "0" yields "0".
                if (baseDataObj == null && keyWord.FieldName == "0")
                {
                    return "0";
                }

                if (keyWord.FieldName == "0")
                {
                    value = baseDataObj["Id"].ToString();
                }
                else if (keyWord.FieldName == "1")
                {
                    value = baseDataObj[baseDataField.NumberProperty.PropertyName].ToString();
                }
                else if (keyWord.FieldName == "2")
                {
                    value = baseDataObj[baseDataField.NameProperty.PropertyName].ToString();
                }
            }

            return value;
        }
    }
}
