/*
 * Extends FieldMeta with a list of selectable items, each a FieldValue name/number pair,
 * serialized under the JSON key comboItems.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 选择型字段的元数据
    /// newEntityMeta方法中所需要用到的枚举型或基础资料型字段元数据信息对象
    /// </summary>
    /// <remarks>因为要变成Json字符串以便和C#之间传递数据,属性必须全为public且可读写, 否则不便于序列化和反序列化</remarks>
    public class ComboFieldMeta : FieldMeta
    {

        /// <summary>
        /// Starts as an empty list, so ComboItems is non-null unless a caller sets it to null.
        /// </summary>
        private List<FieldValue> comboItems = new List<FieldValue>();

        [JsonProperty("comboItems")]
        public List<FieldValue> ComboItems
        {
            get
            {
                return comboItems;
            }
            set
            {
                comboItems = value;
            }
        }

    }
}
