using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.MFG.App.Framework;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc;
using Xunit;
using static IxbeNo.Core.MFG.EnumConst.Enums;

// Needs a ProjectReference to 078_IxbeNoMFGPLNAppCore (MrpDSDataService, the MRP data service RunMrp registers).
namespace Enterprise.Tests
{
    public class P078_MrpComputeTests
    {
        [Fact]
        public void TheNetCalculationTakesTheDemandsSuppliesFromTheMrpDataServiceAndSizesItsPlanOrder()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(RunTheFirstNetCalculationStep);
        }

        static void RunTheFirstNetCalculationStep()
        {
            var ctx = new Context();
            DropTables(ctx);
            DBUtils.Execute(ctx, "CREATE TABLE T_P078_DEMANDDATA (FENTRYID INT, FMATERIALID INT, FDEMANDORGID INT, FBASEQTY DECIMAL(23,10))");
            DBUtils.Execute(ctx, "CREATE TABLE T_P078_SUPPLYDATA (FENTRYID INT, FMASTERID INT, FSUPPLYORGID INT, FFORMID VARCHAR(36), FBASESUPPLYQTY DECIMAL(23,10))");
            try
            {
                // One sales demand of 90 of material 1001 in organisation 1, whose plan area is supplied by organisation 1.
                DBUtils.Execute(ctx, "INSERT INTO T_P078_DEMANDDATA VALUES (1, 1001, 1, 90)");
                // Stock of 1001 in organisation 1 and in organisation 2 (outside the plan area), and stock of another material.
                DBUtils.Execute(ctx, "INSERT INTO T_P078_SUPPLYDATA VALUES (11, 1001, 1, 'STK_Inventory', 30)");
                DBUtils.Execute(ctx, "INSERT INTO T_P078_SUPPLYDATA VALUES (12, 1001, 2, 'STK_Inventory', 50)");
                DBUtils.Execute(ctx, "INSERT INTO T_P078_SUPPLYDATA VALUES (13, 1002, 1, 'STK_Inventory', 40)");

                // The run's services as MrpComputeService.RunMrp registers them (MrpModelUtil.RegisterMrpService: the MRP
                // data service is 078's). Both contexts' constructors load form metadata (MRP calc bill, plan scheme) that the
                // local database does not hold, so they are made bare and given what this step reads: the plan scheme's plan
                // area and options, and the material row.
                var global = (MrpGlobalDataContext)FormatterServices.GetUninitializedObject(typeof(MrpGlobalDataContext));
                typeof(MrpGlobalDataContext).GetProperty("SchemaData").SetValue(global, NewPlanScheme(demandOrgId: 1, supplyOrgId: 1));
                var provider = new BizServiceContainer();
                provider.AddService(typeof(Context), ctx);
                provider.AddService(typeof(MrpMetadataContext), Activator.CreateInstance(typeof(MrpMetadataContext), true));
                provider.AddService(typeof(MrpGlobalDataContext), global);
                provider.AddService(typeof(IMrpDSDataService), new MrpDSDataService());

                // Material 1001 is planned by fixed order quantity (whole lots of 25) at a yield of 80 %.
                DynamicObject material = NewMaterial(1001, ((int)Enu_OrderStrategy.Enu_FixDemanCycle).ToString(), 25m, 80m);
                global.InitalMaterialData(new[] { material });

                // The supplies of the level, by material master, as NetCalcLogicUnit.DoBeforeEachDim hands them on.
                Dictionary<long, List<DynamicObject>> supplies = DBUtils.ExecuteDynamicObject(ctx,
                        "SELECT FENTRYID, FMASTERID, FSUPPLYORGID, FFORMID, FBASESUPPLYQTY FROM T_P078_SUPPLYDATA ORDER BY FENTRYID")
                    .Select(NewSupply).GroupBy(s => ((MrpCalcBillView.SupplyData)s).MaterialId.MsterID)
                    .ToDictionary(g => g.Key, g => g.ToList());
                DynamicObject demand = DBUtils.ExecuteDynamicObject(ctx, "SELECT FENTRYID, FMATERIALID, FDEMANDORGID, FBASEQTY FROM T_P078_DEMANDDATA")
                    .Select(NewDemand).Single();

                // The net calculation unit of the MRP model; its first-single stage: the net demand of the row, then the lot sizing.
                var netDemand = new NetDemandOfTheRow();
                var unit = new FirstStepNetCalcUnit(netDemand, new DemandBatchAdjustPolicy());
                unit.InitializeContext(1, provider);
                var demandRow = new MrpDemandContext(0) { MaterialDataEntity = material, DemandDataEntity = demand };
                var dim = new MrpDemandDimContext(new List<MrpDemandContext> { demandRow });
                unit.RunFirstStep(dim, supplies);

                // 078 gives the demand the stock of its own material in the plan area's supply organisation, as a supply in time.
                Assert.Equal(new[] { 11L }, demandRow.SupplyDataEntities.Select(s => Convert.ToInt64(s["Id"])).ToArray());
                Assert.Equal(new[] { 11L }, demandRow.SupplyAheadDataEntities.Select(s => Convert.ToInt64(s["Id"])).ToArray());
                Assert.Equal(1L, ((MrpCalcBillView.SupplyData)demandRow.SupplyDataEntities[0]).ExtendControl);
                // 90 less 30 in stock: 60, lot-sized to three lots of 25, of which 80 % (60) is yielded.
                Assert.Equal(60m, netDemand.PlanOrder.BaseDemandQty);
                Assert.Equal(75m, netDemand.PlanOrder.BaseFirmQty);
                Assert.Equal(60m, netDemand.PlanOrder.PLSubHeadList.First().BaseYieldQty);
            }
            finally
            {
                DropTables(ctx);
            }
        }

