namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 消息变量类型
    /// </summary>
    public enum MessageVariableType
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,

        /// <summary>
        /// 业务变量
        /// </summary>
        Business = 1,

        /// <summary>
        /// 系统变量
        /// </summary>
        SysVariable = 2
    }

    /// <summary>
    /// 变量分类
    /// </summary>
    public enum MessageVariableCategory
    {
        /// <summary>
        /// 普通变量
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 表体变量
        /// </summary>
        Group = 1,

        /// <summary>
        /// 汇总变量
        /// </summary>
        Summary = 2,

        /// <summary>
        /// 表格（列表字段）变量
        /// </summary>
        Table = 3
    }

    /// <summary>
    /// 变量汇总类型
    /// </summary>
    public enum SummaryCategory
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnow = 0,

        /// <summary>
        /// 求和
        /// </summary>
        Sum = 1,

        /// <summary>
        /// 个数统计
        /// </summary>
        Count = 2,

        /// <summary>
        /// 平均值
        /// </summary>
        Avg = 3,

        /// <summary>
        /// 最大值
        /// </summary>
        Max = 4,

        /// <summary>
        /// 最小值
        /// </summary>
        Min = 5
    }

    /// <summary>
    /// 应用方式
    /// </summary>
    public enum MessageVariableApplyMode
    {
        /// <summary>
        /// Zero value, so an unset apply mode is Normal.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Table mode has the value 1.
        /// </summary>
        Table = 1
    }

}
