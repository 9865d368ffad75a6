/*
 * Builds the purchase price-list lines a quotation can use for one purchasing organization and a
 * set of materials, with each line's quantities and price also restated through a unit conversion.
 * The one method stages rows in a session temp table in three steps. An insert pulls lines from
 * price lists the organization created or had issued to it. An update fills in the converted
 * quantities and price. A final select adds supplier payment and settlement values. The temp table
 * is dropped once the final read is done, so the returned collection is the only output that lasts
 * past the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using System.Data;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core;
using IxbeNo.Core.BD;
using IxbeNo.BD.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseNewService : IPurchaseNewService
    {
        /// <summary>
        /// 获取采购价目表(报价适用)
        /// </summary>
        public DynamicObjectCollection GetPurchasePriceListForQuotePriceFirst(Context ctx, List<long> lstMaterialIds, long purchaseOrgId)
        {
            // Every temp-table statement below, from create to drop, runs inside this scope.
            using (new SessionScope())
            {
                // This one variable holds the insert, the index statement and the update in turn,
                // so each value is used before it is overwritten.
                string sql = "";
                // FGUID is the per-row key that the index and the conversion update match on.
                // FBASEQTY, FFROMBASEQTY, FBASEPRICE and FPURCHASEPRICE are inserted as 0, and the
                // first three are filled in later by the update.
                string tempTableName = " ( FGUID   VARCHAR (36),\r\n" +
                                "                                FSUPPLIERID   INT" + " ,                   \r\n" +
                                "                                FMATERIALID  INT,\r\n" +
                                "                                FUNITID INT" + " ,          \r\n" +
                                "                                FPURCHASEUNITID INT" + " ,\t\t    \r\n" +
                                "                                FBASEUNITID INT" + " ,\t\t    \r\n" +
                                "                                FBASEQTY  DECIMAL(23,10)" + ",\t    \r\n" +
                                "                                FTOQTY DECIMAL(23,10)" + ",   \r\n" +
                                "                                FPRICE DECIMAL(23,10)" + ",\t            \r\n" +
                                "                                FBASEPRICE DECIMAL(23,10)" + ",    \r\n" +
                                "                                FPURCHASEPRICE DECIMAL(23,10)" + ",\r\n" +      //采购单位价格
                                "                                FEFFECTIVEDATE DATETIME NULL" + " ,  \r\n" +
                                "                                FEXPIRYDATE DATETIME NULL" + " , \r\n" +
                                "                                FPURURNOM DECIMAL(23,10) " + ",   \r\n" +
                                "                                FPURURNUM DECIMAL(23,10) " + ",\r\n" +
                                "                                FID INT" + ", \r\n" +
                                "                                FNUMBER NVARCHAR(60)" + ",\r\n" +
                                "                                FCREATEDATE DATETIME" + ",   \r\n" +
                                "                                FSEQ INT" + ",\r\n" +
                                "                                FFROMBASEQTY  DECIMAL(23,10)" + ",\t    \r\n" +
                                "                                FFROMQTY DECIMAL(23,10)" + ",\r\n" +
                                "                                FAUXPROPID INT" + ",\r\n" +
                                "                                FCURRENCYID INT" + "\r\n" +
                                "                            )";
                // Every later statement uses the table name this call returns, not the literal
                // template name passed in.
                var tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PUR_GETPURPRICELIST", tempTableName);

                // The first branch takes lists whose create organization is purchaseOrgId and
                // matches materials directly. The second takes lists issued to purchaseOrgId and
                // treats the entry's material and the list's supplier as master ids. It maps them
                // to the issue organization's own material and enabled supplier records, and uses
                // supplier 0 when no such supplier exists. Both branches require list status 'C',
                // forbid status 'A', entry disable status 'B' and row audit status 'A'. The price
                // is divided by the coefficient: 100 with coefficient 10 becomes 10, while a
                // coefficient of 0 leaves 100 unchanged. Argument {2}, the material count, feeds
                // the cardinality hint on the split list.
                sql = string.Format(@"INSERT INTO {0}
                                    SELECT NEWID() AS FGUID,
                                       T1.FSUPPLIERID,
                                       T0.FMATERIALID,
                                       T0.FUNITID,
                                       T3.FPURCHASEUNITID,
                                       T2.FBASEUNITID ,
                                       0 AS FBASEQTY,
                                       T0.FTOQTY,
                                       CASE WHEN T0.FPRICECOEFFICIENT=0 THEN T0.FPRICE ELSE T0.FPRICE/T0.FPRICECOEFFICIENT END, 
                                       0 AS FBASEPRICE,
                                       0 AS FPURCHASEPRICE,
                                       T0.FEFFECTIVEDATE ,
                                       T0.FEXPIRYDATE,
                                       T3.FPURURNOM,
                                       T3.FPURURNUM,
                                       T1.FID,
                                       T1.FNUMBER,
                                       T1.FCREATEDATE,
                                       T0.FSEQ,
                                       0 AS FFROMBASEQTY,
                                       T0.FFROMQTY,
                                       T0.FAUXPROPID,
                                       T1.FCURRENCYID
                                       FROM T_PUR_PRICELISTENTRY T0
                                       INNER JOIN T_PUR_PRICELIST T1 ON T0.FID=T1.FID
                                       INNER JOIN t_BD_MaterialBase T2 ON T2.FMATERIALID=T0.FMATERIALID
                                       INNER JOIN T_BD_MATERIALPURCHASE T3 ON T3.FMATERIALID=T0.FMATERIALID
                                       INNER JOIN  (select /*+ cardinality(tmp {2})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp ) T4 ON T0.FMATERIALID = T4.FID
                                       LEFT JOIN T_BD_SUPPLIER TSU ON TSU.FSUPPLIERID=T1.FSUPPLIERID  and TSU.FFORBIDSTATUS='A' 
                                       WHERE T1.FCreateOrgId = {1} 
                                         AND T1.FDOCUMENTSTATUS='C' AND T1.FFORBIDSTATUS='A' AND T0.FDISABLESTATUS='B' AND T0.FROWAUDITSTATUS='A'
                                       UNION ALL
                                       SELECT NEWID() AS FGUID,
                                       FSUPPLIERID = ISNULL(T5.FSUPPLIERID,0),
                                       TT1.FMATERIALID,
                                       T0.FUNITID,
                                       T3.FPURCHASEUNITID,
                                       T2.FBASEUNITID ,
                                       0 AS FBASEQTY,
                                       T0.FTOQTY,
                                       CASE WHEN T0.FPRICECOEFFICIENT=0 THEN T0.FPRICE ELSE T0.FPRICE/T0.FPRICECOEFFICIENT END,
                                       0 AS FBASEPRICE,
                                       0 AS FPURCHASEPRICE,
                                       T0.FEFFECTIVEDATE ,
                                       T0.FEXPIRYDATE,
                                       T3.FPURURNOM,
                                       T3.FPURURNUM,
                                       T1.FID,
                                       T1.FNUMBER,
                                       T1.FCREATEDATE,
                                       T0.FSEQ,
                                       0 AS FFROMBASEQTY,
                                       T0.FFROMQTY,
                                       T0.FAUXPROPID,
                                       T1.FCURRENCYID
                                       FROM T_PUR_PRICELIST_ISSUE TT0
                                       INNER JOIN T_PUR_PRICELIST T1 ON T1.FID = TT0.FID
                                       INNER JOIN T_PUR_PRICELISTENTRY T0 ON T0.FID = T1.FID
                                       INNER JOIN T_BD_MATERIAL TT1 ON TT1.FMASTERID = T0.FMATERIALID AND TT1.FUSEORGID = TT0.FISSUEORGID
                                       INNER JOIN t_BD_MaterialBase T2 ON T2.FMATERIALID = TT1.FMATERIALID
                                       INNER JOIN T_BD_MATERIALPURCHASE T3 ON T3.FMATERIALID = TT1.FMATERIALID
                                       INNER JOIN  (select /*+ cardinality(tmp1 {2})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp1 ) T4 ON TT1.FMATERIALID = T4.FID
                                       LEFT JOIN T_BD_SUPPLIER T5 ON T5.FMASTERID = T1.FSUPPLIERID AND T5.FUSEORGID = TT0.FISSUEORGID AND T5.FFORBIDSTATUS='A'
                                       WHERE TT0.FISSUEORGID = {1} 
                                         AND T1.FDOCUMENTSTATUS='C' AND T1.FFORBIDSTATUS='A' AND T0.FDISABLESTATUS='B' AND T0.FROWAUDITSTATUS='A' 
                                          ", tableName, purchaseOrgId, lstMaterialIds.Count);
                // All material ids travel in a single @FID parameter, and fn_StrSplit splits that
                // value on commas inside both branches. lstMaterialIds must not be null, because
                // its Count is already read when the insert text is formatted.
                SqlParam param = new SqlParam("@FID", DbType.String, lstMaterialIds.ToArray());
                // The insert runs before any index exists, so the rows are loaded first and
                // indexed afterwards.
                DBUtils.Execute(ctx, sql, param);
                // The dashes are removed, which leaves 32 hex characters, so each call gets a
                // fresh index name.
                string indexName = Guid.NewGuid().ToString().Replace("-", "");
                // Keeping 25 of those characters plus the "IDX_" prefix gives a 29-character name.
                indexName = string.Format("IDX_{0}", indexName.Substring(0, 25));
                // The index covers FGUID, the key the conversion update uses to match each row.
                sql = string.Format("CREATE INDEX {0} ON {1} ({2})", indexName, tableName, "FGUID");
                // The index is created after the insert and before the update, so the per-row
                // FGuid lookups in the update can use it.
                DBUtils.CreateSessionTemplateTableIndex(ctx, sql);
                // The conversion service does not change any data here. It only supplies the SQL
                // subquery that produces a RATE for each FGuid.
                IUnitConvertService convertService = ServiceHelper.GetService<IUnitConvertService>();

                // Each quantity is divided by, and the price multiplied by, the rate the conversion
                // subquery returns for the same FGuid. A rate of 0 yields 0 instead of a division error, so
                // a line with no usable conversion comes back with zero base quantity and zero
                // base price rather than failing the whole statement.
                sql = "UPDATE {0} AS IT SET(FBASEQTY,FFROMBASEQTY,FBASEPRICE)=(SELECT (CASE WHEN IT1.RATE=0 THEN 0 ELSE IT.FTOQTY/IT1.RATE END)\r\n" +
                ",(CASE WHEN IT1.RATE=0 THEN 0 ELSE IT.FFROMQTY/IT1.RATE END)\r\n" +
                ",(CASE WHEN IT1.RATE=0 THEN 0 ELSE IT.FPRICE*IT1.RATE END) \r\n" +
                "FROM ({1}) AS IT1 WHERE IT.FGuid=IT1.FGuid)";
                // The subquery converts from FBASEUNITID to FUNITID for each row's material, keyed
                // on FGuid. With a RATE of 12, an FTOQTY of 24 gives an FBASEQTY of 2, and an
                // FPRICE of 5 gives an FBASEPRICE of 60.
                sql = string.Format(sql, tableName,
                    convertService.GetUnitConvertSql(new UnitConvertParam(true)
                    {
                        TableName = tableName,
                        TableNameAlias = "T1",
                        SrcUnitFieldName = "FBASEUNITID",
                        DstUntiFieldName = "FUNITID",
                        MaterialFieldName = "FMATERIALID",
                        TablePrimaryKey = "FGuid"
                    }));
                // This update takes no parameters, because everything it needs is already in the
                // temp table or in the generated subquery.
                DBUtils.Execute(ctx, sql);

                // The row count is read after the update and used as the cardinality hint value in
                // the final select.
                long qryCount = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COUNT(1) FROM {0}", tableName), 0);
                // FPURCHASEPRICE is returned as a copy of FBASEPRICE, so the temp table's own
                // FPURCHASEPRICE column, which stays at 0, is never read. Pay currency, pay
                // condition and settle type come from the supplier finance and business tables.
                // They default to 0 when no row matches, which includes lines whose supplier was
                // set to 0.
                string qrySql = string.Format(@"SELECT /*+ cardinality(T1 {1})*/ T1.FID,
                                                            T1.FSUPPLIERID,
                                                            T1.FMATERIALID,
                                                            T1.FUNITID,
                                                            T1.FPURCHASEUNITID,
                                                            T1.FBASEUNITID,
                                                            T1.FTOQTY,
                                                            T1.FBASEQTY,
                                                            T1.FFROMQTY,
                                                            T1.FFROMBASEQTY,
                                                            T1.FPRICE,
                                                            T1.FBASEPRICE,
                                                            T1.FBASEPRICE AS FPURCHASEPRICE,
                                                            T1.FEFFECTIVEDATE,
                                                            T1.FEXPIRYDATE,
                                                            T1.FPURURNOM,
                                                            T1.FPURURNUM,
                                                            T1.FAUXPROPID,
                                                            T1.FCURRENCYID,
                                                            ISNULL(tsf.FPAYCURRENCYID,0) FPAYCURRENCYID,
                                                            ISNULL(tsf.FPAYCONDITION,0) FPAYCONDITION,
                                                            ISNULL(tsb.FSETTLETYPEID,0) FSETTLETYPEID
                                                            FROM {0} T1  
                                                left join t_BD_SupplierFinance tsf on tsf.FSUPPLIERID= t1.FSUPPLIERID
                                                left join t_bd_supplierbusiness tsb on tsb.FSUPPLIERID= t1.FSUPPLIERID
                                                ", tableName, qryCount);
                // The rows are read into memory here, before the table they come from is dropped.
                var dy = DBUtils.ExecuteDynamicObject(ctx, qrySql);
                // The drop comes only after the rows are held in dy, so the returned data does not
                // depend on the temp table.
                DBUtils.DropSessionTemplateTable(ctx, tableName);
                // The returned collection holds one row per joined temp-table row, with the
                // columns named in the final select.
                return dy;
            }
        }
    }
}
