/*
 * Handles participants taken from flow-design context variables rather than base data. The design
 * context must be assigned through FlowDesignContextData first, because it resolves each variable
 * key to a participant type and referenced form and supplies the names shown in the grid. Members
 * are cached in _members for use without a view; otherwise they are read from or written to the
 * FPartipantVariable entry, where FVariableKey holds the key and FVariableName the name.
 * CheckParticipant rejects any key whose type cannot be resolved.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class VariableHandler : BaseHandler<VariableMember>, IComplexMemberHandler
    {
        internal const string VariableMembersFormId = "WF_D_VariableMembers";

        internal const string CombinationVariableFormId = "WF_D_ProcessContext";

        internal const string ENTITYKEY = "FPartipantVariable";

        /// <summary>
        /// GetReceivers, SetReceivers and CheckParticipant throw a WorkflowException when they
        /// reach a key while this is null, and GetContextDataString throws on any call while it is
        /// null.
        /// </summary>
        private Kingdee.BOS.Workflow.PlugIns.PlugInHelper.FlowDesignContextData _flowDesignContextData;

        public override bool SimpleMember => false;

        public override string BatchSettingFormId => VariableHandler.VariableMembersFormId;

        public override string CombinationFormId => VariableHandler.CombinationVariableFormId;

        public override string FormId => VariableHandler.CombinationVariableFormId;

        public override string EntityKey => VariableHandler.ENTITYKEY;

        public override string FieldKey => "FVariableKey";

        public string NameFieldKey => "FVariableName";

        public FlowDesignContextData FlowDesignContextData { get => _flowDesignContextData; set => _flowDesignContextData = value; }

        /// <summary>
        /// Without a view, the cached members are copied into a new list, so callers cannot change
        /// the cache through the result.
        /// </summary>
        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            List<IMember> list = new List<IMember>();

            if (view == null)
            {
                list.AddRange(_members);
                return list;
            }

            DynamicObjectCollection entities = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            foreach (DynamicObject dataEntity in entities)
            {
                object objValue = dataEntity[FieldKey];
                // Rows whose key is null or an empty string are skipped; GetEntityRowCount counts
                // by the same rule.
                if (objValue != null && objValue.ToString() != "")
                {
                    string variableKey = objValue.ToString();
                    if (this._flowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                    }

                    string refBDFormId = string.Empty;
                    // The context lookup fills in the participant type and, through the out value,
                    // the referenced base-data form ID stored on the member.
                    ParticipantType participantType = this._flowDesignContextData.GetDesignContextItemParticipantType(variableKey, out refBDFormId);

                    var member = new Models.Members.VariableMember()
                    {
                        Id = variableKey,
                        Name = dataEntity[NameFieldKey].ToString(),
                        ParticipantType = participantType,
                        RefBDFormId = refBDFormId
                    };
                    list.Add(member);
                }
            }

            return list;
        }

        /// <summary>
        /// 得到非空行的数量
        /// </summary>
        /// <returns></returns>
        public override int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
            {
                return _members.Count;
            }

            int count = 0;
            DynamicObjectCollection entities = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            foreach (DynamicObject dataEntity in entities)
            {
                if (dataEntity[FieldKey] != null && dataEntity[FieldKey].ToString() != "")
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The cache is replaced before the view check, so it holds the new members even when there
        /// is no view.
        /// </summary>
        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {

            _members.Clear();
            _members.AddRange(imembers);

            if (view == null)
            {
                return;
            }

            IMember[] members = imembers.ToArray();

            // All existing rows are removed first, and an empty member list leaves one blank row
            // so the entry is never empty.
            ParticipantHelper.DeleteEntryRows(view, EntityKey);

            if (members.Length == 0)
            {
                view.Model.CreateNewEntryRow(EntityKey);
                return;
            }

            for (int i = 0; i < members.Length; i++)
            {
                var variableMember = members[i] as VariableMember;
                // A row is created for each member before its name is checked, so the loop index i
                // always equals the new row's index.
                view.Model.CreateNewEntryRow(EntityKey);

                // 根据变量参与人的key的值，找到它的名称
                string key = variableMember.Id;
                if (_flowDesignContextData == null)
                {
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                }
                ParticipantHelper.TryFindVarNameByKey(_flowDesignContextData.FilteredDesignContextDataForVar, key, out string name);
                // An unresolved name shows an advice message and leaves row i blank. For example,
                // with members A, B and C where B is unresolved, rows 0 and 2 are filled and row 1
                // stays empty, while the cache still holds all three.
                if (name == null)
                {
                    view.ShowMessage(ResManager.LoadKDString("变量参与人所选择变量的名称或编码已经被修改，已去除被修改过的变量！", "002406030017533", SubSystemType.WF), MessageBoxType.Advise);
                    continue;
                }

                view.Model.SetItemValueByID(FieldKey, variableMember.Id, i);
                view.Model.SetItemValueByID(NameFieldKey, name, i);
            }
        }

        /// <summary>
        /// Only a KeyValuePair&lt;string, string&gt; of variable key and display name is accepted;
        /// any other value returns without touching memberRow.
        /// </summary>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            if (data == null || !(data is KeyValuePair<string, string>))
            {
                return;
            }

            var keyValue = (KeyValuePair<string, string>)data;
            string refBDFormId = string.Empty;
            // The same context lookup as in GetReceivers gives the member its participant type and
            // referenced form.
            ParticipantType participantType = this._flowDesignContextData.GetDesignContextItemParticipantType(keyValue.Key, out refBDFormId);
            VariableMember vm = new VariableMember()
            {
                Id = keyValue.Key,
                Name = keyValue.Value,
                ParticipantType = participantType,
                RefBDFormId = refBDFormId
            };
            memberRow.Member = vm;
            memberRow.Remark = vm.Name;
        }

        /// <summary>
        /// Returns the filtered variable context data that SetReceivers also searches for names,
        /// serialized to JSON by Json.NET.
        /// </summary>
        public string GetContextDataString()
        {
            if (_flowDesignContextData == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
            }
            return JsonConvert.SerializeObject(this._flowDesignContextData.FilteredDesignContextDataForVar);
        }

        public override bool CheckParticipant(IDynamicFormView view)
        {
            if (view == null) return true;
            var entryEntity = (DynamicObjectCollection)view.Model.DataObject[ENTITYKEY];
            // The counter advances only for rows with a key, so the row number in the error
            // message is the position among filled rows. With a blank first row and an
            // unresolvable key in the second, the message says row 1.
            int index = 1;

            foreach (var item in entryEntity)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item["FVariableKey"]))
                {

                    string key = item["FVariableKey"].ToString();

                    if (_flowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                    }
                    ParticipantType participantType = _flowDesignContextData.GetDesignContextItemParticipantType(key);

                    // The first row whose key has no known participant type stops the check with
                    // an error message and false; later rows are not examined.
                    if (participantType == ParticipantType.UnKnow)
                    {
                        view.ShowErrMessage(ResManager.LoadKDString("所选上下文的基础资料类型必须为用户、员工、岗位、部门、角色、联系对象", "002406030017536", SubSystemType.WF), ResManager.LoadKDString("参与人变量：第", "002406030017539", SubSystemType.WF) + index + ResManager.LoadKDString("行找不到参与人变量所选上下文对应的基础资料类型，请重新选择!", "002406030017542", SubSystemType.WF), MessageBoxType.Advise);
                        return false;
                    }
                    index++;
                }
            }

            return true;
        }
    }
}
