namespace Kingdee.BOS.Core.Report
{
    using System.Collections.Generic;
    using System.Data;

    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.Core.DynamicForm;
    using System;

    /// <summary>
    /// The i move report model.
    /// </summary>
    public interface IMoveReportModel : ISysReportModel, IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 当前位置/行号,从0开始
        /// </summary>
        int CurrentPosition { get; set; }

        /// <summary>
        /// 总行数
        /// </summary>
        int ListCount { get; }

        /// <summary>
        /// 第一行
        /// </summary>
        void MoveFirst();

        /// <summary>
        /// 上移
        /// </summary>
        void MovePrev();

        /// <summary>
        /// 下一行
        /// </summary>
        void MoveNext();

        /// <summary>
        /// 最后行
        /// </summary>
        void MoveLast();

        /// <summary>
        /// 移到指定位置
        /// </summary>
        /// <param name="pos">位置 </param>
        void MoveTo(int pos);

        /// <summary>
        /// 当前行条件数据
        /// </summary>
        Dictionary<string, object> CurrentListConditionData { get; }

        /// <summary>
        /// 所有行条件数据
        /// </summary>
        DataTable ConditionDataTable { get; }

        /// <summary>
        /// 导出所有行到一个Sheet
        /// </summary>
        /// <returns>导出结果</returns>
        MoveRptAllPage ExportMoveRptAllPage();
    }
}
