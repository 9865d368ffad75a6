namespace Kingdee.BOS.Core.Report
{
    using System;

    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.NotePrint;

    /// <summary>
    /// The MReport view service interface.
    /// </summary>
    public interface IMoveReportViewService : IDynamicFormViewService, IDisposable
    {
        /// <summary>
        /// The navigation.
        /// </summary>
        /// <param name="enuMoveType">
        /// The enu move type.
        /// </param>
        void Navigation(BOSEnums.Enu_MoveType enuMoveType);

        /// <summary>
        /// 设置帐簿号
        /// </summary>
        /// <param name="param"></param>
        void NotePrintToBook(MoveRptPrintParam param);
    }
}
