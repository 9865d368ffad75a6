/*
 * Event data for a named custom event. The key, event name and argument string are fixed at
 * construction, while PValue stays settable.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class CustomEventsArgs
	{
		public string Key
		{
			get;
			private set;
		}

		public string EventName
		{
			get;
			private set;
		}

		public string EventArgs
		{
			get;
			private set;
		}

		public object PValue
		{
			get;
			set;
		}

		public CustomEventsArgs(string key, string eventName, string eventArgs)
		{
			this.Key = key;
			this.EventName = eventName;
			this.EventArgs = eventArgs;
		}
	}
}
