/*
 * Forwards flow-designer edits from server-side plug-in code to the client control. Each method
 * queues a call by name on this control's appearance through the form state and passes its
 * arguments unchanged. Nothing is stored on the server side. Config goes as a JSON object, lists
 * of entities, relations or colours go as JSON arrays, and single updates go as an id plus a
 * value.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class FlowDesigner : Control
	{
		public void ImportConfig(JSONObject value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "ImportConfig", new object[]
			{
				value
			});
		}
		public void AddEntities(JSONArray value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "AddEntities", new object[]
			{
				value
			});
		}
		public void AddRelations(JSONArray value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "AddRelations", new object[]
			{
				value
			});
		}
		/// <summary>
		/// Single-item form of UpdateEntityBackColors: id picks the entity, and the value string
		/// reaches the client as given.
		/// </summary>
		public void UpdateEntityBackColor(string id, string value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateEntityBackColor", new object[]
			{
				id,
				value
			});
		}
		public void UpdateRelationColor(string id, string value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateRelationColor", new object[]
			{
				id,
				value
			});
		}
		public void UpdateEntityBackColors(JSONArray value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateEntityBackColors", new object[]
			{
				value
			});
		}
		public void UpdateRelationColors(JSONArray value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "UpdateRelationColors", new object[]
			{
				value
			});
		}
		public void RemoveEntities(JSONArray value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "RemoveEntities", new object[]
			{
				value
			});
		}
		public void RemoveRelations(JSONArray value)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "RemoveRelations", new object[]
			{
				value
			});
		}
	}
}
