namespace Kingdee.BOS.Core.Objects.Group
{
    /// <summary>
    /// 更新字段
    /// </summary>
    public enum EnumUpdateField
    {
        /// <summary>
        /// Which field of a group to update.
        /// </summary>
        NameField = 0,
        NumberField = 1
    }

    /// <summary>
    /// 更新数据类型
    /// </summary>
    public enum UpdateDataType
    {
        /// <summary>
        /// Whether to update the group id or the parent id.
        /// </summary>
        GroupId = 0,
        ParentId = 1
    }
}
