/*
 * Maps email-constant participants between the FEntityEmailConst entry of a designer form and the
 * inherited _members list. Each row stores its value as text in FEmailAdd, which serves as both
 * the member's Id and its Name. That Id is looked up in FlowDesignContextData for the participant
 * type and the referenced form id. With no view, reads and writes touch only _members; with a
 * view, GetReceivers and GetEntityRowCount scan the rows, and SetReceivers rebuilds one row per
 * member. The context must be assigned first, otherwise filled rows or a non-empty member list
 * raise a WorkflowException.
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
    public class VariableHandlerForEmailConst : BaseHandler<VariableMemberForEmailConst>, IComplexMemberHandler
    {
        /// <summary>
        /// Form id returned by BatchSettingFormId.
        /// </summary>
        internal const string VariableMembersFormId = "BAS_EmailConstReceiver";

        /// <summary>
        /// Shared by CombinationFormId and FormId.
        /// </summary>
        internal const string CombinationVariableFormId = "WF_D_ProcessContext";

        internal const string ENTITYKEY = "FEntityEmailConst";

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
            get { return "FEmailAdd"; }
        }

        /// <summary>
        /// 名称字段Key
        /// </summary>
        public string NameFieldKey {

            // Same key as FieldKey, so a member's Name and Id come from the same cell.
            get { return "FEmailAdd"; }
        }

        /// <summary>
        /// Null until assigned; methods that read it throw a WorkflowException while it is null,
        /// except SetMemberRowValue, which uses it directly.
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
        /// With no view it returns a new list copied from _members. With a view, any row whose
        /// FEmailAdd value is non-null and not an empty string becomes a member; a row holding "K1"
        /// gives Id "K1" and Name "K1", while empty rows are skipped.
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

            // The cast expects an entry collection under EntityKey and throws InvalidCastException
            // otherwise.
            var recevierList = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            //#行，基础资料对象外键
            foreach (var recever in recevierList)
            {
                var receverItem = recever[FieldKey];
                string refbdFormId;
                if (receverItem != null && receverItem.ToString() != "")
                {
                    var id = receverItem.ToString();

                    // Checked only once a filled row is found, so an all-empty entry returns an
                    // empty list even without a context.
                    if (_flowDesignContextData == null)
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));

                    refbdFormId = string.Empty;
                    // The out parameter receives the referenced form id for this Id from the
                    // context.
                    var participantType = _flowDesignContextData.GetDesignContextItemParticipantType(id, out refbdFormId);
                    var receive = new VariableMemberForEmailConst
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
        /// Uses the same non-empty test as GetReceivers, so while the context is set the count
        /// equals the number of members GetReceivers returns for the same view.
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
        /// Replaces _members before looking at the view, so the null-view path keeps the new set.
        /// With a view it clears the entry and adds one row per member, with row i holding member
        /// i.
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

            // ToArray enumerates imembers again after AddRange; a lazy sequence must yield the
            // same items both times.
            var members = imembers.ToArray();
            ParticipantHelper.DeleteEntryRows(view, EntityKey);
            // An empty list leaves one blank row rather than an empty grid.
            if (members.Length == 0)
            {
                //添加一个空行
                view.Model.CreateNewEntryRow(EntityKey);
                return;
            }

            for (int i = 0; i < members.Length; i++)
            {

                // Items of any other type become null here, and variable.Id then throws
                // NullReferenceException.
                var variable = members[i] as VariableMemberForEmailConst;
                // Row i is the new row only while the entry starts empty after DeleteEntryRows.
                view.Model.CreateNewEntryRow(EntityKey);
                var memberId = variable.Id;
                if (_flowDesignContextData == null)
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                //变量参与人视图作为一个整体使用，对象值一定有值
                view.Model.SetItemValueByID(FieldKey, variable.Id, i);

                // Both calls target FEmailAdd with the same Id, because NameFieldKey equals
                // FieldKey.
                view.Model.SetItemValueByID(NameFieldKey, variable.Id, i);
            }
        }

        /// <summary>
        /// data must be a KeyValuePair&lt;string, string&gt;; for ("K1", "Ops") the member gets Id
        /// "K1", and its Name and the row's Remark become "Ops".
        /// </summary>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            var textdata = (KeyValuePair<string, string>)data;
            string refbdForId;
            var participantType = _flowDesignContextData.GetDesignContextItemParticipantType(textdata.Key, out refbdForId);
            var receive = new VariableMemberForEmailConst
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
        /// Returns DesignContextData as JSON, using Json.NET default settings.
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
