/*
 * Fills in the descriptive columns of the material demand/supply detail table from the MRP
 * calculation tables, using one MERGE statement per step. Do runs the steps in a fixed order.
 * Demand rows are matched by MRP demand entry id and supply rows by MRP supply entry id. Material
 * attributes are then matched by material id and priorities by reserve link id. Last, and only
 * under certain conditions, MTO numbers are matched by reserve entry id. Later steps read or
 * overwrite what earlier ones wrote, so the order matters, and every step only updates existing
 * detail rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class UpdateDetailDataLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
        {
            // The demand and supply steps come first because they write FMATERIALID, which
            // UpdateMaterialData then matches on.
            UpdateDemandData();

            UpdateSupplyData();

            UpdateMaterialData();

            // Runs after both entry steps so that the reserve link priority replaces the priority
            // they wrote: the demand priority, or 0 for supply.
            UpdateDemandPriority();

            // Runs last because, for matching reserve entries, it overwrites the FMTONO set by the
            // entry steps.
            UpdateSupplyMtoNo();
        }

        /// <summary>
        /// 更新需求数据
        /// </summary>
        private void UpdateDemandData()
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendFormat("MERGE INTO {0} T", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();

            sbSql.AppendLine("USING (");

            sbSql.AppendLine("SELECT");
            sbSql.AppendLine("--MRP需求分录内码");
            sbSql.AppendLine("D.FENTRYID,");
            sbSql.AppendLine("--物料内码");
            sbSql.AppendLine("D.FMATERIALID,");
            sbSql.AppendLine("--BOM版本");
            // PB is the material's inventory-property row picked by FINVPTYID. When its
            // FISAFFECTPLAN is '1' the demand's BOM is kept; otherwise BOM id 0 is written. For
            // example, a material with FISAFFECTPLAN '0' gets FBOMID 0 and FBOMMASTERID 0,
            // whatever BOM the demand carries.
            sbSql.AppendLine("CASE WHEN PB.FISAFFECTPLAN = '1' THEN DF.FBOMID ELSE 0 END AS FBOMID,");
            sbSql.AppendLine("--BOM版本MasterId");
            // With the LEFT JOIN and ISNULL, a BOM id that has no T_ENG_BOM row yields master id
            // 0, not NULL.
            sbSql.AppendLine("CASE WHEN PB.FISAFFECTPLAN = '1' THEN ISNULL(BOM.FMASTERID,0) ELSE 0 END AS FBOMMASTERID,");
            sbSql.AppendLine("--计划跟踪号");
            // PM, the other property row, gates the MTO number the same way; when it is not '1'
            // the value written is a single space N' ', not NULL.
            sbSql.AppendLine("CASE WHEN PM.FISAFFECTPLAN = '1' THEN DF.FMTONO ELSE N' ' END AS FMTONO,");
            sbSql.AppendLine("--辅助属性");
            sbSql.AppendLine("DF.FAUXPROPID,");
            sbSql.AppendLine("--优先级");
            sbSql.AppendLine("D.FPRIORITY,");
            sbSql.AppendLine("--需求组织");
            sbSql.AppendLine("DF.FDEMANDORGID,");
            sbSql.AppendLine("--需求日期");
            sbSql.AppendLine("D.FDEMANDDATE,");
            sbSql.AppendLine("--单据标识");
            sbSql.AppendLine("D.FRELATIONFORMID,");
            sbSql.AppendLine("--单据编号");
            sbSql.AppendLine("D.FRELATIONBILLNO,");
            sbSql.AppendLine("--单据内码");
            sbSql.AppendLine("D.FRELATIONINTERID,");
            sbSql.AppendLine("--单据分录内码");
            sbSql.AppendLine("D.FRELATIONENTRYID,");
            sbSql.AppendLine("--单据分录行号");
            sbSql.AppendLine("D.FRELATIONENTRYSEQ,");
            sbSql.AppendLine("--单据分录标识");
            // Only demand rows from PLN_PLANORDER get the entity key 'FEntity', and all others get
            // a single space. The supply step takes this key directly from the supply data
            // instead.
            sbSql.AppendFormat("CASE WHEN D.FRELATIONFORMID = '{0}' THEN '{1}' ELSE ' ' END AS FRELATIONENTITYKEY", "PLN_PLANORDER", "FEntity").AppendLine();

            sbSql.AppendFormat("FROM {0} D", CalcDataContext.T_MRP_DEMANDDATA).AppendLine();
            sbSql.AppendFormat("JOIN {0} DF", CalcDataContext.T_MRP_DEMANDDATA_F).AppendLine();
            sbSql.AppendLine("ON DF.FENTRYID = D.FENTRYID");
            // Both property joins are inner, so a demand whose material lacks either property row
            // yields no source row, and its detail rows keep their previous values.
            sbSql.AppendLine("JOIN T_BD_MATERIALINVPTY PB");
            sbSql.AppendLine("ON PB.FMATERIALID = D.FMATERIALID AND PB.FINVPTYID = 10003");
            sbSql.AppendLine("JOIN T_BD_MATERIALINVPTY PM");
            sbSql.AppendLine("ON PM.FMATERIALID = D.FMATERIALID AND PM.FINVPTYID = 10006");
            sbSql.AppendLine("LEFT JOIN T_ENG_BOM BOM");
            sbSql.AppendLine("ON DF.FBOMID = BOM.FID");
            sbSql.AppendLine(") V");
            // A detail row whose FMRPDEMANDENTRYID matches no demand source row is left unchanged
            // by this step.
            sbSql.AppendLine("ON (V.FENTRYID = T.FMRPDEMANDENTRYID)");
            sbSql.AppendLine("WHEN MATCHED");
            sbSql.AppendLine("THEN");
            sbSql.AppendLine("UPDATE SET");
            sbSql.AppendLine("T.FMATERIALID = V.FMATERIALID,");
            sbSql.AppendLine("T.FBOMID = V.FBOMID,");
            sbSql.AppendLine("T.FBOMMASTERID = V.FBOMMASTERID,");
            sbSql.AppendLine("T.FMTONO = V.FMTONO,");
            sbSql.AppendLine("T.FAUXPROPID = V.FAUXPROPID,");
            sbSql.AppendLine("T.FDEMANDPRIORITY = V.FPRIORITY,");
            sbSql.AppendLine("T.FORGID = V.FDEMANDORGID,");
            sbSql.AppendLine("T.FDATE = V.FDEMANDDATE,");
            sbSql.AppendLine("T.FBILLFORMID = V.FRELATIONFORMID,");
            sbSql.AppendLine("T.FBILLNUMBER = V.FRELATIONBILLNO,");
            sbSql.AppendLine("T.FBILLID = V.FRELATIONINTERID,");
            sbSql.AppendLine("T.FBILLENTRYID = V.FRELATIONENTRYID,");
            sbSql.AppendLine("T.FBILLENTRYSEQ = V.FRELATIONENTRYSEQ,");
            sbSql.AppendLine("T.FBILLENTITYKEY = V.FRELATIONENTITYKEY");

            // Each step is a single statement run through DBUtils.Execute with the unit's Context.
            // No parameters are passed, since all values come from table joins.
            DBUtils.Execute(Context, sbSql.ToString());
        }

        /// <summary>
        /// 更新供应数据
        /// </summary>
        private void UpdateSupplyData()
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendFormat("MERGE INTO {0} T", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();

            sbSql.AppendLine("USING (");

            sbSql.AppendLine("SELECT");
            sbSql.AppendLine("--MRP供应分录内码");
            sbSql.AppendLine("S.FENTRYID,");
            sbSql.AppendLine("--物料内码");
            sbSql.AppendLine("S.FMATERIALID,");
            sbSql.AppendLine("--BOM版本");
            // Uses the same PB/PM gating as the demand step, but the BOM and MTO number are read
            // straight from S, with no extension table joined.
            sbSql.AppendLine("CASE WHEN PB.FISAFFECTPLAN = '1' THEN S.FBOMID ELSE 0 END AS FBOMID,");
            sbSql.AppendLine("--BOM版本MasterId");
            // As in the demand step, ISNULL turns a missing BOM into 0, so a supply whose BOM is
            // not found still gets a master id of 0 rather than NULL.
            sbSql.AppendLine("CASE WHEN PB.FISAFFECTPLAN = '1' THEN ISNULL(BOM.FMASTERID,0) ELSE 0 END AS FBOMMASTERID,");
            sbSql.AppendLine("--计划跟踪号");
            sbSql.AppendLine("CASE WHEN PM.FISAFFECTPLAN = '1' THEN S.FMTONO ELSE N' ' END AS FMTONO,");
            sbSql.AppendLine("--辅助属性");
            sbSql.AppendLine("S.FAUXPROPID,");
            sbSql.AppendLine("--优先级");
            // Supply rows have no priority, so 0 is written to FDEMANDPRIORITY for them.
            sbSql.AppendLine("0 AS FPRIORITY,");
            sbSql.AppendLine("--供应组织");
            sbSql.AppendLine("S.FSUPPLYORGID,");
            sbSql.AppendLine("--供应日期");
            sbSql.AppendLine("S.FSUPPLYDATE,");
            sbSql.AppendLine("--单据标识");
            sbSql.AppendLine("S.FRELATIONFORMID,");
            sbSql.AppendLine("--单据编号");
            sbSql.AppendLine("S.FRELATIONBILLNO,");
            sbSql.AppendLine("--单据内码");
            sbSql.AppendLine("S.FRELATIONINTERID,");
            sbSql.AppendLine("--单据分录内码");
            sbSql.AppendLine("S.FRELATIONENTRYID,");
            sbSql.AppendLine("--单据分录行号");
            sbSql.AppendLine("S.FRELATIONENTRYSEQ,");
            sbSql.AppendLine("--单据分录标识");
            // Taken as stored, unlike the demand step, which derives the entity key from the form
            // id.
            sbSql.AppendLine("S.FRELATIONENTITYKEY");

            sbSql.AppendFormat("FROM {0} S", CalcDataContext.T_MRP_SUPPLYDATA).AppendLine();
            // These are inner joins, as in the demand step, so a supply whose material lacks
            // either property row is skipped.
            sbSql.AppendLine("JOIN T_BD_MATERIALINVPTY PB");
            sbSql.AppendLine("ON PB.FMATERIALID = S.FMATERIALID AND PB.FINVPTYID = 10003");
            sbSql.AppendLine("JOIN T_BD_MATERIALINVPTY PM");
            sbSql.AppendLine("ON PM.FMATERIALID = S.FMATERIALID AND PM.FINVPTYID = 10006");
            sbSql.AppendLine("LEFT JOIN T_ENG_BOM BOM");
            sbSql.AppendLine("ON S.FBOMID = BOM.FID");
            sbSql.AppendLine(") V");
            // The NOT NULL checks skip supply rows whose BOM id came out NULL; those detail rows
            // keep their previous values.
            sbSql.AppendLine("ON (V.FENTRYID = T.FMRPSUPPLYENTRYID  and v.fbomid is not null and v.fbommasterid is  not null )");
            sbSql.AppendLine("WHEN MATCHED");
            sbSql.AppendLine("THEN");
            sbSql.AppendLine("UPDATE SET");
            sbSql.AppendLine("T.FMATERIALID = V.FMATERIALID,");
            sbSql.AppendLine("T.FBOMID = V.FBOMID,");
            sbSql.AppendLine("T.FBOMMASTERID = V.FBOMMASTERID,");
            sbSql.AppendLine("T.FMTONO = V.FMTONO,");
            sbSql.AppendLine("T.FAUXPROPID = V.FAUXPROPID,");
            sbSql.AppendLine("T.FDEMANDPRIORITY = V.FPRIORITY,");
            sbSql.AppendLine("T.FORGID = V.FSUPPLYORGID,");
            sbSql.AppendLine("T.FDATE = V.FSUPPLYDATE,");
            sbSql.AppendLine("T.FBILLFORMID = V.FRELATIONFORMID,");
            sbSql.AppendLine("T.FBILLNUMBER = V.FRELATIONBILLNO,");
            sbSql.AppendLine("T.FBILLID = V.FRELATIONINTERID,");
            sbSql.AppendLine("T.FBILLENTRYID = V.FRELATIONENTRYID,");
            sbSql.AppendLine("T.FBILLENTRYSEQ = V.FRELATIONENTRYSEQ,");
            sbSql.AppendLine("T.FBILLENTITYKEY = V.FRELATIONENTITYKEY");

            DBUtils.Execute(Context, sbSql.ToString());
        }

        /// <summary>
        /// 更新物料数据
        /// </summary>
        private void UpdateMaterialData()
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendFormat("MERGE INTO {0} T", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();

            sbSql.AppendLine("USING (");

            sbSql.AppendLine("SELECT");
            sbSql.AppendLine("--物料内码");
            sbSql.AppendLine("MD.FMATERIALID,");
            sbSql.AppendLine("--物料控制内码");
            sbSql.AppendLine("M.FMASTERID,");
            sbSql.AppendLine("--物料编码");
            sbSql.AppendLine("MD.FMATERIALNUMBER,");
            sbSql.AppendLine("--基本单位");
            sbSql.AppendLine("MD.FBASEUNITID,");
            sbSql.AppendLine("--物料属性");
            sbSql.AppendLine("MD.FERPCLSID,");
            sbSql.AppendLine("--订货策略");
            sbSql.AppendLine("MD.FORDERPOLICY,");
            sbSql.AppendLine("--固定提前期");
            sbSql.AppendLine("MD.FFIXLEADTIME,");
            sbSql.AppendLine("--固定提前期单位");
            sbSql.AppendLine("MD.FFIXLEADTIMETYPE,");
            sbSql.AppendLine("--变动提前期");
            sbSql.AppendLine("MD.FVARLEADTIME,");
            sbSql.AppendLine("--变动提前期单位");
            sbSql.AppendLine("MD.FVARLEADTIMETYPE,");
            sbSql.AppendLine("--变动提前期批量");
            sbSql.AppendLine("MD.FVARLEADTIMELOTSIZE,");
            sbSql.AppendLine("--最小订货量");
            sbSql.AppendLine("MD.FMINPOQTY,");
            sbSql.AppendLine("--最大订货量");
            sbSql.AppendLine("MDC.FMAXPOQTY,");
            sbSql.AppendLine("--批量增量");
            sbSql.AppendLine("MD.FINCREASEQTY");

            // MD and MDC are joined per MRP material entry, and T_BD_MATERIAL adds the master id.
            // A material with no T_BD_MATERIAL row is skipped.
            sbSql.AppendFormat("FROM {0} MD", CalcDataContext.T_MRP_MATERIALDATA).AppendLine();
            sbSql.AppendFormat("JOIN {0} MDC", CalcDataContext.T_MRP_MATERIALDATA_C).AppendLine();
            sbSql.AppendLine("ON MDC.FENTRYID = MD.FENTRYID");
            sbSql.AppendLine("JOIN T_BD_MATERIAL M");
            sbSql.AppendLine("ON M.FMATERIALID = MD.FMATERIALID");
            sbSql.AppendLine(") V");
            // Matching on material id alone means every detail row of a material, demand or
            // supply, gets the same attributes. This relies on the FMATERIALID written by the two
            // earlier steps.
            sbSql.AppendLine("ON (V.FMATERIALID = T.FMATERIALID)");
            sbSql.AppendLine("WHEN MATCHED");
            sbSql.AppendLine("THEN");
            sbSql.AppendLine("UPDATE SET");
            sbSql.AppendLine("T.FMATERIALMASTERID = V.FMASTERID,");
            sbSql.AppendLine("T.FMATERIALNUMBER = V.FMATERIALNUMBER,");
            sbSql.AppendLine("T.FBASEUNITID = V.FBASEUNITID,");
            sbSql.AppendLine("T.FMATERIALERPCLSID = V.FERPCLSID,");
            sbSql.AppendLine("T.FORDERPOLICY = V.FORDERPOLICY,");
            sbSql.AppendLine("T.FFIXLEADTIME = V.FFIXLEADTIME,");
            sbSql.AppendLine("T.FFIXLEADTIMETYPE = V.FFIXLEADTIMETYPE,");
            sbSql.AppendLine("T.FVARLEADTIME = V.FVARLEADTIME,");
            sbSql.AppendLine("T.FVARLEADTIMETYPE = V.FVARLEADTIMETYPE,");
            sbSql.AppendLine("T.FVARLEADTIMELOTSIZE = V.FVARLEADTIMELOTSIZE,");
            sbSql.AppendLine("T.FMINPOQTY = V.FMINPOQTY,");
            sbSql.AppendLine("T.FINCREASEQTY = V.FINCREASEQTY");

            DBUtils.Execute(Context, sbSql.ToString());
        }

        /// <summary>
        /// 更新需求优先级
        /// </summary>
        private void UpdateDemandPriority()
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendFormat("MERGE INTO {0} T", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();

            sbSql.AppendLine("USING (");

            sbSql.AppendLine("SELECT");
            sbSql.AppendLine("--预留关系内码");
            sbSql.AppendLine("R.FID,");
            sbSql.AppendLine("--优先级");
            sbSql.AppendLine("R.FPRIORITY");

            // Each reserve link gives its priority to every detail row whose FRESERVELINKID equals
            // the link's FID. Rows with no matching link keep the priority written by the entry
            // steps.
            sbSql.AppendFormat("FROM {0} R", CalcDataContext.T_MRP_RESERVELINK).AppendLine();
            sbSql.AppendLine(") V");
            sbSql.AppendLine("ON (V.FID = T.FRESERVELINKID)");
            sbSql.AppendLine("WHEN MATCHED");
            sbSql.AppendLine("THEN");
            sbSql.AppendLine("UPDATE SET");
            sbSql.AppendLine("T.FDEMANDPRIORITY = V.FPRIORITY");

            DBUtils.Execute(Context, sbSql.ToString());
        }
        /// <summary>
        /// Copies the demand's MTO number onto the detail rows of inventory reserve entries that
        /// have no MTO number of their own.
        /// </summary>
        private void UpdateSupplyMtoNo()
        {
            // Runs only when MTOINVEmptyMapAny is true, AutoAuditMTOINVCON is false and IsSimMrp
            // is false; any other combination returns without an update.
            if (!CalcDataContext.MTOINVEmptyMapAny || CalcDataContext.AutoAuditMTOINVCON || CalcDataContext.IsSimMrp)
            {
                return;
            }
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" MERGE INTO {0} U1 USING ( ", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();
            // Each reserve entry is traced to its reserve link, then through the link's demand
            // form, bill id and entry id to the MRP demand row, and from there to the demand's MTO
            // number in the extension table.
            sbSql.AppendLine("     SELECT DISTINCT RLE.FENTRYID, DDF.FMTONO ");
            sbSql.AppendFormat("    FROM {0} RLE ", CalcDataContext.T_MRP_RESERVELINKENTRY).AppendLine();
            sbSql.AppendFormat("    INNER JOIN {0} RL ON RL.FID=RLE.FID ", CalcDataContext.T_MRP_RESERVELINK).AppendLine();
            sbSql.AppendFormat("    INNER JOIN {0} DD ON DD.FRELATIONFORMID=RL.FDEMANDFORMID AND DD.FRELATIONINTERID=RL.FDEMANDINTERID AND DD.FRELATIONENTRYID=RL.FDEMANDENTRYID ", CalcDataContext.T_MRP_DEMANDDATA).AppendLine();
            sbSql.AppendFormat("    INNER JOIN {0} DDF ON DDF.FENTRYID=DD.FENTRYID ", CalcDataContext.T_MRP_DEMANDDATA_F).AppendLine();
            // Only entries whose supply form is STK_Inventory qualify. A blank MTO number means a
            // single space, an empty string or NULL.
            sbSql.AppendLine("    WHERE RLE.FSUPPLYFORMID='STK_Inventory' AND (RLE.FMTONO=' ' OR RLE.FMTONO='' OR RLE.FMTONO IS NULL) ");
            // Detail rows are matched by FRESERVEENTRYID, and the demand's MTO number replaces
            // whatever FMTONO the entry steps wrote.
            sbSql.AppendLine(" ) U2 ON (U2.FENTRYID=U1.FRESERVEENTRYID) ");
            sbSql.AppendLine(" WHEN MATCHED THEN UPDATE SET ");
            sbSql.AppendLine(" U1.FMTONO=U2.FMTONO ");
            DBUtils.Execute(this.Context, sbSql.ToString());
        }
    }
}
