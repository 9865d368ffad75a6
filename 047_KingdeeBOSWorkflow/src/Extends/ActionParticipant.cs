/*
 * Holds one participant scheme of a workflow action: a generated id, a localized name, a rule that
 * decides when the scheme applies, and the members who receive the work. Every part is marked so
 * the data-entity layer can persist it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Extends.Elements
{
    /// <summary>
    /// 动作参与人方案：方案名、适用条件和该条件下的接收人
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ActionParticipant
    {
        public ActionParticipant()
        {
            // Each new scheme gets a fresh GUID string as its id. The name and receiver list start
            // non-null but empty, and Condition starts null.
            Id = Guid.NewGuid().ToString();
            Name = new LocaleValue();
            Receivers = new List<IMember>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the id and receiver list are still
        /// created before the name is replaced.
        /// </summary>
        public ActionParticipant(LocaleValue name) : this()
        {
            Name = name;
        }

        [SimpleProperty(true)]
        public string Id { get; set; }

        /// <summary>方案名称</summary>
        [SimpleProperty]
        public LocaleValue Name { get; set; }

        /// <summary>方案适用条件</summary>
        [ComplexProperty]
        public RuleExpression Condition { get; set; }

        /// <summary>简单方案 / 组合方案</summary>
        [SimpleProperty]
        public ParticipantSchemeType SchemeType { get; set; }

        /// <summary>接收人</summary>
        [CollectionProperty]
        public List<IMember> Receivers { get; set; }
    }
}
