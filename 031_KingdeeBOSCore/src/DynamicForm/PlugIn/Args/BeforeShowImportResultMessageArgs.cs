/*
 * Carries an import result, the message about to be shown for it and two flags to handlers that
 * run before that message is displayed. A handler may rewrite Message or IsExportFailDataSet,
 * while the result and the all-success flag keep their constructed values.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 显示导入结果信息前参数
    /// </summary>
    public class BeforeShowImportResultMessageArgs : EventArgs
    {
        public BeforeShowImportResultMessageArgs(IOperationResult importResult, string message, bool isExportFailDataSet, bool isAllSuccess)
        {
            this.ImportResult = importResult;
            this.Message = message;
            this.IsExportFailDataSet = isExportFailDataSet;
            this.IsAllSuccess = isAllSuccess;
        }

        public IOperationResult ImportResult { get; private set; }

        /// <summary>
        /// 显示的信息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 是否导出失败数据集
        /// </summary>
        public bool IsExportFailDataSet { get; set; }
        /// <summary>
        /// 是否全部成功
        /// </summary>
        public bool IsAllSuccess { get; private set; }
    }
}
