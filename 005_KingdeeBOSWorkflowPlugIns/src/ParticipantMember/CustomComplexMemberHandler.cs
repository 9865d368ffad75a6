/*
 * Generic base handler for custom complex participant members of type T. Without a view it works
 * only on the cached _members list. With a view it works on the entry rows named by EntityKey,
 * using FieldKey as the column that marks a row as filled. SetReceivers replaces the cache and
 * clears the rows, then leaves one blank row when there are no members, so subclasses must append
 * the member rows themselves. GetReceivers returns the cache only when there is no view, so
 * subclasses that use a view must add the rows they read. Converting rows into members stamps
 * CustomMemberTypeId and an extension string, which subclasses supply through the GetExtProperty
 * and SetExtProperty hooks. FlowDesignContextData must be assigned before GetContextDataString is
 * called.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using System.Linq;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 自定义类型的参与者处理基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class CustomComplexMemberHandler<T> : BaseHandler<T>, IComplexMemberHandler where T : CustomComplexMember
    {
        /// <summary>
        /// 类型ID
        /// </summary>
        public string CustomMemberTypeId { get; set; }

        /// <summary>
        /// 需要保存的文本字段Key
        /// </summary>
        public virtual string NameFieldKey
        {
            get
            {
                return "FVariableName";
            }
        }

        /// <summary>
        /// 设计器上下文对象
        /// </summary>
        public virtual PlugInHelper.FlowDesignContextData FlowDesignContextData
        {
            get;
            set;
        }
        /// <summary>
        /// Throws WorkflowException when the context object has not been assigned. Otherwise it
        /// returns the filtered variable context data as JSON, produced by Newtonsoft.Json.
        /// </summary>
        public virtual string GetContextDataString()
        {
            if (FlowDesignContextData == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WORKFLOW));
            }
            return JsonConvert.SerializeObject(this.FlowDesignContextData.FilteredDesignContextDataForVar);
        }

        /// <summary>
        /// With no view, the result is the size of the cache. With a view, only rows whose FieldKey
        /// value is null are left uncounted, so a row holding an empty string still counts. For
        /// example, three rows holding "a", null and "b" give 2.
        /// </summary>
        public override int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
            {
                return this._members.Count;
            }
            int num = 0;
            int entryRowCount = view.Model.GetEntryRowCount(this.EntityKey);
            for (int i = 0; i < entryRowCount; i++)
            {
                object value = view.Model.GetValue(this.FieldKey, i);
                if (value != null)
                {
                    num++;
                }
            }
            return num;
        }

        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> memberList)
        {
            // The cache is replaced even when there is no view, so a later view-less GetReceivers
            // returns exactly these members.
            this._members.Clear();
            this._members.AddRange(memberList);
            if (view == null)
            {
                return;
            }

            PlugInHelper.ParticipantHelper.DeleteEntryRows(view, this.EntityKey);

            // An empty member list still leaves one blank entry row, so the grid is never left
            // without rows.
            if (this._members.Count() == 0)
            {
                view.Model.CreateNewEntryRow(this.EntityKey);
            }
        }

        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            List<IMember> list = new List<IMember>();
            // When a view is given, the list comes back empty, and overriding handlers append the
            // members they read from the rows.
            if (view == null)
            {
                list.AddRange(this._members);
            }
            return list;
        }

        #region Protected Methods

        /// <summary>
        /// 从一行获取成员数据
        /// </summary>
        /// <param name="member"></param>
        /// <param name="activeRow"></param>
        protected override void GetReceiverProperty(T member, DynamicObject activeRow)
        {
            // The base values are read first, and then this handler's type id and the hook's
            // extension string are written over them.
            base.GetReceiverProperty(member, activeRow);
            member.CustomMemberTypeId = this.CustomMemberTypeId;
            member.ExtProperty = GetExtProperty(activeRow);
        }

        /// <summary>
        /// 设置成员数据到界面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="member"></param>
        /// <param name="rowIndex"></param>
        protected override void SetReceiverProperty(IDynamicFormView view, T member, int rowIndex)
        {
            base.SetReceiverProperty(view, member, rowIndex);
            SetExtProperty(view, member, rowIndex);
        }

        /// <summary>
        /// 从一行获取扩展属性
        /// </summary>
        /// <param name="activeRow"></param>
        /// <returns></returns>
        protected virtual string GetExtProperty(DynamicObject activeRow)
        {
            return string.Empty;
        }

        /// <summary>
        /// 设置成员的扩展属性到界面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="member"></param>
        /// <param name="rowIndex"></param>
        protected virtual void SetExtProperty(IDynamicFormView view, T member, int rowIndex)
        {
        }

        #endregion

        /// <summary>
        /// 从F7或者组合窗体获取成员数据
        /// </summary>
        /// <param name="memberRow"></param>
        /// <param name="data"></param>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            // The data must be a CombinationMemberRow; otherwise the as-cast yields null and
            // reading its Member throws.
            CombinationMemberRow row = data as CombinationMemberRow;
            memberRow.Member = row.Member;
            memberRow.Remark = row.Remark;
        }
    }
}
