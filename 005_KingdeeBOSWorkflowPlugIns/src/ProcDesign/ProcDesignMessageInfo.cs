/*
 * Edits a workflow message action in the process designer, moving values between this form's
 * fields and the MessageAction held by _wfElement. OnInitialize resolves the action's FormId and
 * FormKey arguments against the element's variable list into _formIdVar and _keyValueVar, and
 * AfterBindData fills the print-template-type, template and file-type combos. An F7 on FBILLTYPE
 * or FBILLID opens the variable picker, and its callback updates the same two cached variables.
 * GetValue writes the fields and cached variables into the action, SetValue reads them back, and
 * CheckCustomerCondition must pass before the values are accepted. Changing the template type
 * re-locks the file type and reloads the template list.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.ExcelPrint;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 消息
    /// </summary>
    [HotUpdate]
    public class ProcDesignMessageInfo : ProcDesignBaseEdit<ActionEventExtend>
    {
        #region 内部变量
        /// <summary>
        /// 当前变量key
        /// </summary>
        private string _currVarKey;
        /// <summary>
        /// 表单标识
        /// </summary>
        private VariableView _formIdVar;
        /// <summary>
        /// 单据标识值
        /// </summary>
        private VariableView _keyValueVar;
        #endregion

        #region 重写
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            // The base initialisation runs first, so _wfElement and its variable list are
            // available to the lookups below.
            base.OnInitialize(e);
            //默认消息内容
            _message = ResManager.LoadKDString("您收到一条消息，请查阅。", "002546030023153", SubSystemType.WF, new object[0]);

            //对变量进行赋值
            var actionEvent = _wfElement.ActionEvent as MessageAction;
            // The element's declared variables are what the stored FormId and FormKey arguments
            // are matched against.
            var varList = _wfElement.VarList;

            //表单标识
            if (actionEvent.FormId != null)
            {
                // The cached VariableView feeds the field text in SetVariable and is written back
                // to the action in GetVariable.
                _formIdVar = actionEvent.FormId.GetVariable(varList);
                if (_formIdVar == null)
                {
                    // The argument names a variable that is not in the element's list, so its
                    // variable binding is reset to null.
                    actionEvent.FormId.SetVariable(null);
                }
            }
            //单据标识值
            if (actionEvent.FormKey != null)
            {
                // Same resolution as for FormId, but for the bill key value bound to FBILLID.
                _keyValueVar = actionEvent.FormKey.GetVariable(varList);
                if (_keyValueVar == null)
                {
                    // The unmatched key variable is reset the same way as the unmatched FormId.
                    actionEvent.FormKey.SetVariable(null);
                }
            }
        }

        /// <summary>
        /// 绑定后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // The base binding runs before the combos are filled, so the values it loaded can be
            // read as the current selections below.
            base.AfterBindData(e);
            //根据参数初始化并设置默认值
            SetDynamicText();
            // The type combo gets its items before the type value is read and defaulted, so the
            // value set below matches an existing item.
            InitPrintTemplateType();
            #region 消息体
            //默认值设置成套打
            string ptType = ObjectUtils.Object2String(this.Model.GetValue("FPrintTemplateType"));
            // A blank type falls back to "1", which InitPrintTemplate maps to GetPrintTemplates.
            // "2" maps to the Excel templates.
            ptType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(ptType) ? "1" : ptType;
            // The defaulted type is written back so the saved action carries a concrete type.
            this.Model.SetValue("FPrintTemplateType", ptType);
            //初始化打印模板下拉框
            InitPrintTemplate(ptType);
            //初始化打印文件类型
            var fileTypelist = new List<EnumItem>()
            {
                new EnumItem(){ Value="pdf",Caption=new LocaleValue("PDF") },
                new EnumItem(){ Value="xls",Caption=new LocaleValue("Excel2003") },
                new EnumItem(){ Value="xlsx",Caption=new LocaleValue("Excel2007") }
            };
            // The same file-type combo is locked or unlocked again in DataChanged when the
            // template type changes.
            ComboFieldEditor comboFile = View.GetControl<ComboFieldEditor>("FPrintFileType");
            comboFile.SetComboItems(fileTypelist);
            //如果是excel模板  则类型不变
            if (ptType == "2")
            {
                // Excel templates produce only xlsx output, so the file type is fixed and the user
                // cannot pick another.
                comboFile.Enabled = false;
                this.Model.SetValue("FPrintFileType", "xlsx");
                View.UpdateView("FPrintFileType");
            }
            else
            {
                // A file type that was already saved is kept. Only a blank value gets the pdf
                // default.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.Object2String(this.Model.GetValue("FPrintFileType"))))
                {
                    this.Model.SetValue("FPrintFileType", "pdf");
                    View.UpdateView("FPrintFileType");
                }
            }
            #endregion
        }

        /// <summary>
        /// F7 前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Only the two variable-bound fields are redirected to the variable picker. Every
            // other F7 keeps the base behaviour.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FBILLTYPE") || StringUtils.EqualsIgnoreCase(e.FieldKey, "FBILLID"))
            {
                //取消默认事件
                base.BeforeF7Select(e);
                // Cancelling stops the standard lookup, so only the picker opened below appears.
                e.Cancel = true;

                // The field key is remembered because the picker callback receives no field
                // information. OnVariableWindowReturn uses it to decide which cached variable to
                // replace.
                _currVarKey = e.FieldKey;
                //弹窗展示已定义的参数变量列表
                var para = new DynamicFormShowParameter();
                para.FormId = "WF_D_VariableSelect";
                para.OpenStyle.ShowType = Core.DynamicForm.ShowType.Default;
                // The variables are narrowed per field key before being offered.
                var varList = ProcDesignUtils.GetFilterVariables(_wfElement.VarList, e.FieldKey);//参数筛选
                // ProcDesignVariableSelect reads "inputData" in its OnInitialize and deserializes
                // it back into a list of VariableView.
                para.CustomParams.Add("inputData", JsonConvert.SerializeObject(varList));
                // The picker returns a VariableView only when a row is confirmed with OK. Cancel
                // closes it without return data.
                View.ShowForm(para, action => OnVariableWindowReturn(action));
            }
            else
            {
                base.BeforeF7Select(e);
            }
        }

        /// <summary>
        /// 参数窗口返回结果
        /// </summary>
        private void OnVariableWindowReturn(FormResult e)
        {
            // A null result means the picker was cancelled or closed with no row selected, so the
            // field and cached variable stay unchanged.
            if (e.ReturnData != null)
            {
                var varName = e.ReturnData as VariableView;
                // _currVarKey was set by BeforeF7Select for this dialog. It selects which of the
                // two cached variables the choice replaces.
                if (StringUtils.EqualsIgnoreCase(_currVarKey, "FBILLTYPE"))
                {
                    _formIdVar = varName;
                }

                if (StringUtils.EqualsIgnoreCase(_currVarKey, "FBILLID"))
                {
                    _keyValueVar = varName;
                }

                // The field shows the display name, or the raw name when the display name is
                // blank. For example, DisplayName "" and VarName "billNo" displays "billNo". The
                // real binding is the cached VariableView, not this text.
                var value = string.IsNullOrWhiteSpace(varName.DisplayName) ? varName.VarName : varName.DisplayName;

                this.Model.SetValue(_currVarKey, value);
                // The view is refreshed explicitly so the chosen text appears immediately.
                View.UpdateView(_currVarKey);
            }
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        protected override void GetValue()
        {
            // Display name and description are saved before the type check, so an action that is
            // not a MessageAction keeps only these two values.
            _wfElement.ActionEvent.DisplayName = base.GetLocaleValue("FDisplayName");
            _wfElement.ActionEvent.Description = base.GetLocaleValue("FDescription");
            var actionEvent = _wfElement.ActionEvent as MessageAction;
            if (actionEvent == null) return;
            //设置消息参数
            actionEvent.IsMailNotice = this.GetConstArgument<InArgument<bool>>("FCheckEmail");
            actionEvent.IsMailBCC = this.GetConstArgument<InArgument<bool>>("FCHKBCC");
            actionEvent.IsSMSNotice = this.GetConstArgument<InArgument<bool>>("FCheckMobile");
            actionEvent.IsXunTongNotice = this.GetConstArgument<InArgument<bool>>("FCheckXunTong");
            actionEvent.MessageTypeNormal = this.GetConstArgument<InArgument<bool>>("FMessageTypeNormal");
            actionEvent.MessageTypeException = this.GetConstArgument<InArgument<bool>>("FMessageTypeException");
            actionEvent.MessageTypeCancel = this.GetConstArgument<InArgument<bool>>("FMessageTypeCancel");
            // Title and content go through the dynamic-text variant, which is paired with
            // SetConstArgumentForDynamicText in SetValue.
            actionEvent.Title = this.GetConstArgumentForDynamicText<InArgument<string>>("FTitle");
            actionEvent.Content = this.GetConstArgumentForDynamicText<InArgument<string>>("FContent");
            //消息打印设置
            actionEvent.PrintTemplateType = this.GetConstArgument<InArgument<string>>("FPrintTemplateType");
            actionEvent.PrintTemplate = this.GetConstArgument<InArgument<string>>("FPrintTemplate");
            actionEvent.PrintFileType = this.GetConstArgument<InArgument<string>>("FPrintFileType");
            //消息其他
            actionEvent.JumpNoReceiver = this.GetConstArgument<InArgument<bool>>("FJumpNoReceiver");

            // Sender, FormId/FormKey variables and participants are written last, after the
            // constant arguments above.
            GetSenderValue();
            GetVariable();
            GetMessageParticipantsValue();
        }

        /// <summary>
        /// 将数据设置致属性
        /// </summary>
        protected override void SetValue()
        {
            // This mirrors GetValue field by field, loading the action back into the form.
            SetLocaleValue("FDisplayName", _wfElement.ActionEvent.DisplayName);
            SetLocaleValue("FDescription", _wfElement.ActionEvent.Description);
            var actionEvent = _wfElement.ActionEvent as MessageAction;
            // A non-message action loads only the display name and description.
            if (actionEvent == null) return;
            //设置消息参数
            SetConstArgument("FCheckEmail", actionEvent.IsMailNotice);
            SetConstArgument("FCHKBCC", actionEvent.IsMailBCC);
            SetConstArgument("FCheckMobile", actionEvent.IsSMSNotice);
            SetConstArgument("FCheckXunTong", actionEvent.IsXunTongNotice);
            SetConstArgument("FMessageTypeNormal", actionEvent.MessageTypeNormal);
            SetConstArgument("FMessageTypeException", actionEvent.MessageTypeException);
            SetConstArgument("FMessageTypeCancel", actionEvent.MessageTypeCancel);
            SetConstArgument("FJumpNoReceiver", actionEvent.JumpNoReceiver);
            SetConstArgumentForDynamicText("FTitle", actionEvent.Title);
            SetConstArgumentForDynamicText("FContent", actionEvent.Content);
            //消息打印设置
            SetConstArgument("FPrintTemplateType", actionEvent.PrintTemplateType);
            SetConstArgument("FPrintTemplate", actionEvent.PrintTemplate);
            SetConstArgument("FPrintFileType", actionEvent.PrintFileType);

            // Sender radio state, variable field text and participants are restored after the
            // plain arguments.
            SetSenderValue();
            SetVariable();
            SetMessageParticipantsValue();
        }

        /// <summary>
        /// 检查参与者
        /// </summary>
        /// <returns></returns>
        protected override bool CheckCustomerCondition()
        {
            // A missing title or content is treated as an empty string before validation.
            var title = View.Model.GetValue("FTitle") == null ? "" : View.Model.GetValue("FTitle").ToString();
            var content = View.Model.GetValue("FContent") == null ? "" : View.Model.GetValue("FContent").ToString();

            // The checks short-circuit in order: participants first, then title, then content. The
            // send-timing check runs only if all three pass.
            if (CheckParticipant() && CheckDynamicText(title, ResManager.LoadKDString("标题", "002406030017581", SubSystemType.WF)) && CheckDynamicText(content, ResManager.LoadKDString("内容", "002406030017584", SubSystemType.WF)))
            {
                var normal = this.GetConstArgument<InArgument<bool>>("FMessageTypeNormal");
                var exception = this.GetConstArgument<InArgument<bool>>("FMessageTypeException");
                var cancel = this.GetConstArgument<InArgument<bool>>("FMessageTypeCancel");

                // The nested tests fail only when every timing is absent or false. For example,
                // normal false and exception true passes. All three false shows the error and
                // rejects the input.
                if (normal == null || !normal.GetConstValue<bool>())
                {
                    if (exception == null || !exception.GetConstValue<bool>())
                    {
                        if (cancel == null || !cancel.GetConstValue<bool>())
                        {
                            View.ShowErrMessage(ResManager.LoadKDString("请选择发送时机。", "002406030038494", SubSystemType.WF));
                            return false;
                        }
                    }
                }

                // At least one send timing is set, so validation succeeds.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 更新数据之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            // The key is upper-cased so "FBillType" from SetVariable and "FBILLTYPE" both reach
            // the same branch.
            switch (e.Key.ToUpper())
            {
                case "FBILLTYPE":
                    // The cached variable is passed by ref, so the helper may reassign it while
                    // the field value is being updated.
                    WorkflowPlugInHelper.CheckVariable(ref _formIdVar, false, _wfElement, e);
                    break;
                case "FBILLID":
                    WorkflowPlugInHelper.CheckVariable(ref _keyValueVar, false, _wfElement, e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 激发数据改变
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            //打印模板类型改变时
            if (e.Field.Key.Equals("FPrintTemplateType", StringComparison.OrdinalIgnoreCase))
            {
                ComboFieldEditor comboFile = View.GetControl<ComboFieldEditor>("FPrintFileType");
                // Type "2" is the Excel template, so the file type is forced to xlsx and locked,
                // matching AfterBindData.
                if (e.NewValue.Equals("2"))
                {
                    //如果是excel模板  则类型不变
                    comboFile.Enabled = false;
                    this.Model.SetValue("FPrintFileType", "xlsx");
                }
                else
                {
                    //如果是套打模板  则类型可改
                    comboFile.Enabled = true;
                }
                // The template list is reloaded for the new type, replacing the entries that
                // belonged to the previous type.
                InitPrintTemplate(e.NewValue.ToString());
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 发送人类型
        /// </summary>
        private void GetSenderValue()
        {
            // The FSender value is mapped to the sender enum.
            var ma = _wfElement.ActionEvent as MessageAction;
            var senderValue = View.Model.GetValue("FSender").ToString();
            // "0" maps to Admin and "1" to Approver. Any other value, including "2" or an empty
            // string, becomes Originator.
            var senderEnum = (senderValue == "0") ? MessageSenderType.Admin : (senderValue == "1") ? MessageSenderType.Approver : MessageSenderType.Originator;

            // A new argument is created on every save, replacing any sender stored earlier.
            ma.Sender = new InArgument<MessageSenderType>();
            ma.Sender.SetConstValue<MessageSenderType>(senderEnum);
        }

        private void SetSenderValue()
        {
            var ma = _wfElement.ActionEvent as MessageAction;
            // Without a stored sender the form keeps its own default sender choice.
            if (ma.Sender == null) return;

            var senderEnum = ma.Sender.GetConstValue<MessageSenderType>();
            switch (senderEnum)
            {
                case MessageSenderType.Admin:
                    // The matching boolean field is set together with FSender, so the option
                    // display and the value read by GetSenderValue agree.
                    this.Model.SetValue("FSenderAdmin", true);
                    this.Model.SetValue("FSender", (int)MessageSenderType.Admin);
                    break;
                case MessageSenderType.Approver:
                    this.Model.SetValue("FSenderLast", true);
                    this.Model.SetValue("FSender", (int)MessageSenderType.Approver);
                    break;
                case MessageSenderType.Originator:
                    this.Model.SetValue("FSenderOriginate", true);
                    this.Model.SetValue("FSender", (int)MessageSenderType.Originator);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取变量
        /// </summary>
        private void GetVariable()
        {
            var ma = _wfElement.ActionEvent as MessageAction;

            // FormId and FormKey are always replaced with fresh arguments. A null cached variable
            // therefore leaves the argument with no variable bound, clearing any earlier binding.
            ma.FormId = new InArgument<string>();
            //设置表单标识
            if (_formIdVar != null)
            {
                // The VariableView chosen in the picker, or resolved in OnInitialize, becomes the
                // FormId binding.
                ma.FormId.SetVariable(_formIdVar);
            }

            ma.FormKey = new InArgument<string>();
            //设置单据值
            if (_keyValueVar != null)
            {
                // The cached key variable becomes the FormKey binding in the same way.
                ma.FormKey.SetVariable(_keyValueVar);
            }

        }

        /// <summary>
        /// 设置到试图
        /// </summary>
        private void SetVariable()
        {
            // The field text uses the display name, falling back to the variable name, just as
            // OnVariableWindowReturn does.
            if (_formIdVar != null)
            {
                var formValue = string.IsNullOrWhiteSpace(_formIdVar.DisplayName) ? _formIdVar.VarName : _formIdVar.DisplayName;
                View.Model.SetValue("FBillType", formValue);
            }

            // The bill key field is filled with the same fallback rule.
            if (_keyValueVar != null)
            {
                var valueFormat = string.IsNullOrWhiteSpace(_keyValueVar.DisplayName) ? _keyValueVar.VarName : _keyValueVar.DisplayName;
                View.Model.SetValue("FBillId", valueFormat);
            }
        }

        /// <summary>
        /// 初始化类型下拉框
        /// </summary>
        private void InitPrintTemplateType()
        {
            //设置下拉框
            var printTypeList = new List<EnumItem>()
            {
                new EnumItem(){ Value="1",Caption=new LocaleValue(ResManager.LoadKDString("套打模板","002406030044515",SubSystemType.WF)) },
                new EnumItem(){ Value="2",Caption=new LocaleValue(ResManager.LoadKDString("Excel模板","002406030044516",SubSystemType.WF)) }
            };
            // The values "1" and "2" are the keys that InitPrintTemplate and DataChanged test for.
            ComboFieldEditor comboList = View.GetControl<ComboFieldEditor>("FPrintTemplateType");
            comboList.SetComboItems(printTypeList);
        }

        /// <summary>
        /// 初始化模板下拉框
        /// </summary>
        /// <param name="typeId"></param>
        private void InitPrintTemplate(string typeId)
        {
            // Any type other than "1" or "2" leaves this list empty, so the template combo is
            // cleared.
            var printList = new List<EnumItem>();//下拉数据
            //获取下拉数据源
            switch (typeId)
            {
                case "1":
                    printList = GetPrintTemplates();
                    break;
                case "2":
                    printList = GetPermissionExcelTemplates();
                    break;
                default:
                    break;
            }
            //下拉框赋值
            ComboFieldEditor comboList = View.GetControl<ComboFieldEditor>("FPrintTemplate");
            // Setting the items replaces the combo's list entirely, so entries from a previous
            // type do not remain.
            comboList.SetComboItems(printList);
        }

        /// <summary>
        /// 获取套打模板
        /// </summary>
        /// <returns></returns>
        private List<EnumItem> GetPrintTemplates()
        {
            // Single quotes are doubled because the form id is embedded inside a quoted literal in
            // the filter string.
            var formId = _wfElement.FormId == null ? null : _wfElement.FormId.Replace("'", "''");
            // The filter matches templates of the element's form whose locale is unset or equals
            // the user's LCID. For example, with LCID 2052 it keeps templates with no locale and
            // those with 2052.
            var filter = OQLFilter.CreateHeadEntityFilter(
                string.Format(
                    "FBASEOBJECTID='{0}' AND (FPRINTLOCALEID IS NULL OR FPRINTLOCALEID={1}) ",
                    formId,
                    this.Context.UserLocale.LCID));
            var dynamicObjects = BusinessDataServiceHelper.Load(this.Context, "BOS_PrintTemplate", null, filter);
            //组装下拉列表
            var list = new List<EnumItem> { new EnumItem { Value = "", Caption = new LocaleValue("") } };
            foreach (var item in dynamicObjects)
            {
                var eItem = new EnumItem();
                // Each template's ID becomes the stored value and its NAME becomes the visible
                // caption.
                eItem.Value = item["ID"].ToString();
                eItem.Caption = new LocaleValue(item["NAME"].ToString());
                list.Add(eItem);
            }
            return list;
        }

        /// <summary>
        /// 获取excel模板
        /// </summary>
        /// <returns></returns>
        private List<EnumItem> GetPermissionExcelTemplates()
        {
            var formId = _wfElement.FormId;
            //获取模板
            var context = this.Context;
            // The form id is passed as a parameter rather than spliced into the SQL. Rows come
            // back sorted by name.
            var sqlText = "select FID,FNAME,FCREATEID from T_BOS_EXCELPRINT WHERE FBILLFORMID=@FBILLFORMID order by FNAME asc";
            SqlParam param = new SqlParam("@FBILLFORMID", KDDbType.String, formId);
            //获取所有模板
            DynamicObjectCollection dycExcel = DBServiceHelper.ExecuteDynamicObject(context, sqlText, null, null, CommandType.Text, param);
            //获取权限模板
            DynamicObjectCollection dycExcelPermission = null;
            //验证是否有模板
            if (dycExcel != null && dycExcel.Count > 0)
            {
                //验证使用权限是否适用
                var setting = ExcelPrintServiceHelper.GetExcelPrintTemplateSetting(context, formId, context.UserId);
                // Without a setting, or with note permission validation off, every template of the
                // form is offered.
                if (setting == null || !setting.ValidateNotePermission)
                {
                    dycExcelPermission = dycExcel;
                }
                else
                {
                    // The filtered collection reuses the source row type, so the loop below can
                    // add the same objects.
                    dycExcelPermission = new DynamicObjectCollection(dycExcel.DynamicCollectionItemPropertyType, null);
                    foreach (DynamicObject d in dycExcel)
                    {
                        // A missing creator id reads as 0 and is treated as created by someone
                        // else.
                        var userId = ObjectUtils.Object2Int64(d["FCREATEID"], 0L);
                        //判断创建人是否为当前登陆人
                        if (userId != context.UserId)
                        {
                            //判断权限是否启用
                            if (setting.NoteTemplateEnable(ObjectUtils.Object2String(d["FID"])))
                            {
                                // A template created by another user is kept only if its note
                                // permission is enabled. For example, with the current user 100, a
                                // template created by 200 appears only when NoteTemplateEnable
                                // returns true for its FID.
                                dycExcelPermission.Add(d);
                            }
                        }
                        else
                        {
                            // Templates created by the current user are always kept.
                            dycExcelPermission.Add(d);
                        }
                    }
                }
            }
            //将权限模板组装到下拉列表
            List<EnumItem> list = new List<EnumItem> { new EnumItem { Value = "", Caption = new LocaleValue("") } };
            // With no templates found, only the blank entry is returned.
            if (dycExcelPermission != null)
            {
                foreach (DynamicObject d in dycExcelPermission)
                {
                    var item = new EnumItem();
                    // FID becomes the value and FNAME the caption, matching the shape of
                    // GetPrintTemplates.
                    item.Value = d["FID"].ToString();
                    item.Caption = new LocaleValue(d["FNAME"].ToString());
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// 设置动态文本控件数据
        /// </summary>
        private void SetDynamicText()
        {
            // Title and content share the same dynamic-text property data.
            View.GetControl<WorkflowDynamicText>("FTitle").SetPropertyData(DesignDynamicTextData);
            View.GetControl<WorkflowDynamicText>("FContent").SetPropertyData(DesignDynamicTextData);
        }
        #endregion
    }
}
