using System.Linq;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.BusinessEntity.MainConsole;
using Xunit;

namespace Enterprise.Tests
{
    public class P029_BusinessEntityTests
    {
        [Fact]
        public void TheChildStatusCheckOfChosenMenusLooksAtThoseMenusAlone()
        {
            var menus = new MenuSettingStatusContainer();
            foreach (var (id, status) in new[] { ("A", MenuSettingStatus.ValidStatus), ("B", MenuSettingStatus.InvaliStatus) })
            {
                menus.Add(new MenuSettingStatusInfo { Id = id, ParentId = "P", MenuLevelType = MenuLevelType.MenuLevel1, SettingStatus = status });
            }

            Assert.True(menus.ChildMenuSettingIsStatus(MenuLevelType.MenuLevel1, "P", new System.Collections.Generic.List<string> { "A" }, MenuSettingStatus.ValidStatus));
            Assert.False(menus.ChildMenuSettingIsStatus(MenuLevelType.MenuLevel1, "P", MenuSettingStatus.ValidStatus));
        }

        [Fact]
        public void BillTrackSkipsLinksWhoseSourceOrTargetIsNotSet()
        {
            BillTrackData track = BillTrackData.Create();
            BillNode order = track.AddNode("SAL_SaleOrder", "Sale order");
            BillNode delivery = track.AddNode("SAL_DELIVERYNOTICE", "Delivery notice");
            track.Links.Add(BillLink.Create(order, delivery));
            track.Links.Add(BillLink.Create(null, delivery));
            track.Links.Add(BillLink.Create(order, null));

            Assert.Equal(new[] { delivery.Id }, order.GetNextNodes().Select(n => n.Id));
            Assert.Equal(new[] { order.Id }, delivery.GetPreviousNodes().Select(n => n.Id));
        }

        [Fact]
        public void BillTrackFindsTheEndNodeOfTwoLinkedNodes()
        {
            BillTrackData track = BillTrackData.Create();
            BillNode order = track.AddNode("SAL_SaleOrder", "Sale order");
            BillNode delivery = track.AddNode("SAL_DELIVERYNOTICE", "Delivery notice");
            track.Links.Add(BillLink.Create(order, delivery));

            Assert.Equal(delivery.Id, track.FindEndNode(new[] { order.Id, delivery.Id }).Id);
        }
    }
}
