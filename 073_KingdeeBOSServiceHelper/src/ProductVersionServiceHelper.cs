/*
 * Validates the data center's product version and lists the product version history. Each is done
 * through an IProductVersionService resolved from ServiceFactory for the context and closed in
 * finally.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MainConsole;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// <para>功能描述: 产品版本Helper</para>
    /// </summary>
    public class ProductVersionServiceHelper
    {
        /// <summary>
        /// 验证产品版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<int> ValidateDataCenterVersion(Context ctx)
        {
            IProductVersionService service = ServiceFactory.GetService<IProductVersionService>(ctx);
            try
            {
                // The int carried by the ResultInfo comes from the service; this wrapper neither
                // reads nor changes it.
                return service.ValidateDataCenterVersion(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取产品版本历史
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<ProductVersion> GetProductVersionHistory(Context ctx)
        {
            IProductVersionService service = ServiceFactory.GetService<IProductVersionService>(ctx);
            try
            {
                // The history list is returned as produced by the service, with no sorting or
                // filtering here.
                return service.GetProductVersionHistory(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
