using Kingdee.BOS;

namespace IxbeNo.FIN.Core.Mobile
{
    /// <summary>
    /// 财务模块的静态变量
    /// </summary>
    public class FINMobileConst
    {
        /// <summary>
        /// 弹出消息对话框的缓存key （单据转换规则）
        /// 手机端使用单据转换规则转换源单时，会验证下游单据编码规则是否设置为生成时提醒，以此弹出消息对话框
        /// </summary>
        public const string ToastMsgSessionKey = "IsAQ4una5fzD15T6";

        /// <summary>
        /// 弹出消息对话框的缓存key，报销单事件使用
        /// </summary>
        public const string MobileReimb_ToastMsgEventKey = "MobileReimb_IsAQ4una5fzD15T6";

        /// <summary>
        /// 财务手机业务对象Key（报销单）
        /// </summary>
        public const string MobileReimb = "MobileReimb";
        /// <summary>
        /// 报销单的单据体ORM映射名
        /// </summary>
        public const string Reimb_ORM_FEntity = "ER_ExpenseReimbEntry";
        /// <summary>
        ///  需求单据的单据体ORM映射名
        /// </summary>
        public const string Req_ORM_FEntity = "FEntity";//REQ_REQUIREMENTFORM
        /// <summary>
        /// 差旅费报销小类业务单据类型内码
        /// </summary>
        public const string ER_CLFBXXGBILLID = "5ca455b964beba";
    }
    /// <summary>
    /// 财务模块的枚举定义
    /// </summary>
    public class FINMobileEnums
    {
        /// <summary>
        /// 预支报销策略枚举 
        /// 手机报销单单据2.0
        /// </summary>
        public enum ERBorrowStrategy
        {
            /// <summary>
            /// 空值
            /// </summary>
            None = 0,
            /// <summary>
            /// 必须要预支
            /// </summary>
            BORROW = 1,
            /// <summary>
            /// 不使用预支
            /// </summary>
            NOBORROW = 2,
            /// <summary>
            /// 每次询问
            /// </summary>
            ASKEVERYTIME = 3

        }
        /// <summary>
        /// 报销类型【配置获取】
        /// 05：手机报销单单据2.1
        /// 财务手机报销单提供给应用配置报销单类型、旅程、事由、金额、备注(类型)等必填信息
        /// </summary>
        public  enum ERConfigType
        {
            /// <summary>
            /// 空值
            /// </summary>
            None = 0,
            /// <summary>
            /// 切换开关
            /// </summary>
            SWITCH = 1
        }
        /// <summary>
        /// 对应于报销单头和报修单体上的扩展开关字段的值，要根据单据编号规则进行切换的单据字段
        /// </summary>
        public enum ERExtFieldVisibleIndex
        {
            /// <summary>
            /// 编辑
            /// </summary>
            EditVisible = 0,
            /// <summary>
            /// 浏览
            /// </summary>
            ViewVisible = 1,
            /// <summary>
            /// 折叠
            /// </summary>
            FoldVisible = 2
        }
        /// <summary>
        /// 手机报销单小应用【财务共享智能机器人传递数据到前台小应用的字段】
        /// 手机报销单单据2.0
        /// </summary>
        public enum MobErRobotOperatPara
        {
            /// <summary>
            /// 空值
            /// </summary>
            None= 0,
            /// <summary>
            /// 支付组织【组织类别中的应付组织】
            /// </summary>
            ORG_Organizations,
            /// <summary>
            /// 费用项目【报销单对应的业务类型中的费用项目，报销单单据类型中的费用项目】
            /// </summary>
            BD_Expense,
            /// <summary>
            /// 预支报销策略,1已经预支要结算,2不预支,但是可以报销,3每次询问,
            /// </summary>
            BorrowStrategy ,
            /// <summary>
            /// 结算方式【ER_HasBorrPayMetchControl/CanPayMemberRrefund/AppendPayMetchControl】
            /// </summary>
            BD_SETTLETYPE,
            /// <summary>
            /// 资金账号【ER_HasBorrPayMetchControl、CanPayMemberRrefund、AppendPayMetchControl，根据结算方式匹配 };
            /// </summary>
            BankInfo,//需求中暂时没有用到该参数
        }

        /// <summary>
        ///  支付类型枚举
        /// </summary>
        public enum PaymentType
        {
            /// <summary>
            /// Values run 0, 1 and 2 in the order declared.
            /// </summary>
            None,
            Cash,
            Bank
        }

        /// <summary>
        /// 待办类型枚举
        /// </summary>
        public enum ToDoType
        {
            /// <summary>
            /// 全部类型查询
            /// </summary>
            All = 0,
            /// <summary>
            /// 已处理
            /// </summary>
            Audited = 1,
            /// <summary>
            /// 待收款
            /// </summary>
            ToReceived = 2,
            /// <summary>
            /// 待报销
            /// </summary>
            ToReimb = 3
        }


        /// <summary>
        /// 审批类视图状态
        /// </summary> 
        public enum ViewStatus
        {
            /// <summary>
            /// 空值
            /// </summary>
            None = 0,
            /// <summary>
            /// 待审核
            /// </summary>
            WaitToApprove = 1,
            /// <summary>
            /// 审核中
            /// </summary>
            ReAudit = 2,
            /// <summary>
            /// 待收款
            /// </summary>
            ToReceived = 3,
            /// <summary>
            /// 待报销
            /// </summary>
            ToReimb = 4,
            /// <summary>
            /// 草稿
            /// </summary>
            Draft = 5,
            /// <summary>
            /// 已完成
            /// </summary>
            Finished = 6,
            /// <summary>
            /// 待退款
            /// </summary>
            Refunding = 7,
        }

        /// <summary>
        /// 工作流业务操作状态
        /// </summary> 
        public enum WFStatus
        {
            /// <summary>
            /// 空值
            /// </summary>
            None = 0,

            /// <summary>
            /// 正常
            /// </summary>
            NORMAL = 1,
            /// <summary>
            /// 挂起
            /// </summary>
            HANG = 2,
            /// <summary>
            /// 撤销
            /// </summary>
            NON = 3,
            /// <summary>
            /// 终止
            /// </summary>
            STOP = 4,
            /// <summary>
            /// 完成
            /// </summary>
            FINISH = 5
        }

    }

}
