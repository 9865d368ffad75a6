namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 行选择模式下“行关闭”策略
    /// </summary>
    public enum BillClosePolicy
    {
        /// <summary>
        /// 所有分录行都关闭
        /// </summary>
        AllRowsClosed,

        /// <summary>
        /// 任意一分录行关闭
        /// </summary>
        OneRowClosed
    }

    /// <summary>
    /// How a quantity is shared across rows: TopDown fills rows in priority order, Weight splits it
    /// by each row's weight.
    /// </summary>
    public enum DistributeType
    {
        /// <summary>
        /// Relies on the rows' priority order, so the same input order gives the same result.
        /// </summary>
        TopDown,    //优先级分配
        Weight      //权重分配
    }

    /// <summary>
    /// 回写失败后对应的值的处理方式
    /// 
    /// 注意：此枚举对应的数据库保存字段为VARCHAR类型(不能改变)
    /// </summary>
    public enum EWriteBackFallbackValue
    {
        /// <summary>
        /// 不处理
        /// </summary>
        NoHandle = 0,
        /// <summary>
        /// 清空
        /// </summary>
        ClearValue = 1,
        /// <summary>
        /// 设置为默认值
        /// </summary>
        DefaultValue = 2
    }

    /// <summary>
    /// （普通）启用、禁用
    /// </summary>
    public enum EnumEnable
    {
        /// <summary>
        /// 启用
        /// </summary>
        Enabled,

        /// <summary>
        /// 禁用
        /// </summary>
        Disabled,
		
		/// <summary>
        /// 临时
        /// </summary>
        Temporary
    }
    
    
    /// <summary>
    /// 状态（草稿、已发布）
    /// </summary>
    public enum EnumStatus
    {
        /// <summary>
        /// 草稿
        /// </summary>
        Draft,

        /// <summary>
        /// 已发布
        /// </summary>
        Published
    }

    /// <summary>
    /// 版本状态（激活、禁用）
    /// </summary>
    public enum EnumVersionStatus
    {
        /// <summary>
        /// 激活
        /// </summary>
        Activate,

        /// <summary>
        /// 禁用
        /// </summary>
        Deactivate
    }


    /// <summary>
    /// 超额数量检查方式
    /// </summary>
    public enum ExcessCheckType
    {
        /// <summary>
        /// 严格控制
        /// </summary>
        StrictControl,

        /// <summary>
        /// 允许超额一次
        /// </summary>
        CanExcessOneTime,

        /// <summary>
        /// 允许超额
        /// </summary>
        CanExcellAlways,

        /// <summary>
        /// 自定义（由开发人员编码处理）
        /// </summary>
        SelectByFormula
    }

    /// <summary>
    /// 一对多拆分关系成员接口
    /// </summary>
    public interface IMember
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        string Id { get; }
    }

    /// <summary>
    /// 关联类型
    /// </summary>
    public enum LinkType
    {
        /// <summary>
        /// Link kinds between business documents; None means no link is made.
        /// </summary>
        None,
        Default,
        Verify,
        Goto
    }

    /// <summary>
    /// 参与人类型
    /// </summary>
    public enum ParticipantType
    {
        /// <summary>
        /// Members are matched by name and position, so new kinds go at the end to keep the
        /// existing stored values.
        /// </summary>
        None,               //无
        User,               //用户
        Staff,              //员工
        Post,               //岗位
        Contact,            //联系人
        Department,         //部门
        Role,               //角色
        /// <summary>
        /// Used for participants that belong to an outside system and not to one of the built-in
        /// kinds.
        /// </summary>
        UnKnow,             //外系统对象
    }

    /// <summary>
    /// 变量作用范围
    /// </summary>
    public enum VariableScope
    {
        /// <summary>
        /// 流程
        /// </summary>
        Process,

        /// <summary>
        /// 活动
        /// </summary>
        Activity
    }

    /// <summary>
    /// 网控类型
    /// </summary>
    public enum WBNetWorkCtrlType
    {
        /// <summary>
        /// 未启用
        /// </summary>
        Default,

        /// <summary>
        /// 只启用网控
        /// </summary>
        OnlyWBCtrl,

        /// <summary>
        /// 重置网控
        /// </summary>
        ResetWBCtrl,

        /// <summary>
        /// 网控组合
        /// </summary>
        WBCtrlPlus
    }

    /// <summary>
    /// 包装类型
    /// </summary>
    public enum WrapType
    {
        /// <summary>
        /// 基础类型、字符串和枚举
        /// </summary>
        Primitive,

        /// <summary>
        /// 枚举类型
        /// </summary>
        Enumeration,

        /// <summary>
        /// 集合类型
        /// </summary>
        Collection,

        /// <summary>
        /// 类（复杂类型）
        /// </summary>
        Complex
    }

    /// <summary>
    /// 回写规则状态常数
    /// </summary>
    public static class WriteBackRuleStatus
    {
        /// <summary>
        /// 对应：正常
        /// </summary>
        public const string Normal = "A";

        /// <summary>
        /// 对应：禁用
        /// </summary>
        public const string Forbid = "B";

        /// <summary>
        /// 对应：草稿
        /// </summary>
        public const string Draft = "Z";
    }

    /// <summary>
    /// 回写规则系统状态常数
    /// </summary>
    public static class WriteBackRuleSysStatus
    {
        /// <summary>
        /// Stored as text codes, separate from WriteBackRuleStatus; compare these as strings, never
        /// as numbers.
        /// </summary>
        public const string Normal = "0";
        public const string Forbid = "1";
    }

    /// <summary>
    /// 回写方式
    /// </summary>
    public enum WriteBackType
    {
        /// <summary>
        /// 增加
        /// </summary>
        Add,

        /// <summary>
        /// 减少
        /// </summary>
        Lessen,

        /// <summary>
        /// 覆盖
        /// </summary>
        Cover
    }
}
