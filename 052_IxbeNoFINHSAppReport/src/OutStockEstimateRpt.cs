/*
 * Builds an outbound stock cost report for one accounting system, organization, policy and period.
 * It collects out/in stock sequence rows whose source bill has no valid voucher in a matching
 * account book, fills in extra columns, and copies the rows with display names into the report
 * table. BuilderReportSqlAndTempTable drives the flow: it sets precision, creates an indexed
 * session temp table, and inserts rows through BuildTempTable, whose WHERE clause comes from
 * GetFilterSQL. It then fills customer, auxiliary-property, location and remark columns before
 * TransferToRptTempTable joins the lookup tables. GetFilterSQL must run before the later steps,
 * because it refills the shared custParam list and sets billFormList, which the customer update
 * reads.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 出库成本维护
    /// </summary>
    [Description("出库成本维护服务端插件")]
    public class OutStockEstimateRpt : AbstratCostReport
    {
        /// <summary>
        /// Element type compared in UpdateRemarkField: when a remark field has this type, its
        /// values are read from the table with the "_L" suffix and limited to the user's locale.
        /// </summary>
        private const int MultiLocaleTextElementType = 36;

        /// <summary>初始化</summary>
        public override void Initialize()
        {
            // The base setup runs first, so the additions below extend the base report properties
            // instead of being replaced by them.
            base.Initialize();
            // The material id column is shown through the material number column.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            // Each listed value column takes its decimal places from a per-row digits column,
            // which TransferToRptTempTable fills; for example, FPRICE is formatted with the row's
            // FPRICEDIGITS.
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            this.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }

        /// <summary>报表标识</summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are produced only when a custom filter with a nonzero accounting system is
            // present; otherwise null is returned and no titles are shown.
            if (filter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject dyCustFilter = filter.FilterParameter.CustomFilter;
                int year = Convert.ToInt32(dyCustFilter["Year"]);
                int period = Convert.ToInt32(dyCustFilter["Period"]);

                ReportTitles result = new ReportTitles();
                result.AddTitle("FAcctSysName", (dyCustFilter["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
                result.AddTitle("FAcctOrgName", (dyCustFilter["ACCTGORGID"] as DynamicObject)["Name"].ToString());
                result.AddTitle("FACCTPOLICYNAME", (dyCustFilter["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
                // The period title fills the localized format with the filter's year and period
                // numbers.
                result.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FIN), year, period));
                result.AddTitle("FCURRENCYID", (dyCustFilter["CURRENCYID"] as DynamicObject)["Name"].ToString());

                return result;
            }

            return null;
        }

        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Declares the sequence table as a split table; BuildTempTable later reads from the
            // physical name that GetSplitTable resolves for it.
            return new List<Tuple<string, bool?>> { new Tuple<string, bool?>("T_HS_OutInStockSeq", null) };
        }

        /// <summary>
        /// Price decimals: the currency's price precision, or the FPRICEDIGITS parameter when that
        /// is zero or more. They are used for rounding FPRICE and are written to each row.
        /// </summary>
        private int priceDigit = 0;
        /// <summary>
        /// Amount decimals of the filter currency, written to each row as FAMOUNTDIGITS.
        /// </summary>
        private int amountDigit = 0;
        /// <summary>
        /// Bill form ids from the filter, set by GetFilterSQL without the transfer forms. It stays
        /// null until GetFilterSQL runs, and UpdateSpecialField then skips the customer lookup.
        /// </summary>
        private List<string> billFormList;

        /// <summary>创建报表临时表/取取报表数据</summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base build runs before any temp table work.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            //精度
            long currencyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["CURRENCYID_ID"]);
            // Returns the currency's amount decimals and writes its price decimals into priceDigit
            // through the out argument.
            amountDigit = CommonFunction.GetCurrencyDecimal(this.Context, currencyId, out priceDigit);
            int priceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            // A negative parameter keeps the currency's price precision; for example, a value of 4
            // rounds FPRICE to 4 places.
            if (priceDigits >= 0) { this.priceDigit = priceDigits; }

            // All steps run in one session scope, so the session temp table created here stays
            // usable through insert, updates and the final copy. Each step depends on rows written
            // by the one before it.
            using (new SessionScope())
            {
                //构建临时表SQL
                string tempTableTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_OUTSTOCKESTIMATE", CreateTempTable());
                //构建索引语句
                string indexSQL = string.Format(@" create index {0} ON {1} (FBILLID,FBILLFORMID)", CommonFunction.GetTempTableIndexName(tempTableTableName), tempTableTableName);
                // Index on bill id and form, the keys used by the customer merge in
                // UpdateSpecialField.
                DBUtils.CreateSessionTemplateTableIndex(this.Context, indexSQL);
                indexSQL = string.Format(@" create index {0} ON {1} (FMATERIALID)", CommonFunction.GetTempTableIndexName(tempTableTableName), tempTableTableName);
                // Second index, on the material id.
                DBUtils.CreateSessionTemplateTableIndex(this.Context, indexSQL);
                //构建临时表数据
                BuildTempTable(tempTableTableName, filter);
                //处理特殊字段
                UpdateSpecialField(tempTableTableName);
                //处理备注字段
                UpdateRemarkField(tempTableTableName, filter);
                //取报表数据
                TransferToRptTempTable(tableName, tempTableTableName, filter);
            }
        }

        /// <summary>创建临时表</summary>
        private string CreateTempTable()
        {
            //此处需要注意:数量,单价,金额定义成decimal(28,10),跟mssql所采用的字段定义一致,方便排序及取最大最小.
            string tableDefinitionStr = string.Format(@"(
            FSEQENTRYID         INT                 NOT NULL DEFAULT(0),
            FBILLTYPEID         VARCHAR(255)        NOT NULL DEFAULT(' '),
            FBILLFORMID         VARCHAR(255)        NOT NULL DEFAULT(' '),
            FBILLDATE           DATETIME            NULL,
            FBILLID             INT                 NOT NULL DEFAULT(0),
            FBILLNO             NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FBILLENTRYID        INT                 NOT NULL DEFAULT(0),
            FBILLSEQ            INT                 NOT NULL DEFAULT(0),
            FMATERIALID         INT                 NOT NULL DEFAULT(0),
            FMATERIALNUMBER     NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FMATERTYPEID        INT                 NOT NULL DEFAULT(0),
            FSTOCKID            INT                 NOT NULL DEFAULT(0),
            FSTOCKLOCID         INT                 NOT NULL DEFAULT(0),
            FSTOCKLOC           NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FSTOCKORGID         INT                 NOT NULL DEFAULT(0),
            FOWNERID            INT                 NOT NULL DEFAULT(0),
            FSTOCKSTATUSID      INT                 NOT NULL DEFAULT(0),
            FLOTID              INT                 NOT NULL DEFAULT(0),
            FBOMID              INT                 NOT NULL DEFAULT(0),
            FMTONO              NVARCHAR(255)       NOT NULL DEFAULT(' '),   
            FAUXPROPID          INT                 NOT NULL DEFAULT(0),
            FAUXPROP            NVARCHAR(255)       NOT NULL DEFAULT(' '),
            FUNITID             INT                 NOT NULL DEFAULT(0),
            FQTY                DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FAMOUNT             DECIMAL(28,10)      NOT NULL DEFAULT(0),
            FCUSTOMERID         INT                 NOT NULL DEFAULT(0),
            FDEPARTID           INT                 NOT NULL DEFAULT(0),
            FCOSTSOURCE         VARCHAR(5)          NOT NULL DEFAULT('0'),
            FREMARK             NVARCHAR(510)       NOT NULL DEFAULT(' '),
            constraint PK_HS_OUTSTOCKESTIMATE primary key (FSEQENTRYID))");
            // Quantity and amount are DECIMAL(28,10). FSEQENTRYID is the primary key, so each
            // sequence entry appears once. The insert leaves FCUSTOMERID, FAUXPROP, FSTOCKLOC and
            // FREMARK at their defaults; later steps fill them.
            return tableDefinitionStr;
        }

        /// <summary>构建临时表数据</summary>
        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            //您组织核算体系中暂无核算组织信息，不能使用本功能！
            if (filter == null || filter.FilterParameter.CustomFilter == null
               || Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) == 0) { return; }

            // Reached only with a nonzero accounting system; otherwise the method returns early
            // and the temp table stays empty, so the report has no rows.
            StringBuilder strSql = new StringBuilder();

            // The insert column list and the select list below must stay in the same order,
            // because the columns are matched by position.
            strSql.AppendFormat(" insert /*+append*/  into {0}  ", tempTableName);
            strSql.AppendFormat(" (FSEQENTRYID,FBILLTYPEID,FBILLFORMID,FBILLDATE,FBILLID,FBILLNO,FBILLENTRYID,FBILLSEQ,FMATERIALID,FMATERIALNUMBER,FMATERTYPEID,FSTOCKID,FSTOCKLOCID,FSTOCKORGID, ");
            strSql.AppendFormat("  FOWNERID,FSTOCKSTATUSID,FLOTID,FBOMID,FMTONO,FAUXPROPID,FUNITID,FQTY,FAMOUNT,FDEPARTID,FCOSTSOURCE) ");
            // FBILLFROMID is stored as FBILLFORMID, FACCTGAMOUNT as FAMOUNT, FACCTGPRICESOURCE as
            // FCOSTSOURCE, and the base unit as FUNITID.
            strSql.AppendFormat(" select SEQ.FENTRYID,SEQ.FBILLTYPEID,SEQ.FBILLFROMID,SEQ.FBILLDATE,SEQ.FBILLID,SEQ.FBILLNO,SEQ.FBILLENTRYID,seq.FBILLSEQID FBILLSEQ,mat.FMATERIALID,mat.FNUMBER,");
            strSql.AppendFormat(" matb.FCATEGORYID FMATERTYPEID,stockDIME.FSTOCKID,stockDIME.FSTOCKLOCID,stockDIME.FSTOCKORGID,stockDIME.FCARGOOWNERID FOWNERID,stockDIME.FSTOCKSTATUSID, ");
            strSql.AppendFormat(" stockDIME.FLOT,stockDIME.FBOMID,stockDIME.FMTONO,stockDIME.FAUXPROPID FAUXPROPID,seq.FBASEUNITID,SEQ.FQTY,SEQ.FACCTGAMOUNT,SEQ.FDEPTID,SEQ.FACCTGPRICESOURCE FCOSTSOURCE ");
            // Reads from the physical split table resolved for the sequence table.
            strSql.AppendFormat(" from {0} SEQ ", GetSplitTable("T_HS_OutInStockSeq"));
            // These inner joins drop sequence rows that lack a stock dimension, a material, a
            // material base record or a calculation dimension.
            strSql.AppendFormat(" inner join {0} stockDIME on SEQ.FDIMEENTRYID = stockDime.FENTRYID ", "T_HS_InivStockDimension");
            strSql.AppendFormat(" inner join {0} mat on stockDIME.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
            strSql.AppendFormat(" inner join {0} matb on stockDIME.FMATERIALID = matb.FMATERIALID ", "T_BD_MATERIALBASE");
            strSql.AppendFormat(" inner join {0} CALD on SEQ.FDIMENSIONID = CALD.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            strSql.AppendFormat(" where 1 = 1 ");
            // GetFilterSQL has to be called here, before the execute below, because it clears and
            // refills custParam with the parameters its SQL references.
            strSql.AppendLine(GetFilterSQL(filter));
            // Excludes rows whose source bill already has a voucher with FINVALID '0'. To count,
            // the voucher's form key and bill id must match the row, and its account book must
            // have the same accounting system, organization and policy as the row's calculation
            // dimension.
            strSql.AppendFormat(" and not exists ( select 1 from {0} ACCTBK ", "T_BD_ACCOUNTBOOK");
            strSql.AppendFormat(" inner join {0} VOU on VOU.FACCOUNTBOOKID = ACCTBK.FBOOKID ", "t_bas_voucher");
            strSql.AppendFormat(" where SEQ.FBILLFROMID = VOU.FSOURCEBILLKEY and SEQ.FBILLID = VOU.FSOURCEBILLID and VOU.FINVALID='0' and CALD.FACCTSYSTEMID = ACCTBK.FACCTSYSTEMID and CALD.FFINORGID = ACCTBK.FACCOUNTORGID and CALD.FACCTPOLICYID = ACCTBK.FACCTPOLICYID ) ");

            // Runs the insert with the parameters collected by GetFilterSQL.
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), custParam);
            // Collects table statistics after the bulk insert, before the merges and joins that
            // read the table.
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTableName);

        }

        /// <summary>处理特殊字段(辅助属性，仓库，客户)</summary>
        protected virtual void UpdateSpecialField(string tempTableName)
        {
            // Fills FAUXPROP with display text for FAUXPROPID through the cached helper.
            FlexParameters flexParam0 = new FlexParameters("", 1); //非辅助属性型辅助属性
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, flexParam0, tempTableName, "FAUXPROPID", "FAUXPROP");

            // Fills FSTOCKLOC with display names for FSTOCKLOCID.
            FlexParameters flexParam1 = new FlexParameters("", 2); //仓位体系
            CommonFunction.GetFlexShowName(this.Context, flexParam1, tempTableName, "FSTOCKLOCID", "FSTOCKLOC");

            StringBuilder strCustId = new StringBuilder();
            // The auxiliary-property and location fills above still run when billFormList was
            // never set; only the customer step is skipped.
            if (billFormList == null) { return; }
            // A customer is looked up only for sales returns (return customer) and miscellaneous
            // deliveries. Rows of other forms keep customer 0, which shows as a blank name in the
            // report.
            if (billFormList.Contains("SAL_RETURNSTOCK"))
            {
                strCustId.AppendFormat(" select 'SAL_RETURNSTOCK' FBILLFORMID,FID FBILLID,FRETCUSTID FCUSTOMERID from {0} ", "T_SAL_RETURNSTOCK");
            }
            //杂项出库
            if (billFormList.Contains("STK_MisDelivery"))
            {
                // UNION ALL joins the second select onto the first only when a first select
                // exists.
                if (strCustId.Length > 0)
                {
                    strCustId.AppendFormat(" union all ");
                }

                strCustId.AppendFormat(" select 'STK_MisDelivery' FBILLFORMID,FID FBILLID,FCUSTID FCUSTOMERID from {0} ", "T_STK_MISDELIVERY");
            }
            // No selected form carries a customer, so no merge is run.
            if (strCustId.Length == 0) { return; }


            StringBuilder strUpd = new StringBuilder();
            // The merge matches on form and bill id, so the bill-level customer is written to
            // every entry row of that bill.
            strUpd.AppendFormat(" merge into {0} T0 using ({1}) T ", tempTableName, strCustId.ToString());
            strUpd.AppendFormat(" on (T0.FBILLFORMID=T.FBILLFORMID and T0.FBILLID=T.FBILLID) ");
            strUpd.AppendFormat(" when matched then update set T0.FCUSTOMERID =T.FCUSTOMERID ");
            DBUtils.Execute(this.Context, strUpd.ToString());
        }

        /// <summary>获取过滤条件</summary>
        protected virtual string GetFilterSQL(IRptParams filter)
        {
            // Builds the WHERE fragment for BuildTempTable and the parameter list it needs; the
            // fragment begins with " and" so that it follows "where 1 = 1".
            DynamicObject dyCustFilter = filter.FilterParameter.CustomFilter;
            StringBuilder sbFilter = new StringBuilder();
            // Clearing first stops parameters from an earlier build from piling up as duplicates.
            this.custParam.Clear();
            if (!this.IsStartSplit)
            {
                // InitParamters runs only while IsStartSplit is false.
                InitParamters(filter);
            }
            long acctGSystemID = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]);
            long orgID = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGORGID_Id"]);
            long acctPolicyId = Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTPOLICYID_Id"]);
            int year = Convert.ToInt32(filter.FilterParameter.CustomFilter["Year"]);
            int period = Convert.ToInt32(filter.FilterParameter.CustomFilter["Period"]);
            // Turns system, organization, policy, year and period into one accounting id; only
            // sequence rows with that id are kept.
            long acctid = CommonFunction.GetAcctgID(this.Context, acctGSystemID, orgID, acctPolicyId, year, period);
            this.custParam.Add(new SqlParam("@FACCTGID", KDDbType.Int64, acctid));
            sbFilter.Append(" and SEQ.FACCTGID = @FACCTGID ");

            // 单据类型
            string fBillFormIDs = Convert.ToString(dyCustFilter["BILLFORMID"]);
            // Also stores the list for UpdateSpecialField; the transfer forms removed below are
            // then absent from it.
            this.billFormList = fBillFormIDs.Split(',').ToList();
            if (!string.IsNullOrWhiteSpace(fBillFormIDs))
            {
                // Transfer forms are taken out of the plain IN list and added as OR branches with
                // extra conditions. For example, "SAL_OUTSTOCK,STK_TRANSFEROUT" gives FBILLFROMID
                // in ('SAL_OUTSTOCK') or (FBILLFROMID = 'STK_TRANSFEROUT' with direction GENERAL
                // and settle flag '1'). Transfer-in rows need direction RETURN.
                if (billFormList.Contains("STK_TRANSFERIN") || billFormList.Contains("STK_TRANSFEROUT"))
                {
                    string where1 = "", where2 = "";
                    if (billFormList.Contains("STK_TRANSFERIN"))
                    {
                        billFormList.Remove("STK_TRANSFERIN");
                        where1 = string.Format(" or (SEQ.FBILLFROMID ='{0}' AND SEQ.FTRANSFERDIRECT='RETURN' AND SEQ.FISSETTLE='1')", "STK_TRANSFERIN");
                    }

                    if (billFormList.Contains("STK_TRANSFEROUT"))
                    {
                        billFormList.Remove("STK_TRANSFEROUT");
                        where2 = string.Format(" or (SEQ.FBILLFROMID ='{0}' AND SEQ.FTRANSFERDIRECT='GENERAL' AND SEQ.FISSETTLE='1')", "STK_TRANSFEROUT"); ;
                    }
                    // Single quotes in each id are doubled before the ids are joined into the
                    // literal list. When only transfer forms were chosen, the list is ('') and
                    // only the OR branches match.
                    sbFilter.AppendFormat(" and (SEQ.FBILLFROMID in ('{0}') {1} {2}) ", string.Join("','", billFormList.Select(s => s.Replace("'", "''"))), where1, where2);
                }
                else
                {
                    sbFilter.AppendFormat(" and SEQ.FBILLFROMID in ('{0}') ", string.Join("','", billFormList.Select(s => s.Replace("'", "''"))));
                }
            }
            //单据类型
            if (!ListUtils.IsEmpty(dyCustFilter["BILLTYPEID"] as DynamicObjectCollection))
            {
                // Bill type ids are read from the multi-select collection and quoted the same way
                // as the form ids.
                List<string> billTypeList = (dyCustFilter["BILLTYPEID"] as DynamicObjectCollection).Select(i => Convert.ToString(i["BILLTYPEID_ID"])).ToList();

                sbFilter.AppendFormat(" and SEQ.FBILLTYPEID in ('{0}') ", string.Join("','", billTypeList.Select(s => s.Replace("'", "''"))));
            }

            //物料
            if (Convert.ToInt64(dyCustFilter["MATERIALID_Id"]) != 0)
            {
                // The material range compares material numbers and includes both ends; each end is
                // added only when it is set.
                this.custParam.Add(new SqlParam("@FBEGINMATERIAL", KDDbType.String, (dyCustFilter["MATERIALID"] as DynamicObject)["Number"]));
                sbFilter.AppendLine(@" and  MAT.FNUMBER>=@FBEGINMATERIAL ");
            }

            if (Convert.ToInt64(dyCustFilter["ENDMATERIALID_Id"]) != 0)
            {
                this.custParam.Add(new SqlParam("@FENDMATERIAL", KDDbType.String, (dyCustFilter["ENDMATERIALID"] as DynamicObject)["Number"]));
                sbFilter.AppendLine(@" and  MAT.FNumber<=@FENDMATERIAL ");
            }
            //单据编号
            if (!string.IsNullOrEmpty(Convert.ToString(dyCustFilter["BILLNO"])))
            {
                // The bill number range works the same way, with each bound optional and
                // inclusive.
                this.custParam.Add(new SqlParam("@FBEGINBILLNO", KDDbType.String, dyCustFilter["BILLNO"]));
                sbFilter.AppendLine(@" and SEQ.FBILLNO>=@FBEGINBILLNO ");
            }

            if (!string.IsNullOrEmpty(Convert.ToString(dyCustFilter["ENDBILLNO"])))
            {
                this.custParam.Add(new SqlParam("@FENDBILLNO", KDDbType.String, dyCustFilter["ENDBILLNO"]));
                sbFilter.AppendLine(@" and SEQ.FBILLNO<=@FENDBILLNO ");
            }

            //过滤范围 
            this.custParam.Add(new SqlParam("@FBEGINAMOUNT", KDDbType.Decimal, dyCustFilter["AMOUNT"]));
            sbFilter.AppendLine(@" and SEQ.FACCTGAMOUNT >= @FBEGINAMOUNT ");
            this.custParam.Add(new SqlParam("@FENDAMOUNT", KDDbType.Decimal, dyCustFilter["ENDAMOUNT"]));
            sbFilter.AppendLine(@" and SEQ.FACCTGAMOUNT <= @FENDAMOUNT ");

            return sbFilter.ToString();
        }

        /// <summary>传数据到报表临时表</summary>
        protected virtual void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            // Default order is bill type, bill number, then entry sequence; the grid's sort string
            // replaces it when present.
            string sortString = string.IsNullOrWhiteSpace(filter.FilterParameter.SortString) ? "FBILLTYPEID asc,FBILLNO asc,FBILLSEQ " : filter.FilterParameter.SortString;
            // KSQL_SEQ, formatted with the sort, adds the row-sequence column to the select.
            string kSqlSeq = string.Format(this.KSQL_SEQ, sortString);

            StringBuilder strSql = new StringBuilder();
            // Creates the report table from the wrapped select, so outer filters can use the
            // aliased names.
            strSql.AppendFormat(" select T.*,{0} into {1} from ( ", kSqlSeq, tableName);
            strSql.AppendFormat(" select T0.FSEQENTRYID,T0.FBILLTYPEID,isnull(T1.FNAME,N' ') FBILLTYPE,T0.FBILLFORMID,T0.FBILLID,T0.FBILLNO,T0.FBILLENTRYID,T0.FBILLSEQ,", tableName);
            strSql.AppendFormat(" T0.FBILLDATE,T0.FMATERIALID,T0.FMATERIALNUMBER,isnull(T2.FNAME,N' ') FMATERIALNAME,isnull(T3.FNAME,N' ') FMATERTYPE,isnull(T2.FSPECIFICATION,N' ') FMODEL,", tableName);
            // Price is derived as amount divided by quantity, rounded to priceDigit, and is 0 when
            // quantity is 0. For example, amount 100, quantity 3 and 2 digits give 33.33.
            strSql.AppendFormat(" isnull(T4.FNAME,N' ') FUNIT,T0.FQTY,T0.FAMOUNT,case T0.FQTY when 0 then 0  else Round(T0.FAMOUNT / T0.FQTY, {0}) end FPRICE,isnull(T5.FNAME,N' ') FSTOCK,", priceDigit);
            strSql.AppendFormat(" T0.FSTOCKLOC,isnull(T6.FNUMBER,N' ') FLOTNO,isnull(T7.FNUMBER,N' ') FBOMVERSION,T0.FAUXPROP,T0.FMTONO,isnull(T8.FNAME,N' ') FOWNER,isnull(T9.FNAME,N' ') FSTOCKORG,isnull(T10.FNAME,N' ') FSTOCKSTATUS,", tableName);
            // The digit columns feed the decimal control set in Initialize; quantity digits come
            // from the unit's precision.
            strSql.AppendFormat(" isnull(T11.FNAME,N' ') FCUSTOMER,isnull(T12.FNAME,N' ') FDEPART,isnull(ENUML.FCAPTION,N' ') FCOSTSOURCE,T0.FREMARK,T13.FPRECISION FQTYDIGITS,{0} FPRICEDIGITS,{1} FAMOUNTDIGITS ", priceDigit, amountDigit);
            strSql.AppendFormat(" from {0} T0 ", tempTableName);
            // The name lookups are left joins on the user's locale; a missing translation or
            // record yields a blank name instead of dropping the row.
            strSql.AppendFormat(" left join {0} T1 on T0.FBILLTYPEID = T1.FBILLTYPEID and T1.FLOCALEID = {1} ", "T_BAS_BILLTYPE_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T2 on T0.FMATERIALID = T2.FMATERIALID and T2.FLOCALEID = {1} ", "t_bd_Material_l", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T3 on T0.FMATERTYPEID = T3.FCATEGORYID and T3.FLOCALEID = {1} ", "T_BD_MATERIALCATEGORY_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T4 on T0.FUNITID = T4.FUNITID and T4.FLOCALEID = {1} ", "T_BD_UNIT_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T5 on T0.FSTOCKID = T5.FSTOCKID and T5.FLOCALEID = {1}  ", "t_BD_Stock_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T6 on T0.FLOTID = T6.FLOTID ", "T_BD_LOTMASTER");
            strSql.AppendFormat(" left join {0} T7 on T0.FBOMID = T7.FID ", "t_eng_bom");
            strSql.AppendFormat(" left join {0} T8 on T0.FOWNERID = T8.FORGID and T8.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T9 on T0.FSTOCKORGID = T9.FORGID and T9.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T10 on T0.FSTOCKSTATUSID = T10.FSTOCKSTATUSID and T10.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T11 on T0.FCUSTOMERID = T11.FCUSTID and T11.FLOCALEID = {1} ", "T_BD_CUSTOMER_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} T12 on T0.FDEPARTID = T12.FDEPTID and T12.FLOCALEID = {1} ", "T_BD_DEPARTMENT_L", this.Context.UserLocale.LCID);
            // This inner join drops rows whose unit has no T_BD_UNIT record.
            strSql.AppendFormat(" inner join {0} T13 on T0.FUNITID = T13.FUNITID ", "T_BD_UNIT", this.Context.UserLocale.LCID);
            // This inner join keeps only rows whose cost source value is an item of the given
            // enum; the caption is joined in the user's locale below.
            strSql.AppendFormat(" inner join {0} ENUM on ENUM.FID = '{1}' and ENUM.FVALUE = T0.FCOSTSOURCE ", "T_META_FORMENUMITEM", "45178cbf-94ba-43ab-b2b0-8cc5830e221f");
            strSql.AppendFormat(" left  join {0} ENUML on ENUM.FENUMID = ENUML.FENUMID and ENUML.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", this.Context.UserLocale.LCID);
            strSql.AppendFormat(" ) T ");
            // The grid filter is applied to the outer aliased columns, so it can refer to derived
            // ones such as FPRICE.
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                strSql.AppendFormat(" where {0} ", filter.FilterParameter.FilterString);
            }

            // No parameters are passed, because every value is embedded in the SQL text.
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), null);
        }

        ///更新备注
        private void UpdateRemarkField(string tempTableName, IRptParams filter)
        {
            // When column info exists, remarks are filled only if FREMARK is one of the columns.
            // When the filter or its column info is missing, the method goes on.
            if (filter != null && filter.FilterParameter != null && filter.FilterParameter.CustomFilter != null
               && !ListUtils.IsEmpty(filter.FilterParameter.ColumnInfo))
            {
                ColumnField cf = filter.FilterParameter.ColumnInfo.Where(o => (StringUtils.EqualsIgnoreCase(o.Key, "FREMARK"))).FirstOrDefault();
                if (cf == null) { return; }
            }

            // Only forms present in the temp table are processed, so there is one merge per form.
            string strSql = string.Format(" select distinct FBILLFORMID from {0} ", tempTableName);
            var billFormDy = DBUtils.ExecuteDynamicObject(this.Context, strSql);
            if (!ListUtils.IsEmpty(billFormDy))
            {
                // Placeholders: 0 temp table, 1 entry key, 2 remark column, 3 source table, 4 form
                // id, 5 locale condition. Only non-blank remarks are copied, matched on form and
                // entry id.
                string sqlPattern = " merge into {0} t0 using ( select {1} as FENTRYID,{2} as FREMARK from {3} where isnull({2},N' ')<>N' ' {5}) T on (t0.FBILLFORMID='{4}' and t0.FBILLENTRYID = T.FENTRYID) when matched then update set T0.FREMARK = T.FREMARK ";
                // Maps each form id to the field key of its entry remark; forms not listed keep
                // the blank default.
                var dicForm = new Dictionary<string, string>();
                dicForm.Add("SAL_RETURNSTOCK", "FNote");
                dicForm.Add("PRD_ReturnMtrl", "FEntrtyMemo");
                dicForm.Add("REM_ReturnMtrl", "FEntrtyMemo");
                dicForm.Add("SUB_RETURNMTRL", "FMEMO");
                dicForm.Add("SP_ReturnMtrl", "FEntrtyMemo");

                dicForm.Add("STK_MisDelivery", "FEntryNote");
                dicForm.Add("PRD_PickMtrl", "FEntrtyMemo");
                dicForm.Add("PRD_FeedMtrl", "FEntrtyDescription");
                dicForm.Add("SP_PickMtrl", "FEntrtyMemo");
                dicForm.Add("SUB_PickMtrl", "FEntrtyMemo");
                dicForm.Add("SUB_FEEDMTRL", "FMEMO");

                dicForm.Add("STK_TRANSFERIN", "FEntryNote");
                dicForm.Add("STK_TRANSFEROUT", "FEntryNote");
                dicForm.Add("SAL_OUTSTOCK", "FEntrynote");

                foreach (var item in billFormDy)
                {
                    var fBillFormId = Convert.ToString(item["fbillformid"]);
                    if (dicForm.ContainsKey(fBillFormId))
                    {
                        // Loads the form metadata to resolve the remark field's physical table,
                        // column and entry key.
                        FormMetadata fromMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, fBillFormId, true);
                        Field field = fromMetadata.BusinessInfo.GetField(dicForm[fBillFormId]);
                        // When the form has no such field, it is skipped and its remarks stay
                        // blank.
                        if (field != null)
                        {
                            string tableName = field.TableName;
                            string joinLocale = "";
                            // Multilingual remarks are read from the "_L" table for the user's
                            // locale.
                            if (field.ElementType == MultiLocaleTextElementType)
                            {
                                tableName += "_L";
                                joinLocale = string.Format(" and FLOCALEID = {0} ", this.Context.UserLocale.LCID);
                            }

                            // The entry primary key joins against FBILLENTRYID in the temp table.
                            string entryKey = field.Entity.EntryPkFieldName;
                            strSql = string.Format(sqlPattern, tempTableName, entryKey, field.FieldName, tableName, fBillFormId, joinLocale);
                            DBUtils.Execute(this.Context, strSql);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameters shared between GetFilterSQL, which clears and fills the list, and
        /// BuildTempTable, which runs its insert with them.
        /// </summary>
        protected List<SqlParam> custParam = new List<SqlParam>();
    }
}
