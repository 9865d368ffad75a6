/*
 * Builds a report of inventory update-log entries. BuilderReportSqlAndTempTable creates a scratch
 * table (CreateFullTbl) and fills it from the inventory log joined to inventory records and master
 * data (BuildTblSql). The fill can be narrowed to one inventory ID. The rows are then copied, with
 * a sequence column and an ordering, into the report table the framework names, and the scratch
 * table is dropped. GetReportData later replaces auxiliary-property and stock-location IDs with
 * display text and caches lookups in the dictionary fields across rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Stock.Report
{
    [DisplayName("库存更新日志表"), Description("库存更新日志表服务端插件")]
    public class StockInventoryLogRpt : SysReportBaseService
    {
        /// <summary>
        /// Cache for auxiliary-property display values, handed by ref to
        /// RptCommon.GetAuxPropExtValues together with flexMetadata and iserver.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, System.Collections.Generic.KeyValuePair<string, string>> auxPropValues;
        protected Kingdee.BOS.Core.Metadata.FormMetadata flexMetadata;
        protected Kingdee.BOS.Contracts.IViewService iserver;
        /// <summary>
        /// Cache for stock-location display values, handed by ref to RptCommon.GetStockLocExtValues
        /// together with flexStockLocMetadata.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, System.Collections.Generic.KeyValuePair<string, string>> stockLocValues;
        protected Kingdee.BOS.Core.Metadata.FormMetadata flexStockLocMetadata;

        /// <summary>
        /// 临时全字段表名
        /// </summary>
        protected string tmpFullTbl = string.Empty;
        /// <summary>
        /// The ID-keyed data caches are created up front, so the lookup helpers have a dictionary
        /// to read and fill from the first row on.
        /// </summary>
        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();

         /// <summary>
        /// 插件初始化
        /// </summary>
        public override void Initialize()
        {
            // Base setup runs first, and the report properties below then override its values.
            base.Initialize();
            // 是否开启小计、合计功能
            this.ReportProperty.IsGroupSummary = true;
            // 指定报表类型
            this.ReportProperty.ReportType = Kingdee.BOS.Core.Report.ReportType.REPORTTYPE_NORMAL;
            // 指定是否使用UI设计器配置的列显示，如果为true，则代码创建的列会被过滤掉，显示由UI设计器配置的列，UI没有配置的列会被过滤
            // 使用UI设计器后，必须设置该值为True
            this.ReportProperty.IsUIDesignerColumns = true;

            // 如果是用户列表方案，该字段为方案所属的基础资料FormId，必须设置
            this.ReportProperty.FormIdFieldName = "FFORMID";

            // 业务类型字段,必须设置
            this.ReportProperty.BillTypeFieldName = "FBILLTYPE";

            // 业务Id字段，用于取单据详细信息
            this.ReportProperty.BillKeyFieldName = "FBILLNO";

            // 主键字段
            this.ReportProperty.PrimaryKeyFieldName = "FBILLNO";
            // Display substitutes and decimal control are set during initialization, so they are
            // in place before any data is requested.
            this.SetDspInsteadColumns();
            this.SetDecimalCtrl();
        }

        /// <summary>
        /// 构建报表临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Creating, filling, copying and dropping the scratch table all run inside one
            // SessionScope.
            using (SessionScope db = new SessionScope())
            {
                // The table must exist and tmpFullTbl must be set before BuildTblSql, because that
                // SQL embeds the name.
                this.CreateFullTbl();
                string fullsql = this.BuildTblSql();
                // 处理物料过滤字段
                DynamicObject obj = filter.FilterParameter.CustomFilter;
                string inventoryId = Convert.ToString(obj["FINVENTORYID"]);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(inventoryId))
                {
                    // The condition attaches to the WHERE 1 = 1 that BuildTblSql ends with. Single
                    // quotes are doubled so a quote stays inside the literal: a'b becomes 'a''b'.
                    fullsql += string.Format(" AND I.FID = '{0}'", inventoryId.Replace("'", "''"));
                }
                DBUtils.Execute(Context, fullsql);

                if (ObjectUtils.IsNullOrEmpty(filter.FilterParameter.SortString))
                {
                    // KSQL_SEQ is a template with a {0} slot that is filled with the sort order;
                    // with no sort given, rows are sequenced by update time, newest first, then by
                    // inventory ID.
                    KSQL_SEQ = string.Format(KSQL_SEQ, " FUPDATETIME DESC, FINVENTORYID"); // 为空取默认
                }
                else
                {
                    KSQL_SEQ = string.Format(KSQL_SEQ, filter.FilterParameter.SortString);
                }

                // Copies the scratch columns plus the KSQL_SEQ expression into the report table.
                // FSTOCKLOCID and FAUXPROPID are also copied as FStockLocIDR and FAUXPROPIDR, so
                // the raw values survive when GetReportData overwrites the originals with display
                // text.
                string sql = @"
    SELECT 
    FFORMID,FINVENTORYID,FSTOCKORGID, FSTOCKORGNUMBER,FSTOCKORGNAME,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FAUXPROPID,FLOTNO, FLOTNONAME, FPRODUCEDATE, 
    FEXPIRYDATE, FBOMID,FBOMNUMBER,FMTONO,FSTOCKID,FSTOCKNUMBER,FSTOCKNAME,FSTOCKLOCID,FSTOCKLOCID AS FStockLocIDR, FSTOCKSTATUSID, FSTOCKSTATUSNUMBER,
    FSTOCKSTATUSNAME,FOWNERTYPEID,FOWNERID,FOWNERNAME,FKEEPERTYPEID, FKEEPERID,FKEEPERNAME,
    FBILLTYPE,FBILLNAME, FBILLNO, FBILLSEQID, FUPDATETIME, FBASEUNITID,FBASEUNITNAME,FBASEINQTY,
    FAUXUNITID, FAUXPROPID AS FAUXPROPIDR, FFAUXUNITNAME,FAUXINQTY, FOPERATIONNUMBER,FTRANID,FBASESECUNITPRE,FAUXSECUNITPRE,
    {0}
    INTO {2} 
    FROM  {1}
    WHERE 1 = 1  
    ";
                // {0} is the sequence expression, {1} the scratch source and {2} the report table
                // passed in by the framework.
                sql = string.Format(sql, KSQL_SEQ, tmpFullTbl, tableName);
                // 业务上的排序规则
                string sortStr = filter.FilterParameter.SortString;
                if (string.IsNullOrEmpty(sortStr))
                {
                    // This default uses the same keys as the sequence default above, with the
                    // ascending direction written out.
                    sortStr = " FUPDATETIME DESC, FINVENTORYID ASC";
                }
                sql += string.Format(" ORDER BY {0}", sortStr);
                DBUtils.Execute(Context, sql);
                // 清空临时表
                var tmpFullTbls = new List<string>{ tmpFullTbl};
                ITemporaryTableService temporaryTableService = ServiceHelper.GetService<ITemporaryTableService>();
                temporaryTableService.DropTable(Context, new HashSet<string>(tmpFullTbls));
            }
        }


        /// <summary>
        /// 取得报表标题
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            DynamicObject obj = filter.FilterParameter.CustomFilter;

            // 可以动态定义报表标题            
            ReportTitles titles = new ReportTitles
            {
            };
            if (obj["FINVENTORYID"]!=null)
            {
                // Leading and trailing commas are trimmed and inner ones kept, so ",A1,B2," shows
                // as "A1,B2". No title is added when the value is null.
                titles.AddTitle("FInventoryIdHead", obj["FINVENTORYID"].ToString().Trim(new char[]{','}));
            }
            return titles;
        }



        /// <summary>
        /// 合计行列汇总项
        /// </summary>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // The base summary fields are kept, and the base and auxiliary in-quantities are added
            // as sums for the subtotal and total rows enabled in Initialize.
            List<SummaryField> lstSummary = base.GetSummaryColumnInfo(filter);
            lstSummary.Add(new SummaryField("FBASEINQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSummary.Add(new SummaryField("FAUXINQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return lstSummary;
        }

        /// <summary>
        /// 报表取数逻辑
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // The base class reads the report table, and the rows are then rewritten in place.
            DataTable result = base.GetReportData(tablename, filter);

            for (int i = 0; i < result.Rows.Count; i++)
            {
                // 辅助属性
                if (result.Columns.Contains("FAUXPROPID") && result.Rows[i]["FAUXPROPID"] != DBNull.Value
                && Convert.ToInt64(result.Rows[i]["FAUXPROPID"]) > 0)
                {
                    // 获取辅助属性扩展值
                    result.Rows[i]["FAUXPROPID"] = RptCommon.GetAuxPropExtValues(this.Context, flexMetadata, iserver, ref auxPropValues, ref auxPropDatas, Convert.ToInt64(result.Rows[i]["FAUXPROPID"]));
                }
                // 仓位
                if (result.Columns.Contains("FSTOCKLOCID") && result.Rows[i]["FSTOCKLOCID"] != DBNull.Value
                && Convert.ToInt64(result.Rows[i]["FSTOCKLOCID"]) >= 0)
                {
                    // 获取仓位扩展值
                    result.Rows[i]["FSTOCKLOCID"] = RptCommon.GetStockLocExtValues(this.Context, flexStockLocMetadata, iserver, ref stockLocValues, ref stockLocDatas, Convert.ToInt64(result.Rows[i]["FSTOCKLOCID"]));
                }
            }
            return result;
        }

        /// <summary>
        /// 插件关闭
        /// </summary>
        public override void CloseReport()
        {
            // 清空临时表
            var tmpFullTbls = new List<string>{ tmpFullTbl};
            // The table named in tmpFullTbl is dropped before the base plugin closes.
            ITemporaryTableService temporaryTableService = ServiceHelper.GetService<ITemporaryTableService>();
            temporaryTableService.DropTable(Context, new HashSet<string>(tmpFullTbls));
            base.CloseReport(); // 在清理表之后再释放 base插件
        }



        #region 辅助方法

        /// <summary>
        /// 获取报表过滤相关信息
        /// </summary>
        /// <param name="dy">参数</param>
        /// <param name="key">键</param>
        /// <returns></returns>
        private string GetDataByKey(DynamicObject dy, string key)
        {
            // Returns the value's text only when the object exists and the value is non-null and
            // not blank; otherwise it returns an empty string, never null.
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            return string.Empty;
        }


        #endregion

        /// <summary>
        /// 创建全字段模型临时表
        /// </summary>
        private void CreateFullTbl()
        {
            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // The generated name is kept in tmpFullTbl for the fill, the copy into the report
            // table and the drops.
            this.tmpFullTbl = dbService.CreateTemporaryTableName(Context);

            // NOT NULL text columns default to ' ' and ID columns to 0. The auxiliary-property,
            // BOM and stock-location IDs are stored as text. FSTOCKSTATUSNAME is NOT NULL with no
            // default, so the fill must supply it, which BuildTblSql does with a null-to-' ' wrap.
            string sql = string.Format(
                @" CREATE TABLE {0} ( 
    FID VARCHAR(36) NOT NULL,
    FINVENTORYID VARCHAR(36) NOT NULL,
    FTRANID VARCHAR(36) NOT NULL,   
    FOPERATIONNUMBER VARCHAR(255) NOT NULL DEFAULT(' '), 
    FSTOCKORGID INT NOT NULL DEFAULT(0), 
    FSTOCKORGNUMBER VARCHAR(36) NOT NULL DEFAULT(' '), 
    FSTOCKORGNAME NVARCHAR(255) NOT NULL DEFAULT(' '), 
    FMATERIALID INT NOT NULL DEFAULT(0), 
    FMATERIALNUMBER VARCHAR(255) NOT NULL DEFAULT(' '), 
    FMATERIALNAME NVARCHAR(255) NOT NULL DEFAULT(' '), 
    FAUXPROPID NVARCHAR(255) NULL,   
    FBOMID NVARCHAR(255) NULL, 
    FBOMNUMBER VARCHAR(36) NULL, 
    FBOMNAME NVARCHAR(255), 
    FLOTNO NVARCHAR(255) NULL, 
    FLOTNUMBER VARCHAR(36) NULL, 
    FLOTNONAME NVARCHAR(255), 
    FSTOCKID INT NOT NULL DEFAULT(0),   
    FSTOCKNUMBER VARCHAR(36) NOT NULL DEFAULT(' '), 
    FSTOCKNAME VARCHAR(255) NOT NULL DEFAULT(' '), 
    FSTOCKSTATUSID INT NOT NULL DEFAULT(0),
    FSTOCKSTATUSNUMBER  VARCHAR(36) NOT NULL DEFAULT(' '), 
    FSTOCKSTATUSNAME NVARCHAR(255) NOT NULL, 
    FSTOCKLOCID VARCHAR(255) NULL,  
    FOWNERTYPEID VARCHAR(36) NULL, 
    FOWNERNAME NVARCHAR(255) NULL,
    FOWNERID INT NULL, 
    FKEEPERTYPEID VARCHAR(36) NULL, 
    FKEEPERNAME NVARCHAR(255) NULL,
    FKEEPERID INT NULL, 
    FPRODUCEDATE DATETIME NULL, 
    FEXPIRYDATE DATETIME NULL, 
    FUPDATETIME DATETIME NULL,
    FFORMID VARCHAR(36) NULL,   
    FBILLNAME NVARCHAR(100) NULL, 
    FBILLTYPE VARCHAR(36) NULL, 
    FBILLID VARCHAR(50) NULL, 
    FBILLNO VARCHAR(50) NULL, 
	FBILLSEQID  VARCHAR(50) NULL,
    FMTONO NVARCHAR(255) NULL,     
    FBASEUNITID INT NOT NULL DEFAULT(0), 
    FBASEUNITNAME VARCHAR(36) NULL, 
    FBASEINQTY DECIMAL(23,10) NULL, 
    FBASESECUNITPRE INT NULL, 
    FAUXUNITID INT NULL, 
    FFAUXUNITNAME VARCHAR(36), 
    FAUXINQTY DECIMAL(23,10) NULL,
    FAUXSECUNITPRE INT NULL)
    ", tmpFullTbl);
            // 创建库存流水表全字段临时表,关掉事务
            using (KDTransactionScope transaction = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                // With the ambient transaction suppressed, the CREATE TABLE runs on its own, and
                // Complete closes the scope normally.
                DBUtils.Execute(Context, sql);
                transaction.Complete();
            }
        }

        /// <summary>
        /// 构建全字段表数据SQL
        /// </summary>
        /// <returns></returns>
        private string BuildTblSql()
        {
            // SQL Server gets ISNULL and every other database type gets NVL; the function name is
            // placed into slot {2}.
            string sqlIfNull = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL";
            // Produces one row per log entry that has an inventory record, filling {0} and reading
            // names in the user's locale ({1}). The inner join to T_BD_MATERIALSTOCK drops entries
            // whose material has no such row. Production and expiry dates come from the lot master
            // when FISEXPPARTOFLOT is '1' and from the inventory record otherwise. FFORMID and
            // FBILLTYPE both carry FSOURFORMID, and FBILLID and FBILLNO both carry the bill
            // number. The text ends in WHERE 1 = 1 so the caller can append AND conditions.
            return string.Format(@"/*dialect*/ INSERT /*+ APPEND */ INTO {0} (FID,FINVENTORYID,
    FTRANID, FOPERATIONNUMBER, FSTOCKORGID, FSTOCKORGNUMBER, FSTOCKORGNAME, FMATERIALID, FMATERIALNUMBER, FMATERIALNAME, FAUXPROPID, FBOMID,FBOMNUMBER, FBOMNAME, FLOTNO,FLOTNUMBER, 
FLOTNONAME, FSTOCKID, FSTOCKNUMBER, FSTOCKNAME, FSTOCKSTATUSID,FSTOCKSTATUSNUMBER, FSTOCKSTATUSNAME, FSTOCKLOCID, 
FOWNERTYPEID, FOWNERNAME,FOWNERID, FKEEPERTYPEID, FKEEPERNAME,FKEEPERID, FPRODUCEDATE, FEXPIRYDATE, 
FUPDATETIME,FFORMID, FBILLNAME, FBILLTYPE, FBILLID, FBILLNO, FMTONO,FBILLSEQID,        
FBASEUNITID, FBASEUNITNAME, FBASEINQTY, FAUXUNITID, FFAUXUNITNAME, FAUXINQTY, FBASESECUNITPRE, FAUXSECUNITPRE)
SELECT 
    I.FID FID,
    I.FID FINVENTORYID,
	ILog.FTRANID FTRANID,
	ILog.FOPERATIONNUMBER FOPERATIONNUMBER,
    I.FSTOCKORGID FSTOCKORGID,  
	{2}(ORG.FNUMBER,' ') FSTOCKORGNUMBER,
	{2}(ORGL.FNAME,' ') FSTOCKORGNAME,
	I.FMATERIALID FMATERIALID, 
    {2}(TMA.FNUMBER,' ') FMATERIALNUMBER, 
	{2}(TMAL.FNAME,' ') FMATERIALNAME,
    I.FAUXPROPID, 
	I.FBOMID FBOMID, 
    BOM.FNUMBER FBOMNUMBER,
	BOML.FNAME FBOMNAME,
	I.FLOT FLOTNO,
    LOT.FNUMBER FLOTNUMBER,
    LOTL.FNAME FLOTNONAME, 
	I.FSTOCKID FSTOCKID,
	{2}(STO.FNUMBER,' ') FSTOCKNUMBER,
	{2}(STOL.FNAME,' ') FSTOCKNAME,
	I.FSTOCKSTATUSID, 
	{2}(STS.FNUMBER,' ') FSTOCKSTATUSNUMBER,
	{2}(STSL.FNAME,' ') FSTOCKSTATUSNAME,
	I.FSTOCKLOCID, 
	I.FOWNERTYPEID,
	TKWL.fname FOWNERNAME, 
	TKW.FITEMID FOWNERID, 
	I.FKEEPERTYPEID, 
	TKPL.fname FKEEPERNAME, 
	TKP.FITEMID FKEEPERID, 
    CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN LOT.FPRODUCEDATE ELSE I.FPRODUCEDATE END AS FPRODUCEDATE,
    CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN LOT.FEXPIRYDATE ELSE I.FEXPIRYDATE END AS FEXPIRYDATE,
	ILog.FUPDATETIME,
	ILog.FSOURFORMID FFORMID,
	META.FNAME FBILLNAME,
	ILog.FSOURFORMID FBILLTYPE,
	ILog.FBILLNO FBILLID, 
	ILog.FBILLNO FBILLNO, 
    I.FMTONO,  
    ILog.FBILLENTRYSEQ FBILLSEQID,
    ILog.FUPDATEBASEUNITID FBASEUNITID,
    TULB.FNAME FBASEUNITNAME,
    ILog.FUPDATEBASEQTY FBASEINQTY,
    ILog.FUPDATESECUNITID FAUXUNITID,
    TULS.FNAME FFAUXUNITNAME,
    ILog.FUPDATESECQTY FAUXINQTY,
    {2}(TUB.FPRECISION,0) AS FBASESECUNITPRE,
    {2}(TUS.FPRECISION,0) AS FAUXSECUNITPRE
    FROM  T_STK_INVENTORYLOG ILog 
    INNER JOIN T_STK_INVENTORY I ON ILog.FINVENTORYID = I.FID
	LEFT JOIN T_ORG_ORGANIZATIONS ORG ON I.FSTOCKORGID = ORG.FORGID
	LEFT JOIN T_ORG_ORGANIZATIONS_L ORGL ON ORGL.FORGID = ORG.FORGID AND ORGL.FLOCALEID='{1}'
	LEFT JOIN T_BD_MATERIAL TMA ON I.FMATERIALID = TMA.FMATERIALID
	LEFT JOIN T_BD_MATERIAL_L TMAL ON TMAL.FMATERIALID = TMA.FMATERIALID AND TMAL.FLOCALEID='{1}'
    INNER JOIN T_BD_MATERIALSTOCK TMS ON TMA.FMATERIALID = TMS.FMATERIALID
	LEFT JOIN T_ENG_BOM BOM ON I.FBOMID = BOM.FID
	LEFT JOIN T_ENG_BOM_L BOML ON BOML.FID = BOM.FID AND  BOML.FLOCALEID='{1}'
    LEFT JOIN T_BD_LOTMASTER LOT ON I.FLOT=LOT.FLOTID
    LEFT JOIN T_BD_LOTMASTER_L LOTL ON LOTL.FLOTID=LOT.FLOTID AND LOTL.FLOCALEID='{1}'
	LEFT JOIN T_BD_Stock STO ON I.FSTOCKID=STO.FSTOCKID
    LEFT JOIN T_BD_Stock_L STOL ON STOL.FSTOCKID=STO.FSTOCKID AND STOL.FLOCALEID='{1}'
	LEFT JOIN T_BD_STOCKSTATUS STS ON I.FSTOCKSTATUSID=STS.FSTOCKSTATUSID
    LEFT JOIN T_BD_STOCKSTATUS_L STSL ON STSL.FSTOCKSTATUSID=STS.FSTOCKSTATUSID AND STSL.FLOCALEID='{1}'
    LEFT JOIN V_ITEMCLASS_KEEPER TKP ON I.FKEEPERID=TKP.FITEMID
    LEFT JOIN V_ITEMCLASS_KEEPER_L TKPL ON I.FKEEPERID=TKPL.FITEMID AND TKPL.FLOCALEID= '{1}' 
    LEFT JOIN V_ITEMCLASS_OWNER TKW ON I.FOWNERID=TKW.FITEMID
    LEFT JOIN V_ITEMCLASS_OWNER_L TKWL ON I.FOWNERID=TKWL.FITEMID AND TKWL.FLOCALEID= '{1}' 
    LEFT JOIN T_BD_UNIT TUB ON ILog.FUPDATEBASEUNITID=TUB.FUNITID 
    LEFT JOIN T_BD_UNIT_L TULB ON TUB.FUNITID =TULB.FUNITID AND TULB.FLOCALEID= '{1}' 
    LEFT JOIN T_BD_UNIT TUS ON ILog.FUPDATESECUNITID=TUS.FUNITID 
    LEFT JOIN T_BD_UNIT_L TULS ON TUS.FUNITID=TULS.FUNITID AND TULS.FLOCALEID= '{1}' 
    LEFT JOIN T_META_OBJECTTYPE_L META ON META.FID=ILog.FSOURFORMID AND META.FLOCALEID= '{1}' 
    WHERE 1 = 1  
    ", this.tmpFullTbl, this.Context.UserLocale.LCID,sqlIfNull);
        }

        /// <summary>
        /// DsInstead
        /// </summary>
        protected virtual void SetDspInsteadColumns()
        {
            // A fresh dictionary replaces any defaults. Each entry maps an ID column to the column
            // shown in its place, so FMATERIALID displays FMATERIALNUMBER and FBILLTYPE displays
            // FBILLNAME.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();

            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKORGID", "FSTOCKORGNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FLOTNO", "FLOTNONAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBASEUNITID", "FBASEUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXUNITID", "FFAUXUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBILLTYPE", "FBILLNAME");
        }

        protected void SetDecimalCtrl()
        {
            List<DecimalControlField> decimalCtrlList = new List<DecimalControlField>();
            DecimalControlField decimalCtrl = new DecimalControlField();
            // FBASEINQTY takes its decimal places from each row's FBASESECUNITPRE, which is the
            // base unit's FPRECISION, or 0 when the unit is missing.
            decimalCtrl.ByDecimalControlFieldName = "FBASEINQTY";
            decimalCtrl.DecimalControlFieldName = "FBASESECUNITPRE";
            decimalCtrlList.Add(decimalCtrl);
            decimalCtrl = new DecimalControlField();
            // FAUXINQTY is handled the same way, using FAUXSECUNITPRE from the secondary unit's
            // precision.
            decimalCtrl.ByDecimalControlFieldName = "FAUXINQTY";
            decimalCtrl.DecimalControlFieldName = "FAUXSECUNITPRE";
            decimalCtrlList.Add(decimalCtrl);
            // The list assigned here replaces the report's decimal-control list rather than adding
            // to it.
            this.ReportProperty.DecimalControlFieldList = decimalCtrlList;
        }

    }

}
