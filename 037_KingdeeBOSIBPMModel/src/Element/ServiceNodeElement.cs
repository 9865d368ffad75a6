/*
 * A node bound to a business service through ActionId, with a parameter string. ResetValue copies
 * both after the shared node fields.
 */
using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Element
{
    [Serializable]
    [DataEntityType]
    public class ServiceNodeElement : NodeElement
    {
        /// <summary>
        /// 业务服务唯一标识,FK
        /// </summary>
        [SimpleProperty]
        public string ActionId
        {
            get;set;
        }

        /// <summary>
        /// 人工事件参数设置
        /// </summary>
        [SimpleProperty]
        public string ActionConfig 
        {
            get;set;
        }

        public override void ResetValue(BaseElement elem)
        {
            base.ResetValue(elem);
            // A source of any other node type leaves these two fields unchanged.
            ServiceNodeElement v = elem as ServiceNodeElement;
            if (v == null)
            {
                return;
            }

            this.ActionId = v.ActionId;
            this.ActionConfig = v.ActionConfig;
        }
    }
}
