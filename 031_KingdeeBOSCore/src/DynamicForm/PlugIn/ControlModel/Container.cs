/*
 * Queues an addControls action that renders the given layout as a web form inside this container
 * on the client.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class Container : Control
	{
		public void AddControls(LayoutInfo layout)
		{
			ExtUIBuilder extUIBuilder = new ExtUIBuilder(layout, null, null);
			JSONObject jSONObject = extUIBuilder.CreateWebForm();
			// parentkey names the container that receives the generated controls.
			jSONObject.Put("parentkey", this.ControlAppearance.Key);
			this.FormState.AddAction("addControls", jSONObject);
		}
	}
}
