/*
 * Rebuilds and checks the reservation view of a BOM tree, where each tree row is tied through its
 * BRowId to reserve view data. ResetSetViewData clears the bill cache and reloads the reserve-link
 * cache. It then recomputes each demand's available quantity and drops the chosen supplies.
 * ViewDataValidation first runs a local check on replacement groups and only calls the server-side
 * validation when that check passes. CleanViewData puts back the quantities that chosen supplies
 * took from their source rows, then empties the view and pushes the change down to child rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using Kingdee.BOS.Resource;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.Common.BusinessEntity;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// Resets every view to its starting state. billDataCache is cleared first, so demand
        /// quantities are read again instead of coming from older cached bills.
        /// </summary>
        private void ResetSetViewData(List<DynamicObject> bomTreeData)
        {
            billDataCache.Clear();
            // reserveLinkCache is also what ReplaceValidation compares against later, so it has to
            // be reloaded here before any validation runs.
            reserveLinkCache = GetReserveLink(reserveOption.OperationBillInfo);
            // In PPBOM mode only the child rows are reset, each on its own, and no cascade is
            // needed. Otherwise the roots are reset and the change spreads to their children.
            if (isPPbom)
            {
                foreach (var item in bomTreeData)
                {
                    int bomLevel = item.GetDynamicObjectItemValue<int>("BBomLevel", 0);
                    // Level 0 is the root row, and in this mode it has no reserve line of its own
                    // to reset.
                    if (bomLevel == 0) continue;
                    string row_id = item.GetDynamicObjectItemValue<string>("BRowId", "");
                    var viewData = GetViewDataFromDic(row_id);
                    var dataView = new ReserveViewDataView(viewData);
                    // Only the first top entity of each view is reset. This assumes that every
                    // row's view holds at least one top entity.
                    ReserveViewDataView.TopEntity top_Entity = dataView.TopEntityList.FirstOrDefault();
                    // 重置己预留量
                    top_Entity.BaseReservedQty = 0;
                    // 取得可预留量
                    var demandInfo = new OriBillInfo(top_Entity.DemandFormID_Id, top_Entity.DemandInterID, top_Entity.DemandEntryID);
                    var srcInfo = new OriBillInfo(top_Entity.SrcDemandFormId_Id, top_Entity.SrcDemandInterId, top_Entity.SrcDemandEntryId);
                    // Available quantity is the demand bill's BaseDemandQty (0 if that field is
                    // missing) minus what other bills have already reserved for this demand. For
                    // example, 100 minus 30 gives BaseQty 70.
                    top_Entity.BaseQty = GetBillDataFromCache(demandInfo).GetDynamicObjectItemValue("BaseDemandQty", 0.0M) - GetDemandHasReserveQty(demandInfo, srcInfo);
                    UpdateDemandShowQty(top_Entity);
                    // Removing the supplies ensures that the cleared view no longer counts any
                    // reserved quantity.
                    top_Entity.BottomSubEntityList.Clear();
                }
                return;
            }

            // Outside PPBOM mode only root rows are recomputed here. CascadeUpdateChildDemandQty
            // then updates the quantities of the rows below them.
            var oriNodes = bomTreeData.Where(p => p.GetDynamicObjectItemValue<int>("BBomLevel", 0) == 0).ToList();
            foreach (var item in oriNodes)
            {
                string row_id = item.GetDynamicObjectItemValue<string>("BRowId", "");
                var viewData = GetViewDataFromDic(row_id);
                var dataView = new ReserveViewDataView(viewData);
                ReserveViewDataView.TopEntity top_Entity = dataView.TopEntityList.FirstOrDefault();
                // 重置己预留量
                top_Entity.BaseReservedQty = 0;
                // 取得可预留量
                var demandInfo = new OriBillInfo(top_Entity.DemandFormID_Id, top_Entity.DemandInterID, top_Entity.DemandEntryID);
                var srcInfo = new OriBillInfo(top_Entity.SrcDemandFormId_Id, top_Entity.SrcDemandInterId, top_Entity.SrcDemandEntryId);
                top_Entity.BaseQty = GetBillDataFromCache(demandInfo).GetDynamicObjectItemValue("BaseDemandQty", 0.0M) - GetDemandHasReserveQty(demandInfo, srcInfo);
                UpdateDemandShowQty(top_Entity);
                // 清除当前节点的供应
                top_Entity.BottomSubEntityList.Clear();
                // 递归往下清掉引用到的节点的数量
                CascadeUpdateChildDemandQty(row_id);
            }
            // This second pass covers every view in reserveViewDataSet, including views not
            // reached through the root rows, so none keeps an old reserved amount or supply.
            foreach (var view in reserveViewDataSet.Values)
            {
                var dataView = new ReserveViewDataView(view);
                ReserveViewDataView.TopEntity top_Entity = dataView.TopEntityList.FirstOrDefault();
                // 重置己预留量
                top_Entity.BaseReservedQty = 0;
                // 清除各PP_BOM的供应量,保证包含PP_BOM子项被替代及数量为0
                top_Entity.BottomSubEntityList.Clear();
            }
        }
        /// <summary>
        /// Stops at the first failing step. If the replacement-group check finds errors, they are
        /// returned as a failed result and the server validation is never called.
        /// </summary>
        private IOperationResult ViewDataValidation(List<DynamicObject> bomTreeData, List<DynamicObject> viewDataSet)
        {
            IOperationResult validateResult;
            List<ValidationErrorInfo> replaceValidationErrorList = ReplaceValidation(bomTreeData);
            if (!ListUtils.IsEmpty(replaceValidationErrorList))
            {
                validateResult = new OperationResult();
                validateResult.IsSuccess = false;
                validateResult.ValidationErrors = replaceValidationErrorList;
                return validateResult;
            }
            validateResult = ReserveViewServiceHelper.ReserveViewDataValidation(this.View.Context, viewDataSet);
            return validateResult;
        }
        
        /// <summary>
        /// Collects rows whose ReplacePolicy (default "1") equals the numeric string of either
        /// listed policy, leaving out MulReplace rows. It groups them by BOM level, parent row and
        /// replace group, so each group holds the alternatives for one position.
        /// </summary>
        private List<ValidationErrorInfo> ReplaceValidation(List<DynamicObject> bomTreeData)
        {
            // 在替代关修改系中判断和校验------开始
            var warnInfo = new List<ValidationErrorInfo>();
            // 过滤出存在替代策略的所有节点及替代组，检测替代组物料可预留性，一个替代组下只能有一个物料是可预留的；
            var dataList = bomTreeData.Where(p => (p.GetDynamicObjectItemValue<string>("ReplacePolicy", "1") == ReplacePolicy.整批替代.ToString("d") || p.GetDynamicObjectItemValue<string>("ReplacePolicy", "1") == ReplacePolicy.相同数量替代.ToString("d")) && !p.GetDynamicObjectItemValue<bool>("MulReplace", false)).GroupBy(p => new
            {
                Level = p.GetDynamicObjectItemValue<long>("BBomLevel", 0),
                ParentId = p.GetDynamicObjectItemValue<string>("BParentRowId", ""),
                ReplaceGroup = p.GetDynamicObjectItemValue<long>("ReplaceGroup", 0)
            });

            // Each group is checked on its own, and the errors from every group are added to a
            // single list.
            foreach (var item in dataList)
            {
                // A group with one row has no alternatives, so there is nothing to compare.
                if (item.Count() <= 1) continue;
                var lstDataNew = item.ToList();
                warnInfo.AddRange(IsExistsMoreReserveInSingeReplace(lstDataNew));
            }

            return warnInfo;
        }

        /// <summary>
        /// Enforces that at most one member of a replacement group carries a manual reservation,
        /// and that in that case no other member already has a reserve link.
        /// </summary>
        private List<ValidationErrorInfo> IsExistsMoreReserveInSingeReplace(List<DynamicObject> bomTreeData)
        {
            var warnInfo = new List<ValidationErrorInfo>();
            // 取反预留界面数据
            var lstViewData = new List<ReserveViewDataView>();
            // Rows without view data are skipped, so they never count as reserved.
            bomTreeData.ForEach(p => 
            {
                string root_row_id = p.GetDynamicObjectItemValue<string>("BRowId", "");
                var viewData = GetViewDataFromDic(root_row_id);
                if (viewData != null)
                {
                    lstViewData.Add((ReserveViewDataView)viewData);
                }
            });

            // 过滤出那些可预留的物料
            var viewDataList = lstViewData.SelectMany(p => p.TopEntityList, (p, c) => new { p, c })
                .Where(a => a.c.BaseReservedQty > 0).Select(p => p.p).ToList();
            // 可预物料存在多条并且来自同一替代组时不允许保存
            if (viewDataList.Count >= 2)
            {
                // This error names every material in the group. For example, if A reserves 5 and B
                // reserves 3, there are two matches and the error lists "A,B".
                var materialNames = bomTreeData.Select(p => (p["BMaterialId"] as DynamicObject)["Name"].ToString());
                var info = new ValidationErrorInfo("", "", 1, 0, SequentialGuid.NewGuid().ToString(),
                            string.Format(ResManager.LoadKDString("物料[{0}]的替代策略为整批替代，有且只有一个物料可手工预留预计量，请修正!", "015098000010976", SubSystemType.MFG), string.Join(",", materialNames)),
                            ResManager.LoadKDString("手工预留", "015094000003334", SubSystemType.MFG),
                            ErrorLevel.Error);
                warnInfo.Add(info);
            }
            else if (viewDataList.Count == 1)
            {
                // Exactly one member is reserved, so all the other views in the group are checked
                // for reservation links that already exist.
                var otherViewData = lstViewData.Except(viewDataList).ToList();

                // 当替代组中存在其它已预留的明细时提示信息-找出已预留关系再过滤
                var otherTopEntityList = otherViewData.SelectMany(p => p.TopEntityList)
                    .Join(reserveLinkCache, p => new
                    {
                        p.SrcDemandFormId_Id,
                        p.SrcDemandInterId,
                        p.SrcDemandEntryId,
                        p.BomEntryId
                    }, d => new
                    {
                        SrcDemandFormId_Id = d.SrcFormID_Id,
                        SrcDemandInterId = d.SrcInterID,
                        SrcDemandEntryId = d.SrcEntryID,
                        d.BomEntryId
                    }, (a, d) => a)
                    .Distinct().ToList();
                // A match with reserveLinkCache on source demand form, bill, entry and BOM entry
                // means that another alternative is already reserved. The error names the group's
                // materials and those other materials.
                if (!ListUtils.IsEmpty(otherTopEntityList))
                {
                    var materialNames = bomTreeData.Select(p => (p["BMaterialId"] as DynamicObject)["Name"].ToString());
                    var otherMaterials = otherTopEntityList.Select(p => p.MaterialID.Name.ToString());
                    var info = new ValidationErrorInfo("", "", 1, 0, SequentialGuid.NewGuid().ToString(),
                                string.Format(ResManager.LoadKDString("物料[{0}]的替代策略为整批替代，有且只有一个物料可手工预留预计量,[{1}]己存在预留关系，请修正!", "015098000010977", SubSystemType.MFG), string.Join(",", materialNames), string.Join(",", otherMaterials)),
                                ResManager.LoadKDString("手工预留", "015094000003334", SubSystemType.MFG),
                                ErrorLevel.Error);
                    warnInfo.Add(info);
                }
                
            }
            // 在替代关修改系中判断和校验----- 结束
            return warnInfo;
        }
        /// <summary>
        /// Undoes the current manual reservation for every row that has view data. Rows without
        /// view data are skipped.
        /// </summary>
        private void CleanViewData(List<DynamicObject> bomTreeData)
        {
            // 清除预留界面视图数据，及更新BOM界面数据
            foreach (var item in bomTreeData)
            {
                string row_id = item.GetDynamicObjectItemValue<string>("BRowId", "");
                var lotView = GetViewDataFromDic(row_id);
                if (lotView == null) continue;
                var reserveView = new ReserveViewDataView(lotView);
                var topEntity = reserveView.TopEntityList.FirstOrDefault();
                // 清除供应列表
                var lstSupply = topEntity.BottomSubEntityList.Where(p => p.choose == true).ToList();
                // Each chosen supply is unchecked and its quantity is given back to its source row
                // before the list is cleared. Clearing first would drop these supplies and leave
                // the source rows still showing the quantity as used.
                foreach (var supply in lstSupply)
                {
                    supply.choose = false;
                    // 更新原始单已预留数
                    UpdateOriSupplyRowQty(supply, supply.BaseActSupplyQty, true);
                }
                // 清除预留界面预留量
                topEntity.BottomSubEntityList.Clear();
                // 重置己预留量
                topEntity.BaseReservedQty = 0;
                // 清除当前BOM子级使用到的数量
                CascadeUpdateChildDemandQty(row_id);
            }
        }
    }
}
