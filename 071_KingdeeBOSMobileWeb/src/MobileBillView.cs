/*
 * Hosts a mobile bill page whose real data and logic live in a source bill view, a
 * BillViewForMobile opened from the PC-side form metadata that this form's MobileBillForm points
 * to. Setup runs in order: SetBusinessInfo loads and caches that metadata, InitModel opens the
 * source view in EDIT status for the requested primary key and links the two views, and
 * CreateModelData loads the source data, fills defaults for new bills and sets attachment counts.
 * After that, postbacks, value updates, F7, flex clicks and entry row counts on MobileProxyField
 * or MobileProxyEntryEntity items go to the source view or model under the source key, and
 * everything else goes to the base mobile view. Uploaded and deleted files are written into the
 * model value of the proxy control, named operations may be taken over by registered handlers, and
 * Close, Dispose and CloseByBillView break the link between the two views.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Configuration;
using System.IO;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Web.FileServer;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Mobile.Metadata.EnitiyElement;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Web.OperationHandlers;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile.Metadata.ControlElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Mobile.Web.DefaultValues;
using Kingdee.BOS.Performance;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Serialization;

namespace Kingdee.BOS.Mobile.Web
{
    /// <summary>
    /// 移动端单据视图类
    /// 
    /// </summary>
    public class MobileBillView : MobileView, IMobileBillView
    {
        /// <summary>
        /// Set by SetBusinessInfo from the metadata cache. InitModel uses it to open the source
        /// view and UpdateBillViewForMobile uses it to reopen one, so both depend on
        /// SetBusinessInfo having run first.
        /// </summary>
        FormMetadata _sourceformMetadata;
        /// <summary>
        /// 移动端对应PC端单据视图meta数据
        /// </summary>
        public FormMetadata SourceformMetadata
        {
            get { return _sourceformMetadata; }
            set { _sourceformMetadata = value; }
        }

        /// <summary>
        /// 表单插件
        /// </summary>
        protected new MobileBillViewPlugInProxy EventsProxy
        {
            // Narrows the base proxy so the bill-operation events below can be fired; the cast
            // throws InvalidCastException if the base proxy is of any other type.
            get { return (MobileBillViewPlugInProxy)base.EventsProxy; }
        }

        /// <summary>
        /// 只读取不可编辑对应的移动端单据模型
        /// </summary>
        public IBillModel BillModel { get; private set; }

        /// <summary>
        /// 只读取不可编辑移动端单据视图
        /// </summary>
        public IBillView BillView { get; private set; }

        /// <summary>
        /// 创建数据绑定器
        /// </summary>
        /// <returns></returns>
        protected override IDynamicFormDataBinder CreateDataBinder()
        {
            // Uses a MobileBillDataBinder in place of the base binder.
            return new MobileBillDataBinder();
        }

        /// <summary>
        /// Runs the base model setup, then loads the source bill's data, then sets attachment
        /// counts. The counts go last so they overwrite whatever the load or defaults left in the
        /// attachment controls.
        /// </summary>
        protected override void CreateModelData()
        {
            base.CreateModelData();

            ((BillViewForMobile)BillView).IsLoadDataed = false;

            // IsLoadDataed is false for the whole LoadData call and true only after it returns;
            // UpdateBillViewForMobile uses the same bracket around its own load.
            BillView.LoadData();

            ((BillViewForMobile)BillView).IsLoadDataed = true;

            //设置默认值
            if (OpenParameter.PkValue == null || string.IsNullOrWhiteSpace(OpenParameter.PkValue.ToString()))
            {
                // Defaults are applied only when there is no usable primary key, that is a new
                // bill; a null or whitespace PkValue both count as new, and an opened bill keeps
                // its loaded values.
                DefaultValueSetting.SetDefaultValues(this);
            }

            //重置附件的数量
            string attachmentNum = string.Empty;
            // The count is worked out once, on the first attachment appearance found, and the same
            // string is given to every later one. For example, two attachment buttons on a bill
            // with three stored attachments cost one query, and both buttons get "3".
            this.LayoutInfo.Appearances.ForEach(a =>
            {
                if (a is MobileAttachAppearance)
                {
                    if (string.IsNullOrWhiteSpace(attachmentNum))
                    {
                        // A null key means nothing can be attached yet, so "0" is used without
                        // querying; a non-null but blank key still goes to the query.
                        if (OpenParameter.PkValue == null)
                        {
                            attachmentNum = "0";
                        }
                        else
                        {
                            DynamicObject[] array = this.GetFormAttachs();
                            // The count is the number of header-level attachment records
                            // GetFormAttachs loads; a null result counts as "0".
                            attachmentNum = array != null ? array.Length.ToString() : "0";
                        }
                    }

                    MobileAttachAppearance appearance = a as MobileAttachAppearance;
                    // The count is pushed to the client as the control's "value" custom property,
                    // not stored in the model.
                    this.GetControl(appearance.Key).SetCustomPropertyValue("value", attachmentNum);
                }

            });
        }

        /// <summary>
        /// Builds the business info used for the source side. The base call runs first so
        /// BusinessInfo describes this mobile form before its proxy fields are read.
        /// </summary>
        protected override void SetBusinessInfo(DynamicFormOpenParameter param)
        {
            base.SetBusinessInfo(param);

            // Throws InvalidCastException unless the form is a MobileBillForm, which supplies
            // BillFormId for the lookup below.
            MobileBillForm form = (MobileBillForm)this.BusinessInfo.GetForm();

            // Collects the ControlFieldKey of every MobileProxyField; the query is lazy and only
            // runs at ToList below.
            IEnumerable<string> fKeys = from p in BusinessInfo.Elements
                                        where p is MobileProxyField
                                        select ((MobileProxyField)p).ControlFieldKey;

            // 查找原始单据 业务数据结构
            _sourceformMetadata = FormMetaDataCache.GetCachedFormMetaData(this.Context, form.BillFormId);
            // If no metadata exists for BillFormId, opening stops here with a
            // NullReferenceException that names the field.
            if (_sourceformMetadata == null)
                throw new NullReferenceException("SourceformMetadata is null.");
            // 从原始表单上取值
            BillBusinessInfo = _sourceformMetadata.BusinessInfo.GetSubBusinessInfo(fKeys.ToList());
        }

        /// <summary>打开单据视图
        /// 
        /// </summary>
        protected override void InitModel()
        {
            // TraceId is taken from the "KDApmTraceId" custom parameter only when it is still
            // blank, so a value set earlier wins. It is then passed to the source view open below.
            base.InitModel();
            if (string.IsNullOrWhiteSpace(TraceId) && OpenParameter.GetCustomParameter("KDApmTraceId") != null)
            {
                TraceId = OpenParameter.GetCustomParameter("KDApmTraceId").ToString();
            }
            // Opens the source view in EDIT status for the same primary key; a null PkValue is
            // passed through unchanged.
            BillViewForMobile billViewForMobile = OperationHandlerHelper.OpenSoureBillView(
                new SoureBillViewOpenParameter()
                {
                    Context = Context,
                    FormMetadata = _sourceformMetadata,
                    OperationStatus = OperationStatus.EDIT,
                    PKId = OpenParameter.PkValue,
                    TraceId = TraceId,
                });
            InitBillViewAndModel(billViewForMobile);
        }

        /// <summary>
        /// 初始化单据视图对象
        /// </summary>
        /// <param name="billViewForMobile"></param>
        private void InitBillViewAndModel(BillViewForMobile billViewForMobile)
        {
            // Registers the source view in the session manager under its own PageId and this
            // class's name, before any references are wired.
            SessionManager.GetOrAdd(billViewForMobile.PageId, GetType().Name, billViewForMobile as IDynamicFormViewService);
            // 注入输入参数。打开窗口参数对象IOpenParameters无法序列化，因此无法实现IDynamicViewServcie
            billViewForMobile.MobileView = this;
            // The source view gets a back-reference to this view and shares its session manager,
            // so both sides reach the same session.
            billViewForMobile.SetSessionManager(SessionManager);

            this.BillView = billViewForMobile;
            this.BillModel = billViewForMobile.Model;

            // The mobile model is told about the source model only when it implements
            // IMobileBillModel and a source model exists; otherwise this step is skipped silently.
            IMobileBillModel model = this.Model as IMobileBillModel;
            if (model != null && this.BillModel != null)
            {
                model.InitBillModel(this.BillModel);
            }
        }

        /// <summary>
        /// Swaps the source view for a freshly opened one built from the given page, layout,
        /// default bill type and business flow ids, for the same primary key. With no current
        /// source view it only logs and returns.
        /// </summary>
        internal void UpdateBillViewForMobile(string pageId,
                                                string layoutId,
                                                string defaultBillTypeId,
                                                string defaultBusinessFlowId)
        {
            if (BillView == null)
            {
                Logger.Info("BOS MOBILE", "MobileBillView.UpdateBillViewForMobile BillView is null");
                return;
            }
            IBillView oldbillview = this.BillView;
            // The old view is given new model data before the replacement is opened.
            oldbillview.CreateNewModelData();
            BillViewForMobile billViewForMobile = OperationHandlerHelper.OpenWebView(
                Context,
                SourceformMetadata,
                OperationStatus.EDIT,
                OpenParameter.PkValue,
                pageId,
                layoutId,
                defaultBillTypeId,
                defaultBusinessFlowId);
            // Rewiring comes before the old view is closed, so BillView and BillModel already
            // point at the new view when the old one shuts.
            InitBillViewAndModel(billViewForMobile);
            // The old view is closed only if it is a different instance. Its DataChanged flag is
            // cleared and its MobileView back-reference removed first, so it no longer points at
            // this mobile view while closing.
            if (oldbillview != null && oldbillview != BillView)
            {
                oldbillview.Model.DataChanged = false;
                if (oldbillview is BillViewForMobile)
                    (oldbillview as BillViewForMobile).MobileView = null;
                oldbillview.Close();
            }

            billViewForMobile.IsLoadDataed = false;

            // Data is loaded into the new view only after the old one is closed, inside the same
            // IsLoadDataed bracket as CreateModelData, and then UpdateView refreshes the client.
            billViewForMobile.LoadData();

            billViewForMobile.IsLoadDataed = true;

            billViewForMobile.UpdateView();

            // Marks the session's "FilterDirty" entry as true after every successful swap.
            Session["FilterDirty"] = true;
        }

        protected override void SetControlState()
        {
            // The base control state is applied first; head-field disabling then runs only when
            // the open status is EDIT.
            base.SetControlState();

            //根据状态判断用户视图
            if (OpenParameter.Status == OperationStatus.EDIT)
            {
                SetFieldEnabledByStatus();
            }
        }

        #region IBillView成员

        /// <summary>
        /// 只读移动端单据视图对象下的 DoPostBack 负责修改/通知还为修改不可编辑的控件的变化
        /// 所有的数据发生变化时 首先触发值发生变化事件,然后回发控件触发各种事件
        /// 这些事件主要是插件触发 列表可以通过调用各控件相关方法对控件做响应的操作<命令模式>
        /// 比如：列表调整宽度/调整顺序,列表焦点切换。
        /// 回发更新控件属性，比如：页签增加、删除、调整次序、下拉框 Items 调整、列表增加删除、焦点行切换、锁定行、也许还要考虑到多页显示情况
        /// </summary>
        /// <param name="key"></param>
        /// <param name="row"></param>
        /// <param name="value"></param>
        protected override void DoPostBack(string key, int row, object value)
        {
            // A proxy field posts back to the source model under its source field's key, and
            // nothing happens if the proxy has no source field. Any other key posts to this form's
            // own model. The model service takes its arguments as key, value, row, a different
            // order from this method's.
            Field field = this.BusinessInfo.GetField(key);
            if (field is MobileProxyField)
            {
                Field fieldFromAuditModel = (field as MobileProxyField).SourceField;
                if (fieldFromAuditModel == null)
                {
                    return;
                }
                ((IDynamicFormModelService)this.BillModel).PostBack(fieldFromAuditModel.Key, value, row);
                return;
            }
            else
            {
                ((IDynamicFormModelService)this.Model).PostBack(key, value, row);
            }

        }

        /// <summary>
        /// 更新单元格的值同步还是异步后续来确定
        /// 已明确 异步
        /// </summary>
        /// <param name="key"></param>
        /// <param name="row"></param>
        /// <param name="value"></param>
        public override void UpdateValue(string key, int row, object value)
        {
            // Proxy fields are updated through the source view's UpdateValue using the source
            // field key, and they skip the base update entirely.
            Field field = this.BusinessInfo.GetField(key);
            if (field is MobileProxyField)
            {
                MobileProxyField proxyField = field as MobileProxyField;
                ((BillViewForMobile)BillView).UpdateValue(proxyField.SourceField.Key, row, value);
                return;
            }
            base.UpdateValue(key, row, value);
        }

        /// <summary>
        /// 分页时,向Bill传递上一页回发的数据
        /// </summary>
        /// <param name="paras"></param>
        public override void AfterMobileUpload(JSONArray paras)
        {
            // Reads "key", "row" and "fieldNameArray" from each parameter object. When a name
            // appears in more than one object, the last one wins; for example
            // [{key:"F1"},{row:2,fieldNameArray:[...]}] gives key "F1" and row 2. If "row" never
            // appears, row stays -1.
            string key = string.Empty;
            int row = -1;
            List<FiledUploadEntity> fieldNameArray = new List<FiledUploadEntity>();
            foreach (var para in (List<object>)paras)
            {
                JSONObject paraObj = (JSONObject)para;
                if (paraObj.Keys.Contains("key"))
                {
                    key = (string)paraObj["key"];
                }
                if (paraObj.Keys.Contains("fieldNameArray"))
                {
                    // The array is turned back into JSON text and deserialized into upload
                    // entries, each carrying a success flag, file index, server file name and
                    // original name.
                    fieldNameArray = (List<FiledUploadEntity>)KDObjectConverter.DeserializeObject(((JSONArray)paraObj["fieldNameArray"]).ToJSONString(), typeof(List<FiledUploadEntity>));
                }
                if (paraObj.Keys.Contains("row"))
                {
                    // The unboxing cast needs the stored value to be an int; any other numeric
                    // type throws.
                    row = (int)paraObj["row"];
                }
            }

            // Proxy values are set only when at least one upload entry arrived, but the base
            // handler runs in every case.
            if (fieldNameArray.Count > 0)
            {
                this.SetMobileProxyFieldValue(key, fieldNameArray, row);
            }
            base.AfterMobileUpload(paras);
        }

        /// <summary>
        /// 设置源表单附件控件的值
        /// </summary>
        /// <param name="fieldNameArray"></param>
        /// <param name="key"></param>
        /// <param name="row"></param>
        private void SetMobileProxyFieldValue(string key, List<FiledUploadEntity> fieldNameArray, int row)
        {
            // The checks run in order: the control must exist, it must be a proxy appearance
            // (other controls return silently), its source appearance must exist, the upload list
            // must be non-empty, and the form id must be non-empty. The value is then written to
            // this form's model under the proxy key, in a shape chosen by the source appearance
            // type.
            Control proxyControl = this.GetControl(key);
            if (proxyControl == null)
            {
                this.ShowErrMessage(ResManager.LoadKDString("相关控件不存在！", "002498030032847", SubSystemType.MOBILE), string.Empty);
                return;
            }
            if (!(proxyControl.ControlAppearance is MobileProxyFieldAppearance))
            {
                return;
            }
            //获取源单的控件
            FieldAppearance fieldAppearance = (proxyControl.ControlAppearance as MobileProxyFieldAppearance).SourceFieldAppearance;
            if (fieldAppearance == null)
            {
                this.ShowErrMessage(ResManager.LoadKDString("来源单据相关控件不存在！", "002498030032848", SubSystemType.MOBILE), string.Empty);
                return;
            }

            if (fieldNameArray == null || fieldNameArray.Count == 0)
            {
                this.ShowErrMessage(ResManager.LoadKDString("上传到临时目录失败！", "002498030032850", SubSystemType.MOBILE), string.Empty);
                return;
            }
            IMobileBillView billView = this;
            string formId = ViewUtils.GetFormId(billView);
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(formId))
            {
                return;
            }
            IBillModel billModel = billView.BillModel;
            object saveValue = null;
            // Uploaded files are looked for under the application's physical path plus
            // KeyConst.TEMPFILEPATH; this needs HttpContext.Current, so it only works during a web
            // request.
            string basePathPhysical = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;//文件临时路径

            #region 附件
            // File-update fields store a Base64-serialized JSONArray of file objects. The current
            // value is decoded and each successful upload is appended, so earlier files are kept.
            if (fieldAppearance is FileUpdateFieldAppearance)
            {
                //旧值
                string oldValue = billView.Model.GetValue(key) == null ? string.Empty : billView.Model.GetValue(key).ToString();
                // An empty or null current value starts a new array instead of decoding.
                JSONArray fileArray = StringUtils.IsEmpty(oldValue) ? new JSONArray() : oldValue.DeserializeFromBase64<JSONArray>();
                foreach (var file in fieldNameArray)
                {
                    // A failed entry gets its own message with its FileIndex, and the loop goes on
                    // to the next file instead of stopping.
                    if (!file.IsSuccess)
                    {
                        this.ShowErrMessage(string.Format(ResManager.LoadKDString("{0}上传到临时目录失败！", "002498030032851", SubSystemType.MOBILE), file.FileIndex), string.Empty);
                        continue;
                    }
                    //源视图端读取值
                    string chaceFilePath = GetTempFilePath(basePathPhysical, file.FileName);
                    // A null path means the name resolved outside the temp folder; that case and a
                    // missing file are both reported per file and skipped.
                    if (chaceFilePath == null || !System.IO.File.Exists(chaceFilePath))
                    {
                        this.ShowErrMessage(string.Format(ResManager.LoadKDString("临时目录中不存在对应的文件{0}！", "002498030032852", SubSystemType.MOBILE), file.FileIndex), string.Empty);
                        continue;
                    }
                    JSONObject newFile = new JSONObject();//新值
                    // The whole file is read into memory and stored inline as FileContent, with
                    // FileLength and FileBytesLength both set to its byte count.
                    var datas = System.IO.File.ReadAllBytes(chaceFilePath);
                    newFile.Put("ServerFileName", file.FileName);
                    newFile.Put("FileName", file.OldName);
                    newFile.Put("FileLength", datas.Length);
                    newFile.Put("FileBytesLength", datas.Length);
                    newFile.Put("FileContent", datas);
                    // An entry is appended only when JSONArray.Contains finds no equal entry
                    // already present.
                    if (!fileArray.Contains(newFile))
                    {
                        fileArray.Add(newFile);
                    }
                }

                //文件组件为空，表示附件全部被成功的删除
                if (fileArray.Count == 0)
                {
                    this.ShowErrMessage(ResManager.LoadKDString("未找到成功上传到临时目录的文件！", "002498030032853", SubSystemType.MOBILE), string.Empty);
                    return;
                }
                saveValue = fileArray.SerializeToBase64();

                //设置值
                billView.Model.SetValue(key, saveValue, row);
            }
            #endregion

            else
            {
                // Every other field type takes only the first upload entry, and any further
                // entries are ignored.
                FiledUploadEntity fileUploadArgs = fieldNameArray[0];
                if (fileUploadArgs == null || !fileUploadArgs.IsSuccess)
                {
                    this.ShowErrMessage(ResManager.LoadKDString("上传到临时目录失败！", "002498030032850", SubSystemType.MOBILE), string.Empty);
                    return;
                }
                //源视图端读取值
                string chaceFilePath = GetTempFilePath(basePathPhysical, fileUploadArgs.FileName);

                if (chaceFilePath == null || !System.IO.File.Exists(chaceFilePath))
                {
                    this.ShowErrMessage(ResManager.LoadKDString("临时目录中不存在对应的文件！", "002498030032854", SubSystemType.MOBILE), string.Empty);
                    return;
                }
                // The bytes are read after the path check, so a name that resolves outside the
                // temp folder is never opened.
                var datas = System.IO.File.ReadAllBytes(chaceFilePath);

                #region 附件
                // Attachment, file-server image and picture fields send the bytes to the file
                // server and store the server file name it returns. An attachment field wraps it
                // in a one-element JSONArray of ServerFileName, FileName and FileLength, and the
                // other two store the plain string.
                if (fieldAppearance is AttachmentFieldAppearance || fieldAppearance is ImageFileServerFieldAppearance || fieldAppearance is PictureFieldAppearance)
                {
                    string resultServerFileNames = new FileServerService().UploadMobileAttachment(Context, fileUploadArgs.OldName, datas, 1048576);
                    if (!StringUtils.IsEmpty(resultServerFileNames))
                    {
                        //附件
                        if (fieldAppearance is AttachmentFieldAppearance)
                        {
                            JSONObject obj = new JSONObject();
                            obj.Put("ServerFileName", resultServerFileNames);
                            obj.Put("FileName", fileUploadArgs.OldName);
                            obj.Put("FileLength", 100);

                            JSONArray saveFiles = new JSONArray();
                            saveFiles.Add(obj);
                            billView.Model.SetValue(key, saveFiles, row);
                        }
                        else
                        {
                            billView.Model.SetValue(key, resultServerFileNames, row);
                        }
                        return;
                    }
                    else
                    {
                        // An empty server name counts as a failed upload; the message is shown and
                        // the model keeps its old value.
                        this.ShowErrMessage(ResManager.LoadKDString("上传到文件服务器失败！", "002498030032846", SubSystemType.MOBILE), string.Empty);
                        return;
                    }
                }
                #endregion
                #region 图片
                else
                {
                    // A plain image field stores the raw bytes as its value. Any source appearance
                    // type not matched above falls through with no value set and no message.
                    if (fieldAppearance is ImageFieldAppearance)
                    {
                        saveValue = datas;
                        billView.Model.SetValue(key, saveValue, row);
                    }
                }
                #endregion

            }
        }
        /// <summary>
        /// 获取临时目录下的文件路径，不在临时目录下时返回null
        /// </summary>
        private static string GetTempFilePath(string basePath, string fileName)
        {
            // Resolves the name against the temp folder and returns it only if it stays inside.
            // The base always gets a trailing separator, so "C:\app\temp" becomes "C:\app\temp\".
            // With that base, "a.png" returns "C:\app\temp\a.png", while "..\x.config" resolves to
            // "C:\app\x.config" and returns null. The separator also stops a sibling such as
            // "C:\app\temp2\" from matching.
            string baseFull = System.IO.Path.GetFullPath(basePath);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += System.IO.Path.DirectorySeparatorChar;
            }
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseFull, fileName));
            // The prefix test ignores case, matching how Windows treats paths.
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="paras"></param>
        /// <param name="row"></param>
        public override void MobileDeleteFile(string key, JSONArray paras, int row = -1)
        {
            // Controls that are not proxies hand the whole delete to the base. Proxy controls are
            // checked like an upload, their model value is rewritten, and the base delete runs
            // afterwards.
            Control proxyControl = this.GetControl(key);
            if (proxyControl == null)
            {
                this.ShowErrMessage(ResManager.LoadKDString("相关控件不存在！", "002498030032847", SubSystemType.MOBILE), string.Empty);
                return;
            }
            if (!(proxyControl.ControlAppearance is MobileProxyFieldAppearance))
            {
                base.MobileDeleteFile(key, paras, row);
                return;
            }
            //获取源单的控件
            FieldAppearance fieldAppearance = (proxyControl.ControlAppearance as MobileProxyFieldAppearance).SourceFieldAppearance;
            if (fieldAppearance == null)
            {
                this.ShowErrMessage(ResManager.LoadKDString("来源单据相关控件不存在！", "002498030032848", SubSystemType.MOBILE), string.Empty);
                return;
            }
            // A null or empty parameter list is reported as a failed delete and nothing is
            // changed.
            if (paras == null || paras.Count == 0)
            {
                this.ShowErrMessage(ResManager.LoadKDString("删除文件失败！", "002498030032849", SubSystemType.MOBILE), string.Empty);
                return;
            }
            IMobileBillView billView = this;
            string formId = ViewUtils.GetFormId(billView);
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(formId))
            {
                return;
            }
            IBillModel billModel = billView.BillModel;
            // An empty current value means there is nothing to remove, so the method returns
            // before the base delete runs.
            string value = billView.Model.GetValue(key).ToString();
            if (Kingdee.BOS.Util.StringUtils.IsEmpty(value))
            {
                return;
            }
            object saveValue = null;

            if (fieldAppearance is FileUpdateFieldAppearance)
            {
                JSONArray fileArray = value.DeserializeFromBase64<JSONArray>();
                // Removes every entry whose ServerFileName equals the "Name" in the first
                // parameter object, and only that first object is read. Walking from the end keeps
                // the unvisited indexes stable: deleting A from [A,B,A] removes index 2 and then
                // index 0, leaving [B].
                for (int i = fileArray.Count - 1; i >= 0; i--)
                {
                    string serverFileName = ((JSONObject)fileArray[i]).GetString("ServerFileName");
                    string deletedFileName = DictionaryUtils.GetString((IDictionary<string, object>)paras[0], "Name");
                    if (serverFileName == deletedFileName)
                    {
                        fileArray.Remove(fileArray[i]);
                    }
                }
                saveValue = fileArray.SerializeToBase64();
            }
            else
            {
                // Fields that are not file-update fields hold a single file, so deleting clears
                // the value to an empty string.
                saveValue = string.Empty;
            }
            //设置值
            billView.Model.SetValue(key, saveValue, row);
            // The base delete runs only after the model holds the new value.
            base.MobileDeleteFile(key, paras, row);

        }
        public override bool InvokeFormOperation(string operationNumber)
        {
            IOperationHandler handler;
            // A handler registered for this operation number takes over completely, and the base
            // operation runs only when none is found.
            if (OperationHandlerFactory.TryGetOperationHandler(operationNumber, out handler))
            {
                return handler.InvokeFormOperation(this, operationNumber);
            }

            return base.InvokeFormOperation(operationNumber);
        }

        public override bool InvokeFormOperation(IFormOperation op)
        {
            IOperationHandler handler;
            // Same dispatch as the overload above, keyed by the operation's FormOperation.Id.
            if (OperationHandlerFactory.TryGetOperationHandler(op.FormOperation.Id, out handler))
            {
                return handler.InvokeFormOperation(this, op);
            }

            return base.InvokeFormOperation(op);
        }

        public override void ButtonClick(string key, string menuKey)
        {
            ButtonAppearance buttonAppearance = this.LayoutInfo.GetButtonAppearance(key);
            // Attachment buttons need a saved bill, judged by the source model's primary key.
            // Without one, the message is shown through the source view; with one, the attachment
            // list opens.
            if (buttonAppearance is MobileAttachAppearance)
            {
                if (BillModel.GetPKValue() == null)
                {
                    this.BillView.ShowMessage(ResManager.LoadKDString("请先保存单据！", "002498000004962", SubSystemType.MOBILE));
                }
                else
                {
                    JumpAttachBill(key, menuKey);
                }
            }
            // The base click handling runs for every button, including attachment buttons after
            // the branch above.
            base.ButtonClick(key, menuKey);
        }

        #region F7和弹性域点击事件

        public override void F7ButtonClick(string key, string value, int row)
        {
            Field field = this.BusinessInfo.GetField(key);
            // F7 on a proxy field is handed to the source view under the source field key, and the
            // base F7 is skipped.
            if (field is MobileProxyField)
            {
                //调用原始移动端的F7方法，originView视图测需要处理打开单据视图的操作
                ((BillViewForMobile)BillView).F7ButtonClick(((MobileProxyField)field).SourceField.Key, value, row);
                return;
            }
            base.F7ButtonClick(key, value, row);
        }

        #region 弹性域点击事件
        public override void FlexTriggerClick(string key, string value, int row)
        {
            Field field = this.BusinessInfo.GetField(key);
            // Flex clicks on proxy fields go to the source view under the source field key, and
            // the base handling is skipped.
            if (field is MobileProxyField)
            {
                //调用原始移动端的弹性域点击事件
                ((BillViewForMobile)BillView).FlexTriggerClick(((MobileProxyField)field).SourceField.Key, value, row);
                return;
            }
            base.FlexTriggerClick(key, value, row);
        }

        /// <summary>
        ///备份文件，暂时不删除
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="row"></param>
        public void FlexTriggerClickBak(string key, string value, int row)
        {
            // Expects the key to name a proxy whose source is a RelatedFlexGroupField. It needs
            // the related base data value, lets plugins cancel or filter through BeforeFlexSelect,
            // loads the in-use flex items, and opens the flex form in a new main tab with
            // FlexTriggerCallBack as the result handler.
            int maxNumInTheFlexGroup = -1;
            int minNumInTheFlexGroup = -1;
            List<DynamicObject> flexs = new List<DynamicObject>();

            RelatedFlexGroupField relatedFlexgroupField = (((BusinessInfo.GetField(key) as MobileProxyField).SourceField) as RelatedFlexGroupField);

            DynamicObject relateObj = BillModel.GetValue(relatedFlexgroupField.RelatedBaseDataFlexGroupField, row) as DynamicObject;

            string relateValue = GetBaseDataValue(relateObj);
            // "-1" is GetBaseDataValue's marker for a missing related base data object.
            if (relateValue == "-1")
            {
                ShowMessage(ResManager.LoadKDString("没有录入关联基础资料信息，请核实！", "002130030012238", SubSystemType.MOBILE));
                return;
            }

            //获取关联基础资料属性
            BaseDataField basedataField = this.BillView.BusinessInfo.GetField(relatedFlexgroupField.RelatedBaseDataFlexGroupField) as BaseDataField;

            //根据获取弹性域列表： 
            BeforeFlexSelectEventArgs beforeFlexSelectEventArgs = new BeforeFlexSelectEventArgs(relatedFlexgroupField.RelatedBDFlexItemLinkField, key, row);

            // Plugins can set Cancel to stop here or set Filter; a null filter becomes an empty
            // string.
            EventsProxy.FireBeforeFlexSelect(beforeFlexSelectEventArgs);
            //被取消  
            if (beforeFlexSelectEventArgs.Cancel)
                return;

            //获取查询的过滤条件 
            string filterString = beforeFlexSelectEventArgs.Filter == null ? "" : beforeFlexSelectEventArgs.Filter;

            // The flex items come from the related base data field's controller and are filtered
            // by the plugin's filter string.
            List<DynamicObject> list = basedataField.Controller.GetInUseFlexItemInfo(Context, BillView.BusinessInfo,
                relatedFlexgroupField, relateObj, filterString, out maxNumInTheFlexGroup, out minNumInTheFlexGroup);

            //弹性域数据
            flexs = list;
            if (flexs != null && flexs.Count > 0)
            {
                //打开弹性域（层级结构）界面，Form类型为移动端自研分组列表
                //设置打开弹性域的参数
                MobileShowParameter showFlexForm = new MobileShowParameter();
                // The flex form receives its form id, the item list, the flex field's appearance
                // from the source layout, that appearance's current bound value for the row under
                // "objs", and the related base data field.
                showFlexForm.OpenStyle.ShowType = ShowType.MainNewTabPage;
                //弹性域表单Id
                string flexFormId = CommonHelper.GetFlexFormId(relatedFlexgroupField.RelatedBDFlexItemLinkField);
                showFlexForm.FormId = flexFormId;
                //自定义字段
                //已选择弹性域字符串
                showFlexForm.CustomComplexParams.Add("flexformid", flexFormId);
                showFlexForm.CustomComplexParams.Add("flexs", flexs);
                //弹性域字段控件
                var flexFieldApp = BillView.LayoutInfo.GetFieldAppearance(relatedFlexgroupField.Key) as RelatedFlexGroupFieldAppearance;
                showFlexForm.CustomComplexParams.Add("flexfieldapp", flexFieldApp);
                var objs = new JSONObject();

                //获取值 和 关联基础资料
                var uiModel = BillModel.GetEntityDataObject(relatedFlexgroupField.Entity, row);
                // The bound value is read from the source model's entity data for the given row,
                // so the flex form opens with the row's current choices.
                var args = new ControlBindValueArgs(BillView, row, uiModel);
                objs = flexFieldApp.GetBindValue(args);
                showFlexForm.CustomComplexParams.Add("objs", objs);
                //关联基础资料
                showFlexForm.CustomComplexParams.Add("bdField", basedataField);

                //打开弹性域（层级结构）界面
                ShowForm(showFlexForm, ((FormResult action) =>
                {
                    // The key and row are captured so the callback writes back to the same field
                    // and row.
                    FlexTriggerCallBack(key, row, action);
                }));
            }
            else
            {
                ShowMessage(ResManager.LoadKDString("没有维度信息或者所有维度被禁用,不需要录入，请核实！", "002130030012241", SubSystemType.MOBILE));
            }
        }

        /// <summary>
        /// 获取关联基础资料字段的值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private string GetBaseDataValue(DynamicObject obj)
        {
            // Returns the object's "Id" as a string, or "-1" when there is no object.
            string value = "-1";
            if (obj != null)
            {
                value = obj["Id"].ToString();
                if (value == null)
                {
                    value = "-1";
                }
            }
            return value;
        }

        /// <summary>
        /// Copies the flex form's returned values into the source view and then sets the flex
        /// object id. It returns with no change when no data comes back.
        /// </summary>
        private void FlexTriggerCallBack(string key, int row, FormResult formResult)
        {
            if (formResult.ReturnData == null)
            {
                return;
            }
            var flexField = (((this.BusinessInfo.GetField(key) as MobileProxyField).SourceField) as RelatedFlexGroupField);
            var appearance = this.BillView.LayoutInfo.GetFieldAppearance(flexField.Key) as RelatedFlexGroupFieldAppearance;
            // Values are written only when the source layout has a flex appearance with flex
            // layout info, and only for data fields that layout contains.
            if (appearance != null && appearance.RelateFlexLayoutInfo != null)
            {
                var objList = this.getobjList(key, row);

                //设置弹性域的值
                IDynamicFormModel iDynamicFormModel = formResult.ReturnData as IDynamicFormModel;

                foreach (var obj in objList)
                {
                    string dataFieldName = obj["FDataFieldName"].ToString();
                    var value = ((IDynamicFormModel)iDynamicFormModel).GetValue(dataFieldName);
                    // Note the placeholder order: {1} is the flex field key and {0} the data field
                    // name, so field "FAux" with data field "FF1" gives "$$FAux__FF1".
                    string key2 = string.Format("$${1}__{0}", dataFieldName, appearance.Field.Key);
                    if (appearance.RelateFlexLayoutInfo.ContainsKey(dataFieldName))
                    {
                        ((IDynamicFormViewService)BillView).UpdateValue(key2, row, value);                        
                    }
                }

                //设置弹性域默认值
                Kingdee.BOS.Orm.DataEntity.DynamicObject uiModel = BillModel.GetEntityDataObject(flexField.Entity, row);
                Kingdee.BOS.Orm.DataEntity.DynamicObject relateObj = BillModel.GetValue(flexField.RelatedBaseDataFlexGroupField, row) as Kingdee.BOS.Orm.DataEntity.DynamicObject;
                // After the values are written, the flex object id is set from the row's entity
                // data and its related base data object.
                CommonHelper.SetFlexObjectId(Context, this.BillView.BusinessInfo, flexField, uiModel, relateObj);
            }
        }

        /// <summary>
        /// Repeats FlexTriggerClickBak's item query with an empty filter and no BeforeFlexSelect
        /// event, so plugin filters do not affect which values the callback copies.
        /// </summary>
        private List<DynamicObject> getobjList(string key, int row)
        {

            int maxNumInTheFlexGroup = -1;
            int minNumInTheFlexGroup = -1;
            List<DynamicObject> flexs = new List<DynamicObject>();

            RelatedFlexGroupField relatedFlexgroupField = (((BusinessInfo.GetField(key) as MobileProxyField).SourceField) as RelatedFlexGroupField);

            DynamicObject relateObj = BillModel.GetValue(relatedFlexgroupField.RelatedBaseDataFlexGroupField, row) as DynamicObject;

            BaseDataField basedataField = this.BillView.BusinessInfo.GetField(relatedFlexgroupField.RelatedBaseDataFlexGroupField) as BaseDataField;

            //获取查询的过滤条件 
            string filterString = "";
            List<DynamicObject> list = basedataField.Controller.GetInUseFlexItemInfo(Context,
                BillView.BusinessInfo, relatedFlexgroupField, relateObj,
                filterString, out maxNumInTheFlexGroup, out minNumInTheFlexGroup);

            flexs = list;
            return flexs;
        }
        #endregion

        #endregion


        /// <summary>
        /// 获取真正的FieldEditor
        /// 需要判断代理控件 获取原控件的值
        /// </summary>
        /// <param name="key">BillView控件标识值</param>
        /// <param name="row">行号</param>
        /// <returns></returns>
        public FieldEditor GetRealFieldEditor(string key, int row)
        {
            // Looks the key up in the source form's layout, taken from the metadata cache by
            // BillFormId, not in this mobile layout. So the key must be a source field key.
            FieldAppearance fieldAppearance;

            var form = (MobileBillForm)this.BusinessInfo.GetForm();

            LayoutInfo layoutInfo = FormMetaDataCache.GetCachedFormMetaData(this.Context, form.BillFormId).GetLayoutInfo();
            // 根据key从界面布局中获取FieldAppearance
            fieldAppearance = layoutInfo.GetFieldAppearance(key);
            if (fieldAppearance == null)
            {
                // An unknown key throws ArgumentOutOfRangeException, with the key as the parameter
                // name and a localized message.
                throw new ArgumentOutOfRangeException(key, string.Format(ResManager.LoadKDString("标识为{0}的控件不存在", "002130030007339", SubSystemType.MOBILE), key));
            }

            // A row only applies to fields on an EntryEntity; for any other field, a row such as 3
            // becomes -1 before the editor is fetched.
            if (row >= 0 && !(fieldAppearance.Field.Entity is EntryEntity))
            {
                row = -1;
            }
            return GetFieldEditor(fieldAppearance, row);
        }
        /// <summary>
        /// 获取真正的FieldEditor(泛型方式,直接返回目标类型的FieldEditor,无需类型转换),若类型不匹配，运行时会报错InvalidCastException
        /// 需要判断代理控件 获取原控件的值
        /// </summary>
        /// <param name="key">标识</param>
        /// <param name="row">行号</param>
        /// <returns></returns>
        public T GetRealFieldEditor<T>(string key, int row) where T : FieldEditor
        {
            // A direct cast: it throws InvalidCastException if the editor is not of type T.
            return (T)this.GetRealFieldEditor(key, row);
        }

        /// <summary>
        /// 操作之前
        /// </summary>
        public BeforeInvokeBillOperationEventArgs FireBeforeInvokeBillOperation(IBillModel billModel, string operationNumber)
        {
            // Each call creates a fresh OperateOption, fires the event to the plugins, and returns
            // the same args so the caller can read what the plugins set.
            BeforeInvokeBillOperationEventArgs eventArgs = new BeforeInvokeBillOperationEventArgs(billModel, operationNumber, OperateOption.Create());
            this.EventsProxy.FireBeforeInvokeBillOperation(eventArgs);
            return eventArgs;
        }

        /// <summary>
        ///  操作之后
        /// </summary>
        public void FireAfterInvokeBillOperation(IBillModel billModel, string operationNumber, IOperationResult operationResult)
        {
            // Lets the plugins see the operation result after the bill operation has run.
            AfterInvokeBillOperationEventArgs eventArgs = new AfterInvokeBillOperationEventArgs(billModel, operationNumber, operationResult);
            this.EventsProxy.FireAfterInvokeBillOperation(eventArgs);
        }

        protected override int GetEntryRowCount(string entryKey)
        {
            // A proxy entry entity reports the source model's row count for its source entry key;
            // other entries use the base count.
            var entryEntity = this.BusinessInfo.GetEntity(entryKey);
            if (entryEntity is MobileProxyEntryEntity)
            {
                var entityFromSourceModel = ((MobileProxyEntryEntity)entryEntity).SourceEntryEntity;
                return this.BillModel.GetEntryRowCount(entityFromSourceModel.Key);
            }

            return base.GetEntryRowCount(entryKey);
        }

        /// <summary>
        /// 根据单据状态,设置字段状态
        /// </summary>
        private void SetFieldEnabledByStatus()
        {
            //本来的思路是根据界面布局信息,找出单据头控件标识和单据头返回控件标识.然后把对应表单的控件标识置为false,达到根据状态控制字段控件状态的目的.
            //下面代码思路业务控件数据自动加载处理,扩展了原来的思路。过渡服务器压力。

            this.SetHeadFieldEnabledByStatus();
        }

        /// <summary>
        /// 根据单据状态，设置单据头上的控件状态
        /// 根据单据状态，设置上处理状态
        /// </summary>
        private void SetHeadFieldEnabledByStatus()
        {
            //根据单据状态，设置单据头上的控件状态 
            //注意，此处由于是所有EDIT状态都不可编辑，所以可以直接判断mobile字段绑定对应的移动端字段Key是否主表
            //若为对应移动端字段禁用
            List<FieldAppearance> bizFields = this.LayoutInfo.Appearances.Where(p => p is FieldAppearance && !(p is ProxyFieldAppearance)).Select(p => (FieldAppearance)p).ToList();
            // Disables every field appearance in this layout that is not a ProxyFieldAppearance,
            // using the style key "BillStatusByHead".
            foreach (FieldAppearance asdFieldAppearance in bizFields)
            {
                StyleManager.SetEnabled(asdFieldAppearance, "BillStatusByHead", false);
            }
        }

        #region 手机端附件

        /// <summary>
        /// 获取表头上的附件,包括在插件中通过loadData清空再程序赋值的附件(e.DataEntitys.Length==0)
        /// </summary>
        /// <returns></returns>
        private DynamicObject[] GetFormAttachs()
        {
            // Loads header-level attachment records from BOS_Attachment. FENTRYKEY is a single
            // space and FENTRYINTERID is '-1', and bill type and bill id come from the source form
            // id and the primary key. This needs BillView to be set.
            string fromId = this.BillView.BusinessInfo.GetForm().Id;
            string pkValue = OpenParameter.PkValue == null ? string.Empty : OpenParameter.PkValue.ToString();

            string filter = string.Format("FBILLTYPE = '{0}' AND FINTERID = '{1}' AND FENTRYKEY=' ' AND FENTRYINTERID='-1' ",
                (fromId ?? string.Empty).Replace("'", "''"), pkValue.Replace("'", "''"));
            OQLFilter oqlFilter = OQLFilter.CreateHeadEntityFilter(filter);

            DynamicObject[] datas = BusinessDataServiceHelper.Load(this.Context, "BOS_Attachment", null, oqlFilter);
            return datas;
        }

        /// <summary>
        /// 跳转到附件列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="menuKey"></param>
        private void JumpAttachBill(string key, string menuKey)
        {
            // A single space is the entry key for header-level attachments, the same value
            // GetFormAttachs filters on. Each MobileProxyEntryEntity overwrites it, so with
            // several, the last one's key is sent.
            string entityKey = " ";
            IEnumerable<Entity> mobileProxyEntityKeys =
       from t in this.BusinessInfo.Entrys
       where t is MobileProxyEntryEntity
       select t;

            foreach (var item in mobileProxyEntityKeys)
            {
                MobileProxyEntryEntity newItem = (MobileProxyEntryEntity)item;
                entityKey = newItem.Key.ToString();
            }


            MobileShowParameter openParam = new MobileShowParameter();
            // Opens the attachment list in a new main tab, passing the entry key and the button's
            // menuKey as "RowIndex".
            openParam.FormId = "MOB_AttachmentList";
            openParam.ParentPageId = this.PageId;
            openParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            openParam.CustomParams.Add("EntryKey", entityKey);
            openParam.CustomParams.Add("RowIndex", menuKey);
            ShowForm(openParam, result =>
            {
                //设置数据
                int parsedValue = 0;
                // A menuKey that is not a number parses to 0, which becomes the row used for
                // UpdateView below.
                int.TryParse(menuKey, out parsedValue);

                // The returned data becomes the control's value and is also copied into the
                // attachment count fields of the first Main entity in BillBusinessInfo. That copy
                // lets it be saved with the bill.
                GetControl(key).SetValue(result.ReturnData);
                

                //主实体中增加附件值，为了保存
                foreach (Entity entity in BillBusinessInfo.Entrys)
                {
                    if (entity.EntityType == EntityType.Main)
                    {
                        foreach (Field field in entity.Fields)
                        {
                            if (field is AttachmentCountField)
                            {
                                BillModel.SetValue(field.Key, result.ReturnData);
                            }
                        }
                        // Only the first Main entity is scanned; the loop stops after it.
                        break;
                    }
                }                

                // Refreshes only this control's key on the source view, at the parsed row.
                this.BillView.UpdateView(key, parsedValue);
            });
        }
        #endregion

        public override void Close()
        {
            // The source view is closed from this side first, and then the base close runs.
            if(this.BillView != null)
            {
                ((BillViewForMobile)BillView).CloseByMobileBillView();
            }
            base.Close();
        }

        public override void Dispose()
        {
            // Dropping both references before the base dispose means the source view and model are
            // not reached through this view afterwards.
            this.BillView = null;
            this.BillModel = null;
            base.Dispose();
        }

        /// <summary>
        /// 从BillView发起的关闭，因为已经进入关闭流程，无需再次关闭BillView
        /// </summary>
        internal void CloseByBillView()
        {
            // Clears the references and calls base.Close, not this class's Close, so
            // CloseByMobileBillView is not called back on a source view that is already closing.
            this.BillView = null;
            this.BillModel = null;
            base.Close();
        }
        #endregion
    }
}
