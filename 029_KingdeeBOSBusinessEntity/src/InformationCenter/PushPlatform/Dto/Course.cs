/*
 * Course entry with a string id and a separate int course_id, plus image, broad_count, title,
 * closable flag, UrlInfo link and description.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class Course
    {
        public string id { get; set; }

        public int course_id { get; set; }

        public string image { get; set; }

        public int broad_count { get; set; }

        public string title { get; set; }

        public Boolean closable { get; set; }
        public UrlInfo url { get; set; }

        public string desc { get; set; }
    }
}
