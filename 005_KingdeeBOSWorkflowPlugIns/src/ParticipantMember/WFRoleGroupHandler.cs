/*
 * Participant handler for workflow role-group members. It names the lookup, batch-setting and
 * combination forms, the entry and field holding role groups, and the enabled-only lookup filter.
 * GetReceivers turns the entry rows of a design view into WFRoleGroupMember objects, filling
 * department and organization key and name through GetReceiverProperty; SetReceiverProperty writes
 * the same four values back to a row. FlowDesignContextData must be assigned before
 * GetContextDataString or the edit forms that read it are used.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Newtonsoft.Json;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class WFRoleGroupHandler : BaseHandler<WFRoleGroupMember>, IComplexMemberHandler,IMemberHandler
    {
        /// <summary>
        /// 角色组选择界面标识
        /// </summary>
        internal const string WFRoleGroupFormId = "WF_WFRoleGroup";

        /// <summary>
        /// 角色组批量设置页面标识
        /// </summary>
        internal const string WFRoleGroupMembersFormId = "WF_D_WFRoleGroupMembers";

        /// <summary>
        /// Entry key returned by EntityKey; GetReceivers reads its rows from the view's bill
        /// business info.
        /// </summary>
        internal const string ENTITYKEY = "FWFRoleGroups";

        /// <summary>
        /// Lookup filter that keeps only records whose forbid status is A.
        /// </summary>
        internal const string FILTERSTRING = "FFORBIDSTATUS = 'A'";
        /// <summary>
        /// 组织架构开发没有这个属性
        /// </summary>
        public override bool SimpleMember
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 批量设置窗体标识
        /// </summary>
        public override string BatchSettingFormId
        {
            get { return WFRoleGroupMembersFormId; }
        }

        /// <summary>
        /// 组合角色窗体标识
        /// </summary>
        public override string CombinationFormId
        {
            get { return "WF_D_CombinationWFRoleGroup"; }
        }

        public override string FormId
        {
            get { return WFRoleGroupFormId; }
        }

        public override string EntityKey
        {
            get { return WFRoleGroupHandler.ENTITYKEY; }
        }

        public override string FieldKey
        {
            get { return MemberDefine.FWFRoleGroup; }
        }

        public override string Filter
        {
            get { return WFRoleGroupHandler.FILTERSTRING; }
        }

        #region 成员属性设置

        protected override void GetReceiverProperty(WFRoleGroupMember member, DynamicObject activeRow)
        {
            base.GetReceiverProperty(member, activeRow);
            // Each value falls back to an empty string when the row cell is null or not a string,
            // so these four member fields are never left null by this method.
            member.DepartmentKey = activeRow[MemberDefine.FDepartmentKey] as string ?? string.Empty;
            member.DepartmentName = activeRow[MemberDefine.FDepartmentName] as string ?? string.Empty;
            member.OrgKey = activeRow[MemberDefine.FOrgKey] as string ?? string.Empty;
            member.OrgName = activeRow[MemberDefine.FOrgName] as string ?? string.Empty;
        }

        protected override void SetReceiverProperty(IDynamicFormView view, WFRoleGroupMember member, int rowIndex)
        {
            base.SetReceiverProperty(view, member, rowIndex);
            // Mirror of GetReceiverProperty: the base values are written first, then the four
            // context fields into the same row index.
            view.Model.SetValue(MemberDefine.FDepartmentKey, member.DepartmentKey, rowIndex);
            view.Model.SetValue(MemberDefine.FDepartmentName, member.DepartmentName, rowIndex);
            view.Model.SetValue(MemberDefine.FOrgKey, member.OrgKey, rowIndex);
            view.Model.SetValue(MemberDefine.FOrgName, member.OrgName, rowIndex);
        }
        #endregion

        #region 设计上下文
        private FlowDesignContextData _flowDesignContextData;

        public FlowDesignContextData FlowDesignContextData
        {
            get { return _flowDesignContextData; }
            set { _flowDesignContextData = value; }
        }

        public string GetContextDataString()
        {
            if (_flowDesignContextData == null)
            {
                // Throws a localized WorkflowException when the context was never assigned,
                // instead of serializing nulls.
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.BOS));
            }
            // The anonymous object yields JSON with DepartmentContextData taken from the
            // organization array and UserContextData taken from the department array.
            return JsonConvert.SerializeObject(new { DepartmentContextData = _flowDesignContextData.DesignContextDataForOrganization, UserContextData = _flowDesignContextData.DesignContextDataForDepartment });
        }
        #endregion

        public string NameFieldKey
        {
            get { return MemberDefine.FDepartmentName; }
        }

        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            // data is expected to be a CombinationMemberRow; only its Member and Remark are copied
            // onto memberRow.
            var combinationMemberRow = data as CombinationMemberRow;
            memberRow.Member = combinationMemberRow.Member;
            memberRow.Remark = combinationMemberRow.Remark;
        }

        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            HashSet<long> ids = new HashSet<long>();
            List<IMember> roles = new List<IMember>();
            // 引擎运行时，没有 view ，可能会报错 
            if (view == null)
            {
                // Without a view, the members already held in _members are returned as a new list.
                roles.AddRange(_members);
                return roles;
            }
            //从视图里取成员
            var entity = view.Model.BillBusinessInfo.GetEntity(EntityKey);
            // Rows come from the entity named by EntityKey, and each row's field value is then
            // read by index from the same model.
            var entityList = view.Model.GetEntityDataObject(entity);
            int rows = entityList.Count;
            // The field's name property supplies the display name passed to CreateMember.
            var baseDataField = view.BusinessInfo.GetField(FieldKey) as BaseDataField;
            for (int i = 0; i < rows; i++)
            {
                var baseDataModel = view.Model.GetValue(FieldKey, i) as DynamicObject;
                if (baseDataModel != null)
                {
                    var id = Convert.ToInt64(baseDataModel["Id"]);
                    var baseData = Convert.ToString(baseDataModel[baseDataField.NameProperty.PropertyName]);
                    // Rows with an empty field or an id of zero or less are skipped; for example,
                    // three rows where the second is blank give two members in row order.
                    if (id > 0)
                    {
                        ids.Add(id);
                        var member = CreateMember(id, baseData);
                        GetReceiverProperty(member, entityList[i]);
                        roles.Add(member);
                    }
                }
            }
            return roles;
        }
    }
}
