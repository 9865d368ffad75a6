/*
 * Arguments for a custom event: the key, event name and argument text are fixed at construction,
 * while PValue and Cancel are left for handlers to set.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class BeforeCustomEventsArgs
    {
        /// <value>The key.</value>
        public string Key { get; private set; }
        /// <value>The name of the event.</value>
        public string EventName { get; private set; }
        /// <value>The event args.</value>
        public string EventArgs { get; private set; }
        public object PValue { get; set; }
        public bool Cancel { get; set; }

        public BeforeCustomEventsArgs(string key, string eventName, string eventArgs)
        {
            this.Key = key;
            this.EventName = eventName;
            this.EventArgs = eventArgs;
            // Cancel starts false until a handler sets it.
            this.Cancel = false;
        }
    }
}
