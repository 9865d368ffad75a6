/*
 * Shows the feedback discussion list of one workflow process instance on a mobile form and lets
 * the user add feedback. OnInitialize takes the instance id from the instId parameter,
 * AfterCreateNewData decides whether the instance is in the history table and fills the list, and
 * AfterBindData hides the menu for history instances and applies the style template. The
 * _isHistory flag must be set before BindFeedbackList runs, because RebuildAttachJSON uses it to
 * pick the attachment form id. Closing the floating add form rebuilds the list from scratch.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.Msg;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 业务审批反馈列表
    /// </summary>
    [Description("业务审批反馈列表插件"), HotUpdate]
    public class XWFFeedbackEdit : AbstractMobilePlugin
    {
        private string _procInstId = string.Empty;
        private MobileXTProvider _mobileXTProviderHelpr;

        /// <summary>
        /// Created lazily from the view context on first use; a value assigned through the setter
        /// replaces it.
        /// </summary>
        public MobileXTProvider MobileXTProviderHelpr
        {
            get
            {
                if (this._mobileXTProviderHelpr == null)
                {
                    this._mobileXTProviderHelpr = new MobileXTProvider(this.View.Context);
                }
                return this._mobileXTProviderHelpr;
            }

            set
            {
                this._mobileXTProviderHelpr = value;
            }
        }


        /// <summary>加载时，获取传递的参数</summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // When instId is missing, _procInstId stays an empty string and every later query runs
            // with it.
            var procInstId = e.Paramter.GetCustomParameter("instId");
            if (procInstId != null)
            {
                _procInstId = Convert.ToString(procInstId);
            }
        }

        private bool _isHistory;
        /// <summary>加载完成时，判断是否是历史流程</summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            _isHistory = IsHistory(_procInstId);  
            BindFeedbackList();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The menu control is hidden for history instances and shown otherwise.
            this.View.GetControl("FMenu").Visible = !_isHistory;
            LoadHtmlTemplate();
        }

   
        /// <summary>加载样式</summary>
        private void LoadHtmlTemplate()
        {
            this.View.SetActivePageClassName("kd-mob-xwf-feedback-wrap");
            this.View.SetControlCustomProperty("FMENU", "className", "kd-mob-xwf-bottom-menu-wrap approval");
            this.View.AddHtmlFragments("../mobile/template/wf/xwfBatchEditTpl.html", "");
        }

        #region 业务审批反馈列表
        /// <summary>绑定反馈意见列表</summary>
        private void BindFeedbackList()
        {
            //更新标记为已读
            Kingdee.BOS.Workflow.ServiceHelper.ProcManageServiceHelper.SetDiscussUnReadDate(this.Context, _procInstId);

            //附件
            DynamicObjectCollection lstAttach = Kingdee.BOS.Workflow.ServiceHelper.ProcManageServiceHelper.GetDiscussAttachment(this.View.Context, _procInstId);

            //格式化
            List<MobileFormatCondition> lstFC = new List<MobileFormatCondition>();

            //获取所有讨论记录
            List<WfDiscuss> lstWfDiscuss = Kingdee.BOS.Workflow.ServiceHelper.ProcManageServiceHelper.GetWfDiscussList(base.Context, _procInstId);

            //人员图片
            List<int> userIds = lstWfDiscuss.Select(x=>Convert.ToInt32(x.CreatorId)).ToList();
            // Avatar URLs for all creators are fetched in one call and looked up below by creator
            // id as a string.
            JSONObject userImages = this.MobileXTProviderHelpr.GetPersonImgByUserIds(userIds);

            // Existing rows are cleared first, so rebinding after the add form closes replaces the
            // list instead of appending to it.
            this.Model.DeleteEntryData("FFeedbackList");
            var listControl = this.View.GetControl<MobileListViewControl>("FFeedbackList");
            foreach (WfDiscuss discuss in lstWfDiscuss)
            {

                // The row count before CreateNewEntryRow is the zero-based index of the new row;
                // format conditions and list properties use index + 1, e.g. the first discussion
                // is index 0 and Row 1.
                int index = this.Model.GetEntryRowCount("FFeedbackList");
                this.Model.CreateNewEntryRow("FFeedbackList");

                //用户
                this.Model.SetValue("FCreatorName", discuss.CreatorName, index);
                // Only month, day, hour and minute are shown; the year is dropped.
                this.Model.SetValue("FCreateDate", discuss.CreateDate.ToString("MM/dd HH:mm"), index);
                this.Model.SetValue("FContent", discuss.Content, index);

                //头像
                string discussId = discuss.WfDiscussId.ToString();
                // wf_logox.png is the fallback when no image map came back or it has no entry for
                // this creator.
                string imgUrl = "wf_logox.png";
                if (userImages is object)
                {
                    if (userImages.Get(discuss.CreatorId.ToString()) is object)
                    {
                        imgUrl = userImages.Get(discuss.CreatorId.ToString()).ToString();
                    }
                }
                lstFC.Add(new MobileFormatCondition
                {
                    Key = "FHeadImg",
                    Value = imgUrl,
                    Row = index + 1
                });

                //附件
                var query = lstAttach.Where(m => StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m["FDISCUSSID"]), discussId)).ToArray();
                
                AccessoryData imageData;
                AccessoryData fileData;
                // The attachments loaded once for the whole instance are filtered to this
                // discussion by comparing FDISCUSSID with the discussion id as strings, ignoring
                // case. Images and other files then come back as separate accessory data, each
                // null when that kind is absent.
                RebuildAttachJSON(discussId, query, out imageData, out fileData);

                if (imageData != null)
                {
                    listControl.SetCustomPropertyValue("FDiscussImages", "accessoryData", imageData, index + 1);
                }

                if (fileData != null)
                {
                    listControl.SetCustomPropertyValue("FDiscussFiles", "accessoryData", fileData, index + 1);
                }
            }

            // The list-head setting is applied to the FDiscussFiles control as a whole, after
            // every row has its file data.
            this.View.GetControl("FDiscussFiles").SetCustomPropertyValue("hideListHead", true);
            // All avatar conditions are applied in one call after the loop, then the title and the
            // list view are refreshed.
            this.View.GetControl<MobileListViewControl>("FFeedbackList").setFormat(lstFC);

            //更新标题
            string title = string.Format(ResManager.LoadKDString("全部{0}条反馈", "00215573030034648", SubSystemType.BOS), lstWfDiscuss.Count);
            // The title count is the number of discussions, not of attachments.
            this.View.GetControl("FFddebackTitle").SetValue(title);
            this.View.UpdateView("FFeedbackList");
        }


        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FAdd"))
            {
                var newPar = new MobileShowParameter();
                newPar.FormId = "MOB_WFFeedbackItemEdit";
                newPar.CustomParams.Add("instId", _procInstId);
                newPar.SyncCallBackAction = false;
                newPar.OpenStyle.ShowType = ShowType.Floating;
                // The callback runs when the floating form returns and reloads the list, which
                // also marks the feedback as read again.
                this.View.ShowForm(newPar, (res) =>
                {
                    this.BindFeedbackList();
                });
            }
 
        }


        /// <summary>附件是否为图片</summary>
        private bool IsImage(string extName)
        {
            // Matches only these five extensions, with the leading dot and ignoring case; anything
            // else, including an empty extension, is treated as a plain file.
            return StringUtils.EqualsIgnoreCase(extName, ".jpg")
                || StringUtils.EqualsIgnoreCase(extName, ".png")
                || StringUtils.EqualsIgnoreCase(extName, ".jpeg")
                || StringUtils.EqualsIgnoreCase(extName, ".bmp")
                || StringUtils.EqualsIgnoreCase(extName, ".gif");
        }

        /// <summary>重构JSON附件</summary>
        private void RebuildAttachJSON(string discussId, DynamicObject[] lstAttach, out AccessoryData imageData, out AccessoryData fileData)
        {
            imageData = null;
            fileData = null;
            // With no attachments both outputs stay null, which the caller reads as nothing to
            // show.
            if (lstAttach == null || lstAttach.Count() == 0)
            {
                return;
            }
            List<File> _images = new List<File>();
            List<File> files = new List<File>();
            foreach (var item in lstAttach)
            {
                string extName = ObjectUtils.Object2String(item["FEXTNAME"]);
                string atfSize = ObjectUtils.Object2String(item["FATTACHMENTSIZE"]);
                // FATTACHMENTSIZE is converted from its string form to decimal and rounded to two
                // places, e.g. 12.345 becomes 12.34 because Math.Round on decimal rounds midpoints
                // to even.
                File f = new File()
                {
                    FileID = ObjectUtils.Object2String(item["FID"]),
                    Name = ObjectUtils.Object2String(item["FATTACHMENTNAME"]),
                    FileSize = Math.Round(Convert.ToDecimal(atfSize), 2),
                    Type = extName,
                    IsEdit = true
                };
                if (IsImage(extName))
                {
                    _images.Add(f);
                }
                else
                {
                    files.Add(f);
                }
            }

            //历史附件formid不同
            string attachFormId = _isHistory?"WF_DiscussAttachmentHis" : "WF_DiscussAttachment";
          
            // Each AccessoryData is built only for a non-empty list and points at the history or
            // live attachment form according to _isHistory, with this discussion id as BillId.
            if (_images.Count > 0)
            {
                imageData = new AccessoryData()
                {
                    AttachFormId = attachFormId,
                    FormId = "MOB_WFFeedbackEdit",
                    BillId = discussId,
                    Data = _images
                };
            }
            if (files.Count > 0)
            {
                fileData = new AccessoryData()
                {
                    AttachFormId = attachFormId,
                    FormId = "MOB_WFFeedbackEdit",
                    BillId = discussId,
                    Data = files
                };
            }
        }

        /// <summary>是否为历史流程</summary>
        private bool IsHistory(string procInstId)
        {
            string sql = "SELECT 1 FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID";
            // ExecuteScalar returns the default 0 when no row matches, so the result is true only
            // when the history table holds the instance id.
            long result = DBServiceHelper.ExecuteScalar<long>(this.Context, sql, 0L, new SqlParam("FPROCINSTID", KDDbType.AnsiString, procInstId));
            return result == 1L;
        }

        #endregion
    }
}
