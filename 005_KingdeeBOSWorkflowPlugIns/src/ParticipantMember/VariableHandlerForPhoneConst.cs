/*
 * Handles phone-number constant participants, storing each number in the FPhoneNum field of entity
 * FEntityPhoneConst and keeping an in-memory member list beside the grid. SetReceivers replaces
 * the list and writes each member's id into its row with no name lookup. GetReceivers and
 * GetEntityRowCount read the non-empty rows back, or use the stored list when there is no view.
 * Participant type and referenced form are still looked up in FlowDesignContextData, with the
 * number itself as the key. CheckParticipant accepts any configuration, and GetContextDataString
 * serializes DesignContextData rather than the filtered variable set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Kingdee.BOS.Resource;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class VariableHandlerForPhoneConst : BaseHandler<VariableMemberForPhoneConst>, IComplexMemberHandler
    {
        /// <summary>
        /// The batch setting form is specific to this handler; the single-setting and combination
        /// forms share WF_D_ProcessContext.
        /// </summary>
        internal const string VariableMembersFormId = "BAS_MobileConstReceiver";
        internal const string CombinationVariableFormId = "WF_D_ProcessContext";
        internal const string ENTITYKEY = "FEntityPhoneConst";

        #region field and properites

        /// <summary>
        /// Set by the caller. GetReceivers on a filled row, SetReceivers with members and
        /// GetContextDataString all throw a WorkflowException while it is null.
        /// </summary>
        private FlowDesignContextData _flowDesignContextData;

        /// <summary>
        /// 是否不复合成员的单实例
        /// </summary>
        public override bool SimpleMember
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 批量成员单选设置窗体唯一标识
        /// </summary>
        public override string BatchSettingFormId
        {
            get
            {
                return VariableMembersFormId;
            }
        }

        /// <summary>
        /// 用于结合订阅对象的singlesetform
        /// </summary>
        public override string CombinationFormId
        {
            get
            {
                return CombinationVariableFormId;
            }
        }

        /// <summary>
        /// singlesetform
        /// </summary>
        public override string FormId
        {
            get
            {
                return CombinationVariableFormId;
            }
        }

        /// <summary>
        /// 实体标识
        /// </summary>
        public override string EntityKey
        {
            get
            {
                return ENTITYKEY;
            }
        }

        /// <summary>
        /// 字段标识
        /// </summary>
        public override string FieldKey
        {
            get
            {
                return "FPhoneNum";
            }
        }

        /// <summary>
        /// 名称字段标识
        /// </summary>
        public string NameFieldKey
        {
            get
            {
                // NameFieldKey and FieldKey both name FPhoneNum, so the key and the display name
                // are the same cell.
                return "FPhoneNum";
            }
        }

        /// <summary>
        /// 流程设计器上下文数据
        /// </summary>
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
        #endregion

        #region virtual methods

        /// <summary>
        /// 从视图中取所有的接收人完整信息
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            var returnValue = new List<IMember>();

            if (view == null)
            {
                // With no view, the stored members are copied into a new list, so changing the
                // result does not change _members.
                returnValue.AddRange(this._members);
                return returnValue;
            }

            // Rows with an empty FPhoneNum are skipped. Because the name field is the same cell,
            // each member comes out with equal Id and Name.
            var entrys = view.Model.DataObject[this.EntityKey] as DynamicObjectCollection;
            foreach (var entry in entrys)
            {
                var fieldValue = entry[this.FieldKey];
                if (fieldValue != null && fieldValue.ToString() != String.Empty)
                {
                    //获取节点对应的参与者类型
                    var desingKey = fieldValue.ToString();
                    if (this.FlowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.FORM));
                    }
                    string returnOriginalFormId = string.Empty;
                    // The phone number itself is passed as the design key to get the participant
                    // type and the referenced form.
                    var participantType = this.FlowDesignContextData.GetDesignContextItemParticipantType(desingKey, out returnOriginalFormId);

                    var member = new VariableMemberForPhoneConst();
                    member.Id = desingKey;
                    member.Name = entry[this.NameFieldKey].ToString();
                    member.ParticipantType = participantType;
                    member.RefBDFormId = returnOriginalFormId;

                    returnValue.Add(member);
                }
            }

            return returnValue;
        }

        public override int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
            {
                // Without a view the stored member count is returned; otherwise only rows with a
                // non-empty number are counted.
                return _members.Count;
            }

            var count = 0;

            var entrys = view.Model.DataObject[this.EntityKey] as DynamicObjectCollection;
            foreach (var entry in entrys)
            {
                if (entry[this.FieldKey] != null && entry[this.FieldKey].ToString() != String.Empty)
                {
                    count++;
                }
            }

            return count;
        }

        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> members)
        {
            base._members.Clear(); //如果上下文设计器把配置过的变量删除后，此处变量参与人应该被清空，故先清除后再处理。
            // The stored list takes every given member as it is, before the grid is rebuilt.
            _members.AddRange(members);

            if (view == null)
            {
                return;
            }

            //去除视图上原有记录
            var memberArray = members.ToArray();

            // All old rows are removed first, so the row created in iteration i is row i.
            ParticipantHelper.DeleteEntryRows(view, this.EntityKey);

            if (memberArray.Length == 0)
            {
                // An empty member set leaves one blank row, which the read methods ignore.
                view.Model.CreateNewEntryRow(this.EntityKey);
            }
            else
            {
                for (int i = 0; i < memberArray.Length; i++)
                {
                    var member = memberArray[i] as VariableMemberForPhoneConst;

                    // One row is created for each member, in array order.
                    view.Model.CreateNewEntryRow(this.EntityKey);
                    var designKey = member.Id;
                    // Any non-empty member list requires the context to be set, or a
                    // WorkflowException is thrown.
                    if (this.FlowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.FORM));
                    }
                        // Both cells receive member.Id, so a Name on the incoming member is not
                        // written to the grid.
                        view.Model.SetItemValueByID(this.FieldKey, member.Id, i);
                        view.Model.SetItemValueByID(this.NameFieldKey, member.Id, i);
                }
            }
        }
        /// <summary>
        /// 设置设计界面某行的数据
        /// </summary>
        /// <param name="memberRow"></param>
        /// <param name="data"></param>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
          
            // data must box a KeyValuePair<string,string>. The cast is not checked, so null or any
            // other type throws.
            var keyNameData = (KeyValuePair<string, string>)data;

            var returnOriginalFormId = String.Empty;
            // The pair's Key is both the lookup key and the member id; its Value becomes the
            // member name and the row remark.
            var participantType = this.FlowDesignContextData.GetDesignContextItemParticipantType(keyNameData.Key, out returnOriginalFormId);
            var member = new VariableMemberForPhoneConst();
            member.Id = keyNameData.Key;
            member.Name = keyNameData.Value;
            member.ParticipantType = participantType;
            member.RefBDFormId = returnOriginalFormId;
            memberRow.Member = member;
            memberRow.Remark = member.Name;
        }

        public string GetContextDataString()
        {
            if (this.FlowDesignContextData == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.FORM));
            }
            // Serializes the whole DesignContextData with Json.NET; throws a WorkflowException if
            // the context is not set.
            return JsonConvert.SerializeObject(this.FlowDesignContextData.DesignContextData);
        }

        public override bool CheckParticipant(IDynamicFormView view)
        {
            // There is no save-time check: every grid configuration is accepted.
            return true;
        }

        #endregion
    }
}
