/*
 * Keeps per-user message parameter values as strings in an area cache for one database id.
 */
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.BosCache;
using System.Collections.Generic;



namespace Kingdee.BOS.App.MessageCenter.Cache
{
    /// <summary>
    /// 消息缓存信息
    /// </summary>
    public class MessageParameterCache : AbstractAreaCache, IMessageParameterCache
    {
        public MessageParameterCache(string dbId) : base(dbId)
        {
        }

        public string GetParameterValue(long userId, string parameterName)
        {
            string key = GetCacheKey(userId, parameterName);


            return GetCache<string>(key);
        }

        public void SetParamter(long userId, string parameterName, string parameterValue)
        {
            string key = GetCacheKey(userId, parameterName);
            SetCache(key, parameterValue);
        }

        public void ClearParamter(long userId, string parameterName)
        {
            string key = GetCacheKey(userId, parameterName);
            // Removal goes through BusinessDataService with this cache's Region and Area and
            // addresses only this single key.
            BusinessDataService service = new BusinessDataService();
            service.ClearCache(this.Region, this.Area, new List<string>() { key });
        }

        public void ClearAllParamter()
        {
            BusinessDataService service = new BusinessDataService();
            service.ClearRegion(this.Region, this.Area);
        }

        protected string GetCacheKey(long userId, string parameterName)
        {
            // Concatenates without separators, so user 100 and parameter "Remind" give
            // "MSGUserParameter100Remind". This is the same form MessageParameterContianerCache
            // uses.
            return string.Format("{0}{1}{2}", "MSGUserParameter", userId, parameterName);
        }
    }
}
