/*
 * Sets a navigation bar's Data and PageIndex properties on the client. Both SetData overloads
 * write the same Data property, one taking a JSON array and the other a JSON object.
 */
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class NaviBar : Container
	{
		public void SetData(JSONArray data)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "Data", data);
		}
		public void SetData(JSONObject data)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "Data", data);
		}
		public void SetPageIndex(int pageIndex)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "PageIndex", pageIndex);
		}
	}
}
