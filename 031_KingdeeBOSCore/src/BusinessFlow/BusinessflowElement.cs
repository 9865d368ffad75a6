/*
 * Defines the pieces of a business-flow chart. Lines link a source node to a target node and carry
 * a convert rule id and write-back rule ids. Nodes stand for either a bill, identified by a form
 * id, or a nested flow, identified by a flow id. Each piece checks itself in Validate, which adds
 * a ValidationError keyed by the piece's own id to a shared ValidationResult instead of throwing.
 * One pass over all lines and nodes can therefore collect every problem before anyone reads
 * IsValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// Abstract base with only a protected empty constructor; none of the line or node classes in
    /// this file derive from it.
    /// </summary>
    public abstract class BusinessflowElement
    {
        protected BusinessflowElement()
        {

        }
    }

    /// <summary>
    /// One edge of the flow. The persisted fields carry ORM attributes, while WriteBackRuleIds and
    /// WriteBackRules carry none.
    /// </summary>
    [Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute]
    [Serializable]
    public class LineElement
    {
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true)]
        public int LineId
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public LocaleValue DisplayName
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public int SourceNodeId
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public int TargetNodeId
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public bool IsJumpLine
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string ConvertRuleId
        {
            get;
            set;
        }
        /// <summary>
        /// Comma-separated form of WriteBackRuleIds. This string is the only store, so writing
        /// either property changes what both return.
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string WriteBackRuleIdString
        {
            get
            {
                return _writeBackRuleIdString;
            }
            set
            {
                _writeBackRuleIdString = value;
            }
        }
        
        /// <summary>
        /// Rebuilt on every get by splitting the string, so adding to the returned list stores
        /// nothing; assign a whole list instead. A null, empty or blank string gives an empty list,
        /// and "r1,r2" gives ["r1","r2"]. Entries are not trimmed, so "r1, r2" yields " r2" with
        /// its leading space.
        /// </summary>
        public List<string> WriteBackRuleIds
        {
            get
            {
                if ( string.IsNullOrWhiteSpace(_writeBackRuleIdString))
                {
                    return new List<string>();
                }
                return _writeBackRuleIdString.Split(new char[] { ',' }).ToList<string>();
            }
            set
            {
                // Joins in list order, so an empty list stores an empty string. A null list makes
                // string.Join throw ArgumentNullException.
                _writeBackRuleIdString = string.Join(",", value);
            }
        }
        
        /// <summary>
        /// Not derived from WriteBackRuleIds; the id string and this collection are set
        /// independently.
        /// </summary>
        public System.Collections.ObjectModel.Collection<WriteBackRuleElement> WriteBackRules
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.ComplexPropertyAttribute]
        public MessageElement Message
        {
            get
            {
                return  _message;
            }
            set
            {
                _message = value;
            }
        }

        /// <summary>
        /// Starts as an empty MessageElement, so Message is non-null unless a caller assigns null.
        /// </summary>
        private MessageElement _message = new MessageElement();

        private string _writeBackRuleIdString;

        /// <summary>
        /// A zero at either end counts as an unconnected end and adds one error keyed by LineId.
        /// The check does not look at whether the ids match existing nodes.
        /// </summary>
        public void Validate(ValidationResult res)
        {
            if (this.SourceNodeId == 0 || this.TargetNodeId == 0)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = this.LineId.ToString(),
                    ErrorMessage = ResManager.LoadKDString("连线两端不能没有单据或者子流程;", "014010000001818", SubSystemType.BASE)
                });
            }
        }
    }

    [Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute]
    [Serializable]
    public class NodeElement
    {
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true)]
        public int NodeId
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public LocaleValue DisplayName
        {
            get;
            set;
        }
        /// <summary>
        /// A plain node has no key and returns an empty string; the subclasses return the id of the
        /// form or flow they refer to.
        /// </summary>
        public virtual string GetKey()
        {
            return string.Empty;
        }
        /// <summary>
        /// A plain node has nothing to check, so it never adds an error.
        /// </summary>
        public virtual void Validate(ValidationResult res)
        {
        }
    }
    [Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute]
    [Serializable]
    public class BillNodeElement : NodeElement
    {
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string FormId
        {
            get;
            set;
        }
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public bool IsTerminateBusiness
        {
            get;
            set;
        }
        /// <summary>
        /// The form id is the key, so two bill nodes for the same form share a key.
        /// </summary>
        public override string GetKey()
        {
            return FormId;
        }
        /// <summary>
        /// A null, empty or whitespace FormId adds one error keyed by NodeId. Its message is
        /// prefixed with the node's display name in brackets.
        /// </summary>
        public override void Validate(ValidationResult res)
        {
            if (string.IsNullOrWhiteSpace(this.FormId))
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = this.NodeId.ToString(),
                    ErrorMessage = "[" + (string)DisplayName + "]" + ResManager.LoadKDString("没有指定单据;", "014010000001819", SubSystemType.BASE)
                });
            }
        }
    }
    [Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute]
    [Serializable]
    public class PartnerFlowNodeElement : NodeElement
    {
        [Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute]
        public string BusinessFlowId
        {
            get;
            set;
        }
        /// <summary>
        /// A nested-flow node is keyed by the id of the flow it embeds.
        /// </summary>
        public override string GetKey()
        {
            return BusinessFlowId;
        }
        public override void Validate(ValidationResult res)
        {
            // Same check and message layout as a bill node, applied to BusinessFlowId.
            if (string.IsNullOrWhiteSpace(this.BusinessFlowId))
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = this.NodeId.ToString(),
                    ErrorMessage = "[" + (string)DisplayName + "]" + ResManager.LoadKDString("没有指定的子流程;", "014010000001820", SubSystemType.BASE)
                });
            }
        }
    }
}
