using System;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;

using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;

using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.Web;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [HotUpdate]
    [Description("工作流-业务审批消息列表插件")]
    public class WFMessageList : Kingdee.BOS.Mobile.PlugIn.AbstractMobileListPlugin
    {
        /// <summary>
        /// The list control key, which must match the key configured on the form.
        /// </summary>
        private const string C_ENTRY = "FLIST";//平台配置的列表控件标识
        protected const string TabMenuCtrlKey = "FTABMENUFIELD";
        private JSONObject _filter = new JSONObject(); //过滤条件
        private JSONObject _sort = new JSONObject(); //排序条件
        private JSONObject _columnValue = new JSONObject();
        protected bool _isChecked; // 当前界面是否全选状态
        protected bool _isMulSelected; //是否批量选择
        private IList<SqlParam> _keywordParams = new List<SqlParam>(); //关键字快速过滤参数

        /// <summary>
        /// 移动平台交互服务接口
        /// </summary>     
        protected MobileXTProvider MobileXtProviderHelpr
        {
            get
            {
                // With no view, the context is null. The provider is created on first access and
                // reused afterwards.
                Context ctx = this.View == null ? null : this.View.Context;
                return _mobileXtProviderHelpr ?? (_mobileXtProviderHelpr = new MobileXTProvider(ctx));
            }

        }
        private MobileXTProvider _mobileXtProviderHelpr;
        private JSONArray columnMenuOptions = new JSONArray();

        /// <summary>
        /// 【不要对外发布】
        /// 准备列表查询过滤参数。
        /// </summary>
        /// <param name="e">过滤参数</param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            //当前登录人的内部用户编码，根据内部用户编码，能唯一确定当前登录人
            long userId = Context.UserId;
            // Combines the column-menu filters but leaves out the keyword entry stored under
            // "FMobileQkFilterPanel". The result always starts with " 1=1 ", so the trailing "and
            // {1}" stays valid SQL when no filter is set.
            string str=this.GetFilterString("FMobileQkFilterPanel");
            e.AppendQueryFilter(string.Format(" FReceiverId ={0} AND FTYPE = '0' AND EXISTS (SELECT 1 FROM T_BAS_MOBILEFORMCONFIG WHERE FOBJECTTYPEID = FBILLTYPE AND FFORMID = 'BAS_MobileFormConfig' AND FISUSEMOBILE = '1') and {1}", userId, str));
            e.SortString = GetSortString();//排序条件
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The default is unread only. This must match option "0", which is preselected in the
            // status menu built by CreateColumnMenus; otherwise the menu and the list disagree on
            // first load.
            _filter["read_status"] = "FSTATUS=0";
            // Must match the preselected "dateDesc" sort option.
            _sort["field_sort"] = "FCREATETIME DESC";
            var columnMenus = CreateColumnMenus();
            this.View.GetControl(C_ENTRY).SetCustomPropertyValue("columnMenus", columnMenus);
            string msg = ResManager.LoadKDString("请输入关键词", "00215573030035299", SubSystemType.WF);
            this.View.GetControl(C_ENTRY).SetCustomPropertyValue("filterHintText", msg);
            LoadHtmlTemplate();
           
        }
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            CreateTabMenu(false);

        }

        private void LoadHtmlTemplate()
        {
            SetActivePageClassName("kd-mob-xwf-message-wrap");
            AddHtmlFragments("../mobile/template/wf/messageTpl.html");
        }

        private void SetActivePageClassName(string className)
        {
            var param = new JSONObject();
            param.Put("className", className);
            View.AddAction("setActivePageClassName", param);
        }

        private void SetControlCustomProperty(string key, string propertyName, object value)
        {
            var param = new JSONObject();
            param.Put("key", key);
            param.Put("rowIndex", 0);
            var prop = new JSONArray();
            var item = new JSONObject();
            item.Put("property", propertyName);
            item.Put("value", value);
            prop.Add(item);
            param.Put("param", prop);

            View.AddAction("setControlCustomProperty", param);
        }
        /// <summary>
        /// The fragment is loaded with a cache key made from the area cache key and this class's
        /// full name.
        /// </summary>
        private void AddHtmlFragments(string path, string kdid = "")
        {
            var cacheKey = Context.GetAreaCacheKey();
            var area = this.GetType().FullName;
            var html = CommonHelper.LoadHtmlFragments(path, Encoding.UTF8, cacheKey, area);
            var param = new JSONObject();
            param.Put("html", html);
            param.Put("kdid", kdid);
            View.AddAction("addHtmlFragments", param);
        }

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            // In batch mode a double-click does not open the message; it only updates the
            // select-all state and the bottom menu.
            if (_isMulSelected) 
            {
                bool nowIsAll = ListView.SelectedRowsInfo.Count > 0;
                _isChecked = ListView.SelectedRowsInfo.Count < ListView.CurrentPageRowsInfo.Count;
                View.GetControl<MobileListViewControl>("FList").setAllChecked(_isChecked);
                CreateTabMenu(nowIsAll);
                return;
            }

            // e.Row is 1-based, while CurrentPageRowsInfo is 0-based.
            var row = e.Row - 1;
            var rowData = this.ListView.CurrentPageRowsInfo[row];
            var dr = rowData.DataRow;
            var messageId = Convert.ToString(dr["FMESSAGEID"]);

            OpenWFPageForMsgId(messageId);
            // The message is marked read on the server after the approval page is opened.
            MessageServiceHelper.UpdateMessageStatus(this.Context, new string[] { messageId }, BoxType.Inbox, 1);
            MessageServiceHelper.DeleteMsgInBroadCastMsg(this.Context, messageId);
            List<MobileFormatCondition> formatConditions = new List<MobileFormatCondition>();
            // Only this row's unread tag is hidden. The list is not refreshed, so the other rows
            // and the scroll position stay as they are.
            var dataBgColotCondition = new MobileFormatCondition
            {
                Key = "FMessageStatus",
                Visible = false,
                Row = e.Row
            };
            formatConditions.Add(dataBgColotCondition);
            View.GetControl<MobileListViewControl>(C_ENTRY).setFormat(formatConditions);

        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            #region 批量选择 
            if (StringUtils.EqualsIgnoreCase(e.Key, "FSelectOrCancel"))
            {
                // The flag is toggled before SelectAllOrClear reads it.
                _isChecked = !_isChecked;
                SelectAllOrClear();
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBatch"))
            {
                // The first press enters batch mode with nothing checked. Later presses apply the
                // current _isChecked through SelectAllOrClear.
                if (!_isMulSelected )//如果没有批量勾选，那么需要弹出批量操作的底部菜单
                {
                    _isChecked = false;
                    CreateTabMenu(true);
                }
                else
                {
                    SelectAllOrClear();
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FCancel"))
            {
                CreateTabMenu(false);
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FRead"))
            {
                SetMessageRead();
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FReadAll"))
            {
                SetAllMessageRead();
            }
            #endregion
        }


        private void SetMessageRead()
        {
            var rowDataCollection = ListView.SelectedRowsInfo;
            // Only the rows selected on the client are marked. With none selected, an error is
            // shown and nothing is changed.
            if (rowDataCollection.Count > 0)
            {
                var checkedMessageIds = rowDataCollection.Select(x => x.PrimaryKeyValue).ToArray();
                MessageServiceHelper.UpdateMessageStatus(this.Context, checkedMessageIds, BoxType.Inbox, 1);
                View.Refresh();
            }
            else
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先选择需要处理的消息。", "00215573030048252", SubSystemType.WF));
            }
        }

        private void SetAllMessageRead()
        {
            // A confirmation is required because the update covers all unread messages.
            var msgTip = ResManager.LoadKDString("一键已读会将所有未读消息，更新为已读，是否继续？", "00215573030048253", SubSystemType.WF);

            View.ShowMessage(msgTip, MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
            {
                if (result == MessageBoxResult.Yes)
                {
                    var checkedMessageIds = ListView.CurrentPageRowsInfo.Select(x => x.PrimaryKeyValue).ToArray();//选中行的消息ID                                                                                                                                                    
                    // This updates every in-box mobile message of the user on the server, not just
                    // the rows on the current page.
                    MessageServiceHelper.UpdateAllMobileMessageStatus(this.Context, BoxType.Inbox, 1);
                    View.Refresh();
                }

            });
        }

        private void SelectAllOrClear()
        {
            View.GetControl<MobileListViewControl>("FList").setAllChecked(_isChecked);
            View.UpdateView("FList");
            if (_isChecked)
            {
                // Row keys of the current page only, joined with commas. A null value clears the
                // stored selection.
                View.OpenParameter.SetCustomParameter("_selectedRows", string.Join(",", ListView.CurrentPageRowsInfo
                .Select(row => row.RowKey).ToArray()));
                CreateTabMenu(_isChecked);
            }
            else
            {
                View.OpenParameter.SetCustomParameter("_selectedRows", null);
                CreateTabMenu(_isChecked);
            }

        }
        /// <summary>
        /// Passing true enters or stays in batch mode and rebuilds the bottom menu, so the
        /// select-all icon follows _isChecked. Passing false leaves batch mode, clears the menu and
        /// clears the selection.
        /// </summary>
        protected virtual void CreateTabMenu(bool isBatched)
        {

            if (isBatched)
            {
                // The checkbox column is switched on only when entering batch mode, not on every
                // rebuild.
                if (!_isMulSelected)//如果没有批量勾选，那么需要弹出批量操作的底部菜单
                {
                    View.GetControl<MobileListViewControl>(C_ENTRY).SetCustomPropertyValue("MobileListIsShowCheckBox", true);
                }
                _isMulSelected = true;
                var tabMenus = new List<BaseTabMenu>();
                var optionSelfSet = new BaseTabMenu();
                optionSelfSet.Id = "FSelectOrCancel";
                optionSelfSet.Key = "FSelectOrCancel";
                var imgUrl = _isChecked ? "../mobile/images/batch_check.png" : "../mobile/images/batch_uncheck.png";
                optionSelfSet.Icon = imgUrl;


                optionSelfSet.Caption = new LocaleValue(ResManager.LoadKDString("全选", "00215573030031990", SubSystemType.WF));
                optionSelfSet.Type = "click";
                tabMenus.Add(optionSelfSet);

                var optionCancel = new BaseTabMenu();
                optionCancel.Id = "FCancel";
                optionCancel.Key = "FCancel";
                optionCancel.Caption = new LocaleValue(ResManager.LoadKDString("取消", "002406000001926", SubSystemType.WF));
                optionCancel.Type = "click";
                tabMenus.Add(optionCancel);


                var optionRead = new BaseTabMenu();
                optionRead.Id = "FRead";
                optionRead.Key = "FRead";

                optionRead.Caption = new LocaleValue(ResManager.LoadKDString("已读", "00215573030035216", SubSystemType.WF));
                optionRead.Type = "click";

                tabMenus.Add(optionRead);


                var optionReadAll = new BaseTabMenu();
                optionReadAll.Id = "FReadAll";
                optionReadAll.Key = "FReadAll";
                View.GetControl<MobileListViewControl>(C_ENTRY).GetSelectedRows();
                optionReadAll.Caption = new LocaleValue(ResManager.LoadKDString("一键已读", "00215573030048254", SubSystemType.WF));
                optionReadAll.Type = "click";

                tabMenus.Add(optionReadAll);

                var serializeTabMenu = BaseMenuManager.ParseToString(tabMenus);
                this.View.GetControl("FList").SetCustomPropertyValue("bottomMenuValue", serializeTabMenu);
                // Pull-to-refresh is off while in batch mode and switched back on when leaving it.
                this.View.GetControl(C_ENTRY).SetCustomPropertyValue("isPullFresh", false);
            }
            else
            {
                View.GetControl<MobileListViewControl>(C_ENTRY).SetCustomPropertyValue("MobileListIsShowCheckBox", false);
                _isMulSelected = false;
                var serializeTabMenu = BaseMenuManager.ParseToString(new List<BaseTabMenu>());
                View.GetControl("FList").SetCustomPropertyValue("bottomMenuValue", serializeTabMenu);
                List<int> selectRows = new List<int>();

                // An empty array clears all selected rows.
                View.GetControl<MobileListViewControl>(C_ENTRY).SetSelectRows(selectRows.ToArray());
                this.View.GetControl(C_ENTRY).SetCustomPropertyValue("isPullFresh", true);

            }

        }

        public override void OnEntityRefresh(EntityRefreshEventArgs e)
        {
            FomatEntityRow(e.Start);
        }

        public override void OnEntityPageChange(PageChangeEventArgs e)
        {
            FomatEntityRow(e.Start);
        }

        private void FomatEntityRow(int start)
        {
            // Convert.ToInt32 throws if a sender id is not numeric.
            var users = ListView.CurrentPageRowsInfo.Select(dr => Convert.ToInt32(dr.DataRow["FSENDERID_ID"])).ToList();//消息发送者ID数组

            var imgJo = MobileXtProviderHelpr.GetPersonImgByUserIds(users);
            List<MobileFormatCondition> formatConditions = new List<MobileFormatCondition>();
            // j runs one ahead of i, so Row is 1-based. For i = start, Row is start + 1. This
            // matches ListRowDoubleClick, which subtracts 1 from e.Row.
            int j = start;
            View.GetControl("FHeadImg").SetCustomPropertyValue("cssStyle", "width:36px;height:36px;");
            View.GetControl("FReceiveTime").SetCustomPropertyValue("format", "yyyy-MM-dd");
            for (var i = start; i < this.ListView.CurrentPageRowsInfo.Count; i++)
            {
                j++;
                var rowInfo = this.ListView.CurrentPageRowsInfo[i];
                var dr = rowInfo.DataRow;
                var userId = Convert.ToString(dr["FSENDERID_ID"]);
                // Used when the provider returns no image for this sender.
                var userLogo = "wf_logox.png";
                if (imgJo != null && imgJo.Get(userId) != null)
                {
                    userLogo = imgJo.Get(userId).ToString();
                }
                var dataBgColotCondition = new MobileFormatCondition
                {
                    Key = "FHeadImg",
                    Value = userLogo,
                    Row = j
                };
                formatConditions.Add(dataBgColotCondition);
                // A non-string FSTATUS value fails this Equals and is treated as read.
                if (dr["FSTATUS"].Equals("0"))
                {
                    var subject = "[" + ResManager.LoadKDString("未读", "00215573030035215", SubSystemType.WF) + "]";
                    var dataBgColotCondition1 = new MobileFormatCondition
                    {
                        Key = "FMessageStatus",
                        Value = subject,
                        Visible = true,
                        ForeColor = "rgb(253, 163, 43)",
                        Row = j
                    };
                    formatConditions.Add(dataBgColotCondition1);

                }
                else
                {
                    var dataBgColotCondition1 = new MobileFormatCondition
                    {
                        Key = "FMessageStatus",
                        Visible = false,
                        Row = j
                    };
                    formatConditions.Add(dataBgColotCondition1);
                }

            }
            View.GetControl<MobileListViewControl>(C_ENTRY).setFormat(formatConditions);
        }

        public override void OnFormatRowConditions(ListFormatConditionArgs args)
        {
            base.OnFormatRowConditions(args);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // The MenuId is upper-cased because C_ENTRY is stored upper-case.
            if (e.MenuId.ToUpper() == C_ENTRY)
            {
                // Only keys of the form "Mob$ColumnMenu|id|value" are handled; any other key on
                // this menu is ignored.
                var subs = e.BarItemKey.Split('|');
                if (subs.Length == 3 && subs[0].Equals("Mob$ColumnMenu"))
                {
                    var id = subs[1];
                    var value = subs[2];

                    _columnValue[id] = value;

                    if (id == "field_sort")
                    {
                        var sort = "";
                        switch (value)
                        {
                            case "dateDesc":
                                sort = "FCREATETIME DESC";
                                break;
                            case "dateAsc":
                                sort = "FCREATETIME ASC";
                                break;
                            default:
                                sort = "FCREATETIME DESC";
                                break;
                        }
                        _sort[id] = sort;
                    }
                    else
                    {
                        string filterField = "";
                        switch (id)
                        {
                            case "bill_type":
                                filterField = "FOBJECTTYPEID";
                                break;
                            case "read_status":
                                filterField = "FSTATUS";
                                break;
                            case "msg_type":
                                filterField = "FWFMESSAGETYPE";
                                break;
                        }


                        // An empty value is the "all" option. Storing "" makes GetFilterString
                        // skip this entry, which removes the filter.
                        if (value == "")
                        {
                            _filter[id] = "";
                        }
                        else if (!string.IsNullOrWhiteSpace(value) && !string.IsNullOrWhiteSpace(filterField))
                        {
                            // Single quotes are doubled before the value goes into the SQL
                            // literal. Example: value a'b gives " FSTATUS='a''b'".
                            _filter[id] = string.Format(" {0}='{1}'", filterField, value.Replace("'", "''"));
                        }
                        
                        // Selecting a bill type does not change the counts, because they exclude
                        // the bill_type filter. Any other change, including the keyword, needs the
                        // counts rebuilt.
                        if (id != "bill_type")
                        {
                            UpdateColumnMenus(); //任何时候单据类型需要技术消息数量,其他条件改变需要更新单据类型的筛选条件
                        }

                        // The batch button is hidden while only read messages are shown and shown
                        // again for any other filter.
                        if (filterField == "FSTATUS" && value == "1")
                        {
                            View.GetControl("FROWBATCH").SetCustomPropertyValue("cssStyle", "display: none;");
                        }
                        else
                        {
                            View.GetControl("FROWBATCH").SetCustomPropertyValue("cssStyle", "display: block;");
                        }


                    }

                    View.RefreshByFilter();
                    return;
                }
            }
            else if (e.MenuId == "FMobileQkFilterPanel")
            {
                // The keyword is bound as a parameter rather than concatenated into SQL. Example:
                // "abc" is sent as "%abc%".
                string paramKey = "@KEYWORD";
                _filter["FMobileQkFilterPanel"] = string.Format(" FCONTENT LIKE {0}", paramKey);
                var p = new SqlParam(paramKey, KDDbType.String, string.Format("%{0}%", e.BarItemKey));
                // The list is cleared first so it always holds at most one @KEYWORD parameter.
                _keywordParams.Clear();
                _keywordParams.Add(p);
                UpdateColumnMenus();
            }
        }

        private string GetSortString()
        {
            var sortStr = "";
            foreach (var coll in _sort)
            {
                if (!coll.Value.Equals(""))
                {
                    if (sortStr != "") sortStr = ",";
                    sortStr += coll.Value;
                }
            }
            return sortStr;
        }
        /// <summary>
        /// Builds " 1=1 " followed by " and &lt;clause&gt;" for each non-empty filter. The entry
        /// whose key equals excludeFieldId is skipped; null or blank means nothing is skipped.
        /// </summary>
        private string GetFilterString(string excludeFieldId = null)
        {
            var filterStr = " 1=1 ";
            foreach (var coll in _filter)
            {
                if (coll.Value.Equals(""))
                {
                    continue;
                }
                // 包括字段ID或者该字段为空，则添加过滤条件
                if (string.IsNullOrWhiteSpace(excludeFieldId) || !coll.Key.Equals(excludeFieldId))
                {
                    filterStr += " and " + coll.Value;
                }
            }
            return filterStr;
        }

        private JSONArray CreateColumnMenus()
        {
            JSONArray columnMenusArr = new JSONArray();

            JSONArray optionsArr;

            var displayNameAll = ResManager.LoadKDString("全部", "002406030017356", SubSystemType.WF);//全部

            optionsArr = GetBillTypeList();
            columnMenusArr.Add(AddColumnMenu("bill_type", displayNameAll, displayNameAll, optionsArr));

            optionsArr = new JSONArray();
            var displayNameUnread = ResManager.LoadKDString("未读", "00215573030035215", SubSystemType.WF);
            var displayNameRead = ResManager.LoadKDString("已读", "00215573030035216", SubSystemType.WF);
            var fieldNameReadStatus = ResManager.LoadKDString("状态", "00215573030035302", SubSystemType.WF);

            optionsArr.Add(AddColumnMenuOptions("", displayNameAll, displayNameAll, false));
            optionsArr.Add(AddColumnMenuOptions("0", displayNameUnread, displayNameUnread, true)); // 默认显示未读
            optionsArr.Add(AddColumnMenuOptions("1", displayNameRead, displayNameRead, false));
            columnMenusArr.Add(AddColumnMenu("read_status", displayNameUnread, fieldNameReadStatus, optionsArr));


            optionsArr = new JSONArray();
            var displayNameMsgType = ResManager.LoadKDString("消息类型", "00215573030035858", SubSystemType.WF);
            var displayMsgTypeDefault = ResManager.LoadKDString("默认消息", "00215573030035859", SubSystemType.WF);
            var displayMsgTypeAppr = ResManager.LoadKDString("节点消息", "00215573030035860", SubSystemType.WF);
            var displayMsgTypeGGet = ResManager.LoadKDString("传阅消息", "00215573030035861", SubSystemType.WF);
            var displayMsgTypeUrge = ResManager.LoadKDString("催办消息", "00215573030035862", SubSystemType.WF);
            optionsArr.Add(AddColumnMenuOptions("", displayNameAll, displayNameAll, true)); // 默认显示全部
            optionsArr.Add(AddColumnMenuOptions("1", displayMsgTypeDefault, displayMsgTypeDefault, false));
            optionsArr.Add(AddColumnMenuOptions("2", displayMsgTypeAppr, displayMsgTypeAppr, false));
            optionsArr.Add(AddColumnMenuOptions("3", displayMsgTypeGGet, displayMsgTypeGGet, false));
            optionsArr.Add(AddColumnMenuOptions("4", displayMsgTypeUrge, displayMsgTypeUrge, false));
            columnMenusArr.Add(AddColumnMenu("msg_type", displayNameMsgType, displayNameMsgType, optionsArr));

            optionsArr = new JSONArray();
            // 排序菜单
            var displayNameTimeDesc = ResManager.LoadKDString("日期降序", "002406030033299", SubSystemType.WF);
            var displayNameTimeAsc = ResManager.LoadKDString("日期升序", "002406030033300", SubSystemType.WF);
            var fieldNameTime = ResManager.LoadKDString("排序", "00215573030035303", SubSystemType.WF);
            optionsArr.Add(AddColumnMenuOptions("dateDesc", displayNameTimeDesc, displayNameTimeDesc, true));
            optionsArr.Add(AddColumnMenuOptions("dateAsc", displayNameTimeAsc, displayNameTimeAsc, false));
            columnMenusArr.Add(AddColumnMenu("field_sort", displayNameTimeDesc, fieldNameTime, optionsArr));

            return columnMenusArr;
        }

        private void UpdateColumnMenus()
        {
            JSONArray columnMenusArr = new JSONArray();
            string readStatus = "";
            JSONArray optionsArr;

            var displayNameAll = ResManager.LoadKDString("全部", "002406030017356", SubSystemType.WF);//全部

            // Holds the currently selected bill type id, or "" when none has been chosen.
            if(_columnValue.ContainsKey("bill_type"))
            {
                readStatus = Convert.ToString(_columnValue["bill_type"]);
            }

            optionsArr = GetBillTypeList(readStatus);
            // Null name and field name are omitted by AddColumnMenu, so this update sends only the
            // bill type options.
            columnMenusArr.Add(AddColumnMenu("bill_type", null, null, optionsArr));
            this.View.GetControl(C_ENTRY).SetCustomPropertyValue("columnMenusProp", columnMenusArr);
        }

        private JSONObject AddColumnMenuOptions(string id, string name, string value, bool selected)
        {
            JSONObject obj = new JSONObject();
            obj.Put("id", id);
            obj.Put("name", name);
            obj.Put("value", value);
            obj.Put("selected", selected);
            return obj;
        }

        /// <summary>
        /// Null names and an empty options array are left out of the object, so callers can send a
        /// partial menu.
        /// </summary>
        private JSONObject AddColumnMenu(string id, string displayName, string fieldName, JSONArray options)
        {
            JSONObject obj = new JSONObject();
            obj.Put("id", id);

            if (displayName != null)
            {
                obj.Put("name", displayName);
            }

            if (fieldName != null)
            {
                obj.Put("fieldname", fieldName);
            }

            if (options.Count > 0)
            {
                obj.Put("options", options);
            }

            return obj;
        }

        private JSONArray GetBillTypeList(string selecetId = "")
        {
            List<string> filterStr = new List<string>();
            // The bill_type entry is left out so that each type's count reflects only the other
            // filters (status, message type, keyword). Otherwise every type except the selected
            // one would count zero.
            var _billTypeFilter = GetFilterString("bill_type");
            filterStr.Add(" and ");
            filterStr.Add(_billTypeFilter);
            string str= this.ListView.OpenParameter.FilterParameter.QuickFilterString;
            if (!string.IsNullOrWhiteSpace(str))
            {
                filterStr.Add(" and ");
                filterStr.Add(str);
            }
            foreach (JSONObject opt in columnMenuOptions)
            {
                var id = opt["id"].ToString();
                var value = opt["value"].ToString();
                // Before the counts are queried again, every existing bill type option is reset to
                // "Name（0）" (full-width parentheses). A type that no longer matches the other
                // filters then shows zero instead of its old count. The "all" option (empty id)
                // keeps its plain caption.
                var name = string.IsNullOrWhiteSpace(id) ? value : string.Format("{0}（{1}）", value, "0");
                opt["name"] = name;
                opt["selected"] = id.Equals(selecetId);
            }
            JSONObject obj = new JSONObject();
            JSONArray docTypeArray1 = MobileServiceHelper.GetObjectTypeByUser(base.Context, base.Context.UserId, "MOB_WFMessage", filterStr, _keywordParams);
            // The "all" option is added only once, because columnMenuOptions lives for the whole
            // form and is reused on every call.
            if (columnMenuOptions.FirstOrDefault(c => ((JSONObject)c)["id"].Equals("")) == null)
            {
                var all = ResManager.LoadKDString("全部", "002406030017356", SubSystemType.WF);
                obj = AddColumnMenuOptions("", all, all, string.IsNullOrWhiteSpace(selecetId));
                columnMenuOptions.Add(obj);
            }
            if (docTypeArray1 != null && docTypeArray1.Count > 0)
            {
                foreach (JSONObject item in docTypeArray1)
                {
                    if (item != null && item.ContainsKey("DocTypeID") && item["DocTypeID"] != null)
                    {
                        var name = item["DocTypeName"].ToString();
                        var id = item["DocTypeID"].ToString();
                        var value = string.Format("{0}（{1}）", name, item["DocCount"].ToString());
                        // A known type is updated in place, so the options keep their first-seen
                        // order. A new type is appended. Example: a type with DocCount 3 gets name
                        // "Name（3）" and value "Name".
                        var columnOption = columnMenuOptions.FirstOrDefault(c => ((JSONObject)c)["id"].Equals(id)) as JSONObject;
                        if (columnOption == null)
                        {
                            obj = AddColumnMenuOptions(id, value, name, id.Equals(selecetId));
                            columnMenuOptions.Add(obj);
                        }
                        else
                        {
                            columnOption["name"] = value;
                            columnOption["value"] = name;
                            columnOption["selected"] = id.Equals(selecetId);
                        }

                    }
                }
            }
            return columnMenuOptions;
        }


        /// <summary>
        /// 根据消息ID打开工作流审批详情
        /// </summary>
        /// <param name="msgId">消息ID</param>
        private void OpenWFPageForMsgId(string msgId)
        {
            var provider = new MobileWFProvider(this.View.Context, this.View);
            provider.OpenApprovalDetailByMessageId(msgId, null, null);
        }
    }
}
