using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Workflow.Models;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 典型参与者成员类型异常
    /// </summary>
    public interface IMemberHandler
    {
        /// <summary>
        /// 此参与者无特定功能
        /// </summary>
        bool SimpleMember { get; }
        /// <summary>
        /// 设置此参与者成员的页面标识（此页面返回的参与者成员类型应为此参与者类型）
        /// </summary>
        [Obsolete("已废弃，请使用CombinationFormId替代")]
        string FormId { get; }
        /// <summary>
        /// 设置此参与者成员的组合选择页面标识（此页面返回成员类型应该为MultiMembers/IMultiMembers）
        /// </summary>
        string CombinationFormId { get; }
        /// <summary>
        /// 批量修改的表单标识
        /// </summary>
        string BatchSettingFormId { get; }
        /// <summary>
        /// 批量修改的页面标识
        /// </summary>
        string BatchSettingPageId { get; set; }
        /// <summary>
        /// 参与者成员所在表名
        /// </summary>
        string EntityKey { get; }
        /// <summary>
        /// 参与者成员所在字段名
        /// </summary>
        string FieldKey { get; }
        /// <summary>
        /// 参与者成员过滤条件
        /// </summary>
        string Filter { get; }
        /// <summary>
        /// 此参与者成员的对象类型
        /// </summary>
        Type MemberType { get; }

        /// <summary>
        /// 获取选择页面（打开页面并设置Filter）
        /// </summary>
        /// <param name="parentView"></param>
        /// <returns></returns>
        IDynamicFormView GetMembersEditView(IDynamicFormView parentView);
        /// <summary>
        /// 获取参与者成员
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        List<IMember> GetReceivers(IDynamicFormView view);
        /// <summary>
        /// 获取成员行数
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        int GetEntityRowCount(IDynamicFormView view);
        /// <summary>
        /// 设置参与者成员
        /// </summary>
        /// <param name="view"></param>
        /// <param name="imembers"></param>
        void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers);
        /// <summary>
        /// 设置自动解析的参与者成员
        /// </summary>
        /// <param name="view"></param>
        void SetReceivers(IDynamicFormView view);

        /// <summary>
        /// 返回后处理参与者成员所在行，用于处理受限成员
        /// </summary>
        /// <param name="memberRow"></param>
        /// <param name="f8ReturnData"></param>
        void SetMemberRowValue(CombinationMemberRow memberRow, object f8ReturnData);

        /// <summary>
        /// 检查参与者成员是否存在,true：参与者成员处理成功，false：未对参与者成员进行处理
        /// </summary>
        bool CheckParticipant(IDynamicFormView view);
    }

    /// <summary>
    /// 典型参与者成员类型异常
    /// </summary>
    internal interface IComplexMemberHandler : IMemberHandler
    {
        /// <summary>
        /// 参与者成员名称，需要传递转化后的名字时有用
        /// </summary>
        string NameFieldKey { get; }
        /// <summary>
        /// 流程设计上下文
        /// </summary>
        PlugInHelper.FlowDesignContextData FlowDesignContextData { set; get; }
        /// <summary>
        /// 参与者成员上下文（如：部门ID，岗位及制单人IDlists等）
        /// </summary>
        /// <returns></returns>
        string GetContextDataString();
    }
}
