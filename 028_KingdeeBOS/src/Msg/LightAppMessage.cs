/*
 * Plain data holder extending AbstractXTMessage with string properties only; it has no logic, and
 * even isRead and isDo are typed as strings.
 */
namespace Kingdee.BOS.Msg
{
    public class LightAppMessage : AbstractXTMessage
    {
        public string sourceId { get; set; }
     
        public string appId { get; set; }
  
        public string senderid { get; set; }

        public string content { get; set; }

        public string url { get; set; }

        public string title { get; set; }

        public string itemtitle { get; set; }
        public string headImg { get; set; }
        public string isRead { get; set; }
        public string isDo { get; set; }
    }
}
