/*
 * Form plugin for editing workflow message templates. At initialization the scene combo is filled
 * with most MsgScene values, leaving out four. After binding, an empty scene defaults to SUSPEND,
 * and the title and content editors get the placeholder list for the current scene. Changing the
 * scene clears the title and content and reloads the placeholders. Edit, save, audit, unaudit,
 * delete and forbid are cancelled with a warning when the record is marked as system preset.
 */
using Kingdee.BOS.Cache;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Msg;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 工作流消息模板表单插件
    /// </summary>
    [HotUpdate]
    [Description("工作流消息模板表单插件")]
    public class MessageTemplatePlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Keys of the two dynamic-text controls. They are also the model field keys that are
        /// cleared when the scene changes and the view keys that are refreshed.
        /// </summary>
        private const string FDyTitleKey = "FMsgTitle";
        private const string FDyContentKey = "FMsgContent";

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // The combo items must exist before data is bound, so the stored scene value maps onto
            // one of them.
            InitControl();
        }

        /// <summary>
        /// 绑定完数据触发此事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
 
            // The raw value is kept here because the check below must know whether the record had
            // a scene before the default was applied.
            object value = this.Model.GetValue("FScene");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                this.Model.SetValue("FScene", MsgScene.SUSPEND.ToString());
            }

            // Placeholder lists are loaded here unless the form is in EDIT status with no stored
            // scene; in that case they are loaded once FScene changes.
            if (View.OpenParameter.Status != Core.Metadata.OperationStatus.EDIT
                || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                // Read again because the default may have just been written, so a blank record
                // loads the SUSPEND placeholders.
                value = this.Model.GetValue("FScene");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    // Enum.Parse is case-sensitive and throws if the stored text is not a MsgScene
                    // member name.
                    MsgScene curScene = (MsgScene)Enum.Parse(typeof(MsgScene), value.ToString());
                    this.InitDynamicVariable(curScene);
                }
            }

            if (View.OpenParameter.Status == Core.Metadata.OperationStatus.ADDNEW)
            {
                // A newly added template is never system preset, so the operation guard below
                // never blocks it.
                this.Model.SetValue("FIsSysPreSet", false);
            }
        }

        ///<summary>
        ///数据值发生变更后触发该事件
        ///</summary>
        ///<param name="e">数据改变事件参数对象</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only scene changes matter. Title and content are emptied first so text built on the
            // previous scene's placeholders does not remain.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FScene"))
            {
                object value = this.Model.GetValue("FScene");
                this.Model.SetValue(FDyTitleKey, "");
                this.Model.SetValue(FDyContentKey, "");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    MsgScene curScene = (MsgScene)Enum.Parse(typeof(MsgScene), value.ToString());
                    this.InitDynamicVariable(curScene);
                }
            }
        }

        /// <summary>
        /// 操作事件 之前 
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Operations are matched by comparing their string names with the enum names, so other
            // operations such as view or copy are not guarded.
            if (e.Operation.FormOperation.Operation == FormOperationEnum.Edit.ToString()
                || e.Operation.FormOperation.Operation == FormOperationEnum.UnAudit.ToString()
                || e.Operation.FormOperation.Operation == FormOperationEnum.Audit.ToString()
                || e.Operation.FormOperation.Operation == FormOperationEnum.Save.ToString()
                || e.Operation.FormOperation.Operation == FormOperationEnum.Delete.ToString()
                || e.Operation.FormOperation.Operation == FormOperationEnum.Forbid.ToString())
            {
                string operationName = ((object)e.Operation.FormOperation.OperationName).ToString();
                // Reads the data object property, not the field key. A missing or unconvertible
                // value counts as false, so the record is treated as editable.
                bool isSysPreSet = ObjectUtils.Object2Bool(this.Model.DataObject["IsSysPreSet"], false);
                if (isSysPreSet)
                {
                    string warn = string.Format(ResManager.LoadKDString("系统预置数据，不能{0}。", "00215573030044660", SubSystemType.BOS), operationName);
                    this.View.ShowWarnningMessage(warn);
                    // Cancelling stops the operation after the warning is shown.
                    e.Cancel = true;
                }
            }
        }

        #region 私有方法
        /// <summary>
        /// Fills the scene combo from every MsgScene value and its description. The key is used as
        /// both EnumId and Value, and the description becomes the caption. FORBID, CUSTOM,
        /// OPERATION and FREETRANSACT are filtered out with case-insensitive comparisons.
        /// </summary>
        private void InitControl()
        {
            ComboFieldEditor scene = View.GetControl<ComboFieldEditor>("FScene");
            List<EnumItem> comBoItems = new List<EnumItem>();
            Dictionary<string, string> keyValuePairs =
                EnumHelper.GetEnumAllValueDescs<MsgScene>();
            foreach (KeyValuePair<string, string> keyValue in keyValuePairs)
            {
                if (!StringUtils.EqualsIgnoreCase(keyValue.Key, MsgScene.FORBID.ToString())
                    && !StringUtils.EqualsIgnoreCase(keyValue.Key, MsgScene.CUSTOM.ToString())
                    && !StringUtils.EqualsIgnoreCase(keyValue.Key, MsgScene.OPERATION.ToString())
                    && !StringUtils.EqualsIgnoreCase(keyValue.Key, MsgScene.FREETRANSACT.ToString()))
                {
                    EnumItem enumItem = new EnumItem()
                    {
                        EnumId = keyValue.Key,
                        Value = keyValue.Key,
                        Caption = new LocaleValue(keyValue.Value)
                    };
                    comBoItems.Add(enumItem);
                }
            }
            scene.SetComboItems(comBoItems);
        }

        /// <summary>
        /// Turns the scene's placeholder pairs into rows for both editors. Each row is [index,
        /// label, "key::label", key], with the index starting at 1. For example, a first pair with
        /// key K and description D gives [1, "D", "K::D", "K"]. Both controls receive the same
        /// rows, and each control is refreshed after its data is set.
        /// </summary>
        private void InitDynamicVariable(MsgScene curScene)
        {
            WorkflowDynamicText titleDyField = this.View.GetControl<WorkflowDynamicText>(FDyTitleKey);
            WorkflowDynamicText contentDyField = this.View.GetControl<WorkflowDynamicText>(FDyContentKey);
            JSONArray titleValues = new JSONArray(), contenetValues = new JSONArray();

            Dictionary<string, string> keyValuePairs = GetTemplateVariable(curScene);
            int idx = 0;
            foreach (KeyValuePair<string, string> kv in keyValuePairs)
            {
                idx++;
                string key = string.Format("{0}::{1}", kv.Key, kv.Value);
                JSONArray value = new JSONArray();
                value.Add(idx); // 唯一标识
                value.Add(kv.Value); // 标签
                value.Add(key); // ValueField显示在输入框的值
                value.Add(kv.Key); // 输入框的值
                contenetValues.Add(value);
                titleValues.Add(value);
            }
            // Replaces each control's placeholder data as a whole, so rows left over from a
            // previous scene are not kept.
            titleDyField.SetPropertyData(titleValues);
            contentDyField.SetPropertyData(contenetValues);
            // Without these refreshes the client would keep showing the old placeholder lists.
            this.View.UpdateView(FDyTitleKey);
            this.View.UpdateView(FDyContentKey);
        }

        /// <summary>
        /// Starts from every MsgTemplateVariable with its description, then adds or overrides
        /// scene-specific entries. Indexer assignment inserts a missing key or replaces an existing
        /// caption. Scenes without a case, such as PASS-like values not listed, get only the base
        /// set.
        /// </summary>
        private Dictionary<string, string> GetTemplateVariable(MsgScene curScene)
        {
            Dictionary<string, string> dictVariable = EnumHelper.GetEnumAllValueDescs<MsgTemplateVariable>();
            switch (curScene)
            {
                case MsgScene.SUSPEND:
                    dictVariable["Reason"] = ResManager.LoadKDString("挂起原因", "00215573030043922", SubSystemType.BOS);
                    break;
                case MsgScene.HANG:
                    dictVariable["Opinion"] = ResManager.LoadKDString("终止意见", "00215573030043923", SubSystemType.BOS);
                    dictVariable["Handler"] = ResManager.LoadKDString("终止人", "00215573030043924", SubSystemType.BOS);
                    break;
                // SUSPENDTASK uses the same two extra entries as HANG.
                case MsgScene.SUSPENDTASK:
                    dictVariable["Opinion"] = ResManager.LoadKDString("终止意见", "00215573030043923", SubSystemType.BOS);
                    dictVariable["Handler"] = ResManager.LoadKDString("终止人", "00215573030043924", SubSystemType.BOS);
                    break;
                // REJECTED is the only scene that adds three entries, including the task
                // receivers.
                case MsgScene.REJECTED:
                    dictVariable["Reason"] = ResManager.LoadKDString("驳回原因", "00215573030043925", SubSystemType.BOS);
                    dictVariable["Handler"] = ResManager.LoadKDString("驳回人", "00215573030044697", SubSystemType.BOS);
                    dictVariable["MsgReceivers"] = ResManager.LoadKDString("任务接收人", "00215573000010988", SubSystemType.BOS);
                    break;
                case MsgScene.CANCELED:
                    dictVariable["Opinion"] = ResManager.LoadKDString("撤销意见", "00215573030043926", SubSystemType.BOS);
                    dictVariable["Handler"] = ResManager.LoadKDString("撤销人", "00215573030043927", SubSystemType.BOS);
                    break;
                case MsgScene.DELETEBILL:
                    dictVariable["Handler"] = ResManager.LoadKDString("删除人", "00215573030043928", SubSystemType.BOS);
                    break;
            }
            // Deleting a bill removes the expire time, create time and current task placeholders.
            // Remove does nothing if a key is absent.
            if (curScene == MsgScene.DELETEBILL)
            {
                dictVariable.Remove(MsgTemplateVariable.EXPIRETIME.ToString());
                dictVariable.Remove(MsgTemplateVariable.CREATETIME.ToString());
                dictVariable.Remove(MsgTemplateVariable.CURTASK.ToString());
            }

            // A new dictionary is built on each call, so changes made for one scene never leak
            // into another.
            return dictVariable;
        }
        #endregion
    }
}
