/*
 * Blocks release of plan orders that still have entries tied to MTO inventory adjustment documents
 * reported by the plan order service. The ids of the incoming bills are sent in one batch call,
 * and the returned rows are grouped by their FID. Each bill whose id has a group gets one error.
 * The error lists, for each adjustment document number, the distinct entry sequence numbers
 * involved.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN.PlanOrderService;
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    /// <summary>投放检验：库存调整单的转换状态检查 </summary>
    public class MtoInvConertStatusValidator : AbstractValidator
    {
        /// <summary>
        ///     MTO库存调整单转换
        ///     投放时进行单据转换状态检查：只要存在存在单据转换关系未完结（即【业务状态】=未完结）的【MTO库存调整单】，
        ///     系统不允许下推投放，并提示：请先完成存在转换关系的MTO库存调整单的处理。
        /// </summary>
        /// <param name="dataEntities">投放数据集合</param>
        /// <param name="validateContext">校验上下文</param>
        /// <param name="ctx">操作上下文</param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // Returning early on an empty batch avoids a service call with no ids.
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }
            // Id is read with a default of 0, and Distinct keeps each id once, so duplicate bills
            // in the batch do not repeat an id in the lookup.
            List<long> planOrderIds = dataEntities.Select(s => s.DataEntity.GetDynamicValue<long>("Id", 0))
                .Distinct().ToList();
            IPlaobroBextService plaobroBextService = MFGServiceFactory.GetService<IPlaobroBextService>(ctx);
            List<DynamicObject> plInfos = plaobroBextService.GetPLInfoInBMtoTZ(ctx, planOrderIds);
            // An empty result means no bill is blocked, so nothing is added.
            if (ListUtils.IsEmpty(plInfos))
            {
                return;
            }

            // 【MTO库存调整单】的计划订单分录信息，按计划订单ID分组
            Dictionary<long, IGrouping<long, DynamicObject>> plsGroupByOrderId =
                plInfos.GroupBy(g => g.GetDynamicValue<long>("FID", 0)).ToDictionary(d => d.Key);
            // The dictionary is keyed by FID, and the lookup below matches that key against each
            // bill's Id, so a bill is blocked only when some returned row carries its id in FID.
            foreach (var extendDataEntity in dataEntities)
            {
                long planOrderId = extendDataEntity.DataEntity.GetDynamicValue<long>("Id", 0);
                if (plsGroupByOrderId.TryGetValue(planOrderId, out IGrouping<long, DynamicObject> plEntryInfos))
                {
                    // The bill number for the message comes from the first returned row of the
                    // group, not from the data entity.
                    string billNo = plEntryInfos.First().GetDynamicValue<string>("FBILLNO");
                    // Rows are regrouped by FMICBILLNO. Example: rows (X,1), (X,2), (X,2) and
                    // (Y,3) give the parts "X-1,2" and "Y-3", joined as "X-1,2; Y-3".
                    List<IGrouping<string, DynamicObject>> grpEntrysByBillId = plEntryInfos
                        .GroupBy(g => g.GetDynamicValue<string>("FMICBILLNO")).ToList();
                    List<string> infosForMessages = new List<string>(grpEntrysByBillId.Count);
                    foreach (var grpEntrysThis in grpEntrysByBillId)
                    {
                        List<int> seqs = grpEntrysThis.Select(s => s.GetDynamicValue<int>("FMICSEQ"))
                                                        .Distinct().ToList();
                        string msgOneEntryInfos = string.Format("{0}-{1}", grpEntrysThis.Key, string.Join(",", seqs));
                        infosForMessages.Add(msgOneEntryInfos);
                    }

                    string varName = planOrderId.ToString();
                    string message = string.Format(ResManager.
                                                       LoadKDString("计划订单{0}存在未审核的MTO库存调整单【{1}】，不允许投放！",
                                                                    "0151515153522030041868",
                                                                    SubSystemType.MFG), billNo,
                                                   string.Join("; ", infosForMessages));
                    // The error is attached to the FReleaseType field and, unlike most of these
                    // checks, carries the entity's RowIndex. The plan order id serves as both the
                    // id and the name value.
                    ValidationErrorInfo errInfo = new ValidationErrorInfo("FReleaseType",
                                                                          varName,
                                                                          extendDataEntity.DataEntityIndex,
                                                                          extendDataEntity.RowIndex, varName, message,
                                                                          billNo, ErrorLevel.Error);
                    validateContext.AddError(extendDataEntity, errInfo);
                }
            }
        }
    }
}
