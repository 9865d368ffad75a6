/*
 * Scheduled job that runs the finance cloud receivable data fetch. It gathers the valid
 * organization IDs from the service and asks for returned data rather than a slice count, tagging
 * the call as a background service call.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using IxbeNo.FIN.AR.App.Core.FinCloudAR;
using IxbeNo.FIN.AR.Common.Core.FinCloudAR;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.FIN.AR.App.Core.FinCloudAR
{
    /// <summary>
    /// 财务云应收款取数后台执行服务
    /// </summary>
    [Description("财务云应收款取数后台执行服务")]
    public class FinCloudARServiceGround : IScheduleService
    {
        private static readonly object locker = new object();
        /// <summary>
        /// 财务云应收款取数后台执行服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        public void Run(Context ctx, Schedule schedule)
        {
            FinCloudARService serviceGround = new FinCloudARService();
            // The organization list from the service is passed as is into the data query that
            // follows.
            List<long> orgIDs = serviceGround.GetValidOrgIDLst(ctx);
            //财务云应收款取数服务  55-返回切片数量  54-返回数据
            serviceGround.GetQueryData(ctx, orgIDs, FinCloudAREnum.FinCloudDataType.RetData, FinCloudAREnum.FinCloudARCallKind.GroundServiceCall);
        }
    }
}
