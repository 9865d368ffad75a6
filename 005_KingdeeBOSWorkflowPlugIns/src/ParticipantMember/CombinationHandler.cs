/*
 * Keeps one combination member, whose rows each pair a participant type and a chosen member with
 * brackets and a logic operator, and moves it to and from the FCombination entry grid of a form.
 * SetReceivers takes the first incoming member, or a new empty one, and stores it as the only item
 * in _members. When a view is given, it also rebuilds the grid rows from that member. GetReceivers
 * writes grid values back into the same row objects, checking each one, and then returns a copy.
 * CombinationMembersEdit changes the row list of CurrCombinationMember directly, so SetReceivers
 * is expected to run before it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Workflow.PlugIns.Participant;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.Models.Members;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class CombinationHandler : BaseHandler<CombinationMember>
    {
        /// <summary>
        /// Entry key shared with CombinationMembersEdit, which compares toolbar and new-row events
        /// against it.
        /// </summary>
        internal const string ENTITYKEY = "FCombination";

        private FlowDesignContextData _flowDesignContextData;

        /// <summary>
        /// The combination being edited. Each SetReceivers call replaces it, and the edit form
        /// reaches it through CurrCombinationMember to insert, remove and fill rows.
        /// </summary>
        private CombinationMember _currCombinationMember;

        /// <summary>
        /// The edit form uses this flag to choose between a list lookup and a context form when a
        /// row value is picked.
        /// </summary>
        public override bool SimpleMember
        {
            get
            {
                return true;
            }
        }

        public override string BatchSettingFormId
        {
            get
            {
                return "WF_D_CombinationMembers";
            }
        }

        public override string EntityKey
        {
            get { return ENTITYKEY; }
        }

        public override string FieldKey
        {
            // Empty because no single value field applies. The values live in five columns of the
            // FCombination entry.
            get { return string.Empty; }
        }

        public FlowDesignContextData FlowDesignContextData
        {
            get
            {
                return _flowDesignContextData;
            }

            set
            {
                _flowDesignContextData = value;
            }
        }

        public CombinationMember CurrCombinationMember
        {
            get
            {
                return _currCombinationMember;
            }
        }

        public override void SetReceivers(IDynamicFormView view, IEnumerable<Kingdee.BOS.WorkflowMember.IMember> imembers)
        {
            _currCombinationMember = null;
            if (imembers != null && imembers.Count() > 0)
            {
                // Only the first member is used. A member that is not a CombinationMember gives
                // null, and the next step replaces it with an empty combination.
                _currCombinationMember = imembers.ElementAt(0) as CombinationMember;
            }

            if (_currCombinationMember == null)
            {
                _currCombinationMember = new CombinationMember();
            }

            // After this, _members holds exactly one item, the object being edited, even when the
            // input was null or empty.
            _members.Clear();
            _members.Add(_currCombinationMember);

            if (view == null)
            {
                // Without a view, only the in-memory state is set.
                return;
            }

            SetReceiverValue(view, _currCombinationMember);
        }

        /// <summary>
        /// Left empty, so a combination row value passed to this handler is ignored.
        /// </summary>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
        }

        public override List<Kingdee.BOS.WorkflowMember.IMember> GetReceivers(IDynamicFormView view)
        {
            List<Kingdee.BOS.WorkflowMember.IMember> memberList = new List<Kingdee.BOS.WorkflowMember.IMember>();
            if (view != null)
            {
                // Grid edits are pushed into the row objects first. A check failure there throws
                // before any list is returned.
                GetReceiverValue(view, _currCombinationMember);
            }

            // A copy is returned so that later grid edits to the edited rows don't change the
            // result. A combination with no rows gives an empty list.
            CombinationMember newCombinationMemeber = CopyCombinationMemeber(_currCombinationMember);
            if (newCombinationMemeber.MemberRow.Count > 0)
            {
                memberList.Add(newCombinationMemeber);
            }

            return memberList;
        }

        /// <summary>
        /// Rebuilds the grid from the member's rows, in order. rowIndex is the row count read
        /// before CreateNewEntryRow, so it is the index of the row about to be added. Logic is
        /// written as its integer value.
        /// </summary>
        internal static void SetReceiverValue(IDynamicFormView view, CombinationMember member)
        {
            ParticipantHelper.DeleteEntryRows(view, ENTITYKEY);
            foreach (CombinationMemberRow row in member.MemberRow)
            {
                int rowIndex = view.Model.GetEntryRowCount(ENTITYKEY);
                view.Model.CreateNewEntryRow(ENTITYKEY);
                view.Model.SetValue("FLeftBracket", row.LeftBracket, rowIndex);
                view.Model.SetValue("FParticipant", row.Participant, rowIndex);
                view.Model.SetValue("FValueName", row.Remark, rowIndex);
                view.Model.SetValue("FRightBracket", row.RightBracket, rowIndex);
                view.Model.SetValue("FLogic", (int)row.Logic, rowIndex);
            }
        }

        /// <summary>
        /// Copies grid values back into member rows by position. The loop stops at the shorter of
        /// the two, so extra grid rows are ignored. Member is not read from the grid, because it
        /// was set when the value was picked.
        /// </summary>
        internal static void GetReceiverValue(IDynamicFormView view, CombinationMember member)
        {
            for (int i = 0; i < view.Model.GetEntryRowCount(ENTITYKEY); i++)
            {
                if (i >= member.MemberRow.Count)
                {
                    break;
                }

                CombinationMemberRow row = member.MemberRow[i];
                row.LeftBracket = Convert.ToString(view.Model.GetValue("FLeftBracket", i));
                row.Participant = Convert.ToString(view.Model.GetValue("FParticipant", i));
                row.Remark = Convert.ToString(view.Model.GetValue("FValueName", i));
                row.RightBracket = Convert.ToString(view.Model.GetValue("FRightBracket", i));

                // An empty FLogic leaves the row's earlier Logic as it was.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.Model.GetValue("FLogic", i)))
                {
                    row.Logic = (CombinationLogic)Convert.ToInt32(view.Model.GetValue("FLogic", i));
                }

                // Each row is checked right after it is filled. The first bad row throws, and rows
                // before it stay updated.
                CheckMemberValue(view, row, i);
            }
        }

        /// <summary>
        /// Rejects a row with no display text or no member. It also rejects a row whose member's
        /// runtime type differs from the MemberType of the handler for the row's participant type.
        /// Messages show index + 1, so grid row 0 is reported as row 1.
        /// </summary>
        private static void CheckMemberValue(IDynamicFormView view, CombinationMemberRow row, int index)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(row.Remark))
            {
                throw new KDException("wf", string.Format(ResManager.LoadKDString("参与人组合第{0}行的值设置有误，请重新选项值。", "002406030022969", Kingdee.BOS.Resource.SubSystemType.WF), (index + 1)));
            }

            if (row.Member == null)
            {
                throw new KDException("wf", string.Format(ResManager.LoadKDString("参与人组合第{0}行的值设置有误，请重新选项值。", "002406030022969", Kingdee.BOS.Resource.SubSystemType.WF), (index + 1)));
            }

            // A new design manager with no flow context is built for each row checked, only to
            // look up the handler.
            var _participantDesignManager = new ParticipantDesignManager(view, null, false);
            if (_participantDesignManager.GetHandler(row.Participant).MemberType != row.Member.GetType())
            {
                throw new KDException("wf", string.Format(ResManager.LoadKDString("参与人组合第{0}行的值类型设置有误，请重新选项值。", "002406030022970", Kingdee.BOS.Resource.SubSystemType.WF), (index + 1)));
            }
        }

        /// <summary>
        /// Builds a new combination with new row objects. Text fields and Logic are assigned
        /// across, and Member goes through OrmUtils.Clone. A null source gives an empty
        /// combination.
        /// </summary>
        private CombinationMember CopyCombinationMemeber(CombinationMember oldCombinationMember)
        {
            CombinationMember member = new CombinationMember();
            if (oldCombinationMember != null)
            {
                foreach (var row in oldCombinationMember.MemberRow)
                {
                    var temp = new CombinationMemberRow();
                    temp.LeftBracket = row.LeftBracket;
                    temp.Participant = row.Participant;
                    temp.Remark = row.Remark;
                    temp.RightBracket = row.RightBracket;
                    temp.Logic = row.Logic;
                    temp.Member = Orm.OrmUtils.Clone(row.Member, false, true) as Kingdee.BOS.WorkflowMember.IMember;

                    member.MemberRow.Add(temp);
                }
            }

            return member;
        }
    }
}
