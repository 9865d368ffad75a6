/*
 * Generic push platform reply: errcode, description and a ResponseData page of items. ResponseData
 * has the same shape as ContentInfo but is a separate type.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class Response<T>
    {
        public int errcode { get; set; }

        public ResponseData<T> data { get; set; }

        public string description { get; set; }
    }

    public class ResponseData<T>
    {
        public int count { get; set; }
        public List<T> list { get; set; }
        public UrlInfo more_url { get; set; }
    }
}
