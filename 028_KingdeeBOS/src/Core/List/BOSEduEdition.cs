namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 产品版本（教育版程序集返回的版本值）
    /// </summary>
    public enum BOSEduEdition
    {
        /// <summary>
        /// 标准版
        /// </summary>
        Standard = 0,

        /// <summary>
        /// 教育版
        /// </summary>
        EduEdition = 1
    }
}
