/*
 * Models the candidate handlers for upcoming activities during approval assignment.
 * NextPersonModel describes one activity: its id and name, its participant schemes resolved into
 * ActualParticipants entries, and its lists of selected users, approvers and handlers.
 * NextPersonModelList bundles several models into one object. The constructors create their lists
 * up front, so a freshly built instance has no null collection, and RejectActModel records an
 * activity a rejection can return to.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.ApprovalAssignment
{
    [Serializable]
    [DataEntityType]
    public class NextPersonModel
    {
        /// <summary>
        /// Called only from the constructor. It gives each list property a new empty List and sets
        /// the default reject policy, so callers can add to the lists without null checks.
        /// </summary>
        private void Init()
        {
            ActualParticipantsList = new List<ActualParticipants>();

            //选择人
            this.SelectUserList = new List<UserMember>();
            //选择人审批人
            this.UserList = new List<UserMember>();

            //选择执行人
            this.ActHandlerList = new List<UserMember>();

            //提交时选择执行人
            SelectActHandlerList = new List<UserMember>();

            //驳回策略
            RejectPolicy = RejectPolicy.Participant;
        }

        /// <summary>
        /// 节点ID
        /// </summary>
        [SimpleProperty(true)]
        public Int32 ActivityId { get; set; }

        /// <summary>
        /// 节点实例Id之前一个，方便驳回时查询该节点的用户
        /// </summary>
        [SimpleProperty]
        public String ActivityInst { get; set; }

        /// <summary>
        /// 选择人（相对审批人） 离线的时候用
        /// </summary>
        [CollectionProperty]
        public List<UserMember> ActHandlerList { get; set; }

        /// <summary>
        /// 选择人（相对审批人） 离线批量删除的时候用
        /// </summary>
        [CollectionProperty]
        public List<UserMember> SelectActHandlerList { get; set; }

        /// <summary>
        /// 驳回策略
        /// </summary>
        [SimpleProperty]
        public RejectPolicy RejectPolicy { get; set; }

        /// <summary>
        /// 节点名称
        /// </summary>
        [SimpleProperty]
        public LocaleValue ActivityName { get; set; }

        /// <summary>
        /// 参与者方案
        /// </summary>
        [CollectionProperty]
        public IList<ActualParticipants> ActualParticipantsList { get; set; }

        /// <summary>
        /// 选择人
        /// </summary>
        [CollectionProperty]
        public List<UserMember> SelectUserList { get; set; }

        /// <summary>
        /// 审批人
        /// </summary>
        [CollectionProperty]
        public List<UserMember> UserList { get; set; }

        /// <summary>
        /// 参与者方案类别
        /// </summary>
        [SimpleProperty]
        public ParticipantSchemeType ApprovalParticipantSchemeType { get; set; }

        /// <summary>
        /// Runs Init, so every collection exists and RejectPolicy starts as
        /// RejectPolicy.Participant.
        /// </summary>
        public NextPersonModel()
        {
            Init();
        }
    }

    /// <summary>
    /// Wraps the list in a DataEntityType object, so a whole set of NextPersonModel entries can be
    /// handled as one value.
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class NextPersonModelList
    {
        /// <summary>
        /// 完整数据
        /// </summary>
        [CollectionProperty]
        public List<NextPersonModel> ModelList { get; set; }

        /// <summary>
        /// Starts with an empty ModelList, so models can be appended right away.
        /// </summary>
        public NextPersonModelList()
        {
            ModelList = new List<NextPersonModel>();
        }
    }

    /// <summary>
    /// Pairs a participant definition with the users it resolved to, tagged with the id and name of
    /// the scheme it came from.
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ActualParticipants
    {
        /// <summary>
        /// 参与者
        /// </summary>
        [ComplexProperty]
        public IMember ParticipantsDefinition { get; set; }

        /// <summary>
        /// 实际对应的人
        /// </summary>
        [CollectionProperty]
        public List<UserMember> ActualUserMember { get; set; }


        /// <summary>
        /// 参与者方案Id
        /// </summary>
        [SimpleProperty]
        public String SchemeId { get; set; }

        /// <summary>
        /// 参与者方案名称
        /// </summary>
        [SimpleProperty]
        public String SchemeName { get; set; }

        /// <summary>
        /// Starts ActualUserMember empty; ParticipantsDefinition, SchemeId and SchemeName stay null
        /// until assigned.
        /// </summary>
        public ActualParticipants()
        {
            ActualUserMember = new List<UserMember>();
        }
    }

    /// <summary>
    /// 记录驳回锚点的实体
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class RejectActModel
    {
        /// <summary>
        /// 节点ID
        /// </summary>
        public int ActivityId { get; set; }
        /// <summary>
        /// 节点实例Id之前一个，方便驳回时查询该节点的用户
        /// </summary>
        public String ActInstId { get; set; }
        /// <summary>
        /// 节点的定义实体
        /// </summary>
        public Elements.Activity ActivityDefine { get; set; }
        /// <summary>
        /// 人员列表
        /// </summary>
        public List<UserMember> UserList { get; set; }
    }
}
