/*
 * Dialog for choosing a workflow jump. The opener passes an array of jump infos under the custom
 * parameter "jumpInfos". Each entry holds a current activity instance and its possible target
 * activities. The first combo lists the instances. The second combo is refilled with the targets
 * of whichever instance is selected, and curActId and nextActId track both choices. Confirm
 * returns the pair to the parent and closes.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Assignment;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [HotUpdate]
    [Description("流程管理选择下一节点")]
    public class ProcManageJumpNextActivity : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Set in OnInitialize from the opener's parameters and read by every later handler.
        /// </summary>
        JumpInfoModel[] jumpInfos;
        /// <summary>
        /// The selected current activity instance id and the selected target activity id. Confirm
        /// refuses to return while either one is blank.
        /// </summary>
        string curActId, nextActId;

        public override void OnInitialize(InitializeEventArgs e)
        {
            var cusParams = View.OpenParameter.GetCustomParameters();
            // If the key is missing, jis stays null and the cast yields a null array.
            cusParams.TryGetValue("jumpInfos", out var jis);
            this.jumpInfos = (JumpInfoModel[])jis;
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            var jis = new List<EnumItem>();
            // Each item uses the instance id as both EnumId and Value, so the combo's value can be
            // matched straight back against CurActivityInstId.
            foreach (var ji in jumpInfos)
            {
                var cb = new EnumItem
                {
                    EnumId = ji.CurActivityInstId.ToString(),
                    Value = ji.CurActivityInstId.ToString(),
                    Caption = ji.CurActivity.DisplayName
                };
                jis.Add(cb);
            }

            var cmb = View.GetControl<ComboFieldEditor>("FCmbCurActivities");
            cmb.SetComboItems(jis);
            // Preselects the first instance and fills the target combo for it, so the dialog opens
            // with a complete default choice.
            curActId = jumpInfos.FirstOrDefault().CurActivityInstId;
            Model.SetValue("FCmbCurActivities", curActId);
            UpdateNextActControl();
        }

        void UpdateNextActControl()
        {
            // If no jump info matches the selected instance, or it has no targets, the next combo
            // and nextActId keep their previous state.
            var jumpInfo = jumpInfos.FirstOrDefault(r => r.CurActivityInstId == curActId);
            if (jumpInfo == null || ListUtils.IsEmpty(jumpInfo.TargetActivities))
                return;
            var actas = new List<EnumItem>();
            foreach (var act in jumpInfo.TargetActivities)
            {
                // Null entries among the targets are skipped.
                if (act != null)
                {
                    var cb = new EnumItem
                    {
                        EnumId = act.ActivityId.ToString(),
                        Value = act.ActivityId.ToString(),
                        Caption = act.DisplayName
                    };
                    actas.Add(cb);
                }
            }
            var cmb = View.GetControl<ComboFieldEditor>("FCmbNextActivities");
            // If every target was null, the combo keeps its old items and nextActId is unchanged.
            if (cmb == null|| ListUtils.IsEmpty(actas))
                return;
            cmb.SetComboItems(actas);
            // Defaults to the first target. With targets [A, B], A is selected until the user
            // picks B.
            nextActId = actas.First().Value;            
            Model.SetValue("FCmbNextActivities", nextActId);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FCmbCurActivities"))
            {
                // A new value that is not a string becomes null here, and Confirm then rejects it.
                curActId = e.NewValue as string;
                // Changing the instance refills the targets and resets nextActId to the first of
                // them.
                UpdateNextActControl();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FCmbNextActivities"))
            {
                nextActId = e.NewValue as string;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnConfirm"))
            {
                // The current instance is checked before the next activity, so only the first
                // missing choice is reported.
                if (string.IsNullOrWhiteSpace(curActId))
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("请选择当前节点。", "002406030033999", SubSystemType.BOS, new object[0]), "", Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.OK, null, Core.DynamicForm.MessageBoxType.Notice);
                    return;
                }
                if (string.IsNullOrWhiteSpace(nextActId))
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("请选择下一节点。", "002406000005844", SubSystemType.BOS, new object[0]), "", Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.OK, null, Core.DynamicForm.MessageBoxType.Notice);
                    return;
                }
                // Key is the current activity instance id and Value is the target activity id.
                View.ReturnToParentWindow(new KeyValuePair<string, string>(curActId, nextActId));
                View.Close();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnCancel"))
            {
                View.Close();
            }
        }
    }
}
