/*
 * Two field-only announcement shapes: a full item with content and publish date, and a short form
 * with only id and title.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Cloud
{
    public class AnnouncementItem
    {
        public long Id;

        public string Title;

        public string Content;

        public DateTime PublishDate;
    }

    public class AnnouncementSimpleItem
    {
        public long Id;

        public string Title;
    }
}
