/*
 * Step handlers for the planning-compute wizard. They validate step one before the wizard leaves
 * it, switch the Next button label and panel visibility as the wizard moves between its first and
 * second panels, and fill a per-language task name from the bill number. Four handler tables,
 * keyed by step or control key, share one case-insensitive comparer. GetModifyBomEntry checks
 * wizard entries against the BOM version held on their related source bills.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 计划运算向导表单插件
    /// </summary>
    public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
    {

        /// <summary>
        /// Compares keys ignoring case, so a handler lookup by step or control key succeeds
        /// whatever casing the key arrives in; two nulls count as equal.
        /// </summary>
        internal class IgnoreCaseStringComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                if (x == null && y == null)
                    return true;
                if (x == null || y == null)
                    return false;

                return x.EqualsIgnoreCase(y);
            }

            /// <summary>
            /// Hashes the lowercase form, so strings that Equals treats as equal, such as "FNext"
            /// and "fnext", get the same hash code.
            /// </summary>
            public int GetHashCode(string obj)
            {
                return obj.ToLower().GetHashCode();
            }
        }

        /// <summary>
        /// A fresh sequential GUID for each plugin instance, written with the "N" format as 32 hex
        /// digits without hyphens.
        /// </summary>
        private string CST_MRPTASKID = SequentialGuid.NewGuid().ToString("N");

        private ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>> _stepChangingEventHandler = 
            new ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>>(new IgnoreCaseStringComparer());
        private ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>> _stepChangedEventHandler = 
            new ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>>(new IgnoreCaseStringComparer());
        protected ConcurrentDictionary<string, Action<ButtonClickEventArgs>> _buttonClickEventHandlers =
            new ConcurrentDictionary<string, Action<ButtonClickEventArgs>>(new IgnoreCaseStringComparer());
        protected ConcurrentDictionary<string, Action> _barItemClickEventHandlers =
    new ConcurrentDictionary<string, Action>(new IgnoreCaseStringComparer());
        string _errThrowMessage = string.Empty;
        /// <summary>
        /// Returns true and fills sb with one line for each wizard entry whose related source bill
        /// already carries a BOM id; an empty or null list returns false with an empty builder.
        /// Entries are grouped by related form id, so each form's metadata and bills load once, and
        /// forms without an FBomId field are skipped.
        /// </summary>
        private bool GetModifyBomEntry(List<DynamicObject> entrys, out StringBuilder sb)
        {
            sb = new StringBuilder();
            if (ListUtils.IsEmpty(entrys))
            {
                return false;
            }
           
            var groups = entrys.GroupBy(g => g.GetDynamicValue("RelationFormId_Id", (string)null)).ToList();
            foreach (var group in groups)
            {
                // Ids are made distinct, so two entries pointing at the same bill 1001 cause a
                // single load; both entries are still checked through entryDict below.
                object[] ids = group.Select(s => s.GetDynamicValue("RelationInterId", (object)null)).Distinct().ToArray();
                if (!ListUtils.IsEmpty(ids))
                {
                    var meta = MetaDataServiceHelper.Load(this.Context, group.Key, true) as FormMetadata;
                    var field = meta.BusinessInfo.GetField("FBomId");
                    if (field != null)
                    {
                        var modifyBills = BusinessDataServiceHelper.Load(this.Context, ids, meta.BusinessInfo.GetDynamicObjectType());
                        if (!ListUtils.IsEmpty(modifyBills))
                        {
                            var bomIdKey = string.Format("{0}_Id", field.PropertyName);
                            var entryDict = group.GroupBy(g => g.GetDynamicValue("RelationInterId", (string)null)).ToDictionary(
                                d => d.Key,
                                d => d);
                            foreach (var modify in modifyBills)
                            {
                                var modifyId = modify.GetDynamicValue("Id", (string)null);
                                if (entryDict.TryGetValue(modifyId, out var entry))
                                {
                                    foreach (var ent in entry)
                                    {
                                        var sourceBomId = ent.GetDynamicValue("BomId_Id", 0L);
                                        var sourceBom = ent.GetDynamicValue("BomId", (DynamicObject)null);
                                        var sourceBillNo = ent.GetDynamicValue("RelationBillNo", (string)null);
                                        // Where FBomId sits decides the lookup: on the header the
                                        // bill's own value is read, while on an entry row the row
                                        // matching RelationEntryId is found first.
                                        if (field.Entity is HeadEntity)
                                        {
                                            var modifyBomId = modify.GetDynamicValue(bomIdKey, 0L);
                                            if (modifyBomId > 0)
                                            {
                                                sb.AppendFormat("第{0}行分录，单据编号为{1}的原单中BOM版本不为空，计划运算向导中BOM版本不允许为空！",
                                                    ent.GetDynamicValue("Seq", 0),
                                                    ent.GetDynamicValue("RelationBillNo", (string)null))
                                                    .AppendLine();
                                            }
                                        }
                                        else if (field.Entity is EntryEntity)
                                        {
                                            var entryId = ent.GetDynamicValue("RelationEntryId", (string)null);
                                            var entries = modify.GetDynamicValue<DynamicObjectCollection>(field.Entity.EntryName, null);
                                            // Ids are compared as strings; if no row matches, that
                                            // entry produces no message.
                                            var modifyEntry = entries.Where(w => w.GetDynamicValue("Id", (string)null) == entryId).FirstOrDefault();
                                            if (modifyEntry != null)
                                            {
                                                var modifyBomId = modifyEntry.GetDynamicValue(bomIdKey, 0L);
                                                if (modifyBomId > 0)
                                                {
                                                    sb.AppendFormat("第{0}行分录，单据编号为{1}的原单中BOM版本不为空，计划运算向导中BOM版本不允许为空！",
                                                        ent.GetDynamicValue("Seq", 0),
                                                        ent.GetDynamicValue("RelationBillNo", (string)null))
                                                        .AppendLine();
                                                }
                                            }
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return sb.Length > 0;
        }
        /// <summary>
        /// Both step-changed handlers only refresh the buttons and options for the step now shown.
        /// </summary>
        private  void StepChanged_FPanelStep2_Down(WizardStepChangedEventArgs e)
        {
            AutoSetNextButtonText(e.WizardStep.ContainerKey);
        }

        private void StepChanged_FPanelStep1_Up(WizardStepChangedEventArgs e)
        {
            AutoSetNextButtonText(e.WizardStep.ContainerKey);
        }

        /// <summary>
        /// On step one it restores the Next label, hides Finish, shows direct calculation and
        /// stops; on any other step the label and options follow FComputeStyle.
        /// </summary>
        private void AutoSetNextButtonText(string stepContainerKey)
        {
            if (stepContainerKey.EqualsIgnoreCase("FPanelStep1"))
            {
                this.View.GetControl<Button>("FNext").Text = ResManager.LoadKDString("下一步", "015098000002964", SubSystemType.MFG);
                this.View.GetControl<Button>("FFinish").Visible = false;
                this.View.GetControl<Button>("FBtnDireCalc").Visible = true;
                return;
            }
            var field = this.View.BillBusinessInfo.GetField("FComputeStyle");
            // A null value converts to 0, which takes the non-1 branch and labels the button to
            // create a schedule.
            var computeStyle = Convert.ToInt32(field.DynamicProperty.GetValue(this.Model.DataObject));

            //依据计算方式，决定：是开班计算，还是创建调度
            this.View.GetControl<Button>("FNext").Text = (computeStyle == 1) ?
                ResManager.LoadKDString("开始计算", "015098000002965", SubSystemType.MFG)
                : ResManager.LoadKDString("创建调度", "015098000002966", SubSystemType.MFG);
            // 第二页的下一步按钮只能启用。
            this.View.GetControl<Button>("FNext").SetEnabled(KEY_STYLEMANAGER_POLICY, true);
            //显示/隐藏高级排程设置面板
            this.View.GetControl<Panel>("FPanel2").Visible = _advSchedulePanelVisible;
            //设置高级排程选项是否可操作
            this.View.StyleManager.SetEnabled("FAdvScheduleOpt", null, computeStyle != 1);//仅当“MRP+班组排程”情况下，才允许选择高级排程选项
            object billNo = this.Model.GetValue("FBillNo");
            // Sets the task name per language id: 2052 Simplified Chinese, 1033 English, 3076
            // Traditional Chinese (Hong Kong). For example, bill number PL001 gives "Plan
            // Scheduled Task - PL001" in English.
            LocaleValue ml = new LocaleValue();
            ml[2052] = String.Format("计划调度任务--{0}", billNo);
            ml[1033] = String.Format("Plan Scheduled Task - {0}", billNo);
            ml[3076] = String.Format("計劃調度任務--{0}", billNo);
            this.Model.SetValue("FTaskNameML", ml);
            // The single-language name comes from the localized resource string, with the bill
            // number filled in.
            this.Model.SetValue("FTaskName", string.Format(
                    ResManager.LoadKDString("计划调度任务--{0}", "015098000002967", SubSystemType.MFG), billNo));

        }

        private void StepChanging_FPanelStep1(WizardStepChangingEventArgs e)
        {
            // Runs a server-side check of the whole step-one data object; a failure cancels the
            // move, so the wizard stays on step one.
            var result = MrpComputeServiceHelper.ValidateWizardStep1DataObject(
                this.Context, this.Model.DataObject, OperateOption.Create());
            if (!result.IsSuccess)
            {
                e.Cancel = true;
                int iRow = 1;
                // String.Join enumerates the Select once, so iRow numbers the messages 1、, 2、 and
                // so on, in order.
                this.View.ShowErrMessage(string.Join("\r\n", result.ValidationErrors.Select(o => $"{iRow++}、{o.Message}")));
                return;
            }

            // Only after validation passes does step two show Finish in place of direct
            // calculation.
            this.View.GetControl<Button>("FFinish").Visible = true;
            this.View.GetControl<Button>("FBtnDireCalc").Visible = false;
        }
    }
}
