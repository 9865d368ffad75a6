/*
 * Runs the feedback list control of one workflow process instance. It loads existing feedback
 * lines and their attachments, and lets process stakeholders post comments and upload, delete,
 * download or preview attachments. Each change is pushed to the client through named control
 * methods. OnInitialize reads the instance id and creates the attachment helper with a fresh batch
 * session id. AfterBindData then detects history instances, loads the lines, sets default
 * receivers and settles stakeholder status before CustomEvents handles client events. Uploaded
 * attachment ids and temp file paths wait in fields until the next SaveDiscussData links or
 * deletes them.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Msg;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.FileServer.ProxyService;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 反馈列表插件（新控件）
    /// </summary>
    [Description("反馈列表插件（新控件）"), HotUpdate]
    public class WfDiscussListPlugInNew : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Key of the feedback control: CustomEvents ignores events of any other key, and every
        /// control method call below targets it.
        /// </summary>
        private const string KEY_FDiscussList = "FDiscussList";
        /// <summary>
        /// Multiplier applied to the stored attachment size in BuildAttachJSON, so a stored 2.5 is
        /// sent as 2560.
        /// </summary>
        private const double C_Unit = 1024.0;

        private string _procInstId;
        /// <summary>
        /// Lines already shown; the refresh event sends only lines missing from it, and
        /// SaveDiscussData inserts each new line at index 0.
        /// </summary>
        private List<WfDiscuss> _discussList;
        /// <summary>
        /// Set in SetUerProfilePicture and copied onto every feedback saved afterwards, together
        /// with _creatorHeadImg.
        /// </summary>
        private string _creatorName;
        private string _creatorHeadImg;
        /// <summary>
        /// Starts true, is forced false for history instances or when no default receiver remains,
        /// and is overwritten by every submitted payload.
        /// </summary>
        private bool _isNotify = true;
        /// <summary>
        /// Entries are "receiverId,dealStatus" keys; SaveDiscussData takes the text before the
        /// first comma as the receiver id.
        /// </summary>
        private List<string> _selectUserIds;
        /// <summary>
        /// Sent to the receiver picker as SelectAll; cleared once receivers have been set by
        /// default or chosen.
        /// </summary>
        private bool _selectAllUser = true;
        /// <summary>
        /// Gate for submit and all attachment events; set true in GetDiscussReceiverIds and in
        /// AfterBindData, never reset to false.
        /// </summary>
        private bool _bStakeholder = false;
        private string _selectUserNames;
        private DiscussAttachmentHelper _attachHelper;
        /// <summary>
        /// New GUID on each initialize; attachments whose FSESSIONBATCHID equals it are marked
        /// deletable, so only files of the current form session can be deleted from the control.
        /// </summary>
        private string _attachBatchSessionId;
        /// <summary>
        /// Ids of attachments uploaded since the last save; linked to the next saved feedback, then
        /// cleared.
        /// </summary>
        private List<long> _attachIds = null;
        /// <summary>
        /// Temp paths handed to SaveWfDiscuss and deleted from disk after a successful save.
        /// </summary>
        private List<string> _tempFiles = null;
        /// <summary>
        /// Set in AfterBindData before receivers are read, so GetDiscussReceiverIds queries the
        /// history receivers.
        /// </summary>
        private bool _isHistory = false;

        /// <summary>
        /// 初始化事件：应提供必要数据用于绘制控件内容
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // 明细附件管理：加载附件处理辅助类
            this._attachBatchSessionId = Guid.NewGuid().ToString();
            if (this._attachHelper == null)
            {
                // The helper shares the batch session id generated above.
                this._attachHelper = new DiscussAttachmentHelper(View, this._attachBatchSessionId);
            }
            // Both lists start empty so the upload handler and SaveDiscussData can add to and
            // clear them without null checks.
            this._tempFiles = new List<string>();
            this._attachIds = new List<long>();

            // Every later query and save is keyed on this id, and SaveDiscussData refuses to save
            // when it is blank.
            this._procInstId = ObjectUtils.Object2String(View.OpenParameter.GetCustomParameter("procInstId"));

            // 清除未读记录
            ProcManageServiceHelper.SetDiscussUnReadDate(this.Context, this._procInstId);
        }

        /// <summary>
        /// 控件赋值完毕后触发：处理handlebar和某些字段绑定
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // 判断是否历史流程
            if (this.IsHistory(this._procInstId))
            {
                // Must be set before SetDiscussDefaultReceiver runs, because GetDiscussReceiverIds
                // chooses live or history receivers from this flag.
                this._isHistory = true;
                //加载历史流程时，不能发送任何内容
                _isNotify = false;
                // Turns off upload, submit, receiver selection and notification on the control.
                EnabledControlOperate(false);
            }

            // 获取反馈数据
            this._discussList = ProcManageServiceHelper.GetWfDiscussList(this.Context, this._procInstId);

            // Runs after the history check, so the control's IsNotify already reflects a history
            // instance.
            InitDiscussControlProperties();
            // 设置反馈控件接收人默认值
            SetDiscussDefaultReceiver();

            // Also sends profile pictures even for an empty list, which fills the creator name and
            // image used by later saves.
            LoadDiscussDataList(this._discussList);

            // 判断当前用户是否为干系人
            List<string> passroudReceiverIds = GetPassroudReceiverIds();
            // Compares the user id as a string with each passround FRECEIVERID; this can only add
            // stakeholder status, never remove the status set while reading receivers.
            if (!passroudReceiverIds.IsEmpty() && passroudReceiverIds.Contains(this.Context.UserId.ToString()))
            {
                this._bStakeholder = true;
            }
        }

        /// <summary>
        /// 自定义事件
        /// </summary>
        /// <param name="e">自定义参数</param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            // Event names below are matched case-insensitively, and unmatched names fall through
            // with no effect.
            if (StringUtils.EqualsIgnoreCase(e.Key, KEY_FDiscussList))
            {
                if (StringUtils.EqualsIgnoreCase(e.EventName, "Kingdee.BOS.FeedbackControlReceiverSelect"))
                {
                    this.SelectReceiver();
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "Kingdee.BOS.FeedbackControlSubmit"))
                {
                    // Non-stakeholders get a notice and nothing is saved; the same guard precedes
                    // every attachment event except temp-file cleanup.
                    if (!_bStakeholder)
                    {
                        View.ShowMessage(ResManager.LoadKDString("非流程干系人，禁止发送消息及对附件进行任何操作",
                            "00215573000008246", SubSystemType.BOS),
                            MessageBoxType.Notice);
                        return;
                    }

                    // A typed submit must carry comment text; attachment-only saves use
                    // mustComment false.
                    this.SaveDiscussData(e.EventArgs, mustComment: true);
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "StateChanged"))
                {
                    // 流程反馈变化（页面只读状态变化 etc.）
                    return;
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "FileChanged"))
                {
                    if (!_bStakeholder)
                    {
                        View.ShowMessage(ResManager.LoadKDString("非流程干系人，禁止发送消息及对附件进行任何操作",
                            "00215573000008246", SubSystemType.BOS),
                            MessageBoxType.Notice);
                        return;
                    }

                    // The out argument replaces _tempFiles with the helper's list of temp paths
                    // for this upload.
                    var dyAttach = _attachHelper.SaveFile(e.EventArgs, out _tempFiles);
                    if (dyAttach != null)
                    {
                        // The new attachment id is queued, then a feedback line is saved without
                        // required text so the queued attachment gets a discussion id.
                        this._attachIds.Add(Convert.ToInt64(dyAttach["Id"]));
                        SaveDiscussData(e.EventArgs, mustComment: false);
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "FileDelete"))
                {
                    if (!_bStakeholder)
                    {
                        View.ShowMessage(ResManager.LoadKDString("非流程干系人，禁止发送消息及对附件进行任何操作",
                            "00215573000008246", SubSystemType.BOS),
                            MessageBoxType.Notice);
                        return;
                    }

                    // The callback receives the success flag, the feedback id, the client temp id
                    // and the deleted file names.
                    this._attachHelper.DeleteFile(e.EventArgs, (isSuccess, discussId, tempId, fileNames) =>
                    {
                        // 删除文件成功后，同步删除之前对应的line节点
                        WfDiscuss discuss = this._discussList.FirstOrDefault(d => d.WfDiscussId == discussId);

                        // 删除成功重新编辑line内容
                        if (isSuccess)
                        {
                            // Appends a deletion note to that feedback's content, both in the
                            // database and in the cached object.
                            UpdateDiscussForDelAttach(discuss, fileNames);
                        }

                        // 根据discussId 更新line节点
                        if (discuss != null)
                        {
                            // The line is re-rendered whether or not the delete succeeded, as long
                            // as the feedback is cached.
                            UpdateDiscussData(discuss, tempId);
                        }
                    });
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "FileDownland"))
                {
                    if (!_bStakeholder)
                    {
                        View.ShowMessage(ResManager.LoadKDString("非流程干系人，禁止发送消息及对附件进行任何操作",
                            "00215573000008246", SubSystemType.BOS),
                            MessageBoxType.Notice);
                        return;
                    }

                    // The helper handles the download from the event payload.
                    this._attachHelper.DownloadFile(e.EventArgs);
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "FilePreview"))
                {
                    if (!_bStakeholder)
                    {
                        View.ShowMessage(ResManager.LoadKDString("非流程干系人，禁止发送消息及对附件进行任何操作",
                            "00215573000008246", SubSystemType.BOS),
                            MessageBoxType.Notice);
                        return;
                    }

                    // The helper handles the preview from the event payload.
                    this._attachHelper.PreviewFile(e.EventArgs);
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "KDWebbrowseFormClosed"))
                {
                    // 清空临时附件
                    KDWebbrowseFormClosed(e);
                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, "Kingdee.BOS.FeedbackControlRefresh"))
                {
                    // 获取数据对比是否有更新
                    List<WfDiscuss> discussList = ProcManageServiceHelper.GetWfDiscussList(this.Context, this._procInstId);
                    // Only lines that the cached list does not contain, as judged by WfDiscuss
                    // equality, are sent; the cache is then replaced by the full reload.
                    LoadDiscussDataList(discussList.Except(this._discussList).ToList());
                    // The new lines are now displayed, so the unread marker is reset again.
                    ProcManageServiceHelper.SetDiscussUnReadDate(this.Context, this._procInstId);
                    this._discussList = discussList;
                }
            }
        }

        #region 反馈

        /// <summary>
        /// 反馈列表控件属性变更
        /// </summary>
        private void InitDiscussControlProperties()
        {
            // When files are not stored as metadata, both upload URLs are pointed at the
            // attachment upload handler.
            Control control = this.View.GetControl(KEY_FDiscussList);
            if (this.View.Model.GetFileStorgaeType() != BOSFileStorgaeType.FS_MetaData)
            {
                // 附件控件所需路径变更为附件上传工具
                control.SetCustomPropertyValue("ExtandUrl", "FileUpLoadServices/FileServiceHandler.ashx?method=upload2attachment");
                control.SetCustomPropertyValue("UpUrl", "FileUpLoadServices/FileServiceHandler.ashx?method=upload2attachment");
            }
            // Sends the current notify flag, which is already false for a history instance.
            control.SetCustomPropertyValue("IsNotify", this._isNotify);
        }

        /// <summary>
        /// 保存评论信息：消息和评论附件的保存时机
        /// </summary>
        /// <param name="discussData"></param>
        /// <param name="mustComment">是否必须评论</param>
        private void SaveDiscussData(string discussData, bool mustComment)
        {
            // An empty or unparsable payload is ignored without any message.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(discussData))
            {
                return;
            }

            JSONObject discussJson = KDObjectConverter.DeserializeObject<JSONObject>(discussData);
            if (discussJson == null)
            {
                return;
            }

            // Missing keys become empty strings.
            string tempId = discussJson.ContainsKey("tempId") ? Convert.ToString(discussJson["tempId"]) : "";
            string isNotify = discussJson.ContainsKey("isNotify") ? Convert.ToString(discussJson["isNotify"]) : "";
            // TryParse writes false when parsing fails, so a payload without isNotify turns
            // notification off for this save and later ones.
            bool.TryParse(isNotify, out this._isNotify);
            string comments = discussJson.ContainsKey("comments") ? Convert.ToString(discussJson["comments"]) : "";
            // Checked after parsing, so even a rejected save has already updated _isNotify.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._procInstId))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请关联流程实例！", "00215573030032758", SubSystemType.BOS));
                return;
            }

            List<long> receiverIds = new List<long>();
            if (_isNotify)
            {
                // Notification requires at least one selected receiver key.
                if (this._selectUserIds.IsEmpty())
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请选择接收人！", "00215573030040497", SubSystemType.BOS));
                    return;
                }

                // Keys "100,2" and "100,3" both yield receiver 100, and Distinct keeps one.
                receiverIds = (this._selectUserIds.Select(m => long.Parse(m.Substring(0, m.IndexOf(",")))).Distinct()).ToList();
            }

            // A comment submit needs text; an attachment save needs at least one queued attachment
            // id instead.
            if (mustComment)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(comments))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请输入反馈内容！", "00215573030032784", SubSystemType.BOS));
                    return;
                }
            }
            // 附件消息处理消息为空（只有生成了附件记录时 生成 留言记录）
            else if (this._attachIds == null || this._attachIds.Count == 0)
            {
                return;
            }

            // The record starts from an empty item of the feedback type; its WfDiscussId is read
            // only after the save below.
            WfDiscuss wfDiscuss = new WfDiscuss(new DynamicObject(WfDiscuss.WfDiscussItemType))
            {
                ProcInstId = this._procInstId,
                Content = comments,
                CreatorId = this.Context.UserId,
                CreateDate = TimeServiceHelper.GetSystemDateTime(this.Context),
                ReceiverIds = receiverIds
            };
            wfDiscuss.CreatorHeadImg = _creatorHeadImg;
            wfDiscuss.CreatorName = _creatorName;

            // The pending temp files are saved together with the record.
            OperateResult operateResult = ProcManageServiceHelper.SaveWfDiscuss(this.Context, wfDiscuss, _tempFiles);
            if (!operateResult.SuccessStatus)
            {
                // On failure the queued attachment ids and temp files are kept for the next
                // attempt.
                this.View.ShowErrMessage(operateResult.Message, "");
                return;
            }

            // Must follow the save, because it links the queued attachments to the id assigned by
            // the save.
            this._attachHelper.SetDiscussIdForAttachment(wfDiscuss.WfDiscussId, this._attachIds);
            // Newest line first, matching the order of the cache.
            this._discussList.Insert(0, wfDiscuss);
            // Passing tempId lets the client replace its placeholder line with the saved one.
            UpdateDiscussData(wfDiscuss, tempId);

            // 更新我方反馈时间
            ProcManageServiceHelper.SetDiscussUnReadDate(this.Context, this._procInstId);

            // 清空临时文件
            foreach (string tempFile in _tempFiles)
            {
                // Linux 磁盘对应文件可能已被自动清理掉，需要检测  
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tempFile) && File.Exists(tempFile))
                {
                    // Temp files are removed only after a successful save.
                    File.Delete(tempFile);
                }
            }
            // Clearing prevents the next attachment-only save from linking these ids again.
            this._attachIds.Clear();
            this._tempFiles.Clear();
        }

        /// <summary>
        /// Opens the WF_NoticeReceiver form modally with the instance id and current selection,
        /// stores the keys and names it returns, and pushes the names label to the control.
        /// </summary>
        private void SelectReceiver()
        {
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            para.ParentPageId = this.View.PageId;
            para.FormId = "WF_NoticeReceiver";
            para.OpenStyle.ShowType = ShowType.Modal;

            para.CustomParams.Add("ProcInstId", this._procInstId);
            para.CustomParams.Add("SelectAll", _selectAllUser.ToString()); //默认全选
            // 如果把全部用户塞入CustomeParams 会存在传递报错情况
            para.CustomComplexParams["SelectedUserId"] = _selectUserIds;

            View.ShowForm(para, (ret) =>
            {
                // If the dialog closes without SelectedUsers, nothing is stored and the previous
                // names are pushed again at the end.
                if (ret.ReturnData is Dictionary<string, object> lstUser && lstUser.ContainsKey("SelectedUsers"))
                {
                    Dictionary<string, string> lst = lstUser["SelectedUsers"] as Dictionary<string, string>;
                    if (lst == null)
                    {
                        return;
                    }

                    this._selectAllUser = false;//不需要手动重新选择
                    this._selectUserIds = lst.Keys.ToList();
                    // Names are deduplicated case-insensitively, so one user listed under two deal
                    // statuses shows once.
                    this._selectUserNames = string.Join(",", lst.Values.Distinct(StringComparer.OrdinalIgnoreCase));
                }
                this.View.GetControl(KEY_FDiscussList).InvokeControlMethod("setFeedbackReceiver", _selectUserNames);
            });
        }

        /// <summary>
        /// Builds a creator id to head image map from the given lines plus the current user, keeps
        /// the current user's name and image for new saves, and sends the map to the control.
        /// </summary>
        private void SetUerProfilePicture(List<WfDiscuss> lst)
        {
            long cuserId = this.View.Context.UserId;
            // Distinct drops repeated (id, image) pairs, so a creator with many lines gives one
            // entry.
            Dictionary<long, string> dicUsers = lst.Select(d => new
            {
                CreatorId = d.CreatorId,
                CreatorHeadImg = d.CreatorHeadImg
            }).Distinct().ToDictionary(dic => dic.CreatorId, dic => dic.CreatorHeadImg);
            // A current user with no line of their own is added from personal info, with an empty
            // image when none is set.
            if (!dicUsers.ContainsKey(cuserId))
            {
                var userInfo = UserServiceHelper.GetUserPersonalInfo(this.Context);
                dicUsers[cuserId] = userInfo.HeadImg.IsNullOrEmptyOrWhiteSpace() ? "" : userInfo.HeadImg;
            }

            var cuser = dicUsers.FirstOrDefault(m => m.Key == cuserId);
            this._creatorName = this.View.Context.UserName;
            // The current user's entry exists at this point because the step above adds it when
            // missing.
            this._creatorHeadImg = cuser.IsNullOrEmptyOrWhiteSpace() ? "" : cuser.Value;

            var usersJSONObj = new JSONObject();
            // 当前用户KEY（必传），用于确定反馈控件当前用户的id
            usersJSONObj["currUserId"] = cuserId;
            // 反馈控件默认的用户头像 用于异常时的默认头像
            usersJSONObj["defaultPicture"] = "../images/biz/default/MainConsole/person_default_headimage.png";
            // Each entry is {id, picture}; lines refer to it through profilepictureid, which holds
            // the creator id.
            usersJSONObj["profilePictures"] = dicUsers.Select(h => new
            {
                id = h.Key,
                picture = h.Value
            });

            this.View.GetControl(KEY_FDiscussList).InvokeControlMethod("setOrUpdateProfilePicture", usersJSONObj);
        }

        /// <summary>
        /// Renders one line through addOrUpdateChatContent; a given tempId becomes the client key
        /// instead of the feedback id.
        /// </summary>
        private void UpdateDiscussData(WfDiscuss discuss, string tempId = null)
        {
            List<WfDiscuss> lst = new List<WfDiscuss> { discuss };
            JSONObject lineJson = this.BuildDiscussJSON(lst, tempId);
            this.View.GetControl(KEY_FDiscussList).InvokeControlMethod("addOrUpdateChatContent", lineJson);
        }

        /// <summary>
        /// Asks the control to remove a line by id and tempId; isSuccess false lets the control
        /// restore the line, and an error is shown.
        /// </summary>
        private void DeleteDiscussAction(bool isSuccess, long discussId, string tempId)
        {
            var info = new JSONObject();
            info["id"] = discussId;
            info["tempId"] = tempId;
            info["isSuccess"] = isSuccess; // 异常回退节点显示
            this.View.GetControl(KEY_FDiscussList).InvokeControlMethod("deleteChatNode", info);

            if (!isSuccess)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("删除失败！",
                    "00215573000009457", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 加载审批反馈
        /// </summary>
        /// <param name="lst"></param>
        private void LoadDiscussDataList(List<WfDiscuss> lst)
        {
            // Pictures go out before the empty check so the creator fields are set even with no
            // lines.
            this.SetUerProfilePicture(lst);
            if (lst.IsEmpty())
            {
                return;
            }

            // setChatContent receives all given lines at once; the refresh path passes only the
            // new ones.
            JSONObject linesJSONObj = this.BuildDiscussJSON(lst, null);
            this.View.GetControl(KEY_FDiscussList).InvokeControlMethod("setChatContent", linesJSONObj);

            // 默认聚焦在最后节点处：（最后节点并非当前列表单）
            this.View.GetControl(KEY_FDiscussList).SetFocus();
        }

        /// <summary>
        /// Returns {chatcontent: [...]} with one object per line, or null for an empty list.
        /// Attachments for the whole instance are fetched once per call and matched to each line by
        /// comparing FDISCUSSID with the line id as strings.
        /// </summary>
        private JSONObject BuildDiscussJSON(List<WfDiscuss> lst, string tempId = null)
        {
            if (lst.IsEmpty())
            {
                return null;
            }

            // 获取当前讨论链所有附件
            DynamicObjectCollection collection = ProcManageServiceHelper.GetDiscussAttachment(this.View.Context, this._procInstId);
            JSONArray chatcontentJson = new JSONArray();
            foreach (var info in lst)
            {
                var lineJSONObj = new JSONObject();
                lineJSONObj["id"] = info.WfDiscussId;
                // Without a tempId, a line with id 5001 gets tempId "5001".
                lineJSONObj["tempId"] = tempId.IsNullOrEmptyOrWhiteSpace() ? info.WfDiscussId.ToString() : tempId;
                lineJSONObj["provider"] = info.CreatorName;
                lineJSONObj["comments"] = info.Content;
                // Times are sent in 24-hour "yyyy-MM-dd HH:mm:ss" form.
                lineJSONObj["feedbacktime"] = info.CreateDate.ToString("yyyy-MM-dd HH:mm:ss");
                lineJSONObj["forcecolor"] = "black";
                lineJSONObj["profilepictureid"] = info.CreatorId;
                var arrAttaches = collection.Where(m => StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m["FDISCUSSID"]), info.WfDiscussId.ToString()));
                lineJSONObj["attach"] = BuildAttachJSON(arrAttaches.ToArray());
                chatcontentJson.Add(lineJSONObj);
            }

            var resultJson = new JSONObject();
            resultJson["chatcontent"] = chatcontentJson;
            return resultJson;
        }

        /// <summary>
        /// Returns an empty array, never null, for a line without attachments.
        /// </summary>
        private JSONArray BuildAttachJSON(DynamicObject[] lstAttach)
        {
            JSONArray attacheJson = new JSONArray();
            if (lstAttach.IsEmpty())

            {
                return attacheJson;
            }

            foreach (var dynamicObject in lstAttach)
            {
                JSONObject jSONObject = new JSONObject();
                jSONObject["fileid"] = ObjectUtils.Object2String(dynamicObject["FID"]);
                // 文件名
                jSONObject["name"] = ObjectUtils.Object2String(dynamicObject["FATTACHMENTNAME"]);
                // 文件大小
                jSONObject["size"] = dynamicObject["FATTACHMENTSIZE"].IsNullOrEmpty() ? 0 : Convert.ToDouble(dynamicObject["FATTACHMENTSIZE"]) * C_Unit;
                // 是否可以被删除
                jSONObject["iscandelete"] = ObjectUtils.Object2String(dynamicObject["FSESSIONBATCHID"]) == this._attachBatchSessionId;
                // 是否可预览
                jSONObject["iscanpreview"] = true;
                // 是否可下载
                jSONObject["iscandownload"] = true;
                attacheJson.Add(jSONObject);
            }

            return attacheJson;
        }

        /// <summary>
        /// 根据是否可写启用操作按钮
        /// </summary>
        /// <param name="isEnabled"></param>
        private void EnabledControlOperate(bool isEnabled)
        {
            // One flag drives all four switches, so disabling also turns notification off.
            Control control = View.GetControl(KEY_FDiscussList);
            control.SetCustomPropertyValue("IsCanUpload", isEnabled);
            control.SetCustomPropertyValue("IsCanSubmit", isEnabled);
            control.SetCustomPropertyValue("IsCanSelectReceiver", isEnabled);
            control.SetCustomPropertyValue("IsNotify", isEnabled);
        }

        /// <summary>
        /// Defaults the receivers to every instance receiver except the current user and pushes
        /// their names. This happens only while notification is on and receivers exist; otherwise
        /// _selectUserIds is left unset.
        /// </summary>
        private void SetDiscussDefaultReceiver()
        {
            Dictionary<string, string> receiverLst = GetDiscussReceiverIds();
            if (_isNotify && !receiverLst.IsEmpty())
            {
                Dictionary<string, string> tmpLst = new Dictionary<string, string>();
                long cUserId = Context.UserId;
                foreach (KeyValuePair<string, string> discussInfo in receiverLst)
                {
                    // 剔除当前反馈人
                    if (cUserId != ObjectUtils.Object2Int64(discussInfo.Key.Split(',')[0]))
                    {
                        tmpLst[discussInfo.Key] = discussInfo.Value;
                    }
                }

                this._selectUserIds = tmpLst.Keys.ToList();
                this._selectAllUser = false;
                this._selectUserNames = string.Join(",", tmpLst.Values.Distinct(StringComparer.OrdinalIgnoreCase));
                View.GetControl(KEY_FDiscussList).InvokeControlMethod("setFeedbackReceiver", _selectUserNames);
                // When the current user was the only receiver, nothing remains and notification is
                // switched off on the control too.
                if (this._selectUserIds.Count == 0)
                {
                    // NoticeUser FeedbackControl logic
                    this._isNotify = false;
                    View.GetControl(KEY_FDiscussList).SetCustomPropertyValue("IsNotify", _isNotify);
                }
            }
        }


        /// <summary>
        /// 获取反馈接收人默认用户(除发起的当前用户)
        /// </summary>
        private Dictionary<string, string> GetDiscussReceiverIds()
        {
            // Live or history receivers are chosen by _isHistory.
            DynamicObject[] arrReceiver;
            if (_isHistory)
            {
                arrReceiver = BOSWorkflowServiceHelper.GetAllReceiversHis(this.Context, _procInstId);
            }
            else
            {
                arrReceiver = BOSWorkflowServiceHelper.GetAllReceivers(this.Context, _procInstId);
            }

            Dictionary<string, string> receiverLst = new Dictionary<string, string>();
            foreach (DynamicObject receiverInfo in arrReceiver)
            {
                // Reading receivers also marks the current user as a stakeholder when they are one
                // of them.
                if (StringUtils.EqualsIgnoreCase(this.View.Context.UserId.ToString(), ObjectUtils.Object2String(receiverInfo["FRECEIVERID"])))
                {
                    _bStakeholder = true;
                }

                // Id plus deal status forms the key, so the same user with two statuses gives two
                // entries, while an exact repeat keeps the last name.
                string receiverKey = ObjectUtils.Object2String(receiverInfo["FRECEIVERID"])
                    + "," + ObjectUtils.Object2String(receiverInfo["FDealStatus"]);
                receiverLst[receiverKey] = ObjectUtils.Object2String(receiverInfo["FNAME"]);
            }

            return receiverLst;
        }

        /// <summary>
        /// 根据流程id获取当前流程传阅人员
        /// </summary>
        /// <returns>当前流程的接收人员ID列表</returns>
        private List<string> GetPassroudReceiverIds()
        {
            // Passround receivers are the receivers of messages joined to passround records for
            // this instance.
            string strSQL = @"SELECT FRECEIVERID FROM T_WF_MESSAGE  
                            INNER JOIN T_WF_PASSROUNDMSG ON T_WF_MESSAGE.FMESSAGEID = T_WF_PASSROUNDMSG.FMESSAGEID 
                            WHERE T_WF_MESSAGE.FPROCINSTID = @FPROCINSTID";
            var result = DBServiceHelper.ExecuteDynamicObject(Context, strSQL, null, null, System.Data.CommandType.Text,
                new SqlParam("@FPROCINSTID", KDDbType.AnsiString, _procInstId));

            var list = new List<string>();
            // No rows yield an empty list.
            if (!result.IsEmpty())
            {
                list = (from xa in result select ObjectUtils.Object2String(xa["FRECEIVERID"])).ToList();
            }

            return list;
        }

        /// <summary>
        /// 判断是否为历史流程
        /// </summary>
        /// <param name="procInstId"></param>
        /// <returns>是否历史流程</returns>
        private bool IsHistory(string procInstId)
        {
            // True only when the query returns 1; with no row the default 0 is returned.
            string sql = "SELECT 1 FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID";
            return DBServiceHelper.ExecuteScalar<long>(this.Context, sql, 0L, new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId)) == 1;
        }

        /// <summary>
        /// Removes a feedback row by id.
        /// </summary>
        private void DeleteDiscussById(long id)
        {
            string sql = "DELETE FROM T_WF_DISCUSS WHERE FID=@FID";
            DBServiceHelper.Execute(Context, sql, new List<SqlParam>()
            {
                new SqlParam("@FID", KDDbType.Int64, id)
            });
        }

        /// <summary>
        /// Does nothing without a feedback or at least one file name.
        /// </summary>
        private void UpdateDiscussForDelAttach(WfDiscuss discuss, string[] fileNames)
        {
            if (discuss == null || fileNames == null || fileNames.Length == 0)
            {
                return;
            }

            string deleteStr = ResManager.LoadKDString(" 附件 “{0}” 已被删除！",
                "00215573030049293", SubSystemType.BOS);
            string deleteContent = "";
            foreach (string name in fileNames)
            {
                // Notes are joined with "\n\r": for files a and b the text is note(a) + "\n\r" +
                // note(b).
                deleteContent += (deleteContent == "" ? "" : "\n\r") + string.Format(deleteStr, name);
            }

            // The note is appended in the database with concat, and the cached content gets the
            // same text so a re-render matches.
            string sql = "UPDATE T_WF_DISCUSS SET FCONTENT=concat(FCONTENT,@CONTENT) WHERE FID=@FID";
            DBServiceHelper.Execute(Context, sql, new List<SqlParam>()
            {
                new SqlParam("@FID", KDDbType.Int64, discuss.WfDiscussId),
                new SqlParam("@CONTENT", KDDbType.AnsiString, deleteContent)
            });
            discuss.Content += deleteContent;
        }

        /// <summary>
        /// 清空临时文件
        /// </summary>
        /// <param name="e"></param>
        private void KDWebbrowseFormClosed(CustomEventsArgs e)
        {
            // The payload is an array of objects that carry PreviewFileName.
            JSONArray arrayResult = JSONArray.Parse(e.EventArgs);
            if (arrayResult == null || arrayResult.Count <= 0)
            {
                return;
            }
            // The temp upload folder is mapped from the web application, so this needs a current
            // HTTP context.
            string dirPath = HttpContext.Current.Server.MapPath("FileUpLoadServices\\FileUpLoadsTempfilePath");
            if (!Directory.Exists(dirPath))
            {
                return;
            }
            string[] fileList = Directory.GetFiles(dirPath);
            if (fileList.Length <= 0)
            {
                return;
            }
            foreach (Dictionary<string, object> item in arrayResult)
            {
                if (!item.Keys.Contains("PreviewFileName"))
                {
                    return;
                }
                string previewFileName = ObjectUtils.GetString(item["PreviewFileName"]);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(previewFileName))
                {
                    continue;
                }

                // Slashes are converted and directories dropped, so "temp/abc.pdf" becomes
                // "abc.pdf", and only files directly in the temp folder can match.
                string previewName = Path.GetFileName(previewFileName.Replace('/', Path.DirectorySeparatorChar));
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(previewName))
                {
                    continue;
                }

                // File names are matched case-insensitively.
                string target = fileList.FirstOrDefault(filePath =>
                    string.Equals(Path.GetFileName(filePath), previewName, StringComparison.OrdinalIgnoreCase));
                if (target == null)
                {
                    continue;
                }
                FileUtil.DeleteFile(target);
            }
        }

        #endregion
    }
}
