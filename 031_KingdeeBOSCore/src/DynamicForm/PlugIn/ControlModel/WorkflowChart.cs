/*
 * Drives a workflow chart on the client by queuing method calls on the control. Chart metadata,
 * the visibility flag and flow XML are each wrapped in a JSON object under one key before sending.
 * Clear, ZoomIn and ZoomOut send no arguments.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class WorkflowChart : Control
	{
		/// <summary>
		/// 设置数据并展现流程图
		/// </summary>
		public void SetDesignerXml(WorkflowChartMetaData data)
		{
			JSONObject o = new JSONObject();
			// The metadata object goes under the workflowchartmetadata key, so the client call
			// receives this wrapper rather than the metadata itself.
			o.Put("workflowchartmetadata", data);

			this.FormState.InvokeControlMethod(this.ControlAppearance, "SetDesignerXml", new object[] { o });
		}

		/// <summary>
		/// 元素视图开关控制
		/// </summary>
		public void ElementsVisibleChange(bool visible)
		{
			JSONObject o = new JSONObject();
			o.Put("Visible", visible);

			this.FormState.InvokeControlMethod(this.ControlAppearance, "ElementsVisibleChange", new object[] { o });
		}

		public void LoadFlowXml(string designerXml)
		{
			JSONObject data = new JSONObject();
			// The raw designer XML string goes under FlowData, whereas SetDesignerXml sends a
			// metadata object.
			data.Put("FlowData", designerXml);

			this.FormState.InvokeControlMethod(this.ControlAppearance, "LoadFlowXml", new object[] { data });
		}

		public void Clear()
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "Clear", new object[0]);
		}

		public void ZoomIn()
		{
			// 放大
			this.FormState.InvokeControlMethod(this.ControlAppearance, "ZoomIn", new object[0]);
		}

		public void ZoomOut()
		{
			// 缩小
			this.FormState.InvokeControlMethod(this.ControlAppearance, "ZoomOut", new object[0]);
		}

	}
}
