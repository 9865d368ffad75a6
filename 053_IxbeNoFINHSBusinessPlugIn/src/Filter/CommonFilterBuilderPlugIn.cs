/*
 * Hides extra tab pages on the common filter page. After the page's controls are built, it edits
 * the tab control's item list in the UI builder's JSON.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.JSON;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 存货核算过滤表动态页面控制插件
    /// </summary>
    public class CommonFilterBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    {
        /// <summary>
        /// 在构建完界面所有控件后隐藏个性化
        /// </summary>
        public override void AfterCreateControls(AfterCreateControlsEventArgs e)
        {
            base.AfterCreateControls(e);

            // 隐藏个性化-存货核算过滤表，目前只有一页
            JSONObject jsObj = e.UiBuilder.controls[CommonFilterConst.ControlKey_FTab.ToUpperInvariant()];
            JSONArray reSetItems = jsObj.Get("items") as JSONArray;
            // Only items 1 to 3 are examined, and only when the tab has at least three items. Item
            // 0 always stays visible. With three items indexes 1 and 2 are checked, and with five
            // items indexes 1 to 3. Each examined item whose id is not FTAB_P is made invisible.
            for (int i = 1; i <= 3 && i < reSetItems.Count && reSetItems.Count >= 3; i++)
            {
                JSONObject jsObjTemp = reSetItems[i] as JSONObject;
                if (jsObjTemp == null)
                {
                    continue;
                }

                if (jsObjTemp["id"].ToString() != "FTAB_P")
                {
                    jsObjTemp.Put("visible", false);
                }
            }
        }

    }
}
