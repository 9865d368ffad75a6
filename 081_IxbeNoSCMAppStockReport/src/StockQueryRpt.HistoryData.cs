/*
 * Builds the stock balance table (_tmpDataTbl) for the stock query report from historical stock
 * movements, and lists the distinct pages that table splits into. The bill route fills a bill temp
 * table first, then nets its in and out quantities per inventory dimension and inserts them with
 * master data numbers and names. The API route splits the organizations of closeOrgs into closed
 * and unclosed sets with begin dates. It passes material and warehouse range conditions to
 * StockBillDataRptCommon and joins the table that service returns. GetPageData then reads
 * _tmpDataTbl back as one row per organization and/or owner page, depending on the two paging
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using IxbeNo.SCM.App.Stock.Report;
using IxbeNo.SCM.App.Core;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class StockQueryRpt : SysReportBaseService
    {
        /// <summary>
        /// 从历史事务处理表中拉取库存变动汇总数据
        /// </summary>
        private void GetStockDataFromHistoryByBill(IRptParams filter, Dictionary<long, DateTime> closeOrgs)
        {
            //创建库存单据临时表
            CreateBillDataTbl();

            //插入库存单据临时表数据
            InsertBillDataToTmp(filter, closeOrgs);

            // The statement is one INSERT ... SELECT, so its column list and select list must stay
            // in the same order, because values are matched by position. The inner query nets
            // movements per inventory dimension: rows with FSTOCKIO 'O' are subtracted and every
            // other row is added. For example, 10 in and 3 out for one material, lot and warehouse
            // give FBASEQTY 7. Placeholder {0} is the user's locale id used by every name join,
            // {1} is the bill temp table, and {2} and {3} are the keeper and owner joins built by
            // CommonService.
            StringBuilder insertSql = new StringBuilder();

            // This path reads the bill temporary table filled just above, so CreateBillDataTbl and
            // InsertBillDataToTmp must run before this insert.
            insertSql.AppendFormat(@"INSERT /*+ APPEND */ INTO {0}(FIDENTITYID,
                         FINVID,
                         FSTOCKORGID, 
                         FSTOCKORGNUMBER, 
                         FSTOCKORGNAME, 
                         FOWNERTYPEID, 
                         FOWNERTYPENAME, 
                         FOWNERID, 
                         FOWNERNUMBER, 
                         FOWNERNAME, 
                         FKEEPERTYPEID, 
                         FKEEPERTYPENAME, 
                         FKEEPERID, 
                         FKEEPERNUMBER, 
                         FKEEPERNAME,
                         FPRODUCEDATE,
                         FEXPIRYDATE,  
                         FBOMID, 
                         FBOMNO, 
                         FAUXPROPID,   
                         FAUXPROP,
                         FAUXPROPIDR,    
                         FSTOCKLOCID,   
                         FSTOCKLOC, 
                         FSTOCKLOCIDR, 
                         FMATERIALGROUP_FNUMBER, 
                         FMATERIALGROUP, 
                         FMATERIALTYPEID, 
                         FMATERIALTYPENAME, 
                         FMATERIALID, 
                         FMATERIALNUMBER, 
                         FMATERIALNAME, 
                         FMATERIALMODEL,
                         FERPCLSID,
                         FLOT,
                         FLOTNO,
                         FSTOCKID, 
                         FSTOCKNUMBER, 
                         FSTOCKNAME, 
                         FSTOCKGROUP, 
                         FSTOCKSTATUSID, 
                         FSTOCKSTATUSNUMBER, 
                         FSTOCKSTATUSNAME,  
                         FMTONO, 
                         FORDERBY,
                         FSTOCKUNITID,
                         FBASEUNITID,
                         FBASEQTY,
                         FSECUNITID,
                         FSECQTY)", _tmpDataTbl);
            
            // Identity numbers follow organization, warehouse and material number order, so
            // FIDENTITYID is a stable display sequence rather than a key from the source data.
            insertSql.AppendFormat(@" SELECT ROW_NUMBER() OVER(ORDER BY org.FNUMBER,b.FNUMBER,c.FNUMBER) FIDENTITYID,' ' FINVID,
                                              a.FSTOCKORGID ,org.FNUMBER FSTOCKORGNUMBER,ISNULL(orgl.FNAME,'') FSTOCKORGNAME,
                                              a.FOWNERTYPEID,a.FOWNERTYPEID FOWNERTYPENAME,a.FOWNERID,TON.FNumber FOWNERNUMBER,TON_L.FName FOWNERNAME,
                                              a.FKEEPERTYPEID,a.FKEEPERTYPEID FKEEPERTYPENAME,a.FKEEPERID,TKP.FNumber FKEEPERNUMBER,TKP_L.FName FKEEPERNAME,
                                              a.FPRODUCEDATE FPRODUCEDATE,a.FEXPIRYDATE FEXPIRYDATE,
                                              a.FBOMID,ISNULL(bom.FNUMBER,' ') FBOMNO,
                                              a.FAUXPROPID FAUXPROPID,' ' FAUXPROP,a.FAUXPROPID FAUXPROPIDR,
                                              a.FSTOCKLOCID FSTOCKLOCID,' ' FSTOCKLOC,a.FSTOCKLOCID FSTOCKLOCIDR,
                                              ISNULL(c_group.FNUMBER,' ') FMATERIALGROUP_FNUMBER,ISNULL(c_groupl.FNAME,' ') FMATERIALGROUP,
                                              c_base.FCATEGORYID FMATERIALTYPEID,ISNULL(c_cate_l.FNAME,' ') FMATERIALTYPENAME,
                                              c.FMATERIALID,c.FNUMBER FMATERIALNUMBER,ISNULL(cl.FNAME,' ') FMATERIALNAME,ISNULL(cl.FSPECIFICATION,' ') FMATERIALMODEL,c_base.FERPCLSID,
                                              a.FLOT,a.FLOTNO,
                                              a.FSTOCKID,b.FNUMBER FSTOCKNUMBER,ISNULL(bl.FNAME,' ') FSTOCKNAME,ISNULL(b_groupl.FNAME,' ') FSTOCKGROUP,
                                              a.FSTOCKSTATUSID,e.FNUMBER FSTOCKSTATUSNUMBER,ISNULL(el.FNAME,' ') FSTOCKSTATUSNAME,
                                              a.FMTONO,0 FORDERBY,
                                              c_stock.FSTOREUNITID FSTOCKUNITID,a.FBASEUNITID,a.FBASEQTY,a.FSECUNITID,a.FSECQTY
                                            FROM (SELECT    FSTOCKORGID ,
                                                            FOWNERTYPEID ,
                                                            FOWNERID ,
                                                            FMATERIALID ,
                                                            FAUXPROPID ,
                                                            FLOT ,
                                                            FLOTNO ,
                                                            FSTOCKID ,
                                                            FSTOCKSTATUSID ,
                                                            FSTOCKLOCID ,
                                                            FKEEPERTYPEID ,
                                                            FKEEPERID ,
                                                            FPRODUCEDATE ,
                                                            FEXPIRYDATE ,
                                                            FBOMID ,
                                                            FMTONO ,
                                                            FBASEUNITID ,
                                                            FSECUNITID ,
                                                            SUM(CASE WHEN FSTOCKIO = 'O' THEN (0-FBASEQTY)
                                                                     ELSE FBASEQTY
                                                                END) FBASEQTY ,
                                                            SUM(CASE WHEN FSTOCKIO = 'O' THEN (0-FSECQTY)
                                                                     ELSE FSECQTY
                                                                END) FSECQTY
                                                  FROM      {1}
                                                  GROUP BY  FSTOCKORGID ,
                                                            FOWNERTYPEID ,
                                                            FOWNERID ,
                                                            FMATERIALID ,
                                                            FAUXPROPID ,
                                                            FLOT ,
                                                            FLOTNO ,
                                                            FSTOCKID ,
                                                            FSTOCKSTATUSID ,
                                                            FSTOCKLOCID ,
                                                            FKEEPERTYPEID ,
                                                            FKEEPERID ,
                                                            FPRODUCEDATE ,
                                                            FEXPIRYDATE ,
                                                            FBOMID ,
                                                            FMTONO ,
                                                            FBASEUNITID ,
                                                            FSECUNITID) a
                                            INNER JOIN T_ORG_ORGANIZATIONS org ON org.FORGID=a.FSTOCKORGID 
                                            LEFT JOIN T_ORG_ORGANIZATIONS_L orgl ON orgl.FORGID=org.FORGID AND orgl.FLOCALEID={0}
                                            INNER JOIN T_BD_STOCK b ON b.FSTOCKID=a.FSTOCKID
                                            LEFT JOIN T_BD_STOCK_L bl ON bl.FSTOCKID=b.FSTOCKID AND bl.FLOCALEID={0}
                                            INNER JOIN T_BD_MATERIAL c ON c.FMATERIALID=a.FMATERIALID 
                                            LEFT JOIN T_BD_MATERIAL_L cl ON cl.FMATERIALID=c.FMATERIALID AND cl.FLOCALEID={0}
                                            INNER JOIN T_BD_MATERIALSTOCK c_stock ON c_stock.FMATERIALID=c.FMATERIALID
                                            LEFT JOIN T_BD_MATERIALGROUP c_group ON c_group.FID=c.FMATERIALGROUP 
                                            LEFT JOIN T_BD_MATERIALGROUP_L c_groupl ON c_groupl.FID=c_group.FID AND c_groupl.FLOCALEID={0}
                                            INNER JOIN T_BD_MATERIALBASE c_base ON c_base.FMATERIALID = a.FMATERIALID
                                            INNER JOIN T_BD_MATERIALCATEGORY c_cate ON c_cate.FCATEGORYID=c_base.FCATEGORYID
                                            LEFT  JOIN T_BD_MATERIALCATEGORY_L c_cate_l ON c_cate_l.FCATEGORYID = c_base.FCATEGORYID AND c_cate_l.FLOCALEID={0}
                                            INNER JOIN T_BD_STOCKSTATUS e ON e.FSTOCKSTATUSID=a.FSTOCKSTATUSID
                                            LEFT JOIN T_BD_STOCKSTATUS_L el ON el.FSTOCKSTATUSID=e.FSTOCKSTATUSID AND el.FLOCALEID={0}
                                            LEFT JOIN T_BD_STOCKGROUP_L b_groupl ON b_groupl.FID=b.FGROUP AND b_groupl.FLOCALEID={0}
                                            {2}
                                            {3}
                                            LEFT JOIN T_ENG_BOM bom ON bom.FID=a.FBOMID",
                base.Context.UserLocale.LCID,
                _tmpBillDataTbl,
                CommonService.GetMultiItemJoinSql(this.Context, "a", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "INNER", true),
                CommonService.GetMultiItemJoinSql(this.Context, "a", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", true));
            // The balance table is filled in one statement; this path applies no zero-row check,
            // so groups that net to zero are inserted as well.
            DBUtils.Execute(this.Context, insertSql.ToString());
        }

        /// <summary>
        /// 从历史事务处理表中拉取库存变动汇总数据
        /// </summary>
        private void GetStockDataFromHistoryByApi(IRptParams filter, Dictionary<long, DateTime> closeOrgs)
        {
            // Holds one OrgDate per organization of closeOrgs, carrying the begin date adjusted
            // below; it is handed to the query service together with the two dictionaries.
            List<OrgDate> orgDateForStockInvPref = new List<OrgDate>();
            // Organizations found in _haveClosedOrgIds, stored with their date exactly as passed
            // in closeOrgs.
            Dictionary<long, DateTime> closedOrgIDs = new Dictionary<long, DateTime>();
            // All remaining organizations of closeOrgs, also stored with the unshifted date; only
            // their OrgDate entry sees the one-day shift.
            Dictionary<long, DateTime> unClosedOrgIDs = new Dictionary<long, DateTime>();

            // An empty closeOrgs leaves all three collections empty, and the service below is
            // still built and queried with them.
            foreach (var item in closeOrgs)
            {
                // Each organization lands in exactly one of the closed or unclosed dictionaries,
                // and Add throws on a duplicate key, which cannot happen here because closeOrgs is
                // itself keyed by organization id.
                if (_haveClosedOrgIds.Exists(m => m == item.Key))
                {
                    // Example: closed organization 100 with day D is stored as D here and also
                    // gets D as its OrgDate begin date.
                    closedOrgIDs.Add(item.Key, item.Value);
                    OrgDate od = new OrgDate();
                    od.BeginDate = item.Value;
                    od.OrgId = item.Key;
                    orgDateForStockInvPref.Add(od);
                }
                else
                {
                    // Example: unclosed organization 200 with day E is stored as E here, while its
                    // OrgDate below gets E minus one day.
                    unClosedOrgIDs.Add(item.Key, item.Value);
                    OrgDate od = new OrgDate();
                    // Organizations not in _haveClosedOrgIds get a begin date one day earlier than
                    // their close-org date, while organizations in that list keep the date as
                    // passed; the service receives both sets of dates through this list.
                    od.BeginDate = item.Value.AddDays(-1);
                    od.OrgId = item.Key;
                    orgDateForStockInvPref.Add(od);
                }
            }

            // The four range bounds are read from CustomFilter with an as cast, so a value that is
            // not a DynamicObject reaches GetDataByKey as null.
            DynamicObject condition = filter.FilterParameter.CustomFilter;


            //增加实时从库存变动相关单据中获取数据的方法
            //过滤汇总未结账组织库存
            StringBuilder condsAll = new StringBuilder();
            //物料编码
            var materialNmuber = GetDataByKey(condition["FBeginMaterial"] as DynamicObject, "Number");
            // A blank or whitespace-only bound adds no condition, so an open start or end leaves
            // that side of the range unlimited.
            if (!string.IsNullOrWhiteSpace(materialNmuber))
            {
                // Single quotes are doubled so a material number containing a quote stays inside
                // the SQL string literal; the same rule applies to the other three range bounds.
                condsAll.AppendFormat(" AND SETTING[FMATERIALNUMBER] >= '{0}' ", materialNmuber.Replace("'", "''"));
            }
            // The same variable is reused for the upper bound. With bounds M01 and M09 the text
            // becomes " AND SETTING[FMATERIALNUMBER] >= 'M01'  AND SETTING[FMATERIALNUMBER] <=
            // 'M09' ".
            materialNmuber = GetDataByKey(condition["FEndMaterial"] as DynamicObject, "Number");
            if (!string.IsNullOrWhiteSpace(materialNmuber))
            {
                condsAll.AppendFormat(" AND SETTING[FMATERIALNUMBER] <= '{0}' ", materialNmuber.Replace("'", "''"));
            }
            //仓库过滤范围
            var stockStartSql = GetDataByKey(condition["FBeginStock"] as DynamicObject, "Number");
            // Warehouse bounds follow the same pattern on SETTING[FSTOCKNUMBER]. These four are
            // the only conditions given to the service; organization, lot and forbid-status
            // filters are applied later in this method's own WHERE through BuildCommonFilter.
            if (!string.IsNullOrWhiteSpace(stockStartSql))
            {
                condsAll.AppendFormat(" AND SETTING[FSTOCKNUMBER] >= '{0}' ", stockStartSql.Replace("'", "''"));
            }
            var stockEndSql = GetDataByKey(condition["FEndStock"] as DynamicObject, "Number");
            // Every appended clause starts with AND, so the service receives either an empty
            // string or a run of AND clauses.
            if (!string.IsNullOrWhiteSpace(stockEndSql))
            {
                condsAll.AppendFormat(" AND SETTING[FSTOCKNUMBER] <= '{0}' ", stockEndSql.Replace("'", "''"));
            }
            // The service receives the shifted OrgDate list, both dictionaries with unshifted
            // dates, and _stockHisQueryDate.
            var querySvrApi = new StockBillDataRptCommon(this.Context, orgDateForStockInvPref, closedOrgIDs, unClosedOrgIDs, _stockHisQueryDate);
            // The condition string is handed over with SETTING[...] placeholders rather than table
            // aliases, and the returned value is used below as the source table name.
            var stockSvrPath = querySvrApi.GetStockData(condsAll.ToString());
            if (!string.IsNullOrEmpty(stockSvrPath))
            {
                // Only a non-empty name is recorded in tempNames; the insert below still uses
                // stockSvrPath as the FROM table even when it is empty.
                tempNames.Add(stockSvrPath);
            }

            // As in the bill route, the target columns and the select expressions must keep the
            // same order. This insert also fills the owner customer and supplier ids and the three
            // lot supplier columns, which the bill route's column list does not include.
            StringBuilder insertSql = new StringBuilder();
            // When c_stock.FISEXPPARTOFLOT is '1', production and expiry dates come from the lot
            // master d rather than the source row; because d is a left join, a lot with no master
            // row then gives null dates. FLOTNO is also read from d, with a blank when absent.
            // FOWNERCUSTID and FOWNERSUPPLYID copy FOWNERID only for 'BD_Customer' or
            // 'BD_Supplier' owners, so a 'BD_Supplier' owner with id 5 gives 0 and 5. A missing
            // BOM gives FBOMID 0, and a missing lot supplier gives id 0 with a blank number and
            // name.
            insertSql.AppendFormat(@"INSERT /*+ APPEND */ INTO {0}(FIDENTITYID,
                         FINVID,
                         FSTOCKORGID, 
                         FSTOCKORGNUMBER, 
                         FSTOCKORGNAME, 
                         FOWNERTYPEID, 
                         FOWNERTYPENAME, 
                         FOWNERID, 
                         FOWNERNUMBER, 
                         FOWNERNAME, 
                         FKEEPERTYPEID, 
                         FKEEPERTYPENAME, 
                         FKEEPERID, 
                         FKEEPERNUMBER, 
                         FKEEPERNAME,
                         FPRODUCEDATE,
                         FEXPIRYDATE,  
                         FBOMID, 
                         FBOMNO, 
                         FAUXPROPID,   
                         FAUXPROP,
                         FAUXPROPIDR,    
                         FSTOCKLOCID,   
                         FSTOCKLOC, 
                         FSTOCKLOCIDR, 
                         FMATERIALGROUP_FNUMBER, 
                         FMATERIALGROUP, 
                         FMATERIALTYPEID, 
                         FMATERIALTYPENAME, 
                         FMATERIALID, 
                         FMATERIALNUMBER, 
                         FMATERIALNAME, 
                         FMATERIALMODEL,
                         FERPCLSID,
                         FLOT,
                         FLOTNO,
                         FSTOCKID, 
                         FSTOCKNUMBER, 
                         FSTOCKNAME, 
                         FSTOCKGROUP, 
                         FSTOCKSTATUSID, 
                         FSTOCKSTATUSNUMBER, 
                         FSTOCKSTATUSNAME,  
                         FMTONO, 
                         FORDERBY,
                         FSTOCKUNITID,
                         FBASEUNITID,
                         FBASEQTY,
                         FSECUNITID,
                         FSECQTY,
                         FOWNERCUSTID,
                         FOWNERSUPPLYID,
                         FLOTSUPPLIERID,
                         FLOTSUPPLIERNUMBER,
                         FLOTSUPPLIERNAME)", _tmpDataTbl);
            // Material and BOM are matched here by master id plus use organization, unlike the
            // bill-based path, which matches material and BOM by their own id; rows whose stock
            // organization has no material record with that master id are dropped by the inner
            // join.
            insertSql.AppendFormat(@" SELECT ROW_NUMBER() OVER(ORDER BY org.FNUMBER,b.FNUMBER,c.FNUMBER) FIDENTITYID,' ' FINVID,
                                              a.FSTOCKORGID ,org.FNUMBER FSTOCKORGNUMBER,ISNULL(orgl.FNAME,'') FSTOCKORGNAME,
                                              a.FOWNERTYPEID,a.FOWNERTYPEID FOWNERTYPENAME,a.FOWNERID,TON.FNumber FOWNERNUMBER,TON_L.FName FOWNERNAME,
                                              a.FKEEPERTYPEID,a.FKEEPERTYPEID FKEEPERTYPENAME,a.FKEEPERID,TKP.FNumber FKEEPERNUMBER,TKP_L.FName FKEEPERNAME,
                                              (CASE WHEN c_stock.FISEXPPARTOFLOT='1' THEN d.FPRODUCEDATE ELSE a.FPRODUCEDATE END) FPRODUCEDATE,
                                              (CASE WHEN c_stock.FISEXPPARTOFLOT='1' THEN d.FEXPIRYDATE ELSE a.FEXPIRYDATE END) FEXPIRYDATE,
                                              ISNULL(bom.FID,0) FBOMID,ISNULL(bom.FNUMBER,' ') FBOMNO,
                                              a.FAUXPROPID FAUXPROPID,' ' FAUXPROP,a.FAUXPROPID FAUXPROPIDR,
                                              a.FSTOCKLOCID FSTOCKLOCID,' ' FSTOCKLOC,a.FSTOCKLOCID FSTOCKLOCIDR,
                                              ISNULL(c_group.FNUMBER,' ') FMATERIALGROUP_FNUMBER,ISNULL(c_groupl.FNAME,' ') FMATERIALGROUP,
                                              c_base.FCATEGORYID FMATERIALTYPEID,ISNULL(c_cate_l.FNAME,' ') FMATERIALTYPENAME,
                                              c.FMATERIALID,c.FNUMBER FMATERIALNUMBER,ISNULL(cl.FNAME,' ') FMATERIALNAME,ISNULL(cl.FSPECIFICATION,' ') FMATERIALMODEL,c_base.FERPCLSID,
                                              a.FLOT,ISNULL(d.FNUMBER,' ') FLOTNO,
                                              a.FSTOCKID,b.FNUMBER FSTOCKNUMBER,ISNULL(bl.FNAME,' ') FSTOCKNAME,ISNULL(b_groupl.FNAME,' ') FSTOCKGROUP,
                                              a.FSTOCKSTATUSID,e.FNUMBER FSTOCKSTATUSNUMBER,ISNULL(el.FNAME,' ') FSTOCKSTATUSNAME,
                                              a.FMTONO,0 FORDERBY,
                                              c_stock.FSTOREUNITID FSTOCKUNITID,a.FBASEUNITID,a.FBASEQTY,a.FSECUNITID,a.FSECQTY,
                                              CASE WHEN a.FOWNERTYPEID='BD_Customer' THEN a.FOWNERID ELSE 0 END FOWNERCUSTID,
                                              CASE WHEN a.FOWNERTYPEID='BD_Supplier' THEN a.FOWNERID ELSE 0 END FOWNERSUPPLYID,
                                              ISNULL(d_1.FSUPPLIERID,0) FLOTSUPPLIERID,ISNULL(d_1.FNUMBER,' ') FLOTSUPPLIERNUMBER,ISNULL(d_1_L.FNAME,' ') FLOTSUPPLIERNAME 
                                            FROM {1} a
                                            INNER JOIN T_ORG_ORGANIZATIONS org ON org.FORGID=a.FSTOCKORGID 
                                            LEFT JOIN T_ORG_ORGANIZATIONS_L orgl ON orgl.FORGID=org.FORGID AND orgl.FLOCALEID={0}
                                            INNER JOIN T_BD_STOCK b ON b.FSTOCKID=a.FSTOCKID
                                            LEFT JOIN T_BD_STOCK_L bl ON bl.FSTOCKID=b.FSTOCKID AND bl.FLOCALEID={0}
                                            INNER JOIN T_BD_MATERIAL c ON c.FMASTERID=a.FMATERIALID AND c.FUSEORGID=a.FSTOCKORGID 
                                            LEFT JOIN T_BD_MATERIAL_L cl ON cl.FMATERIALID=c.FMATERIALID AND cl.FLOCALEID={0}
                                            INNER JOIN T_BD_MATERIALSTOCK c_stock ON c_stock.FMATERIALID=c.FMATERIALID
                                            LEFT JOIN T_BD_MATERIALGROUP c_group ON c_group.FID=c.FMATERIALGROUP 
                                            LEFT JOIN T_BD_MATERIALGROUP_L c_groupl ON c_groupl.FID=c_group.FID AND c_groupl.FLOCALEID={0}
                                            INNER JOIN T_BD_MATERIALBASE c_base ON c_base.FMATERIALID = c.FMATERIALID
                                            INNER JOIN T_BD_MATERIALCATEGORY c_cate ON c_cate.FCATEGORYID=c_base.FCATEGORYID
                                            LEFT  JOIN T_BD_MATERIALCATEGORY_L c_cate_l ON c_cate_l.FCATEGORYID = c_base.FCATEGORYID AND c_cate_l.FLOCALEID={0}
                                            INNER JOIN T_BD_STOCKSTATUS e ON e.FSTOCKSTATUSID=a.FSTOCKSTATUSID
                                            LEFT JOIN T_BD_STOCKSTATUS_L el ON el.FSTOCKSTATUSID=e.FSTOCKSTATUSID AND el.FLOCALEID={0}
                                            LEFT JOIN T_BD_STOCKGROUP_L b_groupl ON b_groupl.FID=b.FGROUP AND b_groupl.FLOCALEID={0}
                                            {2}
                                            {3}
                                            LEFT JOIN T_ENG_BOM bom ON bom.FMASTERID=a.FBOMID AND bom.FUSEORGID=a.FSTOCKORGID
                                            LEFT JOIN T_BD_LOTMASTER d ON d.FLOTID=a.FLOT 
                                            LEFT JOIN T_BD_SUPPLIER d_1 ON d_1.FSUPPLIERID=d.FSUPPLYID
                                            LEFT JOIN T_BD_SUPPLIER_L d_1_L ON d_1_L.FSUPPLIERID=d_1.FSUPPLIERID AND d_1_L.FLOCALEID={0} ",
                base.Context.UserLocale.LCID,
                stockSvrPath,
                CommonService.GetMultiItemJoinSql(this.Context, "a", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "INNER", true),
                CommonService.GetMultiItemJoinSql(this.Context, "a", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", true));
            // The constant true clause lets every later filter be appended with a leading AND,
            // whether or not the zero-row filter is added.
            insertSql.AppendLine(" WHERE 1=1 ");
            //是否显示不为零行
            if (!_isShowZeroInv)
            {
                // A row is kept when either the base or the secondary quantity is non-zero, so a
                // row with zero base quantity but leftover secondary quantity still shows.
                insertSql.Append(" AND (a.FBASEQTY !=0 OR a.FSECQTY!=0)");
            }

            #region 单据条件
            //源单据中添加库存组织、货主类型、货主、物料、仓库、物料状态字段过滤
            var commonCondition = this.BuildCommonFilter(filter, "a.FSTOCKORGID", "c.FNUMBER", "b.FNUMBER", "d.FNUMBER", "c.FFORBIDSTATUS");
            // An empty filter adds nothing, so all rows that passed the joins and the zero-row
            // check are inserted.
            if (!string.IsNullOrEmpty(commonCondition))
            {
                // commonCondition always begins with the organization IN list, so the leading AND
                // attaches it after the zero-row check. Lot bounds compare against d.FNUMBER, so a
                // lot range also drops rows with no lot master, because a null number fails both
                // comparisons.
                insertSql.AppendFormat(" AND {0}", commonCondition);
            }

            #endregion

            // The whole balance table is written by this single insert; the table named by
            // stockSvrPath is only read here.
            DBUtils.Execute(this.Context, insertSql.ToString());
        }

        /// <summary>
        /// 获取当前页的数据
        /// </summary>
        private DataTable GetPageData(string moreFilter)
        {
            // This empty table is replaced by the query result below.
            DataTable dtData = new DataTable();
            // strSelect picks the page key columns and the orderBy value. strOrderBy stays empty
            // only when neither owner nor organization paging applies.
            string strSelect = "";
            string strOrderBy = "";
            // All four combinations produce the same nine columns in the same order, with
            // constants standing in for keys that are not paged on, so a reader of the result can
            // use the same column names in every case.
            if (isSplitPageByOwner)
            {
                // With both flags set, each distinct organization and owner pair becomes one page
                // row.
                if (IsSplitPageByOrg)
                {
                    // Within an organization, owners sort by type with supplier owners (100) after
                    // other types (0) and customer owners (200) last, then by owner number.
                    strSelect += " FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOWNERNUMBER,FOWNERNAME,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS orderBy ";
                    // Example: within organization 01, owners O1 (other type), S1 (supplier) and
                    // C1 (customer) sort as O1 (0), S1 (100), C1 (200).
                    strOrderBy = "ORDER BY FSTOCKORGNUMBER ASC,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) ASC,FOWNERNUMBER ASC";
                }
                else
                {
                    // Without organization paging the organization columns are filled with fixed
                    // placeholders, so DISTINCT folds all organizations into one page per owner.
                    strSelect += " 0 AS FSTOCKORGID,0 AS FSTOCKORGNUMBER,' ' AS FSTOCKORGNAME,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOWNERNUMBER,FOWNERNAME,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS orderBy ";
                    // Because the organization columns are constants here, the same owner
                    // appearing in two organizations yields a single page row.
                    strOrderBy = "ORDER BY (CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) ASC,FOWNERNUMBER ASC";
                }
            }
            else
            {
                if (IsSplitPageByOrg)
                {
                    // Owner columns become constants, so DISTINCT yields one row per organization.
                    strSelect += " FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME,0 AS FOWNERTYPEID,'' AS  FOWNERTYPENAME,0 AS FOWNERID,'' AS FOWNERNUMBER,'' AS FOWNERNAME,0 orderBy ";
                    // Organization paging alone sorts pages by organization number only.
                    strOrderBy = "ORDER BY FSTOCKORGNUMBER ASC";
                }
                else
                {
                    // With neither kind of paging every row is identical, so the query yields a
                    // single page row and no ORDER BY is needed.
                    strSelect += " 0 AS FSTOCKORGID,0 AS FSTOCKORGNUMBER,' ' AS FSTOCKORGNAME,0 AS FOWNERTYPEID,'' AS  FOWNERTYPENAME,0 AS FOWNERID,'' AS FOWNERNUMBER,'' AS FOWNERNAME,0 orderBy ";
                }
            }
            // sb holds the final SELECT over the same _tmpDataTbl that the two history routes
            // above fill.
            StringBuilder sb = new StringBuilder();

            // Both names are cleared before building the join so that the join helper starts from
            // empty names on each call.
            this.tempAuxTableName = this.tempStockLocTableName = "";

            // The join text is built from the same moreFilter and table, and is placed directly
            // after the T0 alias, ahead of the WHERE clause.
            var joinSql = this.GetJoinFelxSql(moreFilter, this._tmpDataTbl);

            // Placeholder order in the text is join, then WHERE, then ORDER BY, which is why the
            // arguments are passed out of sequence; an empty moreFilter leaves out the WHERE
            // clause entirely.
            sb.AppendFormat(@"SELECT DISTINCT {0} FROM {1} T0{4}{3} {2}", strSelect, _tmpDataTbl, strOrderBy, string.IsNullOrEmpty(moreFilter) ? "" : string.Format(" WHERE {0}", moreFilter), joinSql);
            // Only the first result table is read; each distinct row it holds describes one page.
            dtData = DBUtils.ExecuteDataSet(this.Context, sb.ToString()).Tables[0];
            // Each row supplies FSTOCKORGID, FOWNERTYPEID and FOWNERID. GetCurPageData filters on
            // those same columns through _pagerParm when the matching paging flag is set.
            return dtData;
        }
    }
}
