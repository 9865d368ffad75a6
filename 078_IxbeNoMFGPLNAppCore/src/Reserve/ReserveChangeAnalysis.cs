/*
 * Splits a business bill's reserve change rows into those that affect planning and those that do
 * not. A row affects planning if its material changed. Otherwise it depends on the material's
 * affect-plan flags, which come from ReserveDataService and are cached per material id: a flagged
 * BOM, MTO number or auxiliary property that differs counts. For auxiliary properties, the old and
 * new values are compared column by column through temporary plan dimension objects. The split is
 * computed on the first read of AffplanChangeRows or NotAffplanChangeRows, and the three form
 * metadata objects load on their first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.MFG.PLN.Reserved;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 影响计划变更分析
    /// </summary>
    public class ReserveChangeAnalysis
    {
        /// <summary>
        /// Resolved in the constructor; the lazy metadata properties below need it and _ctx before
        /// their first read.
        /// </summary>
        IMetaDataService metaService;
        FormMetadata flexMeta;
        FormMetadata materialMeta;
        FormMetadata dimensionMeta;
        ICommonService commonService;
        ReserveDataService dataService;


        /// <summary>
        /// 物料元数据
        /// </summary>
        public FormMetadata MaterialMeta
        {
            get
            {
                if (materialMeta == null)
                {
                    materialMeta = (FormMetadata)metaService.Load(_ctx, "BD_MATERIAL", true);
                }
                return materialMeta;
            }
        }

        /// <summary>
        /// 辅助属性表元数据        
        /// </summary>
        public FormMetadata FlexMeta
        {
            get
            {
                if (flexMeta == null)
                {
                    flexMeta = (FormMetadata)metaService.Load(_ctx, "BD_FLEXSITEMDETAILV", true);
                }
                return flexMeta;
            }
        }

        /// <summary>
        /// 预留维度表元数据        
        /// </summary>
        public FormMetadata DimentionMeta
        {
            get
            {
                if (dimensionMeta == null)
                {
                    dimensionMeta = (FormMetadata)metaService.Load(_ctx, "PLN_PlanDimensionModel", true);
                }
                return dimensionMeta;
            }
        }

        /// <summary>
        /// Affect-plan flags keyed by material id. InitMaterial fills it in one batch and
        /// GetMaterialAffectPlan adds entries on a miss. It is never cleared, so values last as
        /// long as this instance.
        /// </summary>
        Dictionary<long, Enums.Enu_AffectPlanType> materalAffectPlan = new Dictionary<long, Enums.Enu_AffectPlanType>();
        Context _ctx;
        /// <summary>
        /// Rows found to affect planning. Analysis clears it and rebuilds it on each run.
        /// </summary>
        List<ReserveChangeRow> _lstAffectPlan = new List<ReserveChangeRow>();
        IEnumerable<ReserveChangeRow> _bizChangeRows;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizChangeRows"></param>
        public ReserveChangeAnalysis(Context ctx, IEnumerable<ReserveChangeRow> bizChangeRows)
        {
            _ctx = ctx;
            metaService = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            dataService = new ReserveDataService(_ctx);
            commonService = Kingdee.BOS.App.ServiceHelper.GetService<ICommonService>();
            _bizChangeRows = bizChangeRows;
        }

        
        /// <summary>
        /// 业务单变更行
        /// </summary>
        public IEnumerable<ReserveChangeRow> BizBillChangeRows 
        {
            get
            {
                return _bizChangeRows;
            }
        }

        /// <summary>
        /// 影响计划变更行
        /// </summary>
        public List<ReserveChangeRow> AffplanChangeRows
        {
            get
            {
                // The first read runs Analysis. Later reads return the stored list until Analysis
                // is called again.
                if (!isAnalysis)
                {
                    Analysis();
                }
                return _lstAffectPlan;
            }
        }

        /// <summary>
        /// 不影响计划变更行
        /// </summary>
        public List<ReserveChangeRow> NotAffplanChangeRows
        {
            get
            {
                if (!isAnalysis)
                {
                    Analysis();
                }
                // Except uses ReserveChangeRow's equality and set semantics. It builds a new list
                // on every read, keeps the input order and drops duplicate rows.
                return BizBillChangeRows.Except(_lstAffectPlan).ToList();
            }
        }

        /// <summary>
        /// 分析
        /// </summary>
        public void Analysis()
        {
            _lstAffectPlan.Clear();
            // An empty input returns before isAnalysis is set, so each later property read calls
            // Analysis again and still yields empty lists.
            if (BizBillChangeRows.IsEmpty())
            {
                return;
            }
            //根据业务单的物料获取物料档案上的影响计划属性
            InitMaterial();
            //遍历业务变更行判断物料是否变更,物料变更则影响计划
            //物料未变更判断是否影响计划属性干预(物料清单、计划跟踪号、辅助属性)
            _lstAffectPlan.Clear();
            // Reused for each row; it holds the old and new dimension objects so their references
            // load in one call.
            List<DynamicObject> themisList = new List<DynamicObject>();
            var dimentionDynamicType = DimentionMeta.BusinessInfo.GetDynamicObjectType();
            foreach (ReserveChangeRow row in BizBillChangeRows)
            {
                themisList.Clear();
                // A changed material always counts, and the flag checks below are skipped.
                if (!row.OldBillFieldInfo.MaterialId.Equals(row.NewBillFieldInfo.MaterialId))
                {
                    _lstAffectPlan.Add(row);
                    continue;
                }
                var materialAffectPlan = GetMaterialAffectPlan(row.OldBillFieldInfo.MaterialId);
                // Each flag is tested on its own. For example, with flags BomId|AuxId, a row whose
                // only change is the MTO number ends up in NotAffplanChangeRows.
                if ((materialAffectPlan & Enums.Enu_AffectPlanType.BomId) == Enums.Enu_AffectPlanType.BomId)
                {

                    if (!row.OldBillFieldInfo.BomId.Equals(row.NewBillFieldInfo.BomId))
                    {
                        _lstAffectPlan.Add(row);
                        continue;
                    }
                }
                if ((materialAffectPlan & Enums.Enu_AffectPlanType.MtoNo) == Enums.Enu_AffectPlanType.MtoNo)
                {
                    if (!row.OldBillFieldInfo.MtoNo.Equals(row.NewBillFieldInfo.MtoNo))
                    {
                        _lstAffectPlan.Add(row);
                        continue;
                    }
                }
                if ((materialAffectPlan & Enums.Enu_AffectPlanType.AuxId) == Enums.Enu_AffectPlanType.AuxId)
                {
                    if (!row.OldBillFieldInfo.AuxProId.Equals(row.NewBillFieldInfo.AuxProId))
                    {
                        // These dimension objects exist only to have LoadReferenceObject fill in
                        // the material and auxiliary property data that GetFlexColumnValue reads.
                        var oldDimention = new DynamicObject(dimentionDynamicType);
                        var oldDim = new PlanDimensionModelView(oldDimention);
                        oldDim.MaterialId_Id = row.OldBillFieldInfo.MaterialId;
                        oldDim.AuxProId_Id = row.OldBillFieldInfo.AuxProId;
                        themisList.Add(oldDim.DataEntity);

                        var newDimention = new DynamicObject(dimentionDynamicType);
                        var newDim = new PlanDimensionModelView(newDimention);
                        newDim.MaterialId_Id = row.NewBillFieldInfo.MaterialId;
                        newDim.AuxProId_Id = row.NewBillFieldInfo.AuxProId;
                        themisList.Add(newDim.DataEntity);
                        AppServiceContext.DBService.LoadReferenceObject(_ctx, themisList.ToArray(), dimentionDynamicType, false);
                        //辅助属性列
                        var materialAuxProp = commonService.GetMaterialAuxPropCloumn(_ctx, oldDim.MaterialId.DataEntity, true);
                        var oldFlexColumnValue = commonService.GetFlexColumnValue("MaterialId", "AuxProId", true, oldDim.DataEntity, materialAuxProp, FlexMeta.BusinessInfo);
                        var newFlexColumnValue = commonService.GetFlexColumnValue("MaterialId", "AuxProId", true, newDim.DataEntity, materialAuxProp, FlexMeta.BusinessInfo);
                        // The row is added once, at the first differing column. If the aux ids
                        // differ but every column value matches, the row does not affect planning.
                        foreach (var flexItem in materialAuxProp.Keys)
                        {
                            if (!oldFlexColumnValue[flexItem].Equals(newFlexColumnValue[flexItem]))
                            {
                                _lstAffectPlan.Add(row);
                                break;
                            }
                        }
                    }
                }
            }
            // Set only after the loop completes, so the lazy properties do not reuse a partial
            // result.
            isAnalysis = true;

        }


        /// <summary>
        /// 获取物料影响计划维度属性
        /// </summary>
        /// <param name="materialId"></param>
        /// <returns></returns>
        public Enums.Enu_AffectPlanType GetMaterialAffectPlan(long materialId)
        {
            // On a miss, one material is loaded. A material that cannot be found is stored as
            // None, so it is not looked up again and only a material change can mark its rows.
            if (!materalAffectPlan.Keys.Contains(materialId))
            {
                var materials = GetMaterial(new object[] { materialId });
                if (materials.IsEmpty())
                {
                    materalAffectPlan[materialId] = Enums.Enu_AffectPlanType.None;
                }
                else
                {
                    materalAffectPlan[materialId] = dataService.GetMaterialAffectPlanType(materials.FirstOrDefault());
                }
            }
            return materalAffectPlan[materialId];
        }

        /// <summary>
        /// 根据业务变更行初始化物料影响计划属性
        /// </summary>
        private void InitMaterial()
        {
            // Only old material ids are needed, because a row with a different new material is
            // added before any flag lookup.
            var materails = BizBillChangeRows.Select(p => p.OldBillFieldInfo.MaterialId).Distinct().ToList();
            var dynObjs = GetMaterial(materails.Select(p => (object)p).ToArray());
            foreach (var dynObj in dynObjs)
            {
                // Read with a default of 0, which becomes the cache key if Id is absent.
                var id = dynObj.GetDynamicObjectItemValue<long>("Id", 0);
                materalAffectPlan[id] = dataService.GetMaterialAffectPlanType(dynObj);

            }
        }

        /// <summary>
        /// 获取物料
        /// </summary>
        /// <param name="materialPks"></param>
        /// <returns></returns>
        private DynamicObject[] GetMaterial(object[] materialPks)
        {
            // Only these fields are loaded, through a sub business info, so any flag read from the
            // returned objects must be among them.
            List<String> alKey = new List<string>();
            alKey.Add("FInvPtyId");
            alKey.Add("FIsEnable");
            alKey.Add("FIsAffectPlan");
            alKey.Add("FAuxPropertyId");
            alKey.Add("FIsEnable1");
            alKey.Add("FIsAffectPlan1");
            var materialBusinessInfo = MaterialMeta.BusinessInfo.GetSubBusinessInfo(alKey);
            // Returns one object per material found; ids with no material yield none, which
            // GetMaterialAffectPlan treats as None.
            return AppServiceContext.ViewService.LoadFromCache(_ctx, materialPks, materialBusinessInfo.GetDynamicObjectType());
        }

        /// <summary>
        /// Guards the lazy properties and is reset only by constructing a new instance.
        /// </summary>
        bool isAnalysis = false;
    }
}
