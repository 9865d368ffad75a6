/*
 * Before a form opens, this loads the user's saved layout parameter for that form and resets each
 * column's current index "i" back to its "oi" value. It writes the layout back only when at least
 * one column changed. The setting is parsed as a JSON array of arrays of objects. In each inner
 * array, only the first object that has a "cols" key is handled, and its column entries are
 * compared one by one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 表单体布局重置
    /// </summary>
	[Description("表单布局重置插件")]
    public class ResetColsPara : AbstractDynamicFormPlugIn
    {
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // The parameter is keyed by the form id being opened, so each form's saved layout is
            // reset on its own.
            string result = UserParamterServiceHelper.LoadFormParameter(e.Context, e.OpenParameter.FormId);
            string newResult = "";
            // Saving only on change avoids a write on every open when the layout already matches.
            if (ReSetColsPara(result, out newResult))
            {
                UserParamterServiceHelper.SaveFormParameter(e.Context, e.OpenParameter.FormId, newResult);
            }
        }

        private bool ReSetColsPara(string formSetting, out string formNewSetting)
        {
            // 最外层
            formNewSetting = string.Empty;
            bool isModify = false;
            var jsonResult = new JSONArray(formSetting);
            foreach (object invokeRe in jsonResult)
            {
                // 外协整体布局数组
                object[] jsonResult2Arr = invokeRe as object[];
                // Elements that are not non-empty arrays carry no column layout and are skipped.
                if (jsonResult2Arr == null || jsonResult2Arr.Length <= 0)
                { continue; }
                // 单行
                foreach (object jsonResult2Arrobj in jsonResult2Arr)
                {
                    // 找到对应行
                    Dictionary<string, object> jsonResult2 = jsonResult2Arrobj as Dictionary<string, object>;
                    if (jsonResult2 != null && jsonResult2.ContainsKey("cols"))
                    {
                        // The loop stops at the first object with "cols" even when nothing in it
                        // needed changing.
                        if (ModifyCols(jsonResult2["cols"] as object[]))
                        {
                            isModify = true;
                        }
                        // modify
                        break;
                    }
                }
            }
            // The serialized text is produced in every case, but PreOpenForm saves it only when
            // isModify is true.
            formNewSetting = jsonResult.ToJSONString();
            return isModify;
        }

        private bool ModifyCols(object[] obCls)
        {
            if (obCls == null)
            {
                return false;
            }
            bool isModify = false;
            for (int i = 0; i < obCls.Length; i++)
            {
                var cols = obCls[i] as Dictionary<string, object>;
                // For example, {"i":3,"oi":1} becomes {"i":1,"oi":1} and marks a change. Entries
                // missing either key are left alone, and because values are compared as Int32, "3"
                // and 3 count as equal.
                if (cols != null && cols.ContainsKey("oi") && cols.ContainsKey("i") && (Convert.ToInt32(cols["i"]) != Convert.ToInt32(cols["oi"])))
                {
                    // Copies the stored "oi" object itself, not its converted integer.
                    cols["i"] = cols["oi"];
                    isModify = true;
                }
            }
            return isModify;
        }
    }
}
