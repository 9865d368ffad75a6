/*
 * Describes an attachment panel on a bill form that shows the bill's attachments either as an
 * embedded attachment list form or as a single file-upload control, depending on FileDisplayStyle.
 * CreateControl builds the client JSON: list style or design mode keeps the panel JSON, while
 * control style wraps an upload editor in an item container. At runtime LoadAttachmentList needs a
 * bill view and an AttachmentKey. In list style it opens or refreshes a child list form filtered
 * by the key. In control style it loads the attachment rows, sends them to the control, caches
 * them in the view session, then sets the action flags and the maximum upload size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ElementMetadata; 
using Kingdee.BOS.Core.Objects.Attachment;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.ComponentModel;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.DynamicForm.Operation;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 附件管理容器外观元素
    /// </summary>
    [Serializable]
    public class AttachmentListAppearance : PanelAppearance
    {
        /// <summary>
        /// Element type id set by the constructor and named as the serialization default of
        /// ElementType.
        /// </summary>
        private const int ELEMENT_ID = 99;
        /// <summary>
        /// 新上传获旧上传的文件信息构成的json数组的key的名称
        /// </summary>
        private const string NewValue = "NewValue";

        /// <summary>
        /// 新上传获旧上传的文件信息构成的json数组的key的名称
        /// </summary>
        private const string OldValue = "OldValue";

        /// <summary>
        /// 文件展现名称
        /// </summary>
        private const string FileName = "FileName";

        /// <summary>
        /// 服务器文件名称
        /// </summary>
        private const string ServerFileName = "ServerFileName";

        /// <summary>
        /// 文件长度
        /// </summary>
        private const string FileLength = "FileLength";

        /// <summary>
        /// 附件的Key
        /// </summary>
        private const string AttaKey = "Key";
        /// <summary>
        /// Column read from each attachment row as its id; it becomes the item's Key and, when the
        /// row has no file id, the first part of the fallback server file name.
        /// </summary>
        private const string AttaId = "Id";

        /// <summary>
        /// 附件名称
        /// </summary>
        private const string AttachmentName = "AttachmentName";

        /// <summary>
        /// 附件大小
        /// </summary>
        private const string AttachmentSize = "AttachmentSize";

        /// <summary>
        /// 文件Id
        /// </summary>
        private const string FileId = "FileID";

        /// <summary>
        /// 文件上传权限点
        /// </summary> 
        private const string FileUploadPermItem = "fc118492fd6945bba5d6b9aad1532828";

        /// <summary>
        /// 文件下载权限点
        /// </summary> 
        private const string FileDownloadPermItem = "545c2a34761373";

        /// <summary>
        /// 文件在线预览权限点
        /// </summary> 
        private const string FileOnlineViewPermItem = "545c2a67761375";

        /// <summary>
        /// 文件删除权限点
        /// </summary> 
        private const string FileDeletePermItem = "5f5c7f803026e2";


        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(ELEMENT_ID)]
        [SimpleProperty()]
        public override int ElementType
        {
            get { return base.ElementType; }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 附件关联的属性名
        /// </summary>
        [SimpleProperty()]
        public string CtrlEntityKey { get; set; }

        /// <summary>
        /// 列表显示样式的附件展现风格
        /// </summary> 
        [DefaultValue(0)]
        [SimpleProperty()]
        public int FileDisplayStyle { get; set; }

        /// <summary>
        /// 是否为列表显示样式
        /// </summary>
        public bool IsListDisplayStyle
        {
            // Only FileDisplayStyle 0, the default, counts as list style; any other value selects
            // the upload-control branches of CreateControl, IsLocked and LoadAttachmentList.
            get
            {
                return FileDisplayStyle == 0;
            }
        }

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public AttachmentListAppearance(string key)
            : base(key)
        {
            // Runs after the PanelAppearance constructor and overwrites the 1012 it sets.
            this.ElementType = AttachmentListAppearance.ELEMENT_ID;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AttachmentListAppearance()
            : this("")
        {
        }

        #endregion

        #region 生成客户端数据

        /// <summary>
        /// List style and design mode return the plain panel JSON from PanelAppearance; otherwise
        /// the panel JSON becomes an upload-labelled item container whose single item is the editor
        /// from CreateEditorControl.
        /// </summary>
        public override JSONObject CreateControl()
        {
            var control = base.CreateControl();
            if (this.IsListDisplayStyle || this.Design)
            {
                return base.CreateControl();
            }
            else
            {
                //控件样式需要创建 主容器
                control.Put("labelText", ResManager.LoadKDString("上传文件", "00215199000015177", SubSystemType.WEB));
                // Overwrites the panel xtype put by PanelAppearance.CreateControl, so the client
                // builds a container instead of a panel.
                control.Put("xtype", "kditemcontainer");
                control.Put("mustinput", false);

                //创建子控件
                JSONObject Item = this.CreateEditorControl();
                control.Put("item", Item);
            }
            return control;
        }

        /// <summary>
        /// 创建编辑态控件
        /// </summary>
        /// <returns></returns>
        private JSONObject CreateEditorControl()
        {
            // The editor options are fixed here (maxsize -1, multi-select, download and online
            // view on, upload service path); LoadAttachmentList later sends MaxFileLength and the
            // IsCan flags as custom properties of the same control.
            JSONObject control = new JSONObject();

            control.Put("xtype", "kdfileupload_Galaxy");
            control.Put("name", this.Caption.ToString());
            control.Put("maxsize", -1);
            control.Put("canmulselect", 1);
            control.Put("serverpath", PathUtils.GetServerPath(KeyConst.FILEUPLOADSERVICES_PATH));
            control.Put("iscandownland", true);
            control.Put("iscanonlineview", true);
            control.Put("ctrltype", 1);
            return control;
        }


        /// <summary>
        /// 判断控件是否只读
        /// </summary> 
        public override bool IsLocked(OperationStatus operationStatus)
        {
            // Only control style can be locked, and only in ADDNEW or VIEW status. For example,
            // FileDisplayStyle 1 with ADDNEW gives true, while FileDisplayStyle 0 gives false for
            // every status.
            return !this.IsListDisplayStyle && (operationStatus == OperationStatus.ADDNEW || operationStatus == OperationStatus.VIEW);
        }

        #endregion


        /// <summary>
        /// 加载附件管理容器
        /// </summary>
        /// <param name="view"></param>
        /// <param name="attachmentKey"></param>
        public void LoadAttachmentList(IDynamicFormView view, AttachmentKey attachmentKey)
        {
            // A view that is not a bill view, a null key, or a form without a control under this
            // Key ends the call without loading anything.
            IBillView billView = view as IBillView;
            if (billView == null || attachmentKey == null)
            {
                return;
            }
            Control control = billView.GetControl(this.Key);
            if (control == null)
            {
                return;
            }
            // When the model reports a storage type other than 0, the upload2attachment service
            // URLs and the download page are set as custom properties; with type 0 they are left
            // as they are.
            if (billView.Model.GetFileStorgaeType() != 0)
            {
                control.SetCustomPropertyValue("ExtandUrl", "FileUpLoadServices/FileService.svc/upload2attachment/");
                control.SetCustomPropertyValue("UpUrl", "FileUpLoadServices/FileServiceHandler.ashx?method=upload2attachment");
                control.SetCustomPropertyValue("ExDownLoadUrl", "FileUpLoadServices/download.aspx");
            }
            if (this.IsListDisplayStyle)
            {
                #region 列表显示样式
                // The page id joins this Key, the bill PageId and the attachment form id. For
                // example, key FAttach on page P1 gives FAttach_P1_BOS_Attachment_List, so each
                // panel on each bill page has its own list and a repeated call finds the one
                // already shown.
                var viewId = string.Format("{0}_{1}_{2}_List", this.Key, billView.PageId, "BOS_Attachment");
                IDynamicFormView listView = billView.GetView(viewId);
                if (listView == null)
                {
                    // First load: the attachment list form opens inside this panel (TagetKey is
                    // this Key), filtered by the key's list filter, with the attachment key and
                    // the control mode passed as custom parameters.
                    ListShowParameter listfrmParam = new ListShowParameter();
                    listfrmParam.CustomParams.Add("AttachmentKey", AttachmentKey.ConvertToString(attachmentKey));
                    listfrmParam.CustomParams.Add("AttachmentMode", "control");
                    listfrmParam.OpenStyle.ShowType = ShowType.InContainer;
                    listfrmParam.FormId = "BOS_Attachment";
                    listfrmParam.MultiSelect = true;
                    listfrmParam.PageId = viewId;
                    listfrmParam.Width = 800;
                    listfrmParam.Height = 500;
                    listfrmParam.OpenStyle.TagetKey = this.Key;
                    listfrmParam.ListFilterParameter.Filter = attachmentKey.GetListFilter();
                    listfrmParam.IsLookUp = false;
                    listfrmParam.IsShowQuickFilter = false;
                    billView.ShowForm(listfrmParam);
                }
                else
                {
                    // Later loads reuse the open list. The new key replaces the old custom
                    // parameter, the filter string is replaced only when the model is an
                    // IListModel, and the list is then refreshed and passed to
                    // SendDynamicFormAction.
                    listView.OpenParameter.SetCustomParameter("AttachmentKey", AttachmentKey.ConvertToString(attachmentKey));
                    if (listView.Model is IListModel)
                    {
                        ((IListModel)listView.Model).FilterParameter.FilterString = attachmentKey.GetListFilter();
                    }
                    listView.Refresh();
                    billView.SendDynamicFormAction(listView);
                }
                #endregion 列表显示样式
            }
            else
            {
                #region 控件显示样式
                // Control style reads rows through the key's metadata, so a null Metadata is
                // raised as a KDException before any query is built.
                if (attachmentKey.Metadata == null)
                {
                    throw new KDException("BOS", ResManager.LoadKDString("附件参数传递有误，附件明细元数据对象为空。", "00215199000005321", SubSystemType.WEB));
                }

                // Uses the same list filter as list style, against the attachment metadata's
                // business info; the object type below is built only from the listed fields.
                QueryBuilderParemeter param = new QueryBuilderParemeter
                {
                    BusinessInfo = attachmentKey.Metadata.BusinessInfo,
                    FilterClauseWihtKey = attachmentKey.GetListFilter()
                };

                List<string> entitykeys = new List<string>
                {
                    "FID",
                    "FEntryKey",
                    "FInterID",
                    "FEntryInterID",
                    "FBillNo",
                    "FBillType",
                    "FAttachmentName",                              //显示名称
                    "FAttachmentSize",                              //文件大小
                    "FaliasFileName",                               //原文件名称,
                    "FExtName",                                     //文件扩展名
                    "FAttachmentDes",                               //备注
                    "FModifyMen",                                   //修改人
                    "FCreateMen",                                   //创建人
                    "FFileId",                                       //保存文件用的引用ID
                    "FFileStorage",                                  //文件存储方式：数据库、阿里云、华为云......
                    "FIsAllowDownLoad",                              //是否允许下载
                    "FThumbnailId",                                  //文件显示用的引用ID

                };
                DynamicObjectType dyType = attachmentKey.Metadata.BusinessInfo.GetSubBusinessInfo(entitykeys).GetDynamicObjectType();
                DynamicObject[] attachments = billView.Model.LoadReferenceDataBatch(dyType, param);
                JSONObject data = new JSONObject();
                data[OldValue] = null;

                JSONArray newval = new JSONArray();
                List<AttachmentInfo> attaList = new List<AttachmentInfo>();
                foreach (var att in attachments)
                {
                    JSONObject item = new JSONObject();
                    string filename = ObjectUtils.GetString(att[AttachmentName]);
                    item[FileName] = filename;
                    string fileid = ObjectUtils.GetString(att[FileId]);
                    string attaId = ObjectUtils.GetString(att[AttaId]);
                    // A row without a file id gets the id, a space and the display name as its
                    // server name. For example, id 1001 and name a.pdf give "1001 a.pdf".
                    if (fileid.IsNullOrEmptyOrWhiteSpace())
                    {
                        fileid = string.Format("{0} {1}", attaId, filename);
                    }
                    item[ServerFileName] = fileid;
                    item[AttaKey] = attaId;
                    // FileLength is AttachmentSize times Unit (1024), converted to a long; for
                    // example, 2.5 gives 2560, and an empty size gives 0. decimal.Parse uses the
                    // current culture and throws on text that is not a number.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(att[AttachmentSize]))
                    {
                        item[FileLength] = System.Convert.ToInt64((decimal.Parse(att[AttachmentSize].ToString()) * Unit));
                    }
                    else
                    {
                        item[FileLength] = 0;
                    }
                    newval.Add(item);
                    // Each row also becomes an AttachmentInfo, so the session cache has the same
                    // order and count as the NewValue array.
                    attaList.Add(AttachmentInfo.Parst(att));
                }
                data[NewValue] = newval;
                // After the value is sent, the key is stored in the bill's open parameters and the
                // AttachmentInfo list is cached in the session under the upper-cased Key plus
                // _AttachmentInfos (fattach gives FATTACH_AttachmentInfos). Menu flags and the
                // size limit are applied only after that.
                control.SetValue(data);

                // 附件管理模式需要的参数
                billView.OpenParameter.SetCustomParameter("AttachmentKey", AttachmentKey.ConvertToString(attachmentKey));
                // 缓存附件明细信息
                billView.Session[this.Key.ToUpperInvariant() + "_AttachmentInfos"] = attaList;

                // 初始化菜单状态
                this.InitFileMenuStatus(billView, attachmentKey);

                // 设置文件上传的最大文件值
                this.SetFileUploadMaxSize(billView, attachmentKey);
                #endregion 控件显示样式
            }
        }


        /// <summary>
        /// In VIEW status the control is disabled and upload and delete are switched off without a
        /// permission check; a null OpenParameter counts as not VIEW. Download and online view are
        /// always checked. Each check sends the bill InterID and one permission item to
        /// FuncPermissionAuth and reads only the first result: a failed result or an empty or null
        /// list turns the flag off, and otherwise it is on. Menus locked for the bill's current
        /// field value can then turn flags off, never on.
        /// </summary>
        private void InitFileMenuStatus(IBillView billView, AttachmentKey attachmentKey)
        {
            Control fileUpLoadCtrl = billView.GetControl(this.Key);
            fileUpLoadCtrl.Visible = true;
            if (billView.OpenParameter != null && billView.OpenParameter.Status == OperationStatus.VIEW)
            {
                fileUpLoadCtrl.SetCustomPropertyValue(FS_DISABLED, true);
            }
            else
            {
                fileUpLoadCtrl.SetCustomPropertyValue(FS_DISABLED, false);
            }

            // 添加附件权限点，上传、查看、在线预览、删除
            // 先将附件管理上面的按钮控制权限和单据上的功能权限重新拆分开来
            List<PermissionAuthResult> authResultList;
            PermissionAuthResult authResult;
            if (billView.OpenParameter != null && billView.OpenParameter.Status == OperationStatus.VIEW)
            {
                fileUpLoadCtrl.SetCustomPropertyValue("IsCanUpload", false);
            }
            else
            {
                authResultList = ((IDynamicFormModel)billView.Model).FuncPermissionAuth(new string[] { attachmentKey.BillInterID }, FileUploadPermItem, null, false);
                if (authResultList != null && authResultList.Count > 0)
                {
                    authResult = authResultList.FirstOrDefault();
                    if (authResult != null && !authResult.Passed)
                    {
                        fileUpLoadCtrl.SetCustomPropertyValue("IsCanUpload", false);
                    }
                    else
                    {
                        fileUpLoadCtrl.SetCustomPropertyValue("IsCanUpload", true);
                    }
                }
                else
                {
                    fileUpLoadCtrl.SetCustomPropertyValue("IsCanUpload", false);
                }
            }

            authResultList = ((IDynamicFormModel)billView.Model).FuncPermissionAuth(new string[] { attachmentKey.BillInterID }, FileDownloadPermItem, null, false);
            if (authResultList != null && authResultList.Count > 0)
            {
                authResult = authResultList.FirstOrDefault();
                if (authResult != null && !authResult.Passed)
                {
                    fileUpLoadCtrl.SetCustomPropertyValue("IsCanDownland", false);
                }
                else
                {
                    fileUpLoadCtrl.SetCustomPropertyValue("IsCanDownland", true);
                }
            }
            else
            {
                fileUpLoadCtrl.SetCustomPropertyValue("IsCanDownland", false);
            }

            authResultList = ((IDynamicFormModel)billView.Model).FuncPermissionAuth(new string[] { attachmentKey.BillInterID }, FileOnlineViewPermItem, null, false);
            if (authResultList != null && authResultList.Count > 0)
            {
                authResult = authResultList.FirstOrDefault();
                if (authResult != null && !authResult.Passed)
                {
                    fileUpLoadCtrl.SetCustomPropertyValue("IsCanOnlineView", false);
                }
                else
                {
                    fileUpLoadCtrl.SetCustomPropertyValue("IsCanOnlineView", true);
                }
            }
            else
            {
                fileUpLoadCtrl.SetCustomPropertyValue("IsCanOnlineView", false);
            }

            if (billView.OpenParameter != null && billView.OpenParameter.Status == OperationStatus.VIEW)
            {
                fileUpLoadCtrl.SetCustomPropertyValue("IsCanDelete", false);
            }
            else
            {
                authResultList = ((IDynamicFormModel)billView.Model).FuncPermissionAuth(new string[] { attachmentKey.BillInterID }, FileDeletePermItem, null, false);
                if (authResultList != null && authResultList.Count > 0)
                {
                    authResult = authResultList.FirstOrDefault();
                    if (authResult != null && !authResult.Passed)
                    {
                        fileUpLoadCtrl.SetCustomPropertyValue("IsCanDelete", false);
                    }
                    else
                    {
                        fileUpLoadCtrl.SetCustomPropertyValue("IsCanDelete", true);
                    }
                }
                else
                {
                    fileUpLoadCtrl.SetCustomPropertyValue("IsCanDelete", false);
                }
            }

            // 根据单据单据控件权限配置项，修改权限状态
            AttachmentMenuControlInfo controlInfo = billView.BillBusinessInfo.GetForm().AttachmentMenuControlInfo;
            // With no menu control info on the form, the permission results above stand unchanged.
            if (controlInfo != null)
            {
                // The field value is compared as a string with each item's StatusValue; for
                // example, a field holding B applies only the items whose StatusValue is B, and
                // every matching item applies.
                string value = ObjectUtils.GetString(((IDynamicFormModel)billView.Model).GetValue(controlInfo.ControlField));
                foreach (ControlStatusItem item in controlInfo.ControlStatusItems)
                {
                    if (item.StatusValue != value)
                    {
                        continue;
                    }
                    if ((item.LockedListMenuItem != null) && (!item.LockedListMenuItem.IsEmpty()))
                    {
                        foreach (LockedMenu menu in item.LockedListMenuItem)
                        {
                            // Menu keys match without regard to case: tbNew locks upload,
                            // tbbtnDownLoad locks download, tbbtn_OnLineView locks online view and
                            // tbbtnDel locks delete; other keys are ignored.
                            if (StringUtils.EqualsIgnoreCase(menu.MenuKey, "tbNew"))
                            {
                                fileUpLoadCtrl.SetCustomPropertyValue("IsCanUpload", false);
                            }
                            else if (StringUtils.EqualsIgnoreCase(menu.MenuKey, "tbbtnDownLoad"))
                            {
                                fileUpLoadCtrl.SetCustomPropertyValue("IsCanDownland", false);
                            }
                            else if (StringUtils.EqualsIgnoreCase(menu.MenuKey, "tbbtn_OnLineView"))
                            {
                                fileUpLoadCtrl.SetCustomPropertyValue("IsCanOnlineView", false);
                            }
                            else if (StringUtils.EqualsIgnoreCase(menu.MenuKey, "tbbtnDel"))
                            {
                                fileUpLoadCtrl.SetCustomPropertyValue("IsCanDelete", false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Relies on the Metadata null check made earlier in LoadAttachmentList. If the metadata
        /// layout has a FileUpdate appearance, its MaxSize is sent to the control as MaxFileLength;
        /// if it has none, no limit is set here.
        /// </summary>
        private void SetFileUploadMaxSize(IBillView billView, AttachmentKey attachmentKey)
        {
            //如果存在输入附加信息页面，则读取元数据里面输入附加信息页面中配置的最大文件大小
            LayoutInfo layoutInfo = attachmentKey.Metadata.GetLayoutInfo();
            FileUpdateAppearance fileUpdateAppearance = layoutInfo.GetAppearance("FileUpdate") as FileUpdateAppearance;
            if (fileUpdateAppearance != null)
            {
                Control fileUpLoadCtrl = billView.GetControl(this.Key);

                fileUpLoadCtrl.SetCustomPropertyValue("MaxFileLength", fileUpdateAppearance.MaxSize);
            }
        }
        /// <summary>
        /// 单位值1024
        /// </summary>
        private static readonly Decimal Unit = 1024;
    }
}
