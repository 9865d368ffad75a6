/*
 * Common card fields: id, image, title, closable flag, UrlInfo link and content text. ActivityCard
 * repeats these fields without inheriting from it.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class InfoBase
    {
        public string id { get; set; }

        public string image { get; set; }

        public string title { get; set; }

        public Boolean closable { get; set; }

        public UrlInfo url { get; set; }
        
        public string content { get; set; }
    }
}
