/*
 * Serializable message payload: title, text, link, picture link, recipient user list, app id and
 * numeric agent id.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Mobile
{
    [Serializable]
    public class WXMessage
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string Url { get; set; }

        public string PicUrl { get; set; }

        public List<string> Users { get; set; }

        public string AppId { get; set; }

        public int AgentId { get; set; }
    }
}
