/*
 * Builds preview entries for the reserve data analysis by checking grouped reservation data held
 * on a ReserveDataAnalysisOption and appending header/detail pairs to its RDAResuls list.
 * OnExecute runs the supply-side pass over RLEDatas first and then the demand-side pass over
 * RLDatas, so supply-side results come before demand-side ones in RDAResuls. Each pass groups rows
 * by form, inter id and entry id and compares the group's business quantity with its summed
 * allocated quantity. Flagged groups go to a builder that creates an FEntity header with FDetail
 * rows. The builders fill the other side's fields from the RLDataIdGroups and RLEDataIdGroups
 * lookups, which this class only reads.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.LogicUnit
{
    /// <summary>
    /// 计算子服务类：预留预定明细构建
    /// </summary>
    public class BuildEntryLogicUnit
    {
        /// <summary>
        /// 预留预定明细构建
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rdaOption"></param>
        /// <param name="option"></param>
        public void OnExecute(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // .基于预留关系表构建预览明细
            EntryRLEEntrys(ctx, rdaOption, option);

            // .基于预约关系表构建预览明细
            EntryRLEntrys(ctx, rdaOption, option);
        }

        /// <summary>
        /// 基于预留关系表构建预览明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rdaOption"></param>
        /// <param name="option"></param>
        private void EntryRLEEntrys(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // .校验
            if (ListUtils.IsEmpty(rdaOption.RLEDatas))
                return;

            // .需要更新核对状态信息
            var ckRLEIds = new List<long>();

            // .单据类型集合
            var hsFormIds = new HashSet<string>(rdaOption.SFFMaps.Select(s => s.FormId));

            // .单据类型分组循环
            var rleDataGroups = rdaOption.RLEDatas.Where(w => hsFormIds.Contains(w.GetDynamicValue<string>("FSUPPLYFORMID", null)))
                .GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FSUPPLYFORMID", null), g.GetDynamicValue<string>("FSUPPLYINTERID", null), Convert.ToString(g["FSUPPLYENTRYID"]).Trim())).ToList();
            // Each group is one supply document line, keyed as supply form id|supply inter
            // id|trimmed supply entry id, and only rows whose supply form appears in SFFMaps take
            // part. A group yields either one whole-group preview entry (status B or a shortage)
            // or, when neither applies, one single-row entry per allocation row whose linked
            // reservation has neither a demand form nor a source form.
            foreach (var group in rleDataGroups)
            {
                // Status and business quantity are read from the first row only, so all rows of a
                // group are expected to carry the same FExpType and FBaseBusinessQty.
                var obj = group.First();
                string expType = obj.GetDynamicValue<string>("FExpType", null);
                var dReserveRelQty = obj.GetDynamicValue<decimal>("FBaseBusinessQty", default(decimal));
                // Total allocated quantity of the whole group; for example, rows with FBASEQTY 6
                // and 7 give 13.
                var hsReserveQty = group.Sum(s => s.GetDynamicValue<decimal>("FBASEQTY", default(decimal)));
                string expInfo = string.Empty;
                // A status of B from the data takes precedence over the quantity check and keeps
                // its type.
                if (expType == "B")
                    expInfo = ResManager.LoadKDString("单据不存在或状态不符", "0151515153517000020897", SubSystemType.MFG);
                else if (dReserveRelQty < hsReserveQty)
                {
                    // .预留预定数量大于预留关系表数量
                    expType = "A";
                    // Example: a business quantity of 10 against an allocated total of 13 sets
                    // type A with this message; equal quantities such as 13 and 13 fall through to
                    // the per-row check instead.
                    expInfo = ResManager.LoadKDString("供应数量小于被预留数量", "0151515153522000022385", SubSystemType.MFG);
                }
                else
                {
                    // .遍历工作台关系数据行，判断是否存在需求单和需求行信息
                    foreach (var item in group)
                    {
                        // The allocation row's FID is the key into RLDataIdGroups, which maps it
                        // to its reservation row; allocation rows with no match produce nothing
                        // here.
                        var demandEntryId = item.GetDynamicValue<long>("FID", 0L);
                        DynamicObject rleInfo;
                        if (rdaOption.RLDataIdGroups.TryGetValue(demandEntryId, out rleInfo))
                        {
                            var demandFormId = rleInfo.GetDynamicValue<string>("FDEMANDFORMID", null);
                            var srcFormId = rleInfo.GetDynamicValue<string>("FSRCFORMID", null);
                            // Blank demand and source form ids mean the reservation has no demand
                            // side; only such rows get an entry, and the other rows of the group
                            // produce nothing in this branch.
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandFormId) &&
                                ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormId))
                            {
                                // .遍历子行构建预留预定的预览明细数据
                                string curType = "A";
                                // The reserved figure is the whole group's total, not this row's
                                // FBASEQTY, so every single-row entry from one group shows the
                                // same header ReserveQty while its detail row carries the row's
                                // own quantity.
                                decimal curHsValue = group.Sum(s => s.GetDynamicValue<decimal>("FBASEQTY", default(decimal)));
                                string curInfo = ResManager.LoadKDString("无需求的供应数据", "0151515153522000028911", SubSystemType.MFG);
                                var curInfoTuple = new Tuple<string, string, decimal, decimal>(curType, curInfo, dReserveRelQty, curHsValue);
                                // Wrapping the item in a one-element list makes the builder emit a
                                // header with exactly one detail row.
                                this.AddExpEntryByRle(ctx, rdaOption, new List<DynamicObject> { item }, curInfoTuple);
                            }
                        }
                    }
                }

                // .将预留关系有数据，但是预留预定无数据的行，进行标记
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(expInfo))
                {
                    // Inside a flagged group, a zero business quantity with a nonzero allocated
                    // total adds every row's FENTRYID to ckRLEIds.
                    if (dReserveRelQty == 0 && hsReserveQty != 0)
                    {
                        // .预留预定业务数量=0；预留分配数量>0
                        ckRLEIds.AddRange(group.Select(s => s.GetDynamicValue<long>("FENTRYID", 0L)));
                    }
                    // .构建一行预览明细数据
                    var expInfoTuple = new Tuple<string, string, decimal, decimal>(expType, expInfo, dReserveRelQty, hsReserveQty);
                    // Reached only for status B or a shortage, since the per-row branch leaves
                    // expInfo empty; the whole group becomes one header with one detail row per
                    // allocation row.
                    this.AddExpEntryByRle(ctx, rdaOption, group.ToList(), expInfoTuple);
                }
            }
        }

        /// <summary>
        /// 基于预约关系表构建预览明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rdaOption"></param>
        /// <param name="option"></param>
        private void EntryRLEntrys(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // .校验
            if (ListUtils.IsEmpty(rdaOption.RLDatas))
                return;

            // .需要更新核对状态信息
            var ckRLEIds = new List<long>();

            // .单据类型集合
            var hsFormIds = new HashSet<string>(rdaOption.DFFMaps.Select(s => s.FormId));

            // .单据类型分组循环
            var rleDataGroups = rdaOption.RLDatas.Where(w => hsFormIds.Contains(w.GetDynamicValue<string>("FDEMANDFORMID", null)))
                .GroupBy(g => string.Format("{0}|{1}|{2}", g.GetDynamicValue<string>("FDEMANDFORMID", null), g.GetDynamicValue<string>("FDEMANDINTERID", null), Convert.ToString(g["FDEMANDENTRYID"]).Trim())).ToList();
            // Each group is one demand document line, keyed as demand form id|demand inter
            // id|trimmed demand entry id and limited to forms listed in DFFMaps. Unlike the supply
            // pass there is no per-row fallback, so a group is either flagged as a whole or
            // produces nothing.
            foreach (var group in rleDataGroups)
            {
                // As in the supply pass, status and business quantity come from the first row of
                // the group.
                var obj = group.First();
                string expType = obj.GetDynamicValue<string>("FExpType", null);
                var dBusinessQty = obj.GetDynamicValue<decimal>("FBaseBusinessQty", default(decimal));
                // .预留关系表的业务数量若为负数，因此需要对预留预定预览的分配数量取绝对值
                if (dBusinessQty < 0)
                    dBusinessQty = Math.Abs(dBusinessQty);

                // The allocated total is not read from the reservation rows themselves; it is
                // summed from all allocation rows found in RLEDataIdGroups under each reservation
                // row's FID, so a group without allocations totals 0.
                var hsReserveQty = default(decimal);
                foreach (var rleRL in group)
                {
                    // Each reservation row's FID keys its group of allocation rows.
                    var rlId = rleRL.GetDynamicValue<long>("FID", 0L);
                    IGrouping<long, DynamicObject> rleGroups;
                    if (rdaOption.RLEDataIdGroups.TryGetValue(rlId, out rleGroups))
                    {
                        // .获取预留分配数量
                        foreach (var item in rleGroups)
                        {
                            var iReserveQty = item.GetDynamicValue<decimal>("FBASEQTY", default(decimal));
                            // Example: a business quantity of -5, taken as 5, with allocations of
                            // 3 and 4 gives a total of 7, which exceeds 5 and flags the group as
                            // type A.
                            hsReserveQty += iReserveQty;
                        }
                    }
                }

                string expInfo = string.Empty;
                // Status B from the data wins over the quantity comparison; otherwise only
                // over-allocation flags the group, and a fully or partly allocated demand line
                // produces no entry.
                if (expType == "B")
                    expInfo = ResManager.LoadKDString("单据不存在或状态不符", "0151515153517000020897", SubSystemType.MFG);
                else if (dBusinessQty < hsReserveQty)
                {
                    // .预留预定数量大于预留关系表数量
                    expType = "A";
                    expInfo = ResManager.LoadKDString("需求数量小于预留数量", "0151515153517000017990", SubSystemType.MFG);
                }

                // .将预留关系有数据，但是预留预定无数据的行，进行标记
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(expInfo))
                {
                    // Here the collected ids are the reservation rows' FID values, not FENTRYID as
                    // in the supply pass.
                    if (dBusinessQty == 0 && hsReserveQty != 0)
                    {
                        // .预约业务数量=0；预留分配数量>0
                        ckRLEIds.AddRange(group.Select(s => s.GetDynamicValue<long>("FID", 0L)));
                    }

                    // .构建一行预览明细数据
                    var expInfoTuple = new Tuple<string, string, decimal, decimal>(expType, expInfo, dBusinessQty, hsReserveQty);
                    // The demand-side builder expands each reservation row into its allocation
                    // rows, so one header may carry more detail rows than the group has rows.
                    this.AddExpEntryByRl(ctx, rdaOption, group.ToList(), expInfoTuple);
                }
            }
        }

        /// <summary>
        /// 基于预留分配表来构建预览明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rdaOption"></param>
        /// <param name="infos"></param>
        /// <param name="expInfo"></param>
        private void AddExpEntryByRle(Context ctx, ReserveDataAnalysisOption rdaOption, IEnumerable<DynamicObject> infos, Tuple<string, string, decimal, decimal> expInfo)
        {
            // Callers pass either a whole group or a one-element list; an empty sequence adds
            // nothing to RDAResuls.
            if (ListUtils.IsEmpty(infos))
                return;

            // .明细数据集合
            var rdaMetaData = AppServiceContext.MetadataService.Load(ctx, "PLN_ReserveDataAnalysis", true) as FormMetadata;
            // The form metadata is loaded on every call, once per preview header; FEntity supplies
            // the header type and FDetail the detail-row type.
            var masterEntity = rdaMetaData.BusinessInfo.GetEntity("FEntity");
            var detailEntity = rdaMetaData.BusinessInfo.GetEntity("FDetail");
            // Header identity fields come from the first row only; rows of one group share the
            // supply form, inter id and entry id of the grouping key.
            var rleInfo = infos.First();
            var headInfo = new DynamicObject(masterEntity.DynamicObjectType);
            // S marks a header built from supply-side allocation data, as opposed to D in
            // AddExpEntryByRl.
            headInfo["DSType"] = "S";
            headInfo["ExpType"] = expInfo.Item1;
            headInfo["ExpMsg"] = expInfo.Item2;
            // Item1 and Item2 of the tuple are the status and message, Item3 and Item4 the
            // business quantity and allocated quantity computed by the caller.
            headInfo["BusinessQty"] = expInfo.Item3;
            headInfo["ReserveQty"] = expInfo.Item4;
            headInfo["ReserveLinkId"] = rleInfo.GetDynamicValue<long>("FID", 0L);
            headInfo["ReserveLinkEntryId"] = rleInfo.GetDynamicValue<long>("FENTRYID", 0L);
            headInfo["FormId_Id"] = rleInfo.GetDynamicValue<string>("FSUPPLYFORMID", null);
            headInfo["BillNo"] = rleInfo.GetDynamicValue<string>("FSUPPLYBILLNO", null);
            headInfo["MaterialId_Id"] = rleInfo.GetDynamicValue<long>("FMATERIALID", 0L);
            headInfo["BaseUnitId_Id"] = rleInfo.GetDynamicValue<long>("FBASEUNITID", 0L);
            headInfo["SupplyEntityKey"] = rleInfo.GetDynamicValue<string>("FSUPPLYENTITYKEY", null);
            var BillSeq = rleInfo.GetDynamicValue<string>("FBillSeq", null);
            // Sequence and entry id are written only when non-blank and not the string 0, leaving
            // the field at its default otherwise; the same rule recurs for every bill sequence and
            // entry id below.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillSeq) && !BillSeq.Equals("0"))
                headInfo["BillSeq"] = BillSeq;
            headInfo["BillId"] = rleInfo.GetDynamicValue<string>("FSUPPLYINTERID", null).Trim();
            var BillEId = rleInfo.GetDynamicValue<string>("FSUPPLYENTRYID", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillEId) && !BillEId.Equals("0"))
                headInfo["BillEId"] = BillEId;
            // Detail rows are added to the header's own Detail collection, and that same
            // collection is stored next to the header in the result tuple.
            var entrys = headInfo.GetDynamicValue<DynamicObjectCollection>("Detail", null);

            foreach (var item in infos)
            {
                // The row's FID is the key used to find its reservation row for the demand-side
                // fields.
                var rlId = item.GetDynamicValue<long>("FID", 0L);

                // .算法单据明细
                var entryRow = new DynamicObject(detailEntity.DynamicObjectType);
                entryRow["DSType"] = "S";
                // Every detail row repeats the header's business quantity, while ReserveQty is
                // this row's own allocated quantity.
                entryRow["BusinessQty"] = expInfo.Item3;
                entryRow["ReserveQty"] = item.GetDynamicValue<decimal>("FBASEQTY", default(decimal));
                entryRow["ReserveLinkId"] = item.GetDynamicValue<long>("FID", 0L);
                entryRow["ReserveLinkEntryId"] = item.GetDynamicValue<long>("FENTRYID", 0L);
                // .物料单位
                entryRow["MaterialId_Id"] = item.GetDynamicValue<long>("FMATERIALID", 0L);
                entryRow["BaseUnitId_Id"] = item.GetDynamicValue<long>("FBASEUNITID", 0L);
                // .供方单据
                entryRow["SFormId_Id"] = item.GetDynamicValue<string>("FSUPPLYFORMID", null);
                entryRow["SBillNo"] = item.GetDynamicValue<string>("FSUPPLYBILLNO", null);
                var SBillSeq = item.GetDynamicValue<string>("FBillSeq", null);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(SBillSeq) && !SBillSeq.Equals("0"))
                    entryRow["SBillSeq"] = SBillSeq;
                entryRow["SBillId"] = item.GetDynamicValue<string>("FSUPPLYINTERID", null).Trim();
                var SBillEId = item.GetDynamicValue<string>("FSUPPLYENTRYID", null);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(SBillEId) && !SBillEId.Equals("0"))
                    entryRow["SBillEId"] = SBillEId;
                // .需求单据
                DynamicObject demandObj;
                // When no reservation row matches, the demand, parent and source fields stay unset
                // and the row shows supply data only.
                if (rdaOption.RLDataIdGroups.TryGetValue(rlId, out demandObj))
                {
                    entryRow["DFormId_Id"] = demandObj.GetDynamicValue<string>("FDEMANDFORMID", null);
                    entryRow["DBillNo"] = demandObj.GetDynamicValue<string>("FDEMANDBILLNO", null);
                    var DBillSeq = demandObj.GetDynamicValue<string>("FBillSeq", null);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DBillSeq) && !DBillSeq.Equals("0"))
                        entryRow["DBillSeq"] = DBillSeq;
                    entryRow["DBillId"] = demandObj.GetDynamicValue<string>("FDEMANDINTERID", null);
                    var DBillEId = demandObj.GetDynamicValue<string>("FDEMANDENTRYID", null);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DBillEId) && !DBillEId.Equals("0"))
                        entryRow["DBillEId"] = DBillEId;
                    entryRow["ParentFormId_Id"] = demandObj.GetDynamicValue<string>("FPARENTFORMID", null);
                    entryRow["ParentBillNo"] = demandObj.GetDynamicValue<string>("FPARENTBILLNO", null);
                    entryRow["ParentInterId"] = demandObj.GetDynamicValue<string>("FPARENTINTERID", null);
                    entryRow["ParentEntryId"] = demandObj.GetDynamicValue<string>("FPARENTENTRYID", null);
                    entryRow["SrcFormId_Id"] = demandObj.GetDynamicValue<string>("FSRCFORMID", null);
                    entryRow["SrcBillNo"] = demandObj.GetDynamicValue<string>("FSRCBILLNO", null);
                    entryRow["SrcInterId"] = demandObj.GetDynamicValue<string>("FSRCINTERID", null);
                    entryRow["SrcEntryId"] = demandObj.GetDynamicValue<string>("FSRCENTRYID", null);
                    entryRow["ReserveType"] = demandObj.GetDynamicValue<string>("FRESERVETYPE", null);
                }

                entrys.Add(entryRow);
            }

            // .构建结果数据
            rdaOption.RDAResuls.Add(new Tuple<DynamicObject, DynamicObjectCollection>(headInfo, entrys));
        }

        /// <summary>
        /// 基于预约关系表来构建预览明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rdaOption"></param>
        /// <param name="infos"></param>
        /// <param name="expInfo"></param>
        private void AddExpEntryByRl(Context ctx, ReserveDataAnalysisOption rdaOption, IEnumerable<DynamicObject> infos, Tuple<string, string, decimal, decimal> expInfo)
        {
            // Called with a whole demand-side group; an empty sequence adds nothing to RDAResuls.
            if (ListUtils.IsEmpty(infos))
                return;

            // .明细数据集合
            var rdaMetaData = AppServiceContext.MetadataService.Load(ctx, "PLN_ReserveDataAnalysis", true) as FormMetadata;
            var masterEntity = rdaMetaData.BusinessInfo.GetEntity("FEntity");
            var detailEntity = rdaMetaData.BusinessInfo.GetEntity("FDetail");
            var rleInfo = infos.First();
            var headInfo = new DynamicObject(masterEntity.DynamicObjectType);
            // D marks a header built from reservation-side data.
            headInfo["DSType"] = "D";
            headInfo["ExpType"] = expInfo.Item1;
            headInfo["ExpMsg"] = expInfo.Item2;
            headInfo["BusinessQty"] = expInfo.Item3;
            headInfo["ReserveQty"] = expInfo.Item4;
            headInfo["ReserveLinkId"] = rleInfo.GetDynamicValue<long>("FID", 0L);
            headInfo["ReserveLinkEntryId"] = 0; // .预约关系没有该信息
            headInfo["FormId_Id"] = rleInfo.GetDynamicValue<string>("FDEMANDFORMID", null);
            headInfo["BillNo"] = rleInfo.GetDynamicValue<string>("FDEMANDBILLNO", null);
            headInfo["MaterialId_Id"] = rleInfo.GetDynamicValue<long>("FMATERIALID", 0L);
            // The unit comes from the demand base unit field, not the FBASEUNITID used on the
            // supply side.
            headInfo["BaseUnitId_Id"] = rleInfo.GetDynamicValue<long>("FBASEDEMANDUNITID", 0L);
            headInfo["SupplyEntityKey"] = string.Empty; // .预约关系没有该信息
            var BillSeq = rleInfo.GetDynamicValue<string>("FBillSeq", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillSeq) && !BillSeq.Equals("0"))
                headInfo["BillSeq"] = BillSeq;
            headInfo["BillId"] = rleInfo.GetDynamicValue<string>("FDEMANDINTERID", null).Trim();
            var BillEId = rleInfo.GetDynamicValue<string>("FDEMANDENTRYID", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillEId) && !BillEId.Equals("0"))
                headInfo["BillEId"] = BillEId;
            var entrys = headInfo.GetDynamicValue<DynamicObjectCollection>("Detail", null);

            foreach (var item in infos)
            {
                // Each reservation row expands into one detail row per allocation found under its
                // FID in RLEDataIdGroups; without allocations the row itself is the single pass,
                // giving exactly one detail row. Example: allocations of 3 and 4 yield two detail
                // rows with ReserveQty 3 and 4.
                var rlId = item.GetDynamicValue<long>("FID", 0L);
                // The default one-element list only drives a single loop pass; because
                // hasAllocations stays false, nothing is read from subItem in that case.
                List<DynamicObject> rleGroup = new List<DynamicObject>() { item };
                bool hasAllocations = false;
                IGrouping<long, DynamicObject> rleGroups;
                if (rdaOption.RLEDataIdGroups.TryGetValue(rlId, out rleGroups))
                {
                    // .有预留分配数据
                    rleGroup = rleGroups.ToList();
                    hasAllocations = true;
                }

                foreach (var subItem in rleGroup)
                {
                    // .算法单据明细
                    var entryRow = new DynamicObject(detailEntity.DynamicObjectType);
                    entryRow["DSType"] = "D";
                    entryRow["BusinessQty"] = expInfo.Item3;
                    // Starts as the reservation's demand quantity and is replaced by the
                    // allocation's FBASEQTY further down when allocations exist.
                    entryRow["ReserveQty"] = item.GetDynamicValue<decimal>("FBASEDEMANDQTY", default(decimal));
                    entryRow["ReserveLinkId"] = item.GetDynamicValue<long>("FID", 0L);
                    // .物料单位
                    entryRow["MaterialId_Id"] = item.GetDynamicValue<long>("FMATERIALID", 0L);
                    entryRow["BaseUnitId_Id"] = item.GetDynamicValue<long>("FBASEDEMANDUNITID", 0L);
                    // .当前的需求单据
                    entryRow["DFormId_Id"] = item.GetDynamicValue<string>("FDEMANDFORMID", null);
                    entryRow["DBillNo"] = item.GetDynamicValue<string>("FDEMANDBILLNO", null);
                    var DBillSeq = item.GetDynamicValue<string>("FBillSeq", null);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DBillSeq) && !DBillSeq.Equals("0"))
                        entryRow["DBillSeq"] = DBillSeq;
                    entryRow["DBillId"] = item.GetDynamicValue<string>("FDEMANDINTERID", null).Trim();
                    var DBillEId = item.GetDynamicValue<string>("FDEMANDENTRYID", null);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DBillEId) && !DBillEId.Equals("0"))
                        entryRow["DBillEId"] = DBillEId;
                    entryRow["ParentFormId_Id"] = item.GetDynamicValue<string>("FPARENTFORMID", null);
                    entryRow["ParentBillNo"] = item.GetDynamicValue<string>("FPARENTBILLNO", null);
                    entryRow["ParentInterId"] = item.GetDynamicValue<string>("FPARENTINTERID", null);
                    entryRow["ParentEntryId"] = item.GetDynamicValue<string>("FPARENTENTRYID", null);
                    entryRow["SrcFormId_Id"] = item.GetDynamicValue<string>("FSRCFORMID", null);
                    entryRow["SrcBillNo"] = item.GetDynamicValue<string>("FSRCBILLNO", null);
                    entryRow["SrcInterId"] = item.GetDynamicValue<string>("FSRCINTERID", null);
                    entryRow["SrcEntryId"] = item.GetDynamicValue<string>("FSRCENTRYID", null);
                    entryRow["ReserveType"] = item.GetDynamicValue<string>("FRESERVETYPE", null);

                    // Supply fields and the allocation's entry id are filled only from real
                    // allocation rows; a reservation without allocations leaves them unset and
                    // keeps its demand quantity as ReserveQty.
                    if(hasAllocations)
                    {
                        // .供方单据
                        entryRow["ReserveLinkEntryId"] = subItem.GetDynamicValue<long>("FENTRYID", 0L);
                        entryRow["SFormId_Id"] = subItem.GetDynamicValue<string>("FSUPPLYFORMID", null);
                        entryRow["SBillNo"] = subItem.GetDynamicValue<string>("FSUPPLYBILLNO", null);
                        var SBillSeq = subItem.GetDynamicValue<string>("FBillSeq", null);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(SBillSeq) && !SBillSeq.Equals("0"))
                            entryRow["SBillSeq"] = SBillSeq;
                        entryRow["SBillId"] = subItem.GetDynamicValue<string>("FSUPPLYINTERID", null).Trim();
                        var SBillEId = subItem.GetDynamicValue<string>("FSUPPLYENTRYID", null);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(SBillEId) && !SBillEId.Equals("0"))
                            entryRow["SBillEId"] = SBillEId;
                        entryRow["ReserveQty"] = subItem.GetDynamicValue<decimal>("FBASEQTY", default(decimal));
                    }

                    entrys.Add(entryRow);
                }

            }

            // .构建结果数据
            rdaOption.RDAResuls.Add(new Tuple<DynamicObject, DynamicObjectCollection>(headInfo, entrys));
        }

    }
}
