/*
 * Loads and indexes the data behind a material supply-demand state query, and builds its detail
 * rows. The material scope in queryParam.MtrlMastIds is capped first and widened later from the
 * loaded rows, and both steps change that dictionary in place. GetReserve reads the reservation
 * links of the loaded demands and files them into the SourceDataContext dictionaries by demand key
 * and supply key; it keeps only links whose demand is already in KeyDemand. The other helpers
 * index rows by material, aux property, tracking number and BOM, then query per material master
 * whether BOM and aux properties affect planning. GroupMaterialAux combines these results into
 * planning groups, and AddDetailRow writes the report's detail rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.DynamicReport;

namespace IxbeNo.MFG.PLN.App.Core
{
    // The helpers GetMtrlSupplyDemandStateCore (SupplyDemandStateRptService.GetMtrlSupplyDemandState.cs) calls, written from
    // that caller and the pieces beside it: the reserve rows GetReserveDetail (.5.cs) reads, the detail fields .6.cs/.7.cs and
    // 057 SupplyDemandStateSummary read, the material scope keys of .9.cs (material id -> master id; the rows key by master id),
    // the inventory property 10003 test of MtrlDSDataSumCalc and the planning aux grouping of GroupAuxPropLogicUnit.
    public partial class SupplyDemandStateRptService
    {
        // 057 SupplyDemandStateFilter caps a material selection at 10000 with the same message.
        private const int MtrlLimitCount = 10000;

        /// <summary>
        /// Example: 12000 selected materials keeps the first 10000 in the dictionary's enumeration
        /// order. It adds one warning whose SuccessStatus is true, so the warning informs the
        /// caller but does not fail the query.
        /// </summary>
        private void CheckMtrlLimitCount(Context ctx, DemandSupplyStateQueryParam queryParam, IOperationResult operationResult)
        {
            // A null scope, or one at or under the cap, is left untouched and produces no message.
            if (queryParam.MtrlMastIds == null || queryParam.MtrlMastIds.Count <= MtrlLimitCount)
            {
                return;
            }
            // The scope is replaced by a new dictionary instead of being trimmed in place, so any
            // reference to the old instance still sees every entry.
            queryParam.MtrlMastIds = queryParam.MtrlMastIds.Take(MtrlLimitCount).ToDictionary(d => d.Key, d => d.Value);
            OperateResult warn = new OperateResult();
            warn.Name = "MFG_PLN_WLGXZTCX";
            warn.SuccessStatus = true;
            warn.Message = string.Format(ResManager.LoadKDString("查询物料数目大于{0}，将取前{0}物料！", "015098000021368", SubSystemType.MFG), MtrlLimitCount);
            operationResult.OperateResult.Add(warn);
        }

        /// <summary>
        /// Reservations of the loaded demands: Reserve (all rows, read by GetReserveDetail), DemAllReserve (per demand key),
        /// DemReserve and SupReserve (rows with a supply and a positive quantity, per demand key and per supply key) and
        /// DemSrcReserve (the link head of each demand, with its source bill).
        /// </summary>
        private void GetReserve(Context ctx, DemandSupplyStateQueryParam queryParam, SourceDataContext sourceDataContext, List<DynamicObject> demands)
        {
            if (ListUtils.IsEmpty(demands))
            {
                return;
            }
            // Demand ids are trimmed, de-duplicated and stripped of blanks. If none remain, the
            // method returns without querying the database.
            string[] demandIds = demands.Select(s => s.GetDynamicObjectItemValue<string>(ResultStandar.Id, null))
                .Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w)).Select(s => s.Trim()).Distinct().ToArray();
            if (demandIds.Length == 0)
            {
                return;
            }
            // Links are matched on FDEMANDINTERID alone, bound as one comma-split parameter. A row
            // of another form that shares an id can therefore come back, and the KeyDemand check
            // below drops it.
            string sql = @"SELECT T0.FDEMANDFORMID, T0.FDEMANDINTERID, T0.FDEMANDENTRYID, 
T0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID, T0.FSRCBILLNO, 0 AS FSRCSEQ, 
T1.FSUPPLYFORMID, T1.FSUPPLYINTERID, T1.FSUPPLYENTRYID, T1.FBASEQTY 
FROM T_PLN_RESERVELINK T0 
INNER JOIN T_PLN_RESERVELINKENTRY T1 ON T1.FID=T0.FID 
INNER JOIN TABLE(fn_StrSplit(@FDEMANDINTERID,',',2)) SP ON SP.FID=T0.FDEMANDINTERID ";
            SqlParam[] pars = new SqlParam[] { new SqlParam("@FDEMANDINTERID", KDDbType.udt_varchartable, demandIds) };
            DynamicObjectCollection rows = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, pars);
            if (ListUtils.IsEmpty(rows))
            {
                return;
            }
            foreach (DynamicObject row in rows)
            {
                string demandKey = BuildRowKey(row.GetDynamicObjectItemValue<string>("FDEMANDFORMID", null),
                    row.GetDynamicObjectItemValue<string>("FDEMANDINTERID", null), row.GetDynamicObjectItemValue<string>("FDEMANDENTRYID", null));
                // KeyDemand must be filled before this runs. A link whose form||id||entry key is
                // not a loaded demand is ignored completely.
                if (!sourceDataContext.KeyDemand.ContainsKey(demandKey))
                {
                    continue;
                }
                sourceDataContext.Reserve.Add(row);
                AddToList(sourceDataContext.DemAllReserve, demandKey, row);
                // The first link row read for a demand becomes its link head, and later rows never
                // replace it.
                if (!sourceDataContext.DemSrcReserve.ContainsKey(demandKey))
                {
                    sourceDataContext.DemSrcReserve.Add(demandKey, row);
                }
                string supplyFormId = row.GetDynamicObjectItemValue<string>("FSUPPLYFORMID", null);
                // A row with no supply form, or with a quantity of zero or less, stays in Reserve
                // and DemAllReserve. It is kept out of DemReserve and SupReserve, so only real
                // reserved supply counts per demand and per supply.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyFormId) || row.GetDynamicObjectItemValue<decimal>("FBASEQTY", 0M) <= 0)
                {
                    continue;
                }
                AddToList(sourceDataContext.DemReserve, demandKey, row);
                string supplyKey = BuildRowKey(supplyFormId, row.GetDynamicObjectItemValue<string>("FSUPPLYINTERID", null),
                    row.GetDynamicObjectItemValue<string>("FSUPPLYENTRYID", null));
                AddToList(sourceDataContext.SupReserve, supplyKey, row);
            }
            // Only link heads that name a source form are sent to the order supply-demand service.
            List<DynamicObject> srcLinks = sourceDataContext.DemSrcReserve.Values
                .Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicObjectItemValue<string>("FSRCFORMID", null))).ToList();
            if (srcLinks.Count == 0)
            {
                return;
            }
            // The link holds no source line number (FSRCSEQ 0): the source rows (bill no, seq) come from the
            // order supply-demand service, as ReserveDataAnalysis' UpdateEntryLogicUnit takes them.
            IEnumerable<DynamicObject> srcInfos = AppServiceContext.GetService<IOrderDSStateService>().GetReserveLinkSrcInfos(ctx, srcLinks);
            if (ListUtils.IsEmpty(srcInfos))
            {
                return;
            }
            // Source rows are keyed the same way as the link heads. When two rows share a key, the
            // first one wins.
            Dictionary<string, DynamicObject> srcMap = srcInfos.GroupBy(g => BuildSrcKey(g)).ToDictionary(d => d.Key, d => d.First());
            // The keys are copied first because the loop assigns dictionary values, and that would
            // invalidate a live enumeration of the same dictionary.
            foreach (string demandKey in sourceDataContext.DemSrcReserve.Keys.ToList())
            {
                DynamicObject srcInfo;
                // A head with no matching source row keeps its raw link row, which has FSRCSEQ 0.
                if (srcMap.TryGetValue(BuildSrcKey(sourceDataContext.DemSrcReserve[demandKey]), out srcInfo))
                {
                    sourceDataContext.DemSrcReserve[demandKey] = srcInfo;
                }
            }
        }

        /// <summary>
        /// Builds the key that pairs a link head with a source row: trimmed form|id|entry, with a
        /// blank entry written as "0". Example: form "A", id "100 " and a null entry give
        /// "A|100|0". The "|" separator keeps these keys apart from BuildRowKey's "||" keys.
        /// </summary>
        private static string BuildSrcKey(DynamicObject row)
        {
            string entryId = (row.GetDynamicObjectItemValue<string>("FSRCENTRYID", null) ?? string.Empty).Trim();
            return string.Format("{0}|{1}|{2}", (row.GetDynamicObjectItemValue<string>("FSRCFORMID", null) ?? string.Empty).Trim(),
                (row.GetDynamicObjectItemValue<string>("FSRCINTERID", null) ?? string.Empty).Trim(), entryId.Length == 0 ? "0" : entryId);
        }

        /// <summary>
        /// Adds the materials the loaded rows carry (material id -> master id) that the query scope does not hold yet:
        /// an empty scope filters nothing, and reserved supplies may be of other materials.
        /// </summary>
        private void RepairMtrlScope(Context ctx, DemandSupplyStateQueryParam queryParam, SourceDataContext sourceDataContext)
        {
            // MtrlMastIds must not be null here. A pair is added only when both ids are positive
            // and the material id is not in the scope yet, so existing entries are never
            // overwritten.
            foreach (List<DynamicObject> rows in new List<List<DynamicObject>> { sourceDataContext.Inventory, sourceDataContext.SafetyStock, sourceDataContext.Demand, sourceDataContext.Supply })
            {
                if (ListUtils.IsEmpty(rows))
                {
                    continue;
                }
                foreach (DynamicObject row in rows)
                {
                    long materialId = row.GetDynamicObjectItemValue<long>(ResultStandar.Material, 0L);
                    long masterId = row.GetDynamicObjectItemValue<long>(ResultStandar.MtrlMastId, 0L);
                    if (materialId > 0 && masterId > 0 && !queryParam.MtrlMastIds.ContainsKey(materialId))
                    {
                        queryParam.MtrlMastIds.Add(materialId, masterId);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a two-level index: firstKey's long value, then secondKey's trimmed string, then
        /// the rows. A missing first key files under 0, and a null second key files under "".
        /// Example: a row with firstKey 7 and secondKey " X " lands in dic[7]["X"].
        /// </summary>
        private void BuildMainDictionary(List<DynamicObject> rows, Dictionary<long, Dictionary<string, List<DynamicObject>>> dic, string firstKey, string secondKey)
        {
            if (ListUtils.IsEmpty(rows))
            {
                return;
            }
            foreach (DynamicObject row in rows)
            {
                long key = row.GetDynamicObjectItemValue<long>(firstKey, 0L);
                string subKey = (row.GetDynamicObjectItemValue<string>(secondKey, null) ?? string.Empty).Trim();
                Dictionary<string, List<DynamicObject>> subDic;
                if (!dic.TryGetValue(key, out subDic))
                {
                    subDic = new Dictionary<string, List<DynamicObject>>();
                    dic.Add(key, subDic);
                }
                AddToList(subDic, subKey, row);
            }
        }

        /// <summary>
        /// AuxPropDic: master id -> aux property ids; MtoNoDic: "master_aux" -> tracking numbers;
        /// BomDic: "master_aux_mtono" -> BOM ids.
        /// </summary>
        private void BuildAuxAndMtoNoDictionary(List<DynamicObject> rows, ProcessedDataContext processedDataContext)
        {
            if (ListUtils.IsEmpty(rows))
            {
                return;
            }
            foreach (DynamicObject row in rows)
            {
                // Missing ids default to 0 and a null tracking number to "", so rows without them
                // still get entries. Example: master 5, aux 0, no tracking number give
                // AuxPropDic[5] with 0, MtoNoDic["5_0"] with "", and BomDic["5_0_"] with the BOM
                // id.
                long masterId = row.GetDynamicObjectItemValue<long>(ResultStandar.MtrlMastId, 0L);
                long auxPropId = row.GetDynamicObjectItemValue<long>(ResultStandar.AuxPropId, 0L);
                long bomId = row.GetDynamicObjectItemValue<long>(ResultStandar.BomId, 0L);
                string mtoNo = (row.GetDynamicObjectItemValue<string>(ResultStandar.MtoNo, null) ?? string.Empty).Trim();
                AddDistinct(processedDataContext.AuxPropDic, masterId, auxPropId);
                AddDistinct(processedDataContext.MtoNoDic, string.Format("{0}_{1}", masterId, auxPropId), mtoNo);
                AddDistinct(processedDataContext.BomDic, string.Format("{0}_{1}_{2}", masterId, auxPropId, mtoNo), bomId);
            }
        }

        /// <summary>
        /// Master id -> true when its inventory property 10003 (BOM) is enabled and affects planning.
        /// </summary>
        private Dictionary<long, bool> GetBomEffectPlanInfo(Context ctx, List<long> materialIds)
        {
            Dictionary<long, bool> result = new Dictionary<long, bool>();
            if (ListUtils.IsEmpty(materialIds))
            {
                return result;
            }
            // The left join returns one row per material found. FINVPTYID is null there unless the
            // property row matches every condition.
            long[] ids = materialIds.Distinct().ToArray();
            string sql = string.Format(@"SELECT TM.FMASTERID, TMIP.FINVPTYID FROM T_BD_MATERIAL TM 
INNER JOIN {0} TT ON TT.FID=TM.FMATERIALID 
LEFT JOIN T_BD_MATERIALINVPTY TMIP ON TMIP.FMATERIALID=TM.FMATERIALID AND TMIP.FINVPTYID=10003 AND TMIP.FISENABLE='1' AND TMIP.FISAFFECTPLAN='1' ",
                StringUtils.GetSqlWithCardinality(ids.Length, "@MaterialIds", 1, true));
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sql, new List<SqlParam> { new SqlParam("@MaterialIds", KDDbType.udt_inttable, ids) }))
            {
                while (reader.Read())
                {
                    long masterId = Convert.ToInt64(reader[0]);
                    bool affect = reader[1] != DBNull.Value;
                    bool old;
                    // Several material ids can share one master, and any true result makes the
                    // master true whatever the read order. Example: material 11 without the
                    // property and material 12 with it, both under master 7, give true.
                    result[masterId] = (result.TryGetValue(masterId, out old) && old) || affect;
                }
            }
            return result;
        }

        /// <summary>BOM id -> BOM number.</summary>
        private Dictionary<long, string> GetBomInfo(Context ctx, List<long> bomIds)
        {
            Dictionary<long, string> result = new Dictionary<long, string>();
            // A null list, zeros and negative ids are dropped, and with nothing left the database
            // is not queried.
            long[] ids = bomIds == null ? new long[0] : bomIds.Where(w => w > 0).Distinct().ToArray();
            if (ids.Length == 0)
            {
                return result;
            }
            string sql = string.Format("SELECT B.FID, B.FNUMBER FROM T_ENG_BOM B INNER JOIN {0} TT ON TT.FID=B.FID ",
                StringUtils.GetSqlWithCardinality(ids.Length, "@BomIds", 1, true));
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sql, new List<SqlParam> { new SqlParam("@BomIds", KDDbType.udt_inttable, ids) }))
            {
                while (reader.Read())
                {
                    result[Convert.ToInt64(reader[0])] = Convert.ToString(reader[1]);
                }
            }
            return result;
        }

        /// <summary>Master id -> the aux properties (flex items) that affect planning.</summary>
        private Dictionary<long, List<long>> GetAffectPlanAux(Context ctx, List<long> materialIds)
        {
            Dictionary<long, List<long>> result = new Dictionary<long, List<long>>();
            if (ListUtils.IsEmpty(materialIds))
            {
                return result;
            }
            // Only masters with at least one planning aux property appear in the result.
            // GroupMaterialAux reads a missing master as having no such property.
            long[] ids = materialIds.Distinct().ToArray();
            string sql = string.Format(@"SELECT DISTINCT TM.FMASTERID, MA.FAUXPROPERTYID FROM T_BD_MATERIAL TM 
INNER JOIN {0} TT ON TT.FID=TM.FMATERIALID 
INNER JOIN T_BD_MATERIALAUXPTY MA ON MA.FMATERIALID=TM.FMATERIALID AND MA.FISAFFECTPLAN='1' ",
                StringUtils.GetSqlWithCardinality(ids.Length, "@MaterialIds", 1, true));
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sql, new List<SqlParam> { new SqlParam("@MaterialIds", KDDbType.udt_inttable, ids) }))
            {
                while (reader.Read())
                {
                    AddDistinct(result, Convert.ToInt64(reader[0]), Convert.ToInt64(reader[1]));
                }
            }
            return result;
        }

        /// <summary>
        /// "master_aux" -> the values of the aux properties that affect planning, joined by "|" in flex number order
        /// (the flex detail view holds one column per flex number, as GroupAuxPropLogicUnit reads it).
        /// </summary>
        private Dictionary<string, string> GetAuxPropValue(Context ctx, Dictionary<long, List<long>> affectPlanAux, Dictionary<long, List<long>> auxPropDic)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // propertyIds are the flex property ids that affect planning. auxIds are the aux value
            // ids that the masters of affectPlanAux carry in auxPropDic, with non-positive ids
            // removed.
            long[] propertyIds = affectPlanAux.Values.SelectMany(s => s).Distinct().ToArray();
            long[] auxIds = affectPlanAux.Keys.Where(w => auxPropDic.ContainsKey(w)).SelectMany(s => auxPropDic[s]).Where(w => w > 0).Distinct().ToArray();
            if (propertyIds.Length == 0 || auxIds.Length == 0)
            {
                return result;
            }
            Dictionary<long, string> flexNumbers = new Dictionary<long, string>();
            string sql = string.Format("SELECT FA.FID, FA.FFLEXNUMBER FROM T_BD_FLEXAUXPROPERTY FA INNER JOIN {0} TT ON TT.FID=FA.FID ",
                StringUtils.GetSqlWithCardinality(propertyIds.Length, "@PropertyIds", 1, true));
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sql, new List<SqlParam> { new SqlParam("@PropertyIds", KDDbType.udt_inttable, propertyIds) }))
            {
                while (reader.Read())
                {
                    string flexNumber = Convert.ToString(reader[1]);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexNumber))
                    {
                        flexNumbers[Convert.ToInt64(reader[0])] = flexNumber.Trim();
                    }
                }
            }
            if (flexNumbers.Count == 0)
            {
                return result;
            }
            // The flex numbers become column names in the SQL text. They are de-duplicated and
            // sorted so that each material's value string follows one fixed column order.
            List<string> columns = flexNumbers.Values.Distinct().OrderBy(o => o).ToList();
            Dictionary<long, Dictionary<string, string>> auxValues = new Dictionary<long, Dictionary<string, string>>();
            sql = string.Format("SELECT FD.FID, {0} FROM T_BD_FLEXSITEMDETAILV FD INNER JOIN {1} TT ON TT.FID=FD.FID ",
                string.Join(",", columns.Select(s => "FD." + s)), StringUtils.GetSqlWithCardinality(auxIds.Length, "@AuxIds", 1, true));
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sql, new List<SqlParam> { new SqlParam("@AuxIds", KDDbType.udt_inttable, auxIds) }))
            {
                while (reader.Read())
                {
                    Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < columns.Count; i++)
                    {
                        // Reader index i + 1 skips FID in column 0. Values are stored
                        // case-insensitively by column name.
                        values[columns[i]] = Convert.ToString(reader[i + 1]);
                    }
                    auxValues[Convert.ToInt64(reader[0])] = values;
                }
            }
            foreach (KeyValuePair<long, List<long>> kvp in affectPlanAux)
            {
                List<long> materialAuxIds;
                if (!auxPropDic.TryGetValue(kvp.Key, out materialAuxIds))
                {
                    continue;
                }
                // Each material uses only the columns of its own planning properties, in the same
                // sorted order. Example: columns F1 and F3 holding "A" and "" join to "A|".
                List<string> materialColumns = kvp.Value.Where(w => flexNumbers.ContainsKey(w)).Select(s => flexNumbers[s]).Distinct().OrderBy(o => o).ToList();
                foreach (long auxId in materialAuxIds)
                {
                    Dictionary<string, string> values;
                    if (auxId <= 0 || !auxValues.TryGetValue(auxId, out values))
                    {
                        continue;
                    }
                    // A column the detail row lacks, or a null value, counts as "".
                    List<string> parts = materialColumns.Select(s => values.ContainsKey(s) ? (values[s] ?? string.Empty).Trim() : string.Empty).ToList();
                    // All planning values blank: the aux property counts as empty for planning.
                    if (parts.All(a => a.Length == 0 || a == "0"))
                    {
                        continue;
                    }
                    result[string.Format("{0}_{1}", kvp.Key, auxId)] = string.Join("|", parts);
                }
            }
            return result;
        }

        /// <summary>
        /// Groups the materials of the scope by their planning aux value: Item1 key -> master ids, Item2 key -> the aux
        /// property ids under that key. A material with no aux property affecting planning falls under "DisAbleAux", an
        /// aux property without a planning value under "EmptyAux".
        /// </summary>
        private Tuple<Dictionary<string, List<long>>, Dictionary<string, HashSet<long>>> GroupMaterialAux(Dictionary<long, long> mtrlMastIds,
            Dictionary<long, List<long>> auxPropDic, Dictionary<long, List<long>> affectPlanAux, Dictionary<string, string> auxPropValue)
        {
            // A master with no entry in auxPropDic is skipped and appears in neither group.
            // mtrlGroup lists each master once per key, while auxGroup collects aux ids per key.
            Dictionary<string, List<long>> mtrlGroup = new Dictionary<string, List<long>>();
            Dictionary<string, HashSet<long>> auxGroup = new Dictionary<string, HashSet<long>>();
            foreach (long masterId in mtrlMastIds.Values.Distinct())
            {
                List<long> auxIds;
                if (!auxPropDic.TryGetValue(masterId, out auxIds))
                {
                    continue;
                }
                bool hasAffectAux = affectPlanAux.ContainsKey(masterId);
                foreach (long auxId in auxIds)
                {
                    string key;
                    // Without planning aux properties, every aux id of the master goes to
                    // "DisAbleAux". Otherwise aux id 0 or a missing or blank value goes to
                    // "EmptyAux", and any other aux id uses its joined value as the key, so
                    // masters with equal value strings share a group.
                    if (!hasAffectAux)
                    {
                        key = "DisAbleAux";
                    }
                    else if (auxId <= 0 || !auxPropValue.TryGetValue(string.Format("{0}_{1}", masterId, auxId), out key) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
                    {
                        key = "EmptyAux";
                    }
                    AddDistinct(mtrlGroup, key, masterId);
                    HashSet<long> set;
                    if (!auxGroup.TryGetValue(key, out set))
                    {
                        set = new HashSet<long>();
                        auxGroup.Add(key, set);
                    }
                    // The HashSet holds each aux id once per key, even when several masters bring
                    // the same id.
                    set.Add(auxId);
                }
            }
            return new Tuple<Dictionary<string, List<long>>, Dictionary<string, HashSet<long>>>(mtrlGroup, auxGroup);
        }

        /// <summary>
        /// One entry per tracking number: BOM numbers and BOM ids of all entries of that number are joined.
        /// </summary>
        private Dictionary<string, Tuple<string, string, List<long>>> MergeMtoNoBomInfo(Dictionary<string, Tuple<string, string, List<long>>> mtoNoBomInfo)
        {
            Dictionary<string, Tuple<string, string, List<long>>> result = new Dictionary<string, Tuple<string, string, List<long>>>();
            // The input keys are ignored and entries are regrouped by tracking number. Example:
            // ("M1","B1,B2",[1,2]) and ("M1","B2,B3",[2,3]) merge into ("M1","B1,B2,B3",[1,2,3])
            // under the key "M1_B1,B2,B3".
            foreach (IGrouping<string, Tuple<string, string, List<long>>> group in mtoNoBomInfo.Values.GroupBy(g => g.Item1))
            {
                string boms = string.Join(",", group.SelectMany(s => s.Item2.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)).Distinct());
                List<long> bomIds = group.SelectMany(s => s.Item3).Distinct().ToList();
                result[string.Format("{0}_{1}", group.Key, boms)] = new Tuple<string, string, List<long>>(group.Key, boms, bomIds);
            }
            return result;
        }

        /// <summary>
        /// Adds one detail row ("D" demand, "S" supply, "I" inventory) of a source row under the period guid (RowId), with
        /// the reserved quantity and the source/demand info (Item1 text, Item2 form, Item3 id, Item4 entry id).
        /// </summary>
        private void AddDetailRow(DynamicObjectType detailType, DynamicObject row, string rowId, List<DynamicObject> details, string supplyDemand,
            Tuple<string, string, string, string> extSrcInfo, decimal reservedQty)
        {
            // A null source row adds nothing, so callers can pass a lookup that may have failed.
            if (row == null)
            {
                return;
            }
            DynamicObject detail = new DynamicObject(detailType);
            SetDetailValue(detail, "RowId", rowId);
            SetDetailValue(detail, "SupplyDemand", supplyDemand);
            SetDetailValue(detail, "BillFormId_Id", row.GetDynamicObjectItemValue<string>(ResultStandar.FormId, null));
            SetDetailValue(detail, "InterId", row.GetDynamicObjectItemValue<string>(ResultStandar.Id, null));
            string entryId = row.GetDynamicObjectItemValue<string>(ResultStandar.EntryId, null);
            // A blank entry id is written as "0", which matches the key convention of BuildRowKey.
            SetDetailValue(detail, "EntryId", ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryId) ? "0" : entryId);
            SetDetailValue(detail, "BillNo", row.GetDynamicObjectItemValue<string>(ResultStandar.BillNo, null));
            SetDetailValue(detail, "FDate", row.GetDynamicObjectItemValue<DateTime>(ResultStandar.Date, DateTime.MinValue));
            SetDetailValue(detail, "DMaterialId_Id", row.GetDynamicObjectItemValue<long>(ResultStandar.Material, 0L));
            SetDetailValue(detail, "DBaseUnitId_Id", row.GetDynamicObjectItemValue<long>(ResultStandar.BaseUnitId, 0L));
            SetDetailValue(detail, "ReservedQty", reservedQty);
            // Demands put DemandQty into NoExcutedQty. Inventory ("I") uses BusinessQty, and every
            // other type uses SupplyQty; these go into SNoExcutedQty.
            if (StringUtils.EqualsIgnoreCase(supplyDemand, "D"))
            {
                SetDetailValue(detail, "NoExcutedQty", row.GetDynamicObjectItemValue<decimal>(ResultStandar.DemandQty, 0M));
            }
            else
            {
                decimal qty = StringUtils.EqualsIgnoreCase(supplyDemand, "I")
                    ? row.GetDynamicObjectItemValue<decimal>(ResultStandar.BusinessQty, 0M)
                    : row.GetDynamicObjectItemValue<decimal>(ResultStandar.SupplyQty, 0M);
                SetDetailValue(detail, "SNoExcutedQty", qty);
                // The unreserved quantity never drops below zero. Example: quantity 5 with 8
                // reserved gives 0, and quantity 10 with 3 reserved gives 7.
                SetDetailValue(detail, "NoReservedQty", Math.Max(qty - reservedQty, 0M));
            }
            // Without source info, the four source fields are not set on the detail.
            if (extSrcInfo != null)
            {
                SetDetailValue(detail, "DemandInfo", extSrcInfo.Item1);
                SetDetailValue(detail, "SRCFORMID_Id", extSrcInfo.Item2);
                SetDetailValue(detail, "SRCINTERID", extSrcInfo.Item3);
                SetDetailValue(detail, "SRCENTRYID", extSrcInfo.Item4);
            }
            details.Add(detail);
        }

        // The detail form decides which of these it holds.
        private static void SetDetailValue(DynamicObject detail, string propertyName, object value)
        {
            // A property the detail type lacks is skipped without error, so one method serves
            // detail forms with different field sets.
            if (detail.DynamicObjectType.Properties.ContainsKey(propertyName))
            {
                detail[propertyName] = value;
            }
        }

        // "form||id||entry" with a blank entry written as "0", the key GetDemand/GetSupply/GetReserveDetail use.
        private static string BuildRowKey(string formId, string id, string entryId)
        {
            // Example: form "F", id "10" and a blank entry give "F||10||0". The form id and id are
            // not trimmed here, so callers must pass the same text the lookups were built with.
            return string.Format("{0}||{1}||{2}", formId, id, ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryId) ? "0" : entryId);
        }

        /// <summary>
        /// Groups rows under a key and creates the list on first use. Duplicate rows are kept.
        /// </summary>
        private static void AddToList<TKey>(Dictionary<TKey, List<DynamicObject>> dic, TKey key, DynamicObject row)
        {
            List<DynamicObject> list;
            if (!dic.TryGetValue(key, out list))
            {
                list = new List<DynamicObject>();
                dic.Add(key, list);
            }
            list.Add(row);
        }

        /// <summary>
        /// Keeps each value once per key and preserves the order of first insertion. The Contains
        /// check is a linear scan of the list.
        /// </summary>
        private static void AddDistinct<TKey, TValue>(Dictionary<TKey, List<TValue>> dic, TKey key, TValue value)
        {
            List<TValue> list;
            if (!dic.TryGetValue(key, out list))
            {
                list = new List<TValue>();
                dic.Add(key, list);
            }
            if (!list.Contains(value))
            {
                list.Add(value);
            }
        }
    }
}
