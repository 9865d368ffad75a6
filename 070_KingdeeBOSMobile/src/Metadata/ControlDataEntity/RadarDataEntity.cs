/*
 * Data source for radar charts: a caption, axis names, category names and lists of decimal values,
 * with both lists starting empty.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 雷达图数据源
    /// </summary>
    public class RadarDataEntity
    {
        private List<String> _categoryNames = new List<string>();
        /// <summary>
        /// A list of decimal lists; setters accept any list including null, and nothing here checks
        /// that inner lengths match categoryNames.
        /// </summary>
        private List<List<decimal>> _categoryValues = new List<List<decimal>>();
        /// <summary>
        /// 标题
        /// </summary>
        public string caption { get; set; }

        public string xAxisName { get; set; }

        public string yAxisName { get; set; }
        /// <summary>
        /// 类别，如食物、衣服
        /// </summary>
        public List<String> categoryNames
        {
            get
            {
                return this._categoryNames;
            }
            set
            {
                _categoryNames = value;
            }
        }

        /// <summary>
        /// 统计数据
        /// </summary>
        public List<List<decimal>> categoryValues
        {
            get
            {
                return this._categoryValues;
            }
            set
            {
                _categoryValues = value;
            }
        }
    }
}
