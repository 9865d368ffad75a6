/*
 * Runs the mobile form where a user posts feedback (a discussion message) on one workflow process
 * instance, optionally notifying chosen receivers and attaching files. OnInitialize reads the
 * process instance id, the storage type and the temp folder. AfterBindData then loads the
 * instance's receivers, marks every one except the current user as selected and shows the selected
 * names. Each uploaded file is validated, read from the temp folder, then kept as bytes or
 * uploaded to the file server, and held in _attachments until it is deleted or the form is
 * submitted. On submit the content and receivers are checked, the discussion and its attachments
 * are saved, the temp files are removed and the result goes back to the parent view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Web;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Msg;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using MobileServiceHelper = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流审批反馈
    /// </summary>
    [Description("业务审批反馈详情插件")]
    [HotUpdate]
    public class XWFFeedbackItemEdit: AbstractMobilePlugin
    {
        /// <summary>
        /// Form id whose cached metadata WfDiscussAttachMetadata loads.
        /// </summary>
        private string AttachFormId = "WF_DiscussAttachment";

        /// <summary>
        /// Filled from the "instId" custom parameter. It is passed to GetAllReceivers and stored as
        /// ProcInstId of the saved discussion.
        /// </summary>
        private string _procInstId = string.Empty;
        /// <summary>
        /// Receiver rows, extended in InitReceiver with FIsSelected, FRowIndex and FVisible. The
        /// field is null until AfterBindData runs InitReceiver, and it is replaced by the list the
        /// receiver form returns.
        /// </summary>
        private List<DynamicObject> _receiverAllObjs;
        /// <summary>
        /// One entry per FileId. AfterMobileUpload adds entries, MobileDeleteFile removes them, and
        /// SaveWFDiscuss saves them and deletes their temp files.
        /// </summary>
        private List<FlowFileUploadEntity> _attachments = new List<FlowFileUploadEntity>();
        /// <summary>
        /// Head-image rows for the receiver list form. They are built on the first FMulReceiver
        /// selection and reused after that, even when _receiverAllObjs is replaced.
        /// </summary>
        private List<MobileFormatCondition> _lstFmtData;
        /// <summary>
        /// A value of 0 keeps attachment bytes in the upload entity. Any other value sends the
        /// bytes to the file server through UploadAttachment.
        /// </summary>
        private int _fileStorageType;
        /// <summary>
        /// Folder where uploaded files are read from and later deleted. It is the application's
        /// physical path joined with KeyConst.TEMPFILEPATH.
        /// </summary>
        private string _tempDirPath;
        /// <summary>
        /// When false, AfterBindData hides the picture and attachment containers.
        /// </summary>
        protected bool _isNewClient;
        /// <summary>
        /// Divisor that turns a byte length into kilobytes, for example 2560 bytes / 1024 = 2.5.
        /// </summary>
        private static readonly decimal Unit = 1024;
        private DiscussAttachmentHelper _attachHelper;
        private FormMetadata _wfDiscussAttachMetadata;

        public FormMetadata WfDiscussAttachMetadata
        {
            get
            {
                // The metadata is loaded at most once per plugin instance and reused afterwards.
                if (_wfDiscussAttachMetadata == null)
                {
                    _wfDiscussAttachMetadata = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, AttachFormId);
                }
                return _wfDiscussAttachMetadata;
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            _fileStorageType = FileServerHelper.GetFileStorgaeType(Context);

            // This needs a current HTTP request, because the path comes from HttpContext.Current.
            _tempDirPath = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;
            _isNewClient = MobileServiceHelper.IsNewClient();

            var instId = e.Paramter.GetCustomParameter("instId");

            _procInstId = Convert.ToString(instId);
            // Each form instance gets its own helper, keyed by a new GUID string.
            _attachHelper = new DiscussAttachmentHelper(View, Guid.NewGuid().ToString());
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            LoadHtmlTemplate();
            // Loads the receivers and writes the selected names into FMulReceiver once the form
            // data is bound.
            InitReceiver();
            if (!_isNewClient)
            {
                View.GetControl("FPictureContainer").Visible = false;
                View.GetControl("FAttachContainer").Visible = false;
            }
        }

        private void LoadHtmlTemplate()
        {
            View.SetActivePageClassName("kd-mob-xwf-feedback-wrap");
            View.SetControlCustomProperty("FMENU", "className", "kd-mob-xwf-bottom-menu-wrap approval");
            View.AddHtmlFragments("../mobile/template/wf/xwfBatchEditTpl.html");
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Only the FSubmit button is handled here; every other key returns without further
            // action.
            if (e.Key.EqualsIgnoreCase("FSubmit"))
            {
                SaveWFDiscuss();
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            if (e.FieldKey.EqualsIgnoreCase("FMulReceiver"))
            {
                // Built only on the first selection.
                if (_lstFmtData == null)
                {
                    _lstFmtData = new List<MobileFormatCondition>();
                    // Head images are fetched only for the distinct ids of selected receivers.
                    // Rows not in the result keep the default wf_logox.png image.
                    var receiverList = _receiverAllObjs.Where(x => x["FIsSelected"].Object2Int(0) == 1)
                                                            .DistinctBy(x => x["FRECEIVERID"])
                                                            .Select(x => x["FRECEIVERID"].Object2Int(0))
                                                            .ToList();
                    var provider = new MobileXTProvider(View.Context);
                    var dicReceiverImg = provider.GetPersonImgByUserIds(receiverList);
                    foreach (var item in _receiverAllObjs)
                    {
                        var personimage = "wf_logox.png";
                        var userid = item["FRECEIVERID"].Object2String();
                        var rowindex = item["FRowIndex"].Object2Int(0);
                        if (dicReceiverImg != null && dicReceiverImg.Get(userid) != null)
                            personimage = dicReceiverImg.Get(userid).ToString();
                        // Row is FRowIndex plus one, so the receiver with FRowIndex 0 is formatted
                        // as row 1.
                        _lstFmtData.Add(new MobileFormatCondition
                        {
                            Key = "FHeadImg",
                            Value = personimage,
                            Row = rowindex + 1,
                        });
                    }
                }

                var showParam = new MobileShowParameter
                {
                    FormId = "MOB_WFFeedBackReceiverList"
                };

                // The receiver form gets the list itself, along with its per-row selection flags.
                showParam.CustomComplexParams.Add("MOB_FeedReciver", _receiverAllObjs);
                showParam.CustomComplexParams.Add("MOB_FeedReciver_FmtData", _lstFmtData);
                // The call does not wait. The lambda runs when the floating form returns.
                showParam.SyncCallBackAction = false;
                showParam.OpenStyle.ShowType = ShowType.Floating;
                View.ShowForm(showParam, res =>
                {
                    var receiverAll = res.ReturnData as List<DynamicObject>;
                    // With no return data, the current list and the shown names stay as they are.
                    // Either way, every row's FVisible is set back to true afterwards.
                    if (res.ReturnData != null)
                    {
                        _receiverAllObjs = receiverAll;
                        SetMulReceiver();
                    }
                    _receiverAllObjs.ForEach(x => x["FVisible"] = true);
                });
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            if (e.Field.Key.EqualsIgnoreCase("FChkNotice"))
            {
                var mulReceiver = this.View.GetControl("FMulReceiver");
                // Ticking FChkNotice enables the receiver field and unticking it disables it. The
                // current selection is left unchanged.
                mulReceiver.Enabled = ObjectUtils.Object2Bool(e.NewValue, false);
            }
        }

        private void SaveWFDiscuss()
        {
            var content = this.Model.GetValue("FContent") != null ? this.Model.GetValue("FContent").ToString() : string.Empty;
            // Content that IsEmpty rejects stops the save before any receiver or attachment
            // handling.
            if (content.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("反馈内容不能为空！", "00215573030033705", SubSystemType.WF));
                return;
            }

            var selectedNotice = ObjectUtils.Object2Bool(this.Model.GetValue("FChkNotice"), false);
            List<long> reviewIds = null;
            var attachFiles = new List<string>();
            // If notice is off, reviewIds stays null and attachFiles stays empty, so SaveWfDiscuss
            // gets neither. The attachments are still saved through _attachHelper below.
            if (selectedNotice)
            {
                attachFiles = _attachments.Select(x => x.FileFullPath).ToList();
                // Distinct ids of selected rows, converted to Int64 for ReceiverIds.
                reviewIds = _receiverAllObjs.Where(x => x["FIsSelected"].Object2Int(0) == 1)
                                            .DistinctBy(x => x["FRECEIVERID"])
                                            .Select(x => x["FRECEIVERID"].Object2Int64(0))
                                            .ToList();
                // Turning notice on with no receiver selected blocks the save.
                if (!reviewIds.Any())
                {
                    View.ShowErrMessage(ResManager.LoadKDString("通知人不能为空！", "00215573030040525", SubSystemType.WF));
                    return;
                }
            }
            var wfDiscuss = new WfDiscuss(new DynamicObject(WfDiscuss.WfDiscussItemType))
            {
                ProcInstId = _procInstId,
                Content = this.Model.GetValue("FContent") != null ? this.Model.GetValue("FContent").ToString() : string.Empty,
                CreatorId = Context.UserId,
                CreateDate = TimeServiceHelper.GetSystemDateTime(Context),
                ReceiverIds = reviewIds
            };
            var OpRresult = ProcManageServiceHelper.SaveWfDiscuss(Context, wfDiscuss, attachFiles);

            // This reads WfDiscussId from the discussion object after SaveWfDiscuss has been
            // called. It runs before OpRresult is checked.
            _attachHelper.SaveFile(wfDiscuss.WfDiscussId, _attachments);

            foreach (var attachment in _attachments)
            {
                // Only non-blank paths whose files still exist are deleted.
                if(!attachment.FileFullPath.IsNullOrEmptyOrWhiteSpace() && System.IO.File.Exists(attachment.FileFullPath))
                    System.IO.File.Delete(attachment.FileFullPath);
            }

            // On success the result goes to the parent and the form closes. Otherwise the error is
            // shown and the form stays open with _attachments unchanged.
            if (OpRresult.SuccessStatus)
            {
                this.View.ReturnToParentWindow(OpRresult);
                this.View.Close();
            }
            else
            {
                View.ShowErrMessage(OpRresult.Message);
            }
        }

        private void InitReceiver()
        {
            _receiverAllObjs = Kingdee.BOS.Workflow.ServiceHelper.BOSWorkflowServiceHelper.GetAllReceivers(Context, _procInstId).ToList();
            if (_receiverAllObjs.Any())
            {
                // The properties are registered on the first row's DynamicObjectType. FIsSelected
                // defaults to 1, so every row of that type starts selected.
                _receiverAllObjs[0].DynamicObjectType.RegisterSimpleProperty("FIsSelected", typeof(int),//注册一个简单，非标准字段的属性
                                                                               1,//属性默认值
                                                                               false);

                _receiverAllObjs[0].DynamicObjectType.RegisterSimpleProperty("FRowIndex", typeof(int),//注册一个简单，非标准字段的属性
                                                                               0,//属性默认值
                                                                               false);
                _receiverAllObjs[0].DynamicObjectType.RegisterSimpleProperty("FVisible", typeof(bool),//注册一个简单，非标准字段的属性
                                                                               true,//属性默认值
                                                                               false);     
                // Rows are numbered from 0 and the current user is deselected. For example, with
                // three receivers where the second is the current user, FRowIndex becomes 0, 1, 2
                // and FIsSelected becomes 1, 0, 1.
                int rowIndex = 0;
                foreach (var index in _receiverAllObjs)
                {
                    index["FRowIndex"] = rowIndex++;
                    var receiveId = index["FRECEIVERID"].Object2Int64(0);
                    if (receiveId == Context.UserId)
                    {
                        index["FIsSelected"] = 0;
                    }
                }
                // Runs only when the list has rows. With no receivers, FMulReceiver is not written
                // here.
                SetMulReceiver();
            }
        }

        private void SetMulReceiver()
        {
            string mulReceiver = string.Empty;
            // A null or empty list writes an empty string to FMulReceiver.
            if(_receiverAllObjs != null && _receiverAllObjs.Any())
            {
                var names = _receiverAllObjs.Where(x => x["FIsSelected"].Object2Int(0) == 1)
                                            .DistinctBy(x => x["FRECEIVERID"])
                                            .Select(x => x["FNAME"].Object2String());
                // Selected names, taken once per receiver id, are joined with a full-width comma.
                // For example, A and B become "A，B".
                mulReceiver = string.Join("，", names);
            }
            this.Model.SetValue("FMulReceiver", mulReceiver);
            this.View.UpdateView("FMulReceiver");
        }

        public override void AfterMobileUpload(MobileUploadEventArgs e)
        {
            base.AfterMobileUpload(e);
            //获取上传的文件列表
            var fileArray = e.FileNameArray;
            // A file is skipped with an error message when its temp name is blank, when its
            // original name fails the whitelist, when reading it returns null, or when the
            // file-server upload fails.
            foreach (FiledUploadEntity savedFile in fileArray)
            {
                var tempFileName = ObjectUtils.GetString(savedFile.FileName);
                var oldFileName = ObjectUtils.GetString(savedFile.OldName);
                var withOutExition = Path.GetFileNameWithoutExtension(oldFileName);

                //检查上传的文件名称
                if (tempFileName.IsNullOrEmptyOrWhiteSpace())
                {
                    View.ShowErrMessage(ResManager.LoadKDString("附件名称为空，上传失败", "00215573030049076", SubSystemType.WF));
                    continue;
                }

                var attachName = ObjectUtils.GetString(savedFile.OldName);
                // The whitelist is checked against the original file name, not the temp name.
                var checkResult = FileServerHelper.ValidateWhiteList(base.Context, attachName);
                if (!checkResult.Success)
                {
                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("附件“{0}”上传失败，{1}", "00215573030049077", SubSystemType.WF), oldFileName, checkResult.Message));
                    continue;
                }

                // Item1 holds the file bytes and Item2 the thumbnail id. A null result is reported
                // as an image compression error.
                Tuple<byte[], string> imageByte = _attachHelper.GetFile(tempFileName, _tempDirPath, false);
                if (imageByte == null)
                {
                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("附件“{0}”上传失败：图片压缩出错", "00215573030049078", SubSystemType.WF), oldFileName));
                    continue;
                }
                FlowFileUploadEntity flowFile = new FlowFileUploadEntity();
                flowFile.FileId = savedFile.FileId;
                flowFile.FileStorage = _fileStorageType;
                // With storage type 0, the bytes and thumbnail id travel in the entity. Otherwise
                // only the file-server id returned by the upload is kept.
                if (_fileStorageType == 0)
                {
                    flowFile.Attachment = imageByte.Item1;
                    flowFile.ThumbnailId = imageByte.Item2;
                }
                else
                {
                    var uploadResult = UploadAttachment(savedFile.OldName, imageByte.Item1);
                    if (uploadResult.Success)
                    {
                        flowFile.FlowFileId = uploadResult.FileId;
                    }
                    else
                    {
                        View.ShowErrMessage(string.Format(ResManager.LoadKDString("附件“{0}”上传失败，{1}", "00215573030049077", SubSystemType.WF), oldFileName, uploadResult.Message));
                        continue;
                    }
                }
                // The extension keeps its dot and follows the last dot in the name, so "a.b.jpg"
                // gives ".jpg". A name with no dot leaves ExtName unset.
                int pos = attachName.LastIndexOf('.');
                if (pos >= 0)
                {
                    flowFile.ExtName = attachName.Substring(pos);
                }

                flowFile.AttachmentName = attachName;
                // Size in kilobytes, rounded to two places. For example, 1536 bytes gives 1.5, and
                // null bytes give 0.
                flowFile.AttachmentSize = imageByte.Item1 != null ? Math.Round(imageByte.Item1.Length / Unit, 2) : 0;
                // This temp path is deleted after submit.
                var newPath = _tempDirPath + System.IO.Path.DirectorySeparatorChar + tempFileName;
                flowFile.FileFullPath = newPath;
                var file = _attachments.FirstOrDefault(x => x.FileId == flowFile.FileId); 
                // A repeated FileId keeps the first entry. With file-server storage, though, the
                // repeated file has already been uploaded.
                if (file == null)
                {
                    _attachments.Add(flowFile);
                }
            }
        }

        /// <summary>
        /// Sends the bytes in chunks of at most 3 &lt;&lt; 20 = 3,145,728 bytes, marking the final
        /// chunk with Last. For example, 7 MiB goes as 3, 3 and 1 MiB. The first failed chunk's
        /// result is returned immediately. An empty array sends nothing and returns success with a
        /// null FileId.
        /// </summary>
        private FileUploadResult UploadAttachment(string fileName, byte[] dataBuff)
        {
            UpDownloadService upDownServer = new UpDownloadService();
            int offset = 0;
            int size = 0;
            string fileId = null;
            byte[] tempBuf = null;
            while (offset < dataBuff.Length)
            {
                //每次最大上传3M
                size = dataBuff.Length - offset >= (3 << 20) ? (3 << 20) : (dataBuff.Length - offset);
                tempBuf = new byte[size];
                Array.Copy(dataBuff, offset, tempBuf, 0, size);
                offset += size;

                using (var ms = new MemoryStream(tempBuf))
                {
                    var fileInfo = new TFileInfo
                    {
                        FileId = fileId,
                        FileName = fileName,
                        CTX = Context,
                        Last = offset >= dataBuff.Length,//是否是最后一个分段
                        Stream = ms
                    };
                    var uploadResult = upDownServer.UploadAttachment(fileInfo);
                    // The FileId from each response goes with the next chunk, so every chunk after
                    // the first refers to the same server file.
                    fileId = uploadResult.FileId;
                    if (!uploadResult.Success)
                    {
                        return uploadResult;
                    }
                }
            }

            return new FileUploadResult { Success = true, FileId = fileId };
        }

        public override void MobileDeleteFile(MobileDeleteFileEventArgs e)
        {
            base.MobileDeleteFile(e);
            List<Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File> fileList = e.FileNameArray;
            // An empty list is ignored. Otherwise only the first file's id is matched, and its
            // entry is removed from _attachments if found.
            if (fileList.Count == 0)
            {
                return;
            }
            var deleteAttach = _attachments.Where(x => x.FileId == fileList[0].FileID).FirstOrDefault();
            if (deleteAttach != null)
            {
                _attachments.Remove(deleteAttach);
            }
        }
    }
}
