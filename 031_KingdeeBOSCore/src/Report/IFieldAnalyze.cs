namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.Metadata.FieldElement;

    /// <summary>
    /// 分析条件
    /// </summary>
    public interface IFieldAnalyze
    {
        /// <summary>
        /// 系统上下文
        /// </summary>
        Context Context { get; set; }

        /// <summary>
        /// 分析字段
        /// </summary>
        /// <param name="filterField">视图字段</param>
        /// <param name="realField">实际字段</param>
        /// <param name="i">Select index</param>
        void Analyze(Field filterField, Field realField, int i);

        /// <summary>
        /// 基础属性SQL
        /// </summary>
        string BasePropertyFields { get; set; }

        /// <summary>
        /// 报表属性实体
        /// </summary>
        ReportProperty ReportProperty { get; set; }

        /// <summary>
        /// 分组列
        /// </summary>
        string GroupColumns { get; set; }

        /// <summary>
        /// 基础属性关联表
        /// </summary>
        string LeftBasePropertyFieldTables { get; set; }

        /// <summary>
        /// 左联基础资料表
        /// </summary>
        string LeftBaseDataFieldTables { get; set; }

        /// <summary>
        /// 左联多语言基础资料表
        /// </summary>
        string LeftBaseDataFieldLTables { get; set; }

        /// <summary>
        /// 基础资料Name字段集合
        /// </summary>
        string BaseDataFieldNames { get; set; }
    }
}
