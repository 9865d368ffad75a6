/*
 * Static pass-through helpers that forward data center table-size operations to an
 * ICollectDCWorkerService resolved from the given context. Every method follows the same order: it
 * gets the service with ServiceFactory.GetService, makes one call with the caller's arguments
 * unchanged, and closes the service in a finally block. The service is closed whether the call
 * returns or throws. No state is kept between calls; each call gets and closes its own service.
 */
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
    public class CollectDCWorkerServiceHelper
    {
        /// <summary>
        /// Takes a list of collections, and the service receives the list exactly as given, with no
        /// filtering or null check here.
        /// </summary>
        public static ResultInfo AddTopTableSizeInfo(Context mgCtx, List<DataCenteTableSizeInfoCollection> dcTableSizeList)
        {
            // The service is obtained before the try block, so if getting it throws there is
            // nothing for the finally block to close.
            ICollectDCWorkerService svr = ServiceFactory.GetService<ICollectDCWorkerService>(mgCtx);
            try
            {
                return svr.AddTopTableSizeInfo(mgCtx, dcTableSizeList);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// Single-collection overload of the list version above; the argument type picks which
        /// overload runs, and each forwards to the matching service method.
        /// </summary>
        public static ResultInfo AddTopTableSizeInfo(Context mgCtx, DataCenteTableSizeInfoCollection dcTableSizeInfoCollection)
        {
            ICollectDCWorkerService svr = ServiceFactory.GetService<ICollectDCWorkerService>(mgCtx);
            try
            {
                return svr.AddTopTableSizeInfo(mgCtx, dcTableSizeInfoCollection);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        public static DataCenteTableSizeInfoCollection GetDataCenterTableSizeCollection(Context mgCtx, string dataCenterId)
        {
            ICollectDCWorkerService svr = ServiceFactory.GetService<ICollectDCWorkerService>(mgCtx);
            try
            {
                return svr.GetDataCenterTableSizeCollection(mgCtx, dataCenterId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// List overload of the lookup by one id; the service's list is returned unchanged.
        /// </summary>
        public static List<DataCenteTableSizeInfoCollection> GetDataCenterTableSizeCollection(Context mgCtx, List<string> dataCenterIds)
        {
            ICollectDCWorkerService svr = ServiceFactory.GetService<ICollectDCWorkerService>(mgCtx);
            try
            {
                return svr.GetDataCenterTableSizeCollection(mgCtx, dataCenterIds);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        public static List<DataCenteTableSizeInfoCollection> GetDataCenterTableSizeCollectionByHostId(Context mgCtx, string hostId)
        {
            ICollectDCWorkerService svr = ServiceFactory.GetService<ICollectDCWorkerService>(mgCtx);
            try
            {
                return svr.GetDataCenterTableSizeCollectionByHostId(mgCtx, hostId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }
    }
}
