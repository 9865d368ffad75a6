using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 业务提示消息: a title and content, the tip's number code, and the named values that
    /// fill it. Parameters starts empty and is never null.
    /// </summary>
    public class BTipMessageInfo
    {
        public BTipMessageInfo()
        {
            this.Parameters = new Dictionary<string, string>();
        }

        public string Title { get; set; }

        public string Content { get; set; }

        public string NumberCode { get; set; }

        public Dictionary<string, string> Parameters { get; private set; }
    }
}
