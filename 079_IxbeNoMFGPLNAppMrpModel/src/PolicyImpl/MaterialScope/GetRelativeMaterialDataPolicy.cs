/*
 * Builds the MRP material scope by expanding the BOMs of related materials. BuildBomExpandSource
 * turns compute rows into forward-expansion source rows. BeforeExecuteDataPolicy expands these
 * rows in pages and collects the distinct material ids into BomExpRstMaterialIds and into the
 * shared MrpGlobalDataContext.MaterialDataPkIds. OnPrepareQueryObject and OnPrepareSqlParameter
 * both read that list to limit the material query to those ids through a table parameter. Loaded
 * rows whose material is already in DSMaterialItems are skipped, and safe stock quantities are
 * converted to the base unit before processing.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.BomExpand;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.ENG;
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn;
using Kingdee.BOS.Core.SqlBuilder;
using System.Text;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope
{
    /// <summary>
    /// 关联物料策略
    /// </summary>
    [MrpProgressItem("P0032", "20")]
    [StartLog("L0023")]
    [EndLog("L0024")]
    public class GetRelativeMaterialDataPolicy : AbstractMaterialDataPolicy
    {
        /// <summary>
        /// BOM展开结果中的物料主键
        /// </summary>
        List<long> BomExpRstMaterialIds = new List<long>();

        /// <summary>
        /// Converts PlanSafeStockQty from the storage unit to the base unit. Only rows with a
        /// positive quantity and differing base and storage units are converted; every other row
        /// keeps its value.
        /// </summary>
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            base.BeforeProcessDataEntities(processObjects);

            // 安全库存数量基本单位换算
            var materialDataObjs = processObjects.Where(c => c.GetDynamicObjectItemValue<decimal>("PlanSafeStockQty", 0) > 0 && c.GetDynamicObjectItemValue<long>("BaseUnitId_Id", 0) != c.GetDynamicObjectItemValue<long>("StoreUnitID_Id", 0));
            foreach (var materialDataObj in materialDataObjs)
            {
                var unitMetadta = AppServiceContext.MetadataService.Load(this.Context, "BD_UNIT", true) as FormMetadata;
                var materialId = materialDataObj.GetDynamicObjectItemValue<long>("MaterialId", 0);
                var baseUnitId = materialDataObj.GetDynamicObjectItemValue<long>("BaseUnitId_Id", 0);
                var storeUnitId = materialDataObj.GetDynamicObjectItemValue<long>("StoreUnitID_Id", 0);
                // Both unit records are loaded by id as BD_UNIT objects and passed to the
                // converter, storage unit first and base unit second.
                var baseUnitObj = AppServiceContext.ViewService.LoadSingle(this.Context, baseUnitId, unitMetadta.BusinessInfo.GetDynamicObjectType());
                var storeUnitObj = AppServiceContext.ViewService.LoadSingle(this.Context, storeUnitId, unitMetadta.BusinessInfo.GetDynamicObjectType());
                var safeStockQty = materialDataObj.GetDynamicObjectItemValue<decimal>("PlanSafeStockQty", 0);
                var baseSafeStockQty = MFGQtyConvertUtil.getToBasePrecisionQty(this.Context, materialId, storeUnitObj, baseUnitObj, safeStockQty);
                // The converted quantity overwrites the original, so later steps see the safe
                // stock in base units.
                materialDataObj.SetDynamicObjectItemValue("PlanSafeStockQty", baseSafeStockQty);
            }
        }

        /// <summary>
        /// Returns true at once, without expanding, when the run mode is gross requirement or all
        /// plan objects are in scope. Otherwise it expands the BOMs and returns whether the
        /// expansion produced no material ids.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            // 如果是通过BOM计算才需要展开，否则直接使用MRP计划方案选择的物料
            if (MrpGlobalDataContext.RunMode == Enu_ModelRunMode.GrossRequirement || MrpGlobalDataContext.IsAllPlanObjects)
            {
                return true;
            }

            // BOM展开参数
            MemBomExpandOption paramOption = MrpGlobalDataContext.CreateMrpBomExpandOption(MrpGlobalDataContext.BomExpandId_GetRelativeMaterial);
            // Single-material forward expansion. It follows substitutes and sub-materials, expands
            // virtual materials and skip rows but keeps both in the result, keeps expired
            // materials, does not expand forbidden ones, and takes validity from the system date.
            paramOption.Mode = Enu_BomExpandMode.SingleMaterialExpand;
            paramOption.CsdSubstitution = true; // 必须关联替代件
            paramOption.IsExpandSubMtrl = true;
            paramOption.ExpandVirtualMaterial = true;
            paramOption.DeleteVirtualMaterial = false;
            paramOption.ExpandLevelTo = 0;//旧参数expandtolastbom
            paramOption.CsdMtrlPlanStrategy = false;
            paramOption.BomExpandId = MrpGlobalDataContext.ComputeId;
            if (MrpGlobalDataContext.IsMpsPlanOnly)
            {
                paramOption.AutoDelNonMpsMtrl = false;
            }
            else
            {
                paramOption.AutoDelNonMpsMtrl = MrpGlobalDataContext.IsMpsPlanOnly;
            }
            paramOption.DeleteExpireMaterial = false;
            paramOption.ExpandSkipRow = true;
            paramOption.DeleteSkipRow = false;
            paramOption.IsExpandForbidden = false;
            paramOption.ValidDate = this.MrpGlobalDataContext.SysDateTime;            
            // The link-material expansion plugin is registered as the only plugin for this
            // expansion.
            paramOption.SetBomExpandPlugIn(new AbstractBomExpandMegaldeRoPlugIn[] { ExtendServiceProvider.GetService<MrpGetLinkMtrlBomExpandServicePlugIn>() });
            
            var bomExpandSource = this.BuildBomExpandSource();

            if (!bomExpandSource.IsEmpty())
            {
                // For example, 4500 source rows are expanded in three calls of 2000, 2000 and 500.
                // Each pass removes exactly the rows it took, so the loop ends when the list is
                // empty.
                int pageSize = 2000;   // 防止一次传的数据太多，SQL查询条件过长，每次只取2000条
                List<DynamicObject> notIncludedSource = bomExpandSource.ToList();
                while (notIncludedSource.Count > 0)
                {
                    List<DynamicObject> curSource = notIncludedSource.Take(pageSize).ToList();
                    // 展开结果
                    DynamicObject expandResultObj = AppServiceContext.GetService<IBomExpandMegaldeRo>().ExpandBomSimpleForward(this.Context, curSource, paramOption);
                    // 检查展开结果是否存在无效物料
                    CheckMaterlaValid(expandResultObj);
                    // Ids are distinct within one page only. Different pages can yield the same
                    // material, which the Distinct after the loop removes.
                    BomExpRstMaterialIds.AddRange(expandResultObj.GetDynamicObjectItemValue<DynamicObjectCollection>("BomExpandResult", null).Select(c => (long)c["MaterialId_Id"]).Distinct());
                    notIncludedSource.RemoveRange(0, curSource.Count);
                }
            }
            BomExpRstMaterialIds = BomExpRstMaterialIds.Distinct().ToList();
            // The result is merged into the shared id list and deduplicated, so an id already
            // added by an earlier step is not listed twice.
            MrpGlobalDataContext.MaterialDataPkIds.AddRange(this.BomExpRstMaterialIds);
            MrpGlobalDataContext.MaterialDataPkIds = MrpGlobalDataContext.MaterialDataPkIds.Distinct().ToList();
            return BomExpRstMaterialIds.IsEmpty();
        }

        /// <summary>
        /// Joins T_BD_MATERIAL on FMasterId, optionally limited to the plan-area use orgs. It then
        /// adds the MRP-type filter and either a join to the expanded-id table or an always-false
        /// condition.
        /// </summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // 只取当前业务组织可以使用的物料
            string useOrgIdStr = string.Join(",", MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.DemandOrgId_Id).Union(MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.SupplyOrgId_Id)));
            if (string.IsNullOrWhiteSpace(useOrgIdStr))
            {
                useOrgIdStr = "0";
            }

            var billHeadTable = queryInfo.GetEntityTable("FBillHead");
            StringBuilder joinSB = new StringBuilder();
            joinSB.AppendFormat(" inner join {0} on {0}.FMasterId={1}.FMasterId ", "T_BD_MATERIAL", billHeadTable.TableNameAs);
            // The use-org restriction is added only when bMtrlShare is false.
            if (!MrpGlobalDataContext.bMtrlShare)
            {
                joinSB.AppendFormat(" and {0}.FUseOrgId in ({1}) \r\n", billHeadTable.TableNameAs, useOrgIdStr);
            }

            // 根据MRP类型过滤
            joinSB.AppendFormat(GetMaterialPlanStrategyFilterString(queryInfo));

            // With no expanded ids, " AND 0=1 " makes the join match nothing, so no materials are
            // queried and OnPrepareSqlParameter adds no parameter.
            if (BomExpRstMaterialIds.IsEmpty())
            {
                joinSB.AppendLine(" AND 0=1 ");
                BomExpRstMaterialIds = new List<long>();
            }
            else
            {
                // BOM展开的物料
                string materialIdTable = StringUtils.GetSqlWithCardinality(BomExpRstMaterialIds.Count, "@BomExpRstMaterialId", 1, true);
                joinSB.AppendFormat(" INNER JOIN {0} TTT ON TTT.FID={1}.FMATERIALID ", materialIdTable, "T_BD_MATERIAL");
            }

            queryObj.SQLFrom += "\r\n" + joinSB.ToString();
        }

        protected override void OnPrepareSqlParameter(ref List<SqlParam> lstParam)
        {
            // The id list is passed as an integer table parameter only when it is non-empty,
            // mirroring the branch in OnPrepareQueryObject that references it.
            if (!BomExpRstMaterialIds.IsEmpty())
            {
                lstParam.Add(new SqlParam("@BomExpRstMaterialId", Kingdee.BOS.KDDbType.udt_inttable, BomExpRstMaterialIds.ToArray()));
            }


            base.OnPrepareSqlParameter(ref lstParam);
        }

        /// <summary>
        /// Reads the compute entries of the current ComputeId and keeps those whose related
        /// material is in DSMaterialItems. It yields one forward-source row for each distinct
        /// combination of BOM, material and demand org.
        /// </summary>
        protected virtual IEnumerable<DynamicObject> BuildBomExpandSource()
        {
            List<DynamicObject> bomExpandSource = new List<DynamicObject>();

            // 关联物料计算物料
            var computeDataObjs =
                IxbeNo.MFG.App.MFGDataManagerUtil.LoadData(this.Context, this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FComputeEntity").DynamicObjectType, $"select fentryid from {MrpGlobalDataContext.T_MRP_COMPUTEDATA} where fcomputeid='{MrpGlobalDataContext.ComputeId}' ", false).OfType<DynamicObject>();

            // 使用物料BOM展开过滤掉重复数据
            HashSet<string> existBomMtrl = new HashSet<string>();
            foreach (ComputeData cpDataObj in computeDataObjs)
            {
                if (this.MrpGlobalDataContext.DSMaterialItems.TryGetValue(cpDataObj.RelationMaterialId_Id, out DynamicObject relativeMtrlObj))
                {
                    MaterialData mtrlObj = (MaterialData)relativeMtrlObj;
                    // BOMID为0时，取默认BOM
                    if (cpDataObj.BomId_Id == 0)
                    {
                        // A BOM id of 0 is replaced by the default standard BOM for the material's
                        // master id, demand org and aux property. If that lookup returns 0 or
                        // less, the material's own BomId is used, and the result is written back
                        // onto the compute row.
                        long defBomId = MFGBomHelperUtil.GetDefaultStandBomIdByOrgId(this.Context, mtrlObj.MasterId, cpDataObj.DemandOrgId_Id, cpDataObj.AuxPropID);
                        if (defBomId <= 0)
                        {
                            defBomId = mtrlObj.BomId_Id;
                        }
                        cpDataObj.BomId_Id = defBomId;
                    }

                    // For example, BOM 100, material 200 and org 1 give "100|200|1". A later
                    // compute row with the same three values adds no second source row.
                    string existBomMtrlKey = $"{cpDataObj.BomId_Id}|{cpDataObj.RelationMaterialId_Id}|{cpDataObj.DemandOrgId_Id}";
                    if (!existBomMtrl.Contains(existBomMtrlKey))
                    {
                        existBomMtrl.Add(existBomMtrlKey);
                        BomForwardSourceDynamicRow bfsdr = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                        bfsdr.BomId_Id = cpDataObj.BomId_Id;
                        bfsdr.MaterialId_Id = cpDataObj.RelationMaterialId_Id;
                        bfsdr.BaseUnitId_Id = mtrlObj.BaseUnitID_Id;
                        bfsdr.DemandOrgId_Id = cpDataObj.DemandOrgId_Id;
                        bomExpandSource.Add(bfsdr.DataEntity);
                    }
                }
            }

            return bomExpandSource;
        }

        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // Records the material id in the shared id list. It then cancels the row when
            // DSMaterialItems already holds that material, so only new materials reach base
            // preprocessing.
            MaterialData matObj = (MaterialData)dataEntity;
            if (!this.MrpGlobalDataContext.MaterialDataPkIds.Contains(matObj.MaterialId))
            {
                this.MrpGlobalDataContext.MaterialDataPkIds.Add(matObj.MaterialId);
            }
            bCancel = this.MrpGlobalDataContext.DSMaterialItems.Keys.Contains(matObj.MaterialId);

            if (bCancel)
                return;

            base.PreprocessDataObject(dataEntity, ref bCancel);
        }

        /// <summary>
        /// 检查BOM展开中的物料是否有效
        /// </summary>
        /// <param name="bomExpandDataObject"></param>
        void CheckMaterlaValid(DynamicObject bomExpandDataObject)
        {
            // A material counts as invalid when DocumentStatus is not "C" or ForbidStatus is not
            // "A". When NoAbortWhenMtrlWithoutLLC is set, only invalid rows with BomEntryId
            // greater than 0 are reported.
            if (bomExpandDataObject != null && bomExpandDataObject["BomExpandResult"] != null)
            {
                List<string> rstList = new List<string>();
                var bomExpandResult = bomExpandDataObject.GetDynamicValue<DynamicObjectCollection>("BomExpandResult", null);
                foreach (var item in bomExpandResult)
                {
                    var materialObj = item["MaterialId"] as DynamicObject;
                    if (!"C".EqualsIgnoreCase(materialObj["DocumentStatus"].ToString())
                        || !"A".EqualsIgnoreCase(materialObj["ForbidStatus"].ToString()))
                    {
                        // 有BomEntryId说明这个物料于BOM清单的数据，属于生产版本的数据
                        if (this.MrpMetadataContext.NoAbortWhenMtrlWithoutLLC)
                        {
                            var bomEntryId = item.GetDynamicValue<long>("BomEntryId", 0L);
                            if (bomEntryId > 0)
                            {
                                rstList.Add(materialObj.GetDynamicValue<string>("Number", null));
                            }
                        }
                        else
                        {
                           rstList.Add(materialObj["Number"].ToString());
                        }
                    }
                }
                if (rstList.Count > 0)
                {
                    // Any reported material aborts the run, and the message carries the distinct
                    // material numbers joined by commas.
                    MrpServiceContainerUtil.ThrowAbortedMessageException(this.ExtendServiceProvider, IxbeNo.Core.MFG.MFGErrorIdConst.PLNErrorId.MrpMtrlInvalidError, string.Join(",", rstList.Distinct()));
                }
            }
        }
    }
}
