/*
 * Wraps several client-side controls so that form plug-in code can set their properties and call
 * their methods through FormState. SwitchBar, StatusTracker and PropertyValueBar address the
 * control by ControlAppearance.Key, while RichEdit passes the ControlAppearance object itself.
 * Lists of items are turned into JSONArray values before they are sent: status items through each
 * item's ToJson, combo entries as value/caption pairs, and merge rows through KDObjectConverter.
 * RichEdit's merge-row methods are meant to work together: SetMergeData numbers the rows, and the
 * later update, delete and preview calls refer to rows by those numbers.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.ControlDataObject;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;



namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    
    /// <summary>
    /// StatusTracker below has the same members, writing to the same "data" and "index" property
    /// names.
    /// </summary>
    public class SwitchBar : Control
    {
        public void SetData(JSONObject data)
        {
            FormState.SetControlProperty(ControlAppearance.Key, "data", data);
        }

        /// <summary>
        /// Items are serialized in list order. An empty list sends an empty array, and a null list
        /// throws at the foreach.
        /// </summary>
        public void SetData(List<StatusTrackerItem> items)
        {
            var arr = new JSONArray();
            foreach (var item in items)
            {
                arr.Add(item.ToJson());
            }
            FormState.SetControlProperty(ControlAppearance.Key, "data", arr);
        }

        /// <summary>
        /// The index is sent as given, with no check against the number of items last sent as data.
        /// </summary>
        public void SetCurrItemIndex(int index)
        {
            FormState.SetControlProperty(ControlAppearance.Key, "index", index);
        }

    }

    public class PropertyValueBar : Control
    {

        /// <summary>
        /// Each EnumItem becomes a two-element array, so value 1 with caption "A" yields [1,"A"],
        /// and the store is an array of such pairs in list order.
        /// </summary>
        public void SetComboItems(List<EnumItem> items)
        {
            JSONArray arr = new JSONArray();
            foreach (var item in items)
            {
                arr.Add(CreateEnumItem(item.Value, item.Caption));
            }
            FormState.SetControlProperty(ControlAppearance.Key, "store", arr);
        }

        private JSONArray CreateEnumItem(object value, string displayValue)
        {
            // Order matters: the value must come first and the display text second.
            JSONArray array = new JSONArray();
            array.Add(value);
            array.Add(displayValue);
            return array;
        }

        public void SetIsMulti(bool isMulti)
        {
            FormState.SetControlProperty(ControlAppearance.Key, "isMulti", isMulti);
        }

        public void SetText(string text)
        {
            FormState.SetControlProperty(ControlAppearance.Key, "text", text);
        }

        public void SetTitleWidth(int width)
        {
            FormState.SetControlProperty(ControlAppearance.Key, "titlewidth", width);
        }

        public void SetSelectedItem(List<string> selecteditem)
        {
            // Unlike the store, the selection list is passed as the List itself and is not first
            // built into a JSONArray.
            FormState.SetControlProperty(ControlAppearance.Key, "selecteditem", selecteditem);
        }
    }

    public class StatusTracker : Control
    {
        public void SetData(JSONObject data)
        {
            FormState.SetControlProperty(ControlAppearance.Key, "data", data);
        }

        /// <summary>
        /// Does the same as SwitchBar.SetData: each item's ToJson is added in list order under
        /// "data".
        /// </summary>
        public void SetData(List<StatusTrackerItem> items)
        {
            var arr = new JSONArray();
            foreach (var item in items)
            {
                arr.Add(item.ToJson());
            }
            FormState.SetControlProperty(ControlAppearance.Key, "data", arr);
        }

        public void SetCurrItemIndex(int index)
        {
            FormState.SetControlProperty(ControlAppearance.Key, "index", index);
        }
    }

    /// <summary>
    /// Setters write control properties, while loading, printing, merge and export calls go through
    /// InvokeControlMethod with an object array of arguments.
    /// </summary>
    public class RichEdit : FieldEditor
    {
        /// <summary>
        /// 设置是否隐藏合并字段组
        /// </summary>
        public void SetMergeVisible(bool value)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "MergeVisible", value);
        }

        /// <summary>
        /// 自定义合并字段
        /// </summary>
        public void SetCustomizeMergeFieldsVisible(bool value)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "CustomizeMergeFieldsVisible", value);
        }

        public void SetMergeFieldValueColumnVisible(bool value)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "MergeFieldValueColumnVisible", value);
        }
        /// <summary>
        /// 设置加载的文档类型
        /// </summary>
        /// <param name="documenttype">文档类型</param>
        public void SetFormatType(string documenttype)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "FormatType", documenttype);
        }
        /// <summary>
        /// 加载文档
        /// </summary>
        public void LoadDocument(string url, string formattype, bool iserrordeal = false)
        {
            //加载文档
            var arg = new JSONObject();
            // The url, format and error-handling flag are packed into one JSONObject, which is
            // sent as the single method argument.
            arg["url"] = url;
            arg["format"] = formattype;
            arg["iserrordeal"]= iserrordeal;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "LoadDocument", new object[] { arg });
        }
        /// <summary>
        /// 打开文档并指定附件相对协作目录目录关系
        /// </summary>
        public void LoadDocumentByHtml(string url,string[] Attchments,bool iserrordeal=false)
        {
            //加载文档
            var arg = new JSONObject();
            arg["url"] = url;
            // The format is fixed to Html, unlike LoadDocument, which takes it from the caller.
            arg["format"] = LoadDocumentType.Html;
            // "attchs" is written only for a non-empty array. For example, ["a.png","b.png"]
            // becomes "a.png,b.png".
            if (Attchments != null && Attchments.Length > 0)
            {
                arg["attchs"] = string.Join(",", Attchments);
            }
            arg["iserrordeal"] = iserrordeal;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "LoadDocument", new object[] { arg });
        }
        /// <summary>
        /// 打开文档并指定附件相对协作目录目录关系并指定附件目录原地址用来做文件替换值定位
        /// </summary>
        public void LoadDocumentByHtml(string url, string[] Attchments,string AttchmentUrl, bool iserrordeal = false)
        {
            //加载文档
            var arg = new JSONObject();
            arg["url"] = url;
            arg["format"] = LoadDocumentType.Html;
            if (Attchments != null && Attchments.Length > 0)
            {
                arg["attchs"] = string.Join(",", Attchments);
            }
            // "attchsdic" is written on every call, even when AttchmentUrl is null. This is the
            // one difference from the overload above.
            arg["attchsdic"] = AttchmentUrl;
            arg["iserrordeal"] = iserrordeal;
            this.FormState.InvokeControlMethod(this.ControlAppearance, "LoadDocument", new object[] { arg });
        }
        /// <summary>
        /// options is forwarded unchanged as the only argument of PrintDocument.
        /// </summary>
        public void PrintDocment(int options)
        {
            //打印
            this.FormState.InvokeControlMethod(this.ControlAppearance, "PrintDocument", new object[] { options});
        }
        /// <summary>
        /// 设置只读
        /// </summary>
        public void SetReadOnly(bool value)
        {
            // The value is written to "Editable" exactly as passed.
            this.FormState.SetControlProperty(this.ControlAppearance, "Editable", value);
        }

        /// <summary>
        /// 设置工具栏是否可见
        /// </summary>
        public void SetBarVisible(bool value)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "BarVisible", value);
        }
        /// <summary>
        /// 传递合并字段数据
        /// </summary>
        public void SetMergeData(KDRichEditMergeRowCollection rowCollection)
        {
            // A null or empty collection returns without invoking SetData on the control.
            if (rowCollection == null || rowCollection.Count == 0)
            {
                return;
            }
            var rowIndex = 0;
            var mergeDataArray = new JSONArray();
            foreach (KDRichEditMergeRow row in rowCollection)
            {
                // This overwrites RowIndex on the caller's row objects. Rows are numbered 0 to n-1
                // in enumeration order, so three rows get 0, 1 and 2. These numbers are what
                // DeleteMergeRows and SetMergeViewDataByRow refer to.
                row.RowIndex = rowIndex;
                rowIndex++;
                mergeDataArray.Add(KDObjectConverter.SerializeObject(row));
            }
            if (mergeDataArray.Count > 0)
            {
                this.FormState.InvokeControlMethod(ControlAppearance, "SetData", new object[] { mergeDataArray });
            }
        }
        /// <summary>
        /// 更新合并数据
        /// </summary>
        public void UpdateMergeDataRows(KDRichEditMergeRowCollection updaterowsCollection)
        {
            // Rows are sent with their existing RowIndex and are not renumbered. An empty
            // collection sends nothing, and a null one throws at the foreach.
            var mergeDataArray = new JSONArray();
            foreach (KDRichEditMergeRow row in updaterowsCollection)
            {
                mergeDataArray.Add(KDObjectConverter.SerializeObject(row));
            }
            if (mergeDataArray.Count > 0)
            {
                this.FormState.InvokeControlMethod(ControlAppearance, "UpdateMergeRows", new object[] { mergeDataArray });
            }
        }

        /// <summary>
        /// 删除合并数据行
        /// </summary>
        public void DeleteMergeRows(int[] delRowIndexs)
        {
            // A null array throws here, and an empty one sends nothing.
            if (delRowIndexs.Length <= 0)
            {
                return;
            }
            // Indices are sent as one comma-separated string, so {2,5} becomes "2,5".
            var delRows = string.Join(",", delRowIndexs);
            this.FormState.InvokeControlMethod(ControlAppearance, "DeleteMergeRows", new object[] { delRows });
        }

        /// <summary>
        /// 修改右侧预览显示行
        /// </summary>
        public void SetMergeViewDataByRow(int rowindex)
        {
            // The row index is forwarded as given, with no check against the rows sent by
            // SetMergeData.
            this.FormState.InvokeControlMethod(ControlAppearance, "SetMergeViewDataByRow", new object[] { rowindex });
        }

        /// <summary>
        /// 导出协作区消息到其它网页格式控件
        /// </summary>
        public void DoumentMessageExporter(string format)
        {
            //导出到Web打开
            this.FormState.InvokeControlMethod(ControlAppearance, "DoumentMessageExporter", new object[] {format });
        }
        /// <summary>
        /// 显示导出格式
        /// </summary>
        public void DoumentExporterShowForm()
        {
            //显示格式对话框
            this.FormState.InvokeControlMethod(ControlAppearance, "DoumentExporterShowForm", new object[] {  });
        }
    }
}
