/*
 * Plain data holder for a simple-passport configuration record: an FID, the AppId it belongs to,
 * the creator and creation time, and a UrlInfo string.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem.SimplePassport
{
    public class SimplePassportConfigInfo
    {
        public string FID
        {
            get;
            set;
        }

        public string AppId
        {
            get;
            set;
        }

        public long CreateId
        {
            get;
            set;
        }

        /// <summary>
        /// DateTime is a value type, so CreateDate is DateTime.MinValue until it is set.
        /// </summary>
        public DateTime CreateDate
        {
            get;
            set;
        }

        public string UrlInfo
        {
            get;
            set;
        }
    }
}
