using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.MeldaRo;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// Input for LoginFinReport. View and CustomParam must be set before the call.
    /// </summary>
    public class LoginFinClientParameter
    {
        /// <summary>
        /// 启动的视图
        /// </summary>
        public IDynamicFormView View { get; set; }
        /// <summary>
        /// 启动报表的插件类Type
        /// </summary>
        public Type PluInType { get; set; }
        /// <summary>
        /// 启动报表的FormId
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 报表类型
        /// </summary>
        public ReportEnums.enumReportType ReportType { get; set; }
        /// <summary>
        /// 报表样式类型 0-云 1-本地 
        /// </summary>
        public int RptStyleType { get; set; }
        /// <summary>
        /// 启动报表窗口类型
        /// </summary>
        public ENUM_RPTACTION Action { get; set; }
       
        /// <summary>
        /// 子系统名称
        /// </summary>
        public string SubSystemName { get; set; }
        /// <summary>
        /// Window title passed to the opened browser window.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 报表Id，根据该Id进行具体的操作，
        /// 如果为空时，新增报表以当前报表为模板生成报表，此处赋值Guid类型，编辑报表则打开该报表
        /// </summary>
        public string RptId { get; set; }
        /// <summary>
        /// 自定义参数
        /// </summary>
        public IDictionary<string,string> CustomParam { get; set; }
    }
}
