using System.ComponentModel;

namespace IxbeNo.Core.FIN.Mobile
{
    /// <summary>
    /// 财务移动审批常量
    /// </summary>
    public static class FinMoblieEnums
    {
        /// <summary>
        /// The values are stored or sent as integers. Renumbering a member changes what stored data
        /// means, so add new members with new numbers.
        /// </summary>
        public enum OpenBillStatus
        {
            /// <summary>
            /// 新增
            /// </summary>
            [Description("新增单据")]
            Add = 0,
            /// <summary>
            /// 编辑
            /// </summary>
            [Description("编辑单据")]
            Edit = 1,
            /// <summary>
            /// 复制
            /// </summary>
            [Description("复制单据")]
            Copy = 2,
        }

        /// <summary>
        /// OrderList is the only member so far. Any new filter list needs its own value, starting
        /// from 1.
        /// </summary>
        public enum FilterKey
        {
            /// <summary>
            /// 订单列表
            /// </summary>
            [Description("订单列表")]
            OrderList = 0,
        }

        /// <summary>
        /// Each member's Description attribute holds the text shown in the filter panel, so
        /// changing that text changes what users see.
        /// </summary>
        public enum FilterItem
        {
            /// <summary>
            /// 时间范围
            /// </summary>
            [Description("时间范围")]
            Cycle = 0,
            /// <summary>
            /// 订单状态
            /// </summary>
            [Description("订单状态")]
            OrderStatus = 1,
            /// <summary>
            /// 订单类型
            /// </summary>
            [Description("订单类型")]
            OrderType = 2,
        }

        /// <summary>
        /// The values run 0 to 8 for fixed periods. CustomDate is 9 and has no preset range, so
        /// whoever uses it has to supply the start and end dates.
        /// </summary>
        public enum TimeCycle
        {
            /// <summary>
            /// 今天
            /// </summary>
            [Description("今天")]
            ToDay = 0,
            /// <summary>
            /// 昨天
            /// </summary>
            [Description("昨天")]
            YesterDay = 1,
            /// <summary>
            /// 本周
            /// </summary>
            [Description("本周")]
            ThisWeek = 2,
            /// <summary>
            /// 上周
            /// </summary>
            [Description("上周")]
            LastWeek = 3,
            /// <summary>
            /// 本月
            /// </summary>
            [Description("本月")]
            ThisMonth = 4,
            /// <summary>
            /// 上月
            /// </summary>
            [Description("上月")]
            LastMonth = 5,
            /// <summary>
            /// 本季
            /// </summary>
            [Description("本季")]
            ThisQuarter = 6,
            /// <summary>
            /// 上季
            /// </summary>
            [Description("上季")]
            LastQuarter = 7,
            /// <summary>
            /// 本年
            /// </summary>
            [Description("本年")]
            ThisYear = 8,
            /// <summary>
            /// 日期范围
            /// </summary>
            [Description("自定义")]
            CustomDate = 9,
        }

        /// <summary>
        /// The letters A, B, C, D and Z are used as the member names, and each one's numeric value
        /// is set by hand. The order is 1 to 5, not the alphabet, so Z is 5.
        /// </summary>
        public enum OrderStatus
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All = 0,
            /// <summary>
            /// 创建
            /// </summary>
            [Description("创建")]
            A = 1,
            /// <summary>
            /// 审核中
            /// </summary>
            [Description("审核中")]
            B = 2,
            /// <summary>
            /// 已审核
            /// </summary>
            [Description("已审核")]
            C = 3,
            /// <summary>
            /// 重新审核
            /// </summary>
            [Description("重新审核")]
            D = 4,
            /// <summary>
            /// 暂存
            /// </summary>
            [Description("暂存")]
            Z = 5
        }

        /// <summary>
        /// All is 0 here, as it is in OrderStatus, SettleStatus and ReceiveStatus, so the default
        /// value of each of these enums means no filtering.
        /// </summary>
        public enum OrderType
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All = 0,
            /// <summary>
            /// 个人
            /// </summary>
            [Description("个人")]
            My = 1,
        }

        /// <summary>
        /// The numbers here do not line up with FilterItem. Cycle is 0 in FilterItem but 1 here, so
        /// never convert one enum to the other by casting the integer.
        /// </summary>
        public enum FilterType
        {
            /// <summary>
            /// 搜索
            /// </summary>
            Search = 0,
            /// <summary>
            /// 周期
            /// </summary>
            Cycle = 1,
            /// <summary>
            /// 订单状态
            /// </summary>
            OrderStatus = 2,
            /// <summary>
            /// 订单类型
            /// </summary>
            OrderType = 3,
        }

        /// <summary>
        /// 结算状态
        /// </summary>
        public enum SettleStatus
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All = 0,
            /// <summary>
            /// 已结算
            /// </summary>
            [Description("已结算")]
            Settled = 1,
            /// <summary>
            /// 未结算
            /// </summary>
            [Description("待结算")]
            UnSettled = 2,
        }

        /// <summary>
        /// 收款状态
        /// </summary>
        public enum ReceiveStatus
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All = 0,
            /// <summary>
            /// 已收款
            /// </summary>
            [Description("已收款")]
            Received = 1,
            /// <summary>
            /// 待收款
            /// </summary>
            [Description("待收款")]
            UnReceive = 2
        }

        /// <summary>
        /// 账龄周期
        /// </summary>
        public enum ARTimeCycle
        {
            /// <summary>
            /// 按天
            /// </summary>
            [Description("按天")]
            Day = 0,
            /// <summary>
            /// 按月
            /// </summary>
            [Description("按月")]
            Month = 1,
        }
    }
}
