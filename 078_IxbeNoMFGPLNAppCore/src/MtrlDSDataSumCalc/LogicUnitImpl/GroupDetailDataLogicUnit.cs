/*
 * Reads the distinct groupings of the detail data into CalcDataContext.SummaryGroups, where the
 * list is shared with other steps. It then writes each group's GroupId back onto the detail rows.
 * GetGroups must run before UpdateGroups, because the update works only from that shared list.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class GroupDetailDataLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            GetGroups();
            UpdateGroups();
        }

        private void GetGroups()
        {
            List<SummaryGroup> groups = new List<SummaryGroup>();
            // The grouping keys are material master, MTO number, BOM master and aux-prop group.
            // FAUXPROPGROUPID is the column GroupAuxPropLogicUnit writes.
            string sqlGet = string.Format("SELECT DISTINCT FMATERIALMASTERID, FMTONO, FBOMMASTERID, FAUXPROPGROUPID FROM {0}", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA);
            using (IDataReader rdr = DBUtils.ExecuteReader(Context, sqlGet))
            {
                while (rdr.Read())
                {
                    groups.Add(new SummaryGroup()
                    {
                        MaterialMasterId = Convert.ToInt64(rdr[0]),
                        MtoNo = Convert.ToString(rdr[1]),
                        BomId = Convert.ToInt64(rdr[2]),
                        AuxPropGroupId = Convert.ToInt64(rdr[3])
                    });
                }
            }
            // The list replaces any earlier value in the shared context. A material with the same
            // keys appears exactly once because of the DISTINCT.
            CalcDataContext.SummaryGroups = groups;
        }

        private void UpdateGroups()
        {
            // With no groups there is nothing to write, so the batch update is skipped.
            if (CalcDataContext.SummaryGroups.Count() <= 0)
            {
                return;
            }
            DataTable tableInfo = new DataTable();
            tableInfo.Columns.Add("FGroupId");
            tableInfo.Columns.Add("FMaterialMasterId");
            tableInfo.Columns.Add("FMtoNo");
            tableInfo.Columns.Add("FBomId");
            tableInfo.Columns.Add("FAuxPropGroupId");
            // The DataTable supplies one row per group. The first column is the value to set and
            // the other four are matched against the detail table through alias D.
            BatchSqlParam batchParam = new BatchSqlParam(MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA, tableInfo, string.Empty);
            batchParam.TableAliases = "D";

            batchParam.AddSetExpression("FGroupId", KDDbType.AnsiString, "FGROUPID");
            batchParam.AddWhereExpression("FMaterialMasterId", KDDbType.Int64, "FMATERIALMASTERID", "D");
            batchParam.AddWhereExpression("FMtoNo", KDDbType.AnsiString, "FMTONO", "D");
            batchParam.AddWhereExpression("FBomId", KDDbType.Int64, "FBOMMASTERID", "D");
            batchParam.AddWhereExpression("FAuxPropGroupId", KDDbType.Int64, "FAUXPROPGROUPID", "D");

            foreach (var group in CalcDataContext.SummaryGroups)
            {
                var newRow = tableInfo.NewRow();
                // The index order must match the order in which the columns were added: GroupId
                // first, then the four match keys.
                newRow[0] = group.GroupId;
                newRow[1] = group.MaterialMasterId;
                newRow[2] = group.MtoNo;
                newRow[3] = group.BomId;
                newRow[4] = group.AuxPropGroupId;
                tableInfo.Rows.Add(newRow);
            }
            DBUtils.BatchUpdate(Context, batchParam, string.Empty);
        }
    }
}
