/*
 * Builds JSON action payloads and queues them on a mobile list view: one switches the active page
 * CSS class, the other sets one custom property on a control.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    public class ClientHelper
    {
        internal static void SetPageClass(IMobileListView view, string className)
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Put("className", className);
            view.AddAction("setActivePageClassName", jsonObject);
        }

        internal static void SetCustomProperty(IMobileListView view, string key, string propertyName, object value)
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Put("key", key);
            // The action always targets row 0. The property and value are wrapped as a one-element
            // array under "param", and "key" selects the control.
            jsonObject.Put("rowIndex", 0);
            JSONArray param = new JSONArray();
            JSONObject param1 = new JSONObject();
            param1.Put("property", propertyName);
            param1.Put("value", value);
            param.Add(param1);
            jsonObject.Put("param", param);
            view.AddAction("setControlCustomProperty", jsonObject);
        }

    }
}
