namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 实体的类型（Entity.EntityType的取值）
    /// </summary>
    public static class EnumEntityType
    {
        /// <summary>
        /// 主实体（单据头）
        /// </summary>
        public const int MainEntity = Entity.HEAD_TYPE;
    }
}
