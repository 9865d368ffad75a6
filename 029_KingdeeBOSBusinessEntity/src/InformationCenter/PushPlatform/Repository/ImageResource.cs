/*
 * Stored image row: an id, the image URL, a base64 string and a time.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Repository
{
    public class ImageResource
    {
        public int FID { get; set; }

        public string FImageUrl { get; set; }

        public string FImageBase64 { get; set; }

        public DateTime FTime { get; set; }
    }
}
