namespace Kingdee.BOS.Core.Objects.FilterCondition
{
    /// <summary>
    /// 过滤条件
    /// </summary>
    public class FilterConditionDto
    {
        // 主键
        public int Id { get; set; }
        /// <summary>
        /// 条件类型
        /// </summary>
        public int ConditionTypeId { get; set; }
        /// <summary>
        /// 操作符
        /// </summary>
        public string Operate { get; set; }
        /// <summary>
        /// 过滤条件名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 是否是高级过滤条件
        /// </summary>
        public bool IsCustom { get; set; }
    }
}
