/*
 * Builds and runs the SQL that finds audited sales price lists for a mix of customer, salesman,
 * material, price type, organization and price-list-id filters, then fills in readable customer
 * and salesman names for each list found. QueryPriceListByParameters builds up to four SELECT
 * branches that share one parameter list, joins them with UNION, applies the outer filters and
 * runs the statement once. It then passes the returned ids to GetApplyCustomers and GetApplySalers
 * in one batch each. GetPriceListDetailInfo returns entry rows for given price list ids, and
 * CheckAuxProp compares auxiliary property values that affect price. Id lists reach the SQL as
 * int-table parameters, unpacked with fn_StrSplit inside EXISTS and given a cardinality hint sized
 * to the list count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Core.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;

namespace IxbeNo.SCM.App.Core
{
   
    /// <summary>
    /// 下游价格
    /// </summary>
    public partial class PriceService : IPriceService
    {
        /// <summary>
        /// 查询销售价目表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryArgs"></param>
        /// <returns></returns>
        public DynamicObjectCollection QueryPriceListByParameters(Context ctx, QuerySalePriceArgs queryArgs)
        {
            // Every branch below adds its parameters to this one list because all branches end up
            // in a single statement, so each branch needs its own parameter name.
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder detailSql = new StringBuilder();
            // The where buffer is reused and cleared after each branch; every branch keeps only
            // price lists in document status 'C'.
            StringBuilder whereSql = new StringBuilder(@"where tspl.FDOCUMENTSTATUS='C' ");
            // Each branch must select these same five columns in this order, because the branches
            // are combined with UNION.
            detailSql.AppendFormat(@"select distinct tspl.fid,tspl.fnumber,tspll.fname,tspl.fuseorgid,tspl.fpricetype from t_sal_pricelist tspl
inner join t_sal_pricelist_l tspll on tspl.fid = tspll.fid and tspll.flocaleid = {0}", ctx.UserLocale.LCID).AppendLine();
            // The apply-customer table is joined only when a customer or customer type filter is
            // given; without such a filter this branch is not narrowed by customer at all.
            if (queryArgs.CustomerIds.Count > 0 || queryArgs.CustomerTypeIds.Count > 0)
            {
                detailSql.AppendLine(@"inner join T_SAL_APPLYCUSTOMER tsac on tspl.fid = tsac.fid -- 适用客户");
                if (queryArgs.CustomerIds.Count > 0)
                {
                    // Both EXISTS tests refer to the same tsac row, so with CustomerIds=[10] and
                    // CustomerTypeIds=[3], a single apply-customer row must carry customer 10 and
                    // type 3 at once.
                    whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@CustomerIds, ',', 1)) CustomerIds WHERE CustomerIds.FID = tsac.fcustId)", SCMCommonUtil.GetCardinalityString(ctx, "CustomerIds", queryArgs.CustomerIds.Count));
                    sqlParams.Add(new SqlParam("@CustomerIds", KDDbType.udt_inttable, queryArgs.CustomerIds.ToArray()));
                }
                if (queryArgs.CustomerTypeIds.Count > 0)
                {
                    whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@CustomerTypeIds, ',', 3)) CustomerTypeIds WHERE CustomerTypeIds.FID = tsac.fcusttypeid)", SCMCommonUtil.GetCardinalityString(ctx, "CustomerTypeIds", queryArgs.CustomerTypeIds.Count));
                    sqlParams.Add(new SqlParam("@CustomerTypeIds", KDDbType.udt_inttable3, queryArgs.CustomerTypeIds.ToArray()));
                }
            }
            if (queryArgs.SalerIds.Count > 0 || queryArgs.SaleGroupIds.Count > 0 || queryArgs.DepartmentIds.Count > 0)
            {
                // As with customers, the saler, group and department tests are ANDed against the
                // same joined tsas row.
                detailSql.AppendLine(@"inner join T_SAL_APPLYSALESMAN tsas on tspl.fid = tsas.fid -- 适用销售员、销售组、销售部门");
                if (queryArgs.SalerIds.Count > 0)
                {
                    whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@SalerIds, ',', 1)) SalerIds WHERE SalerIds.FID = tsas.fsalerid)", SCMCommonUtil.GetCardinalityString(ctx, "SalerIds", queryArgs.SalerIds.Count));
                    sqlParams.Add(new SqlParam("@SalerIds", KDDbType.udt_inttable, queryArgs.SalerIds.ToArray()));
                }
                if (queryArgs.SaleGroupIds.Count > 0)
                {
                    whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@SaleGroupIds, ',', 1)) SaleGroupIds WHERE SaleGroupIds.FID = tsas.fsalegroupid)", SCMCommonUtil.GetCardinalityString(ctx, "SaleGroupIds", queryArgs.SaleGroupIds.Count));
                    sqlParams.Add(new SqlParam("@SaleGroupIds", KDDbType.udt_inttable, queryArgs.SaleGroupIds.ToArray()));
                }
                if (queryArgs.DepartmentIds.Count > 0)
                {
                    whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@DepartmentIds, ',', 1)) DepartmentIds WHERE DepartmentIds.FID = tsas.fdeptid)", SCMCommonUtil.GetCardinalityString(ctx, "DepartmentIds", queryArgs.DepartmentIds.Count));
                    sqlParams.Add(new SqlParam("@DepartmentIds", KDDbType.udt_inttable, queryArgs.DepartmentIds.ToArray()));
                }
            }
            if (queryArgs.MaterialIds.Count > 0)
            {
                // The entry join multiplies rows per material, which the DISTINCT in the select
                // collapses back to one row per list.
                detailSql.AppendLine(@"inner join t_sal_pricelistentry tsple on tspl.fid = tsple.fid");
                whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@MaterialIds, ',', 1)) MaterialIds WHERE MaterialIds.FID = tsple.fmaterialid)", SCMCommonUtil.GetCardinalityString(ctx, "MaterialIds", queryArgs.MaterialIds.Count));
                sqlParams.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, queryArgs.MaterialIds.ToArray()));
            }
            // With no filters at all this branch returns every audited list; with filters it
            // returns the lists whose apply rows and entries match them.
            string applyall = detailSql.AppendLine(whereSql.ToString()).ToString();//试用全部客户，全部销售员
            detailSql.Clear();
            whereSql.Clear();

            // Second branch: lists with no apply-customer rows and no apply-salesman rows. It is
            // always part of the query, whatever the filters; the inner entry join leaves out
            // lists that have no entries.
            detailSql.AppendFormat(@"select distinct tspl.fid,tspl.fnumber,tspll.fname,tspl.fuseorgid,tspl.fpricetype from t_sal_pricelist tspl
inner join t_sal_pricelist_l tspll on tspl.fid = tspll.fid and tspll.flocaleid = {0}
inner join t_sal_pricelistentry tsple on tspl.fid = tsple.fid
where tspl.FDOCUMENTSTATUS='C' and not exists (select 1 from T_SAL_APPLYCUSTOMER tsac where  tsac.fid = tspl.fid)--无适用客户和客户类别
and not exists (select 1 from T_SAL_APPLYSALESMAN tsas where tsas.fid = tspl.fid) -- 无适用销售员、销售组、销售部门", ctx.UserLocale.LCID).AppendLine();
            if (queryArgs.MaterialIds.Count > 0)
            {
                // Same material filter as the first branch, under the distinct name @MaterialIds2
                // so it does not clash in the shared parameter list.
                whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@MaterialIds2, ',', 1)) MaterialIds WHERE MaterialIds.FID = tsple.fmaterialid)", SCMCommonUtil.GetCardinalityString(ctx, "MaterialIds", queryArgs.MaterialIds.Count));
                sqlParams.Add(new SqlParam("@MaterialIds2", KDDbType.udt_inttable, queryArgs.MaterialIds.ToArray()));
            }
            string applyNo = detailSql.AppendLine(whereSql.ToString()).ToString();//无适用客户，无适用销售员
            detailSql.Clear();
            whereSql.Clear();

            string applySaler0;     //适用销售员
            // Built only when a customer or customer type filter is given and SalerIds is empty;
            // SaleGroupIds and DepartmentIds are not looked at. Example: CustomerIds=[10] with no
            // salers adds lists that have salesman rows but no customer rows, whichever salesmen
            // those rows name.
            if (queryArgs.CustomerIds.Count > 0 || queryArgs.CustomerTypeIds.Count > 0)
            {
                //无适用客户时，有适用销售员

                if (queryArgs.SalerIds.Count == 0) //销售员不存在
                {
                    detailSql.AppendFormat(@"select distinct tspl.fid,tspl.fnumber,tspll.fname,tspl.fuseorgid,tspl.fpricetype from t_sal_pricelist tspl
inner join t_sal_pricelist_l tspll on tspl.fid = tspll.fid and tspll.flocaleid = {0}
inner join t_sal_pricelistentry tsple on tspl.fid = tsple.fid
where tspl.FDOCUMENTSTATUS='C' and not exists (select 1 from T_SAL_APPLYCUSTOMER tsac where  tsac.fid = tspl.fid)--无适用客户和客户类别
and exists (select 1 from T_SAL_APPLYSALESMAN tsas where tsas.fid = tspl.fid) -- 有适用销售员、销售组、销售部门", ctx.UserLocale.LCID).AppendLine();
                    if (queryArgs.MaterialIds.Count > 0)
                    {
                        whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@MaterialIds3, ',', 1)) MaterialIds WHERE MaterialIds.FID = tsple.fmaterialid)", SCMCommonUtil.GetCardinalityString(ctx, "MaterialIds", queryArgs.MaterialIds.Count));
                        sqlParams.Add(new SqlParam("@MaterialIds3", KDDbType.udt_inttable, queryArgs.MaterialIds.ToArray()));
                    }
                    applySaler0 = detailSql.AppendLine(whereSql.ToString()).ToString();
                    detailSql.Clear();
                    whereSql.Clear();
                }
                else
                {
                    applySaler0 = "";
                }
            }
            else
            {
                applySaler0 = "";
            }

            string applySaler;      //适用销售员，全部客户
            // Built only when CustomerIds is empty (CustomerTypeIds is not checked) and some
            // saler, group or department filter is given. Example: SalerIds=[5] adds lists that
            // restrict customers but not salesmen.
            if (queryArgs.CustomerIds.Count == 0)
            {
                if (queryArgs.SalerIds.Count > 0 || queryArgs.SaleGroupIds.Count > 0 || queryArgs.DepartmentIds.Count > 0)
                {
                    detailSql.AppendFormat(@"select distinct tspl.fid,tspl.fnumber,tspll.fname,tspl.fuseorgid,tspl.fpricetype from t_sal_pricelist tspl
inner join t_sal_pricelist_l tspll on tspl.fid = tspll.fid and tspll.flocaleid = {0}
inner join t_sal_pricelistentry tsple on tspl.fid = tsple.fid
where tspl.FDOCUMENTSTATUS='C' and not exists (select 1 from T_SAL_APPLYSALESMAN tsas where tsas.fid = tspl.fid) -- 无适用销售员、销售组、销售部门
and exists (select 1 from T_SAL_APPLYCUSTOMER tsac where  tsac.fid = tspl.fid)--有适用客户和客户类别", ctx.UserLocale.LCID).AppendLine();
                    if (queryArgs.MaterialIds.Count > 0)
                    {
                        whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@MaterialIds4, ',', 1)) MaterialIds WHERE MaterialIds.FID = tsple.fmaterialid)", SCMCommonUtil.GetCardinalityString(ctx, "MaterialIds", queryArgs.MaterialIds.Count));
                        sqlParams.Add(new SqlParam("@MaterialIds4", KDDbType.udt_inttable, queryArgs.MaterialIds.ToArray()));
                    }
                    applySaler = detailSql.AppendLine(whereSql.ToString()).ToString();
                    detailSql.Clear();
                    whereSql.Clear();
                }
                else
                {
                    applySaler = "";
                }

            }
            else
            {
                applySaler = "";
            }

            // Each non-empty optional branch gets its own Union line, so it can follow applyNo
            // directly in the template. If both branches are empty, placeholder {2} stays blank.
            string applyUnion = "";//Union SQL语句

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(applySaler))
            {
                detailSql.AppendLine("Union");
                detailSql.AppendLine(applySaler);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(applySaler0))
            {
                detailSql.AppendLine("Union");
                detailSql.AppendLine(applySaler0);
            }

            applyUnion = detailSql.ToString();
            detailSql.Clear();
            whereSql.Clear();


            // The empty fcustomers and fsalers columns exist only so that the rows can be assigned
            // names after the query runs. UNION rather than UNION ALL drops a list found by more
            // than one branch.
            string condition = @"select fid,fnumber,fname,fuseorgid,fpricetype,'' fcustomers,'' fsalers from
(
{0}
union
{1}
{2}
) pl
";
            detailSql.AppendFormat(condition, applyall, applyNo, applyUnion);
            // The 1=1 lets every optional filter below begin with " and".
            whereSql.AppendLine("where 1=1 ");
            if (queryArgs.PriceTypes.Count > 0)
            {
                whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@PriceTypes, ',', 3)) PriceTypes WHERE PriceTypes.FID = pl.fpricetype)", SCMCommonUtil.GetCardinalityString(ctx, "PriceTypes", queryArgs.PriceTypes.Count));
                sqlParams.Add(new SqlParam("@PriceTypes", KDDbType.udt_inttable3, queryArgs.PriceTypes.ToArray()));
            }
            if (queryArgs.OrgIds.Count > 0)
            {
                // An organization matches either as the list's use organization or as any issue
                // organization in T_SAL_PRICELIST_ISSUE. Example: OrgIds=[100] keeps a list used
                // by org 1 but issued to org 100.
                whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@OrgIds, ',', 1)) OrgIds WHERE OrgIds.FID = pl.fuseorgid OR EXISTS (SELECT 1 FROM T_SAL_PRICELIST_ISSUE issue WHERE issue.FID = pl.FID AND OrgIds.FID = issue.FISSUEORGID))", SCMCommonUtil.GetCardinalityString(ctx, "OrgIds", queryArgs.OrgIds.Count));
                sqlParams.Add(new SqlParam("@OrgIds", KDDbType.udt_inttable, queryArgs.OrgIds.ToArray()));
            }
            if(queryArgs.PriceFidLists.Count>0)
            {
                // These outer filters act on the combined result, so they narrow every branch
                // alike.
                whereSql.AppendFormat(" and EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@PriceListIds, ',', 1)) PriceListIds WHERE PriceListIds.FID = pl.FID)", SCMCommonUtil.GetCardinalityString(ctx, "PriceListIds", queryArgs.PriceFidLists.Count));
                sqlParams.Add(new SqlParam("@PriceListIds", KDDbType.udt_inttable, queryArgs.PriceFidLists.ToArray()));
            }

            string sql = detailSql.AppendLine(whereSql.ToString()).ToString();

            DynamicObjectCollection returnResult = DBUtils.ExecuteDynamicObject(ctx, sql, parameters: sqlParams.ToArray());
            // A null or empty result is returned as it is, without the name lookups.
            if (returnResult != null && returnResult.Count > 0)
            {
                // The ids are collected once, so customer and salesman names come from two batch
                // queries rather than two queries per row.
                long[] fids = returnResult.Select(t => Convert.ToInt64(t["Fid"])).ToArray();
                DynamicObjectCollection applycustomerdatas = this.GetApplyCustomers(ctx, fids);
                DynamicObjectCollection applysalerdatas = this.GetApplySalers(ctx, fids);
                for (int i = 0; i < returnResult.Count; i++)
                {
                    long fid = Convert.ToInt64(returnResult[i]["fid"]);
                    // This is a linear search per row; a list with no matching name row gets an
                    // empty string.
                    var customerdata = applycustomerdatas.FirstOrDefault(c => Convert.ToInt64(c["fid"]) == fid);
                    var salerdata = applysalerdatas.FirstOrDefault(s => Convert.ToInt64(s["fid"]) == fid);

                    returnResult[i]["fcustomers"] = customerdata != null ? customerdata["Customers"] : "";
                    returnResult[i]["fsalers"] = salerdata != null ? salerdata["Salers"] : "";
                }

            }
            return returnResult;
        }

        /// <summary>
        /// 获取匹配的客户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fids"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetApplyCustomers(Context ctx, long[] fids)
        {
            // Returns one row per price list that has at least one applicable customer with a name
            // in the user's locale; the inner join drops customers that have no name row in that
            // locale.
            List<SqlParam> sqlParams = new List<SqlParam>();
            string strsql = "";

            // SQL Server gets its own dialect; every other database type gets the Oracle-style
            // form with listagg and a colon-prefixed parameter.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // stuff over for xml path joins the names with leading commas and then removes the
                // first character. Example: names A and B give ",A,B", which becomes "A,B".
                strsql = string.Format(@"/*dialect*/ 
