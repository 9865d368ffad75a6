/*
 * Event data that pairs a key with recognised voice text. The string text is stored in an
 * object-typed property.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    public class AfterVoiceRecognizeEventArgs : EventArgs
    {
        public AfterVoiceRecognizeEventArgs(string key, string text)
        {
            Key = key;
            Text = text;
        }
        public string Key { get; private set; }
        public object Text { get; private set; }
    }
}
