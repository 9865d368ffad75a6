using System;
using Kingdee.BOS.Core.SqlBuilder;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 准备单据套打的查询参数事件参数(允许开发人员调整查询参数)
    /// </summary>
    public class PrepareNotePrintQueryParamEventArgs : System.EventArgs
    {
        /// <summary>
        /// 单据套打数据源
        /// </summary>
        public string DataSourceId { get; private set; }

        /// <summary>
        /// 套打模板Id
        /// </summary>
        public string NotePrintTplId { get; private set; }

        /// <summary>
        /// 构造查询参数事件参数
        /// </summary>
        /// <param name="dataSourceId">单据套打数据源</param>
        /// <param name="queryPara">查询参数</param>
        public PrepareNotePrintQueryParamEventArgs(string dataSourceId, QueryBuilderParemeter queryPara)
        {
            // This overload leaves NotePrintTplId null. Handlers must allow for a missing template
            // id.
            this.QueryParameter = queryPara;
            this.DataSourceId = dataSourceId;
        }
        /// <summary>
        /// 构造查询参数事件参数
        /// </summary>
        /// <param name="dataSourceId">单据套打数据源</param>
        /// <param name="notePrintTplId">单据套打模板Id</param>
        /// <param name="queryPara">查询参数</param>
        public PrepareNotePrintQueryParamEventArgs(string dataSourceId,string notePrintTplId, QueryBuilderParemeter queryPara)
        {
            this.NotePrintTplId = notePrintTplId;
            this.DataSourceId = dataSourceId;
            // QueryParameter has a public setter, so a handler can replace the whole query
            // parameter object, not just edit its fields.
            this.QueryParameter = queryPara;
        }
        /// <summary>
        /// 查询参数
        /// </summary>
        public QueryBuilderParemeter QueryParameter { get; set; }
        /// <summary>
        /// 打印任务ID
        /// </summary>
        public string PrintJobId { get; set; }

    }
}
