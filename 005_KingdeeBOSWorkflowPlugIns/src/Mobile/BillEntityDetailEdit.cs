/*
 * Shows a read-only grid of bill entry data on mobile: after binding, it reads a JSON object that
 * the parent form left in its session, turns the header titles into one set of column definitions
 * and each body row into per-column cells, and writes the result into the FBillEntityDetail grid.
 * CreateColumns and CreateRows must get the same title array, because each cell is keyed by the
 * title at the same position. The FClose button closes the form.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    public class BillEntityDetailEdit : AbstractMobilePlugin
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            var view = this.View as IDynamicFormView;
            //数据Json
            var jsonobj = view.ParentFormView.Session["BillEntityData"] as JSONObject;
            //表头和表体
            if (ListUtils.IsEmpty(jsonobj))
            {
                return;
            }
            var cols = jsonobj.Get("THeader") as JSONArray; //表头列数据
            var rows = jsonobj.Get("TBody") as JSONArray;//表体行数据
            var result = new JSONObject();
            result.Put("cols", CreateColumns(cols));
            // Rows are built against the same header array so that each cell key matches a colKey
            // from CreateColumns.
            result.Put("rows", CreateRows(cols, rows));
            result.Put("multiLine", true);
            view.Model.SetValue("FBillEntityDetail", result);//这里的FBillEntityDetail要对应表格的标识
            view.UpdateView("FBillEntityDetail");//这里的FBillEntityDetail要对应表格的标识
        }

        /// <summary>
        /// 创建表头列数据
        /// </summary>
        /// <param name="titles"></param>
        /// <returns></returns>
        private JSONArray CreateColumns(JSONArray titles)
        {
            var result = new JSONArray();
            var col = new JSONArray();//列,只有1个JSON对象
            // Up to three columns share 100% of the width, so two titles give 50 each; four or
            // more give 25 each and are wider than the screen together.
            var width = titles.Count > 3 ? 25f : 100f / titles.Count;
            foreach (var title in titles)
            {
                var obj = new JSONObject();
                obj.Put("colKey", title.ToString());//列名标识
                obj.Put("colCaption", title.ToString());//列名显示值
                obj.Put("colAlign", "left");//对齐方式
                obj.Put("colWidth", width);//列宽
                obj.Put("colFieldType", "text");
                obj.Put("colThousands", false);//千分符显示控制

                col.Add(obj);
            }
            // All column definitions go into a single inner array, which is the only element of
            // the returned array.
            result.Add(col);
            return result;
        }
        /// <summary>
        /// 创建表体行数据
        /// </summary>
        /// <param name="titles"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        private JSONArray CreateRows(JSONArray titles, JSONArray body)
        {
            var result = new JSONArray();
            var rows = new JSONArray();//行
            // Each body element is cast to JSONArray, so every row must be an array of values in
            // the same order as the titles.
            foreach (JSONArray row in body)
            {
                rows = new JSONArray();
                for (int i = 0; i < titles.Count; i++)//列
                {
                    var obj = new JSONObject();
                    // Each cell is its own one-key object, such as {"Qty": 5} for title "Qty" and
                    // value 5, and a row is an array of these objects.
                    obj.Put(titles[i].ToString(), row[i]);//列标识和该列值

                    rows.Add(obj);
                }
                result.Add(rows);
            }
            return result;
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The key is compared without regard to case, so "fclose" also closes the form.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FClose")) {
                var view = this.View as IDynamicFormView;
                view.Close();
            }
        }
    }
}
