namespace Kingdee.BOS.Core.Report.CrossReport
{
    using System;

    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.JSON;

    /// <summary>
    /// 取数SQL模式服务
    /// </summary>
    public interface ICrossReportViewService : IDynamicFormViewService, IDisposable    
    {        
        /// <summary>
        /// 取得数据
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="limit">限制</param>
        /// <returns>数据</returns>
        JSONObject GetData(int startRow, int limit);     
    }
}
