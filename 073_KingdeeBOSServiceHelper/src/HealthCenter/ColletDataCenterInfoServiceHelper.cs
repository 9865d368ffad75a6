/*
 * Static helpers that store and query data center collect information through an
 * ICollectDataCenterInfoService resolved from the context. Adding takes one DataCenterCollectInfo
 * or a list of them and returns the service's ResultInfo. Querying returns collect results for a
 * list of data center ids, for a host id, or over a time range. Each method gets the service,
 * makes a single forwarded call, and closes the service in finally, whether that call returns or
 * throws.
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
    public class ColletDataCenterInfoServiceHelper
    {
        /// <summary>
        /// Single-item add; the list method below calls a separate service method for a batch
        /// rather than looping over this one.
        /// </summary>
        public static ResultInfo AddCollectedDataCenterInfo(Context mgCtx, DataCenterCollectInfo dcCollectInfo)
        {
            ICollectDataCenterInfoService svr = ServiceFactory.GetService<ICollectDataCenterInfoService>(mgCtx);
            try
            {
                return svr.AddCollectedDataCenterInfo(mgCtx, dcCollectInfo);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        public static ResultInfo AddCollectedDataCenterInfoList(Context mgCtx, List<DataCenterCollectInfo> dcCollectInfoList)
        {
            ICollectDataCenterInfoService svr = ServiceFactory.GetService<ICollectDataCenterInfoService>(mgCtx);
            try
            {
                return svr.AddCollectedDataCenterInfoList(mgCtx, dcCollectInfoList);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// timeSpanType defaults to 1 when omitted. Like startTime and endTime, it is forwarded
        /// without checks, so an end before the start reaches the service as given.
        /// </summary>
        public static DataCenterCollectResultCollection<DataCenterCollectInfo> GeTimeSpanDataCenterInfoCollection(Context mgCtx, List<string> dataCenterIds, DateTime startTime, DateTime endTime, int timeSpanType = 1)
        {
            ICollectDataCenterInfoService svr = ServiceFactory.GetService<ICollectDataCenterInfoService>(mgCtx);
            try
            {
                return svr.GeTimeSpanDataCenterInfoCollection(mgCtx, dataCenterIds, startTime, endTime, timeSpanType);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// Returns a dictionary-shaped result, unlike the collection returned by the time-range
        /// query above.
        /// </summary>
        public static DataCenterCollectResultDict<DataCenterCollectInfo> GeDataCenterInfoResult(Context mgCtx, List<string> dataCenterIds)
        {
            ICollectDataCenterInfoService svr = ServiceFactory.GetService<ICollectDataCenterInfoService>(mgCtx);
            try
            {
                return svr.GeDataCenterInfoResult(mgCtx, dataCenterIds);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// Selects by host instead of by a list of ids, with the same return type as
        /// GeDataCenterInfoResult.
        /// </summary>
        public static DataCenterCollectResultDict<DataCenterCollectInfo> GeDataCenterInfoResultByHostId(Context mgCtx, string hostId)
        {
            ICollectDataCenterInfoService svr = ServiceFactory.GetService<ICollectDataCenterInfoService>(mgCtx);
            try
            {
                return svr.GeDataCenterInfoResultByHostId(mgCtx, hostId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }
    }
}
