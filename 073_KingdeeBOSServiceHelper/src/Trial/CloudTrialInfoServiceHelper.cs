/*
 * Records a trial entry for a form by borrowing ICloudTrialInfoService from ServiceFactory,
 * forwarding formId unchanged, and closing the service in finally even if the call throws.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Trial;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper.Trial
{
    /// <summary>
    /// 云平台试用服务
    /// </summary>
    public class CloudTrialInfoServiceHelper
    {
        /// <summary>
        /// 添加试用信息记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static ResultInfo AddTrialInfoRecord(Context ctx, string formId)
        {
            ICloudTrialInfoService r = ServiceFactory.GetService<ICloudTrialInfoService>(ctx);
            try
            {
                // The ResultInfo from the service is returned as is, and the helper does not check
                // formId for null or empty.
                return r.AddTrialInfoRecord(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }
    }
}
