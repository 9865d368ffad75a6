/*
 * Pushes summary configuration to a client control by setting properties whose names read like
 * setter calls. Fields and rows go as JSON arrays, and the selected entities go as a single
 * string.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class SummarySet : Control
	{
		public void SetSummaryFields(JSONArray summaryFields)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "setSummaryFields", summaryFields);
		}
		public void SetSelectEntities(string entities)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "setSelectEntities", entities);
		}
		public void SetSummaryRows(JSONArray summaryRows)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "setSummaryRows", summaryRows);
		}
	}
}
