/*
 * Answers mobile-client queries for stock on hand, the owners of one stock line, sales price
 * lists, the newest price per material and the price tiers of one material. Every method returns a
 * JSONObject with Result, Message, TotalCount and Data keys. Each method first limits itself to
 * the organisations the user has permission on, taken from GetUserOrg, which caches that list per
 * user id in a static dictionary. Paged queries run a count query first, then a query numbered by
 * DENSE_RANK or ROW_NUMBER and cut between from and to when to is not negative. The price methods
 * check the policy through IsPolicyPermitted and build filters in GetFilterKeys, both of which
 * reuse the SQL from BuildGetPricePolicySql. An exception inside a method's try block is answered
 * with Result 100 and null Data instead of being thrown on.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Keeps no instance state, so each call stands alone apart from the static organisation cache
    /// shared by all instances.
    /// </summary>
    public class MobileService : IMobileService
    {
        // key:UserId,value:userOrg
        private static Dictionary<long, List<long>> UserOrgCache = new Dictionary<long, List<long>>();

		/// <summary>
		/// 获取当前用户有权的组织
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		private static List<long> GetUserOrg(Context ctx)
		{
            // A cache hit returns the very List stored on the first call for this user id, so all
            // callers share one instance. Nothing here removes entries, so permission changes made
            // after the first call are not picked up while the dictionary lives.
            if (UserOrgCache.Keys.Contains(ctx.UserId))
            {
                return UserOrgCache[ctx.UserId];
            }

			// Filled from the permission service's Organization list; only the ids are kept.
			List<long> orgIDs = new List<long>();
			// Obtained before the try so that the finally block can always hand it back.
			IPermissionService service = ServiceFactory.GetPermissionService(ctx);

			try
			{
				// The ids are copied in the order the service returns them; no sorting or
				// de-duplication is done.
				List<Organization> userOrg = service.GetUserOrg(ctx);
				userOrg.ForEach(p =>
				{
					orgIDs.Add(p.Id);
				});

                // An empty list is cached as well, so a user with no organisations keeps getting
                // the no-permission answers without another service call. Add would throw on an
                // existing key; the lookup above ensures the key is absent on this path.
                UserOrgCache.Add(ctx.UserId, orgIDs);
				return orgIDs;
			}
			finally
			{
				// Runs on success and when GetUserOrg throws, so the service is closed either way
				// and any exception still reaches the caller.
				ServiceFactory.CloseService(service);
			}
		}

        /// <summary>
        /// Finds materials with a non-zero inventory balance in the user's organisations and
        /// returns one row per material, with totals and a per-warehouse breakdown. The keyword
        /// matches anywhere in the number, name, specification or mnemonic code. When to is not
        /// negative, from and to pick materials by their 1-based rank in material-number order.
        /// </summary>
        public JSONObject InventorySearch(Context ctx, long acctID, string keyword, int from, int to)
        {
            JSONObject result = new JSONObject();
            JSONArray Data = new JSONArray();
            JSONObject row = new JSONObject();
            JSONArray array = new JSONArray();
            JSONObject detail = new JSONObject();

            // sqlWhere is placed in the inner query of both the count and the page query.
            // sqlWhere1 goes only on the outer filter of the page query, so paging never changes
            // TotalCount.
            string sqlWhere = " ";
            string sqlWhere1 = " ";
            int totalCount = 0;

            try
            {
                List<SqlParam> param = new List<SqlParam>();
                // The count query has no paging placeholders, so it gets a separate list that
                // holds only the keyword parameter.
                List<SqlParam> countParam = new List<SqlParam>();
                // BETWEEN is inclusive: from 1 to 20 returns the materials ranked 1 through 20,
                // each with all of its warehouse rows. A to of -1 returns every material.
                if (to > -1)
                {
                    param.Add(new SqlParam("@BeginNum", System.Data.DbType.Int32, from));
                    param.Add(new SqlParam("@EndNum", System.Data.DbType.Int32, to));
                    sqlWhere1 += " AND T.FRankID BETWEEN @BeginNum AND @EndNum "; 
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword))
                {
                    // The keyword is wrapped in % on both sides so it matches anywhere in each of
                    // the four columns.
                    param.Add(new SqlParam("@Keyword", System.Data.DbType.String, "%" + keyword + "%"));
                    countParam.Add(new SqlParam("@Keyword", System.Data.DbType.String, "%" + keyword + "%"));
                    sqlWhere = @" AND (M.FNUMBER LIKE @Keyword 
                            OR ML.FNAME LIKE @Keyword 
                            OR ML.FSpecification LIKE @Keyword 
                            OR M.FMnemonicCode LIKE @Keyword 
                            )";
                }

                // An acctID of zero or below searches all of the user's organisations. An acctID
                // outside the user's list is still cut by the IN list below, which gives empty
                // Data rather than a permission answer.
                if (acctID > 0)
                {
                    sqlWhere += $" AND I.FSTOCKORGID={acctID} ";
                }
               
                int RankID = 0;

                // The check also runs before any SQL is built, so the IN list below is never
                // empty.
                var orgIds = GetUserOrg(ctx);
                if (orgIds.Count == 0)
                {
                    result.Add("Result", 2);
                    result.Add("Message", ResManager.LoadKDString("库存查询结果:没有权限", "004001030001843", SubSystemType.SCM));
                    result.Add("TotalCount", 0);
                    result.Add("Data", Data);
                    return result;
                }
                // Counts the distinct material groups among non-zero inventory rows, so TotalCount
                // is a number of materials, the same unit that FRankID pages by.
                string strSql = $@"
                                    SELECT 
                                    COUNT( FNumber) AS FCOUNT FROM 
                                    (
                                        SELECT 
                                        M.FNUMBER,
                                        ML.FNAME AS FMATERIALNAME,
                                        ML.FSpecification AS FModel,
                                        M.FMnemonicCode
                                        FROM  T_STK_INVENTORY I
                                        INNER JOIN T_BD_MATERIAL M ON I.FMATERIALID=M.FMASTERID AND I.FSTOCKORGID=M.FUSEORGID
                                        INNER JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={ctx.UserLocale.LCID}
                                        WHERE I.FBASEQTY<>0 AND I.FSTOCKORGID IN ({string.Join(",", orgIds)}) {sqlWhere}
                                        GROUP BY M.FNumber,ML.FNAME,ML.FSpecification,M.FMnemonicCode
                                    )  T
                                    ";
                // If no row comes back, totalCount stays 0.
                using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql, countParam))
                {
                    if (dr.Read())
                    {
                        totalCount = DBReaderUtils.GetValue<int>(dr, "FCOUNT");
                    }
                }

                // Ranks materials by number and converts base quantities into the stock unit as
                // FBASEQTY*FSTOREURNUM/FSTOREURNOM, giving 0 when the denominator is 0. For
                // example, a base quantity of 24 with 1/12 gives 2. Lock quantity is the reserved
                // base quantity linked to each inventory row. The outer query sums both per
                // warehouse, organisation and owner flag, and ORDER BY FRankID keeps each
                // material's rows next to each other, which the loop below depends on.
                strSql = $@"SELECT 
                            FRankID,FNUMBER,FMATERIALNAME,FModel,FMnemonicCode,FUnitName,
                            FPrecision,FStockNumber,FStockName,FSTOCKORGID,FSTOCKORGNAME,FIsHasOwner,
                            SUM(FQTY) AS FQTY,SUM(FLOCKQTY) AS FLOCKQTY
                            FROM 
                            (
                            SELECT 
                            DENSE_RANK() OVER(ORDER BY M.FNumber) AS FRankID,
                            M.FNUMBER,
                            ML.FNAME AS FMATERIALNAME,
                            ML.FSpecification AS FModel,
                            M.FMnemonicCode,
                            UL.FNAME AS FUnitName,
                            U.FPrecision,
                            SK.FNUMBER AS FStockNumber,
                            SKL.FNAME AS FStockName,
                           (CASE WHEN MS.FSTOREURNOM=0 THEN 0
                            ELSE I.FBASEQTY*MS.FSTOREURNUM/MS.FSTOREURNOM END) AS FQTY,
                            (CASE WHEN MS.FSTOREURNOM=0 THEN 0
                             ELSE ISNULL(TSUB.FBASELOCKQTY,0)*MS.FSTOREURNUM/MS.FSTOREURNOM END) AS FLOCKQTY,
                            I.FSTOCKORGID,
                            OL.FNAME AS FSTOCKORGNAME,
                            (CASE WHEN I.FOWNERID>0 THEN 1 ELSE 0 END) AS FIsHasOwner
                            FROM T_STK_INVENTORY I
                            LEFT JOIN 
                             (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) AS FBASELOCKQTY, SUM(TLKE.FSECQTY) AS FSECLOCKQTY 
                                FROM T_PLN_RESERVELINKENTRY TLKE WHERE TLKE.FSUPPLYFORMID = 'STK_Inventory' 
                               GROUP BY TLKE.FSUPPLYINTERID) TSUB ON I.FID = TSUB.FINVENTRYID
                            INNER JOIN T_BD_MATERIAL M ON I.FMATERIALID=M.FMASTERID AND I.FSTOCKORGID=M.FUSEORGID
                            INNER JOIN T_BD_MATERIALSTOCK MS ON M.FMATERIALID=MS.FMATERIALID
                            INNER JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={ctx.UserLocale.LCID}
                            INNER JOIN T_BD_UNIT U ON I.FSTOCKUNITID=U.FUNITID
                            INNER JOIN T_BD_UNIT_L UL ON UL.FUNITID=U.FUNITID AND UL.FLOCALEID={ctx.UserLocale.LCID}
                            LEFT JOIN T_BD_STOCK SK ON I.FSTOCKID=SK.FSTOCKID
                            LEFT JOIN T_BD_STOCK_L SKL ON SKL.FSTOCKID=SK.FSTOCKID AND SKL.FLOCALEID={ctx.UserLocale.LCID}
                            LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON I.FSTOCKORGID=OL.FORGID AND OL.FLOCALEID={ctx.UserLocale.LCID}
                            WHERE I.FBASEQTY<>0 AND I.FSTOCKORGID IN ({string.Join(",", orgIds)}) {sqlWhere}
                            ) T 
                            WHERE 1=1 {sqlWhere1}
                            GROUP BY FRankID,FNUMBER,FMATERIALNAME,FModel,FMnemonicCode,FUnitName,
                            FPrecision,FStockNumber,FStockName,FSTOCKORGID,FSTOCKORGNAME,FIsHasOwner
                            ORDER BY FRankID
                            ";
                // Uses param, which carries the keyword and, when paging, @BeginNum and @EndNum.
                using (var res = DBUtils.ExecuteReader(ctx, strSql, param))
                {
                    while (res.Read())
                    {
                        // RankID starts at 0 and DENSE_RANK starts at 1, so the first row always
                        // opens a new material.
                        if (Convert.ToInt32(res["FRankID"]) != RankID)
                        {
                            // A new array is created for each material. Later rows of the same
                            // rank add to this material through the row and array variables kept
                            // from this iteration.
                            row = new JSONObject();
                            array = new JSONArray();

                            row.Add("MaterialNo", res["FNUMBER"]);
                            row.Add("MaterialName", res["FMATERIALNAME"]);
                            row.Add("Model", res["FModel"]);
                            row.Add("Code", res["FMnemonicCode"]);
                            row.Add("Unit", res["FUnitName"]);
                            // Starts from the first warehouse row's quantity. The else branch adds
                            // the others, so warehouses with 5 and 3 give Qty 8 and two QtyDetail
                            // entries.
                            row.Add("Qty", Convert.ToDecimal(res["FQTY"]));
                            row.Add("LockQty", Convert.ToDecimal(res["FLockQty"]));
                            row.Add("Precision", res["FPrecision"]);
                            row.Add("QtyDetail", array);
                            Data.Add(row);
                        }
                        else
                        {
                            row["Qty"] = Convert.ToDecimal(row["Qty"]) + Convert.ToDecimal(res["FQTY"]);
                            row["LockQty"] = Convert.ToDecimal(row["LockQty"]) + Convert.ToDecimal(res["FLockQty"]);
                        }
                        // Every row, including the first row of a material, adds one detail entry
                        // for its warehouse, organisation and owner-flag group.
                        detail = new JSONObject();
                        detail.Add("WarehouseID", res["FStockNumber"]);
                        detail.Add("WarehouseName", res["FStockName"]);
                        detail.Add("WQty", Convert.ToDecimal(res["FQTY"]));
                        detail.Add("WLockQty", Convert.ToDecimal(res["FLockQty"]));
                        detail.Add("AcctID", res["FSTOCKORGID"]);
                        detail.Add("AcctName", res["FSTOCKORGNAME"]);
                        detail.Add("IsHasOwner", res["FIsHasOwner"]);
                        array.Add(detail);
                        RankID = Convert.ToInt32(res["FRankID"]);
                    }
                }

                result.Add("Result", 1);
                result.Add("Message", ResManager.LoadKDString("库存查询结果", "004001030003691", SubSystemType.SCM));
                // TotalCount counts all matching materials, not just those on the returned page.
                result.Add("TotalCount", totalCount);
                result.Add("Data", Data);
                return result;
            }
            catch (Exception ex)
            {
                // The exception itself is dropped. Callers see only Result 100 and null Data,
                // while the no-permission answer uses an empty array.
                result.Add("Result", 100);
                result.Add("Message", ResManager.LoadKDString("数据库查询异常", "004001030001849", SubSystemType.SCM));
                result.Add("TotalCount", 0);
                result.Add("Data", null);
                return result;
            }
        }

        /// <summary>
        /// Lists, for one material number in one warehouse of one organisation, each owner's
        /// quantity and usable quantity. There is no paging. The GetUserOrg call sits before the
        /// try, so a failure of the permission service is thrown to the caller instead of turning
        /// into Result 100.
        /// </summary>
        public JSONObject OwnersSearch(Context ctx, long acctID, string materialNo, string stockNumber)
        {
            JSONObject result = new JSONObject();
            JSONArray Data = new JSONArray();
            JSONObject row = new JSONObject();

            var orgIds = GetUserOrg(ctx);
            try
            {
                // acctID must exactly equal one of the user's organisation ids. An acctID of 0 or
                // an id outside the list gets Result 2.
                if (orgIds.Where(p=>p== acctID).Count( )== 0)
                {
                    result.Add("Result", 2);
                    result.Add("Message", ResManager.LoadKDString("查询货主:没有权限", "004001030003694", SubSystemType.SCM));
                    result.Add("TotalCount", 0);
                    result.Add("Data", Data);
                    return result;
                }
                int totalcount = 0;
                List<SqlParam> param = new List<SqlParam>();
                // Every value is bound as a parameter. The locale parameter is added to the list,
                // but the statement below never refers to @FLOCALEID.
                param.Add(new SqlParam("@FLOCALEID", System.Data.DbType.Int32, ctx.UserLocale.LCID));
                param.Add(new SqlParam("@AcctID", System.Data.DbType.Int64, acctID));
                param.Add(new SqlParam("@FMATERIALNO", System.Data.DbType.String, materialNo));
                param.Add(new SqlParam("@FSTOCKNUMBER", System.Data.DbType.String, stockNumber));

                //货主多种类型，返回货主类型表
                string strSql = $@" SELECT VO_L.FNAME AS FOwnerName,
                                    SUM(FBASEQTY*MS.FSTOREURNUM/MS.FSTOREURNOM) AS FQTY,
                                    CASE WHEN SUM(FBASEQTY*MS.FSTOREURNUM/MS.FSTOREURNOM)-SUM(FBASELOCKQTY*MS.FSTOREURNUM/MS.FSTOREURNOM)<0 THEN 0
                                    ELSE SUM(FBASEQTY*MS.FSTOREURNUM/MS.FSTOREURNOM)-SUM(FBASELOCKQTY*MS.FSTOREURNUM/MS.FSTOREURNOM) END AS FUsableQty
                                    FROM T_STK_INVENTORY I
                                    INNER JOIN T_BD_MATERIAL M ON I.FMATERIALID=M.FMASTERID AND I.FSTOCKORGID=M.FUSEORGID
                                    INNER JOIN T_BD_MATERIALSTOCK MS ON M.FMATERIALID=MS.FMATERIALID
                                    LEFT JOIN T_BD_STOCK SK ON I.FSTOCKID=SK.FSTOCKID";
                // The SELECT and GROUP BY use VO_L, which this statement gets only from the join
                // text appended here, joined on the inventory's owner type and owner id columns.
                strSql += CommonService.GetMultiItemJoinSql(ctx, "I", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", true);
                // No space comes before WHERE, so the join text appended above has to end with a
                // separator. Rows are grouped by owner name, so owners that share a display name
                // are merged into one row.
                strSql += @"WHERE I.FSTOCKORGID = @AcctID AND 
                            M.FNUMBER = @FMATERIALNO AND SK.FNUMBER =@FSTOCKNUMBER
                            GROUP BY VO_L.FNAME ORDER BY VO_L.FNAME ";

                // Result and Message are set before the query runs; TotalCount and Data are added
                // only after reading completes.
                result.Add("Result", 1);
                result.Add("Message", ResManager.LoadKDString("查询物料货主明细", "004001030003697", SubSystemType.SCM));
                using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql, param))
                {
                    while (dr.Read())
                    {
                        row = new JSONObject();
                        row.Add("OwnerName", dr["FOwnerName"]);
                        row.Add("Qty", Convert.ToDecimal(dr["FQTY"]));
                        row.Add("UsableQty", Convert.ToDecimal(dr["FUsableQty"]));
                        Data.Add(row);
                        // TotalCount is simply the number of owner rows read.
                        totalcount += 1;
                    }
                }
                result.Add("TotalCount", totalcount);
                result.Add("Data", Data);
                return result;
            }
            catch (Exception ex)
            {
                result.Add("Result", 100);
                result.Add("Message", ResManager.LoadKDString("数据库查询异常", "004001030001849", SubSystemType.SCM));
                result.Add("TotalCount", 0);
                result.Add("Data", null);
                return result;
            }
        }

        /// <summary>
        /// Lists the price lists the user may use: each one belongs to, or was issued to, one of
        /// the user's organisations and passes the status filter in BuildGetPricePolicySql. A
        /// positive acctID narrows the list to that organisation.
        /// </summary>
        public JSONObject GetPricePolicy(Context ctx, long acctID)
        {
            JSONObject result = new JSONObject();
            JSONArray Data = new JSONArray();
            JSONObject row = new JSONObject();
            try
            {
                var userOrgIds = GetUserOrg(ctx);
                // With user organisations [1,2,3], an acctID of 2 gives [2], 5 gives [] and so
                // Result 2, and 0 gives all three.
                var orgIds = acctID > 0 ? userOrgIds.Where(p => p == acctID).ToList() : userOrgIds;
                if (orgIds.Count() == 0)
                {
                    result.Add("Result", 2);
                    result.Add("Message", ResManager.LoadKDString("没有权限组织", "004001030003700", SubSystemType.SCM));
                    result.Add("TotalCount", 0);
                    result.Add("Data", Data);
                    return result;
                }
                int totalCount = 0;
                List<string> policys = new List<string>();
                var strSql = BuildGetPricePolicySql(ctx, orgIds);
                // No parameters are passed; the organisation ids are written into the SQL text by
                // the builder.
                using (var res = DBUtils.ExecuteReader(ctx, strSql))
                {
                    while (res.Read())
                    {
                        // A price list that is both owned by and issued to the user's
                        // organisations comes back once per organisation, because the builder's
                        // UNION ALL yields a row for each.
                        totalCount++;
                        row = new JSONObject();
                        row.Add("PolicyID", res["FID"]);
                        row.Add("PolicyNo", res["FNUMBER"]);
                        row.Add("PolicyName", res["FNAME"]);
                        // The same label list goes out twice, joined with "+" for display under
                        // PricePolicy and as an array under Policys. GetFilterKeys relies on the
                        // same positions.
                        policys = GetPricePollicy(res);
                        row.Add("PricePolicy", string.Join("+", policys));
                        row.Add("SortNo", 0);
                        row.Add("AcctID", res["FSALEORGID"]);
                        row.Add("AcctName", res["FSALEORGNAME"]);
                        row.Add("Policys", policys);
                        Data.Add(row);
                    }
                }


                result.Add("Result", 1);
                result.Add("Message", ResManager.LoadKDString("获取销售价格政策接口", "004001030003703", SubSystemType.SCM));
                result.Add("TotalCount", totalCount);
                result.Add("Data", Data);
                return result;
            }
            catch (Exception ex)
            {
                result.Add("Result", 100);
                result.Add("Message", ResManager.LoadKDString("数据库查询异常", "004001030001849", SubSystemType.SCM));
                result.Add("TotalCount", 0);
                result.Add("Data", null);
                return result;
            }
        }

        /// <summary>
        /// Tells whether the price list is one that GetPricePolicy lists for the user: audited, not
        /// forbidden, and of or issued to one of the user's organisations.
        /// </summary>
        private static bool IsPolicyPermitted(Context ctx, long policyID)
        {
            var orgIds = GetUserOrg(ctx);
            if (orgIds.Count == 0)
            {
                return false;
            }
            using (var dr = DBUtils.ExecuteReader(ctx, BuildGetPricePolicySql(ctx, orgIds, policyID)))
            {
                return dr.Read();
            }
        }

        /// <summary>
        /// Builds up to three labels in a fixed order: price object, customer restriction, salesman
        /// restriction. Each non-empty column adds exactly one label. A client that sends filter
        /// values to NewSellPrice in this label order lines up with GetFilterKeys.
        /// </summary>
        private static List<string> GetPricePollicy(IDataReader dr)
        {
            List<string> policys = new List<string>();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr["FPriceObject"]))//报价对象
            {
                // Compared case-insensitively: "A" gives the material label, and any other
                // non-empty value gives the material-category label.
                if (dr["FPriceObject"].ToString().ToUpperInvariant().Equals("A"))
                {
                    policys.Add(ResManager.LoadKDString("物料", "004001030003706", SubSystemType.SCM));
                }
                else
                {
                    policys.Add(ResManager.LoadKDString("物料类别", "004001030003709", SubSystemType.SCM));
                }
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr["FLimitCustomer"]))//限定使用客户
            {
                // A value of 1 gives the customer label; any other number gives the customer-type
                // label.
                if (Convert.ToInt32(dr["FLimitCustomer"]) == 1)
                {
                    policys.Add(ResManager.LoadKDString("客户", "004001030001615", SubSystemType.SCM));
                }
                else
                {
                    policys.Add(ResManager.LoadKDString("客户类别", "004001030003712", SubSystemType.SCM));
                }
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr["FLimitSalesMan"]))//限定使用销售员
            {
                // 1 gives the salesman label, 2 the sales-group label, and any other number the
                // department label.
                if (Convert.ToInt32(dr["FLimitSalesMan"]) == 1)
                {
                    policys.Add(ResManager.LoadKDString("销售员", "004001030003715", SubSystemType.SCM));
                }
                else if (Convert.ToInt32(dr["FLimitSalesMan"]) == 2)
                {
                    policys.Add(ResManager.LoadKDString("销售组", "004001030003718", SubSystemType.SCM));
                }
                else
                {
                    policys.Add(ResManager.LoadKDString("部门", "004001030003721", SubSystemType.SCM));
                }
            }
            return policys;
        }
        /// <summary>
        /// The first half of the union gives each price list under its sale organisation; the
        /// second gives it once more for each issue organisation. The outer filter keeps those
        /// whose organisation is in orgIds and whose status columns match. FSALEORGID therefore
        /// holds whichever organisation gave the row access.
        /// </summary>
        private static string BuildGetPricePolicySql(Context ctx, List<long> orgIds, long policyID=-1)
        {
           var strSql= $@"SELECT FSALEORGID,FSALEORGNAME,FID,FNUMBER,FNAME,FPriceObject,
                                            FLimitCustomer,FLimitSalesMan
                                            FROM
                                            (
                                            SELECT T.FSALEORGID,OL.FNAME AS FSALEORGNAME,T.FID,T.FNUMBER, TL.FNAME,T.FPriceObject,T.FLimitCustomer,T.FLimitSalesMan,FDOCUMENTSTATUS,FFORBIDSTATUS
                                            FROM T_SAL_PRICELIST T
                                            INNER JOIN T_ORG_ORGANIZATIONS_L OL ON T.FSALEORGID=OL.FORGID AND OL.FLOCALEID={ctx.UserLocale.LCID}
                                            INNER JOIN T_SAL_PRICELIST_L TL ON T.FID=TL.FID
                                            UNION ALL
                                            SELECT TU.FISSUEORGID,OL.FNAME AS FSALEORGNAME,T.FID,T.FNUMBER, TL.FNAME,T.FPriceObject,T.FLimitCustomer,T.FLimitSalesMan,FDOCUMENTSTATUS,FFORBIDSTATUS
                                            FROM T_SAL_PRICELIST T
                                            INNER JOIN T_SAL_PRICELIST_ISSUE TU ON T.FID=TU.FID
                                            INNER JOIN T_ORG_ORGANIZATIONS_L OL ON TU.FISSUEORGID=OL.FORGID AND OL.FLOCALEID={ctx.UserLocale.LCID}
                                            INNER JOIN T_SAL_PRICELIST_L TL ON T.FID=TL.FID
                                            ) TB
                                            WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'
                                            AND FSALEORGID IN ({ string.Join(",", orgIds)})";
            //根据id查询政策
            if (policyID > 0)
            {
                // Only a positive id narrows the query. The default of -1, and any other value of
                // zero or below, returns every permitted price list.
                strSql += $" AND TB.FID={policyID} ";
            }
            return strSql;
        }

        /// <summary>
        /// Returns the newest price of each material in one price list, filtered by the values in
        /// item. Those values are positional and match the labels GetPricePolicy returns for the
        /// list. When to is not negative, from and to pick materials by their 1-based rank in
        /// material-id order.
        /// </summary>
        public JSONObject NewSellPrice(Context ctx, long policyID, JSONArray item, int from, int to)
        {
            JSONObject result = new JSONObject();
            JSONArray Data = new JSONArray();
            JSONObject row = new JSONObject();
            List<SqlParam> param = new List<SqlParam>();
            string sqlWhere1 = "";
            int totalCount = 0;

            try
            {
                // Only a price list that GetPricePolicy offers the user is answered.
                if (!IsPolicyPermitted(ctx, policyID))
                {
                    result.Add("Result", 2);
                    result.Add("Message", ResManager.LoadKDString("没有权限组织", "004001030003700", SubSystemType.SCM));
                    result.Add("TotalCount", 0);
                    result.Add("Data", Data);
                    return result;
                }
                // Filter parameters are appended to param while it is still empty, so they are
                // named @FilterKey0, @FilterKey1 and so on, and the paging parameters added later
                // cannot collide with them.
                var filterKeys = GetFilterKeys(ctx, item, policyID, param);
                // Two keys give " AND k1 AND k2"; with no keys the filter is an empty string.
                string filterWhere = filterKeys.Count > 0 ? " AND " + string.Join(" AND ", filterKeys) : "";
                // The customer, salesman, department and group joins are there so the filter text
                // can use the CUSTL, CTL, SL, DL and SGL aliases. Grouping by material makes the
                // count match the DENSE_RANK paging below, even when those joins repeat an entry.
                string strSql = $@"
                                            SELECT COUNT(1) AS FCOUNT FROM
                                            (
                                            SELECT TE.FMATERIALID
                                            FROM T_SAL_PRICELIST T
                                            INNER JOIN T_SAL_PRICELIST_L TL ON T.FID=TL.FID
                                            INNER JOIN T_SAL_PRICELISTENTRY TE ON T.FID=TE.FID
                                            INNER JOIN T_BD_MATERIAL M ON TE.FMATERIALID=M.FMATERIALID
                                            INNER JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={ctx.UserLocale.LCID}
                                            LEFT JOIN T_BD_MATERIALCATEGORY_L CAL ON TE.FMATERIALTYPEID=CAL.FCATEGORYID AND CAL.FLOCALEID={ctx.UserLocale.LCID} --存货类别名称
                                            --客户名称
                                            LEFT JOIN T_SAL_APPLYCUSTOMER CUST ON T.FID=CUST.FID
                                            LEFT JOIN T_BD_CUSTOMER_L CUSTL ON CUST.FCUSTID=CUSTL.FCUSTID AND CUSTL.FLOCALEID={ctx.UserLocale.LCID}
                                            --客户类别
                                            LEFT JOIN t_Bas_Assistantdataentry_L CTL ON CTL.FENTRYID=CUST.FCUSTTYPEID AND CTL.FLOCALEID={ctx.UserLocale.LCID}
                                            --销售员名称
                                            LEFT JOIN T_SAL_APPLYSALESMAN SALE ON T.FID=SALE.FID
                                            LEFT JOIN V_BD_SALESMAN_L SL ON SALE.FSALERID=SL.FID AND SL.FLOCALEID={ctx.UserLocale.LCID}
                                            --销售部门
                                            LEFT JOIN T_BD_DEPARTMENT_L DL ON SALE.FDEPTID=DL.FDEPTID AND DL.FLOCALEID={ctx.UserLocale.LCID}
                                            --销售组
                                            LEFT JOIN V_BD_OPERATORGROUP_L SGL ON SALE.FSALEGROUPID=SGL.FENTRYID AND SGL.FLOCALEID={ctx.UserLocale.LCID}
                                            WHERE TE.FFORBIDSTATUS='A' AND TE.FROWAUDITSTATUS='A' AND TE.FAUXPROPID=0
                                            AND TE.FID={policyID} {filterWhere}
                                            GROUP BY TE.FMATERIALID
                                            ) TB
                            ";
                // At this point param holds only filter parameters, so the count covers every
                // matching material regardless of the page.
                using (var dr = DBUtils.ExecuteReader(ctx, strSql, param))
                {
                    if (dr.Read())
                    {
                        totalCount = DBReaderUtils.GetValue<int>(dr, "FCOUNT");
                    }
                }
                // The range is inclusive on the material rank. A to of -1 returns every material.
                if (to > -1)
                {
                    param.Add(new SqlParam("@BeginNum", System.Data.DbType.Int32, from));
                    param.Add(new SqlParam("@EndNum", System.Data.DbType.Int32, to));
                    sqlWhere1 += " AND TB.FRankID BETWEEN @BeginNum AND @EndNum ";
                }

                // Within each material, rows are sorted so that entries priced in the material's
                // sales price unit (FORDERID 1) come first, and among those the latest effective
                // date comes first. The loop keeps only that first row.
                strSql = $@"
                                    SELECT *
                                    FROM (
                                    SELECT DENSE_RANK() OVER(ORDER BY M.FMaterialID) AS FRankID, 
                                    T.FID,T.FNUMBER,TL.FNAME,
                                    M.FNUMBER AS FMATERIALNO,ML.FNAME AS FMATERIALNAME,CAL.FNAME AS FMATERIALTYPENAME,
                                    ML.FSPECIFICATION AS FMaterialModel,TE.FPRICEBASE,UL.FNAME AS FUnitNAME,
                                    TE.FPrice,C.FPRICEDIGITS,T.FCURRENCYID,CL.FNAME AS FCURRENCYNAME,
                                    CUSTL.FNAME AS FCUSTNAME,CTL.FDATAVALUE as FCUSTTYPENAME,
                                    SL.FNAME AS FSALENAME,DL.FNAME AS FDEPTNAME,SGL.FNAME AS FSALEGROUPNAME,
                                    (CASE WHEN MS.FSALEPRICEUNITID=TE.FUnitID THEN 1 ELSE 0 END) FORDERID,
                                    TE.FEFFECTIVEDATE
                            FROM T_SAL_PRICELIST T
                            INNER JOIN T_SAL_PRICELIST_L TL ON T.FID=TL.FID AND TL.FLOCALEID={ctx.UserLocale.LCID}
                            INNER JOIN T_SAL_PRICELISTENTRY TE ON T.FID=TE.FID
                            INNER JOIN T_BD_MATERIAL M ON TE.FMATERIALID=M.FMATERIALID
                            INNER JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={ctx.UserLocale.LCID}
                            INNER JOIN T_BD_UNIT_L UL ON TE.FUNITID=UL.FUNITID AND UL.FLOCALEID={ctx.UserLocale.LCID}
                            LEFT JOIN T_BD_MATERIALCATEGORY_L CAL ON TE.FMATERIALTYPEID=CAL.FCATEGORYID AND CAL.FLOCALEID={ctx.UserLocale.LCID} --存货类别名称
                            INNER JOIN t_BD_MaterialSale MS ON M.FMATERIALID=MS.FMATERIALID
                            INNER JOIN T_BD_CURRENCY C ON T.FCurrencyId=C.FCURRENCYID
                            INNER JOIN  T_BD_CURRENCY_L CL ON C.FCURRENCYID=CL.FCURRENCYID AND CL.FLOCALEID={ctx.UserLocale.LCID}
                            --过滤条件用
                            LEFT JOIN T_SAL_APPLYCUSTOMER CUST ON T.FID=CUST.FID
                            LEFT JOIN T_BD_CUSTOMER_L CUSTL ON CUST.FCUSTID=CUSTL.FCUSTID AND CUSTL.FLOCALEID={ctx.UserLocale.LCID}
                            LEFT JOIN t_Bas_Assistantdataentry_L CTL ON CTL.FENTRYID=CUST.FCUSTTYPEID AND CTL.FLOCALEID={ctx.UserLocale.LCID}

                            LEFT JOIN T_SAL_APPLYSALESMAN SALE ON T.FID=SALE.FID
                            LEFT JOIN V_BD_SALESMAN_L SL ON SALE.FSALERID=SL.FID AND SL.FLOCALEID={ctx.UserLocale.LCID}
                            LEFT JOIN T_BD_DEPARTMENT_L DL ON SALE.FDEPTID=DL.FDEPTID AND DL.FLOCALEID={ctx.UserLocale.LCID}
                            LEFT JOIN V_BD_OPERATORGROUP_L SGL ON SALE.FSALEGROUPID=SGL.FENTRYID AND SGL.FLOCALEID={ctx.UserLocale.LCID}
                            WHERE TE.FFORBIDSTATUS='A' AND TE.FROWAUDITSTATUS='A' AND TE.FAUXPROPID=0
                            AND TE.FID={policyID} {filterWhere}
                            ) TB
                            WHERE 1=1 {sqlWhere1}
                            ORDER BY FRankID ,FORDERID DESC,FEFFECTIVEDATE DESC ";

                //获取价格政策明细
                int RankID = 0;
                using (var dr = DBUtils.ExecuteReader(ctx, strSql, param))
                {
                    while (dr.Read())
                    {
                        // Later rows of the same rank are skipped. For example, an older entry in
                        // the sales price unit wins over a newer entry in another unit, because
                        // FORDERID sorts before the date.
                        if (Convert.ToInt32(dr["FRankID"]) != RankID)
                        {
                            decimal unitcont = Convert.ToDecimal(dr["FPRICEBASE"]);
                            row = new JSONObject();
                            row.Add("ItemNo", dr["FNUMBER"]);
                            row.Add("ItemName", dr["FNAME"].ToString());
                            row.Add("MaterialNo", dr["FMATERIALNO"]);
                            row.Add("MaterialName", dr["FMATERIALNAME"]);
                            row.Add("Model", dr["FMaterialModel"]);
                            // The price base is put in front of the unit name. A base of 12.000
                            // with unit "pcs" gives "12pcs"; a base of 1 gives just "pcs".
                            row.Add("Unit", TrimDecimal(unitcont) + dr["FUnitNAME"].ToString());
                            row.Add("NewPrice", dr["FPrice"]);
                            row.Add("Accuracy", dr["FPRICEDIGITS"]);
                            row.Add("CurrencyID", dr["FCURRENCYID"]);
                            row.Add("Currency", dr["FCURRENCYNAME"]);

                            Data.Add(row);
                            RankID = Convert.ToInt32(dr["FRankID"]);
                        }
                    }
                }

                result.Add("Result", 1);
                result.Add("Message", ResManager.LoadKDString("查询销售最新报价接口", "004001030003724", SubSystemType.SCM));
                // TotalCount is the number of matching materials, not the number of rows on the
                // page.
                result.Add("TotalCount", totalCount);
                result.Add("Data", Data);
                return result;

            }
            catch (Exception ex)
            {
                result.Add("Result", 100);
                result.Add("Message", ResManager.LoadKDString("数据库查询异常", "004001030001849", SubSystemType.SCM));
                result.Add("TotalCount", 0);
                result.Add("Data", null);
                return result;
            }
        }

        private static string AddLikeParam(List<SqlParam> filterParams, object value)
        {
            string paramName = "@FilterKey" + filterParams.Count;
            filterParams.Add(new SqlParam(paramName, System.Data.DbType.String, "%" + value + "%"));
            return paramName;
        }

        /// <summary>
        /// Turns the positional values in item into SQL conditions, based on which restriction
        /// columns of the price list are non-empty. Each condition refers to a parameter added to
        /// filterParams, and the caller joins the conditions with AND.
        /// </summary>
        private List<string> GetFilterKeys(Context ctx, JSONArray item, long policyID, List<SqlParam> filterParams)
        {
            var orgIds = GetUserOrg(ctx);
            var strSql = BuildGetPricePolicySql(ctx,orgIds, policyID);
            List<string> priceKeys = new List<string>();
            // The policy query is limited to the user's organisations. NewSellPrice calls this only
            // for a visible policy, so rows come back. When it is visible through several
            // organisations, each returned row adds the same conditions again.
            using (var dr = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (dr.Read())
                {
                    // Starts at -1 so the first non-empty column reads item[0]. It is reset for
                    // each policy row.
                    int keyIndex = -1;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr["FPriceObject"]))//报价对象
                    {
                        // The index moves on whenever the column is non-empty, even if the user
                        // left that value blank. For example, with a price object and a customer
                        // restriction, item ["bolt",""] gives only the material condition, and
                        // item[1] is still matched to the customer column.
                        keyIndex++;
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item[keyIndex]))
                        {
                            string paramName = AddLikeParam(filterParams, item[keyIndex]);
                            if (dr["FPriceObject"].ToString().ToUpperInvariant().Equals("A"))
                            {
                                // The same parameter is used twice, so a value matches either the
                                // material number or the material name.
                                priceKeys.Add($" (M.FNUMBER LIKE {paramName} OR ML.FNAME LIKE {paramName}) ");
                            }
                            else
                            {
                                priceKeys.Add($"  CAL.FNAME LIKE {paramName} ");
                            }
                        }
                    }

                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr["FLimitCustomer"]))//限定使用客户
                    {
                        keyIndex++;
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item[keyIndex]))
                        {
                            string paramName = AddLikeParam(filterParams, item[keyIndex]);
                            if (Convert.ToInt32(dr["FLimitCustomer"]) == 1)
                            {
                                priceKeys.Add($" CUSTL.FNAME LIKE {paramName} ");
                            }
                            else
                            {
                                priceKeys.Add($" CTL.FDATAVALUE LIKE {paramName} ");
                            }
                        }
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dr["FLimitSalesMan"]))//限定使用销售员
                    {
                        keyIndex++;
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item[keyIndex]))
                        {
                            string paramName = AddLikeParam(filterParams, item[keyIndex]);
                            if (Convert.ToInt32(dr["FLimitSalesMan"]) == 1)
                            {
                                priceKeys.Add($" SL.FNAME LIKE {paramName} ");
                            }
                            else if (Convert.ToInt32(dr["FLimitSalesMan"]) == 2)
                            {
                                priceKeys.Add($" SGL.FNAME LIKE {paramName} ");
                            }
                            else
                            {
                                priceKeys.Add($" DL.FNAME LIKE {paramName} ");
                            }
                        }
                    }
                }

            }
            return priceKeys;
        }

        /// <summary>
        /// Lists every active tier entry of one material in one price list, with each tier's lower
        /// quantity bound taken from the tier before it. When to is not negative, from and to pick
        /// entries by their position in FToQty order.
        /// </summary>
        public JSONObject SellPriceDetail(Context ctx, long policyID, string materialNo, int from, int to)
        {
            JSONObject result = new JSONObject();
            JSONArray Data = new JSONArray();
            JSONObject row = new JSONObject();
            int totalCount = 0;
            List<SqlParam> param = new List<SqlParam>();
            string sqlWhere1 = "";
            try
            {
                // Only a price list that GetPricePolicy offers the user is answered.
                if (!IsPolicyPermitted(ctx, policyID))
                {
                    result.Add("Result", 2);
                    result.Add("Message", ResManager.LoadKDString("没有权限组织", "004001030003700", SubSystemType.SCM));
                    result.Add("TotalCount", 0);
                    result.Add("Data", Data);
                    return result;
                }
                // These two parameters serve the count query and the TB part of the detail query.
                param.Add(new SqlParam("@policyID", System.Data.DbType.Int64, policyID));
                param.Add(new SqlParam("@FMATERIALNO", System.Data.DbType.String, materialNo));
                // The GROUP BY is commented out, so this counts entry rows, one per tier. It does
                // not apply the header status filter that the detail query applies.
                string strSql = @"SELECT COUNT(1) AS FCOUNT FROM 
                             (SELECT TE.FMATERIALID FROM T_SAL_PRICELISTENTRY  TE
                              INNER JOIN T_BD_MATERIAL M ON TE.FMATERIALID=M.FMATERIALID
                              WHERE TE.FID=@policyID AND M.FNUMBER=@FMATERIALNO
                              AND TE.FFORBIDSTATUS='A' AND TE.FROWAUDITSTATUS='A' AND TE.FAUXPROPID=0
                              -- GROUP BY TE.FMATERIALID,TE.FUNITID 
                               ) AS T ";
                using (var dr = DBUtils.ExecuteReader(ctx, strSql, param))
                {
                    if (dr.Read())
                    {
                        totalCount = DBReaderUtils.GetValue<int>(dr, "FCOUNT");
                    }
                }
                // Copies of the same values under new names are used by the FB subquery. They are
                // added after the count has run, so the count query never sees them.
                param.Add(new SqlParam("@policyID1", System.Data.DbType.Int64, policyID));
                param.Add(new SqlParam("@FMATERIALNO1", System.Data.DbType.String, materialNo));
                // The range applies to FNumber, a plain row number in FToQty order. Unlike the
                // other paged methods, each page position is one tier.
                if (to > -1)
                {
                    param.Add(new SqlParam("@BeginNum", System.Data.DbType.Int32, from));
                    param.Add(new SqlParam("@EndNum", System.Data.DbType.Int32, to));
                    sqlWhere1 += " AND TB.FNumber BETWEEN @BeginNum AND @EndNum ";
                }
                //获取价格政策明细
                strSql = $@"SELECT 
                                            TB.FMATERIALNO,TB.FMATERIALNAME,
                                            TB.FMATERIALTYPENAME,TB.FMaterialModel,
                                            TB.FPRICEBASE,TB.FUnitNAME,TB.FPrice,TB.FPRICEDIGITS,
                                            TB.FCURRENCYID,TB.FCURRENCYNAME,
                                            TB.FEFFECTIVEDATE,TB.FEXPRIYDATE,
                                            TB.FPRICETYPE,TB.FToQty,ISNULL(FB.FFromQty,0) AS FFromQty
                                            FROM
                                            (
                                               SELECT ROW_NUMBER() OVER(ORDER BY TE.FToQty) FNumber,
                                                M.FNUMBER AS FMATERIALNO,ML.FNAME AS FMATERIALNAME,CAL.FNAME AS FMATERIALTYPENAME,
                                                ML.FSPECIFICATION AS FMaterialModel,TE.FUNITID,TE.FPRICEBASE,UL.FNAME AS FUnitNAME,
                                                TE.FPrice,C.FPRICEDIGITS,T.FCURRENCYID,CL.FNAME AS FCURRENCYNAME,
                                                TE.FEFFECTIVEDATE,TE.FEXPRIYDATE,
                                                TAL.FDATAVALUE AS FPRICETYPE,TE.FToQty
                                                FROM T_SAL_PRICELISTENTRY TE
                                                INNER JOIN T_SAL_PRICELIST T ON TE.FID=T.FID
                                                INNER JOIN T_BD_MATERIAL M ON TE.FMATERIALID=M.FMATERIALID
                                                INNER JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={ctx.UserLocale.LCID}
                                                INNER JOIN T_BD_UNIT_L UL ON TE.FUNITID=UL.FUNITID AND UL.FLOCALEID={ctx.UserLocale.LCID}
                                                LEFT JOIN T_BD_MATERIALCATEGORY_L CAL ON TE.FMATERIALTYPEID=CAL.FCATEGORYID AND CAL.FLOCALEID={ctx.UserLocale.LCID} --存货类别名称
                                                INNER JOIN t_BD_MaterialSale MS ON M.FMATERIALID=MS.FMATERIALID
                                                INNER JOIN T_BD_CURRENCY C ON T.FCurrencyId=C.FCURRENCYID
                                                INNER JOIN  T_BD_CURRENCY_L CL ON C.FCURRENCYID=CL.FCURRENCYID AND CL.FLOCALEID={ctx.UserLocale.LCID}
LEFT JOIN T_BAS_ASSISTANTDATAENTRY_L TAL ON T.FPRICETYPE=TAL.FENTRYID
                                                WHERE T.FDOCUMENTSTATUS='C' AND T.FFORBIDSTATUS='A' 
                                                AND TE.FFORBIDSTATUS='A' AND TE.FROWAUDITSTATUS='A' AND TE.FAUXPROPID=0
                                                AND T.FID=@policyID AND M.FNUMBER=@FMATERIALNO
                                            ) TB
                                            LEFT JOIN 
                                            (
                                                SELECT ROW_NUMBER() OVER(ORDER BY FToQty) FNumber,
                                                TE.FUNITID,FToQty+1 AS FFromQty FROM 
                                                T_SAL_PRICELISTENTRY TE
                                                INNER JOIN T_SAL_PRICELIST T ON TE.FID=T.FID
                                                INNER JOIN T_BD_MATERIAL M ON TE.FMATERIALID=M.FMATERIALID
                                                WHERE T.FDOCUMENTSTATUS='C' AND T.FFORBIDSTATUS='A'
                                                AND TE.FFORBIDSTATUS='A' AND TE.FROWAUDITSTATUS='A' AND TE.FAUXPROPID=0
                                                AND TE.FID=@policyID1 AND M.FNUMBER=@FMATERIALNO1
                                            )FB ON TB.FNumber=FB.FNumber+1 AND FB.FUNITID=TB.FUNITID
                                            WHERE 1=1 {sqlWhere1}";
                using (var dr = DBUtils.ExecuteReader(ctx, strSql, param))
                {
                    while (dr.Read())
                    {
                        // The price base becomes the number in front of the unit name, as in
                        // NewSellPrice.
                        decimal unit = Convert.ToDecimal(dr["FPRICEBASE"]);
                        //价格政策明细
                        row = new JSONObject();
                        row.Add("Unit", TrimDecimal(unit) + dr["FUnitNAME"].ToString());
                        row.Add("Model", dr["FMaterialModel"]);
                        row.Add("PriceType", dr["FPRICETYPE"]);
                        row.Add("QtyFrom", dr["FFromQty"]);
                        row.Add("QtyTo", dr["FToQty"]);
                        row.Add("Price", dr["FPrice"]);
                        row.Add("Accuracy", dr["FPRICEDIGITS"]);
                        row.Add("CurrencyID", dr["FCURRENCYID"]);
                        row.Add("Currency", dr["FCURRENCYNAME"]);
                        // A missing date becomes an empty string. Dates that are present are
                        // formatted with the current thread's short date pattern.
                        row.Add("EffectDate", dr["FEFFECTIVEDATE"] is DBNull ? "" : Convert.ToDateTime(dr["FEFFECTIVEDATE"]).ToShortDateString());
                        row.Add("ExpireDate", dr["FEXPRIYDATE"] is DBNull ? "" : Convert.ToDateTime(dr["FEXPRIYDATE"]).ToShortDateString());
                        Data.Add(row);
                    }
                }


                result.Add("Result", 1);
                result.Add("Message", ResManager.LoadKDString("查询销售价格明细接口", "004001030001846", SubSystemType.SCM));
                // TotalCount is the count query's total of entries, whatever page was requested.
                result.Add("TotalCount", totalCount);
                result.Add("Data", Data);
                return result;

            }
            catch (Exception ex)
            {
                result.Add("Result", 100);
                result.Add("Message", ResManager.LoadKDString("数据库查询异常", "004001030001849", SubSystemType.SCM));
                result.Add("TotalCount", 0);
                result.Add("Data", null);
                return result;
            }
        }

        /// <summary>
        /// Formats a price base for the Unit text. Both 0 and 1 give an empty string, so only the
        /// unit name shows.
        /// </summary>
        private static string TrimDecimal(decimal pricebase)
        {
            if (pricebase == 0)
            {
                return "";
            }
            else if (pricebase == 1)
            {
                return "";
            }

            // Trailing zeros and then a trailing dot are cut from the decimal text. For example,
            // 12.500 gives "12.5" and 2.0000 gives "2".
            string value = pricebase.ToString().TrimEnd('0');
            return value.TrimEnd('.');
        }
    }
}
