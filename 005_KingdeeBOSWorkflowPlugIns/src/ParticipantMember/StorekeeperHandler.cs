/*
 * Maps storekeeper participants between a designer entry grid and the inherited _members list.
 * When no view is passed, GetReceivers, GetEntityRowCount and SetReceivers work only on _members.
 * When a view is passed, they read or rebuild the rows of the FEntityStorekeeper entry, whose
 * FStorekeeper field holds a base-data object. Each Id read from a row is looked up in
 * FlowDesignContextData to get the participant type and the referenced form id. That context must
 * therefore be assigned before any filled row is read or any member is written, or a
 * WorkflowException is thrown. SetMemberRowValue builds a member from an id/name pair for a
 * combination row, and GetContextDataString serializes the context data to JSON.
 */
using System;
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
    /// 参与人处理器：仓管员
    /// </summary>
    public class StorekeeperHandler : BaseHandler<StorekeeperMember>, IComplexMemberHandler
    {
        /// <summary>
        /// Form id returned by BatchSettingFormId for the batch setting dialog.
        /// </summary>
        internal const string VariableMembersFormId = "BAS_StorekeeperReceiver";

        /// <summary>
        /// Shared by CombinationFormId and FormId, so the combination dialog and the model both use
        /// the process context form.
        /// </summary>
        internal const string CombinationVariableFormId = "WF_D_ProcessContext";

        /// <summary>
        /// Entry whose rows each hold one storekeeper in the FStorekeeper field.
        /// </summary>
        internal const string ENTITYKEY = "FEntityStorekeeper";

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
            get { return "FStorekeeper"; }
        }

        /// <summary>
        /// 名称字段Key
        /// </summary>
        public string NameFieldKey {

            // Same key as FieldKey, so SetReceivers writes the same field twice for each row.
            get { return "FStorekeeper"; }
        }

        /// <summary>
        /// Stays null until the setter runs; GetReceivers, SetReceivers and GetContextDataString
        /// throw a WorkflowException when they reach it while null, and SetMemberRowValue uses it
        /// without a check.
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
        /// Always returns a new list. With no view it copies _members, so adding to or removing
        /// from the result leaves the handler's list unchanged. With a view it makes one
        /// StorekeeperMember per row whose FStorekeeper holds a DynamicObject with an Id property,
        /// so three rows with one left empty give two members.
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

            // The cast expects the EntityKey property to be an entry collection; any other type
            // throws InvalidCastException.
            var recevierList = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            //#行，基础资料对象外键
            foreach (var recever in recevierList)
            {
                var receverItem = recever[FieldKey] as DynamicObject;
                // Rows with nothing selected, or with an object lacking an Id property, are
                // skipped silently.
                if (receverItem != null && DynamicObjectUtils.Contains(receverItem, "Id"))
                {
                    var id = ObjectUtils.GetString(receverItem["Id"]);
                    // Checked inside the loop, so an entry with only empty rows returns an empty
                    // list even while the context is missing.
                    if (_flowDesignContextData == null)
                        throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));

                    string refbdFormId = string.Empty;
                    // The context returns the participant type and, through the out parameter, the
                    // referenced base-data form id for this Id.
                    var participantType = _flowDesignContextData.GetDesignContextItemParticipantType(id, out refbdFormId);

                    var receive = new StorekeeperMember
                    {
                        Id = id,
                        Name = ObjectUtils.GetString(receverItem["Name"]),
                        ParticipantType = participantType,
                        RefBDFormId = refbdFormId

                    };

                    targetList.Add(receive);
                }
            }
            return targetList;
        }

        /// <summary>
        /// Counts rows whose FStorekeeper value is non-null with a non-empty string form; unlike
        /// GetReceivers it does not require an Id property, so a row holding an object without Id
        /// is counted here but yields no member there.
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
        /// Replaces _members first, so the null-view path still keeps the new set; with a view it
        /// then clears the entry and recreates one row per member in input order, row i getting
        /// member i.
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

            // ToArray enumerates imembers a second time after AddRange, so a lazy sequence must
            // yield the same items both times to keep _members and the grid in step.
            var members = imembers.ToArray();
            ParticipantHelper.DeleteEntryRows(view, EntityKey);
            // An empty member list still leaves one blank row in the grid.
            if (members.Length == 0)
            {
                //添加一个空行
                view.Model.CreateNewEntryRow(EntityKey);
                return;
            }

            for (int i = 0; i < members.Length; i++)
            {

                // Every item must be a StorekeeperMember; any other type becomes null here and
                // staff.Id then throws NullReferenceException.
                var staff = members[i] as StorekeeperMember;
                // Index i addresses the row just created only while the entry starts empty after
                // DeleteEntryRows.
                view.Model.CreateNewEntryRow(EntityKey);
                var memberId = staff.Id;
                if (_flowDesignContextData == null)
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF));
                //变量参与人视图作为一个整体使用，对象值一定有值
                view.Model.SetItemValueByID(FieldKey, staff.Id, i);
                view.Model.SetItemValueByID(NameFieldKey, staff.Id, i);
            }
        }

        /// <summary>
        /// data must be a KeyValuePair&lt;string, string&gt; of id and display name, otherwise
        /// unboxing throws InvalidCastException; for ("K1", "Main store") the member gets Id "K1",
        /// and both Name and Remark become "Main store".
        /// </summary>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            var textdata = (KeyValuePair<string, string>)data;
            string refbdForId;
            var participantType = _flowDesignContextData.GetDesignContextItemParticipantType(textdata.Key, out refbdForId);
            var receive = new StorekeeperMember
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
        /// Serializes DesignContextData with Json.NET default settings and throws a
        /// WorkflowException while the context is unset.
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
