/*
 * Carries the key and menu key of a clicked button.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class ButtonClickEventArgs : System.EventArgs
    {
        public ButtonClickEventArgs(string key, string menuKey)
        {
            this.Key = key;
            this.MenuKey = menuKey;
        }

        public string Key { get; private set; }

        public string MenuKey { get; private set; }

        /// <summary>
        /// Starts false; a handler sets it to true to ask for cancellation.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
