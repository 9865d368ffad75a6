/*
 * Runs the base step and then adds MRP demand rows for reservations in this compute run whose aux
 * property differs from the demand's. Both inserts use the same joins and filter, so each new
 * demand row gets a matching extended row with the same generated entry id.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class RepairMRPDataLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            // The base logic runs before the repair, so any work it does is complete before demand
            // rows are added.
            base.Do();
            RepairMRPData();
        }

        private void RepairMRPData()
        {
            List<string> entryIds = new List<string>();
            string sqlGetEntryId = string.Format(@"/*dialect*/ SELECT T1.FENTRYID FROM {0} T1 ", CalcDataContext.T_MRP_DEMANDDATA_F);
            // Both branches test whether bit 16384 is set in FEXTENDCONTROL, each in its own
            // database's syntax.
            if (Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                sqlGetEntryId += " WHERE ((T1.FEXTENDCONTROL&16384)=16384) ";
            }
            else
            {
                sqlGetEntryId += " WHERE (BITAND(T1.FEXTENDCONTROL, 16384)=16384) ";
            }
            using (IDataReader rdr = DBUtils.ExecuteReader(Context, sqlGetEntryId))
            {
                while (rdr.Read())
                {
                    string fEntryId = Convert.ToString(rdr["FENTRYID"]);
                    entryIds.Add(fEntryId);
                }
            }
            // If no entry carries the bit, both inserts are skipped.
            if (ListUtils.IsEmpty(entryIds))
            {
                return;
            }

            // The distinct entry ids are passed as a varchar table-valued parameter that the
            // inserts join as TT.FID.
            string[] withoutEntryIds = entryIds.Distinct().ToArray();
            string sqlBuilderEntryIds = StringUtils.GetSqlWithCardinality(withoutEntryIds.Length, "@EntryIds", 2, true);
            List<SqlParam> paramWithoutEntryIds = new List<SqlParam>();
            SqlParam paramWithoutEntryId = new SqlParam("@EntryIds", KDDbType.udt_varchartable, withoutEntryIds);
            paramWithoutEntryIds.Add(paramWithoutEntryId);
            // Both compute id parameters carry the same value. The SQL refers to them under two
            // names, and the same parameter array serves both inserts.
            paramWithoutEntryIds.Add(new SqlParam("@ComputeId1", KDDbType.AnsiString, CalcDataContext.ComputeId));
            paramWithoutEntryIds.Add(new SqlParam("@ComputeId2", KDDbType.AnsiString, CalcDataContext.ComputeId));
            SqlParam[] paramterIds = paramWithoutEntryIds.ToArray();

            // Copies each matching demand row once per reserve-link entry of this compute run
            // where the link and entry materials agree but the entry's aux id differs from the
            // demand's. The new entry id joins the link FID and the link entry id as text. For
            // example, FID 1001 with entry 7 gives "10017". Demand, order and gross quantities
            // come from the link entry's FBASEQTY.
            sqlGetEntryId = string.Format(@" 
INSERT INTO {0} (FID,FENTRYID,FCOMPUTEID,FMATERIALID,FRELATIONFORMID,FRELATIONINTERID,FRELATIONENTRYID,FRELATIONBILLNO,FRELATIONENTRYSEQ,FDATASOURCE,FPRIORITY,FDEMANDDATE,FBASEDEMANDQTY,FBASEORDERQTY,FBASEGROSSQTY,FBASEQTY,FBASEEXECQTY) 
SELECT TDD.FID,CONVERT(VARCHAR(15), TRL.FID)||CONVERT(VARCHAR(15), TRLE.FENTRYID) AS FENTRYID,TDD.FCOMPUTEID,TDD.FMATERIALID,TDD.FRELATIONFORMID,TDD.FRELATIONINTERID,TDD.FRELATIONENTRYID,TDD.FRELATIONBILLNO,TDD.FRELATIONENTRYSEQ,TDD.FDATASOURCE,
TDD.FPRIORITY,TDD.FDEMANDDATE,TRLE.FBASEQTY AS FBASEDEMANDQTY,TRLE.FBASEQTY AS FBASEORDERQTY,TRLE.FBASEQTY AS FBASEGROSSQTY,TDD.FBASEQTY AS FBASEQTY,TDD.FBASEEXECQTY AS FBASEEXECQTY 
FROM T_MRP_DEMANDDATA TDD 
INNER JOIN {1} TT ON TT.FID=TDD.FENTRYID 
INNER JOIN T_MRP_DEMANDDATA_F TDDF ON TDDF.FENTRYID=TDD.FENTRYID 
INNER JOIN T_MRP_RESERVELINK TRL ON TRL.FDEMANDFORMID=TDD.FRELATIONFORMID AND TRL.FDEMANDINTERID=TDD.FRELATIONINTERID AND TRL.FDEMANDENTRYID=TDD.FRELATIONENTRYID AND TRL.FGENERATEID=@ComputeId1 
INNER JOIN T_MRP_RESERVELINKENTRY TRLE ON TRLE.FID=TRL.FID AND TRL.FGENERATEID=@ComputeId2 
WHERE TRL.FMATERIALID=TRLE.FMATERIALID AND TDDF.FAUXPROPID<>TRLE.FAUXPROPID 
", CalcDataContext.T_MRP_DEMANDDATA, sqlBuilderEntryIds);
            DBUtils.Execute(Context, sqlGetEntryId, paramterIds);

            // Adds the matching extended row for each new demand row. It takes the aux id from the
            // reserve-link entry, sets FMATERIALTYPE to '3', and sets FEXTENDCONTROL to 16384, the
            // same bit the entry-id query above looks for.
            sqlGetEntryId = string.Format(@" 
INSERT INTO {0} (FENTRYID,FSALEORDERID,FMATERIALTYPE,FBOMID,FMTONO,FAUXPROPID,FDEMANDORGID,FBASENUMERATOR,FBASEDENOMINATOR,FEXTENDCONTROL) 
SELECT CONVERT(VARCHAR(15), TRL.FID)||CONVERT(VARCHAR(15), TRLE.FENTRYID) AS FENTRYID,TDDF.FSALEORDERID,'3' AS FMATERIALTYPE,TDDF.FBOMID,TDDF.FMTONO,TRLE.FAUXPROPID,TDDF.FDEMANDORGID,
TDDF.FBASENUMERATOR,TDDF.FBASEDENOMINATOR,16384 AS FEXTENDCONTROL 
FROM T_MRP_DEMANDDATA TDD 
INNER JOIN {1} TT ON TT.FID=TDD.FENTRYID 
INNER JOIN T_MRP_DEMANDDATA_F TDDF ON TDDF.FENTRYID=TDD.FENTRYID 
INNER JOIN T_MRP_RESERVELINK TRL ON TRL.FDEMANDFORMID=TDD.FRELATIONFORMID AND TRL.FDEMANDINTERID=TDD.FRELATIONINTERID AND TRL.FDEMANDENTRYID=TDD.FRELATIONENTRYID AND TRL.FGENERATEID=@ComputeId1 
INNER JOIN T_MRP_RESERVELINKENTRY TRLE ON TRLE.FID=TRL.FID AND TRL.FGENERATEID=@ComputeId2 
WHERE TRL.FMATERIALID=TRLE.FMATERIALID AND TDDF.FAUXPROPID<>TRLE.FAUXPROPID 
", CalcDataContext.T_MRP_DEMANDDATA_F, sqlBuilderEntryIds);
            DBUtils.Execute(Context, sqlGetEntryId, paramterIds);
        }
    }
}
