/*
 * Serializable settings for showing one message item's detail: its id, the window size, the form
 * to show with its parameters, and a callback flag.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class MessageItemDetailShowParameter
    {
        public MessageItemDetailShowParameter()
        {
            // IsCallbackUrl defaults to true, so callers must clear it explicitly to turn it off.
            this.IsCallbackUrl = true;
        }

        public string Id { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsCallbackUrl { get; set; }

        public string ShowFormId { get; set; }

        public Dictionary<string, string> ShowFromParas { get; set; }
    }
}
