/*
 * Removes rows from each plan BOM's entry collection when their path entry id no longer fits the
 * current BOM. For each plan record, the path ids of its PLBOMENTRY rows are compared with the BOM
 * expansion result and with the virtual copy of the same plan BOM held in the option's
 * dicVirPlDatas, keyed by the record Id. Rows missing from either source are deleted, and their
 * replacement groups are adjusted first. The child material numbers of the deleted rows are
 * gathered per bill number into the caller's dictionary.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.PlanBillListQuery.BomSynsUpdatePLBomAction
{
    /// <summary>
    /// 删除同步计划bom表中对应的结构
    /// </summary>
    public class SynsDeletePLBomAction : AbstractUpdatePLBomAction
    {
        public SynsDeletePLBomAction(Context ctx, SynsUpdatePPBomOption updatePPbomOption) : base(ctx,updatePPbomOption)
        {
            
        }
        public override void DoAction(Dictionary<string, List<string>> dicSuccess, IOperationResult operationResult)
        {
            // 当前时间 - 修改时间
            DateTime updateTime = IxbeNo.MFG.App.AppServiceContext.GetSysDate(Ctx);
            // A bill number seen again appends its material numbers to the existing list rather
            // than adding a second key.
            foreach (DynamicObject plData in updatePPbomOption.PlnDatas)
            {
                var billNo = plData.GetDynamicValue<string>("BillNo", null);
                var addInfo = AddDelDataInToPLbom(plData, operationResult, updateTime);
                if (!ListUtils.IsEmpty(addInfo))
                {
                    var listInfo = new List<string>() ;
                    if (dicSuccess.TryGetValue(billNo, out listInfo))
                    {
                        listInfo.AddRange(addInfo);
                    }
                    else
                    {
                        dicSuccess.Add(billNo, addInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 添加bom数据到计划bom表中，当发生失败的情况时，不再往下继续添加。
        /// </summary>
        /// <param name="plData"></param>
        /// <param name="operationResult"></param>
        /// <param name="updateTime"></param>
        /// <returns></returns>
        private List<string> AddDelDataInToPLbom(DynamicObject plData, IOperationResult operationResult, DateTime updateTime)
        {
            var result = new List<string>();
            var billNo = plData.GetDynamicValue<string>("BillNo", null);
            var entitys = plData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null);
            var plid = plData.GetDynamicValue<long>("Id");
            var virplbom = new DynamicObject(plData.DynamicObjectType);
            var virplbomEntry = new List<DynamicObject>();
            // With no virtual copy for this Id, virplbomEntry stays empty, so the second
            // comparison below selects every non-blank path id of the plan rows.
            if (updatePPbomOption.dicVirPlDatas.TryGetValue(plid, out virplbom))
            {
                virplbomEntry = virplbom.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null).ToList();
            }
            var expandResults = GetExpandResult(Ctx, plData);
            expandResults.GroupBy(g => g.ParentEntryId).ToDictionary(d => d.Key);
            // 1. 看看他的层关系能不能再bom表中找到。

            List<string> expandEntry = new List<string>();

            // Example: plan paths A, B and C, expansion paths A and B, and virtual paths A and C.
            // The first Except adds C and the second adds B, so both rows are deleted.
            var bomresult = expandResults.Where(w => !w.PathEntryId.IsNullOrEmptyOrWhiteSpace()).Select(s => s.PathEntryId).ToList();
            var plentry = entitys.GetDynamicObjectColumnValues<string>("PATHENTRYID").ToList();
            var virPlentry = virplbomEntry.Select(s => s.GetDynamicValue<string>("PATHENTRYID", null)).ToList();
            expandEntry.AddRange(plentry.Except(bomresult).Where(w => !w.IsNullOrEmptyOrWhiteSpace()).ToList());
            var bomentry = entitys.Select(s => s.GetDynamicValue<string>("PATHENTRYID", null)).ToList();
            expandEntry.AddRange(bomentry.Except(virPlentry).Where(w => !w.IsNullOrEmptyOrWhiteSpace()).ToList());

            if (ListUtils.IsEmpty(expandEntry))
            {
                return null;
            }

            // Distinct is needed because a path id can come from both comparisons and must be
            // handled only once.
            foreach (var bomEntryId in expandEntry.Distinct())
            {
                if (!bomEntryId.IsNullOrEmptyOrWhiteSpace())
                {
                    // When several rows share the path id, only the first one is processed for
                    // this id.
                    var pldeletedata = entitys.Where(w => w.GetDynamicValue<string>("PATHENTRYID") == bomEntryId).ToList().FirstOrDefault();
                    if (!pldeletedata.IsNullOrEmpty())
                    {
                        // These values are read before the row is changed or removed, because the
                        // group adjustments below depend on them.
                        var replaceMatNumber = pldeletedata.GetDynamicValue<DynamicObject>("MaterialIdChild", null).GetDynamicValue<string>("Number", null);
                        var replaceGroup = pldeletedata.GetDynamicValue<decimal>("ReplaceGroup");
                        var replaceType = pldeletedata.GetDynamicValue<string>("MaterialType");
                        var isKeyItem = pldeletedata.GetDynamicValue<bool>("IsKeyItem");
                        var useRate = pldeletedata.GetDynamicValue<decimal>("UseRate");
                        if (replaceType == "1")//删除冲突关系中的替代关系
                        {
                            // Deleting a key substitute removes the first row in the same
                            // ReplaceGroup whose BOMEntryID is 0.
                            if (isKeyItem)   //发生主替代关系 去除替代组中的剩余的子件 避免替代数量的误差
                            {
                                var attbom = entitys.Where(w => w.GetDynamicValue<decimal>("ReplaceGroup") == replaceGroup && w.GetDynamicValue<long>("BOMEntryID") == 0).ToList().FirstOrDefault();
                                entitys.Remove(attbom);
                            }
                        }
                        if (replaceType == "3")//删除冲突关系中的转换关系
                        {
                            // The group's key item of MaterialType "1" receives the deleted row's
                            // use rate.
                            var attbom = entitys.Where(w => w.GetDynamicValue<decimal>("ReplaceGroup") == replaceGroup && w.GetDynamicValue<bool>("IsKeyItem") && w.GetDynamicValue<string>("MaterialType") == "1").FirstOrDefault();
                            if (!attbom.IsNullOrEmptyOrWhiteSpace())//转换关系和替代关系中的主料存在(在当前时点BOM的反查是看不到相应的发生主替代关系的物料信息 和当前存在冲突信息矛盾)
                            {
                                var srcUse = attbom.GetDynamicValue<decimal>("UseRate");// 主替代关系
                                // The sum is capped at 100. For example, 60 plus 50 gives 110,
                                // which is stored as 100.
                                var tempRate = srcUse + useRate;
                                if (tempRate > 100)  //替代使用率最大为100
                                {
                                    tempRate = 100;
                                }
                                attbom.SetDynamicObjectItemValue("UseRate", tempRate);
                                var others = entitys.Where(w => w.GetDynamicValue<decimal>("ReplaceGroup") == replaceGroup && !w.GetDynamicValue<bool>("IsKeyItem") && w.GetDynamicValue<string>("MaterialType") == "1").ToList();
                                // Every non-key "1" row in the group takes the same rate. Its
                                // quantity is recomputed by its index in the entry collection
                                // while it is still in place.
                                foreach (var other in others)
                                {
                                    other.SetDynamicObjectItemValue("UseRate", tempRate);
                                    var index = entitys.IndexOf(other);
                                    RecomputeQty(plData, index);
                                }
                                var srcIndex = entitys.IndexOf(attbom);
                                RecomputeQty(plData, srcIndex);
                            }
                            // The deleted row's rate is zeroed and its quantity recomputed before
                            // removal, because IndexOf only finds it while it is still in the
                            // collection.
                            pldeletedata.SetDynamicObjectItemValue("UseRate", 0);
                            var deletedIndex = entitys.IndexOf(pldeletedata);
                            RecomputeQty(plData, deletedIndex);
                        }
                        // Every matched row is removed, whatever its MaterialType. Only types "1"
                        // and "3" get group adjustments first.
                        entitys.Remove(pldeletedata);
                        result.Add(replaceMatNumber);
                    }
                }
            }
            

            // The list holds one child material number per deleted row, and the same number can
            // appear more than once.
            return result;
        }
    }

}
