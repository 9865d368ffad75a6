/*
 * Shows one entity table of a workflow bill on mobile, picked from data the parent form keeps in
 * its session. BeforeBindData reads the entity key and the entity dictionary from the parent
 * session, caches the table's rows and file column index, and binds the table to the
 * FBillEntityDetail control with paging. AfterBindData then builds a popup listing entities whose
 * count is at least 1, and loads the HTML template with the title and localized labels. Choosing
 * another entity writes its key back to the session and returns "showDetail" to the parent. A
 * click on a file-column cell sends that cell's file data to the client, and a later
 * "attachmentClick" request is passed to the provider together with the same AttachmentDict.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流单据分录明细插件
    /// </summary>
    [Description("工作流单据分录明细插件7.2")]
    public class XWFBillEntityDetailEdit : AbstractMobilePlugin
    {
        protected MobileWFProvider WfProvider
        {
            // The provider is built on first use and then reused, so every call in this form
            // shares one instance.
            get { return _wfProvider ?? (_wfProvider = new MobileWFProvider(this.Context, View)); }
        }
        /// <summary>
        /// 当前单据分录数据
        /// </summary>
        private JSONObject _billEntity = null;
        /// <summary>
        /// 行数据json
        /// </summary>
        private JSONArray _rows = null;
        /// <summary>
        /// 工作流提供者
        /// </summary>
        private MobileWFProvider _wfProvider = null;
        /// <summary>
        /// 文件列序号值缓存（可能为null）
        /// </summary>
        private int? _fileCellIdx = null;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Both calls run after BeforeBindData, so LoadHtml can read the _billEntity loaded
            // there.
            CreatePopWithXT();
            LoadHtml();
        }

        private void LoadHtml()
        {
            // With no entity or no title, neither the template nor the title and labels are sent
            // to the client.
            if (_billEntity == null || !_billEntity.ContainsKey("title") || _billEntity["title"] == null)
            {
                return;
            }
            this.View.AddHtmlFragments("../mobile/template/wf/billDetailTpl.html", "");

            var titleData = new JSONObject();
            titleData.Put("title", _billEntity["title"]);
            this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.setFormTitle", titleData);

            var langData = new JSONObject();
            langData.Add("image", ResManager.LoadKDString("图片", "002406030031799", SubSystemType.WF));
            langData.Add("attachment", ResManager.LoadKDString("附件", "002406030031800", SubSystemType.WF)); 
            this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.setLanguage", langData);
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            LoadBillEntityData();
            this.View.SetControlCustomProperty("FBILLENTITYDETAIL", "className", "kd-mob-billentitydetail-wrap");

            JSONObject control = new JSONObject();
            JSONObject paging = new JSONObject();
            control["kdid"] = "FBILLENTITYDETAIL";
            control["paging"] = paging;
            // With 1000 rows per page, most tables show on a single page.
            paging["size"] = 1000;
            paging["enable"] = true;
            this.View.AddAction("setTablePaging", control);
        }

        private void LoadBillEntityData()
        {
            // A missing key becomes an empty string, and the whitespace check below then stops
            // loading.
            var entityKey = ParentFormView.Session["WFBillEntityKey"] == null ? string.Empty : ParentFormView.Session["WFBillEntityKey"].ToString();
            var AttachmentDataList = ParentFormView.Session["WFBillEntityDatas"] as Dictionary<string, JSONObject>;
            if (string.IsNullOrWhiteSpace(entityKey))
            {
                return;
            }

            // The entity must be both present and keyed by the current key, or nothing is bound
            // and _billEntity stays null.
            if (AttachmentDataList == null || AttachmentDataList.Count < 1 || !AttachmentDataList.ContainsKey(entityKey))
            {
                return;
            }

            _billEntity = AttachmentDataList[entityKey];
            if (_billEntity == null)
            {
                return;
            }
            // When the entity has no "table", the control below is still given null, and _rows and
            // _fileCellIdx stay null.
            JSONObject table; _billEntity.TryGetValue("table", null, out table);
            if (table != null)
            {
                table.TryGetValue("fileCellIdx", default(int?), out _fileCellIdx);
                table.TryGetValue("rows", null, out _rows);
                // "multiLine" is written into the same object that is then set as the control
                // value, so the control receives it.
                table.Put("multiLine", true);
            }
            //将统一的json值对象设置给控件
            this.View.Model.SetValue("FBillEntityDetail", table);
            View.UpdateView("FBillEntityDetail");
        }

        private void CreatePopWithXT()
        {
            var AttachmentDataList = ParentFormView.Session["WFBillEntityDatas"] as Dictionary<string, JSONObject>;
            if (AttachmentDataList == null)
            {
                return;
            }
            JSONObject button_json = new JSONObject();
            button_json.Put("popTitle", ResManager.LoadKDString("更换", "002406030031819", SubSystemType.WF)); //更换
            button_json.Put("popTitleCallBackId", "callBack");
            JSONArray items = new JSONArray();

            foreach (var key in AttachmentDataList.Keys)
            {
                var attachment = AttachmentDataList[key];
                // Entries missing any of "title", "key" or "count" are skipped. A count that can't
                // be read, or one below 1, is skipped as well.
                if (attachment.ContainsKey("title") && attachment.ContainsKey("key") && attachment.ContainsKey("count"))
                {
                    int count = 0;
                    if (!attachment.TryGetValue("count", 0, out count) || count < 1)
                    {
                        continue;
                    }
                    JSONObject button = new JSONObject();
                    button.Put("text", attachment["title"]);
                    button.Put("callBackId", attachment["key"]);
                    items.Add(button);
                }
            }
            // If no entry qualifies, the popup action is never sent.
            if (items.Count < 1)
            {
                return;
            }
            button_json.Put("items", items);
            this.View.AddAction("CreatePopWithXT", button_json);
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FClose"))
            {
                (this.View as IDynamicFormView).Close();
                return;
            }
            // Apart from FClose, only a button key that is also a key of the session dictionary
            // does anything.
            var AttachmentDataList = ParentFormView.Session["WFBillEntityDatas"] as Dictionary<string, JSONObject>;
            if (AttachmentDataList == null || !AttachmentDataList.ContainsKey(e.Key))
            {
                return;
            }
            // The session is updated before returning, so the parent can read the chosen key when
            // it handles "showDetail".
            ParentFormView.Session["WFBillEntityKey"] = e.Key;
            this.View.ReturnToParentWindow("showDetail");
            this.View.Close();
        }

        public override void TableFieldRowClick(TableFieldRowClickEventArgs e)
        {
            base.TableFieldRowClick(e);
            // Only clicks inside the row range and on the file column go on. For example, with
            // _fileCellIdx 3, a click on column 2 returns here.
            if (_rows == null || _rows.Count <= e.Row
                || !_fileCellIdx.HasValue || _fileCellIdx.Value != e.Column)
            {
                return;
            }
            var cols = _rows[e.Row] as JSONArray;
            if (cols == null || cols.Count < 1 || cols[_fileCellIdx.Value] == null)
            {
                return;
            }
            var file = cols[_fileCellIdx.Value] as JSONObject;
            if (file == null)
            {
                return;
            }
            var showFileObj = new JSONObject();
            string title = string.Empty;
            // Missing "title" or "entryId" values fall back to empty strings, and a missing
            // "fileList" is sent as null.
            file.TryGetValue("title", string.Empty, out title);
            showFileObj["title"] = title;
            string entryId = string.Empty;
            file.TryGetValue("entryId", string.Empty, out entryId);
            showFileObj["entryId"] = entryId;
            List<JSONObject> fileList = null;
            file.TryGetValue("fileList", null, out fileList);
            showFileObj["files"] = fileList;
            JSONArray attachments = null;
            file.TryGetValue("attachments", null, out attachments);
            // The same AttachmentDict is later passed to ExecAttachmentClick, so both calls work
            // on one shared dictionary.
            this.WfProvider.SetEntityRowAttachment(showFileObj, attachments, this.AttachmentDict);
            this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.showTblCellFile", showFileObj);
        }

        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);
            switch (e.Key)
            {
                // Every other request key is ignored here once the base handler has run.
                case "attachmentClick":
                    ExecAttachmentClick(e);
                    break;
            }
        }

        /// <summary>
        /// The dictionary lives as long as the form and is shared between row clicks and attachment
        /// clicks.
        /// </summary>
        protected readonly Dictionary<string, JSONObject> AttachmentDict = new Dictionary<string, JSONObject>();
        /// <summary>
        /// 执行附件点击事件
        /// </summary>
        protected void ExecAttachmentClick(MobileClientRequestEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }
            // The client's request value is used as the attachment id in string form.
            var attachmentId = e.Value.ToString();
            this.WfProvider.ExecAttachmentClick(this.View, attachmentId, false, this.AttachmentDict, null);
        }
    }
}
