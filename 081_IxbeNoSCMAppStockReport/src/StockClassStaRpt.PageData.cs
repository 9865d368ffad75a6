/*
 * Prunes, pages and totals the report's temporary tables. DeleteNoUseListData first deletes rows
 * of _tmpListDataTb that fail the default, user and data-isolation conditions. GetPageTabSql and
 * FillPageDt then read the distinct organization and owner keys that make up the report pages.
 * GetInsertDataSql converts stock quantities and writes one grouped row per key into
 * _tmpRptClassDataTb, with opening, receipt, issue and closing columns, and can then delete rows
 * with no movement. The split flags and pagerParm are shared by these methods: the flags shape
 * both the page list and the WHERE of the grouped insert, so they must not change between the two
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;

using IxbeNo.BD.Contracts;
using IxbeNo.SCM.App.Core;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存类别表
    /// </summary>
    public partial class StockClassStaRpt : SysReportBaseService
    {

        #region  过滤条件的开关值

        #region 检索框的条件控制

        /// <summary>
        /// 根据订单归属类型组织组织分页
        /// </summary>
        private bool isSplitPageByOwner = false;
        /// <summary>
        /// 根据库存组织分页
        /// </summary>
        private bool isSplitPageByOrg = false;
        #endregion

        #endregion

        /// <summary>
        /// 清除查询集合对象
        /// </summary>
        /// <param name="filter"></param>
        private void DeleteNoUseListData(IRptParams filter)
        {
            //附加权限与默认过滤过滤条件
            string strDataRuleFilter = " ISNULL(FSTOCKORGNUMBER,' ') <> ' ' ";
            // A non-blank user filter is ANDed onto the default condition inside parentheses, so
            // an OR in it stays in its own group. A blank one leaves the default condition alone.
            if (filter.FilterParameter.FilterString.Trim().Length > 0)
            {
                string filterString = filter.FilterParameter.FilterString.Trim();
                strDataRuleFilter = JoinFilterString(strDataRuleFilter, filterString);
            }
            DynamicObject customFilterString = filter.FilterParameter.CustomFilter;
            //附加权限过滤条件注意：过滤条件中使用：FStockOrgNumber，FMaterialNumber，FOwnerIdHead，FFIFOValue，

            StringBuilder strSql = new StringBuilder();
            // sql is reused for the two distinct-id queries and finally for the DELETE. Each
            // assignment replaces the previous text.
            string sql = string.Empty;
            //如果权限过滤条件中包含了辅助属性,则复制辅助属性数据到临时表,用于过滤
            var bdFlexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);
            // The default condition sits at the start of the string, so any FAUXPROPID reference
            // lies past index 0 and IndexOf > 0 finds it. Upper-casing first makes the test match
            // any letter case.
            if (strDataRuleFilter.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
            {
                // Only ids that are present in the list table and above 0 are collected, so the
                // flex table built next covers just the values the filter can meet.
                sql = string.Format("select distinct FAUXPROPID from {0} where FAUXPROPID > 0 ", this._tmpListDataTb);
                var lstAuxPropId = DBUtils.ExecuteDynamicObject(this.Context, sql).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();
                // The created table's name is kept in tempAuxTableName. Its key column is the name
                // passed here, FAUXPROPIDB, which both the join and the rewritten filter use.
                this.tempAuxTableName = bdFlexService.CreateAuxPropData(this.Context, auxPropDatas, lstAuxPropId, "FAUXPROPIDB", 1);
                // A LEFT JOIN keeps list rows that have no auxiliary property. For those rows
                // every FAUXPROPIDB column is NULL, and the filter on those columns decides
                // whether they survive.
                strSql.AppendFormat("  LEFT JOIN {0} ON {1}.FAUXPROPID={0}.FAUXPROPIDB  ", this.tempAuxTableName, this._tmpListDataTb);
            }
            // Stock locations follow the same pattern: detection, distinct positive ids, a flex
            // table keyed FSTOCKLOCIDB, and a LEFT JOIN on FSTOCKLOCID.
            if (strDataRuleFilter.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)
            {
                sql = string.Format("select distinct FSTOCKLOCID from {0} where FSTOCKLOCID > 0  ", this._tmpListDataTb);
                var lstStockLocId = DBUtils.ExecuteDynamicObject(this.Context, sql).Select(p => Convert.ToInt64(p["FSTOCKLOCID"])).ToList();
                //向临时表中插入辅助属性数据
                this.tempStockLocTableName = bdFlexService.CreateAuxPropData(this.Context, stockLocDatas, lstStockLocId, "FSTOCKLOCIDB", 0);
                // This join is appended after the auxiliary one, so both flex tables can stand in
                // the same FROM when the filter names both fields.
                strSql.AppendFormat("  LEFT JOIN {0} ON {1}.FSTOCKLOCID={0}.FSTOCKLOCIDB  ", this.tempStockLocTableName, this._tmpListDataTb);
            }
            //将过滤条件中的字符串改为数据库中字段名
            strDataRuleFilter = strDataRuleFilter.Replace("$$FAUXPROPID", "FAUXPROPIDB").Replace("$$FAuxPropId", "FAUXPROPIDB");
            strDataRuleFilter = strDataRuleFilter.Replace("$$FSTOCKLOCID", "FSTOCKLOCIDB").Replace("$$FStockLocId", "FSTOCKLOCIDB");
            // The report's base data temporary tables are passed on, so the isolation SQL can
            // refer to them.
            List<BaseDataTempTable> baseDataIds = filter.BaseDataTempTable;
            var bdCommonService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(this.Context);
            // The isolation SQL is fetched for rule table T_BAS_RptDataRuleConfig and report key
            // STK_StockClassStaRpt. Its table aliases are rewritten below.
            string strDataLimit = bdCommonService.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_StockClassStaRpt", baseDataIds);
            // Each Replace turns an alias from the isolation SQL into the matching column of
            // _tmpListDataTb. Only that table and the flex joins stand in the FROM of the DELETE's
            // subquery.
            strDataLimit = strDataLimit.Replace("TBS.FStockId", string.Format("{0}.FSTOCKID", _tmpListDataTb));
            strDataLimit = strDataLimit.Replace("TM.FMATERIALID", string.Format("{0}.FMATERIALID", _tmpListDataTb));
            strDataLimit = strDataLimit.Replace("TBSS.FStockStatusId", string.Format("{0}.FSTOCKSTATUSID", _tmpListDataTb));
            strDataLimit = strDataLimit.Replace("TBM.FID", string.Format("{0}.FBOMID", _tmpListDataTb));
            strDataLimit = strDataLimit.Replace("TMT.FCATEGORYID", string.Format("{0}.FCATEGORYID", _tmpListDataTb));
            strDataLimit = strDataLimit.Replace("TUB.FUNITID", string.Format("{0}.FUNITID", _tmpListDataTb));
            strDataLimit = strDataLimit.Replace("TBT.FLOTID", string.Format("{0}.FLOTID", _tmpListDataTb));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strDataLimit))
            {
                // The isolation text is appended as it stands; no AND is inserted here.
                strDataRuleFilter += strDataLimit;
            }

            // strDataRuleFilter starts from the non-empty default and only grows, so this test
            // always passes and the DELETE always runs.
            if (!string.IsNullOrWhiteSpace(strDataRuleFilter))
            {
                // A row is kept when the filtered subquery returns its FGUID and deleted
                // otherwise. Any remaining $$ markers are stripped, so fields fall back to plain
                // column names. Example: with only the default condition, a row whose
                // FSTOCKORGNUMBER is NULL or ' ' is deleted.
                sql = string.Format(@" DELETE FROM {0} WHERE FGUID NOT IN (SELECT FGUID FROM {0} {1} WHERE {2} ) ",
                       this._tmpListDataTb, strSql.ToString(), strDataRuleFilter.Replace("$$", ""));
                DBUtils.Execute(this.Context, sql);
            }

        }

        /// <summary>
        /// Runs the page query from GetPageTabSql, stores the result in pageDt, clears _isBusy and
        /// returns the same table.
        /// </summary>
        private DataTable FillPageDt(IRptParams filter)
        {

            pageDt = DBUtils.ExecuteDataSet(Context, GetPageTabSql()).Tables[0];

            this._isBusy = false;
            return pageDt;
        }

        
        /// <summary>
        /// 拼接条件字符串
        /// </summary>
        /// <param name="filter1"></param>
        /// <param name="filter2"></param>
        /// <returns></returns>
        protected string JoinFilterString(string filter1, string filter2)
        {
            // If either side is empty the other is returned unchanged, so no dangling AND is
            // produced.
            if (StringUtils.IsEmpty(filter1))
            {
                return filter2;
            }
            if (StringUtils.IsEmpty(filter2))
            {
                return filter1;
            }
            // Only filter2 gets parentheses. Example: "A=1" and "B=2 OR C=3" give "A=1 \n AND (B=2
            // OR C=3)".
            return string.Format("{0} \n AND ({1})", filter1, filter2);
        }

        /// <summary>
        /// 拼接根据库存组织、订单归属组织分页取数语句
        /// </summary>
        private string GetPageTabSql()
        {
            // Every branch selects the same eight columns, with literal 0 or ' ' in the keys the
            // split does not use, so the page table always has one shape. With neither flag set,
            // DISTINCT over constant columns gives a single page row, or no row when
            // _tmpListDataTb is empty.
            string sql = string.Empty;
            if (this.isSplitPageByOwner)
            {
                // With both flags set there is one page per distinct organization and owner pair.
                // FORDERBY places owner types other than BD_Supplier and BD_Customer first (0),
                // then suppliers (100), then customers (200), each sorted by owner number within
                // its organization.
                if (this.isSplitPageByOrg)
                {
                    //根据【库存组织】、【订单归属】分组
                    sql = $@" 
                                        SELECT 
                                        DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERID,FOwnerNumber,FOwnerName
                                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                                        FROM {_tmpListDataTb}
                                        ORDER BY FStockOrgNumber,FORDERBY,FOwnerNumber ";
                }
                else
                {
                    //根据【订单归属】身份类型分组
                    sql = $@" 
                                        SELECT 
                                        DISTINCT 0 AS FSTOCKORGID,0 AS FStockOrgNumber,' ' AS FStockOrgName,FOWNERTYPEID,FOWNERID,FOwnerNumber,FOwnerName
                                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                                        FROM {_tmpListDataTb} 
                                        ORDER BY FORDERBY,FOwnerNumber ";
                }
            }
            else if (this.isSplitPageByOrg)
            {
                //根据【库存组织】分组                
                sql = $@" 
                                        SELECT 
                                        DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName,0 AS FOWNERTYPEID,0 AS FOWNERID,0 AS FOwnerNumber,' ' AS FOwnerName
                                        ,0 AS FORDERBY
                                        FROM {_tmpListDataTb} 
                                        ORDER BY FStockOrgNumber,FORDERBY ";
            }
            else
            {
                //什么也没取到
                sql = $@" 
                                        SELECT 
                                        DISTINCT 0 AS FSTOCKORGID,0 AS FStockOrgNumber,' ' AS FStockOrgName,0 AS FOWNERTYPEID,0 AS FOWNERID,0 AS FOwnerNumber,' ' AS FOwnerName
                                        ,0 AS FORDERBY
                                        FROM {_tmpListDataTb}
                                        ORDER BY FORDERBY ";
            }

            return sql;
        }

        /// <summary>
        /// 生成获取汇总数据的SQL
        /// </summary>
        /// <param name="strGroupby">汇总的字段</param>
        protected void GetInsertDataSql(string strGroupby)
        {
            // Statements are collected together with their parameters and run in list order.
            List<SqlObject> lstSql = new List<SqlObject>();
            List<SqlParam> parm = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();

            // The unit-conversion update is queued first, because the insert below sums FQTY_qc,
            // which the update fills from FBASEQTY_qc.
            lstSql.Add(new SqlObject(GetUpdateStkQtySql(), parm));

            #region  入库汇总

            #region 按库存库存月初时一共有多少数量。
            #region 区间取数 初始化
            // Each total defaults to the literal 0. With no receipt intervals the receipt columns
            // and the closing expression still parse, e.g. SUM(ISNULL(FBASEQTY_qc,0)) + 0 - (0).
            string strIntervalSumStrRK = "0";
            string strIntervalStockStrRK = "0";
            string strIntervalAuxStrRK = "0";
            if (this._intervalSumStrRK.Count() > 0)  //这里要做个判断，没有factormode=3的单子时，这里不赋值，sql将报错
            {
                // Per-interval expressions are joined with +, so two intervals a and b give a+b as
                // the period receipt total.
                strIntervalSumStrRK = string.Join("+", this._intervalBaseStrRK);
                strIntervalStockStrRK = string.Join("+", this._intervalStockStrRK);
                strIntervalAuxStrRK = string.Join("+", this._intervalAuxStrRK);
            }
            #endregion 区间取数 初始化
            #region 出库
            #region 区间取数 初始化
            string strIntervalSumStrCK = "0";
            string strIntervalStockStrCK = "0";
            string strIntervalAuxStrCK = "0";
            // Issue totals follow the same rule. They are subtracted inside parentheses, so a+b
            // becomes - (a+b) and not - a + b.
            if (this._intervalSumStrCK.Count() > 0)
            {
                strIntervalSumStrCK = string.Join("+", this._intervalBaseStrCK);
                strIntervalStockStrCK = string.Join("+", this._intervalStockStrCK);
                strIntervalAuxStrCK = string.Join("+", this._intervalAuxStrCK);
            }
            #endregion 区间取数 初始化
            #endregion
            #endregion

            #region  取数逻辑
            // When pages are not split by organization and the grouping lacks FSTOCKORGID,
            // FMATERIALID is replaced by FMASTERID in both the select list and GROUP BY. One
            // material used by several organizations then sums into a single row.
            bool isShowInHouseQtyBySum = false; ///按库存应用物料属性汇总取数时，入库取辅助属性主键未赋值
            if (!this.isSplitPageByOrg && strGroupby.IndexOf("FSTOCKORGID") == -1)
            {
                isShowInHouseQtyBySum = true;
            }
            // Closing = opening + receipts - issues for each of the three quantity kinds; opening
            // 10, receipts 5 and issues 3 give 12. Format item {9} lists the grouping columns of
            // the insert and {11} the matching select expressions. strGroupby must therefore end
            // with a comma, because FBASEUNITPRE follows it directly. The insert side keeps names
            // such as FAUXPROPIDR, while the select side reads FAUXPROPID and FSTOCKLOCID.
            sb.AppendFormat(@"
            INSERT /*+ APPEND */ INTO {0} ( 
                                          FGUID ,   --行唯一标识
                                          {9}
                                         FBASEUNITPRE, 
                                         FSTOCKUNITPRE, 
                                         FSECUNITPRE, 
                                         FBASEQTY_qc,
                                         FQTY_qc,
                                         FSECQTY_qc,
                                          {2}
                                          FBASEQTY_rk  ,						--基本数量
                                          FQTY_rk  ,							--库存数量
                                          FSECQTY_rk  ,						--辅助单位数量
                                          {3}
                                          FBASEQTY_ck ,						--基本数量
                                          FQTY_ck  ,							--库存数量
                                          FSECQTY_ck , 						--辅助单位数量
                                          FBASEQTY_jc ,						--基本数量
                                          FQTY_jc  ,							--库存数量
                                          FSECQTY_jc 						--辅助单位数量

                                 ) 
                                 SELECT   NEWID() ,
                                          {11}
                                         FBASEUNITPRE, 
                                         FSTOCKUNITPRE, 
                                         FSECUNITPRE,  
                                         SUM(ISNULL(FBASEQTY_qc,0)) AS FBASEQTY_qc,
                                         SUM(ISNULL(FQTY_qc,0)) AS FQTY_qc,
                                         SUM(ISNULL(FSECQTY_qc,0)) AS FSECQTY_qc,
                                          {4}
                                          {5}
                                          {6}
                                          {7}
                                          {8}
                                          FROM {1} T0 {10} 
                                         ",
                  this._tmpRptClassDataTb,                                 
                  this._tmpListDataTb,    
                  this._intervalSelColStrRK.Count() > 0 ? string.Join(",", this._intervalSelColStrRK) + "," : "",
                  this._intervalSelColStrCK.Count() > 0 ? string.Join(",", this._intervalSelColStrCK) + "," : "",
                  this._intervalSumStrRK.Count() > 0 ? string.Join(",", this._intervalSumStrRK) + "," : "",
                  strIntervalSumStrRK + "AS FBASEQTY_rk ," + strIntervalStockStrRK + "AS FQTY_rk ," + strIntervalAuxStrRK + "AS FSECQTY_rk ,",
                  this._intervalSumStrCK.Count() > 0 ? string.Join(",", this._intervalSumStrCK) + "," : "",
                  strIntervalSumStrCK + "AS FBASEQTY_ck ," + strIntervalStockStrCK + "AS FQTY_ck ," + strIntervalAuxStrCK + "AS FSECQTY_ck ,",
                  "SUM(ISNULL(FBASEQTY_qc,0)) + " + strIntervalSumStrRK + " - (" + strIntervalSumStrCK + ")AS FBASEQTY_jc ," +
                  "SUM(ISNULL(FQTY_qc,0)) + " + strIntervalStockStrRK + " - (" + strIntervalStockStrCK + ")AS FQTY_jc ," +
                  "SUM(ISNULL(FSECQTY_qc,0)) + " + strIntervalAuxStrRK + " - (" + strIntervalAuxStrCK + ")AS FSECQTY_jc ",//计算期末数
                  strGroupby, "", (isShowInHouseQtyBySum? strGroupby.Replace("FMATERIALID", "FMASTERID"): strGroupby).Replace("FAUXPROPIDR", "FAUXPROPID").Replace("FSTOCKLOCIDR", "FSTOCKLOCID")).AppendLine();
           

            #region 拼接查询条件
            //拼接查询条件
            string strWhere = "";
            List<SqlParam> whereParm = new List<SqlParam>();
            // Page limits come from pagerParm. The organization id is written into the text as a
            // literal, while the owner type goes in as the @FOWNERTYPEID parameter.
            if (this.isSplitPageByOrg) //库存组织
            {
                strWhere = string.Format($" AND T0.FSTOCKORGID={this.pagerParm.StockOrgId.ToString()}  ");
            }
            if (this.isSplitPageByOwner) //订单归属组织
            {
                strWhere += string.Format(" AND T0.FOWNERTYPEID=@FOWNERTYPEID AND T0.FOWNERID={0} ", this.pagerParm.OwnerId.ToString());
                whereParm.Add(new SqlParam("@FOWNERTYPEID", KDDbType.String, this.pagerParm.OwnerType));

            }
            // strWhere begins with " AND ", and Substring(4) drops the leading " AND". For
            // example, " AND T0.FSTOCKORGID=5 " becomes " T0.FSTOCKORGID=5 ".
            if (!string.IsNullOrWhiteSpace(strWhere))
            {
                sb.AppendFormat(" WHERE {0} ", strWhere.Substring(4, strWhere.Length - 4));
            }
            #endregion            
            // GROUP BY gets the same FMATERIALID to FMASTERID swap as the select list.
            // GetFlexGroupString then replaces the R-suffixed flex names with the real columns.
            string strFlexGroup = isShowInHouseQtyBySum? strGroupby.Replace("FMATERIALID", "FMASTERID"): strGroupby;
            strFlexGroup = GetFlexGroupString(strFlexGroup);
            sb.AppendFormat(" GROUP BY {0}  ", strFlexGroup);
            // The unit precision columns are selected without aggregation, so they join the
            // grouping. This relies on strFlexGroup ending with a comma.
            sb.AppendLine("FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE");
            #endregion 取数逻辑

            // whereParm holds @FOWNERTYPEID only when pages are split by owner.
            lstSql.Add(new SqlObject(sb.ToString(), whereParm));

            // The conversion update runs before the insert because it is first in lstSql.
            if (lstSql.Count > 0)
            {
                foreach (var item in lstSql)
                {
                    DBUtils.Execute(Context, item.Sql, item.Param);
                }
            }
            // The list is emptied so it can carry the optional delete as a second round.
            lstSql.Clear();
            #endregion 
            // With isNoHappenNoShow set, rows with nothing in any interval column are removed
            // after the insert.
            if (this.isNoHappenNoShow)
            {
                DeleteNoQtyData(lstSql);
            }

            if (lstSql.Count > 0)
            {
                foreach (var item in lstSql)
                {
                    DBUtils.Execute(Context, item.Sql, item.Param);
                }
            }
        }

        /// <summary>
        /// Takes FAUXPROPIDR and FSTOCKLOCIDR out of a grouping list and appends the plain column
        /// names. Example: "FMATERIALID,FAUXPROPIDR,FLOT," becomes "FMATERIALID,FLOT," and then
        /// "FMATERIALID,FLOT,FAUXPROPID,".
        /// </summary>
        private string GetFlexGroupString(string strGroupby)
        {
            string strFlexGroup = strGroupby;
            bool bHaveAuxPropId = false;
            bool bHaveStockLocId = false;
            // The comma-after form is tried first, then the comma-before form, then the bare name,
            // so the name and one separating comma are removed together.
            if (strFlexGroup.Contains("FAUXPROPIDR,"))
            {
                bHaveAuxPropId = true;
                strFlexGroup = strFlexGroup.Replace("FAUXPROPIDR,", "");
            }
            else if (strFlexGroup.Contains(",FAUXPROPIDR"))
            {
                bHaveAuxPropId = true;
                strFlexGroup = strFlexGroup.Replace(",FAUXPROPIDR", "");
            }
            else if (strFlexGroup.Contains("FAUXPROPIDR"))
            {
                bHaveAuxPropId = true;
                strFlexGroup = strFlexGroup.Replace("FAUXPROPIDR", "");
            }
            // The plain name is appended with a trailing comma, keeping the list comma-terminated
            // for the unit columns added after it.
            if (bHaveAuxPropId && !strFlexGroup.Contains("FAUXPROPID"))
            {
                strFlexGroup += "FAUXPROPID,";
            }

            if (strFlexGroup.Contains("FSTOCKLOCIDR,"))
            {
                bHaveStockLocId = true;
                strFlexGroup = strFlexGroup.Replace("FSTOCKLOCIDR,", "");
            }
            else if (strFlexGroup.Contains(",FSTOCKLOCIDR"))
            {
                bHaveStockLocId = true;
                strFlexGroup = strFlexGroup.Replace(",FSTOCKLOCIDR", "");
            }
            else if (strFlexGroup.Contains("FSTOCKLOCIDR"))
            {
                bHaveStockLocId = true;
                strFlexGroup = strFlexGroup.Replace("FSTOCKLOCIDR", "");
            }
            if (bHaveStockLocId && !strFlexGroup.Contains("FSTOCKLOCID"))
            {
                strFlexGroup += "FSTOCKLOCID,";
            }
            return strFlexGroup;
        }

        /// <summary>
        /// 删除无发生数据的行
        /// 入库：无期初、无期初
        /// 发出：无期初、无期初
        /// </summary>
        private void DeleteNoQtyData(List<SqlObject> lstSql)
        {
            // Builds one conjunction over the BaseKey column of every receipt interval and every
            // issue interval.
            string filter = string.Empty;
            foreach (var cl in this._intervalInfoListRK)
            {
                filter = GetJoinSqlStr(filter, cl.BaseKey);
            }
            foreach (var cl in this._intervalInfoListCK)
            {
                filter = GetJoinSqlStr(filter, cl.BaseKey);
            }

            // With no intervals the filter stays empty and no DELETE is queued.
            if (!String.IsNullOrEmpty(filter))
            {
                // A row is deleted only when every interval base column is zero or NULL. Opening
                // quantities are not tested, so a row that has stock but no movement is removed as
                // well. Example with keys A and C: ISNULL(A,0)=0 AND ISNULL(C,0)=0.
                string strSql = string.Format(" DELETE FROM {0} WHERE {1} ", this._tmpRptClassDataTb, filter);
                lstSql.Add(new SqlObject(strSql, new List<SqlParam>()));
            }

        }

        private string GetJoinSqlStr(string sFilter, string sKey)
        {
            // Example: after keys A and B the result is " ISNULL(A,0)=0 AND  ISNULL(B,0)=0 ".
            string strFilter = string.Format(" ISNULL({0},0)=0 ", sKey);

            if (string.IsNullOrEmpty(sFilter))
            {
                sFilter = strFilter;
            }
            else
            {
                sFilter = sFilter + "AND " + strFilter;
            }
            return sFilter;
        }

        /// <summary>
        /// Queues, without running it, a MERGE that writes a readable stock-location text into
        /// FSTOCKLOC of _tmpRptClassDataTb. Nothing is queued when the grouping has no FSTOCKLOC
        /// column.
        /// </summary>
        private void UpdateStockLocData(string strGroupby, List<SqlObject> lstSql)
        {
            if (!strGroupby.Contains("FSTOCKLOC"))
            {
                return;
            }
            // isOralce is true only for MS_SQL_Server. That branch uses AS aliases, +
            // concatenation and CONVERT; the other branch uses || and CAST to NVARCHAR2.
            bool isOralce = this.Context.DatabaseType == DatabaseType.MS_SQL_Server;
            int lcId = this.Context.UserLocale.LCID;
            StringBuilder strSql = new StringBuilder();
            // GetFlexValues is asked for kind 0. Each key is used below as a column of
            // T_BAS_FLEXVALUESDETAIL and as an alias suffix, and each value as the label written
            // before the colon.
            Dictionary<string, string> stockLocValues = GetFlexValues(Context, 0);

            StringBuilder strJoin = new StringBuilder();
            List<string> strFlexFields = new List<string>();
            // One LEFT JOIN per key picks the name in the user's locale. A key with no name adds
            // an empty piece and does not remove the row. Example: labels L1 and L2 with names A
            // and B give "L1:A;L2:B;".
            foreach (var key in stockLocValues.Keys)
            {
                if (isOralce)
                {
                    strJoin.AppendLine().AppendFormat(@"
                                                                LEFT JOIN T_BAS_FLEXVALUESENTRY_L AS V{0} 
                                                                ON FVD.{0}=V{0}.FENTRYID AND V{0}.FLOCALEID = {1}", key, lcId);
                    strFlexFields.Add(string.Format(" (CASE WHEN V{1}.FNAME IS NOT NULL THEN '{0}:' + CONVERT(NVARCHAR(100), V{1}.FNAME) + ';' ELSE '' END) ", stockLocValues[key], key));
                }
                else
                {
                    strJoin.AppendLine().AppendFormat(@"
                                                                LEFT JOIN T_BAS_FLEXVALUESENTRY_L V{0} 
                                                                ON FVD.{0}=V{0}.FENTRYID AND V{0}.FLOCALEID = {1}", key, lcId);
                    strFlexFields.Add(string.Format(" (CASE WHEN V{1}.FNAME IS NOT NULL THEN '{0}:'|| CAST(V{1}.FNAME AS NVARCHAR2(100)) || ';' ELSE N'' END) ", stockLocValues[key], key));
                }
            }
            // With no flex fields there is nothing to concatenate, so no MERGE is queued.
            if (strFlexFields.Count == 0)
            {
                return;
            }
            // The MERGE matches on FGUID, which GetInsertDataSql sets by NEWID for each row, so
            // every row receives its own text.
            if (isOralce)
            {
                strSql.AppendFormat(@"/*dialect*/
                        MERGE INTO {0} IT USING (
                                    SELECT  T1.FGUID ,                                             
                                    CONVERT(NVARCHAR(1500), {1}) AS FSTOCKLOC
                                    FROM  {0} T1                                    
		                           LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON T1.FSTOCKLOCID = FVD.FID  
                                   {2}
                        ) IT2 
                        ON (IT.FGUID = IT2.FGUID)
                        WHEN MATCHED THEN UPDATE 
                        SET IT.FSTOCKLOC = IT2.FSTOCKLOC; ", this._tmpRptClassDataTb, string.Join(" + ", strFlexFields), strJoin.ToString())
                    .AppendLine();
            }
            else
            {
                strSql.AppendFormat(@"/*dialect*/
                        MERGE INTO {0} IT USING (
                                    SELECT  T1.FGUID ,                                             
                                             CAST({1} AS NVARCHAR2(1500)) AS FSTOCKLOC
                                    FROM    {0} T1                                    
		                           LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON T1.FSTOCKLOCID = FVD.FID  
                                   {2}
                        ) IT2 
                        ON (IT.FGUID = IT2.FGUID)
                        WHEN MATCHED THEN UPDATE 
                        SET IT.FSTOCKLOC = IT2.FSTOCKLOC ", this._tmpRptClassDataTb, string.Join(" || ", strFlexFields), strJoin.ToString())
                    .AppendLine();

            }
            // The statement is only added to lstSql; the caller decides when it runs.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
        /// <summary>
        /// Rewrites flex fields in a filter so they read the B-suffixed flex columns through
        /// ISNULL. Example on MS_SQL_Server: "FAUXPROPID__Number = 'X'" becomes
        /// "ISNULL(FAUXPROPIDB__Number,'') = 'X'". On other databases the fallback is ' '.
        /// </summary>
        protected string GetNewFilter(string strMoreFilter)
        {
            bool isOralce = this.Context.DatabaseType == DatabaseType.MS_SQL_Server;
            string strStockLocNullValue = isOralce ? "''" : "' '";
            strMoreFilter = strMoreFilter.Replace("FAUXPROPID", "ISNULL(FAUXPROPIDB");
            strMoreFilter = strMoreFilter.Replace("FSTOCKLOCID", "ISNULL(FSTOCKLOCIDB").Replace("FStockLocId", "ISNULL(FSTOCKLOCIDB");
            strMoreFilter = strMoreFilter.Replace("__Number", "__Number," + strStockLocNullValue + ")");
            strMoreFilter = strMoreFilter.Replace("__Name", "__Name," + strStockLocNullValue + ")");
            return strMoreFilter;
        }
        /// <summary>
        /// Returns one text with an UPDATE per quantity column of _tmpListDataTb: FQty_qc from
        /// FBaseQty_qc, then each interval StockKey from its BaseKey. The stock quantity is base ×
        /// FSTOREURNOM / FSTOREURNUM, rounded to FSTOCKUNITPRE digits. When either factor is 0 the
        /// base quantity is copied. Example: base 10, FSTOREURNOM 1, FSTOREURNUM 12 and precision 2
        /// give 0.83.
        /// </summary>
        protected string GetUpdateStkQtySql()
        {
            StringBuilder sb = new StringBuilder();
            bool isOralce = this.Context.DatabaseType == DatabaseType.MS_SQL_Server;
            if (isOralce)
            {
                sb.AppendLine(string.Format("UPDATE {0} SET  ", this._tmpListDataTb));
                sb.AppendFormat(@" {0} = 
                                    ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN {1} ELSE TO_DECIMAL(TO_DECIMAL({1}*FSTOREURNOM, 23,10)/FSTOREURNUM, 23,10) END, FSTOCKUNITPRE);"
                                    , "FQty_qc", "FBaseQty_qc").AppendLine();

                foreach (var cl in this._intervalInfoListRK)
                {
                    sb.AppendLine(string.Format("UPDATE {0} SET  ", this._tmpListDataTb));
                    sb.AppendFormat(@" {0} = 
                                    ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN {1} ELSE TO_DECIMAL(TO_DECIMAL({1}*FSTOREURNOM, 23,10)/FSTOREURNUM, 23,10)END, FSTOCKUNITPRE);"
                                   , cl.StockKey, cl.BaseKey).AppendLine();
                }
                foreach (var cl in this._intervalInfoListCK)
                {
                    sb.AppendLine(string.Format("UPDATE {0} SET  ", this._tmpListDataTb));
                    sb.AppendFormat(@" {0} = 
                                    ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN {1} ELSE TO_DECIMAL(TO_DECIMAL({1}*FSTOREURNOM, 23,10)/FSTOREURNUM, 23,10)END, FSTOCKUNITPRE);"
                                   , cl.StockKey, cl.BaseKey);
                }
            }
            else
            {
                sb.AppendLine("/*dialect*/ BEGIN ");
                sb.AppendLine(string.Format("UPDATE {2} SET {0} =  ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN {1} ELSE CAST(CAST({1}*FSTOREURNOM AS NUMBER(23, 10))/FSTOREURNUM AS NUMBER(23,10)) END, FSTOCKUNITPRE) ;", "FQty_qc", "FBaseQty_qc", this._tmpListDataTb)).AppendLine();
                foreach (var cl in this._intervalInfoListRK)
                {
                    sb.AppendLine(string.Format("UPDATE {2} SET {0} =  ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN {1} ELSE CAST(CAST({1}*FSTOREURNOM AS NUMBER(23, 10))/FSTOREURNUM AS NUMBER(23,10)) END, FSTOCKUNITPRE) ;", cl.StockKey, cl.BaseKey, this._tmpListDataTb))
                        .AppendLine();
                }
                foreach (var cl in this._intervalInfoListCK)
                {
                    sb.AppendLine(string.Format("UPDATE {2} SET {0} =  ROUND(CASE WHEN FSTOREURNUM=0 OR FSTOREURNOM=0 THEN {1} ELSE CAST(CAST({1}*FSTOREURNOM AS NUMBER(23, 10))/FSTOREURNUM AS NUMBER(23,10)) END, FSTOCKUNITPRE) ;", cl.StockKey, cl.BaseKey, this._tmpListDataTb));
                }
                sb.AppendLine(" END; ");
            }
            return sb.ToString();
        }
    }


}
