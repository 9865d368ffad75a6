/*
 * Holds the fixed source id string for monitor messages.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    public class MessageSourceConst
    {
        public static readonly string MonitorMessageSourceId = "62985cbcfb8f68";
    }
}
