/*
 * Two serializable data holders: a message with role and content, and a result with an error code
 * and text.
 */
using System;

namespace Kingdee.BOS.Msg
{
    [Serializable]
    public class LLMMessage
    {
        public string Role { get; set; }
        public string Content { get; set; }
    }

    [Serializable]
    public class LLMResult
    {
        public int ErrorCode { get; set; }
        public string Result { get; set; }
    }
}
