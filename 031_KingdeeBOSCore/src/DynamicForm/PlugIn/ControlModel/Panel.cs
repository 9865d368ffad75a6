/*
 * Adjusts a panel container on the client. The setters write named control properties for content
 * hiding, background image and colour, size and data. ReplaceChildrenData and SetHTML are queued
 * as method calls on the control instead.
 */
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class Panel : Container
	{
		public void SetAllowHideContent(bool allow)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "AllowHideContent", allow);
		}
		public void SetBackGroundImage(string url)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "BackgroundImage", url);
		}
		/// <summary>
		/// The colour string is passed through unchanged, with no parsing or validation here.
		/// </summary>
		public void SetBackGroundColor(string rgbstring)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "BackColor", rgbstring);
		}
		public void SetData(JSONObject data)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "Data", data);
		}
		public void SetHeight(int h)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "Height", h);
		}
		public void SetWidth(int w)
		{
			this.FormState.SetControlProperty(this.ControlAppearance, "Width", w);
		}
		public void ReplaceChildrenData(JSONObject data)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "ReplaceChildrenData", new object[]
			{
				data
			});
		}
		/// <summary>
		/// The client method name is lower-case setHTML, unlike most calls in this file.
		/// </summary>
		public void SetHTML(string html)
		{
			this.FormState.InvokeControlMethod(this.ControlAppearance, "setHTML", new object[]
			{
				html
			});
		}
	}
}
