/*
 * Builds the order-entry tree of a simulated MRP bill from reserve-link data held in temporary
 * tables. GetRLDatas loads demand-link rows and supply-link entry rows into the shared
 * GetDataOption. UpdateRLSimPLInfos, UpdateDemandInfos and UpdateSupplyInfos then rewrite form
 * ids, bill ids and sequence numbers on those rows so that planning and requirement orders point
 * at their simulated counterparts. BuildInfoGroups indexes the rows by composite "form|id|entry"
 * keys, and BuildOREntrys walks those indexes recursively from each simulation entry to create
 * rows in OdEntrys. Later steps map ids back, attach the rows to the bill, fill supply
 * organisation, workshop and customer properties, and schedule plan start dates backwards. Each
 * step reads only what earlier steps left in GetDataOption; for example, BuildOREntrys finds
 * nothing until BuildInfoGroups has filled DemInfoGroups.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.OrderDSState;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.SimuMrp.OrderEntry
{
    /// <summary>
    /// 获取模拟运算数据服务
    /// </summary>
    public class GetDataAction
    {
        /// <summary>
        /// 获取需求链接、供给链接数据 
        /// </summary>
        public void GetRLDatas(Context ctx, OperateOption option, GetDataOption gdOption)
        {
            #region 需求链接
            // The two option variables hold temporary table names. They are spliced into the SQL
            // text through string.Format as table names, not passed as parameters, so the option
            // must carry both before this method runs.
            string tnAll = option.GetVariableValue<string>("TS_MRP_RESERVELINK");
            string tneAll = option.GetVariableValue<string>("TS_MRP_RESERVELINKENTRY");
            // Several demand columns are selected twice, once under the raw name and once under an
            // alias (FDEMANDFORMID and DemandFormId, for example), because later methods read
            // different names: UpdateDemandInfos keys on FDEMANDFORMID and BuildInfoGroups keys on
            // DemandFormId. BillSeq, AuxPropId_Id, BomId_Id and the SEQ columns start as 0, and
            // MTONO starts as a blank. BillSeq is filled by UpdateDemandInfos, and
            // AddOneTreeEntrys overwrites the other placeholders from the first supply entry.
            string query = string.Format(" SELECT T0.FID AS ReserveLinkId, T0.FDEMANDFORMID AS ObjectTypeId_Id, T0.FDEMANDBILLNO AS BillNo, 0 AS BillSeq, " +
                "T0.FDEMANDINTERID AS BillId, T0.FDEMANDENTRYID AS BillEId, " +
                "0 AS AuxPropId_Id, 0 AS BomId_Id, ' ' AS MTONO, T0.FDEMANDDATE AS NeedDate, " +
                "T0.FDEMANDFORMID, T0.FDEMANDINTERID, T0.FDEMANDENTRYID, " +
                "T0.FDEMANDFORMID AS DemandFormId, T0.FDEMANDINTERID AS DemandInterId, T0.FDEMANDENTRYID AS DemandEntryId, " +
                "T0.FMATERIALID AS MaterialId_Id, T0.FBASEDEMANDUNITID AS BaseUnitId_Id, T0.FBASEDEMANDQTY AS NeedQty, " +
                "T0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID, T0.FSRCBILLNO, 0 AS FSRCSEQ, " +
                "T0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T0.FPARENTBILLNO, 0 AS FPARENTSEQ " +
                "FROM {0} T0 ", tnAll);
            // There is no WHERE clause, so every row of the temporary table is read, and the
            // parameter list is empty.
            DynamicObjectCollection rlData =
                AppServiceContext.DBService.ExecuteDynamicObject(ctx, query, paramList: new SqlParam[] { });
            // The rows are kept as DynamicObjects, and every later step edits these same objects
            // in place rather than re-reading the table.
            gdOption.RlInfos = rlData.ToList();
            #endregion

            #region 供给链接
            // Each supply-link entry carries its header FID as ReserveLinkId. BuildInfoGroups uses
            // that column to group entries under their demand-link row. DBillSeq starts as 0 and
            // is filled by UpdateSupplyInfos.
            query = string.Format(" SELECT T1.FID AS ReserveLinkId, T1.FENTRYID AS ReserveLinkEntryId, " +
                "T1.FSUPPLYFORMID AS DObjectTypeId_Id, T1.FSUPPLYBILLNO AS DBillNo, 0 AS DBillSeq, T1.FSUPPLYINTERID AS DBillId, T1.FSUPPLYENTRYID AS DBillEId, " +
                "T1.FMATERIALID AS DMaterialId_Id, T1.FBOMID AS DBomId_Id, T1.FAUXPROPID AS DAuxpropId_Id, T1.FMTONO AS DMTONO, " +
                "T1.FBASEUNITID AS DBaseUnitId_Id, T1.FBASEQTY AS ReserveQty, T1.FSUPPLYENTITYKEY AS SupplyEntityKey " +
                "FROM {0} T1 ", tneAll);
            DynamicObjectCollection rleData =
                AppServiceContext.DBService.ExecuteDynamicObject(ctx, query, paramList: new SqlParam[] { });
            // RleInfos has no guaranteed order; grouping later preserves whatever order the
            // database returned.
            gdOption.RleInfos = rleData.ToList();
            #endregion
        }

        /// <summary>
        /// 更新需求链接、供给链接关联的模拟计划单及单据版本缓存数据
        /// </summary>
        public void UpdateRLSimPLInfos(Context ctx, GetDataOption gdOption)
        {
            // The method returns only when both lists are empty. If just one is empty, its loop
            // below simply does no work.
            if (ListUtils.IsEmpty(gdOption.RlInfos) && ListUtils.IsEmpty(gdOption.RleInfos))
            {
                return;
            }

            // 订单id
            Dictionary<long, long> poIdCache = new Dictionary<long, long>();
            // 订单行id
            Dictionary<long, long> poEIdCache = new Dictionary<long, long>();
            // 需求id
            Dictionary<long, long> roIdCache = new Dictionary<long, long>();

            #region 需求链接数据
            // First pass. It renames planning-order and requirement-order form ids to their
            // simulated form ids and records every old id as a dictionary key with value 0. The
            // dictionaries also remove duplicates when many rows share one bill. The values are
            // replaced by real mappings in the second pass.
            foreach (var rlInfo in gdOption.RlInfos)
            {
                string demandFormId = rlInfo.GetDynamicValue<string>("ObjectTypeId_Id");
                string demandId = rlInfo.GetDynamicValue<string>("BillId");
                string demandEId = rlInfo.GetDynamicValue<string>("BillEId");
                long idL = 0;
                long eIdL = 0;
                // All three aliases of the demand form id are rewritten together because later
                // steps read different aliases, and they must agree when keys are built.
                if (StringUtils.EqualsIgnoreCase(demandFormId, "PLN_PLANORDER"))
                {
                    rlInfo["ObjectTypeId_Id"] = "SIM_PLANORDER";
                    rlInfo["FDEMANDFORMID"] = "SIM_PLANORDER";
                    rlInfo["DemandFormId"] = "SIM_PLANORDER";

                    // Ids that do not parse as long are skipped and never mapped. An id of "0"
                    // parses and is collected as key 0.
                    if (long.TryParse(demandId, out idL))
                    {
                        poIdCache[idL] = 0;
                    }
                    if (long.TryParse(demandEId, out eIdL))
                    {
                        poEIdCache[eIdL] = 0;
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(demandFormId, "PLN_REQUIREMENTORDER"))
                {
                    rlInfo["ObjectTypeId_Id"] = "SIM_REQUIREMENTORDER";
                    rlInfo["FDEMANDFORMID"] = "SIM_REQUIREMENTORDER";
                    rlInfo["DemandFormId"] = "SIM_REQUIREMENTORDER";

                    if (long.TryParse(demandId, out idL))
                    {
                        roIdCache[idL] = 0;
                    }
                }

                // Source columns are handled the same way as demand columns, but only FSRCFORMID
                // is renamed because the source form has no second alias.
                string srcFormId = rlInfo.GetDynamicValue<string>("FSRCFORMID");
                string srcId = rlInfo.GetDynamicValue<string>("FSRCINTERID");
                string srcEId = rlInfo.GetDynamicValue<string>("FSRCENTRYID");
                if (StringUtils.EqualsIgnoreCase(srcFormId, "PLN_PLANORDER"))
                {
                    rlInfo["FSRCFORMID"] = "SIM_PLANORDER";

                    if (long.TryParse(srcId, out idL))
                    {
                        poIdCache[idL] = 0;
                    }
                    if (long.TryParse(srcEId, out eIdL))
                    {
                        poEIdCache[eIdL] = 0;
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(srcFormId, "PLN_REQUIREMENTORDER"))
                {
                    rlInfo["FSRCFORMID"] = "SIM_REQUIREMENTORDER";

                    if (long.TryParse(srcId, out idL))
                    {
                        roIdCache[idL] = 0;
                    }
                }

                // Parent columns follow the same rule, so a parent planning order resolves to the
                // same simulated id as that bill would as a demand or source.
                string preFormId = rlInfo.GetDynamicValue<string>("FPARENTFORMID");
                string preId = rlInfo.GetDynamicValue<string>("FPARENTINTERID");
                string preEId = rlInfo.GetDynamicValue<string>("FPARENTENTRYID");
                if (StringUtils.EqualsIgnoreCase(preFormId, "PLN_PLANORDER"))
                {
                    rlInfo["FPARENTFORMID"] = "SIM_PLANORDER";

                    if (long.TryParse(preId, out idL))
                    {
                        poIdCache[idL] = 0;
                    }
                    if (long.TryParse(preEId, out eIdL))
                    {
                        poEIdCache[eIdL] = 0;
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(preFormId, "PLN_REQUIREMENTORDER"))
                {
                    rlInfo["FPARENTFORMID"] = "SIM_REQUIREMENTORDER";

                    if (long.TryParse(preId, out idL))
                    {
                        roIdCache[idL] = 0;
                    }
                }
            }
            #endregion

            #region 供给链接数据
            // On supply entries, only DObjectTypeId_Id names the form. Supply ids go into the same
            // dictionaries, so one service call covers demand, source, parent and supply
            // references.
            foreach (var rleInfo in gdOption.RleInfos)
            {
                string supplyFormId = rleInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                string supplyId = rleInfo.GetDynamicValue<string>("DBillId");
                string supplyEId = rleInfo.GetDynamicValue<string>("DBillEId");
                long idL = 0;
                long eIdL = 0;
                if (StringUtils.EqualsIgnoreCase(supplyFormId, "PLN_PLANORDER"))
                {
                    rleInfo["DObjectTypeId_Id"] = "SIM_PLANORDER";

                    if (long.TryParse(supplyId, out idL))
                    {
                        poIdCache[idL] = 0;
                    }
                    if (long.TryParse(supplyEId, out eIdL))
                    {
                        poEIdCache[eIdL] = 0;
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(supplyFormId, "PLN_REQUIREMENTORDER"))
                {
                    rleInfo["DObjectTypeId_Id"] = "SIM_REQUIREMENTORDER";

                    if (long.TryParse(supplyId, out idL))
                    {
                        roIdCache[idL] = 0;
                    }
                }
            }
            #endregion

            #region 查询模拟单据数据
            if (!ListUtils.IsEmpty(poIdCache) || ListUtils.IsEmpty(roIdCache) || ListUtils.IsEmpty(poEIdCache))
            {
                // Each dictionary is replaced by the service result, which maps old ids to
                // simulated ids. A row whose old id is not a key of the returned map keeps its old
                // id in the second pass.
                poIdCache = AppServiceContext.GetService<IOrderRLDataService>().GetSimPLNewIdByOldIds(ctx, poIdCache);
                poEIdCache = AppServiceContext.GetService<IOrderRLDataService>().GetSimPLNewEIdByOldIds(ctx, poEIdCache);
                roIdCache = AppServiceContext.GetService<IOrderRLDataService>().GetSimRONewIdByOldIds(ctx, roIdCache);
                long newPLId = 0;
                long newPLEId = 0;

                #region 更新需求链接数据
                // Second pass. Form ids now read SIM_PLANORDER or SIM_REQUIREMENTORDER for the
                // rows renamed above, so only those rows have their ids replaced. For example,
                // BillId "1001" on a planning order collects key 1001; if the service returns
                // 1001→5005, then BillId, FDEMANDINTERID and DemandInterId all become 5005.
                foreach (var rlInfo in gdOption.RlInfos)
                {
                    string objFormId = rlInfo.GetDynamicValue<string>("ObjectTypeId_Id");
                    string objId = rlInfo.GetDynamicValue<string>("BillId");
                    string objEId = rlInfo.GetDynamicValue<string>("BillEId");
                    long idL = 0;
                    long eIdL = 0;
                    // Rows that already carried a SIM_ form id before the first pass also match
                    // here and are looked up by the same old-id keys.
                    if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_PLANORDER"))
                    {
                        if (long.TryParse(objId, out idL) && poIdCache.TryGetValue(idL, out newPLId))
                        {
                            rlInfo["BillId"] = newPLId;
                            rlInfo["FDEMANDINTERID"] = newPLId;
                            rlInfo["DemandInterId"] = newPLId;
                        }

                        // Entry ids resolve through poEIdCache independently of the header id, so
                        // a row can end up with a new header id and its old entry id if only one
                        // lookup succeeds.
                        if (long.TryParse(objEId, out eIdL) && poEIdCache.TryGetValue(eIdL, out newPLEId))
                        {
                            rlInfo["BillEId"] = newPLEId;
                            rlInfo["FDEMANDENTRYID"] = newPLEId;
                            rlInfo["DemandEntryId"] = newPLEId;
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_REQUIREMENTORDER"))
                    {
                        if (long.TryParse(objId, out idL) && roIdCache.TryGetValue(idL, out newPLId))
                        {
                            rlInfo["BillId"] = newPLId;
                            rlInfo["FDEMANDINTERID"] = newPLId;
                            rlInfo["DemandInterId"] = newPLId;
                        }
                    }

                    // The same variables are reused for the source triple; idL and eIdL are
                    // overwritten by each TryParse.
                    objFormId = rlInfo.GetDynamicValue<string>("FSRCFORMID");
                    objId = rlInfo.GetDynamicValue<string>("FSRCINTERID");
                    objEId = rlInfo.GetDynamicValue<string>("FSRCENTRYID");
                    if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_PLANORDER"))
                    {
                        if (long.TryParse(objId, out idL) && poIdCache.TryGetValue(idL, out newPLId))
                        {
                            rlInfo["FSRCINTERID"] = newPLId;
                        }

                        if (long.TryParse(objEId, out eIdL) && poEIdCache.TryGetValue(eIdL, out newPLEId))
                        {
                            rlInfo["FSRCENTRYID"] = newPLEId;
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_REQUIREMENTORDER"))
                    {
                        if (long.TryParse(objId, out idL) && roIdCache.TryGetValue(idL, out newPLId))
                        {
                            rlInfo["FSRCINTERID"] = newPLId;
                        }
                    }

                    // Parent references are rewritten last, using the same maps, so that demand,
                    // source and parent keys built later in BuildInfoGroups agree with supply
                    // keys.
                    objFormId = rlInfo.GetDynamicValue<string>("FPARENTFORMID");
                    objId = rlInfo.GetDynamicValue<string>("FPARENTINTERID");
                    objEId = rlInfo.GetDynamicValue<string>("FPARENTENTRYID");
                    if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_PLANORDER"))
                    {
                        if (long.TryParse(objId, out idL) && poIdCache.TryGetValue(idL, out newPLId))
                        {
                            rlInfo["FPARENTINTERID"] = newPLId;
                        }

                        if (long.TryParse(objEId, out eIdL) && poEIdCache.TryGetValue(eIdL, out newPLEId))
                        {
                            rlInfo["FPARENTENTRYID"] = newPLEId;
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_REQUIREMENTORDER"))
                    {
                        if (long.TryParse(objId, out idL) && roIdCache.TryGetValue(idL, out newPLId))
                        {
                            rlInfo["FPARENTINTERID"] = newPLId;
                        }
                    }
                }
                #endregion

                #region 更新供给链接数据
                // Only DBillId and DBillEId are rewritten on supply entries. These are the fields
                // AddOneTreeEntrys uses to build the key that finds child demand rows.
                foreach (var rleInfo in gdOption.RleInfos)
                {
                    string objFormId = rleInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                    string objId = rleInfo.GetDynamicValue<string>("DBillId");
                    string objEId = rleInfo.GetDynamicValue<string>("DBillEId");
                    long idL = 0;
                    long eIdL = 0;
                    if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_PLANORDER"))
                    {
                        if (long.TryParse(objId, out idL) && poIdCache.TryGetValue(idL, out newPLId))
                        {
                            rleInfo["DBillId"] = newPLId;
                        }

                        if (long.TryParse(objEId, out eIdL) && poEIdCache.TryGetValue(eIdL, out newPLEId))
                        {
                            rleInfo["DBillEId"] = newPLEId;
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_REQUIREMENTORDER"))
                    {
                        if (long.TryParse(objId, out idL) && roIdCache.TryGetValue(idL, out newPLId))
                        {
                            rleInfo["DBillId"] = newPLId;
                        }
                    }
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// 更新需求单据信息-保证单据版本正确性
        /// </summary>
        public void UpdateDemandInfos(Context ctx, GetDataOption gdOption)
        {
            // The demand lines' sequence numbers (BillSeq) are looked up through
            // IOrderDSStateService. Rows are split into planning-order demand rows and all others,
            // because the two batches build their lookup keys from different fields.
            if (ListUtils.IsEmpty(gdOption.RlInfos))
            {
                return;
            }

            List<DynamicObject> dynamics = new List<DynamicObject>();
            List<DynamicObject> simPlans = new List<DynamicObject>();
            string demandFormId;
            foreach (var rlInfo in gdOption.RlInfos)
            {
                // 需求单据
                demandFormId = rlInfo.GetDynamicValue<string>("FDEMANDFORMID");
                // Only rows whose FDEMANDFORMID still reads PLN_PLANORDER at this point go to the
                // simulated batch. Rows already holding a SIM_ form id fall into the general
                // batch.
                if (StringUtils.EqualsIgnoreCase(demandFormId, "PLN_PLANORDER"))
                {
                    // 需求单据若为计划订单，需要替换为模拟计划订单，后续单据分层才能判断需求链接为多层需求链接
                    rlInfo.SetDynamicObjectItemValue("FDEMANDFORMID", "SIM_PLANORDER");
                    simPlans.Add(rlInfo);
                }
                else
                {
                    // 其他需求单据
                    dynamics.Add(rlInfo);
                }
            }

            // The service is fetched once and called at most twice: once per non-empty batch.
            IOrderDSStateService service = AppServiceContext.GetService<IOrderDSStateService>();
            #region 非模拟计划单
            if (!ListUtils.IsEmpty(dynamics))
            {
                // A single batched call returns demand info for all rows in the batch, and the
                // grouping key is then built from the returned
                // FDEMANDFORMID|FDEMANDINTERID|FDEMANDENTRYID.
                var demInfos = service.GetReserveLinkDemInfos(ctx, dynamics);
                // GroupBy before ToDictionary tolerates duplicate keys in the service result. The
                // first element of a group is the one used below.
                var demInfoCache = demInfos.GroupBy(g => $"{g.GetDynamicValue<string>("FDEMANDFORMID")}|{g.GetDynamicValue<string>("FDEMANDINTERID")}|{g.GetDynamicValue<string>("FDEMANDENTRYID")}").ToDictionary(d => d.Key, d => d);
                foreach (var rlInfo in dynamics)
                {
                    string demandEntyId = rlInfo.GetDynamicValue<string>("DemandEntryId");
                    // Rows with a blank entry id or "0" are header-level demand. No line sequence
                    // is looked up for them, and their BillSeq stays 0.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandEntyId)
                        && !demandEntyId.Equals("0"))
                    {
                        string demandId = rlInfo.GetDynamicValue<string>("DemandFormId");
                        string dInterId = rlInfo.GetDynamicValue<string>("DemandInterId");
                        // In the general batch, the key uses the DemandFormId alias, which
                        // UpdateRLSimPLInfos may already have set to a SIM_ form id.
                        string demKey = $"{demandId}|{dInterId}|{demandEntyId}";
                        if (demInfoCache.TryGetValue(demKey, out var demListInt))
                        {
                            var demInfo = demListInt.First();
                            rlInfo["BillSeq"] = demInfo.GetDynamicValue<string>("FDEMANDSEQ");
                        }
                    }
                }
            }
            #endregion

            #region 模拟计划单
            if (!ListUtils.IsEmpty(simPlans))
            {
                // 使用需求链接中，需求单据的状态、版本号，但使用模拟计划订单的单号等信息
                var demInfos = service.GetReserveLinkDemInfos(ctx, simPlans);
                var demInfoCache = demInfos.GroupBy(g => $"{g.GetDynamicValue<string>("FDEMANDFORMID")}|{g.GetDynamicValue<string>("FDEMANDINTERID")}|{g.GetDynamicValue<string>("FDEMANDENTRYID")}").ToDictionary(d => d.Key, d => d);
                foreach (var rlInfo in simPlans)
                {
                    string demandEntyId = rlInfo.GetDynamicValue<string>("DemandEntryId");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandEntyId)
                        && !demandEntyId.Equals("0"))
                    {
                        // In the simulated batch, the key uses FDEMANDFORMID, which now reads
                        // SIM_PLANORDER. A match therefore requires the service to return that
                        // same form id for these rows.
                        string demandId = rlInfo.GetDynamicValue<string>("FDEMANDFORMID");
                        string dInterId = rlInfo.GetDynamicValue<string>("DemandInterId");
                        string demKey = $"{demandId}|{dInterId}|{demandEntyId}";
                        if (demInfoCache.TryGetValue(demKey, out var demListInt))
                        {
                            var demInfo = demListInt.First();
                            rlInfo["BillSeq"] = demInfo.GetDynamicValue<string>("FDEMANDSEQ");
                            // 需求链接中，需求单据为模拟计划订单，但使用的是计划订单的单据数据（单据版本）
                            rlInfo["FDEMANDFORMID"] = demInfo.GetDynamicValue<string>("FDEMANDFORMID");
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 更新快照关联单据信息
        /// </summary>
        public void UpdateSupplyInfos(Context ctx, GetDataOption gdOption)
        {
            // Without supply entries there is nothing to look up, and the service is not called.
            if (ListUtils.IsEmpty(gdOption.RleInfos))
            {
                return;
            }

            // 计划订单（单号以 SM 开头）下推的单据，缓存实际的计划订单（单据类型会变化：模拟计划订单 -> 计划订单）
            HashSet<string> poListInt = new HashSet<string>();
            // First pass. It takes planning-order supply rows whose bill number starts with "SM",
            // relabels them as simulated planning orders for the service call, and remembers their
            // DBillId so they can be restored afterwards.
            foreach (var rleInfo in gdOption.RleInfos)
            {
                var supplyType = rleInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                var sBillNo = rleInfo.GetDynamicValue<string>("DBillNo");
                if (!StringUtils.EqualsIgnoreCase(supplyType, "PLN_PLANORDER")
                    || !sBillNo.StartsWith("SM"))
                {
                    continue;
                }

                rleInfo.SetDynamicObjectItemValue("DObjectTypeId_Id", "SIM_PLANORDER");

                var supplyId = rleInfo.GetDynamicValue<string>("DBillId");
                poListInt.Add(supplyId);
            }

            IOrderDSStateService service = AppServiceContext.GetService<IOrderDSStateService>();
            // The service sees the relabelled form ids, so marked rows are looked up as simulated
            // planning orders while all other rows keep their own form id.
            var supInfos = service.GetReserveLinkSupInfos(ctx, gdOption.RleInfos);
            // An empty or null result is replaced by an empty list so that the grouping below
            // produces an empty cache instead of failing.
            if (ListUtils.IsEmpty(supInfos))
            {
                supInfos = new List<DynamicObject>();
            }
            // The lookup key is built from the service's SupplyFormId|SupplyId|SupplyEntryId,
            // matching the form|id|entry layout of the row keys below.
            var supInfoCache = supInfos.GroupBy(g => $"{g.GetDynamicValue<string>("SupplyFormId")}|{g.GetDynamicValue<string>("SupplyId")}|{g.GetDynamicValue<string>("SupplyEntryId")}").ToDictionary(d => d.Key, d => d);
            foreach (var rleInfo in gdOption.RleInfos)
            {
                #region 计划订单单据类型 替换
                var supplyType = rleInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                var sBillNo = rleInfo.GetDynamicValue<string>("DBillNo");
                var supplyId = rleInfo.GetDynamicValue<string>("DBillId");
                // Rows marked in the first pass go back to PLN_PLANORDER. The match is on DBillId,
                // so every SIM_PLANORDER row with an "SM" number and the same bill id is restored,
                // not only the rows that were relabelled.
                if (StringUtils.EqualsIgnoreCase(supplyType, "SIM_PLANORDER")
                    && sBillNo.StartsWith("SM")
                    && poListInt.Contains(supplyId))
                {
                    rleInfo.SetDynamicObjectItemValue("DObjectTypeId_Id", "PLN_PLANORDER");
                }
                #endregion

                var supEntryId = rleInfo.GetDynamicValue<string>("DBillEId");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(supEntryId)
                    && !supEntryId.Equals("0"))
                {
                    // supplyType was read before the restore, so a restored row is still looked up
                    // under SIM_PLANORDER while the row itself now reads PLN_PLANORDER.
                    var supKey = $"{supplyType}|{supplyId}|{supEntryId}";
                    if (supInfoCache.TryGetValue(supKey, out var supListInt))
                    {
                        var supInfo = supListInt.First();
                        // Header-level supply rows (blank or "0" entry id) keep DBillSeq at 0.
                        rleInfo["DBillSeq"] = supInfo.GetDynamicValue<string>("DBillSeq");
                    }
                }
            }
        }

        /// <summary>
        /// 构建订单行数据单元
        /// </summary>
        public void BuildInfoGroups(Context ctx, GetDataOption gdOption)
        {
            // Grouping starts from demand rows. RleInfos is also read below, without a separate
            // emptiness check.
            if (ListUtils.IsEmpty(gdOption.RlInfos))
            {
                return;
            }
            // Each demand row is indexed three ways: by its demand bill alone, by demand plus
            // source, and by parent plus source. AddOneTreeEntrys uses the first index for roots
            // and the other two to find children.
            foreach (var rlInfo in gdOption.RlInfos)
            {
                #region 需求链接-订单信息
                var demandType = rlInfo.GetDynamicValue<string>("DemandFormId");
                var dInterId = rlInfo.GetDynamicValue<string>("DemandInterId");
                var dEntryId = rlInfo.GetDynamicValue<string>("DemandEntryId");
                // A blank or "0" entry id becomes an empty segment, so header-level keys look like
                // "SIM_PLANORDER|5005|". BuildOREntrys and AddOneTreeEntrys apply the same
                // normalization so that their keys match.
                dEntryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dEntryId) || dEntryId.Equals("0") ? string.Empty : dEntryId;
                var dKey = $"{demandType}|{dInterId}|{dEntryId}";
                // Rows are appended to each group in RlInfos order, and that order becomes the
                // order of sibling rows in the built tree.
                if (gdOption.DemInfoGroups.Keys.Contains(dKey))
                {
                    gdOption.DemInfoGroups[dKey].Add(rlInfo);
                }
                else
                {
                    gdOption.DemInfoGroups[dKey] = new List<DynamicObject>() { rlInfo };
                }
                #endregion

                #region 需求链接-组织信息
                var sType = rlInfo.GetDynamicValue<string>("FSRCFORMID");
                var sInterId = rlInfo.GetDynamicValue<string>("FSRCINTERID");
                var sEntryId = rlInfo.GetDynamicValue<string>("FSRCENTRYID");
                sEntryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(sEntryId) || sEntryId.Equals("0") ? string.Empty : sEntryId;
                var srcKey = $"{sType}|{sInterId}|{sEntryId}";
                // The "&" joins two keys. AddOneTreeEntrys looks a child up by
                // "supplyKey&sourceKey", so a demand row becomes a child only when its demand bill
                // is the parent's supply bill and both rows share the same source.
                string dsKey = $"{dKey}&{srcKey}";
                if (gdOption.DemSrcInfoGroups.Keys.Contains(dsKey))
                {
                    gdOption.DemSrcInfoGroups[dsKey].Add(rlInfo);
                }
                else
                {
                    gdOption.DemSrcInfoGroups[dsKey] = new List<DynamicObject>() { rlInfo };
                }

                var preType = rlInfo.GetDynamicValue<string>("FPARENTFORMID");
                var preInterId = rlInfo.GetDynamicValue<string>("FPARENTINTERID");
                var preEntryId = rlInfo.GetDynamicValue<string>("FPARENTENTRYID");
                preEntryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(preEntryId) || preEntryId.Equals("0") ? string.Empty : preEntryId;
                var preKey = $"{preType}|{preInterId}|{preEntryId}";
                // This is the fallback index: a demand row whose parent bill is the parent's
                // supply bill, under the same source, is also found as a child.
                string psKey = $"{preKey}&{srcKey}";
                if (gdOption.PreSrcInfoGroups.Keys.Contains(psKey))
                {
                    gdOption.PreSrcInfoGroups[psKey].Add(rlInfo);
                }
                else
                {
                    gdOption.PreSrcInfoGroups[psKey] = new List<DynamicObject>() { rlInfo };
                }
                #endregion
            }

            foreach (var rleInfo in gdOption.RleInfos)
            {
                // A supply entry without ReserveLinkId falls into group 0.
                long rlId = rleInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                #region 需求链接id分组
                if (gdOption.RlIdInfoGroups.Keys.Contains(rlId))
                {
                    gdOption.RlIdInfoGroups[rlId].Add(rleInfo);
                }
                else
                {
                    gdOption.RlIdInfoGroups[rlId] = new List<DynamicObject>() { rleInfo };
                }
                #endregion

                #region 快照null
                var sType = rleInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                // Supply entries with a blank form id are still grouped by reserve link and so
                // become detail rows. They are left out of SupInfoGroups, however, and
                // AddOneTreeEntrys never follows them into children.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sType))
                {
                    #region 关联单据-订单行-信息
                    var sInterId = rleInfo.GetDynamicValue<string>("DBillId");
                    var sEntryId = rleInfo.GetDynamicValue<string>("DBillEId");
                    sEntryId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(sEntryId) || sEntryId.Equals("0") ? string.Empty : sEntryId;
                    var sKey = $"{sType}|{sInterId}|{sEntryId}";
                    if (gdOption.SupInfoGroups.Keys.Contains(sKey))
                    {
                        gdOption.SupInfoGroups[sKey].Add(rleInfo);
                    }
                    else
                    {
                        gdOption.SupInfoGroups[sKey] = new List<DynamicObject>() { rleInfo };
                    }
                    #endregion
                }
                #endregion
            }
        }

        /// <summary>
        /// 构建计划订单单据体数据
        /// </summary>
        public void BuildOREntrys(Context ctx, DynamicObject simMrpData, GetDataOption gdOption)
        {
            // Every simulation entry is treated as a possible tree root; without entries nothing
            // is built.
            DynamicObjectCollection simEntrys = simMrpData.GetDynamicValue<DynamicObjectCollection>("SimuMrpBillEntry");
            if (ListUtils.IsEmpty(simEntrys))
            {
                return;
            }

            // The bill metadata supplies the order entity and the reserve-link detail entity from
            // which new rows and detail rows are created.
            var planBill = AppServiceContext.MetadataService.Load(ctx, "PLN_SIMUMRPBILL", true) as FormMetadata;
            Entity odEntity = planBill.BusinessInfo.GetEntity("FOrderEntity");
            Entity rlDetail = planBill.BusinessInfo.GetEntity("FReserveLinkDetail");

            long billId = simMrpData.GetDynamicValue<long>("Id", 0);
            foreach (var simEntry in simEntrys)
            {
                string formId = string.Empty;
                long dInterId = simEntry.GetDynamicValue<long>("DemandInterId", 0);
                long dEntryId = 0;
                // A DemandInterId of 0 means the demand is the simulation bill itself. The key
                // then becomes "PLN_SIMUMRPBILL|<bill id>|<entry id>".
                if (dInterId == 0)
                {// 需求单据为模拟运算单本身
                    formId = "PLN_SIMUMRPBILL";
                    dInterId = billId;
                    dEntryId = simEntry.GetDynamicValue<long>("Id", 0);
                }
                else
                {
                    formId = simEntry.GetDynamicValue<string>("FDemandFormId_Id");
                    dEntryId = simEntry.GetDynamicValue<long>("DemandEntryId", 0);
                }
                // An entry id of 0 maps to an empty segment, matching the normalization in
                // BuildInfoGroups. For example, "SAL|100|0" would never match, while "SAL|100|"
                // does.
                string deKey = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dEntryId) || dEntryId == 0 ? string.Empty : dEntryId.ToString();
                string demKey = $"{formId}|{dInterId}|{deKey}";
                if (gdOption.DemInfoGroups.TryGetValue(demKey, out var demInfoGroup))
                {
                    // SimEntry is set before each root call. AddOneTreeEntrys reads it for level-0
                    // rows to take the finish date and supply organisation.
                    gdOption.SimEntry = simEntry;
                    // A simulation entry with no matching demand group adds no rows.
                    AddOneTreeEntrys(odEntity, rlDetail, demInfoGroup, gdOption);
                }
            }
        }

        /// <summary>
        /// 更新单据类型（模拟计划订单 -> 计划订单）
        /// </summary>
        public void UpdatePLFormId(Context ctx, DynamicObject simMrpData, GetDataOption gdOption)
        {
            // After the tree is built, row and detail bill references whose form is a planning or
            // requirement order are mapped again to simulated ids. This time, only bills whose
            // number starts with "SM" (planning) or "SR" (requirement) count.
            if (ListUtils.IsEmpty(gdOption.OdEntrys))
            {
                return;
            }

            // 订单id
            Dictionary<long, long> poIdCache = new Dictionary<long, long>();
            // 订单行id
            Dictionary<long, long> poEIdCache = new Dictionary<long, long>();
            // 需求id
            Dictionary<long, long> roIdCache = new Dictionary<long, long>();

            #region 需求链接数据
            // First pass. It relabels matching rows and their detail rows with SIM_ form ids and
            // collects old ids as dictionary keys.
            foreach (var opEntry in gdOption.OdEntrys)
            {
                // Convert.ToString returns an empty string for null, so StartsWith on the bill
                // number does not fail when the field is empty.
                string objFormId = Convert.ToString(opEntry["ObjectTypeId_Id"]);
                string objNumber = Convert.ToString(opEntry["BillNo"]);
                string objId = opEntry.GetDynamicValue<string>("BillId");
                string objEId = opEntry.GetDynamicValue<string>("BillEId");
                long idL = 0;
                long eIdL = 0;
                if (StringUtils.EqualsIgnoreCase(objFormId, "PLN_PLANORDER")
                    && objNumber.StartsWith("SM"))
                {
                    opEntry["ObjectTypeId_Id"] = "SIM_PLANORDER";

                    if (long.TryParse(objId, out idL))
                    {
                        poIdCache[idL] = 0;
                    }
                    if (long.TryParse(objEId, out eIdL))
                    {
                        poEIdCache[eIdL] = 0;
                    }
                }
                // This is a separate if rather than an else-if, but a row cannot match both
                // branches because the form ids differ.
                if (StringUtils.EqualsIgnoreCase(objFormId, "PLN_REQUIREMENTORDER")
                    && objNumber.StartsWith("SR"))
                {
                    opEntry["ObjectTypeId_Id"] = "SIM_REQUIREMENTORDER";
                    if (long.TryParse(objId, out idL))
                    {
                        roIdCache[idL] = 0;
                    }
                }
                // The detail collection holds the supply rows added by AddOneRowDetail under this
                // order row.
                var demDetail = opEntry.GetDynamicValue<DynamicObjectCollection>("ReserveLinkDetail");
                foreach (DynamicObject rldInfo in demDetail)
                {
                    objFormId = Convert.ToString(rldInfo["DObjectTypeId_Id"]);
                    objNumber = Convert.ToString(rldInfo["DBillNo"]);
                    objId = rldInfo.GetDynamicValue<string>("DBillId");
                    objEId = rldInfo.GetDynamicValue<string>("DBillEId");
                    if (StringUtils.EqualsIgnoreCase(objFormId, "PLN_PLANORDER")
                        && objNumber.StartsWith("SM"))
                    {
                        rldInfo["DObjectTypeId_Id"] = "SIM_PLANORDER";
                        if (long.TryParse(objId, out idL))
                        {
                            poIdCache[idL] = 0;
                        }
                        if (long.TryParse(objEId, out eIdL))
                        {
                            poEIdCache[eIdL] = 0;
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(objFormId, "PLN_REQUIREMENTORDER")
                        && objNumber.StartsWith("SR"))
                    {
                        rldInfo["DObjectTypeId_Id"] = "SIM_REQUIREMENTORDER";

                        if (long.TryParse(objId, out idL))
                        {
                            roIdCache[idL] = 0;
                        }
                    }
                }
            }
            #endregion

            #region 查询模拟单据数据
            // Entry ids are only collected alongside planning-order header ids, so checking the
            // two header maps is enough to decide whether any lookup is needed.
            if (!ListUtils.IsEmpty(poIdCache) || !ListUtils.IsEmpty(roIdCache))
            {
                poIdCache = AppServiceContext.GetService<IOrderRLDataService>().GetSimPLNewIdByOldIds(ctx, poIdCache);
                poEIdCache = AppServiceContext.GetService<IOrderRLDataService>().GetSimPLNewEIdByOldIds(ctx, poEIdCache);
                roIdCache = AppServiceContext.GetService<IOrderRLDataService>().GetSimRONewIdByOldIds(ctx, roIdCache);
                long newPLId = 0;
                long newPLEId = 0;

                #region 更新需求链接数据
                // Second pass. A row is rewritten only if it now reads a SIM_ form id and still
                // has the matching bill-number prefix.
                foreach (var opEntry in gdOption.OdEntrys)
                {
                    string objFormId = Convert.ToString(opEntry["ObjectTypeId_Id"]);
                    string objNumber = Convert.ToString(opEntry["BillNo"]);
                    string objId = opEntry.GetDynamicValue<string>("BillId");
                    string objEId = opEntry.GetDynamicValue<string>("BillEId");
                    long idL = 0;
                    long eIdL = 0;
                    if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_PLANORDER")
                        && objNumber.StartsWith("SM"))
                    {
                        if (long.TryParse(objId, out idL) && poIdCache.TryGetValue(idL, out newPLId))
                        {
                            opEntry["BillId"] = newPLId;
                        }

                        if (long.TryParse(objEId, out eIdL) && poEIdCache.TryGetValue(eIdL, out newPLEId))
                        {
                            opEntry["BillEId"] = newPLEId;
                        }
                    }
                    else if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_REQUIREMENTORDER") && objNumber.StartsWith("SR"))
                    {
                        if (long.TryParse(objId, out idL) && roIdCache.TryGetValue(idL, out newPLId))
                        {
                            opEntry["BillId"] = newPLId;
                        }
                    }
                    // Detail rows are rewritten with the same maps as their owning row, so row and
                    // details stay consistent.
                    var demDetail = opEntry.GetDynamicValue<DynamicObjectCollection>("ReserveLinkDetail");
                    foreach (DynamicObject rldInfo in demDetail)
                    {
                        objFormId = Convert.ToString(rldInfo["DObjectTypeId_Id"]);
                        objNumber = Convert.ToString(rldInfo["DBillNo"]);
                        objId = rldInfo.GetDynamicValue<string>("DBillId");
                        objEId = rldInfo.GetDynamicValue<string>("DBillEId");
                        if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_PLANORDER") && objNumber.StartsWith("SM"))
                        {
                            if (long.TryParse(objId, out idL) && poIdCache.TryGetValue(idL, out newPLId))
                            {
                                rldInfo["DBillId"] = newPLId;
                            }

                            if (long.TryParse(objEId, out eIdL) && poEIdCache.TryGetValue(eIdL, out newPLEId))
                            {
                                rldInfo["DBillEId"] = newPLEId;
                            }
                        }
                        else if (StringUtils.EqualsIgnoreCase(objFormId, "SIM_REQUIREMENTORDER")
                            && objNumber.StartsWith("SR"))
                        {
                            if (long.TryParse(objId, out idL) && roIdCache.TryGetValue(idL, out newPLId))
                            {
                                rldInfo["DBillId"] = newPLId;
                            }
                        }
                    }
                }
                #endregion

            }
            #endregion
        }

        /// <summary>
        /// 将订单组织层信息记录在模拟计划订单并保存
        /// 保留临时表中的订单信息，方便后续更新采购申请单数据
        /// </summary>
        public void AppendOdEntrysToSimMrpBill(Context ctx, DynamicObject simMrpData, GetDataOption gdOption)
        {
            // Without built rows, the bill's order entity is left untouched.
            if (ListUtils.IsEmpty(gdOption.OdEntrys))
            {
                return;
            }

            DynamicObjectCollection odData = simMrpData.GetDynamicValue<DynamicObjectCollection>("OrderEntity");
            // Existing order rows are cleared so that repeated runs replace the entity content
            // instead of appending to it.
            odData.Clear();

            var planBill = AppServiceContext.MetadataService.Load(ctx, "PLN_SIMUMRPBILL", true) as FormMetadata;
            Entity odEntity = planBill.BusinessInfo.GetEntity("FOrderEntity");
            Entity rlDetail = planBill.BusinessInfo.GetEntity("FReserveLinkDetail");

            // Row Seq numbers start at 1 in OdEntrys order, which is the depth-first order in
            // which AddOneTreeEntrys added them. Detail Seq numbers restart at 1 under each row.
            int i = 1;
            foreach (DynamicObject odEntry in gdOption.OdEntrys)
            {
                odEntry["Seq"] = i++;

                DynamicObjectCollection demDetail = odEntry.GetDynamicValue<DynamicObjectCollection>("ReserveLinkDetail");
                int j = 1;
                foreach (DynamicObject dDetail in demDetail)
                {
                    dDetail["Seq"] = j++;
                }

                odData.Add(odEntry);
            }

            // Primary keys are assigned to the rows now in the bill. Reference objects are then
            // loaded onto OdEntrys. CalcPlanStartDate reads the MaterialId object and returns
            // early when it is empty, so it relies on this load.
            AppServiceContext.DBService.AutoSetPrimaryKey(ctx, odData.ToArray(), odEntity.DynamicObjectType);
            AppServiceContext.DBService.LoadReferenceObject(ctx, gdOption.OdEntrys.ToArray(), odEntity.DynamicObjectType, false);
        }

        /// <summary>
        /// 更新订单行采购组织、生产车间数据列
        /// </summary>
        public void UpdateSupplyOrgAndWorkShop(Context ctx, GetDataOption gdOption)
        {
            // Rows of any other form keep whatever supply organisation and workshop they already
            // hold.
            if (ListUtils.IsEmpty(gdOption.OdEntrys))
            {
                return;
            }
            // 针对生产订单，计划订单更新采购组织、生产车间数据
            UpdateOrgWsByMo(ctx, gdOption);
            UpdateOrgWsByPo(ctx, gdOption, "PLN_PLANORDER");
            UpdateOrgWsByPo(ctx, gdOption, "SIM_PLANORDER");
        }

        /// <summary>
        /// 更新订单行客户属性
        /// </summary>
        public void LoadOdDemCustPropertyByEFM(Context ctx, DynamicObject simMrpData, GetDataOption gdOption)
        {
            // Customer properties are only loaded when rows exist and the bill defines the mapping
            // operation.
            if (ListUtils.IsEmpty(gdOption.OdEntrys))
            {
                return;
            }

            var planBill = AppServiceContext.MetadataService.Load(ctx, "PLN_SIMUMRPBILL", true) as FormMetadata;
            // The field mapping is configured as a form operation named "OdDemExtFieldMaps" on the
            // simulation bill. If no such operation exists, the method stops.
            var extFMaps = planBill.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "OdDemExtFieldMaps")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(extFMaps))
            {
                return;
            }

            planBill.BusinessInfo.GetEntity("FOrderEntity");

            // The option names the order entity and the three fields that identify each row's bill
            // (form, id, entry). It passes the whole bill as Data, with IsClearOldValue set to
            // true.
            var option = new ExtFieldMapOption()
            {
                FormId = "PLN_SIMUMRPBILL",
                EntryKey = "FOrderEntity",
                EntryProp = "OrderEntity",
                OperationNumber = "OdDemExtFieldMaps",
                BillFormIdKey = "FOObjectTypeId",
                BillInterIdKey = "FOBillId",
                BillEntryIdKey = "FOBillEId",
                IsClearOldValue = true,
                Data = simMrpData,
            };
            AppServiceContext.GetService<ISupplyDemandStateRptService>().LoadCustPropertyByEFM(ctx, option);
        }

        /// <summary>
        /// 计算模拟计划订单新行的计划开工时间
        /// </summary>
        public void CalcPlanStartByFinishDate(Context ctx, DynamicObject simMrpData, GetDataOption gdOption)
        {
            // Dates are only computed for rows already built, attached and loaded.
            if (ListUtils.IsEmpty(gdOption.OdEntrys))
            {
                return;
            }

            DateTime currDate = AppServiceContext.GetSysDate(ctx);

            #region 计算计划开工时间
            // Only the date part of the system date is kept. It serves as the earliest allowed
            // start or finish date in CalcPlanStartDate.
            DateTime sysDate = currDate.Date;
            // The cache covers every row, including STK_Inventory rows, so children can always
            // find a parent by ROWID.
            Dictionary<string, DynamicObject> odEntryCache = new Dictionary<string, DynamicObject>();
            foreach (var opEntry in gdOption.OdEntrys)
            {
                string rowId = opEntry.GetDynamicValue<string>("ROWID");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowId))
                {
                    // 行标识作为Id 
                    odEntryCache[rowId] = opEntry;
                }
            }

            // STK_Inventory rows are not scheduled. Sorting by Level puts parents before children,
            // which matters because a child reads its parent's PlanStartDate. OrderBy is stable,
            // so rows at the same level keep their tree order.
            var sortList = gdOption.OdEntrys
                .Where(w => !StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("ObjectTypeId_Id"), "STK_Inventory"))
                .OrderBy(w => w.GetDynamicValue<long>("Level"))
                .ToList();

            foreach (DynamicObject opEntry in sortList)
            {
                string preRowId = opEntry.GetDynamicValue<string>("PARENTROWID");
                // A row whose parent is an inventory row finds that parent in the cache but reads
                // an unscheduled PlanStartDate. A row whose parent id is missing from the cache is
                // skipped.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(preRowId))
                {// 父层级节点为空 -> 为 需求链接 中的直接需求数据
                    CalcPlanStartDate(ctx, opEntry, sysDate);
                }
                else if (odEntryCache.TryGetValue(preRowId, out var preChildRow))
                {// 父层级节点的 计划开工日期 作为当前节点的 计划完工日期
                    // Despite its name, childFinishDate holds the parent's finish date. It is
                    // passed on as the upper bound for this row's adjusted finish date.
                    DateTime childFinishDate = preChildRow.GetDynamicValue<DateTime>("PlanFinishDate");
                    opEntry["PlanFinishDate"] = preChildRow["PlanStartDate"];
                    CalcPlanStartDate(ctx, opEntry, sysDate, childFinishDate);
                }
            }
            #endregion
        }

        #region Private逻辑
        /// <summary>
        /// 递归组织单据体树形数据：逐阶向下组织（需求链接记录的单据为 需求单据/需求单据的子件；需求链接的快照记录的单据为 需求单据/需求单据的子件）
        /// </summary>
        /// <param name="odEntity"></param>
        /// <param name="rlDetail"></param>
        /// <param name="demInfoGroup"></param>
        /// <param name="gdOption"></param>
        /// <param name="level"></param>
        /// <param name="preRowId"></param>
        private void AddOneTreeEntrys(Entity odEntity, Entity rlDetail, List<DynamicObject> demInfoGroup, GetDataOption gdOption, int level = -1, string preRowId = "")
        {
            // Depth guard. The root call passes -1, so rows are created at levels 0 through 29,
            // and a call that receives 29 returns at once. This also ends any cycle in the link
            // keys.
            if (level >= 29)
            {
                return;
            }

            level++; // 根需求 -1 需求说明是根需求 0 下个层级
            foreach (var demInfo in demInfoGroup)
            {
                // Each row gets a fresh sequential GUID as its ROWID. Children store it as
                // PARENTROWID, and CalcPlanStartByFinishDate walks the tree through these two
                // fields.
                var rowId = SequentialGuid.NewGuid().ToString();

                var opEntry = InitOneOdEntry(odEntity, level, rowId, preRowId);
                // Only level-0 rows take the planned finish date from EarliestDate. Their supply
                // organisation is SupplyOrgId_Id, falling back to DemandOrgId_Id when it is 0.
                if (level == 0 && !ObjectUtils.IsNullOrEmpty(gdOption.SimEntry))
                {
                    opEntry["PlanFinishDate"] = gdOption.SimEntry["EarliestDate"];
                    long supplyOrgId = gdOption.SimEntry.GetDynamicValue<long>("SupplyOrgId_Id", 0);
                    if (supplyOrgId == 0)
                    {
                        supplyOrgId = gdOption.SimEntry.GetDynamicValue<long>("DemandOrgId_Id", 0);
                    }
                    opEntry["SupplyOrgId_Id"] = supplyOrgId;
                }
                long rlId = demInfo.GetDynamicValue<long>("ReserveLinkId", 0);
                // When the demand row has no supply entries, rlIdInfoGroup stays null.
                // AddOneRowEntry and the check below both treat null as empty.
                gdOption.RlIdInfoGroups.TryGetValue(rlId, out var rlIdInfoGroup);

                AddOneRowEntry(opEntry, demInfo, rlIdInfoGroup, gdOption);

                // The row is added before its children are built, so OdEntrys ends up in
                // depth-first order with every parent ahead of its descendants.
                gdOption.OdEntrys.Add(opEntry);// 组织单据体数据

                #region 继续递归
                if (!ListUtils.IsEmpty(rlIdInfoGroup))
                {
                    // Aux property, BOM and MTO number come from the first supply entry only. They
                    // overwrite the placeholders copied from the demand row by AddOneRowEntry.
                    var fsInfo = rlIdInfoGroup.First();
                    opEntry["AuxPropId_Id"] = fsInfo.GetDynamicValue<long>("DAuxpropId_Id", 0);
                    opEntry["BomId_Id"] = fsInfo.GetDynamicValue<long>("DBomId_Id", 0);
                    opEntry["MTONO"] = fsInfo.GetDynamicValue<string>("DMTONO");

                    // The children of this row must share its source bill, so the source key is
                    // built once, with the same normalization used in BuildInfoGroups.
                    var srcType = demInfo.GetDynamicValue<string>("FSRCFORMID");
                    var srcId = demInfo.GetDynamicValue<string>("FSRCINTERID");
                    var srcEId = demInfo.GetDynamicValue<string>("FSRCENTRYID");
                    srcEId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcEId) || srcEId.Equals("0") ? string.Empty : srcEId;
                    var srcKey = $"{srcType}|{srcId}|{srcEId}";

                    DynamicObjectCollection detail = opEntry.GetDynamicValue<DynamicObjectCollection>("ReserveLinkDetail");
                    foreach (var rleInfo in rlIdInfoGroup)
                    {
                        // Every supply entry becomes a detail row, including entries with a blank
                        // form id, but only entries with a form id can lead to children.
                        AddOneRowDetail(rlDetail, detail, rleInfo, gdOption);

                        var supType = rleInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(supType))
                        {
                            var supId = rleInfo.GetDynamicValue<string>("DBillId");
                            var supEId = rleInfo.GetDynamicValue<string>("DBillEId");
                            supEId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(supEId) || supEId.Equals("0") ? string.Empty : supEId;
                            var supKey = $"{supType}|{supId}|{supEId}";

                            // The child lookup key is "supply&source". DemSrcInfoGroups is tried
                            // first and PreSrcInfoGroups second. For example, a supply bill
                            // "SIM_PLANORDER|5005|6006" under source "X|1|" finds demand rows
                            // keyed "SIM_PLANORDER|5005|6006&X|1|".
                            string subKey = $"{supKey}&{srcKey}";

                            if (gdOption.DemSrcInfoGroups.TryGetValue(subKey, out var nextDemInfoGroup)
                                || gdOption.PreSrcInfoGroups.TryGetValue(subKey, out nextDemInfoGroup))
                            {
                                // The incremented level and this row's id are passed down, so
                                // children sit exactly one level deeper and point back to this
                                // row.
                                AddOneTreeEntrys(odEntity, rlDetail, nextDemInfoGroup, gdOption, level, preRowId: rowId);
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 初始化单据体一行：需求
        /// </summary>
        /// <param name="odEntity"></param>
        /// <param name="level"></param>
        /// <param name="rowId"></param>
        /// <param name="preRowId"></param>
        /// <returns></returns>
        private DynamicObject InitOneOdEntry(Entity odEntity, int level, string rowId, string preRowId)
        {
            // Each new row is an empty object of the order entity type carrying only its level,
            // its ROWID, PARENTROWID and ROWEXPANDTYPE. The remaining fields come from
            // AddOneRowEntry.
            DynamicObject opEntry = new DynamicObject(odEntity.DynamicObjectType);
            opEntry["Level"] = level;
            opEntry["ROWID"] = rowId;
            opEntry["PARENTROWID"] = preRowId;

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(preRowId))
            {
                // 需求方向、最后需求方向顺序：需求----供给
                opEntry["ROWEXPANDTYPE"] = (int)InitRowExpandLocation.Buttom;
            }
            else
            {
                // 供给方向顺序：需求----供给
                opEntry["ROWEXPANDTYPE"] = (int)InitRowExpandLocation.Buttom;
            }

            return opEntry;
        }

        /// <summary>
        /// 完善需求、组织、供给信息到订单行
        /// 包括：行号、最后对应的供给数据
        /// </summary>
        /// <param name="opEntry"></param>
        /// <param name="demInfo"></param>
        /// <param name="rlIdInfoGroup"></param>
        /// <param name="gdOption"></param>
        private void AddOneRowEntry(DynamicObject opEntry, DynamicObject demInfo, List<DynamicObject> rlIdInfoGroup, GetDataOption gdOption)
        {
            #region 订单行信息
            // ReserveQty is summed across all supply entries, both in total and per supply form
            // under keys "<form>_Qty". For example, PLN_PLANORDER 30, SIM_PLANORDER 20 and PRD_MO
            // 10 give PLN_PLANORDER_Qty 50, PRD_MO_Qty 10 and a total of 60.
            decimal sumSupplyQty = 0;
            Dictionary<string, decimal> supplyFormQtys = new Dictionary<string, decimal>();
            if (!ListUtils.IsEmpty(rlIdInfoGroup))
            {
                foreach (var rleInfo in rlIdInfoGroup)
                {
                    var supType = rleInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                    // Simulated planning orders are folded into the planning-order quantity so
                    // both share one column. Simulated requirement orders are not folded here and
                    // keep their own key.
                    if (StringUtils.EqualsIgnoreCase(supType, "SIM_PLANORDER"))
                    {
                        supType = "PLN_PLANORDER";
                    }
                    string supTypeQty = $"{supType}_Qty";
                    decimal qty = rleInfo.GetDynamicValue<decimal>("ReserveQty", 0);
                    sumSupplyQty += qty;
                    #region 汇总供给分类数量
                    if (supplyFormQtys.Keys.Contains(supTypeQty))
                    {
                        supplyFormQtys[supTypeQty] += qty;
                    }
                    else
                    {
                        supplyFormQtys.Add(supTypeQty, qty);// 供给单据不会很多，不会拼接SQL超长
                    }
                    #endregion
                }
            }
            // The total is always present, as 0 when the row has no supply entries, and
            // CalcPlanStartDate later reads it back as SumSupply_Qty.
            supplyFormQtys.Add("SumSupply_Qty", sumSupplyQty);
            #endregion

            #region 订单行-需求单据信息
            if (!ObjectUtils.IsNullOrEmpty(demInfo))
            {
                // The quantity map reaches the copy through an option variable named
                // "SupplyFormQtys", which is handed to GetEFieldValueCallback.
                OperateOption option = OperateOption.Create();
                option.SetVariableValue("SupplyFormQtys", supplyFormQtys);
                // Demand fields are copied onto the row through the callback. Fields set on
                // opEntry afterwards, such as aux property and BOM in AddOneTreeEntrys, override
                // these values.
                opEntry.CopyPropertyValues(demInfo, OrderDSState.DataUtils.GetEFieldValueCallback, option);
            }
            #endregion
        }

        /// <summary>
        /// 将单据类型最末级节点需求数据拷贝到 空组织供给行
        /// </summary>
        /// <param name="opEntry"></param>
        /// <param name="detail"></param>
        /// <param name="gdOption"></param>
        private void AddOneLeafEntry(DynamicObject opEntry, DynamicObject detail, GetDataOption gdOption)
        {
            #region 末级供给单据信息
            // Both simulated forms are mapped back to their planning-order and requirement-order
            // form ids for the quantity column name, while ObjectTypeId_Id below keeps the form id
            // exactly as stored on the detail.
            var poType = detail.GetDynamicValue<string>("DObjectTypeId_Id");
            if (StringUtils.EqualsIgnoreCase(poType, "SIM_PLANORDER"))
            {
                poType = "PLN_PLANORDER";
            }
            else if (StringUtils.EqualsIgnoreCase(poType, "SIM_REQUIREMENTORDER"))
            {
                poType = "PLN_REQUIREMENTORDER";
            }

            string supKey = $"{poType}_Qty";
            var supQty = detail.GetDynamicValue<decimal>("ReserveQty", 0);
            #region 物料级的所有需求 = 物料下所有需求的供给
            opEntry["SumSupply_Qty"] = supQty;
            // The per-form quantity is written only if the row type has a property of that name,
            // so supply forms without a column are counted in SumSupply_Qty alone.
            if (opEntry.DynamicObjectType.Properties.ContainsKey(supKey))
            {
                opEntry[supKey] = supQty;
            }
            #endregion

            // The supply bill's identity fields replace the row's bill fields, so the row
            // describes the supply bill instead of the demand.
            opEntry["MaterialId_Id"] = detail["DMaterialId_Id"];
            opEntry["ObjectTypeId_Id"] = detail["DObjectTypeId_Id"];
            opEntry["BillNo"] = detail["DBillNo"];
            opEntry["BillSeq"] = detail["DBillSeq"];
            opEntry["BillId"] = detail["DBillId"];
            opEntry["BillEId"] = detail["DBillEId"];
            opEntry["AuxPropId_Id"] = detail["DAuxpropId_Id"];
            opEntry["BomId_Id"] = detail["DBomId_Id"];
            opEntry["MTONO"] = detail["DMTONO"];
            opEntry["BaseUnitId_Id"] = detail["DBaseUnitId_Id"];
            #endregion
        }

        /// <summary>
        /// 新增一条需求单据体明细
        /// </summary>
        /// <param name="rlDetail"></param>
        /// <param name="details"></param>
        /// <param name="rlIdInfo"></param>
        /// <param name="gdOption"></param>
        private DynamicObject AddOneRowDetail(Entity rlDetail, DynamicObjectCollection details, DynamicObject rlIdInfo, GetDataOption gdOption)
        {
            // Fields are copied from the supply entry into a new detail row through
            // GetDFieldValueCallback. The row is appended to the given collection and also
            // returned to the caller.
            DynamicObject detail = new DynamicObject(rlDetail.DynamicObjectType);
            detail.CopyPropertyValues(rlIdInfo, DataUtils.GetDFieldValueCallback);

            details.Add(detail);
            return detail;
        }

        /// <summary>
        /// 根据生产订单、生产用料清单更新订单行供应组织、生产车间
        /// </summary>
        public void UpdateOrgWsByMo(Context ctx, GetDataOption gdOption)
        {
            // Production-order rows are matched by their entry id (BillEId), and production BOM
            // rows by their header id (BillId), because the query below returns one of those two
            // ids on each result row.
            List<long> moPoIds = new List<long>();
            List<long> ppPoIds = new List<long>();
            foreach (var odEntry in gdOption.OdEntrys)
            {
                var demType = odEntry.GetDynamicValue<string>("ObjectTypeId_Id");
                if (StringUtils.EqualsIgnoreCase(demType, "PRD_MO"))
                {
                    // BillEId 生产订单中的“订单行”字段值对应的：供应链/生产订单/订单明细，FENTRYID的值
                    var dEntryId = odEntry.GetDynamicValue<string>("BillEId");
                    long moPoEId = 0;
                    // Only ids that parse to a positive long are collected, so blank or "0"
                    // entries never reach the query.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dEntryId) && long.TryParse(dEntryId, out moPoEId) && moPoEId > 0)
                    {
                        moPoIds.Add(moPoEId);
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(demType, "PRD_PPBOM"))
                {
                    // BillId 生产用料清单的FID
                    var dId = odEntry.GetDynamicValue<string>("BillId");
                    long ppPoId = 0;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dId) && long.TryParse(dId, out ppPoId) && ppPoId > 0)
                    {
                        ppPoIds.Add(ppPoId);
                    }
                }

            }
            if (ListUtils.IsEmpty(moPoIds) && ListUtils.IsEmpty(ppPoIds))
            {
                return;
            }

            StringBuilder query = new StringBuilder();
            List<SqlParam> param = new List<SqlParam>();
            if (!ListUtils.IsEmpty(moPoIds))
            {
                // Ids are deduplicated and passed as a table-valued parameter.
                // GetSqlWithCardinality supplies the SQL fragment that is joined as TT.
                long[] moPoEIds = moPoIds.Distinct().ToArray();
                var sqlParams = StringUtils.GetSqlWithCardinality(moPoEIds.Length, "@poEIds", 1, true);
                param.Add(new SqlParam("@poEIds", KDDbType.udt_inttable, moPoEIds));

                // On production-order rows, FPOENTRYID holds the entry id and FPPBOMID is 0. The
                // second query returns the opposite, so each result row can be told apart by which
                // id is positive.
                query.AppendFormat(" \r\nSELECT T0.FPRDORGID AS FSUPPLYORGID, T1.FWORKSHOPID AS FWORKSHOPID, T1.FENTRYID AS FPOENTRYID, 0 AS FPPBOMID  \r\nFROM T_PRD_MO T0 \r\nINNER JOIN T_PRD_MOENTRY T1 ON T1.FID=T0.FID \r\nINNER JOIN {0} TT ON TT.FID=T1.FENTRYID ", sqlParams).AppendLine();
            }
            if (!ListUtils.IsEmpty(ppPoIds))
            {
                // The two selects are combined with UNION ALL only when both id lists are present.
                // Their four columns are in the same order, as UNION ALL requires.
                if (query.Length > 0)
                {
                    query.AppendLine(" UNION ALL ");
                }
                long[] ppPoIdS = ppPoIds.Distinct().ToArray();
                var sqlParams = StringUtils.GetSqlWithCardinality(ppPoIdS.Length, "@ppIds", 1, true);
                param.Add(new SqlParam("@ppIds", KDDbType.udt_inttable, ppPoIdS));

                // A production BOM is tied to its production order through T_PRD_PPBOM.FMOENTRYID.
                // Supply organisation and workshop therefore come from the production order line
                // the BOM belongs to.
                query.AppendFormat(" \r\nSELECT T0.FPRDORGID AS FSUPPLYORGID, T1.FWORKSHOPID AS FWORKSHOPID, 0 AS FPOENTRYID, T00.FID AS FPPBOMID  \r\nFROM T_PRD_MO T0 \r\nINNER JOIN T_PRD_MOENTRY T1 ON T1.FID=T0.FID \r\nINNER JOIN T_PRD_PPBOM T00 ON T00.FMOENTRYID=T1.FENTRYID \r\nINNER JOIN {0} TT ON TT.FID=T00.FID ", sqlParams);
            }
            var resultTable =
                AppServiceContext.DBService.ExecuteDynamicObject(ctx, query.ToString(), paramList: param.ToArray());

            Dictionary<long, System.Tuple<long, long>> moPoEIdCache = new Dictionary<long, System.Tuple<long, long>> { };
            Dictionary<long, System.Tuple<long, long>> ppPoIdCache = new Dictionary<long, System.Tuple<long, long>> { };
            // If several result rows share an id, the last one read wins.
            foreach (DynamicObject rt in resultTable)
            {
                var poEntryId = rt.GetDynamicValue<long>("FPOENTRYID");
                var ppBomId = rt.GetDynamicValue<long>("FPPBOMID");
                var sOrgId = rt.GetDynamicValue<long>("FSUPPLYORGID");
                var wsId = rt.GetDynamicValue<long>("FWORKSHOPID");
                System.Tuple<long, long> orgWorkShop = new System.Tuple<long, long>(sOrgId, wsId);
                if (poEntryId > 0)
                {
                    moPoEIdCache[poEntryId] = orgWorkShop;
                }
                else if (ppBomId > 0)
                {
                    ppPoIdCache[ppBomId] = orgWorkShop;
                }
            }

            // The same parsing rules as in the first loop are used, so a row is updated only if
            // its id was queried and a result came back for it.
            foreach (var odEntry in gdOption.OdEntrys)
            {
                var demType = odEntry.GetDynamicValue<string>("ObjectTypeId_Id");
                if (StringUtils.EqualsIgnoreCase(demType, "PRD_MO"))
                {
                    // BillEId 生产订单中的“订单行”字段值对应的：供应链/生产订单/订单明细，FENTRYID的值
                    var dEntryId = odEntry.GetDynamicValue<string>("BillEId");
                    long moPoEId = 0;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dEntryId) && long.TryParse(dEntryId, out moPoEId) && moPoEId > 0
                        && moPoEIdCache.TryGetValue(moPoEId, out System.Tuple<long, long> orgWorkShop))
                    {
                        odEntry["SupplyOrgId_Id"] = orgWorkShop.Item1;
                        odEntry["WorkShopId_Id"] = orgWorkShop.Item2;
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(demType, "PRD_PPBOM"))
                {
                    // BillId 生产用料清单的FID
                    var dId = odEntry.GetDynamicValue<string>("BillId");
                    long ppPoId = 0;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dId) && long.TryParse(dId, out ppPoId) && ppPoId > 0
                        && ppPoIdCache.TryGetValue(ppPoId, out System.Tuple<long, long> orgWorkShop))
                    {
                        odEntry["SupplyOrgId_Id"] = orgWorkShop.Item1;
                        odEntry["WorkShopId_Id"] = orgWorkShop.Item2;
                    }
                }
            }
        }

        /// <summary>
        /// 根据计划订单更新订单行供应组织、生产车间
        /// </summary>
        public void UpdateOrgWsByPo(Context ctx, GetDataOption gdOption, string plnFormId)
        {
            // The same update is applied to planning-order rows, keyed by the header id, with the
            // form id deciding which table is read.
            List<long> poIds = new List<long>();
            foreach (var odEntry in gdOption.OdEntrys)
            {
                var demType = odEntry.GetDynamicValue<string>("ObjectTypeId_Id");
                if (StringUtils.EqualsIgnoreCase(demType, plnFormId))
                {
                    var key = odEntry.GetDynamicValue<string>("BillId");
                    long poId = 0;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key) && long.TryParse(key, out poId) && poId > 0)
                    {
                        poIds.Add(poId);
                    }
                }
            }
            if (ListUtils.IsEmpty(poIds))
            {
                return;
            }

            // PLN_PLANORDER reads T_PLN_PLANORDER; any other form id reads T_SIM_PLANORDER.
            string poForm = StringUtils.EqualsIgnoreCase(plnFormId, "PLN_PLANORDER") ? "T_PLN_PLANORDER" : "T_SIM_PLANORDER";
            StringBuilder query = new StringBuilder();
            List<SqlParam> param = new List<SqlParam>();
            long[] poIdS = poIds.Distinct().ToArray();
            var sqlParams = StringUtils.GetSqlWithCardinality(poIdS.Length, "@poIds", 1, true);
            param.Add(new SqlParam("@poIds", KDDbType.udt_inttable, poIdS));

            // The planning order's FPRDDEPTID is returned under the workshop alias and written
            // into WorkShopId_Id.
            query.AppendFormat(" \r\nSELECT T0.FSUPPLYORGID AS FSUPPLYORGID, T0.FPRDDEPTID AS FWORKSHOPID, T0.FID AS FPOID \r\nFROM {0} T0 \r\nINNER JOIN {1} TT ON TT.FID=T0.FID ", poForm, sqlParams).AppendLine();
            var resultTable =
                AppServiceContext.DBService.ExecuteDynamicObject(ctx, query.ToString(), paramList: param.ToArray());

            Dictionary<long, System.Tuple<long, long>> poIdCache = new Dictionary<long, System.Tuple<long, long>> { };
            foreach (DynamicObject rt in resultTable)
            {
                var poId = rt.GetDynamicValue<long>("FPOID");
                var sOrgId = rt.GetDynamicValue<long>("FSUPPLYORGID");
                var wsId = rt.GetDynamicValue<long>("FWORKSHOPID");
                System.Tuple<long, long> orgWorkShop = new System.Tuple<long, long>(sOrgId, wsId);
                poIdCache[poId] = orgWorkShop;
            }

            foreach (var odEntry in gdOption.OdEntrys)
            {
                var demType = odEntry.GetDynamicValue<string>("ObjectTypeId_Id");
                if (StringUtils.EqualsIgnoreCase(demType, plnFormId))
                {
                    var key = odEntry.GetDynamicValue<string>("BillId");
                    long poId = 0;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key) && long.TryParse(key, out poId) && poId > 0
                        && poIdCache.TryGetValue(poId, out System.Tuple<long, long> orgWorkShop))
                    {
                        odEntry["SupplyOrgId_Id"] = orgWorkShop.Item1;
                        odEntry["WorkShopId_Id"] = orgWorkShop.Item2;
                    }
                }
            }
        }

        /// <summary>
        /// 根据物料、自身倒排工期、提前期计算来源于需求的拉动生成的行 = 来源需求行的计划完工日期 - 当前节点物料提前期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="childEntry"></param>
        /// <param name="currDate"></param>
        /// <param name="parentFinishDate"></param>
        private void CalcPlanStartDate(Context ctx, DynamicObject childEntry, DateTime currDate, DateTime? parentFinishDate = null)
        {
            // Without a loaded material object there is no lead time and no calendar fallback, so
            // the row keeps its dates unchanged.
            var material = childEntry.GetDynamicValue<DynamicObject>("MaterialId");
            if (ObjectUtils.IsNullOrEmpty(material))
            {
                return;
            }

            // 父节点 完工日期 -> 当前节点 计划完工日期
            DateTime planFinishDate = childEntry.GetDynamicValue<DateTime>("PlanFinishDate");
            // Finish dates that are empty or outside the system date range are not scheduled.
            if (ObjectUtils.IsNullOrEmpty(planFinishDate)
                || planFinishDate > KDTimeZone.MaxSystemDateTime || planFinishDate < KDTimeZone.MinSystemDateTime)
            {
                return;
            }

            // The calendar is searched in order: the row's workshop (department layer), then the
            // row's supply organisation, then the material's use organisation. The use
            // organisation is skipped when it equals the supply organisation, since that one was
            // already tried.
            long workCalendarId = 0;
            // 单据行 生产车间 -> 工作中心所在工作日历
            long rWsOrgId = childEntry.GetDynamicValue<long>("WorkShopId_Id", 0);
            if (rWsOrgId > 0)
            {
                workCalendarId = MFGCalendarHelperUtil.GetWorkCalId(ctx, rWsOrgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdDepart);
            }

            // 单据行 供应组织 -> 指定的工作日历
            long rSupplyOrgId = childEntry.GetDynamicValue<long>("SupplyOrgId_Id", 0);
            if (workCalendarId == 0 && rSupplyOrgId > 0)
            {
                workCalendarId = MFGCalendarHelperUtil.GetWorkCalId(ctx, rSupplyOrgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
            }

            // 物料的 使用组织 -> 指定的工作日历
            long useOrgId = material.GetDynamicValue<long>("UseOrgId_Id", 0);
            if (workCalendarId == 0 && useOrgId > 0 && useOrgId != rSupplyOrgId)
            {
                workCalendarId = MFGCalendarHelperUtil.GetWorkCalId(ctx, useOrgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
            }

            // If no calendar is found, neither date is changed.
            if (workCalendarId == 0) { return; }

            decimal offSetTime = childEntry.GetDynamicValue<long>("OffSetTime", 0); // 需求时间偏移量：同需求计划订单行的偏移量
            if (offSetTime != 0)
            {
                var offSetTimeType = childEntry.GetDynamicValue<string>("OffSetTimeType");
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(offSetTimeType))
                {
                    offSetTimeType = "1"; // 天
                }

                // 换算成天
                offSetTime = offSetTime / offSetTimeType.ToEnumValue(1);

                #region 计算计划完工日期-供应链计划订单
                // The (long) cast truncates, so an offset of 2.5 shifts by 2 on the working
                // calendar.
                var finishDate = MFGCalendarHelperUtil.GetWorkDate(
                    ctx, planFinishDate, (long)offSetTime, workCalendarId, currDate, false);
                if (!ObjectUtils.IsNullOrEmpty(finishDate))
                {
                    // The finish date is raised to today first and then capped at the parent's
                    // finish date, so the parent cap wins when the parent finishes before today.
                    if (finishDate < currDate)
                    {// 受当前日期影响可倒排的最小完成日期
                        finishDate = currDate;
                    }
                    if (parentFinishDate != null && finishDate > parentFinishDate)
                    {
                        finishDate = parentFinishDate;
                    }
                    planFinishDate = finishDate.Value;
                    childEntry["PlanFinishDate"] = planFinishDate;
                }
                #endregion
            }

            // Lead times come from the first MaterialPlan row of the material.
            DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan").First();
            decimal checkLeadTime = materialPlan.GetDynamicValue<decimal>("CheckLeadTime", 0); // 检验提前期
            int checkLeadTimeTpe = materialPlan.GetDynamicValue<string>("CheckLeadTimeType").ToEnumValue(1); // 检验提前期单位
            var ckLeadTime = checkLeadTime / checkLeadTimeTpe; // 转换为单位：天
            decimal varLeadTimeLotSize = materialPlan.GetDynamicValue<decimal>("VarLeadTimeLotSize", 0); // 可变提前期批量
            // A lot size of 0 is treated as 1 so that the variable lead-time division below never
            // divides by zero.
            var varLtQty = varLeadTimeLotSize == 0 ? 1 : varLeadTimeLotSize; // 转换为单位：件
            decimal varLeadTime = materialPlan.GetDynamicValue<decimal>("VarLeadTime", 0); // 可变提前期
            int varLeadTimeType = materialPlan.GetDynamicValue<string>("VarLeadTimeType").ToEnumValue(1); // 可变提前期单位
            var varLtDay = varLeadTime / varLeadTimeType; // 转换为单位：天
            decimal fixLeadTime = materialPlan.GetDynamicValue<decimal>("FixLeadTime", 0); // 固定提前期
            int fixLeadTimeType = materialPlan.GetDynamicValue<string>("FixLeadTimeType").ToEnumValue(1); // 固定提前期单位
            var fLtDay = fixLeadTime / fixLeadTimeType; // 转换为单位：天
            decimal sumSupplyQty = childEntry.GetDynamicValue<decimal>("SumSupply_Qty", 0); // 当前计划订单行 - 所有需求对应的供给数量之和

            #region 计算计划开工日期-供应链计划订单
            // Lead days are the fixed lead time, plus the variable lead time per lot applied to
            // the total supply quantity, plus the check lead time, rounded up. For example, 2 +
            // 100 × 1 / 50 + 0.5 = 4.5, which becomes 5 days.
            long leadDays = decimal.ToInt64(Math.Ceiling(fLtDay + sumSupplyQty * varLtDay / varLtQty + ckLeadTime));
            // 按工作日历倒排 计算开工日期
            var startDate = MFGCalendarHelperUtil.GetWorkDate(ctx, planFinishDate, -leadDays, workCalendarId, currDate, true);
            // A missing start date, or one before today, is set to today, so the start can never
            // fall before the current date.
            if (ObjectUtils.IsNullOrEmpty(startDate) || startDate < currDate)
            {// 受当前日期影响可倒排的最小开工日期
                startDate = currDate;
            }
            childEntry["PlanStartDate"] = startDate;
            #endregion
        }
        #endregion
    }
}
