/*
 * Entry grid that shows key-value properties. SetPropertys replaces the whole property list as a
 * control property. SetPropertyValue, AddProperty and SetComboPropertyStore act on the client
 * through control method calls.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel {
    public class SingleEntryGrid : EntryGrid {
        /// <summary>
        /// 设置键值对
        /// </summary>
        public void SetPropertys(List<KDPropertyDesc> props) {
            this.FormState.SetControlProperty(this.ControlAppearance, "Propertys", props);
        }

        /// <summary>
        /// 设置Key对应的值
        /// </summary>
        public void SetPropertyValue(string key, object value) {
            this.FormState.InvokeControlMethod(ControlAppearance, "SetPropertyValue", new object[] { key, value });
        }
        /// <summary>
        /// 添加指定key值键值对
        /// </summary>
        public void AddProperty(KDPropertyDesc prop) {
            this.FormState.InvokeControlMethod(ControlAppearance, "AddProperty", new object[] { prop });
        }

        public void SetComboPropertyStore(string comboKey, List<EnumItem> list) {
            // A null or empty list returns without any client call, so the existing combo options
            // are left as they were.
            if (list == null || list.Count == 0) {
                return;
            }

            JSONArray items = new JSONArray();
            JSONArray store = new JSONArray();
            JSONObject item = new JSONObject();

            item["key"] = comboKey;

            // Sorting rebinds the local variable to a new list, so the caller's list keeps its
            // order. Items with equal Seq keep their input order.
            list = (from s in list orderby s.Seq select s).ToList();
            foreach (var o in list) {
                store.Add(CreateEnumItem(o.Value, o.Caption));
            }
            item["store"] = store;

            items.Add(item);

            // Example: items with Seq 2 (value B) and Seq 1 (value A) are sent as one entry whose
            // key is comboKey and whose store is [[A, captionA], [B, captionB]].
            FormState.InvokeControlMethod(ControlAppearance, "UpdateFieldStates", new object[] { items });
        }

        private JSONArray CreateEnumItem(object value, string displayValue) {
            JSONArray item = new JSONArray();
            item.Add(value);
            item.Add(displayValue);
            return item;
        }
    }
}
