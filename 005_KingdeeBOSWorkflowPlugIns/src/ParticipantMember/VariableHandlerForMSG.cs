/*
 * Keeps a message node's variable participants in step between an entry grid and an in-memory
 * member list, each member pointing at a design-context variable by its key. SetReceivers replaces
 * the list and rebuilds the grid rows, looking up each key's current name in
 * FlowDesignContextData.FilteredDesignContextDataForVar. GetReceivers and GetEntityRowCount read
 * the filled rows back, or use the stored list when no view is given. Each key's participant type
 * and referenced form come from the design context, and the supplier-contact key is forced to
 * Member. CheckParticipant runs at save and rejects the first row whose key maps to NotSupport.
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
    public class VariableHandlerForMSG : BaseHandler<VariableMember>, IComplexMemberHandler
    {
        /// <summary>
        /// Used as the batch setting form; the single-setting form and the combination form both
        /// return CombinationVariableFormId.
        /// </summary>
        internal const string VariableMembersFormId = "BAS_VariableReceiver";
        internal const string CombinationVariableFormId = "WF_D_ProcessContext";
        /// <summary>
        /// The entry entity holds one participant per row, with the key in FVariableKey and the
        /// display name in FVariableName. VariableHandlerForPhoneMSG uses the same entity key.
        /// </summary>
        internal const string ENTITYKEY = "FPartipantVariable";

        #region field and properites

        /// <summary>
        /// The caller supplies this through FlowDesignContextData; nothing here creates it. Methods
        /// that resolve a non-empty key throw a WorkflowException while it is null.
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
                return "FVariableKey";
            }
        }

        /// <summary>
        /// 名称字段标识
        /// </summary>
        public string NameFieldKey
        {
            get
            {
                return "FVariableName";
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
            // With no view, the stored members are copied into a new list, so the caller can
            // change the result without changing _members.
            var returnValue = new List<IMember>();

            if (view == null)
            {
                returnValue.AddRange(this._members);
                return returnValue;
            }

            // Rows whose FVariableKey is null or empty are skipped, so the blank rows that
            // SetReceivers leaves produce no member.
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
                    // The context maps the key to a participant type and returns the referenced
                    // base-data form through the out parameter.
                    var participantType = this.FlowDesignContextData.GetDesignContextItemParticipantType(desingKey, out returnOriginalFormId);
                    // The comparison ignores case. For this key the looked-up type and form are
                    // replaced with Member and BD_Supplier.
                    if (StringUtils.EqualsIgnoreCase(desingKey, "FSupplierId.FSupplierContact"))
                    {
                        participantType = ParticipantType.Member;//供应商的主联系人，指定为员工
                        returnOriginalFormId = "BD_Supplier";
                    }

                    var member = new VariableMember();
                    member.Id = desingKey;
                    // The name is read from the grid row as stored; it is not looked up again in
                    // the context.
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
            // Without a view the stored member count is returned.
            if (view == null)
            {
                return _members.Count;
            }

            var count = 0;

            // Only rows with a non-empty key are counted: in a grid of three rows with one blank
            // key, the result is 2.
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
            // The stored list takes every given member before any name lookup, so it still holds
            // members whose grid rows are left blank below.
            _members.AddRange(members);

            // Without a view, only the stored list changes.
            if (view == null)
            {
                return;
            }

            //去除视图上原有记录
            var memberArray = members.ToArray();

            // All old rows are removed before rebuilding, so the row created in iteration i is row
            // i.
            ParticipantHelper.DeleteEntryRows(view, this.EntityKey);

            if (memberArray.Length == 0)
            {
                // An empty member set still leaves one blank row, which GetReceivers and
                // GetEntityRowCount ignore.
                view.Model.CreateNewEntryRow(this.EntityKey);
            }
            else
            {
                for (int i = 0; i < memberArray.Length; i++)
                {
                    var member = memberArray[i] as VariableMember;

                    // The row is created before the name check, so a member whose variable is gone
                    // still takes up a blank row at index i. This keeps later indices lined up
                    // with the array.
                    view.Model.CreateNewEntryRow(this.EntityKey);
                    var designKey = member.Id;
                    if (this.FlowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.FORM));
                    }
                    string foundVarName;

                    // Looks up the key's current display name in the filtered variable context. A
                    // null result leaves row i blank and shows a message, once for each such
                    // member.
                    ParticipantHelper.TryFindVarNameByKey(this.FlowDesignContextData.FilteredDesignContextDataForVar, designKey, out foundVarName);
                    if (foundVarName == null)
                    {
                        view.ShowMessage(ResManager.LoadKDString("变量参与人所选择变量的名称或编码已经被修改，已去除被修改过的变量！", "002406030017533", SubSystemType.FORM));
                    }
                    else
                    {
                        // The key is written together with the name found in the context, not
                        // member.Name, so a changed display name is refreshed here.
                        view.Model.SetItemValueByID(this.FieldKey, member.Id, i);
                        view.Model.SetItemValueByID(this.NameFieldKey, foundVarName, i);
                    }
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
            // Any data that is not a KeyValuePair<string,string>, null included, leaves memberRow
            // unchanged.
            if (data == null || !(data is KeyValuePair<String, String>))
            {
                return;
            }

            var keyNameData = (KeyValuePair<string, string>)data;

            var returnOriginalFormId = String.Empty;
            // The pair's Key becomes the member id and the lookup key; its Value becomes both the
            // member name and the row remark.
            var participantType = this.FlowDesignContextData.GetDesignContextItemParticipantType(keyNameData.Key, out returnOriginalFormId);
            var member = new VariableMember();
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
            // Serializes the filtered variable context with Json.NET. Throws a WorkflowException
            // if the context has not been set.
            return JsonConvert.SerializeObject(this.FlowDesignContextData.FilteredDesignContextDataForVar);
        }

        /// <summary>
        /// 保存的时候，检查选择的上下文是否存在
        /// </summary>
        /// <returns></returns>
        /// 备注：因为节点配置界面可以打开流程图设计器，流程图设计器可以对以前的上下文进行更改，当更改后，可能存在前面虽然选中了变量且保存界面已经关闭，但实际上上下文和人员已经更改，所以在保存时加以判断
        public override bool CheckParticipant(IDynamicFormView view)
        {
            // With no view there is nothing to check, and the save is allowed.
            if (view == null)
            {
                return true;
            }

            //实体数据对象
            var entrys = view.Model.DataObject[ENTITYKEY] as DynamicObjectCollection;
            // rowIndex counts filled rows only. With rows A, blank, B and B unsupported, the
            // message reports row 2.
            int rowIndex = 1;
            foreach (var entry in entrys)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entry["FVariableKey"]))
                {
                    var desingKey = entry["FVariableKey"].ToString();
                    if (this.FlowDesignContextData == null)
                    {
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.FORM));
                    }
                    var participantType = this.FlowDesignContextData.GetDesignContextItemParticipantType(desingKey);

                    // The supplier-contact key counts as Member here as well, so it passes
                    // whatever type the context reports.
                    if (StringUtils.EqualsIgnoreCase(desingKey, "FSupplierId.FSupplierContact"))
                    {
                        participantType = ParticipantType.Member;//供应商的主联系人，指定为员工
                    }
                    // The first row of type NotSupport shows an error and returns false; later
                    // rows are not checked.
                    if (participantType == ParticipantType.NotSupport)
                    {
                        view.ShowErrMessage(ResManager.LoadKDString("所选上下文的基础资料类型必须为用户、员工、岗位、部门、角色、联系对象", "002406030017536", SubSystemType.FORM),
                            ResManager.LoadKDString("参与人变量：第", "002406030017539", SubSystemType.FORM) + rowIndex + ResManager.LoadKDString("行找不到参与人变量所选上下文对应的基础资料类型，请重新选择!", "002406030017542", SubSystemType.FORM),
                                               MessageBoxType.Notice);
                        return false;
                    }
                    rowIndex++;
                }
            }
            return true;
        }

        #endregion
    }
}
