using System.ComponentModel;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 供应链枚举
    /// </summary>
    public static class SCMMobEnums
    {
        #region 筛选条件枚举
        /// <summary>
        /// 购物车菜单选项-移动（新版ERP移动版是直接答应的code）
        /// </summary>
        public enum CartMenuEnum
        {
            #region 描述
            /// <summary>
            /// 挂单
            /// </summary>
            [Description("挂单")]
            Pending,

            /// <summary>
            /// 挂单列表
            /// </summary>
            [Description("挂单列表")]
            PendingList,
            /// <summary>
            /// 清空购物车
            /// </summary>
            [Description("清空购物车")]
            Clear,

            /// <summary>
            /// 取消
            /// </summary>
            [Description("取消")]
            Cancel,
            #endregion
        }
        #endregion





        #region 公告栏枚举
        /// <summary>
        /// 公告栏枚举
        /// </summary>
        public enum BusinessBulletinEnum
        {
            #region 描述
            /// <summary>
            /// 无颜色
            /// </summary>
            None,
            /// <summary>
            /// 高
            /// </summary>
            Hight,
            /// <summary>
            /// 中
            /// </summary>
            Mid,
            /// <summary>
            /// 低
            /// </summary>
            Low
            #endregion
        }
        #endregion


        #region 报价单状态枚举
        /// <summary>
        /// 报价单状态枚举
        /// </summary>
        public enum QuoteStateEnum
        {
            /// <summary>
            /// 全部
            /// </summary>
            All = 0,

            /// <summary>
            /// 报价中
            /// </summary>
            Quoting = 1,
            /// <summary>
            /// 已报价
            /// </summary>
            Quoted = 2,
            /// <summary>
            /// 已过期
            /// </summary>
            Expiryed = 3,

        }
        #endregion

        #region 询报价回执枚举
        /// <summary>
        /// 询报价回执枚举
        /// </summary>
        public enum InquiryResultEnum
        {
            #region 描述
            /// <summary>
            /// 未处理
            /// </summary>
            [Description("未处理")]
            UnProcessed = 0,

            /// <summary>
            /// 已确认
            /// </summary>
            [Description("已确认")]
            Confirmed = 1,

            /// <summary>
            /// 不予采纳
            /// </summary>
            [Description("不予采纳")]
            Rejected = 9,
            #endregion
        }
        #endregion


        #region 待办 主控台 各类型及功能配置 移动


        #region 报错信息错误码
        /// <summary>
        /// 报错信息错误码
        /// </summary>
        public enum HttpHandlerFailCode
        {
            /// <summary>
            /// 空的
            /// </summary>
            None = 0,

            /// <summary>
            /// 登陆失败
            /// </summary>
            LoginFail = 101,
            /// <summary>
            /// 获取不到上下文
            /// </summary>
            GetContextFail = 102,

            /// <summary>
            /// 主动抛出异常
            /// </summary>
            Ordinary=103,

            /// <summary>
            /// 校验和判断捕获的异常
            /// </summary>
            ValidationOrExcetion = 104,

            /// <summary>
            /// 未知
            /// </summary>
            UnKnown= 105

           
        }
        #endregion

        #region 主控台功能模块
        /// <summary>
        /// 主控台功能模块菜单或FormId
        /// </summary>
        public enum MOBCONSOLECONFIG
        {
            /// <summary>
            /// 无
            /// </summary>
            None = 0,
            /// <summary>
            /// 订单分析
            /// </summary>
            OrderAnalysis = 1,
            /// <summary>
            /// 客户应收
            /// </summary>
            CustReceable = 2,
            /// <summary>
            /// 销售趋势
            /// </summary>
            Trend = 3,
            /// <summary>
            /// 下单
            /// </summary>
            Order = 4,
            /// <summary>
            /// 查单
            /// </summary>
            OrderQuery = 5,
            /// <summary>
            /// 收款
            /// </summary>
            SalReceAmount = 6,
            /// <summary>
            /// 客户
            /// </summary>
            CustMaint = 7,
            /// <summary>
            /// 库存
            /// </summary>
            StockQuery = 8,
            /// <summary>
            /// 业绩
            /// </summary>
            Achievement = 9,

            /// <summary>
            /// 供需集市
            /// </summary>
            SupplyDemand = 10,

            /// <summary>
            /// 客户价值分析
            /// </summary>
            CustomerManagement = 11,



        }

        /// <summary>
        /// 主控台功能模块菜单或FormId
        /// </summary>
        public enum MainConsoleConfig
        {

            #region 首页基础卡片

            /// <summary>
            /// 首页卡片-商机推荐
            /// </summary>
            [Description("首页卡片-商机推荐")]
            Supply = 0,
            /// <summary>
            /// 首页卡片-订单出库数据
            /// </summary>
            [Description("首页卡片-订单出库数据")]
            OutStockData = 1,

            /// <summary>
            /// 首页卡片-订单状态
            /// </summary>
            [Description("首页卡片-订单状态")]
            OrderStatus = 2,

            /// <summary>
            /// 首页卡片-签收状态
            /// </summary>
            [Description("首页卡片-签收状态")]
            SignatureStatus = 3,

            /// <summary>
            /// 首页卡片-交货及时率
            /// </summary>
            [Description("首页卡片-交货及时率")]
            DeliveryRate = 4,

            /// <summary>
            /// 首页卡片-订单应收
            /// </summary>
            [Description("首页卡片-订单应收")]
            Receivable = 5,

            /// <summary>
            /// 首页卡片-销售趋势(全部)
            /// </summary>
            [Description("首页卡片-销售趋势(全部)")]
            SalesTrendAll = 6,

            /// <summary>
            /// 首页卡片-销售趋势(个人)
            /// </summary>
            [Description("首页卡片-销售趋势(个人)")]
            SalesTrendPerson = 7,
            #endregion

            /// <summary>
            /// 下单
            /// </summary>
            [Description("功能模块-下单")]
            PlaceAnOrder = 8,
            /// <summary>
            /// 查单
            /// </summary>
            [Description("功能模块-查单")]
            Query = 9,
            /// <summary>
            /// 收款
            /// </summary>
            [Description("功能模块-收款")]
            SalreceAmount = 10,
            /// <summary>
            /// 库存
            /// </summary>
            [Description("功能模块-库存")]
            Stock = 11,
            /// <summary>
            /// 客户
            /// </summary>
            [Description("功能模块-客户")]
            Customer = 12,
            /// <summary>
            /// 发货通知
            /// </summary>
            [Description("功能模块-发货通知")]
            DeliveryNotice = 13,
            /// <summary>
            /// 退货
            /// </summary>
            [Description("功能模块-退货")]
            ReturnNotice = 14,
            /// <summary>
            /// 业绩
            /// </summary>
            [Description("功能模块-业绩")]
            Achievement = 15,

            /// <summary>
            /// 客户价值分析
            /// </summary>
            [Description("功能模块-客户价值分析")]
            CustomerManagement = 16,
        }
        #region 采购待办
        /// <summary>
        /// 采购
        /// </summary>
        public enum MobPurMainConsoleConfig
        {
            /// <summary>
            /// 空参数
            /// </summary>
            [Description("空参数")]
            None = 0,

            /// <summary>
            /// 下单
            /// </summary>
            [Description("功能模块-下单")]
            PlaceOrder = 1,
            /// <summary>
            /// 订单列表
            /// </summary>
            [Description("功能模块-订单列表")]
            OrderList = 2,
            /// <summary>
            /// 申请
            /// </summary>
            [Description("功能模块-申请")]
            Req = 3,

            /// <summary>
            /// 申请单列表
            /// </summary>
            [Description("功能模块-申请单列表")]
            ReqOrderList = 4,

            /// <summary>
            /// 收货
            /// </summary>
            [Description("功能模块-收货")]
            Receive = 5,
            /// <summary>
            /// 供应商
            /// </summary>
            [Description("功能模块-供应商")]
            Supplier = 6,

            /// <summary>
            /// 库存
            /// </summary>
            [Description("功能模块-库存")]
            Stock = 7,
            /// <summary>
            /// 供需集市
            /// </summary>
            [Description("功能模块-供需集市")]
            MarketSupply = 8,

            /// <summary>
            /// 待审核申请
            /// </summary>
            [Description("看板-待审核申请")]
            UnAudited = 9,
            /// <summary>
            /// 待处理申请
            /// </summary>
            [Description("看板-待处理申请")]
            Pending = 10,
        }

        /// <summary>
        /// 主控台库存参数-采购提供库存
        /// </summary>
        public enum MobPurStockType
        {
            /// <summary>
            /// 空参数
            /// </summary>
            [Description("空参数")]
            None = 0,
            /// <summary>
            /// 库存数量信息
            /// </summary>
            [Description("库存数量信息")]
            StockQty = 1,

        }
        #endregion


        /// <summary>
        /// 主控台三级页面功能-采购基础资料4种类型可单据类型，采购申请单畅捷通测试不支持属性：单据类型。采购管理助手暂时数据4类
        /// </summary>
        public enum MobPurBillFormId
        {
            /// <summary>
            /// 申请
            /// </summary>
            [Description("采购申请单")]
            PUR_Requisition,
            /// <summary>
            /// 供应商
            /// </summary>
            [Description("供应商")]
            BD_Supplier,
            /// <summary>
            /// 采购订单
            /// </summary>
            [Description("采购订单")]
            PUR_PurchaseOrder,

        }
        #endregion
        #endregion

        #region 筛选条件枚举


        /// <summary>
        /// 用于筛选项修改
        /// </summary>
        public enum FilterKey
        {
            #region 1.0及其确认之前的启用
            /// <summary>
            /// 发货通知单
            /// </summary>
            [Description("发货通知单")]
            DeliveryNotice,

            /// <summary>
            /// 交货及时率
            /// </summary>
            [Description("交货及时率")]
            DeliveryRate,

            /// <summary>
            /// 订单列表
            /// </summary>
            [Description("订单列表")]
            OrderList,

            /// <summary>
            /// 订单状态
            /// </summary>
            [Description("订单状态")]
            OrderStatus,

            /// <summary>
            /// 退货通知单
            /// </summary>
            [Description("退货通知单")]
            ReturnNotice,

            /// <summary>
            /// 签收状态
            /// </summary>
            [Description("签收状态")]
            SignatureStatus,
            #endregion
            /// <summary>
            ///  出库数据
            /// </summary>
            [Description("出库数据")]
            OutStockData,

        }


        /// <summary>
        /// 筛选条件存放方式
        /// </summary>
        public enum FilterType
        {
            /// <summary>
            /// 搜索
            /// </summary>
            Search = 0,

            /// <summary>
            /// 时间范围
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
        /// 筛选选项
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
            /// 流程
            /// </summary>
            [Description("流程")]
            Process = 2,
            /// <summary>
            /// 订单类型
            /// </summary>
            [Description("订单类型")]
            OrderType=3,
        }


        /// <summary>
        /// 时间范围(1.0)
        /// </summary>
        public enum TimeCycle
        {
            /// <summary>
            /// 今天
            /// </summary>
            [Description("今天")]
            ToDay,
            /// <summary>
            /// 昨天
            /// </summary>
            [Description("昨天")]
            YesterDay,
            /// <summary>
            /// 本周
            /// </summary>
            [Description("本周")]
            ThisWeek,
            /// <summary>
            /// 上周
            /// </summary>
            [Description("上周")]
            LastWeek,
            /// <summary>
            /// 本月
            /// </summary>
            [Description("本月")]
            ThisMonth,
            /// <summary>
            /// 上月
            /// </summary>
            [Description("上月")]
            LastMonth,
            /// <summary>
            /// 本季
            /// </summary>
            [Description("本季")]
            ThisQuarter,
            /// <summary>
            /// 上季
            /// </summary>
            [Description("上季")]
            LastQuarter,
            /// <summary>
            /// 本年
            /// </summary>
            [Description("本年")]
            ThisYear,
            /// <summary>
            /// 自定义
            /// </summary>
            [Description("自定义")]
            CustomDate,
        }

        /// <summary>
        /// 时间范围,主控台1.1
        /// </summary>
        public enum ARTimeCycle
        {
            /// <summary>
            /// 按天
            /// </summary>
            [Description("按天")]
            Day,
            /// <summary>
            /// 按月
            /// </summary>
            [Description("按月")]
            Month,

        }


        /// <summary>
        /// 订单状态(1.0)
        /// </summary>
        public enum OrderStatus
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All,

            /// <summary>
            /// 创建
            /// </summary>
            [Description("创建")]
            A,

            /// <summary>
            /// 审核中
            /// </summary>
            [Description("审核中")]
            B,

            /// <summary>
            /// 已审核
            /// </summary>
            [Description("已审核")]
            C,

            /// <summary>
            /// 重新审核
            /// </summary>
            [Description("重新审核")]
            D,
            /// <summary>
            /// 暂存
            /// </summary>
            [Description("暂存")]
            Z,
        }



        /// <summary>
        /// 订单状态（1.1）
        /// </summary>
        public enum ORDERSTATE
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部订单")]
            ALL = 0,

            /// <summary>
            /// 暂存
            /// </summary>
            [Description("暂存")]
            TEMP = 90,

            /// <summary>
            /// 创建
            /// </summary>
            [Description("创建")]
            CREATE = 65,

            /// <summary>
            /// 审核中
            /// </summary>
            [Description("审核中")]
            AUDITING = 66,

            /// <summary>
            /// 已审核
            /// </summary>
            [Description("已审核")]
            AUDITED = 67,

            /// <summary>
            /// 重新审核
            /// </summary>
            [Description("重新审核")]
            REAUDIT = 68

        }


        /// <summary>
        /// 作用域（1.1）
        /// </summary>
        public enum ORDERSCOPE
        {
            /// <summary>
            /// 全部订单
            /// </summary>
            [Description("全部订单")]
            ALL = 0,

            /// <summary>
            /// 个人订单
            /// </summary>
            [Description("个人订单")]
            PERSONAL = 1

        }

        /// <summary>
        /// 流程进度（1.1）
        /// </summary>
        public enum ORDERPROGRESS
        {
            /// <summary>
            /// 全部订单
            /// </summary>
            [Description("全部订单")]
            ALL = 0,

            /// <summary>
            /// 待收款
            /// </summary>
            [Description("待收款")]
            UNRECEIPT = 1,

            /// <summary>
            /// 已收款
            /// </summary>
            [Description("已收款")]
            RECEIPT = 2,

            /// <summary>
            /// 待出库
            /// </summary>
            [Description("待出库")]
            UNOUTSTOCK = 3,

            /// <summary>
            /// 已出库/已关闭
            /// </summary>
            [Description("已出库/已关闭")]
            OUTSTOCK = 4,


            /// <summary>
            /// 待签收
            /// </summary>
            [Description("待签收")]
            UNSIGN = 5,


            /// <summary>
            /// 已签收
            /// </summary>
            [Description("已签收")]
            SIGN = 6
        }


        /// <summary>
        /// 订单状态
        /// </summary>
        public enum OpenBillStatus
        {
            /// <summary>
            /// 新增单据
            /// </summary>
            [Description("新增单据")]
            Add = 0,

            /// <summary>
            /// 编辑单据
            /// </summary>
            [Description("编辑单据")]
            Edit = 1,

            /// <summary>
            /// 复制单据
            /// </summary>
            [Description("复制单据")]
            Copy = 2,
        }
        #endregion

        #region  出库数据
        /// <summary>
        /// 订单类型
        /// </summary>
        public enum OrderType
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All,

            /// <summary>
            /// 订单我创建的
            /// </summary>
            [Description("个人")]
            My
        }
        /// <summary>
        /// 出库状态
        /// </summary>
        public enum OutStockStatus
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All,

            /// <summary>
            /// 已出库
            /// </summary>
            [Description("已出库/已关闭")]
            OutStock,

            /// <summary>
            /// 待出库
            /// </summary>
            [Description("待出库")]
            UnOutStock
        }

        /// <summary>
        /// 签收状态
        /// </summary>
        public enum SignatureStatus
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All,

            /// <summary>
            /// 已签收
            /// </summary>
            [Description("已签收")]
            Signaure,

            /// <summary>
            /// 未签收
            /// </summary>
            [Description("未签收")]
            UnSignaure,

            /// <summary>
            /// 未出库
            /// </summary>
            [Description("未出库")]
            UnOutStock
        }

        /// <summary>
        /// 发货状态
        /// </summary>
        public enum DeliveryStatus
        {
            /// <summary>
            /// 全部订单
            /// </summary>
            [Description("全部")]
            All,

            /// <summary>
            /// 已发货
            /// </summary>
            [Description("已发货")]
            Deliveried,

            /// <summary>
            /// 未发货
            /// </summary>
            [Description("未发货")]
            UnDeliveried
        }
        /// <summary>
        /// 流程
        /// </summary>
        public enum Process
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All,

            /// <summary>
            /// 待结算
            /// </summary>
            [Description("待结算")]
            UnSettled,

            /// <summary>
            /// 待出库
            /// </summary>
            [Description("待出库")]
            UnOutStock,

            /// <summary>
            /// 已结算
            /// </summary>
            [Description("已结算")]
            Settled,

            /// <summary>
            /// 已出库
            /// </summary>
            [Description("已出库/已关闭")]
            OutStock,

            /// <summary>
            /// 待签收
            /// </summary>
            [Description("待签收")]
            UnSignaure,

            /// <summary>
            /// 已签收
            /// </summary>
            [Description("已签收")]
            Signaure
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
            All, 
            /// <summary>
            /// 已结算
            /// </summary>
            [Description("已结算")]
            Settled,
            /// <summary>
            /// 未结算
            /// </summary>
            [Description("待结算")]
            UnSettled,
        }

        /// <summary>
        /// 返回收款状态
        /// </summary>
        public enum ReceiveStatus
        {
            /// <summary>
            /// 全部
            /// </summary>
            [Description("全部")]
            All,
            /// <summary>
            /// 已收款
            /// </summary>
            [Description("已收款")]
            Received,
            /// <summary>
            /// 未收款
            /// </summary>
            [Description("待收款")]
            UnReceive
        }
        #endregion
        /// <summary>
        /// 主控台备用库存参数
        /// </summary>
        public enum MobStockType
        {
            /// <summary>
            /// Zero is the default value of this enum, so an unset or unparsed stock parameter
            /// reads as None rather than as a quantity type.
            /// </summary>
            None = 0,
            /// <summary>
            /// StockQty shares the value 1 with MobPurStockType.StockQty, so a raw integer 1 means
            /// stock quantity in either enum.
            /// </summary>
            StockQty = 1,
            /// <summary>
            /// Values 2 and 3 exist only here. MobPurStockType stops at 1, so casting 2 or 3 into
            /// it gives an unnamed member.
            /// </summary>
            AvaQty = 2,
            SalAvaQty = 3,
        }


        /// <summary>
        /// 取值类型
        /// </summary>
        public enum MobSalerCarryType
        {
            /// <summary>
            /// 取用户信息
            /// </summary>
            OwnUser=0,
            /// <summary>
            /// 取客户信息
            /// </summary>
            Cust=1
        }


        /// <summary>
        /// 组织职能期间数
        /// </summary>
        public enum OrgFunctions
        {
            /// <summary>
            /// 结算
            /// </summary>
            SettleFunctions = 107,
            /// <summary>
            /// 库存组织
            /// </summary>
            StockFunctions = 103,
            /// <summary>
            /// 销售组织
            /// </summary>
            SaleFunctions = 101,
            /// <summary>
            /// 全部
            /// </summary>
            All = 0

        }
    }
}
