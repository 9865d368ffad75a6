/*
 * Wraps a dynamic object of a given type with a JSON data payload, a warning message item and
 * display cells, and defines a list of such objects. SendLightAppMessage pairs a summary DataRow
 * with a user id, an id and a user summary id.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class SendDisplayWarnMessage : DynamicObject
    {

        public SendDisplayWarnMessage(DynamicObjectType dt) : base(dt)
        {
            // Only Data is created here; WarnMessageItem and MessageCellItems start null until a
            // caller assigns them.
            this.Data = new JSONObject();
        }
        public JSONObject Data { get; set; }

        public WarnMessageItem WarnMessageItem { get; set; }

        public List<DisplayMessageCellItem> MessageCellItems { get; set; }

    }

    public class SendDisplayWarnMessageCollection : List<SendDisplayWarnMessage>
    {

    }
    public class SendLightAppMessage
    {
        public System.Data.DataRow SummaryMessage { get; set; }

        public long UserId { get; set; }

        public string Id { get; set; }

        public string UserSummaryId { get; set; }

    }
}
