/*
 * A node that names a custom service by ActionId, holds that service's parameter string and keeps
 * a list of receiver members. ResetValue copies all three after the shared node fields, but only
 * when the source is also a handler node.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Element
{
    [Serializable]
    [DataEntityType]
    public class HandlerNodeElement : NodeElement
    {
        /// <summary>
        /// 自定义服务ID
        /// </summary>
        [SimpleProperty]
        public string ActionId
        {
            get; set;
        }

       /// <summary>
        /// 自定义服务参数设置
       /// </summary>
        [SimpleProperty]
        public string ActionConfig
        {
            get; set;
        }

        [CollectionProperty]
        public List<IMember> Receivers
        {
            get;
            set;
        }

        public override void ResetValue(BaseElement elem)
        {
            base.ResetValue(elem);
            HandlerNodeElement v = elem as HandlerNodeElement;
            if (v == null)
            {
                return;
            }
            this.ActionId = v.ActionId;
            this.ActionConfig = v.ActionConfig;
            // The receiver list is assigned, not cloned, so both nodes share one list afterwards.
            this.Receivers = v.Receivers;
        }
    }
}
