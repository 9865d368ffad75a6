/*
 * Releases plan orders by grouping them by ReleaseType and handing each group to the release
 * action that ReleaseFactory creates for that type. It runs inside the base class flow, so with
 * network control on, ActionItems holds only the items that obtained control under the
 * "ReleaseBill" operation. Group results are merged first into a local result and then into
 * OperationResult, which keeps the failures the base class already recorded.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    /// <summary>
    /// 投放(创建)操作，作为BOS队列服务的处理类。
    /// </summary>
    public class Release : AbstractPlanOrderAction
    {
        #region constructor
        public Release(IxbeNo.Core.MFG.PLN.ParamOption.ReleaseOption option) : base(option.ActionOption)
        {
            ReleaseOption = option;
            // Auto release turns network control off whatever the option's StartNetCtrl value was,
            // because this runs after the base constructor has set it.
            if (option.AutoRelease)
            {
                StartNetCtrl = false;
            }
        }
        #endregion

        /// <summary>
        /// Used to find the network control definition, so it must match the configured operation
        /// id.
        /// </summary>
        protected override string FormOperation => "ReleaseBill";

        protected override string OperationName => ResManager.LoadKDString("投放", "015094000003128", SubSystemType.MFG);

        /// <summary>
        /// 投放参数
        /// </summary>
        public ReleaseOption ReleaseOption { get; set; }

        /// <summary>
        /// 投放操作
        /// </summary>
        protected override void Excute(Context ctx)
        {
            if (ListUtils.IsEmpty(ActionItems))
            {
                return;
            }

            // The grouping key is ReleaseType as a string. For example, items with types "1", "1"
            // and "2" make two groups and two factory calls. A key that is not an integer string
            // makes Convert.ToInt32 throw.
            IEnumerable<IGrouping<string, DynamicObject>> group = ActionItems.GroupBy(e=>((PlanOrderBillView)e).ReleaseType);
            IOperationResult releaseResult = new OperationResult();


            foreach (var groupItems in group)
            {
                Enums.Enu_ReleaseType releaseType = (Enums.Enu_ReleaseType)Convert.ToInt32(groupItems.Key);
                IOperationResult operationResult = ReleaseSingleType(ctx, groupItems, releaseType, ReleaseOption);
                releaseResult.MergeResult(operationResult);
            }

            OperationResult.MergeResult(releaseResult);
        }

        /// <summary>
        /// 单种计划订单类型投放
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="plItems"></param>
        /// <param name="releaseType"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        private IOperationResult ReleaseSingleType(Context ctx, IEnumerable<DynamicObject> plItems, IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType releaseType, ReleaseOption option)
        {
            var plAction = ReleaseFactory.CreateReleaseAction(releaseType);
            // The whole ReleaseOption is passed on, not just its ActionOption.
            return plAction.PlanOrderRelease(ctx, plItems, option);
        }
    }
}
