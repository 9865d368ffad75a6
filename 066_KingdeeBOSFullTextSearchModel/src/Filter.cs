/*
 * One search condition made of a field name, a comparison operator string and one or more values,
 * serialized under the JSON keys field, cp and value. BillSearchParam and SearchRequest carry
 * lists of these.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 过滤条件 用于搜索某单据时使用 
    /// </summary>
    public class Filter
    {

        private string field;

        private string cp;

        private IList<string> value;

        /// <summary>
        /// 默认构造方法
        /// </summary>
        public Filter()
        {
        }

        /// <summary>
        /// Stores the given list reference without copying, so later changes by the caller appear
        /// in Value.
        /// </summary>
        public Filter(string field, string cp, IList<string> value)
        {
            this.field = field;
            this.cp = cp;
            this.value = value;
        }

        public override string ToString()
        {
            return "{field=" + field + ", cp=" + cp + ", value=" + value + "}";
        }

        /// <summary>
        /// 字段名
        /// </summary>
        [JsonProperty("field")]
        public string Field
        {
            get { return field; }
            set { field = value; }
        }


        /// <summary>
        /// 比较符
        /// </summary>
        [JsonProperty("cp")]
        public virtual string Cp
        {
            get { return cp; }
            set { cp = value; }
        }


        /// <summary>
        /// 一组值, 也可能只有一个值
        /// </summary>
        [JsonProperty("value")]
        public IList<string> Value
        {
            get { return value; }
            set { this.value = value; }
        }


    }
}
