/*
 * Drives the combination-member design form. It fills the participant type dropdown, sets the grid
 * columns, and keeps the handler's CurrCombinationMember row list aligned by index with the
 * FCombination grid. Toolbar new, insert and delete clicks add or remove an entry in that list,
 * and changing a row's participant type clears its value. F7 on the value column opens a picker
 * chosen by the row's handler, and the picker's result is written into the matching member row.
 * Every event returns early when MemberHandler is null.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.Participant;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 参与人组合设计界面
    /// </summary>
    [Description("参与人组合设计界面")]
    public class CombinationMembersEdit : BaseMembersEdit<CombinationHandler>
    {
        /// <summary>
        /// Created in OnInitialize with the handler's flow context. It supplies the participant
        /// type list, the handler for each type and the design context data.
        /// </summary>
        private ParticipantDesignManager _participantDesignManager;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            if (this.MemberHandler == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("页面初始化失败。", "002406030031753", Kingdee.BOS.Resource.SubSystemType.WF) + "MemberHandler = null");
                return;
            }

            // Built with the handler's FlowDesignContextData, which the return step later reads
            // for report-line and variable members.
            this._participantDesignManager = new ParticipantDesignManager(this.View, this.MemberHandler.FlowDesignContextData, false);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (this.MemberHandler == null)
            {
                return;
            }

            // Dropdown items and grid column settings are applied only after base binding and only
            // when a handler is present.
            BindParticipantType();
            SetCombinationGridProperty();
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            if (this.MemberHandler == null)
            {
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Entity.Key, CombinationHandler.ENTITYKEY))
            {
                // A new grid row starts with the first participant type, so the value picker can
                // resolve a handler for it.
                this.Model.SetValue("FParticipant", this._participantDesignManager.FirstTypeId, e.Row);
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if (this.MemberHandler == null)
            {
                return;
            }

            // Only the value column gets a custom picker; other F7 fields keep their default
            // behaviour.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FValueName"))
            {
                CombinationMemberF7(e);
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            if (this.MemberHandler == null)
            {
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FParticipant"))
            {
                // Only participant type changes are handled here; they clear the row's value.
                CombinationParticipantDataChanged(e);
            }
        }

        public override void EntryBarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
        {
            if (this.MemberHandler == null)
            {
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.ParentKey, CombinationHandler.ENTITYKEY))
            {
                //组合成员操作=> 新增、插入、删除。
                CombinationMemberBarItemClick(e);
            }
        }

        private void BindParticipantType()
        {
            List<Kingdee.BOS.Core.Metadata.EnumItem> enumItems = this._participantDesignManager.GetEnumItems();

            // The FParticipant combo gets its items from the design manager and is then refreshed
            // on the view.
            var control = this.View.GetControl<ComboFieldEditor>("FParticipant");
            control.SetComboItems(enumItems);
            this.View.UpdateView("FParticipant");
        }

        private void SetCombinationGridProperty()
        {
            // The five entry columns passed to the grid as its simplified column set.
            List<string> simplizationColumns = new List<string>();
            simplizationColumns.Add("FLeftBracket");
            simplizationColumns.Add("FParticipant");
            simplizationColumns.Add("FValueName");
            simplizationColumns.Add("FRightBracket");
            simplizationColumns.Add("FLogic");
            var entryGrid = this.View.GetControl<EntryGrid>(CombinationHandler.ENTITYKEY);
            entryGrid.SetSimplizationColumns(simplizationColumns);
        }

        /// <summary>
        /// Picks the form from the handler for the row's current participant type. Simple handlers
        /// get a single-select list lookup filtered by handler.Filter. Complex handlers get a
        /// dynamic form carrying the serialised design context. Either way, the form id is the
        /// handler's CombinationFormId and the result goes to SetCombinationReturnData.
        /// </summary>
        private void CombinationMemberF7(BeforeF7SelectEventArgs e)
        {
            //获取参与人的ID
            object participantType = this.Model.GetValue("FParticipant", e.Row);
            string participantTypeString = Convert.ToString(participantType);
            IMemberHandler handler = this._participantDesignManager.GetHandler(participantTypeString);
            // A handler that is neither simple nor complex keeps this plain parameter with no
            // custom data.
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            if (handler.SimpleMember)
            {
                showParameter = new ListShowParameter();
                ((ListShowParameter)showParameter).IsLookUp = true;
                showParameter.MultiSelect = false;
                ((ListShowParameter)showParameter).ListFilterParameter.Filter = handler.Filter;
            }
            else if (handler is IComplexMemberHandler)
            {
                IComplexMemberHandler complexHandler = handler as IComplexMemberHandler;
                // The complex handler receives the manager's context so GetContextDataString can
                // serialise it.
                complexHandler.FlowDesignContextData = this._participantDesignManager.FlowDesignContextData;
                string contextData = complexHandler.GetContextDataString();
                showParameter.CustomParams.Add("DesignContext", contextData);
                // e.Row indexes MemberRow directly, which relies on grid rows and member rows
                // staying in the same order and count.
                this.View.Session["SessionKey_CombinationMemberRow"] = MemberHandler.CurrCombinationMember.MemberRow[e.Row];
            }

            showParameter.FormId = handler.CombinationFormId;
            this.View.ShowForm(showParameter, new Action<FormResult>(this.SetCombinationReturnData));
        }

        /// <summary>
        /// Applies a picker result to the grid's current row. The row's handler turns ReturnData
        /// into the row's Member and Remark, and Remark is then shown in FValueName. Report-line
        /// and variable members also get their participant type and reference form id from the
        /// design context. A null result (nothing picked) and a current row outside MemberRow are
        /// ignored.
        /// </summary>
        private void SetCombinationReturnData(FormResult result)
        {
            if (result.ReturnData == null)
            {
                return;
            }

            // Uses the current row when the result comes back, not the row value passed to the F7
            // event.
            int index = this.Model.GetEntryCurrentRowIndex(CombinationHandler.ENTITYKEY);
            object participantType = this.Model.GetValue("FParticipant", index);
            string participantTypeString = Convert.ToString(participantType);

            if (index < 0 || index > MemberHandler.CurrCombinationMember.MemberRow.Count - 1)
            {
                return;
            }

            CombinationMemberRow memberRow = MemberHandler.CurrCombinationMember.MemberRow[index];
            IMemberHandler handler = this._participantDesignManager.GetHandler(participantTypeString);
            handler.SetMemberRowValue(memberRow, result.ReturnData);

            // If the handler set no member, the grid value is left unchanged.
            if (memberRow.Member == null)
            {
                return;
            }

            this.Model.SetValue("FValueName", memberRow.Remark, index);
            string refBDFormId = string.Empty;
            ParticipantType type = ParticipantType.CanJiaRenLeiXingWeiKong;
            // Only these two member kinds receive type and reference form id here; other members
            // keep what their handler set.
            if (memberRow.Member is ReportLineMemeber)
            {
                ReportLineMemeber reportLineMember = memberRow.Member as ReportLineMemeber;
                type = this._participantDesignManager.FlowDesignContextData.GetDesignContextItemParticipantType(memberRow.Member.Id, out refBDFormId);
                reportLineMember.ParticipantType = type;
                reportLineMember.RefBDFormId = refBDFormId;
            }
            else if (memberRow.Member is VariableMember)
            {
                VariableMember varMember = memberRow.Member as VariableMember;
                type = this._participantDesignManager.FlowDesignContextData.GetDesignContextItemParticipantType(memberRow.Member.Id, out refBDFormId);
                varMember.ParticipantType = type;
                varMember.RefBDFormId = refBDFormId;
            }
        }

        /// <summary>
        /// Removes the member row matching the grid's current index. Negative or too-large indexes
        /// are ignored.
        /// </summary>
        private void CombinationMemberDeleteRow(int index)
        {
            if (index < 0 || index >= MemberHandler.CurrCombinationMember.MemberRow.Count)
            {
                return;
            }

            MemberHandler.CurrCombinationMember.MemberRow.RemoveAt(index);
        }

        /// <summary>
        /// Inserts an empty member row. A negative index becomes 0, so an insert with no current
        /// row goes to the front. For tbNew the grid count is passed, so a grid of 3 rows gives
        /// index 3 and the row is appended.
        /// </summary>
        private void CombinationMemberNewRow(int index)
        {
            if (index < 0)
            {
                index = 0;
            }

            CombinationMemberRow row = new CombinationMemberRow();
            MemberHandler.CurrCombinationMember.MemberRow.Insert(index, row);
        }

        private void CombinationParticipantDataChanged(DataChangedEventArgs e)
        {
            int row = e.Row;
            // Rows with no matching member row are ignored.
            if (row < 0 || row >= MemberHandler.CurrCombinationMember.MemberRow.Count)
            {
                return;
            }

            // Changing the participant type clears the displayed value and the stored member so a
            // value of the old type is not kept.
            this.Model.SetValue("FValueName", "", row);
            MemberHandler.CurrCombinationMember.MemberRow[row].Member = null;
        }

        /// <summary>
        /// Mirrors toolbar actions on the grid into MemberRow, so the list keeps the same count and
        /// order as the grid rows.
        /// </summary>
        private void CombinationMemberBarItemClick(BarItemClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbNew"))
            {
                int count = this.Model.GetEntryRowCount(CombinationHandler.ENTITYKEY);
                CombinationMemberNewRow(count);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbInsert"))
            {
                int index = this.Model.GetEntryCurrentRowIndex(CombinationHandler.ENTITYKEY);
                CombinationMemberNewRow(index);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbDelete"))
            {
                int index = this.Model.GetEntryCurrentRowIndex(CombinationHandler.ENTITYKEY);
                CombinationMemberDeleteRow(index);
            }
        }
    }
}