        /// <summary>The MRP model's net calculation unit whose data policies are the given ones (the model's logic-unit rows).</summary>
        class FirstStepNetCalcUnit : NetCalcLogicUnit
        {
            readonly IList<IMrpDataPolicy> policies;

            public FirstStepNetCalcUnit(params IMrpDataPolicy[] policies)
            {
                this.policies = policies;
            }

            protected override IList<IMrpDataPolicy> OnCreateDataPolicy(long lLogicId)
            {
                foreach (AbstractMrpDataPolicy policy in policies)
                    policy.InitializeContext(new MrpDataPolicyContext(), ExtendServiceProvider);
                return policies;
            }

            public void RunFirstStep(MrpDemandDimContext dim, Dictionary<long, List<DynamicObject>> supplies)
            {
                // Asks the MRP data service for each row's supplies, then runs the first-single policies on the row.
                DoFirstSingleDataPolicy(dim, supplies);
            }
        }

        /// <summary>
        /// The net demand the row's supplies leave, with the plan order it gets: in the full model DemandBalancePolicy
        /// (through the reservation service) and CreateNetDemandPolicy (through the plan-order metadata) do this.
        /// </summary>
        class NetDemandOfTheRow : AbstractNetCalcPolicy
        {
            public MrpPlanOrderBillView PlanOrder;

            public override Enu_NetCalcPolicyCallStyle CallStyle
            {
                get { return Enu_NetCalcPolicyCallStyle.KdFirstSingleExecutionMode; }
            }

            protected override void OnInitializeDataPolicy()
            {
            }

            protected override void OnExecuteDataPolicy()
            {
                MrpDemandContext row = MrpDemandDimContext.MrpDemandContext;
                decimal netQty = ((MrpCalcBillView.DemandData)row.DemandDataEntity).BaseQty
                    - row.SupplyDataEntities.Sum(s => ((MrpCalcBillView.SupplyData)s).BaseSupplyQty);
                PlanOrder = NewPlanOrder(Convert.ToInt64(row.MaterialDataEntity["MaterialId"]), netQty, Convert.ToDecimal(row.MaterialDataEntity["YieldRate"]));
                row.MrpNetDemandContextList.Add(new MrpNetDemandContext(row) { NetDemandQty = netQty, MrpPlanOrder = PlanOrder });
            }
        }

        static DynamicObjectType Type(string name, params object[] properties)
        {
            var type = new DynamicObjectType(name);
            for (int i = 0; i < properties.Length; i += 2)
            {
                if (properties[i + 1] is DynamicObjectType)
                    type.RegisterComplexProperty((string)properties[i], (DynamicObjectType)properties[i + 1]);
                else
                    type.RegisterSimpleProperty((string)properties[i], (Type)properties[i + 1]);
            }
            return type;
        }

        static DynamicObject MasterRef(long masterId)
        {
            var view = new NameNumberMasterIdView(new DynamicObject(NameNumberMasterIdView.NameNumberMasterIdViewType));
            view.MsterID = masterId;
            return view.DataEntity;
        }

        static DynamicObject NewPlanScheme(long demandOrgId, long supplyOrgId)
        {
            var areaType = Type("P078PlanArea", "DemandOrgId_Id", typeof(long), "SupplyOrgId_Id", typeof(long));
            var otherType = Type("P078OtherOption", "IsKFPeriod", typeof(bool));
            var schemeType = Type("P078PlanScheme", "Id", typeof(long));
            schemeType.RegisterCollectionProperty("PlanAreaOption", areaType);
            schemeType.RegisterCollectionProperty("OtherOption", otherType);
            var scheme = new DynamicObject(schemeType);
            var area = new DynamicObject(areaType);
            area["DemandOrgId_Id"] = demandOrgId;
            area["SupplyOrgId_Id"] = supplyOrgId;
            ((DynamicObjectCollection)scheme["PlanAreaOption"]).Add(area);
            ((DynamicObjectCollection)scheme["OtherOption"]).Add(new DynamicObject(otherType));
            return scheme;
        }

