/*
 * Chart data sources: ChartDataEntity holds a caption, axis names, detail rows and two name
 * fields. BarChartDataEntity adds an optional trend line. TrendLine is a value whose properties
 * are set only through its constructor.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 图表数据源
    /// </summary>
    public class ChartDataEntity
    {
        /// <summary>
        /// Starts as an empty list, so a new entity can be filled without a null check; the setter
        /// accepts any list, including null.
        /// </summary>
        private List<ChartDataDetail> _objectData = new List<ChartDataDetail>();
        /// <summary>
        /// categoryName and seriesname return these fixed defaults until they are assigned.
        /// </summary>
        private string _categoryName = "categoryName";
        private string _seriesname = "categoryvalue";
        /// <summary>
        /// 标题
        /// </summary>
        public string caption { get; set; }

        public string xAxisName { get; set; }
        public string yAxisName { get; set; }
        public List<ChartDataDetail> objectData
        {
            get
            {
                return this._objectData;
            }
            set
            {
                this._objectData = value;
            }
        }

        /// <summary>
        /// 食物数量
        /// </summary>
        public String categoryName
        {
            get
            {
                return this._categoryName;
            }
            set
            {
                _categoryName = value;
            }
        }

        /// <summary>
        /// 统计数据
        /// </summary>
        public String seriesname
        {
            get
            {
                return this._seriesname;
            }
            set
            {
                _seriesname = value;
            }
        }
    }



    /// <summary>
    /// Same chart data plus a TrendLine that stays null unless assigned.
    /// </summary>
    public class BarChartDataEntity : ChartDataEntity
    {
        public TrendLine TrendLine { get; set; }
    }

    /// <summary>
    /// 趋势线
    /// </summary>
    public class TrendLine
    {
        /// <summary>
        /// 基准起点值
        /// </summary>        
        public string startValue { get; private set; }
        /// <summary>
        /// 显示值
        /// </summary>
        public string displayValue { get; private set; }
        /// <summary>
        /// 显示数字而不是范围
        /// </summary>
        public bool isTrendZone { get; private set; }

        /// <summary>
        /// The properties have private setters, so this is the only place they are set; isTrendZone
        /// is true unless false is passed.
        /// </summary>
        public TrendLine(string startValue, string displayValue, bool isTrendZone = true)
        {
            this.startValue = startValue;
            this.displayValue = displayValue;
            this.isTrendZone = isTrendZone;
        }

    }
}
