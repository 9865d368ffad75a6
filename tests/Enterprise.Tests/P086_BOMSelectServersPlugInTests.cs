using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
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
            string before = BOMSavePlugIn.type;
            try
            {
                proxy.FireBarItemClick(new BarItemClickEventArgs("", "", "SYNEVO_tbBan"));
                Assert.Equal("半成品", BOMSavePlugIn.type);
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
    }
}
