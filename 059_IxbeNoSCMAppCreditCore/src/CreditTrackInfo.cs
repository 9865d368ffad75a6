/*
 * Builds and updates credit tracking rows in T_CRE_TRACK for the entries of the bills in one
 * session, by walking the upstream source chain stored level by level in a relation temp table.
 * InsertTrack is the entry point. UpdateSrcRelationFlag marks rows to skip as 'N', and
 * InsertTrackByFlag turns those rows into standalone tracks (new track rows for the current entry
 * with blank push and source-form columns) and then deletes them. Rows still flagged 'A' or 'B'
 * either go to UpdateSrcTrack, which matches them against existing tracks of a configured source
 * form, or go to SaveTrackByBatchBillId, which lifts them one more level up, to level 5 at most.
 * Matching runs in batches of nbatchcount rows through DealRelationTrack and
 * InsertTrackByRelation, which split, claim or add tracks by base-unit quantity through a scratch
 * table, and handled rows get flag 'E'.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 操作追踪单
    /// </summary>
    public class CreditTrackInfo
    {
        /// <summary>
        /// Loads the credit bill settings once and keeps the one whose BillFormId matches
        /// thisformId, ignoring case. setting stays null when nothing matches, and the
        /// track-writing methods read their column names from it, so the current form must be
        /// configured. gId scopes every relation-table statement, tempTrackTableName names the
        /// scratch table, strbillId only appears in log messages, and billprior is compared with
        /// FPRIOR.
        /// </summary>
        public CreditTrackInfo(Context ctx, string thisformId, string relTable, string gId, string tempTrackTableName, string strbillId, int billprior)
        {
            creditService = new CreditService();
            creditsettings = creditService.ReadCreditSetting(ctx);
            formId = thisformId;
            setting = creditsettings.Where(p => StringUtils.EqualsIgnoreCase(p.BillFormId, formId)).FirstOrDefault();
            TempUpdateTrackTableName = tempTrackTableName;
            RelationTable = relTable;
            SessionId = gId;
            strBillIds = strbillId;
            ThisBillPrior = billprior;
        }

        /// <summary>
        /// 操作追踪关联关系临时表
        /// </summary>
        protected string RelationTable="" ;

        /// <summary>
        /// 信用单据设置
        /// </summary>
        protected CreditSetting setting;

        /// <summary>
        /// 信用单据设置
        /// </summary>
        protected List<CreditSetting> creditsettings = new List<CreditSetting>();
        /// <summary>
        /// Scratch table that InsertTrackByRelation empties, bulk-loads and reads for each batch;
        /// both DataTables it builds carry this name.
        /// </summary>
        protected string TempUpdateTrackTableName;

        protected CreditService creditService = new CreditService();

        /// <summary>
        ///每批处理量
        /// </summary>
        protected int nbatchcount = 20000;
        /// <summary>
        /// 单据类型
        /// </summary>
        protected string formId;

        /// <summary>
        /// FSESSIONID value that every read, insert, update and delete on the relation table
        /// filters by, so rows of other sessions in the same table are left alone.
        /// </summary>
        protected string SessionId;

        /// <summary>
        /// Priority of the current bill; UpdateSrcRelationFlag marks rows whose source form has a
        /// greater FPRIOR in T_CRE_CREDITBILLPROP as 'N'.
        /// </summary>
        protected int ThisBillPrior;
        /// <summary>
        /// Bill id text that only appears in log messages.
        /// </summary>
        protected string strBillIds = "";

        /// <summary>
        /// 写日志
        /// </summary>
        public bool needWriteLog = true;


        /// <summary>
        /// Handles level 0, where each relation row links an entry of the current bills to its
        /// direct source entry. Flags are refreshed and 'N' rows become standalone tracks first, so
        /// the queries below only see rows still flagged 'A' or 'B'. creditset only supplies the
        /// BillFormId whose source rows the first pass skips; the track columns that get written
        /// come from the setting field.
        /// </summary>
        public void InsertTrack(Context ctx, CreditSetting creditset)
        {
            var entryId = creditset.EntryIdField;
            var srcFormId = creditset.SrcFormIdField;
            var srcFormIdLast = srcFormId + "LAST";
            var isPush = creditset.IsPushField;
            var price = creditset.PriceField;

            var service = new CreditService();

            //清标志
            UpdateSrcRelationFlag(ctx, formId, 0);
            //1.零层的update根据flag来决定插入追踪单
            InsertTrackByFlag(ctx, 0);
            //查找引用单据，获取下一级别处理
            var sql = string.Format(@"SELECT distinct t1.FSRCFORMID as FSrcFormId
FROM {0} t1   
join  T_CRE_CREDITBILLSET ts on t1.FSRCFORMID = ts.FBillFormId 
WHERE T1.FSESSIONID = '{1}' AND T1.FLEVEL = 0 AND T1.FFLAG IN ('A','B') ", this.RelationTable, SessionId);
            //遍历处理一级
            var dt = DBUtils.ExecuteDynamicObject(ctx, sql);
            // First pass: each configured source form other than the current one is matched to
            // existing tracks by UpdateSrcTrack, which flags its rows 'E' so the second pass no
            // longer sees them. Forms that T_CRE_CREDITBILLSET returns but that are missing from
            // creditsettings are skipped here.
            foreach (DynamicObject dr in dt)
            {
                var srcformId = Convert.ToString(dr["FSRCFORMID"]);
                if (srcformId == creditset.BillFormId)
                    continue;
                var srcsetting = creditsettings.Where(p => p.BillFormId == srcformId).FirstOrDefault();
                if (ObjectUtils.IsNullOrEmpty(srcsetting))
                    continue;
                UpdateSrcTrack(ctx, srcsetting, 0);
            }
            // Second pass over the level 0 rows still flagged 'A' or 'B': rows sourced from the
            // current form, from unconfigured forms, or from forms that UpdateSrcTrack returned
            // early on. For each source form, 'A' bill ids and 'B' bill ids go to
            // SaveTrackByBatchBillId separately, at level 1, with isNegative false and true, so
            // each call carries a single isNegative value.
            sql = string.Format(@"SELECT DISTINCT FSRCFORMID FROM {0} T1 WHERE T1.FSESSIONID='{1}' AND T1.FLEVEL = 0 AND T1.FFLAG IN ('A','B') ", this.RelationTable, SessionId);
            dt = DBUtils.ExecuteDynamicObject(ctx, sql);
            if (!ObjectUtils.IsNullOrEmpty(dt) && dt.Count > 0)
            {
                foreach (DynamicObject dr in dt)
                {
                    var srcformId = Convert.ToString(dr["FSRCFORMID"]);
                    sql = string.Format(@"SELECT distinct t1.FBILLID as FBILLID 
FROM {0} t1  
WHERE t1.FSESSIONID='{1}' AND t1.FFLAG='A'  AND t1.FSRCFORMID = '{2}' ", this.RelationTable, SessionId, srcformId);
                    var drbillids = DBUtils.ExecuteDynamicObject(ctx, sql);
                    if (!ObjectUtils.IsNullOrEmpty(drbillids) && drbillids.Count > 0)
                    {
                        var lstbillId = new List<string>();
                        foreach (DynamicObject drbillid in drbillids)
                            lstbillId.Add(Convert.ToString(drbillid["FBILLID"]));
                        this.SaveTrackByBatchBillId(ctx, lstbillId, 1, srcformId, false);
                    }

                    sql = string.Format(@"SELECT distinct t1.FBILLID as FBILLID 
FROM {0} t1  
WHERE t1.FSESSIONID='{1}' AND t1.FFLAG='B'  AND t1.FSRCFORMID = '{2}' ", this.RelationTable, SessionId, srcformId);
                    drbillids = DBUtils.ExecuteDynamicObject(ctx, sql);
                    if (!ObjectUtils.IsNullOrEmpty(drbillids) && drbillids.Count > 0)
                    {
                        var lstbillId = new List<string>();
                        foreach (DynamicObject drbillid in drbillids)
                            lstbillId.Add(Convert.ToString(drbillid["FBILLID"]));
                        this.SaveTrackByBatchBillId(ctx, lstbillId, 1, srcformId, true);
                    }
                }
            }
        }

        /// <summary>
        /// 根据批单据Id保存操作追踪
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstbillId">单据Id列表</param>
        /// <param name="level">层级</param>
        /// <param name="srcformId">关系表中的上一单据Id</param>
        /// <param name="isNegative"></param>
        public void SaveTrackByBatchBillId(Context ctx, List<string> lstbillId, int level, string srcformId,bool isNegative)
        {
            // Moves the given bills one step further up the source chain. Rows at level minus one
            // that point at srcformId are copied to this level, keeping the current bill, entry,
            // quantity, price and flag but pointing at the source of that source entry. The new
            // level is then flagged and filtered like level 0. Each distinct upstream form either
            // ends the chain with standalone tracks, is matched against existing tracks, or
            // recurses one level higher.
            var entryId = setting.EntryIdField;
            var srcFormId = setting.SrcFormIdField;
            var srcFormIdLast = srcFormId + "LAST";
            var isPush = setting.IsPushField;
            var price = setting.PriceField;


            //冗余缺少的源单数据到关系表
            var service = ServiceHelper.GetService<IMetaDataService>();
            // The cast result is used without a null check, so srcformId must name form metadata
            // that loads.
            var srcform = service.Load(ctx, srcformId, true) as FormMetadata;

            //获取源单分录的Key
            var entityKey = GetEntryEntityKey(srcform, srcformId);

            // Without a link table (no link set, or no link entity on the entry key that has
            // write-back fields), the chain cannot be followed. The rows at level minus one for
            // these bills are written as standalone tracks and flagged 'E'.
            var tablename = GetSourceLkTableName(srcform, entityKey);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tablename))
            {
                this.InsertSingleTrackByBatchBill(ctx, lstbillId, srcformId, level - 1);
                return;
            }
            // The same fallback applies when the first link entity has no write-back field keys.
            var wbfieldKey = GetCreditWBFieldKey(srcform.BusinessInfo);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(wbfieldKey))
            {
                this.InsertSingleTrackByBatchBill(ctx, lstbillId, srcformId, level - 1);
                return;
            }

            var HeadPkName = srcform.BusinessInfo.GetForm().PkFieldName;
            // The first link entity decides which link-table column is joined to the previous
            // level's FSRCENTRYID: the entry primary key, or the bill primary key when the link
            // hangs off a header or sub-header entity.
            var entity = srcform.BusinessInfo.GetEntity(srcform.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey);
            var headEntryPkName = entity.EntryPkFieldName;
            if (entity is HeadEntity || entity is SubHeadEntity)
            {
                headEntryPkName = HeadPkName;
            }
            var wbfield = srcform.BusinessInfo.GetField(wbfieldKey);

            // A write-back key that resolves to no field ends the method without writing anything,
            // so these rows keep their flags.
            if (ObjectUtils.IsNullOrEmpty(wbfield))
                return;
            var fieldName = wbfield.FieldName;

            var count = lstbillId.Count();
            // Derived table over the comma-split @FID parameter that holds the bill ids; the
            // cardinality hint receives the list length, for example 3 for three bills.
            var tmp_SqlServerSQL = string.Format(@"(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", count.ToString());

            // Each qualifying row at level minus one yields a new row at this level with a fresh
            // FID. FBILLID, FENTRYID, quantity, price and FFLAG are carried over, FSRCBILLID and
            // FSRCENTRYID come from the link table's FSbillid and FSid, and FSRCFORMID and
            // FSRCENTITYKEY are looked up in T_BF_TABLEDEFINE by the link table name. A row
            // without a link record gets ' ' as its source form, and UpdateSrcRelationFlag then
            // marks it 'N'.
            var sql = string.Format(@"INSERT INTO {0}(FID,FSESSIONID,FBILLID,FENTRYID,FSRCFORMID,FSRCENTITYKEY,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FFLAG)
                SELECT newid(),'{1}',t1.FBillID,t1.FEntryId, ISNULL(td.FFormId,' ') as FSrcFormId,ISNULL(td.FENTITYKEY,' ') as FSRCENTITYKEY,
        ISNULL(t21.FSbillid,'0'),ISNULL(t21.FSid,'0'),t1.FBASEUNITQTY,t1.FPrice,{2} ,t1.FFLAG
 FROM {0} t1 
 inner join {3} tmp on t1.FBillID=tmp.FID
 left join {4} t21 on t1.FSRCENTRYID=t21.{5}
 left join T_BF_TABLEDEFINE td on t21.FSTableName = td.FTableNumber
 WHERE t1.FSESSIONID='{1}' AND T1.FLEVEL={6} AND t1.FSRCFORMID='{7}' AND t1.FFLAG IN ('A','B') ", RelationTable, SessionId, level, tmp_SqlServerSQL, tablename, headEntryPkName, level-1, srcformId);
            var param = new SqlParam("@FID", KDDbType.udt_inttable, lstbillId.ToArray());

            DBUtils.Execute(ctx, sql, param);

            //更新关系表上层单据标识
            UpdateSrcRelationFlag(ctx, formId, level);

            //2.追踪单
            InsertTrackByFlag(ctx, level);

            // The bill ids are unchanged, so this rebuilds the same derived table and reuses
            // param.
            count = lstbillId.Count();
            tmp_SqlServerSQL = string.Format(@"(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", count.ToString());

            // Distinct upstream forms that these bills reach at this level; each one decides how
            // its part of the chain continues.
            sql = string.Format(@"SELECT distinct t1.FSRCFORMID as FSrcFormId
FROM {0} t1  
inner join {1} tmp on t1.FBILLID=tmp.FID
WHERE t1.FSESSIONID='{2}' AND t1.FLevel = {3}", RelationTable, tmp_SqlServerSQL, SessionId, level);
            var dts = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, param);
            if (!ObjectUtils.IsNullOrEmpty(dts) && dts.Count > 0)
            {
                foreach (DynamicObject dr in dts)
                {
                    var firstsrcFormId = Convert.ToString(dr["FSRCFORMID"]);
                    // A blank upstream form, or one that loops back to the current form, ends the
                    // chain: this level's rows become standalone tracks and are flagged 'E'.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(firstsrcFormId) || firstsrcFormId == formId)
                    {
                        this.InsertSingleTrackByBatchBill(ctx, lstbillId, firstsrcFormId, level);
                        continue;
                    }
                    // For AR_receivable bills processed with isNegative true, a chain that reaches
                    // a delivery notice or a sales outbound stops there with standalone tracks
                    // instead of being matched or followed.
                    if (StringUtils.EqualsIgnoreCase(this.formId, "AR_receivable"))
                    {
                        if (isNegative)
                        {
                            if (StringUtils.EqualsIgnoreCase(firstsrcFormId, "SAL_DELIVERYNOTICE") ||
                                StringUtils.EqualsIgnoreCase(firstsrcFormId, "SAL_OUTSTOCK"))
                            {
                                this.InsertSingleTrackByBatchBill(ctx, lstbillId, firstsrcFormId, level);
                                continue;
                            }
                        }
                    }
                    // A configured upstream form is matched against existing tracks, unless its
                    // setting has no entry field, in which case the chain ends here.
                    var srcsetting = creditsettings.Where(p => p.BillFormId == firstsrcFormId).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(srcsetting))
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcsetting.EntryIdField))
                        {
                            this.InsertSingleTrackByBatchBill(ctx, lstbillId, firstsrcFormId, level);
                            continue;
                        }
                        UpdateSrcTrack(ctx, srcsetting, level);
                    }
                    else
                    {
                        // An unconfigured upstream form is only passed through. The bill ids whose
                        // rows at this level point to it are collected (the same current bills,
                        // since FBILLID is carried upward) and lifted one more level. At level 5
                        // they are written as standalone tracks instead, so levels 1 to 5 at most
                        // are built above level 0.
                        sql = string.Format(@"SELECT distinct FBILLID FROM {0} WHERE FSESSIONID='{1}' AND FSRCFORMID='{2}' AND FLEVEL={3}", RelationTable, SessionId, firstsrcFormId, level);
                        
                        var drbillids = DBUtils.ExecuteDynamicObject(ctx, sql);
                        if (!ObjectUtils.IsNullOrEmpty(drbillids) && drbillids.Count > 0)
                        {
                            var nextLevelBillIds = new List<string>();
                            foreach (DynamicObject drbillid in drbillids)
                            {
                                var billid = Convert.ToString(drbillid["FBILLID"]);
                                nextLevelBillIds.Add(billid);
                            }
                            //继续下级
                            if (level >= 5)
                            {
                                this.InsertSingleTrackByBatchBill(ctx, nextLevelBillIds, firstsrcFormId, level);
                                continue;
                            }
                            this.SaveTrackByBatchBillId(ctx, nextLevelBillIds, level + 1, firstsrcFormId, isNegative);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据源头单据插入追踪单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcformId">源单据Id</param>
        /// <param name="level">层级</param>
        private void InsertTrackBySrcForm(Context ctx,string srcformId, int level)
        {
            // Writes the 'A' and 'B' rows of one source form at one level, for all bills of the
            // session, as standalone tracks, skipping zero quantities. It then flags every row of
            // that form at that level 'E', including the zero-quantity ones.
            var entryId = setting.EntryIdField;
            var srcFormId = setting.SrcFormIdField;
            var isPush = setting.IsPushField;
            var price = setting.PriceField;

            var sql2 = string.Format($@"INSERT INTO T_CRE_TRACK (FID,FBaseUnitQty,{entryId},{price},{isPush},{srcFormId})
SELECT NEWID(),te.FBASEUNITQTY,te.FENTRYID,te.FPrice as FPRICE,
' ',' '
FROM {RelationTable} te 
WHERE te.FSESSIONID='{SessionId}' AND te.FSRCFORMID='{srcformId}' AND te.FBASEUNITQTY <> 0 AND te.FFLAG IN ('A','B') AND te.FLEVEL={level}  ");
            DBUtils.Execute(ctx, sql2);

            sql2 = string.Format($@"MERGE INTO {this.RelationTable} LT USING (
SELECT FID
FROM {this.RelationTable} te
WHERE FSESSIONID='{this.SessionId}' AND te.FSRCFORMID='{srcformId}'  AND te.FLEVEL={level}
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'E' ");

            DBUtils.Execute(ctx, sql2);
        }


        /// <summary>
        /// 根据标识插入追踪单
        /// </summary>
        /// <param name="ctx">上下文</param>
        private void InsertTrackByFlag(Context ctx,int level)
        {
            // Rows marked 'N' and rows with no source form cannot be traced further. At this level
            // they become standalone tracks and are then deleted; unlike the other paths, zero
            // quantities are not filtered out here.
            var entryId = setting.EntryIdField;
            var srcFormId = setting.SrcFormIdField;
            var isPush = setting.IsPushField;
            var price = setting.PriceField;
            // Columns follow the current form's setting: the entry and price columns receive the
            // relation row's entry and price, and the push and source-form columns receive ' ',
            // meaning not yet pushed and no upstream.
            var sql2 = string.Format($@"INSERT INTO T_CRE_TRACK (FID,FBaseUnitQty,{entryId},{price},{isPush},{srcFormId})
SELECT NEWID(),te.FBASEUNITQTY,te.FENTRYID,te.FPrice as FPRICE,
' ',' '
FROM {RelationTable} te 
WHERE te.FSESSIONID='{SessionId}' AND (te.FFLAG='N' OR ISNULL(te.FSRCFORMID,' ') = ' ')  AND te.FLEVEL={level}  ");
            var ret = DBUtils.Execute(ctx, sql2);

            // The delete uses the same filter as the insert, so each row is written once and is
            // gone before the next level is processed.
            sql2 = string.Format($@"DELETE {RelationTable} WHERE FSESSIONID='{SessionId}' AND (FFLAG='N' OR ISNULL(FSRCFORMID,' ') = ' ') AND FLEVEL={level} ");
            DBUtils.Execute(ctx, sql2);
            // A log entry is written only when at least one track row was inserted.
            if (ret > 0)
            {
                var msg = string.Format("Insert Credit Track Data By Flag:{0},BillId:{1}", ret,strBillIds);
                WriteLog(ctx, formId, msg);
            }
        }


        /// <summary>
        /// 根据批单据Id保存单个源头追踪[无后续单据]
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstbillId">单据Id列表</param>
        /// <param name="srcformId">关系表中的上一单据Id</param>
        private void InsertSingleTrackByBatchBill(Context ctx, List<string> lstbillId, string srcformId, int level)
        {            
            // Same as InsertTrackBySrcForm, but limited to the given bill ids through the split
            // @FID parameter; this is used wherever a chain ends for a batch of bills.
            var entryId = setting.EntryIdField;
            var srcFormId = setting.SrcFormIdField;
            var isPush = setting.IsPushField;
            var price = setting.PriceField;
            var count = lstbillId.Count();            
            var tmp_sql = string.Format(@"(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", count.ToString());
            var sql = string.Format($@"INSERT INTO T_CRE_TRACK (FID,FBaseUnitQty,{entryId},{price},{isPush},{srcFormId})
SELECT NEWID(),te.FBASEUNITQTY,te.FENTRYID,te.FPrice as FPRICE,
' ',' '
FROM {RelationTable} te 
inner join {tmp_sql} tmp on te.FBillId=tmp.FID
WHERE te.FSESSIONID='{SessionId}' AND te.FSRCFORMID='{srcformId}' AND te.FBASEUNITQTY <> 0 AND te.FFLAG IN ('A','B')  AND te.FLEVEL={level}  ");
            var param = new SqlParam("@FID", KDDbType.udt_inttable, lstbillId.ToArray());
            DBUtils.Execute(ctx, sql, param);

            // Flags every row of those bills for srcformId at this level 'E', zero-quantity rows
            // included, so neither later passes nor deeper levels touch them again.
            sql = string.Format($@"MERGE INTO {RelationTable} LT USING (
SELECT te.FID
FROM {RelationTable} te
inner join {tmp_sql} tmp on te.FBillId=tmp.FID
WHERE te.FSESSIONID='{SessionId}' AND te.FSRCFORMID='{srcformId}'  AND te.FLEVEL={level}
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'E' ");
            DBUtils.Execute(ctx, sql, param);
        }

        /// <summary>
        /// 更新源头追踪单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcsetting">源头单据信用设置</param>
        private void UpdateSrcTrack(Context ctx, CreditSetting srcsetting, int level)
        {
            var entryId = setting.EntryIdField;
            var srcFormId = setting.SrcFormIdField;
            var srcFormIdLast = srcFormId + "LAST";
            var isPush = setting.IsPushField;
            var price = setting.PriceField;

            // Matches this level's 'A' and 'B' rows that point at a configured source form against
            // the existing T_CRE_TRACK rows of that form. This runs in batches of nbatchcount
            // ordered by source entry, and all the rows are flagged 'E' afterwards.
            string srcformId = srcsetting.BillFormId;
            string srcentryId = srcsetting.EntryIdField;
            string srcsrcFormId = srcsetting.SrcFormIdField;
            string srcisPush = srcsetting.IsPushField;

            // Without the source setting's entry, source-form and push column names the tracks
            // cannot be located, so the rows keep their flags and nothing is written.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcentryId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcsrcFormId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcisPush))
            {
                return;
            }
            
            var sql = "";
            // Stores on each relation row the total base quantity of the still unpushed tracks
            // (push column ' ') of its source entry; for example, unpushed tracks of 4 and 6 give
            // FSRCBASEUNITQTY 10.
            sql = string.Format(@"MERGE INTO {0} IT
USING (SELECT {1} AS FSRCENTRYID,sum(FBASEUNITQTY) AS FBASEUNITQTY 
FROM T_CRE_TRACK 
WHERE {2}= ' '  AND {1} IN (SELECT FSRCENTRYID FROM {0} WHERE FSESSIONID='{3}' AND FLEVEL={4} AND FSRCFORMID='{5}')
GROUP BY {1}) IT2 
ON (IT.FSESSIONID='{3}' AND IT.FSRCENTRYID = IT2.FSRCENTRYID AND IT.FFLAG IN ('A','B') AND IT.FLEVEL={4} AND IT.FSRCFORMID='{5}')
WHEN MATCHED THEN 
UPDATE SET IT.FSRCBASEUNITQTY = IT2.FBASEUNITQTY ", RelationTable, srcentryId, srcisPush, SessionId, level, srcformId);
            DBUtils.Execute(ctx, sql);
            //计算行号
            sql = string.Format(@"MERGE INTO {0} TT USING (
SELECT ROW_NUMBER() OVER (ORDER BY FSRCENTRYID) AS FROWID,FID 
FROM {0} WHERE FSESSIONID='{1}' AND  FLEVEL = {2} AND FSRCFORMID='{3}' AND FFLAG IN ('A','B')) LT ON (TT.FID = LT.FID)
WHEN MATCHED THEN UPDATE SET TT.FROWID = LT.FROWID", RelationTable, SessionId, level.ToString(), srcformId);
            DBUtils.Execute(ctx, sql);

            //是否存在上级单据
            sql = string.Format(@"SELECT COUNT(1) FROM {0} WHERE FSESSIONID = '{1}' AND FLEVEL = {2} AND FSRCFORMID='{3}' AND FFLAG IN ('A','B') ", RelationTable, SessionId, level.ToString(), srcformId);
            // FROWID runs from 1 up to this count, set in FSRCENTRYID order by the numbering step
            // above, so rows of the same source entry are numbered consecutively.
            var total = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
            var progress = 1; //进度条
            // Batches until the whole count is covered. With total 45000 and nbatchcount 20000, n
            // = 1, 2 and 3 handle FROWID ranges [0,20000), [20000,40000) and [40000,60000), and n
            // = 4 stops because 60000 > 45000. With total 0 the loop still runs once.
            for (; (progress - 1) * nbatchcount <= total; progress++)
            {
                DealRelationTrack(ctx, progress, level, srcformId,srcsetting);
            }
            // Every row of this form at this level is flagged 'E' whatever its flag, so
            // InsertTrack's second pass and later levels skip it.
            sql = string.Format(@"UPDATE {0} SET FFLAG='E' WHERE FSESSIONID = '{1}' AND FLEVEL = {2} AND FSRCFORMID= '{3}' ", RelationTable, SessionId, level, srcformId);
            DBUtils.Execute(ctx, sql);            
        }

        /// <summary>
        /// 按批处理关系数据到追踪单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="n"></param>
        /// <param name="level"></param>
        private void DealRelationTrack(Context ctx, int n, int level, string srcformId, CreditSetting srcsetting)
        {
            // Half-open FROWID window for batch n; for example, n = 2 gives start 20000 and end
            // 40000.
            var start = (n - 1) * nbatchcount;
            var end = n * nbatchcount;
            var entryId = srcsetting.EntryIdField;
            var sql = string.Format($@"SELECT *   
FROM {RelationTable} 
WHERE FSESSIONID='{SessionId}' AND  FROWID >= {start} AND FROWID < {end} AND Flevel = {level.ToString()} and FSrcFormId='{srcformId}' AND FFLAG IN ('A','B')  ");
            // An empty window, such as the single pass made when total is 0, ends here.
            var relations = GetCreditRelation(ctx, sql);
            if (ObjectUtils.IsNullOrEmpty(relations) || relations.Count() == 0)
                return;


            //查询这部分关系记录对应的追踪单
            var flds = GetCreTrackField(this.creditsettings, "t1");
            // Loads every track column of all bizType 'A' settings for tracks whose source-form
            // entry column matches one of this window's FSRCENTRYID values; zero entry ids are
            // excluded.
            sql = string.Format(@"SELECT {0} FROM {1} t1
WHERE t1.{2} <>0 AND t1.{2} IN ( SELECT  FSRCENTRYID
    FROM {3} t2    
    WHERE t2.FSESSIONID='{4}' AND t2.FROWID >= {5} AND t2.FROWID < {6} and t2.FLEVEL = {7} and t2.FSRCFORMID='{8}' AND t2.FFLAG IN ('A','B'))", flds, "T_CRE_TRACK", entryId, RelationTable, SessionId, start, end, level.ToString(), srcformId);

                    
            var dtTrack = DBUtils.ExecuteDynamicObject(ctx, sql);
            //关系表的源头条目ID+追踪单对象
            var dictTrack = new Dictionary<long, List<DynamicObject>>();
            foreach (DynamicObject trackdata in dtTrack)
            {
                var id = Convert.ToInt64(trackdata[entryId]);
                if (dictTrack.ContainsKey(id))
                {
                    var datas = dictTrack[id];
                    datas.Add(trackdata);
                }
                else
                {
                    var datas = new List<DynamicObject>();
                    datas.Add(trackdata);
                    dictTrack.Add(id, datas);
                }
            }
            InsertTrackByRelation(ctx, relations, dictTrack, srcsetting);
        }

        

        /// <summary>
        /// 根据关系表的关系更新追踪单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="relations">关系表数据</param>
        /// <param name="trackDatas">追踪单数据</param>
        private void InsertTrackByRelation(Context ctx, CreditRelation[] relations, Dictionary<long, List<DynamicObject>> dictTrack, CreditSetting srcsetting)
        {
            // Allocates each relation row's base quantity to the unpushed tracks of its source
            // entry, in load order, and stages the result in two DataTables. 'U' rows rewrite
            // existing tracks, 'C' rows clone a track for the part split off, and 'N' rows add
            // tracks for quantity that found nothing to claim. setting names the current bill's
            // track columns and srcsetting names the source form's columns.
            var entryId = setting.EntryIdField;
            var srcFormId = setting.SrcFormIdField;
            var srcFormIdLast = srcFormId + "LAST";
            var isPush = setting.IsPushField;
            var price = setting.PriceField;

            var srcformId = srcsetting.BillFormId;
            var srcentryId = srcsetting.EntryIdField;
            var srcsrcFormId = srcsetting.SrcFormIdField;
            var srcisPush = srcsetting.IsPushField;

            var sql = "";
            var overNumberIds = new List<string>();           
            // Unprefixed list of all track columns, used as the insert column list of the clone
            // step; its order must match GetCopyInsertCreTrackValue.
            var flds = GetCreTrackField(this.creditsettings, "");

            //需要更新源头的数据
            var dtupdateTrack = CreateTempUpdateTrackTable(this.TempUpdateTrackTableName);
            //需要复制插入的数据,只复制源头的关联关系,数量相关由循环中的下sql处理
            var dtcopyInsertTrack = CreateTempCopyInsertTrackTable(this.TempUpdateTrackTableName);
            var j = 0;
            foreach (var r in relations)
            {
                j++;
                var baseUnitQty = r.BaseUnitQty;
                var srcId = r.SrcEntryId;
                var entryid = r.EntryId;
                var price0 = r.Price;
                // Rows with zero or negative quantity add nothing.
                if (baseUnitQty <= 0)
                    continue;
                if (dictTrack.ContainsKey(srcId))
                {
                    var drs = dictTrack[srcId];
                    //只处理尚无下级单据的追踪单
                    var unpushedRows = drs.Where(p => ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(p[srcisPush]))).ToList();
                    if (!ObjectUtils.IsNullOrEmpty(unpushedRows) && unpushedRows.Count > 0)
                    {
                        //记录递归计算
                        decimal restBaseUnitQty = baseUnitQty;
                        foreach (var b in unpushedRows)
                        {
                            var trackqty = Convert.ToDecimal(b["FBaseUnitQty"]);
                            var id = Convert.ToString(b["FID"]);
                            if (restBaseUnitQty <= 0)
                                break;
                            // dtupdateTrack is keyed by FID, so a track touched by several
                            // relation rows keeps one staged row that holds the latest values.
                            var drTemp = dtupdateTrack.Rows.Find(id);
                            if (ObjectUtils.IsNullOrEmpty(drTemp))
                            {
                                drTemp = dtupdateTrack.NewRow();
                                drTemp["FID"] = id;
                                dtupdateTrack.Rows.Add(drTemp);
                            }
                            // Split: the track keeps trackqty minus rest, stays unpushed, and
                            // keeps its own entry and price. The in-memory row shrinks as well, so
                            // a later relation sees the reduced quantity.
                            if (trackqty > restBaseUnitQty)
                            {
                                drTemp["FSRCISPUSH"] = ' ';
                                drTemp["FSRCFORMID"] = ' ';
                                drTemp["FENTRYID"] = b[entryId];
                                drTemp["FPRICE"] = b[price];
                                drTemp["FSRCFORMIDLAST"] = ' ';
                                drTemp["FTYPE"] = 'U'; //更新
                                b["FBaseUnitQty"] = trackqty - restBaseUnitQty;
                                drTemp["FBaseUnitQty"] = trackqty - restBaseUnitQty;

                                //复制插入脚本
                                var drInsert = dtcopyInsertTrack.NewRow();
                                drInsert["FID"] = id;
                                drInsert["FSRCISPUSH"] = " ";
                                drInsert["FENTRYID"] = entryid.ToString();
                                drInsert["FPRICE"] = price0;
                                // The source chain is the track's existing chain from the source
                                // setting's column, trimmed, followed by srcformId and '|'. For
                                // example, 'SAL_SaleOrder|' extended at a delivery notice becomes
                                // 'SAL_SaleOrder|SAL_DELIVERYNOTICE|'.
                                drInsert["FSRCFORMID"] = Convert.ToString(b[srcsrcFormId]).Trim() + srcformId + "|";
                                drInsert["FSRCFORMIDLAST"] = srcformId;
                                drInsert["FBaseUnitQty"] = restBaseUnitQty;
                                drInsert["FTYPE"] = 'C';

                                dtcopyInsertTrack.Rows.Add(drInsert);
                                
                            }
                            else if (trackqty < restBaseUnitQty)
                            {
                                drTemp["FBaseUnitQty"] = trackqty;
                                drTemp["FSRCISPUSH"] = formId;
                                drTemp["FSRCFORMID"] = Convert.ToString(b[srcsrcFormId]).Trim() + srcformId + "|";
                                drTemp["FENTRYID"] = entryid;
                                drTemp["FPRICE"] = price0;
                                drTemp["FSRCFORMIDLAST"] = srcformId;
                                drTemp["FTYPE"] = 'U';//更新

                                b[srcisPush] = formId;
                                b[srcFormId] = Convert.ToString(b[srcsrcFormId]).Trim() + srcformId + "|";
                                b[entryId] = entryid;
                                b[price] = price0;
                                b[srcFormIdLast] = srcformId;
                            }
                            else
                            {
                                // Equal quantities are claimed whole in the same way; rest drops
                                // to zero and the loop ends.
                                drTemp["FBaseUnitQty"] = restBaseUnitQty;
                                drTemp["FSRCISPUSH"] = formId;
                                drTemp["FSRCFORMID"] = Convert.ToString(b[srcsrcFormId]).Trim() + srcformId + "|";
                                drTemp["FENTRYID"] = entryid;
                                drTemp["FPRICE"] = price0;
                                drTemp["FSRCFORMIDLAST"] = srcformId;
                                drTemp["FTYPE"] = 'U';//更新

                                b[srcisPush] = formId;
                                b[srcFormId] = Convert.ToString(b[srcsrcFormId]).Trim() + srcformId + "|";
                                b[entryId] = entryid;
                                b[price] = price0;
                                b[srcFormIdLast] = srcformId;
                            }
                            // After a split this value goes negative, which stops the loop at the
                            // next track.
                            restBaseUnitQty -= trackqty;

                        }
                        // Quantity left after every unpushed track was used becomes a new track;
                        // for example, 10 against a single unpushed track of 4 adds a new row of
                        // 6.
                        if (restBaseUnitQty > 0)
                        {
                            var dr = dtupdateTrack.NewRow();
                            dr["FID"] = SequentialGuid.NewGuid().ToString().Replace("-", "") + "-1";
                            dr["FBaseUnitQty"] = restBaseUnitQty;
                            dr["FENTRYID"] = entryid;
                            dr["FPRICE"] = price0;
                            dr["FSRCISPUSH"] = ' ';
                            dr["FSRCFORMID"] = ' ';
                            dr["FSRCFORMIDLAST"] = ' ';
                            dr["FTYPE"] = 'N';
                            dtupdateTrack.Rows.Add(dr);
                        }
                    }
                    else
                    {
                        // The source entry only has pushed tracks, so the whole quantity becomes a
                        // new track; the FID suffix differs per branch (-1, -2, -3).
                        var dr = dtupdateTrack.NewRow();
                        dr["FID"] = SequentialGuid.NewGuid().ToString().Replace("-", "") + "-2";
                        dr["FBaseUnitQty"] = baseUnitQty;
                        dr["FENTRYID"] = entryid;
                        dr["FPRICE"] = price0;
                        dr["FSRCISPUSH"] = ' ';
                        dr["FSRCFORMID"] = ' ';
                        dr["FSRCFORMIDLAST"] = ' ';
                        dr["FTYPE"] = 'N';
                        dtupdateTrack.Rows.Add(dr);
                    }
                }
                else
                {
                    // No track exists for this source entry, so the whole quantity becomes a new
                    // track.
                    var dr = dtupdateTrack.NewRow();
                    dr["FID"] = SequentialGuid.NewGuid().ToString().Replace("-", "") + "-3";
                    dr["FBaseUnitQty"] = baseUnitQty;
                    dr["FENTRYID"] = entryid;
                    dr["FPRICE"] = price0;
                    dr["FSRCISPUSH"] = ' ';
                    dr["FSRCFORMID"] = ' ';
                    dr["FSRCFORMIDLAST"] = ' ';
                    dr["FTYPE"] = 'N';
                    dtupdateTrack.Rows.Add(dr);
                }
            }
            var icopyrow = 0;
            var iinsertrow = 0;
            var iupdaterow = 0;
            //复制
            if (dtcopyInsertTrack.Rows.Count > 0)
            {
                // Both DataTables are loaded into the same scratch table, so it is emptied first.
                // The clone insert runs before the update, so it reads the tracks as they were
                // before this batch rewrote them.
                sql = string.Format(@"DELETE {0}", TempUpdateTrackTableName);
                DBUtils.Execute(ctx, sql);
                DBUtils.BulkInserts(ctx, "", "", dtcopyInsertTrack);

                // Each 'C' row clones its track under a new FID with the staged quantity, using
                // the values that GetCopyInsertCreTrackValue lists.
                sql = string.Format(@"INSERT INTO T_CRE_TRACK({0})
SELECT {1} FROM T_CRE_TRACK T1
JOIN {2} T2 ON T1.FID = T2.FID AND T2.FTYPE = 'C' ", flds, GetCopyInsertCreTrackValue(this.creditsettings, setting, srcsetting, formId), TempUpdateTrackTableName);
                icopyrow = DBUtils.Execute(ctx, sql);
            }

            if (dtupdateTrack.Rows.Count > 0)
            {
                // The scratch table is emptied again because the clone rows are still in it.
                sql = string.Format(@"DELETE {0}", TempUpdateTrackTableName);
                DBUtils.Execute(ctx, sql);
                DBUtils.BulkInserts(ctx, "", "", dtupdateTrack);
                //FID+NEW形式
                sql = string.Format(@"INSERT INTO T_CRE_TRACK(FID,FBASEUNITQTY,{0},{1})
SELECT FID,FBASEUNITQTY,FENTRYID,FPRICE FROM {2} WHERE FTYPE = 'N'", entryId, price, TempUpdateTrackTableName);
                // 'N' rows become tracks with only FID, quantity and the current form's entry and
                // price columns set.
                iinsertrow = DBUtils.Execute(ctx, sql);

                sql = string.Format(@"MERGE INTO T_CRE_TRACK LT USING {0} TT ON (LT.FID = TT.FID AND tt.FTYPE='U')
WHEN MATCHED THEN UPDATE SET {1}=TT.FSRCISPUSH,{2}=TT.FSRCFORMID,
  {3} = TT.FENTRYID,{4}=TT.FPRICE,{5}=TT.FSRCFORMIDLAST,FBASEUNITQTY=TT.FBASEUNITQTY", TempUpdateTrackTableName, srcisPush, srcFormId, entryId, price, srcFormIdLast);
                // 'U' rows overwrite the source form's push column and the current form's entry,
                // price, chain and last-source columns, plus the quantity. Because of the FTYPE
                // condition, 'N' rows and the new clones are not matched.
                iupdaterow = DBUtils.Execute(ctx, sql);
            }

            // The summary is logged even when all three counts are zero.
            var msg = string.Format("Copy Insert Track Data By Src Data:{0},New Insert Track Data:{1},Update Src And This Track Data:{2},BillId:{3}", icopyrow, iinsertrow, iupdaterow,strBillIds);
            WriteLog(ctx, formId, msg);
        }

        private string GetCopyInsertCreTrackValue(List<CreditSetting> sets, CreditSetting thisset, CreditSetting srcset, string formId)
        {
            // Builds the SELECT list for the clone insert in the same order as GetCreTrackField:
            // new FID, staged quantity, the original's FSRCID and FFLAG, then five values per
            // bizType 'A' setting. The current form's group comes from the staged row with push '
            // ', the source form's group is copied with its push column set to formId, and every
            // other group is copied unchanged.
            var fld = "NEWID(),T2.FBASEUNITQTY,T1.FSRCID,T1.FFLAG";
            foreach (var creset in sets)
            {
                var bizType = Convert.ToString(creset.BizType);
                if (StringUtils.EqualsIgnoreCase(bizType, "A"))
                {
                    if (creset.BillFormId == thisset.BillFormId)
                    {
                        fld = string.Format("{0},T2.FENTRYID,T2.FPRICE,T2.FSRCFORMID,T2.FSRCFORMIDLAST,' '", fld);
                    }
                    else if (creset.BillFormId == srcset.BillFormId)
                    {
                        fld = string.Format("{0},T1.{1},T1.{2},T1.{3},T1.{4},'{5}'", fld, creset.EntryIdField, creset.PriceField, creset.SrcFormIdField, creset.SrcFormIdField + "LAST", formId);
                    }
                    else
                    {
                        fld = string.Format("{0},T1.{1},T1.{2},T1.{3},T1.{4},T1.{5}", fld, creset.EntryIdField, creset.PriceField, creset.SrcFormIdField, creset.SrcFormIdField + "LAST", creset.IsPushField);
                    }
                }
            }
            return fld;
        }

        /// <summary>
        /// Staging table for 'U' and 'N' rows; FID is the primary key, so Rows.Find can locate a
        /// track's staged row.
        /// </summary>
        private DataTable CreateTempUpdateTrackTable(string tmpDbName)
        {
            var temp = new DataTable(tmpDbName);
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FID", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(decimal), ColumnName = "FBASEUNITQTY", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FSRCISPUSH", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FSRCFORMID", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(Int64), ColumnName = "FENTRYID", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FSRCFORMIDLAST", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(decimal), ColumnName = "FPRICE", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FTYPE", });
            temp.PrimaryKey = new DataColumn[] { temp.Columns["FID"] };
            return temp;
        }

        /// <summary>
        /// Same columns, used for 'C' rows, but without a key, because the same track FID can
        /// appear once per split.
        /// </summary>
        private DataTable CreateTempCopyInsertTrackTable(string tmpDbName)
        {
            var temp = new DataTable(tmpDbName);
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FID", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(decimal), ColumnName = "FBASEUNITQTY", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FSRCISPUSH", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FSRCFORMID", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(Int64), ColumnName = "FENTRYID", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FSRCFORMIDLAST", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(decimal), ColumnName = "FPRICE", });
            temp.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "FTYPE", });
            return temp;
        }

        /// <summary>
        /// 根据Sql语句获取关系数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sql">Sql语句</param>
        /// <returns>关系数据</returns>
        private CreditRelation[] GetCreditRelation(Context ctx, string sql)
        {
            // Maps each relation row; SumBaseUnitQty starts equal to the base quantity and
            // AllocBaseUnitQty starts at 0.
            var r = DBUtils.ExecuteEnumerable(ctx, sql).Select(p => new CreditRelation
            {
                EntryId = DBReaderUtils.GetValue<Int64>(p, "FEntryId"),
                SrcEntryId = DBReaderUtils.GetValue<Int64>(p, "FSrcEntryId"),
                SrcFormId = DBReaderUtils.GetValue<string>(p, "FSrcFormId"),
                BaseUnitQty = DBReaderUtils.GetValue<decimal>(p, "FBaseUnitQty"),
                SrcBaseUnitQty = DBReaderUtils.GetValue<decimal>(p, "FSrcBaseUnitQty"),
                AllocBaseUnitQty = 0,
                SumBaseUnitQty = DBReaderUtils.GetValue<decimal>(p, "FBaseUnitQty"),
                Price = DBReaderUtils.GetValue<decimal>(p, "FPrice")
            }).ToArray();
            return r;
        }


        /// <summary>
        /// 获取追踪单字段列表
        /// </summary>
        /// <param name="sets">信用单据设置列表</param>
        /// <returns>追踪单字段列表(逗号分隔)</returns>
        private string GetCreTrackField(List<CreditSetting> sets)
        {
            // Variant without an alias: the fixed columns, then entry, price, source form, source
            // form plus LAST, and push for each bizType 'A' setting, in list order.
            var flds = "FID,FBASEUNITQTY,FSRCID,FFLAG";
            foreach (var creset in sets)
            {
                var bizType = Convert.ToString(creset.BizType);
                if (StringUtils.EqualsIgnoreCase(bizType, "A"))
                {
                    flds = string.Format("{0},{1},{2},{3},{4},{5}", flds, creset.EntryIdField, creset.PriceField, creset.SrcFormIdField, creset.SrcFormIdField + "LAST", creset.IsPushField);
                }
            }
            return flds;
        }

        /// <summary>
        /// 获取追踪单字段列表
        /// </summary>
        /// <param name="sets">信用单据设置列表</param>
        /// <returns>追踪单字段列表(逗号分隔)</returns>
        private string GetCreTrackField(List<CreditSetting> sets, string alias)
        {
            // A blank alias gives unprefixed names; otherwise 't1' becomes the prefix 't1.'.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(alias))
                alias = "";
            else
                alias += ".";
            // Example with alias 't1' and one bizType 'A' setting whose fields are FE, FP, FS and
            // FI: t1.FID,t1.FBASEUNITQTY,t1.FSRCID,t1.FFLAG,t1.FE,t1.FP,t1.FS,t1.FSLAST,t1.FI.
            var flds = string.Format("{0}FID,{0}FBASEUNITQTY,{0}FSRCID,{0}FFLAG",alias);
            foreach (var creset in sets)
            {
                var bizType = Convert.ToString(creset.BizType);
                if (StringUtils.EqualsIgnoreCase(bizType, "A"))
                {
                    flds = string.Format("{0},{6}{1},{6}{2},{6}{3},{6}{4},{6}{5}", flds, creset.EntryIdField, creset.PriceField, creset.SrcFormIdField, creset.SrcFormIdField + "LAST", creset.IsPushField, alias);
                }
            }
            return flds;
        }

        /// <summary>
        /// 获取单据对应的追踪单的分录
        /// </summary>
        /// <param name="meta"></param>
        /// <returns></returns>
        private string GetEntryEntityKey(FormMetadata meta,string srcformId)
        {
            // The configured EntryEntityKey of the source form takes precedence. An unconfigured
            // form falls back to the parent entity key of its first link entity, or to '' when it
            // has no link set.
            var entitykey = "";
            var creset = creditsettings.Find(p => p.BillFormId == srcformId);
            if (!ObjectUtils.IsNullOrEmpty(creset))
            {
                entitykey = creset.EntryEntityKey;
            }
            else
            {
                if (!ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet) && meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count()>0)
                {
                    entitykey = meta.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey;
                }
            }
            return entitykey;
        }

        /// <summary>
        /// 获取源单单据实体对应的回写的表名
        /// </summary>
        /// <param name="meta"></param>
        /// <returns></returns>
        private string GetSourceLkTableName(FormMetadata meta,string entityKey)
        {
            var name = "";
            if (ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet)|| meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count==0)
            {
                return name;
            }
            // Returns the table of the first link entity on entityKey (ignoring case) that has
            // write-back field keys; if there is none, the result is ''.
            foreach (var a in meta.BusinessInfo.GetForm().LinkSet.LinkEntitys)
            {
                //根据分录主键取得对应的求源单表名,没有就取第一张
                if (StringUtils.EqualsIgnoreCase(a.ParentEntityKey,entityKey) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(a.WriteBackFieldKeys))
                {
                    name = a.TableName;
                    return name;
                }
            }
            return name;
        }
        /// <summary>
        /// 获取回写的物料数量字段
        /// </summary>
        /// <param name="info">源单据业务信息</param>
        /// <returns>回写的物料数量字段</returns>
        private string GetCreditWBFieldKey(BusinessInfo info)
        {
            if (ObjectUtils.IsNullOrEmpty(info.GetForm().LinkSet)|| info.GetForm().LinkSet.LinkEntitys.Count==0)
            {
                return "";
            }
            // Only the first link entity is read.
            var linkempty = info.GetForm().LinkSet.LinkEntitys[0];
            var flds = linkempty.WriteBackFieldKeys;
            if (flds.Count==0)
            {
                return "";
            }
            // The first key containing 'Sal' (case-sensitive) is returned, otherwise the first
            // key; for example, keys ['FQty','FSalQty'] give 'FSalQty'.
            foreach(var s in flds)
            {
                if (s.IndexOf("Sal")>=0)
                {
                    return s;
                }
            }

            return flds[0];
        }

        /// <summary>
        /// 更新关系表中上级单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据Id</param>
        /// <param name="level">层级</param>
        private void UpdateSrcRelationFlag(Context ctx,string formId,int level)
        {
            // Marks rows 'N' so that InsertTrackByFlag writes them as standalone tracks. Every
            // update here covers all rows of the session, not only the given level.
            switch (formId)
            {
                // Return stock and return notices run the same three updates. Rows sourced from
                // SAL_OUTSTOCK or SAL_DELIVERYNOTICE are marked 'N', and so are SAL_SaleOrder rows
                // whose order business type is not RETURNSO and whose entry base quantity is
                // positive.
                case "SAL_RETURNSTOCK":
                    {
                        //退货去掉出库
                        var sql = string.Format($@"MERGE INTO {this.RelationTable} LT USING (SELECT FID
FROM {this.RelationTable} 
WHERE FSESSIONID='{this.SessionId}' AND FSRCFORMID = 'SAL_OUTSTOCK') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' ");
                        DBUtils.Execute(ctx, sql);
                        //(过滤掉退货销售订单)
                        sql = string.Format($@"MERGE INTO {this.RelationTable} LT USING (SELECT T1.FID
FROM {this.RelationTable} T1
JOIN T_SAL_ORDER T2 ON T1.FSRCBILLID = T2.FID
JOIN T_SAL_ORDERENTRY T2E ON T1.FSRCENTRYID = T2E.FENTRYID
WHERE FSESSIONID='{this.SessionId}' AND T1.FSRCFORMID = 'SAL_SaleOrder' AND T2.FBUSINESSTYPE<>'RETURNSO' AND T2E.FBASEUNITQTY > 0 ) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' ");
                        DBUtils.Execute(ctx, sql);
                        //退货去掉发货通知单
                        sql = string.Format($@"MERGE INTO {this.RelationTable} LT USING (SELECT FID
FROM {this.RelationTable} 
WHERE FSESSIONID='{this.SessionId}' AND FSRCFORMID = 'SAL_DELIVERYNOTICE') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' ");
                        DBUtils.Execute(ctx, sql);
                    }
                    break;
                case "SAL_RETURNNOTICE":
                    {
                        var sql = string.Format($@"MERGE INTO {this.RelationTable} LT USING (SELECT FID
FROM {this.RelationTable} 
WHERE FSESSIONID='{this.SessionId}' AND FSRCFORMID = 'SAL_OUTSTOCK') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' ");
                        DBUtils.Execute(ctx, sql);
                        sql = string.Format($@"MERGE INTO {this.RelationTable} LT USING (SELECT T1.FID
FROM {this.RelationTable} T1
JOIN T_SAL_ORDER T2 ON T1.FSRCBILLID = T2.FID
JOIN T_SAL_ORDERENTRY T2E ON T1.FSRCENTRYID = T2E.FENTRYID
WHERE FSESSIONID='{this.SessionId}' AND T1.FSRCFORMID = 'SAL_SaleOrder' AND T2.FBUSINESSTYPE<>'RETURNSO'  AND T2E.FBASEUNITQTY > 0) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' ");
                        DBUtils.Execute(ctx, sql);
                        sql = string.Format($@"MERGE INTO {this.RelationTable} LT USING (SELECT FID
FROM {this.RelationTable} 
WHERE FSESSIONID='{this.SessionId}' AND FSRCFORMID = 'SAL_DELIVERYNOTICE') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG = 'N' ");
                        DBUtils.Execute(ctx, sql);
                    }
                    break;
            }
            //参照信用单据配置去除不满足条件的源单
            var sql2 = string.Format($@"MERGE INTO {this.RelationTable} LT USING (
SELECT distinct T1.FID
FROM {this.RelationTable} T1
JOIN  T_CRE_CREDITBILLSET T ON T1.FSRCFORMID = T.FBILLFORMID
WHERE T1.FSESSIONID = '{this.SessionId}' AND T.FBIZTYPE = 'B'
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG='N'");
            // Source forms configured with FBIZTYPE 'B' are not traced.
            DBUtils.Execute(ctx, sql2);
            //清理工具包
            sql2 = string.Format($@"MERGE INTO {this.RelationTable} LT USING (
SELECT distinct T1.FID
FROM {this.RelationTable} T1
JOIN T_CRE_CLEANCREUSEBILLINFO T2 ON T1.FSRCFORMID = T2.FBILLFORMID AND T1.FSRCENTRYID = T2.FENTRYID
WHERE T1.FSESSIONID = '{this.SessionId}'
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG='N'");
            // Source entries listed in T_CRE_CLEANCREUSEBILLINFO are not traced either.
            DBUtils.Execute(ctx, sql2);
            //去除当前单据优先级小于追踪单据的下级单据
            sql2 = string.Format($@"MERGE INTO {this.RelationTable} LT USING (
SELECT distinct T1.FID
FROM {this.RelationTable} T1
JOIN  T_CRE_CREDITBILLPROP T ON T1.FSRCFORMID = T.FBILLFORMID
WHERE T1.FSESSIONID = '{this.SessionId}' AND T.FPRIOR > {this.ThisBillPrior} 
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG='N'");
            // Source forms whose FPRIOR exceeds ThisBillPrior are excluded; for example, with
            // ThisBillPrior 2 a source of priority 3 is marked 'N' and one of priority 2 is kept.
            DBUtils.Execute(ctx, sql2);
            // From level 1 on, rows whose FSRCENTITYKEY (filled from T_BF_TABLEDEFINE by
            // SaveTrackByBatchBillId) differs from the configured FENTRYKEY, ignoring case, are
            // excluded.
            if (level > 0)
            {
                //过滤源单分录
                sql2 = string.Format($@"MERGE INTO {this.RelationTable} LT USING (
SELECT distinct T1.FID
FROM {this.RelationTable} T1
JOIN  T_CRE_CREDITBILLSET T ON T1.FSRCFORMID = T.FBILLFORMID
WHERE T1.FSESSIONID = '{this.SessionId}'  AND UPPER(T1.FSRCENTITYKEY) <> UPPER(T.FENTRYKEY)
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG='N'");
                DBUtils.Execute(ctx, sql2);
            }

            //设置无源单的数据为不处理
            sql2 = String.Format($@"UPDATE {this.RelationTable} SET FFLAG='N' WHERE FSRCFORMID = ' ' AND FSESSIONID = '{this.SessionId}' ");
            // Last, rows whose source form is the single space written for a missing link are
            // excluded.
            DBUtils.Execute(ctx, sql2);

        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据Id</param>
        /// <param name="msg">消息</param>
        private void WriteLog(Context ctx, string formId,string msg)
        {
            // needWriteLog is public, so callers can turn logging off; messages are prefixed with
            // the form id and written under UpdateCreditTrack.
            if (needWriteLog)
            {
                var msg1 = string.Format("{0}:{1}", formId, msg);
                CreditUtils.WriteProcessLog(ctx, "UpdateCreditTrack", msg1, "BILL");
            }
        }

    }
}
