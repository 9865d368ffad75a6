namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 条件设置野蛮功能参数对象
    /// </summary>
    public class ConditionEditParameter
    {
        /// <summary>
        /// 初始化表单标识
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 是否初始化行
        /// </summary>
        public bool IsLoadEntry { get; set; }
        /// <summary>
        /// 是否将当前用户参加到变量
        /// </summary>
        public bool AddCurrUserToVars { get; set; }
        /// <summary>
        /// 设置起始行序号
        /// </summary>
        public int RowIndex { get; set; }
        /// <summary>
        /// 条件描述
        /// </summary>
        public Kingdee.BOS.LocaleValue Description { get; set; }
        /// <summary>
        /// 网格数据JSON
        /// </summary>
        public string GridToJson { get; set; }
        /// <summary>
        /// 网格转换为SQL后的返回值
        /// </summary>
        public string GridToSQL { get; set; }
        /// <summary>
        /// 网格转换为PY后返回值
        /// </summary>
        public string GridToPython { get; set; }
        /// <summary>
        /// 扩展条件
        /// </summary>
        public string ConditionExt { get; set; }
        /// <summary>
        /// 完整的输入条件，主要用于显示文本
        /// </summary>
        public string ConditonFull { get; set; }
        /// <summary>
        /// 设置插入参数对象
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="IsLoadEntry">是否初始化行</param>
        /// <param name="description">条件描述</param>
        /// <param name="gridToJson">条件文本</param>
        /// <param name="conditonExt">扩展条件</param>
        public void SetInputParameter(string formId, bool IsLoadEntry, Kingdee.BOS.LocaleValue description, string gridToJson, string conditonExt)
        {
            // Only the form id, the entry flag, the description, the grid JSON and the extended
            // condition are set here. RowIndex, AddCurrUserToVars and the SQL, Python and
            // full-text results keep whatever values they already had.
            FormId = formId;
            // The parameter has the same name as the property, so "this." is needed here. Without
            // it the parameter would just be assigned to itself.
            this.IsLoadEntry = IsLoadEntry;
            Description = description;
            GridToJson = gridToJson;
            ConditionExt = conditonExt;
        }
    }
}
