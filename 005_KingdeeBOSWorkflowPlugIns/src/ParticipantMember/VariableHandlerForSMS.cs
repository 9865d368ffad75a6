/*
 * Keeps the variable-type participants of an SMS setting in step between the handler's member list
 * and the entry rows of a form view. SetReceivers stores the members and writes one row for each
 * member, taking each name from the current design context. GetReceivers and GetEntityRowCount
 * read the rows back, skip blank keys, and fall back to the stored list when there is no view.
 * Resolving participant types and names needs FlowDesignContextData, which must be assigned before
 * these calls. SetMemberRowValue builds one member from a picker's key/name pair.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 变量参与人参与人数据处理类
    /// </summary>
    public class VariableHandlerForSMS: BaseHandler<VariableMemberForSMS>, IComplexMemberHandler
    {
        #region override
        /// <summary>
        /// Batch setting form id; the combination form and the single member form both use the
        /// process context form.
        /// </summary>
        internal const string VariableMembersFormId = "WF_D_VariableMembersForSMS";
        internal const string CombinationVariableFormId = "WF_D_ProcessContext";
        /// <summary>
        /// Entry entity holding one variable in each row, with FVariableKey and FVariableName as
        /// its key and name fields.
        /// </summary>
        internal const string ENTITYKEY = "FPartipantVariable";
        /// <summary>
        /// 设计器上下文数据
        /// </summary>
        private FlowDesignContextData _flowDesignContextData;
		/// <summary>
        /// 是否简单类型
        /// </summary>
        public override bool SimpleMember
        {
            // Returns false, which marks these members as not simple.
            get { return false; }
        }
 
        /// <summary>
        /// 批量设置参与人界面
        /// </summary>
        public override string BatchSettingFormId
        {
            get { return VariableMembersFormId; }
        }
 
        /// <summary>
        /// 参与人界面
        /// </summary>
        public override string CombinationFormId
        {
            get { return CombinationVariableFormId; }
        }

        /// <summary>
        /// 参与人的单据窗口
        /// </summary>
        public override string FormId
        {
            get { return CombinationVariableFormId; }
        }

        /// <summary>
        /// 参与人的分录Key
        /// </summary>
        public override string EntityKey
        {
            get { return ENTITYKEY; }
        }

        /// <summary>
        /// 参与人的Key字段的Key
        /// </summary>
        public override string FieldKey
        {
            get { return "FVariableKey"; }
        }

        /// <summary>
        /// Name column read by GetReceivers and written by SetReceivers together with FieldKey.
        /// </summary>
        public string NameFieldKey
        {
            get { return "FVariableName"; }
        }

        /// <summary>
        /// 获取或设置设计器上下文数据
        /// </summary>
        public FlowDesignContextData FlowDesignContextData
        {
            get { return this._flowDesignContextData; }
            set { this._flowDesignContextData = value; }
        }

        /// <summary>
        /// 从界面上获取参与人
        /// </summary>
        /// <returns>参与人列表</returns>
        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            // Without a view a new list copying the stored members is returned, so callers can
            // change it without touching _members.
            var result = new List<IMember>();
            if (view == null)
            {
                result.AddRange(this._members);
                return result;
            }

            var entity = (DynamicObjectCollection)view.Model.DataObject[this.EntityKey];

            foreach (var item in entity)
            {
                var variableKeys = item[this.FieldKey];
                // Rows whose key is null or empty are skipped, so a blank row adds no member.
                if (variableKeys != null && variableKeys.ToString() != "")
                {
                    var key = variableKeys.ToString();

                    // Checked only when a filled row is met; a view with only blank rows returns
                    // an empty list even without context data.
                    if (this._flowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                    }
                    var groupName = string.Empty;
                    // The key is resolved to a participant type, and the group name from the out
                    // parameter becomes RefBDFormId.
                    var participantType = this._flowDesignContextData.GetDesignContextItemParticipantType(key, out groupName);
                    var variableMemberForSMS = new VariableMemberForSMS()
                    {
                        Id = key,
                        Name = item[this.NameFieldKey].ToString(),
                        ParticipantType = participantType,
                        RefBDFormId = groupName,
                    };
                    result.Add(variableMemberForSMS);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取参与人数量
        /// </summary>
        /// <returns></returns>
        public override int GetEntityRowCount(IDynamicFormView view)
        {
            // Counts the same rows GetReceivers would return: e.g. rows with keys "a", "" and null
            // count as 1.
            if (view == null)
            {
                return this._members.Count;
            }
            var participantCount = 0;
            var entity = (DynamicObjectCollection)view.Model.DataObject[this.EntityKey];

            foreach (var item in entity)
            {
                var variableKeys = item[this.FieldKey];
                if (variableKeys != null && variableKeys.ToString() != "")
                {
                    participantCount++;
                }
            }

            return participantCount;
        }

        /// <summary>
        /// 界面放入参与人
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="imembers">参与人列表</param>
        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {
            // The stored list is replaced before the view check, so with a null view only _members
            // changes.
            this._members.Clear();
            this._members.AddRange(imembers);

            if (view == null)
            {
                return;
            }

            var members = imembers.ToArray();

            // Existing rows are deleted first; each member then gets a fresh row whose index
            // equals the member's index, and SetItemValueByID relies on that.
            ParticipantHelper.DeleteEntryRows(view, this.EntityKey);

            // An empty member list still leaves one blank row for input.
            if (members.Length == 0)
            {
                // 如果没有参与人,新建一行
                view.Model.CreateNewEntryRow(this.EntityKey);

                return;
            }

            // 填入新的行数据
            for (var index = 0; index < members.Length; index++)
            {
                // Each member must be a VariableMemberForSMS; its Id is the variable key.
                var variableMember = members[index] as VariableMemberForSMS;
                view.Model.CreateNewEntryRow(this.EntityKey);

                var variableKeyName = variableMember.Id;

                if (this._flowDesignContextData == null)
                {
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                }
                // The displayed name comes from the design context, not from the stored member
                // Name, so a renamed variable shows its current name.
                ParticipantHelper.TryFindVarNameByKey(this._flowDesignContextData.DesignContextData, variableKeyName, out var variableName);
                // A key no longer found in the design context gets a message and its row stays
                // blank, which GetReceivers then skips.
                if (variableName == null)
                {
                    // @ 变量参与人所选择变量的名称或编码已经被修改，已去除被修改过的变量！
                    view.ShowMessage(ResManager.LoadKDString("变量参与人所选择变量的名称或编码已经被修改，已去除被修改过的变量！", "002406030017533", SubSystemType.WF));
                    continue;
                }

                view.Model.SetItemValueByID(this.FieldKey, variableMember.Id, index);
                view.Model.SetItemValueByID(this.NameFieldKey, variableName, index);
            }
        }

        /// <summary>
        /// 通过ID设置复合参与人界面显示数据
        /// </summary>
        /// <param name="memberRow">复合参与人行</param>
        /// <param name="data">复合界面需要显示的数据</param>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            // data must be a KeyValuePair<string, string> of variable key and name, the pair the
            // process context form returns; FlowDesignContextData must be set first.
            var keyValuePair = (KeyValuePair<string, string>)data;

            var groudName = string.Empty;
            var participantType = this._flowDesignContextData.GetDesignContextItemParticipantType(keyValuePair.Key, out groudName);
			var variableMemberForSMS = new VariableMemberForSMS
            {
                Id = keyValuePair.Key,
                Name = keyValuePair.Value,
                ParticipantType = participantType,
                RefBDFormId = groudName
            };
            memberRow.Member = variableMemberForSMS;
            // The remark shown in the combination row is just the variable name.
            memberRow.Remark = variableMemberForSMS.Name;
        }
		
		 /// <summary>
        /// 获取设计器上下文数据Json串
        /// </summary>
        /// <returns></returns>
        public string GetContextDataString()
        {
            if (this._flowDesignContextData == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
            }
            // Serializes only DesignContextData to JSON; throws when no context was set.
            return JsonConvert.SerializeObject(this._flowDesignContextData.DesignContextData);
        }
        #endregion


        #region 参与人检查
        /// <summary>
        /// 检查，返回是否检查通过
        /// </summary>
        /// <param name="view"></param>
        public override bool CheckParticipant(IDynamicFormView view)
        {
            // Every view passes; no row is checked.
            return true;
        }
        #endregion
    }
}
