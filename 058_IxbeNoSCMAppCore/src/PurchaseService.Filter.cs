/*
 * Builds CREATE TABLE statements for two temporary tables holding material price rows, and gets
 * temporary table names from the platform's IDBService. Each create method only appends its
 * statement, with an empty parameter list, to the caller's lstTable. Nothing is executed here, so
 * the caller has to run the collected statements. The filter table holds price and tax price
 * together with sequence, bill number and date. The middle table replaces those columns with
 * price-list data and price statistics such as latest, highest, lowest, average, annual and
 * predicted prices.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService
    {
        /// <summary>
        /// 创建物料过滤临时表
        /// </summary>
        /// <param name="tmpFilterRptTbl">临时表名</param>
        /// <param name="lstTable">Create语句集合</param>
        private void CreateFilterDataTable(string tmpFilterRptTbl, List<SqlObject> lstTable)
        {
            // The table name goes into the SQL text exactly as given, so it must already be a
            // valid table name, such as one returned by AddTempTable. Every column is nullable, so
            // an insert may leave any column out.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(string.Format(" CREATE TABLE {0} ( ", tmpFilterRptTbl));
            strSql.AppendLine(" FSEQ  NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FBILLNO  NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FDATE  DATETIME NULL, ");
            strSql.AppendLine(" FPURCHASEORGID INT NULL, ");
            strSql.AppendLine(" FPURCHASEORGNAME NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FMATERIALID INT NULL, ");
            strSql.AppendLine(" FMATERIALNUMBER NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FMATERIALNAME NVARCHAR(255) NULL, ");
            strSql.AppendLine(" FSPECIFICATION NVARCHAR(1024) NULL, ");
            strSql.AppendLine(" FMATERIALGROUPID INT NULL, ");
            strSql.AppendLine(" FMATERIALGROUPNAME NVARCHAR(255) NULL, ");
            strSql.AppendLine(" FMATERIALCATEGORYID INT NULL, ");
            strSql.AppendLine(" FMATERIALCATEGORYNAME NVARCHAR(255) NULL, ");
            strSql.AppendLine(" FPRICESOURCE NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FBUSINESSTYPE NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FBUSINESSTYPENAME NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FSUPPLIERID INT NULL, ");
            strSql.AppendLine(" FSUPPLIERNUMBER NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FSUPPLIERNAME NVARCHAR(255) NULL, ");
            strSql.AppendLine(" FPRICEUNITID INT NULL, ");
            strSql.AppendLine(" FPRICEUNITNAME NVARCHAR(100) NULL, ");
            // DECIMAL(23,10) keeps 13 digits before the point and 10 after it, for example
            // 1234567890123.0123456789.
            strSql.AppendLine(" FPRICEUNITQTY DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FTAXPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FPRICEDIGITS INT NULL, ");
            strSql.AppendLine(" FLOCALCURRENCYID INT NULL ");
            strSql.AppendLine(" ) ");

            // The parameter list is empty because the statement has no placeholders.
            lstTable.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            strSql.Clear();
        }


        /// <summary>
        /// 创建中间临时表
        /// </summary>
        /// <param name="tmpMidRptTbl">临时表名</param>
        /// <param name="lstTable">Create语句集合</param>
        private void CreateMidDataTable(string tmpMidRptTbl, List<SqlObject> lstTable)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(string.Format(" CREATE TABLE {0} ( ", tmpMidRptTbl));
            strSql.AppendLine(" FSEQ  NVARCHAR(100) NULL, ");
            // FUNIQUEID is the only VARCHAR column and is 36 characters wide. Compared with the
            // filter table, this table drops FBILLNO, FDATE, FPRICEUNITQTY, FPRICE and FTAXPRICE.
            // It adds a discount rate, price-list price and currency, the price statistics and
            // FCURRENCYID.
            strSql.AppendLine(" FUNIQUEID VARCHAR(36) NULL, ");
            strSql.AppendLine(" FPURCHASEORGID INT NULL, ");
            strSql.AppendLine(" FPURCHASEORGNAME NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FMATERIALID INT NULL, ");
            strSql.AppendLine(" FMATERIALNUMBER NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FMATERIALNAME NVARCHAR(255) NULL, ");
            strSql.AppendLine(" FSPECIFICATION NVARCHAR(1024) NULL, ");
            strSql.AppendLine(" FMATERIALGROUPID INT NULL, ");
            strSql.AppendLine(" FMATERIALGROUPNAME NVARCHAR(255) NULL, ");
            strSql.AppendLine(" FMATERIALCATEGORYID INT NULL, ");
            strSql.AppendLine(" FMATERIALCATEGORYNAME NVARCHAR(255) NULL, ");
            strSql.AppendLine(" FPRICESOURCE NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FBUSINESSTYPE NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FBUSINESSTYPENAME NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FDISCOUNTRATE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FSUPPLIERID INT NULL, ");
            strSql.AppendLine(" FSUPPLIERNUMBER NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FSUPPLIERNAME NVARCHAR(255) NULL, ");
            strSql.AppendLine(" FPRICEUNITID INT NULL, ");
            strSql.AppendLine(" FPRICEUNITNAME NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FPRICELISTPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FPRICELISTCURR INT NULL, ");
            strSql.AppendLine(" FPRICELISTCURRNAME NVARCHAR(100) NULL, ");
            strSql.AppendLine(" FLATESTPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FHIGHESTPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FLOWESTPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FAVERAGEPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FHUGESTVOLUMEPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FSMALLESTVOLUMEPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FANNUALHIGHESTPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FANNUALLOWESTPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FANNUALAVERAGEPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FPREDICTPRICE DECIMAL(23,10) NULL, ");
            strSql.AppendLine(" FPRICEDIGITS INT NULL, ");
            strSql.AppendLine(" FLOCALCURRENCYID INT NULL, ");
            strSql.AppendLine(" FCURRENCYID INT NULL ");
            strSql.AppendLine(" ) ");

            // Like the filter table, this statement is only queued in lstTable with no parameters;
            // creating the table is left to whoever executes the list.
            lstTable.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            strSql.Clear();
        }


        private string AddTempTable(Context ctx)
        {
            // Asks the platform database service for a temporary table name for this context. That
            // name is what the two create methods above take as their first argument.
            IDBService svc = ServiceHelper.GetService<IDBService>();
            return svc.CreateTemporaryTableName(ctx);
        }

    }
}
