/*
 * Lets plug-in code change a chart control on a form through its FormState. Most setters write a
 * named property under the control appearance's Key, the update methods invoke the client method
 * UpdateChartSeiersPoint, and constant lines go out as a queued action. Several setters check
 * their input first and silently do nothing when it fails: model names must be found in the
 * matching known-name list, the legend width must be positive and the tooltip must not be blank.
 * Collections of KDChartSeries are turned into JSON by ChartAppearance.GetChartSeiers before they
 * are sent.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 图表对象
    /// </summary>
    public class ChartControl : Control
    {
        /// <summary>
        /// 设置图表数字值
        /// </summary>
        /// <param name="seriers">数据系列</param>
        public void SetSeriersPoints(JSONArray seriers)
        {
            this.FormState.SetControlProperty(ControlAppearance.Key, "SeriesPointsStore", seriers);
        }

        /// <summary>
        /// 设置图表数字值
        /// </summary>
        /// <param name="seriers">数据系列</param>
        public void SetSeriersPoints(Collection<KDChartSeries> seriers)
        {
            // Writes the same SeriesPointsStore property as the JSONArray overload, after the
            // series are converted to JSON.
            this.FormState.SetControlProperty(ControlAppearance.Key, "SeriesPointsStore", ChartAppearance.GetChartSeiers(seriers));
        }

        /// <summary>
        /// 更新图表数字值
        /// </summary>
        /// <param name="seriers">数据系列</param>
        public void UpdateSeriersPoints(KDChartSeries seriers)
        {
            // Wraps the single series in a one-item collection so it can use the same converter
            // and client method as the collection overload.
            Collection<KDChartSeries> kdchartseriers = new Collection<KDChartSeries>();
            kdchartseriers.Add(seriers);
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateChartSeiersPoint", new object[] { ChartAppearance.GetChartSeiers(kdchartseriers) });
        }

        /// <summary>
        /// 更新图表数字值
        /// </summary>
        /// <param name="seriers">数据系列</param>
        public void UpdateSeriersPoints(Collection<KDChartSeries> seriers)
        {
            this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateChartSeiersPoint", new object[] { ChartAppearance.GetChartSeiers(seriers) });
        }

        /// <summary>
        /// 设置柱状图类型
        /// </summary>
        /// <param name="bar2DModelName">柱状图类型</param>
        public void SetChartBar2DModelName(string bar2DModelName)
        {
            // A name not found in the list (IndexOf below zero) is ignored with no error, and
            // nothing is written.
            if (KDChartBar2DModelName.AllBar2ModelName.IndexOf(bar2DModelName) >= 0)
            {
                this.FormState.SetControlProperty(ControlAppearance.Key, "Bar2DModelName", bar2DModelName);
            }
        }

        /// <summary>
        /// 设置饼型图类型
        /// </summary>
        /// <param name="pie2DModelName">饼型图类型</param>
        public void SetChartPie2DModelName(string pie2DModelName)
        {
            // Uses the same rule as the bar model setter, checked against the pie name list.
            if (KDChartPie2DModelName.AllPie2DModelName.IndexOf(pie2DModelName) >= 0)
            {
                this.FormState.SetControlProperty(ControlAppearance.Key, "Pie2DModelName", pie2DModelName);
            }
        }

        /// <summary>
        /// 设置折线图类型
        /// </summary>
        /// <param name="marker2DModelName">折线图类型</param>
        public void SetChartMarker2DModelName(string marker2DModelName)
        {
            // Uses the same rule again, checked against the marker name list.
            if (KDChartMarker2DModelName.AllMarker2DModelName.IndexOf(marker2DModelName) >= 0)
            {
                this.FormState.SetControlProperty(ControlAppearance.Key, "Marker2DModelName", marker2DModelName);
            }
        }

        /// <summary>
        /// 设置图表类型
        /// </summary>
        /// <param name="type">类型</param>
        public void SetChartType(string type)
        {
            // Unlike the model-name setters, the style text is passed on without any check.
            this.FormState.SetControlProperty(ControlAppearance.Key, "Style", type);
        }

        /// <summary>
        /// 设置控件是否可见
        /// </summary>
        /// <param name="isVisible">是否可见</param>
        public void SetVisible(bool isVisible)
        {
            this.FormState.SetControlProperty(ControlAppearance.Key, "Visible", isVisible);
        }

        /// <summary>
        /// 设置图例最大宽度(像素)
        /// </summary>
        /// <param name="maxLength">图例最大宽度(大于零的正整数)</param>
        public void SetLegendMaxWidth(int maxLength)
        {
            // Zero or a negative width is skipped, so no LegendMaxWidth property is written.
            if (maxLength > 0)
            {
                this.FormState.SetControlProperty(ControlAppearance.Key, "LegendMaxWidth", maxLength);
            }
        }

        /// <summary>
        /// 图例提示 
        /// </summary>
        /// <param name="toolTip">提示语</param>
        public void SetLegendToolTip(string toolTip)
        {
            // Null, empty or whitespace-only text is skipped, so this method cannot write a blank
            // tooltip.
            if (!string.IsNullOrWhiteSpace(toolTip))
            {
                this.FormState.SetControlProperty(ControlAppearance.Key, "LegendToolTip", toolTip);
            }
        }

        /// <summary>
        /// 不进行数据格式化
        /// </summary>
        public void SetDataNotFormat()
        {
            // Writes false to both unit flags in one call, so neither unit scaling is requested.
            this.FormState.SetControlProperty(ControlAppearance.Key, "IstenMillionUnits", false);
            this.FormState.SetControlProperty(ControlAppearance.Key, "IsTenThoundUnits", false);
        }

        /// <summary>
        /// 动态更新常量线
        /// </summary>
        /// <param name="constantLines">常量线</param>
        public void UpdateConstantLines(JSONArray constantLines)
        {
            // Uses AddAction instead of a control property, and the array is passed on as given
            // with no check.
            this.FormState.AddAction("UpdateConstantLines", constantLines);
        }
    }
}
