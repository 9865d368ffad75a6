/*
 * Shows the feedback thread of one workflow process instance and lets its stakeholders post to it.
 * OnLoad reads procInstId from the open parameters, loads the existing discussions into
 * _WFDiscussList and calls SetDiscussUnReadDate. AfterBindData checks whether the instance is in
 * the history table, renders the cached list as buttons in FPanelList and fills the receiver
 * field, which also sets the stakeholder flag that the send button checks. Sending saves a
 * WfDiscuss and prepends it to the cache and the panel. Refreshing reloads the list and renders
 * only entries the cache lacks. Receivers come either from all instance receivers or from a modal
 * WF_NoticeReceiver form.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Msg;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [HotUpdate]
    [Description("反馈列表插件")]
    public class WfDiscussListPlugIn : AbstractDynamicFormPlugIn
	{
		private const string KEY_FPanelList = "FPanelList";

		private string _procInstId;

		/// <summary>
		/// Cached discussions; the refresh button renders only entries from a reload that are not
		/// in this list, then replaces it.
		/// </summary>
		private List<WfDiscuss> _WFDiscussList;

		private string _creatorName;

		private string _creatorHeadImg;

		/// <summary>
		/// Passed to the receiver form; true until a receiver set is chosen there or notification
		/// preselects receivers.
		/// </summary>
		private bool _selectAll;

		/// <summary>
		/// Selected receiver keys in the "receiverId,dealStatus" form built by GetAllReceiverIds;
		/// the send button parses the id before the first comma.
		/// </summary>
		private List<string> _selectUserIds;

		/// <summary>
		/// Set only by GetAllReceiverIds when the current user appears among the instance
		/// receivers; it stays false if AfterBindData has not run.
		/// </summary>
		private bool _bStakeholder;

		/// <summary>
		/// Must be set before SetAllReceiver runs, because GetAllReceiverIds uses it to pick
		/// historical or live receivers.
		/// </summary>
		private bool _isHistory;

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this._procInstId = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("procInstId"));
            this._WFDiscussList = ProcManageServiceHelper.GetWfDiscussList(this.Context, this._procInstId);
            ProcManageServiceHelper.SetDiscussUnReadDate(this.Context, this._procInstId);
            this._selectAll = true;
        }
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //判断是否为历史的流程实例
            if (this.IsHistory(_procInstId))
            {
                //已完成、已终止实例不能回复
                this._isHistory = true;
                //右侧内容不可编辑
                View.GetControl("FContent").Enabled = false;
                //回复按钮
                View.GetControl("FBtnEnter").Enabled = false;
                //刷新按钮
                View.GetControl("FBtnRefresh").Enabled = false;
                //发送通知
                this.Model.SetValue("FIsNotify", false);
                // Notification is switched off and locked, so SetAllReceiver below takes its
                // branch that clears and disables the receiver field.
                View.GetControl("FIsNotify").Enabled = false;
                View.UpdateView("FIsNotify");
                //关闭新增界面
                View.GetControl("FPanelContent").Visible = false;
            }
            this.LoadWfDiscussList(this._WFDiscussList);
            JSONObject json = new JSONObject();
            json["orient"] = 1;
            json["halign"] = 0;
            json["stackstretch"] = true;
            // Turns FPanelList into a stack panel using the settings in json; LoadWfDiscussList
            // adds one button per discussion to it.
            View.GetControl(KEY_FPanelList).InvokeControlMethod("ChangeToStackPanel", new object[] { json });
            this.SetAllReceiver();
        }
        /// <summary>
        /// F7选择之前事件
        /// </summary>
        /// <param name="e">参数</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FReceiver"))
            {
                DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter
                {
                    ParentPageId = this.View.PageId,
                    FormId = "WF_NoticeReceiver"
                };
                dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
                dynamicFormShowParameter.CustomParams.Add("ProcInstId", this._procInstId);
                // The current choice is handed to the receiver form so it can reopen with the same
                // state.
                dynamicFormShowParameter.CustomParams.Add("SelectAll", this._selectAll.ToString());
                dynamicFormShowParameter.CustomComplexParams["SelectedUserId"] = this._selectUserIds;
                // Runs when the modal form closes; if the result has no SelectedUsers dictionary
                // of strings, the previous choice is kept.
                this.View.ShowForm(dynamicFormShowParameter, delegate (FormResult ret)
                {
                    Dictionary<string, object> dictionary = ret.ReturnData as Dictionary<string, object>;
                    if (dictionary != null && dictionary.ContainsKey("SelectedUsers"))
                    {
                        Dictionary<string, string> selectedUsers = dictionary["SelectedUsers"] as Dictionary<string, string>;
                        if (selectedUsers == null)
                        {
                            return;
                        }
                        this._selectAll = false;
                        this._selectUserIds = selectedUsers.Keys.ToList<string>();
                        // Ids are kept in _selectUserIds while the field shows each distinct name
                        // once, so a receiver listed under two deal statuses is not repeated.
                        this.Model.SetValue("FReceiver", string.Join(",", selectedUsers.Values.Distinct(StringComparer.OrdinalIgnoreCase)));
                        this.View.UpdateView("FReceiver");
                    }
                });
            }
        }
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e">事件参数，包含Key和点击来源标识</param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnEnter") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(_procInstId))
            {
                // Stakeholder status comes from GetAllReceiverIds during AfterBindData, so only
                // users among the instance receivers can post.
                if (!_bStakeholder)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("非流程干系人，禁止发送消息", "00215573000028492", SubSystemType.WF, new object[0]), MessageBoxType.Notice);
                    return;
                }
                string text = ObjectUtils.Object2String(this.Model.GetValue("FContent"));
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请输入反馈内容！", "00215573030032784", SubSystemType.WF, new object[0]), "", MessageBoxType.Notice);
                    return;
                }
                // Stays empty when notification is off, so the saved discussion then has no
                // receivers.
                List<long> list = new List<long>();
                if (ObjectUtils.Object2Bool(this.Model.GetValue("FIsNotify"), false))
                {
                    if (ListUtils.IsEmpty<string>(this._selectUserIds))
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择接收人！", "00215573030040497", SubSystemType.WF, new object[0]), "", MessageBoxType.Notice);
                        return;
                    }
                    // Keeps the part before the first comma as the user id and drops duplicates;
                    // "1001,0" and "1001,1" both yield 1001 once.
                    list = (from m in this._selectUserIds
                            select long.Parse(m.Substring(0, m.IndexOf(",")))).Distinct<long>().ToList<long>();
                }
                WfDiscuss wfDiscuss = new WfDiscuss(new DynamicObject(WfDiscuss.WfDiscussItemType))
                {
                    ProcInstId = this._procInstId,
                    Content = text,
                    CreatorId = this.Context.UserId,
                    CreateDate = TimeServiceHelper.GetSystemDateTime(this.Context),
                    ReceiverIds = list
                };
                // Uses the name and head image cached from the previous post, which are null on
                // the first post in this form.
                wfDiscuss.CreatorHeadImg = this._creatorHeadImg;
                wfDiscuss.CreatorName = this._creatorName;
                OperateResult operateResult = ProcManageServiceHelper.SaveWfDiscuss(this.Context, wfDiscuss);
                if (!operateResult.SuccessStatus)
                {
                    this.View.ShowErrMessage(operateResult.Message, "", MessageBoxType.Notice);
                    return;
                }
                // Whatever values the saved object now holds are cached for the next post and its
                // button.
                this._creatorHeadImg = wfDiscuss.CreatorHeadImg;
                this._creatorName = wfDiscuss.CreatorName;
                // The new entry goes to the front of the cache and is rendered alone, so the
                // refresh diff will not render it again.
                this._WFDiscussList.Insert(0, wfDiscuss);
                this.LoadWfDiscussList(new List<WfDiscuss>
				{
					wfDiscuss
				});
                this.Model.SetValue("FContent", string.Empty);
                ProcManageServiceHelper.SetDiscussUnReadDate(this.Context, this._procInstId);
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnRefresh"))
            {
                List<WfDiscuss> wfDiscussList = ProcManageServiceHelper.GetWfDiscussList(this.Context, this._procInstId);
                // Only entries not found in the cache by Except are rendered, then the cache
                // becomes the full reloaded list.
                this.LoadWfDiscussList(wfDiscussList.Except(this._WFDiscussList).ToList<WfDiscuss>());
                ProcManageServiceHelper.SetDiscussUnReadDate(this.Context, this._procInstId);
                this._WFDiscussList = wfDiscussList;
            }
        }

        private void LoadWfDiscussList(List<WfDiscuss> lst)
		{
			// Nothing is rendered for a null or empty list.
			if (ListUtils.IsEmpty<WfDiscuss>(lst))
			{
				return;
			}
			JSONArray jSONArray = new JSONArray();
			// Button width comes from the form width in the user's locale, or -1 when unset;
			// widths above 100 shrink by 35 (600 becomes 565), others are used as is.
			int num = ObjectUtils.Object2Int(this.View.LayoutInfo.GetFormAppearance().Width[this.Context.UserLocale.LCID], -1);
			if (num > 100)
			{
				num -= 35;
			}
			foreach (WfDiscuss current in lst)
			{
				ButtonAppearance buttonAppearance = new ButtonAppearance();
				// One button per discussion, keyed by its id.
				buttonAppearance.Key = "btnTemp_" + current.WfDiscussId.ToString();
				buttonAppearance.Caption = new LocaleValue("");
				JSONObject jSONObject = buttonAppearance.CreateControl();
				jSONObject["height"] = -1;
				jSONObject["width"] = num;
				jSONObject["padding"] = "0,0,25,0";
				JSONObject discussItem = new JSONObject();
				// Falls back to a default image when the creator has no head image.
				discussItem["icon"] = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(current.CreatorHeadImg) ? "images/nlp/sec_user.png" : current.CreatorHeadImg);
				discussItem["initialkeyvalue"] = current.CreatorName;
				discussItem["keyvalue"] = current.CreateDate.ToString("yyyy-MM-dd HH:mm:ss");
				discussItem["otherdata"] = current.Content;
				discussItem["stylekey"] = "FlowButtonStyle";
				jSONObject["buttonitemmodeldata"] = discussItem;
				jSONArray.Add(jSONObject);
			}
			this.View.GetControl(KEY_FPanelList).InvokeControlMethod("AddControls", new object[]
			{
				jSONArray,
				0
			});
		}
		private bool IsHistory(string procInstId)
		{
			string sqlCmd = "SELECT 1 FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID";
			// The query returns 1 when the instance has a row in T_WF_PROCINSTHIS and the default
			// 0 otherwise, so a value of 1 marks a historical instance.
			return DBServiceHelper.ExecuteScalar<long>(base.Context, sqlCmd, 0L, new SqlParam[]
			{
				new SqlParam("FPROCINSTID", KDDbType.AnsiString, procInstId)
			}) == 1L;
		}
		/// <summary>
		/// Always fetches receivers first, which also sets _bStakeholder, even when notification is
		/// off and the list is not used.
		/// </summary>
		private void SetAllReceiver()
		{
			Dictionary<string, string> allReceiverIds = this.GetAllReceiverIds();
			if (!ObjectUtils.Object2Bool(this.Model.GetValue("FIsNotify"), false))
			{
				this._selectUserIds = null;
				this._selectAll = true;
				this.Model.SetValue("FReceiver", "");
				this.View.GetControl("FReceiver").Enabled = false;
				this.View.UpdateView("FReceiver");
				return;
			}
			this.View.GetControl("FReceiver").Enabled = true;
			this._selectAll = false;
			// With notification on, every receiver except the current user is preselected; with no
			// receivers, only the field is enabled and its value is left as is.
			if (!ListUtils.IsEmpty<KeyValuePair<string, string>>(allReceiverIds))
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				long userId = base.Context.UserId;
				foreach (KeyValuePair<string, string> current in allReceiverIds)
				{
					// The user id is the first comma-separated part of the key; for current user
					// 1001, keys "1001,0" and "1001,1" are both skipped.
					if (userId != ObjectUtils.Object2Int64(current.Key.Split(new char[]
					{
						','
					})[0], 0L))
					{
						dictionary[current.Key] = current.Value;
					}
				}
				this._selectUserIds = dictionary.Keys.ToList<string>();
				this.Model.SetValue("FReceiver", string.Join(",", dictionary.Values.Distinct(StringComparer.OrdinalIgnoreCase)));
			}
			this.View.UpdateView("FReceiver");
		}
		private Dictionary<string, string> GetAllReceiverIds()
		{
			DynamicObject[] array;
			if (this._isHistory)
			{
				array = BOSWorkflowServiceHelper.GetAllReceiversHis(base.Context, this._procInstId);
			}
			else
			{
				array = BOSWorkflowServiceHelper.GetAllReceivers(base.Context, this._procInstId);
			}
			// Key pairs receiver id with deal status, so one receiver with two statuses gives two
			// entries with the same name, and repeated pairs overwrite each other.
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (DynamicObject dynamicObject in array)
			{
				// User ids are compared as strings, which also marks the current user as a
				// stakeholder.
				if (StringUtils.EqualsIgnoreCase(this.View.Context.UserId.ToString(), ObjectUtils.Object2String(dynamicObject["FRECEIVERID"])))
				{
					this._bStakeholder = true;
				}
				string key = ObjectUtils.Object2String(dynamicObject["FRECEIVERID"]) + "," + ObjectUtils.Object2String(dynamicObject["FDealStatus"]);
				dictionary[key] = ObjectUtils.Object2String(dynamicObject["FNAME"]);
			}
			return dictionary;
		}
	}
}
