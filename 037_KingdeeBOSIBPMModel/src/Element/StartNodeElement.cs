/*
 * The entry node, of which FlowElement.Validate requires exactly one, carrying an action id and
 * its configuration string.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Element
{
    [Serializable]
    [DataEntityType]
    public class StartNodeElement : NodeElement
    {
        [SimpleProperty]
        public string ActionId
        {
            get; set;
        }

        [SimpleProperty]
        public string ActionConfig
        {
            get;set;
        }

        public override void ResetValue(BaseElement elem)
        {
            base.ResetValue(elem);
            // The action fields are copied only from another start node; a different node type
            // leaves them as they are.
            StartNodeElement v = elem as StartNodeElement;
            if (v == null)
            {
                return;
            }

            this.ActionId = v.ActionId;
            this.ActionConfig = v.ActionConfig;
        }
    }
}
