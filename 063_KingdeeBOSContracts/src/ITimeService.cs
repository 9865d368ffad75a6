/*
 * Declares time zone operations: listing zones, reading the current time for a zone, user, system
 * or organization, and reading or writing the data center's system zone. Times come back as
 * DateTime and zones as KDTimeZone.
 */
namespace Kingdee.BOS.Contracts
{
    using System;
    using System.Collections.Generic;
    using Kingdee.BOS;
    using Kingdee.BOS.BusinessEntity;

    /// <summary>
    /// SetDataCenterSysTimeZone is the only member that writes, and it reports through ResultInfo.
    /// GetTimeZoneByUTCTimeoffset takes the offset as a long.
    /// </summary>
    public interface ITimeService
    {
        #region 时区

        /// <summary>
        /// 获取世界时区电子表
        /// </summary>
        List<KDTimeZone> GetTimeZones(Context ctx);

        /// <summary>
        /// 获取指时区的当前时间（统一改为取远程更精准的距离时间）
        /// </summary>
        DateTime GetDateTime(Context ctx, KDTimeZone timezone);

        /// <summary>
        /// 获取用户时区的时间
        /// </summary>
        DateTime GetUserDateTime(Context ctx);

        /// <summary>
        /// 获取系统时区的时间
        /// </summary>
        DateTime GetSystemDateTime(Context ctx);

        /// <summary>
        /// 获取组织时区的时间
        /// </summary>
        DateTime GetOrgDateTime(Context ctx,long orgId);

        /// <summary>
        /// 获取当前数据中心管理参数中配置的系统时区时区
        /// 不做时间矫正，直接从本地统一缓存中取，相当于纯本地数据返回，不牵扯时间同步，不考虑时区以及微秒误差
        /// </summary>
        KDTimeZone GetDataCenterSysTimeZone(Context ctx);

        /// <summary>
        /// 根据UTCTimeoffset获取相同秒数不同毫秒（微秒/纳秒）的UTCTimeoffset对应的时区
        /// </summary>
        KDTimeZone GetTimeZoneByUTCTimeoffset(Context ctx,long timeoffset);

        /// <summary>
        /// 写入系统时区
        /// </summary>
        ResultInfo SetDataCenterSysTimeZone(Context ctx,KDTimeZone kdTimeZone);

        #endregion

    }
}
