/*
 * Holds two static helpers over the workflow member types that can receive messages. GetTypeName
 * maps a member type to a localized display name through TypeNameDic and falls back to an "other"
 * label. GetDataEntityTypeList returns the ORM entity types for the member classes. Every type
 * that has a display name is also in the entity list, which adds WorkflowMember.BaseMember and
 * WarnMessageMembers; those two therefore show under the fallback label.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns.MessageSet
{
    public class MsgReceiverPlugInUtils
    {
        /// <summary>
        /// Seventeen entries, one label per member type. The labels are loaded through ResManager
        /// once, when the static field is initialized. The field is public and its dictionary can
        /// be changed, so entries added elsewhere affect every later lookup.
        /// </summary>
        public static Dictionary<Type, String> TypeNameDic = new Dictionary<Type, string>()
            {
                {typeof(WorkflowMember.UserMember),ResManager.LoadKDString("用户","002406030017329", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.RoleMember),ResManager.LoadKDString("角色","002406030017338", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.StaffMember),ResManager.LoadKDString("员工","002406030017968", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.PostMemeber),ResManager.LoadKDString("岗位","002406030017335", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.DepartmentMemeber),ResManager.LoadKDString("部门","002406030017332", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.ReportLineMemeber),ResManager.LoadKDString("汇报关系","002406030017344", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.VariableMember),ResManager.LoadKDString("变量用户","00215573030037171", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.VariableMemberForPhoneMSG),ResManager.LoadKDString("手机号变量","00215573030041070", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.VariableMemberForPhoneConst),ResManager.LoadKDString("手机号常量","00215572030042166", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.VariableMemberForMailMSG),ResManager.LoadKDString("邮箱变量","00215573030041109", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.VariableMemberForEmailConst),ResManager.LoadKDString("邮箱常量","00215572030042176", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.SalesPersonMember),ResManager.LoadKDString("销售员","00215572030042235", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.PurchaserMember),ResManager.LoadKDString("采购员","00215572030042250", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.StorekeeperMember),ResManager.LoadKDString("仓管员","00215572030042272", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.SchedulerMember),ResManager.LoadKDString("计划员","00215572030042358", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.FinanceMember),ResManager.LoadKDString("财务人员","00215572030042360", SubSystemType.BOS)},
                {typeof(Workflow.Models.Members.InspectorMember),ResManager.LoadKDString("质检员","00215572030042371", SubSystemType.BOS)},
            };

        public static string GetTypeName(Type type)
        {
            string value = string.Empty;
            // The lookup matches the exact Type, so a subclass of a listed member type gets the
            // fallback, not its parent's label; a null type makes Dictionary.TryGetValue throw
            // ArgumentNullException.
            if (!TypeNameDic.TryGetValue(type, out value))
            {
                // Used for any type missing from the dictionary, for example WarnMessageMembers or
                // BaseMember.
                return ResManager.LoadKDString("其他", "002406030017974", SubSystemType.BOS);
            }
            return value;
        }

        /// <summary>
        /// 获取系统可用字段类型集合
        /// </summary>
        /// <returns></returns>
        public static List<IDataEntityType> GetDataEntityTypeList()
        {
            // Builds a new list of nineteen entity types on each call, one
            // OrmUtils.GetDataEntityType result per member class, so a caller may change its copy
            // without affecting others. The order follows the source, starting with BaseMember.
            return new List<IDataEntityType>
            {
                // 用户实体
                OrmUtils.GetDataEntityType(typeof(WorkflowMember.BaseMember)),
                // 部门实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.DepartmentMemeber)),
                // 岗位实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.PostMemeber)),
                // 汇报关系实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.ReportLineMemeber)),
                // 角色实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.RoleMember)),
                // 员工实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.StaffMember)),
                //用户实体
                OrmUtils.GetDataEntityType(typeof(WorkflowMember.UserMember)),
                //变量用户
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.VariableMember)),
                // 消息系统服务相关
                OrmUtils.GetDataEntityType(typeof(WarnMessageMembers)),
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.VariableMemberForPhoneMSG)),
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.VariableMemberForPhoneConst)),
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.VariableMemberForMailMSG)),
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.VariableMemberForEmailConst)),
                //销售员实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.SalesPersonMember)),
                //采购员实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.PurchaserMember)),
                //仓管员实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.StorekeeperMember)),
                //计划员实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.SchedulerMember)),
                //财务人员实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.FinanceMember)),
                //质检员实体
                OrmUtils.GetDataEntityType(typeof(Workflow.Models.Members.InspectorMember)),
            };
        }
    }
}
