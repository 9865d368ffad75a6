/*
 * Produces the JSON description of the print-preview toolbar: a toolbar object whose items array
 * holds one entry per element of a static item list. Callers may first set per-item options
 * through the chainable SetPrintBarItemVisible, which stores them in configObj keyed by item Id.
 * CreateConfig then looks up each item there and lets an option's "visible" value override the
 * item's default. The view-aware CreateConfig picks a separate, zoom-first list for mobile clients
 * and renders its tbZoom entry as a split button with fixed zoom levels.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打印预览界面左上角“打印”按钮的配置
    /// </summary>
    public class BarItemsBuilder
    {
        /// <summary>
        /// Immutable description of one toolbar entry. Visible defaults to false, so an item stays
        /// hidden unless it is created with true or an option overrides it.
        /// </summary>
        private class BarItem
        {
            public readonly string Id;
            public readonly string Icon;
            public readonly bool Visible;
            public readonly string ShortCut;
            public BarItem(string id, string icon, bool visible = false, string shortCut = null)
            {
                Id = id;
                Icon = icon;
                Visible = visible;
                ShortCut = shortCut;
            }

            /// <summary>
            /// Maps Id to a localized caption through the resource manager. Blank or unrecognized
            /// ids yield null, which is written as the button's text as is. The print-from-preview
            /// id reuses the same resource as tbPrint.
            /// </summary>
            private string LoadBarItemMultiLang()
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(Id))
                {
                    return null;
                }
                switch (Id)
                {
                    case "tbPrint":
                        return ResManager.LoadKDString("打印", "014002000001156");
                    case "tbPageSetup":
                        return ResManager.LoadKDString("页面设置", "014002000001159");
                    case "tbFirst":
                        return ResManager.LoadKDString("首页", "014002000001162");
                    case "tbPrevious":
                        return ResManager.LoadKDString("上一页", "014002000001165");
                    case "tbNext":
                        return ResManager.LoadKDString("下一页", "014002000001168");
                    case "tbLast":
                        return ResManager.LoadKDString("末页", "014002000001171");
                    case "tbZoomIn":
                        return ResManager.LoadKDString("放大", "014002000001174");
                    case "tbZoomOut":
                        return ResManager.LoadKDString("缩小", "014002000001177");
                    case "tbZoom":
                        return ResManager.LoadKDString("缩放", "0025710000007954");
                    case "tbClose":
                        return ResManager.LoadKDString("退出", "014002000001180");
                    case "kd_tbPrintFromPreview_CloseAfter":
                        return ResManager.LoadKDString("打印", "014002000001156");
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Builds a plain button object. The "shortcut" key is written only when ShortCut is
            /// non-blank, so in the static lists only the four page-navigation items carry one.
            /// </summary>
            public JSONObject ConvertToJsonObj(JSONObject option)
            {
                JSONObject jsonObject = new JSONObject();
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ShortCut))
                {
                    jsonObject["shortcut"] = ShortCut;
                }
                jsonObject["xtype"] = "button";
                jsonObject["id"] = Id;
                jsonObject["showTitle"] = true;
                jsonObject["text"] = LoadBarItemMultiLang();
                jsonObject["tooltipType"] = "title";
                jsonObject["disabled"] = false;
                jsonObject["visible"] = Visible;
                // An option's "visible" value, whatever its type, replaces the default. For
                // example, after SetPrintBarItemVisible(false) the print item, created with true,
                // is emitted with visible false.
                if (option != null && option.ContainsKey("visible"))
                {
                    jsonObject["visible"] = option["visible"];
                }
                jsonObject["icon"] = Icon;
                jsonObject["showprocessbar"] = false;
                return jsonObject;
            }

            /// <summary>
            /// Builds the zoom control as a split button. Unlike ConvertToJsonObj it writes no
            /// icon, shortcut, tooltip or disabled keys, but it honours the same "visible"
            /// override.
            /// </summary>
            public JSONObject ZoomConvertToJsonObj(JSONObject option)
            {
                JSONObject jsonObject = new JSONObject();
                jsonObject["xtype"] = "splitbutton";
                jsonObject["id"] = Id;
                jsonObject["showTitle"] = true;
                jsonObject["text"] = LoadBarItemMultiLang();
                jsonObject["visible"] = Visible;
                if (option != null && option.ContainsKey("visible"))
                {
                    jsonObject["visible"] = option["visible"];
                }
                JSONArray items = new JSONArray();

                // Seven always-visible presets in ascending order, with ids tbZoom_1 through
                // tbZoom_7 for 50% through 500%.
                items.Add(GetItemObject("50%", "tbZoom_1"));
                items.Add(GetItemObject("75%", "tbZoom_2"));
                items.Add(GetItemObject("100%", "tbZoom_3"));
                items.Add(GetItemObject("150%", "tbZoom_4"));
                items.Add(GetItemObject("200%", "tbZoom_5"));
                items.Add(GetItemObject("300%", "tbZoom_6"));
                items.Add(GetItemObject("500%", "tbZoom_7"));
                jsonObject["items"] = items;
                return jsonObject;
            }

            private JSONObject GetItemObject(string text, string id)
            {
                JSONObject jsonObject = new JSONObject();
                jsonObject["text"] = text;
                jsonObject["id"] = id;
                jsonObject["xtype"] = "button";
                jsonObject["disabled"] = false;
                jsonObject["visible"] = true;

                return jsonObject;
            }
        }

        /// <summary>
        /// Item list used by CreateConfig() and by non-mobile views: print comes first and close
        /// last. Page setup and both zoom buttons stay hidden unless an option shows them.
        /// </summary>
        private static readonly List<BarItem> _defauLtBarItemList = new List<BarItem>
        {
            new BarItem("kd_tbPrintFromPreview_CloseAfter", "tbtn_print.gif", true),
            new BarItem("tbPageSetup", "tbtn_pagesetup.gif"),
            new BarItem("tbFirst", "tbtn_first.gif", true, "Shift + Home"),
            new BarItem("tbPrevious", "tbtn_previous.gif", true, "Shift + PageUp"),
            new BarItem("tbNext", "tbtn_next.gif", true, "Shift + PageDown"),
            new BarItem("tbLast", "tbtn_last.gif", true, "Shift + End"),
            new BarItem("tbZoomOut", "tbtn_zoomout.gif"),
            new BarItem("tbZoomIn", "tbtn_zoomin.gif"),
            new BarItem("tbClose", "tbtn_quit.gif", true)
        };

        /// <summary>
        /// Item list used for mobile clients. The zoom split button and visible zoom in/out buttons
        /// come first, followed by the same remaining items as the default list.
        /// </summary>
        private static readonly List<BarItem> _defauObroBex5BarItemList = new List<BarItem>
        {
            new BarItem("tbZoom", "",true),
            new BarItem("tbZoomIn", "tbtn_zoomin.gif", true),
            new BarItem("tbZoomOut", "tbtn_zoomout.gif", true),
            new BarItem("kd_tbPrintFromPreview_CloseAfter", "tbtn_print.gif", true),
            new BarItem("tbPageSetup", "tbtn_pagesetup.gif"),
            new BarItem("tbFirst", "tbtn_first.gif", true, "Shift + Home"),
            new BarItem("tbPrevious", "tbtn_previous.gif", true, "Shift + PageUp"),
            new BarItem("tbNext", "tbtn_next.gif", true, "Shift + PageDown"),
            new BarItem("tbLast", "tbtn_last.gif", true, "Shift + End"),
            new BarItem("tbClose", "tbtn_quit.gif", true)
        };

        /// <summary>
        /// Per-item options keyed by item Id, each value a JSONObject. This stays null until
        /// SetKeyOption creates it.
        /// </summary>
        private JSONObject configObj;

        public BarItemsBuilder(JSONObject config = null)
        {
            this.configObj = config;
        }

        /// <summary>
        /// Returns this so calls can be chained before CreateConfig.
        /// </summary>
        public BarItemsBuilder SetPrintBarItemVisible(bool visible)
        {
            this.SetKeyOption("kd_tbPrintFromPreview_CloseAfter", "visible", visible);
            return this;
        }

        /// <summary>
        /// Creates the config and the per-key object on demand, then sets one option. If the key
        /// already holds something other than a JSONObject, the value is dropped without notice.
        /// </summary>
        private void SetKeyOption(string key, string optionKey, object value)
        {
            if (this.configObj == null)
            {
                this.configObj = new JSONObject();
            }
            if (!this.configObj.ContainsKey(key))
            {
                this.configObj[key] = new JSONObject();
            }
            JSONObject jsonObject = this.configObj[key] as JSONObject;
            if (jsonObject == null)
            {
                return;
            }
            jsonObject[optionKey] = value;
        }



        /// <summary>
        /// Returns null when there is no config, no entry for the key, or an entry that is not a
        /// JSONObject. ConvertToJsonObj treats null as no overrides.
        /// </summary>
        private JSONObject GetKeyOptions(string key)
        {
            if (this.configObj == null || !this.configObj.ContainsKey(key))
            {
                return null;
            }
            return this.configObj[key] as JSONObject;
        }

        /// <summary>
        /// Always uses the default list and renders every item as a plain button, with no
        /// split-button handling for zoom.
        /// </summary>
        internal JSONObject CreateConfig()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject["id"] = "ToolBar";
            jsonObject["xtype"] = "toolbar";
            JSONArray jsonArray = new JSONArray();
            foreach (BarItem current in _defauLtBarItemList)
            {
                if (current == null)
                {
                    continue;
                }

                JSONObject option = GetKeyOptions(current.Id);
                var json = current.ConvertToJsonObj(option);
                jsonArray.Add(json);
            }
            jsonObject["items"] = jsonArray;
            return jsonObject;
        }

        internal JSONObject CreateConfig(IDynamicFormView view)
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject["id"] = "ToolBar";
            jsonObject["xtype"] = "toolbar";
            JSONArray jsonArray = new JSONArray();
            List<BarItem> _barItemList = null;
            // A null view falls back to the default list instead of failing on view.Context.
            if (view != null && view.Context.ClientType == ClientType.Mobile)
            {
                _barItemList = BarItemsBuilder._defauObroBex5BarItemList;
            }
            else
            {
                _barItemList = BarItemsBuilder._defauLtBarItemList;
            }

            foreach (BarItem current in _barItemList)
            {
                if (current == null)
                {
                    continue;
                }

                JSONObject option = GetKeyOptions(current.Id);
                JSONObject json = null;
                // Only the tbZoom entry, which appears only in the mobile list, goes through the
                // split-button builder.
                if (current.Id == "tbZoom")
                {
                    json = current.ZoomConvertToJsonObj(option);
                }
                else
                {
                    json = current.ConvertToJsonObj(option);
                }
                jsonArray.Add(json);
            }
            jsonObject["items"] = jsonArray;
            return jsonObject;
        }
    }
}
