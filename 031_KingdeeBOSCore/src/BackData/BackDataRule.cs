/*
 * Holds one archive or recover rule for a form: the filter text with its SQL parameters, the date
 * field, plug-ins, batch size, a minimum data threshold and a run time limit.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BackData
{
    [System.Serializable]
    public class BackDataRule
    {
        public BackDataRule()
        {
            // SqlParams starts as an empty list, so callers can add parameters without a null
            // check. The setter can still replace it with null.
            SqlParams = new List<SqlParam>();
        }

        /// <summary>
        /// 配置ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 规则类型
        /// </summary>
        public int RuleType { get; set; }

        /// <summary>
        /// 过滤条件设置
        /// </summary>
        public string FilterSetting { get; set; }

        /// <summary>
        /// 过滤的日期字段
        /// </summary>
        public string DateField { get; set; }

        /// <summary>
        /// 扩展插件
        /// </summary>
        public DynamicObjectCollection PlugIns { get; set; }

        /// <summary>
        /// 归档过滤SQL
        /// </summary>
        public string FilterSQL { get; set; }

        /// <summary>
        /// SqlParams
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// Defaults to 1000 rows per archive or recover batch. The setter stores any value,
        /// including zero or a negative one, without checking it.
        /// </summary>
        private int _pagesize = 1000;

        /// <summary>
        /// 每批次归档（还原）大小（默认1000）
        /// </summary>
        public int PageSize
        {
            get { return _pagesize; }
            set { _pagesize = value; }
        }

        /// <summary>
        /// Starts at zero. Nothing in this class checks or uses the value.
        /// </summary>
        private int _minDataLimit;

        /// <summary>
        /// 归档前最少存量数据必须超过这个界别
        /// </summary>
        public int MinDataLimit
        {
            get { return _minDataLimit; }
            set { _minDataLimit = value; }
        }

        /// <summary>
        /// 执行进行归档的截至时间
        /// </summary>
        public long ExcuteSeconds { get; set; }

        /// <summary>
        /// 禁止归档的单据状态（前端使用）
        /// </summary>
        public string ForbidStatus { get; set; }
    }
}
