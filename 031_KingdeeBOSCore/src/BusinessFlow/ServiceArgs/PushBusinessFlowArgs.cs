using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 对上层业务对象暴露的下推参数
    /// </summary>
    [Serializable]
    public class PushBusinessFlowArgs
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="formId">源订单标识</param>
        /// <param name="ids">下推单据Id数组</param>
        public PushBusinessFlowArgs(String formId, object[] ids)
        {
            // Only Ids is set here, so DataEntities stays null; each constructor fills exactly one
            // of the two sources.
            this.FormId = formId;
            this.Ids = ids;
        }


        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="formId">源订单标识</param>
        /// <param name="dataEntities">数据包对象</param>
        public PushBusinessFlowArgs(String formId, DynamicObject[] dataEntities)
        {
            this.FormId = formId;
            // Only DataEntities is set here, so Ids stays null; callers should check which of the
            // two is filled.
            this.DataEntities = dataEntities;
        }

        /// <summary>
        /// 订单标识
        /// </summary>
        public String FormId { get; set; }

        /// <summary>
        /// 下推单据Id数组
        /// </summary>
        public object[] Ids { get; set; }

        /// <summary>
        /// 数据包对象
        /// </summary>
        public DynamicObject[] DataEntities { get; set; }

    }
}
