/*
 * Knowledge entry with only an id, title, closable flag and UrlInfo link, and no image.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class Knowledge
    {
        public string id { get; set; }

        public string title { get; set; }

        public bool closable { get; set; }

        public UrlInfo url { get; set; }
    }
}
