/*
 * Describes one field for JSON exchange as a number, a display name and a type string, and
 * ComboFieldMeta derives from it to add selectable items. All three start null.
 */
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 字段元数据
    /// newEntityMeta方法中所需要用到的字段元数据信息对象
    /// </summary>
    /// <remarks>因为要变成Json字符串以便和C#之间传递数据,属性必须全为public且可读写, 否则不便于序列化和反序列化</remarks>
    public class FieldMeta
    {
        /// <summary>
        /// name backs Name and number backs Number; placing them between the properties has no
        /// effect.
        /// </summary>
        private string name;
        /// <summary>
        /// 字段标识
        /// </summary>
        [JsonProperty("number")]
        public string Number
        {
            get
            {
                return number;
            }
            set { number = value; }
        }

        private string number;
        /// <summary>
        /// 字段名称
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return name;
            }
            set { name = value; }
        }

        /// <summary>
        /// Kept as a plain string, so any value is accepted; nothing here checks it against the
        /// listed field kinds.
        /// </summary>
        private string type;
        /// <summary>
        /// 字段类型
        /// textField 普通文本 
        /// comboField 下拉框
        /// atField @类型,是有键值对的字典型属性
        /// textStatusField 枚举样式的标签
        /// </summary>
        [JsonProperty("type")]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

    }
}
