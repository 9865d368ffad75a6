/*
 * Links sales outbound entries to the sales order entries they came from, and to the requirement
 * orders reserved against those order entries, so those reservations can be written down.
 * GetLinkRoBill maps each outbound entry id to write-down items built from reserve links whose
 * demand is the source order entry and whose supply is a requirement order. RepairCurrentBills
 * takes that map, looks up org and material pairs for each outbound entry, and appends corrected
 * clones of rows to the caller's list. GetReserveWriteDownInfo finds matching open requirement
 * orders for each request key, sorted for allocation. The last two methods stage ids in a session
 * temp table created and dropped inside a SessionScope.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService.WriteDownHelper
{
    /// <summary>
    /// 销售出库时回写的帮助类
    /// </summary>
    public class SaleOutStockWriteDownHelper : AbstractWtiteDownHelper
    {
        /// <summary>
        /// 源头单据内码
        /// </summary>
        public override string SourceFormId
        {
            get
            {
                return "SAL_OUTSTOCK";
            }
        }

        /// <summary>
        /// 目标单据内码
        /// </summary>
        public override string DestFormId
        {
            get
            {
                // Passed as the demand form filter in GetLinkRoBill, so only reserve links whose
                // demand side is a sales order entry are read.
                return "SAL_SaleOrder";
            }
        }

        /// <summary>
        /// 根据当前单的分录行内码，查出对应销售订单的预留关系上的需求单信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">当前单的分录行内码</param>
        /// <returns>当前单的分录行内码，对应销售订单的预留关系上的需求单信息</returns>
        public override Dictionary<long, IEnumerable<ROWriteDownItem>> GetLinkRoBill(Context ctx, IEnumerable<long> entryIds)
        {
            Dictionary<long, IEnumerable<ROWriteDownItem>> result = new Dictionary<long, IEnumerable<ROWriteDownItem>>();

            string entitKey = "T_SAL_OUTSTOCKENTRY";
            string destKey = "T_SAL_ORDERENTRY";

            // An empty result returns a dictionary with no keys at all, unlike the main loop
            // below, which adds a key for every entry id.
            IEnumerable<DynamicObject> dataObjs = GetInstanceEntry(ctx, entryIds, entitKey, destKey);
            if (ListUtils.IsEmpty(dataObjs))
            {
                return result;
            }

            // billLinkInfo maps each outbound entry id to its source sales order entry ids; these
            // ids are later matched against DemandEntryId on the reserve links.
            var billLinkInfo = FindSrcEntryIds(entryIds, destKey, entitKey, dataObjs);
            // Distinct sales order entry ids across all outbound entries, so each one is sent to
            // the query only once.
            var entIds = billLinkInfo.SelectMany(ss => ss.Value).Distinct().ToArray();
            if (ListUtils.IsEmpty(entIds))
            {
                return result;
            }

            // The SQL returns only reserve link header ids; LoadDataWithCache then loads the full
            // reserve link objects, including their entries, through the reserve link metadata.
            string querySql = string.Format(@"SELECT t0.FID FROM T_PLN_RESERVELINK T0
                                    inner join table(fn_StrSplit(@FID, ',', 1)) T1 on t0.FDEMANDENTRYID = t1.fid 
                                    WHERE FDEMANDFORMID = @DestFormId ");

            var paramObject = new List<SqlParam>();
            paramObject.Add(new SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, entIds));
            paramObject.Add(new SqlParam("@DestFormId", Kingdee.BOS.KDDbType.String, DestFormId));
            var linkEnts = MFGDataManagerUtil.LoadDataWithCache(ctx, ReserveLinkMetadata(ctx).BusinessInfo.GetDynamicObjectType(), querySql, false, null, paramObject.ToArray());

            // Grouped by demand entry id because one sales order entry can carry several reserve
            // links.
            var linkDict = linkEnts.GroupBy(o => Convert.ToInt64(o["DemandEntryId"])).ToDictionary(o => o.Key);

            foreach (var entryId in entryIds)
            {
                var copyResult = new List<ROWriteDownItem>();
                // Every input entry id gets a key, possibly with an empty list, so callers can
                // index the result without a missing-key check.
                result.Add(entryId, copyResult);
                List<long> destIds = new List<long>();
                if (!billLinkInfo.TryGetValue(entryId, out destIds))
                {
                    continue;
                }
                foreach (var destId in destIds)
                {
                    IGrouping<long, DynamicObject> tempLinks = null;
                    if (linkDict.TryGetValue(destId, out tempLinks))
                    {
                        foreach (var obj in tempLinks)
                        {
                            var item = (ReserveLinkView)obj;
                            foreach (var entity in item.EntityList)
                            {
                                // Only reserve entries supplied by a requirement order yield
                                // write-down items; other supply forms are skipped.
                                if (entity.SupplyFormID_Id.Equals("PLN_REQUIREMENTORDER"))
                                {
                                    // Loads the requirement order named by SupplyInterID; if
                                    // nothing comes back, this reserve entry adds no item.
                                    var reqOption = MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { entity.SupplyInterID }, RequirementMetadata(ctx).BusinessInfo.GetDynamicObjectType(), false, null);
                                    if (reqOption.FirstOrDefault() != null)
                                    {
                                        var copyItem = new ROWriteDownItem(reqOption.FirstOrDefault());
                                        copyItem.ReserveId = entity.Id;
                                        // The write-down quantity is the reserve entry's base
                                        // supply quantity. DemandEntryId holds the sales order
                                        // entry id, which RepairCurrentBills later stores as
                                        // FSRCID.
                                        copyItem.WriteDownQty = entity.BaseSupplyQty;
                                        copyItem.WriteDownType = Enums.Enu_WriteDownType.Driver;
                                        copyItem.ReserveProprity = item.Priority;
                                        copyItem.DemandEntryId = destId;
                                        copyResult.Add(copyItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 修正当前单的 行数组值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="linkRoRows">当前单行内码 与 新增的跟进单信息</param>
        /// <param name="srcOrgField">源头单据的组织字段</param>
        /// <param name="destOrgField">目标单据的组织字段</param>
        /// <param name="operationItems">当前单</param>
        public override void RepairCurrentBills(Context ctx, Dictionary<long, IEnumerable<ROWriteDownItem>> linkRoRows, Field srcOrgField, Field destOrgField, List<DynamicObject> operationItems)
        {
            // With no link map or no rows there is nothing to repair, and operationItems is left
            // as it is.
            if (ListUtils.IsEmpty(linkRoRows) || ListUtils.IsEmpty(operationItems))
            {
                return;
            }
            DynamicObjectCollection dynamicObjectCollection;
            using (new SessionScope())
            {
                // Each temp row pairs a sales order entry id (FSRCID) with the outbound entry id
                // it links to (FDESTID), one row per write-down item.
                string columsSql2 = "(FSRCID INT, FDESTID INT)";
                string tableName2 = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_WriteOrgMap", columsSql2);
                DataTable dt = new DataTable(tableName2);
                dt.Columns.Add(new DataColumn("FSRCID", typeof(System.Int64)));
                dt.Columns.Add(new DataColumn("FDESTID", typeof(System.Int64)));
                foreach (var item in linkRoRows)
                {
                    if (!ListUtils.IsEmpty(item.Value))
                    {
                        foreach (var subItem in item.Value)
                        {
                            var dr = dt.NewRow();
                            dr.BeginEdit();
                            dr["FSRCID"] = subItem.DemandEntryId;
                            dr["FDESTID"] = item.Key;
                            dr.EndEdit();
                            dt.Rows.Add(dr);
                        }
                    }
                }

                // When every map value is empty, the temp table is dropped here before returning,
                // because the normal drop further down is never reached.
                if (dt.Rows.Count == 0)
                {
                    DBUtils.DropSessionTemplateTable(ctx, tableName2);
                    return;
                }

                DBUtils.BulkInserts(ctx, dt);

                // 获取对应关系 销售出库单+分录->销售订单+分录
                string sql = string.Format(@" 
SELECT DISTINCT TS0.FID AS FSID, TS1.FENTRYID AS FSEID, TS1.FSUPPLYORGID AS FSORGID, TSM2.FMATERIALID AS FSMTRLID, 
TT0.FID AS FTID, TT1.FENTRYID AS FTEID, TT0.FSTOCKORGID AS FTORGID, TT1.FMATERIALID AS FTMTRLID 
FROM T_SAL_OUTSTOCKENTRY TT1 
INNER JOIN T_SAL_OUTSTOCK TT0 ON TT0.FID=TT1.FID 
INNER JOIN {0} TT ON TT.FDESTID=TT1.FENTRYID 
INNER JOIN T_SAL_ORDERENTRY TS1 ON TS1.FENTRYID=TT.FSRCID 
INNER JOIN T_SAL_ORDER TS0 ON TS0.FID=TS1.FID 
INNER JOIN T_BD_MATERIAL TSM ON TSM.FMATERIALID=TS1.FMATERIALID 
INNER JOIN T_BD_MATERIAL TSM2 ON TSM2.FMASTERID=TSM.FMASTERID AND TSM2.FUSEORGID=TS1.FSUPPLYORGID 
", tableName2);
               
                // The query joins each pair to the outbound entry and header and the order entry
                // and header. It also joins to the copy of the order's material that has the same
                // master id and belongs to the order entry's supply org. Columns prefixed FS come
                // from the order side and FT from the outbound side. FTORGID is the outbound stock
                // org.
                dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sql);
                // The table is dropped before the result check, so both the empty and the
                // non-empty paths release it.
                DBUtils.DropSessionTemplateTable(ctx, tableName2);
                if (ListUtils.IsEmpty(dynamicObjectCollection))
                {
                    return;
                }
            }

            // Keyed by outbound entry id. If one outbound entry maps to several order entries,
            // only the first returned row is kept.
            var querySaleOrderDict = dynamicObjectCollection.GroupBy(g => g.GetDynamicValue<long>("FTEID", 0)).ToDictionary(d => d.Key, v => v.First());

            List<DynamicObject> needRepair = new List<DynamicObject>();
            // Clones are gathered in needRepair and appended after the loop, so the list is not
            // changed while it is read. Rows with no match in the dictionary are left untouched.
            for (int index = operationItems.Count - 1; index >= 0; index--)
            {
                var currentItem = operationItems[index];
                var srcOrgId = currentItem.GetDynamicValue<long>(srcOrgField.Key, 0);
                var destOrgId = currentItem.GetDynamicValue<long>(destOrgField.Key, 0);
                var currentEntId = currentItem.GetDynamicValue<long>("FENTRYID", 0);
                DynamicObject saleOrderEntry = null;
                if (querySaleOrderDict.TryGetValue(currentEntId, out saleOrderEntry))
                {
                    var stockOrgId = saleOrderEntry.GetDynamicValue<long>("FTORGID", 0);
                    var sorgOrgId = saleOrderEntry.GetDynamicValue<long>("FSORGID", 0);
                    // Example: a row with source org 100 and destination org 200, whose outbound
                    // stock org is 100 and whose order supply org is 300, does not match. A clone
                    // is made with source org 100, destination org 300, and the material id as
                    // seen in org 300.
                    if (stockOrgId != srcOrgId || sorgOrgId != destOrgId)
                    {
                        var mtrlId = saleOrderEntry.GetDynamicValue<long>("FSMTRLID", 0);
                        // The clone is the row that is changed; the original row stays in
                        // operationItems alongside it.
                        var copy = OrmUtils.Clone(currentItem, false, true) as DynamicObject;
                        copy.SetDynamicObjectItemValue(srcOrgField.Key, stockOrgId);
                        copy.SetDynamicObjectItemValue(destOrgField.Key, sorgOrgId);
                        copy.SetDynamicObjectItemValue("FMaterialID", mtrlId);
                        needRepair.Add(copy);
                    }
                }
            }
          
            if (!ListUtils.IsEmpty(needRepair))
            {
                operationItems.AddRange(needRepair);
            }
        }

        /// <summary>
        /// 查找当前单整体可履行量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reserveArgs">请求的数据</param>
        /// <returns>当前单整体可履行量</returns>
        public override Dictionary<string, IEnumerable<DynamicObject>> GetReserveWriteDownInfo(Context ctx, List<GetReserveArgs> reserveArgs)
        {
            Dictionary<string, IEnumerable<DynamicObject>> result = new Dictionary<string, IEnumerable<DynamicObject>>();
            using (new SessionScope())
            {
                // One temp row per request argument. FKEY carries the caller's key back through
                // the query so results can be grouped per request.
                string columsSql = "(FSRCID INT,FDESTID INT,FMTRLID INT,FAUXPROPID INT,FKEY varchar(36))";

                string tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_WriteOrgMap", columsSql);
                DataTable dt = new DataTable(tableName);
                dt.Columns.Add(new DataColumn("FSRCID", typeof(int)));
                dt.Columns.Add(new DataColumn("FDESTID", typeof(System.Int64)));
                dt.Columns.Add(new DataColumn("FMTRLID", typeof(System.Int64)));
                dt.Columns.Add(new DataColumn("FAUXPROPID", typeof(System.Int64)));
                dt.Columns.Add(new DataColumn("FKEY", typeof(string)));
                foreach (var item in reserveArgs)
                {
                    var dr = dt.NewRow();
                    dr.BeginEdit();
                    dr["FMTRLID"] = item.MtrlId;
                    dr["FSRCID"] = item.SrcOrgId;
                    dr["FDESTID"] = item.DestOrgId;
                    dr["FAUXPROPID"] = item.AuxPropId;
                    dr["FKEY"] = item.Key;
                    dr.EndEdit();
                    dt.Rows.Add(dr);
                }

                // With no arguments the query is skipped and an empty dictionary is returned; the
                // table is still dropped below.
                if (dt.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, dt);
                    // Indexes the temp table on the org pair used in the join below.
                    IxbeNo.MFG.App.AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, tableName, "FSRCID,FDESTID", "IDX_TM_PLN_WriteOrgMap");

                    var paramObject = new List<SqlParam>();
                    paramObject.Add(new SqlParam("@ReserveType", Kingdee.BOS.KDDbType.String, "0"));
                    paramObject.Add(new SqlParam("@DemandFormId", Kingdee.BOS.KDDbType.String, "PLN_REQUIREMENTORDER"));
                    paramObject.Add(new SqlParam("@IsClosed", Kingdee.BOS.KDDbType.String, "A"));
                    paramObject.Add(new SqlParam("@DocumentStatus", Kingdee.BOS.KDDbType.String, "C"));
                    paramObject.Add(new SqlParam("@RemainBaseQty", Kingdee.BOS.KDDbType.Decimal, 0));
                    StringBuilder builder = new StringBuilder();
                    // Selects requirement orders that are supply on reserve link entries of links
                    // whose reserve type differs from the given value. It matches them to temp
                    // rows by material, aux property, demand org (FDESTID) and supply org
                    // (FSRCID). Only orders with the given closed and document status flags, and a
                    // remaining base quantity above zero, are kept.
                    builder.AppendLine(" SELECT RO.FID as fid,T3.FEntryId as freserveId,T3.FBASEQTY as fbaseqty,T3.FPRIORITY AS fpriority,T4.FKEY FROM T_PLN_REQUIREMENTORDER RO");
                    builder.AppendLine(" INNER JOIN");
                    builder.AppendLine(" (SELECT T1.FENTRYID,T1.FBASEQTY,T1.FSUPPLYINTERID,T0.FRESERVETYPE,T0.FPRIORITY FROM T_PLN_RESERVELINK T0 INNER JOIN T_PLN_RESERVELINKENTRY T1");
                    builder.AppendLine(" ON T0.FID = T1.FID AND T0.FRESERVETYPE<>@ReserveType WHERE T1.FSUPPLYFORMID = @DemandFormId");
                    builder.AppendLine(" ) T3 ON RO.FID = T3.FSUPPLYINTERID ");
                    builder.AppendFormat(" INNER JOIN {0} T4 ON RO.FMATERIALID = T4.FMTRLID AND RO.FDEMANDORGID = T4.FDESTID AND RO.FSUPPLYORGID = T4.FSRCID AND RO.FAUXPROPID = T4.FAUXPROPID ", tableName);
                    builder.AppendLine(" WHERE RO.FISCLOSED = @IsClosed AND RO.FDOCUMENTSTATUS = @DocumentStatus AND RO.FREMAINBASEQTY > @RemainBaseQty ");
                    // Sorted by reserve type, then priority descending, then firm finish date, so
                    // callers can allocate against the rows in this order.
                    builder.AppendLine(" ORDER BY T3.FRESERVETYPE,T3.FPRIORITY DESC,RO.FFIRMFINISHDATE ");
                    var dynamicObjectCollection = IxbeNo.MFG.App.AppServiceContext.DBService.ExecuteDynamicObject(ctx, builder.ToString(), null, null, CommandType.Text, paramObject.ToArray());
                    // LINQ GroupBy keeps the query's sort within each group. Keys with no matching
                    // requirement order are absent from the result rather than mapped to an empty
                    // list.
                    var groupEnts = dynamicObjectCollection.GroupBy(o => o["FKEY"].ToString());
                    foreach (var item in groupEnts)
                    {
                        result.Add(item.Key, item.ToList());
                    }
                }
                DBUtils.DropSessionTemplateTable(ctx, tableName);
            }
            return result;
        }

    }
}