with tempCustomers 
  as(
	select tsac.fid,tbcl.fname,row_number() OVER(PARTITION BY tsac.fid ORDER BY tsac.fentryid) rowItems
    from T_SAL_APPLYCUSTOMER tsac
	inner join t_bd_customer_l tbcl on tsac.fcustid = tbcl.fcustid and tbcl.flocaleid = {0}
    inner join @FID_udt1 TID on TID.FID= tsac.fid
  )
  select fid,customers = stuff((select ','+fname from tempCustomers where fid=t.fid  for xml path('')),1,1,'')
from tempCustomers t where t.rowItems<=50
group by fid", ctx.UserLocale.LCID);
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, fids));
            }
            else
            {
                // Keeps each list's first 50 customers by entry id, then joins their names sorted
                // by name.
                strsql = string.Format(@"/*dialect*/ 
with tempCustomers
as(
select tsac.fid,tbcl.fname,row_number() OVER(PARTITION BY tsac.fid ORDER BY tsac.fentryid) rowItems
from T_SAL_APPLYCUSTOMER tsac
inner join t_bd_customer_l tbcl on tsac.fcustid = tbcl.fcustid and tbcl.flocaleid = {0}
inner join (SELECT COLUMN_VALUE AS FID FROM table(udt_inttable(:FID_udt))) TID on TID.FID= tsac.fid
)
select fid,listagg(to_char(fname), ',') within group (order by fname) customers 
from tempCustomers 
where rowItems<=50 --默认最多取50个
group by fid", ctx.UserLocale.LCID);
                sqlParams.Add(new SqlParam(":FID", KDDbType.udt_inttable, fids));
            }
            return DBUtils.ExecuteDynamicObject(ctx, strsql, parameters: sqlParams.ToArray());
        }

        /// <summary>
        /// 获取匹配销售员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fids"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetApplySalers(Context ctx, long[] fids)
        {
            // Works the same way as GetApplyCustomers, but over apply-salesman rows and the
            // salesman name view, and returns the names in a column named salers.
            List<SqlParam> sqlParams = new List<SqlParam>();
            string strsql = "";

            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                strsql = string.Format(@"/*dialect*/ 
with tempSalers
as(
select tsas.fid,vbsl.fname ,row_number() OVER(PARTITION BY tsas.fid ORDER BY tsas.fentryid) rowItems
from T_SAL_APPLYSALESMAN tsas
inner join V_BD_SALESMAN_l vbsl on tsas.fsalerid = vbsl.fid and vbsl.flocaleid= {0}
inner join @FID_udt1 TID on TID.FID= tsas.fid
)
select fid,salers =stuff((select ','+fname from tempSalers where fid=t.fid  for xml path('')),1,1,'')
 from tempSalers t where t.rowItems<=50
 group by fid
", ctx.UserLocale.LCID);
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, fids));
            }
            else
            {
                strsql = string.Format(@"/*dialect*/ 
with tempSalers
as(
select tsas.fid,vbsl.fname,row_number() OVER(PARTITION BY tsas.fid ORDER BY tsas.fentryid) rowItems
from T_SAL_APPLYSALESMAN tsas
inner join V_BD_SALESMAN_l vbsl on tsas.fsalerid = vbsl.fid and vbsl.flocaleid= {0}
inner join (SELECT COLUMN_VALUE AS FID FROM table(udt_inttable(:FID_udt))) TID on TID.FID= tsas.fid
)
select fid,listagg(to_char(fname), ',') within group (order by fname) salers 
from tempSalers
where rowItems<=50 --默认最多取50个
group by fid", ctx.UserLocale.LCID);
                sqlParams.Add(new SqlParam(":FID", KDDbType.udt_inttable, fids));
            }
            return DBUtils.ExecuteDynamicObject(ctx, strsql, parameters: sqlParams.ToArray());
        }

        /// <summary>
        /// 查询价目表详细信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dot"></param>
        /// <param name="materialIds">物料IDs</param>
        /// <param name="fids"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetPriceListDetailInfo(Context ctx, DynamicObjectType dot, List<long> materialIds, params long[] fids)
        {
            StringBuilder strSql = new StringBuilder();

            // Returns entry rows of the given lists together with header number, name, tax flag
            // and currency. fpricepriority is the seq of the assistant data entry matching the
            // price type, and is null when there is none because of the left join. Rows appear
            // only when the currency has a name row in the user's locale.
            string sql = string.Format(@"SELECT tspl.fnumber fPricelistNumber
,tspll.fname fPricelistName
,tspl.FIsIncludedTax
,tbcy.fCurrencyId
,tbade.fseq fpricepriority
--,tsple.FENTRYID
      --,tsple.FID
      --,tsple.FSEQ
     -- ,FTYPEID
      ,tsple.FMATERIALTYPEID
      ,tsple.FMATERIALID
      ,tsple.FBOMID
      ,tsple.FLOT
      ,tsple.FLOT_TEXT
      ,tsple.FAUXPROPID
      ,tsple.FPRICEUNITID
      ,tsple.FPRICEBASE
      ,tsple.FFROMQTY
      ,tsple.FTOQTY
      ,tsple.FPRICE
      ,tsple.FDOWNPRICE
      ,tsple.FEFFECTIVEDATE
      ,tsple.FEXPRIYDATE
      ,tsple.FFORBIDSTATUS
      ,tsple.FFORBIDERID
      ,tsple.FFORBIDDATE
      ,tsple.FROWAUDITSTATUS
      ,tsple.FUNITID      
      --,FPRICEPLAN
      ,tsple.FDEFBASEDATAO
      ,tsple.FDEFBASEDATAT
      ,tsple.FDEFASSISTANTO
      ,tsple.FDEFASSISTANTT
      ,tsple.FDEFTEXTO
      ,tsple.FDEFTEXTT FROM T_SAL_PRICELISTENTRY  tsple      
inner join t_sal_pricelist tspl on tsple.fid = tspl.fid
inner join t_sal_pricelist_l tspll on tspll.fid = tspl.fid and tspll.flocaleid= {0}
inner join t_bd_currency tbcy on tbcy.fcurrencyid = tspl.fcurrencyid
inner join t_bd_currency_l tbcyl on tbcy.fcurrencyid = tbcyl.fcurrencyid and tbcyl.flocaleid= {0}
left join t_bas_assistantdataentry tbade on tbade.fmasterid = tspl.fpricetype
    where EXISTS (SELECT /*+ cardinality(B {1})*/ 1 FROM TABLE(fn_StrSplit(@FIDS, ',', 1)) B WHERE B.FID = tsple.FID)", ctx.UserLocale.LCID, fids.Length);
            strSql.AppendLine(sql);

            List<SqlParam> sqlParams = new List<SqlParam>()
            {
                new SqlParam("@FIDS", KDDbType.udt_inttable, fids)
            };
            // An empty materialIds list returns every entry of the given lists.
            if (materialIds.Count > 0)
            {
                // The material filter is added on a new line after the EXISTS, so it extends the
                // same where clause.
                strSql.AppendLine().AppendFormat(@"AND EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@MaterialIds, ',', 1)) C WHERE C.FID = tsple.fmaterialId)",
                    SCMCommonUtil.GetCardinalityString(ctx, "C", materialIds.Count));
                sqlParams.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, materialIds.ToArray()));
            }
            string sqlPriceList = strSql.ToString();
            return DBUtils.ExecuteDynamicObject(ctx, sqlPriceList, parameters: sqlParams.ToArray());

        }
        public PriceService()
        {
        }

        /// <summary>
        /// 判断辅助属性是否匹配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="priceitem"></param>
        /// <param name="auxPropPrice"></param>
        /// <returns></returns>
        private static bool CheckAuxProp(Context ctx, DynamicObject priceitem, DynamicObject auxPropPrice)
        {
            // The check passes when the material has no price-affecting auxiliary properties.
            // Otherwise each such property's value must agree between the price row's AuxPropId
            // and auxPropPrice.
            var auxpropitem = priceitem["AuxPropId"] as DynamicObject;
            DynamicObjectCollection materialauxpty = (DynamicObjectCollection)((DynamicObject)priceitem["MaterialId"])["MaterialAuxPty"];
            // Only the material's auxiliary properties flagged IsAffectPrice are compared; all
            // others are ignored.
            var auppropids = materialauxpty.Where(s => Convert.ToBoolean(s["IsAffectPrice"])).Select(s => Convert.ToInt64(s["AuxPropertyId_Id"])).ToArray();
            var result = true;
            if (auppropids.Length > 0)
            {
                string sql = string.Format(@" SELECT FID, FVALUETYPE FROM T_BD_FLEXAUXPROPERTY WHERE EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@AuxPropIds, ',', 1)) AuxPropIds WHERE AuxPropIds.FID = T_BD_FLEXAUXPROPERTY.FID) ", SCMCommonUtil.GetCardinalityString(ctx, "AuxPropIds", auppropids.Length));
                var dataauxs = DBUtils.ExecuteDataSet(ctx, sql, new List<SqlParam>() { new SqlParam("@AuxPropIds", KDDbType.udt_inttable, auppropids) }).Tables[0];
                var fileds = new List<string>();
                foreach (DataRow datarow in dataauxs.Rows)
                {
                    if (datarow["FID"] != null && datarow["FVALUETYPE"] != null)
                    {
                        // The value type decides the field name read from the auxiliary property
                        // objects. Example: property 1001 of type 1 reads "F1001_Id", and property
                        // 1002 of type 2 reads "F1002". Any other type adds no field, so it is
                        // never compared.
                        int fvaluetype = Convert.ToInt32(datarow["FVALUETYPE"]);
                        switch (fvaluetype)
                        {
                            case 0: //其他
                            case 1: //文本
                                {
                                    fileds.Add("F" + datarow["FID"].ToString() + "_Id");
                                }
                                break;
                            case 2: //数值
                                {
                                    fileds.Add("F" + datarow["FID"].ToString());
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

                for (int i = 0; i < fileds.Count; i++)
                {
                    // When only one side has an auxiliary property object, a field matches only if
                    // that side's value is blank. When both sides are null, no field is checked
                    // and the result stays true.
                    if (auxPropPrice != null && auxpropitem == null)
                    {
                        if (string.IsNullOrWhiteSpace(Convert.ToString(auxPropPrice[fileds[i]])))
                        {
                            continue;
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                    else if (auxPropPrice == null && auxpropitem != null)
                    {
                        if (string.IsNullOrWhiteSpace(Convert.ToString(auxpropitem[fileds[i]])))
                        {
                            continue;
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                    else if (auxPropPrice != null && auxpropitem != null)
                    {
                        // The values are compared as trimmed strings, so "A" and "A " match. The
                        // loop stops at the first mismatch.
                        if (Convert.ToString(auxPropPrice[fileds[i]]).Trim() != Convert.ToString(auxpropitem[fileds[i]]).Trim())
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            // Returns true when no field mismatched, including the case where no price-affecting
            // properties exist.
            return result;
        }
    }
}
