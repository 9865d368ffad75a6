/*
 * Plain holder of a MAC string, a lock flag and an FID string, with no logic.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    public class UserMAC
    {
        public String MAC { get; set; }
        public Boolean IsLock { get; set; }
        public String FID { get; set; }
    }
}
