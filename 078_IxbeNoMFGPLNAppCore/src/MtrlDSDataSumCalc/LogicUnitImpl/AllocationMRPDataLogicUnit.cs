/*
 * Copies the rows for the current compute run from shared source tables into this run's own
 * working tables, indexes them, and can then append extra supply rows for reserved stock. Do runs
 * the base step first and then AlloMrpData. AlloMrpData first runs six copy statements as one
 * batch in a new transaction. It then runs the supply copy alone, written per database type, then
 * the index batch, and then AppendInvMtoSupplyData. GetOptimizationTableNames returns the seven
 * working tables created here.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    /// <summary>
    /// 逻辑单元：需求端、供应端和物料、分配计算结果数据临时表
    /// 目前使用表关系如下：
    /// |临时表|	筛选条件	|说明|
    /// |需求端临时表|	（FCOMPUTEID={本次计算标识}）	|	|
    /// |需求端明细临时表|	FGENERATEID={本次计算标识}   |		|
    /// |锁定分配明细临时表|	FGENERATEID={本次计算标识}	|		|
    /// |物料点计算临时表|	FCOMPUTEID={本次计算标识}	|	|
    /// |物料点计算优先级组临时表|	FCOMPUTEID={本次计算标识}	|		|
    /// |供应端临时表|	（FCOMPUTEID={本次计算标识}）	|		|
    /// </summary>
    public class AllocationMRPDataLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            base.Do();
            AlloMrpData();
        }
        public override void AfterDo()
        {
            base.AfterDo();
        }
        /// <summary>
        /// 分配需求和供应数据表
        /// </summary>
        private void AlloMrpData()
        {
            // Each statement creates a working table with SELECT ... INTO: {0} is the target
            // table, {1} is ComputeId, {2} is the source table and {3} is a joined table or column
            // text.
            List<string> allSql = new List<string>();

            // The inner join with T_BD_MATERIALPLAN keeps demand rows only when the material has a
            // plan row whose FPLANNINGSTRATEGY is '0' or '1'.
            allSql.Add(string.Format(@" SELECT T1.FID,T1.FENTRYID,T1.FCOMPUTEID,T1.FMATERIALID,T1.FRELATIONFORMID,T1.FRELATIONINTERID,T1.FRELATIONENTRYID,T1.FRELATIONBILLNO,T1.FRELATIONENTRYSEQ,T1.FDATASOURCE,
T1.FPRIORITY,T1.FDEMANDDATE,T1.FBASEDEMANDQTY,T1.FBASEORDERQTY,T1.FBASEGROSSQTY,T1.FBASEQTY,FBASEEXECQTY 
INTO {0} FROM {2} T1 INNER JOIN T_BD_MATERIALPLAN TMPL ON TMPL.FMATERIALID=T1.FMATERIALID WHERE T1.FCOMPUTEID='{1}' AND TMPL.FPLANNINGSTRATEGY IN('0','1') ",

                CalcDataContext.T_MRP_DEMANDDATA,
                CalcDataContext.ComputeId,
                CalcDataContext.TS_MRP_DEMANDDATA));

            // The join is to the source demand table, not the copied one, so extension rows are
            // filtered by compute id only and not by planning strategy.
            allSql.Add(string.Format(@" SELECT T1.FENTRYID,T1.FSALEORDERID,T1.FMATERIALTYPE,T1.FBOMID,T1.FMTONO,T1.FAUXPROPID,T1.FDEMANDORGID,T1.FBASENUMERATOR,T1.FBASEDENOMINATOR,T1.FEXTENDCONTROL 
INTO {0} FROM {2} T1 JOIN {3} T2 ON T1.FENTRYID=T2.FENTRYID WHERE T2.FCOMPUTEID='{1}' ",

                CalcDataContext.T_MRP_DEMANDDATA_F,
                CalcDataContext.ComputeId,
                CalcDataContext.TS_MRP_DEMANDDATA_F,
                CalcDataContext.TS_MRP_DEMANDDATA));

            // Reserve link rows are keyed to the run by FGENERATEID rather than FCOMPUTEID.
            allSql.Add(string.Format(@" SELECT FID,FGENERATEID,FDEMANDFORMID,FDEMANDINTERID,FDEMANDENTRYID,FPARENTFORMID,FPRIORITY,FBASEDEMANDQTY 
INTO {0} FROM {2} WHERE FGENERATEID='{1}' ",
                CalcDataContext.T_MRP_RESERVELINK,
                CalcDataContext.ComputeId,
                CalcDataContext.TS_MRP_RESERVELINK));

            // In a simulated run {3} becomes the literal 0.0 under the name FBASEWILLQTY, so the
            // column still exists with a zero value.
            allSql.Add(string.Format(@" SELECT FID,FENTRYID,FGENERATEID,FSUPPLYFORMID,FSUPPLYINTERID,FSUPPLYENTRYID,FSUPPLYBILLNO,FMATERIALID,FBOMID,FAUXPROPID,FSUPPLYORGID,FDATE,{3},FMTONO,FBASEQTY
INTO {0} FROM {2} WHERE FGENERATEID='{1}' ",
                CalcDataContext.T_MRP_RESERVELINKENTRY,
                CalcDataContext.ComputeId,
                CalcDataContext.TS_MRP_RESERVELINKENTRY,
                //模拟计划时 FBASEWILLQTY 直接写入0
                CalcDataContext.IsSimMrp ? "0.0 AS FBASEWILLQTY" : "FBASEWILLQTY"));

            allSql.Add(string.Format(@" SELECT FENTRYID,FCOMPUTEID,FMATERIALID,FMATERIALNUMBER,FBASEUNITID,FERPCLSID,FORDERPOLICY,FFIXLEADTIME,FFIXLEADTIMETYPE,
FVARLEADTIME,FVARLEADTIMETYPE,FVARLEADTIMELOTSIZE,FMINPOQTY,FINCREASEQTY 
INTO {0} FROM {2} WHERE FCOMPUTEID='{1}' AND FPLANNINGSTRATEGY IN('0','1') ",

                CalcDataContext.T_MRP_MATERIALDATA,
                CalcDataContext.ComputeId,
                CalcDataContext.TS_MRP_MATERIALDATA));

            // Like the demand extension copy, this join uses the source material table, so
            // FMAXPOQTY rows are filtered by compute id only.
            allSql.Add(string.Format(@" SELECT T1.FENTRYID,T1.FMAXPOQTY 
INTO {0} FROM {2} T1 JOIN {3} T2 ON T1.FENTRYID=T2.FENTRYID WHERE T2.FCOMPUTEID='{1}' ",

                CalcDataContext.T_MRP_MATERIALDATA_C,
                CalcDataContext.ComputeId,
                CalcDataContext.TS_MRP_MATERIALDATA_C,
                CalcDataContext.TS_MRP_MATERIALDATA));


            // RequiresNew runs the batch in its own transaction, apart from any ambient one.
            // Nothing is committed unless Complete is reached, so an exception in any statement
            // keeps all six copies from being committed.
            using (var ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.RequiresNew))
            {
                AppServiceContext.DbUtils.ExecuteBatch(this.Context, allSql, allSql.Count);
                ts.Complete();
            }


            string tmptableSql = string.Empty;
            // The supply copy is written per database. SQL Server uses SELECT INTO with the &
            // operator, and other databases use CREATE TABLE AS with BITAND. Both keep rows whose
            // FEXTENDCONTROL has bit 32 set: 33 passes (33&32=32), but 16 does not.
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                tmptableSql = string.Format(@"/*dialect*/ SELECT T1.FENTRYID,T1.FCOMPUTEID,T1.FRELATIONFORMID,T1.FRELATIONINTERID,T1.FRELATIONENTRYID,T1.FRELATIONBILLNO,T1.FRELATIONENTRYSEQ,T1.FRELATIONENTITYKEY,
T1.FDATASOURCE,T1.FMATERIALID,T1.FBOMID,T1.FMTONO,T1.FAUXPROPID,T1.FSUPPLYORGID,T1.FSUPPLYDATE,T1.FBASESUPPLYQTY,T1.FBASEQTY,T1.FBASETOTALQTY 
INTO {0} FROM {2} T1 INNER JOIN T_BD_MATERIALPLAN TMPL ON TMPL.FMATERIALID=T1.FMATERIALID WHERE T1.FCOMPUTEID='{1}' AND ((T1.FEXTENDCONTROL&32)=32) AND TMPL.FPLANNINGSTRATEGY IN('0','1') ",
                CalcDataContext.T_MRP_SUPPLYDATA,
                CalcDataContext.ComputeId,
                CalcDataContext.TS_MRP_SUPPLYDATA);
            }
            else
            {
                tmptableSql = string.Format(@"/*dialect*/ CREATE TABLE {0} AS SELECT T1.FENTRYID,T1.FCOMPUTEID,T1.FRELATIONFORMID,T1.FRELATIONINTERID,T1.FRELATIONENTRYID,T1.FRELATIONBILLNO,T1.FRELATIONENTRYSEQ,T1.FRELATIONENTITYKEY,
T1.FDATASOURCE,T1.FMATERIALID,T1.FBOMID,FMTONO,T1.FAUXPROPID,T1.FSUPPLYORGID,T1.FSUPPLYDATE,T1.FBASESUPPLYQTY,T1.FBASEQTY,T1.FBASETOTALQTY 
FROM {2} T1 INNER JOIN T_BD_MATERIALPLAN TMPL ON TMPL.FMATERIALID=T1.FMATERIALID WHERE T1.FCOMPUTEID='{1}' AND (BITAND(T1.FEXTENDCONTROL, 32)=32) AND TMPL.FPLANNINGSTRATEGY IN('0','1') ",
                CalcDataContext.T_MRP_SUPPLYDATA,
                CalcDataContext.ComputeId,
                CalcDataContext.TS_MRP_SUPPLYDATA);
            }
            // The supply table is created in a second, separate transaction, after the six copies
            // have been committed.
            using (var ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.RequiresNew))
            {
                AppServiceContext.DbUtils.Execute(this.Context, tmptableSql);
                ts.Complete();
            }

            allSql = new List<string>();

            //创建临时表的索引
            //注意索引名称不要重复，名称后加随机后缀
            var guid = Guid.NewGuid().ToString().Replace("-", ""); int start = guid.Length > 21 ? guid.Length - 21 : 1; guid = guid.Substring(start);
            // A GUID without hyphens has 32 characters, so start is 11 and the suffix is its last
            // 21 characters. The longest names, such as I_PLN_DFE plus the suffix, are 30
            // characters.
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_DE{0} ON {1}(FENTRYID);", guid,
                CalcDataContext.T_MRP_DEMANDDATA));
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_DM{0} ON {1}(FMATERIALID);", guid,
                CalcDataContext.T_MRP_DEMANDDATA));
            // These three columns identify the source document line, so lookups by form, header
            // and entry can use this index; the supply table gets the same index below.
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_DD{0} ON {1}(FRELATIONFORMID,FRELATIONINTERID,FRELATIONENTRYID);", guid,
                CalcDataContext.T_MRP_DEMANDDATA));

            allSql.Add(String.Format(@"CREATE INDEX I_PLN_DFE{0} ON {1}(FENTRYID);", guid,
                CalcDataContext.T_MRP_DEMANDDATA_F));

            //供应单主端 供应
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_SE{0} ON {1}(FENTRYID);", guid,
                CalcDataContext.T_MRP_SUPPLYDATA));
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_SM{0} ON {1}(FMATERIALID);", guid,
                CalcDataContext.T_MRP_SUPPLYDATA));
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_SD{0} ON {1}(FRELATIONFORMID,FRELATIONINTERID,FRELATIONENTRYID);", guid,
                CalcDataContext.T_MRP_SUPPLYDATA));

            //锁定单中间表
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_RLD{0} ON {1}(FID);", guid,
                CalcDataContext.T_MRP_RESERVELINK));
            // The demand-side triple on reserve links and the supply-side triple on link entries
            // match the relation triples indexed on the demand and supply tables.
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_RL{0} ON {1}(FDEMANDFORMID,FDEMANDINTERID,FDEMANDENTRYID);", guid,
                CalcDataContext.T_MRP_RESERVELINK));

            allSql.Add(String.Format(@"CREATE INDEX I_PLN_RED{0} ON {1}(FID);", guid,
                CalcDataContext.T_MRP_RESERVELINKENTRY));
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_RE{0} ON {1}(FSUPPLYFORMID,FSUPPLYINTERID,FSUPPLYENTRYID);", guid,
                CalcDataContext.T_MRP_RESERVELINKENTRY));

            //物料基础数据
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_ME{0} ON {1}(FENTRYID);", guid,
                CalcDataContext.T_MRP_MATERIALDATA));
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_MM{0} ON {1}(FMATERIALID);", guid,
                CalcDataContext.T_MRP_MATERIALDATA));
            allSql.Add(String.Format(@"CREATE INDEX I_PLN_MCE{0} ON {1}(FENTRYID);", guid,
                CalcDataContext.T_MRP_MATERIALDATA_C));

            // Unlike the copies, the index batch runs without its own transaction scope.
            AppServiceContext.DbUtils.ExecuteBatch(this.Context, allSql, allSql.Count);

            // This runs last, once T_MRP_SUPPLYDATA and T_MRP_RESERVELINKENTRY exist, because it
            // reads the one and inserts into the other.
            AppendInvMtoSupplyData();
        }


        /// <summary>
        /// 补充生成缺失的专用库存对应的供应单主端
        /// </summary>
        private void AppendInvMtoSupplyData()
        {
            // Rows are appended only when MTOINVEmptyMapAny and AutoAuditMTOINVCON are both true
            // and the run is not simulated.
            if (!CalcDataContext.MTOINVEmptyMapAny || !CalcDataContext.AutoAuditMTOINVCON || CalcDataContext.IsSimMrp)
            {
                return;
            }

            // For each reserve link entry whose supply form is STK_Inventory, the LEFT JOIN with
            // T2.FENTRYID IS NULL finds entries whose FSUPPLYINTERID has no STK_Inventory supply
            // row yet. Grouping includes T1.FENTRYID, so entries with different FENTRYID are never
            // merged. FBASEQTY and FBASETOTALQTY both take the summed reserved quantity: two link
            // rows in one group with 5 and 3 give 8. FBASESUPPLYQTY is 0 and FDATASOURCE is '6'.
            string sql = $@" 
INSERT INTO {CalcDataContext.T_MRP_SUPPLYDATA} (FENTRYID, FCOMPUTEID, FRELATIONFORMID, FRELATIONINTERID, FRELATIONENTRYID, FRELATIONBILLNO, FRELATIONENTRYSEQ, FRELATIONENTITYKEY, 
FDATASOURCE, FMATERIALID, FBOMID, FMTONO, FAUXPROPID, 
FSUPPLYORGID, FSUPPLYDATE, FBASESUPPLYQTY, FBASEQTY, FBASETOTALQTY) 
SELECT NEWID() AS FENTRYID, T1.FGENERATEID AS FCOMPUTEID, 
T1.FSUPPLYFORMID AS FRELATIONFORMID, T1.FSUPPLYINTERID AS FRELATIONINTERID, T1.FSUPPLYENTRYID AS FRELATIONENTRYID, T1.FSUPPLYBILLNO AS FRELATIONBILLNO, 0 AS FRELATIONENTRYSEQ, ' ' AS FRELATIONENTITYKEY, 
'6' AS FDATASOURCE, T1.FMATERIALID AS FMATERIALID, T1.FBOMID AS FBOMID, T1.FMTONO AS FMTONO, T1.FAUXPROPID AS FAUXPROPID, 
T1.FSUPPLYORGID AS FSUPPLYORGID, T1.FDATE AS FSUPPLYDATE, 0.0 AS FBASESUPPLYQTY, SUM(T1.FBASEQTY) AS FBASEQTY, SUM(T1.FBASEQTY) AS FBASETOTALQTY 
FROM {CalcDataContext.T_MRP_RESERVELINKENTRY} T1 
LEFT JOIN {CalcDataContext.T_MRP_SUPPLYDATA} T2 ON T2.FRELATIONINTERID=T1.FSUPPLYINTERID AND T2.FRELATIONFORMID='STK_Inventory' 
WHERE T1.FSUPPLYFORMID='STK_Inventory' AND T2.FENTRYID IS NULL 
GROUP BY T1.FENTRYID, T1.FGENERATEID, 
T1.FSUPPLYFORMID, T1.FSUPPLYINTERID, T1.FSUPPLYENTRYID, T1.FSUPPLYBILLNO,  
T1.FMATERIALID, T1.FBOMID, T1.FMTONO, T1.FAUXPROPID, 
T1.FSUPPLYORGID, T1.FDATE 
";
            // Runs outside any transaction scope created here.
            AppServiceContext.DbUtils.Execute(this.Context, sql);
        }

        /// <summary>
        /// Returns a new set holding the seven working tables created in AlloMrpData, one entry per
        /// table.
        /// </summary>
        protected override HashSet<string> GetOptimizationTableNames()
        {
            var hashSet = new HashSet<string>
            {
                CalcDataContext.T_MRP_DEMANDDATA,
                CalcDataContext.T_MRP_DEMANDDATA_F,
                CalcDataContext.T_MRP_RESERVELINK,
                CalcDataContext.T_MRP_RESERVELINKENTRY,
                CalcDataContext.T_MRP_MATERIALDATA,
                CalcDataContext.T_MRP_MATERIALDATA_C,
                CalcDataContext.T_MRP_SUPPLYDATA,
            };
            return hashSet;
        }
    }
}
