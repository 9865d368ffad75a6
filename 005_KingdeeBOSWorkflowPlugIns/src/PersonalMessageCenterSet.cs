/*
 * Edits the current user's message-center settings, stored as a record whose id is the user id.
 * LoadData loads that record or, when none exists, builds one from the administrator's record or
 * from fixed defaults; non-admin users also get the scheduled-message fields from the admin
 * record. AfterBindData and DataChanged enable or disable the policy controls from the status
 * flags. Only the administrator sees the admin tip, can edit the scheduled-message fields and sees
 * the toolbar button that copies the admin settings to all users after confirmation.
 */
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using System;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [HotUpdate]
    public class PersonalMessageCenterSet : AbstractBillPlugIn
    {
        #region 字段
        /// <summary>
        /// Set once in OnInitialize by comparing the logged-in user id with
        /// FormConst.AdministratorID; it decides both which record is copied on load and which
        /// controls are enabled.
        /// </summary>
        private bool _isAdmin; // 是否管理员
        /// <summary>
        /// Toolbar key of the apply-to-all-users button, used both to hide it and to match its
        /// clicks.
        /// </summary>
        private string _tbUseToHisSetting = "tbToUseAllUser";
        #endregion 字段

        #region 插件生命周期
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            _isAdmin = this.Context.UserId == FormConst.AdministratorID;
        }

        public override void LoadData(LoadDataEventArgs e)
        {
            base.LoadData(e);
            OperateOption option = OperateOption.Create();
            // With this option LoadSingle returns null instead of throwing when no record has the
            // id, which the null check below relies on.
            OperateOptionUtils.SetThrowExceptionWhenNotFind(option, false);
            DynamicObjectType type = this.View.BillBusinessInfo.GetDynamicObjectType(); //单据类型
            // The settings record's primary key is the user id itself.
            DynamicObject dyObj = BusinessDataServiceHelper.LoadSingle(this.Context, this.Context.UserId, type, option);

            if (dyObj == null)
            {
                bool existAdminSetting = false; // 是否存在管理员设置
                DynamicObject adminSetting = null; // 管理员设置
                // The administrator never copies from itself, so for the admin existAdminSetting
                // stays false and every fixed default below applies.
                if (!_isAdmin)
                {
                    adminSetting = BusinessDataServiceHelper.LoadSingle(this.Context, FormConst.AdministratorID, type, option);
                    existAdminSetting = (adminSetting != null);
                }

                dyObj = new DynamicObject(type);
                // The id is set to the user id so that a save stores the record as this user's
                // settings.
                dyObj["Id"] = this.Context.UserId;
                dyObj["FMsgPolicyStatus"] = existAdminSetting ? adminSetting["FMsgPolicyStatus"] : 0;
                dyObj["FMsgPolicy"] = existAdminSetting ? adminSetting["FMsgPolicy"] : 0;
                // For example, a non-admin without a record whose admin has FMsgSaveDay 90 starts
                // with 90; with no admin record the value is 60.
                dyObj["FMsgSaveDay"] = existAdminSetting ? adminSetting["FMsgSaveDay"] : 60;
                dyObj["FSchMsgPolicyStatus"] = existAdminSetting ? adminSetting["FSchMsgPolicyStatus"] : 0;
                dyObj["FSchMsgSaveDay"] = existAdminSetting ? adminSetting["FSchMsgSaveDay"] : 30;
                dyObj["FWarnMsgPolicyStatus"] = existAdminSetting ? adminSetting["FWarnMsgPolicyStatus"] : 0;
                dyObj["FWarnMsgSaveDay"] = existAdminSetting ? adminSetting["FWarnMsgSaveDay"] : 60;
                dyObj["FMsgClearPolicy"] = existAdminSetting ? adminSetting["FMsgClearPolicy"] : 1;
                dyObj["FMsgClearPolicyStatus"] = existAdminSetting ? adminSetting["FMsgClearPolicyStatus"] : 0;
                dyObj["FMsgClearRange"] = existAdminSetting ? adminSetting["FMsgClearRange"] : 60;
                dyObj["FShowFinishedTask"] = existAdminSetting ? adminSetting["FShowFinishedTask"] : 0;
                dyObj["FShowWorkflowMes"] = existAdminSetting ? adminSetting["FShowWorkflowMes"] : 0;
                dyObj["FShowWarnMsg"] = existAdminSetting ? adminSetting["FShowWarnMsg"] : 1;
                dyObj["FShowWorkflow"] = existAdminSetting ? adminSetting["FShowWorkflow"] : 1;
                dyObj["FCLEARSELECTEDROW"] = existAdminSetting ? adminSetting["FCLEARSELECTEDROW"] : 0;
                dyObj["FASSIGNWINDOWREMIND"] = existAdminSetting ? adminSetting["FASSIGNWINDOWREMIND"] : 0;
                dyObj["FASSIGNSOUNDREMIND"] = existAdminSetting ? adminSetting["FASSIGNSOUNDREMIND"] : 0;
                dyObj["FPROMSGWINDOWREMIND"] = existAdminSetting ? adminSetting["FPROMSGWINDOWREMIND"] : 0;
                dyObj["FCOMMONMSGWINDOWREMIND"] = existAdminSetting ? adminSetting["FCOMMONMSGWINDOWREMIND"] : 0;
            }
            else if (!_isAdmin)
            {
                bool existAdminSetting = false; // 是否存在管理员设置
                DynamicObject adminSetting = null; // 管理员设置
                adminSetting = BusinessDataServiceHelper.LoadSingle(this.Context, FormConst.AdministratorID, type, option);
                existAdminSetting = (adminSetting != null);

                dyObj["FSchMsgPolicyStatus"] = existAdminSetting ? adminSetting["FSchMsgPolicyStatus"] : 0;
                dyObj["FSchMsgSaveDay"] = existAdminSetting ? adminSetting["FSchMsgSaveDay"] : 30;
            }

            // The loaded or built record becomes the form's data object.
            e.BizDataObject = dyObj;
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            DynamicObject dyObj = this.Model.DataObject;
            // Control states are applied after binding so they match the loaded flags; DataChanged
            // keeps them in step with later edits.
            InitMsgPolicyStatus(Convert.ToBoolean(dyObj["FMsgPolicyStatus"]));
            InitMsgClearPolicyStatus(Convert.ToBoolean(dyObj["FMsgClearPolicyStatus"]));

            this.View.GetControl("FAdminTip").Visible = _isAdmin;

            View.GetControl("FSchMsgPolicyStatus").Enabled = _isAdmin;
            View.GetControl("FSchMsgSaveDay").Enabled = _isAdmin;

            // Hidden for non-admins so only the administrator can push settings to all users.
            this.View.GetBarItem("", _tbUseToHisSetting).Visible = _isAdmin;
        }
        #endregion 插件生命周期

        #region 菜单按钮

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, _tbUseToHisSetting))
            {
                string msg = string.Empty;

                // Asks the service whether a saved setting exists, passing 0; with no saved
                // setting or with unsaved edits, the user is asked to save first.
                bool isExist = InfoCenterServiceHelper.IsExistUserSetting(this.Context, 0);
                if (!isExist)
                {
                    msg = ResManager.LoadKDString("请先保存设置。", "002406030042367", SubSystemType.WF);
                }
                else if (this.View.Model.DataChanged)
                {
                    msg = ResManager.LoadKDString("数据发生改变，请先保存。", "002406030042368", SubSystemType.WF);
                }

                if (msg != string.Empty)
                {
                    // Answering Yes only runs Save; the apply step does not follow, so the button
                    // must be clicked again.
                    this.View.ShowMessage(msg, MessageBoxOptions.YesNo, result =>
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            this.View.InvokeFormOperation(FormOperationEnum.Save);
                        }
                    });
                    // Returning here keeps unsaved or missing settings from being applied to all
                    // users.
                    return;
                }

                this.View.ShowMessage(ResManager.LoadKDString("是否确定应用到所有用户？", "002406030042369", SubSystemType.WF),
                  MessageBoxOptions.OKCancel,
                  result =>
                  {
                      if (result == MessageBoxResult.OK)
                      {
                          // Runs only after OK; the success message and a log entry for this
                          // form's object type and subsystem follow the update.
                          InfoCenterServiceHelper.UpdateAllHisSetingFromAdmin(this.Context);
                          this.View.ShowMessage(ResManager.LoadKDString("应用到所有用户成功", "002406030042370", SubSystemType.WF));
                          LogObject logObj = new LogObject()
                          {
                              // 描述
                              Description = "应用到所有用户成功",
                              // 操作名
                              OperateName = "应用到所有用户",
                              // 单据类型
                              ObjectTypeId = this.View.BillBusinessInfo.GetForm().Id,
                              // 子系统
                              SubSystemId = this.View.BillBusinessInfo.GetForm().SubsysId,
                              Environment = OperatingEnvironment.Client
                          };
                          Kingdee.BOS.ServiceHelper.LogServiceHelper.WriteLog(this.Context, logObj);
                      }

                  });
            }
        }

        #endregion 菜单按钮

        #region 回调方法

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The three key checks are independent; a change matches at most one of them.
            if (string.Equals(e.Field.Key, "FMsgPolicyStatus", StringComparison.OrdinalIgnoreCase))
            {
                InitMsgPolicyStatus(Convert.ToBoolean(e.NewValue));
            }

            if (string.Equals(e.Field.Key, "FMsgClearPolicyStatus", StringComparison.OrdinalIgnoreCase))
            {
                InitMsgClearPolicyStatus(Convert.ToBoolean(e.NewValue));
            }

            if (string.Equals(e.Field.Key, "FMsgClearPolicy", StringComparison.OrdinalIgnoreCase))
            {
                // The new radio value is converted to short before enabling or disabling the range
                // control.
                InitMsgClearPolicy(Convert.ToInt16(e.NewValue));
            }
        }
        #endregion 回调方法

        #region 方法
        private void InitMsgPolicyStatus(bool controlStatus)
        {
            this.View.GetControl("FRdoRemove").Enabled = controlStatus;
            this.View.GetControl("FRdoDelete").Enabled = controlStatus;
            this.View.GetControl("FMsgSaveDay").Enabled = controlStatus;
        }

        /// <summary>
        /// Enables or disables the clearing controls together.
        /// </summary>
        private void InitMsgClearPolicyStatus(bool controlStatus)
        {
            this.View.GetControl("FRdoRemoveDeleted").Enabled = controlStatus;
            this.View.GetControl("FRdoRemoveBefore").Enabled = controlStatus;
            this.View.GetControl("FMsgClearRange").Enabled = controlStatus;
            this.View.GetControl("FLblMsgBefore").Enabled = controlStatus;
            // FMsgClearRange is first set with the status; when clearing is on, its state is then
            // decided again by FMsgClearPolicy, and when off it stays disabled.
            if (controlStatus)
            {
                InitMsgClearPolicy(Convert.ToInt16(this.Model.DataObject["FMsgClearPolicy"]));
            }
        }

        private void InitMsgClearPolicy(short enumRB)
        {
            // Only policy value 1 enables the range field; for example, 1 enables it and 2
            // disables it.
            this.View.GetControl("FMsgClearRange").Enabled = (enumRB == 1);
        }
        #endregion 方法
    }
}
