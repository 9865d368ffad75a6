/*
 * Describes one property for display: a name, a plain-string label and description, and JSON
 * editor settings; EditorMap starts as an empty JSON object and ToString returns DisplayName.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    public class KDPropertyDesc
    {
        public KDPropertyDesc() {
            EditorMap = new JSONObject();
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }
        /// <summary>
        /// 不使用多语言类型
        /// </summary>
        public string Desc { get; set; }

        public JSONObject Editor { get; set; }

        public JSONObject EditorMap { get; set; }

        public override string ToString() => DisplayName;
    }
}
