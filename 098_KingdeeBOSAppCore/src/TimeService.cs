// Kingdee.BOS.App.Core (part 098; requested by 058): the time service 063's ServiceFactory names for ITimeService.
// The system time is the database server's clock (the clock that stamps rows); the time-zone members are not
// called by any part yet.
using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.App.Core
{
    public class TimeService : ITimeService
    {
        public DateTime GetSystemDateTime(Context ctx)
        {
            object now = DBUtils.ExecuteScalar(ctx, "SELECT CURRENT_TIMESTAMP", null);
            return now == null || now is DBNull ? DateTime.Now : Convert.ToDateTime(now);
        }

        public DateTime GetUserDateTime(Context ctx)
        {
            return GetSystemDateTime(ctx);
        }

        public DateTime GetOrgDateTime(Context ctx, long orgId)
        {
            return GetSystemDateTime(ctx);
        }

        public List<KDTimeZone> GetTimeZones(Context ctx) { throw new NotSupportedException(); }
        public DateTime GetDateTime(Context ctx, KDTimeZone timezone) { throw new NotSupportedException(); }
        public KDTimeZone GetDataCenterSysTimeZone(Context ctx) { throw new NotSupportedException(); }
        public KDTimeZone GetTimeZoneByUTCTimeoffset(Context ctx, long timeoffset) { throw new NotSupportedException(); }
        public ResultInfo SetDataCenterSysTimeZone(Context ctx, KDTimeZone kdTimeZone) { throw new NotSupportedException(); }
    }
}
