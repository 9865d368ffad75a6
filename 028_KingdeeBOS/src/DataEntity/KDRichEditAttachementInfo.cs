/*
 * Serializable holder for an attachment's Base64 data, MIME type and content id.
 */
using System;
namespace Kingdee.BOS.DataEntity
{
    [Serializable]
    public class KDRichEditAttachementInfo
    {
        public string DataBase64 { get; set; }

        public string MimeType { get; set; }

        public string ContentId { get; set; }
    }
}
