/*
 * Carries filter settings for mobile finance queries: an optional time range and the order status
 * and type to match.
 */
using System;
using Kingdee.BOS;

namespace IxbeNo.Core.FIN.Mobile
{
    public class BaseFilterPara
    {
        /// <summary>
        /// 默认构造函数，初始化起始时间为空
        /// </summary>
        public BaseFilterPara()
        {
            StartTime = null;
            EndTime = null;
            // Status starts as All. OrderType is not set here, so it keeps its enum's default
            // (zero) value, and both times stay null until a caller assigns them.
            OrderSatus = FinMoblieEnums.OrderStatus.All;
        }

        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime? StartTime
        {
            get;
            set;
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime
        {
            get;
            set;
        }

        /// <summary>
        /// 指定要过滤的订单状态
        /// </summary>
        public FinMoblieEnums.OrderStatus OrderSatus
        {
            get;
            set;
        }

        /// <summary>
        /// 指定要过滤的订单类型
        /// </summary>
        public FinMoblieEnums.OrderType OrderType
        {
            get;
            set;
        }
    }
}
