/*
 * Backs a mobile form where a user edits personal workflow approval settings and manages a
 * handwritten signature. The settings are loaded once into a cached model and pushed into combo
 * and check fields in AfterBindData. They are read back and saved when the save button is clicked.
 * The signature path is fetched when the client reports it has loaded. A label click opens either
 * a first-signature form, whose returned image is compressed and stored, or the existing-signature
 * form, whose callback only takes the new path. After each signature change the label text is
 * refreshed first and the client-side picture second.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Log;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 移动审批设置插件
    /// </summary>
    [Description("移动审批设置插件"), HotUpdate]
    public class MobApprovalSettingsEdit : AbstractMobilePlugin
    {
        #region 常量
        /// <summary>
        /// Field keys of the settings form. Each one is written from the matching
        /// WfUserSettingModel property in AfterBindData and read back into it in
        /// SaveWorkflowUserSettings.
        /// </summary>
        private const string FROUTESORTKEY = "FROUTESORT";
        private const string FFINISHEDKEY = "FFINISHED";
        private const string FTODOSORT = "FTODOSORT";
        private const string FSIGNDIRECTION = "FSIGNDIRECTION";
        private const string FSAVEKEY = "FSave";

        /// <summary>
        /// The signature label: clicking it opens a signature form, and its text plus the
        /// client-side picture reflect _signaturePath.
        /// </summary>
        private const string FSIGNSELECTKEY = "FSIGNSELECT";
        private const string FSIGNFLOWLAYOUTKEY = "FSIGNFLOWLAYOUT";

        private const string FIsUserHistoryByBill = "FIsUserHistoryByBill";
        #endregion

        /// <summary>
        /// Relative path of the user's current signature image. Null, empty or whitespace means no
        /// signature, which selects the add-signature form and the placeholder label text. It is
        /// set on page load and by both signature callbacks.
        /// </summary>
        private string _signaturePath;

        /// <summary>
        /// 工作流用户设置
        /// </summary>
        protected MobileWfUserSettingModel WfUserSettingModel
        {
            // Loads the settings on first access and caches them for the life of this plug-in
            // instance. A null result from the service is replaced by a new default model, so the
            // binding and save code never work on null.
            get
            {
                if (this._wfUserSettingModel != null)
                    return this._wfUserSettingModel;
                this._wfUserSettingModel = MobileServiceHelper.LoadWorkflowUserSettings(this.Context, this.Context.UserId) ?? new MobileWfUserSettingModel();
                return this._wfUserSettingModel;
            }
        }

        private MobileWfUserSettingModel _wfUserSettingModel;

        public override void OnInitialize(InitializeEventArgs e)
        {
            LoadHtmlTemplate();
        }

        /// <summary>
        /// Combo options are filled here, before AfterBindData writes the stored integer values, so
        /// those values have matching items to select.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            BindTodoSortType();
            BindSignDirection();
        }

        /// <summary>
        /// 移动客户端请求
        /// </summary>
        /// <param name="e"></param>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            // Only the "loaded" key is handled; any other client request key falls through and
            // does nothing.
            switch (e.Key)
            {
                //页面加载js完成调用
                case "loaded":
                    this.PageLoaded();
                    break;
            }
        }

        /// <summary>
        /// 页面加载完成之后触发
        /// </summary>
        protected virtual void PageLoaded()
        {
            //用户数据库电子签名
            var sigInfo = UserServiceHelper.GetSignetImage(this.Context, this.Context.UserId);
            // With no stored signet the path stays null, which InitSignatureInfo and
            // SetSignatureInfoInPage treat as no signature.
            if (sigInfo != null)
            {
                this._signaturePath = Convert.ToString(sigInfo["FSIGNETPATH"]);
            }
            //初始化电子签名信息控件
            this.InitSignatureInfo();

            //设置页面电子签名位置
            this.SetSignatureInfoInPage();
        }

        /// <summary>
        /// Each enum setting is written as its integer value and IsUserHistoryByBill as a bool, and
        /// each control is refreshed right after its value is set. The client's onLoad is then
        /// invoked with no argument.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.Model.SetValue(FROUTESORTKEY, (int)this.WfUserSettingModel.ApprovalRouteSort);
            this.View.UpdateView(FROUTESORTKEY);

            this.Model.SetValue(FFINISHEDKEY, (int)this.WfUserSettingModel.JumpType);
            this.View.UpdateView(FFINISHEDKEY);

            this.Model.SetValue(FTODOSORT, (int)this.WfUserSettingModel.TodoSortType);
            this.View.UpdateView(FTODOSORT);

            this.Model.SetValue(FSIGNDIRECTION, (int)this.WfUserSettingModel.SignDirection);
            this.View.UpdateView(FSIGNDIRECTION);

            this.Model.SetValue(FIsUserHistoryByBill, this.WfUserSettingModel.IsUserHistoryByBill);
            this.View.UpdateView(FIsUserHistoryByBill);

            this.View.InvokeMobileClientJsMethod("MOB_ApprovalTpl.onLoad", null);
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key)
            {
                case FSAVEKEY:
                    this.SaveWorkflowUserSettings();
                    break;
            }
        }

        public override void LabelClick(Kingdee.BOS.Mobile.PlugIn.Args.LabelClickEventArgs e)
        {
            base.LabelClick(e);
            switch (e.Key)
            {
                case FSIGNSELECTKEY:
                    this.ShowSignatureForm();
                    break;
            }
        }

        /// <summary>
        /// 加载页面模板
        /// </summary>
        private void LoadHtmlTemplate()
        {
            this.View.SetActivePageClassName("kd-mob-xwf-approval-wrap");
            this.View.AddHtmlFragments("../mobile/template/wf/approvalTpl.html", "");
        }

        #region 绑定数据
        /// <summary>
        /// Option values 0 to 4 are the integers that SaveWorkflowUserSettings casts to
        /// MobileTodoSortType, so their numbering must stay in step with that enum.
        /// </summary>
        private void BindTodoSortType()
        {
            List<EnumItem> sourceItems = new List<EnumItem>();
            sourceItems.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType)) { Caption = new LocaleValue(ResManager.LoadKDString("默认排序", "00215573030046768", SubSystemType.BOS, new object[0])), Value = Convert.ToString(0), EnumId = Convert.ToString(0) });
            sourceItems.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType)) { Caption = new LocaleValue(ResManager.LoadKDString("日期降序", "002406030033299", SubSystemType.BOS, new object[0])), Value = Convert.ToString(1), EnumId = Convert.ToString(1) });
            sourceItems.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType)) { Caption = new LocaleValue(ResManager.LoadKDString("日期升序", "002406030033300", SubSystemType.BOS, new object[0])), Value = Convert.ToString(2), EnumId = Convert.ToString(2) });
            sourceItems.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType)) { Caption = new LocaleValue(ResManager.LoadKDString("编号降序", "002406030033302", SubSystemType.BOS, new object[0])), Value = Convert.ToString(3), EnumId = Convert.ToString(3) });
            sourceItems.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType)) { Caption = new LocaleValue(ResManager.LoadKDString("编号升序", "002406030033301", SubSystemType.BOS, new object[0])), Value = Convert.ToString(4), EnumId = Convert.ToString(4) });
            ComboFieldEditor comboFieldEditor = this.View.GetControl<ComboFieldEditor>(FTODOSORT);
            comboFieldEditor.SetComboItems(sourceItems);
        }

        /// <summary>
        /// Option values 0 to 2 are cast to MobileSignDirection on save and parsed back into it in
        /// ShowSignatureForm.
        /// </summary>
        private void BindSignDirection()
        {
            List<EnumItem> sourceItems = new List<EnumItem>();
            sourceItems.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType)) { Caption = new LocaleValue(ResManager.LoadKDString("系统默认", "00215573000008953", SubSystemType.BOS, new object[0])), Value = Convert.ToString(0), EnumId = Convert.ToString(0) });

            sourceItems.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType)) { Caption = new LocaleValue(ResManager.LoadKDString("竖屏", "00215573000010836", SubSystemType.BOS, new object[0])), Value = Convert.ToString(1), EnumId = Convert.ToString(1) });
            sourceItems.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType)) { Caption = new LocaleValue(ResManager.LoadKDString("横屏", "00215573000008955", SubSystemType.BOS, new object[0])), Value = Convert.ToString(2), EnumId = Convert.ToString(2) });
            ComboFieldEditor comboFieldEditor = this.View.GetControl<ComboFieldEditor>(FSIGNDIRECTION);
            comboFieldEditor.SetComboItems(sourceItems);
        }

        #endregion

        #region 保存用户设置
        /// <summary>
        /// Copies every field back into the cached settings model and persists it for the current
        /// user. On success the form closes only after the user confirms the OK message; on failure
        /// it stays open and shows a notice.
        /// </summary>
        private void SaveWorkflowUserSettings()
        {
            // Each index stays 0 when TryParse fails. For example, an empty field gives
            // Convert.ToString(null) == "", so index 0 is cast to the enum.
            int approvalRouteSortIndex, jumpTypeIndex, todoSortTypeIndex, signDirectionIndex;

            //审批路径排序
            int.TryParse(Convert.ToString(this.Model.GetValue(FROUTESORTKEY)), out approvalRouteSortIndex);
            this.WfUserSettingModel.ApprovalRouteSort = (MobileApprovalRouteSortType)approvalRouteSortIndex;

            //正常跳转
            int.TryParse(Convert.ToString(this.Model.GetValue(FFINISHEDKEY)), out jumpTypeIndex);
            this.WfUserSettingModel.JumpType = (MobileApprovalJumpType)jumpTypeIndex;

            //待办排序
            int.TryParse(Convert.ToString(this.Model.GetValue(FTODOSORT)), out todoSortTypeIndex);
            this.WfUserSettingModel.TodoSortType = (MobileTodoSortType)todoSortTypeIndex;

            //横屏
            int.TryParse(Convert.ToString(this.Model.GetValue(FSIGNDIRECTION)), out signDirectionIndex);
            this.WfUserSettingModel.SignDirection = (MobileSignDirection)signDirectionIndex;

            //按单据查看历史审批意见
            this.WfUserSettingModel.IsUserHistoryByBill = Convert.ToBoolean(this.Model.GetValue(FIsUserHistoryByBill));

            // The whole model is saved, including properties this form does not edit, as they were
            // loaded.
            if (MobileServiceHelper.SaveWorkflowUserSettings(this.Context, this.Context.UserId, this.WfUserSettingModel))
            {
                // Closing happens inside the message callback, so the form remains open until the
                // message is dismissed.
                this.View.ShowMessage(ResManager.LoadKDString("保存成功", "00215573030035379", SubSystemType.BOS, new object[0]), MessageBoxOptions.OK, m_result => {
                    this.View.Close();
                });
            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("保存失败", "00215573030035380", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
            }
        }
        #endregion

        #region 签名区域
        /// <summary>
        /// 显示签名窗口
        /// </summary>
        protected virtual void ShowSignatureForm()
        {
            // Enum.Parse takes the combo value as a string and accepts numeric text such as "2" as
            // well as member names.
            MobileSignDirection signDirection = (MobileSignDirection)Enum.Parse(typeof(MobileSignDirection), Convert.ToString(this.Model.GetValue(FSIGNDIRECTION)));
            // The System choice is resolved here into a concrete direction, so signDirection is
            // never System after this block.
            if (signDirection == MobileSignDirection.System)//系统参数配置中的方向
            {
                DynamicObject wfSystemParameters = SystemParameterServiceHelper.Load(base.Context, 0L, 0L, "WF_SystemParameter", 0L, true);
                // Horizontal is chosen only when the WF_SystemParameter record exists,
                // FUseMobWfSignDirection is present, non-null and true, and FMobWfSignDirection
                // equals Horizontal. Every other case falls back to Vertical.
                if (wfSystemParameters != null && wfSystemParameters.Contains("FUseMobWfSignDirection") &&
                    wfSystemParameters["FUseMobWfSignDirection"] != null && Convert.ToBoolean(wfSystemParameters["FUseMobWfSignDirection"])
                    && Convert.ToInt32(wfSystemParameters["FMobWfSignDirection"]) == (int)MobileSignDirection.Horizontal)
                {
                    signDirection = MobileSignDirection.Horizontal;
                }
                else
                {
                    signDirection = MobileSignDirection.Vertical;
                }
            }
            MobileShowParameter mobileShowParameter = new MobileShowParameter();
            // The resolved direction is passed to the opened form as the enum member name.
            mobileShowParameter.CustomParams["SignDirection"] = signDirection.ToString();
            // With no current signature, the add form opens with FirstSignatureCallBack, which
            // stores the image. Otherwise the existing-signature form opens with
            // SignatureCallBack.
            if (StringUtils.IsEmpty(_signaturePath))
            {
                mobileShowParameter.FormId = "MOB_AddHandwrittenSign";
                mobileShowParameter.CustomParams["title"] = ResManager.LoadKDString("个人中心电子签名", "00215573030048251", SubSystemType.BOS, new object[0]);
                if (signDirection == MobileSignDirection.Vertical)
                {
                    // Vertical only: the form opens as a layout window attached to this page with
                    // offset style "b", sized from the first layout's "_Bill" appearance when one
                    // exists.
                    mobileShowParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.LayoutWindow;
                    mobileShowParameter.ParentPageId = this.View.PageId;
                    mobileShowParameter.OffsetStyle = "b";
                    var formMeta = FormMetaDataCache.GetCachedFormMetaData(this.Context, mobileShowParameter.FormId);
                    var layoutInfos = formMeta.GetLayoutInfos();
                    if (layoutInfos != null && layoutInfos.Count > 0)
                    {
                        var layoutInfo = layoutInfos.FirstOrDefault();
                        var appearBill = layoutInfo.Appearances.FirstOrDefault(x => x.Key == "_Bill");
                        if (appearBill != null)
                        {
                            mobileShowParameter.Width = (int)appearBill.Width;
                            // Width is copied and height scaled by 0.55 with Convert.ToInt32
                            // rounding. For example, a height of 600 gives 330, and 601 gives
                            // 330.55, which rounds to 331.
                            mobileShowParameter.Height = Convert.ToInt32((int)appearBill.Height * 0.55);
                        }
                    }
                }
                // The return keeps the add path from also opening MOB_HandwrittenSign below.
                base.View.ShowForm(mobileShowParameter, new Action<FormResult>(this.FirstSignatureCallBack));
                return;
            }
            mobileShowParameter.FormId = "MOB_HandwrittenSign";
            mobileShowParameter.CustomParams["title"] = ResManager.LoadKDString("个人中心电子签名", "00215573030048251", SubSystemType.BOS, new object[0]);
            base.View.ShowForm(mobileShowParameter, new Action<FormResult>(this.SignatureCallBack));
        }

        /// <summary>
        /// 签名回调
        /// </summary>
        /// <param name="formResult"></param>
        protected virtual void SignatureCallBack(FormResult formResult)
        {
            // Does nothing when the form was closed without data or returned something other than
            // a JSONObject.
            if (formResult == null || formResult.ReturnData == null)
                return;

            var signatureResult = formResult.ReturnData as JSONObject;
            if (signatureResult == null)
                return;

            // Only the returned path is kept; nothing is written to the user's signet here, unlike
            // FirstSignatureCallBack.
            this._signaturePath = signatureResult.GetString("signaturePath");

            var imgbase64 = signatureResult.GetString("signature");
            //更新电子签名信息控件
            this.InitSignatureInfo();

            //设置页面电子签名位置
            this.SetSignatureInfoInPage();
        }

        /// <summary>
        /// Treats the returned data as a base64 image string. It strips a data-URL header when
        /// present, compresses the image, stores it as a temp file and as the user's signet, writes
        /// a log entry, then refreshes the label and the client picture.
        /// </summary>
        private void FirstSignatureCallBack(FormResult formResult)
        {
            if (formResult == null || formResult.ReturnData == null)
                return;
            var imgbase64 = Convert.ToString(formResult.ReturnData);
            /* 处理签名内容 */
            //移除html base64头部
            var stringBuilder = new StringBuilder();
            if (imgbase64.IsHtmlBase64Image())
            {
                //base64图片格式: data:image/jpeg;base64,xxxxxxzzzzz==

                //尝试获取,之后的内容
                int start = imgbase64.IndexOf(',') + 1;
                // For "data:image/png;base64,AAAA" the comma is at index 21, so start is 22 and
                // length is 4. The header through the comma goes to stringBuilder and only "AAAA"
                // continues.
                var length = imgbase64.Length - start;

                // start > 0 excludes a missing comma, where IndexOf returns -1 and start becomes
                // 0. length > 0 excludes a comma as the last character.
                if (length > 0 && start > 0 && start + length <= imgbase64.Length)
                {
                    var dataTypestr = imgbase64.SubStr(0, start);
                    imgbase64 = imgbase64.SubStr(start, length);
                    stringBuilder.Append(dataTypestr);
                }
            }
            //压缩到400*auto,压缩率70
            imgbase64 = imgbase64.CompressImage(400, 0, CompressImageType.Quality, 70, 32);
            /*  处理签名图片文件 */
            Byte[] data = null;
            // Decoding runs only for a non-blank string after compression. Otherwise data stays
            // null and that null is what the two save calls receive.
            if (!imgbase64.IsNullOrEmptyOrWhiteSpace())
            {

                // The decoded bytes get a second compression pass before saving.
                data = imgbase64.IsNullOrEmptyOrWhiteSpace() ? null : Convert.FromBase64String(imgbase64);
                //压缩率90
                data = data.CompressImage(0, 0, CompressImageType.Quality, 90, 50,true,false);
            }

            //保存到临时文件夹
            this._signaturePath = UserServiceHelper.SaveSignetToTempFilePath(this.Context, this.Context.UserId, data, this._signaturePath);

            //保存为用户电子签名
            UserServiceHelper.UpdateSignetImage(this.Context, this.Context.UserId, data, this._signaturePath);


            // 添加签名记录
            this.WriteSignatureLog();

            /* 更新电子签名信息控件 */
            this.InitSignatureInfo();

            //设置页面电子签名位置
            this.SetSignatureInfoInPage();
        }

        // 添加操作日志
        private void WriteSignatureLog()
        {
            // Any logging exception is caught and written to the context logger, so it cannot
            // interrupt the signature refresh that follows.
            try
            {
                string operateString = ResManager.LoadKDString("添加", "00215424030037508", SubSystemType.BOS);
                // log日志
                LogObject logObject = new LogObject();
                var formInfo = View.BillBusinessInfo.GetForm();
                // The description is the form name followed by the localized add text. The
                // record's key is the user id, not a document id.
                logObject.Description = string.Format("{0} {1}", formInfo.Name, operateString);
                logObject.Environment = OperatingEnvironment.Mobile;
                logObject.ObjectTypeId = formInfo.Id;
                logObject.OperateName = ResManager.LoadKDString("保存", "00215424030037505", SubSystemType.BOS);
                logObject.pkValue = Convert.ToString(Context.UserId);
                logObject.SubSystemId = formInfo.SubsysId;
                LogServiceHelper.WriteLog(Context, logObject);
            }
            catch (Exception ex)
            {
                Log.LoggerWithContext.Error(Context, "BOS MOBILE", ex.Message, ex);
            }
        }

        /// <summary>
        /// 设置页面电子签名位置
        /// </summary>
        private void SetSignatureInfoInPage()
        {
           // The client gets the label key and the path prefixed with "../", for example "a/b.png"
           // becomes "../a/b.png". With no signature it gets an empty string.
           var jObj = new Kingdee.BOS.JSON.JSONObject();
            jObj["kdid"] = FSIGNSELECTKEY;
            jObj["signature"] = this._signaturePath.IsNullOrEmptyOrWhiteSpace() ? string.Empty : "../" + this._signaturePath;
            this.View.InvokeMobileClientJsMethod("MOB_ApprovalTpl.showSignature", jObj);
        }

        /// <summary>
        /// 初始化电子签名显示区域
        /// </summary>
        private void InitSignatureInfo()
        {
            // The label shows the placeholder text only when there is no signature and is cleared
            // otherwise, since the picture is drawn by the client call. A missing control is
            // skipped silently.
            var signature = _signaturePath.IsNullOrEmptyOrWhiteSpace() ? ResManager.LoadKDString("无", "0025667030037532", SubSystemType.BOS, new object[0]) : string.Empty;
            var control = View.GetControl(FSIGNSELECTKEY);
            if (control == null)
            {
                return;
            }
            control.SetValue(signature);
        }
        #endregion
    }
}
