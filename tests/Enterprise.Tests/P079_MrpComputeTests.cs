using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BatchAdjustStrategy;
using Xunit;

namespace Enterprise.Tests
{
    public class P079_MrpComputeTests
    {
        [Fact]
        public void TheFixedOrderQuantityStrategySizesThePlanOrdersOfTheNetDemands()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(SizeThePlanOrders);
        }

        // The lot-sizing step of the MRP net calculation (FOQ: an order is a whole number of the material's
        // economic order quantity), reached as the net calculation reaches it: once per plan order.
        class FixedOrderQuantity : FOQBatchAdjust
        {
            public void Size(MrpPlanOrderBillView planOrder)
            {
                this.CalcPlanOrderQty(null, planOrder);
            }
        }

        static void SizeThePlanOrders()
        {
            var ctx = new Context();
            DropTables(ctx);
            DBUtils.Execute(ctx, "CREATE TABLE T_P079_MATERIAL (FMATERIALID INT NOT NULL, FEOQ DECIMAL(23,10), FPRECISION INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_P079_NETDEMAND (FID INT NOT NULL, FMATERIALID INT, FQTY DECIMAL(23,10), FYIELDRATE DECIMAL(23,10))");
            DBUtils.Execute(ctx, "CREATE TABLE T_P079_PLANORDER (FID INT NOT NULL, FMATERIALID INT, FFIRMQTY DECIMAL(23,10), FYIELDQTY DECIMAL(23,10), FSUPPLYQTY DECIMAL(23,10))");
            try
            {
                DBUtils.Execute(ctx, "INSERT INTO T_P079_MATERIAL VALUES (1001, 25, 0)");
                DBUtils.Execute(ctx, "INSERT INTO T_P079_MATERIAL VALUES (1002, 12, 2)");
                DBUtils.Execute(ctx, "INSERT INTO T_P079_NETDEMAND VALUES (1, 1001, 60, 96)");
                DBUtils.Execute(ctx, "INSERT INTO T_P079_NETDEMAND VALUES (2, 1002, 24, 100)");

                var materials = DBUtils.ExecuteDynamicObject(ctx, "SELECT FMATERIALID, FEOQ, FPRECISION FROM T_P079_MATERIAL")
                    .ToDictionary(r => Convert.ToInt64(r["FMATERIALID"]));
                foreach (DynamicObject demand in DBUtils.ExecuteDynamicObject(ctx, "SELECT FID, FMATERIALID, FQTY, FYIELDRATE FROM T_P079_NETDEMAND ORDER BY FID"))
                {
                    DynamicObject material = materials[Convert.ToInt64(demand["FMATERIALID"])];
                    MrpPlanOrderBillView planOrder = NewPlanOrder(Convert.ToDecimal(demand["FQTY"]), Convert.ToDecimal(demand["FYIELDRATE"]));
                    new FixedOrderQuantity { MaterialDataView = NewMaterial(Convert.ToDecimal(material["FEOQ"]), Convert.ToInt64(material["FPRECISION"])) }
                        .Size(planOrder);

                    DBUtils.Execute(ctx, "INSERT INTO T_P079_PLANORDER (FID, FMATERIALID, FFIRMQTY, FYIELDQTY, FSUPPLYQTY) VALUES (@FID, @FMATERIALID, @FFIRMQTY, @FYIELDQTY, @FSUPPLYQTY)",
                        new List<SqlParam>
                        {
                            new SqlParam("@FID", KDDbType.Int32, Convert.ToInt32(demand["FID"])),
                            new SqlParam("@FMATERIALID", KDDbType.Int32, Convert.ToInt32(demand["FMATERIALID"])),
                            new SqlParam("@FFIRMQTY", KDDbType.Decimal, planOrder.BaseFirmQty),
                            new SqlParam("@FYIELDQTY", KDDbType.Decimal, planOrder.PLSubHeadList.First().BaseYieldQty),
                            new SqlParam("@FSUPPLYQTY", KDDbType.Decimal, planOrder.BaseSupplyQty),
                        });
                }

                var orders = DBUtils.ExecuteDynamicObject(ctx, "SELECT FID, FFIRMQTY, FYIELDQTY, FSUPPLYQTY FROM T_P079_PLANORDER ORDER BY FID").ToList();
                Assert.Equal(2, orders.Count);
                // 60 of an EOQ-25 material: ceiling(2.4) * 25 = 75; 96 % yield gives 72, of which 12 go beyond the demand.
                Assert.Equal(75m, Convert.ToDecimal(orders[0]["FFIRMQTY"]));
                Assert.Equal(72m, Convert.ToDecimal(orders[0]["FYIELDQTY"]));
                Assert.Equal(12m, Convert.ToDecimal(orders[0]["FSUPPLYQTY"]));
                // A demand that is already a whole number of batches stays as it is, and supplies nothing beyond it.
                Assert.Equal(24m, Convert.ToDecimal(orders[1]["FFIRMQTY"]));
                Assert.Equal(24m, Convert.ToDecimal(orders[1]["FYIELDQTY"]));
                Assert.Equal(0m, Convert.ToDecimal(orders[1]["FSUPPLYQTY"]));
            }
            finally
            {
                DropTables(ctx);
            }
        }

        static void DropTables(Context ctx)
        {
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P079_PLANORDER");
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P079_NETDEMAND");
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P079_MATERIAL");
        }

        // The MRP material row as the net calculation holds it: its EOQ and its base unit (with the unit's precision).
        static MrpCalcBillView.MaterialData NewMaterial(decimal eoq, long precision)
        {
            var unitType = new DynamicObjectType("P079Unit");
            unitType.RegisterSimpleProperty("Precision", typeof(long));
            var materialType = new DynamicObjectType("P079Material");
            materialType.RegisterSimpleProperty("EOQ", typeof(decimal));
            materialType.RegisterComplexProperty("BaseUnitID", unitType);
            var unit = new DynamicObject(unitType);
            unit["Precision"] = precision;
            var material = new DynamicObject(materialType);
            material["EOQ"] = eoq;
            material["BaseUnitID"] = unit;
            return new MrpCalcBillView.MaterialData(material);
        }

        // A plan order made for a net demand: firm quantity = demand quantity, with its one sub-head row holding the yield rate.
        static MrpPlanOrderBillView NewPlanOrder(decimal demandQty, decimal yieldRate)
        {
            var subHeadType = new DynamicObjectType("P079PLSubHead");
            subHeadType.RegisterSimpleProperty("YieldRate", typeof(decimal));
            subHeadType.RegisterSimpleProperty("BaseYieldQty", typeof(decimal));
            var planOrderType = new DynamicObjectType("P079PlanOrder");
            foreach (string name in new[] { "BaseDemandQty", "BaseFirmQty", "BaseSugQty", "BaseOrderQty", "BaseSupplyQty" })
            {
                planOrderType.RegisterSimpleProperty(name, typeof(decimal));
            }
            planOrderType.RegisterCollectionProperty("PLSubHead", subHeadType);
            var planOrder = new DynamicObject(planOrderType);
            planOrder["BaseDemandQty"] = demandQty;
            planOrder["BaseFirmQty"] = demandQty;
            var subHead = new DynamicObject(subHeadType);
            subHead["YieldRate"] = yieldRate;
            ((DynamicObjectCollection)planOrder["PLSubHead"]).Add(subHead);
            return new MrpPlanOrderBillView(planOrder);
        }
    }
}
