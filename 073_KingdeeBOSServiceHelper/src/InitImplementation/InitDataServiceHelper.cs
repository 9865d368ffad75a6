/*
 * Static helpers for init-data template keys and their field mapping configuration. Each forwards
 * to an IInitDataService resolved from the context and closes it in finally. Keys and the mapping
 * are read per object id, and saving the mapping passes the user id taken from the context.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.InitImplementation;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.InitImplementation;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper.InitImplementation
{
    public class InitDataServiceHelper
    {
        public static DynamicObjectCollection GetInitDataTemplateKeys(Context ctx, string strObjectID)
        {
            IInitDataService sev = ServiceFactory.GetService<IInitDataService>(ctx);
            try
            {
                return sev.GetInitDataTemplateKeys(ctx, strObjectID);
            }
            finally
            {
                ServiceFactory.CloseService(sev);
            }
        }

        /// <summary>
        /// The mapping comes back as a string, the same form SaveInitDataFieldMapConfig takes as
        /// mappingInfo.
        /// </summary>
        public static string LoadInitDataFieldMapConfig(Context ctx, string strObjectID)
        {
            IInitDataService sev = ServiceFactory.GetService<IInitDataService>(ctx);
            try
            {
                return sev.LoadInitDataFieldMapConfig(ctx, strObjectID);
            }
            finally
            {
                ServiceFactory.CloseService(sev);
            }
        }

        public static bool SaveInitDataFieldMapConfig(Context ctx, string strObjectID, string mappingInfo)
        {
            IInitDataService sev = ServiceFactory.GetService<IInitDataService>(ctx);
            try
            {
                // The user id comes from ctx rather than from a parameter, so callers cannot save
                // a mapping under a different user through this helper.
                return sev.SaveInitDataFieldMapConfig(ctx, 
                                    strObjectID,
                                    ctx.UserId,
                                    mappingInfo);
            }
            finally
            {
                ServiceFactory.CloseService(sev);
            }
        }
    }
}
