/*
 * Pairs a display name with the stored value. It is used as one selectable item in
 * ComboFieldMeta.ComboItems and serialized with the JSON keys name and number.
 */
using Newtonsoft.Json;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 字段值
    /// </summary>
    /// <remarks>因为要变成Json字符串以便和C#之间传递数据,属性必须全为public且可读写, 否则不便于序列化和反序列化</remarks>
    public class FieldValue
    {
        private string name;

        /// <summary>
        /// Both fields start null until set.
        /// </summary>
        private string number;

        /// <summary>
        /// 显示名称
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        /// <summary>
        /// 实际值
        /// </summary>
        [JsonProperty("number")]
        public string Number
        {
            get { return number; }
            set
            {
                number = value;
            }
        }


    }
}
