namespace IxbeNo.Core.Mobile.GWB.Enums
{
    /// <summary>
    /// GWB相关枚举
    /// </summary>
    public class GWBEnums
    {
        /// <summary>
        /// 单据分录操作类型
        /// </summary>
        public enum EntryOperation
        {
            /// <summary>
            /// 新建
            /// </summary>
            New,

            /// <summary>
            /// 删除
            /// </summary>
            Delete,

            /// <summary>
            /// 编辑
            /// </summary>
            Edit
        }
    }
}
