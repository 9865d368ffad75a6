/*
 * Forwards org chart commands from server code to the client control. Every method calls
 * FormState.InvokeControlMethod with this control's appearance, a method name and a one-element
 * argument array. Methods that carry no data still send an empty JSONObject as that single
 * argument.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel {
    public class OrgChart : Control {
        public void SetOrgChartXml(OrgChartMetaData data) {
            // The metadata is wrapped under the orgchartmetadata key instead of being passed
            // directly. The node methods, by contrast, pass their JSONObject as given.
            var paramObject = new JSONObject();
            paramObject.Put("orgchartmetadata", data);
            FormState.InvokeControlMethod(ControlAppearance, "SetOrgChartXml", new object[] { paramObject });
        }
        public void AddOrgNodeToChart(JSONObject orgNodeInfo) {
            FormState.InvokeControlMethod(ControlAppearance, "AddOrgNodeToChart", new object[] { orgNodeInfo});
        }
        public void AddPostNodeToChart(JSONObject postNodeInfo) {
            FormState.InvokeControlMethod(ControlAppearance, "AddPostNodeToChart", new object[] { postNodeInfo});
        }
        public void DeleteObject() {
            FormState.InvokeControlMethod(ControlAppearance, "DeleteObject", new object[] { new JSONObject() });
        }
        public void UndoOperate() {
            FormState.InvokeControlMethod(ControlAppearance, "UndoOperate", new object[] { new JSONObject() });
        }
        public void UpdateChartXml() {
            FormState.InvokeControlMethod(ControlAppearance, "UpdateChartXml", new object[] { new JSONObject() });
        }
        public void ZoomOut() {
            FormState.InvokeControlMethod(ControlAppearance, "ZoomOut", new object[] { new JSONObject() });
        }
        public void ZoomIn() {
            FormState.InvokeControlMethod(ControlAppearance, "ZoomIn", new object[] { new JSONObject() });
        }
    }
}
