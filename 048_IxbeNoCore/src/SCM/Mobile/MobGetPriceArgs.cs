/*
 * Carries the inputs for a mobile price lookup: the session context, an optional form view or
 * sales mobile context as the source of order data, and the entry rows to price.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 移动端获取价格的参数
    /// </summary>
    [Serializable]
    public class MobGetPriceArgs
    {
        public Context Ctx;
        /// <summary>
        /// 多适用于订单场景需要获取价格、组织、客户等信息
        /// </summary>
        public IDynamicFormView SrcView { get; set; }
        /// <summary>
        /// 多适用于列表、菜单播报
        /// </summary>
        public SalMobContext SalContext { get; set; }
        public List<DynamicObject> EntryList { get; set; }
    }
}
