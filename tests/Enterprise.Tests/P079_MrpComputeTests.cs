using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App.Framework;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc;
using Xunit;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace Enterprise.Tests
{
    public class P079_MrpComputeTests
    {
        [Fact]
        public void TheNetCalculationLotSizesThePlanOrdersOfTheNetDemands()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(RunTheBatchAdjustPolicy);
        }

        static void RunTheBatchAdjustPolicy()
        {
            var ctx = new Context();
            DropTables(ctx);
            // The MRP run's material rows (order policy, "consider order strategy", EOQ, MOQ, increment, yield rate and the
            // base unit's precision, held here so the test shares no T_BD_UNIT with other tests) and its net demands.
            DBUtils.Execute(ctx, "CREATE TABLE T_MRP_MATERIALDATA (FMATERIALID INT, FMASTERID INT, FORDERPOLICY VARCHAR(10), FCSDORDERSTRATEGY CHAR(1), FEOQ DECIMAL(23,10), FMINPOQTY DECIMAL(23,10), FINCREASEQTY DECIMAL(23,10), FYIELDRATE DECIMAL(23,10), FPRECISION INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_MRP_DEMANDDATA (FENTRYID INT, FMATERIALID INT, FNETQTY DECIMAL(23,10))");
            try
            {
                string foq = ((int)Enu_OrderStrategy.Enu_FixDemanCycle).ToString();
                // 1001 is lot-sized to whole EOQs of 25; 1002 has the same policy but does not consider order strategy.
                DBUtils.Execute(ctx, "INSERT INTO T_MRP_MATERIALDATA VALUES (1001, 1001, '" + foq + "', '1', 25, 0, 0, 80, 0)");
                DBUtils.Execute(ctx, "INSERT INTO T_MRP_MATERIALDATA VALUES (1002, 1002, '" + foq + "', '0', 25, 0, 0, 100, 2)");
                DBUtils.Execute(ctx, "INSERT INTO T_MRP_DEMANDDATA VALUES (1, 1001, 60)");
                DBUtils.Execute(ctx, "INSERT INTO T_MRP_DEMANDDATA VALUES (2, 1001, 20)");
                DBUtils.Execute(ctx, "INSERT INTO T_MRP_DEMANDDATA VALUES (3, 1002, 60)");

                // The run's services as MrpComputeService registers them. Both contexts' constructors load form metadata
                // (MRP calc bill, material, plan scheme) that the local database does not hold, so they are made bare and
                // filled with what this step reads: the material rows (InitalMaterialData) and the planning parameters
                // (IsEnablePlanDimMinPoQty left off).
                var global = (MrpGlobalDataContext)FormatterServices.GetUninitializedObject(typeof(MrpGlobalDataContext));
                var provider = new BizServiceContainer();
                provider.AddService(typeof(Context), ctx);
                provider.AddService(typeof(MrpMetadataContext), Activator.CreateInstance(typeof(MrpMetadataContext), true));
                provider.AddService(typeof(MrpGlobalDataContext), global);

                Dictionary<long, DynamicObject> materials = DBUtils.ExecuteDynamicObject(ctx,
                        "SELECT FMATERIALID, FMASTERID, FORDERPOLICY, FCSDORDERSTRATEGY, FEOQ, FMINPOQTY, FINCREASEQTY, FYIELDRATE, FPRECISION FROM T_MRP_MATERIALDATA")
                    .ToDictionary(r => Convert.ToInt64(r["FMATERIALID"]), NewMaterial);
                global.InitalMaterialData(materials.Values);

                var policy = new DemandBatchAdjustPolicy();
                policy.InitializeContext(new MrpDataPolicyContext(), provider);
                var planOrders = new Dictionary<int, MrpPlanOrderBillView>();
                // One demand dimension a material; within it each demand row in turn, as NetCalcLogicUnit.DoFirstSingleDataPolicy runs it.
                foreach (var dim in DBUtils.ExecuteDynamicObject(ctx, "SELECT FENTRYID, FMATERIALID, FNETQTY FROM T_MRP_DEMANDDATA ORDER BY FENTRYID")
                    .GroupBy(r => Convert.ToInt64(r["FMATERIALID"])))
                {
                    var demandRows = new List<MrpDemandContext>();
                    foreach (DynamicObject demand in dim)
                    {
                        var demandRow = new MrpDemandContext(0) { MaterialDataEntity = materials[dim.Key], DemandDataEntity = demand };
                        // The plan order CreateNetDemandPolicy makes for the net demand: firm = demand, yield at the material's rate.
                        MrpPlanOrderBillView planOrder = NewPlanOrder(dim.Key, Convert.ToDecimal(demand["FNETQTY"]), Convert.ToDecimal(materials[dim.Key]["YieldRate"]));
                        demandRow.MrpNetDemandContextList.Add(new MrpNetDemandContext(demandRow) { NetDemandQty = planOrder.BaseDemandQty, MrpPlanOrder = planOrder });
                        demandRows.Add(demandRow);
                        planOrders[Convert.ToInt32(demand["FENTRYID"])] = planOrder;
                    }
                    var dimContext = new MrpDemandDimContext(demandRows);
                    foreach (MrpDemandContext demandRow in demandRows)
                    {
                        dimContext.MrpDemandContext = demandRow;
                        policy.MrpDemandDimContext = dimContext;
                        policy.Execute();
                    }
                }

                // 60 of an EOQ-25 material: ceiling(2.4) * 25 = 75, of which 80 % (60) is yielded; 20 rounds up to one lot of 25.
                Assert.Equal(new[] { 75m, 60m, 0m }, Quantities(planOrders[1]));
                Assert.Equal(new[] { 25m, 20m, 0m }, Quantities(planOrders[2]));
                // A material that does not consider order strategy keeps its net demand as it is.
                Assert.Equal(new[] { 60m, 60m, 0m }, Quantities(planOrders[3]));
            }
            finally
            {
                DropTables(ctx);
            }
        }

        static decimal[] Quantities(MrpPlanOrderBillView planOrder)
        {
            return new[] { planOrder.BaseFirmQty, planOrder.PLSubHeadList.First().BaseYieldQty, planOrder.BaseSupplyQty };
        }

        static void DropTables(Context ctx)
        {
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_MRP_DEMANDDATA");
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_MRP_MATERIALDATA");
        }

        // A T_MRP_MATERIALDATA row as the net calculation holds it (FMaterialEntity), with its base unit reference.
        static DynamicObject NewMaterial(DynamicObject row)
        {
            var unitType = new DynamicObjectType("P079Unit");
            unitType.RegisterSimpleProperty("Precision", typeof(long));
            var materialType = new DynamicObjectType("P079Material");
            foreach (string name in new[] { "MaterialId", "MasterId", "UseOrgId_Id" })
                materialType.RegisterSimpleProperty(name, typeof(long));
            materialType.RegisterSimpleProperty("OrderPolicy", typeof(string));
            materialType.RegisterSimpleProperty("CsdOrderStrategy", typeof(bool));
            foreach (string name in new[] { "EOQ", "MinPOQty", "IncreaseQty", "YieldRate" })
                materialType.RegisterSimpleProperty(name, typeof(decimal));
            materialType.RegisterComplexProperty("BaseUnitID", unitType);
            var unit = new DynamicObject(unitType);
            unit["Precision"] = Convert.ToInt64(row["FPRECISION"]);
            var material = new DynamicObject(materialType);
            material["MaterialId"] = Convert.ToInt64(row["FMATERIALID"]);
            material["MasterId"] = Convert.ToInt64(row["FMASTERID"]);
            material["OrderPolicy"] = Convert.ToString(row["FORDERPOLICY"]).Trim();
            material["CsdOrderStrategy"] = Convert.ToString(row["FCSDORDERSTRATEGY"]) == "1";
            material["EOQ"] = Convert.ToDecimal(row["FEOQ"]);
            material["MinPOQty"] = Convert.ToDecimal(row["FMINPOQTY"]);
            material["IncreaseQty"] = Convert.ToDecimal(row["FINCREASEQTY"]);
            material["YieldRate"] = Convert.ToDecimal(row["FYIELDRATE"]);
            material["BaseUnitID"] = unit;
            return material;
        }

        static MrpPlanOrderBillView NewPlanOrder(long materialId, decimal demandQty, decimal yieldRate)
        {
            var subHeadType = new DynamicObjectType("P079PLSubHead");
            subHeadType.RegisterSimpleProperty("YieldRate", typeof(decimal));
            subHeadType.RegisterSimpleProperty("BaseYieldQty", typeof(decimal));
            var planOrderType = new DynamicObjectType("P079PlanOrder");
            planOrderType.RegisterSimpleProperty("SupplyMaterialId_Id", typeof(long));
            planOrderType.RegisterSimpleProperty("ExtendControl", typeof(long));
            foreach (string name in new[] { "BaseDemandQty", "BaseFirmQty", "BaseSugQty", "BaseOrderQty", "BaseSupplyQty" })
                planOrderType.RegisterSimpleProperty(name, typeof(decimal));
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

        // Clearing ProgressItems raises Reset with no item list.
        [Fact]
        public void AChildClearedFromTheProgressItemsNoLongerUpdatesItsParent()
        {
            var parent = new IxbeNo.MFG.PLN.App.Core.MrpProgressObject();
            var child = new IxbeNo.MFG.PLN.App.Core.MrpProgressObject();
            parent.ProgressItems.Add(child);
            child.ProgressMessage = "running";
            Assert.Equal("running", parent.ProgressMessage);
            // As MrpModelUtil does before it adds a run's logic units.
            parent.ProgressItems.Clear();
            child.ProgressMessage = "done";
            Assert.Equal("running", parent.ProgressMessage);
        }

        // An order period of whole months ends on the last day of its last month.
        [Fact]
        public void ThePOQBatchPeriodOfTwoMonthsEndsOnTheLastDayOfTheSecondMonth()
        {
            var batchAdjust = new P079POQBatchAdjust();
            batchAdjust.InitializeContext(new List<MrpDemandContext>(), NewProvider(null));
            // 15 February plus two months ends on 31 March, not on 28 March.
            Assert.Equal(new DateTime(2026, 3, 31), batchAdjust.PeriodEnd(NewMonthMaterial(2), new DateTime(2026, 2, 15)));
        }

        [Fact]
        public void ThePOQMergePeriodOfTwoMonthsEndsOnTheLastDayOfTheSecondMonth()
        {
            var global = (MrpGlobalDataContext)FormatterServices.GetUninitializedObject(typeof(MrpGlobalDataContext));
            global.InitalMaterialData(new[] { NewMonthMaterial(2) });
            var netDemand = new MrpNetDemandContext(new MrpDemandContext(0)) { MrpPlanOrder = NewPlanOrder(1001, 10, 100) };
            var merge = new P079MergeRuleWithPOQ();
            merge.IntializeContext(new[] { netDemand }, NewProvider(global));
            // 15 April plus two months ends at the end of 31 May, not of 30 May.
            Assert.Equal(new DateTime(2026, 5, 31, 23, 59, 59), merge.PeriodEnd(new DateTime(2026, 4, 15)));
        }

        static BizServiceContainer NewProvider(MrpGlobalDataContext global)
        {
            var provider = new BizServiceContainer();
            provider.AddService(typeof(Context), new Context());
            if (global != null)
                provider.AddService(typeof(MrpGlobalDataContext), global);
            return provider;
        }

        // Material 1001 with no work calendar and an order interval of whole months.
        static DynamicObject NewMonthMaterial(int months)
        {
            var materialType = new DynamicObjectType("P079MonthMaterial");
            foreach (string name in new[] { "MaterialId", "WorkCalId" })
                materialType.RegisterSimpleProperty(name, typeof(long));
            materialType.RegisterSimpleProperty("OrderIntervalTime", typeof(decimal));
            materialType.RegisterSimpleProperty("OrderIntervalTimeType", typeof(string));
            var material = new DynamicObject(materialType);
            material["MaterialId"] = 1001L;
            material["WorkCalId"] = 0L;
            material["OrderIntervalTime"] = (decimal)months;
            material["OrderIntervalTimeType"] = Enu_OrderIntervalTimeUnit.KdMonth.ToString("D");
            return material;
        }

        class P079POQBatchAdjust : IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BatchAdjustStrategy.POQBatchAdjust
        {
            public DateTime? PeriodEnd(DynamicObject material, DateTime minDate)
            {
                return GetDateTimeScopeByMaterial(material, minDate);
            }
        }

        class P079MergeRuleWithPOQ : IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.MergePolicy.MergeRuleWithPOQBase
        {
            public DateTime? PeriodEnd(DateTime minDate)
            {
                return GetDateTimeScopeByMaterial(minDate);
            }
        }
    }
}
