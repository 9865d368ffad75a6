/*
 * Builds a mobile table view of a bill's entry rows from JSON that the parent form leaves in its
 * session under "BillEntityData". AfterBindData reads the rows, a width key and per-column
 * summaries from that object, and passes them to CreateTable, which returns an object with "cols",
 * "rows" and, when present, "summarys". The result is written to the FBillEntityDetail field and
 * the view is refreshed; the FClose button closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("工作流单据分录明细插件7.2Beta")]
    public class XBillEntityDetailEdit : AbstractMobilePlugin
    {
        #region Overrides of MobilePlugin

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The parent form must have stored the data in its session before this form binds; if
            // the entry is missing or is not a JSONObject, nothing is shown.
            JSONObject jsonObject = this.View.ParentFormView.Session["BillEntityData"] as JSONObject;
            if (jsonObject == null)
            {
                return;
            }
            JSONArray billBody;
            jsonObject.TryGetValue<JSONArray>("BillBody", null, out billBody);
            string widthKey;
            jsonObject.TryGetValue<string>("WidthKey", string.Empty, out widthKey);
            Dictionary<string, JSONObject> summaryDict;
            jsonObject.TryGetValue<Dictionary<string, JSONObject>>("TSummarys", null, out summaryDict);
            JSONObject table = this.CreateTable(billBody, widthKey, summaryDict);
            // Set after CreateTable returns, so even the empty object returned for a missing
            // BillBody gets this flag.
            table.Put("multiLine", true);
            // The view is updated only after the model value is set, so the refresh shows the new
            // table.
            this.View.Model.SetValue("FBillEntityDetail", table);
            this.View.UpdateView("FBillEntityDetail");
        }

        /// <summary>
        /// 构造分录缉据格式
        /// </summary>
        /// <param name="billBody">数据</param>
        /// <param name="widthKey">宽度Key</param>
        /// <param name="summaryDict">汇总数据</param>
        private JSONObject CreateTable(JSONArray billBody, string widthKey, Dictionary<string, JSONObject> summaryDict)
        {
            JSONArray summarys = new JSONArray();
            // Summaries are built only when the dictionary has at least one entry.
            bool hasSummary = summaryDict != null && summaryDict.Count > 0;
            JSONObject body = new JSONObject();
            // 有数据行
            if (billBody == null || billBody.Count < 0)
            {
                return body;
            }
            JSONArray list = new JSONArray();
            JSONArray lineHead = new JSONArray();
            JSONArray lineData = new JSONArray();

            // Column headers and summary items are taken only from the first row (i == 0). If that
            // row is not a JSONArray, it is skipped and no headers are added.
            for (int i = 0; i < billBody.Count; i++)
            {
                JSONArray row = billBody[i] as JSONArray;
                if (row == null)
                {
                    continue;
                }

                JSONArray rowBody = new JSONArray();
                for (int j = 0; j < row.Count; j++)
                {
                    JSONObject rowFiled = new JSONObject();
                    JSONObject field = row[j] as JSONObject;
                    if (field == null)
                    {
                        continue;
                    }

                    // Default column width of 25, used when the field has no Config or the config
                    // lacks widthKey.
                    int width = 25;
                    DynamicObject config;
                    field.TryGetValue<DynamicObject>("Config", null, out config);
                    if (config != null && !string.IsNullOrWhiteSpace(widthKey)
                        && DynamicObjectUtils.Contains(config, widthKey))
                    {
                        // If the configured value does not parse, TryParse sets width to 0, so the
                        // check below drops the column. For example, "abc" gives 0, while "40"
                        // gives 40.
                        int.TryParse(config[widthKey].ToString(), out width);
                    }

                    // A width of zero or less hides the field entirely: no cell, header or summary
                    // is produced for it.
                    if (width <= 0)
                    {
                        continue;
                    }

                    string value;
                    field.TryGetValue<string>("Value", string.Empty, out value);
                    string colName;
                    field.TryGetValue<string>("Name", string.Empty, out colName);
                    string colKey;
                    field.TryGetValue<string>("Key", string.Empty, out colKey);
                    // Fields without a Name are skipped, because the name is both the cell's key
                    // and the column's key and caption.
                    if (string.IsNullOrWhiteSpace(colName))
                    {
                        continue;
                    }

                    JSONObject cellValue = new JSONObject();
                    // 填充单元格数据
                    cellValue.Put(colName, value);
                    rowBody.Add(cellValue);

                    // Rows after the first only add their cells, since headers and summaries were
                    // already built from row 0.
                    if (i != 0)
                    {
                        continue;
                    }

                    // 动态增加列
                    rowFiled.Put("colKey", colName);
                    rowFiled.Put("colCaption", colName);
                    rowFiled.Put("colAlign", "left");
                    rowFiled.Put("colWidth", width);
                    rowFiled.Put("colFieldType", "text");
                    rowFiled.Put("colThousands", false);
                    lineHead.Add(rowFiled);

                    if (!hasSummary)
                    {
                        continue;
                    }

                    // 填充汇总栏
                    int type = 0;
                    string summaryValue = string.Empty;
                    JSONObject summary;
                    // Summaries are looked up by the field's Key, while the header's colKey uses
                    // its Name. A column with no matching summary still gets an item with type 0
                    // and an empty value.
                    summaryDict.TryGetValue(colKey, out summary);
                    if (summary != null)
                    {
                        string typeStr;
                        summary.TryGetValue<string>("TypeStr", string.Empty, out typeStr);
                        // The type is 1 when TypeStr is non-blank and 0 otherwise; the text itself
                        // is not passed on.
                        type = string.IsNullOrWhiteSpace(typeStr) ? 0 : 1;
                        summary.TryGetValue<string>("Value", "0", out summaryValue);
                    }

                    JSONObject summaryItem = new JSONObject();
                    summaryItem.Put("colKey", colKey);
                    summaryItem.Put("summaryType", type);
                    summaryItem.Put("summaryValue", summaryValue);
                    summarys.Add(summaryItem);
                }

                // A row whose fields were all skipped is left out of "rows".
                if (rowBody.Count > 0)
                {
                    lineData.Add(rowBody);
                }
            }

            // 单据列
            list.Add(lineHead);
            // "cols" holds a single header array wrapped in an outer list.
            body.Put("cols", list);
            // 真实数据
            body.Put("rows", lineData);
            // 汇总行
            if (summarys.Count > 0)
            {
                // The "summarys" key is added only when at least one summary item was built.
                body.Put("summarys", summarys);
            }

            return body;
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // 监听关闭按键
            if (StringUtils.EqualsIgnoreCase(e.Key, "FClose"))
            {
                // Any other button key is ignored.
                this.View.Close();
            }
        }
        #endregion
    }
}
