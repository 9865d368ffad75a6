/*
 * Handles finance participants taken from the flow design context. It converts between
 * FinanceMember objects and the FEntityFinance entry grid, and turns a picked id and name pair
 * into a combination row member. Ids read from the grid or from a pick are looked up in
 * FlowDesignContextData to get each member's participant type and reference form id. That context
 * is therefore needed by GetReceivers and SetReceivers when rows exist, and by SetMemberRowValue.
 * Without a view, members live only in _members. As a complex handler, it also serialises the
 * context data to JSON for the picker form.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class FinanceHandler : BaseHandler<FinanceMember>, IComplexMemberHandler
    {
        internal const string VariableMembersFormId = "BAS_FinanceReceiver";
        internal const string CombinationVariableFormId = "WF_D_ProcessContext";
        internal const string ENTITYKEY = "FEntityFinance";

        private FlowDesignContextData _flowDesignContextData;
        /// <summary>
        /// Not simple, so the combination form opens the process context form with design data
        /// instead of a list lookup.
        /// </summary>
        public override bool SimpleMember
        {
            get
            {
                return false;
            }
        }

        public override string BatchSettingFormId
        {
            get
            {
                return VariableMembersFormId;
            }
        }

        public override string CombinationFormId
        {
            get
            {
                return CombinationVariableFormId;
            }
        }


        public override string FormId
        {
            get
            {
                return CombinationVariableFormId;
            }
        }

        public override string EntityKey
        {
            get { return ENTITYKEY; }
        }

        public override string FieldKey
        {
            get { return "FFinance"; }
        }

        /// <summary>
        /// Returns the same key as FieldKey.
        /// </summary>
        public string NameFieldKey
        {
            get { return "FFinance"; }
        }

        public FlowDesignContextData FlowDesignContextData
        {
            get { return _flowDesignContextData; }
            set { _flowDesignContextData = value; }
        }

        /// <summary>
        /// 返回数据
        /// </summary>
        /// <returns></returns>
        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            List<IMember> members = new List<IMember>();
            if (view == null)
            {
                members.AddRange(this._members);
                return members;
            }

            DynamicObjectCollection datas = (DynamicObjectCollection)view.Model.DataObject[EntityKey];//获取单据体的所有行
            foreach (DynamicObject variable in datas)
            {
                DynamicObject user = variable[FieldKey] as DynamicObject;
                if (user == null || !DynamicObjectUtils.Contains(user, "Id"))
                {
                    continue;
                }

                string id = ObjectUtils.GetString(user["Id"]);
                if (_flowDesignContextData == null)
                {
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                }

                var type = _flowDesignContextData.GetDesignContextItemParticipantType(id, out string refBDFormId);
                var financeMember = new FinanceMember { Id = id, Name = ObjectUtils.GetString(user["Name"]), ParticipantType = type, RefBDFormId = refBDFormId };
                members.Add(financeMember);
            }
            return members;
        }

        /// <summary>
        /// 获得实体行数
        /// </summary>
        /// <returns></returns>
        public override int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
            {
                return this._members.Count;
            }
            int count = 0;
            DynamicObjectCollection datas = (DynamicObjectCollection)view.Model.DataObject[EntityKey];//获取单据体的所有行
            foreach (DynamicObject variable in datas)
            {
                if (variable[FieldKey] != null && variable[FieldKey].ToString() != "")
                {
                    count++;
                }
            }
            return count;
        }

        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {
            this._members.Clear();
            // List.AddRange throws on null, so imembers must not be null.
            this._members.AddRange(imembers);
            if (view == null)
            {
                return;
            }

            List<IMember> memberList = imembers.ToArray().ToList();
            // An empty member list still leaves one blank row in the grid.
            ParticipantHelper.DeleteEntryRows(view, this.EntityKey);

            if (memberList.Count == 0)
                view.Model.CreateNewEntryRow(EntityKey);

            for (int i = 0; i < memberList.Count; i++)
            {
                // Each member is cast to FinanceMember and written to grid row i through its id.
                // The context check runs once per member, so an empty list never needs context.
                var member = memberList[i] as FinanceMember;

                view.Model.CreateNewEntryRow(EntityKey);
                string id = member.Id;
                if (_flowDesignContextData == null)
                {
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                }

                view.Model.SetItemValueByID(this.FieldKey, member.Id, i);
                view.Model.SetItemValueByID(this.NameFieldKey, member.Id, i);
            }
        }

        /// <summary>
        /// Expects the picker result as a KeyValuePair of id and name; any other type fails the
        /// cast. The id is looked up in the design context for type and reference form id, and the
        /// name becomes the row's display text.
        /// </summary>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            KeyValuePair<string, string> user = (KeyValuePair<string, string>)data;
            string refBDFormId = string.Empty;
            ParticipantType type = _flowDesignContextData.GetDesignContextItemParticipantType(user.Key, out refBDFormId);

            FinanceMember financeMember = new FinanceMember();
            financeMember.Id = user.Key;
            financeMember.Name = user.Value;
            financeMember.ParticipantType = type;
            financeMember.RefBDFormId = refBDFormId;

            memberRow.Member = financeMember;
            //组合成员显示的值
            memberRow.Remark = financeMember.Name;
        }

        /// <summary>
        /// Serialises only DesignContextData. CombinationMembersEdit passes this string to the
        /// picker as the DesignContext parameter.
        /// </summary>
        public string GetContextDataString()
        {
            if (_flowDesignContextData == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
            }
            return JsonConvert.SerializeObject(_flowDesignContextData.DesignContextData);
        }

        /// <summary>
        /// Always accepts, without checking any grid content.
        /// </summary>
        public override bool CheckParticipant(IDynamicFormView view)
        {
            return true;
        }
    }
}
