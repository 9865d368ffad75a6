/*
 * Holds an error's fixed key plus settable code, message and helper text, and fills the message or
 * helper text's placeholders with caller arguments.
 */
using System;

namespace IxbeNo.Core.MFG
{
    [Serializable]
    public class ErrorId
    {
        public ErrorId(string key)
        {
            this.Key = key;
        }

        public string Key { get; private set; }

        public string Code { get; set; }

        public string Message { get; set; }

        public string HelperText { get; set; }

        public string GetFormatMessage(params object[] args)
        {
            // string.Format throws if Message is null or a placeholder index exceeds the supplied
            // arguments.
            return string.Format(this.Message, args);
        }

        public string GetFormatHelperText(params object[] args)
        {
            return string.Format(this.HelperText, args);
        }
    }
}
