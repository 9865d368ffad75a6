/*
 * Checks two BOM plug-ins. The list plug-in records a product category in the static
 * BOMSavePlugIn.type according to the bar item clicked. The operation plug-in, running in its own
 * application domain against tables made here, cancels an operation when a row's material has a
 * BOM with F_SYNEVO_CHECKBOX1 set. Both facts restore what they change: the static field in a
 * finally block, and the tables by dropping them.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using SYNEVO.K3.ENG.BOMSelect.ServersPlugIn;
using Xunit;

namespace Enterprise.Tests
{
    public class P086_BOMSelectServersPlugInTests
    {
        [Fact]
        public void BomListButtonsPickTheItemCategoryThroughTheListProxy()
        {
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "SYNEVO.K3.ENG.BOMSelect.ServersPlugIn.BomSaveListPlugIn, SYNEVO.K3.ENG.BOMSelect.ServersPlugIn");
            ListViewPlugInProxy proxy = new ListViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });
            // type is static and shared by every plug-in instance in the domain, so its value is
            // saved here and put back in finally.
            string before = BOMSavePlugIn.type;
            try
            {
                proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_tbBan"));
                Assert.Equal("半成品", BOMSavePlugIn.type);
                // A key the plug-in does not handle leaves the category unchanged.
                proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "tbRefresh"));
                Assert.Equal("半成品", BOMSavePlugIn.type);
                proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_tbOld"));
                Assert.Equal("原材料", BOMSavePlugIn.type);
                proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_tbNew"));
                Assert.Equal("成品", BOMSavePlugIn.type);
            }
            finally
            {
                BOMSavePlugIn.type = before;
            }
        }

        [Fact]
        public void TheBomOperationIsCancelledWhenAnySelectedRowsMaterialHasAUnifiedPriceBom()
        {
            // Own domain: KDDBConnectionString (App.config) names the local PostgreSQL database.
            FreshDomain.Run(ABomOperationOnTwoBoms);
        }

        static void ABomOperationOnTwoBoms()
        {
            // Two BOMs processed together; only the second one's material has a BOM with the checkbox set.
            var ctx = new Context();
            // Dropping first removes tables left over from a failed run, so the rows inserted
            // below are the only ones.
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_ENG_BOM");
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_MATERIAL");
            DBUtils.Execute(ctx, "CREATE TABLE T_ENG_BOM (FMATERIALID INT, FNUMBER VARCHAR(36), F_SYNEVO_CHECKBOX1 INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_MATERIAL (FMATERIALID INT)");
            try
            {
                // Material 1 has BOM-1 with the checkbox 0, and material 2 has BOM-2 with the
                // checkbox 1, so only BOM-2 may appear in the cancel message.
                DBUtils.Execute(ctx, "INSERT INTO T_ENG_BOM VALUES (1, 'BOM-1', 0), (2, 'BOM-2', 1)");
                var bomType = new DynamicObjectType("P086Bom");
                bomType.RegisterSimpleProperty("MATERIALID_Id", typeof(long));
                var rows = new List<ExtendedDataEntity>();
                foreach (long materialId in new[] { 1L, 2L })
                {
                    var bom = new DynamicObject(bomType);
                    bom["MATERIALID_Id"] = materialId;
                    // rows.Count is read before the add, so the two rows get indexes 0 and 1.
                    rows.Add(new ExtendedDataEntity(bom, rows.Count, 0));
                }
                var plugIn = TypesContainer.CreateInstance<AbstractOperationServicePlugIn>(
                    "SYNEVO.K3.ENG.BOMSelect.ServersPlugIn.BOMSelectPlugIn, SYNEVO.K3.ENG.BOMSelect.ServersPlugIn");
                // Giving the plug-in this same Context makes its queries run against the tables
                // created above.
                plugIn.SetContext(ctx, null, null, null);
                var e = new BeforeExecuteOperationTransaction(rows);
                plugIn.BeforeExecuteOperationTransaction(e);
                Assert.True(e.Cancel);
                // The message names the checked BOM by its FNUMBER; BOM-1 is left out because its
                // checkbox is 0.
                Assert.Equal("BOM-2已勾选为成品统一计划单价", e.CancelMessage);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_ENG_BOM");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_MATERIAL");
            }
        }
    }
}
