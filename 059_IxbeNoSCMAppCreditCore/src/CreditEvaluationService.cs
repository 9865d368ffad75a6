/*
 * Reads and deletes credit evaluation indexes and grade schemes, and builds credit scoring table
 * bills and new evaluation indexes through the platform's metadata and save services. Scoring
 * generation loads the "CRE_ScoringTable" form and the chosen model's rows once per call. For each
 * customer it then creates a bill, fills its score rows and scorer rows, saves it, and messages
 * the scorers flagged for notification. Index generation follows the same pattern with
 * "CRE_EvaluateIndex", taking ids from database sequences before saving. A failed save throws a
 * business exception that carries every validation message, while a failed message send is only
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Transactions;

using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using SqlObj = Kingdee.BOS.App.Data.SqlObject;

using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Log;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // IxbeNo.SCM.Contracts has a ServiceFactory too

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// Holds no fields, so each call depends only on its arguments, its context and the database,
    /// and calls do not need to happen in any set order.
    /// </summary>
    public class CreditEvaluationService : IxbeNo.SCM.Contracts.ICreditEvaluationService
    {
        #region 信用评估指标维护
        /// <summary>
        /// 获取信用类型下的所有信用指标
        /// </summary>
        public DynamicObjectCollection GetCreditIndexList(Context ctx)
        {
            // ctx: 上下文
            // 返回值: 信用指标集合

            string strSql = string.Format(@"SELECT CREIND.FID AS FID,
                                        CREIND_L.FNAME AS FNAME,CREIND.FGROUP AS FGROUP FROM T_CRE_CREDITINDEX CREIND 
                                        LEFT JOIN T_CRE_CREDITINDEX_L CREIND_L ON CREIND.FID = CREIND_L.FID
                                        WHERE CREIND.FINDEXTYPE = ' ' AND CREIND_L.FLOCALEID = {0}", ctx.UserLocale.LCID);

            // Returns only indexes whose FINDEXTYPE is a single space. Because the locale test
            // sits in WHERE, an index with no name row in the user's locale is left out, just as
            // with an inner join.
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        /// <summary>
        /// 判断是否存在子评估指标和明细指标
        /// </summary>
        public bool IsDetailIndex(Context ctx, string sNodeId, string sType)
        {
            // ctx: 上下文
            // sNodeId: 评估指标Id
            // sType: 类型
            bool bolRetu = false;
            // Children are rows whose FGROUP equals the node id. "A" looks for children with a
            // non-blank FINDEXTYPE and "B" for children whose FINDEXTYPE is a single space.
            // sNodeId must parse as Int32, or Convert.ToInt32 throws.
            string strSql = "";
            if (sType == "A") // 评估指标
            {
                strSql = string.Format(@"SELECT TOP 1 FID FROM T_CRE_CREDITINDEX WHERE FGROUP = {0} AND FINDEXTYPE <> ' '", Convert.ToInt32(sNodeId));
            }
            if (sType == "B")
            {
                strSql = string.Format(@"SELECT TOP 1 FID FROM T_CRE_CREDITINDEX WHERE FGROUP = {0} AND FINDEXTYPE = ' '", Convert.ToInt32(sNodeId));
            }
            // 执行SQL
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql))
            {
                // With TOP 1 the reader returns at most one row, so the loop only records whether
                // a matching child exists.
                while (reader.Read())  // 如果查询到数据,则为True
                {
                    bolRetu = true;
                }
            }
            return bolRetu;
        }

        /// <summary>
        /// 删除信用评估指标
        /// </summary>
        public bool DeleteCreditIndex(Context ctx, string sNodeId)
        {
            // ctx: 上下文
            // sNodeId: 信用评估指标Id

            string strsql = @"SELECT FGROUP FROM T_CRE_CREDITINDEX WHERE FID = @iNodeId";
            // The parent id is read before the transaction because the row holding it is deleted
            // below. With no such row, ExecuteScalar yields the default 0.
            List<SqlParam> sqlParams = new List<SqlParam>();      // 参数集
            sqlParams.Add(new SqlParam("@iNodeId", KDDbType.Int32, Convert.ToInt32(sNodeId))); // 参数集    
            int iGroupFId = DBUtils.ExecuteScalar<int>(ctx, strsql, 0, sqlParams.ToArray());   // 查询的ID
            bool bolRetu = false;
            // 事物
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Required))
            {
                // 删除
                List<SqlObj> listSql = new List<SqlObj>();
                // The main row and its localized rows are deleted in one batch, so they go inside
                // the same transaction.
                string strSql = string.Format(@"DELETE FROM T_CRE_CREDITINDEX WHERE FID = {0}", Convert.ToInt32(sNodeId));
                listSql.Add(new SqlObj(strSql, new List<SqlParam>()));
                strSql = string.Format(@"DELETE FROM T_CRE_CREDITINDEX_L WHERE FID = {0}", Convert.ToInt32(sNodeId));
                listSql.Add(new SqlObj(strSql, new List<SqlParam>()));
                // A positive count means at least one row was affected. Deleting an id that does
                // not exist leaves the result false and skips the parent check.
                if (DBUtils.ExecuteBatch(ctx, listSql) > 0)
                {
                    bolRetu = true;
                    // 查询父级的指标下是否有子指标,如果不存子指标,则将父级的是否末级叶子节点更新
                    string strsql2 = string.Format(@"SELECT TOP 1 FID FROM T_CRE_CREDITINDEX WHERE FGROUP IN(
                                                        SELECT FID FROM T_CRE_CREDITINDEX WHERE FID IN ({0}))", iGroupFId);
                    using (IDataReader iGroupId = DBUtils.ExecuteReader(ctx, strsql2))
                    {
                        bool bolIsdata = iGroupId.Read(); //判断是否为空
                        if (!bolIsdata)
                        {
                            // The reader is closed before the update runs, so the update is not
                            // issued while the reader is still open.
                            iGroupId.Close();
                            string strsql3 = string.Format(@"UPDATE T_CRE_CREDITINDEX SET FLASTLEAF = '1' 
                                                            WHERE FID = {0}", iGroupFId);
                            DBUtils.Execute(ctx, strsql3); //执行更新
                        }
                    }
                }
                // The scope is completed on every path, including when nothing was deleted, so any
                // rows that were deleted and the parent update commit together.
                transactionScope.Complete();
            }
            return bolRetu;
        }

        #endregion

        #region 信用评分等级方案维护

        /// <summary>
        /// 查询列表
        /// </summary>
        public DynamicObjectCollection GetGradeSchemesList(Context ctx)
        {
            // ctx: 上下文
            // 返回值: 等级方案集合

            string strSql = string.Format(@"SELECT GSC.FID,GSC_L.FNAME FROM T_CRE_GRADESCHEME GSC
                                        LEFT JOIN T_CRE_GRADESCHEME_L GSC_L ON GSC.FID = GSC_L.FID
                                        WHERE GSC_L.FLOCALEID = {0}", ctx.UserLocale.LCID);

            // Lists schemes with a name in the user's locale. Schemes without one are dropped by
            // the WHERE filter.
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        /// <summary>
        /// 删除信用评分等级方案
        /// </summary>
        public bool DeleteGradeScheme(Context ctx, string sNodeId)
        {
            // ctx: 上下文
            // sNodeId: 等级方案Id
            bool bolRetu = false;
            // Deletes the header and its localized rows in one transaction. Whether the scheme
            // still has grades is a separate question, answered by IsHaveDetailGrades.
            List<SqlObj> listSql = new List<SqlObj>();
            string strSql = string.Format(@"DELETE FROM T_CRE_GRADESCHEME WHERE FID = {0}", Convert.ToInt32(sNodeId));
            listSql.Add(new SqlObj(strSql, new List<SqlParam>()));
            strSql = string.Format(@"DELETE FROM T_CRE_GRADESCHEME_L WHERE FID = {0}", Convert.ToInt32(sNodeId));
            listSql.Add(new SqlObj(strSql, new List<SqlParam>()));
            // 事物
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Required))
            {
                if (DBUtils.ExecuteBatch(ctx, listSql) > 0)
                {
                    bolRetu = true;
                }
                transactionScope.Complete();
            }
            return bolRetu;
        }

        /// <summary>
        /// 根据等级方案ID判断是否存在等级方案明细
        /// </summary>
        public bool IsHaveDetailGrades(Context ctx, string sNodeId)
        {
            // ctx: 上下文
            // sNodeId: 等级方案Id
            bool bolRetu = false;
            // This id is parsed as Int64, whereas the index methods parse theirs as Int32.
            string strSql = string.Format(@"SELECT TOP 1 FID FROM T_CRE_GRADE WHERE FGRADESCHEME = {0}", Convert.ToInt64(sNodeId));
            // 执行SQL
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (reader.Read())  // 如果查询到数据,则为True
                {
                    bolRetu = true;
                }
            }
            return bolRetu;
        }

        #endregion

        #region 信用评分表
        /// <summary>
        /// 选择信用指标
        /// </summary>
        public DynamicObjectCollection GetCreditIndexListForSelect(Context ctx)
        {

            // ctx: 上下文
            // 返回值: 可选的信用指标集合

            string strSql = @"SELECT FID,FGROUP,FLASTLEAF FROM T_CRE_CREDITINDEX WHERE (FLASTLEAF = 1 OR FINDEXTYPE <> ' ') AND FFORBIDSTATUS = 'A'";

            // Selectable indexes are leaf groups (FLASTLEAF = 1) or detail indexes (non-blank
            // FINDEXTYPE), and in either case their FFORBIDSTATUS must be 'A'.
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        /// <summary>
        /// 根据信用指标ID获取评分规则和分值
        /// </summary>
        public DynamicObjectCollection GetStandardAndScore(Context ctx, string sCreditIndexIds)
        {

            // ctx: 上下文
            // 返回值: 评分规则和分值集合
            string strSql = string.Format(@"SELECT TCREIDX.FID AS FID,TCREIDXL.FSCORESTANDARD AS FSCORESTANDARD,TCREIDX.FSCORE AS FSCORE 
                                        FROM T_CRE_CREDITINDEXENTRY TCREIDX
                                        LEFT JOIN T_CRE_CREDITINDEXENTRY_L TCREIDXL ON TCREIDXL.FENTRYID = TCREIDX.FENTRYID 
                                        WHERE TCREIDX.FID IN ({0}) AND TCREIDXL.FLOCALEID = {1}", ToIdList(sCreditIndexIds), ctx.UserLocale.LCID);

            // sCreditIndexIds is a comma-separated list that ToIdList rewrites into plain numbers.
            // For example, "'12', 15" becomes "12,15" before it goes into IN.
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        /// <summary>
        /// 根据信用等级方案Id获取等级明细
        /// </summary>
        public DynamicObjectCollection GetCreditGrades(Context ctx, int billId, int iGradeSchemeId)
        {
            // ctx: 上下文
            // billId: 单据ID
            // iGradeSchemeId: 评分等级方案
            // 返回值: 等级明细集合

            string strSql = "";
            // When billId is above zero, the query returns number and score range for every other
            // grade in the scheme, leaving out the bill itself. When billId is zero, it returns
            // every grade in the scheme with its localized description.
            if (billId > 0)
            {
                strSql = string.Format(@"SELECT FNUMBER,FSCOREFROM,FSCORETO FROM T_CRE_GRADE WHERE FID <> {0} AND FGRADESCHEME = {1}", billId, iGradeSchemeId);
            }
            if (billId == 0)
            {
                strSql = string.Format(@"SELECT TG.FID,TG.FSCOREFROM,TG.FSCORETO,TGL.FDESCRIPTION FROM T_CRE_GRADE TG
                                     LEFT JOIN T_CRE_GRADE_L TGL ON TGL.FID = TG.FID
                                     WHERE TG.FGRADESCHEME = {0} AND TGL.FLOCALEID = {1}", iGradeSchemeId, ctx.UserLocale.LCID);
            }

            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        /// <summary>
        ///  根据条件生成信用评分表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="docCreditOrgs">信用组织集合</param>
        /// <param name="doCreditModel">信用评分模型对象</param>
        /// <param name="doGradeScheme">等级方案对象</param>
        /// <param name="docEntrysScores">评分人员集合</param>
        /// <param name="iIsAveToFScore">是否除以评分人数</param>
        /// <returns>操作结果集合</returns>
        public OperateResultCollection GenerateScoringTable(Context ctx
                                                            , DynamicObjectCollection docCreditOrgs
                                                            , DynamicObject doCreditModel
                                                            , DynamicObject doGradeScheme
                                                            , DynamicObjectCollection docEntrysScores
                                                            , int iIsAveToFScore
                                                            , bool bIsMultiOrg, bool isFilteCustomerGroup = false)
        {
            // 获取信用评分表元数据
            IMetaDataService metadataService = ServiceHelper.GetService<IMetaDataService>();
            // Loaded once per call and shared by every bill created in the loop.
            FormMetadata formMetadata = (FormMetadata)metadataService.Load(ctx, "CRE_ScoringTable", true); 
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            
            OperateResultCollection operateResults = new OperateResultCollection();

            // 获取信用评分模型明细
            DynamicObjectCollection docModelInfos = GetCreditModelInfo(ctx, Convert.ToInt64(doCreditModel["Id"]));

            // 获取对应评分人员的人员Id和部门Id值
            List<Dictionary<string, long>> scoreIds = getScoreIds(docEntrysScores);

            // Each org entry yields one query and one bill for every customer that matches.
            foreach (DynamicObject docCreditOrg in docCreditOrgs)
            {
                String strSql = "";
                long iOrdId = 0;
                // When bIsMultiOrg is true the entries carry the org in "CreditOrg_Id", otherwise
                // in "Id". The two checks are exclusive, so exactly one assignment runs.
                if (bIsMultiOrg)
                {
                    iOrdId = Convert.ToInt64(docCreditOrg["CreditOrg_Id"]);
                }
                if (!bIsMultiOrg)
                {
                    iOrdId = Convert.ToInt64(docCreditOrg["Id"]);
                }
                // 查询-获取当前信用组织下已审的并要求信用检查的客户
                strSql = string.Format(@"SELECT t1.FCUSTID,t2.FNAME,t1.FISGROUP  FROM T_BD_CUSTOMER t1 LEFT JOIN T_BD_CUSTOMER_L t2 ON t1.FCUSTID=t2.FCUSTID AND t2.FLOCALEID = @LCID WHERE t1.FUSEORGID IN ({0}) AND t1.FISCREDITCHECK = '1' AND t1.FDOCUMENTSTATUS = 'C' AND t1.FFORBIDSTATUS = 'A' ", Convert.ToString(iOrdId));
                // Adds a filter keeping only group customers. The base query already requires
                // credit check on, FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A'.
                if (isFilteCustomerGroup)
                {
                    strSql += " And t1.FISGROUP=1";
                }
                // The locale goes in as a parameter. The org id is a long formatted into the text.
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, new SqlParam("@LCID", KDDbType.Int32, ctx.UserLocale.LCID)))
                {
                    while (reader.Read())
                    {
                        // A fresh bill object is created for each customer row, so no entries
                        // carry over between customers.
                        DynamicObject doCreditScoringTable =
                            (DynamicObject)formMetadata.BusinessInfo.GetDynamicObjectType().CreateInstance();
                        // Date, CreateDate and ModifyDate all get today converted with the same
                        // time-zone call.
                        doCreditScoringTable["Date"] = ctx.CurrentUserTimeZone.ConvertTime(DateTime.Today, ctx.SystemTimeZone);
                        doCreditScoringTable["CreditOrg_Id"] = iOrdId;
                        doCreditScoringTable["CreditModel_Id"] = doCreditModel["Id"];
                        doCreditScoringTable["GradeScheme_Id"] = doGradeScheme["Id"];
                        long iCustId = Convert.ToInt64(reader["FCUSTID"]);//客户Id
                        string custName = Convert.ToString(reader["FNAME"]);//客户名称

                        doCreditScoringTable["Customer_Id"] = iCustId;
                        doCreditScoringTable["CreatorId_Id"] = ctx.UserId;
                        doCreditScoringTable["CreateDate"] = ctx.CurrentUserTimeZone.ConvertTime(DateTime.Today, ctx.SystemTimeZone);
                        doCreditScoringTable["ModifierId_Id"] = ctx.UserId;
                        doCreditScoringTable["ModifyDate"] = ctx.CurrentUserTimeZone.ConvertTime(DateTime.Today, ctx.SystemTimeZone);
                        doCreditScoringTable["IsAveToFScore"] = iIsAveToFScore; // 是否除以评分人数
                        // True only when the customer is a group (FISGROUP "1") and
                        // isFilteCustomerGroup is true. With the filter on, every returned
                        // customer is a group, so every bill gets true.
                        doCreditScoringTable["ISUPCUSTGPPARCH"] = reader["FISGROUP"].ToString().Equals("1") ? isFilteCustomerGroup : false;
                        // 插入信用评分表环境变量分录数据
                        InsertScoreEntrys(ctx, formMetadata, doCreditScoringTable, docModelInfos, iOrdId, iCustId);

                        // 插入信用评分表评分人员分录数据
                        InsertScorerEntrys(ctx, formMetadata, doCreditScoringTable, docEntrysScores);
                        // 保存生成的信用评分表
                        SaveCreditScoringTable(ctx, formMetadata, doCreditScoringTable, operateResults, scoreIds, custName);
                    }
                }
            }
            // Holds one success result per saved bill. A failed save throws out of the loop
            // instead, and this collection is never returned.
            return operateResults;
        }
        /// <summary>
        /// Takes customers from entry rows instead of querying by org. Each bill's org is the
        /// customer's UseOrgId.
        /// </summary>
        public OperateResultCollection GenerateScoringTable(Context ctx
                                                            , DynamicObject doCreditModel
                                                            , DynamicObjectCollection docEntryCustomers
                                                            , DynamicObject doGradeScheme
                                                            , DynamicObjectCollection docEntrysScores
                                                            , int iIsAveToFScore, bool isCustomerGroup = false)
        {
            // 获取信用评分表元数据
            IMetaDataService metadataService = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMetadata = (FormMetadata)metadataService.Load(ctx, "CRE_ScoringTable", true);
            IDBService dbService = ServiceHelper.GetService<IDBService>();

            OperateResultCollection operateResults = new OperateResultCollection();

            // 获取信用评分模型明细
            DynamicObjectCollection docModelInfos = GetCreditModelInfo(ctx, Convert.ToInt64(doCreditModel["Id"]));

            // 获取对应评分人员的人员Id和部门Id值
            List<Dictionary<string, long>> scoreIds = getScoreIds(docEntrysScores);
     
            // Group membership is looked up for all customers in one query before the loop.
            List<long> custIds= docEntryCustomers.Select(q=> Convert.ToInt64(q["Customer_Id"])).ToList();
            List<long> custGroupIds= CheckCustomersIsGroup(ctx, custIds);
            foreach (DynamicObject docCreditOrgEntry in docEntryCustomers)//客户分录
            {
                // Entry rows whose Customer object is null are skipped and produce no bill.
                if (docCreditOrgEntry["Customer"] != null)
                {
                    long orgId = Convert.ToInt64(((DynamicObject)docCreditOrgEntry["Customer"])["UseOrgId_Id"]);//使用组织Id
                    string custName = Convert.ToString(((DynamicObject)docCreditOrgEntry["Customer"])["Name"]); //客户名称
                    long custId = Convert.ToInt64(docCreditOrgEntry["Customer_Id"]);//客户Id 
                    DynamicObject doCreditScoringTable = (DynamicObject)formMetadata.BusinessInfo.GetDynamicObjectType().CreateInstance();
                    doCreditScoringTable["Date"] = ctx.CurrentUserTimeZone.ConvertTime(DateTime.Today, ctx.SystemTimeZone);
                    doCreditScoringTable["CreditOrg_Id"] = orgId;
                    doCreditScoringTable["CreditModel_Id"] = doCreditModel["Id"];
                    doCreditScoringTable["GradeScheme_Id"] = doGradeScheme["Id"];
                    doCreditScoringTable["Customer_Id"] = custId;
                    doCreditScoringTable["CreatorId_Id"] = ctx.UserId;
                    doCreditScoringTable["CreateDate"] = ctx.CurrentUserTimeZone.ConvertTime(DateTime.Today, ctx.SystemTimeZone);
                    doCreditScoringTable["ModifierId_Id"] = ctx.UserId;
                    doCreditScoringTable["ModifyDate"] = ctx.CurrentUserTimeZone.ConvertTime(DateTime.Today, ctx.SystemTimeZone);
                    doCreditScoringTable["IsAveToFScore"] = iIsAveToFScore; // 是否除以评分人数
                    // Set to isCustomerGroup only for customers found in the group list. All
                    // others get false.
                    doCreditScoringTable["ISUPCUSTGPPARCH"] = custGroupIds.Contains(custId)? isCustomerGroup:false;
                    // 插入信用评分表环境变量分录数据
                    InsertScoreEntrys(ctx, formMetadata, doCreditScoringTable, docModelInfos, orgId, custId);
                    // 插入信用评分表评分人员分录数据
                    InsertScorerEntrys(ctx, formMetadata, doCreditScoringTable, docEntrysScores);
                    // 保存生成的信用评分表
                    SaveCreditScoringTable(ctx, formMetadata, doCreditScoringTable, operateResults, scoreIds, custName);
                }
            }
            return operateResults;
        }
        /// <summary>
        /// 获取信用评分表环境变量分录信息
        /// </summary>
        private DataTable GetCreditScoringTbEntrys(Context ctx, DynamicObject doCreditModel)
        {
            // Returns every column of the model's entry rows as the first table of the data set.
            string strSql = string.Format(@"SELECT * FROM T_CRE_MODELENTRY WHERE FID = {0}", doCreditModel["Id"]);

            return DBUtils.ExecuteDataSet(ctx, strSql).Tables[0];
        }

        /// <summary>
        /// Joins each model row to its index to bring in FINDEXTYPE and FRUNCLASSNAME, which
        /// GetSysScore uses.
        /// </summary>
        private DynamicObjectCollection GetCreditModelInfo(Context ctx, long modelId)
        {
            // 查询整个信用评分模型表所有明细
            string sqlCredittb = string.Format(@"SELECT t1.FCREDITINDEX,TCREMOL.FSCORESTANDARD,t1.FSCORE,t1.FWEIGHT,t1.FINDEXPARENTID,
                                        t1.FROWTYPE,t1.FKEY,t2.FINDEXTYPE,t2.FRUNCLASSNAME 
                                        FROM T_CRE_MODELENTRY t1
                                        JOIN T_CRE_CREDITINDEX t2 on t1.FCREDITINDEX = t2.FID
                                        LEFT JOIN T_CRE_MODELENTRY_L TCREMOL ON TCREMOL.FENTRYID = t1.FENTRYID
                                        WHERE t1.FID = {0} AND (TCREMOL.FLOCALEID = {1} OR TCREMOL.FLOCALEID IS NULL)", modelId.ToString(), ctx.UserLocale.LCID);

            // The locale test accepts rows with no localized text (NULL from the left join). Rows
            // whose texts exist only in other locales are dropped.
            return DBUtils.ExecuteDynamicObject(ctx, sqlCredittb);
        }


        /// <summary>
        /// 保存信用评分表头,发送评分消息
        /// </summary>
        private void SaveCreditScoringTbHead(Context ctx, FormMetadata formMetaData, DynamicObject doCreditScoringTable,
                                         List<Dictionary<string, long>> scoreIds, string custName)
        {
            // Saves the bill, then builds the notification from the saved copy so it uses the
            // generated BillNo and Id.
            IOperationResult saveResult = null;
            ISaveService service = ServiceFactory.GetService<ISaveService>(ctx);            // 保存服务
            saveResult = service.Save(ctx, formMetaData.BusinessInfo, new DynamicObject[] { doCreditScoringTable }, null, string.Empty);
            // Joins every validation message, one per line, into the exception text, so the caller
            // sees every reason at once.
            if (!saveResult.IsSuccess)
            {
                StringBuilder sbErrMessages = new StringBuilder();
                for (int index = 0; index < saveResult.ValidationErrors.Count; index++)
                {
                    sbErrMessages.AppendLine(saveResult.ValidationErrors[index].Message);
                }
                throw new KDBusinessException(string.Empty, string.Format(ResManager.LoadKDString("保存生成的{0}失败，原因：{1}", "004001030001900", SubSystemType.SCM), formMetaData.Name[ctx.UserLocale.LCID], sbErrMessages.ToString()));
            }

            // The message is sent only when the saved data comes back as a List with at least one
            // item. The first item is the bill saved here.
            List<DynamicObject> result = saveResult.SuccessDataEnity as List<DynamicObject>;
            if (result != null && result.Count > 0)
            {
                DynamicObject savedBill = result[0];
                // custNo holds the saved bill's BillNo, and the message text shows it as the bill
                // number.
                string custNo = Convert.ToString(savedBill["BillNo"]);
                string fId = Convert.ToString(savedBill["Id"]);
                sendMessage(ctx, scoreIds, custName, custNo, fId);
            }
        }

        /// <summary>
        /// 保存生成的信用评分表
        /// </summary>
        private void SaveCreditScoringTable(Context ctx, FormMetadata formMetaData, DynamicObject doCreditScoringTable,
                                         OperateResultCollection operateResults, List<Dictionary<string, long>> scoreIds, string custName)
        {
            // 保存信用评分表单据头
            SaveCreditScoringTbHead(ctx, formMetaData, doCreditScoringTable, scoreIds, custName);

            // Reached only after a successful save, because SaveCreditScoringTbHead throws
            // otherwise.
            OperateResult operateResult = new OperateResult();
            operateResult.Message = ResManager.LoadKDString("生成信用评分表成功！", "004001030003688", SubSystemType.SCM);
            operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
            operateResult.SuccessStatus = true;

            operateResults.Add(operateResult);
        }

        /// <summary>
        /// 插入信用评分表评分人员分录数据
        /// </summary>
        private void InsertScorerEntrys(Context ctx, FormMetadata formMetadata, DynamicObject doCreditScoringTable, DynamicObjectCollection docEntrysScores)
        {
            // An empty scorer collection leaves the bill with no scorer rows.
            if (docEntrysScores.Count() > 0)
            {
                DynamicObjectCollection dyColScorerEntrys
                    = doCreditScoringTable["ScorerEntity"] as DynamicObjectCollection;
                // The entry entity key is "FScorerEntity", while the bill's collection property is
                // "ScorerEntity". Both refer to the same rows.
                EntryEntity entryScorerEntity = formMetadata.BusinessInfo.GetEntryEntity("FScorerEntity");
                for (int i = 0; i < docEntrysScores.Count(); i++)
                {
                    DynamicObject doScorerEntity = new DynamicObject(entryScorerEntity.DynamicObjectType);
                    DynamicObject doEntry = docEntrysScores[i];
                    // Seq is 1-based and follows the input order. IsPushNews is not copied here,
                    // since getScoreIds reads it instead.
                    doScorerEntity["Seq"] = i + 1;
                    doScorerEntity["Department_Id"] = doEntry["Department_Id"];
                    doScorerEntity["Employee_Id"] = doEntry["Employee_Id"];
                    doScorerEntity["IsFinalScore"] = doEntry["IsFinalScore"];
                    dyColScorerEntrys.Add(doScorerEntity);
                }
            }
        }

        /// <summary>
        /// 插入信用评分表环境变量分录数据
        /// </summary>
        private void InsertScoreEntrys(Context ctx, FormMetadata formMetadata, DynamicObject doCreditScoringTable, DynamicObjectCollection entrys, long orgId, long custId)
        {
            // An empty model leaves the bill with no score rows.
            if (entrys.Count() > 0)
            {
                DynamicObjectCollection dyColScoreEntrys
                    = doCreditScoringTable["CRE_SCOREENTRY"] as DynamicObjectCollection;
                // The "FTreeEntity" entry describes the rows stored in the "CRE_SCOREENTRY"
                // collection.
                EntryEntity entryScoreEntity = formMetadata.BusinessInfo.GetEntryEntity("FTreeEntity");
                int iSeq = 1;

                foreach (DynamicObject entry in entrys)
                {
                    DynamicObject doScoreEntity = new DynamicObject(entryScoreEntity.DynamicObjectType);
                    // Rows keep the model's order, numbered from 1. FKEY, FINDEXPARENTID and
                    // FROWTYPE are copied as they are from the model.
                    doScoreEntity["Seq"] = iSeq++;
                    doScoreEntity["CreditIndex_Id"] = Convert.ToInt64(entry["FCREDITINDEX"]);
                    doScoreEntity["ScoreStandard"] = Convert.ToString(entry["FSCORESTANDARD"]);
                    doScoreEntity["Score"] = Convert.ToDecimal(entry["FSCORE"]);
                    // Computed per customer and per row, so every basic index with a run class
                    // creates a calculator and runs queries for each bill.
                    doScoreEntity["SysScore"] = GetSysScore(ctx,entry, orgId, custId);
                    doScoreEntity["Weight"] = Convert.ToDecimal(entry["FWEIGHT"]);
                    doScoreEntity["Key"] = Convert.ToString(entry["FKEY"]);
                    doScoreEntity["IndexParentId"] = Convert.ToString(entry["FINDEXPARENTID"]);
                    doScoreEntity["RowType"] = Convert.ToInt64(entry["FROWTYPE"]);
                    dyColScoreEntrys.Add(doScoreEntity);
                }
            }
        }
        /// <summary>
        /// Only rows of index type "B" with a run class name get a computed score. Every other row
        /// scores 0.
        /// </summary>
        private decimal GetSysScore(Context ctx,DynamicObject indexentry, long orgId,long custId) {
            string indexType = Convert.ToString(indexentry["FINDEXTYPE"]);
            if (indexType == "B")//B为基础指标
            {
                long indexId = Convert.ToInt64(indexentry["FCREDITINDEX"]);
                string runClass= Convert.ToString(indexentry["FRUNCLASSNAME"]);
                if (!runClass.IsNullOrEmptyOrWhiteSpace())
                {

                    // CreateObject throws if the type name is not registered. A type that does not
                    // implement ICreditIndexCalculate makes the "as" yield null, and the method
                    // falls through to 0.
                    ICreditIndexCalculate calculate = CreateObject(runClass) as ICreditIndexCalculate;
                    if (!calculate.IsNullOrEmpty())
                    {
                        CalCreditIndexArgs calArgs = new CalCreditIndexArgs(orgId, custId);
                        decimal calResult = calculate.GetCalResult(ctx, calArgs);
                        // Chooses the index entry whose inclusive range holds the calculated
                        // value. For example, a result of 35.5 picks the row with FVALUEFROM 30
                        // and FVALUETO 40.
                        string strSql = string.Format("SELECT FScore from T_CRE_CreditIndexEntry WHERE FID = {0} and FVALUEFROM<={1} and FVALUETO >= {1}", indexId.ToString(), calResult.ToString());
                        // With no range containing the value, the scalar default 0 is returned.
                        return DBUtils.ExecuteScalar<decimal>(ctx, strSql,0);
                    }
                }
            }
            return 0;
        }

        #region 生成信用评估指标
        /// <summary>
        /// 通过ID获取信用评估指标分录
        /// </summary>
        public DynamicObjectCollection GetCreditIndexEntrysById(Context ctx, int iCreditIndexId)
        {
            // ctx: 上下文
            // 返回值: 信用评估指标分录集合
            string strSql = string.Format(@"SELECT TID.FID,TID.FINDEXTYPE,TCREIDXL.FSCORESTANDARD,TIDE.FVALUEFROM,TIDE.FVALUETO,TIDE.FSCORE 
                                        FROM T_CRE_CREDITINDEX TID 
                                        INNER JOIN T_CRE_CREDITINDEXENTRY TIDE ON TIDE.FID = TID.FID 
                                        LEFT JOIN T_CRE_CREDITINDEXENTRY_L TCREIDXL ON TCREIDXL.FENTRYID = TIDE.FENTRYID
                                        WHERE TID.FID = {0} AND TCREIDXL.FLOCALEID = {1}", iCreditIndexId, ctx.UserLocale.LCID);

            // The inner join means an index without entry rows returns nothing.
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        /// <summary>
        /// 从开放的客户档案中获取字段属性
        /// </summary>
        public DynamicObjectCollection GetCreditIndexFromCustomerField(Context ctx, string sTableName, string sAssistantTypeFid, string sFieldType)
        {
            // ctx: 上下文
            // sTableName: 表名
            // sAssistantTypeFid: 辅助资料Id
            // 返回值: 字段取值集合
            string strSql = "";
            // Stays empty for BaseDataField, so that query runs with no parameters.
            List<SqlParam> sqlParams = new List<SqlParam>();
            if (sFieldType == "BaseDataField") // 基础资料类型,如：开户银行,业务员,客户分组,客户类别
            {
                // The table name goes into the SQL text, so CheckTableName limits it to letters,
                // digits and underscores first. Every FNAME in the table is returned, with no
                // locale filter.
                strSql = string.Format(@"SELECT FNAME AS Caption FROM {0}", CheckTableName(sTableName));
            }
            if (sFieldType == "AssistantField") // 辅助属性
            {
                // Returns the localized values of the assistant data entries. The assistant type
                // id is passed as the @AssistantTypeFid parameter rather than formatted into the
                // text.
                strSql = String.Format(@"SELECT FDATAVALUE AS Caption FROM T_BAS_ASSISTANTDATAENTRY_L WHERE FENTRYID IN (
                                        SELECT FENTRYID FROM T_BAS_ASSISTANTDATAENTRY 
                                        WHERE FID = (SELECT FID FROM T_BAS_ASSISTANTDATA WHERE FID IN (@AssistantTypeFid))) AND FLOCALEID = {0}", ctx.UserLocale.LCID);
                // A null id becomes an empty string, so the parameter always has a value.
                sqlParams.Add(new SqlParam("@AssistantTypeFid", KDDbType.String, sAssistantTypeFid ?? string.Empty));
            }
            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, sqlParams.ToArray());
        }

        /// <summary>
        /// 生成信用评估指标
        /// </summary>
        public OperateResultCollection GenerateCreditIndex(Context ctx, string sIndexName, string sCurrentIndex, List<string> listEntrys)
        {
            // ctx: 环境变量Context
            // sIndexName: 新指标名称
            // sCurrentIndex: 当前选中的指标Id
            // listEntrys: 评分标准集合
            // 返回值:操作结果集合

            // 获取信用评估指标元数据
            IMetaDataService metadataService = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMetadata = (FormMetadata)metadataService.Load(ctx, "CRE_EvaluateIndex", true);
            DynamicObject doCreditIndex = (DynamicObject)formMetadata.BusinessInfo.GetDynamicObjectType().CreateInstance();
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            // The header id is reserved from the sequence before saving, so the bill already
            // carries its id when it is saved.
            long id = (dbService.GetSequenceInt64(ctx, "T_CRE_CREDITINDEX", 1)).ToArray<long>()[0];
            OperateResultCollection operateResults = new OperateResultCollection();

            // 初始化单据
            doCreditIndex["Id"] = id;
            doCreditIndex["Name"] = sIndexName;
            // The new index becomes a child of the selected node. sCurrentIndex must parse as
            // Int32.
            doCreditIndex["Group_Id"] = Convert.ToInt32(sCurrentIndex);
            doCreditIndex["IndexType"] = "A"; // 指标类型
            // The index is saved directly in document status "C", the same status the customer
            // query requires.
            doCreditIndex["DocumentStatus"] = "C";

            // 插入信用评估指标分录数据
            InsertCreditIndexEntrys(ctx, formMetadata, doCreditIndex, dbService, listEntrys, sIndexName);
            // 保存生成的信用评估指标
            SaveCreditIndex(ctx, formMetadata, doCreditIndex, operateResults);

            return operateResults;
        }
        #endregion

        /// <summary>
        /// 获得当前客户的信用等级方案的分录数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">主体</param>
        /// <param name="gradeId">信用等级Id</param>
        /// <returns>动态分录行</returns>
        public DynamicObject GetCreditGradeInfo(Context ctx,long orgId,long gradeId)
        {
            // ctx: 环境变量Context
            // orgId: 所属评分组织Id
            // gradeId: 信用等级Id
            // 返回值:等级对应选中组织DynamicObject
            string strSql = string.Format(@"SELECT FCREDITORG,FCURRENCYID,FCREDITAMOUNT,FCREDITRATE,FLIMITAMOUNT,FOVERDAYS,FOVERARRATE,FOVERAMOUNT
FROM T_CRE_GRADEENTRY 
WHERE FCREDITORG ={0}  AND FID = {1}", orgId.ToString(),gradeId.ToString());
            // Returns null when the grade has no entry for that org. When there are several, only
            // the first row is used.
            return DBUtils.ExecuteDynamicObject(ctx, strSql).FirstOrDefault();
        }
        /// <summary>
        /// 插入信用评估指标数据
        /// </summary>
        private void InsertCreditIndexEntrys(Context ctx, FormMetadata formMetadata, DynamicObject doCreditIndex, IDBService dbService, List<string> listEntrys, string sIndexName)
        {
            // With standards given, each string gets one entry row, and ids for all of them are
            // reserved in one sequence call. For example, two strings get two ids with Seq 1 and
            // 2.
            DynamicObjectCollection dyColCreditIndexEntrys
                = doCreditIndex["CRE_CREDITINDEXENTRY"] as DynamicObjectCollection;
            EntryEntity entryCreditIndexEntity = formMetadata.BusinessInfo.GetEntryEntity("FEntity");

            if (listEntrys != null && listEntrys.Count() > 0)
            {
                long[] entryNext = (dbService.GetSequenceInt64(ctx, "T_CRE_CREDITINDEXENTRY", listEntrys.Count())).ToArray<long>();
                for (int i = 0; i < listEntrys.Count(); i++)
                {
                    DynamicObject doCreditIndexEntity = new DynamicObject(entryCreditIndexEntity.DynamicObjectType);
                    doCreditIndexEntity["Id"] = entryNext[i];
                    doCreditIndexEntity["Seq"] = i + 1;
                    doCreditIndexEntity["ScoreStandard"] = listEntrys[i];
                    dyColCreditIndexEntrys.Add(doCreditIndexEntity);
                }
            }
            else {
                long[] entryNext = (dbService.GetSequenceInt64(ctx, "T_CRE_CREDITINDEXENTRY", 1)).ToArray<long>();
                DynamicObject doCreditIndexEntity = new DynamicObject(entryCreditIndexEntity.DynamicObjectType);
                doCreditIndexEntity["Id"] = entryNext[0];
                doCreditIndexEntity["Seq"] = 1;
                doCreditIndexEntity["ScoreStandard"] = sIndexName;
                dyColCreditIndexEntrys.Add(doCreditIndexEntity);
            }
        }

        /// <summary>
        /// 保存生成的信用评估指标
        /// </summary>
        private void SaveCreditIndex(Context ctx, FormMetadata formMetaData, DynamicObject doCreditIndex, OperateResultCollection operateResults)
        {
            IOperationResult saveResult = null;
            ISaveService service = ServiceFactory.GetService<ISaveService>(ctx);            // 保存服务
            saveResult = service.Save(ctx, formMetaData.BusinessInfo, new DynamicObject[] { doCreditIndex }, null, string.Empty);
            // Failure handling matches the scoring table save: every validation message goes into
            // one business exception.
            if (!saveResult.IsSuccess)
            {
                StringBuilder sbErrMessages = new StringBuilder();
                for (int index = 0; index < saveResult.ValidationErrors.Count; index++)
                {
                    sbErrMessages.AppendLine(saveResult.ValidationErrors[index].Message);
                }
                throw new KDBusinessException(string.Empty, string.Format(ResManager.LoadKDString("保存生成的{0}失败，原因：{1}", "004001030001900", SubSystemType.SCM), formMetaData.Name[ctx.UserLocale.LCID], sbErrMessages.ToString()));
            }

            OperateResult operateResult = new OperateResult();
            operateResult.Message = ResManager.LoadKDString("生成信用评估指标成功！", "004001030004357", SubSystemType.SCM);
            operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
            operateResult.SuccessStatus = true;

            operateResults.Add(operateResult);
        }
        #endregion
        #region 辅助方法
        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="typeName">类对象编码</param>
        /// <returns>类对象</returns>
        private object CreateObject(string typeName)
        {
            // Looks the type up by name in the platform's type container. An unknown name becomes
            // a business exception naming the type.
            Type type = TypesContainer.GetOrRegister(typeName);
            if (type == null)
            {
                throw new KDBusinessException(string.Empty, string.Format(ResManager.LoadKDString("对象'{0}'创建失败", "004001030001822", SubSystemType.SCM), typeName));
            }
            // Activator.CreateInstance needs a public parameterless constructor on the type.
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Splits on commas, drops empty parts, trims spaces and single quotes, then parses each
        /// part as Int64 and joins the results. For example, " 3,'7',,9" becomes "3,7,9". A part
        /// that is not a number makes Convert throw.
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", (ids ?? string.Empty)
                .Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => Convert.ToInt64(s.Trim().Trim('\'')).ToString())
                .ToArray());
        }

        /// <summary>
        /// Accepts only non-empty names made of letters, digits or underscores.
        /// char.IsLetterOrDigit also accepts non-ASCII letters.
        /// </summary>
        private static string CheckTableName(string tableName)
        {
            if (string.IsNullOrEmpty(tableName) || !tableName.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                throw new ArgumentOutOfRangeException("sTableName");
            }
            return tableName;
        }

        /// <summary>
        /// Keeps only scorers whose IsPushNews is true. Each kept scorer becomes a dictionary with
        /// exactly the keys "Employee_Id" and "Department_Id".
        /// </summary>
        private List<Dictionary<string, long>> getScoreIds(DynamicObjectCollection docEntrysScores)
        {
            var scoreIds = new List<Dictionary<string, long>>();
            foreach (DynamicObject doEntry in docEntrysScores)
            {
                Dictionary<string, long> scoreId = new Dictionary<string, long>();
                if (Convert.ToBoolean(doEntry["IsPushNews"]))
                {
                    scoreId.Add("Employee_Id", Convert.ToInt64(doEntry["Employee_Id"]));
                    scoreId.Add("Department_Id", Convert.ToInt64(doEntry["Department_Id"]));
                    scoreIds.Add(scoreId);
                }
            }
            return scoreIds;
        }

        /// <summary>
        /// Returns null for an empty list, which sendMessage treats as having no one to notify.
        /// </summary>
        private DynamicObjectCollection GetUserByEmpId(Context ctx, List<Dictionary<string, long>> listScoreIds)
        {
            if (listScoreIds.Count > 0)
            {
                DynamicObjectCollection docUser = null;
                // Each department and employee pair becomes one row, so the batch query matches
                // staff on both columns together.
                DataTable ts = new DataTable();
                ts.Columns.Add("FDEPTID");
                ts.Columns.Add("FEMPINFOID");
                foreach (Dictionary<string, long> obj in listScoreIds)
                {
                    DataRow dr = ts.NewRow();
                    dr[0] = obj["Department_Id"];
                    dr[1] = obj["Employee_Id"];
                    ts.Rows.Add(dr);
                }

                BatchSqlParam sqlParam = new BatchSqlParam("T_BD_STAFF", ts, string.Empty);
                sqlParam.TableAliases = "b";
                sqlParam.AddWhereExpression("FDEPTID", KDDbType.Int64, "FDEPTID", "b");
                sqlParam.AddWhereExpression("FEMPINFOID", KDDbType.Int64, "FEMPINFOID", "b");
                // Staff rows are joined to users through FLINKOBJECT = FPERSONID, and only the
                // user id and name are selected.
                sqlParam.AddJoinExpression(" left join T_SEC_USER a on a.FLINKOBJECT = b.FPERSONID");
                string fields = "a.FUSERID,a.FNAME";
                docUser = DBUtils.ExecuteDynamicObject(ctx, sqlParam, fields, null);
                return docUser;
            }

            return null;
        }

        /// <summary>
        /// The server time from ITimeService is used both in the message text and as its creation
        /// time.
        /// </summary>
        private void sendMessage(Context ctx, List<Dictionary<string, long>> scoreIds, string custName, string billNo, string fid)
        {
            ITimeService timeservice = ServiceHelper.GetService<ITimeService>();
            DateTime serverTime = timeservice.GetSystemDateTime(ctx);
            string msgContex = string.Format(ResManager.LoadKDString("在【{0}】收到最新信用评分【{1}】客户【{2}】,点击查看单据按钮查看详情。", "004114030032963", SubSystemType.SCM), serverTime, billNo, custName);
            string msgTitle = ResManager.LoadKDString("收到新信用评分", "004114030032964", SubSystemType.SCM);
            // The user lookup runs outside the try block, so its failures reach the caller.
            // Failures while building or sending the message are only logged.
            var users = GetUserByEmpId(ctx, scoreIds);
            if (users == null)
            {
                return;
            }

            try
            {
                // The message is a typed view over a DynamicObject. KeyValue and ObjectTypeId
                // carry the saved bill's Id and the scoring table form id.
                var messageSend = (MessageSend)new Kingdee.BOS.Orm.DataEntity.DynamicObject(MessageSend.MessageSendType);
                messageSend.Content = msgContex;
                messageSend.CreateTime = serverTime;
                messageSend.MsgType = MsgType.Warning;
                messageSend.SenderId = ctx.UserId;
                messageSend.Title = msgTitle;
                messageSend.KeyValue = fid;
                messageSend.ObjectTypeId = "CRE_ScoringTable";
                var receiverNames = new StringBuilder();
                // Each user row becomes one receiver entity. Their names are joined with "、" for
                // ReceiversDisp.
                foreach (DynamicObject receiver in users)
                {
                    var entity = (MessageSend.ReceiverEntity)new Kingdee.BOS.Orm.DataEntity.DynamicObject(MessageSend.ReceiverEntityType);
                    var receiverUser = new Kingdee.BOS.Orm.DataEntity.DynamicObject(MsgUser.UserType);
                    receiverUser["Id"] = receiver["FUSERID"]; // 接收人ID
                    receiverUser["Name"] = receiver["FNAME"];
                    if (receiverNames.Length > 0)
                    {
                        receiverNames.Append(@"、");
                    }
                    receiverNames.Append(receiver["FNAME"].ToString());
                    entity.Receiver = (MsgUser)receiverUser;
                    entity.MessageSend = messageSend;
                    messageSend.Receivers.Add(entity);
                }
                messageSend.ReceiversDisp = receiverNames.ToString();
                // 发送消息
                ISMSService smsService = ServiceHelper.GetService<ISMSService>();
                smsService.SendMessage(ctx, messageSend, true);
            }
            catch (Exception e)
            {
                 // Errors are logged under "SCM" and not rethrown, so a failed notification does
                 // not undo the saved bill or its success result.
                 Logger.Error("SCM", ResManager.LoadKDString("信息发送失败", "004114030032962", SubSystemType.SCM), e);
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 检测客户是不是属于客户组
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="custIds">客户Id集合</param>
        /// <returns>属于客户组的客户Id集合</returns>
        public List<long> CheckCustomersIsGroup(Context context, List<long> custIds)
        {
            // A null or empty list returns an empty list without querying.
            if (custIds == null || custIds.Count <= 0)
            {
                return new List<Int64>();
            }
            // The ids are longs, so the joined text holds only numbers and commas. Duplicate ids
            // in the input do not repeat in the result, because the query uses IN.
            string strIds = string.Join(",", custIds);
            string strSql = string.Format(@"select FCustId  from T_BD_CUSTOMER t where t.FISGROUP=1 and t.FCUSTID in ({0})",   strIds);
            DynamicObjectCollection results = DBUtils.ExecuteDynamicObject(context, strSql);
            return results.Select(n => Convert.ToInt64(n["FCustId"])).ToList();
        }
        #endregion
    }
}
