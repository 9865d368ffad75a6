using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 过滤条件的比较类型
    /// </summary>
    public enum EnumCompareValueType
    {
        /// <summary>
        /// The compared value is a constant. Zero makes this the default.
        /// </summary>
        ConstValue = 0,
        /// <summary>
        /// The value comes from another field.
        /// </summary>
        CompareField = 1,
        /// <summary>
        /// The value comes from a system variable.
        /// </summary>
        SysVariable = 2
    }

    /// <summary>
    /// 创建类型
    /// </summary>
    [Serializable]
    public enum CreateFrom
    {
        /// <summary>
        /// Zero value, so an uninitialized CreateFrom is Default.
        /// </summary>
        Default = 0,

        /// <summary>
        /// 下推
        /// </summary>
        Push = 1,

        /// <summary>
        /// Value 2, between Push and Copy; the stored numbers must keep this order.
        /// </summary>
        Draw = 2,

        /// <summary>
        /// 复制
        /// </summary>
        Copy = 3,

        /// <summary>
        /// 审核中心跳转
        /// </summary>
        Workflow = 4,
        ConvertPush = 5,
        SubSystem = 6,
        /// <summary>不限. 7 is the next free number, chosen without evidence.</summary>
        UnLimited = 7,
        /// <summary>由单据生成. 8 is the next free number, chosen without evidence.</summary>
        CreateFromBill = 8,
        /// <summary>生成单据. 9 is the next free number, chosen without evidence.</summary>
        CreateBill = 9,
        /// <summary>复制并红冲. 10 is the next free number, chosen without evidence.</summary>
        CopyAndRed = 10,
        /// <summary>复制单据（同Copy）</summary>
        CopyBill = Copy,
        /// <summary>版本. 11 is the next free number, chosen without evidence.</summary>
        Edition = 11,
        /// <summary>列表. 12 is the next free number, chosen without evidence.</summary>
        List = 12,
        /// <summary>预览. 13 is the next free number, chosen without evidence.</summary>
        PreView = 13,
        /// <summary>报表容器. 14 is the next free number, chosen without evidence.</summary>
        ReportContainer = 14,
        /// <summary>升版. 15 is the next free number, chosen without evidence.</summary>
        Upgrade = 15,
        /// <summary>单据转换（BOTP）生成（同ConvertPush）</summary>
        BOTP = ConvertPush,
        /// <summary>显示. 16 is the next free number, chosen without evidence.</summary>
        Show = 16,
        /// <summary>新建（同Default）</summary>
        CreateNew = Default,
        /// <summary>生成多张单据. 17 is the next free number, chosen without evidence.</summary>
        CreateMulitBill = 17
    }

    /// <summary>
    /// 关联附件过滤方式
    /// </summary>
    [Serializable]
    public enum AttachFilterMode
    {
        /// <summary>
        /// 单据头
        /// </summary>
        Head = 0,

        /// <summary>
        /// 单据体
        /// </summary>
        Entry = 1,

        /// <summary>
        /// 单据头体
        /// </summary>
        All = 2,
        EqualKey = 3,
        ContainsEntryKey = 4
    }
    /// <summary>
    /// 设置分组应用在哪些方案上(方案Id)
    /// </summary>
    [Serializable]
    public enum FluidSettingApplyTo
    {
        /// <summary>
        /// 没有过滤
        /// </summary>
        NoneQuery = 0,
        /// <summary>
        /// 用户方案
        /// </summary>
        User = 1,

        /// <summary>
        /// 管理员方案
        /// </summary>
        Admin = -99,

        /// <summary>
        /// 模板方案
        /// </summary>
        Template = -199,

        /// <summary>
        /// 其它方案
        /// </summary>
        ThirdTemplate = -149,
        /// <summary>存在时应用. 2 is the next free number, chosen without evidence.</summary>
        IfExsit = 2
    }

    /// <summary>
    /// 格式化条件定义
    /// </summary>
    public static class FormatConditionEnum
    {
        /// <summary>
        /// These are int constants, not an enum, so any int compiles here; callers must stick to 0
        /// through 9.
        /// </summary>
        public const int None = 0;

        public const int Equal = 1;

        public const int NotEqual = 2;
        
        /// <summary>
        /// Between (3) and NotBetween (4) take a range, unlike the single-value comparisons.
        /// </summary>
        public const int Between = 3;
        
        public const int NotBetween = 4;

        public const int Less = 5;

        public const int Greater = 6;
        
        public const int GreaterOrEqual = 7;

        public const int LessOrEqual = 8;

        /// <summary>
        /// NotNone is 9, the highest value defined.
        /// </summary>
        public const int NotNone = 9;
    }

    /// <summary>
    /// 开发包类型
    /// </summary>
    public enum Enu_DevType
    {
        /*开发包类型：
         * 0：普通单据开发
         * 1：继承开发
         * 2：扩展开发
        */
        /// <summary>
        /// 普通单据开发
        /// </summary>
        Enu_DevType_Normal = 0,
        /// <summary>
        /// 继承开发
        /// </summary>
        Enu_DevType_Inherit = 1,
        /// <summary>
        /// 扩展开发
        /// </summary>
        Enu_DevType_Extend = 2,
        /// <summary>
        /// 单据表单
        /// </summary>
        Enu_DevType_View = 3,
        /// <summary>
        /// 扩展开发（同Enu_DevType_Extend）
        /// </summary>
        Extend = Enu_DevType_Extend,
        /// <summary>
        /// 控制接口扩展. 4 is the next free number, chosen without evidence.
        /// </summary>
        ControlInterfaceExtend = 4

    }
    #region
    /// <summary>
    /// 服务函数的数据类型
    /// </summary>
    public enum Enu_BaseDataSelectType:int
    {
        /// <summary>
        /// 基础数据
        /// </summary>
        BaseData=0,
        /// <summary>
        /// 辅助资料数据
        /// </summary>
        AssistData=1,
        /// <summary>
        /// 核算项目
        /// </summary>
        FlexValueData=2
    }

    /// <summary>
    /// 基础资料的数据策略类型
    /// </summary>
    public enum Enu_BaseDataStrategyType
    {
        /// <summary>
        /// 没有分配
        /// </summary>
        Null=0,
        /// <summary>
        /// 共享
        /// </summary>
        Share=1,
        /// <summary>
        /// 分配
        /// </summary>
        Distribute=2,
        /// <summary>
        /// 私有
        /// </summary>
        Private=3,
        /// <summary>基础. 4 is the next free number, chosen without evidence.</summary>
        Base = 4,
        /// <summary>按单据. 5 is the next free number, chosen without evidence.</summary>
        ByBill = 5,
        /// <summary>共享（同Share: one record for all organisations, 078 PlanWorkBenchService)</summary>
        COMMON = Share
    }
    #endregion
}
