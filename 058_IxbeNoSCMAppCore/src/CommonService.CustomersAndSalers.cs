/*
 * Reads master data and settings for the shared service through DBUtils, each method building SQL,
 * running it against the caller's Context and shaping the rows into a list, a single object, a
 * JSON object or a flag. Customer or supplier lookups first ask IsBaseDataShare whether the
 * use-organization filter applies. The two customer-by-salesperson queries first get the
 * salesperson columns from RetrieveSellersOfCustomer, which reads the customer form metadata, and
 * then union them into one derived table. IsOverOrg judges two organizations against the rows of
 * GetAcctSystemOrgList, and GetUpStockDebugLogConfig parses the string that GetDebugLogConfig
 * returns for organization 0.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core {
    public partial class CommonService : ICommonService {
        #region 客户或者供应商
        /// <summary>
        /// Returns the first approved, non-forbidden customer (or supplier when bIsSupplier is
        /// true) whose corresponding organization is corresponOrg, with its key column and FNumber,
        /// or null when none matches. corresponOrg must carry an "Id" value; useOrg's "Id" is read
        /// only when the base data type is not shared.
        /// </summary>
        public DynamicObject GetCustomOrSupplier(Context ctx, DynamicObject useOrg, DynamicObject corresponOrg, bool bIsSupplier = false) {
            string tableName = "T_BD_Customer";
            string tableId = "FCustId";
            string baseObjectTypeID = "BD_Customer";
            // The table name, key column and base data type id switch together and must stay in
            // step, since the key column is selected from the chosen table.
            if (bIsSupplier) {
                tableName = "t_BD_Supplier";
                tableId = "FSupplierId";
                baseObjectTypeID = "BD_Supplier";
            }
            // When the type is shared, the lookup ignores the use organization and matches on the
            // corresponding organization alone.
            bool shareSetting = IsBaseDataShare(ctx, baseObjectTypeID);
            string strSQL = "";
            List<SqlParam> pars = new List<SqlParam>();
            if (shareSetting) {
                strSQL = string.Format(@"SELECT {0},FNumber from {1}
  where FCorrespondOrgId =@CopOrgId AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ", tableId, tableName);
                pars.Add(new SqlParam("@CopOrgId", KDDbType.Int64, Convert.ToInt64(corresponOrg["Id"])));
            }
            else {
                strSQL = string.Format(@"SELECT {0},FNumber from {1}
   WHERE FUseOrgId = @UseOrgId AND FCorrespondOrgId =@CopOrgId AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ", tableId, tableName);
                pars.Add(new SqlParam("@UseOrgId", KDDbType.Int64, Convert.ToInt64(useOrg["Id"])));
                pars.Add(new SqlParam("@CopOrgId", KDDbType.Int64, Convert.ToInt64(corresponOrg["Id"])));
            }
            // FirstOrDefault yields null on no match; with several matches there is no ORDER BY,
            // so the database decides which row comes first.
            return DBUtils.ExecuteDynamicObject(ctx, strSQL, null, null, System.Data.CommandType.Text, pars.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Batch form of the lookup above: every row whose use and corresponding organizations fall
        /// in the given lists, returning FUseOrgId and FCorrespondOrgId so callers can match each
        /// row back to its organization pair.
        /// </summary>
        public DynamicObjectCollection GetCustomOrSupplier(Context ctx, List<long> useOrgList, List<long> corresponOrgList, bool bIsSupplier = false) {
            string tableName = "T_BD_Customer";
            string tableId = "FCustId";
            string baseObjectTypeID = "BD_Customer";
            if (bIsSupplier) {
                tableName = "t_BD_Supplier";
                tableId = "FSupplierId";
                baseObjectTypeID = "BD_Supplier";
            }
            bool shareSetting = IsBaseDataShare(ctx, baseObjectTypeID);
            StringBuilder sqlBuilder = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            if (shareSetting) {
                sqlBuilder.AppendLine(string.Format("SELECT {0},FNumber,FUseOrgId,FCorrespondOrgId from {1} T", tableId, tableName));
                // The ids are joined with commas straight into the IN clause, e.g. a list of 101
                // and 102 becomes IN (101,102); in the shared case useOrgList is not used at all.
                sqlBuilder.AppendLine(string.Format(@"WHERE FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FCorrespondOrgId IN ({0}) ", string.Join(",", corresponOrgList)));
            }
            else {
                sqlBuilder.AppendLine(string.Format("SELECT {0},FNumber,FUseOrgId,FCorrespondOrgId from {1} T", tableId, tableName));
                sqlBuilder.AppendLine((string.Format(@"WHERE FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FUseOrgId IN ({0}) AND FCorrespondOrgId IN ({1})", string.Join(",", useOrgList), string.Join(",", corresponOrgList))));
            }
            // pars stays empty, so every filter value reaches the database inside the SQL text.
            return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString(), null, null, System.Data.CommandType.Text, pars.ToArray());
        }
        #endregion

        #region 判断是否有序列号单据
        /// <summary>
        /// 判断是否有序列号单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="listBillIds">源单ID列表</param>
        /// <param name="strBillTableName">单据表名</param>
        /// <returns>true 有；false 无</returns>
        public bool IsContainsIOSBill(Context ctx, List<long> listBillIds, string strBillTableName) {
            // Returns true as soon as any bill in listBillIds has FISGENFORIOS = '1' in the given
            // table; the table name goes into the SQL text, so it must name a table having FID and
            // FISGENFORIOS columns.
            bool isContainsIOSBill = false;

            // A null or empty id list returns false without touching the database.
            if (listBillIds == null || listBillIds.Count < 1) {
                return false;
            }

            string strSql = string.Format("SELECT 1 FROM {0} WHERE FISGENFORIOS = '1' and FID IN ({1})", strBillTableName,
                string.Join(",", listBillIds));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql)) {
                // Only the existence of one row matters, so the loop stops after the first read.
                while (reader.Read()) {
                    isContainsIOSBill = true;
                    break;
                }
            }

            return isContainsIOSBill;
        }
        #endregion

        #region 保存数据包时调用，保存弹性域固定列的值
        /// <summary>
        /// Hands the business info and the data packets to FlexSaveService.SaveFlexFixedColumn; the
        /// ref parameter is not reassigned here.
        /// </summary>
        public void SaveFlexColumnValueForDataObject(Context ctx, BusinessInfo info, ref DynamicObject[] dataObject) {
            var falexFixedColumnSaveService = new FlexSaveService(ctx, "");
            falexFixedColumnSaveService.SaveFlexFixedColumn(info, dataObject);
        }


        #endregion

        #region    个人服务
        /// <summary>
        /// 获取用户对应的员工
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public List<long> GetMyEmpInfo(Context ctx, long userId) {
            // Collects every employee record whose person is the link object of the given user, so
            // one user can yield several ids; with no match the list is empty rather than null.
            List<long> empInfoIds = new List<long>();
            //通过登录后的USERID查员工Id集合
            string strSql = string.Format(@"SELECT T1.FID FROM T_HR_EMPINFO T1 
JOIN T_SEC_USER T2 ON T1.FPERSONID = T2.FLINKOBJECT
WHERE T2.FUSERID =  {0} ", userId.ToString());
            var empIds = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, System.Data.CommandType.Text, new SqlParam[0]);
            if (!ObjectUtils.IsNullOrEmpty(empIds) && empIds.Count > 0) {
                foreach (var empId in empIds) {
                    empInfoIds.Add(Convert.ToInt64(empId["FID"]));
                }
            }
            return empInfoIds;
        }

        /// <summary>
        /// 获取当前登录用户的客户
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<long> GetCustOfCurrentSaler(Context ctx, long userId) {
            // Returns the ids of customers whose salesperson fields point at an active 'XSY'
            // operator entry of a staff member linked to the user; unlike GetCurrentSaler there is
            // no organization filter.
            List<long> custIds = new List<long>();
            List<SqlParam> pars = new List<SqlParam>();
            StringBuilder custSql = new StringBuilder();
            // The salesperson column names come from metadata, so a new salesperson field on the
            // customer form joins the query without code changes.
            List<string> saleFormList = RetrieveSellersOfCustomer(ctx);
            foreach (var saleForm in saleFormList) {
                // Each column yields one SELECT that exposes it as FSELLER, each ending in UNION
                // ALL; with columns FSELLERID and FSALERID the text holds two SELECTs and two
                // UNION ALLs.
                custSql.AppendLine(string.Format("SELECT FCUSTID,{0} AS FSELLER FROM T_BD_CUSTOMER UNION ALL", saleForm));
            }
            // Cuts off the trailing UNION ALL; if no salesperson column exists, LastIndexOf
            // returns -1 and Remove throws ArgumentOutOfRangeException.
            string bodySql = custSql.ToString().Remove(custSql.ToString().LastIndexOf("UNION ALL"));
            //根据当前用户查对应的客户
            string strSql = string.Format(@"SELECT t0.FCUSTID 
                           FROM ({0}) t0 
                           join T_BD_OPERATORENTRY t1 ON t0.FSELLER = t1.FENTRYID
                           join T_BD_STAFF t2 on t1.FSTAFFID=t2.FSTAFFID
                           JOIN T_SEC_USER t3 on t2.FPERSONID = t3.FLINKOBJECT
                           WHERE t3.FUSERID = @UserId and t1.FOPERATORTYPE = 'XSY' and t1.FISUSE='1' ", bodySql);
            pars.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars)) {
                while (reader.Read()) {
                    custIds.Add(Convert.ToInt64(reader["FCUSTID"]));
                }
                reader.Close();
            }
            return custIds;
        }
        /// <summary>
        /// 获取当前登录用户的客户
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<string> GetCustOfCurrentSalerByNo(Context ctx, long userId) {
            // Same query as GetCustOfCurrentSaler but returns customer numbers, each wrapped in
            // single quotes so the list can be comma-joined into an SQL IN clause.
            List<string> custIds = new List<string>();
            List<SqlParam> pars = new List<SqlParam>();
            StringBuilder custSql = new StringBuilder();
            List<string> saleFormList = RetrieveSellersOfCustomer(ctx);
            foreach (var saleForm in saleFormList) {
                custSql.AppendLine(string.Format("SELECT FNUMBER,{0} AS FSELLER FROM T_BD_CUSTOMER UNION ALL", saleForm));
            }
            string bodySql = custSql.ToString().Remove(custSql.ToString().LastIndexOf("UNION ALL"));
            //根据当前用户查对应的客户
            string strSql = string.Format(@"SELECT t0.FNUMBER 
                           FROM ({0}) t0 
                           join T_BD_OPERATORENTRY t1 ON t0.FSELLER = t1.FENTRYID
                           join T_BD_STAFF t2 on t1.FSTAFFID=t2.FSTAFFID
                           JOIN T_SEC_USER t3 on t2.FPERSONID = t3.FLINKOBJECT
                           WHERE t3.FUSERID = @UserId and t1.FOPERATORTYPE = 'XSY' and t1.FISUSE='1' ", bodySql);
            pars.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars)) {
                while (reader.Read()) {
                    // e.g. number C001 is stored as 'C001', quotes included.
                    custIds.Add("'" + Convert.ToString(reader["FNUMBER"]) + "'");
                }
                reader.Close();
            }
            return custIds;
        }

        /// <summary>
        /// 获取客户上所有销售员字段列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private List<string> RetrieveSellersOfCustomer(Context ctx) {
            // Loads the customer form metadata and keeps header fields that are base data fields
            // whose lookup form id occurs inside "BD_Saler", compared case-insensitively; it
            // returns their database column names, which callers splice into SQL.
            List<string> result = new List<string>();
            string formId = "BD_Customer";
            string entryName = "FBillHead";
            string fieldType = "BD_Saler";
            IMetaDataService svr = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata meta = svr.Load(ctx, formId, true) as FormMetadata;
            BusinessInfo info = meta.BusinessInfo;
            Entity entity = info.GetEntity(entryName);
            // The test runs IndexOf on the fixed "BD_Saler" text, so a lookup form id matches when
            // it is contained in it, e.g. "bd_saler" matches.
            result = entity.Fields.Where(p => p is BaseDataField
                && p.Entity.Key == entryName
                && ((BaseDataField)p).LookUpObject != null
                && fieldType.IndexOf(((BaseDataField)p).LookUpObject.FormId, StringComparison.OrdinalIgnoreCase) >= 0
            ).Select(p => p.FieldName).ToList();
            return result;
        }


        /// <summary>
        /// 获取当前登录用户对应的销售员
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<string> GetCurrentSaler(Context ctx, long userId) {
            // Returns the localized names of staff linked to the user through active 'XSY'
            // operator entries in the current organization, each wrapped in single quotes.
            List<string> salerList = new List<string>();
            List<SqlParam> pars = new List<SqlParam>();
            //根据当前用户查对应的销售员
            string strSql = string.Format(@" SELECT t4.FNAME 
                           FROM T_BD_OPERATORENTRY t1
                           join T_BD_STAFF t2 on t1.FSTAFFID=t2.FSTAFFID
                           JOIN T_SEC_USER t3 on t2.FPERSONID = t3.FLINKOBJECT
                           join T_BD_STAFF_L t4 on t4.FSTAFFID=t2.FSTAFFID
                           WHERE t3.FUSERID = @UserId and t1.FOPERATORTYPE = 'XSY' 
                                 and t1.FBIZORGID=@OrgId and t1.FISUSE='1' 
                                 and t4.FLOCALEID = @LocalId ");
            pars.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            // The organization comes from the context, so the same user can get different results
            // after switching organization.
            pars.Add(new SqlParam("@OrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            // Names are read in the user's locale; staff without a name row for that locale are
            // dropped by the inner join.
            pars.Add(new SqlParam("@LocalId", KDDbType.Int64, ctx.UserLocale.LCID));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars)) {
                while (reader.Read()) {
                    salerList.Add("'" + Convert.ToString(reader["FNAME"]) + "'");
                }
                reader.Close();
            }
            return salerList;
        }

        /// <summary>
        /// 获取当前登录用户对应的销售员
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<string> GetCurrentSalerByNo(Context ctx, long userId) {
            // Like GetCurrentSaler but returns staff numbers, quoted, with no locale join, so
            // staff without a localized name still appear.
            List<string> salerList = new List<string>();
            List<SqlParam> pars = new List<SqlParam>();
            //根据当前用户查对应的销售员
            string strSql = @"SELECT t2.FNUMBER 
                           FROM T_BD_OPERATORENTRY t1
                           join T_BD_STAFF t2 on t1.FSTAFFID=t2.FSTAFFID
                           JOIN T_SEC_USER t3 on t2.FPERSONID = t3.FLINKOBJECT
                           WHERE t3.FUSERID = @UserId and t1.FOPERATORTYPE = 'XSY' and t1.FBIZORGID=@OrgId and t1.FISUSE='1' ";
            pars.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            pars.Add(new SqlParam("@OrgId", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars)) {
                while (reader.Read()) {
                    salerList.Add("'" + Convert.ToString(reader["FNUMBER"]) + "'");
                }
                reader.Close();
            }
            return salerList;
        }
        #endregion

        #region 是否跨会计系统业务

        /// <summary>
        /// 是否跨会计系统业务,被跨组的两组织集合相等时返回false
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="org1ID">组织1</param>
        /// <param name="org2ID">组织2</param>
        /// <returns></returns>
        public bool IsOverOrg(Context ctx, long org1ID, long org2ID) {
            // Returns true only when both organizations belong to accounting systems whose first
            // matching rows have different main organizations; equal ids short-circuit to false.
            if (org1ID == org2ID) {
                return false;
            }

            // Each row is one accounting system, main organization and sub organization
            // combination, so an organization can appear in many rows.
            DynamicObjectCollection accList = GetAcctSystemOrgList(ctx);
            //取含有指定默认会计体系的数据
            var accGroup = accList.Where(p => Convert.ToInt64(p["FORGID"]) == org1ID
                                              || Convert.ToInt64(p["FSubOrgId"]) == org1ID
                                              || Convert.ToInt64(p["FORGID"]) == org2ID
                                              || Convert.ToInt64(p["FSubOrgId"]) == org2ID);
            // With at most one such row there cannot be two different main organizations to
            // compare.
            if (accGroup.Count() <= 1) {
                return false;
            }

            //主帐套含组织1的组
            var org1Group = accGroup.Where(p => Convert.ToInt64(p["FORGID"]) == org1ID || Convert.ToInt64(p["FSubOrgId"]) == org1ID);
            if (org1Group.Count() == 0) {
                return false;
            }

            //主帐套含组织2的组
            var org2Group = accGroup.Where(p => Convert.ToInt64(p["FORGID"]) == org2ID || Convert.ToInt64(p["FSubOrgId"]) == org2ID);
            if (org2Group.Count() == 0) {
                return false;
            }

            //比较主帐套
            var acc1DObj = org1Group.First();
            var acc2DObj = org2Group.First();
            if (Convert.ToInt64(acc1DObj["FORGID"]) == Convert.ToInt64(acc2DObj["FORGID"])) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 取会计系统列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetAcctSystemOrgList(Context ctx)
        {
            // Lists accounting systems with FISCORPORATE '1', forbid status 'A' and document
            // status 'C', one row per main and sub organization pair; IsOverOrg reads the FORGID
            // and FSubOrgId aliases, so they must keep these names.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select FAcctSysNumber=a.FNUMBER,FOrgNumber=t11.FNUMBER,FOrgName=t12.FNAME ,t11.FORGID,FSubOrgNumber=t21.FNUMBER,FSubOrgName=t22.FNAME,FSubOrgId=t21.FORGID");
            strSql.AppendLine("from T_ORG_ACCOUNTSYSTEM a");
            // Left joins keep an accounting system even without entries or details, so the main or
            // sub organization columns of such rows are empty.
            strSql.AppendLine("left join T_ORG_ACCTSYSENTRY t1 on a.FACCTSYSTEMID=t1.FACCTSYSTEMID");
            strSql.AppendLine("left join T_ORG_ORGANIZATIONS t11 on t1.FMAINORGID=t11.FORGID");
            // The locale id is written into the text and picks the name language for both
            // organization name joins.
            strSql.AppendLine(string.Format("left join T_ORG_ORGANIZATIONS_L t12 on t11.FORGID=t12.FORGID And t12.FLOCALEID={0}", ctx.UserLocale.LCID));
            strSql.AppendLine("Left Join T_ORG_ACCTSYSDETAIL t2 on t1.FENTRYID=t2.FENTRYID");
            strSql.AppendLine("left join T_ORG_ORGANIZATIONS t21 on t2.FSUBORGID=t21.FORGID");
            strSql.AppendLine(string.Format("left join T_ORG_ORGANIZATIONS_L t22 on t22.FORGID=t21.FORGID And t22.FLOCALEID={0}", ctx.UserLocale.LCID));
            strSql.AppendLine("where a.FISCORPORATE='1' and a.FFORBIDSTATUS=\'A\' and a.FDOCUMENTSTATUS=\'C\' ");

            return DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, System.Data.CommandType.Text, new SqlParam[0]);
        }


        #endregion


        /// <summary>
        /// Returns the department's FDEPTPROPERTY, with ISNULL turning a stored null into an empty
        /// string; a single space is passed as the default value argument for the case of no row.
        /// </summary>
        public string GetDistributionValue(Context ctx, long lDeptId) {
            string strSql = string.Format(@" SELECT ISNULL(FDEPTPROPERTY,'') FROM T_BD_DEPARTMENT
                                           WHERE FDEPTID = @DeptId ", lDeptId);
            SqlParam para = new SqlParam("@DeptId", KDDbType.Int64, lDeptId);
            return DBUtils.ExecuteScalar<string>(ctx, strSql, " ", para);
        }

        /// <summary>
        /// 获取币别的单价和金额的小数位精度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="currencyId"></param>
        /// <returns></returns>
        public JSONObject GetCurrencyDigit(Context ctx, long currencyId) {
            // Reads the price and amount decimal digits of a currency, keeping 6 and 2 when the
            // currency row is not found; if several rows came back the last one read would win.
            string strSql = string.Format("SELECT FPRICEDIGITS,FAMOUNTDIGITS FROM T_BD_CURRENCY  WHERE FCURRENCYID = {0}", currencyId.ToString());
            int priceTmp = 6;
            int amountTmp = 2;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql)) {
                while (reader.Read()) {
                    priceTmp = Convert.ToInt32(reader["FPRICEDIGITS"]);
                    amountTmp = Convert.ToInt32(reader["FAMOUNTDIGITS"]);
                }
            }
            // Callers read the result through the keys PriceDigits and AmountDigits.
            JSONObject result = new JSONObject();
            result["PriceDigits"] = priceTmp;
            result["AmountDigits"] = amountTmp;
            return result;
        }

        /// <summary>
        /// Sets FISDISABLE to "1" when isForbid is true, else "0", on every flex value combination
        /// row of the stock whose stock location is in stockLocIds; a null or empty list returns
        /// without a query.
        /// </summary>
        public void ForbidUnForbidStockComLoc(Context ctx, long stockId, List<long> stockLocIds, bool isForbid) {
            if (stockLocIds == null || stockLocIds.Count < 1) {
                return;
            }
            // The MERGE only updates matched rows and never inserts; the cardinality hint takes
            // the distinct id count, e.g. ids 5, 5, 7 give 2.
            string strSql = string.Format(@"MERGE INTO T_BD_FLEXVALUESCOM IT 
USING (SELECT T2.FENTRYID FROM (SELECT /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@FID,',',1)) b) T1 
INNER JOIN T_BD_FLEXVALUESCOM T2 ON T1.FID = T2.FSTOCKLOCID  WHERE T2.FSTOCKID = @StockId) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE
SET IT.FISDISABLE = @ForbidStatus", stockLocIds.Distinct().Count());

            List<SqlParam> pars = new List<SqlParam>();
            // The distinct ids travel as one table-valued parameter that fn_StrSplit expands into
            // rows.
            pars.Add(new SqlParam("@FID", KDDbType.udt_inttable, stockLocIds.Distinct().ToArray()));
            pars.Add(new SqlParam("@StockId", KDDbType.Int64, stockId));
            pars.Add(new SqlParam("@ForbidStatus", KDDbType.String, isForbid ? "1" : "0"));
            DBUtils.Execute(ctx, strSql, pars);
        }

        #region 根据指定的目标单据id、转换规则显示状态、转换规则是否启用字段 获取源单单据ID集合
        /// <summary>
        /// 根据指定的目标单据id、转换规则显示状态、转换规则是否启用字段 获取源单单据ID集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="destFormId">目标单据ID, 不允许为空</param>
        /// <param name="visible">显示状态：0 显示 1隐藏 -1 不过滤</param>
        /// <param name="status">已启用状态：1 启用 0 停用 -1 不过滤</param>
        /// <returns>源单单据ID集合, 返回值不会为null</returns>
        public List<string> GetSourceFormIds(Context ctx, string destFormId, string visible, string status)
        {
            // Returns the distinct source form ids of conversion rules targeting destFormId; every
            // invalid argument returns the empty list, so callers never get null.
            List<string> sourceFormIdList = new List<string>();

            if (string.IsNullOrWhiteSpace(destFormId))
            {
                return sourceFormIdList;
            }

            // visible and status each accept only "0", "1" or "-1"; any other value, or blank,
            // returns the empty list without querying.
            if (string.IsNullOrWhiteSpace(visible) || (visible != "0" && visible != "1" && visible != "-1"))
            {
                return sourceFormIdList;
            }

            if (string.IsNullOrWhiteSpace(status) || (status != "0" && status != "1" && status != "-1"))
            {
                return sourceFormIdList;
            }

            string strSql = @"SELECT DISTINCT FSOURCEFORMID FROM T_META_CONVERTRULE WHERE 
FTARGETFORMID = @DestFormId  ";

            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@DestFormId", KDDbType.String, destFormId));

            // 已启用状态 1 启用 0 停用 -1 不过滤
            if (status != "-1")
            {
                strSql += " AND FSTATUS = @Status";
                lstParam.Add(new SqlParam("@Status", KDDbType.String, status));
            }

            // 是否显示 0 显示 1隐藏 -1 不过滤
            if (visible != "-1")
            {
                strSql += " AND FINVISIBLE = @Visible";
                // The visible argument is mapped to the opposite column value: "0" queries
                // FINVISIBLE = '1' and "1" queries '0'.
                lstParam.Add(new SqlParam("@Visible", KDDbType.String, visible == "0" ? "1" : "0"));
            }

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, lstParam)) {
                while (reader.Read()) {
                    sourceFormIdList.Add(Convert.ToString(reader[0]));
                }
                reader.Close();
            }
            return sourceFormIdList;
        }
        #endregion

        #region 更新库存调试日志开关标志设置值
        /// <summary>
        /// 更新库存调试日志开关标志设置值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="key">数据域标识ID</param>
        /// <param name="operateName">库存操作普通名</param>
        /// <param name="billFormId">单据标识</param>
        /// <returns>true 打开 false 关闭</returns>
        public static bool GetUpStockDebugLogConfig(Context ctx, string key, string operateName, string billFormId) {
            // The "STK" setting under key, read for organization 0, has the form operations|forms
            // with comma lists; e.g. "A,B|F1" returns true for operation B on form F1, and
            // "ALL|F2" returns false for F1.
            bool result = false;
            string debugLogConfig = GetDebugLogConfig(ctx, 0, "STK", key);
            if (string.IsNullOrWhiteSpace(debugLogConfig)) {
                return result;
            }
            string[] arrayConfig = debugLogConfig.Split('|');
            // Fewer than two parts turns logging off; parts after the second are ignored.
            if (arrayConfig == null || arrayConfig.Length < 2) {
                return result;
            }
            string filedOperate = arrayConfig[0];
            if (string.IsNullOrWhiteSpace(filedOperate)) {
                return result;
            }
            string[] arrayOperateName = filedOperate.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrayOperateName == null || arrayOperateName.Length < 1) {
                return result;
            }
            bool findOperate = false;
            foreach (var item in arrayOperateName) {
                // Matching is exact and case-sensitive, and "ALL" matches any operation.
                if (item == "ALL" || item == operateName) {
                    findOperate = true;
                    break;
                }
            }
            // The form list is checked even when no operation matched; both must match for a true
            // result.
            string filedBillFormId = arrayConfig[1];
            if (string.IsNullOrWhiteSpace(filedBillFormId)) {
                return result;
            }
            string[] arrayBillFormId = filedBillFormId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrayBillFormId == null || arrayBillFormId.Length < 1) {
                return result;
            }
            bool findBillFormId = false;
            foreach (var item in arrayBillFormId) {
                if (item == "ALL" || item == billFormId) {
                    findBillFormId = true;
                    break;
                }
            }
            result = findOperate && findBillFormId ? true : false;
            return result;
        }

        /// <summary>
        /// 获取数据域配置项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">业务组织Id</param>
        /// <param name="category">分类</param>
        /// <param name="key">关键字</param>
        /// <returns>配置值</returns>
        public static string GetDebugLogConfig(Context ctx, long orgId, string category, string key) {
            // A negative organization or a blank category or key returns an empty string without
            // querying.
            if (orgId < 0 || string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(key)) {
                return "";
            }
            // Account book, accounting policy and accounting system are fixed to 0, so only
            // profile rows stored at that level are found; a missing row gives the empty default.
            string strSql = @"SELECT TOP 1 FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = @Category
 AND FORGID = @OrgId AND FACCOUNTBOOKID = @BookId AND FKEY = @Key AND FACCTPOLICYID = @AcctPolicyId 
AND FACCTSYSTEMID = @AcctSysId";

            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@Category", KDDbType.String, category));
            lstParam.Add(new SqlParam("@OrgId", KDDbType.Int64, orgId));
            lstParam.Add(new SqlParam("@BookId", KDDbType.Int32, 0));
            lstParam.Add(new SqlParam("@Key", KDDbType.String, key));
            lstParam.Add(new SqlParam("@AcctPolicyId", KDDbType.Int64, 0));
            lstParam.Add(new SqlParam("@AcctSysId", KDDbType.Int64, 0));

            return DBUtils.ExecuteScalar<string>(ctx,
                strSql,
                "",
                lstParam.ToArray()
            );

        }
        #endregion

        #region 判断基础资料是否是共享
        /// <summary>
        /// 判断基础资料是否是共享
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataTypeId"></param>
        /// <returns></returns>
        public bool GetBaseDataIsShare(Context ctx, string baseDataTypeId)
        {
            // Public wrapper so callers outside the class can reach IsBaseDataShare.
            return IsBaseDataShare(ctx, baseDataTypeId);
        }
        #endregion

        #region 获取系统是否开通了物料共享或者是BOM共享，用于物料或BOM列表过滤业务组织
        /// <summary>
        /// 获取系统是否开通了物料共享或者是BOM共享，用于物料或BOM列表过滤业务组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="matCategory">这个如果开通了物料共享，返回空串，否则保持原值</param>
        /// <param name="bomCategory">这个如果开通了BOM共享，返回空串，否则保持原值</param>
        /// <param name="stockCategory">这个如果开通了仓库共享，返回空串，否则保持原值</param>
        public static void GetBaseDataShareString(Context ctx, ref string matCategory, ref string bomCategory, ref string stockCategory)
        {
            // Finds which of material, stock and BOM base data types have FSTRATEGYTYPE = 1 and
            // clears the matching ref string for each one found, leaving the others as passed;
            // e.g. with only the material row, matCategory becomes empty and the other two are
            // unchanged.
            DataTable dt = DBUtils.ExecuteDataSet(ctx, "SELECT FBASEDATATYPEID,FSTRATEGYTYPE FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID IN ('BD_MATERIAL','BD_STOCK','ENG_BOM') AND FSTRATEGYTYPE = 1").Tables[0];
            var rows = dt.Select(" FBASEDATATYPEID = 'BD_MATERIAL'");
            if (rows != null && rows.Length > 0)
            {
                matCategory = "";
            }
            rows = dt.Select(" FBASEDATATYPEID = 'ENG_BOM'");
            if (rows != null && rows.Length > 0)
            {
                bomCategory = "";
            }
            rows = dt.Select(" FBASEDATATYPEID = 'BD_STOCK'");
            if (rows != null && rows.Length > 0)
            {
                stockCategory = "";
            }

        }
        #endregion
    }
}
