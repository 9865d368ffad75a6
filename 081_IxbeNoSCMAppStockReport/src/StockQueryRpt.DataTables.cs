/*
 * Sets up the scratch tables for the stock query report and fills the main data table with current
 * inventory rows. Three creators each store a table name in a field of the partial class: the
 * current-page detail table, the price and amount table, and the bill data table. GetStockInvData
 * writes into the table named by _tmpDataTbl, so that table must exist with the listed columns
 * before it runs. The zero-quantity switch _isShowZeroInv and BuildCommonFilter shape which
 * inventory rows are copied. Each table has to be created before any statement that reads or
 * writes it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using System.Transactions;
using Kingdee.BOS.App;
using System.Text;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.App.Core;
using IxbeNo.Core.SCM;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存查询报表服务端插件
    /// </summary>
    public partial class StockQueryRpt : SysReportBaseService
    {
        #region 当前页面查询

        /// <summary>
        /// 创建缓存当前页面明细数据表
        /// </summary>
        private void CreateCurPageDataListTbl()
        {
            //创建临时表
            var dbService = ServiceHelper.GetService<IDBService>();
            // The database service generates the name, and it is kept in _tmpCurDataTbl so the
            // other methods of the partial class can use it.
            _tmpCurDataTbl = dbService.CreateTemporaryTableName(this.Context);

            // FGUID defaults to NEWID(), so rows inserted without a key still get one. The text
            // keys (keeper type, aux prop, lot number, groups) are NOT NULL with a blank default,
            // and the quantities and prices default to 0, so rows that omit them hold comparable
            // values rather than NULL. FPRICEDIGITS and FAMOUNTDIGITS carry the decimal places
            // that go with the price and amount columns.
            string sqlTable = string.Format(@"CREATE TABLE {0}(
                         FGUID VARCHAR(36) NOT NULL DEFAULT(NEWID()),
                         FSTOCKORGID  INT  NULL DEFAULT(0), 
                         FSTOCKORGNUMBER  NVARCHAR(100)  NULL, 
                         FSTOCKORGNAME  NVARCHAR(100)  NULL, 
                         FOWNERTYPEID  VARCHAR(100)  NULL, 
                         FOWNERTYPENAME  NVARCHAR(100)  NULL, 
                         FOWNERID  INT  NULL DEFAULT(0), 
                         FOWNERNUMBER  NVARCHAR(100)  NULL, 
                         FOWNERNAME  NVARCHAR(255)  NULL, 
                         FKEEPERTYPEID  VARCHAR(100) NOT NULL DEFAULT(' '), 
                         FKEEPERTYPENAME  NVARCHAR(100)  NULL, 
                         FKEEPERID  INT NOT  NULL DEFAULT(0), 
                         FKEEPERNUMBER  NVARCHAR(100)  NULL, 
                         FKEEPERNAME  NVARCHAR(255)  NULL, 
                         FPRODUCEDATE  DATETIME  NULL, 
                         FEXPIRYDATE  DATETIME  NULL, 
                         FBOMID INT  NULL DEFAULT(0), 
                         FBOMNO NVARCHAR(100)  NULL, 
                         FAUXPROPID  INT NOT NULL DEFAULT(0),   
                         FAUXPROP  NVARCHAR(1000)  NOT NULL DEFAULT(' '), 
                         FAUXPROPIDR  INT NOT NULL DEFAULT(0),   
                         FSTOCKLOCID INT NOT NULL DEFAULT(0),   
                         FSTOCKLOC NVARCHAR(100) NULL,
                         FSTOCKLOCIDR INT NOT NULL DEFAULT(0),  
                         FMATERIALGROUP_FNUMBER  NVARCHAR(255)  NOT NULL DEFAULT(' '), 
                         FMATERIALGROUP  NVARCHAR(255)  NOT NULL DEFAULT(' '), 
                         FMATERIALTYPEID INT  NULL DEFAULT(0), 
                         FMATERIALTYPENAME  NVARCHAR(100)  NULL, 
                         FMATERIALID  INT  NULL DEFAULT(0), 
                         FMATERIALNUMBER  NVARCHAR(100)  NULL, 
                         FMATERIALNAME  NVARCHAR(255)  NULL,
                         FMASTERID INT NOT  NULL DEFAULT(0), 
                         FMATERIALMODEL  NVARCHAR(510)  NULL,
                         FERPCLSID  NVARCHAR(100)  NULL,
                         FLOT INT  NULL DEFAULT(0),
                         FLOTNO  NVARCHAR(255) NOT NULL DEFAULT(' '),
                         FSTOCKID  INT  NULL DEFAULT(0), 
                         FSTOCKNUMBER NVARCHAR(100) NULL, 
                         FSTOCKNAME  NVARCHAR(100)  NULL, 
                         FSTOCKGROUP  NVARCHAR(255)  NOT NULL DEFAULT(' '), 
                         FSTOCKSTATUSID INT NULL DEFAULT(0), 
                         FSTOCKSTATUSNUMBER NVARCHAR(100) NULL, 
                         FSTOCKSTATUSNAME NVARCHAR(100) NULL,  
                         FMTONO  NVARCHAR(255)  NULL, 
                         FORDERBY  INT  NULL DEFAULT(0),
                         FSTOCKUNITID INT NULL DEFAULT(0),
                         FSTOCKUNITNAME NVARCHAR(100)  NULL,
                         FSTOCKQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSTOCKQYLQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSTOCKRYLQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSTOCKAVQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASEUNITID INT NULL DEFAULT(0),
                         FBASEUNITNAME  NVARCHAR(100)  NULL,
                         FBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASEQYLQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASERYLQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASEAVQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSECUNITID INT NULL DEFAULT(0),
                         FSECUNITNAME  NVARCHAR(100)  NULL,
                         FSECQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSTOCKPRICE DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASEPRICE DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSECPRICE DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FAmount DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FPRICEDIGITS INT NOT NULL DEFAULT(0),
                         FAMOUNTDIGITS INT NOT NULL DEFAULT(0),
                         FLOTSUPPLIERID  INT  NULL DEFAULT(0), 
                         FLOTSUPPLIERNUMBER  NVARCHAR(100)  NULL DEFAULT(' '), 
                         FLOTSUPPLIERNAME  NVARCHAR(100)  NULL DEFAULT(' ')); ", _tmpCurDataTbl);

            // Suppress keeps the CREATE TABLE out of any transaction the caller has open. The
            // table therefore exists whatever that transaction's outcome, and the DDL does not
            // take part in the caller's work.
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(this.Context, sqlTable);
                // Complete is called before the scope is disposed, so the scope ends normally once
                // the statement has run.
                transactionScope.Complete();
            }
        }


        /// <summary>
        /// 创建表
        /// </summary>
        private void CreatePriceAmountTbl()
        {
            // This is only the base name handed to CreateSessionTemplateTable. The interpolated
            // string has no placeholders, so it is the same text on every call.
            _tmpIONewPriceDataTbl = $"TM_STK_NEWIOAMOUNTPRICE";
            StringBuilder tb = new StringBuilder();
            // Only the parenthesised column list is built, not a full CREATE statement. The
            // session-table helper takes the definition text separately from the name. Every
            // column is nullable.
            tb.AppendLine(" ( ");
            tb.AppendLine("     FGUID VARCHAR(36) NULL, ");
            tb.AppendLine("     FPRICE DECIMAL(23,10) NULL DEFAULT(0), ");
            tb.AppendLine("     FAMOUNT DECIMAL(23,10) NULL DEFAULT(0), ");
            tb.AppendLine("     FPRICEDIGITS INT NULL DEFAULT(0), ");
            tb.AppendLine("     FAMOUNTDIGITS INT NULL DEFAULT(0), ");
            // FDATE, FPRODUCEDATE and FEXPIRYDATE are VARCHAR(36) here, while the detail and bill
            // tables hold those dates as DATETIME. Any insert into or comparison with these
            // columns works with text rather than date values.
            tb.AppendLine("     FDATE VARCHAR(36) NULL, ");
            // The key columns repeat the dimension columns of the detail and bill tables, from
            // material, lot, owner and keeper through stock organisation, status, aux property,
            // stock, location, BOM and dates, next to the price and amount values.
            tb.AppendLine("     FMATERIALID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FLOTNO NVARCHAR(255) NULL DEFAULT(' '), ");
            tb.AppendLine("     FOWNERTYPEID VARCHAR(36) NULL DEFAULT(' '), ");
            tb.AppendLine("     FOWNERID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FKEEPERTYPEID VARCHAR(36) NULL DEFAULT(' '), ");
            tb.AppendLine("     FKEEPERID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FSTOCKORGID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FSTOCKSTATUSID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FAUXPROPID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FSTOCKID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FSTOCKLOCID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FBOMID INT NULL DEFAULT(0), ");
            tb.AppendLine("     FPRODUCEDATE VARCHAR(36) NULL, ");
            tb.AppendLine("     FEXPIRYDATE VARCHAR(36) NULL ");
            tb.AppendLine(" ) ");


            // The helper returns the name actually created, and it replaces the base name in the
            // field. After this call, code must use _tmpIONewPriceDataTbl rather than the literal.
            this._tmpIONewPriceDataTbl = DBUtils.CreateSessionTemplateTable(Context, this._tmpIONewPriceDataTbl, tb.ToString());
        }

        /// <summary>
        /// 创建单据数据缓存表
        /// </summary>
        private void CreateBillDataTbl()
        {
            //创建临时表
            var dbService = ServiceHelper.GetService<IDBService>();
            // The same pattern as the current-page table: a generated temporary name kept in
            // _tmpBillDataTbl.
            _tmpBillDataTbl = dbService.CreateTemporaryTableName(this.Context);

            // Each row holds one movement keyed by the same dimensions as the detail table, with
            // FSTOCKIO as a one-character direction flag. It carries quantities only in base and
            // secondary units, with their unit ids. Almost every key column is NOT NULL with a 0
            // or blank default, so rows that omit a dimension still hold a comparable value.
            string sqlTable = string.Format(@" CREATE TABLE {0} ( 
                                         FGUID VARCHAR(36) NOT NULL DEFAULT(NEWID()) ,
                                         FORDERBY  INT NOT NULL DEFAULT(0),           
                                         FSTOCKORGID  INT NOT NULL DEFAULT(0), 
                                         FOWNERTYPEID  VARCHAR(36) NOT NULL DEFAULT(' '), 
                                         FOWNERID  INT NOT  NULL DEFAULT(0),
                                         FSTOCKIO CHAR(1) NULL,
                                         FMATERIALID  INT NOT  NULL DEFAULT(0), 
                                         FAUXPROPID  INT NOT NULL DEFAULT(0),
                                         FDATE  DATETIME  NULL, 
                                         FLOT INT NOT NULL DEFAULT(0),
                                         FLOTNO  NVARCHAR(255) NOT NULL DEFAULT(' '), 
                                         FSTOCKID  INT NOT NULL DEFAULT(0),          
                                         FSTOCKSTATUSID INT NOT NULL DEFAULT(0), 
                                         FSTOCKLOCID INT NOT NULL DEFAULT(0),
                                         FKEEPERTYPEID  VARCHAR(36) NOT NULL DEFAULT(' '), 
                                         FKEEPERID  INT NOT NULL DEFAULT(0), 
                                         FPRODUCEDATE  DATETIME  NULL, 
                                         FEXPIRYDATE  DATETIME  NULL, 
                                         FBOMID INT NOT NULL DEFAULT(0), 
                                         FMTONO NVARCHAR(255) NULL,        
                                         FBASEQTY  DECIMAL(23,10) NOT NULL DEFAULT(0), 
                                         FSECQTY  DECIMAL(23,10) NOT NULL DEFAULT(0), 
                                         FBASEUNITID     INT NOT NULL DEFAULT(0), 
                                         FSECUNITID  INT NOT NULL DEFAULT(0))", this._tmpBillDataTbl);

            // As with the detail table, the DDL runs with the ambient transaction suppressed and
            // completes before the scope closes.
            using (KDTransactionScope transactionScope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(this.Context, sqlTable);
                transactionScope.Complete();
            }
        }
        #endregion

        #region 库存报表

        /// <summary>
        /// 获取库存基础数据
        /// </summary>
        private void GetStockInvData(IRptParams filter)
        {
            var customFilter = filter.FilterParameter.CustomFilter;

            StringBuilder sb_Inv = new StringBuilder();

            // The column list must match the SELECT below one for one and in the same order,
            // because the values are bound by position. A column added on one side only shifts
            // every later value or makes the statement fail. FOWNERCUSTID and FOWNERSUPPLYID are
            // written here but are not in the detail table created above.
            sb_Inv.AppendFormat(@"INSERT INTO {0}(FIDENTITYID,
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
                         FLOTSUPPLIERNAME)", this._tmpDataTbl);

            // ROW_NUMBER, ordered by organisation, stock and material number, gives FIDENTITYID
            // values 1, 2, 3…. The type-name columns copy the type id. When the material's
            // FISEXPPARTOFLOT is '1', the dates come from the lot master; otherwise they come from
            // the inventory row. Owner type BD_Supplier with id 100 gives FOWNERCUSTID 0 and
            // FOWNERSUPPLYID 100. The material is matched by master id plus stock organisation.
            // The INNER joins, including the keeper and owner joins that CommonService builds for
            // {1} and {2}, drop any inventory row that has no match.
            sb_Inv.AppendFormat(@" SELECT ROW_NUMBER() OVER(ORDER BY org.FNUMBER,b.FNUMBER,c.FNUMBER) FIDENTITYID,a.FID FINVID,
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
                                            FROM T_STK_INVENTORY a
                                            INNER JOIN T_ORG_ORGANIZATIONS org ON org.FORGID=a.FSTOCKORGID 
                                            LEFT JOIN T_ORG_ORGANIZATIONS_L orgl ON orgl.FORGID=org.FORGID AND orgl.FLOCALEID={0}
                                            INNER JOIN T_BD_STOCK b ON b.FSTOCKID=a.FSTOCKID
                                            LEFT JOIN T_BD_STOCK_L bl ON bl.FSTOCKID=b.FSTOCKID AND bl.FLOCALEID={0}
                                            INNER JOIN T_BD_MATERIAL c ON c.FMASTERID=a.FMATERIALID AND c.FUSEORGID=a.FSTOCKORGID 
                                            LEFT JOIN T_BD_MATERIAL_L cl ON cl.FMATERIALID=c.FMATERIALID AND cl.FLOCALEID={0}
                                            LEFT JOIN T_BD_LOTMASTER d ON d.FLOTID=a.FLOT 
                                            LEFT JOIN T_BD_SUPPLIER d_1 ON d_1.FSUPPLIERID=d.FSUPPLYID
                                            LEFT JOIN T_BD_SUPPLIER_L d_1_L ON d_1_L.FSUPPLIERID=d_1.FSUPPLIERID AND d_1_L.FLOCALEID={0}
                                            LEFT JOIN T_BD_MATERIALGROUP c_group ON c_group.FID=c.FMATERIALGROUP 
                                            LEFT JOIN T_BD_MATERIALGROUP_L c_groupl ON c_groupl.FID=c_group.FID AND c_groupl.FLOCALEID={0}
                                            INNER JOIN T_BD_MATERIALBASE c_base ON c_base.FMATERIALID = c.FMATERIALID 
                                            INNER JOIN T_BD_MATERIALSTOCK c_stock ON c_stock.FMATERIALID=c.FMATERIALID 
                                            INNER JOIN T_BD_MATERIALCATEGORY c_cate ON c_cate.FCATEGORYID=c_base.FCATEGORYID
                                            LEFT  JOIN T_BD_MATERIALCATEGORY_L c_cate_l ON c_cate_l.FCATEGORYID = c_base.FCATEGORYID AND c_cate_l.FLOCALEID={0}
                                            INNER JOIN T_BD_STOCKSTATUS e ON e.FSTOCKSTATUSID=a.FSTOCKSTATUSID
                                            LEFT JOIN T_BD_STOCKSTATUS_L el ON el.FSTOCKSTATUSID=e.FSTOCKSTATUSID AND el.FLOCALEID={0}
                                            LEFT JOIN T_BD_STOCKGROUP_L b_groupl ON b_groupl.FID=b.FGROUP AND b_groupl.FLOCALEID={0}
                                            {1}
                                            {2}
                                            LEFT JOIN T_ENG_BOM bom ON bom.FMASTERID=a.FBOMID AND bom.FUSEORGID=a.FSTOCKORGID",
                        this.Context.UserLocale.LCID,
                        CommonService.GetMultiItemJoinSql(Context, "a", "V_ITEMCLASS_KEEPER",
                               "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "INNER", true),
                        CommonService.GetMultiItemJoinSql(Context, "a", "V_ITEMCLASS_OWNER",
                               "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", true)
                        );

            // Only rows flagged effective are read. The WHERE is appended after the formatted
            // SELECT, so every later condition is added with AND.
            sb_Inv.AppendLine(" WHERE a.FISEFFECTIVED='1' ");
            // With zero inventory hidden, a row is dropped only when both its base and secondary
            // quantities are 0. For example, base 0 with secondary 5 is kept.
            if (!_isShowZeroInv)
            {
                sb_Inv.Append(" AND (a.FBASEQTY !=0 OR a.FSECQTY!=0)");
            }
            // The column expressions passed in use the aliases from the SELECT above: stock
            // organisation, material, stock and lot numbers, and material forbid status. Renaming
            // an alias there means changing these arguments too.
            string filterStr = BuildCommonFilter(filter, "a.FSTOCKORGID", "c.FNUMBER", "b.FNUMBER", "d.FNUMBER", "c.FFORBIDSTATUS");
            // An empty filter string adds no condition, so all effective rows that pass the zero
            // check are inserted.
            if (!string.IsNullOrEmpty(filterStr))
            {
                sb_Inv.AppendFormat(" AND {0}", filterStr);
            }

            // The INSERT…SELECT runs as one statement and, unlike the table creation, is not
            // wrapped in a suppressing scope, so it takes part in whatever transaction is active.
            DBUtils.Execute(this.Context, sb_Inv.ToString());
        }
        #endregion
    }

}
