/*
 * Builds inventory rows for the PLN_MTOINVConvert form and the option's MtoInvData entity.
 * GetInvInfos reads positive-stock rows from T_STK_INVENTORY, filtered by GetFilterStr. When
 * ReleaseOrConvert is 2, those rows are tied to reserve-link entries of one computation, and
 * GetInvRLDemInfos fills in their demand bill. GetInvAvbInfos instead subtracts existing
 * reservations to find free stock. BuildMtoInvEntrys loads rows into option.MtoInvData's "Entity"
 * collection, and ConvertBusinessQtys and AppendSerialNos then fill unit quantities and serial
 * numbers. Those two read the "MaterialId" reference object and "SerialSubEntity", which the raw
 * query rows (carrying only MaterialId_Id) do not have.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MTOINVAdjust
{
    public class GetFeelMtoInvAction
    {
        /// <summary>
        /// Returns one row per matching inventory record, with column aliases named after the
        /// entity's properties, so BuildMtoInvEntrys can map them by name. Qty, AVBQty and SNQty
        /// start at 0.0 and are filled later by ConvertBusinessQtys; Seq starts at 0 and is
        /// renumbered by the later steps.
        /// </summary>
        public IEnumerable<DynamicObject> GetInvInfos(Context ctx, MTOINVOption option)
        {
            List<SqlParam> sqlParams = new List<SqlParam>();
            string filterStr = string.Empty;
            string joinTable = string.Empty;
            // GetFilterStr adds its own parameters to sqlParams before the ComputeId parameter is
            // added below, and returns any table-valued joins separately so they can sit before
            // the WHERE clause.
            this.GetFilterStr(ctx, option, sqlParams, out filterStr, out joinTable);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(" \r\nSELECT 0 AS Seq, '1' AS IsSelected, TM.FMATERIALID AS MaterialId_Id, \r\nTS.FSTOCKID AS StockId_Id, T1.FSTOCKLOCID AS StockLocId_Id,\r\nISNULL(TLM.FNUMBER,' ') AS Lot_Text, T1.FLOT AS Lot_Id, T1.FMTONO AS MtoNo, T1.FBOMID AS BomId_Id, T1.FAUXPROPID AS AuxPropId_Id, \r\nT1.FSTOCKUNITID AS StockUnitId_Id, 0.0 AS Qty, 0.0 AS AVBQty, \r\nT1.FSTOCKSTATUSID StockStatusId_Id, T1.FSTOCKORGID StockOrgId_Id, \r\nT1.FOWNERTYPEID AS OwnerTypeId, T1.FOWNERID AS OwnerId_Id, \r\nT1.FBASEUNITID BaseUnitId_Id, T1.FBASEQTY AS BaseQty, T1.FSECUNITID AS SecUnitId_Id, T1.FSECQTY AS SecQty, \r\nISNULL(TMS.FSNUNIT,0) AS SNUnitID_Id, 0.0 AS SNQty,  \r\n");
            // In mode 2 the available base quantity is the quantity on the reserve-link entry
            // joined below; in any other mode it is the whole inventory base quantity.
            if ((option.ReleaseOrConvert == 2))
            {

                sbSql.AppendLine(" TRLE.FBASEQTY AS BaseAVBQty, ");
            }
            else
            {
                sbSql.AppendLine(" T1.FBASEQTY AS BaseAVBQty, ");
            }
            sbSql.AppendLine(" \r\n'STK_Inventory' AS InvFormId_Id, T1.FID AS InvId, \r\n");
            // Only mode 2 has a reserve link to read, so only then are RLID/RLEID selected,
            // together with empty demand columns that GetInvRLDemInfos and GetPpbomDBInfos
            // overwrite later.
            if ((option.ReleaseOrConvert == 2))
            {
                sbSql.AppendLine(" \r\nTRLE.FID AS RLID, TRLE.FENTRYID AS RLEID, ' ' AS DemandFormId_Id, N' ' AS DemandBillNo, 0 AS DemandSeq, \r\n0 AS DemandInterId, 0 AS DemandEntryId, N' ' AS DemandMTONO, 0 AS DemandStockId_Id, 0 AS DemandStockLocId_Id, \r\n");
            }
            sbSql.AppendLine(" \r\nT1.FMATERIALID AS FMMID \r\nFROM T_STK_INVENTORY T1 \r\nINNER JOIN T_BD_MATERIAL TM ON TM.FMASTERID=T1.FMATERIALID AND TM.FUSEORGID=T1.FSTOCKORGID \r\nINNER JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID=TM.FMATERIALID \r\nINNER JOIN t_BD_MaterialPlan TPLN ON TPLN.FMATERIALID=TM.FMATERIALID\r\n");
            // Limits the rows to reserve-link entries whose supply is this inventory record and
            // whose FGENERATEID equals option.ComputeId. An inventory record linked to several
            // entries of that computation therefore appears once per entry.
            if ((option.ReleaseOrConvert == 2))
            {

                sbSql.AppendLine(" INNER JOIN T_PLN_RESERVELINKENTRY TRLE ON TRLE.FSUPPLYINTERID=T1.FID AND TRLE.FSUPPLYFORMID='STK_Inventory' AND TRLE.FGENERATEID=@ComputeId ");
                sqlParams.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, option.ComputeId));
            }
            // filterStr is never empty, since GetFilterStr always starts it with the
            // positive-quantity check. joinTable may be empty; when it isn't, it holds one or more
            // INNER JOINs on table-valued parameters. Sorting is by stock org, then material
            // number, then MtoNo.
            sbSql.AppendFormat(" \r\nINNER JOIN T_BD_STOCK TS ON TS.FMASTERID=T1.FSTOCKID AND TS.FUSEORGID=T1.FSTOCKORGID \r\nLEFT JOIN T_BD_LOTMASTER TLM ON TLM.FLOTID=T1.FLOT \r\n{0}\r\nWHERE \r\n{1} \r\nORDER BY T1.FSTOCKORGID, TM.FNUMBER, T1.FMTONO \r\n", joinTable, filterStr).AppendLine();
            DynamicObjectCollection invItems;
            // sqlParams is empty only when no branch in GetFilterStr added a parameter and the
            // mode is not 2, for example when only IN lists of two or three ids were used.
            if (ListUtils.IsEmpty<SqlParam>(sqlParams))
            {
                invItems = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text);
            }
            else
            {
                invItems = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
            }
            return invItems;
        }

        /// <summary>
        /// Expects the mode-2 rows from GetInvInfos, which carry RLID. It looks up each row's
        /// reserve-link header to copy the demand form, bill number and demand ids onto the row. It
        /// then builds the rows into option.MtoInvData's Entity and lets the field-map service fill
        /// custom properties. Rows left with a blank DemandMTONO are dropped, and the rest are
        /// numbered from 1. On empty input, or when no reserve-link header is found, the input is
        /// returned unchanged and nothing is built.
        /// </summary>
        public IEnumerable<DynamicObject> GetInvRLDemInfos(Context ctx, MTOINVOption option, IEnumerable<DynamicObject> invInfos)
        {
            if (ListUtils.IsEmpty<DynamicObject>(invInfos))
            {
                return invInfos;
            }
            long[] rlIds = invInfos.Select<DynamicObject, long>(delegate (DynamicObject s)
            {
                return s.GetDynamicValue<long>("RLID", 0L);
            }).Distinct<long>().ToArray<long>();
            // Builds a table-valued-parameter expression for the RLID array so that any number of
            // ids can be joined without writing them into the SQL text.
            string sqlWithCardinality = StringUtils.GetSqlWithCardinality(rlIds.Length, "@RLIds", 1, true);
            string joinFilterStr = string.Format(" INNER JOIN {0} TT ON TT.FID=T0.FID ", sqlWithCardinality);
            List<SqlParam> sqlParas = new List<SqlParam>();
            sqlParas.Add(new SqlParam("@RLIds", KDDbType.udt_inttable, rlIds));
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" SELECT T0.FID, T0.FDEMANDFORMID, T0.FDEMANDBILLNO, T0.FDEMANDINTERID, T0.FDEMANDENTRYID FROM T_PLN_RESERVELINK T0 {0} ", joinFilterStr);
            DynamicObjectCollection rluItems = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParas.ToArray());
            if (ListUtils.IsEmpty<DynamicObject>(rluItems))
            {
                return invInfos;
            }
            // Grouping by FID and keeping the first row keeps ToDictionary from throwing if the
            // query ever returns the same FID twice.
            Dictionary<long, DynamicObject> rluMaps = (from g in rluItems
                                                       group g by g.GetDynamicValue<long>("FID", 0L)).ToDictionary(d => d.Key, (System.Linq.IGrouping<long, DynamicObject> v) => v.First<DynamicObject>());
            List<DynamicObject> invItems = invInfos.ToList<DynamicObject>();
            DynamicObject rluItem;
            // Walks backwards so that RemoveAt(i) only shifts rows that have already been visited.
            for (int i = invItems.Count - 1; i >= 0; i += -1)
            {
                DynamicObject invItem = invItems[i];
                long rlId = invItem.GetDynamicValue<long>("RLID", 0L);
                // A row whose RLID has no header keeps its blank demand placeholders; it is not
                // removed here.
                if (rluMaps.TryGetValue(rlId, out rluItem))
                {
                    invItem["DemandFormId_Id"] = rluItem["FDEMANDFORMID"];
                    invItem["DemandBillNo"] = rluItem["FDEMANDBILLNO"];
                    string tempValue = rluItem.GetDynamicValue<string>("FDEMANDINTERID", null);
                    long demandInterId;
                    // FDEMANDINTERID is read as a string. A row whose value does not parse as a
                    // long (null, blank, or non-numeric) is removed, because the field map below
                    // needs a numeric demand id. An unparsable entry id only leaves DemandEntryId
                    // at its 0 placeholder.
                    if (!long.TryParse(tempValue, out demandInterId))
                    {
                        invItems.RemoveAt(i);
                    }
                    else
                    {
                        invItem["DemandInterId"] = demandInterId;
                        tempValue = rluItem.GetDynamicValue<string>("FDEMANDENTRYID", null);
                        long demandEntryId;
                        if (long.TryParse(tempValue, out demandEntryId))
                        {
                            invItem["DemandEntryId"] = demandEntryId;
                        }
                    }
                }
            }
            // From here on, the rows worked on are the entity rows held by option.MtoInvData, not
            // the raw query rows. The field map below reads the same MtoInvData through
            // fieldMapOption.Data.
            DynamicObjectCollection mtoInvItems = BuildMtoInvEntrys(ctx, option, invItems);
            // The field-map operation EntityRLFieldMaps of PLN_MTOINVConvert is applied to each
            // entity row. The demand bill is located through the FDemandFormId, FDemandInterId and
            // FDemandEntryId keys written above.
            var fieldMapOption = new ExtFieldMapOption
            {
                FormId = "PLN_MTOINVConvert",
                EntryKey = "FEntity",
                EntryProp = "Entity",
                OperationNumber = "EntityRLFieldMaps",
                BillFormIdKey = "FDemandFormId",
                BillInterIdKey = "FDemandInterId",
                BillEntryIdKey = "FDemandEntryId",
                Data = option.MtoInvData
            };
            AppServiceContext.GetService<ISupplyDemandStateRptService>().LoadCustPropertyByEFM(ctx, fieldMapOption);
            // Removes rows whose DemandMTONO is still null, empty or whitespace after the field
            // map. The loop runs backwards so that removal does not skip the next row.
            for (int n = ((Collection<DynamicObject>)mtoInvItems).Count - 1; n >= 0; n += -1)
            {
                string text = DataEntityExtend.GetDynamicValue<string>(((Collection<DynamicObject>)mtoInvItems)[n], "DemandMTONO", null);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
                {
                    ((Collection<DynamicObject>)mtoInvItems).RemoveAt(n);
                }
            }
            // Renumbers the surviving rows 1, 2, 3… so Seq has no gaps left by the removals. For
            // example, if rows 2 and 4 of five were removed, the remaining three get Seq 1, 2 and
            // 3.
            int dc = 1;
            foreach (DynamicObject mto in (Collection<DynamicObject>)mtoInvItems)
            {
                mto["Seq"] = dc++;
            }
            return mtoInvItems;
        }

        /// <summary>
        /// For rows whose demand form equals demandFormId (compared ignoring case), it checks
        /// whether the demand entry has an FIssueType of '3' or '4'. If it does, the row's
        /// DemandStockId_Id and DemandStockLocId_Id are set to 0. Rows are changed in place and the
        /// same sequence is returned, so callers may ignore the return value. On empty input, when
        /// no row has that form, or when no entry matches, nothing is changed.
        /// </summary>
        public IEnumerable<DynamicObject> GetPpbomDBInfos(Context ctx, MTOINVOption option, IEnumerable<DynamicObject> invInfos, string demandFormId)
        {
            if (ListUtils.IsEmpty<DynamicObject>(invInfos))
            {
                return invInfos;
            }
            // Only rows whose demand form is demandFormId contribute entry ids. Duplicates are
            // removed because several inventory rows can point at the same demand entry.
            long[] entIds = (from w in invInfos
                             where StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("DemandFormId_Id", null), demandFormId)
                             select w).Select<DynamicObject, long>(delegate (DynamicObject s)
                             {
                                 return s.GetDynamicValue<long>("DemandEntryId", 0L);
                             }).Distinct<long>().ToArray<long>();
            if (ListUtils.IsEmpty<long>(entIds))
            {
                return invInfos;
            }
            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = demandFormId;
            para.SelectItems = SelectorItemInfo.CreateItems(new string[]
            {
                "FEntity_FEntryId",
                "FSrcTransOrgId",
                "FSrcTransStockId",
                "FSrcTransStockLocId"
            });
            // The entry ids are joined as a table-valued parameter on FEntity_FEntryId through
            // ExtJoinTables, instead of a long IN list in the filter.
            string tableName = StringUtils.GetSqlWithCardinality(entIds.Length, "@EntryIds", 1, true);
            ExtJoinTableDescription join = new ExtJoinTableDescription
            {
                TableName = tableName,
                TableNameAs = "sp",
                FieldName = "FID",
                ScourceKey = "FEntity_FEntryId"
            };
            para.ExtJoinTables.Add(join);
            para.FilterClauseWihtKey = " FIssueType IN('3','4') ";
            para.SqlParams.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, entIds));
            DynamicObjectCollection ppbomItems = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, para, null);
            if (ListUtils.IsEmpty<DynamicObject>(ppbomItems))
            {
                return invInfos;
            }
            // Keyed by entry id, keeping the first row, so a demand entry that the query returns
            // more than once does not make ToDictionary throw.
            Dictionary<long, DynamicObject> ppbomMaps = (from g in ppbomItems
                                                         group g by g.GetDynamicValue<long>("FEntity_FEntryId", 0L)).ToDictionary(d => d.Key, (System.Linq.IGrouping<long, DynamicObject> v) => v.First<DynamicObject>());
            foreach (DynamicObject invItem in invInfos)
            {
                string tempId = invItem.GetDynamicValue<string>("DemandFormId_Id", null);
                if (StringUtils.EqualsIgnoreCase(tempId, demandFormId))
                {
                    long demandEntryId = invItem.GetDynamicValue<long>("DemandEntryId", 0L);
                    DynamicObject ppbomItem;
                    if (ppbomMaps.TryGetValue(demandEntryId, out ppbomItem))
                    {
                        invItem["DemandStockId_Id"] = 0;
                        invItem["DemandStockLocId_Id"] = 0;
                    }
                }
            }
            return invInfos;
        }

        /// <summary>
        /// Used outside mode 2: it computes free stock as inventory base quantity minus all
        /// positive reserve-link quantities on that inventory record. It skips inventory ids
        /// already present in option.MtoInvData's Entity. It returns a new list of the kept rows,
        /// numbered from 1. Empty input gives an empty new list, not the input.
        /// </summary>
        public IEnumerable<DynamicObject> GetInvAvbInfos(Context ctx, MTOINVOption option, IEnumerable<DynamicObject> invInfos)
        {
            List<DynamicObject> avbItems = new List<DynamicObject>();
            if (ListUtils.IsEmpty<DynamicObject>(invInfos))
            {
                return avbItems;
            }
            // InvId is the inventory record's FID read as a string, so the lookups below use the
            // string table type with size code 2, not the integer table.
            string[] invIds = invInfos.Select(delegate (DynamicObject s)
            {
                return s.GetDynamicValue<string>("InvId", null);
            }).Distinct().ToArray();
            string sqlWithCardinality = StringUtils.GetSqlWithCardinality(invIds.Length, "@InvId", 2, true);
            string joinFilterStr = string.Format(" INNER JOIN {0} TT1 ON TT1.FID=T1.FSUPPLYINTERID ", sqlWithCardinality);
            List<SqlParam> sqlParas = new List<SqlParam>();
            sqlParas.Add(new SqlParam("@InvId", KDDbType.udt_varchartable, invIds));
            StringBuilder sbSql = new StringBuilder();
            // Sums reserved base quantity per inventory record across all reserve-link entries,
            // not only those of one computation. Entries with quantity 0 or less are left out of
            // the sum.
            sbSql.AppendFormat(" \r\nSELECT T1.FSUPPLYINTERID AS InvId, SUM(T1.FBASEQTY) AS BaseQty \r\nFROM T_PLN_RESERVELINKENTRY T1 \r\n{0} \r\nWHERE T1.FSUPPLYFORMID='STK_Inventory' AND T1.FBASEQTY>0 \r\nGROUP BY FSUPPLYINTERID \r\n", joinFilterStr).AppendLine();
            DynamicObjectCollection rlItems = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(option.MtoInvData, "Entity", null);
            // Inventory ids already loaded in the form's Entity rows are collected so the same
            // stock is not offered twice.
            HashSet<string> slistInvs = new HashSet<string>(rlItems.Select(delegate (DynamicObject s)
            {
                return s.GetDynamicValue<string>("InvId", null);
            }));
            DynamicObjectCollection rliItems = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParas.ToArray());
            // FSUPPLYINTERID is the GROUP BY key, so each InvId appears at most once and
            // ToDictionary cannot meet a duplicate key.
            Dictionary<string, DynamicObject> invMaps = (from d in rliItems
                                                         select d).ToDictionary(d => d.GetDynamicValue<string>("InvId", null), (DynamicObject v) => v);
            int seq = 1;
            foreach (DynamicObject tmp in invInfos)
            {
                string tempId = tmp.GetDynamicValue<string>("InvId", null);
                if (!slistInvs.Contains(tempId))
                {
                    DynamicObject rliItem;
                    // With no positive reservation, the row is kept with the BaseAVBQty the query
                    // already set, which is the full T1.FBASEQTY outside mode 2.
                    if (invMaps.TryGetValue(tempId, out rliItem))
                    {
                        decimal avbQty = tmp.GetDynamicValue<decimal>("BaseQty", 0m);
                        decimal baseRLEQty = rliItem.GetDynamicValue<decimal>("BaseQty", 0m);
                        // For example, BaseQty 100 with 30 reserved gives BaseAVBQty 70. With 100
                        // or more reserved the result is 0 or less, and the row is skipped without
                        // taking a Seq number.
                        decimal baseAVBQty = avbQty - baseRLEQty;
                        if (baseAVBQty <= 0m)
                        {
                            continue;
                        }
                        tmp["BaseAVBQty"] = baseAVBQty;
                    }
                    tmp["Seq"] = seq++;
                    avbItems.Add(tmp);
                }
            }
            return avbItems;
        }

        /// <summary>
        /// Returns, for the given inventory ids, each inventory record's base quantity together
        /// with each of its positive reserve-link entries. An inventory record with no such entry
        /// yields one row with FRLID, FRLEID and FBASERLEQTY of 0. A record with several entries
        /// yields one row per entry, repeating FBASEINVQTY. Duplicate ids are removed first; an
        /// empty or null list gives an empty list without a query.
        /// </summary>
        public IEnumerable<DynamicObject> GetInvQtyInfos(Context ctx, List<string> invIds)
        {
            List<DynamicObject> invItems = new List<DynamicObject>();
            if (ListUtils.IsEmpty<string>(invIds))
            {
                return invItems;
            }
            string[] tempIds = invIds.Distinct<string>().ToArray<string>();
            string sqlWithCardinality = StringUtils.GetSqlWithCardinality(tempIds.Length, "@InvId", 2, true);
            string joinFilter = string.Format(" INNER JOIN {0} TT ON TT.FID=T0.FID ", sqlWithCardinality);
            // The same id array is passed twice under two parameter names, because it is joined in
            // two places: once against the inventory table and once inside the reserve-link
            // subquery.
            string sqlWithCardinality1 = StringUtils.GetSqlWithCardinality(tempIds.Length, "@InvId1", 2, true);
            string joinFilter1 = string.Format(" INNER JOIN {0} TT1 ON TT1.FID=T1.FSUPPLYINTERID ", sqlWithCardinality1);
            List<SqlParam> sqlParas = new List<SqlParam>();
            sqlParas.Add(new SqlParam("@InvId", KDDbType.udt_varchartable, tempIds));
            sqlParas.Add(new SqlParam("@InvId1", KDDbType.udt_varchartable, tempIds));
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" \r\nSELECT T0.FID AS FINVID, T0.FBASEQTY AS FBASEINVQTY, ISNULL(TRLI.FRLID, 0) AS FRLID, ISNULL(TRLI.FRLEID, 0) AS FRLEID, ISNULL(TRLI.FBASERLEQTY, 0.0) AS FBASERLEQTY \r\nFROM T_STK_INVENTORY T0 \r\n{0} \r\nLEFT JOIN ( \r\n    SELECT T1.FSUPPLYINTERID AS FINVID, T1.FID AS FRLID, T1.FENTRYID AS FRLEID, T1.FBASEQTY AS FBASERLEQTY \r\n    FROM T_PLN_RESERVELINKENTRY T1 \r\n    {1}\r\n    WHERE T1.FSUPPLYFORMID='STK_Inventory' AND T1.FBASEQTY>0 \r\n) TRLI ON TRLI.FINVID=T0.FID \r\n", joinFilter, joinFilter1).AppendLine();
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParas.ToArray());
        }

        /// <summary>
        /// Converts base quantities into the stock unit (Qty from BaseQty, AVBQty from BaseAVBQty).
        /// It also converts into the second unit (SecQty) and the serial unit (SNQty), and those
        /// two are taken from BaseAVBQty, not BaseQty. Rates come from GetUCRates, keyed by the
        /// same "masterId|baseUnit|targetUnit" strings built here. A row with no rate for a unit
        /// keeps its old value for that field. Rows are changed in place and the same sequence is
        /// returned.
        /// </summary>
        public IEnumerable<DynamicObject> ConvertBusinessQtys(Context ctx, IEnumerable<DynamicObject> infos)
        {
            if (ListUtils.IsEmpty<DynamicObject>(infos))
            {
                return infos;
            }
            Dictionary<string, long> keyMaps = new Dictionary<string, long>();
            // keyMaps is filled by GetUCRates and maps each key string to the PrimaryKey it gave
            // that conversion request. ucRates maps that PrimaryKey to the conversion returned by
            // the service.
            Dictionary<long, UnitConvert> ucRates = this.GetUCRates(ctx, infos, ref keyMaps);
            if (ListUtils.IsEmpty<KeyValuePair<long, UnitConvert>>(ucRates))
            {
                return infos;
            }
            foreach (DynamicObject invInfo in infos)
            {
                DynamicObject material = DataEntityExtend.GetDynamicValue<DynamicObject>(invInfo, "MaterialId", null);
                long masterId = DataEntityExtend.GetDynamicValue<long>(material, "MsterId", 0L);
                long baseUnitId = DataEntityExtend.GetDynamicValue<long>(invInfo, "BaseUnitId_Id", 0L);
                long stockUnitId = DataEntityExtend.GetDynamicValue<long>(invInfo, "StockUnitId_Id", 0L);
                // For example, master id 1001, base unit 10 and stock unit 12 give the key
                // "1001|10|12". This format must match the one in GetUCRates exactly, or no rate
                // is found.
                string key = string.Format("{0}|{1}|{2}", masterId, baseUnitId, stockUnitId);
                long num = 0L;
                UnitConvert convert = null;
                decimal baseQty = DataEntityExtend.GetDynamicObjectItemValue<decimal>(invInfo, "BaseQty", 0m);
                decimal baseAVBQty = DataEntityExtend.GetDynamicObjectItemValue<decimal>(invInfo, "BaseAVBQty", 0m);
                if (keyMaps.TryGetValue(key, out num) && ucRates.TryGetValue(num, out convert) && !ObjectUtils.IsNullOrEmpty(convert))
                {
                    decimal qty = convert.ConvertQty(baseQty, "");
                    decimal avbQty = convert.ConvertQty(baseAVBQty, "");
                    invInfo["Qty"] = qty;
                    invInfo["AVBQty"] = avbQty;
                }
                long secUnitId = DataEntityExtend.GetDynamicValue<long>(invInfo, "SecUnitId_Id", 0L);
                // A second unit id of 0 means the row has none, so SecQty is left as it is.
                if (secUnitId > 0L)
                {
                    key = string.Format("{0}|{1}|{2}", masterId, baseUnitId, secUnitId);
                    if (keyMaps.TryGetValue(key, out num) && ucRates.TryGetValue(num, out convert) && !ObjectUtils.IsNullOrEmpty(convert))
                    {
                        decimal secQty = convert.ConvertQty(baseAVBQty, "");
                        invInfo["SecQty"] = secQty;
                    }
                }
                long serialUnitId = DataEntityExtend.GetDynamicValue<long>(invInfo, "SNUnitId_Id", 0L);
                // A serial unit id of 0 means no serial unit; SNQty then stays at the 0.0 from the
                // query, and AppendSerialNos will skip the row.
                if (serialUnitId > 0L)
                {
                    key = string.Format("{0}|{1}|{2}", masterId, baseUnitId, serialUnitId);
                    if (keyMaps.TryGetValue(key, out num) && ucRates.TryGetValue(num, out convert) && !ObjectUtils.IsNullOrEmpty(convert))
                    {
                        decimal serQty = convert.ConvertQty(baseAVBQty, "");
                        invInfo["SNQty"] = serQty;
                    }
                }
            }
            return infos;
        }

        /// <summary>
        /// Fills each row's SerialSubEntity with serial numbers currently held on that inventory
        /// record. Only rows with a serial unit and a positive SNQty take part, and at most SNQty
        /// serials are added per row. The rows are changed in place, and option.MtoInvFormMetaData
        /// supplies the sub-entity type.
        /// </summary>
        public IEnumerable<DynamicObject> AppendSerialNos(Context ctx, IEnumerable<DynamicObject> infos, MTOINVOption option)
        {
            if (ListUtils.IsEmpty<DynamicObject>(infos))
            {
                return infos;
            }
            Dictionary<string, DynamicObject> invSnDicts = new Dictionary<string, DynamicObject>();
            foreach (DynamicObject info in infos)
            {
                long serialUnitId = DataEntityExtend.GetDynamicValue<long>(info, "SNUnitId_Id", 0L);
                decimal snQty = DataEntityExtend.GetDynamicValue<decimal>(info, "SNQty", 0m);
                if (serialUnitId > 0L && snQty > 0m)
                {
                    string invId = DataEntityExtend.GetDynamicValue<string>(info, "InvId", null);
                    // Keyed by InvId, so if two rows share an inventory record, only the last one
                    // receives serial numbers.
                    invSnDicts[invId] = info;
                }
            }
            if (ListUtils.IsEmpty<KeyValuePair<string, DynamicObject>>(invSnDicts))
            {
                return infos;
            }
            List<string> list = invSnDicts.Keys.ToList<string>();
            List<DynamicObject> invSnItems = this.GetInvSnByInvIds(ctx, list);
            if (!ListUtils.IsEmpty<DynamicObject>(invSnItems))
            {
                // The serial sub-entity's type is taken from the form metadata, so new serial rows
                // match the SerialSubEntity collection they are added to.
                SubEntryEntity serialEnt = (option.MtoInvFormMetaData.BusinessInfo.GetEntryEntity("FSerialSubEntity") as SubEntryEntity);
                List<DynamicObject> serialList = new List<DynamicObject>();
                Dictionary<string, List<DynamicObject>> gDicts = (from g in invSnItems
                                                                  group g by DataEntityExtend.GetDynamicValue<string>(g, "FINVID", null) into d
                                                                  select d).ToDictionary(d => d.Key, (IGrouping<string, DynamicObject> v) => v.ToList<DynamicObject>());
                foreach (KeyValuePair<string, DynamicObject> kv in invSnDicts)
                {
                    List<DynamicObject> snItems;
                    if (gDicts.TryGetValue(kv.Key, out snItems))
                    {
                        DynamicObject info = kv.Value;
                        decimal snQty = DataEntityExtend.GetDynamicValue<decimal>(info, "SNQty", 0m);
                        // Convert.ToInt64 rounds the decimal to the nearest whole number, with
                        // halves going to the even number. For example, SNQty 2.5 gives 2, so two
                        // serials are added to an empty collection; 3.5 gives 4, but the count
                        // check against 3.5 stops after four.
                        long qty = Convert.ToInt64(snQty);
                        int snSeq = 0;
                        DynamicObjectCollection sberials = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(info, "SerialSubEntity", null);
                        foreach (DynamicObject snItem in snItems)
                        {
                            // Stops when the rounded count is used up or when the collection,
                            // including any rows it already had, has reached SNQty. Because of the
                            // second check, an existing collection limits how many new rows are
                            // added.
                            if (qty <= 0L || (decimal)sberials.Count >= snQty)
                            {
                                break;
                            }
                            DynamicObject sn = new DynamicObject(serialEnt.DynamicObjectType);
                            // snSeq restarts at 1 for each row's new serials, whatever entries the
                            // collection already held.
                            DataEntityExtend.SetDynamicObjectItemValue(sn, "Seq", ++snSeq);
                            DataEntityExtend.SetDynamicObjectItemValue(sn, "SerialNo", DataEntityExtend.GetDynamicValue<string>(snItem, "FSNNUMBER", null));
                            DataEntityExtend.SetDynamicObjectItemValue(sn, "SerialId_Id", DataEntityExtend.GetDynamicValue<long>(snItem, "FSERIALID", 0L));
                            sberials.Add(sn);
                            qty -= 1L;
                        }
                        // The whole collection is collected, including serials that were already
                        // there, so LoadReferenceObject below loads references for all of them at
                        // once.
                        serialList.AddRange(sberials);
                    }
                }
                if (!ListUtils.IsEmpty<DynamicObject>(serialList))
                {
                    AppServiceContext.DBService.LoadReferenceObject(ctx, serialList.ToArray(), serialEnt.DynamicObjectType, false);
                }
            }
            return infos;
        }

        /// <summary>
        /// Maps the given rows into the "Entity" collection of option.MtoInvData, matching property
        /// names such as MaterialId_Id. The form metadata is passed through the operate option. The
        /// returned collection is the one held by MtoInvData, so the built rows also appear there.
        /// </summary>
        public DynamicObjectCollection BuildMtoInvEntrys(Context ctx, MTOINVOption option, IEnumerable<DynamicObject> invInfos)
        {
            DynamicObjectCollection entItems = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(option.MtoInvData, "Entity", null);
            OperateOption createEntOption = OperateOption.Create();
            createEntOption.SetVariableValue("FormMetadata", option.MtoInvFormMetaData);
            DataEntityExtend.FromDataSource(entItems, invInfos, true, null, null, createEntOption);
            return entItems;
        }

        /// <summary>
        /// Builds the WHERE text and any extra joins for GetInvInfos, adding parameters to sqlParas
        /// as it goes. Every condition is ANDed onto a base check that the inventory base quantity
        /// is positive.
        /// </summary>
        private void GetFilterStr(Context ctx, MTOINVOption option, List<SqlParam> sqlParas, out string filterStr, out string joinTable)
        {
            filterStr = " T1.FBASEQTY>0 ";
            joinTable = string.Empty;
            // Either only rows with a blank or null MtoNo are kept, or only rows with one; no
            // setting returns both.
            if (option.IsNullMtoNo)
            {
                filterStr = StringUtils.JoinFilterString(filterStr, " (T1.FMTONO=' ' OR T1.FMTONO IS NULL) ", "AND");
            }
            else
            {
                filterStr = StringUtils.JoinFilterString(filterStr, " (T1.FMTONO<>' ' AND T1.FMTONO IS NOT NULL) ", "AND");
            }
            if (option.IsMPSOnly)
            {
                // Keeps only materials whose planning strategy FPLANNINGSTRATEGY is '0'.
                filterStr = StringUtils.JoinFilterString(filterStr, " TPLN.FPLANNINGSTRATEGY='0' ", "AND");
            }
            // Either bound may be given alone. Both compare MtoNo as text and include the bound
            // itself.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(option.BeginMtoNo) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(option.EndMtoNo))
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(option.BeginMtoNo))
                {
                    filterStr = StringUtils.JoinFilterString(filterStr, " T1.FMTONO>=@BeginMtoNo ", "AND");
                    sqlParas.Add(new SqlParam("@BeginMtoNo", KDDbType.String, option.BeginMtoNo));
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(option.EndMtoNo))
                {
                    filterStr = StringUtils.JoinFilterString(filterStr, " T1.FMTONO<=@EndMtoNo ", "AND");
                    sqlParas.Add(new SqlParam("@EndMtoNo", KDDbType.String, option.EndMtoNo));
                }
            }
            if (!ListUtils.IsEmpty<long>(option.StockOrgIds))
            {
                // One id is compared through a parameter, and two or three ids are written into an
                // IN list as numbers. More than three are removed of duplicates and joined as a
                // table-valued parameter. For example, StockOrgIds {1, 2} adds " T1.FSTOCKORGID
                // IN(1,2) ", while five ids add an INNER JOIN aliased TT1.
                if ((option.StockOrgIds.Count == 1))
                {
                    filterStr = StringUtils.JoinFilterString(filterStr, " T1.FSTOCKORGID=@StockOrgId ", "AND");
                    sqlParas.Add(new SqlParam("@StockOrgId", KDDbType.Int64, option.StockOrgIds.First()));
                }
                else
                {
                    if ((option.StockOrgIds.Count <= 3))
                    {
                        string filter = string.Format(" T1.FSTOCKORGID IN({0}) ", string.Join(",", option.StockOrgIds));
                        filterStr = StringUtils.JoinFilterString(filterStr, filter, "AND");
                    }
                    else
                    {
                        long[] tempIds = option.StockOrgIds.Distinct<long>().ToArray<long>();
                        string tableTempName = StringUtils.GetSqlWithCardinality(tempIds.Length, "@StockOrgId", 1, true);
                        // The aliases TT1, TT2 and TT3 differ, so the org, material and stock
                        // joins can all be appended to joinTable in the same query.
                        tableTempName = string.Format(" INNER JOIN {0} TT1 ON TT1.FID=T1.FSTOCKORGID ", tableTempName);
                        joinTable += tableTempName;
                        sqlParas.Add(new SqlParam("@StockOrgId", KDDbType.udt_inttable, tempIds));
                    }
                }
            }
            // Material ids are compared with T1.FMATERIALID of the inventory, using the same one /
            // up-to-three / more-than-three split as stock orgs.
            if (!ListUtils.IsEmpty<long>(option.MtrlMasterIds))
            {
                if ((option.MtrlMasterIds.Count == 1))
                {
                    filterStr = StringUtils.JoinFilterString(filterStr, " T1.FMATERIALID=@MtrlMasterId ", "AND");
                    sqlParas.Add(new SqlParam("@MtrlMasterId", KDDbType.Int64, option.MtrlMasterIds.First()));
                }
                else
                {
                    if ((option.MtrlMasterIds.Count <= 3))
                    {
                        string filter = string.Format(" T1.FMATERIALID IN({0}) ", string.Join(",", option.MtrlMasterIds));
                        filterStr = StringUtils.JoinFilterString(filterStr, filter, "AND");
                    }
                    else
                    {
                        long[] tempIds = option.MtrlMasterIds.Distinct<long>().ToArray<long>();
                        string tableTempName = StringUtils.GetSqlWithCardinality(tempIds.Length, "@MtrlMasterId", 1, true);
                        tableTempName = string.Format(" INNER JOIN {0} TT2 ON TT2.FID=T1.FMATERIALID ", tableTempName);
                        joinTable += tableTempName;
                        sqlParas.Add(new SqlParam("@MtrlMasterId", KDDbType.udt_inttable, tempIds));
                    }
                }
            }
            // Stock ids use the same split again, against T1.FSTOCKID.
            if (!ListUtils.IsEmpty<long>(option.StockMasterIds))
            {
                if ((option.StockMasterIds.Count == 1))
                {
                    filterStr = StringUtils.JoinFilterString(filterStr, " T1.FSTOCKID=@StockMasterId ", "AND");
                    sqlParas.Add(new SqlParam("@StockMasterId", KDDbType.Int64, option.StockMasterIds.First()));
                }
                else
                {
                    if ((option.StockMasterIds.Count <= 3))
                    {
                        string filter = string.Format(" T1.FSTOCKID IN({0}) ", string.Join(",", option.StockMasterIds));
                        filterStr = StringUtils.JoinFilterString(filterStr, filter, "AND");
                    }
                    else
                    {
                        long[] tempIds = option.StockMasterIds.Distinct<long>().ToArray<long>();
                        string tableTempName = StringUtils.GetSqlWithCardinality(tempIds.Length, "@StockMasterId", 1, true);
                        tableTempName = string.Format(" INNER JOIN {0} TT3 ON TT3.FID=T1.FSTOCKID ", tableTempName);
                        joinTable += tableTempName;
                        sqlParas.Add(new SqlParam("@StockMasterId", KDDbType.udt_inttable, tempIds));
                    }
                }
            }
        }

        /// <summary>
        /// Collects one conversion request per distinct combination of master id, base unit and
        /// target unit (stock unit, then second and serial units where non-zero). It numbers the
        /// requests from 1 and records each key string's number in keyMaps. All requests go to the
        /// unit-conversion service in one call. If there are no requests, an empty dictionary is
        /// returned without calling the service.
        /// </summary>
        private Dictionary<long, UnitConvert> GetUCRates(Context ctx, IEnumerable<DynamicObject> infos, ref Dictionary<string, long> keyMaps)
        {
            Dictionary<long, UnitConvert> result = new Dictionary<long, UnitConvert>();
            List<GetUnitConvertRateArgs> lists = new List<GetUnitConvertRateArgs>();
            long pk = 1L;
            foreach (DynamicObject invInfo in infos)
            {
                DynamicObject material = DataEntityExtend.GetDynamicValue<DynamicObject>(invInfo, "MaterialId", null);
                long masterId = DataEntityExtend.GetDynamicValue<long>(material, "MsterId", 0L);
                long materialId = DataEntityExtend.GetDynamicValue<long>(invInfo, "MaterialId_Id", 0L);
                long baseUnitId = DataEntityExtend.GetDynamicValue<long>(invInfo, "BaseUnitId_Id", 0L);
                long stockUnitId = DataEntityExtend.GetDynamicValue<long>(invInfo, "StockUnitId_Id", 0L);
                string key = string.Format("{0}|{1}|{2}", masterId, baseUnitId, stockUnitId);
                // Checking keyMaps first means rows with the same material and units share one
                // request and one PrimaryKey.
                if (!keyMaps.Keys.Contains(key))
                {
                    lists.Add(new GetUnitConvertRateArgs
                    {
                        PrimaryKey = pk,
                        MaterialId = materialId,
                        MasterId = masterId,
                        SourceUnitId = baseUnitId,
                        DestUnitId = stockUnitId
                    });
                    keyMaps.Add(key, pk);
                    pk += 1L;
                }
                long secUnitId = DataEntityExtend.GetDynamicValue<long>(invInfo, "SecUnitId_Id", 0L);
                if (secUnitId > 0L)
                {
                    key = string.Format("{0}|{1}|{2}", masterId, baseUnitId, secUnitId);
                    if (!keyMaps.Keys.Contains(key))
                    {
                        lists.Add(new GetUnitConvertRateArgs
                        {
                            PrimaryKey = pk,
                            MaterialId = materialId,
                            MasterId = masterId,
                            SourceUnitId = baseUnitId,
                            DestUnitId = secUnitId
                        });
                        keyMaps.Add(key, pk);
                        pk += 1L;
                    }
                }
                long serialUnitId = DataEntityExtend.GetDynamicValue<long>(invInfo, "SNUnitId_Id", 0L);
                if (serialUnitId > 0L)
                {
                    key = string.Format("{0}|{1}|{2}", masterId, baseUnitId, serialUnitId);
                    if (!keyMaps.Keys.Contains(key))
                    {
                        lists.Add(new GetUnitConvertRateArgs
                        {
                            PrimaryKey = pk,
                            MaterialId = materialId,
                            MasterId = masterId,
                            SourceUnitId = baseUnitId,
                            DestUnitId = serialUnitId
                        });
                        keyMaps.Add(key, pk);
                        pk += 1L;
                    }
                }
            }
            if (lists.Count > 0)
            {
                result = AppServiceContext.BDService.GetUnitConvertRateList(ctx, lists);
            }
            return result;
        }

        /// <summary>
        /// Returns, for the given inventory ids, the serial numbers whose latest trace with an
        /// inventory id points at one of them. It includes only traces with FSTATE '1' and serial
        /// masters with FFORBIDSTATUS 'A', ordered by inventory id and then serial number. A null
        /// or empty list gives an empty list without a query.
        /// </summary>
        public List<DynamicObject> GetInvSnByInvIds(Context ctx, List<string> invIds)
        {
            List<DynamicObject> snItems = new List<DynamicObject>();
            if (ListUtils.IsEmpty<string>(invIds))
            {
                return snItems;
            }
            string[] tempIds = invIds.Distinct<string>().ToArray<string>();
            // The ids are written into a scope temp table that belongs to this SessionScope, so
            // the query and its ToList must run inside the using block.
            using (new SessionScope())
            {
                string tableName = AppServiceContext.DbUtils.CreateScopeTempTableForIndex(ctx, tempIds, "TM_MFG_FSTRID");
                // The inner subquery finds every serial that has any trace on these inventories,
                // then takes each serial's highest FBILLTRACEID among traces with a non-blank
                // FINVID. Joining T1 on that id keeps a serial only if its latest inventory trace
                // is one of the given inventories; older traces on them are ignored.
                string sbSql = string.Format(" \r\nSELECT T1.FINVID, T0.FMATERIALID, T0.FSERIALID, T0.FNUMBER AS FSNNUMBER \r\nFROM T_BD_SERIALMASTER T0 \r\nINNER JOIN T_BD_SERIALBILLTRACE T1 ON T0.FSERIALID = T1.FSERIALID \r\nINNER JOIN {0} TT ON TT.FID=T1.FINVID \r\nINNER JOIN ( \r\n    SELECT MAX(T3.FBILLTRACEID) AS FBILLTRACEID \r\n    FROM T_BD_SERIALBILLTRACE T3 \r\n    INNER JOIN ( \r\n        SELECT DISTINCT T11.FSERIALID \r\n        FROM T_BD_SERIALBILLTRACE T11\r\n        INNER JOIN {0} TT1 ON TT1.FID=T11.FINVID \r\n    ) T4 ON T4.FSERIALID = T3.FSERIALID \r\n    WHERE ISNULL(T3.FINVID, ' ') <> ' ' \r\n    GROUP BY T3.FSERIALID \r\n) T2 ON T1.FBILLTRACEID = T2.FBILLTRACEID \r\nWHERE T0.FFORBIDSTATUS = 'A' AND T1.FSTATE = '1' \r\nORDER BY T1.FINVID,T0.FNUMBER \r\n", tableName);
                snItems = DBUtils.ExecuteDynamicObject(ctx, sbSql, null, null, CommandType.Text).ToList<DynamicObject>();
            }
            return snItems;
        }

    }
}
