using System.Data;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// IMoveReport
    /// 移动报表接口
    /// </summary>
    public interface IMoveReport : IReportData
    {
        /// <summary>
        /// 列数
        /// </summary>
        int ListCount { get; set; }

        /// <summary>
        /// ConditionData
        /// </summary>
        DataTable ConditionTable { get; set; }

        /// <summary>
        /// 当前位置的条件列数
        /// </summary>
        Dictionary<string, object> CurrentConditionData { get; set; }

        // <summary>
        /// 设置第几行的条件数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="position"></param>
        void SetCondition(Dictionary<int, DataRow> obj, int position);

        /// <summary>
        /// 导出时是否需要显示合计行
        /// </summary>
        bool ExportNeedSummary { set; get; }
    }
}
