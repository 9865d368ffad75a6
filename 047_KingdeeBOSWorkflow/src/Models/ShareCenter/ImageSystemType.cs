namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    /// <summary>
    /// External imaging system in use; zero means unknown.
    /// </summary>
    public enum ImageSystemType
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 国信华源
        /// </summary>
        GuoXin = 1,
        /// <summary>
        /// 紫光极光
        /// </summary>
        Docuvix = 2,
        /// <summary>
        /// FPY
        /// </summary>
        FPY = 3,
        /// <summary>
        /// 其他
        /// </summary>
        Other = 99
    }
}
