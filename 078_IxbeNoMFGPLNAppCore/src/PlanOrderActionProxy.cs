/*
 * Serves the plan order split, release and merge contracts by forwarding each call unchanged to a
 * newly created SplitService, ReleaseService or MergeService and returning its result. The proxy
 * keeps no fields, so no state is shared between calls, and the methods may be called in any
 * order.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.Contracts.PLN;
using Kingdee.BOS.Core.List;
using IxbeNo.MFG.PLN.App.Core.PlanOrder.Merge;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 计划订单单据操作代理提供类
    /// </summary>
    public class PlanOrderActionProxy : IReleaseService, IMergeService, ISplitService
    {
        #region 拆分服务接口

        /// <summary>
        /// 执行计划订单的拆分
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="pkId">转移出的计划订单内码</param>
        /// <param name="splitEntrys">拆分计划类型分录集合</param>
        /// <returns>转移出的拆分计划订单动态对象集合</returns>
        public IOperationResult SplitAction(Context ctx, long pkId, DynamicObjectCollection splitEntrys)
        {
            // A fresh service per call means no split state carries over from an earlier call.
            SplitService splitService = new SplitService();
            return splitService.SplitAction(ctx, pkId, splitEntrys);
        }

        /// <summary>
        /// 计划订单拆分:转换计划单主类型
        /// </summary>
        public DynamicObject BuildSplitDataModel(Context ctx, DynamicObject planOrderItem)
        {
            SplitService splitService = new SplitService();
            return splitService.BuildSplitDataModel(ctx, planOrderItem);
        }
        #endregion

        #region 下达服务
        /// <summary>
        /// 单一下达
        /// </summary>
        /// <returns>结果对象</returns>
        public IOperationResult Release(Context ctx, IEnumerable<DynamicObject> plItems, ReleaseOption option)
        {
            // Release and ReleaseBatch both call ReleaseService.Release. The argument type picks
            // the overload: loaded objects here, string ids in ReleaseBatch.
            var service = new ReleaseService();
            return service.Release(ctx, plItems, option);
        }

        /// <summary>
        /// 批量下达
        /// </summary>
        /// <returns>结果对象</returns>
        public IOperationResult ReleaseBatch(Context ctx, IEnumerable<string> pkIds, ReleaseOption option)
        {
            var service = new ReleaseService();
            return service.Release(ctx, pkIds, option);
        }
        #endregion

        #region 合并服务接口
        /// <summary>
        /// 计划订单合并
        /// </summary>
        public IOperationResult MergeAction(Context ctx, ListSelectedRowCollection selectedRows, OperateOption option)
        {
            // The list selection is passed through as is, with no filtering or checks in this
            // proxy.
            var service = new MergeService();
            return service.MergeAction(ctx, selectedRows, option);
        }

        #endregion
    }
}
