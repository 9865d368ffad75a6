/*
 * Abstract handler for message-variable participants of type T, stored in the "FMessageVariable"
 * entry. Each row holds a variable key and a variable name. Reading, writing and checking rows
 * with non-empty keys against a view all need the design context to be assigned first, or they
 * throw WorkflowException. GetReceivers builds one member per row with a key and asks the context
 * for that variable's participant type and referenced form id. SetReceivers caches the members and
 * rewrites the rows, taking each name from the context's message-variable data. SetMemberRowValue
 * builds a member from the key/value pair that the selection form returns.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
	/// <summary>
	/// 消息变量类型的参与者处理基类
	/// </summary> 
	/// <typeparam name="T"></typeparam>
	public abstract class MessageVariableHandler<T> : BaseHandler<T>, IComplexMemberHandler where T : VariableMember, new()
	{
		/// <summary>
		/// The entry key is shared by EntityKey and CheckParticipant, which reads the rows
		/// directly.
		/// </summary>
		internal const string ENTITYKEY = "FMessageVariable";

        private PlugInHelper.FlowDesignContextData _flowDesignContextData 
        {
            get;
            set;
        }

		public override bool SimpleMember
		{
			get
			{
				return false;
			}
		}

		public override string BatchSettingFormId
		{
			get { return "WF_D_MessageVariable"; }
		}
		public override string CombinationFormId
		{
			get
			{
				// The handler is complex (SimpleMember is false) and has no combination form;
				// members come from the batch setting form.
				return null;
			}
		}

		public override string FormId
		{
			get { return "BD_Contact"; }
		}

		public override string EntityKey
		{
			get { return ENTITYKEY; }
		}

		public override string FieldKey
		{
			get { return "FVariableKey"; }
		}
		public string NameFieldKey
		{
			get { return "FVariableName"; }
		}

        public PlugInHelper.FlowDesignContextData FlowDesignContextData
        {
            get{ return _flowDesignContextData; }
            set{ _flowDesignContextData = value; }
        }

		public override List<IMember> GetReceivers(IDynamicFormView view)
		{
            List<IMember> ls = new List<IMember>();
			if (view == null)
			{
				ls.AddRange(_members);
				return ls;
			}
			DynamicObjectCollection paramterCollection = view.Model.DataObject[EntityKey] as DynamicObjectCollection;

			foreach (var item in paramterCollection)
			{
				object value = item[FieldKey];
				// Only null and an empty string count as blank here, so a whitespace key still
				// produces a member.
				if (value != null && value.ToString() != "")
				{
					string id = value.ToString();
                    if (_flowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WORKFLOW));
                    }

		            string referenceBFormId = string.Empty;
		            // The context gives the variable's participant type and, through the out
		            // parameter, the form id it refers to.
		            ParticipantType paticipanttype = _flowDesignContextData.GetDesignContextItemParticipantType(id, out referenceBFormId);
					VariableMember member = new T();
                    member.Id = id;
                    // A row with a key must also have a non-null name, or ToString throws.
                    member.Name = item[NameFieldKey].ToString();
					member.ParticipantType = paticipanttype;
					member.RefBDFormId = referenceBFormId;
					ls.Add(member);
				}
			}

			return ls;
		}

		public override int GetEntityRowCount(IDynamicFormView view)
		{
			if (view == null)
				return _members.Count;

			int num = 0;
			DynamicObjectCollection paramterCollection = view.Model.DataObject[EntityKey] as DynamicObjectCollection;

			foreach (var item in paramterCollection)
			{
				// The same blank rule as GetReceivers applies, so two filled rows plus one
				// placeholder row count as 2.
				if (item[FieldKey] != null && item[FieldKey].ToString() != "")
					num++;
			}
			return num;
		}

		public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
		{
            this._members.Clear();
            this._members.AddRange(imembers);

		    if (view == null)
		        return;
			
		    // The rows are deleted before the loop, so the i-th member is written into the i-th
		    // newly created row. For example, 3 members fill rows 0, 1 and 2.
		    IMember[] paras = imembers.ToArray();
		    PlugInHelper.ParticipantHelper.DeleteEntryRows(view, EntityKey);
		    if (paras.Length == 0)
		    {
		        view.Model.CreateNewEntryRow(EntityKey);
		        return;
		    }

		    for (int i = 0; i < paras.Length; i++)
		    {
                // Each member must be of type T, or the as-cast yields null and reading Id throws.
                T varMemeber = paras[i] as T;
                view.Model.CreateNewEntryRow(EntityKey);

                string id = varMemeber.Id;
                if (_flowDesignContextData == null)
                {
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WORKFLOW));
                }

                string name;
                // The stored name is replaced by the variable's current name in the context data.
                // If the key is not found, the row is left blank and a message is shown for each
                // missing member. Blank rows are ignored by GetReceivers and GetEntityRowCount, so
                // those members drop out.
                ParticipantHelper.TryFindVarNameByKey(this._flowDesignContextData.DesignContextDataForMessageVar, id, out name);
                if (name == null)
                {
                    view.ShowMessage(ResManager.LoadKDString("变量参与人所选择变量的名称或编码已经被修改，已去除被修改过的变量！", "002406030017533", SubSystemType.WORKFLOW));
                }
                else
                {
                    view.Model.SetItemValueByID(FieldKey, varMemeber.Id, i);
                    view.Model.SetItemValueByID(NameFieldKey, name, i);
                }
		    }
		}

		public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
		{
		    // The selection form's data must be a KeyValuePair<string, string>, where the key is
		    // the variable id and the value its name. The context must also be assigned, because
		    // this method does not check it before use.
		    var variableDatas = (KeyValuePair<string, string>) data;
		    string refFormId;
		    ParticipantType partiType = _flowDesignContextData.GetDesignContextItemParticipantType(variableDatas.Key, out refFormId);

			T member = new T();
            member.Id = variableDatas.Key;
            member.Name = variableDatas.Value;
			member.ParticipantType = partiType;
			member.RefBDFormId = refFormId;

			memberRow.Member = member;
			// The remark shown for the row is the variable name.
			memberRow.Remark = member.Name;
		}

        public string GetContextDataString()
        {
            if (_flowDesignContextData == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WORKFLOW));
            }
            // Unlike the complex member handler, this serializes the unfiltered message-variable
            // context data.
            return JsonConvert.SerializeObject(_flowDesignContextData.DesignContextDataForMessageVar);
        }
		
	    /// <summary>
	    /// The result of the lookup is not used, and the method returns true. It fails only by
	    /// throwing, either because the context is missing or because the lookup for a stored key
	    /// throws.
	    /// </summary>
	    public override bool CheckParticipant(IDynamicFormView view)
        {
            if (view == null)
                return true;

            DynamicObjectCollection paramterCollection = view.Model.DataObject[ENTITYKEY] as DynamicObjectCollection;

            foreach (var item in paramterCollection)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item["FVariableKey"]))
                {
                    var value = item["FVariableKey"].ToString();
                    if (this._flowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WORKFLOW));
                    }
                    this._flowDesignContextData.GetDesignContextItemParticipantType(value);
                }
            }
            return true;
        }
    }
}
