/*
 * Status update for a to-do message, held as strings apart from IsSync; MsgIds carries the target
 * ids in one string.
 */
namespace Kingdee.BOS.Msg
{
    public class TodoStatusMessage : AbstractXTMessage
    {
        public string Status { get; set; }
        public string IsRead { get; set; }
        public string IsDelete { get; set; }
        public string MsgIds {get;set;}
        public string AppId { get; set; }
        public bool IsSync { get; set; }
        public string flowId { get; set; }
        public string activityId { get; set; }
    }
}
