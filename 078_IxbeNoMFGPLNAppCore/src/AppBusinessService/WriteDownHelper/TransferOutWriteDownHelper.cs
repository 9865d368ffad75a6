/*
 * Finds the requirement order rows to write down for transfer-out and transfer-in bill entries,
 * and the reserve-linked requirement rows that match organization, material and auxiliary-property
 * combinations. GetLinkRoBill picks the entry table from DestFormId, gets link rows to
 * T_PLN_REQUIREMENTORDER through GetInstanceEntry, and maps each bill entry to requirement ids
 * with FindSrcEntryIds. It then loads those requirements and turns each one into an add-type
 * write-down item. GetReserveWriteDownInfo runs a single query against a session temp table built
 * from the arguments and groups the result rows by each argument's Key.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService.WriteDownHelper
{
    public class TransferOutWriteDownHelper : AbstractWtiteDownHelper
    {
        #region 需求、当前反写行列表
        public override Dictionary<long, IEnumerable<ROWriteDownItem>> GetLinkRoBill(Context ctx, IEnumerable<long> entryIds)
        {
            Dictionary<long, IEnumerable<ROWriteDownItem>> pairs = new Dictionary<long, IEnumerable<ROWriteDownItem>>();
            // Any DestFormId other than the two transfer forms leaves the table name empty, and it
            // is passed on unchanged.
            string curEntryEntity = string.Empty;
            if (StringUtils.EqualsIgnoreCase(this.DestFormId, "STK_TRANSFEROUT"))
            {
                curEntryEntity = "T_STK_STKTRANSFEROUTENTRY";
            }
            else if (StringUtils.EqualsIgnoreCase(this.DestFormId, "STK_TRANSFERIN"))
            {
                curEntryEntity = "T_STK_STKTRANSFERINENTRY1";
            }
            string demandEntryEntity = "T_PLN_REQUIREMENTORDER";
            IEnumerable<DynamicObject> instEntId = this.GetInstanceEntry(ctx, entryIds, curEntryEntity, demandEntryEntity);
            if (ListUtils.IsEmpty(instEntId))
            {
                return pairs;
            }
            // Maps each current bill entry id to the ids of its linked requirement rows.
            Dictionary<long, List<long>> dictionary = this.FindSrcEntryIds(entryIds, demandEntryEntity, curEntryEntity, instEntId);
            // Flattens and de-duplicates all linked ids so each requirement is loaded once; for
            // example, entry 1→[10,11] and entry 2→[11] give [10,11].
            long[] demandEntryIds = (from ss in dictionary
                                                              select ss.Value).SelectMany(s => s).Distinct().ToArray();
            if (ListUtils.IsEmpty(demandEntryIds))
            {
                return pairs;
            }
            // The ids are boxed to object because the loader takes an object array; the row type
            // comes from the requirement order metadata.
            IEnumerable<DynamicObject> requirements = IxbeNo.MFG.App.MFGDataManagerUtil.LoadDataWithCache(ctx, (from s in demandEntryIds
                                                                                                                      select (object)s).ToArray(), this.RequirementMetadata(ctx).BusinessInfo.GetDynamicObjectType(), false, null);
            if (ListUtils.IsEmpty(requirements))
            {
                return pairs;
            }
            // Grouping by Id and keeping the first row means a repeated Id in the loaded set
            // cannot make ToDictionary throw.
            Dictionary<long, DynamicObject> requirementDic = (from g in requirements
                                                              group g by g.GetDynamicValue<long>("Id", 0L)).ToDictionary(d => d.Key, v => v.First());
            foreach (long id in entryIds)
            {
                instEntId = this.GetInstanceEntry(ctx, entryIds, curEntryEntity, demandEntryEntity);
                List<long> rouserpids = new List<long>();
                // Entries with no linked requirement get no key in the result. Entries whose
                // linked requirements were not loaded still get a key, with an empty list.
                if (dictionary.TryGetValue(id, out rouserpids))
                {
                    List<ROWriteDownItem> relateROWriteDownItems = new List<ROWriteDownItem>();
                    foreach (long roserpid in rouserpids)
                    {
                        DynamicObject roBillEntryRow;
                        if (requirementDic.TryGetValue(roserpid, out roBillEntryRow))
                        {
                            // Each item writes down the requirement's whole remaining base
                            // quantity, with no reserve row (ReserveId 0) and priority -1.
                            ROWriteDownItem roRowItem = new ROWriteDownItem(roBillEntryRow);
                            roRowItem.ReserveId = 0L;
                            roRowItem.WriteDownQty = roBillEntryRow.GetDynamicValue<decimal>("ReMainBaseQty", 0);
                            roRowItem.WriteDownType = Enums.Enu_WriteDownType.AddWriteDown;
                            roRowItem.ReserveProprity = -1L;
                            roRowItem.DemandEntryId = roserpid;
                            relateROWriteDownItems.Add(roRowItem);
                        }
                    }
                    // Dictionary.Add throws if entryIds holds the same linked id twice.
                    pairs.Add(id, relateROWriteDownItems);
                }
            }
            return pairs;
        }
        #endregion
        #region 获取需待反写的预留、需求行

        /// <summary>
        /// 获取需待反写的预留、需求行
        /// 结构键为：【预留】和【需求】通过组织+物料+辅助属性组合生成key
        /// </summary>
        public override Dictionary<string, IEnumerable<DynamicObject>> GetReserveWriteDownInfo(Context ctx, List<GetReserveArgs> reserveArgs)
        {
            //利用合并SQL到一起减少与数据库的交互次数
            Dictionary<string, IEnumerable<DynamicObject>> results = new Dictionary<string, IEnumerable<DynamicObject>>();
            // Keeps the session temp table's create, bulk insert, query and drop within one
            // session scope.
            using (new SessionScope())
            {
                string sessionTableSchema = "(FSRCID INT,FDESTID INT,FMTRLID INT,FAUXPROPID INT,FKEY varchar(36))";
                string sessionTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_WriteOrgMap", sessionTableSchema);
                // The DataTable is named after the created session table, so BulkInserts writes
                // into it. Its columns mirror the declared schema.
                System.Data.DataTable wirteOrgMap = new System.Data.DataTable(sessionTableName);
                DataColumn column = new DataColumn("FSRCID", Type.GetType("System.Int32"));
                wirteOrgMap.Columns.Add(column);
                column = new DataColumn("FDESTID", Type.GetType("System.Int64"));
                wirteOrgMap.Columns.Add(column);
                column = new DataColumn("FMTRLID", Type.GetType("System.Int64"));
                wirteOrgMap.Columns.Add(column);
                column = new DataColumn("FAUXPROPID", Type.GetType("System.Int64"));
                wirteOrgMap.Columns.Add(column);
                column = new DataColumn("FKEY", Type.GetType("System.String"));
                wirteOrgMap.Columns.Add(column);
                // Adds one row per argument. Repeated arguments give repeated rows, and each one
                // repeats the joined requirement rows in the result.
                foreach (var info in reserveArgs)
                {
                    DataRow dr = wirteOrgMap.NewRow();
                    dr.BeginEdit();
                    dr["FMTRLID"] = info.MtrlId;
                    dr["FSRCID"] = info.SrcOrgId;
                    dr["FDESTID"] = info.DestOrgId;
                    dr["FAUXPROPID"] = info.AuxPropId;
                    dr["FKEY"] = info.Key;
                    dr.EndEdit();
                    wirteOrgMap.Rows.Add(dr);
                }
                // With no arguments the query is skipped and an empty dictionary is returned.
                if (wirteOrgMap.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, wirteOrgMap);
                    // Indexes the source and destination organization columns that the join below
                    // filters on.
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, sessionTableName, "FSRCID,FDESTID", "IDX_TM_PLN_WriteOrgMap");
                    List<SqlParam> parameters = new List<SqlParam>();
                    // Keeps only reserve links whose type is not "0", whose supply form is the
                    // requirement order, and requirements that match fixed closed and document
                    // status codes and have remaining base quantity above 0.
                    parameters.Add(new SqlParam("@ReserveType", KDDbType.String, "0" ));
                    parameters.Add(new SqlParam("@DemandFormId", KDDbType.String, "PLN_REQUIREMENTORDER" ));
                    parameters.Add(new SqlParam("@IsClosed", KDDbType.String,"A" ));
                    parameters.Add(new SqlParam("@DocumentStatus", KDDbType.String, "C" ));
                    parameters.Add(new SqlParam("@RemainBaseQty", KDDbType.Decimal, 0 ));
                    StringBuilder builder = new StringBuilder();
                    //获取对应的需求信息，不要求是那届业务发生 原则上只要满足 组织+物料+辅助属性+反写顺序 就可进行反写
                    builder.AppendLine(" SELECT RO.FID as fid,T3.FENTRYID as freserveId,T3.FBASEQTY as fbaseqty,T3.FPRIORITY AS fpriority,T4.FKEY AS FKEY FROM T_PLN_REQUIREMENTORDER RO");
                    builder.AppendLine(" INNER JOIN");
                    builder.AppendLine(" (SELECT T1.FENTRYID,T1.FBASEQTY,T1.FSUPPLYINTERID,T0.FRESERVETYPE,T0.FPRIORITY FROM T_PLN_RESERVELINK T0 INNER JOIN T_PLN_RESERVELINKENTRY T1"); ;
                    builder.AppendLine(" ON T0.FID = T1.FID AND T0.FRESERVETYPE<>@ReserveType WHERE T1.FSUPPLYFORMID = @DemandFormId");
                    builder.AppendLine(" ) T3 ON RO.FID = T3.FSUPPLYINTERID");
                    builder.AppendFormat(" INNER JOIN {0} T4 ON RO.FMATERIALID = T4.FMTRLID AND RO.FDEMANDORGID = T4.FDESTID AND RO.FSUPPLYORGID = T4.FSRCID AND RO.FAUXPROPID = T4.FAUXPROPID ",sessionTableName);
                    builder.AppendLine(" WHERE RO.FISCLOSED = @IsClosed AND RO.FDOCUMENTSTATUS = @DocumentStatus AND RO.FREMAINBASEQTY>@RemainBaseQty ");
                    // This order decides which rows the caller writes down first: reserve type
                    // ascending, then higher priority, then earlier firm finish date.
                    builder.AppendLine(" ORDER BY T3.FRESERVETYPE,T3.FPRIORITY DESC,RO.FFIRMFINISHDATE");
                    var dynamicIntanceCollection = AppServiceContext.DBService.ExecuteDynamicObject(ctx, builder.ToString(), null, null, CommandType.Text, parameters.ToArray());
                    // LINQ GroupBy keeps the source order inside each group, so every key's list
                    // still follows the SQL ORDER BY.
                    var group = dynamicIntanceCollection.GroupBy(o => o["FKEY"].ToString()) ;
                    foreach (var item in group)
                    {
                        results.Add(item.Key, item.ToList());
                    }
                }
                // The temp table is dropped whether or not any rows were inserted.
                DBUtils.DropSessionTemplateTable(ctx, sessionTableName);
            }
            return results;
        }
        #endregion
    }
}
