namespace IxbeNo.Core.MFG
{
    /// <summary>
    ///为生产专业云定义一个常量类 在控制范围部分添加后需要进行相关的常量维护
    /// </summary>
    public class MFGNetWorkCtrlConst
    {
        /// <summary>
        /// 生产用常量
        /// </summary>
        public static class SubSys_ENG
        {
            /// <summary>
            /// 替代料清单
            /// </summary>
            public const string SubstituteEdit = "32497d8c-efb2-4258-a0dc-db629138ad08";

        }
    }
}
