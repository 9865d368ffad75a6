/*
 * Builds a supply and demand state report for a set of materials. It loads the material scope,
 * inventory, safety stock, demand, supply and reservation records into a source context and
 * indexes them by material and MTO number in a processed context. It then walks every combination
 * of auxiliary-property group, material, MTO number and BOM. For each combination it emits three
 * summary rows that share one RowId, together with their detail rows. Each time-zone period adds
 * to the three rows, and the third row carries a running balance, so periods are processed in
 * TimeZoneField order. Afterwards details are reordered and flattened, then enriched with
 * exception messages, custom properties, reference objects and unit conversions, with progress
 * reported on the shared task progress item.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.QM.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.DynamicReport;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        /// <summary>
        /// Runs the whole report pipeline in a fixed order, and each stage reads what the earlier
        /// ones stored in the three context objects. queryParam must supply MtrlTypes,
        /// TimeZoneField and OrgIds, because they are read without null checks. The task progress
        /// item is updated as the method goes and receives the same result object at the end.
        /// </summary>
        private IOperationResult GetMtrlSupplyDemandStateCore(Kingdee.BOS.Context ctx, DemandSupplyStateQueryParam queryParam, DynamicObjectType summaryType, DynamicObjectType detailType, IxbeNo.Core.MFG.Common.TaskProgressItem taskProgressItem)
        {
            // IsSuccess stays false until every stage has run; it is only set to true just before
            // the result is returned, so an exception part-way through never yields a successful
            // result.
            IOperationResult operationResult = new OperationResult();
            operationResult.IsSuccess = false;
            // resultContext gathers the output rows, sourceDataContext holds the raw lists loaded
            // from the database, and processedDataContext holds the lookup dictionaries built from
            // those lists.
            ResultContext resultContext = new ResultContext();
            SourceDataContext sourceDataContext = new SourceDataContext();
            ProcessedDataContext processedDataContext = new ProcessedDataContext();
            // Progress rises from 2 to 99 across the method, and each message is a localized
            // string loaded by its resource id.
            taskProgressItem.ProgressValue = 2;
            taskProgressItem.Message = ResManager.LoadKDString("正在获取物料范围。", "015094000026996", SubSystemType.PLN);

            // The material scope is stored on queryParam first, because its Keys drive the
            // base-unit lookup, the BOM plan flags, the auxiliary-property lookups and the
            // grouping further down.
            queryParam.MtrlMastIds = GetMtrlMasts(ctx, queryParam);
            CheckMtrlLimitCount(ctx, queryParam, operationResult);
            taskProgressItem.ProgressValue = 20;
            taskProgressItem.Message = ResManager.LoadKDString("正在获取库存信息。", "015094000026997", SubSystemType.PLN);
            GetInventory(ctx, queryParam, sourceDataContext);
            taskProgressItem.ProgressValue = 25;
            taskProgressItem.Message = ResManager.LoadKDString("正在获取安全库存信息。", "015094000033574", SubSystemType.PLN);
            GetSafetyStock(ctx, queryParam, sourceDataContext);
            taskProgressItem.ProgressValue = 30;
            taskProgressItem.Message = ResManager.LoadKDString("正在获取需求信息。", "015094000026998", SubSystemType.PLN);
            GetDemand(ctx, queryParam, sourceDataContext);
            taskProgressItem.ProgressValue = 40;
            taskProgressItem.Message = ResManager.LoadKDString("正在获取供应信息。", "015094000026999", SubSystemType.PLN);
            GetSupply(ctx, queryParam, sourceDataContext); 
            taskProgressItem.ProgressValue = 50;
            // GetReserve receives the demand list loaded by GetDemand, so it must stay after that
            // call; the reserve dictionaries filled here and by GetReserveDetail are later looked
            // up by "FormId||Id||EntryId" keys.
            GetReserve(ctx, queryParam, sourceDataContext, sourceDataContext.Demand);
            taskProgressItem.ProgressValue = 55;
            GetReserveDetail(ctx, queryParam, sourceDataContext);
            taskProgressItem.ProgressValue = 60;
            taskProgressItem.Message = ResManager.LoadKDString("正在进一步处理数据。", "015094000027000", SubSystemType.PLN);
            // RepairMtrlScope runs after all source lists are loaded and before the next line
            // reads queryParam.MtrlMastIds.Keys for the base-unit lookup.
            RepairMtrlScope(ctx, queryParam, sourceDataContext);
            // MaterialUnitMap maps material id to base unit id, and AllUnitInfo maps that unit id
            // to its precision and rounding type; the loop below chains the two lookups for each
            // material.
            sourceDataContext.MaterialUnitMap = RptUtils.GetBaseUnitId(ctx, queryParam.MtrlMastIds.Keys.ToList());
            taskProgressItem.ProgressValue = 65;
            processedDataContext.AllUnitInfo = RptUtils.GetUnitPrecision(ctx, sourceDataContext.MaterialUnitMap.Values.ToList());
            taskProgressItem.ProgressValue = 70;
            // As the reads below show, each of these dictionaries is keyed first by material id
            // and then by MTO number string, with the matching source rows as the value.
            BuildMainDictionary(sourceDataContext.Inventory, processedDataContext.InvDic, ResultStandar.MtrlMastId, ResultStandar.MtoNo);
            BuildMainDictionary(sourceDataContext.SafetyStock, processedDataContext.ssDic, ResultStandar.MtrlMastId, ResultStandar.MtoNo);
            BuildMainDictionary(sourceDataContext.Demand, processedDataContext.DemDic, ResultStandar.MtrlMastId, ResultStandar.MtoNo);
            BuildMainDictionary(sourceDataContext.Supply, processedDataContext.SupDic, ResultStandar.MtrlMastId, ResultStandar.MtoNo);

            // All four calls share one processedDataContext, so the MtoNoDic and BomDic lookups
            // below can see inventory, safety stock, demand and supply together. MtoNoDic is read
            // with "material_auxprop" keys and BomDic with "material_auxprop_mto" keys.
            BuildAuxAndMtoNoDictionary(sourceDataContext.Inventory, processedDataContext);
            BuildAuxAndMtoNoDictionary(sourceDataContext.SafetyStock, processedDataContext);
            BuildAuxAndMtoNoDictionary(sourceDataContext.Demand, processedDataContext);
            BuildAuxAndMtoNoDictionary(sourceDataContext.Supply, processedDataContext);


            taskProgressItem.ProgressValue = 75;
            // BomAffectPlan maps material id to a flag. When the flag is true, rows are split per
            // BOM number and matched on BOM id; when it is false, the BOMs of one MTO number are
            // joined into a single row.
            processedDataContext.BomAffectPlan = GetBomEffectPlanInfo(ctx, queryParam.MtrlMastIds.Keys.ToList());
            // Every BOM id list in BomDic is flattened into one list so that GetBomInfo can
            // resolve BOM numbers in a single call. The list may contain duplicate ids.
            var bomIdList = new List<long>();
            foreach (var item in processedDataContext.BomDic.Values)
            {
                bomIdList.AddRange(item);
            }
            processedDataContext.BomInfo = GetBomInfo(ctx, bomIdList);
            //获取附属属性值

            processedDataContext.AffectPlanAux = GetAffectPlanAux(ctx,queryParam.MtrlMastIds.Keys.ToList());
            // AuxPropValue is built from AffectPlanAux and AuxPropDic, and all three feed
            // GroupMaterialAux on the next lines.
            processedDataContext.AuxPropValue = GetAuxPropValue(ctx, processedDataContext.AffectPlanAux, processedDataContext.AuxPropDic);

            taskProgressItem.ProgressValue = 80;
            // disSummary decides whether the second and third summary rows also carry the
            // material, type, auxiliary property, unit, MTO and BOM columns.
            var disSummary = GetDisSummaryMtrlInfo(ctx);
            // Item1 maps an auxiliary-property key string to the material ids in that group. Item2
            // maps the same key to the set of auxiliary property ids that a source row's AuxPropId
            // must belong to.
            var dicGroup = GroupMaterialAux(queryParam.MtrlMastIds, processedDataContext.AuxPropDic, processedDataContext.AffectPlanAux, processedDataContext.AuxPropValue);
            taskProgressItem.ProgressValue = 85;
            var plusAuxPropIdDic = dicGroup.Item1;
            var auxPropIdDic = dicGroup.Item2;
            // rowIndex is shared by all groups and advances by three per combination, so Seq
            // values stay unique across the whole summary.
            var rowIndex = 0;
            foreach (var affAuxProp in plusAuxPropIdDic.Keys)
            {
                var auxIdList = plusAuxPropIdDic[affAuxProp];
                if (ListUtils.IsEmpty(auxIdList))
                {
                    continue;
                }
                // Despite its name, nonAffAuxProp is used as a material id throughout: for the
                // unit, BOM-flag and source lookups, and as MaterialId_Id.
                foreach (long nonAffAuxProp in auxIdList)
                {
                    long baseUnitId = 0;
                    PrecisionAndRoundType precisionAndRoundType = new PrecisionAndRoundType();
                    // TryGetValue always assigns its out argument, so a material with no unit
                    // entry ends up with baseUnitId 0.
                    sourceDataContext.MaterialUnitMap.TryGetValue(nonAffAuxProp, out baseUnitId);
                    processedDataContext.AllUnitInfo.TryGetValue(baseUnitId, out precisionAndRoundType);
                    var parMtrlIds = new HashSet<long>();
                    if (!auxPropIdDic.TryGetValue(affAuxProp, out parMtrlIds))//这一步代表有受辅助属性影响的赋辅助属性获取不到值，则取相应的值来计算
                    {
                        continue;
                    }

                    // Maps "mto_bom" to a tuple of the trimmed MTO number, the BOM text and the
                    // BOM ids that the source rows must match. It is rebuilt for each material.
                    var mtoNoBomInfo = new Dictionary<string, Tuple<string, string, List<long>>>();
                    var affectPlan = false;
                    processedDataContext.BomAffectPlan.TryGetValue(nonAffAuxProp, out affectPlan);
                    foreach (var parAuxProp in parMtrlIds)
                    {
                        var mtoNoList = new List<string>();
                        // For example, material 1001 with auxiliary property 5 gives the key
                        // "1001_5". A key with no MTO entry skips that property.
                        var key = string.Format("{0}_{1}", nonAffAuxProp, parAuxProp);
                        if (!processedDataContext.MtoNoDic.TryGetValue(key, out mtoNoList))
                        {
                            continue;
                        }
                        foreach (string mtoNum in mtoNoList)
                        {
                            var bomList = new List<long>();
                            // Continuing the example, MTO "M1 " is trimmed to give "1001_5_M1".
                            var mtoNoBomKey = string.Format("{0}_{1}_{2}", nonAffAuxProp, parAuxProp, mtoNum.Trim());
                            if (!processedDataContext.BomDic.TryGetValue(mtoNoBomKey, out bomList))
                            {
                                continue;
                            }
                            if (affectPlan)
                            {
                                foreach (long bomId in bomList)
                                {
                                    // A BOM id missing from BomInfo gives null here, which is
                                    // replaced by an empty string so that Trim cannot fail.
                                    var bomNum = string.Empty;
                                    processedDataContext.BomInfo.TryGetValue(bomId, out bomNum);
                                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(bomNum))
                                    {
                                        bomNum = string.Empty;
                                    }
                                    var Mnd = string.Format("{0}_{1}", mtoNum.Trim(), bomNum.Trim());
                                    var tup = new Tuple<string, string, List<long>>(mtoNum.Trim(), bomNum.Trim(), new List<long> { bomId });
                                    // Ids whose BOM numbers are equal share one entry. For
                                    // example, ids 7 and 8 both numbered "B1" under MTO "M1" give
                                    // key "M1_B1" with ids [7, 8].
                                    if (mtoNoBomInfo.Keys.Contains(Mnd))
                                    {
                                        mtoNoBomInfo[Mnd].Item3.Add(bomId);
                                    }
                                    else
                                    {
                                        mtoNoBomInfo.Add(Mnd, tup);
                                    }
                                }
                            }
                            else
                            {
                                var sptBom = new List<string>();
                                var sptBomId = new List<long>();

                                // Every id is kept for matching, but a blank BOM number adds
                                // nothing to the joined text.
                                foreach (long bomId in bomList)
                                {
                                    var bomNum = string.Empty;
                                    processedDataContext.BomInfo.TryGetValue(bomId, out bomNum);
                                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(bomNum))
                                    {
                                        bomNum = string.Empty;

                                    }
                                    sptBomId.Add(bomId);
                                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bomNum))
                                    {
                                        sptBom.Add(bomNum.Trim());
                                    }


                                }
                                // For example, numbers "B1", "B2", "B1" become "B1,B2", giving key
                                // "M1_B1,B2" with distinct ids.
                                var totalBom = string.Join(",", sptBom.Distinct());
                                var Mnd = string.Format("{0}_{1}", mtoNum.Trim(), totalBom);
                                var tup = new Tuple<string, string, List<long>>(mtoNum.Trim(), totalBom, sptBomId.Distinct().ToList());
                                // When a later auxiliary property yields the same key, the first
                                // entry is kept unchanged and its id list is not extended.
                                if (!mtoNoBomInfo.Keys.Contains(Mnd))
                                {
                                    mtoNoBomInfo.Add(Mnd, tup);
                                }
                            }
                        }
                    }
                    //如果没受到辅助属性影响则需要合并相同的bom
                    if (!affectPlan)
                    {
                        mtoNoBomInfo = MergeMtoNoBomInfo(mtoNoBomInfo);
                    }


                    //检查数据源是否有满足条件的数据,也即受到辅助属性影响的情况先获取辅助属性相同的，循环生成一行一行的数据

                    bool iInv = processedDataContext.InvDic.TryGetValue(nonAffAuxProp, out Dictionary<string, List<DynamicObject>> invList);
                    bool iSS = processedDataContext.ssDic.TryGetValue(nonAffAuxProp, out Dictionary<string, List<DynamicObject>> ssList);
                    bool iDem = processedDataContext.DemDic.TryGetValue(nonAffAuxProp, out Dictionary<string, List<DynamicObject>> demList);
                    bool iSup = processedDataContext.SupDic.TryGetValue(nonAffAuxProp, out Dictionary<string, List<DynamicObject>> supList);
                    // Each entry produces one set of three summary rows. A flag that is false
                    // leaves its dictionary null, and the code checks that flag (or IsEmpty for
                    // demand) before reading it.
                    foreach (var mtobomKey in mtoNoBomInfo.Keys)
                    {
                        var valTup = mtoNoBomInfo[mtobomKey];
                        string mtoNumVal = valTup.Item1;
                        string bomNumVal = valTup.Item2;
                        var bomIds = valTup.Item3;

                        var detailInvList = new List<DynamicObject>();
                        var relaRow = new DynamicObject(summaryType);//代表源单/业务追溯行
                        var auxRelaRow = new DynamicObject(summaryType);//代表单据行辅助属性为空分组时的源单/业务追溯行
                        var plusRow = new DynamicObject(summaryType);//代表增量行
                                                                     //用于打印的取值，第一次循环的详细加总
                        resultContext.SummaryCol.Add(relaRow);
                        resultContext.SummaryCol.Add(auxRelaRow);
                        resultContext.SummaryCol.Add(plusRow);
                        // The sequential GUID links the three rows to each other and serves as
                        // their key in DetailCol. In the first combination the rows receive Seq 1,
                        // 2 and 3.
                        Guid tempGuid = SequentialGuid.NewGuid();
                        var rowId = tempGuid.ToString();
                        relaRow.SetDynamicObjectItemValue("RowId", rowId);
                        auxRelaRow.SetDynamicObjectItemValue("RowId", rowId);
                        plusRow.SetDynamicObjectItemValue("RowId", rowId);
                        relaRow.SetDynamicObjectItemValue("Seq", ++rowIndex);
                        relaRow.SetDynamicObjectItemValue("Type", "D");
                        auxRelaRow.SetDynamicObjectItemValue("Seq", ++rowIndex);
                        auxRelaRow.SetDynamicObjectItemValue("Type", "S");


                        plusRow.SetDynamicObjectItemValue("Seq", ++rowIndex);
                        plusRow.SetDynamicObjectItemValue("Type", "I");
                        //                MaterialId + AuxPropVal + BomId + MtoNo
                        relaRow.SetDynamicObjectItemValue("MaterialId_Id", nonAffAuxProp);
                        string mtrlType = string.Empty;
                        // If the material has no type entry, the D row gets no MaterialType value.
                        if (queryParam.MtrlTypes.TryGetValue(nonAffAuxProp, out mtrlType))
                        {
                            relaRow.SetDynamicObjectItemValue("MaterialType", mtrlType);
                        }
                        // Group keys that contain "DisAbleAux" or "EmptyAux" are shown as a blank
                        // auxiliary property; any other key is written as it is.
                        var tmpAuxAttr = affAuxProp.Contains("DisAbleAux") || affAuxProp.Contains("EmptyAux") ? string.Empty : affAuxProp;
                        relaRow.SetDynamicObjectItemValue("AuxPropId", tmpAuxAttr);
                        relaRow.SetDynamicObjectItemValue("BaseUnitId_Id", baseUnitId);
                        relaRow.SetDynamicObjectItemValue("MtoNo", mtoNumVal);
                        relaRow.SetDynamicObjectItemValue("BOM", bomNumVal);
                        if (disSummary)
                        {
                            auxRelaRow.SetDynamicObjectItemValue("MaterialId_Id", nonAffAuxProp);
                            auxRelaRow.SetDynamicObjectItemValue("MaterialType", mtrlType);
                            auxRelaRow.SetDynamicObjectItemValue("AuxPropId", tmpAuxAttr);
                            auxRelaRow.SetDynamicObjectItemValue("BaseUnitId_Id", baseUnitId);
                            auxRelaRow.SetDynamicObjectItemValue("MtoNo", mtoNumVal);
                            auxRelaRow.SetDynamicObjectItemValue("BOM", bomNumVal);
                            plusRow.SetDynamicObjectItemValue("MaterialId_Id", nonAffAuxProp);
                            plusRow.SetDynamicObjectItemValue("MaterialType", mtrlType);
                            plusRow.SetDynamicObjectItemValue("AuxPropId", tmpAuxAttr);
                            plusRow.SetDynamicObjectItemValue("BaseUnitId_Id", baseUnitId);
                            plusRow.SetDynamicObjectItemValue("MtoNo", mtoNumVal);
                            plusRow.SetDynamicObjectItemValue("BOM", bomNumVal);
                        }
                        var detailInv = 0m;
                        var detailInvSafetyQty = 0m;
                        var detailInvUnUsefulQty = 0m;
                        var detailInvAgedQty = 0m;
                        // rowId is a fresh GUID, so the key is normally new. detailInvList is
                        // stored by reference, so every detail row added to it later also appears
                        // under this RowId.
                        if (!resultContext.DetailCol.Keys.Contains(rowId))
                        {
                            resultContext.DetailCol.Add(rowId, detailInvList);
                        }
                        if (iInv)
                        {

                            var tempInvList = new List<DynamicObject>();
                            if (invList.TryGetValue(mtoNumVal, out tempInvList))
                            {

                                foreach (DynamicObject row in tempInvList)
                                {
                                    var tempauxPropId = row.GetDynamicValue<long>(ResultStandar.AuxPropId);
                                    var bomId = row.GetDynamicValue<long>(ResultStandar.BomId);
                                    // An inventory row counts only if its auxiliary property is in
                                    // the group's set. When the material is BOM-affected, its BOM
                                    // id must also be in this entry's ids.
                                    if (parMtrlIds.Contains(tempauxPropId))//受辅助属性值影响
                                    {
                                        if (bomIds.Contains(bomId) || !affectPlan)//如果受bom影响则需要匹配bomId，不受影响则不用
                                        {
                                            var matchQty = row.GetDynamicValue<decimal>(ResultStandar.ExcuteQty);
                                            detailInv += row.GetDynamicValue<decimal>(ResultStandar.BusinessQty);
                                            detailInvAgedQty += matchQty;
                                            // Each matching inventory row becomes an "I" detail
                                            // row with its own GUID, and its ExcuteQty is passed
                                            // as the matched quantity.
                                            AddDetailRow(detailType, row, SequentialGuid.NewGuid().ToString(), detailInvList, "I", null, matchQty);
                                        }
                                    }
                                }
                            }
                        }
                        if (iSS)
                        {
                            var tempssList = new List<DynamicObject>();
                            if (ssList.TryGetValue(mtoNumVal, out tempssList))
                            {
                                foreach (DynamicObject row in tempssList)
                                {
                                    var tempauxPropId = row.GetDynamicValue<long>(ResultStandar.AuxPropId);
                                    var bomId = row.GetDynamicValue<long>(ResultStandar.BomId);
                                    if (parMtrlIds.Contains(tempauxPropId))//受辅助属性值影响
                                    {
                                        if (bomIds.Contains(bomId) || !affectPlan)//如果受bom影响则需要匹配bomId，不受影响则不用
                                        {
                                            detailInvSafetyQty += row.GetDynamicValue<decimal>(ResultStandar.BusinessQty);
                                            detailInvUnUsefulQty += row.GetDynamicValue<decimal>("BaseMaxStockQty");
                                        }
                                    }
                                }
                            }
                            // Safety-stock totals are rounded to the base unit's precision only
                            // when the material has safety-stock rows; otherwise they stay 0.
                            detailInvSafetyQty = MFGQtyConvertUtil.QtyRound(detailInvSafetyQty, precisionAndRoundType.Precision, precisionAndRoundType.RoundType);
                            detailInvUnUsefulQty = MFGQtyConvertUtil.QtyRound(detailInvUnUsefulQty, precisionAndRoundType.Precision, precisionAndRoundType.RoundType);
                        }

                        // Only the displayed value is rounded. The first period below uses the
                        // unrounded detailInv.
                        var availableInv = MFGQtyConvertUtil.QtyRound(detailInv, precisionAndRoundType.Precision, precisionAndRoundType.RoundType);
                        relaRow.SetDynamicObjectItemValue("Inventory", RptUtils.ToPrecisionString(availableInv, precisionAndRoundType.Precision));
                        relaRow.SetDynamicObjectItemValue("SafetyStock", RptUtils.ToPrecisionString(detailInvSafetyQty, precisionAndRoundType.Precision));
                        // Unlike the string columns, BaseMaxStockQty is stored as a decimal.
                        plusRow.SetDynamicObjectItemValue("BaseMaxStockQty", detailInvUnUsefulQty);

                        // remain is the running balance across periods, gsumNum totals demand, and
                        // gPlusNum totals supply including the opening inventory.
                        var remain = 0m;
                        var gsumNum = 0m;
                        var gPlusNum = 0m;
                        //获取需求
                        foreach (PLNTimeZoneField qtyFiled in queryParam.TimeZoneField)
                        {
                            List<DynamicObject> tmpDemList, tmpSupList;
                            // These three totals are reset for each period. In this method's sums,
                            // reserveQty gathers supply quantities and non-inventory reservations,
                            // and undeliverQty gathers inventory-backed quantity.
                            var demandQty = 0m;
                            var reserveQty = 0m;
                            var undeliverQty = 0m;
                            //第一周的库存量取加总值
                            if (qtyFiled.Seq == 1 && !queryParam.IsConsiderReserve)
                            {
                                // The first period takes the whole opening inventory as supply
                                // whether or not reserves are considered; later periods start at
                                // zero.
                                undeliverQty = detailInv;
                            }
                            else if (qtyFiled.Seq == 1 && queryParam.IsConsiderReserve)
                            {
                                undeliverQty = detailInv;
                            }
                            
                            if (iDem || iSup)
                            {
                                var tmpD = new List<DynamicObject>();
                                if (!ListUtils.IsEmpty(demList) && demList.TryGetValue(mtoNumVal, out tmpD))
                                {
                                    // The period window is half-open. A row dated exactly on
                                    // EndDate belongs to the next period, while a row dated on
                                    // BeginDate belongs to this one.
                                    tmpDemList = tmpD.Where(w => w.GetDynamicObjectItemValue<DateTime>(ResultStandar.Date) < qtyFiled.EndDate && w.GetDynamicObjectItemValue<DateTime>(ResultStandar.Date) >= qtyFiled.BeginDate).ToList();
                                    foreach (DynamicObject demRow in tmpDemList)
                                    {
                                        var tempauxPropId = demRow.GetDynamicValue<long>(ResultStandar.AuxPropId);
                                        var bomId = demRow.GetDynamicValue<long>(ResultStandar.BomId);
                                        //符合辅助属性、与bom信息
                                        if ((bomIds.Contains(bomId) || !affectPlan) && parMtrlIds.Contains(tempauxPropId))
                                        {
                                            // A blank entry id becomes "0", so a header-level row
                                            // with form F and id 100 gets the key "F||100||0" in
                                            // the demand reserve dictionaries.
                                            var entryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(demRow.GetDynamicValue<string>(ResultStandar.EntryId)) ? "0" : demRow.GetDynamicValue<string>(ResultStandar.EntryId);
                                            var demRowNdx = string.Format("{0}||{1}||{2}", demRow.GetDynamicValue<string>(ResultStandar.FormId), demRow.GetDynamicValue<string>(ResultStandar.Id), entryId);
                                            var demSrcNo = string.Empty;

                                            Tuple<string, string, string, string> extSrcInfo = null;

                                            if (sourceDataContext.DemSrcReserve.TryGetValue(demRowNdx, out DynamicObject demSrc))
                                            {
                                                demSrcNo = demSrc.GetDynamicObjectItemValue<string>("FSRCBILLNO");
                                                var srcRowNo = demSrc.GetDynamicObjectItemValue<string>("FSRCSEQ");
                                                // A source bill "X" with row "3" becomes "X/3". When
                                                // the row number is blank or "0", extSrcInfo stays
                                                // null and the detail row gets no source tuple.
                                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcRowNo) && srcRowNo != "0")
                                                {
                                                    demSrcNo = string.Format("{0}/{1}", demSrcNo, srcRowNo);
                                                    extSrcInfo = new Tuple<string, string, string, string>(demSrcNo, demSrc.GetDynamicValue<string>("FSRCFORMID"), demSrc.GetDynamicValue<string>("FSRCINTERID"), demSrc.GetDynamicValue<string>("FSRCENTRYID"));

                                                }
                                            }
                                            demandQty += demRow.GetDynamicValue<decimal>(ResultStandar.DemandQty);
                                            var demAllocateQty = 0m;
                                            if (sourceDataContext.DemAllReserve.TryGetValue(demRowNdx, out List<DynamicObject> dataList))
                                            {
                                                // The FBASEQTY values of all reservations on this
                                                // demand row are summed and shown as the allocated
                                                // quantity of its "D" detail row.
                                                demAllocateQty = dataList.Sum(s => s.GetDynamicValue<decimal>("FBASEQTY"));
                                            }
                                            AddDetailRow(detailType, demRow, qtyFiled.Guid, detailInvList, "D", extSrcInfo, demAllocateQty);

                                            //如果合并汇总保留量，则循环获取相应的量
                                            if (queryParam.IsConsiderReserve)
                                            {
                                                var tmpResW = new List<DynamicObject>();
                                                if (sourceDataContext.DemReserve.TryGetValue(demRowNdx, out tmpResW))
                                                {
                                                    foreach (var reserve in tmpResW)
                                                    {
                                                        var suppFormId = reserve.GetDynamicValue<string>("FSUPPLYFORMID");
                                                        var tmpRes = reserve.GetDynamicValue<decimal>("FBASEQTY");
                                                        // Reservations against non-inventory supply add to
                                                        // reserveQty. Inventory reservations add to
                                                        // undeliverQty only after the first period, because
                                                        // the first period already counts the whole
                                                        // inventory.
                                                        if (!StringUtils.EqualsIgnoreCase(suppFormId, "STK_Inventory"))
                                                        {
                                                            reserveQty += tmpRes;
                                                        }
                                                        else if (qtyFiled.Seq != 1)
                                                        {
                                                            undeliverQty += tmpRes;
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                                //获取供应
                                if (iSup)
                                {
                                    List<DynamicObject> tmpSList;
                                    if (supList.TryGetValue(mtoNumVal, out tmpSList))
                                    {
                                        tmpSupList = tmpSList.Where(w => w.GetDynamicValue<DateTime>(ResultStandar.Date) >= qtyFiled.BeginDate && w.GetDynamicValue<DateTime>(ResultStandar.Date) < qtyFiled.EndDate).ToList();
                                        foreach (DynamicObject supRow in tmpSupList)
                                        {
                                            var tempauxPropId = supRow.GetDynamicValue<long>(ResultStandar.AuxPropId);
                                            var bomId = supRow.GetDynamicValue<long>(ResultStandar.BomId);
                                            if ((bomIds.Contains(bomId) || !affectPlan) && parMtrlIds.Contains(tempauxPropId))
                                            {
                                                var supFormId = supRow.GetDynamicValue<string>(ResultStandar.FormId);
                                                var supEntryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(supRow.GetDynamicValue<string>(ResultStandar.EntryId)) ? "0" : supRow.GetDynamicValue<string>(ResultStandar.EntryId);
                                                string supRowId = string.Format("{0}||{1}||{2}", supFormId, supRow.GetDynamicValue<string>(ResultStandar.Id), supEntryId);
                                                var reserveQyt = 0m;
                                                if (sourceDataContext.SupReserve.Keys.Contains(supRowId))
                                                {
                                                    // reserveQyt is the total FBASEQTY already reserved
                                                    // against this supply row and is shown on its "S"
                                                    // detail row.
                                                    reserveQyt = sourceDataContext.SupReserve[supRowId].Sum(s => s.GetDynamicValue<decimal>("FBASEQTY"));

                                                }
                                                var supplyQty = supRow.GetDynamicValue<decimal>(ResultStandar.SupplyQty);
                                                // A negative supply quantity, such as -5, counts as
                                                // 0.
                                                supplyQty = supplyQty < 0 ? 0 : supplyQty;
                                                Tuple<string, string, string, string> extSrcInfo = null;


                                                //如果分量保留，则只取非保留的部分
                                                if (!queryParam.IsConsiderReserve)
                                                {
                                                    reserveQty += supplyQty;
                                                }
                                                else//则 判断是否有保留记录
                                                {
                                                    // For example, a supply of 100 with 30 already
                                                    // reserved adds 70 to this period's supply.
                                                    reserveQty += supplyQty - reserveQyt;
                                                    //如果有保留，获取保留源
                                                    if (sourceDataContext.ReserveSupplyLink.Keys.Contains(supRowId))
                                                    {
                                                        extSrcInfo = sourceDataContext.ReserveSupplyLink[supRowId];
                                                    }

                                                }
                                                //循环活动供需
                                                AddDetailRow(detailType, sourceDataContext.KeySupply[supRowId], qtyFiled.Guid, detailInvList, "S", extSrcInfo, reserveQyt);
                                            }
                                        }

                                    }
                                }
                            }
                            gsumNum += demandQty;//这里特意取全量的汇总
                            // Example: inventory 50, period 1 with demand 30 and supply 20 gives D
                            // "30", S "70/50", I 40. Period 2 with demand 60 and supply 10 gives D
                            // "60", S "10", I -10.
                            var remainRound = MFGQtyConvertUtil.QtyRound(demandQty, precisionAndRoundType.Precision, precisionAndRoundType.RoundType);
                            relaRow.SetDynamicObjectItemValue(qtyFiled.PropertyKey, RptUtils.ToPrecisionString(remainRound, precisionAndRoundType.Precision));
                            var allSupQty = reserveQty + undeliverQty;
                            var invQty = undeliverQty;
                            // In later periods the inventory-backed part is left out of the supply
                            // total, so gPlusNum adds only reserveQty. In the example the totals
                            // are 70 + 10 = 80.
                            gPlusNum += qtyFiled.Seq == 1 ? allSupQty : allSupQty - invQty;
                            var roundSup = MFGQtyConvertUtil.QtyRound(reserveQty + undeliverQty, precisionAndRoundType.Precision, precisionAndRoundType.RoundType);
                            var roundD = MFGQtyConvertUtil.QtyRound(undeliverQty, precisionAndRoundType.Precision, precisionAndRoundType.RoundType);
                            // The S cell reads "total/inventory part" only when the inventory part
                            // is above zero; otherwise it shows the total alone.
                            var gspt = roundD > 0 ? string.Format("{0}/{1}", RptUtils.ToPrecisionString(roundSup, precisionAndRoundType.Precision), RptUtils.ToPrecisionString(roundD, precisionAndRoundType.Precision)) : string.Format("{0}", RptUtils.ToPrecisionString(roundSup, precisionAndRoundType.Precision));
                            auxRelaRow.SetDynamicObjectItemValue(qtyFiled.PropertyKey, gspt);
                            // The display value is rounded, while remain itself is updated
                            // unrounded on the next line so that rounding does not build up across
                            // periods.
                            var remainOrder = MFGQtyConvertUtil.QtyRound(remain - demandQty + reserveQty + undeliverQty, precisionAndRoundType.Precision, precisionAndRoundType.RoundType);
                            plusRow.SetDynamicObjectItemValue(qtyFiled.PropertyKey, RptUtils.ToPrecisionString(remainOrder, precisionAndRoundType.Precision));
                            remain = remain - demandQty + reserveQty + undeliverQty;

                        }
                        var diffnum = MFGQtyConvertUtil.QtyRound(gPlusNum - gsumNum, precisionAndRoundType.Precision, precisionAndRoundType.RoundType);
                        relaRow.SetDynamicObjectItemValue("SumQty", RptUtils.ToPrecisionString(gsumNum, precisionAndRoundType.Precision));
                        auxRelaRow.SetDynamicObjectItemValue("SumQty", RptUtils.ToPrecisionString(gPlusNum, precisionAndRoundType.Precision));
                        plusRow.SetDynamicObjectItemValue("SumQty", RptUtils.ToPrecisionString(diffnum, precisionAndRoundType.Precision));
                    }


                }
            }
            taskProgressItem.Message = ResManager.LoadKDString("正在处理业务单据详细信息。", "015094000027002", SubSystemType.PLN);
            // IsConsiderReserve selects which reordering runs. Both work on the DetailCol
            // dictionary keyed by RowId.
            if (queryParam.IsConsiderReserve)
            {
                ReOderAndCalInv(resultContext.DetailCol);
            }
            else
            {

                ReOderDetails(resultContext.DetailCol);
            }
            // This call runs before flattening, so AllDetailCol is built from DetailCol as it
            // stands after this call.
            RepairDataByShowNoDemandMtrl(ctx, resultContext, queryParam);
            taskProgressItem.ProgressValue = 90;
            //根据汇总数据把明细数据取出来展示
            foreach (string rowKey in resultContext.DetailCol.Keys)
            {
                // Detail rows are appended in the dictionary's key enumeration order.
                resultContext.AllDetailCol.AddRange(resultContext.DetailCol[rowKey]);
            }
            taskProgressItem.ProgressValue = 92;
            // The material ids are converted only when the query covers exactly one organization.
            if (queryParam.OrgIds.Count == 1)
            {
                ConvertQueryORgMtrlIds(ctx, queryParam, resultContext.SummaryCol);
            }
            taskProgressItem.ProgressValue = 94;
            //加载提前期异常
            if (queryParam.LoadExpMsg)
            {
                taskProgressItem.Message = ResManager.LoadKDString("正在处理例外信息。", "015094000027001", SubSystemType.PLN);
                // Exception messages are filled on the flattened list, so this step must follow
                // the flattening above.
                FillExceptionMsg(ctx, resultContext.AllDetailCol);
            }


            taskProgressItem.ProgressValue = 96;
            //加载自定义值
            {
                // Each tuple names the target property followed by the form id, header id and
                // entry id fields to read. The first call uses the bill's own fields and the
                // second uses its source-bill fields.
                Tuple<string, string, string, string> aExtFieldMaps = new Tuple<string, string, string, string>("ExtFieldMaps", "BillFormId_Id", "InterId", "EntryId");
                LoadCustProperty(ctx, resultContext, aExtFieldMaps);
                Tuple<string, string, string, string> SrcExtFieldMaps = new Tuple<string, string, string, string>("SrcExtFieldMaps", "SRCFORMID_Id", "SRCINTERID", "SRCENTRYID");
                LoadCustProperty(ctx, resultContext, SrcExtFieldMaps);
                // Reference objects are loaded only after all id columns are set, so the summary
                // and detail rows can resolve their referenced objects.
                AppServiceContext.DBService.LoadReferenceObjectNoCache(ctx, resultContext.SummaryCol.ToArray(), summaryType, false);
                AppServiceContext.DBService.LoadReferenceObjectNoCache(ctx, resultContext.AllDetailCol.ToArray(), detailType, false);
            }
            if (queryParam.DisBusUnitQty)
            {
                taskProgressItem.Message = ResManager.LoadKDString("正在处理单位换算", "015094030035725", SubSystemType.PLN);
                // The unit conversion works on the same collections, and reference objects are
                // loaded again afterwards so the rows resolve the values it set.
                UnitConvertQtys(ctx, resultContext, queryParam);
                AppServiceContext.DBService.LoadReferenceObjectNoCache(ctx, resultContext.SummaryCol.ToArray(), summaryType, false);
                AppServiceContext.DBService.LoadReferenceObjectNoCache(ctx, resultContext.AllDetailCol.ToArray(), detailType, false);
            }

            taskProgressItem.ProgressValue = 99;
            // The result pairs the summary rows with DetailCol, the details keyed by RowId, rather
            // than with the flattened AllDetailCol.
            operationResult.FuncResult = new Tuple<List<DynamicObject>, Dictionary<string, List<DynamicObject>>> (resultContext.SummaryCol, resultContext.DetailCol);

            operationResult.IsSuccess = true;
            taskProgressItem.Result = operationResult;
            return operationResult;
        }
    }
}
