/*
 * Push platform activity card: id, image, title, closable flag and a UrlInfo link.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class ActivityCard
    {
        public string id { get; set; }

        public string image { get; set; }

        public string title { get; set; }

        public Boolean closable { get; set; }

        public UrlInfo url { get; set; }
    }
}
