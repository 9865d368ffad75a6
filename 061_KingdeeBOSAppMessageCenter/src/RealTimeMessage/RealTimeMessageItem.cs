/*
 * Carries a real-time message's user id and message id.
 */
namespace Kingdee.BOS.App.MessageCenter.RealTimeMessage
{
    public class RealTimeMessageItem
    {
        public int UserId { get; set; }

        public string Id { get; set; }
    }
}
