/*
 * Default MRP customization policy. It assigns low-level codes to materials and picks the demand
 * rows to process at one low-level code (LLC). It also builds SQL text for ATO write-off, which
 * callers run themselves. Demand selection queries the run's work tables (demand, material and
 * compute data) named in MrpGlobalDataContext and keeps only materials whose FLowLevelCode equals
 * mrpDemandDataCtx.LLC. Every method looks up its shared run state through the
 * IExtendServiceProvider it is given. All public methods are virtual, so a subclass can replace
 * any single step.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.Core.MFG.MFGErrorIdConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
namespace IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy.Mrp
{
    public class MrpCommonPolicy : IMRPCustomizePolicy
    {
        /// <summary>
        /// A new factory is created on every call, and the whole result comes from that factory.
        /// </summary>
        public virtual DynamicObjectCollection GenerateLowestBomCode(Context ctx, LowestBomCodeOption lowestBomCodeOption)
        {
            LowestBomCodeFactoryBase lowestBomCodeFactoryBase = new LowestBomCodeFactoryBase();
            return lowestBomCodeFactoryBase.GenerateLowestBomCode(ctx, lowestBomCodeOption);
        }

        /// <summary>
        /// Empty by default, so demand rows pass through unchanged unless a subclass overrides it.
        /// </summary>
        public virtual void UpdateDemandInfo(DemandData demandRow, IExtendServiceProvider serviceProvider)
        {
        }

        /// <summary>
        /// The lookup key is MasterId as a string, so MasterId 1001 matches only the dictionary key
        /// "1001". A material with no entry gets LowLevelCode 0. Only in Develop run mode is the
        /// miss logged, and then the run is also aborted with LLCNotFoundError unless
        /// NoAbortWhenMtrlWithoutLLC is set. In any other run mode the reset to 0 happens silently.
        /// </summary>
        public virtual void UpdateMaterialLLCInfo(MaterialData materialRow, IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataCtx = serviceProvider.GetService<MrpGlobalDataContext>();
            if (mrpGlobalDataCtx.DicLowestBomcode.Keys.Contains(materialRow.MasterId.ToString()))
            {
                materialRow.LowLevelCode = mrpGlobalDataCtx.DicLowestBomcode[materialRow.MasterId.ToString()];
            }
            else
            {
                materialRow.LowLevelCode = 0L;
                if (mrpGlobalDataCtx.RunMode == Enu_ModelRunMode.Develop)
                {
                    serviceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("物料【{0}】低位码不存在，已自动重置为0，可能低位码运算错误导致！", "015095000003073", SubSystemType.MFG), materialRow.MaterialNumber), Enu_MrpLogClass.MrpAndPlanOrder, Enu_MrpLogDetailClass.MaterialNotFindLowestBomcode_107, false);
                    MrpMetadataContext mrpMetadataCtx = serviceProvider.GetService<MrpMetadataContext>();
                    if (!mrpMetadataCtx.NoAbortWhenMtrlWithoutLLC)
                    {
                        MrpServiceContainerUtil.ThrowAbortedException(serviceProvider, PLNErrorId.LLCNotFoundError, new object[]
                        {
                            materialRow.MaterialNumber
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Returns the demand entry ids at the current LLC that hang off the given supplies,
        /// matched on the demand's parent bill key. When any supply is a PPBOM, demand is also
        /// matched on its relation bill key. Empty input returns an empty list without touching the
        /// database. Purchase order supplies are widened with their linked subcontract requisition
        /// entries, so demand tied to those requisitions is found too.
        /// </summary>
        public virtual List<object> GetDemandEntryIdsByPreLevelSupply(Context ctx, MrpDemandDataContext mrpDemandDataCtx, List<OriBillInfo> supplyOfHasNextLevelDemand, EntryEntity demandEntryEntity, IExtendServiceProvider serviceProvider)
        {
            List<object> demandEntryIds = new List<object>();
            if (ListUtils.IsEmpty<OriBillInfo>(supplyOfHasNextLevelDemand))
            {
                return demandEntryIds;
            }
            MrpGlobalDataContext mrpGlobalDataCtx = serviceProvider.GetService<MrpGlobalDataContext>();
            List<OriBillInfo> subContractReqOriBillInfoList = new List<OriBillInfo>();
            // Only PUR_PurchaseOrder supplies qualify here. Their EntryID strings go through
            // Convert.ToInt64, which throws on a non-numeric id.
            List<long> ceInterIds = (from d in supplyOfHasNextLevelDemand.Where(delegate (OriBillInfo p)
            {
                return p.FormID.EqualsIgnoreCase("PUR_PurchaseOrder");
            })
                                     select Convert.ToInt64(d.EntryID)).Distinct<long>().ToList<long>();
            if (!ListUtils.IsEmpty<long>(ceInterIds))
            {
                List<SqlParam> param = new List<SqlParam>
                {
                    new SqlParam("@FID", KDDbType.udt_inttable, ceInterIds.ToArray())
                };
                // The ids are passed as a table-valued parameter. The SQL built here is joined as
                // T, and its FID column is matched against the link's FENTRYID.
                string filterInSql = StringUtils.GetSqlWithCardinality(ceInterIds.Count, "@FID", 1, true);
                string sql = string.Format("select LK.FSBILLID,LK.FSID from t_PUR_POOrderEntry_lk LK INNER JOIN {0} T ON LK.FENTRYID=T.FID where LK.FSTABLENAME='T_SUB_REQORDERENTRY'  ", filterInSql);
                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, param))
                {
                    while (dataReader.Read())
                    {
                        // Each link row to T_SUB_REQORDERENTRY adds one SUB_SUBREQORDER key, built
                        // from the link's source bill id and source entry id.
                        OriBillInfo subContractReqOriBillInfo = new OriBillInfo("SUB_SUBREQORDER", dataReader[0].ToString(), dataReader[1].ToString());
                        subContractReqOriBillInfoList.Add(subContractReqOriBillInfo);
                    }
                }
            }
            // The supply keys and the added requisition keys are written to a session temp table
            // so that the demand queries can join on all three key columns. The table is dropped
            // just before this scope ends.
            using (new SessionScope())
            {
                string templateTableSchema = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string templateTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_RESERVEQUERY", templateTableSchema);
                DataTable dt = AppServiceContext.Utils.CreateReserveMemTable(templateTableName);
                foreach (OriBillInfo item in supplyOfHasNextLevelDemand)
                {
                    DataRow row = dt.NewRow();
                    row.BeginEdit();
                    row["FFormId"] = item.FormID;
                    row["FInterId"] = item.InterID;
                    // An empty EntryID is stored as a single space, and the equality joins below
                    // match it only against a demand column holding that same value.
                    row["FEntryId"] = (item.EntryID.Length > 0 ? item.EntryID : " ");
                    row.EndEdit();
                    dt.Rows.Add(row);
                }
                foreach (OriBillInfo subReqInfo in subContractReqOriBillInfoList)
                {
                    DataRow subReqRow = dt.NewRow();
                    subReqRow.BeginEdit();
                    subReqRow["FFormId"] = subReqInfo.FormID;
                    subReqRow["FInterId"] = subReqInfo.InterID;
                    // Requisition keys are stored as read, without the empty-entry substitution.
                    subReqRow["FEntryId"] = subReqInfo.EntryID;
                    subReqRow.EndEdit();
                    dt.Rows.Add(subReqRow);
                }
                if (dt.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, dt);
                }
                // The threshold counts only the input supplies, not the added requisition rows.
                // For example, 100 supplies plus 5 requisition keys gets no index.
                if (supplyOfHasNextLevelDemand.Count > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, templateTableName, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }
                StringBuilder dynamicSql = new StringBuilder();
                // First pass matches demand whose parent form, inter id and entry id equal a
                // stored key.
                dynamicSql.AppendFormat(" select t0.{0} from {1} t0 \r\n", demandEntryEntity.EntryPkFieldName, mrpGlobalDataCtx.T_MRP_DEMANDDATA);
                dynamicSql.AppendFormat(" inner join {0} t1 on t0.fmaterialid=t1.fmaterialid \r\n", mrpGlobalDataCtx.T_MRP_MATERIALDATA);
                dynamicSql.AppendFormat(" inner join {0} t2 on t0.FParentFormId=t2.FFormId and t0.FParentInterId=t2.FInterId and t0.FParentEntryId=t2.FEntryId \r\n", templateTableName);
                dynamicSql.AppendFormat(" where t1.FLowLevelCode={0} \r\n", mrpDemandDataCtx.LLC);
                using (IDataReader parentMatchReader = AppServiceContext.DbUtils.ExecuteReader(ctx, dynamicSql.ToString()))
                {
                    while (parentMatchReader.Read())
                    {
                        demandEntryIds.Add(parentMatchReader[demandEntryEntity.EntryPkFieldName]);
                    }
                }
                // The second pass runs only when a production or subcontract PPBOM supply is
                // present. It matches on the relation columns instead and appends its ids to the
                // same list as the first pass.
                if (supplyOfHasNextLevelDemand.Any((OriBillInfo p) => p.FormID.EqualsIgnoreCase("PRD_PPBOM") || p.FormID.EqualsIgnoreCase("SUB_PPBOM")))
                {
                    dynamicSql.Clear();
                    dynamicSql.AppendFormat(" select t0.{0} from {1} t0 \r\n", demandEntryEntity.EntryPkFieldName, mrpGlobalDataCtx.T_MRP_DEMANDDATA);
                    dynamicSql.AppendFormat(" inner join {0} t1 on t0.fmaterialid=t1.fmaterialid \r\n", mrpGlobalDataCtx.T_MRP_MATERIALDATA);
                    dynamicSql.AppendFormat(" inner join {0} t2 on t0.FRELATIONFORMID=t2.FFormId and t0.FRELATIONINTERID=t2.FInterId and t0.FRELATIONENTRYID=t2.FEntryId \r\n", templateTableName);
                    dynamicSql.AppendFormat(" where t1.FLowLevelCode={0} \r\n", mrpDemandDataCtx.LLC);
                    using (IDataReader relationMatchReader = AppServiceContext.DbUtils.ExecuteReader(ctx, dynamicSql.ToString()))
                    {
                        while (relationMatchReader.Read())
                        {
                            demandEntryIds.Add(relationMatchReader[demandEntryEntity.EntryPkFieldName]);
                        }
                    }
                }
                DBUtils.DropSessionTemplateTable(ctx, templateTableName);
            }
            // Removes ids found by both passes or through several keys.
            if (!ListUtils.IsEmpty<object>(demandEntryIds))
            {
                demandEntryIds = demandEntryIds.Distinct<object>().ToList<object>();
            }
            return demandEntryIds;
        }

        /// <summary>
        /// Selects demand entry ids at the current LLC that match compute data. The join condition
        /// is built from the data source types marked selected. Types 5 and 6 match on the relation
        /// bill header. Types 1 and 2 match on the relation entry, and so does type 3, but only
        /// when IsPreciseSelBill is set. Types 4 and 7 match the demand's parent entry against the
        /// compute relation entry.
        /// </summary>
        public virtual List<object> GetDemandEntryIdsByComputeData(Context ctx, MrpDemandDataContext mrpDemandDataCtx, EntryEntity demandEntryEntity, IExtendServiceProvider serviceProvider)
        {
            List<object> demandEntryIds = new List<object>();
            StringBuilder dynamicSql = new StringBuilder();
            MrpGlobalDataContext mrpGlobalDataCtx = serviceProvider.GetService<MrpGlobalDataContext>();
            bool bSrc = false;
            bool bPlanOrder = false;
            bool bOutPlanBill = false;
            foreach (DSOption item in mrpGlobalDataCtx.SchemaDataView.DSOptionList)
            {
                if (item.IsSelect)
                {
                    if (item.FormType == 6.ToString() || item.FormType == 5.ToString())
                    {
                        bSrc = true;
                    }
                    else if (item.FormType == 2.ToString() || item.FormType == 1.ToString())
                    {
                        bPlanOrder = true;
                    }
                    else if (item.FormType == 4.ToString() || item.FormType == 7.ToString())
                    {
                        bOutPlanBill = true;
                    }
                    else if (item.FormType == 3.ToString() && mrpGlobalDataCtx.IsPreciseSelBill)
                    {
                        bPlanOrder = true;
                    }
                }
            }
            // The first condition that is present takes ON and the later ones take OR. If no type
            // is selected, the join matches no compute rows.
            string strCondition = "ON";
            dynamicSql.AppendFormat(" select t0.{0} from {1} t0 \r\n", demandEntryEntity.EntryPkFieldName, mrpGlobalDataCtx.T_MRP_DEMANDDATA);
            dynamicSql.AppendFormat(" inner join {0} t1 on t0.fmaterialid=t1.fmaterialid \r\n", mrpGlobalDataCtx.T_MRP_MATERIALDATA);
            dynamicSql.AppendFormat(" inner join {0} t2  \r\n", mrpGlobalDataCtx.T_MRP_COMPUTEDATA);
            // Example: if only types 1 and 4 are selected, the join reads "ON (relation entry
            // match) OR (parent entry match)".
            if (bSrc)
            {
                dynamicSql.AppendLine(" on (t0.FRelationInterId=t2.FRelationInterId and t0.FRelationFormId= t2.FRelationFormId)  ");
                strCondition = "OR";
            }
            if (bPlanOrder)
            {
                dynamicSql.AppendLine(strCondition + "  (t0.FRelationEntryId=t2.FRelationEntryId and t0.FRelationFormId = t2.FRelationFormId)  ");
                strCondition = "OR";
            }
            if (bOutPlanBill)
            {
                dynamicSql.AppendLine(strCondition + "  (t0.FPARENTENTRYID=t2.FRelationEntryId and t0.FPARENTFORMID= t2.FRelationFormId) ");
            }
            if (!bSrc && !bPlanOrder && !bOutPlanBill)
            {
                dynamicSql.AppendLine(" on 1=0 ");
            }
            dynamicSql.AppendFormat(" where t1.FLowLevelCode={0} \r\n", mrpDemandDataCtx.LLC);
            // Runs when safe stock is considered or ForceOverlay is off. UNION ALL then adds
            // BD_SAFESTOCKBILL demand at this level, but only for material masters that already
            // have non-safe-stock demand at this level. When FISBOMAFFECTPLAN is '1', the BOM must
            // also match. First() throws if CalcOptionList or OtherOptionList is empty. Unlike the
            // pre-level method, this result is not de-duplicated.
            if (mrpGlobalDataCtx.SchemaDataView.CalcOptionList.First<CalcOption>().CsdSafeStockQty || !mrpGlobalDataCtx.SchemaDataView.OtherOptionList.First<OtherOption>().ForceOverlay)
            {
                dynamicSql.AppendLine(" UNION ALL");
                dynamicSql.AppendFormat(" \r\nSELECT DISTINCT T1.{0} \r\nFROM {1} T1 \r\nINNER JOIN {2} T1F ON T1F.FENTRYID=T1.FENTRYID \r\nINNER JOIN {3} TM1 ON TM1.FMATERIALID=T1.FMATERIALID \r\nINNER JOIN (\r\n\tSELECT DISTINCT TM1.FMASTERID, TM1.FMATERIALID, T1F.FBOMID \r\n\tFROM {1} T1 \r\n\tINNER JOIN {2} T1F ON T1F.FENTRYID=T1.FENTRYID \r\n\tINNER JOIN {3} TM1 ON TM1.FMATERIALID=T1.FMATERIALID \r\n\tWHERE TM1.FLOWLEVELCODE={4} AND T1.FRELATIONFORMID<>'BD_SAFESTOCKBILL' \r\n) TT ON TT.FMASTERID=TM1.FMASTERID AND ((TT.FBOMID=T1F.FBOMID AND TM1.FISBOMAFFECTPLAN='1') OR TM1.FISBOMAFFECTPLAN='0') \r\nWHERE TM1.FLOWLEVELCODE={4} AND T1.FRELATIONFORMID='BD_SAFESTOCKBILL' \r\n", new object[]
                {
                    demandEntryEntity.EntryPkFieldName,
                    mrpGlobalDataCtx.T_MRP_DEMANDDATA,
                    mrpGlobalDataCtx.T_MRP_DEMANDDATA_F,
                    mrpGlobalDataCtx.T_MRP_MATERIALDATA,
                    mrpDemandDataCtx.LLC
                }).AppendLine();
            }
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, dynamicSql.ToString()))
            {
                while (dataReader.Read())
                {
                    demandEntryIds.Add(dataReader[demandEntryEntity.EntryPkFieldName]);
                }
            }
            return demandEntryIds;
        }

        /// <summary>
        /// Returns SQL, without running it, for ATO materials (fisato '1') at lowBomcode together
        /// with their ATO scheme, limited to materials that have PLN_FORECAST demand. A material
        /// appears once per matching forecast demand row.
        /// </summary>
        public virtual string GetIsNeedAtoWriteOffDemandSql(long lowBomcode, IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataCtx = serviceProvider.GetService<MrpGlobalDataContext>();
            StringBuilder atoMaterialSql = new StringBuilder();
            atoMaterialSql.AppendFormat(" select  a.fmaterialid,c.fatoschemeid from {0} a inner join  {1} c on a.fentryid=c.fentryid and c.fisato='1' and a.flowlevelcode={2} ", mrpGlobalDataCtx.T_MRP_MATERIALDATA, mrpGlobalDataCtx.T_MRP_MATERIALDATA_C, lowBomcode);
            atoMaterialSql.AppendFormat(" inner join {0} d on a.fmaterialid=d.fmaterialid and d.frelationformid='{1}' ", mrpGlobalDataCtx.T_MRP_DEMANDDATA, "PLN_FORECAST");
            return atoMaterialSql.ToString();
        }

        /// <summary>
        /// Returns SQL for demand rows whose material shares a master with any material listed in
        /// the table named by materialTemTabeName, matched on that table's FID column.
        /// </summary>
        public virtual string GetAtoDemandRowsSql(IEnumerable<long> lstMaterial, long lowBomcode, string materialTemTabeName, EntryEntity DemandEntryEntity, IExtendServiceProvider serviceProvider)
        {
            MrpGlobalDataContext mrpGlobalDataCtx = serviceProvider.GetService<MrpGlobalDataContext>();
            StringBuilder demandSql = new StringBuilder();
            demandSql.AppendFormat(" select t0.{0} from {1} t0 \r\n", DemandEntryEntity.EntryPkFieldName, mrpGlobalDataCtx.T_MRP_DEMANDDATA);
            demandSql.AppendFormat(" inner join {0} t2 on t0.fmaterialid = t2.fmaterialid \r\n", mrpGlobalDataCtx.T_MRP_MATERIALDATA);
            demandSql.AppendFormat(" inner join {0} t3 on t3.fmasterid = t2.fmasterid \r\n", mrpGlobalDataCtx.T_MRP_MATERIALDATA);
            demandSql.AppendFormat(" inner join {0} t1 on t3.fmaterialid=t1.FID \r\n", materialTemTabeName);
            return demandSql.ToString();
        }

        public virtual void LoadLowestMaterialToMemory(long i, IExtendServiceProvider serviceProvider)
        {
            // Loads a single level through the shared utility.
            MrpServiceContainerUtil.LoadLowestMaterialToMemory(serviceProvider, i);
        }

        public virtual void LoadLowestMaterialToMemory(List<long> lstLowesetLevel, IExtendServiceProvider serviceProvider)
        {
            // Overload that passes a whole list of levels to the same utility.
            MrpServiceContainerUtil.LoadLowestMaterialToMemory(serviceProvider, lstLowesetLevel);
        }

        public virtual List<long> GetCurrentLowestCode(Context ctx, string tableName, IExtendServiceProvider serviceProvider)
        {
            // The service provider is not passed on, so the result depends only on ctx and
            // tableName.
            return MrpServiceContainerUtil.GetCurrentLowestCode(ctx, tableName);
        }

        public virtual string GetLowestCodeTableName(Context ctx, OperateOption option)
        {
            // GetDicLowestBomCode reads through this method, so an override that returns another
            // table changes where the codes are loaded from.
            return "T_PLN_LOWESTBOMCODE";
        }

        /// <summary>
        /// Reads every row into a map from material id, as a string, to its lowest BOM code. A
        /// duplicate material id keeps the last row read, because assignment through the indexer
        /// overwrites the earlier value. A NULL code makes Convert.ToInt64 throw.
        /// </summary>
        public virtual Dictionary<string, long> GetDicLowestBomCode(Context ctx, OperateOption option)
        {
            Dictionary<string, long> dicLowestCode = new Dictionary<string, long>();
            string sql = string.Format(" select FMATERIALID,FLOWESTBOMCODE from {0} ", GetLowestCodeTableName(ctx, option));
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
            {
                while (dataReader.Read())
                {
                    dicLowestCode[dataReader[0].ToString()] = Convert.ToInt64(dataReader[1]);
                }
            }
            return dicLowestCode;
        }
    }
}
