/*
 * Builds the summary table from the detail table. Do first saves one summary row for each distinct
 * set of grouping keys. It then copies material number, ERP class and base unit onto those rows.
 * Last, it stamps the rows with the current compute id. The saving must come first, because the
 * two SQL updates that follow only change rows that already exist in the summary table.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class GetSummaryDataLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            string sql = BuildGetDataSQL();
            // The column aliases in the query give each grouped value the name it is read under
            // for the summary data type. The resulting rows are then saved in a single call.
            DynamicObjectCollection datas = CalcGeneralUtil.GetData(Context, sql, MetaDataContext.PLN_MtrlDSSummaryData.DynamicObjectType);
            CalcGeneralUtil.SaveData(Context, datas, MetaDataContext.PLN_MtrlDSSummaryData.DynamicObjectType);
            UpdateMaterialProperty();
            UpdateComputeInfo();
        }

        /// <summary>
        /// The GROUP BY lists the same five columns as the SELECT, so detail rows that share all
        /// five values collapse into one summary row. For example, three detail lines with group
        /// G1, material 100, MTO "A", BOM 5 and aux group 0 yield a single row.
        /// </summary>
        private string BuildGetDataSQL()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("SELECT");
            sbSql.AppendLine("--分组标识");
            sbSql.AppendLine("FGROUPID AS FGroupId,");
            sbSql.AppendLine("--物料控制内码");
            sbSql.AppendLine("FMATERIALMASTERID AS MaterialMasterId,");
            sbSql.AppendLine("--计划跟踪号");
            sbSql.AppendLine("FMTONO AS MtoNo,");
            sbSql.AppendLine("--BOM版本MasterId");
            sbSql.AppendLine("FBOMMASTERID AS BomId_Id,");
            sbSql.AppendLine("--辅助属性分组");
            sbSql.AppendLine("FAUXPROPGROUPID AS AuxPropGroupId");
            sbSql.AppendLine("FROM");
            sbSql.AppendLine(MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA);
            sbSql.AppendLine("GROUP BY");
            sbSql.AppendLine("FGROUPID,");
            sbSql.AppendLine("FMATERIALMASTERID,");
            sbSql.AppendLine("FMTONO,");
            sbSql.AppendLine("FBOMMASTERID,");
            sbSql.AppendLine("FAUXPROPGROUPID");

            return sbSql.ToString();
        }

        private void UpdateMaterialProperty()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("MERGE INTO {0} T", MetaDataContext.PLN_MtrlDSSummaryData.T_PLN_MTRLDSSUMMARYDATA).AppendLine();
            sbSql.AppendLine("USING (");
            sbSql.AppendLine("SELECT G.* FROM (");
            sbSql.AppendLine("--序号");
            // ROW_NUMBER picks one detail row per material master, the one with the lowest
            // FMATERIALID. For example, if master 100 has detail rows with material ids 7 and 5,
            // the row with 5 gets FSEQ 1 and supplies the values.
            sbSql.AppendLine("SELECT ROW_NUMBER() OVER (PARTITION BY FMATERIALMASTERID ORDER BY FMATERIALID) AS FSEQ,");
            sbSql.AppendLine("--物料控制内码");
            sbSql.AppendLine("FMATERIALMASTERID,");
            sbSql.AppendLine("--物料编码");
            sbSql.AppendLine("FMATERIALNUMBER,");
            sbSql.AppendLine("--物料属性");
            sbSql.AppendLine("FMATERIALERPCLSID,");
            sbSql.AppendLine("--基本单位");
            sbSql.AppendLine("FBASEUNITID");
            sbSql.AppendFormat("FROM {0}) G", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();
            sbSql.AppendLine("WHERE G.FSEQ = 1");
            sbSql.AppendLine(") V");
            sbSql.AppendLine("ON (V.FMATERIALMASTERID = T.FMATERIALMASTERID)");
            // Only summary rows whose material master appears in the detail table are updated; any
            // other summary row keeps its current values.
            sbSql.AppendLine("WHEN MATCHED");
            sbSql.AppendLine("THEN");
            sbSql.AppendLine("UPDATE SET");
            sbSql.AppendLine("T.FMATERIALNUMBER = V.FMATERIALNUMBER,");
            sbSql.AppendLine("T.FMATERIALERPCLSID = V.FMATERIALERPCLSID,");
            sbSql.AppendLine("T.FBASEUNITID = V.FBASEUNITID");
            DBUtils.Execute(Context, sbSql.ToString());
        }

        private void UpdateComputeInfo()
        {
            // There is no WHERE clause, so every row in the summary table receives this compute
            // id, not just the rows saved in this run.
            string sql = string.Format("UPDATE {0} SET FCOMPUTEID = @ComputeId", MetaDataContext.PLN_MtrlDSSummaryData.T_PLN_MTRLDSSUMMARYDATA);
            List<SqlParam> paramComputeIds = new List<SqlParam> { new SqlParam("@ComputeId", KDDbType.AnsiString, CalcDataContext.ComputeId) };
            DBUtils.Execute(Context, sql, paramComputeIds);
        }
    }
}
