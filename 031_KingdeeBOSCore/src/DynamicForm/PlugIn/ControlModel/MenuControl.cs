/*
 * Wraps one menu bar of a form, identified by a bar key, and drives it through the form state
 * passed to the constructor. Typed bar items and removals go through dedicated form-state calls
 * keyed by the bar. JSON items and clicks are instead queued as DoMenuActions actions, whose
 * actionName selects the operation.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.JSON;
using System.Collections.Generic;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	public class MenuControl : Control
	{
		protected IDynamicFormState FormState
		{
			get;
			private set;
		}
		protected string BarKey
		{
			get;
			private set;
		}
		public MenuControl(IDynamicFormState formState) : this(formState, "")
		{
		}
		public MenuControl(IDynamicFormState formState, string key)
		{
			this.FormState = formState;
			this.BarKey = key;
		}
		public void AddMenuBarItem(BarItem item, string preKey = "")
		{
			this.FormState.AddMenuBarItem(this.BarKey, item, preKey);
		}
		public void AddMenuBarItem(JSONObject item, string preKey = "")
		{
			// This JSON action carries no bar key, and position holds preKey, which is empty by
			// default.
			JSONObject param = new JSONObject
			{
				{
					"actionName",
					"AddMainMenu"
				},
				{
					"item",
					item
				},
				{
					"position",
					preKey
				}
			};
			this.FormState.AddAction("DoMenuActions", param);
		}
		public void RemoveMenuBarItems(List<string> keys)
		{
			this.FormState.RemoveMenuBarItems(this.BarKey, keys);
		}
		public void ItemClick(string key)
		{
			JSONObject param = new JSONObject
			{
				{
					"actionName",
					"ItemClick"
				},
				{
					"key",
					key
				}
			};
			this.FormState.AddAction("DoMenuActions", param);
		}
	}
}
