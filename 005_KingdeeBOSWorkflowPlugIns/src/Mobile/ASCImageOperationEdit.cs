/*
 * Fills a mobile list with one row per image entry that the parent form keeps in its session under
 * "ASCImageDict", and sets each row's "FViewImage" cell to that entry's Name. When a row button is
 * clicked, the matching entry's "ASCImageArgs" is returned to the parent form and this form
 * closes. Both handlers read the same session dictionary, so the row order built during binding
 * must match the dictionary's enumeration order used on click.
 */
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.Metadata;
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [System.ComponentModel.Description("查看影像操作列表-表单插件")]
    public class ASCImageOperationEdit : AbstractMobilePlugin
    {
        public override void AfterBindData(System.EventArgs e)
        {
            base.AfterBindData(e);
            // The `as` cast gives null when the session value is missing or of another type, and
            // ListUtils.IsEmpty then skips binding entirely.
            Dictionary<string, JSONObject> dictImageAtt = this.View.ParentFormView.Session["ASCImageDict"] as Dictionary<string, JSONObject>;
            if (ListUtils.IsEmpty(dictImageAtt) == false)
            {
                MobileListViewControl listviewControl = View.GetControl<MobileListViewControl>("FMobileListViewEntity");
                List<MobileFormatCondition> conditions = new List<MobileFormatCondition>();
                for (int i = 0; i < dictImageAtt.Count; i++)
                {
                    // The count is read before the row is created, so the condition targets row +
                    // 1; on the first pass the count is 0, giving Row 1.
                    int row = this.Model.GetEntryRowCount("FMobileListViewEntity");
                    this.Model.CreateNewEntryRow("FMobileListViewEntity");
                    conditions.Add(new MobileFormatCondition()
                    {
                        Row = row + 1,
                        Key = "FViewImage",
                        Value = dictImageAtt.Values.ElementAt(i).Get("Name").ToString()
                    });
                }
                listviewControl.setFormat(conditions);
                this.View.UpdateView("FMobileListViewEntity");
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            Dictionary<string, JSONObject> dictImageAtt = this.View.ParentFormView.Session["ASCImageDict"] as Dictionary<string, JSONObject>;
            if (ListUtils.IsEmpty(dictImageAtt) == false)
            {
                // MenuKey is parsed as an index into the dictionary's enumeration order, so "2"
                // picks the third entry. A non-numeric key makes Convert.ToInt32 throw, and an
                // index that is too large makes ElementAt throw.
                var imgAtt = dictImageAtt.ElementAt(Convert.ToInt32(e.MenuKey));
                View.ReturnToParentWindow(imgAtt.Value.Get("ASCImageArgs"));
                View.Close();
            }
        }
    }
}
