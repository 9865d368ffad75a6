/*
 * Event data for a tab selection change: the control key, the new tab index and key, and the
 * previous index.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class TabItemSelectedChangeEventArgs
	{
		public string Key
		{
			get;
			set;
		}

		public int TabIndex
		{
			get;
			set;
		}

		public string TabKey
		{
			get;
			set;
		}

		public int PreTabIndex
		{
			get;
			set;
		}

		public TabItemSelectedChangeEventArgs(string key, int tabIndex, string tabkey, int PreTabIndex = -1)
		{
			this.Key = key;
			this.TabIndex = tabIndex;
			this.TabKey = tabkey;
			// Needs this. because the parameter has the property's name; an omitted previous index
			// stores -1.
			this.PreTabIndex = PreTabIndex;
		}
	}
}
