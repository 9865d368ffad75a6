/*
 * Turns a list of BaseTabMenu items into a JSON string with a button array and optional settings.
 * Top-level items of type view carry a sub_button array. Every other item and every sub-item is
 * emitted as click.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu
{
    /// <summary>
    /// 菜单转换
    /// </summary>
    public class BaseMenuManager
    {
        public static string ParseToString(List<BaseTabMenu> TabMenuValue)
        {
            // A null or empty list produces no button key at all.
            return ParseToString(TabMenuValue, null);
        }

        public static string ParseToString(List<BaseTabMenu> TabMenuValue, JSONObject settings)
        {
            JSONObject menuJson = new JSONObject();
            if (TabMenuValue != null && TabMenuValue.Count > 0)
            {
                JSONArray buttons = new JSONArray();
                menuJson.Add("button", buttons);
                foreach (BaseTabMenu menu in TabMenuValue)
                {
                    JSONObject button = new JSONObject();
                    button.Add("key", menu.Key);
                    button.Add("icon", menu.Icon);
                    // Missing text colour falls back to #000 and missing background to an empty
                    // string, so both keys are always present.
                    button.Add("fontcolor", string.IsNullOrEmpty(menu.TextColor) ? "#000" : menu.TextColor);
                    button.Add("backcolor", string.IsNullOrEmpty(menu.BackColor) ? "" : menu.BackColor);
                    // The validation key is written only when true; clients see no key rather than
                    // false.
                    if (menu.CommitValidation)
                    {
                        button.Add("validation", true);
                    }
                    button.Add("menuPosition", menu.MenuPosition);
                    button.Add("name", menu.Caption.ToString());

                    // Type must not be null, since Equals is called on it, and the match is
                    // case-sensitive, so View is emitted as click.
                    if (menu.Type.Equals("view"))
                    {
                        button.Add("type", "view");
                        JSONArray subButtons = new JSONArray();
                        button.Add("sub_button", subButtons);
                        // Sub-items carry only key, icon, fontcolor, name and type; their
                        // background, position, validation and own sub-items are not emitted.
                        foreach (BaseTabMenu subMenu in menu.sub_button)
                        {
                            JSONObject subButton = new JSONObject();
                            subButton.Add("key", subMenu.Key);
                            subButton.Add("icon", subMenu.Icon);
                            subButton.Add("fontcolor", string.IsNullOrEmpty(subMenu.TextColor) ? "#000" : subMenu.TextColor);
                            subButton.Add("name", subMenu.Caption.ToString());
                            subButton.Add("type", "click");
                            subButtons.Add(subButton);
                        }
                    }
                    else
                    {
                        button.Add("type", "click");
                    }

                    buttons.Add(button);
                }
            }

            // Settings are attached even when there are no buttons.
            if (settings != null)
            {
                menuJson.Add("settings", settings);
            }

            return menuJson.ToJSONString();
        }
    }
}
