/*
 * Stored row for one returned item, flattened from the push DTOs. FCourseId and FBroadCount mirror
 * Course, FUrlCodeParam, FUrlValue and FUrlClientId mirror its UrlInfo, and the FMoreUrl fields
 * mirror a more_url link. FRequestId and FSeq are ints next to a string FID.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Repository
{
    public class InfoResponse
    {
        public string FID { get; set; }

        public int FRequestId { get; set; }
        
        public int FSeq { get; set; }

        public string FImage { get; set; }

        public int FCourseId { get; set; }

        public int FBroadCount { get; set; }

        public string FTitle { get; set; }

        public Boolean FClosable { get; set; }

        public string FUrlCodeParam { get; set; }

        public string FUrlValue { get; set; }

        public string FUrlClientId { get; set; }

        public string FDesc { get; set; }
        
        public string FMoreUrlCodeParam { get; set; }

        public string FMoreUrlValue { get; set; }

        public string FMoreUrlClientId { get; set; }

        public string FImageBase64 { get; set; }

    }
}
