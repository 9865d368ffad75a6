/*
 * Copies the menu fields that every bar item shares from its JSON config. The id becomes both Key
 * and control Name, text fills Caption and Description, tooltip becomes Hint, and a non-empty icon
 * value becomes an "img"-prefixed key kept in Tag.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using DevExpress.XtraBars;


namespace Kingdee.BOS.WinForm.Menu
{
    /// <summary>
    /// 菜单工具类
    /// </summary>
    internal static class MenuItemUtil
    {
        /// <summary>
        /// 加载配置
        /// </summary>
        /// <param name="kdBarItem">控件</param>
        /// <param name="config">配置</param>
        public static void LoadConfig(this IKDBarItem kdBarItem, JSONObject config)
        {

            kdBarItem.Key = config.GetValue<string>("id");
            // The cast throws unless the IKDBarItem is also a DevExpress BarItem.
            BarItem barItem = (BarItem)kdBarItem;
            barItem.Name = kdBarItem.Key;

            //设置图标KEY    格式：[系统编号][图标编号]
            String iconConfig = config.GetValue<string>("icon", "");
            if (!iconConfig.IsEmpty())
            {
                String iconKey = "img" + StringUtils.GetString(iconConfig, 1, ".");
                barItem.Tag = iconKey;
            }

            //设置标题
            barItem.Caption = config.GetValue<string>("text", "");
            //设置描述
            barItem.Description = barItem.Caption;

            //设置Tip
            barItem.Hint = config.GetValue<string>("tooltip", "");
        }
    }
}
