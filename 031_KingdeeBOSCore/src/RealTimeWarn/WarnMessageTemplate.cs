/*
 * Maps a message id and model to a receiver, a template and integer channels; Channels starts out
 * null.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.RealTimeWarn
{
    public class WarnMessageTemplate
    {
        public string MessageId { get; set; }
        public int Model { get; set; }

        public string ReceiverId { get; set; }
        public string TemplateId { get; set; }
        
        public List<int> Channels {get;set; }
    }
}
