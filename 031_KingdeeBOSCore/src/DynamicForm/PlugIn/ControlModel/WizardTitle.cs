/*
 * Drives a wizard step header built on Panel. SetSteps sends the whole step list, with an optional
 * initial selection, as the data property. SetStepIndex later moves the selection.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class WizardTitle : Panel
	{
		public void SetSteps(string[] items, int defIndex = -1)
		{
			var param = new JSONObject();
			// The index is only sent when it falls inside the list. For example, with two items, a
			// defIndex of 2 or -1 leaves selectedIndex out.
			if (defIndex >= 0 && items.Length > defIndex)
			{
				param["selectedIndex"] = defIndex;
			}
			// items: [{name:'basicInfo'},{name:'confirmFlow'}]
			var jsonItems = new JSONArray();
			foreach (var item in items)
			{
				var jsonItem = new JSONObject();
				jsonItem["name"] = item;
				jsonItems.Add(jsonItem);
			}
			param["items"] = jsonItems;

			this.FormState.SetControlProperty(this.ControlAppearance.Key, "data", param);
		}
		public void SetStepIndex(int index)
		{
			// A negative index is dropped silently and is never sent.
			if (index < 0)
			{
				return;
			}
			this.FormState.SetControlProperty(this.ControlAppearance.Key, "selectedIndex", index);
		}
	}
}
