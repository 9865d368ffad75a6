/*
 * When rows of a bill are closed one by one, these methods work out which credit archive entries
 * the bill touches. They write the recalculated close amounts back to sales order credit rows.
 * They also rebuild the quantity-tracking rows in T_CRE_TRACK around a set of entry ids. The work
 * runs through session temp tables that are filled by SQL, read back and then dropped. The rest
 * are small list helpers that find distinct, deleted, new, target-form and source-form entry ids
 * from entry rows or from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;


namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 逐行关闭时，数据归档
        /// </summary>
        public List<long> GetBillArchiveEntryId(Context ctx, string formId, long billId)
        {
            //用于返回的结果
            List<long> lstArchiveEntryId = new List<long>();

            List<long> lstBillIds = new List<long>() { billId };


            // The same GID goes to both BuildCreditBillDataSql and GetCreditArchiveData, which
            // ties the bill data they write to the same run.
            string gid = CreditUtils.GetNextGID(ctx);

            CreditService service = new CreditService();


            CreditSystemParam param = CreditUtils.LoadCreditSystemParamData(ctx);
            // If credit control is off in the system parameters, an empty list comes back and no
            // temp tables are created.
            if (!param.StartCreditCtrl)
            {
                return lstArchiveEntryId;
            }
            List<CreditSetting> lstSettings = service.ReadCreditSetting(ctx);


            // Only the first credit setting whose BillFormId equals formId is used. With no match,
            // an empty list comes back.
            CreditSetting curSetting = lstSettings.Where(p => p.BillFormId == formId).FirstOrDefault();

            if (ObjectUtils.IsNullOrEmpty(curSetting))
            {
                return lstArchiveEntryId;
            }
            using (var scope = new SessionScope())
            {
                string tempTable = CreditUtils.CreateCreditReCalBillDataTable(ctx);

                // A flag of 0 means no credit bill data was built. The one temp table created so
                // far is dropped before the early return, because the archive temp table does not
                // exist yet.
                int flag = BuildCreditBillDataSql(ctx, curSetting, formId, lstBillIds, gid, tempTable);
                if (flag == 0)
                {
                    DBUtils.DropSessionTemplateTable(ctx, tempTable);
                    return lstArchiveEntryId;
                }

                string tempArchiveTable = CreditUtils.CreateReCalArchiveTempTable(ctx);

                GetCreditArchiveData(ctx, formId, tempArchiveTable, param, gid, tempTable);


                // Archive rows whose object type is BD_MATERIAL or BD_MATERIALGROUP are left out.
                // DISTINCT keeps an archive entry that appears on several rows from being returned
                // more than once.
                string sql = $@"SELECT distinct FARCHIVEENTRYID FROM {tempArchiveTable} WHERE FOBJECTTYPE NOT IN ('BD_MATERIAL','BD_MATERIALGROUP')";

                DynamicObjectCollection dyColl = DBUtils.ExecuteDynamicObject(ctx, sql);
                if (!ObjectUtils.IsNullOrEmpty(dyColl) && dyColl.Count > 0)
                {
                    foreach (DynamicObject d in dyColl)
                    {
                        long archiveEntryId = Convert.ToInt64(d["FARCHIVEENTRYID"]);

                        lstArchiveEntryId.Add(archiveEntryId);
                    }
                }
                // Both session temp tables are dropped before the scope ends, so later calls in
                // the same session start with fresh tables.
                DBUtils.DropSessionTemplateTable(ctx, tempTable);
                DBUtils.DropSessionTemplateTable(ctx, tempArchiveTable);
            }

            return lstArchiveEntryId;
        }

        /// <summary>
        /// 逐行关闭时，执行完数据归档后，需要把归档数据传给源单
        /// </summary>
        private void RebuildCloseBillEntry(Context ctx, string formId, string tempTable, List<long> lstEntryIds)
        {
            // Only SAL_SaleOrder is handled here. For any other formId the method does nothing.
            if (StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder"))  //销售订单
            {
                int length = lstEntryIds.Count();
                // The id list reaches SQL as a single table-valued parameter that fn_StrSplit
                // turns into rows. The cardinality hint passes the list length to the optimizer,
                // and the join keeps only the given entry ids.
                string filter = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", length.ToString());
                // Rows go in only when FMRPTERMINATESTATUS is 'B' and the bill, executed and close
                // amounts are out of balance by more than 0.1. For example, bill 100, executed 30
                // and close 50 give abs(100-30-50)=20, so the row is kept with new amount
                // 100-30=70 and diff 50+30-100=-20.
                string sql = $@"INSERT INTO {tempTable}(FENTRYID,FARCHIVEENTRYID,FBASEUNITQTY,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)
select t1.fentryid,t1.FARCHIVEENTRYID,t1.FBASEUNITQTY,t1.FCLOSECREDITAMOUNT,t1.FBILLCREDITAMOUNT-t1.FEXECCREDITAMOUNT,
	t1.FCLOSECREDITAMOUNT+t1.FEXECCREDITAMOUNT-t1.FBILLCREDITAMOUNT as fdiffamount,'FCLOSECREDITAMOUNT','{formId}'
 from T_SAL_ORDERENTRY_CRE t1
join T_SAL_ORDERENTRY t2 on t1.fentryid = t2.fentryid
inner join {filter} td on t2.FENTRYID = td.FID 
where (t2.FMRPTERMINATESTATUS ='B') 
    and abs(t1.FBILLCREDITAMOUNT-t1.FEXECCREDITAMOUNT-t1.FCLOSECREDITAMOUNT) > 0.1";

                List<SqlParam> paramList = new List<SqlParam>();
                // The entry ids are bound as udt_inttable, which matches the @FID placeholder used
                // by the split filter above.
                paramList.Add(new SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, lstEntryIds.ToArray()));
                DBUtils.Execute(ctx, sql, paramList);


                // Only temp rows for this formId that are tagged FCLOSECREDITAMOUNT are merged, so
                // other rows in the shared temp table are left alone. A row matches on both entry
                // id and archive entry id, and its close amount becomes FNEWAMOUNT.
                sql = $@"MERGE INTO T_SAL_ORDERENTRY_CRE LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,T1.FNEWAMOUNT
FROM {tempTable} T1
WHERE T1.FFORMID='{formId}' AND T1.FUPDATEFIELD='FCLOSECREDITAMOUNT'
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID )
WHEN MATCHED THEN UPDATE SET LT.FCLOSECREDITAMOUNT = TT.FNEWAMOUNT";
                DBUtils.Execute(ctx, sql);
            }
        }

        /// <summary>
        /// Creates the session temp table with the column layout that the INSERT in
        /// RebuildCloseBillEntry writes to. The amounts use decimal(23,10), and the text columns
        /// default to a single space rather than NULL.
        /// </summary>
        private string CreateReBuildCreditTempTable(Context ctx)
        {
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_REBUILDCREDIT", @"(FARCHIVEENTRYID int NOT NULL DEFAULT(0),
FENTRYID int NOT NULL DEFAULT(0),
FBASEUNITQTY decimal(23,10) NOT NULL DEFAULT(0),
FOLDAMOUNT decimal(23,10) NOT NULL DEFAULT(0),
FNEWAMOUNT decimal(23,10)  NOT NULL DEFAULT(0),
FDIFFAMOUNT decimal(23,10) NOT NULL DEFAULT(0),
FUPDATEFIELD varchar(36) NOT NULL DEFAULT(' '),
FFORMID varchar(36) NOT NULL DEFAULT(' ') )");
        }

        /// <summary>
        /// Returns the FENTRYID values without duplicates, in the order they first appear.
        /// List.Contains makes this quadratic in the number of rows.
        /// </summary>
        private List<long> GetOrderEntryIds(DynamicObjectCollection ordercreentrys)
        {
            List<long> lstEntryIds = new List<long>();
            foreach (DynamicObject entry in ordercreentrys)
            {
                long entryId = Convert.ToInt64(entry["FENTRYID"]);
                if (!lstEntryIds.Contains(entryId))
                {
                    lstEntryIds.Add(entryId);
                }
            }
            return lstEntryIds;
        }

        /// <summary>
        /// Returns the old ids that no longer appear in the current list. For example, current
        /// [1,2] and old [1,3] give [3].
        /// </summary>
        private List<long> GetDelEntryIds(List<long> lstentryIds, List<long> oldEntryIds)
        {
            List<long> lstDelEntryIds = new List<long>();
            if (oldEntryIds.Count < 0)
            {
                return lstDelEntryIds;
            }
            foreach (long oldEntryId in oldEntryIds)
            {
                if (!lstentryIds.Contains(oldEntryId))
                {
                    lstDelEntryIds.Add(oldEntryId);
                }
            }
            return lstDelEntryIds;
        }

        /// <summary>
        /// First takes the current ids that were not among the old ids. It then drops any that
        /// already have a row in the credit entry table for this bill. For example, current [1,2,4]
        /// and old [1] give [2,4], and if the credit table already holds 4 the result is [2].
        /// </summary>
        private List<long> GetNewEntryIds(Context ctx, List<long> lstentryIds, List<long> oldEntryIds, string creEntryTableName, long billId, string entryTableName, string entryPKFieldName, string billPkFieldName)
        {
            List<long> lstNewEntryIds = new List<long>();
            foreach (long entryId in lstentryIds)
            {
                if (!oldEntryIds.Contains(entryId))
                {
                    lstNewEntryIds.Add(entryId);
                }
            }
            if (lstNewEntryIds.Count > 0)
            {
                // The subquery limits the check to entry rows of this bill, so credit rows that
                // belong to other bills cannot remove a candidate.
                string sql = string.Format("SELECT FENTRYID FROM {0} WHERE FENTRYID IN (SELECT {1} FROM {2} WHERE {3} = {4}) ",
                    creEntryTableName, entryPKFieldName, entryTableName, billPkFieldName, billId);
                DynamicObjectCollection dyColl = DBUtils.ExecuteDynamicObject(ctx, sql);
                if (!ObjectUtils.IsNullOrEmpty(dyColl) && dyColl.Count > 0)
                {
                    foreach (DynamicObject d in dyColl)
                    {
                        long existEntryId = Convert.ToInt64(d["FENTRYID"]);
                        if (lstNewEntryIds.Contains(existEntryId))
                        {
                            lstNewEntryIds.Remove(existEntryId);
                        }
                    }
                }
            }
            return lstNewEntryIds;
        }

        /// <summary>
        /// Reads every entry id of the bill from the entity named by the setting's FENTRYKEY. The
        /// header entity's (index 0) primary key field name is the column that links entry rows to
        /// billId.
        /// </summary>
        private List<long> GetBillEntryIds(Context ctx, BusinessInfo info, DynamicObject cursetting, long billId)
        {
            string entryPkFieldName = info.GetEntity(cursetting["FENTRYKEY"].ToString()).EntryPkFieldName;
            string entryTableName = info.GetEntity(cursetting["FENTRYKEY"].ToString()).TableName;
            string billPkFieldName = info.GetEntity(0).EntryPkFieldName;
            string sql = string.Format("select {0} AS FENTRYID from {1} where {2} ={3} ", entryPkFieldName, entryTableName, billPkFieldName, billId);
            List<long> lstEntryIds = new List<long>();
            DynamicObjectCollection dyColl = DBUtils.ExecuteDynamicObject(ctx, sql);
            foreach (DynamicObject d in dyColl)
            {
                lstEntryIds.Add(Convert.ToInt64(d["FENTRYID"]));
            }
            return lstEntryIds;
        }

        /// <summary>
        /// Groups entry ids by FCREDITTARGETFORMID. One IdListData is made per distinct target
        /// form, in first-seen order, and rows with a blank target form are skipped. Duplicate
        /// entry ids within a group are added only once.
        /// </summary>
        private List<IdListData> GetTargetFormEntryIds(DynamicObjectCollection ordercreentrys)
        {
            List<IdListData> lstTargetData = new List<IdListData>();
            foreach (DynamicObject entry in ordercreentrys)
            {
                string targetFormId = Convert.ToString(entry["FCREDITTARGETFORMID"]);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(targetFormId))
                {
                    continue;
                }
                long entryId = Convert.ToInt64(entry["FENTRYID"]);
                IdListData targetData = lstTargetData.Find(o => o.Id == targetFormId);
                if (ObjectUtils.IsNullOrEmpty(targetData))
                {
                    targetData = new IdListData(targetFormId);
                    lstTargetData.Add(targetData);
                }
                List<long> entryIds = targetData.EntryIds;
                if (!entryIds.Contains(entryId))
                {
                    entryIds.Add(entryId);
                }
            }
            return lstTargetData;
        }

        /// <summary>
        /// Collects the ids of every row with a non-blank FCREDITSRCFORMID into one IdListData. Id
        /// is overwritten on each such row, so the last non-blank source form wins. For example,
        /// rows A (source X) and B (source Y) give Id Y with entries [A,B].
        /// </summary>
        private IdListData GetSrcFormEntryIds(DynamicObjectCollection ordercreentrys)
        {
            IdListData srcData = new IdListData();
            foreach (DynamicObject entry in ordercreentrys)
            {
                string srcFormId = Convert.ToString(entry["FCREDITSRCFORMID"]);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormId))
                {
                    continue;
                }
                srcData.Id = srcFormId;
                long entryId = Convert.ToInt64(entry["FENTRYID"]);
                if (!srcData.EntryIds.Contains(entryId))
                {
                    srcData.EntryIds.Add(entryId);
                }
            }
            return srcData;
        }

        /// <summary>
        /// Steps run in this order: gather the filters of earlier-priority settings, handle the
        /// current setting, then handle later-priority settings. Next, the matching T_CRE_TRACK
        /// rows are deleted and rebuilt from the temp table. Tracks are read through the setting's
        /// FENTRYIDFIELD column.
        /// </summary>
        private void ReBuildCreditTrackQty(Context ctx, BusinessInfo info, DynamicObjectCollection settings, string formId, List<string> entryIds)
        {
            DynamicObject curSetting = settings.Where(p => Convert.ToString(p["FBillFormId"]) == formId).FirstOrDefault();
            if (curSetting == null)
            {
                return;
            }
            long prior = Convert.ToInt64(curSetting["FPRIOR"]);
            string entryIdField = Convert.ToString(curSetting["FENTRYIDFIELD"]);
            // The last-source-form column is named by appending LAST to the setting's
            // FSRCFORMIDFIELD value.
            string lastSrcFormIdField = Convert.ToString(curSetting["FSRCFORMIDFIELD"]) + "LAST";
            int length = entryIds.Count();
            string filter = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", length.ToString());
            string sql = string.Format(@"select * from t_cre_track t1
INNER JOIN {0} TD on T1.{1}=TD.FID ", filter, entryIdField);
            SqlParam param = new SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, entryIds.ToArray());
            DynamicObjectCollection trackData = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, param);
            // If no track rows reference these entries, there is nothing to rebuild, and the
            // method returns before any temp table is created.
            if (ObjectUtils.IsNullOrEmpty(trackData) || trackData.Count == 0)
            {
                return;
            }
            string tempTable = GetRebuildTrackTempTableName(ctx, settings);
            DynamicObjectType tempType = PrepareTempCreTrackType(settings, tempTable);
            string totalFields = "";
            // Only settings with a lower FPRIOR and an FBIZTYPE of A count as earlier.
            // GetPreviousSetInfo adds their fields and conditions to filterInfo through ref.
            IEnumerable<DynamicObject> previousSettings = settings.Where(p => Convert.ToInt64(p["FPRIOR"]) < prior && Convert.ToString(p["FBIZTYPE"]) == "A");
            JSONObject filterInfo = new JSONObject();
            filterInfo["TotalFields"] = "";
            filterInfo["ORFilter"] = "";
            foreach (DynamicObject previousSetting in previousSettings)
            {
                GetPreviousSetInfo(previousSetting, trackData, ref filterInfo);
            }

            string orFilter = Convert.ToString(filterInfo["ORFilter"]);
            // Ids that do not parse as long are left out of the literal IN lists. They still take
            // part in the @FID parameter queries. For example, ["10","x","12"] gives a zero filter
            // of "in (0,10,12)" and an AND filter of "in (10,12)".
            List<string> numericEntryIds = entryIds.Where(id =>
            {
                long value;
                return long.TryParse(id, out value);
            }).ToList();
            string zeroEntryIds = "0," + ListUtils.JoinEx(numericEntryIds, ",", false);
            string andZeroFilter = string.Format(" {0} in ({1}) ", entryIdField, zeroEntryIds);
            string strEntryIds = ListUtils.JoinEx(numericEntryIds, ",", false);
            string andFilter = string.Format(" {0} in ({1}) ", entryIdField, strEntryIds);
            filterInfo["ANDFilter"] = andFilter;

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(orFilter))
            {
                // The OR conditions from earlier settings are narrowed to tracks whose entry id
                // field is 0 or one of the given ids.
                orFilter = string.Format("( ({0}) AND ({1}) )", orFilter, andZeroFilter);
                totalFields = Convert.ToString(filterInfo["TotalFields"]);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(totalFields) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(orFilter))
                {
                    // For each distinct non-blank last-source form among the tracks that has a
                    // setting, that setting's FISPUSHFIELD column is blanked on every track
                    // matching the OR filter.
                    sql = string.Format(@"select distinct {0} as FLastSrcFormId  from t_cre_track t1
INNER JOIN {1} TD on T1.{2}=TD.FID 
where {0} <> ' '", lastSrcFormIdField, filter, entryIdField);
                    param = new SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, entryIds.ToArray());
                    DynamicObjectCollection lastSrcData = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, param);
                    if (!ObjectUtils.IsNullOrEmpty(lastSrcData) && lastSrcData.Count > 0)
                    {
                        foreach (DynamicObject d in lastSrcData)
                        {
                            string lastsrcformId = Convert.ToString(d["FLastSrcFormId"]);
                            DynamicObject srcSetting = settings.Where(p => Convert.ToString(p["FBillFormId"]) == lastsrcformId).FirstOrDefault();
                            if (srcSetting != null)
                            {
                                string pushField = Convert.ToString(srcSetting["FISPUSHFIELD"]);
                                sql = string.Format("UPDATE T_CRE_TRACK SET {0} = ' ' WHERE {1} ", pushField, orFilter);
                                DBUtils.Execute(ctx, sql);
                            }
                        }
                    }
                    // The earlier-stage tracks are collapsed into the temp table as one row per
                    // combination of TotalFields. Each row gets a fresh FID and the summed base
                    // quantity.
                    sql = string.Format(@"INSERT INTO {0} (FID,{1},FBASEUNITQTY,FFLAG)
SELECT newid(),{1},sum(fbaseunitqty) AS FBASEUNITQTY,' ' FROM T_CRE_TRACK 
WHERE {2}
GROUP BY {1}", tempTable, totalFields, orFilter);
                    DBUtils.Execute(ctx, sql);
                }
            }

            DealCurrentSetInfo(ctx, info, curSetting, settings, trackData, tempTable, tempType, ref filterInfo);

            IEnumerable<DynamicObject> nextSettings = settings.Where(p => Convert.ToInt64(p["FPRIOR"]) > prior && Convert.ToString(p["FBIZTYPE"]) == "A");
            foreach (DynamicObject nextSetting in nextSettings)
            {
                DealNextSetInfo(ctx, nextSetting, settings, trackData, tempTable, tempType, ref filterInfo);
            }

            // The filter and field list are read again because DealCurrentSetInfo and
            // DealNextSetInfo receive filterInfo by ref, and any changes they make must reach the
            // delete and insert below.
            orFilter = Convert.ToString(filterInfo["ORFilter"]);
            totalFields = Convert.ToString(filterInfo["TotalFields"]);
            string deleteFilter = CombineAndFilter(andFilter, andZeroFilter, orFilter);
            // The delete must run before the insert. Otherwise the rebuilt rows from the temp
            // table would sit beside the old ones and double the tracked quantity.
            sql = string.Format("DELETE T_CRE_TRACK WHERE  ({0})", deleteFilter);
            DBUtils.Execute(ctx, sql);
            sql = string.Format(@"INSERT INTO T_CRE_TRACK (FID,FBASEUNITQTY,FFLAG,FSRCID,{0})
SELECT FID,FBASEUNITQTY,' ',FSRCID,{0} FROM {1} ", totalFields, tempTable);
            DBUtils.Execute(ctx, sql);
            // The temp table is removed once its rows have been copied into T_CRE_TRACK.
            DeleteTrackTempTableName(ctx, tempTable, true);
        }

        /// <summary>
        /// With no OR filter, the plain AND filter on the given ids is returned. Otherwise the
        /// zero-inclusive id filter and the OR filter are joined with AND, so rows keyed by 0 are
        /// included only when they also meet the OR conditions.
        /// </summary>
        private string CombineAndFilter(string andfilter, string andzerofilter, string orfilter)
        {
            string filter = andfilter;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(orfilter))
            {
                filter = string.Format("( ({0}) AND ({1}) )", andzerofilter, orfilter);
            }
            return filter;
        }
    }
}
