/*
 * Static helpers that read and write categorized key/value resource results by forwarding each
 * call to an ICollectResourceResultService resolved from the context. Writes come in three shapes:
 * one key, a list of CollectResourceKeyValue items, or a dictionary under one category. Reads
 * mirror them: one key, a list of keys, or an array of keys returned as a dictionary. Clear takes
 * a cutoff time and passes it through unchanged. Each method gets the service, makes one call, and
 * closes the service in finally, so no service outlives a call.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.HealthCenter;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.InitImplementation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    public class CollectResourceResultServiceHelper
    {
        /// <summary>
        /// endDateTime is forwarded without any check here, such as a comparison against the
        /// current time.
        /// </summary>
        public static void Clear(Context mgContext, DateTime endDateTime)
        {
            ICollectResourceResultService svr = ServiceFactory.GetService<ICollectResourceResultService>(mgContext);
            try
            {
                svr.Clear(mgContext, endDateTime);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        public static void AddKeyValues(Context mgContext, List<CollectResourceKeyValue> resourceKeyValues)
        {
            ICollectResourceResultService svr = ServiceFactory.GetService<ICollectResourceResultService>(mgContext);
            try
            {
                svr.AddKeyValues(mgContext, resourceKeyValues);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// The parameter is spelled cateorykey and fills the same category position as in the other
        /// overloads.
        /// </summary>
        public static void AddKeyValue(Context mgContext, string cateorykey, string key, string value)
        {
            ICollectResourceResultService svr = ServiceFactory.GetService<ICollectResourceResultService>(mgContext);
            try
            {
                svr.AddKeyValue(mgContext, cateorykey, key, value);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// Values are typed object here, while AddKeyValue takes a string; this helper passes the
        /// dictionary through without converting them.
        /// </summary>
        public static void AddKeyValues(Context mgContext, string cateorykey, Dictionary<string, object> keyValues)
        {
            ICollectResourceResultService svr = ServiceFactory.GetService<ICollectResourceResultService>(mgContext);
            try
            {
                svr.AddKeyValues(mgContext, cateorykey, keyValues);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        public static string GetKeyValue(Context mgContext, string cateorykey, string key)
        {
            ICollectResourceResultService svr = ServiceFactory.GetService<ICollectResourceResultService>(mgContext);
            try
            {
                return svr.GetKeyValue(mgContext, cateorykey, key);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// The lookup keys arrive as CollectResourceKeyValue items and a list of the same type
        /// comes back, as the service returns it.
        /// </summary>
        public static List<CollectResourceKeyValue> GetKeyValues(Context mgContext, List<CollectResourceKeyValue> keys)
        {
            ICollectResourceResultService svr = ServiceFactory.GetService<ICollectResourceResultService>(mgContext);
            try
            {
                return svr.GetKeyValues(mgContext, keys);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// Every key in the array is read under the single cateorykey; the dictionary returned is
        /// the service's result, untouched.
        /// </summary>
        public static Dictionary<string, string> GetValuesByKeys(Context mgContext, string cateorykey, string[] keys)
        {
            ICollectResourceResultService svr = ServiceFactory.GetService<ICollectResourceResultService>(mgContext);
            try
            {
                return svr.GetValuesByKeys(mgContext, cateorykey, keys);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }
    }
}
