/*
 * Feeds data to a dynamic text field editor, either through a SetData method call on the control
 * or by setting its Data property.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class WorkflowDynamicText : FieldEditor
	{
		public void SetData(JSONArray data)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "SetData", new object[] { data });
		}
		/**
		 * 用于实现数据来源插件化设定属性
		 * 用法：{field:'',text:'',dynamic:true/false}
		 */
		public void SetPropertyData(JSONArray data)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "Data", data);
		}

	}

}
