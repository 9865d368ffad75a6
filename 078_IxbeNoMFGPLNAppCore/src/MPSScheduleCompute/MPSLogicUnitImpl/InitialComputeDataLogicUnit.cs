/*
 * Prepares an MPS compute run by copying the chosen plan scheme's settings onto the compute bill
 * held in MPSComputeOption, then caching metadata and an auxiliary-property lookup in that same
 * shared option object. Run first calls SyncSchemeFieldsToComputeBillObject. That method loads the
 * scheme named by the bill, applies two conversion rules, and fills the bill's org, supply, stock
 * and demand entries. Run then loads reservation-link and flex-detail metadata, builds a map from
 * auxiliary property id to field property, and loads plan and requirement order metadata. Results
 * are written to MPSComputeOption rather than returned.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;
using System;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.MPSLogicUnitImpl
{
    /// <summary>
    ///  初始化待计算数据
    /// </summary>
    public class InitialComputeDataLogicUnit : AbstractMPSLogicUnit
    {
        /// <summary>
        /// 跑逻辑
        /// </summary>
        public override void Run()
        {
            // If either conversion rule is missing, the sync returns early and leaves later
            // entries unfilled. Run still goes on with the metadata loading below.
            SyncSchemeFieldsToComputeBillObject();

            #region 辅助属性相关
            MPSComputeOption.LinkMeta = AppServiceContext.MetadataService.Load(Context, "PLN_RESERVELINK", true) as FormMetadata;
            MPSComputeOption.AuxMeta = AppServiceContext.MetadataService.Load(Context, "BD_FLEXSITEMDETAILV", true) as FormMetadata;

            // Selects auxiliary properties with document status C and forbid status A whose flex
            // number is non-blank. The LEN(TRIM) condition also drops numbers that contain only
            // spaces.
            string sql = "SELECT FID,FFlexNumber FROM T_BD_FLEXAUXPROPERTY WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' AND FFLEXNUMBER IS NOT NULL AND FFLEXNUMBER <> '' AND LEN(TRIM(FFLEXNUMBER))>0";
            var auxProps = AppServiceContext.DBService.ExecuteDynamicObject(Context, sql);

            // With no rows, AuxPropFieldPropertys keeps whatever value it already had.
            if (!ListUtils.IsEmpty(auxProps))
            {
                // Rows sharing an FID collapse into one key, and only the first row's FFlexNumber
                // is used. Each flex number is looked up as a field key in AuxMeta, so AuxMeta
                // must be loaded before this line.
                MPSComputeOption.AuxPropFieldPropertys = auxProps.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key, v => MPSComputeOption.AuxMeta.BusinessInfo.GetField(v.FirstOrDefault().GetDynamicValue<string>("FFlexNumber")).DynamicProperty);
            }

            #endregion

            MPSComputeOption.PlanOrderMetadata = AppMetadataContext.LoadWithNoVerCheck(Context, "PLN_PLANORDER");
            MPSComputeOption.RequirementOrderMetadata = AppMetadataContext.LoadWithNoVerCheck(Context, "PLN_REQUIREMENTORDER");
        }

        /// <summary>
        /// 同步相关计划方案字段到运算单中
        /// </summary>
        private void SyncSchemeFieldsToComputeBillObject()
        {
            FormMetadata metadata = AppServiceContext.MetadataService.Load(Context, "PLN_MPSScheme", true) as FormMetadata;
            // The scheme id is read from the compute bill itself, so the caller must set
            // PlanSchemaId_Id before Run.
            long planSchemaId = MPSComputeOption.ComputeBillObject.GetDynamicValue<long>("PlanSchemaId_Id");
            DynamicObject scheme = AppServiceContext.ViewService.LoadSingle(Context, planSchemaId, metadata.BusinessInfo.GetDynamicObjectType());

            var schemeToBillRule = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_MPSSCHEME2MPSBILL");
            if (schemeToBillRule == null || schemeToBillRule.Rule == null)
            {
                // Without this rule nothing is copied: no org, supply, stock or demand entries are
                // added, and SupplyRegion and ComputeDatas are left unset.
                return;
            }
            List<FieldMapHandle> fieldMapHandle = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(Context, schemeToBillRule.Rule);
            // The bill is the target and the scheme is the source; header fields are copied
            // through the rule's field maps.
            MFGBillFieldLinkUtil.DoFieldMapping(fieldMapHandle, MPSComputeOption.ComputeBillObject, scheme);

            DynamicObjectCollection orgIds = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS");
            DynamicObjectCollection orgEntrys = MPSComputeOption.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("OrgEntrys");
            // Appends one bill org entry per scheme org row, carrying only the demand and supply
            // org ids; existing entries are not cleared.
            foreach (var item in orgIds)
            {
                DynamicObject org = new DynamicObject(orgEntrys.DynamicCollectionItemPropertyType);
                org.SetDynamicObjectItemValue("DemandOrgId_Id", item.GetDynamicValue<long>("DemandOrgId_Id"));
                org.SetDynamicObjectItemValue("SupplyOrgId_Id", item.GetDynamicValue<long>("SupplyOrgId_Id"));
                orgEntrys.Add(org);
            }

            var schemeSupplyToBillRule = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_MPSSCHEME2MPSBILLSPLY");
            if (schemeSupplyToBillRule == null || schemeSupplyToBillRule.Rule == null)
            {
                // Org entries are already filled at this point, but stock, demand, SupplyRegion
                // and ComputeDatas are skipped.
                return;
            }
            List<FieldMapHandle> supplyFieldMapHandle = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(Context, schemeSupplyToBillRule.Rule);
            DynamicObjectCollection supplies = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMESUPPLY");
            DynamicObjectCollection supplySettings = MPSComputeOption.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("SupplySetting");
            foreach (var item in supplies)
            {
                DynamicObject supply = new DynamicObject(supplySettings.DynamicCollectionItemPropertyType);
                // Each scheme supply row is mapped through the supply rule into a new
                // SupplySetting row.
                MFGBillFieldLinkUtil.DoFieldMapping(supplyFieldMapHandle, supply, item);
                supplySettings.Add(supply);
            }

            // 按供应单据类型分组选中的供应区域
            MPSComputeOption.SupplyRegion = supplies.Where(x => x.GetDynamicValue<bool>("IsSelect")).GroupBy(x => x.GetDynamicValue<string>("FormId_Id")).ToDictionary(x => x.Key, v => v.ToList());

            DynamicObjectCollection stocks = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMESTOCK");
            DynamicObjectCollection stockSetting = MPSComputeOption.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("StockEntrys");

            // Only stock rows flagged IsUsedStock are copied, and only their stock id is carried.
            foreach (var item in stocks.Where(x => x.GetDynamicValue<bool>("IsUsedStock")).ToList())
            {
                DynamicObject stock = new DynamicObject(stockSetting.DynamicCollectionItemPropertyType);
                stock.SetDynamicObjectItemValue("StockId_Id", item.GetDynamicValue<long>("StockId_Id"));
                stockSetting.Add(stock);
            }

            DynamicObjectCollection demands = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEDEMAND");
            DynamicObjectCollection demandSetting = MPSComputeOption.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("DemandSetting");
            // Demand rows are copied from the scheme as a whole; the loop below then gives each
            // copied row a fresh GUID string as its Id.
            demandSetting.FromDataSource(demands, true);

            //重新生成计划明细行的UUID
            foreach (var item in demandSetting)
            {
                item.SetDynamicObjectItemValue("Id", System.Guid.NewGuid().ToString());
            }


            // 获取参与计算的数据
            MPSComputeOption.ComputeDatas = MPSComputeOption.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("ComputeData").ToList();
            // 如果跑单行
            if (!MPSComputeOption.ComputeDatas.IsEmpty())
            {
                // A non-empty ComputeData marks the bill as precise selection. ComputeDatas itself
                // is set either way, to an empty list when there is no data.
                MPSComputeOption.ComputeBillObject.SetDynamicObjectItemValue("IsPreciseSelBill", true);
            }

            // Runs last so that reference objects are loaded for every id field set above,
            // including the new entry rows.
            AppServiceContext.DBService.LoadReferenceObject(Context, new DynamicObject[] { MPSComputeOption.ComputeBillObject }, MPSComputeOption.ComputeBillObject.DynamicObjectType, false);
        }
    }
}
