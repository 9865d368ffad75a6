/*
 * Base for participant member handlers whose members of type T are edited in one entry grid of a
 * form. EntityKey names that grid and FieldKey names its base-data member column. Members are held
 * in _members, which only SetReceivers replaces. GetReceivers and GetEntityRowCount read that list
 * when no view is given and read the grid otherwise. Writing to a view always goes through
 * SetReceivers, which rewrites the grid row by row. Subclasses carry extra columns through the
 * GetReceiverProperty and SetReceiverProperty hooks. The key and form id properties return empty
 * strings here, so subclasses override the ones they use.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// IMemberHandler扩展/抽象基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseHandler<T> : IMemberHandler where T : IMember
    {
        /// <summary>
        /// 成员集合
        /// </summary>
        protected List<IMember> _members = new List<IMember>();

        public virtual bool SimpleMember
        {
            get { return true; }
        }

        [Obsolete("已废弃，请使用CombinationFormId替代")]
        public virtual string FormId
        {
            get { return string.Empty; }
        }

        public virtual string CombinationFormId
        {
            get { return string.Empty; }
        }

        public virtual string BatchSettingFormId
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// This is the page id of the batch setting child form; GetMembersEditView looks up that
        /// view by it.
        /// </summary>
        public string BatchSettingPageId { get; set; }

        public virtual string EntityKey
        {
            get { return string.Empty; }
        }

        public virtual string FieldKey
        {
            get { return string.Empty; }
        }

        public virtual string Filter
        {
            get { return string.Empty; }
        }

        public virtual Type MemberType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Returns null while there is no parent view or the page id is blank or whitespace,
        /// instead of asking the parent for it.
        /// </summary>
        public IDynamicFormView GetMembersEditView(IDynamicFormView parentView)
        {
            if (parentView == null || string.IsNullOrWhiteSpace(this.BatchSettingPageId))
            {
                return null;
            }

            return parentView.GetView(this.BatchSettingPageId);
        }

        /// <summary>
        /// With no view, returns a new list copied from _members. With a view, walks every row of
        /// EntityKey and skips rows whose FieldKey value is empty or has an Id of 0 or less. Only
        /// the first row for each Id is kept, with the name taken from the field's NameProperty.
        /// For example, rows with Ids 5, 5, 0 and 7 give two members, 5 and 7. Reading from the
        /// view does not update _members.
        /// </summary>
        public virtual List<IMember> GetReceivers(IDynamicFormView view)
        {
            var accountIds = new System.Collections.Generic.HashSet<long>();
            var members = new List<IMember>();
            if (view == null)
            {
                members.AddRange(this._members);
                return members;
            }
            var entity = view.Model.BillBusinessInfo.GetEntity(this.EntityKey);
            var tableRows = view.Model.GetEntityDataObject(entity);
            var count = tableRows.Count;
            var f = view.BusinessInfo.GetField(this.FieldKey) as BaseDataField;
            for (int i = 0; i < count; i++)
            {
                var tempDy = view.Model.GetValue(this.FieldKey, i) as DynamicObject;
                if (tempDy != null)
                {
                    var uid = Convert.ToInt64(tempDy["Id"]);
                    var name = Convert.ToString(tempDy[f.NameProperty.PropertyName]);
                    if (uid > 0
                        && !accountIds.Contains(uid))
                    {
                        accountIds.Add(uid);
                        var member = this.CreateMember(uid, name);
                        // The subclass hook receives the whole grid row, so extra columns can be
                        // copied onto the member.
                        GetReceiverProperty(member, tableRows[i]);
                        members.Add(member);
                    }
                }
            }
            return members;
        }

        protected virtual void GetReceiverProperty(T member, DynamicObject activeRow)
        {
        }

        /// <summary>
        /// Counts only rows whose FieldKey value is set, so the single blank row that SetReceivers
        /// creates for an empty list counts as 0.
        /// </summary>
        public virtual int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
            {
                return _members.Count;
            }
            var i = 0;
            var count = view.Model.GetEntryRowCount(this.EntityKey);
            for (var j = 0; j < count; j++)
            {
                var tempDy = view.Model.GetValue(this.FieldKey, j) as DynamicObject;
                if (tempDy != null)
                {
                    i++;
                }
            }
            return i;
        }

        /// <summary>
        /// Replaces _members first. Then, if a view is given, it deletes the grid rows and writes
        /// one row per member at the same index, and an empty list still gets one blank row. Each
        /// member is cast to T, so a member of another type throws InvalidCastException.
        /// </summary>
        public virtual void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {
            _members.Clear();
            _members.AddRange(imembers);

            if (view == null)
                return;

            var receivers = imembers.ToArray();
            //清除成员原数据
            PlugInHelper.ParticipantHelper.DeleteEntryRows(view, this.EntityKey);

            if (receivers.Length == 0)
            {
                view.Model.CreateNewEntryRow(this.EntityKey);
            }
            else
            {
                for (var i = 0; i < receivers.Length; i++)
                {
                    var receiver = (T)receivers[i];
                    view.Model.CreateNewEntryRow(this.EntityKey);
                    // Only the member Id is written, through SetItemValueByID; any other column is
                    // left to SetReceiverProperty.
                    view.Model.SetItemValueByID(this.FieldKey, receiver.Id, i);
                    SetReceiverProperty(view, receiver, i);
                }
            }
        }

        /// <summary>
        /// Passes a copy because the other overload clears _members before reading its argument.
        /// Passing _members itself would leave both the list and the grid empty.
        /// </summary>
        public void SetReceivers(IDynamicFormView view)
        {
            var receivers = new List<IMember>();
            receivers.AddRange(this._members);
            this.SetReceivers(view, receivers);
        }

        protected virtual void SetReceiverProperty(IDynamicFormView view, T member, int rowIndex)
        {
        }

        /// <summary>
        /// Builds a new member from F8 lookup return data, which must be a
        /// ListSelectedRowCollection. Anything else becomes null and makes SetMemberValue throw
        /// WorkflowException. The member's name also becomes the row's remark.
        /// </summary>
        public virtual void SetMemberRowValue(CombinationMemberRow memberRow, object f8ReturnData)
        {
            var selectRows = f8ReturnData as ListSelectedRowCollection;
            var member = Activator.CreateInstance<T>();
            this.SetMemberValue(member, selectRows);
            memberRow.Member = member;
            memberRow.Remark = member.Name;
        }

        /// <summary>
        /// 参与人验证
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public virtual bool CheckParticipant(IDynamicFormView view)
        {
            //默认不做验证
            return true;
        }

        /// <summary>
        /// 创建一个新的成员
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        protected T CreateMember(long id, string name)
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor. The class
            // constraint only requires IMember, so this is checked at run time. The long id is
            // stored as its decimal string.
            var member = Activator.CreateInstance<T>();
            member.Id = id.ToString();
            member.Name = name;
            return member;
        }

        private void SetMemberValue(T member, ListSelectedRowCollection rows)
        {
            if (rows == null || rows.Count == 0)
            {
                throw new WorkflowException(ResManager.LoadKDString("选择数据行为空。", "002406030017491", SubSystemType.WF));
            }
            // Only the first selected row is used, and any further rows are ignored.
            member.Id = rows[0].PrimaryKeyValue;
            member.Name = rows[0].Name;
        }
    }
}
