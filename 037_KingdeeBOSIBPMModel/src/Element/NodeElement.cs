/*
 * Base of every flow node, holding the NodeId that lines refer to, a display name, a description
 * and node variables. FlowElement.Validate reads NodeId 1 as the start node, 2 as the end node and
 * 0 as no node. Subclasses call this ResetValue first and then copy their own fields, and they may
 * override the empty Validate.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Element
{
    [Serializable]
    [DataEntityType]
    public class NodeElement : BaseElement
    {
        /// <summary>
        /// 节点ID，FormId本单据内唯一
        /// </summary>
        [SimpleProperty(true)]
        public int NodeId
        {
            get;set;
        }

        /// <summary>
        /// 节点名称,本单据内唯一
        /// </summary>
        [SimpleProperty]
        public LocaleValue DisplayName
        {
            get;set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description
        {
            get;set;
        }

        /// <summary>
        /// 节点上的自定义流程变量
        /// </summary>
        [CollectionProperty]
        public List<Variable> Variables { get; set; }

        public override void ResetValue(BaseElement elem)
        {
            base.ResetValue(elem);
            NodeElement v = elem as NodeElement;
            if (v == null)
            {
                return;
            }
            // NodeId is copied together with the names, so a reset node takes on the source's
            // identity in line references.
            this.NodeId = v.NodeId;
            this.DisplayName = v.DisplayName;
            this.Description = v.Description;
        }


        /// <summary>
        /// Empty by default, so a plain node adds no errors.
        /// </summary>
        public virtual void Validate(ValidationResult res)
        {
        }
    }
}
