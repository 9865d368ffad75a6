/*
 * Describes an entity for JSON exchange: its number, its name and the list of its field
 * descriptions, each a read-write property under a lower-case JSON key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 实体元数据
    /// newEntityMeta方法参数
    /// </summary>
    public class EntityMeta
    {
        private string number;

        private string name;

        /// <summary>
        /// Typed as FieldMeta, so it can also hold ComboFieldMeta items; null until set.
        /// </summary>
        private IList<FieldMeta> field;

        public override string ToString()
        {
            return "{number=" + number + ", name=" + name + ", field=" + field + "}";
        }

        [JsonProperty("number")]
        public string Number
        {
            get { return number; }
            set { number = value; }
        }


        [JsonProperty("name")]
        public string Name
        {
            get { return name; }
            set {name = value; }
        }


        [JsonProperty("field")]
        public IList<FieldMeta> Field
        {
            get { return field; }
            set { field = value; }
        }

    }
}
