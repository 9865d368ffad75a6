/*
 * Maps process-variable participants for mail messages between the FPartipantVariable entry and
 * the inherited _members list. Each row keeps the variable key in FVariableKey and its display
 * name in FVariableName. GetReceivers turns filled rows into members whose participant type and
 * referenced form id come from FlowDesignContextData. SetReceivers rebuilds the rows, looking up
 * each member's current name in the context text data: it searches AllTextDataWithHead when the
 * parent form's UserParameterKey is "BAS_WarnParticipantDesign", and DesignContextDataForAllText
 * otherwise. Members whose key is no longer found trigger a notice and leave their row blank. The
 * context must be assigned before filled rows or members are processed, or a WorkflowException is
 * thrown.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Models.Members;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 参与人处理器：变量参与人
    /// </summary>
    public class VariableHandlerForMailMSG : BaseHandler<VariableMemberForMailMSG>, IComplexMemberHandler
    {
        /// <summary>
        /// Form id returned by BatchSettingFormId.
        /// </summary>
        internal const string VariableMembersFormId = "BAS_EmailVariableReceiver";

        /// <summary>
        /// Shared by CombinationFormId and FormId.
        /// </summary>
        internal const string CombinationVariableFormId = "WF_D_ProcessContext";

        /// <summary>
        /// Entry whose rows pair a variable key with its display name.
        /// </summary>
        internal const string ENTITYKEY = "FPartipantVariable";

        #region 属性
        /// <summary>
        /// 是否简单参与人（人员、用户、部门、角色四种）
        /// </summary>
        public override bool SimpleMember
        {
            get { return false; }
        }

        /// <summary>
        /// 批量设置对话框的FormId
        /// </summary>
        public override string BatchSettingFormId
        {
            get { return VariableMembersFormId; }
        }
        #region ComplexMemberHandler
        /// <summary>
        /// 复合参与人设置对话框的FormId
        /// </summary>
        public override string CombinationFormId
        {
            get { return CombinationVariableFormId; }
        }

        /// <summary>
        /// 模型的FormId
        /// </summary>
        public override string FormId
        {
            get { return CombinationVariableFormId; }
        }

        /// <summary>
        /// 实体的Key
        /// </summary>
        public override string EntityKey
        {
            get { return ENTITYKEY; }
        }

        /// <summary>
        /// 字段Key
        /// </summary>
        public override string FieldKey
        {
            get { return "FVariableKey"; }
        }

        /// <summary>
        /// 名称字段Key
        /// </summary>
        public string NameFieldKey {

            // Separate from FieldKey, so key and name live in different cells of the same row.
            get { return "FVariableName"; }
        }

        /// <summary>
        /// Null until assigned; SetMemberRowValue reads it without the null check the other methods
        /// make.
        /// </summary>
        private PlugInHelper.FlowDesignContextData _flowDesignContextData;
        /// <summary>
        /// 流程设计器中的上下文数据
        /// </summary>
        public PlugInHelper.FlowDesignContextData FlowDesignContextData
        {

            get { return _flowDesignContextData; }
            set { _flowDesignContextData = value; }
        }

        #endregion
        #endregion

        #region 方法

        /// <summary>
        /// With no view it returns a copy of _members. With a view, each row with a non-empty
        /// FVariableKey becomes a member, taking Id from that key and Name from FVariableName; a
        /// row with a key but a null name throws NullReferenceException on ToString.
        /// </summary>
        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            var targetList = new List<IMember>();

            //none动态表单View使用
            if (view == null)
            {
                targetList.AddRange(_members);
                return targetList;
            }

            var recevierList = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            //#行，基础资料对象外键
            foreach (var recever in recevierList)
            {
                var receverItem = recever[FieldKey];
                string refbdFormId;
                if (receverItem != null && receverItem.ToString() != "")
                {
                    var id = receverItem.ToString();

                    // Checked only when a filled row is reached, so an all-empty entry returns an
                    // empty list without a context.
                    if (_flowDesignContextData == null)
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));

                    refbdFormId = string.Empty;
                    var participantType = _flowDesignContextData.GetDesignContextItemParticipantType(id, out refbdFormId);
                    var receive = new VariableMemberForMailMSG
                    {
                        Id = id,
                        Name = recever[NameFieldKey].ToString(),
                        ParticipantType = participantType,
                        RefBDFormId = refbdFormId
                    };

                    targetList.Add(receive);
                }
            }
            return targetList;
        }

        /// <summary>
        /// Counts rows with a non-empty key using the same test as GetReceivers, regardless of
        /// whether the name is set.
        /// </summary>
        public override int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
            {
                return _members.Count;
            }

            int rowCount = 0;
            DynamicObjectCollection collection = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            foreach (var item in collection)
            {
                if (item[FieldKey] != null && item[FieldKey].ToString() != "")
                {
                    rowCount++;
                }
            }
            return rowCount;
        }

        /// <summary>
        /// Replaces _members before checking the view, then clears the entry and creates one row
        /// per member. Each member's name is resolved from the context before its key and name are
        /// written to row i.
        /// </summary>
        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {
            _members.Clear();
            _members.AddRange(imembers);

            //none动态表单View使用
            if (view == null)
            {
                return;
            }

            // ToArray enumerates imembers a second time after AddRange; a lazy sequence must yield
            // the same items both times.
            var members = imembers.ToArray();
            ParticipantHelper.DeleteEntryRows(view, EntityKey);
            // An empty member list leaves one blank row.
            if (members.Length == 0)
            {
                //添加一个空行
                view.Model.CreateNewEntryRow(EntityKey);
                return;
            }

            for (int i = 0; i < members.Length; i++)
            {

                // Items of any other type become null, and variable.Id then throws
                // NullReferenceException.
                var variable = members[i] as VariableMemberForMailMSG;
                // The row is created before the name lookup, so row indexes stay aligned with
                // member indexes even when a member is skipped below.
                view.Model.CreateNewEntryRow(EntityKey);
                var memberId = variable.Id;
                if (_flowDesignContextData == null)
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                string memberName;
                // Compared case-insensitively; with no parent form, the
                // DesignContextDataForAllText branch is taken.
                if (view.ParentFormView != null && StringUtils.EqualsIgnoreCase(view.ParentFormView.UserParameterKey,"BAS_WarnParticipantDesign"))
                {
                    // The returned flag is not read; a null memberName is what marks a key that
                    // was not found.
                    ParticipantHelper.TryFindVarNameByKey(_flowDesignContextData.AllTextDataWithHead, memberId, out memberName);
                    
                }
                else
                {
                    ParticipantHelper.TryFindVarNameByKey(_flowDesignContextData.DesignContextDataForAllText, memberId, out memberName);
                }
                
                // A skipped member leaves its row blank and shows one notice per skipped member:
                // for members v1, v2 and v3 with v2 unresolved, the grid has three rows, the
                // second one empty.
                if (memberName == null)
                {
                    view.ShowMessage(ResManager.LoadKDString("变量参与人所选择变量的名称或编码已经被修改，已去除被修改过的变量！", "002406030017533", SubSystemType.WF), MessageBoxType.Notice);
                    continue;
                }
                //变量参与人视图作为一个整体使用，对象值一定有值
                view.Model.SetItemValueByID(FieldKey, variable.Id, i);
                // Writes the name found in the context rather than variable.Name, so the grid
                // shows the context's current name for the key.
                view.Model.SetItemValueByID(NameFieldKey, memberName, i);
            }
        }

        /// <summary>
        /// data must be a KeyValuePair&lt;string, string&gt; of variable key and name; the name
        /// also becomes the row's Remark.
        /// </summary>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            var textdata = (KeyValuePair<string, string>)data;
            string refbdForId;
            var participantType = _flowDesignContextData.GetDesignContextItemParticipantType(textdata.Key, out refbdForId);
            var receive = new VariableMemberForMailMSG
                     {
                         Id = textdata.Key,
                         Name = textdata.Value,
                         ParticipantType = participantType,
                         RefBDFormId = refbdForId
                     };

            memberRow.Member = receive;
            memberRow.Remark = receive.Name;
        }
        #region ComplexMemberHandler

        /// <summary>
        /// Serializes DesignContextData with Json.NET defaults; it throws a WorkflowException while
        /// the context is unset.
        /// </summary>
        public string GetContextDataString()
        {
            if (_flowDesignContextData == null)
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
            return JsonConvert.SerializeObject(_flowDesignContextData.DesignContextData);
        }

        #endregion
        #endregion
        /// <summary>
        /// Always reports the participant setup as valid.
        /// </summary>
        public override bool CheckParticipant(IDynamicFormView view)

        {
            return true;
        }
    }
}
