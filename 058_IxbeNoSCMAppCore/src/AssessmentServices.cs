/*
 * Backs assessment plan maintenance for procurement: lookups of grade groups, score bands and
 * assessment indexes in the current user's locale, existence checks run before a delete, deletes
 * that remove a record and its localized rows together, and creation of supplier scoring tables.
 * Scoring tables come from GenerateScoringTable, which uses the supplier rows it is given, or from
 * GenerateScoringTables, which queries the active suppliers of each organization. Both load the
 * scoring-table metadata and the plan's entry rows once, then for each supplier build a header,
 * add score and scorer rows, and save it. Each save adds one success result, and a failed save
 * throws and ends the run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.BD.Common.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 评估方案维护——采购模块的服务
    /// </summary>
    [Description("评估方案维护——采购模块的服务")]
    public class AssessmentServices : IAssessmentServices
    {
        /// <summary>
        /// 获得评分分组数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public DynamicObjectCollection GetAssGradeGroupList(Context ctx)
        {
            // Although the join is a LEFT JOIN, the WHERE filter on AGG_L.FLOCALEID drops any
            // group with no name row for the user's locale, so only groups named in that locale
            // are returned.
            string sSql = String.Format(@"SELECT AGG.FID,AGG_L.FNAME FROM T_PUR_ASSGRADEGROUPS AGG
                                        LEFT JOIN T_PUR_ASSGRADEGROUPS_L AGG_L ON AGG.FID = AGG_L.FID
                                        WHERE AGG_L.FLOCALEID = {0}", ctx.UserLocale.LCID);
            return DBUtils.ExecuteDynamicObject(ctx, sSql);
        }

        /// <summary>
        /// 删除明细前的判断
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sNodeId">节点的Id</param>
        /// <returns></returns>
        public bool IsHaveDetailGrades(Context ctx, string sNodeId)
        {
            bool bl = false;
            long nodeId;
            // A non-numeric or empty sNodeId makes TryParse fail and leaves nodeId at 0, so the
            // query then checks group 0 instead of throwing.
            long.TryParse(sNodeId, out nodeId);
            // Only existence matters, so TOP 1 keeps the result to at most one row.
            string sSql = string.Format("SELECT TOP 1 FID FROM T_PUR_ASSESSMENT WHERE FASSESSMENTGROUPS = {0}", nodeId);
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sSql))
            {
                // The loop runs at most once; bl becomes true when any assessment row still points
                // at this group.
                while (dr.Read())
                {
                    bl = true;
                }
            }
            return bl;
        }

        /// <summary>
        /// 根据树形的NodeID删除节点
        /// </summary>
        /// <param name="sNodeId">树形的NodeID</param>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public bool DeleteGradeGroup(Context ctx, string sNodeId)
        {
            bool bl = false;
            List<SqlObject> execSqls = new List<SqlObject>();
            // Convert.ToInt32 throws on a non-numeric or out-of-range id before anything is queued
            // or executed.
            string strDeleteSql = string.Format(@"DELETE FROM T_PUR_ASSGRADEGROUPS WHERE FID = {0}",
                Convert.ToInt32(sNodeId));
            execSqls.Add(new SqlObject(strDeleteSql, new List<SqlParam>()));
            string strDelSql = string.Format(@"DELETE FROM T_PUR_ASSGRADEGROUPS_L WHERE FID = {0}",
                Convert.ToInt32(sNodeId));
            execSqls.Add(new SqlObject(strDelSql, new List<SqlParam>()));

            // Both deletes run in one transaction scope (Required joins any ambient transaction),
            // so the group row and its localized rows are removed together or not at all.
            using (KDTransactionScope tran = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                // The method reports true only when the batch returns a positive count.
                if (DBUtils.ExecuteBatch(ctx, execSqls) > 0)
                {
                    bl = true;
                }
                // Complete is reached whether or not rows were affected, so a delete that matched
                // nothing still commits and simply returns false.
                tran.Complete();
            }
            return bl;
        }

        /// <summary>
        /// 获得评分明细数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billId">单据ID</param>
        /// <returns></returns>
        public DynamicObjectCollection GetAssementGroup(Context ctx, int billId, int iAssessmentGrounpId)
        {
            string sSql = "";
            if (billId > 0)
            {
                // For an existing bill, returns number and score range of the other bands in the
                // same group, excluding the bill itself; for example billId 12 and group 3 give
                // every band of group 3 except FID 12.
                sSql = string.Format(@"SELECT FNUMBER,FSCOREFROM,FSCORETO FROM T_PUR_ASSESSMENT WHERE FID <> {0} AND FASSESSMENTGROUPS = {1}",billId,iAssessmentGrounpId);
            }
            if (billId == 0)
            {
                // For a new bill (billId 0), returns every band of the group with its description
                // in the user's locale; bands with no description row for that locale are filtered
                // out by the WHERE on TAL.FLOCALEID.
                sSql = String.Format(@"SELECT TA.FID,TA.FSCOREFROM,TA.FSCORETO,TA.FASSISTANT,TAL.FDESCRIPTION FROM T_PUR_ASSESSMENT TA
                                     LEFT JOIN T_PUR_ASSESSMENT_L TAL ON TAL.FID = TA.FID
                                     WHERE TA.FASSESSMENTGROUPS = {0} AND TAL.FLOCALEID = {1}",iAssessmentGrounpId,ctx.UserLocale.LCID);
            }
            return DBUtils.ExecuteDynamicObject(ctx, sSql);
        }

        /// <summary>
        /// 获得评分指标数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public DynamicObjectCollection GetAssementIndexGroup(Context ctx)
        {
            DynamicObjectCollection lSchemeEntry;
            // Returns only index rows whose FINDEXTYPE is a single blank, together with their
            // FGROUP parent and the name in the user's locale; GetPURAssIndexToSelect and the "B"
            // branch of IsHaveDetail use the same blank-type test.
            string sSql = String.Format(@"SELECT CREIND.FID AS FID,
                                        CREIND_L.FNAME AS FNAME,CREIND.FGROUP AS FGROUP FROM T_PUR_ASSESSMENTINDEX CREIND 
                                        LEFT JOIN T_PUR_ASSESSMENTINDEX_L CREIND_L ON CREIND.FID = CREIND_L.FID
                                        WHERE CREIND.FINDEXTYPE = ' ' AND CREIND_L.FLOCALEID = {0}",
                                        ctx.UserLocale.LCID);
            lSchemeEntry = DBUtils.ExecuteDynamicObject(ctx, sSql);
            return lSchemeEntry;


        }

        /// <summary>
        /// 删除明细前的判断
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">节点的Id</param>
        /// <param name="xType">判断类型</param>
        /// <returns></returns>
        public bool IsHaveDetail(Context ctx, string id, string xType)
        {
            bool bl = false;
            string strSql = "";
            // Type "A" looks for children of the node whose FINDEXTYPE is not blank;
            // Convert.ToInt32 throws if id is not a number.
            if (xType == "A")
            {
                strSql = string.Format(@"SELECT TOP 1 FID FROM T_PUR_ASSESSMENTINDEX WHERE FGROUP = {0} AND FINDEXTYPE <> ' '", Convert.ToInt32(id));
            }
            // Type "B" looks for children of the node whose FINDEXTYPE is blank, the same test
            // GetAssementIndexGroup uses.
            if (xType == "B")
            {
                strSql = string.Format(@"SELECT TOP 1 FID FROM T_PUR_ASSESSMENTINDEX WHERE FGROUP = {0} AND  FINDEXTYPE=' '", Convert.ToInt32(id));
            }


            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql))
            {
                // At most one row comes back, so bl is true as soon as one matching child exists.
                while (dr.Read())
                {
                    bl = true;
                }
            }
            return bl;
        }

        /// <summary>
        /// 获得供应商评估指标选择时的数据（指标类型为文本或者最末级）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public DynamicObjectCollection GetPURAssIndexToSelect(Context ctx)
        {
            DynamicObjectCollection lSchemeEntry;
            // Candidates are rows marked as last leaf or carrying a non-blank index type, and only
            // when FFORBIDSTATUS is 'A' and FDOCUMENTSTATUS is 'C'.
            string sSql = "SELECT FID,FGROUP,FLASTLEAF,FINDEXTYPE FROM T_PUR_ASSESSMENTINDEX WHERE (FLASTLEAF = 1 OR FINDEXTYPE <> ' ') AND FFORBIDSTATUS = 'A' AND FDOCUMENTSTATUS='C'";
            lSchemeEntry = DBUtils.ExecuteDynamicObject(ctx, sSql);
            return lSchemeEntry;
        }

        /// <summary>
        /// 根据树形的NodeID删除节点
        /// </summary>
        /// <param name="sNodeId">树形的NodeID</param>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public bool DeletePURAssIndex(Context ctx, string sNodeId)
        {
            // The parent id (FGROUP) is read before the delete, because it can no longer be looked
            // up once the row is gone; ExecuteScalar falls back to 0 when the node does not exist.
            string sqlXH = string.Format("SELECT FGROUP FROM T_PUR_ASSESSMENTINDEX WHERE FID = @iNodeId");
            List<SqlParam> paramter1 = new List<SqlParam>();
            paramter1.Add(new SqlParam("@iNodeId", System.Data.DbType.Int32, Convert.ToInt32(sNodeId)));
            int iXH = DBUtils.ExecuteScalar(ctx, sqlXH, (int)0, paramter1.ToArray());
            bool bl = false;
            // The deletes and the parent's leaf-flag update share one transaction scope, so they
            // commit together.
            using (KDTransactionScope tran = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
            {
                List<SqlObject> execSqls = new List<SqlObject>();
                string strDeleteSql = string.Format(@"DELETE FROM T_PUR_ASSESSMENTINDEX WHERE FID = {0}",
                    Convert.ToInt32(sNodeId));
                execSqls.Add(new SqlObject(strDeleteSql, new List<SqlParam>()));
                string strDelSql = string.Format(@"DELETE FROM T_PUR_ASSESSMENTINDEX_L WHERE FID = {0}",
                    Convert.ToInt32(sNodeId));
                execSqls.Add(new SqlObject(strDelSql, new List<SqlParam>()));

                if (DBUtils.ExecuteBatch(ctx, execSqls) > 0)
                {
                    bl = true;
                    // The inner subquery reduces to the parent id itself, so this asks whether any
                    // row still has the parent as its FGROUP; for example, after deleting node 15
                    // under parent 7, if no row has FGROUP 7 the parent 7 is marked as a leaf.
                    string sql = string.Format(@"SELECT TOP 1 FID FROM T_PUR_ASSESSMENTINDEX WHERE FGROUP IN(
                                                        SELECT FID FROM T_PUR_ASSESSMENTINDEX WHERE FID IN ({0}))", iXH);
                    using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql))
                    {
                        if (!dr.Read())
                        {
                            // The reader is closed before the UPDATE runs, so it is not still open
                            // on the context while the next command executes.
                            dr.Close();
                            string sqlUpdate = string.Format(@"UPDATE T_PUR_ASSESSMENTINDEX SET FLASTLEAF = '1' 
                                                            WHERE FID = {0}", iXH);
                            DBUtils.Execute(ctx, sqlUpdate);
                        }
                    }

                }
                // The scope is completed even when the batch affected nothing, in which case no
                // leaf update was attempted and false is returned.
                tran.Complete();
            }
            return bl;
        }

        /// <summary>
        /// 获得服务中评估指标数据体内指标的评分标准和指标分值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sPurAssIndexIds">采购评估指标单据ID人</param>
        /// <returns></returns>
        public DynamicObjectCollection GetStandardAndScore(Context ctx, string sPurAssIndexIds)
        {
            DynamicObjectCollection lSchemeEntry;
            List<string> ids = new List<string>();
            // A null argument becomes an empty string; each token is trimmed of spaces and single
            // quotes and kept only if it parses as a long, so "'5', 8,x" yields 5 and 8. Only
            // re-formatted numbers reach the SQL text.
            foreach (string sId in (sPurAssIndexIds ?? string.Empty).Split(','))
            {
                long lId;
                if (long.TryParse(sId.Trim().Trim('\''), out lId))
                {
                    ids.Add(lId.ToString());
                }
            }
            // With no valid ids the list becomes "0", so the IN clause stays well-formed and
            // matches only FID 0.
            if (ids.Count == 0)
            {
                ids.Add("0");
            }
            // Returns one row per index entry with its standard text in the user's locale, keyed
            // by the parent index FID; entries without a text row for that locale are excluded by
            // the WHERE on FLOCALEID.
            string sSql = string.Format(@"SELECT TASSIDX.FID AS FID,TASSIDXL.FMULLANGTEXT AS FSCORESTANDARD,TASSIDX.FSCORE AS FSCORE 
                                        FROM T_PUR_ASSESSMENTINDEXENTRY TASSIDX
                                        LEFT JOIN T_PUR_ASSESSMENTINDEXENTRY_L TASSIDXL ON TASSIDXL.FENTRYID = TASSIDX.FENTRYID 
                                        WHERE TASSIDX.FID IN ({0}) AND TASSIDXL.FLOCALEID = {1}",
                                        string.Join(",", ids), ctx.UserLocale.LCID);
            lSchemeEntry = DBUtils.ExecuteDynamicObject(ctx, sSql);
            return lSchemeEntry;
        }

        /// <summary>
        /// 生成评分表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="docPurOrgs">采购组织数据集合</param>
        /// <param name="doEntrySuppliers">供应商数据集合</param>
        /// <param name="doPurAssmentplans">评估方案数据包</param>
        /// <param name="doPurAssGradegroup">评估分组数据包</param>
        /// <param name="doEntryScores">评分人数据集合</param>
        /// <returns></returns>
        public OperateResultCollection GenerateScoringTable(Context ctx, DynamicObjectCollection docPurOrgs, DynamicObjectCollection doEntrySuppliers, DynamicObject doPurAssmentplans, DynamicObject doPurAssGradegroup, DynamicObjectCollection doEntryScores, Dictionary<string, Object> dic)
        {
            //操作结果信息集合
            OperateResultCollection operateResults = new OperateResultCollection();
            // One system timestamp is taken per call and used as create and modify date on every
            // table built in this run.
            DateTime dateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();
            // The scoring-table metadata is loaded once per call and reused to create and save
            // every supplier's table.
            FormMetadata formMetaData = (FormMetadata)metaDataService.Load(ctx, "PUR_SupplierAsseementTb");
            var _dbService = ServiceHelper.GetService<IDBService>();
            // The plan's entry rows are read once and copied into each supplier's table, so all
            // tables in a run share the same score rows.
            DynamicObjectCollection sCreditModelEntrys = GetCreditModelInfo(ctx, Convert.ToInt64(doPurAssmentplans["Id"]));
            foreach (DynamicObject doSupplier in doEntrySuppliers)
            {
                // Rows without a supplier reference are skipped and produce no table or result.
                if (doSupplier["Supplier"] != null)
                {
                    // The purchasing organization is taken from the supplier record's UseOrgId_Id
                    // field.
                    long iOrgId = Convert.ToInt64(((DynamicObject)doSupplier["Supplier"])["UseOrgId_Id"]);
                    DynamicObject doSuppliertScoringTable = (DynamicObject)formMetaData.BusinessInfo.GetDynamicObjectType().CreateInstance();
                    // dic must hold the keys date, isAveToFScore, assmentDateFrom and
                    // assmentDateTo; a missing key throws KeyNotFoundException and a value that
                    // cannot convert throws as well.
                    doSuppliertScoringTable["Date"] = Convert.ToDateTime(dic["date"]);//评分日期
                    doSuppliertScoringTable["PurOrg_Id"] = iOrgId;  //采购组织
                    doSuppliertScoringTable["AssessmentPlan_Id"] = doPurAssmentplans["Id"];//评估方案
                    doSuppliertScoringTable["GradeGroup_Id"] = doPurAssGradegroup["Id"];  //评估分组
                    var iSupplierId = Convert.ToInt64(doSupplier["Supplier_Id"]);
                    doSuppliertScoringTable["Supplier_Id"] = iSupplierId; //供应商
                    doSuppliertScoringTable["CreatorId_Id"] = ctx.UserId;//创建者
                    doSuppliertScoringTable["CreateDate"] = dateTime;//创建日期
                    doSuppliertScoringTable["ModifierId_Id"] = ctx.UserId;//修改者
                    doSuppliertScoringTable["ModifyDate"] = dateTime; //修改日期
                    doSuppliertScoringTable["IsAveToFScore"] = Convert.ToInt32(dic["isAveToFScore"]); 
                    doSuppliertScoringTable["AssmentDateFrom"] = Convert.ToDateTime(dic["assmentDateFrom"]); //考核日期从
                    doSuppliertScoringTable["AssmentDateTo"] = Convert.ToDateTime(dic["assmentDateTo"]); //考核日期到

                    // Score rows and scorer rows are added before the save, because the save
                    // persists the table with whatever rows it holds at that moment; if the save
                    // throws, no later supplier is processed and no result collection is returned.
                    InsertScoreEntrys(ctx, formMetaData, doSuppliertScoringTable, sCreditModelEntrys, iOrgId, iSupplierId);
                    InsertScorerEntrys(ctx, formMetaData, doSuppliertScoringTable, doEntryScores);
                    SaveCreditScoringTable(ctx, formMetaData, doSuppliertScoringTable, operateResults);
                }
            }
           
            return operateResults;
        }

        /// <summary>
        /// 批量生成评分表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public OperateResultCollection GenerateScoringTables(Context ctx, DynamicObjectCollection docPurOrgs, DynamicObject doPurAssmentplans, DynamicObject doPurAssGradegroup, DynamicObjectCollection doEntryScores,bool bIsMultiOrg, Dictionary<string, Object> dic)
        {
            //操作结果信息集合
            OperateResultCollection operateResults = new OperateResultCollection();
            DateTime dateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMetaData = (FormMetadata)metaDataService.Load(ctx, "PUR_SupplierAsseementTb");
            var _dbService = ServiceHelper.GetService<IDBService>();
            DynamicObjectCollection sCreditModelEntrys = GetCreditModelInfo(ctx, Convert.ToInt64(doPurAssmentplans["Id"]));
            foreach (DynamicObject doPurOrg in docPurOrgs)
            {
                string sSql = "";
                long iOrgId = 0;
                // bIsMultiOrg decides which field holds the organization id: PurOrg_Id on each row
                // when true, Id when false.
                if (bIsMultiOrg)
                {
                    iOrgId = Convert.ToInt64(doPurOrg["PurOrg_Id"]);
                }
                if (!bIsMultiOrg)
                {
                    iOrgId =Convert.ToInt64(doPurOrg["Id"]);
                }
                
                //这里要获取 供应商
                sSql = string.Format(@"SELECT FSUPPLIERID FROM T_BD_SUPPLIER WHERE FUSEORGID IN ({0}) AND FFORBIDSTATUS='A'",Convert.ToString(iOrgId));
                // One scoring table is built and saved for each supplier of the organization with
                // FFORBIDSTATUS 'A'; the reader stays open while those saves run inside the loop.
                using (IDataReader dr = DBUtils.ExecuteReader(ctx, sSql))
                {
                    while (dr.Read())
                    {
                        DynamicObject doSuppliertScoringTable = (DynamicObject)formMetaData.BusinessInfo.GetDynamicObjectType().CreateInstance();
                        doSuppliertScoringTable["Date"] = Convert.ToDateTime(dic["date"]);//评分日期
                        doSuppliertScoringTable["PurOrg_Id"] = iOrgId;  //采购组织
                        doSuppliertScoringTable["AssessmentPlan_Id"] = doPurAssmentplans["Id"];//评估方案
                        doSuppliertScoringTable["GradeGroup_Id"] = doPurAssGradegroup["Id"];  //评估分组
                        // The supplier id comes from the query row, not from a caller-supplied
                        // collection.
                        var iSupplierId = Convert.ToInt64(dr["FSUPPLIERID"]);
                        doSuppliertScoringTable["Supplier_Id"] = iSupplierId; //供应商
                        doSuppliertScoringTable["CreatorId_Id"] = ctx.UserId;//创建者
                        doSuppliertScoringTable["CreateDate"] = dateTime;//创建日期
                        doSuppliertScoringTable["ModifierId_Id"] = ctx.UserId;//修改者
                        doSuppliertScoringTable["ModifyDate"] = dateTime; //修改日期
                        doSuppliertScoringTable["IsAveToFScore"] = Convert.ToInt32(dic["isAveToFScore"]);
                        doSuppliertScoringTable["AssmentDateFrom"] = Convert.ToDateTime(dic["assmentDateFrom"]); //考核日期从
                        doSuppliertScoringTable["AssmentDateTo"] = Convert.ToDateTime(dic["assmentDateTo"]); //考核日期到

                        // The steps run in the same order as in GenerateScoringTable, and a failed
                        // save throws out of both loops.
                        InsertScoreEntrys(ctx, formMetaData, doSuppliertScoringTable, sCreditModelEntrys, iOrgId, iSupplierId);
                        InsertScorerEntrys(ctx, formMetaData, doSuppliertScoringTable, doEntryScores);
                        SaveCreditScoringTable(ctx, formMetaData, doSuppliertScoringTable, operateResults);
                    }
                }
             }           
            
            return operateResults;
        }

        /// <summary>
        /// 获取方案体数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">评估方案ID</param>
        /// <returns></returns>
        private DynamicObjectCollection GetCreditModelInfo(Context ctx, long id)
        {
            DynamicObjectCollection doObjs = null;
            // The inner join drops plan entries whose index row no longer exists; the locale test
            // also accepts NULL so entries with no localized row are still returned, with an empty
            // standard.
            string sSql = String.Format(@"SELECT t1.FASSINDEX,t3.FSCORESTANDARD,t1.FSCORE,t1.FWEIGHT,t1.FINDEXPARENTID,
                                        t1.FROWTYPE,t1.FKEY,t2.FINDEXTYPE 
                                        FROM T_PUR_ASSPLANSENTRY t1
                                        JOIN T_PUR_ASSESSMENTINDEX t2 on t1.FASSINDEX = t2.FID
                                        LEFT JOIN T_PUR_ASSPLANSENTRY_L t3 ON t3.FENTRYID = t1.FENTRYID
                                        WHERE t1.FID = {0} AND (t3.FLOCALEID = {1} OR t3.FLOCALEID IS NULL)",
                                        id.ToString(),ctx.UserLocale.LCID);
            doObjs = DBUtils.ExecuteDynamicObject(ctx, sSql);
            return doObjs;
        }

         /// <summary>
        /// 插入评分明细
        /// </summary>
        /// <param name="Ctx">上下文</param>
        /// <param name="formMetadata">供应商评分表元数据</param>
        /// <param name="doSuppliertScoringTable">供应商评分表数据包</param>
        /// <param name="entrys">评分明细数据集合</param>
        /// <param name="orgId">采购组织Id</param>
        /// <param name="supplierId">供应商Id</param>
        private void InsertScoreEntrys(Context Ctx, FormMetadata formMetadata, DynamicObject doSuppliertScoringTable, DynamicObjectCollection entrys, long orgId, long supplierId)
        {
            // An empty plan leaves the score entry empty instead of adding rows.
            if (entrys.Count() > 0)
            {
                DynamicObjectCollection treeEntrys = doSuppliertScoringTable["PUR_SUPPLIERSCOREENTRY"] as DynamicObjectCollection;
                EntryEntity treeEntryEntity = formMetadata.BusinessInfo.GetEntryEntity("FTreeEntity");
                // Seq is assigned from 1 in the order the query returns the rows.
                int sort = 1;
                foreach (DynamicObject entry in entrys)
                {
                    DynamicObject entryRow = new DynamicObject(treeEntryEntity.DynamicObjectType);
                    entryRow["Seq"] = sort++;
                    entryRow["AssessmentIndex_Id"] = Convert.ToInt64(entry["FASSINDEX"]);
                    // Convert.ToString turns a DBNull standard into an empty string.
                    entryRow["ScoreStandard"] = Convert.ToString(entry["FSCORESTANDARD"]);
                    // Convert.ToDecimal throws on a DBNull value, so a plan entry with no score or
                    // weight stops the table from being built.
                    entryRow["Score"] = Convert.ToDecimal(entry["FSCORE"]);
                    entryRow["Weight"] = Convert.ToDecimal(entry["FWEIGHT"]);
                    entryRow["Key"] = Convert.ToString(entry["FKEY"]);
                    // Key and IndexParentId are copied unchanged from the plan entry as strings.
                    entryRow["IndexParentId"] = Convert.ToString(entry["FINDEXPARENTID"]);
                    entryRow["RowType"] = Convert.ToInt64(entry["FROWTYPE"]);
                    
                    treeEntrys.Add(entryRow);
                }
            }
        }

        /// <summary>
        /// 插入评分人明细
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formMetadata">供应商评分表元数据</param>
        /// <param name="doSuppliertScoringTable">供应商评分表数据包</param>
        /// <param name="docEntrysScores">评分人明细数据集合</param>
        private void InsertScorerEntrys(Context ctx, FormMetadata formMetadata, DynamicObject doSuppliertScoringTable, DynamicObjectCollection docEntrysScores)
        {
            // When no scorers are given, the scorer entry stays empty.
            if (docEntrysScores.Count() > 0)
            {
                DynamicObjectCollection treeEntrys = doSuppliertScoringTable["ScorersEntity"] as DynamicObjectCollection;
                EntryEntity treeEntryEntity = formMetadata.BusinessInfo.GetEntryEntity("FScorerEntity");
                for (int i = 0; i < docEntrysScores.Count(); i++)
                {
                    DynamicObject entryRow = new DynamicObject(treeEntryEntity.DynamicObjectType);
                    DynamicObject doEntrys = docEntrysScores[i];

                        // Seq runs from 1 in the order of the scorer collection; department,
                        // employee and final-score values are copied without conversion.
                        entryRow["Seq"] = (i + 1);
                        entryRow["Department_Id"] = doEntrys["Department_Id"];
                        entryRow["Employee_Id"] = doEntrys["Employee_Id"];
                        entryRow["IsFinalScore"] = doEntrys["IsFinalScore"];
                        treeEntrys.Add(entryRow);
                    
                }
            }
        }
       
        /// <summary>
        /// 保存评分表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formMetaData">供应商评分表元数据</param>
        /// <param name="doSuppliertScoringTable">供应商评分表数据包</param>
        /// <param name="operateResults">操作结果集合</param>
        private void SaveCreditScoringTable(Context ctx, FormMetadata formMetaData, DynamicObject doSuppliertScoringTable, OperateResultCollection operateResults)
        {
            // The success result is added only after this call returns, because a failed save
            // throws from inside it.
            SaveSupplierScoringTbHead(ctx, formMetaData, doSuppliertScoringTable);
            OperateResult operateResult = new OperateResult();
            operateResult.Message = ResManager.LoadKDString("生成供应商评分表成功！", "004001030032985", SubSystemType.SCM);
            operateResult.MessageType = MessageType.Default;
            operateResult.SuccessStatus = true;
            operateResults.Add(operateResult);
        }

        /// <summary>
        /// 保存供应商评分表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formMetaData">供应商评分表元数据</param>
        /// <param name="doSuppliertScoringTable">供应商评分表数据包</param>
        private void SaveSupplierScoringTbHead(Context ctx, FormMetadata formMetaData, DynamicObject doSuppliertScoringTable)
        {
            IOperationResult result = null;
            var saveService = Kingdee.BOS.Contracts.ServiceFactory.GetService<ISaveService>(ctx);
            // Each call saves a single table through the platform save service with the form's
            // business info.
            result = saveService.Save(ctx, formMetaData.BusinessInfo, new DynamicObject[] { doSuppliertScoringTable });
            if (!result.IsSuccess)
            {
                StringBuilder sbMessage = new StringBuilder();
                // All validation messages are joined, one per line, into the exception text, which
                // also names the form in the user's locale.
                for (int i = 0; i < result.ValidationErrors.Count; i++)
                {
                    sbMessage.AppendLine(result.ValidationErrors[i].Message);
                }
                throw new KDBusinessException(""
                , string.Format(ResManager.LoadKDString("保存生成的{0}失败，原因：{1}"
                , "004001030001900", SubSystemType.SCM)
                , formMetaData.Name[ctx.UserLocale.LCID], sbMessage.ToString()));
            }
        }
    }
}
