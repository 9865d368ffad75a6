/*
 * Connects a workflow designer's list of salesperson participants to the rows of the FEntitySaler
 * entry on a form view. SetReceivers stores the members in the inherited _members list and, when a
 * view is given, rebuilds the entry rows from them. GetReceivers and GetEntityRowCount read those
 * rows back, or fall back to _members when the view is null. Each member built from a row or for a
 * combination-member row takes its participant type and referenced form id from
 * FlowDesignContextData, so that property must be assigned before rows are read or written. The
 * closing class binds this handler to the generic members edit form.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.WorkflowMember;
using IMember = Kingdee.BOS.WorkflowMember.IMember;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Business.Bill;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Permission.Args;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 变量表调用本插件，设置参与者参考变量的值
    /// 填写组件，用于获取和设置变量用户参与者值
    /// 
    /// SetReceivers()设置参与者
    /// 
    /// </summary>
    public class SalesPersonHandler : BaseHandler<SalesPersonMember>, IComplexMemberHandler
    {
        #region 常量定义
        /// <summary>
        /// Form opened for batch setting; BatchSettingFormId returns it.
        /// </summary>
        internal const string VariableMembersFormId = "BAS_SalerReceiver";
        /// <summary>
        /// The same form id is returned by both CombinationFormId and FormId.
        /// </summary>
        internal const string CombinationVariableFormId = "WF_D_ProcessContext";
        /// <summary>
        /// Key of the entry entity that holds one salesperson per row; EntityKey returns it.
        /// </summary>
        internal const string ENTITYKEY = "FEntitySaler";
        #endregion

        #region 字段属性
        /// <summary>
        /// Backing field for FlowDesignContextData, null until the host assigns it. GetReceivers
        /// and SetReceivers throw a WorkflowException on reaching a row while it is null, and
        /// GetContextDataString throws at once.
        /// </summary>
        private FlowDesignContextData _flowDesignContextData;

        /// <summary>
        /// False marks this handler as a complex member, which matches the IComplexMemberHandler
        /// interface it implements.
        /// </summary>
        public override bool SimpleMember => false;

        public override string BatchSettingFormId => VariableMembersFormId;

        public override string CombinationFormId => CombinationVariableFormId;

        public override string FormId => CombinationVariableFormId;

        public override string EntityKey => SalesPersonHandler.ENTITYKEY;

        /// <summary>
        /// Base data field on each entry row. Its value is read as a DynamicObject that carries Id
        /// and Name.
        /// </summary>
        public override string FieldKey => "FSaler";
        public string NameFieldKey => "FSaler";

        //设计器上下文数据
        public FlowDesignContextData FlowDesignContextData
        {
            get { return this._flowDesignContextData; }
            set { this._flowDesignContextData = value; }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 获取单据上的接收人
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            var members = new List<IMember>();
            // Without a view, a new list holding the members last passed to SetReceivers is
            // returned, so changing the result leaves _members untouched.
            if (view == null)
            {
                members.AddRange(this._members);
                return members;
            }

            // Rows are read in entry order, so the result keeps the order shown on the form.
            var entry = (view.Model.DataObject[EntityKey] as DynamicObjectCollection);

            foreach (var row in entry)
            {
                var obj = row[FieldKey] as DynamicObject;
                // Rows whose field is empty, or whose object lacks an Id property, are skipped, so
                // blank rows produce no member.
                if (obj != null && DynamicObjectUtils.Contains(obj, "Id"))
                {
                    var userId = ObjectUtils.GetString(obj["Id"]);

                    // The check sits inside the loop, so a view whose rows are all blank returns
                    // an empty list even when no context data is set.
                    if (this._flowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                    }
                    string objFormId = string.Empty;
                    // The participant type and the referenced base data form id are looked up in
                    // the designer context by the member id.
                    var paticipantType = this._flowDesignContextData.GetDesignContextItemParticipantType(userId, out objFormId);

                    var person = new SalesPersonMember()
                    {
                        Id = userId,
                        Name = ObjectUtils.GetString(obj["Name"]),
                        ParticipantType = paticipantType,
                        RefBDFormId = objFormId
                    };
                    members.Add(person);
                }
            }

            return members;
        }

        /// <summary>
        /// Counts entry rows whose field holds a value. With no view it returns the size of
        /// _members.
        /// </summary>
        public override int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
            {
                return this._members.Count;
            }

            int cou = 0;
            var entry = (view.Model.DataObject[EntityKey] as DynamicObjectCollection);

            foreach (var row in entry)
            {
                // A row counts when its field is non-null and its string form is not empty; for
                // three rows with one blank field the result is 2. Unlike GetReceivers, this test
                // does not look for an Id property.
                if (row[FieldKey] != null && row[FieldKey].ToString() != "")
                {
                    cou = cou + 1;
                }
            }
            return cou;


        }

        /// <summary>
        /// 设置单据上的接收人
        /// </summary>
        /// <param name="view"></param>
        /// <param name="imembers"></param>
        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {
            // The cache is replaced before the view check, so it reflects the new members even
            // when no view is supplied.
            this._members.Clear();
            this._members.AddRange(imembers);
            if (view == null)
            {
                return;
            }

            // The sequence is enumerated once into an array so that its length and items can be
            // indexed.
            var members = imembers.ToArray();

            // Existing rows are removed first, so each new row's index equals the member index
            // used in the loop.
            ParticipantHelper.DeleteEntryRows(view, EntityKey);

            // An empty member set still leaves one blank row in the entry.
            if (members.Length == 0)
            {
                view.Model.CreateNewEntryRow(EntityKey);
                return;
            }

            // For two members, the loop creates row 0 and fills it from the first member, then
            // creates row 1 and fills it from the second.
            for (int i = 0; i < members.Length; i++)
            {
                var imember = members[i];
                var member = imember as SalesPersonMember;

                view.Model.CreateNewEntryRow(EntityKey);
                var userID = member.Id;
                // This check runs after the row is created, so when the context is missing the
                // method throws with one fresh blank row already added.
                if (this._flowDesignContextData == null)
                {
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                }
                // Sets the salesperson field at row i from the member id.
                view.Model.SetItemValueByID(FieldKey, member.Id, i);
                view.Model.SetItemValueByID(NameFieldKey, member.Id, i);



            }
        }

        /// <summary>
        /// 组合型成员界面上设置一行的信息
        /// </summary>
        /// <param name="memberRow"></param>
        /// <param name="data"></param>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            // data must be a boxed KeyValuePair of id and display name; null or any other type
            // makes this cast throw.
            var pair = (KeyValuePair<string, string>)data;
            string objFormId = string.Empty;
            // Uses the same designer context lookup as GetReceivers, keyed by the pair's id.
            var paticipantType = this._flowDesignContextData.GetDesignContextItemParticipantType(pair.Key, out objFormId);
            var member = new SalesPersonMember()
            {
                Id = pair.Key,
                Name = pair.Value,
                ParticipantType = paticipantType,
                RefBDFormId = objFormId
            };

            memberRow.Member = member;
            // The row remark shows the member's name.
            memberRow.Remark = member.Name;
        }

        /// <summary>
        /// 返回设计器上下文数据
        /// </summary>
        /// <returns></returns>
        public string GetContextDataString()
        {
            if (this._flowDesignContextData == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
            }
            // Serialises the designer context's DesignContextData to a JSON string with Json.NET.
            return JsonConvert.SerializeObject(this._flowDesignContextData.DesignContextData);
        }

        /// <summary>
        /// 设置参与者时的检查，始终通过
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override bool CheckParticipant(IDynamicFormView view)
        {
            // Ignores the view and accepts every participant setting.
            return true;
        }

        #endregion

    }

    /// <summary>
    /// Concrete edit form class that binds the generic BaseMembersEdit to this handler; the
    /// Description attribute gives it a display label.
    /// </summary>
    [Description("销售员设计界面")]
    public class SalesPersonMembersEdit : BaseMembersEdit<SalesPersonHandler> { }

}
