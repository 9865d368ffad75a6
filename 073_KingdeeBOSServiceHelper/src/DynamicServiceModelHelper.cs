/*
 * Provides static list, read, create, update and delete operations on ForgaldeRoModel records
 * through the manager returned by ServiceFactory.GetDynamicServiceManager. Each method fetches a
 * manager for the Context and forwards the Context and its argument in a single call. Results from
 * the manager are returned directly.
 */
using Kingdee.BOS.Contracts;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicService;
using Kingdee.BOS.Contracts.DynamicService;

namespace Kingdee.BOS.ServiceHelper
{
    public class DynamicServiceModelHelper
    {
        /// <summary>
        /// Filters by formid; GetAll below returns every model the manager holds.
        /// </summary>
        public static IEnumerable<ForgaldeRoModel> GetByFormId(Context ctx,string formid)
        {
            IDynamiceServiceModelManager manager = ServiceFactory.GetDynamicServiceManager(ctx);
            return manager.GetByFormId(ctx, formid);
        }

        public static IEnumerable<ForgaldeRoModel> GetAll(Context ctx)
        {
            IDynamiceServiceModelManager manager = ServiceFactory.GetDynamicServiceManager(ctx);
            return manager.GetAll(ctx);
        }

        /// <summary>
        /// Delete and Get are keyed by svcId, while New and Update take a whole model.
        /// </summary>
        public static void Delete(Context ctx,string svcId)
        {
           IDynamiceServiceModelManager manager = ServiceFactory.GetDynamicServiceManager(ctx);
            manager.Delete(ctx, svcId);
        }
        public static ForgaldeRoModel Get(Context ctx,string svcId)
        {
            IDynamiceServiceModelManager manager = ServiceFactory.GetDynamicServiceManager(ctx);
            return manager.Get(ctx, svcId);
        }
        /// <summary>
        /// New and Update share one signature, so the method the caller picks decides whether the
        /// manager's New or Update receives the model.
        /// </summary>
        public static void New (Context ctx, ForgaldeRoModel model)
        {
            IDynamiceServiceModelManager manager = ServiceFactory.GetDynamicServiceManager(ctx);
            manager.New(ctx, model);
        }
        public static void Update(Context ctx,ForgaldeRoModel model)
        {
            IDynamiceServiceModelManager manager = ServiceFactory.GetDynamicServiceManager(ctx);
            manager.Update(ctx, model);
        }
    }
}