        static DynamicObject NewMaterial(long materialId, string orderPolicy, decimal eoq, decimal yieldRate)
        {
            var unitType = Type("P078Unit", "Precision", typeof(long));
            var type = Type("P078Material", "MaterialId", typeof(long), "MasterId", typeof(long), "UseOrgId_Id", typeof(long),
                "OrderPolicy", typeof(string), "CsdOrderStrategy", typeof(bool), "PlanMode", typeof(string), "IsBomAffectPlan", typeof(bool), "IsMtoAffectPlan", typeof(bool),
                "EOQ", typeof(decimal), "MinPOQty", typeof(decimal), "IncreaseQty", typeof(decimal), "YieldRate", typeof(decimal),
                "BaseUnitID", unitType);
            var material = new DynamicObject(type);
            material["MaterialId"] = material["MasterId"] = materialId;
            material["OrderPolicy"] = orderPolicy;
            material["CsdOrderStrategy"] = true;
            material["PlanMode"] = "0";
            material["EOQ"] = eoq;
            material["YieldRate"] = yieldRate;
            material["BaseUnitID"] = new DynamicObject(unitType);
            return material;
        }

        // A T_P078_DEMANDDATA row as the MRP calc bill's demand entry holds it.
        static DynamicObject NewDemand(DynamicObject row)
        {
            var type = Type("P078Demand", "Id", typeof(string), "MaterialId_Id", typeof(long), "MaterialId", NameNumberMasterIdView.NameNumberMasterIdViewType,
                "DPlanDimKey", typeof(string), "RelationFormId_Id", typeof(string), "RelationInterId", typeof(string), "MtoNo", typeof(string),
                "DemandOrgId_Id", typeof(long), "SupplyOrgId_Id", typeof(long), "InstockOrgId_Id", typeof(long), "OrgId_Id", typeof(long),
                "AuxPropId_Id", typeof(long), "BomId_Id", typeof(long), "ExtendControl", typeof(long), "BaseQty", typeof(decimal));
            var demand = new DynamicObject(type);
            long materialId = Convert.ToInt64(row["FMATERIALID"]);
            demand["Id"] = Convert.ToString(row["FENTRYID"]);
            demand["MaterialId_Id"] = materialId;
            demand["MaterialId"] = MasterRef(materialId);
            demand["DPlanDimKey"] = materialId.ToString();
            demand["RelationFormId_Id"] = "SAL_SaleOrder";
            demand["DemandOrgId_Id"] = demand["SupplyOrgId_Id"] = Convert.ToInt64(row["FDEMANDORGID"]);
            demand["BaseQty"] = Convert.ToDecimal(row["FBASEQTY"]);
            return demand;
        }

        // A T_P078_SUPPLYDATA row as the MRP calc bill's supply entry holds it.
        static DynamicObject NewSupply(DynamicObject row)
        {
            var type = Type("P078Supply", "Id", typeof(long), "MaterialId", NameNumberMasterIdView.NameNumberMasterIdViewType,
                "SPlanDimKey", typeof(string), "RelationFormId_Id", typeof(string), "RelationInterId", typeof(string), "RelationEntryId", typeof(string),
                "MtoNo", typeof(string), "SupplyOrgId_Id", typeof(long), "InStockOrgId", typeof(long), "OrgId_Id", typeof(long),
                "AuxPropId_Id", typeof(long), "BomId_Id", typeof(long), "ExtendControl", typeof(long), "SubsPriority", typeof(long),
                "BaseSupplyQty", typeof(decimal));
            var supply = new DynamicObject(type);
            supply["Id"] = Convert.ToInt64(row["FENTRYID"]);
            supply["MaterialId"] = MasterRef(Convert.ToInt64(row["FMASTERID"]));
            supply["RelationFormId_Id"] = Convert.ToString(row["FFORMID"]).Trim();
            supply["SupplyOrgId_Id"] = supply["InStockOrgId"] = supply["OrgId_Id"] = Convert.ToInt64(row["FSUPPLYORGID"]);
            supply["BaseSupplyQty"] = Convert.ToDecimal(row["FBASESUPPLYQTY"]);
            return supply;
        }

        static MrpPlanOrderBillView NewPlanOrder(long materialId, decimal demandQty, decimal yieldRate)
        {
            var subHeadType = Type("P078PLSubHead", "YieldRate", typeof(decimal), "BaseYieldQty", typeof(decimal));
            var planOrderType = Type("P078PlanOrder", "SupplyMaterialId_Id", typeof(long), "ExtendControl", typeof(long),
                "BaseDemandQty", typeof(decimal), "BaseFirmQty", typeof(decimal), "BaseSugQty", typeof(decimal), "BaseOrderQty", typeof(decimal),
                "BaseSupplyQty", typeof(decimal));
            planOrderType.RegisterCollectionProperty("PLSubHead", subHeadType);
            var planOrder = new DynamicObject(planOrderType);
            planOrder["SupplyMaterialId_Id"] = materialId;
            planOrder["BaseDemandQty"] = planOrder["BaseFirmQty"] = demandQty;
            var subHead = new DynamicObject(subHeadType);
            subHead["YieldRate"] = yieldRate;
            subHead["BaseYieldQty"] = demandQty * yieldRate / 100;
            ((DynamicObjectCollection)planOrder["PLSubHead"]).Add(subHead);
            return new MrpPlanOrderBillView(planOrder);
        }

        static void DropTables(Context ctx)
        {
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P078_DEMANDDATA");
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P078_SUPPLYDATA");
        }
    }
}
