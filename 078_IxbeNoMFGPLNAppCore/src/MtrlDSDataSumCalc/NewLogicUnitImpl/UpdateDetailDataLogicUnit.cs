/*
 * Fills in the detail rows of the calculation context with data read from the MRP working tables
 * and the material master. Do first collects demand entry, supply entry and reserve link ids from
 * the rows. It runs one query per kind, passing the distinct ids as a table-valued parameter, and
 * keeps each result in a dictionary keyed by its id. It then copies the matching values back onto
 * each row. Material data is loaded only after that pass, because the demand and supply copies can
 * replace a row's MaterialId_Id. The four dictionary fields carry the results from each loading
 * step to the copying step that follows it.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl
{
    /// <summary>
    /// 更新分录数据的计算单元
    /// </summary>
    public class UpdateDetailDataLogicUnit : AbstractCalcLogicUnit
    {
        /// <summary>
        /// 需求分组数据
        /// </summary>
        protected Dictionary<string, DynamicObject> DemandInfoGroups = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// 供应分组数据
        /// </summary>
        protected Dictionary<string, DynamicObject> SupplyInfoGroups = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// 物料分组数据
        /// </summary>
        protected Dictionary<long, DynamicObject> MaterialInfoGroups = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// 优先级分组数据
        /// </summary>
        protected Dictionary<long, DynamicObject> PriorityInfoGroups = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// 计算
        /// </summary>
        public override void Do()
        {
            // With no detail rows there is nothing to look up, so no query is run.
            if (ListUtils.IsEmpty(CalcDataContext.OrginalDetailDatas))
            {
                return;
            }
            GetRelationInfo();
            // Copies demand, supply and priority values onto the rows. It must run before
            // GetMaterialInfo, which reads the MaterialId_Id that this step may overwrite.
            UpdateRelationInfo();
            GetMaterialInfo();
            UpdateMaterialInfo();
        }

        /// <summary>
        /// 获取需求供应等关联数据
        /// </summary>
        private void GetRelationInfo()
        {
            // Ids are gathered in row order and may repeat; each Get*InfoGroups method removes
            // duplicates before querying.
            var demandEntryIds = new List<string>();
            var supplyEntryIds = new List<string>();
            var rlIds = new List<long>();

            foreach (DynamicObject row in CalcDataContext.OrginalDetailDatas)
            {
                var demandEntryId = row.GetDynamicValue<string>("MrpDemandEntryId");
                var supplyEntryId = row.GetDynamicValue<string>("MrpSupplyEntryId");
                // A missing link id reads as 0 and is skipped below, so only positive ids reach
                // the query.
                var rlId = row.GetDynamicValue<long>("ReserveLinkId", 0);

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandEntryId))
                {
                    demandEntryIds.Add(demandEntryId);
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyEntryId))
                {
                    supplyEntryIds.Add(supplyEntryId);
                }

                if (rlId > 0)
                {
                    rlIds.Add(rlId);
                }
            }

            /* 获取分组数据 */
            if (!ListUtils.IsEmpty(demandEntryIds))
            {
                // Each lookup runs only when at least one id was found, so an empty id list is
                // never sent to the database.
                GetDemandInfoGroups(demandEntryIds);
            }

            if (!ListUtils.IsEmpty(supplyEntryIds))
            {
                GetSupplyInfoGroups(supplyEntryIds);
            }

            if (!ListUtils.IsEmpty(rlIds))
            {
                GetPriorityInfoGroups(rlIds);
            }
        }

        /// <summary>
        /// 更新关联数据
        /// </summary>
        private void UpdateRelationInfo()
        {
            //更新关联数据
            foreach (DynamicObject row in CalcDataContext.OrginalDetailDatas)
            {
                var demandEntryId = row.GetDynamicValue<string>("MrpDemandEntryId");
                var supplyEntryId = row.GetDynamicValue<string>("MrpSupplyEntryId");
                var rlId = row.GetDynamicValue<long>("ReserveLinkId", 0);
                DynamicObject demandRow;
                DynamicObject supplyRow;
                DynamicObject rlRow;

                // The blank check keeps empty ids from being looked up. A row whose id has no
                // matching query row keeps its current values.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandEntryId)
                    && DemandInfoGroups.TryGetValue(demandEntryId, out demandRow))
                {
                    UpdateDemandData(row, demandRow);
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyEntryId)
                    && SupplyInfoGroups.TryGetValue(supplyEntryId, out supplyRow))
                {
                    UpdateSupplyData(row, supplyRow);
                }

                // A row may match both a demand and a supply entry. The supply copy is applied
                // second and wins, and a reserve link priority found here then overrides
                // DemandPriority from either. For example, demand priority 5 is replaced by the
                // supply's 0, and a link priority of 3 leaves 3. A link id of 0 never matches,
                // because only positive ids were queried.
                if (PriorityInfoGroups.TryGetValue(rlId, out rlRow))
                {
                    UpdateDemandPriority(row, rlRow);
                }
            }
        }

        /// <summary>
        /// 获取物料相关数据
        /// </summary>
        private void GetMaterialInfo()
        {
            var materialIds = new List<long>();

            //获取物料Id
            foreach (DynamicObject row in CalcDataContext.OrginalDetailDatas)
            {
                // This is read after UpdateRelationInfo, so it is the material id taken from the
                // demand or supply entry whenever one matched.
                var materialId = row.GetDynamicValue<long>("MaterialId_Id", 0);

                if (materialId > 0)
                {
                    materialIds.Add(materialId);
                }
            }

            //获取分组数据
            if (!ListUtils.IsEmpty(materialIds))
            {
                GetMaterialInfoGroups(materialIds);
            }
        }

        /// <summary>
        /// 更新物料数据
        /// </summary>
        private void UpdateMaterialInfo()
        {
            //更新物料数据
            foreach (DynamicObject row in CalcDataContext.OrginalDetailDatas)
            {
                var materialId = row.GetDynamicValue<long>("MaterialId_Id", 0);

                DynamicObject materialRow;
                // Rows whose material id is 0, or has no material data row, keep their material
                // fields unchanged.
                if (MaterialInfoGroups.TryGetValue(materialId, out materialRow))
                {
                    UpdateMaterialData(row, materialRow);
                }
            }
        }

        /// <summary>
        /// 获取需求数据
        /// </summary>
        private void GetDemandInfoGroups(List<string> demandEntryIds)
        {
            // Distinct keeps each entry id once in the table parameter that the query joins on.
            var entryIds = demandEntryIds.Distinct().ToArray();
            // GetSqlWithCardinality gives the table expression over @PkIds that is joined below as
            // TT on FID. The ids are sent as a varchar table because entry ids are strings here.
            var sqlInSubTable = StringUtils.GetSqlWithCardinality(entryIds.Length, "@PkIds", 2, true);
            var paramPkIds = new SqlParam("@PkIds", KDDbType.udt_varchartable, entryIds);

            var sb = new StringBuilder();
            sb.AppendLine("SELECT");
            sb.AppendLine("--MRP需求分录内码");
            sb.AppendLine("D.FENTRYID,");
            sb.AppendLine("--物料内码");
            sb.AppendLine("D.FMATERIALID,");
            sb.AppendLine("--BOM版本");
            // The BOM id and its master id are returned only when the material's property row PB
            // has FISAFFECTPLAN set to '1'; otherwise both are 0.
            sb.AppendLine("CASE WHEN PB.FISAFFECTPLAN = '1' THEN DF.FBOMID ELSE 0 END AS FBOMID,");
            sb.AppendLine("--BOM版本MasterId");
            sb.AppendLine("CASE WHEN PB.FISAFFECTPLAN = '1' THEN ISNULL(BOM.FMASTERID,0) ELSE 0 END AS FBOMMASTERID,");
            sb.AppendLine("--计划跟踪号");
            // The plan tracking number depends on property row PM in the same way and falls back
            // to a single space.
            sb.AppendLine("CASE WHEN PM.FISAFFECTPLAN = '1' THEN DF.FMTONO ELSE N' ' END AS FMTONO,");
            sb.AppendLine("--辅助属性");
            sb.AppendLine("DF.FAUXPROPID,");
            sb.AppendLine("--优先级");
            sb.AppendLine("D.FPRIORITY,");
            sb.AppendLine("--需求组织");
            sb.AppendLine("DF.FDEMANDORGID,");
            sb.AppendLine("--需求日期");
            sb.AppendLine("D.FDEMANDDATE,");
            sb.AppendLine("--单据标识");
            sb.AppendLine("D.FRELATIONFORMID,");
            sb.AppendLine("--单据编号");
            sb.AppendLine("D.FRELATIONBILLNO,");
            sb.AppendLine("--单据内码");
            sb.AppendLine("D.FRELATIONINTERID,");
            sb.AppendLine("--单据分录内码");
            sb.AppendLine("D.FRELATIONENTRYID,");
            sb.AppendLine("--单据分录行号");
            sb.AppendLine("D.FRELATIONENTRYSEQ,");
            sb.AppendLine("--单据分录标识");
            // Only plan order demands get the entity key FEntity; every other source form gets a
            // single space.
            sb.AppendFormat("CASE WHEN D.FRELATIONFORMID = '{0}' THEN '{1}' ELSE ' ' END AS FRELATIONENTITYKEY", "PLN_PLANORDER", "FEntity").AppendLine();
            sb.AppendFormat("FROM {0} D ", CalcDataContext.T_MRP_DEMANDDATA).AppendLine();
            sb.AppendFormat("INNER JOIN {0} TT ON TT.FID=D.FENTRYID ", sqlInSubTable).AppendLine();
            sb.AppendFormat("INNER JOIN {0} DF ON DF.FENTRYID = D.FENTRYID ", CalcDataContext.T_MRP_DEMANDDATA_F).AppendLine();
            // These inner joins drop any demand entry whose material lacks either property row, so
            // that entry's detail rows are not updated from demand data.
            sb.AppendLine("INNER JOIN T_BD_MATERIALINVPTY PB ON PB.FMATERIALID = D.FMATERIALID AND PB.FINVPTYID = 10003 ");
            sb.AppendLine("INNER JOIN T_BD_MATERIALINVPTY PM ON PM.FMATERIALID = D.FMATERIALID AND PM.FINVPTYID = 10006 ");
            // The left join keeps the demand row when its BOM id has no BOM row, and ISNULL then
            // gives a master id of 0.
            sb.AppendLine("LEFT JOIN T_ENG_BOM BOM ON DF.FBOMID = BOM.FID ");

            var dataRows = DBUtils.ExecuteDynamicObject(Context, sb.ToString(),
                            null, null, CommandType.Text,
                            new[] { paramPkIds });

            // GroupBy followed by First keeps one row per entry id, so ToDictionary never meets a
            // duplicate key even if an entry id comes back more than once.
            DemandInfoGroups = dataRows.GroupBy(a => a.GetDynamicValue<string>("FENTRYID"))
                        .ToDictionary(d => d.Key, v => v.First());
        }

        /// <summary>
        /// 获取供应数据
        /// </summary>
        private void GetSupplyInfoGroups(List<string> supplyEntryIds)
        {
            var entryIds = supplyEntryIds.Distinct().ToArray();
            var sqlInSubTable = StringUtils.GetSqlWithCardinality(entryIds.Length, "@PkIds", 2, true);
            var paramPkIds = new SqlParam("@PkIds", KDDbType.udt_varchartable, entryIds);

            var sb = new StringBuilder();
            sb.AppendLine("SELECT");
            sb.AppendLine("--MRP供应分录内码");
            sb.AppendLine("S.FENTRYID,");
            sb.AppendLine("--物料内码");
            sb.AppendLine("S.FMATERIALID,");
            sb.AppendLine("--BOM版本");
            // The BOM and tracking number rules match the demand query, but the values come from
            // the supply table itself, with no separate F table join.
            sb.AppendLine("CASE WHEN PB.FISAFFECTPLAN = '1' THEN S.FBOMID ELSE 0 END AS FBOMID,");
            sb.AppendLine("--BOM版本MasterId");
            // As in the demand query, ISNULL gives 0 when the supply BOM id has no matching
            // BOM row.
            sb.AppendLine("CASE WHEN PB.FISAFFECTPLAN = '1' THEN ISNULL(BOM.FMASTERID,0) ELSE 0 END AS FBOMMASTERID,");
            sb.AppendLine("--计划跟踪号");
            sb.AppendLine("CASE WHEN PM.FISAFFECTPLAN = '1' THEN S.FMTONO ELSE N' ' END AS FMTONO,");
            sb.AppendLine("--辅助属性");
            sb.AppendLine("S.FAUXPROPID,");
            sb.AppendLine("--优先级");
            // Supply rows carry no priority of their own, so 0 is returned and later copied into
            // DemandPriority.
            sb.AppendLine("0 AS FPRIORITY,");
            sb.AppendLine("--供应组织");
            sb.AppendLine("S.FSUPPLYORGID,");
            sb.AppendLine("--供应日期");
            sb.AppendLine("S.FSUPPLYDATE,");
            sb.AppendLine("--单据标识");
            sb.AppendLine("S.FRELATIONFORMID,");
            sb.AppendLine("--单据编号");
            sb.AppendLine("S.FRELATIONBILLNO,");
            sb.AppendLine("--单据内码");
            sb.AppendLine("S.FRELATIONINTERID,");
            sb.AppendLine("--单据分录内码");
            sb.AppendLine("S.FRELATIONENTRYID,");
            sb.AppendLine("--单据分录行号");
            sb.AppendLine("S.FRELATIONENTRYSEQ,");
            sb.AppendLine("--单据分录标识");
            // Unlike the demand query, the entity key is read as stored on the supply row.
            sb.AppendLine("S.FRELATIONENTITYKEY");
            sb.AppendFormat("FROM {0} S ", CalcDataContext.T_MRP_SUPPLYDATA).AppendLine();
            sb.AppendFormat("INNER JOIN {0} TT ON TT.FID=S.FENTRYID ", sqlInSubTable).AppendLine();
            // As for demand, a supply entry whose material lacks either property row is not
            // returned.
            sb.AppendLine("INNER JOIN T_BD_MATERIALINVPTY PB ON PB.FMATERIALID = S.FMATERIALID AND PB.FINVPTYID = 10003 ");
            sb.AppendLine("INNER JOIN T_BD_MATERIALINVPTY PM ON PM.FMATERIALID = S.FMATERIALID AND PM.FINVPTYID = 10006 ");
            sb.AppendLine("LEFT JOIN T_ENG_BOM BOM ON S.FBOMID = BOM.FID ");

            var dataRows = DBUtils.ExecuteDynamicObject(Context, sb.ToString(),
                            null, null, CommandType.Text,
                            new[] { paramPkIds });

            // One row per supply entry id; the first row returned is kept.
            SupplyInfoGroups = dataRows.GroupBy(a => a.GetDynamicValue<string>("FENTRYID"))
                        .ToDictionary(d => d.Key, v => v.First());
        }

        /// <summary>
        /// 获取物料数据
        /// </summary>
        private void GetMaterialInfoGroups(List<long> materialIds)
        {
            var entryIds = materialIds.Distinct().ToArray();
            var sqlInSubTable = StringUtils.GetSqlWithCardinality(entryIds.Length, "@PkIds", 1, true);
            // Material and reserve link ids are longs, so they are sent as an int table parameter.
            var paramPkIds = new SqlParam("@PkIds", KDDbType.udt_inttable, entryIds);

            var sb = new StringBuilder();
            sb.AppendLine("SELECT");
            sb.AppendLine("--物料内码");
            sb.AppendLine("MD.FMATERIALID,");
            sb.AppendLine("--物料控制内码");
            sb.AppendLine("M.FMASTERID,");
            sb.AppendLine("--物料编码");
            sb.AppendLine("MD.FMATERIALNUMBER,");
            sb.AppendLine("--基本单位");
            sb.AppendLine("MD.FBASEUNITID,");
            sb.AppendLine("--物料属性");
            sb.AppendLine("MD.FERPCLSID,");
            sb.AppendLine("--订货策略");
            sb.AppendLine("MD.FORDERPOLICY,");
            sb.AppendLine("--固定提前期");
            sb.AppendLine("MD.FFIXLEADTIME,");
            sb.AppendLine("--固定提前期单位");
            sb.AppendLine("MD.FFIXLEADTIMETYPE,");
            sb.AppendLine("--变动提前期");
            sb.AppendLine("MD.FVARLEADTIME,");
            sb.AppendLine("--变动提前期单位");
            sb.AppendLine("MD.FVARLEADTIMETYPE,");
            sb.AppendLine("--变动提前期批量");
            sb.AppendLine("MD.FVARLEADTIMELOTSIZE,");
            sb.AppendLine("--最小订货量");
            sb.AppendLine("MD.FMINPOQTY,");
            sb.AppendLine("--最大订货量");
            sb.AppendLine("MDC.FMAXPOQTY,");
            sb.AppendLine("--批量增量");
            sb.AppendLine("MD.FINCREASEQTY");
            sb.AppendFormat("FROM {0} MD ", CalcDataContext.T_MRP_MATERIALDATA).AppendLine();
            sb.AppendFormat("INNER JOIN {0} TT ON TT.FID=MD.FMATERIALID ", sqlInSubTable).AppendLine();
            // MD is joined to MDC by its entry id, and to the material master M to get the master
            // id.
            sb.AppendFormat("INNER JOIN {0} MDC ON MDC.FENTRYID = MD.FENTRYID ", CalcDataContext.T_MRP_MATERIALDATA_C).AppendLine();
            sb.AppendLine("INNER JOIN T_BD_MATERIAL M ON M.FMATERIALID = MD.FMATERIALID ");

            var dataRows = DBUtils.ExecuteDynamicObject(Context, sb.ToString(),
                            null, null, CommandType.Text,
                            new[] { paramPkIds });

            // Keyed by FMATERIALID read as a long, which matches the MaterialId_Id read from each
            // detail row.
            MaterialInfoGroups = dataRows.GroupBy(a => a.GetDynamicValue<long>("FMATERIALID"))
                        .ToDictionary(d => d.Key, v => v.First());
        }

        /// <summary>
        /// 获取优先级数据
        /// </summary>
        private void GetPriorityInfoGroups(List<long> rlIds)
        {
            // Follows the same pattern as the material lookup, over the reserve link table, joined
            // on R.FID.
            var entryIds = rlIds.Distinct().ToArray();
            var sqlInSubTable = StringUtils.GetSqlWithCardinality(entryIds.Length, "@PkIds", 1, true);
            var paramPkIds = new SqlParam("@PkIds", KDDbType.udt_inttable, entryIds);

            var sb = new StringBuilder();
            sb.AppendLine("SELECT");
            sb.AppendLine("--预留关系内码");
            sb.AppendLine("R.FID,");
            sb.AppendLine("--优先级");
            sb.AppendLine("R.FPRIORITY");
            sb.AppendFormat("FROM {0} R ", CalcDataContext.T_MRP_RESERVELINK).AppendLine();
            sb.AppendFormat("INNER JOIN {0} TT ON TT.FID=R.FID ", sqlInSubTable).AppendLine();

            var dataRows = DBUtils.ExecuteDynamicObject(Context, sb.ToString(),
                            null, null, CommandType.Text,
                            new[] { paramPkIds });

            // One priority row per link id.
            PriorityInfoGroups = dataRows.GroupBy(a => a.GetDynamicValue<long>("FID"))
                        .ToDictionary(d => d.Key, v => v.First());
        }

        /// <summary>
        /// 更新需求数据
        /// </summary>
        private void UpdateDemandData(DynamicObject srcData, DynamicObject tgtData)
        {
            // Overwrites the row's material, BOM, tracking number, auxiliary property,
            // organization, date and source bill fields with the demand entry's values. A BOM id
            // of 0 or a tracking number of a single space from the query replaces any earlier
            // value.
            srcData["MaterialId_Id"] = tgtData["FMATERIALID"];
            srcData["BomId_Id"] = tgtData["FBOMID"];
            srcData["BOMMasterId"] = tgtData["FBOMMASTERID"];
            srcData["MtoNo"] = tgtData["FMTONO"];
            srcData["AuxPropId_Id"] = tgtData["FAUXPROPID"];
            srcData["DemandPriority"] = tgtData["FPRIORITY"];
            srcData["OrgId_Id"] = tgtData["FDEMANDORGID"];
            srcData["Date"] = tgtData["FDEMANDDATE"];
            srcData["BillFormId_Id"] = tgtData["FRELATIONFORMID"];
            srcData["BillNumber"] = tgtData["FRELATIONBILLNO"];
            srcData["BillId"] = tgtData["FRELATIONINTERID"];
            srcData["BillEntryId"] = tgtData["FRELATIONENTRYID"];
            srcData["BillEntrySeq"] = tgtData["FRELATIONENTRYSEQ"];
            srcData["BillEntityKey"] = tgtData["FRELATIONENTITYKEY"];
        }

        /// <summary>
        /// 更新供应数据
        /// </summary>
        private void UpdateSupplyData(DynamicObject srcData, DynamicObject tgtData)
        {
            // Mirrors UpdateDemandData using the supply columns. The organization and date come
            // from the supply columns, and DemandPriority is set to the query's constant 0.
            srcData["MaterialId_Id"] = tgtData["FMATERIALID"];
            srcData["BomId_Id"] = tgtData["FBOMID"];
            srcData["BOMMasterId"] = tgtData["FBOMMASTERID"];
            srcData["MtoNo"] = tgtData["FMTONO"];
            srcData["AuxPropId_Id"] = tgtData["FAUXPROPID"];
            srcData["DemandPriority"] = tgtData["FPRIORITY"];
            srcData["OrgId_Id"] = tgtData["FSUPPLYORGID"];
            srcData["Date"] = tgtData["FSUPPLYDATE"];
            srcData["BillFormId_Id"] = tgtData["FRELATIONFORMID"];
            srcData["BillNumber"] = tgtData["FRELATIONBILLNO"];
            srcData["BillId"] = tgtData["FRELATIONINTERID"];
            srcData["BillEntryId"] = tgtData["FRELATIONENTRYID"];
            srcData["BillEntrySeq"] = tgtData["FRELATIONENTRYSEQ"];
            srcData["BillEntityKey"] = tgtData["FRELATIONENTITYKEY"];
        }

        /// <summary>
        /// 更新物料数据
        /// </summary>
        private void UpdateMaterialData(DynamicObject srcData, DynamicObject tgtData)
        {
            // Copies the material's master id, number, base unit, material attribute, order
            // policy, lead times and lot quantities.
            srcData["MaterialMasterId"] = tgtData["FMASTERID"];
            srcData["MaterialNumber"] = tgtData["FMATERIALNUMBER"];
            srcData["BaseUnitId_Id"] = tgtData["FBASEUNITID"];
            srcData["MaterialErpClsId"] = tgtData["FERPCLSID"];
            srcData["OrderPolicy"] = tgtData["FORDERPOLICY"];
            srcData["FixLeadTime"] = tgtData["FFIXLEADTIME"];
            srcData["FixLeadTimeType"] = tgtData["FFIXLEADTIMETYPE"];
            srcData["VarLeadTime"] = tgtData["FVARLEADTIME"];
            srcData["VarLeadTimeType"] = tgtData["FVARLEADTIMETYPE"];
            srcData["VarLeadTimeLotSize"] = tgtData["FVARLEADTIMELOTSIZE"];
            srcData["MinPOQty"] = tgtData["FMINPOQTY"];
            srcData["IncreaseQty"] = tgtData["FINCREASEQTY"];
        }

        /// <summary>
        /// 更新优先级数据
        /// </summary>
        private void UpdateDemandPriority(DynamicObject srcData, DynamicObject tgtData)
        {
            // Only DemandPriority changes, replacing whatever the demand or supply copy wrote
            // earlier in the same loop.
            srcData["DemandPriority"] = tgtData["FPRIORITY"];
        }
    }
}
