/*
 * Turns a JSON array of menu entries into DevExpress bar items and matching link descriptors,
 * returned in input order. Each entry's xtype picks the item class, and the item loads its config,
 * is registered with the BarManager and is wrapped in a LinkPersistInfo styled by showTitle.
 */
using DevExpress.XtraBars;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.WinForm.Menu
{
    /// <summary>
    /// 菜单工厂
    /// </summary>
    public static class KDMenuItemFactory
    {
        private static Dictionary<string, Type> _barItemTypes;

        static KDMenuItemFactory()
        {
            _barItemTypes = new Dictionary<string, Type>();

            _barItemTypes.Add("button", typeof(KDBarButtonItem));
            _barItemTypes.Add("checkbox", typeof(KDBarChecBoxItem));
        }

        public static LinkPersistInfo[] CreateItems(BarManager barManager, JSONArray items)
        {
            List<LinkPersistInfo> persisInfos = new List<LinkPersistInfo>();

            foreach (JSONObject config in items)
            {
                IKDBarItem kdBarItem;
                Type type;
                // A missing xtype reads as "", which, like any unknown value, falls back to a
                // button.
                string xType = config.GetValue<string>("xtype", "");

                if (_barItemTypes.TryGetValue(xType, out type)) {
                    kdBarItem = (IKDBarItem)Activator.CreateInstance(type);
                }
                else {
                    kdBarItem = new KDBarButtonItem();//创建错误
                }

                kdBarItem.LoadSubConfig(config);
                // LoadSubConfig runs first, so the Key, Name, Caption and Hint set by the shared
                // LoadConfig win over anything it set.
                kdBarItem.LoadConfig(config);

                BarItem barItem = (BarItem)kdBarItem;
                barManager.Items.Add(barItem);

                LinkPersistInfo linkInfo = null;
                // With showTitle true the link shows both caption and glyph, with the item's
                // caption copied into UserCaption; otherwise the default link style is used.
                if (config.GetValue<bool>("showTitle", false))
                {
                    //显示图标和标题
                    linkInfo = new LinkPersistInfo(BarLinkUserDefines.PaintStyle, barItem);
                    linkInfo.UserCaption = barItem.Caption;
                    linkInfo.UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
                }
                else {
                    linkInfo = new LinkPersistInfo(barItem);
                }

                persisInfos.Add(linkInfo);
            }

            return persisInfos.ToArray();
        }

    }
}
