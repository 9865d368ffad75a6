/*
 * Builds the temporary tables and SQL behind the sales order reports and runs some of it. The
 * Create* methods only add CREATE TABLE statements to a caller's list, except
 * CreateStoreOrderEntryTempTable, which runs its statement at once. GetFilterOrder fills a filter
 * table with sales order entry ids under organization, sales group and data rule limits.
 * GetEntryIds reads those ids back and returns, through filterSql, a SELECT that InsertFlowData
 * reuses to build the flow table linking each order entry to its downstream documents.
 * InsertReceivableSKBillNoData then ties receivables from that flow table to receipt bill numbers.
 * UpdateUnit and ConvertPurQty convert quantities in a report table, and the remaining helpers
 * format dates, read auxiliary property labels and build table layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using IxbeNo.Core.BD;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.SCM.Args;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Metadata;
using System.Transactions;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.App.Core.Util;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 销售报表公共处理
    /// </summary>
    public class SaleRptCommonService
    {
        /// <summary>
        /// 创建临时表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string AddTempTable(Context ctx)
        {
            // The returned name is meant as the {0} of the CREATE TABLE text built by the Create*
            // methods below; no table exists until one of those statements is run.
            IDBService db = ServiceHelper.GetService<IDBService>();
            return db.CreateTemporaryTableName(ctx);
        }

        /// <summary>
        /// 删除数据库零时表
        /// </summary>
        /// <param name="filterTable"></param>
        public static void DropTempTables(Context ctx, List<string> deleteTables)
        {
            // The names go into a HashSet, so a name listed twice is passed to DropTable only
            // once; a null list makes the HashSet constructor throw ArgumentNullException before
            // anything is dropped.
            ITemporaryTableService iTTS = ServiceHelper.GetService<ITemporaryTableService>();
            iTTS.DropTable(ctx, new HashSet<string>(deleteTables));
        }

        /// <summary>
        /// Adds the layout of the filter table filled by GetFilterOrder to lstTable and runs
        /// nothing. The advanced INSERT there names most of these columns; any column it leaves
        /// out, such as FSALEORG, stays NULL. Differs from CreateadvanceTable further down only in
        /// letter case, so call sites must match the exact spelling.
        /// </summary>
        public static void CreateAdvanceTable(Context ctx, string filterTable, List<SqlObject> lstTable)
        {
            StringBuilder sb = new StringBuilder();
            // The table name is pasted straight into the SQL text, so it must be a plain
            // identifier, such as one from AddTempTable.
            sb.AppendLine(string.Format(" CREATE TABLE {0} ( ", filterTable));
            sb.AppendLine("  FORDERID int null");
            sb.AppendLine(" ,FBILLTYPEID nvarchar(100) null");
            sb.AppendLine(" ,FBILLTYPENAME nvarchar(100) null");
            sb.AppendLine(" ,FBILLNO nvarchar(100) null");
            sb.AppendLine(" ,FDATE Datetime null");
            sb.AppendLine(" ,FCURRENTNAME nvarchar(100) null");
            sb.AppendLine(" ,FCUSTOMERID nvarchar(100) null");
            sb.AppendLine(" ,FCUSTOMERNAME nvarchar(255) null");
            sb.AppendLine(" ,FSALEORG nvarchar(100) null");
            sb.AppendLine(" ,FSALEORGID nvarchar(100) null");
            sb.AppendLine(" ,FSALEORGNAME  nvarchar(100)   null");
            sb.AppendLine(" ,FSALEDEPTID nvarchar(100) null");
            sb.AppendLine(" ,FSALEDEPTNAME  nvarchar(255) null");
            sb.AppendLine(" ,FSALEGROUPID  nvarchar(100) null");
            sb.AppendLine(" ,FSALEGROUPNAME nvarchar(255) null");
            sb.AppendLine(" ,FSALERID  nvarchar(100) null");
            sb.AppendLine(" ,FSALERNAME nvarchar(255) null");
            sb.AppendLine(" ,FMATERIALID nvarchar(100) null");
            sb.AppendLine(" ,FMATERIALNUMBER nvarchar(100) null");
            sb.AppendLine(" ,FMATERIALNAME nvarchar(255) null");
            sb.AppendLine(" ,FMATERIALTYPE nvarchar(100) null");
            sb.AppendLine(" ,FMAPID nvarchar(100) null");
            sb.AppendLine(" ,FMAPNUMBER nvarchar(255) null");
            sb.AppendLine(" ,FMAPNAME nvarchar(255) null");
            sb.AppendLine(" ,FUNITID  int null  ");
            sb.AppendLine(" ,FUNIT  nvarchar(100) null ");
            sb.AppendLine(" ,FPRICEUNITID  int null  ");
            sb.AppendLine(" ,FPRICEUNIT  nvarchar(100) null ");
            sb.AppendLine(" ,FBASEUNITID_ID  int null ");
            sb.AppendLine(" ,FBASEUNITID nvarchar(100) null");
            // decimal(23,10) holds up to 13 digits before the point and 10 after, the same scale
            // used for every quantity and amount in this table.
            sb.AppendLine("  ,FBillQTY  decimal(23,10)  null  ");
            sb.AppendLine("  ,FPRICE  decimal(23,10)  null  ");
            sb.AppendLine(" ,FTAXPRICE decimal(23,10) null");
            sb.AppendLine("  ,FBillAMOUNT  decimal(23,10)  null  ");
            sb.AppendLine(" ,FALLAMOUNT decimal(23,10) null");
            sb.AppendLine(" ,FDELIVERYDATE datetime null ");
            sb.AppendLine(" ,FPLANDELIVERYDATE datetime null ");
            sb.AppendLine(" ,FMRPFREEZESTATUS nvarchar(100) null ");
            sb.AppendLine(" ,FMRPTERMINATESTATUS nvarchar(100) null ");
            sb.AppendLine(" ,FCLOSESTATUS nvarchar(100) null ");
            sb.AppendLine(" ,FMRPCLOSESTATUS nvarchar(100) null ");
            sb.AppendLine(" ,FDOCUMENTSTATUS nvarchar(100) null ");
            sb.AppendLine(" ,FADVANCEAMOUNT decimal(23,10) null ");
            sb.AppendLine(" ) ");
            // DDL has no parameters, so an empty parameter list is attached; the caller executes
            // the whole list, usually after queuing several CREATE TABLE statements.
            lstTable.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();


        }
        /// <summary>
        /// Layout of the flow table written by InsertFlowData and InsertCustomFlowData. Each row
        /// pairs one order entry (FORDERID, FBASEORDERQTY, FBASECAlCQTY) with at most one delivery
        /// notice (FDENOID), outbound (FOUTID, FOUTTYPE), return notice (FRETNOID), return
        /// (FRETURNID, FRETURNTYPE) and receivable (FRECID, FOPENQTY, FBASERECQTY, FRECPRICEQTY)
        /// entry, and FSEQ numbers the rows. Some columns, such as FGROUPID and FSOCID, are not
        /// written by those two methods.
        /// </summary>
        public static void CreateFlowTable(Context ctx, string flowTable, List<SqlObject> lstTable)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(" CREATE TABLE {0}", flowTable));
            sb.AppendLine("(");
            sb.AppendLine(" FSEQ INT NULL ");
            sb.AppendLine(" ,FGROUPID INT NULL ");
            sb.AppendLine(" ,FORDERID INT NULL");
            sb.AppendLine(" ,FBASEORDERQTY DECIMAL(23,10) ");
            // FBASECAlCQTY is spelled with this mixed case in both insert methods too; keep every
            // spelling in step if it is renamed.
            sb.AppendLine(" ,FBASECAlCQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FDENOID INT NULL");
            sb.AppendLine(" ,FBASEDENOQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FOUTID INT NULL");
            sb.AppendLine(" ,FOUTTYPE INT NULL");
            sb.AppendLine(" ,FBASEOUTQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FRETNOID INT NULL");
            sb.AppendLine(" ,FBASERETQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FRETURNSID INT NULL");
            sb.AppendLine(" ,FRETURNID INT NULL");
            sb.AppendLine(" ,FRETURNTYPE INT NULL");
            sb.AppendLine(" ,FBASERETURNQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FSOCID INT NULL");
            sb.AppendLine(" ,FBASESOCQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FSICID INT NULL");
            sb.AppendLine(" ,FBASESICQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FRECSID INT NULL");
            sb.AppendLine(" ,FRECID INT NULL");
            sb.AppendLine(" ,FOPENQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FBASERECQTY DECIMAL(23,10) ");
            sb.AppendLine(" ,FRECPRICEQTY DECIMAL(23,10) ");
            sb.AppendLine(" )");
            lstTable.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
        }

        /// <summary>
        /// 创建临时应收类单据内码表
        /// </summary>
        public static void CreateReceivableTable(string receivableTable, List<SqlObject> lstTable)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(" CREATE TABLE {0}", receivableTable));
            sb.AppendLine("(");
            sb.AppendLine("  FID INT NULL ");
            // nvarchar(1000) leaves room for long bill numbers coming from match log tables.
            sb.AppendLine("  ,FRECBILLNO  nvarchar(1000) NULL ");
            sb.AppendLine(" ,FRECID INT NULL ");
            sb.AppendLine(" ,FALLAMOUNTFOR DECIMAL(23,10) NULL");
            sb.AppendLine(" ,FRECEIVEAMOUNT DECIMAL(23,10)  NULL");
            sb.AppendLine(" ,FNRECEIPTAMOUNT DECIMAL(23,10)  NULL");
            sb.AppendLine(" ,FROWAMOUNTFOR DECIMAL(23,10)  NULL");
            sb.AppendLine(" ,FCHARGEOFFBILLNO  nvarchar(1000) NULL ");
            sb.AppendLine(" ,FCHARGEOFFAMOUNT DECIMAL(23,10)  NULL");
            sb.AppendLine(" ,FSEQ INT NULL");
            sb.AppendLine(" )");
            lstTable.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();

        }
        /// <summary>
        /// 创建临时应收类单据内码表
        /// </summary>
        public static void CreateReceivableHelpTable(string receivableHelpTable, List<SqlObject> lstTable)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(" CREATE TABLE {0}", receivableHelpTable));
            sb.AppendLine("(");
            sb.AppendLine("  FID INT NULL ");
            sb.AppendLine("  ,FRECBILLNO  nvarchar(1000) NULL ");
            sb.AppendLine(" ,FALLAMOUNTFOR DECIMAL(23,10) NULL");
            sb.AppendLine(" ,FRECEIVEAMOUNT DECIMAL(23,10)  NULL");
            sb.AppendLine(" ,FNRECEIPTAMOUNT DECIMAL(23,10)  NULL");
            sb.AppendLine(" ,FCHARGEOFFBILLNO  nvarchar(1000) NULL ");
            sb.AppendLine(" ,FCHARGEOFFAMOUNT DECIMAL(23,10)  NULL");
            sb.AppendLine(" )");
            lstTable.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
        }
        /// <summary>
        /// 创建临时计算表
        /// </summary>
        public static void CreateTmpRptTable(string rptTableName, List<SqlObject> lstTable)
        {
            // Builds the main per-row computation table of the report; amounts and quantities use
            // decimal(24,10), one digit wider than the flow and filter tables, so copying values
            // from those tables cannot overflow.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(" CREATE TABLE {0} (  ", rptTableName));
            // Precision, price and amount digit columns are kept per row so later rounding can use
            // each row's own settings.
            sb.AppendLine(" FPRECISION INT,"); //处理精度
            sb.AppendLine(" FPRICEDIGITS INT,");
            sb.AppendLine(" FAMOUNTDIGITS INT,");

            sb.AppendLine("     FSALEORGID int null,  ");
            sb.AppendLine("     FSALEORGNUMBER NVARCHAR(100),");
            sb.AppendLine("     FSALEORGNAME nvarchar(100) null ,");
            sb.AppendLine("     FID INT,");            // 订单id
            sb.AppendLine("     FORDERID INT,");            // 订单分录id
            sb.AppendLine("     FRECID INT,");
            sb.AppendLine("     FBILLNO varchar(80) null ,  ");
            sb.AppendLine("     FBILLTYPE nvarchar(100) null ,  ");// 订单类型
            sb.AppendLine("     FDATE DateTime ,  ");
            sb.AppendLine("     FSALEDEPTID int null,  ");
            sb.AppendLine("     FSALEDEPT  nvarchar(255) null,  ");// 销售部门
            sb.AppendLine("     FSALEGROUPID int null,  ");
            sb.AppendLine("     FSALEGROUP  nvarchar(255) null, ");// 销售组
            sb.AppendLine("     FSALERID int null,  ");
            sb.AppendLine("     FSALERNUMBER nvarchar(100) null,  ");
            sb.AppendLine("     FSALES  nvarchar(255) null, ");// 销售员
            sb.AppendLine("     FCUSTID INT NULL, ");
            sb.AppendLine("     FCUSTOMERNUMBER nvarchar(100) null,  ");
            sb.AppendLine("     FCUSTOMERNAME nvarchar(255)  null, ");
            sb.AppendLine(" FDELIVERYDAY DateTime , ");
            sb.AppendLine(" FASSOCIATEMARGIN DECIMAL(24,10),");//关联毛利
            sb.AppendLine(" FMATERIALID  INT  null, ");
            sb.AppendLine(" FMATERIALNUMBER  nvarchar(100)  null, ");
            sb.AppendLine(" FMATERIALNAME  nvarchar(255)  null, ");
            sb.AppendLine(" FMAPID  nvarchar(100)  null, ");
            sb.AppendLine(" FMAPNUMBER  nvarchar(255)  null, ");
            sb.AppendLine(" FMAPNAME  nvarchar(255)  null, ");
            sb.AppendLine(" FMATERIALGROUP  int  null , ");
            sb.AppendLine(" FMATERIALGROUPNAME nvarchar(100)  null , ");
            sb.AppendLine(" FSPECIFICATION nvarchar(510) null, "); // 规格
            sb.AppendLine(" FAuxPropId int default 0, ");
            sb.AppendLine(" FAuxProp nvarchar(1500) null,  ");// 辅助属性
            sb.AppendLine(" FUNITID  nvarchar(100) null, ");
            sb.AppendLine(" FUNITNAME  nvarchar(100) null, ");
            sb.AppendLine(" FPRICEUNITID  nvarchar(100) null, ");
            sb.AppendLine(" FPRICEUNITNAME  nvarchar(100) null, ");
            sb.AppendLine(" FRECUNITID INT NULL,");//应收-价格单位
            sb.AppendLine(" FCURRENCYID INT NULL,  ");
            sb.AppendLine(" FMONEYTYPE nvarchar(100) null,");
            sb.AppendLine(" FPRICE  decimal(24,10)  null , ");
            sb.AppendLine(" FCHARGE  decimal(24,10)  null , ");
            sb.AppendLine(" FCLOSESTATUS  nvarchar(10)  null , ");
            sb.AppendLine(" FMRPCLOSESTATUS  nvarchar(10)  null , ");
            sb.AppendLine(" FMRPTERMINATESTATUS  nvarchar(10)  null , ");
            sb.AppendLine(" FSOQTY DECIMAL(24,10),");
            sb.AppendLine(" FORDERCHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FSOAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FSQTY DECIMAL(24,10),");
            sb.AppendLine(" FDELIPRICEUNITID int, ");
            sb.AppendLine(" FDELICHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FSAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FALREADYQTY DECIMAL(24,10),");
            sb.AppendLine(" FOUTPRICEUNITID int,  ");
            sb.AppendLine(" FHAVEOUTCHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FALREADYAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FNOTQTY DECIMAL(24,10),");
            sb.AppendLine(" FNOTOUTCHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FNOTAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FRETURNPQTY DECIMAL(24,10),");
            sb.AppendLine(" FRETNOTICEPRICEUNITID int, ");
            sb.AppendLine(" FRETURNPCHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FRETURNPAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FRETURNSQTY DECIMAL(24,10),");
            sb.AppendLine(" FRETURNPRICEUNITID int, ");
            sb.AppendLine(" FRETURNCHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FRETURNSAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FRECQTY DECIMAL(24,10),");
            sb.AppendLine(" FRECEPRICEUNITID int, ");
            sb.AppendLine(" FRECECHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FRECAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FRECZGAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FRECCWAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FRECNQTY DECIMAL(24,10),");
            sb.AppendLine(" FRECNCHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FRECNAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FWRITEOFFAMOUNT DECIMAL(24,10),");//核销金额
            sb.AppendLine(" FSETACCOUNTTYPE  nvarchar(100)  null , ");
            sb.AppendLine(" FINVOECEQTY DECIMAL(24,10),");
            sb.AppendLine(" FINVOECECHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FNVOECEAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FNINVOECEQTY DECIMAL(24,10),");
            sb.AppendLine(" FNINVOECECHARGEQTY DECIMAL(24,10),");
            sb.AppendLine(" FNNVOECEAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FRECEIPTAMOUNT DECIMAL(24,10),");//收款金额
            sb.AppendLine(" FNRECEIPTAMOUNT DECIMAL(24,10),");
            sb.AppendLine(" FCHARGEOFFAMOUNT DECIMAL(24,10),");//冲销金额
            sb.AppendLine(" FADVANCEAMOUNT DECIMAL(24,10),");//预收款核销金额
            
            //增加基本单位相关字段  
            sb.AppendLine("     FBASEUNITID_ID  int  not null default (0), ");
            sb.AppendLine("     FBASEUNITID nvarchar(100) null,");
            sb.AppendLine("     FORDERBASEQTY decimal(24,10) null default(0),");
            sb.AppendLine("     FBASEPRICE decimal(24,10) null default(0),");
            sb.AppendLine("     FDELIVERYNOTICEQTY decimal(24,10) null default(0),");
            sb.AppendLine("     FDELIVERYQTY decimal(24,10) null default(0),");
            sb.AppendLine("     FUNDELIVERYQTY decimal(24,10) null default(0),");
            sb.AppendLine("     FRETURNNOTICEQTY decimal(24,10) null default(0),");
            sb.AppendLine("     FRETURNBASEQTY decimal(24,10) null default(0),");
            sb.AppendLine("     FRECEIVEQTY decimal(24,10) null default(0),");
            sb.AppendLine("     FUNCONFIRMQTY decimal(24,10) null default(0),");
            sb.AppendLine("     FBASEINVOICEQTY decimal(24,10) null default(0),");

            sb.AppendLine("     FISRECMAT  char(1)  null,");
            sb.AppendLine("     FRECEIPTAMOUNTRATIO decimal(24,10)  null default(0),");
            sb.AppendLine("     FNRECEIPTAMOUNTRATIO decimal(24,10)  null default(0),");
            sb.AppendLine("     FPROVINCIAL   nvarchar(300)  null,");
            sb.AppendLine("     FPROVINCE  nvarchar(100)  null,");
            sb.AppendLine("     FCITY  nvarchar(100)  null,");
            sb.AppendLine(" FRECSKAMOUNT DECIMAL(24,10),");//收款冲销金额
            // Every preceding column line ends with a comma and this one closes the statement, so
            // a new column must be added above it or the closing parenthesis must move.
            sb.AppendLine(" FROWNO INT  )   ");
            lstTable.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
        }

        /// <summary>
        /// 创建临时计算表
        /// </summary>
        public static void CreateDetailTable(string noCalTable, List<SqlObject> lstTable)
        {
            // Builds the intermediate detail table; unlike CreateTmpRptTable none of its columns
            // has a default, so omitted columns are NULL and sums over them need NULL handling.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(" CREATE TABLE {0} ( ", noCalTable));
            sb.AppendLine(" FROW INT,");
            sb.AppendLine(" FORDERQTY DECIMAL(23,10) , ");
            sb.AppendLine(" FORDERPRICEUNITID int , ");
            sb.AppendLine(" FORDERCHARGEQTY DECIMAL(23,10) , ");
            sb.AppendLine(" FORDERID INT, ");
            sb.AppendLine(" FRECEIVERID INT, ");
            sb.AppendLine(" FSOFID INT, ");
            sb.AppendLine(" FRECID INT, ");
            sb.AppendLine(" FDELIVERQTY DECIMAL(23,10), ");
            sb.AppendLine(" FDELIPRICEUNITID int, ");
            sb.AppendLine(" FDELICHARGEQTY DECIMAL(23,10), ");
            sb.AppendLine(" FDELIAMOUNT DECIMAL(23,10),");
            sb.AppendLine(" FOUTQTY DECIMAL(23,10),  ");
            sb.AppendLine(" FOUTPRICEUNITID int,  ");
            sb.AppendLine(" FOUTCHARGEQTY DECIMAL(23,10),  ");
            sb.AppendLine(" FOUTAMOUNT DECIMAL(23,10),");
            sb.AppendLine(" FREMAINOUTQTY DECIMAL(23,10),  ");
            sb.AppendLine(" FNOTOUTCHARGEQTY DECIMAL(23,10),  ");
            sb.AppendLine(" FRETNOTICEQTY DECIMAL(23,10),");
            sb.AppendLine(" FRETNOTICEPRICEUNITID int, ");
            sb.AppendLine(" FRETNOTICECHARGEQTY DECIMAL(23,10), ");
            sb.AppendLine(" FRETURNSAMOUNT DECIMAL(23,10), ");
            sb.AppendLine(" FRETURNQTY DECIMAL(23,10), ");
            sb.AppendLine(" FRETURNPRICEUNITID int, ");
            sb.AppendLine(" FRETURNCHARGEQTY DECIMAL(23,10), ");
            sb.AppendLine(" FRETURNPAMOUNT DECIMAL(23,10), ");
            sb.AppendLine(" FARQTY  DECIMAL(23,10),");
            sb.AppendLine(" FARPRICEUNITID int, ");
            sb.AppendLine(" FARCHARGEQTY DECIMAL(23,10), ");
            sb.AppendLine(" FARAMOUNT DECIMAL(23,10), ");
            sb.AppendLine(" FARZGAMOUNT DECIMAL(23,10), ");
            sb.AppendLine(" FARCWAMOUNT DECIMAL(23,10), ");
            sb.AppendLine(" FWRITEOFFAMOUNT DECIMAL(23,10), ");
            sb.AppendLine(" FSETACCOUNTTYPE  nvarchar(100)  null , ");
            sb.AppendLine(" FIAMOUNT DECIMAL(23,10), ");
            sb.AppendLine(" FIQTY DECIMAL(23,10),");
            sb.AppendLine(" FIPRICEUNITID int, ");
            sb.AppendLine(" FICHARGEQTY DECIMAL(23,10), ");
            sb.AppendLine(" FNIAMOUNT DECIMAL(23,10), ");
            sb.AppendLine(" FNIQTY DECIMAL(23,10),");
            sb.AppendLine(" FNIPRICEUNITID int, ");
            sb.AppendLine(" FNICHARGEQTY DECIMAL(23,10), ");
            sb.AppendLine(" FICAMOUNT DECIMAL(23,10),");
            sb.AppendLine(" FICQTY DECIMAL(23,10),");
            sb.AppendLine(" FNICAMOUNT DECIMAL(23,10),");
            sb.AppendLine(" FNICQTY DECIMAL(23,10),");
            sb.AppendLine(" FCHARGEOFFAMOUNT DECIMAL(23,10),");//冲销金额
            //增加基本单位相关字段  
            sb.AppendLine("     FBASEUNITID_ID  int, ");
            sb.AppendLine("     FBASEUNITID nvarchar(100),");
            sb.AppendLine("     FORDERBASEQTY decimal(24,10),");
            sb.AppendLine("     FBASEPRICE decimal(24,10),");
            sb.AppendLine("     FDELIVERYNOTICEQTY decimal(24,10),");
            sb.AppendLine("     FDELIVERYQTY decimal(24,10),");
            sb.AppendLine("     FUNDELIVERYQTY decimal(24,10),");
            sb.AppendLine("     FRETURNNOTICEQTY decimal(24,10),");
            sb.AppendLine("     FRETURNBASEQTY decimal(24,10),");
            sb.AppendLine("     FRECEIVEQTY decimal(24,10),");
            sb.AppendLine("     FUNCONFIRMQTY decimal(24,10),");
            // The last column has no trailing comma because the next line closes the column list.
            sb.AppendLine("     FBASEINVOICEQTY decimal(24,10)");
            sb.AppendLine(" )");
            lstTable.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();
        }




        public static List<BaseDataTempTable> GetBaseDataTempTable(Context ctx, List<long> orgIdList, string formId)
        {
            // Returns null, not an empty list, when orgIdList has no items; the result is passed
            // on to GetFilterOrder, which hands it to GetBaseDataIsolationSql. A null orgIdList
            // makes Any throw ArgumentNullException.
            List<BaseDataTempTable> listBaseDataTempTable = null;
            if (orgIdList.Any())
            {
                var permissionService = Kingdee.BOS.Contracts.ServiceFactory.GetPermissionService(ctx);
                listBaseDataTempTable = permissionService.GetBaseDataTempTable(ctx, formId, orgIdList);
            }
            return listBaseDataTempTable;
        }

        /// <summary>
        /// 临时表插入销售订单内码
        /// </summary>
        public static void GetFilterOrder(Context ctx, string filterTable, bool bNeedAdvanceFilter, string sqlWhere, string orgList, List<BaseDataTempTable> listBaseDataTempTable, string sReportId, List<long> Fids, List<long> FEntryIds)
        {
            // Builds one INSERT…SELECT into filterTable and runs it at once. With
            // bNeedAdvanceFilter it fills all descriptive columns through LEFT JOINs, so entries
            // missing master data still appear; otherwise it fills only FORDERID through INNER
            // JOINs, so entries lacking material, currency name, customer, organization or base
            // unit rows are dropped. The same WHERE tail follows both: sqlWhere, the id filters,
            // group isolation, the report data rule and the sales order data rule. sqlWhere may
            // only use aliases joined in the chosen branch, such as V, P, PD, TM, TB, CUST, ORG,
            // DEPT, VSM and VGR in the plain branch.
            string filterGroupDataIsolation = string.Empty;

            // 设置组织隔离标准
            BusinessGroupDataIsolationArgs isolationArgs = new BusinessGroupDataIsolationArgs();
            // These keys are pasted as column names into the isolation filter, and the parameter
            // object and key are read for each selected organization to decide whether that
            // organization applies group isolation.
            isolationArgs.OrgIdKey = "FSALEORGID";  // 组织列名
            isolationArgs.PurchaseParameterKey = "GroupDataIsolation";  // 参数key
            isolationArgs.PurchaseParameterObject = "SAL_SystemParameter";   // 参数元数据
            isolationArgs.BusinessGroupKey = "FSALEGROUPID";
            isolationArgs.OperatorType = "XSY"; // 销售员

            // 获取组织隔离
            filterGroupDataIsolation = GetfilterGroupDataIsolation(ctx, orgList, isolationArgs);

            // 是否客户物料
            bool bIsCustomMaterial = IsTableForCustMaterialMapping(ctx);

            // lstrSql ends up holding exactly one statement, the INSERT, which is run at the end
            // of the method.
            List<SqlObject> lstrSql = new List<SqlObject>();
            StringBuilder sbTousunSql = new StringBuilder();

            // The advanced branch feeds the filter table's descriptive columns; the plain branch
            // fills only the id column used by GetEntryIds and InsertCustomFlowData.
            if (bNeedAdvanceFilter)
            {
                sbTousunSql.AppendLine(string.Format(" INSERT /*+append*/ INTO {0} ", filterTable));
                sbTousunSql.AppendLine("(");
                sbTousunSql.AppendLine(" FORDERID,FBILLTYPEID,FBILLTYPENAME,FBILLNO,FDATE,FCURRENTNAME,FCUSTOMERID,FCUSTOMERNAME,");
                sbTousunSql.AppendLine(" FSALEORGID,FSALEORGNAME,FSALEDEPTID,FSALEDEPTNAME,FSALEGROUPID,FSALEGROUPNAME, ");
                sbTousunSql.AppendLine(" FSALERID,FSALERNAME,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALTYPE,");
                sbTousunSql.AppendLine(" FMAPID,FMAPNUMBER,FMAPNAME,");
                sbTousunSql.AppendLine(" FUNITID,FUNIT,FPRICEUNITID,FPRICEUNIT,FBASEUNITID_ID,FBASEUNITID,");
                sbTousunSql.AppendLine(" FBillQTY,FPRICE,FTAXPRICE,FBillAMOUNT,FALLAMOUNT,");
                sbTousunSql.AppendLine(" FDELIVERYDATE,FPLANDELIVERYDATE,FMRPFREEZESTATUS,FMRPTERMINATESTATUS,");
                sbTousunSql.AppendLine(" FCLOSESTATUS,FMRPCLOSESTATUS,FDOCUMENTSTATUS,FADVANCEAMOUNT");
                sbTousunSql.AppendLine(")");

                // P.FENTRYID is stored as FORDERID, so in these tables the order id is the sales
                // order entry id, not the header FID.
                sbTousunSql.AppendLine("  SELECT P.FENTRYID FORDERID, V.FBILLTYPEID, BL.FNAME FBILLTYPENAME,V.FBILLNO,V.FDATE,TCL.fname FCURRENTNAME,");
                sbTousunSql.AppendLine(" CUST.FNUMBER FCUSTOMERID ,CL.FNAME FCUSTOMERNAME ,ORG.FNUMBER FSALEORGID,OL.FNAME FSALEORGNAME ,");
                sbTousunSql.AppendLine(" DEPT.FNUMBER FSALEDEPTID ,DL.FNAME FSALEDEPTNAME,VGR.FNUMBER FSALEGROUPID,VGL.FNAME FSALEGROUPNAME,");
                sbTousunSql.AppendLine("  VSM.FNUMBER FSALERID,VSL.FNAME FSALERNAME,");
                sbTousunSql.AppendLine(" P.FMATERIALID,TM.FNUMBER FMATERIALNUMBER,TML.FNAME FMATERIALNAME,TBY.FNAME FMATERIALTYPE,");
                sbTousunSql.AppendLine(" P.FMAPID,VCM.FNUMBER AS FMAPNUMBER,VCML.FNAME AS FMAPNAME,");
                sbTousunSql.AppendLine(" P.FUNITID,TBU.FNAME AS FUNIT,PF.FPRICEUNITID,TBU2.FNAME AS FPRICEUNIT,P.FBASEUNITID AS FBASEUNITID_ID,TBU3.FNAME AS FBASEUNITID,");
                sbTousunSql.AppendLine(" P.FQTY,PF.FPRICE,PF.FTAXPRICE,PF.FAMOUNT,PF.FALLAMOUNT,");
                sbTousunSql.AppendLine(" PD.FDELIVERYDATE,PD.FPLANDELIVERYDATE,P.FMRPFREEZESTATUS,P.FMRPTERMINATESTATUS,");
                sbTousunSql.AppendLine(" V.FCLOSESTATUS,P.FMRPCLOSESTATUS,V.FDOCUMENTSTATUS, RECAMOUNTTABLE.FADVANCEAMOUNT");
                sbTousunSql.AppendLine(" FROM  T_SAL_ORDER V");
                // LEFT JOIN keeps an order header with no entries as one row whose FORDERID is
                // NULL.
                sbTousunSql.AppendLine(" LEFT JOIN T_SAL_ORDERENTRY P ON P.FID=V.FID");
                sbTousunSql.AppendLine(" LEFT JOIN T_SAL_ORDERFIN TF ON TF.FID=P.FID");
                sbTousunSql.AppendLine(" LEFT JOIN T_SAL_ORDERENTRY_F PF ON PF.FENTRYID =P.FENTRYID");
                sbTousunSql.AppendLine(" LEFT JOIN T_SAL_ORDERENTRY_D PD ON PD.FENTRYID =P.FENTRYID");
                sbTousunSql.AppendLine(" LEFT JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=P.FMATERIALID");
                // IsTableForCustMaterialMapping decides whether the customer material mapping
                // comes from the T_V_ tables or from the V_ views; both pairs are joined with the
                // same aliases, VCM and VCML.
                if (bIsCustomMaterial)
                {
                    sbTousunSql.AppendLine(" LEFT  JOIN T_V_SAL_CUSTMATMAPPING VCM  ");
                    // Entries whose FMAPID is NULL or blank match no mapping row, so FMAPNUMBER
                    // and FMAPNAME stay NULL for them.
                    sbTousunSql.AppendLine(" ON P.FMAPID=VCM.FID AND ISNULL(P.FMAPID,' ')<>' ' ");
                    sbTousunSql.AppendLine(" LEFT  JOIN T_V_SAL_CUSTMATMAPPING_L VCML  ");
                    sbTousunSql.AppendLine(string.Format(" ON VCM.FID=VCML.FID AND  VCML.FLOCALEID={0} ", ctx.UserLocale.LCID));
                }
                else
                {
                    sbTousunSql.AppendLine(" LEFT  JOIN V_SAL_CUSTMATMAPPING VCM  ");
                    sbTousunSql.AppendLine(" ON P.FMAPID=VCM.FID AND ISNULL(P.FMAPID,' ')<>' ' ");
                    sbTousunSql.AppendLine(" LEFT  JOIN V_SAL_CUSTMATMAPPING_L VCML  ");
                    sbTousunSql.AppendLine(string.Format(" ON VCM.FID=VCML.FID AND  VCML.FLOCALEID={0} ", ctx.UserLocale.LCID));
                }

                sbTousunSql.AppendLine(" LEFT  JOIN t_BD_Unit_L TBU  ");
                // Every localized join filters on ctx.UserLocale.LCID, so names come out in the
                // user's language and are NULL when no row exists for that locale.
                sbTousunSql.AppendLine(string.Format(" ON TBU.FUNITID=P.FUNITID AND  TBU.FLOCALEID={0} ", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(" LEFT  JOIN t_BD_Unit_L TBU2  ");
                sbTousunSql.AppendLine(string.Format(" ON TBU2.FUNITID=PF.FPRICEUNITID AND  TBU2.FLOCALEID={0} ", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(" LEFT  JOIN t_BD_Unit_L TBU3  ");
                sbTousunSql.AppendLine(string.Format(" ON TBU3.FUNITID=P.FBASEUNITID AND  TBU3.FLOCALEID={0} ", ctx.UserLocale.LCID));
                //2020.12.28 BUG-988926 【销售】销售订单明细表/销售执行统计表关联客户预收款不显示客户未开票预收款
                string sTableRec = @"
(SELECT TSOP.FID, SUM(TSOPE.FAMOUNT) FADVANCEAMOUNT
FROM T_SAL_ORDERPLAN TSOP
INNER JOIN T_SAL_ORDERPLANENTRY TSOPE ON TSOPE.FENTRYID = TSOP.FENTRYID
WHERE TSOP.FNEEDRECADVANCE = 1
GROUP BY TSOP.FID) RECAMOUNTTABLE";
                // The derived table sums plan entry FAMOUNT for plans flagged FNEEDRECADVANCE = 1
                // per order FID and is joined on V.FID, so every entry of an order carries the
                // same header total: plan amounts 300 and 200 on an order with three entries give
                // FADVANCEAMOUNT 500 on all three rows.
                sbTousunSql.AppendLine(string.Format(" Left JOIN {0} ON RECAMOUNTTABLE.FID = V.FID", sTableRec));
                sbTousunSql.AppendLine("   LEFT JOIN T_BD_MATERIALBASE TB ON TB.FMATERIALID=P.FMATERIALID ");
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN T_BD_MATERIALCATEGORY_L TBY ON TBY.FCATEGORYID=TB.FCATEGORYID AND TBY.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN T_BD_CURRENCY_L TCL ON TCL.FCURRENCYID=TF.FSETTLECURRID AND TCL.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN T_BD_MATERIAL_L TML ON TML.FMATERIALID=P.FMATERIALID AND TML.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(" LEFT JOIN T_BD_CUSTOMER CUST ON CUST.FCUSTID=V.FCUSTID ");
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN T_BD_CUSTOMER_L CL ON CL.FCUSTID=V.FCUSTID   AND CL.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(" LEFT JOIN T_BD_CUSTOMERGROUP CUSTG ON CUSTG.FID=CUST.FPRIMARYGROUP ");
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN T_BD_CUSTOMERGROUP_L CUSTGL ON CUSTGL.FID=CUSTG.FID  AND CUSTGL.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS  ORG ON ORG.FORGID=V.FSALEORGID  ");
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN T_ORG_ORGANIZATIONS_L  OL ON OL.FORGID=V.FSALEORGID   AND OL.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(" LEFT JOIN T_BD_DEPARTMENT  DEPT ON DEPT.FDEPTID=V.FSALEDEPTID ");
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN T_BD_DEPARTMENT_L  DL ON DL.FDEPTID=V.FSALEDEPTID   AND DL.FLOCALEID={0}", ctx.UserLocale.LCID));
                // The sales group view is matched on FENTRYID, while the salesman view below is
                // matched on FID.
                sbTousunSql.AppendLine(" LEFT JOIN V_BD_SALEGROUP VGR ON VGR.FENTRYID=V.FSALEGROUPID");
                //增加表T_BD_SALEGROUP和T_BD_SALEGROUP_L的连接，关联销售组相关的数据。2019-6-13
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN V_BD_SALEGROUP_L VGL ON VGL.FENTRYID=V.FSALEGROUPID  AND VGL.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(" LEFT JOIN V_BD_SALESMAN VSM ON VSM.FID=V.FSALERID");
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN V_BD_SALESMAN_L VSL ON VSL.FID=V.FSALERID  AND VSL.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(string.Format(" LEFT JOIN T_BAS_BILLTYPE_L BL ON BL.FBILLTYPEID=V.FBILLTYPEID AND BL.FLOCALEID={0}", ctx.UserLocale.LCID));
            }
            else
            {
                // Plain branch: only FORDERID is inserted, and the remaining filter table columns
                // are NULL.
                sbTousunSql.AppendLine(string.Format(" INSERT /*+append*/ INTO {0} ", filterTable));
                sbTousunSql.AppendLine("(FORDERID ");
                sbTousunSql.AppendLine(")");
                sbTousunSql.AppendLine("  SELECT P.FENTRYID FORDERID");

                sbTousunSql.AppendLine(" FROM  T_SAL_ORDER V");
                sbTousunSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY P ON P.FID=V.FID");
                sbTousunSql.AppendLine(" INNER JOIN T_SAL_ORDERFIN TF ON TF.FID=P.FID");
                sbTousunSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY_D PD ON PD.FENTRYID =P.FENTRYID");
                sbTousunSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=P.FMATERIALID");
                sbTousunSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TB ON TB.FMATERIALID=P.FMATERIALID ");
                // Both currency joins are INNER, so an entry whose settlement currency has no name
                // in the user's locale is left out of the filter table.
                sbTousunSql.AppendLine(" INNER JOIN T_BD_CURRENCY TBCU ON TF.FSETTLECURRID=TBCU.FCURRENCYID");
                sbTousunSql.AppendLine(string.Format(" INNER JOIN T_BD_CURRENCY_L TCL ON TCL.FCURRENCYID=TF.FSETTLECURRID AND TCL.FLOCALEID={0}", ctx.UserLocale.LCID));
                sbTousunSql.AppendLine(" INNER JOIN T_BD_CUSTOMER CUST ON CUST.FCUSTID=V.FCUSTID ");
                sbTousunSql.AppendLine(" INNER JOIN T_ORG_ORGANIZATIONS  ORG ON ORG.FORGID=V.FSALEORGID  ");
                // The base unit comes from the material's base data (TB.FBASEUNITID), not from the
                // order entry, so a material without a matching unit row drops the entry.
                sbTousunSql.AppendLine(" INNER JOIN T_BD_UNIT TBUT ON TB.FBASEUNITID=TBUT.FUNITID");
                // These three are LEFT joins so that the VSM, DEPT and VGR aliases exist for
                // sqlWhere and the isolation filter even when an order has no salesman, department
                // or group.
                sbTousunSql.AppendLine(" LEFT JOIN V_BD_SALESMAN VSM ON VSM.FID=V.FSALERID");
                sbTousunSql.AppendLine(" LEFT JOIN T_BD_DEPARTMENT  DEPT ON DEPT.FDEPTID=V.FSALEDEPTID ");
                sbTousunSql.AppendLine(" LEFT JOIN V_BD_SALEGROUP VGR ON VGR.FENTRYID=V.FSALEGROUPID");
            }


            // WHERE 1=1 lets every later condition start with AND, whichever ones are present.
            sbTousunSql.AppendLine(" WHERE 1=1 ");
            if (!string.IsNullOrWhiteSpace(sqlWhere) && sqlWhere.Length > 0)
            {
                // sqlWhere is inserted verbatim, so it must be a complete condition without a
                // leading AND and must use this method's aliases.
                sbTousunSql.AppendLine(string.Format(" AND  {0}", sqlWhere));
            }

            //增加明细ID和FID过滤
            if (Fids != null && Fids.Any())
            {

                // A null or empty Fids adds no header filter at all, so every order passing the
                // other conditions is taken, not none. The ids reach the database as the @FID
                // table parameter split by fn_StrSplit, and the cardinality hint uses the distinct
                // count.
                sbTousunSql.AppendLine(string.Format(" AND exists(select {0} 1 from TABLE(fn_StrSplit(@FID,',',1)) tf where tf.FID=V.FID)", SCMCommonUtil.GetCardinalityString(ctx, "tf", Fids.Distinct().Count())));
            }
            if (FEntryIds != null && FEntryIds.Any())
            {

                // The split function's output column is named FID here too; it is compared with
                // the entry id P.FENTRYID, not with a header id.
                sbTousunSql.AppendLine(string.Format(" AND exists(select {0} 1 from TABLE(fn_StrSplit(@FENTRYID,',',1)) te where te.FID=P.FENTRYID)", SCMCommonUtil.GetCardinalityString(ctx, "te", FEntryIds.Distinct().Count())));
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterGroupDataIsolation))
            {
                // Empty when no selected organization uses group isolation or the user belongs to
                // no group; then nothing is restricted by group.
                sbTousunSql.AppendLine("  AND  " + filterGroupDataIsolation);
            }

            IBDCommonService bdService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(ctx);
            // The returned rule text is appended without an added AND, so it must carry its own
            // leading connector; listBaseDataTempTable may be null when no organization was
            // passed.
            String strDataRuleSQL = bdService.GetBaseDataIsolationSql(ctx, "T_BAS_RptDataRuleConfig", sReportId, listBaseDataTempTable);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strDataRuleSQL))
            {
                sbTousunSql.AppendLine(strDataRuleSQL);
            }

            IMetaDataService iMDS = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMetadata = iMDS.Load(ctx, "SAL_SaleOrder", true) as FormMetadata;
            // Sales order metadata supplies the subsystem and business info that the data rule
            // filter needs; the permission item id is a fixed value.
            DataRuleFilterParamenter filterParamenter = new DataRuleFilterParamenter("SAL_SaleOrder") { PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad", SubSystemId = formMetadata.BusinessInfo.GetForm().SubsysId, BusinessInfo = formMetadata.BusinessInfo };
            IPermissionService service = Kingdee.BOS.App.ServiceHelper.GetService<IPermissionService>();
            DataRuleFilterObject dataRuleFilter = service.LoadDataRuleFilter(ctx, filterParamenter);
            // Each detail's own DataRuleFilter text is replaced by 1=1 inside the combined filter,
            // which turns those parts off while keeping the boolean shape: (A) AND (B) with detail
            // B becomes (A) AND (1=1).
            if (!string.IsNullOrEmpty(dataRuleFilter.FilterString))
            {
                string filterSql = dataRuleFilter.FilterString;
                foreach (DataRuleFilterDetail filterDetail in dataRuleFilter.Detail)
                {
                    if (!string.IsNullOrEmpty(filterDetail.DataRuleFilter))
                    {
                        filterSql = filterSql.Replace(filterDetail.DataRuleFilter, "1=1");
                    }
                }
                if (!string.IsNullOrEmpty(filterSql))
                {
                    // The parentheses keep any OR inside the remaining rule from escaping the
                    // earlier AND conditions.
                    sbTousunSql.AppendLine(" AND (" + filterSql + ")");
                }

            }
            {
                List<SqlParam> parameters = new List<SqlParam>();
                {

                    //销售订单内码已知时，才进行默认条件FID=NULL过滤
                    SqlParam param = null;
                    // Each parameter is added under the same guard as its EXISTS condition above,
                    // so placeholders and parameters always appear together; Distinct removes
                    // repeated ids.
                    if (Fids != null && Fids.Any())
                    {
                        param = new SqlParam("@FID", KDDbType.udt_inttable, Fids.Distinct().ToArray());
                        parameters.Add(param);
                    }
                    //销售订单分录内码已知时，才进行默认条件FENTRYID=NULL过滤
                    if (FEntryIds != null && FEntryIds.Any())
                    {
                        param = new SqlParam("@FENTRYID", KDDbType.udt_inttable, FEntryIds.Distinct().ToArray());
                        parameters.Add(param);
                    }
                    lstrSql.Add(new SqlObject(sbTousunSql.ToString(), parameters));
                    sbTousunSql.Clear();
                    // The batch, with a time limit value of 300, runs here, unlike the Create*
                    // methods, which only queue their statements.
                    DBUtils.ExecuteBatchWithTime(ctx, lstrSql, 300);
                }
            }






        }

        /// <summary>
        /// 组织隔离处理
        /// 增加组织隔离
        /// queryParam 设置了组织隔离的值，有多个值时为all，needIsolation是优先于otherCondition的
        /// tsuOrgIds：通过页面的组织进行过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetfilterGroupDataIsolation(Context ctx, string orgList, BusinessGroupDataIsolationArgs isolationArgs)
        {
            // Splits orgList on commas and asks the system profile of each non-blank organization
            // id whether group isolation applies, sorting the ids into two lists. If any
            // organization needs isolation and the user has operator groups, the result restricts
            // the group column to the user's groups within those organizations, and organizations
            // without isolation are then OR-ed in whole. Example: orgList "1,2", only 1 isolated,
            // groups "10,11" gives ( (FSALEGROUPID IN (10,11) AND FSALEORGID IN(1)) OR FSALEORGID
            // IN (2)). With no isolated organization, or no groups, it returns an empty string.
            IxbeNo.SCM.Contracts.ICommonService commonService = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(ctx);
            string groupFilterString = string.Empty;
            #region

            // 获取隔离组织ID
            List<long> orgNeedIds = new List<long>();
            List<long> orgNotNeedIds = new List<long>();

            // A null orgList throws here; an empty string splits into one empty item, which is
            // skipped below.
            string[] strSelectedorgs = orgList.Split(',');

            foreach (string item in strSelectedorgs)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item))
                {
                    // Non-numeric items make Convert.ToInt64 throw FormatException; false is the
                    // default passed when the profile value is missing.
                    object isNeedBool = commonService.GetSystemProfile(ctx, Convert.ToInt64(item), isolationArgs.PurchaseParameterObject, isolationArgs.PurchaseParameterKey, false);

                    // Convert.ToBoolean treats a null profile value as false, so such an
                    // organization goes to the not-isolated list.
                    if (Convert.ToBoolean(isNeedBool))
                    {
                        orgNeedIds.Add(Convert.ToInt64(item));
                    }
                    else
                    {
                        orgNotNeedIds.Add(Convert.ToInt64(item));
                    }
                }
            }

            // 用户下的业务小组
            if (orgNeedIds != null && orgNeedIds.Count > 0)
            {
                // The groups are looked up for the current user and the operator type from
                // isolationArgs; their text form is placed inside IN (...), so it must already be
                // a comma-separated id list.
                var userGroupList = commonService.GetOperatorGroupIds(ctx, ctx.UserId, isolationArgs.OperatorType);

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(userGroupList))
                {
                    // Inside this block orgNeedIds always has items, so the first operand is
                    // already true and the group filter is always built here.
                    if (orgNeedIds != null && orgNeedIds.Count > 0 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgList))
                    {
                        groupFilterString = string.Format("  ({0} IN ({1}) AND {2} IN({3}))", isolationArgs.BusinessGroupKey, userGroupList, isolationArgs.OrgIdKey, string.Join<long>(",", orgNeedIds.ToArray()));
                    }

                    if (orgNotNeedIds != null && orgNotNeedIds.Count > 0)
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupFilterString) && orgNotNeedIds != null && orgNotNeedIds.Count > 0)
                        {
                            // Organizations without isolation are added with OR so their rows pass
                            // regardless of group.
                            groupFilterString = string.Format(" ({0} OR {1}  IN ({2})) ", groupFilterString, isolationArgs.OrgIdKey, string.Join<long>(",", orgNotNeedIds.ToArray()));
                        }

                    }
                }
            }
            #endregion

            return groupFilterString;
        }

        /// <summary>
        /// Reads the distinct FORDERID values of filterTable, narrowed by moreFilter, which must
        /// not be null and must not start with AND. The SELECT text goes out through filterSql
        /// before it runs; InsertFlowData appends AND NOT EXISTS to it and relies on its alias T1,
        /// its FORDERID column and its constant 0 feeding the T_SAL_ORDERENTRY_SID column.
        /// </summary>
        public static long[] GetEntryIds(Context ctx, string filterTable, string moreFilter, out string filterSql)
        {
            StringBuilder sbTousunSql = new StringBuilder();
            List<long> lstEntryId = new List<long>();
            sbTousunSql.AppendLine(string.Format(@"    SELECT DISTINCT FORDERID,0 AS T_SAL_ORDERENTRY_SID FROM {0} T1 WHERE 1=1 ", filterTable));
            if (moreFilter.Length > 0)
            {
                sbTousunSql.AppendLine(" AND " + moreFilter);
            }
            filterSql = sbTousunSql.ToString();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sbTousunSql.ToString()))
            {
                while (reader.Read())
                {
                    // DISTINCT gives no ordering, so the returned array follows whatever order the
                    // database returns.
                    long nEntryId = Convert.ToInt64(reader["FORDERID"]);
                    lstEntryId.Add(nEntryId);
                }
                reader.Close();
            }
            return lstEntryId.ToArray();
        }

        /// <summary>
        /// 复制符合条件单据业务信息
        /// </summary>
        internal static void GetNeedDataByFields(Context ctx, List<string> lstTable, string flowData, string flowDataTable, long[] entryIds)
        {
            // Copies link rows of the chosen order entries from flowData into a new table
            // flowDataTable, then clears outbound and return links made by documents flagged
            // FISGENFORIOS = '1'. For lstTable T_SAL_ORDERENTRY and T_SAL_OUTSTOCKENTRY the column
            // text becomes
            // T_SAL_ORDERENTRY,T_SAL_ORDERENTRY_SID,T_SAL_OUTSTOCKENTRY,T_SAL_OUTSTOCKENTRY_SID,
            // FIDENTITYID, five BIGINT columns. The two UPDATEs name the outbound and return entry
            // columns, so lstTable must contain both tables.
            StringBuilder strSql = new StringBuilder();
            StringBuilder headSql = new StringBuilder();
            List<SqlObject> lstrSql = new List<SqlObject>();
            foreach (string tableName in lstTable)
            {
                strSql.Append(string.Format("{0},{0}_SID,", tableName));
            }
            strSql.Append(" FIDENTITYID");

            // The same text is split on commas to get column names; FIDENTITYID keeps its leading
            // space, which SQL ignores.
            string[] tableColumns = strSql.ToString().Split(',');
            headSql.AppendLine(string.Format(" CREATE TABLE {0} ( ", flowDataTable));

            #region 创建tableName列表
            List<string> strlList = new List<string>();
            foreach (string column in tableColumns)
            {
                strlList.Add(string.Format(" {0} BIGINT NULL ", column));
            }

            string strColumns = string.Join(",", strlList.ToArray());
            headSql.AppendLine(string.Format(" {0} )", strColumns));
            lstrSql.Add(new SqlObject(headSql.ToString(), new List<SqlParam>()));
            headSql.Clear();
            #endregion

            #region 按订单复制数据
            // One column list serves as target and source, so flowData must hold columns with
            // exactly these names.
            headSql.AppendLine(string.Format(" INSERT INTO {0} ({1}) SELECT {2} FROM {3} T1", flowDataTable, strSql.ToString(), strSql.ToString(), flowData));
            // The T_SAL_ORDERENTRY column must exist in flowData; the @FID parameter carries entry
            // ids, not header ids.
            headSql.AppendLine(" WHERE EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@FID, ',',1)) B WHERE B.FID=T1.T_SAL_ORDERENTRY) ");

            SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, entryIds);
            lstrSql.Add(new SqlObject(headSql.ToString(), new List<SqlParam>() { param }));
            #endregion

            #region 清除已经生成物流数据
            // Outbound and return links from documents flagged FISGENFORIOS = '1' are set to 0
            // along with their SID, so those documents look unlinked in the copied data.
            strSql.Clear();
            headSql.Clear();
            //清除发货通知生成的物流
            headSql.AppendLine(string.Format(@" UPDATE {0} SET T_SAL_OUTSTOCKENTRY=0,T_SAL_OUTSTOCKENTRY_SId=0 
                                WHERE EXISTS(
                                SELECT 1 FROM T_SAL_OUTSTOCKENTRY OE INNER JOIN T_SAL_OUTSTOCKFIN OHF ON OHF.FID=OE.FID 
                                WHERE OHF.FISGENFORIOS='1' AND {0}.T_Sal_OUTSTOCKENTRY=OE.FENTRYID ) ", flowDataTable));
            lstrSql.Add(new SqlObject(headSql.ToString(), new List<SqlParam>()));

            //清除退货通知生成的物流
            headSql.Clear();
            headSql.AppendLine(string.Format(@" UPDATE {0} SET T_SAL_RETURNSTOCKENTRY=0,T_SAL_RETURNSTOCKENTRY_SId=0 
                                WHERE EXISTS(
                                SELECT 1 FROM T_SAL_RETURNSTOCKENTRY ORE INNER JOIN T_SAL_RETURNSTOCKFIN ORF ON ORF.FID=ORE.FID 
                                WHERE ORF.FISGENFORIOS='1' AND {0}.T_Sal_RETURNSTOCKENTRY=ORE.FENTRYID ) ", flowDataTable));
            lstrSql.Add(new SqlObject(headSql.ToString(), new List<SqlParam>()));

            // The four statements run in list order, so the table exists before the copy and the
            // copy is done before the UPDATEs clear links.
            DBUtils.ExecuteBatchWithTime(ctx, lstrSql, 300);
            #endregion
        }

        /// <summary>
        /// 物流刷流程数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void InsertFlowData(Context ctx, string flowTable, List<String> lstTable, string flowData, string filterSql, long[] entryIds, bool bIncludedUnfilledOrders)
        {
            // Rebuilds flowTable from the link data in flowData in one batch: remove rows linked
            // to nothing beyond the order, remove receivable-less rows that duplicate receivable
            // rows, add order entries from filterSql that have no row, fill a missing FIDENTITYID
            // with 1, and insert one numbered row per distinct link combination with audited base
            // quantities. It then adds indexes and cleans up: rows whose downstream document
            // belongs to another sales organization go, quantities per order, outbound, return and
            // receivable are summed onto one row, and each document id is kept on its lowest-FSEQ
            // row only.
            StringBuilder sbSql = new StringBuilder();
            StringBuilder headSql = new StringBuilder();
            StringBuilder condition = new StringBuilder();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSelectSql = new StringBuilder();
            List<string> tmpselectSql = new List<string>();
            string strOrderID = string.Empty;
            List<SqlObject> lstrSql = new List<Kingdee.BOS.App.Data.SqlObject>();
            // An empty or null lstTable returns before anything runs, so flowTable keeps whatever
            // rows it already had.
            if (lstTable == null || lstTable.Count <= 0)
            {
                return;
            }

            // The condition becomes AND ( 1=1 plus one AND table=0 per downstream table, for
            // example AND ( 1=1 AND T_SAL_DELIVERYNOTICEENTRY=0 AND T_SAL_OUTSTOCKENTRY=0 ); the
            // order entry table is never added, so rows linking only to an order are matched.
            condition.AppendLine("  AND ( 1=1");
            // index is the position of T_SAL_INITOUTSTOCKENTRY in lstTable and names its link
            // alias T{index} inside the outbound and return CASE text; it stays 0 when that table
            // is absent.
            int index = 0;
            for (int col = 0; col < lstTable.Count; col++)
            {
                //找出库单基准表
                if (lstTable[col].ToUpperInvariant().Equals("T_SAL_INITOUTSTOCKENTRY"))
                {
                    index = col;
                    break;
                }
            }

            // In every case the columns added to strSql match, in count and order, the values
            // added to strSelectSql (2, 2, 3, 3, 3 and 4), so the INSERT lines up.
            // T_SAL_INITOUTSTOCKENTRY adds no column of its own.
            for (int i = 0; i < lstTable.Count; i++)
            {
                // The match ignores case, but the names stored in tmpselectSql and used as column
                // names keep the caller's spelling.
                switch (lstTable[i].ToUpperInvariant())
                {

                    case "T_SAL_DELIVERYNOTICEENTRY":
                        strSql.Append(" FDENOID,FBASEDENOQTY,");

                        //发货通知单，已审核的数量才参与统计
                        //小数情况下，基准数量乘以交货比率与发货数量可能存在不一致的情况，出库时，更新计数已全出为其发货数量
                        strSelectSql.Append(string.Format(" T{0}.FENTRYID,CASE WHEN DV.FDOCUMENTSTATUS='C' THEN T{1}.FBASEUNITQTY ELSE NULL END AS FBASEDENOQTY,", i, i));
                        condition.Append(string.Format(" AND {0}=0 ", lstTable[i]));
                        // tmpselectSql gets the link column and its SID; the list becomes the
                        // projected and grouping columns of the deduplicating subquery V.
                        tmpselectSql.Add(lstTable[i]);
                        tmpselectSql.Add("T_SAL_DELIVERYNOTICEENTRY_SID");
                        break;
                    case "T_SAL_RETURNNOTICEENTRY":
                        // Return notices follow the same rule: quantity only from audited headers,
                        // NULL otherwise.
                        strSql.Append(" FRETNOID,FBASERETQTY,");
                        //退货通知单，已审核的数量才参与统计
                        //退货尾差精度不一致，生成的退货单的退货数量不一致问题
                        strSelectSql.Append(string.Format(" T{0}.FENTRYID, CASE WHEN RV.FDOCUMENTSTATUS='C' THEN T{1}.FBASEUNITQTY  ELSE NULL END AS FBASERETQTY,", i, i));
                        condition.Append(string.Format(" AND {0}=0 ", lstTable[i]));
                        tmpselectSql.Add(lstTable[i]);
                        tmpselectSql.Add("T_SAL_RETURNNOTICEENTRY_SID");
                        break;
                    case "T_SAL_ORDERENTRY":
                        strSql.Append(" FORDERID,FBASEORDERQTY,FBASECAlCQTY,");
                        // TOL is the order entry joined on V.T_SAL_ORDERENTRY for every row; both
                        // quantity columns start as the entry's base quantity, and only the order
                        // entry name, without an SID, goes into tmpselectSql.
                        strSelectSql.Append(" TOL.FENTRYID,TOL.FBASEUNITQTY FBASEORDERQTY,TOL.FBASEUNITQTY FBASECAlCQTY,");
                        tmpselectSql.Add(lstTable[i]);
                        break;
                    case "T_SAL_OUTSTOCKENTRY":
                        // FOUTTYPE is 1 when the outbound entry exists, 2 when only an initial
                        // outbound entry of one fixed bill type exists, else 0, and FOUTID follows
                        // the same choice. Quantity counts when the outbound header is audited or
                        // FSTOCKFLAG = 1, or when the initial outbound of that type is audited.
                        // INITE and INITOUT are joined only for T_SAL_INITOUTSTOCKENTRY, so that
                        // table must be in lstTable whenever this case is.
                        strSql.Append(" FOUTID,FOUTTYPE,FBASEOUTQTY,");
                        //BUG-277487【销售订单执行情况统计表】，提示【通过正式销售订单、普通销售出库单对入库明细表取数，为什么出库数量对不上】
                        //出库单，有下推出库通知单，已审核的出库单参与统计。没下推出库通知单，已出库的出库单参与统计
                        strSelectSql.Append(string.Format(
                                                            @"CASE WHEN OUT.FENTRYID IS NOT NULL  THEN T{0}.FENTRYID 
                                                                WHEN INITE.FENTRYID IS NOT NULL AND  INITOUT.FBILLTYPEID = '5518f5ceee8053' THEN T{2}.FENTRYID 
                                                            ELSE 0 END FOUTID, 
                                                            CASE WHEN OUT.FENTRYID IS NOT NULL THEN 1 
                                                                WHEN INITE.FENTRYID IS NOT NULL AND  INITOUT.FBILLTYPEID = '5518f5ceee8053' THEN 2 
                                                            ELSE 0 END FOUTTYPE, 
                                    CASE WHEN OUT.FENTRYID IS NOT NULL   AND (OUTV.FDOCUMENTSTATUS='C' OR OUT.FSTOCKFLAG=1) THEN T{1}.FSALBASEQTY 
                                         WHEN INITOUT.FBILLTYPEID = '5518f5ceee8053' AND INITOUT.FDOCUMENTSTATUS='C' THEN T{2}.FSALBASEQTY  
                                         ELSE NULL END AS FBASEOUTQTY,", i, i, index));
                        condition.Append(string.Format(" AND {0}=0 ", lstTable[i]));
                        tmpselectSql.Add(lstTable[i]);
                        tmpselectSql.Add("T_SAL_OUTSTOCKENTRY_SID");
                        // strOrderID is overwritten by each outbound or initial outbound case, so
                        // the later of the two in lstTable decides the tie-breaker appended to
                        // ORDER BY.
                        strOrderID = string.Format(" T{0}.FENTRYID ASC ", i);
                        break;
                    case "T_SAL_RETURNSTOCKENTRY":
                        // Same pattern as outbound: type 1 for a return entry, 2 for an initial
                        // outbound of another fixed bill type, 0 otherwise, with quantity from an
                        // audited or stock-flagged return or from an audited initial document; it
                        // also relies on the INITOUT and INITE aliases.
                        strSql.Append(" FRETURNID,FRETURNTYPE,FBASERETURNQTY,");
                        //BUG-277487【销售订单执行情况统计表】，提示【通过正式销售订单、普通销售出库单对入库明细表取数，为什么出库数量对不上】
                        //退货单，有下推退货通知单，已审核的退货单参与统计。没下推退货通知单，已出库的退货单参与统计
                        strSelectSql.Append(string.Format(
                                                            @"CASE WHEN RET.FENTRYID IS NOT NULL THEN T{0}.FENTRYID
                                        WHEN INITOUT.FBILLTYPEID='5518f60aee8191' THEN T{2}.FENTRYID 
                                        ELSE 0 END FRETURNID, 
                                        CASE WHEN RET.FENTRYID IS NOT NULL THEN 1
                                        WHEN INITOUT.FBILLTYPEID='5518f60aee8191' THEN 2
                                        ELSE 0 END FRETURNTYPE, 
                                        CASE WHEN RET.FENTRYID IS NOT NULL AND  (REV.FDOCUMENTSTATUS='C' OR RET.FSTOCKFLAG=1) THEN T{1}.FSALBASEQTY 
                                            WHEN INITE.FENTRYID IS NOT NULL AND INITOUT.FBILLTYPEID='5518f60aee8191' AND INITOUT.FDOCUMENTSTATUS='C' THEN T{2}.FSALBASEQTY
                                            ELSE NULL  END FBASERETURNQTY,", i, i, index));
                        condition.Append(string.Format(" AND {0}=0 ", lstTable[i]));
                        tmpselectSql.Add(lstTable[i]);
                        tmpselectSql.Add("T_SAL_RETURNSTOCKENTRY_SID");
                        break;
                    case "T_AR_RECEIVABLEENTRY":
                        // Four values: receivable entry id, FOPENQTY, base quantity and price
                        // quantity, each only for audited headers. FOPENQTY scales FBUYIVBASICQTY
                        // by TARO.FSALBASEQTY over the link's FBASICUNITQTY, and takes it unscaled
                        // when that is 0: 10 × 6 / 12 gives 5.
                        strSql.Append(" FRECID,FOPENQTY,FBASERECQTY,FRECPRICEQTY,");
                        //应收单，已审核的单据数量才参与统计
                        strSelectSql.Append(string.Format(" TAR.FENTRYID,CASE WHEN TARH.FDOCUMENTSTATUS='C' THEN  (CASE WHEN T{0}.FBASICUNITQTY=0 THEN TAR.FBUYIVBASICQTY ELSE TAR.FBUYIVBASICQTY*TARO.FSALBASEQTY/T{0}.FBASICUNITQTY END) ELSE NULL END AS FOPENQTY,", i));
                        strSelectSql.Append(string.Format(" CASE WHEN TARH.FDOCUMENTSTATUS='C' THEN TARO.FSALBASEQTY  ELSE NULL END AS FBASERECQTY, ", i));
                        strSelectSql.Append(string.Format(" CASE WHEN TARH.FDOCUMENTSTATUS='C' THEN TAR.FPRICEQTY  ELSE NULL END AS FRECPRICEQTY, ", i));
                        condition.Append(string.Format("  AND {0}=0 ", lstTable[i]));
                        tmpselectSql.Add(lstTable[i]);
                        tmpselectSql.Add("T_AR_RECEIVABLEENTRY_SID");
                        break;
                    // Initial outbound entries add no inserted columns; they supply joins and link
                    // columns whose values the outbound and return CASE text reads through
                    // T{index}, INITE and INITOUT.
                    case "T_SAL_INITOUTSTOCKENTRY":
                        //出库单，无下推出库通知单，已出库的出库单参与统计
                        condition.Append(string.Format(" AND {0}=0 ", lstTable[i]));
                        tmpselectSql.Add(lstTable[i]);
                        tmpselectSql.Add("T_SAL_INITOUTSTOCKENTRY_SID");
                        strOrderID = string.Format(" T{0}.FENTRYID ASC ", i);
                        break;
                    default:
                        break;
                }
            }
            // Closes the group opened by AND ( 1=1.
            condition.AppendLine(" )");

            //清除发货通知数据
            sbSql.AppendLine(string.Format(" DELETE FROM {0} ", flowData));
            // Deletes from flowData itself, not a copy, every row whose downstream links are all
            // 0. An order entry left with no row is inserted again below as a single row with SID
            // 0.
            sbSql.AppendLine(" WHERE 1 =1 ");
            sbSql.AppendLine(condition.ToString());
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            //应收跟收款有多对多的情况，按完整的多应收对多收款取多收款的流程数据，在取代应收的任何一个应收单
            string strAndCondition = string.Empty;
            // Builds equality tests on every collected link column except the receivable ones. The
            // == comparison is ordinal and case-sensitive, so only the exact spellings
            // t_AR_receivableEntry and T_AR_RECEIVABLEENTRY_SID are skipped.
            foreach (var item in tmpselectSql)
            {
                if (item == "t_AR_receivableEntry" || item == "T_AR_RECEIVABLEENTRY_SID")
                {
                    continue;
                }
                strAndCondition += string.Format("  and {0}.{1}=T2.{1}  ", flowData, item);
            }
            // A row with receivable 0 is removed when another row has the same other links and a
            // receivable above 0; rows (order 1, outbound 7, receivable 0) and (order 1, outbound
            // 7, receivable 9) leave only the second. flowData must have a t_AR_receivableEntry
            // column even if lstTable omits it.
            sbSql.AppendLine(string.Format("DELETE from {0} where exists(select 1 from {0} T2 where T2.t_AR_receivableEntry>0 {1} ) and t_AR_receivableEntry=0;", flowData, strAndCondition));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            sbSql.AppendLine(string.Format(@"INSERT /*+append*/ INTO {0} ", flowData));
            sbSql.AppendLine("( T_SAL_ORDERENTRY,T_SAL_ORDERENTRY_SID) ");
            // filterSql ends in an open WHERE clause with alias T1, so the appended AND NOT EXISTS
            // adds only order entries that have no row in flowData.
            sbSql.AppendLine(filterSql);
            sbSql.AppendLine(string.Format("  AND NOT EXISTS (select 1 from {0} T2 WHERE T2.T_SAL_ORDERENTRY=T1.FORDERID", flowData));
            sbSql.AppendLine(" )");
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            // Rows just inserted have no FIDENTITYID; setting 1 lets the MIN(FIDENTITYID) choice
            // below work. An existing -1 is also matched by ISNULL(…, -1) = -1.
            sbSql.AppendLine(string.Format(@"update {0} set FIDENTITYID=1 where ISNULL(FIDENTITYID,-1)=-1 ", flowData));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            //保存物流刷流程的数据
            sbSql.AppendLine(string.Format(" INSERT /*+append*/ INTO {0}", flowTable));
            sbSql.AppendLine(" (");
            // Both the column list and the select list end with a comma, which FSEQ and the
            // ROW_NUMBER expression close.
            sbSql.AppendLine(strSql.ToString());
            sbSql.AppendLine(" FSEQ ");
            sbSql.AppendLine(" )");
            sbSql.AppendLine(" SELECT ");
            sbSql.AppendLine(strSelectSql.ToString());
            // FSEQ numbers rows by order header, then entry line, then FIDENTITYID, so lower FSEQ
            // means earlier in the order; later steps keep the lowest FSEQ.
            sbSql.AppendLine(" ROW_NUMBER() OVER (ORDER BY TOL.FID ASC,TOL.FSEQ ASC,V.FIDENTITYID ASC  )");
            // V groups flowData by all collected link columns and keeps rows whose FIDENTITYID is
            // among the per-group minimums; HAVING COUNT(1)>=1 lets every group through.
            sbSql.AppendLine(string.Format(" FROM (SELECT FIDENTITYID, {0} FROM {1} WHERE FIDENTITYID IN (SELECT MIN(FIDENTITYID) FROM {1} GROUP BY {0} HAVING COUNT(1)>=1))  V ", string.Join(",", tmpselectSql.ToArray()), flowData));
            sbSql.AppendLine(" LEFT JOIN T_SAL_ORDERENTRY TOL ON TOL.FENTRYID=V.T_SAL_ORDERENTRY");

            // Each downstream table adds its _LK link table as T{i}, matched on entry id and FSID,
            // plus its entry and header tables under the aliases the CASE text above uses (DU/DV,
            // RENO/RV, RET/REV, OUT/OUTV, TAR/TARO/TARH, INITE/INITOUT).
            for (int i = 0; i < lstTable.Count; i++)
            {
                string tableName = lstTable[i];
                string tableName_LK = lstTable[i] + "_LK";
                string tableName_SID = lstTable[i] + "_SID";
                switch (tableName.ToUpperInvariant())
                {

                    case "T_SAL_DELIVERYNOTICEENTRY":
                        sbSql.AppendLine(string.Format(" LEFT JOIN {0} T{1} ON ( T{2}.FENTRYID=V.{3}  AND  T{4}.FSID=V.{5})", tableName_LK, i, i, tableName, i, tableName_SID));
                        sbSql.AppendLine(string.Format(" LEFT JOIN T_SAL_DELIVERYNOTICEENTRY DU ON DU.FENTRYID=V.{0} ", tableName));
                        sbSql.AppendLine(" LEFT JOIN T_SAL_DELIVERYNOTICE  DV ON DV.FID=DU.FID ");
                        break;
                    case "T_SAL_RETURNNOTICEENTRY":
                        sbSql.AppendLine(string.Format(" LEFT JOIN {0} T{1} ON ( T{2}.FENTRYID=V.{3}  AND  T{4}.FSID=V.{5})", tableName_LK, i, i, tableName, i, tableName_SID));
                        sbSql.AppendLine(string.Format(" LEFT JOIN T_SAL_RETURNNOTICEENTRY RENO ON RENO.FENTRYID=V.{0} ", tableName));
                        sbSql.AppendLine(" LEFT JOIN T_SAL_RETURNNOTICE  RV ON RV.FID=RENO.FID ");
                        break;
                    case "T_SAL_RETURNSTOCKENTRY":
                        sbSql.AppendLine(string.Format(" LEFT JOIN {0} T{1} ON ( T{2}.FENTRYID=V.{3}  AND  T{4}.FSID=V.{5})", tableName_LK, i, i, tableName, i, tableName_SID));
                        sbSql.AppendLine(string.Format(" LEFT JOIN T_SAL_RETURNSTOCKENTRY RET ON RET.FENTRYID=V.{0} ", tableName));
                        sbSql.AppendLine(" LEFT JOIN T_SAL_RETURNSTOCK  REV ON REV.FID=RET.FID ");
                        break;
                    case "T_SAL_OUTSTOCKENTRY":
                        sbSql.AppendLine(string.Format(" LEFT JOIN {0} T{1} ON ( T{2}.FENTRYID=V.{3}  AND  T{4}.FSID=V.{5})", tableName_LK, i, i, tableName, i, tableName_SID));
                        sbSql.AppendLine(string.Format(" LEFT JOIN T_SAL_OUTSTOCKENTRY OUT ON OUT.FENTRYID=V.{0} ", tableName));
                        sbSql.AppendLine(" LEFT JOIN T_SAL_OUTSTOCK  OUTV ON OUTV.FID=OUT.FID ");
                        break;
                    case "T_AR_RECEIVABLEENTRY":
                        sbSql.AppendLine(string.Format(" LEFT JOIN {0} T{1} ON ( T{2}.FENTRYID=V.{3}  AND  T{4}.FSID=V.{5})", tableName_LK, i, i, tableName, i, tableName_SID));
                        sbSql.AppendLine(string.Format(" LEFT JOIN T_AR_RECEIVABLEENTRY TAR ON TAR.FENTRYID=V.{0}", tableName));
                        sbSql.AppendLine(" LEFT JOIN T_AR_RECEIVABLEENTRY_O  TARO ON TARO.FENTRYID=TAR.FENTRYID ");
                        sbSql.AppendLine(" LEFT JOIN T_AR_RECEIVABLE  TARH ON TARH.FID=TAR.FID ");
                        break;
                    case "T_SAL_INITOUTSTOCKENTRY":
                        sbSql.AppendLine(string.Format(" LEFT JOIN {0} T{1} ON ( T{2}.FENTRYID=V.{3}  AND  T{4}.FSID=V.{5})", tableName_LK, i, i, tableName, i, tableName_SID));
                        sbSql.AppendLine(string.Format(" LEFT JOIN T_SAL_INITOUTSTOCKENTRY INITE ON INITE.FENTRYID=V.{0} ", tableName));
                        sbSql.AppendLine(" LEFT JOIN T_SAL_INITOUTSTOCK  INITOUT ON INITE.FID=INITOUT.FID ");
                        break;
                    default:
                        break;
                }
            }

            // Only order entries in entryIds are inserted; the hint uses the raw count while the
            // parameter below carries distinct ids.
            sbSql.AppendLine(string.Format(" where EXISTS (select /*+ cardinality(B {0})*/1 from table(fn_StrSplit(@FENTRYID, ',',1)) B WHERE B.FID=TOL.FENTRYID)", entryIds.Count()));
            // The ORDER BY repeats the ROW_NUMBER order, with the outbound entry id as an extra
            // tie-breaker when one was set.
            if (string.IsNullOrWhiteSpace(strOrderID))
            {
                sbSql.AppendLine(" ORDER BY TOL.FID ASC,TOL.FSEQ ASC,V.FIDENTITYID ASC ");
            }
            else
            {
                sbSql.AppendLine(string.Format(" ORDER BY TOL.FID ASC,TOL.FSEQ ASC,V.FIDENTITYID ASC ,{0} ", strOrderID));
            }
            List<SqlParam> sqlParamList = new List<SqlParam>();
            sqlParamList.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, entryIds.Distinct().ToArray()));
            lstrSql.Add(new SqlObject(sbSql.ToString(), sqlParamList));
            sbSql.Clear();
            strOrderID = string.Empty;
            strSql.Clear();
            strSelectSql.Clear();
            tmpselectSql.Clear();
            condition.Clear();
            // Runs the two deletes, the insert of missing order entries, the FIDENTITYID update
            // and the flowTable insert, in that order.
            DBUtils.ExecuteBatchWithTime(ctx, lstrSql, 300);

            lstrSql.Clear();
            // Index names take 22 characters of flowTable starting at position 3, so the name
            // needs at least 25 characters: TMPABCDEFGHIJKLMNOPQRSTUV01 yields
            // idx_ABCDEFGHIJKLMNOPQRSTUV_1. The KSQL_INDEXES check skips an index that already
            // exists.
            sbSql.AppendFormat(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'idx_{0}_1') CREATE INDEX idx_{0}_1 ON {1} (FRECID)", flowTable.Substring(3, 22), flowTable);
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            sbSql.AppendFormat(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'idx_{0}_2') CREATE INDEX idx_{0}_2 ON {1} (FORDERID)", flowTable.Substring(3, 22), flowTable);
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            sbSql.AppendFormat(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'idx_{0}_3') CREATE INDEX idx_{0}_3 ON {1} (FDENOID)", flowTable.Substring(3, 22), flowTable);
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            sbSql.AppendFormat(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'idx_{0}_4') CREATE INDEX idx_{0}_4 ON {1} (FOUTID)", flowTable.Substring(3, 22), flowTable);
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            sbSql.AppendFormat(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'idx_{0}_5') CREATE INDEX idx_{0}_5 ON {1} (FRETNOID)", flowTable.Substring(3, 22), flowTable);
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            sbSql.AppendFormat(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'idx_{0}_6') CREATE INDEX idx_{0}_6 ON {1} (FRETURNID)", flowTable.Substring(3, 22), flowTable);
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            DBUtils.ExecuteBatch(ctx, lstrSql);

            lstrSql.Clear();
            // Deletes a flow row when its delivery notice, outbound, return notice, return or
            // receivable belongs to a different sales organization than the order; each EXISTS
            // ties back to the outer row through FSEQ, and ISNULL(id,0)>0 ignores empty links.
            sbSql.AppendLine(string.Format(@"
DELETE from {0} 
where 
EXISTS(SELECT 1 FROM T_SAL_DELIVERYNOTICEENTRY DE LEFT JOIN T_SAL_DELIVERYNOTICE D ON DE.FID=D.FID 
LEFT JOIN {0} T1 ON T1.FDENOID=DE.FENTRYID
LEFT JOIN T_SAL_ORDERENTRY SOE1 ON SOE1.FENTRYID=T1.FORDERID
LEFT JOIN T_SAL_ORDER SO1 ON SO1.FID=SOE1.FID
WHERE D.FSALEORGID <> SO1.FSALEORGID AND ISNULL(T1.FDENOID,0)>0 AND {0}.FSEQ=T1.FSEQ)
OR 
EXISTS(SELECT 1 FROM T_SAL_OUTSTOCKENTRY OE LEFT JOIN T_SAL_OUTSTOCK O ON OE.FID=O.FID 
LEFT JOIN {0} T2 ON T2.FOUTID=OE.FENTRYID
LEFT JOIN T_SAL_ORDERENTRY SOE2 ON SOE2.FENTRYID=T2.FORDERID
LEFT JOIN T_SAL_ORDER SO2 ON SO2.FID=SOE2.FID
WHERE O.FSALEORGID  <> SO2.FSALEORGID AND ISNULL(T2.FOUTID,0)>0 AND {0}.FSEQ=T2.FSEQ)
OR 
EXISTS(SELECT 1 FROM T_SAL_RETURNNOTICEENTRY RNE LEFT JOIN T_SAL_RETURNNOTICE RN ON RNE.FID=RN.FID 
LEFT JOIN {0} T3 ON T3.FRETNOID=RNE.FENTRYID
LEFT JOIN T_SAL_ORDERENTRY SOE3 ON SOE3.FENTRYID=T3.FORDERID
LEFT JOIN T_SAL_ORDER SO3 ON SO3.FID=SOE3.FID
WHERE RN.FSALEORGID  <> SO3.FSALEORGID AND ISNULL(T3.FRETNOID,0)>0 AND {0}.FSEQ=T3.FSEQ)
OR 
EXISTS(SELECT 1 FROM T_SAL_RETURNSTOCKENTRY RSE LEFT JOIN T_SAL_RETURNSTOCK RS ON RSE.FID=RS.FID 
LEFT JOIN {0} T4 ON T4.FRETURNID=RSE.FENTRYID
LEFT JOIN T_SAL_ORDERENTRY SOE4 ON SOE4.FENTRYID=T4.FORDERID
LEFT JOIN T_SAL_ORDER SO4 ON SO4.FID=SOE4.FID
WHERE RS.FSALEORGID  <> SO4.FSALEORGID AND ISNULL(T4.FRETURNID,0)>0 AND {0}.FSEQ=T4.FSEQ)
OR 
EXISTS(SELECT 1 FROM T_AR_RECEIVABLEENTRY ARE LEFT JOIN T_AR_RECEIVABLE AR ON ARE.FID=AR.FID
LEFT JOIN {0} T5 ON T5.FRECID=ARE.FENTRYID
LEFT JOIN T_SAL_ORDERENTRY SOE5 ON SOE5.FENTRYID=T5.FORDERID
LEFT JOIN T_SAL_ORDER SO5 ON SO5.FID=SOE5.FID
WHERE AR.FSALEORGID  <> SO5.FSALEORGID AND ISNULL(T5.FRECID,0)>0 AND {0}.FSEQ=T5.FSEQ)", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            //删除未生成正式单据的流程单据
            if (!bIncludedUnfilledOrders)
            {
                // Without bIncludedUnfilledOrders, rows with all five audited quantities NULL go,
                // including rows of order entries with no downstream document, since FBASEORDERQTY
                // is not tested.
                sbSql.AppendLine(string.Format(" DELETE  {0}  ", flowTable));
                sbSql.AppendLine(" where ");
                sbSql.AppendLine(string.Format(" {0}.FBASEDENOQTY IS NULL AND {0}.FBASERETQTY IS NULL AND {0}.FBASEOUTQTY IS NULL  ", flowTable));
                sbSql.AppendLine(string.Format(" AND {0}.FBASERETURNQTY IS NULL    AND {0}.FBASERECQTY IS NULL ", flowTable));
                lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
                sbSql.Clear();
            }

            // Groups by order, outbound, return and receivable, sums the three quantities with
            // NULL as 0, and writes the sums onto the group's lowest-FSEQ row: FSEQ 3 and 4 with
            // outbound 5 and 7 leave 12 on row 3. The SQL Server text ends with a semicolon, which
            // T-SQL requires after MERGE; the Oracle text has none.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                sbSql.AppendLine(string.Format(@"/*dialect*/ merge into {0}  P using
                            (SELECT MIN(FSEQ) AS FSEQ, FORDERID,
               FOUTID,SUM(ISNULL(FBASEOUTQTY,0)) AS FBASEOUTQTY,FRETURNID,SUM(ISNULL(FBASERETURNQTY,0)) AS FBASERETURNQTY,
               FRECID,SUM(ISNULL(FBASERECQTY,0)) AS FBASERECQTY FROM {0} GROUP BY FORDERID,FOUTID,FRETURNID,FRECID) UT
                                        on (UT.FSEQ=P.FSEQ)
                            WHEN MATCHED THEN UPDATE SET P.FBASEOUTQTY=UT.FBASEOUTQTY,P.FBASERETURNQTY=UT.FBASERETURNQTY,P.FBASERECQTY=UT.FBASERECQTY;", flowTable));
            }
            else if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                sbSql.AppendLine(string.Format(@"/*dialect*/ merge into {0}  P using
                            (SELECT MIN(FSEQ) AS FSEQ, FORDERID,
               FOUTID,SUM(NVL(FBASEOUTQTY,0)) AS FBASEOUTQTY,FRETURNID,SUM(NVL(FBASERETURNQTY,0)) AS FBASERETURNQTY,
               FRECID,SUM(NVL(FBASERECQTY,0)) AS FBASERECQTY FROM {0} GROUP BY FORDERID,FOUTID,FRETURNID,FRECID) UT
                                        on (UT.FSEQ=P.FSEQ)
                            WHEN MATCHED THEN UPDATE SET P.FBASEOUTQTY=UT.FBASEOUTQTY,P.FBASERETURNQTY=UT.FBASERETURNQTY,P.FBASERECQTY=UT.FBASERECQTY", flowTable));
            }
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            // Keeps one row, the lowest FSEQ, per combination of all six ids, which removes rows
            // whose sums were folded into the kept row.
            sbSql.AppendLine(string.Format(@"DELETE {0} WHERE NOT EXISTS (SELECT 1 FROM   
             (SELECT MIN(FSEQ) AS FSEQ FROM {0} GROUP BY FORDERID,FDENOID,FOUTID,FRETNOID,FRETURNID,FRECID ) gp WHERE gp.FSEQ={0}.FSEQ)", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            //插入后不能有重复的内容
            sbSql.AppendLine(string.Format(" UPDATE {0} AS P ", flowTable));
            // Each following step keeps an id and its quantities only on the lowest-FSEQ row for
            // that id and sets them to NULL elsewhere, so totals count each document entry once:
            // order entry 100 on FSEQ 1, 2 and 3 keeps FBASEORDERQTY on row 1 only. FORDERID
            // itself is not cleared.
            sbSql.AppendLine(" SET FBASEORDERQTY=null");
            sbSql.AppendLine(string.Format(@" WHERE NOT EXISTS (SELECT 1 FROM (SELECT FORDERID, MIN(FSEQ) FSEQ FROM {0}  GROUP BY FORDERID) B WHERE B.FSEQ=P.FSEQ ) ", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            sbSql.AppendLine(string.Format(" UPDATE {0} AS P ", flowTable));
            sbSql.AppendLine(" SET FDENOID=null,FBASEDENOQTY=null");
            sbSql.AppendLine(string.Format(@" WHERE NOT EXISTS (SELECT 1 FROM (SELECT FDENOID, MIN(FSEQ) FSEQ FROM {0}  GROUP BY FDENOID) B WHERE B.FSEQ=P.FSEQ ) ", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            sbSql.AppendLine(string.Format(" UPDATE {0} AS P ", flowTable));
            sbSql.AppendLine(" SET FOUTID=null,FOUTTYPE=null,FBASEOUTQTY=null");
            // Grouping by FOUTID and FOUTTYPE keeps the same id with different types apart.
            sbSql.AppendLine(string.Format(@" WHERE NOT EXISTS (SELECT 1 FROM (SELECT FOUTID, MIN(FSEQ) FSEQ FROM {0}  GROUP BY FOUTID,FOUTTYPE) B WHERE B.FSEQ=P.FSEQ ) ", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            sbSql.AppendLine(string.Format(" UPDATE {0} AS P ", flowTable));
            sbSql.AppendLine(" SET FRETNOID=null,FBASERETQTY=null");
            sbSql.AppendLine(string.Format(@" WHERE NOT EXISTS (SELECT 1 FROM (SELECT FRETNOID, MIN(FSEQ) FSEQ FROM {0}  GROUP BY FRETNOID) B WHERE B.FSEQ=P.FSEQ ) ", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            sbSql.AppendLine(string.Format(" UPDATE {0} AS P ", flowTable));
            sbSql.AppendLine(" SET FRETURNID=null,FRETURNTYPE=null,FBASERETURNQTY=null");
            // Returns are grouped with their type too, as outbound rows are.
            sbSql.AppendLine(string.Format(@" WHERE NOT EXISTS (SELECT 1 FROM (SELECT FRETURNID, MIN(FSEQ) FSEQ FROM {0}  GROUP BY FRETURNID,FRETURNTYPE) B WHERE B.FSEQ=P.FSEQ ) ", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            sbSql.AppendLine(string.Format(" UPDATE {0} AS P ", flowTable));
            sbSql.AppendLine(" SET FRECID=null,FOPENQTY=null,FBASERECQTY=null");
            sbSql.AppendLine(string.Format(@" WHERE NOT EXISTS (SELECT 1 FROM (SELECT FRECID, MIN(FSEQ) FSEQ FROM {0}  GROUP BY FRECID) B WHERE B.FSEQ=P.FSEQ ) ", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            sbSql.AppendLine(string.Format(" DELETE {0} ", flowTable));
            // Rows left with no order quantity and no document ids carry nothing to report and are
            // dropped; FBASEORDERQTY stands in for the order because FORDERID is never cleared.
            sbSql.AppendLine(" WHERE FBASEORDERQTY IS NULL AND  FDENOID IS NULL AND FOUTID IS NULL AND FRETNOID IS NULL AND FRETURNID IS NULL AND FRECID IS NULL ");
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();

            // Runs the cleanup batch in list order; every step depends on the FSEQ values written
            // by the insert above.
            DBUtils.ExecuteBatchWithTime(ctx, lstrSql, 300);

            // Suppress keeps the index and statistics statements outside any ambient transaction,
            // and Complete closes the scope normally.
            using (KDTransactionScope transaction = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                //清除统计信息            
                DBUtils.ExecuteBatch(ctx, IxbeNo.SCM.App.Utils.CommonFunction.GetReIndexSqls(ctx, new HashSet<string>() { flowTable }), 1);
                transaction.Complete();
            }

        }

        /// <summary>
        /// 从临时表获取应收单信息
        /// </summary>
        public static void InsertReceivableSKBillNoData(Context ctx, string receivableHelpTable, string receivableTable, string flowTable)
        {
            // Fills the helper table with receivable header ids and the bill numbers they were
            // matched to, then expands these into entry rows in receivableTable, then indexes
            // FRECID. Pairs come from three UNION ALL branches: receivable-to-receipt or refund
            // match logs for receivables with an entry in flowTable, the same logs reached through
            // receivable-to-receivable billing matches, and advance match entries with fixed match
            // type and purpose values. UNION ALL keeps duplicate pairs.
            List<SqlObject> lstrSql = new List<Kingdee.BOS.App.Data.SqlObject>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format(" INSERT /*+append*/ INTO {0}", receivableHelpTable));
            sbSql.AppendLine(" (");
            sbSql.AppendLine(" FID,FRECBILLNO");
            sbSql.AppendLine(" )");
            sbSql.Append(string.Format(@"select ARFId,RecBillNo from (
				         --正常情况（应收-收款，收款退款[包含正常单据关联和非单据关联的情况下的正常应收收款核销及收款退款核销]） 	 
				         select AR.FID AS ARFId,PML.FTARGETBILLNO as RecBillNo
				           from T_AR_RECMACTHLOGENTRY PML 
				         INNER JOIN  T_AR_RECEIVABLE AR  ON AR.FID=PML.FSRCBILLID                          
				         WHERE  PML.FSOURCEFROMID='AR_receivable' AND (PML.FTARGETFROMID='AR_RECEIVEBILL'  OR PML.FTARGETFROMID='AR_REFUNDBILL')      
                         AND (EXISTS (SELECT 1 FROM T_AR_RECEIVABLEENTRY ARE inner join {0} Flow on Flow.FRECID=ARE.FENTRYID where AR.FID=ARE.FID))	 
                        UNION ALL
				         --正常情况（应收-收款，收款退款[包含正常单据关联和非单据关联的情况下的正常应收收款核销及收款退款核销]） 	 
				         select AR.FID AS ARFId,PML.FTARGETBILLNO as RecBillNo
				           from T_AR_RECMACTHLOGENTRY PML 
				         INNER JOIN  T_AR_RECEIVABLE AR  ON AR.FID=PML.FSRCBILLID                          
				         WHERE  PML.FSOURCEFROMID='AR_receivable' AND (PML.FTARGETFROMID='AR_RECEIVEBILL'  OR PML.FTARGETFROMID='AR_REFUNDBILL')      
                         AND (EXISTS (SELECT 1 FROM T_AR_BillingMatchLogENTRY blog inner join {0} Flow on Flow.FRECID=blog.FTARGETENTRYID
                                         where blog.FSOURCEFROMID='AR_receivable' and blog.FTARGETFROMID='AR_receivable' and PML.FSRCBillId=blog.FSRCBillId))	 		
                         --预收款处理
                         Union All
                          select ARM2.ARFID,ARM1.FSRCBILLNO as RecBillNo
                            from  T_AR_MatckEntry ARM1 inner join 
                            (select DISTINCT ARMat.FID,ARMat.FSRCBILLID as ARFID,ARMat.FSRCBILLNO as ARBillNO,ar.FALLAMOUNTFOR from T_AR_MatckEntry ARMat inner join  T_AR_RECEIVABLE ar 
                            on ARMat.FSRCBILLID=ar.FID and FMATCHTYPE=3 and FPURPOSEID=0) ARM2 on ARM1.FID=arm2.FID
                            where ARM1.FPURPOSEID=20011 and FMATCHTYPE=3    
                             and exists (Select 1 from T_AR_RECEIVABLEENTRY ARE inner join {0} Flow on Flow.FRECID=ARE.FENTRYID WHERE ARE.FID=ARM2.ARFID )
				        ) TMatch ", flowTable));
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            // Each helper row is expanded to every entry of its receivable, plus billing
            // adjustment rows taken straight from the match logs, and FSEQ numbers the result by
            // FRECID.
            sbSql.AppendLine(string.Format(" INSERT /*+append*/ INTO {0}", receivableTable));
            sbSql.AppendLine(" (");
            sbSql.AppendLine(" FID,FRECBILLNO,FRECID");
            sbSql.AppendLine(" ,FSEQ ");
            sbSql.AppendLine(" )");
            // ROW_NUMBER orders by FRECID alone, so rows with the same receivable entry get
            // numbers in no fixed order.
            sbSql.AppendFormat(@"
select UA.FID,UA.FRECBILLNO,UA.FRECID,ROW_NUMBER() OVER (ORDER BY UA.FRECID  ASC )
from (

select ARE.FID,MM.FRECBILLNO,ARE.FENTRYID as FRECID    
 	          from {0} MM 
 	          inner join T_AR_RECEIVABLEENTRY ARE on ARE.FID=MM.FID
         --追加一种复杂的情况，开票调整单单独下推收款单的处理
Union All
            select blog.FTARGETBILLID as FID,PML.FTARGETBILLNO as FRECBILLNO, blog.FTARGETENTRYID as FRECID
            from   T_AR_RECMACTHLOGENTRY PML 
            inner join  T_AR_BillingMatchLogENTRY blog on blog.FSRCBillId=PML.FSRCBillId 
            inner join  {1} Flow on Flow.FRECID=blog.FTARGETENTRYID
            inner join T_AR_RECEIVABLEENTRY ARE on ARE.FENTRYID=blog.FSRCROWID
            where blog.FSOURCEFROMID='AR_receivable' and blog.FTARGETFROMID='AR_receivable'  
             and PML.FSOURCEFROMID='AR_receivable' AND (PML.FTARGETFROMID='AR_RECEIVEBILL'  OR PML.FTARGETFROMID='AR_REFUNDBILL') 
) UA
", receivableHelpTable, flowTable);
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            // The two inserts run before the index statement, which runs on its own afterwards.
            DBUtils.ExecuteBatchWithTime(ctx, lstrSql, 300);
            // Same naming rule as the flow table indexes: receivableTable needs at least 25
            // characters for Substring(3, 22).
            sbSql.AppendFormat(@" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = 'idx_{0}_1') CREATE INDEX idx_{0}_1 ON {1} (FRECID)", receivableTable.Substring(3, 22), receivableTable);
            DBUtils.Execute(ctx, sbSql.ToString());
        }

        /// <summary>
        /// 插入没有基准单据的明细数据
        /// </summary>
        public static void InsertCustomFlowData(Context ctx, string flowTable, string filterTable, string moreFilter)
        {
            // Inserts one flow row per distinct filtered order entry with no downstream links, for
            // reports without base documents; FSEQ is numbered by order header then line.
            // moreFilter must not be null and must not start with AND. An id with no matching
            // order entry still gets a row, with NULL quantities.
            List<SqlObject> lstrSql = new List<Kingdee.BOS.App.Data.SqlObject>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format(" INSERT /*+append*/ INTO {0}", flowTable));
            sbSql.AppendLine(" (");
            sbSql.AppendLine(" FORDERID,FBASEORDERQTY,FBASECAlCQTY");
            sbSql.AppendLine(" ,FSEQ ");
            sbSql.AppendLine(" )");

            sbSql.AppendLine(" SELECT FORDERID,T3.FBASEUNITQTY FBASEORDERQTY,T3.FBASEUNITQTY FBASECAlCQTY");
            sbSql.AppendLine(" ,ROW_NUMBER() OVER (ORDER BY T3.FID ASC ,T3.FSEQ ASC  )");
            sbSql.AppendLine(string.Format(" FROM  ( SELECT DISTINCT FORDERID FROM {0} T1 WHERE 1=1  ", filterTable));
            if (moreFilter.Length > 0)
            {
                sbSql.AppendLine(" AND " + moreFilter);
            }
            sbSql.AppendLine(" ) T2 ");
            sbSql.AppendLine(" LEFT JOIN T_SAL_ORDERENTRY T3 ON T3.FENTRYID=T2.FORDERID");
            sbSql.AppendLine(" WHERE 1=1 ");
            // ROW_NUMBER already fixes FSEQ, so this ORDER BY only affects insertion order.
            sbSql.AppendLine(" ORDER BY T3.FID ASC ,T3.FSEQ ASC ");
            lstrSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            DBUtils.ExecuteBatchWithTime(ctx, lstrSql, 300);
        }

        /// <summary>
        /// 客户物料对应表替换了物料，客户id，要显示的数据不同
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>        
        public static bool IsTableForCustMaterialMapping(Context ctx)
        {
            // Loads the customer material mapping view metadata and checks the table behind its
            // header entity; true only for T_V_SAL_CUSTMATMAPPING, compared without regard to
            // case, which makes GetFilterOrder join the T_V_ tables instead of the V_ views.
            IMetaDataService metaService = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            FormMetadata metaData = (FormMetadata)metaService.Load(ctx, "Sal_CustMatMappingView", true);
            string tableName = metaData.BusinessInfo.GetEntity("FBillHead").TableName;
            if (StringUtils.EqualsIgnoreCase(tableName, "T_V_SAL_CUSTMATMAPPING"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  格式化Datetime为数据库可执行的格式
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string FormatDatetime(DateTime dateTime, bool isEnd)
        {
            // Returns an ODBC timestamp escape for the whole day: isEnd gives {ts 'yyyy-MM-dd
            // 23:59:59'}, otherwise {ts 'yyyy-MM-dd 00:00:00'}; the time of day in dateTime is
            // dropped.
            if (isEnd)
            {
                return "{ts '" + dateTime.ToString("yyyy-MM-dd") + " 23:59:59'}";
            }
            else
            {
                return "{ts '" + dateTime.ToString("yyyy-MM-dd") + " 00:00:00'}";
            }
        }
        /// <summary>
        /// 客户物料对照表：客户产品报表：客户产品库存明细表 创建临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        public static void CreateadvanceTable(Context ctx, string tableName, List<SqlObject> lstTable)
        {
            // Adds, without running it, the table layout used by UpdateUnit and ConvertPurQty,
            // whose column names (FsaleURNom, FNBASEUNITQTY, FDelNumQty, FAwaitQty and others)
            // come from here; quantity columns default to 0, and FWRITESEQ marks data, subtotal
            // and total rows.
            var sql = string.Format(@" CREATE TABLE {0} (
                FSaleOrgId int null,
                     FSaleOrgNumber nvarchar(100) null,
                     FSALEOrgNAME nvarchar(255) null,
                     FSALEGROUPID int null, 
                     FSALEGROUP  nvarchar(255) null, 
                     FCUSTID int null,
                     FCUSTNUMBER nvarchar(30) null,
                     FCUSTNAME nvarchar(255) null,

                     FMATERIALID int null,
                     FMATERIALNUMBER nvarchar(100) null,
                     FMATERIALNAME nvarchar(255) null,

                     FUOM nvarchar(255) null,

                     FFLEX int null,
FCATEGORYID  nvarchar(255) null,
FMATERIALGROUP nvarchar(255) null,
FStockCategory nvarchar(255) null,
FUnitId  nvarchar(255) null,

                     FFLEXVALUE nvarchar(255) null,
                     FDUEORDERBATNUMQTY  decimal(23,10) not null default (0),
                     FLATEDELBATNUMQTY   decimal(23,10) not null default (0),
                     FONTIMEDELBATNUMQTY decimal(23,10) not null default(0),
                     FDUEORDERNUMQTY   decimal(23,10) not null default (0),
                     FLATEDELNUMQTY    decimal(23,10) not null default (0),
                     FONTIMEDELNUMQTY  decimal(23,10) not null default (0),
                     FTimelyDelRate nvarchar(100) null,
                     fentryid int not null default (0),
FNBASEUNITQTY     decimal(23,10)  null default (0), -- 发货数量
FNoteBILLNO       nvarchar(30) null,    -- 发货单编号
FNoteDATE         datetime,     -- 发货日期
FOutDate          datetime, -- 出库日期
FOutBILLNO        nvarchar(30) null,    -- 出库单编号
FBASEUNITQTY      decimal(23,10)  null default (0), -- 出库数量
FDOCUMENTSTATUS   nvarchar(100),     -- 订单状态
FBILLNO           nvarchar(255) null,-- 订单编号
FPLANDELIVERYDATE datetime, -- 订单计划发货日期
Fisplan           	int null,  -- 是否执行计划
Fsortnum          decimal(23,10) null, -- 小计排序用
FsaleURNom          decimal(23,10)  null default (0), -- 订单数量
FDate				Datetime,  -- 订单日期
FCusMatId           nvarchar(255) null,  -- 客户物料id
FCusMatName		    nvarchar(255) null,  -- 客户物料名称
FDelDate				Datetime,  -- 要货日期
FPDOCUMENTSTATUS     nvarchar(100),     -- 手动关闭订单状态
FBASEUNITID         nvarchar(255),      -- 基本销售单位
FOrderQty           decimal(23,10)  null default (0),       -- 要货数量
FTRANSPORTLEADTIME   int null,          -- 运输提前期
FDelNumQty           decimal(23,10)  null default (0),          -- 已出数量
FAwaitQty            decimal(23,10)  null default (0),          -- 未出数量
FLateTime            int null,           -- 逾期天数
FSaleId	                nvarchar(80),                      -- 销售员编码
FSaleName	            nvarchar(255),                   -- 销售员名称
FFLEXValues	            nvarchar(255),                  -- 辅助属性值
FSEQ int,                                 -- 订单行号
FWRITESEQ int         -- 组内排序索引 1：数据   2：小计   3：合计
            )", tableName);
            lstTable.Add(new SqlObject(sql, new List<SqlParam>()));

        }
        /// <summary>
        /// 客户物料对照表：客户产品报表：客户产品库存明细表 创建临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        public static void CreateadvancePOTable(Context ctx, string tableName, List<SqlObject> lstTable)
        {
            // Same layout as CreateadvanceTable, except that FFLEX is nvarchar(255) here and int
            // there.
            var sql = string.Format(@"CREATE TABLE {0} (
                FSaleOrgId int null,
                     FSaleOrgNumber nvarchar(100) null,
                     FSALEOrgNAME nvarchar(255) null,
                     FSALEGROUPID int null, 
                     FSALEGROUP  nvarchar(255) null, 
                     FCUSTID  int null,
                     FCUSTNUMBER nvarchar(30) null,
                     FCUSTNAME nvarchar(255) null,

                     FMATERIALID int null,
                     FMATERIALNUMBER nvarchar(100) null,
                     FMATERIALNAME nvarchar(255) null,

                     FUOM nvarchar(255) null,

                     FFLEX  nvarchar(255) null,
FCATEGORYID  nvarchar(255) null,
FMATERIALGROUP nvarchar(255) null,
FStockCategory nvarchar(255) null,
FUnitId  nvarchar(255) null,

                     FFLEXVALUE nvarchar(255) null,
                     FDUEORDERBATNUMQTY  decimal(23,10) not null default (0),
                     FLATEDELBATNUMQTY   decimal(23,10) not null default (0),
                     FONTIMEDELBATNUMQTY decimal(23,10) not null default(0),
                     FDUEORDERNUMQTY   decimal(23,10) not null default (0),
                     FLATEDELNUMQTY    decimal(23,10) not null default (0),
                     FONTIMEDELNUMQTY  decimal(23,10) not null default (0),
                     FTimelyDelRate nvarchar(100) null,
                     fentryid int not null default (0),
FNBASEUNITQTY     decimal(23,10)  null default (0), -- 发货数量
FNoteBILLNO       nvarchar(30) null,    -- 发货单编号
FNoteDATE         datetime,     -- 发货日期
FOutDate          datetime, -- 出库日期
FOutBILLNO        nvarchar(30) null,    -- 出库单编号
FBASEUNITQTY      decimal(23,10)  null default (0), -- 出库数量
FDOCUMENTSTATUS   nvarchar(100),     -- 订单状态
FBILLNO           nvarchar(255) null,-- 订单编号
FPLANDELIVERYDATE datetime, -- 订单计划发货日期
Fisplan           	int null,  -- 是否执行计划
Fsortnum          decimal(23,10) null, -- 小计排序用
FsaleURNom          decimal(23,10)  null default (0), -- 订单数量
FDate				Datetime,  -- 订单日期
FCusMatId           nvarchar(255) null,  -- 客户物料id
FCusMatName		    nvarchar(255) null,  -- 客户物料名称
FDelDate				Datetime,  -- 要货日期
FPDOCUMENTSTATUS     nvarchar(100),     -- 手动关闭订单状态
FBASEUNITID        nvarchar(255),
FOrderQty           decimal(23,10)  null default (0),       -- 要货数量
FTRANSPORTLEADTIME   int null,          -- 运输提前期
FDelNumQty           decimal(23,10)  null default (0),          -- 已出数量
FAwaitQty            decimal(23,10)  null default (0),          -- 未出数量
FLateTime            int null,           -- 逾期天数
FSaleId	                nvarchar(80),                      -- 销售员编码
FSaleName	            nvarchar(255),                   -- 销售员名称
FFLEXValues	            nvarchar(255),                  -- 辅助属性值
FSEQ int,                                 -- 订单行号
FWRITESEQ int         -- 组内排序索引 1：数据   2：小计   3：合计
)", tableName);
            lstTable.Add(new SqlObject(sql, new List<SqlParam>()));

        }
        /// <summary>
        /// 创建备货订单临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        public static void CreateStoreOrderEntryTempTable(Context ctx, string tableName)
        {
            // Unlike the other Create* methods this one runs its statement at once and creates a
            // single FID column.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format(" CREATE TABLE {0} (  ", tableName));
            sbSql.AppendLine(" FID INT );");
            DBUtils.Execute(ctx, sbSql.ToString());
        }
        /// <summary>
        /// 返回组装好的表架构 
        /// </summary>
        /// <param name="tempDelTableName"></param>
        /// <returns></returns>
        public static DataTable CreateSrcDelTableInfoDt(string tempDelTableName)
        {
            // Builds an empty in-memory DataTable with two Int64 id columns and a string form id
            // column, named after tempDelTableName; nothing is sent to the database here.
            DataTable tableInfoDt = new DataTable(tempDelTableName);
            DataColumn dtTableSrcId = new DataColumn();
            dtTableSrcId.DataType = typeof(Int64);
            dtTableSrcId.ColumnName = "FENTRYID";
            tableInfoDt.Columns.Add(dtTableSrcId);

            dtTableSrcId = new DataColumn();
            dtTableSrcId.DataType = typeof(Int64);
            dtTableSrcId.ColumnName = "FTARGETENTRYID";
            tableInfoDt.Columns.Add(dtTableSrcId);

            dtTableSrcId = new DataColumn();
            dtTableSrcId.DataType = typeof(string);
            dtTableSrcId.ColumnName = "FFORMID";
            tableInfoDt.Columns.Add(dtTableSrcId);

            return tableInfoDt;
        }

        /// <summary>
        /// 获取辅助属性值 axupropID 辅助属性id auxPropValues metadata flexMetaData
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="axupropID"></param>
        /// <returns></returns>
        public static List<string> GetAuxPropExtValues(Context ctx, FormMetadata flexMetadata, IViewService iserver, ref Dictionary<string, string> auxPropValues, ref Dictionary<long, DynamicObject> auxPropDatas, long axupropID)
        {
            // 加载元数据 加载辅助属性键值对
            if (auxPropValues == null)
            {
                // auxPropValues is a ref cache filled on first use with the auxiliary property
                // labels of GetFlexValues type 1, so later calls reuse it.
                auxPropValues = GetFlexValues(ctx, 1);
            }
            if (flexMetadata == null)
            {
                // flexMetadata and iserver are plain parameters, so values loaded here are not
                // handed back; a caller passing null pays this load on every call.
                IMetaDataService iMDS = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMetaDataService>(ctx);
                flexMetadata = iMDS.Load(ctx, "BD_FLEXSITEMDETAILV", true) as FormMetadata;
                iserver = Kingdee.BOS.Contracts.ServiceFactory.GetService<IViewService>(ctx);
            }
            List<string> retValue = new List<string>();
            // With a non-positive id or no labels the result is a list holding one empty string,
            // not an empty list.
            if (axupropID > 0 && auxPropValues.Count > 0)
            {
                DynamicObject retObj = null;

                auxPropDatas.TryGetValue(axupropID, out retObj);
                if (retObj == null)
                {
                    // auxPropDatas caches each loaded auxiliary object by id, so a repeated id
                    // costs one LoadSingle.
                    retObj = iserver.LoadSingle(ctx, axupropID, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    auxPropDatas[axupropID] = retObj;
                }

                foreach (string key in auxPropValues.Keys)
                {
                    // The property name is the key without its first character, so a key Xabc is
                    // looked up as property abc.
                    string fName = key.Substring(1, key.Length - 1);
                    if (retObj.DynamicObjectType.Properties.ContainsKey(fName) && retObj[fName] != null)
                    {
                        // 增加判断是否为基础资料,如果是基础资料取后一个Name
                        if (retObj[fName] is DynamicObject)
                        {
                            // Reference values are shown by their Name, and by FDataValue when
                            // they have no Name property.
                            if (((DynamicObject)retObj[fName]).DynamicObjectType.Properties.ContainsKey("Name"))
                            {
                                retValue.Add(auxPropValues[key] + ":" + Convert.ToString(((DynamicObject)retObj[fName])["Name"]));
                            }
                            else
                            {
                                retValue.Add(auxPropValues[key] + ":" + Convert.ToString(((DynamicObject)retObj[fName])["FDataValue"]));
                            }
                        }
                        // 返回是否的情况
                        else if (retObj[fName] is Boolean)
                        {
                            // Booleans become localized yes or no text loaded through ResManager.
                            retValue.Add(auxPropValues[key] + ":" + (Convert.ToBoolean(retObj[fName]) ? ResManager.LoadKDString("是", "004102030005356", SubSystemType.SCM) : ResManager.LoadKDString("否", "004102030005359", SubSystemType.SCM)));
                        }
                        else if (!string.IsNullOrWhiteSpace(Convert.ToString(retObj[fName])))
                        {
                            // Other values are added as label:value only when their text is not
                            // blank, so empty properties leave no entry.
                            retValue.Add(auxPropValues[key] + ":" + Convert.ToString(retObj[fName]));
                        }
                    }
                }
            }
            else
            {
                retValue.Add("");
            }

            return retValue;
        }

        /// <summary>
        /// 获取辅助属性键值对
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            // type 0 reads labels from T_BAS_FLEXVALUES, any other value from
            // T_BD_FLEXAUXPROPERTY; only audited rows with a non-blank FFLEXNUMBER are kept,
            // ordered by FID.
            Dictionary<string, string> auxPropValues = new Dictionary<string, string>();
            string sql = type == 0
                ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID)
                :
                string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID)
                ;

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    // A missing localized name comes back as DBNull and becomes an empty label; a
                    // repeated FFLEXNUMBER makes Dictionary.Add throw ArgumentException.
                    auxPropValues.Add(reader["FKey"].ToString(), reader["FlexValue"].ToString());
                }
                reader.Close();
            }
            return auxPropValues;
        }

        /// <summary>
        /// 转成基本单位
        /// </summary>
        /// <param name="rptTmpTable"></param>
        /// <param name="ctx"></param>
        /// <param name="sqlWhere"></param>
        public static void UpdateUnit(string rptTmpTable, Context ctx, string sqlWhere = null)
        {
            #region 初始化要用到的变量
            var service = IxbeNo.BD.Contracts.ServiceFactory.GetUnitConvertService(ctx);
            // Only rows whose FUNITID differs from FBASEUNITID are read. sqlWhere follows right
            // after that test, so it must start with AND; null formats as nothing. The update
            // keeps FUNITID unchanged, so running this twice converts the same rows twice.
            var sql = string.Format(@"select FENTRYID,FMATERIALID,FBASEUNITID,FUnitId,FNBASEUNITQTY,FBASEUNITQTY,FsaleURNom,FCUSTID,FBILLNO,FDelNumQty,FCATEGORYID,FOrderQty,FDUEORDERNUMQTY,FLATEDELNUMQTY,FONTIMEDELNUMQTY,FAwaitQty
                                                     from {0} where FUNITID != FBASEUNITID {1} order by FMATERIALID,FCUSTID ",
                                                       rptTmpTable, sqlWhere);
            DynamicObjectCollection queryResults = DBUtils.ExecuteDynamicObject(ctx, sql);
            #endregion
            // The rows go to the batch overload, which converts and writes them back to the same
            // table.
            ConvertPurQty(service, queryResults, rptTmpTable, ctx);
        }
        /// <summary>
        /// 转成基本单位数量
        /// </summary>
        /// <param name="service">转单位服务类</param>
        /// <param name="queryResults">需要转换的数据</param>
        /// <param name="rptTmpTable">报表临时表名</param>
        /// <param name="ctx">上下文</param>
        private static void ConvertPurQty(IUnitConvertService service, DynamicObjectCollection queryResults, string rptTmpTable, Context ctx)
        {
            //待转换列表
            List<GetUnitConvertRateArgs> convertRateArgsList = new List<GetUnitConvertRateArgs>();
            //根据数据主键存储对应DynamicObject LIST，用于等下查找大于0的数据
            Dictionary<long, List<GetUnitConvertRateArgs>> convertRateArgsDic = new Dictionary<long, List<GetUnitConvertRateArgs>>();
            // The first row of each FENTRYID goes into one batch rate request; later rows with the
            // same FENTRYID are kept aside and converted one at a time. Each request converts from
            // FBASEUNITID to FUnitId, keyed by FENTRYID. FENTRYID values 7, 7 and 8 send 7 and 8
            // in the batch and convert the second 7 on its own.
            Dictionary<long, List<DynamicObject>> convertRateDic = new Dictionary<long, List<DynamicObject>>();
            var dynamicObjectList = new List<DynamicObject>();
            // hasParamList becomes true once any FENTRYID repeats, which turns on the per-row pass
            // below.
            var hasParamList = false;//这个参数代表换算的时候能一样多的数据，一样多的数量（之前认为明细单据不会有太多，所以先单条转换，但数据有上千条时会超时，所以使用这种方式解决）
            //将整个数据拆开，发到方法内换算
            foreach (DynamicObject item in queryResults)
            {
                //以主键ID值为KEY，存储单个金额转换 2个值为一个
                long fentryid = Convert.ToInt64(item["FENTRYID"]);
                GetUnitConvertRateArgs tmp = new GetUnitConvertRateArgs
                {
                    MaterialId = Convert.ToInt64(item["FMATERIALID"]),
                    SourceUnitId = Convert.ToInt64(item["FBASEUNITID"]),
                    DestUnitId = Convert.ToInt64(item["FUnitId"]),
                    PrimaryKey =fentryid
                };
                //如果Dic包含该明细的ID,直接添加到里面
                if (convertRateArgsDic.ContainsKey(fentryid))
                {
                    // A repeated FENTRYID adds the row and its request to the lists kept for that
                    // id and skips the batch list, so the position in the batch list is held by
                    // the first occurrence.
                    convertRateDic[fentryid].Add(item);
                    convertRateArgsDic[fentryid].Add(tmp);

                    hasParamList = true;
                    continue;
                }
                //LIST没有，添加进返回的DYNAMICLIST，并且将其添加到List，方便和返回的对应上（如DYNAMICLIST[0],才是[0]对应的转换值）
                convertRateArgsList.Add(tmp);
                dynamicObjectList.Add(item);
                //添加到待转换报关行的行列
                convertRateArgsDic[Convert.ToInt64(item["FENTRYID"])]
                    = new List<GetUnitConvertRateArgs>() { tmp };
                convertRateDic[fentryid] = new List<DynamicObject>() { item };
            }
            // The result is indexed by PrimaryKey, that is FENTRYID, and read with
            // convertRateList[fentryid] below, so it must hold every key sent or the lookup throws
            // KeyNotFoundException.
            Dictionary<long, UnitConvert> convertRateList =
                 service.GetUnitConvertRateList(ctx, convertRateArgsList);

            // Columns added by name only are string columns, so the converted decimals are stored
            // as text and typed again through the KDDbType given in BatchSqlParam.
            DataTable updateQty = new DataTable();
            updateQty.Columns.Add("FBILLNO");
            updateQty.Columns.Add("FsaleURNom");
            updateQty.Columns.Add("FBASEUNITQTY");
            updateQty.Columns.Add("FNBASEUNITQTY");
            updateQty.Columns.Add("FUnitId");
            updateQty.Columns.Add("FCATEGORYID");
            updateQty.Columns.Add("FCUSTID");
            updateQty.Columns.Add("FMATERIALID");
            updateQty.Columns.Add("FDelNumQty");
            updateQty.Columns.Add("FOrderQty");
            updateQty.Columns.Add("FDUEORDERNUMQTY");
            updateQty.Columns.Add("FLATEDELNUMQTY");
            updateQty.Columns.Add("FONTIMEDELNUMQTY");
            updateQty.Columns.Add("FENTRYID");
            updateQty.Columns.Add("FAwaitQty");
            //先按照之前的方式转换
            foreach (DynamicObject item in dynamicObjectList)
            {
                // FsaleURNom, FBASEUNITQTY, FNBASEUNITQTY and FDelNumQty are read without
                // checkNull, so they must not be NULL; the layouts from CreateadvanceTable give
                // them default 0.
                long fentryid = Convert.ToInt64(item["FENTRYID"]);
                /// 销售数量
                decimal sumNum = Convert.ToDecimal(item["FsaleURNom"]);
                ///基本单位数量
                decimal baseNum = Convert.ToDecimal(item["FBASEUNITQTY"]);
                ///发货基本数量
                decimal baseDeliveryNum = Convert.ToDecimal(item["FNBASEUNITQTY"]);
                //已出数量
                decimal FDelNumQty = Convert.ToDecimal(item["FDelNumQty"]);
                //订单数量
                decimal FOrderQty = Convert.ToDecimal(checkNull(item["FOrderQty"]));
                //应交货数量
                decimal FDUEORDERNUMQTY = Convert.ToDecimal(checkNull(item["FDUEORDERNUMQTY"]));
                //超期交货数量
                decimal FLATEDELNUMQTY = Convert.ToDecimal(checkNull(item["FLATEDELNUMQTY"]));
                //按时交货数量
                decimal FONTIMEDELNUMQTY = Convert.ToDecimal(checkNull(item["FONTIMEDELNUMQTY"]));
                //未出数量
                decimal FAwaitQty = Convert.ToDecimal(checkNull(item["FAwaitQty"]));
                //单位ID
                string auxPropId = ((object)item["FUnitId"]).ToString();
                //物料类别
                string materialId = ((object)item["FCATEGORYID"]).ToString();
                //客户
                long custId = Convert.ToInt64(item["FCUSTID"]);
                //物料
                long matId = Convert.ToInt64(item["FMATERIALID"]);
                //单号
                string FBILLNO = checkNull(item["FBILLNO"]).ToString();
                //FENTRYID
                string FENTRYID = ((object)item["FENTRYID"]).ToString();
                // 记录到临时表
                DataRow row = updateQty.NewRow();
                row["FMATERIALID"] = item["FMATERIALID"];
                // Every quantity of the row uses the same rate object for its FENTRYID.
                row["FsaleURNom"] = convertRateList[fentryid].ConvertQtyNoPrecision(sumNum);
                row["FBASEUNITQTY"] = convertRateList[fentryid].ConvertQtyNoPrecision(baseNum);
                row["FNBASEUNITQTY"] = convertRateList[fentryid].ConvertQtyNoPrecision(baseDeliveryNum);
                row["FDelNumQty"] = convertRateList[fentryid].ConvertQtyNoPrecision(FDelNumQty);
                row["FOrderQty"] = convertRateList[fentryid].ConvertQtyNoPrecision(FOrderQty);
                row["FDUEORDERNUMQTY"] = convertRateList[fentryid].ConvertQtyNoPrecision(FDUEORDERNUMQTY);
                row["FLATEDELNUMQTY"] = convertRateList[fentryid].ConvertQtyNoPrecision(FLATEDELNUMQTY);
                row["FONTIMEDELNUMQTY"] = convertRateList[fentryid].ConvertQtyNoPrecision(FONTIMEDELNUMQTY);
                row["FAwaitQty"] = convertRateList[fentryid].ConvertQtyNoPrecision(FAwaitQty);
                row["FUnitId"] = auxPropId;
                row["FCATEGORYID"] = materialId;
                row["FCUSTID"] = custId;
                row["FBILLNO"] = FBILLNO;
                row["FENTRYID"] = FENTRYID;
                updateQty.Rows.Add(row);

            }
            if (hasParamList)
            {
                // Only ids seen more than once are handled here; index 0 of each list was already
                // converted in the batch loop.
                var list = convertRateArgsDic.Where(p => p.Value.Count > 1).ToList();
                //递归处理，每个列表第一行不需要计算，所以i从1开始
                foreach (var convertRateArg in list)
                {
                    //从1开始，第一个已经处理过了
                    for (int i = 1; i < convertRateArg.Value.Count; i++)
                    {
                        // Calls the single-row overload, not this method, with the matching row
                        // and request at the same index; each call makes its own service request.
                        ConvertPurQty(service, convertRateDic[convertRateArg.Key][i], convertRateArg.Value[i], updateQty, ctx);
                    }
                }
            }
            if (updateQty.Rows.Count > 0)
            {
                updateQty.TableName = rptTmpTable;
                // Rows are matched on FBILLNO, FUnitId, FCATEGORYID, FCUSTID, FMATERIALID and
                // FENTRYID, and only the nine quantity columns are set; no rows means no update.
                var psql = new BatchSqlParam(rptTmpTable, updateQty);
                psql.AddSetExpression("FNBASEUNITQTY", KDDbType.Decimal, "FNBASEUNITQTY");
                psql.AddSetExpression("FBASEUNITQTY", KDDbType.Decimal, "FBASEUNITQTY");
                psql.AddSetExpression("FsaleURNom", KDDbType.Decimal, "FsaleURNom");
                psql.AddSetExpression("FDelNumQty", KDDbType.Decimal, "FDelNumQty");
                psql.AddSetExpression("FOrderQty", KDDbType.Decimal, "FOrderQty");
                psql.AddSetExpression("FDUEORDERNUMQTY", KDDbType.Decimal, "FDUEORDERNUMQTY");
                psql.AddSetExpression("FLATEDELNUMQTY", KDDbType.Decimal, "FLATEDELNUMQTY");
                psql.AddSetExpression("FONTIMEDELNUMQTY", KDDbType.Decimal, "FONTIMEDELNUMQTY");
                psql.AddSetExpression("FAwaitQty", KDDbType.Decimal, "FAwaitQty");
                psql.AddWhereExpression("FBILLNO", KDDbType.String, "FBILLNO");
                psql.AddWhereExpression("FUnitId", KDDbType.String, "FUnitId");
                psql.AddWhereExpression("FCATEGORYID", KDDbType.Int64, "FCATEGORYID");
                psql.AddWhereExpression("FCUSTID", KDDbType.Int64, "FCUSTID");
                psql.AddWhereExpression("FMATERIALID", KDDbType.Int64, "FMATERIALID");
                psql.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID");
                DBUtils.BatchUpdate(ctx, psql);
            }
        }
        /// <summary>
        /// 转换数量，只计算一行
        /// </summary>
        /// <param name="service"></param>
        /// <param name="item"></param>
        /// <param name="tmp"></param>
        /// <param name="updateQty"></param>
        /// <param name="ctx"></param>
        private static void ConvertPurQty(IUnitConvertService service, DynamicObject item, GetUnitConvertRateArgs tmp, DataTable updateQty,  Context ctx)
        {
            //查出转换值
            UnitConvert convertRate = service.GetUnitConvertRate(ctx, tmp);
            //物料
            long matId = Convert.ToInt64(item["FMATERIALID"]);
            /// 销售数量
            decimal sumNum = Convert.ToDecimal(item["FsaleURNom"]);
            ///基本单位数量
            decimal baseNum = Convert.ToDecimal(item["FBASEUNITQTY"]);
            ///发货基本数量
            decimal baseDeliveryNum = Convert.ToDecimal(item["FNBASEUNITQTY"]);
            //已出数量
            decimal FDelNumQty = Convert.ToDecimal(checkNull(item["FDelNumQty"]));
            //订单数量
            decimal FOrderQty = Convert.ToDecimal(checkNull(item["FOrderQty"]));
            //应交货数量
            decimal FDUEORDERNUMQTY = Convert.ToDecimal(checkNull(item["FDUEORDERNUMQTY"]));
            //超期交货数量
            decimal FLATEDELNUMQTY = Convert.ToDecimal(checkNull(item["FLATEDELNUMQTY"]));
            //按时交货数量
            decimal FONTIMEDELNUMQTY = Convert.ToDecimal(checkNull(item["FONTIMEDELNUMQTY"]));
            //未出数量
            decimal FAwaitQty = Convert.ToDecimal(checkNull(item["FAwaitQty"]));
            //单位ID
            string auxPropId = ((object)item["FUnitId"]).ToString();
            //物料类别
            string materialId = ((object)item["FCATEGORYID"]).ToString();
            //单号
            string FBILLNO = checkNull(item["FBILLNO"]).ToString();
            //客户
            long custId = Convert.ToInt64(item["FCUSTID"]);
            // 记录到临时表
            DataRow row = updateQty.NewRow();
            // Single-row form used for repeated FENTRYID values; it gets one rate through
            // GetUnitConvertRate and writes the same columns as the batch loop. Here FDelNumQty
            // also goes through checkNull, unlike in the batch loop.
            row["FMATERIALID"] = matId;
            //销售数量
            row["FsaleURNom"] = convertRate.ConvertQtyNoPrecision(sumNum);
            //销售基本数量
            row["FBASEUNITQTY"] = convertRate.ConvertQtyNoPrecision(baseNum);
            //发货基本数量
            row["FNBASEUNITQTY"] = convertRate.ConvertQtyNoPrecision(baseDeliveryNum);
            //已出数量
            row["FDelNumQty"] = convertRate.ConvertQtyNoPrecision(FDelNumQty);
            //订单数量
            row["FOrderQty"] = convertRate.ConvertQtyNoPrecision(FOrderQty);
            //应交货数量
            row["FDUEORDERNUMQTY"] = convertRate.ConvertQtyNoPrecision(FDUEORDERNUMQTY);
            //超期交货数量
            row["FLATEDELNUMQTY"] = convertRate.ConvertQtyNoPrecision(FLATEDELNUMQTY);
            //按时交货数量
            row["FONTIMEDELNUMQTY"] = convertRate.ConvertQtyNoPrecision(FONTIMEDELNUMQTY);
            //未出数量
            row["FAwaitQty"] = convertRate.ConvertQtyNoPrecision(FAwaitQty);
            row["FUnitId"] = auxPropId;
            row["FCATEGORYID"] = materialId;
            row["FBILLNO"] = FBILLNO;
            row["FCUSTID"] = custId;
            row["FENTRYID"] = item["FENTRYID"];
            updateQty.Rows.Add(row);
        }

        /// <summary>
        /// 检查时是否为空
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object checkNull(object obj)
        {
            // DBNull becomes boxed int 0, which Convert.ToDecimal turns into 0 and ToString turns
            // into the text 0. A C# null is returned unchanged, and Convert.ToDecimal also maps
            // that to 0.
            if (DBNull.Value != obj)
            {
                return obj;
            }
            return 0;
        }
    }
}
