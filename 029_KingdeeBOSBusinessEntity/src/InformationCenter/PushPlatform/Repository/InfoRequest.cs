/*
 * Stored record of one information request: id, category, source, uid string, numeric user id and
 * request time.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Repository
{
    public class InfoRequest
    {
        public int FID { get; set; }

        public int FCategroy { get; set; }

        public int FSource { get; set; }

        public string FUID { get; set; }

        public long FUserID { get; set; }

        public DateTime FRequestTime { get; set; }
    }
}
