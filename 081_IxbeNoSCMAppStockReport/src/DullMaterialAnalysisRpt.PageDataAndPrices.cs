/*
 * Builds the SQL and in-memory steps behind a dull-material stock report. Filter fragments and
 * precision settings are prepared, and FillPageDt reads from the inventory temp table the distinct
 * organisation, or organisation plus owner, rows that define report pages. MergeNewInOutPrice
 * refreshes report prices: it derives a join and column list from the user's columns, has
 * CreateNewpTbl and GetNewInOutPriceSql fill a new temp table with the latest non-zero document
 * price per material, organisation and chosen dimension, sets currency digits there, then merges
 * prices into _tmpRptTable. GetThisRptPageData then fills aux-property and stock-location display
 * text through RptCommon, reusing the cache dictionaries kept in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Transactions;

using Kingdee.BOS;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class DullMaterialAnalysisRpt : SysReportBaseService
    {
        #region 变量


        //临时表名
        private string _tmpInvTable;       //进销存临时表
        //过滤条件
        private string _stkOrgIdCollect;    //库存组织
        /// <summary>
        /// Report-row temp table; MergeNewInOutPrice reads it for the zero-price check and as merge
        /// target, and GetNewInOutPriceSql uses it to limit prices to materials and organisations
        /// it holds, so it must exist and be filled before either runs.
        /// </summary>
        private string _tmpRptTable;
        /// <summary>
        /// Replaced with a fresh temporary table name on every CreateNewpTbl call.
        /// </summary>
        private string _tmpNewpTable;
        /// <summary>
        /// The four range bounds are compared as text in GetPreFilter, so a bound of '10' lets '9'
        /// through as greater.
        /// </summary>
        private string _materialFrom;       //物料编码开始
        private string _materialTo;         //物料编码截至
        private string _stockFrom;        //仓库开始
        private string _stockTo;          //仓库截至

        private bool historyStockQuery;
        /// <summary>
        /// Placed directly after WHERE in FillPageDt and followed by the dull and date fragments,
        /// so it must be a complete condition and those fragments must each begin with AND when not
        /// empty.
        /// </summary>
        private string _filterStr;
        /// <summary>
        /// 是否取辅助属性
        /// </summary>
        private bool isAuxPropId;
        /// <summary>
        /// 是否取库位
        /// </summary>
        private bool isFlexStockLocId;        
        /// <summary>
        /// Lookup cache passed by ref with auxPropDatas to RptCommon.GetAuxPropExtValues, so values
        /// resolved for one row are kept across rows and pages.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, string>> auxPropValues;
        /// <summary>
        /// View service handed to both RptCommon lookups in GetThisRptPageData.
        /// </summary>
        private IViewService iserver;
        /// <summary>
        /// Metadata handed to the aux property lookup; it must be set whenever isAuxPropId is true.
        /// </summary>
        private FormMetadata flexMetadata;
        /// <summary>
        /// 取仓位的元数据实体
        /// </summary>
        protected FormMetadata flexStockLocMetadata;
        /// <summary>
        /// 按照业务拆分页面
        /// </summary>
        private bool isSplitPageByOwner = false;
        //库存过滤
        private string sqlInDullFilter = string.Empty;
        /// <summary>
        /// Both dull fragments and the date fragment are concatenated in that order after
        /// _filterStr in FillPageDt.
        /// </summary>
        private string sqlOutDullFilter = string.Empty;
        private string sqlFilterDate = string.Empty;

        /// <summary>
        /// 辅助属性取值集合
        /// </summary>
        private Dictionary<long, DynamicObject> auxPropDatas;
        /// <summary>
        /// 仓位数据集合
        /// </summary>
        protected Dictionary<long, DynamicObject> stockLocDatas;


        /// <summary>
        /// Display-text cache passed by ref with stockLocDatas to RptCommon.GetStockLocExtValues.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;
       

        #endregion

        /// <summary>
        /// 过滤器设定预置条件
        /// </summary>
        /// <returns></returns>
        private string GetPreFilter(string orgIdField, string matNumberField, string stockNumberField)
        {
            // Each condition is appended only when both the bound and the field name are
            // non-blank, and each starts with AND so the result can follow an existing condition;
            // with nothing set it returns an empty string.
            StringBuilder sbPreFilter = new StringBuilder();
            //库存组织
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect) && !string.IsNullOrWhiteSpace(orgIdField))
            {
                // The organisation id list is inserted as is inside IN (...), so it must already
                // be a comma-separated list of numbers such as 1,2,3.
                sbPreFilter.AppendFormat(" AND  {0} IN ({1}) ", orgIdField, _stkOrgIdCollect);
            }
            //物料
            if (!string.IsNullOrWhiteSpace(_materialFrom) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                // Single quotes are doubled so a value like A'B becomes the literal 'A''B' and
                // stays inside the string.
                sbPreFilter.AppendFormat(" AND  {0} >= '{1}' ", matNumberField, this._materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_materialTo) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                sbPreFilter.AppendFormat(" AND  {0} <= '{1}' ", matNumberField, this._materialTo.Replace("'", "''"));
            }
            //仓库
            if (!string.IsNullOrWhiteSpace(_stockFrom) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                sbPreFilter.AppendFormat(" AND  {0} >= '{1}' ", stockNumberField, this._stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockTo) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                sbPreFilter.AppendFormat(" AND  {0} <= '{1}' ", stockNumberField, this._stockTo.Replace("'", "''"));
            }
            return sbPreFilter.ToString();
        }

        /// <summary>
        /// 获取查询历史库存的参数应该
        /// </summary>
        /// <param name="dateFieldTableAs"></param>
        /// <param name="dateField"></param>
        /// <returns></returns>
        private string GetMaxDateFilter(string dateFieldTableAs, string dateField)
        {
            // Returns an empty string for a current-stock query, so callers can always append the
            // result.
            string sqlMaxDateFilter = string.Empty;

            if (this.historyStockQuery)
            {
                // For ("T0", "FDATE") this yields " AND  T0.FDATE <= @MaxDate "; whoever runs the
                // SQL must supply the @MaxDate parameter.
                sqlMaxDateFilter = string.Format(" AND  {0}.{1} <= @MaxDate ", dateFieldTableAs, dateField);
            }
            return sqlMaxDateFilter;
        }
        /// <summary>
        /// 查出Rpt单据体数据
        /// </summary>
        /// <param name="strFlexSql"></param>
        /// <returns></returns>
        private DataTable FillPageDt(string strFlexSql)
        {
            string strSql = string.Empty;

            //按照拆分页面 业务类型来
            if (isSplitPageByOwner)
            {
                // Owner mode returns one row per organisation and owner; FORDERBY orders owner
                // types other than the two named first (0), then BD_Supplier (100), then
                // BD_Customer (200), each by owner number. The FQTY test drops rows with zero or
                // NULL quantity.
                strSql = string.Format(@" 
                                        SELECT 
                                        DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERID,FOwnerNumber,FOwnerName
                                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                                        FROM {0} TV {1}
                                        WHERE  {2} {3} {4} {5} AND (TV.FQTY>0 OR TV.FQTY<0 )
                                        ORDER BY FSTOCKORGID,FORDERBY,FOwnerNumber ", _tmpInvTable,strFlexSql, _filterStr,this.sqlInDullFilter,this.sqlOutDullFilter, this.sqlFilterDate);
            }
            //按照业务组织分页
            else
            {
                // Organisation mode returns one row per stock organisation; FORDERBY is the
                // constant 0 so both modes expose that column.
                strSql = string.Format(@" 
                                        SELECT 
                                        DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName
                                        ,0 AS FORDERBY
                                        FROM {0} TV {1}
                                        WHERE  {2} {3} {4} {5} AND (TV.FQTY>0 OR TV.FQTY<0) 
                                        ORDER BY FSTOCKORGID,FORDERBY ", _tmpInvTable, strFlexSql, _filterStr, this.sqlInDullFilter, this.sqlOutDullFilter, this.sqlFilterDate);
            }
            // Only the first result table is returned; an empty table means no page has non-zero
            // stock.
            return DBUtils.ExecuteDataSet(this.Context, strSql).Tables[0];
        }

        /// <summary>
        /// 获取日期类型的编码
        /// </summary>
        private string GetBaseDateNumber(DynamicObject obj)
        {
            // A missing object and an object without a Number both give an empty string, so
            // callers get no null.
            if (obj == null)
            {
                return "";
            }
            if (obj["Number"] != null)
            {
                return obj["Number"].ToString();
            }

            return "";
        }

        /// <summary>
        /// 设置需要控制小数点的字段
        /// </summary>
        private void SetDecimalControlField()
        {
            // The list is replaced on each call, so earlier entries do not pile up. Each entry
            // names a value column and the column holding its digit count; the three price columns
            // share FPriceDecimal, which MergeNewInOutPrice fills from currency digits.
            base.ReportProperty.DecimalControlFieldList = new List<DecimalControlField>();
            //控制小数位数的字段和依凭的字段
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FBaseQty",
                DecimalControlFieldName = "FBASEPRECISION"
            });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FQTY",
                DecimalControlFieldName = "FPRECISION"
            });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FSecQty",
                DecimalControlFieldName = "FSECPRECISION"
            });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FBasePrice",
                DecimalControlFieldName = "FPriceDecimal"
            });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FPrice",
                DecimalControlFieldName = "FPriceDecimal"
            });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FSecPrice",
                DecimalControlFieldName = "FPriceDecimal"
            });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FAmount",
                DecimalControlFieldName = "FAmountDecimal"
            });
        }

        /// <summary>
        /// 创建新价格临时表
        /// </summary>
        protected void CreateNewpTbl()
        {
            // A new temp name each call means a second MergeNewInOutPrice run writes to a new
            // table rather than adding to the earlier one.
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            _tmpNewpTable = dbService.CreateTemporaryTableName(this.Context);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(string.Format("CREATE TABLE {0} ( ", this._tmpNewpTable));
            strSql.AppendLine("     FGUID VARCHAR(36) NULL, ");
            strSql.AppendLine("     FIOPRICE DECIMAL(23,10) NULL DEFAULT(0), ");
            // Holds the business date as formatted text; with the fixed-width yyyy-MM-dd HH:mm:ss
            // layout, text order equals time order, which the MAX over dates in
            // GetNewInOutPriceSql relies on.
            strSql.AppendLine("     FDATE VARCHAR(36) NULL, ");
            strSql.AppendLine("     FMATERIALID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FLOT INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FOWNERTYPEID VARCHAR(36) NULL DEFAULT(' '), ");
            strSql.AppendLine("     FOWNERID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FKEEPERTYPEID VARCHAR(36) NULL DEFAULT(' '), ");
            strSql.AppendLine("     FKEEPERID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FSTOCKORGID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FSTOCKSTATUSID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FAUXPROPID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FSTOCKID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FSTOCKLOCID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FBOMID INT NULL DEFAULT(0), ");
            strSql.AppendLine("     FPRODUCEDATE VARCHAR(36) NULL, ");
            strSql.AppendLine("     FEXPIRYDATE VARCHAR(36) NULL, ");
            // The digit columns default to 0 but GetNewInOutPriceSql inserts 2 for both, and the
            // currency merge may overwrite them.
            strSql.AppendLine("     FPRICEDIGITS INT NULL DEFAULT(0),");
            strSql.AppendLine("     FAMOUNTDIGITS INT NULL DEFAULT(0)");
            strSql.AppendLine(" ) ");
            // Suppress runs the CREATE TABLE outside any ambient transaction, so its creation is
            // not tied to the caller's commit or rollback.
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(this.Context, strSql.ToString());
                scope.Complete();
            }
        }

        private void MergeNewInOutPrice(IRptParams filter, DateTime minDate, bool onlyUpZeroPrice, bool needInPrice, bool needOutPrice)
        {
            // In zero-only mode the whole refresh, including the temp table, is skipped when no
            // report row has a zero base price; the scalar defaults to 0 when the query returns no
            // row.
            if (onlyUpZeroPrice)//如果只更新零价格
            {
                //判断是否存在零价格
                var hasZero = DBUtils.ExecuteScalar<int>(this.Context, string.Format("SELECT TOP 1 1 FROM {0} WHERE FBASEPRICE = 0 ",
                    _tmpRptTable), 0);
                if (hasZero <= 0)
                {
                    return;
                }
            }
            //取期初录入，生产入库，采购入库，销售出库数据
            List<SqlObject> lstSql = new List<SqlObject>();

            //查询方案过滤列
            var selectLstStr = " ";
            // selectLstStr collects " TSE.col, " entries and strInWhere the matching TCC/TPC join
            // conditions; both are reused by GetNewInOutPriceSql and, after alias rewriting, by
            // the final merge.
            var strInWhere = "";
            // The leading and trailing commas wrap every name, so a name found by IndexOf is never
            // at position 0 and the > 0 test below means found.
            var columDimensionsStr = ",FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FAUXPROPID,FOWNERTYPEID,FOWNERID,FSTOCKSTATUSID,FKEEPERTYPEID,FKEEPERID,";
            // Each report column adds at most one price dimension; the Contains checks on
            // selectLstStr keep a dimension from being added twice when several columns map to it.
            foreach (ColumnField cf in filter.FilterParameter.ColumnInfo)
            {
                string tmpField = "";
                // Flex sub-columns use their parent key, so every aux property or stock location
                // sub-column collapses onto the one ID dimension.
                if (string.IsNullOrWhiteSpace(cf.FlexParentFieldKey))
                {
                    tmpField = cf.Key.ToUpperInvariant();
                }
                else //辅助属性字段合并
                {
                    tmpField = cf.FlexParentFieldKey.ToUpperInvariant();
                }
                // A stock status name column makes prices differ by status ID.
                if (tmpField.Equals("FSTOCKSTATUSNAME") && !selectLstStr.Contains("FSTOCKSTATUSID"))  //库存状态 名称
                {
                    strInWhere += " AND  TCC.FSTOCKSTATUSID=TPC.FSTOCKSTATUSID ";
                    selectLstStr += string.Format(" TSE.{0}, ", "FSTOCKSTATUSID");
                }
                else if (tmpField.Equals("FSTOCKLOC") || tmpField.Equals("FSTOCKLOCID") || tmpField.Equals("FSTOCKLOCIDR"))
                {
                    // Any of the three stock location keys maps to FSTOCKLOCID; continue skips the
                    // remaining checks.
                    if (!selectLstStr.Contains("FSTOCKLOCID"))  //仓位
                    {
                        strInWhere += string.Format(" AND  TCC.FSTOCKLOCID=TPC.FSTOCKLOCID ");
                        selectLstStr += string.Format(" TSE.{0}, ", "FSTOCKLOCID");
                    }
                    continue;
                }
                else if (tmpField.Equals("FAUXPROP") || tmpField.Equals("FAUXPROPID") || tmpField.Equals("FAUXPROPIDR"))
                {
                    if (!selectLstStr.Contains("FAUXPROPID"))
                    {
                        strInWhere += string.Format(" AND  TCC.FAUXPROPID=TPC.FAUXPROPID ");
                        selectLstStr += string.Format(" TSE.{0}, ", "FAUXPROPID");
                    }
                    continue;
                }
                else if (tmpField.Equals("FSTOCKNAME") && !selectLstStr.Contains("FSTOCKID"))  //仓库 名称
                {
                    // A stock name column makes the stock ID a price dimension.
                    strInWhere += string.Format(" AND  TCC.FSTOCKID=TPC.FSTOCKID ");
                    selectLstStr += string.Format(" TSE.{0}, ", "FSTOCKID");
                }
                else if (tmpField.Equals("FLOTNO") && !selectLstStr.Contains("FLOT")) //批号
                {
                    // A lot number column adds FLOT; onSql later renames the report side to
                    // FLOTID.
                    strInWhere += string.Format(" AND  TCC.FLOT=TPC.FLOT ");
                    selectLstStr += string.Format(" TSE.{0}, ", "FLOT");
                }

                else if (columDimensionsStr.IndexOf(tmpField) > 0
                    && !selectLstStr.Contains(tmpField))
                {
                    // For example, an FBOMID column adds " AND  TCC.FBOMID=TPC.FBOMID " and "
                    // TSE.FBOMID, "; date columns use a null-safe match because NULL = NULL is not
                    // true in SQL.
                    if (tmpField.Equals("FPRODUCEDATE") || tmpField.Equals("FEXPIRYDATE"))
                    {
                        strInWhere += string.Format(" AND  (TCC.{0}=TPC.{0} OR (TCC.{0} IS NULL AND TPC.{0} IS NULL)) ", tmpField);
                    }
                    else
                    {
                        strInWhere += string.Format(" AND  TCC.{0}=TPC.{0} ", tmpField);
                    }
                    selectLstStr += string.Format(" TSE.{0}, ", tmpField);
                }
            }
            // Order matters: the table must exist before the insert is built and indexed, and the
            // insert must run before the digit and price merges that read it.
            CreateNewpTbl();
            GetNewInOutPriceSql(lstSql, filter, minDate, selectLstStr, strInWhere, needInPrice, needOutPrice);
            //Oracle下，创建索引
            this.CreateNewpTableIndex();
            DBUtils.ExecuteBatch(this.Context, lstSql);
            lstSql.Clear();

            // The value returned here is used as a table name in the next statement, joined on
            // FSETTLEORGID and FLOCALCURRENCYID.
            var rateTypeId = IxbeNo.BD.Contracts.ServiceFactory.GetService<BD.Contracts.FIN.IFINServiceForCommon>(this.Context).GetDefaultRateTypeAndCurrDataBySubOrgIds(this.Context
                , _stkOrgIdCollect, 0);
            // Each price row takes the digits of its own stock organisation's currency; rows of
            // an organisation without a currency row keep the default 2.
            string decimalCtrlSql = string.Format(@"MERGE INTO {0} IT 
                    USING (SELECT T1.FSETTLEORGID,T2.FPRICEDIGITS,T2.FAMOUNTDIGITS 
                             FROM {1} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID ) IT2 
                    ON (IT.FSTOCKORGID = IT2.FSETTLEORGID)
                    WHEN MATCHED THEN 
                    UPDATE SET IT.FPRICEDIGITS = IT2.FPRICEDIGITS,IT.FAMOUNTDIGITS=IT2.FAMOUNTDIGITS",
               this._tmpNewpTable, rateTypeId);
            //获取库存组织汇率的币别的小数位信息
            lstSql.Add(new SqlObject(decimalCtrlSql, new List<SqlParam>()));
            //合并新价格
            string onSql = strInWhere.Replace("TCC.", "IT.").Replace("TPC.", "IT2.").Replace("IT.FLOT", "IT.FLOTID");
            // Chooses the type and null-function names for SQL Server or the other database
            // dialect.
            string cvNumber = this.Context.DatabaseType == DatabaseType.SqlServer ? "DECIMAL" : "NUMBER";
            string ndName = this.Context.DatabaseType == DatabaseType.SqlServer ? "ISNULL" : "NVL";
            string basePriceCol = string.Format(" CAST(IT2.FIOPRICE AS {0}(23,10)) ", cvNumber);
            // Price per report unit equals base quantity times base price divided by report
            // quantity; FBaseQty 12, FIOPRICE 5, FQTY 1 gives 60, and FQTY 0 gives 0 instead of a
            // division error.
            string priceCol = string.Format(@"CAST((CASE WHEN IT.FQTY=0 THEN 0 ELSE CAST(IT.FBaseQty * {0}(IT2.FIOPRICE,0) AS {1}(23,10))/IT.FQTY END) AS {1}(23,10))", ndName, cvNumber);
            // Same derivation per secondary unit; FSECQTY 0 gives 0.
            string secPriceCol = string.Format(@"CAST((CASE WHEN IT.FSECQTY=0 THEN 0 ELSE CAST(IT.FBaseQty * {0}(IT2.FIOPRICE,0) AS {1}(23,10))/IT.FSECQTY END) AS {1}(23,10))", ndName, cvNumber);
            // Amount is base quantity times base price, for example 12 × 5 = 60; a NULL price
            // counts as 0.
            string amountCol = string.Format("CAST(IT.FBaseQty * {0}(IT2.FIOPRICE,0) AS {1}(23,10))", ndName, cvNumber);
            // Zero-only mode keeps existing values: base price, price and amount are kept when
            // FBasePrice is positive, and secondary price when FSecPrice is positive.
            if (onlyUpZeroPrice)//如果只更新零价格
            {
                basePriceCol = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FBasePrice ELSE {0} END ", basePriceCol);
                priceCol = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FPrice ELSE {0} END ", priceCol);
                secPriceCol = string.Format(" CASE WHEN IT.FSecPrice > 0 THEN IT.FSecPrice ELSE {0} END ", secPriceCol);
                amountCol = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FAmount ELSE {0} END ", amountCol);
            }
            // Updates every report row matching a new-price row on material plus the chosen
            // dimensions; the digit columns keep the report's own value when the new-price digits
            // are NULL. SQL Server requires the MERGE statement to end with a semicolon, hence the
            // trailing ";" there.
            var mergeSql = string.Format(@"/*dialect*/ 
                    MERGE INTO {0} IT USING (SELECT * FROM {1} ) IT2 
                        ON (IT.FMATERIALID=IT2.FMATERIALID {2} )
                        WHEN MATCHED THEN UPDATE 
                        SET     IT.FBasePrice = {3}, IT.FPrice = {4}, IT.FSecPrice = {8},
                                IT.FAmount = {5}, 
                                IT.FPriceDecimal = {6}(IT2.FPRICEDIGITS,IT.FPriceDecimal), 
                                IT.FAmountDecimal = {6}(IT2.FAMOUNTDIGITS,IT.FAmountDecimal) {7} ",
           this._tmpRptTable, this._tmpNewpTable, onSql, basePriceCol, priceCol, amountCol, ndName, this.Context.DatabaseType == DatabaseType.SqlServer ? ";" : "", secPriceCol);
            lstSql.Add(new SqlObject(mergeSql, new List<SqlParam>()));
            DBUtils.ExecuteBatch(this.Context, lstSql);
        }
        private void GetNewInOutPriceSql(List<SqlObject> lstSql, IRptParams filter, DateTime minDate, string strSelect, string inwhereStr, bool needInPrice, bool needOutPrice)
        {
            StringBuilder strSql = new StringBuilder();
            // Defaults are written for the non-SQL-Server dialect and replaced below for SQL
            // Server: null function, date-to-text conversion, GUID function, parameter name and
            // opening-date-minus-one-day expression.
            string NvlStr = "NVL", DateSgStr = "TO_CHAR(", DateFgStr = " 'YYYY-MM-DD HH24:MI:SS')", guidStr = "LOWER(SYS_GUID())", minDateStr = ":BegDate", dateSubStr = "(TO_DATE(T0.FVALUE, 'YYYY-MM-DD HH24:MI:SS') -1)";
            var adbfhh = " ";
            if (this.Context.DatabaseType == DatabaseType.SqlServer)
            {
                NvlStr = "ISNULL"; DateSgStr = "CONVERT(VARCHAR(20),"; DateFgStr = "20)"; guidStr = "LOWER(NEWID())"; minDateStr = "@MinDate"; dateSubStr = "DATEADD(DD, -1, CONVERT(DATETIME, T0.FVALUE))";adbfhh = "";
            }
            strSql.Clear();
            // The INSERT column list follows the final SELECT order: GUID, price, date,
            // organisation, chosen dimensions, material, then the two digit values.
            strSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} (FGUID,FIOPRICE,FDATE,FSTOCKORGID,{1} FMATERIALID,FPRICEDIGITS,FAMOUNTDIGITS) ", _tmpNewpTable, strSelect.Replace("TSE.", "")));
            string sqlTpc = strSql.ToString();
            strSql.Clear();
            strSql.AppendLine("/*dialect*/ ");
            // The non-SQL-Server dialect takes INSERT ... WITH ... SELECT, whereas SQL Server
            // needs the WITH clause first, so the header is placed before the CTE here and after
            // it below.
            if (this.Context.DatabaseType != DatabaseType.SqlServer)
            {
                strSql.AppendLine(sqlTpc);
            }
            // TPC unions every price source; each branch yields price, business date as text, the
            // chosen dimensions, material and organisation.
            strSql.AppendLine("WITH TPC AS (SELECT T0.* FROM (");
            if (needInPrice)
            {
                // Inbound cost price is multiplied by the header exchange rate, taken as 1 when
                // NULL.
                strSql.AppendLine(string.Format(" SELECT CAST({0}(TSEF.FCOSTPRICE,0)*{0}(TSF.FEXCHANGERATE,1) AS DECIMAL(23,10)) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", NvlStr, DateSgStr, DateFgStr));
                strSql.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID,TS.FSTOCKORGID ", strSelect));
                strSql.AppendLine(" FROM T_STK_INSTOCKENTRY TSE ");
                strSql.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
                strSql.AppendLine(" INNER JOIN T_STK_INSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
                strSql.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
                // Every branch keeps only rows created on or after the minimum date, with the
                // given status values, owner type BD_OwnerOrg, an organisation in the list and a
                // non-zero price.
                strSql.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSEF.FCOSTPRICE,0)<>0 ", minDateStr, _stkOrgIdCollect, NvlStr));

                strSql.AppendLine(" UNION ALL ");
                strSql.AppendLine(string.Format(" SELECT {0}(TSE.FPRICE,0) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", NvlStr, DateSgStr, DateFgStr));
                strSql.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID,TS.FSTOCKORGID ", strSelect));
                strSql.AppendLine(" FROM T_STK_MISCELLANEOUSENTRY TSE ");
                strSql.AppendLine(" INNER JOIN T_STK_MISCELLANEOUS TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
                strSql.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSE.FPRICE,0)<>0 ", minDateStr, _stkOrgIdCollect, NvlStr));

                strSql.AppendLine(" UNION ALL ");
                strSql.AppendLine(string.Format(" SELECT {0}(TSE.FPRICE,0) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", NvlStr, DateSgStr, DateFgStr));
                strSql.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID,TS.FSTOCKORGID ", strSelect));
                strSql.AppendLine(" FROM T_PRD_INSTOCKENTRY TSE ");
                strSql.AppendLine(" INNER JOIN T_PRD_INSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
                strSql.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSE.FPRICE,0)<>0 ", minDateStr, _stkOrgIdCollect, NvlStr));

                //上期结存
                strSql.AppendLine(" UNION ALL ");
                // Opening balance price is amount divided by base quantity, with zero quantities
                // excluded below; keeper columns come from the header table.
                strSql.AppendLine(string.Format(" SELECT CAST({0}(TSE.FAMOUNT/TSE.FBASEQTY, 0) AS DECIMAL(23,10)) AS FIOPRICE, {1}TT.FSARTDATE,{2} AS FBIZDATE, ", NvlStr, DateSgStr, DateFgStr));
                strSql.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID,TS.FSTOCKORGID ", strSelect.Replace("TSE.FKEEPERTYPEID", "TS.FKEEPERTYPEID").Replace("TSE.FKEEPERID", "TS.FKEEPERID")));
                strSql.AppendLine(" FROM T_STK_INVINITDETAIL TSE ");
                strSql.AppendLine(" INNER JOIN T_STK_INVINIT TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' ");
                // The opening balance date is the day before the organisation's STARTSTOCKDATE
                // setting, so any document created on or after that start date is later and is
                // preferred when picking the latest price.
                strSql.AppendLine(string.Format(" INNER JOIN (SELECT {0} FSARTDATE,T0.FORGID FROM (SELECT FORGID,FVALUE FROM T_BAS_SYSTEMPROFILE ", dateSubStr));
                strSql.AppendLine(string.Format("        WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FKEY = 'STARTSTOCKDATE' AND FVALUE <> '{1}' AND FVALUE IS NOT NULL) T0) TT ", _stkOrgIdCollect, adbfhh));
                strSql.AppendLine("                 ON TS.FSTOCKORGID = TT.FORGID");
                strSql.AppendLine(string.Format(" WHERE TSE.FBASEQTY <> 0 AND TT.FSARTDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSE.FAMOUNT,0)<>0 ", minDateStr, _stkOrgIdCollect, NvlStr));
            }
            // The UNION ALL is added only when an inbound branch precedes the outbound ones.
            if (needOutPrice)
            {
                if (needInPrice)
                {
                    strSql.AppendLine(" UNION ALL ");
                }
                // Sales outbound uses the cost price without an exchange rate.
                strSql.AppendLine(string.Format(" SELECT {0}(TSEF.FCOSTPRICE,0) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", NvlStr, DateSgStr, DateFgStr));
                strSql.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID,TS.FSTOCKORGID ", strSelect));
                strSql.AppendLine(" FROM T_SAL_OUTSTOCKENTRY TSE ");
                strSql.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
                strSql.AppendLine(" INNER JOIN T_SAL_OUTSTOCK TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
                strSql.AppendLine(" INNER JOIN T_SAL_OUTSTOCKFIN TSF ON TSE.FID=TSF.FID ");
                strSql.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSEF.FCOSTPRICE,0)<>0 ", minDateStr, _stkOrgIdCollect, NvlStr));

                strSql.AppendLine(" UNION ALL ");
                strSql.AppendLine(string.Format(" SELECT {0}(TSE.FPRICE,0) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", NvlStr, DateSgStr, DateFgStr));
                strSql.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID,TS.FSTOCKORGID ", strSelect));
                strSql.AppendLine(" FROM T_STK_MISDELIVERYENTRY TSE ");
                strSql.AppendLine(" INNER JOIN T_STK_MISDELIVERY TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
                strSql.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSE.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSE.FPRICE,0)<>0 ", minDateStr, _stkOrgIdCollect, NvlStr));

                strSql.AppendLine(" UNION ALL ");
                strSql.AppendLine(string.Format(" SELECT {0}(TSE.FPRICE,0) AS FIOPRICE,{1}TS.FCREATEDATE,{2} AS FBIZDATE, ", NvlStr, DateSgStr, DateFgStr));
                // Pick-material rows take owner and keeper columns from the TSEA table instead of
                // the entry table.
                strSql.AppendLine(string.Format(" {0}TSE.FMATERIALID AS FMATERIALID,TS.FSTOCKORGID ", strSelect.Replace("TSE.FOWNERTYPEID", "TSEA.FOWNERTYPEID").Replace("TSE.FOWNERID", "TSEA.FOWNERID").Replace("TSE.FKEEPERTYPEID", "TSEA.FKEEPERTYPEID").Replace("TSE.FKEEPERID", "TSEA.FKEEPERID")));
                strSql.AppendLine(" FROM T_PRD_PICKMTRLDATA TSE ");
                strSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
                strSql.AppendLine(" INNER JOIN T_PRD_PICKMTRL TS ON TSE.FID=TS.FID AND TS.FDOCUMENTSTATUS<>'Z' AND TS.FCANCELSTATUS='A' ");
                strSql.AppendLine(string.Format(" WHERE TS.FCREATEDATE >= {0} AND TS.FDOCUMENTSTATUS ='C' AND TSEA.FOWNERTYPEID = 'BD_OwnerOrg' AND TS.FSTOCKORGID IN ({1}) AND {2}(TSE.FPRICE,0)<>0 ", minDateStr, _stkOrgIdCollect, NvlStr));
            }
            // Keeps only prices for material and organisation pairs present in the report table.
            strSql.AppendLine(string.Format(" ) T0 WHERE EXISTS(SELECT 1 FROM {0} T1 WHERE T0.FMATERIALID=T1.FMATERIALID AND T0.FSTOCKORGID = T1.FSTOCKORGID) ) "
                , _tmpRptTable));
            if (this.Context.DatabaseType == DatabaseType.SqlServer)
            {
                strSql.AppendLine(sqlTpc);
            }
            // TCC finds the latest business date for each dimension set, material and
            // organisation; joining back to TPC keeps rows at that date, and MAX picks among ties,
            // so prices 5 at an earlier time and 7 and 6 at the latest time give 7.
            strSql.AppendLine(string.Format(" SELECT {0}, MAX(TPC.FIOPRICE) FIOPRICE, MAX(TCC.FBIZDATE) FBIZDATE,TCC.FSTOCKORGID, {1} TCC.FMATERIALID,2,2 FROM (", guidStr, strSelect.Replace("TSE.", "TCC.")));
            strSql.AppendLine(string.Format("SELECT MAX(FBIZDATE) FBIZDATE,{0} FMATERIALID,FSTOCKORGID FROM TPC GROUP BY {0} FMATERIALID,FSTOCKORGID ) TCC", strSelect.Replace("TSE.", "")));
            strSql.AppendLine(string.Format(" INNER JOIN TPC ON TCC.FBIZDATE = TPC.FBIZDATE AND TCC.FMATERIALID = TPC.FMATERIALID AND TCC.FSTOCKORGID = TPC.FSTOCKORGID {0} ", inwhereStr));
            strSql.AppendLine(string.Format(" GROUP BY {0} TCC.FMATERIALID,TCC.FSTOCKORGID ", strSelect.Replace("TSE.", "TCC.")));
            // The parameter name matches the dialect chosen above; minDate.Date drops the time so
            // the whole first day is included.
            lstSql.Add(new SqlObject(strSql.ToString(), new SqlParam(minDateStr, KDDbType.DateTime, minDate.Date)));
        }

        /// <summary>
        /// Returns a quoted 'yyyy-MM-dd' literal for short dates, otherwise a {ts '...'} timestamp
        /// literal with seconds.
        /// </summary>
        private string GetKsqlDatetime(DateTime dateTime, bool isShortDate = false)
        {
            if (isShortDate)
            {
                return "'" + dateTime.ToString("yyyy-MM-dd") + "'";
            }
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }
        

        /// <summary>
        /// Fills display text in place on the given table and returns that same table; a FAUXPROP
        /// or FSTOCKLOC column must exist whenever rows carry the matching ID.
        /// </summary>
        private DataTable GetThisRptPageData(DataTable dtPageData)
        {
            #region 辅助属性值
            //辅助属性
            if (isAuxPropId)
            {
                for (int i = 0; i < dtPageData.Rows.Count; i++)
                {
                    //辅助属性
                    if (dtPageData.Columns.Contains("FAUXPROPID") && dtPageData.Rows[i]["FAUXPROPID"] != DBNull.Value
                        && Convert.ToInt64(dtPageData.Rows[i]["FAUXPROPID"]) > 0)
                    {
                        // Only positive aux property IDs are looked up; zero or NULL leaves the
                        // text column untouched.
                        dtPageData.Rows[i]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(Context,
                            flexMetadata, iserver,
                            ref auxPropValues, ref this.auxPropDatas,
                            Convert.ToInt64(dtPageData.Rows[i]["FAUXPROPID"]));
                    }
                }
            }

            //取仓位
            if (this.isFlexStockLocId)
            {
                for (int i = 0; i < dtPageData.Rows.Count; i++)
                {
                    //取仓位
                    if (dtPageData.Columns.Contains("FSTOCKLOCID") && dtPageData.Rows[i]["FSTOCKLOCID"] != DBNull.Value
                        && Convert.ToInt64(dtPageData.Rows[i]["FSTOCKLOCID"]) >= 0)
                    {
                        // Stock location IDs of zero are looked up too, since the test is >= 0;
                        // only NULL is skipped.
                        dtPageData.Rows[i]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(Context,
                            flexStockLocMetadata, iserver,
                            ref stockLocValues, ref this.stockLocDatas,
                            Convert.ToInt64(dtPageData.Rows[i]["FSTOCKLOCID"]));
                    }
                }
            }

            #endregion
            return dtPageData;
        }
    }
}
