/*
 * Loads the BOS_XunTongConfig system parameter record for the context given at construction, and
 * exposes the record, its FEID value and a normalized FCloudServiceHost. The record is reloaded on
 * every access, so the only state held is the context. GetXTPersonByUserIds maps user ids to
 * XTPersonInfo through a dictionary in the area cache, keyed by this type's full name and the
 * method name. Only ids not yet cached are fetched from VelvaLiaAccessServiceHelper.GetPerson.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.VelvaLia;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.Mobile.Provider
{
    public class XTProvider
    {
        private Context _context;
        public XTProvider(Context context)
        {
            _context = context;

        }

        /// <summary>
        /// VelvaLiaConfig为解析壹账通，从数据中心库基础资料中获取的配置DynamicObject
        /// </summary>
        public DynamicObject XunTongConfig
        {
            get
            {
                DynamicObject loadSingleFromCache = SystemParameterServiceHelper.Load(_context, 0L, 0L, "BOS_XunTongConfig", 0L, true);
                return loadSingleFromCache;
            }
        }
        /// <summary>
        /// 壹账通的企业ID,用于访问链中的EID
        /// </summary>
        public string Eid
        {
            get
            {
                // Goes through XunTongConfig, so each read loads the record again.
                string eid = XunTongConfig["FEID"].ToString();
                return eid;
            }
        }
        /// <summary>
        /// 获取云之家的服务器地址
        /// </summary>
        /// <returns></returns>
        public string GetServiceHost()
        {
            string result = string.Empty;
            DynamicObject VelvaLiaConfig = SystemParameterServiceHelper.Load(_context, 0L, 0L, "BOS_XunTongConfig", 0L, true);
            if (VelvaLiaConfig == null || !DynamicObjectUtils.Contains(VelvaLiaConfig, "FCloudServiceHost") || VelvaLiaConfig["FCloudServiceHost"] == null)
            {
                return result;
            }

            result = Convert.ToString(VelvaLiaConfig["FCloudServiceHost"]).Trim();

            if (result.Length > 0 && result[result.Length - 1] != '/')
            {
                result += "/";
            }

            return result;
        }


        public Dictionary<long, XTPersonInfo> GetXTPersonByUserIds(IEnumerable<long> userIds)
        {
            List<long> userId = userIds == null ? (List<long>)null : userIds.ToList<long>();
            // A null or empty input returns a new empty dictionary without touching the cache.
            if (userId == null || !userId.Any<long>())
                return new Dictionary<long, XTPersonInfo>();
            Dictionary<long, XTPersonInfo> xtPersonInfoCache = CacheUtil.GetCache(_context.GetAreaCacheKey(), this.GetType().FullName, "GetXTPersonByUserIds") as Dictionary<long, XTPersonInfo>;
            if (xtPersonInfoCache != null && xtPersonInfoCache.Any<KeyValuePair<long, XTPersonInfo>>())
            {
                // Only uncached ids are kept. If every id is cached, GetPerson is still called,
                // with an empty list.
                userId = userId.Except<long>((IEnumerable<long>)xtPersonInfoCache.Keys).ToList<long>();
            }
            else
            {
                xtPersonInfoCache = new Dictionary<long, XTPersonInfo>();
            }
            ResultInfo<List<XTPersonInfo>> person = VelvaLiaAccessServiceHelper.GetPerson(_context, userId);
            if (person != null && person.Result != null && person.Result.Any<XTPersonInfo>())
            {
                foreach (XTPersonInfo xtPersonInfo in person.Result)
                {
                    if (xtPersonInfo.UserId != 0L)
                        xtPersonInfoCache[xtPersonInfo.UserId] = xtPersonInfo;
                }
            }
            // Requested ids that got no person are stored as null, so later calls skip them
            // instead of asking again.
            foreach (long index in userId.Except<long>((IEnumerable<long>)xtPersonInfoCache.Keys))
                xtPersonInfoCache[index] = (XTPersonInfo)null;
            CacheUtil.SetCache(_context.GetAreaCacheKey(), this.GetType().FullName, "GetXTPersonByUserIds", (object)xtPersonInfoCache);
            // This is the whole shared cache, so it can also hold ids from earlier calls.
            return xtPersonInfoCache;
        }
    }
}
