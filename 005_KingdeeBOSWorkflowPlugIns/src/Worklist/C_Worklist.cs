namespace Kingdee.BOS.Workflow.PlugIns.Worklist
{
    internal static class C_Worklist
    {
        /// <summary>
        /// 导航树
        /// </summary>
        public const string F_NAVTREE = "FTreeView";

        /// <summary>
        /// 列表
        /// </summary>
        public const string F_LIST = "FList";

        /// <summary>
        /// 父控件下子控件设置
        /// </summary>
        public const string LISTINFOLASTNODESET_SET = "LISTINFOLASTNODESET";

        /// <summary>
        /// 生成ID
        /// </summary>
        /// <param name="cate"></param>
        /// <returns></returns>
        public static string GenId(this WorklistCategory cate)
        {
            // The ID is the enum's numeric value in invariant digits, so renaming a member keeps
            // its ID but renumbering changes it.
            return ((int)cate).ToString();
        }
    }
}
