using System;
using System.Data;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 打印开发事件参数
    /// </summary>
    public class PreparePrintDevDataEventArgs : EventArgs
    {
        /// <summary>
        /// 准备打印开发数据事件参数
        /// </summary>
        /// <param name="billIds">打印的单据必录信息</param>
        /// <param name="reportTemplateId">打印使用的模版标识</param>
        /// <param name="ds">查询出的打印数据集合</param>
        public PreparePrintDevDataEventArgs(object[] billIds,
                string reportTemplateId,  DataSet ds)
        {
            this.ReportTemplateId = reportTemplateId;
            this.DataSource = ds;
            this.BillIds = billIds;
        }

        /// <summary>
        /// 打印使用的模版标识
        /// </summary>
        public string ReportTemplateId { get; private set; }

        /// <summary>
        /// 要打印的单据标识
        /// </summary>
        public object[] BillIds { get; private set; }


        /// <summary>
        /// 查询出的打印数据集合Map：DataSourceId -> DataSet
        /// </summary>
        public DataSet DataSource { get; set; }
    }
}
