/*
 * Generic page of items: a count, the item list and a UrlInfo for more items.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class ContentInfo<T>
    {
        public int count { get; set; } 
        public List<T> list { get; set; }
        public UrlInfo more_url { get; set; }
    }
}
