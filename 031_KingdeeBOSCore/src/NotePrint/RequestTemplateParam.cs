using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// Options for fetching the print templates available to a form.
    /// </summary>
    public class RequestTemplateParam
    {
        /// <summary>
        /// 动态表单标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 动态表单界面实例
        /// </summary>
        public IDynamicFormView View { get; set; }

        /// <summary>
        /// 不需要显示缺省风格
        /// </summary>
        public bool IsNotShowDefault { get; set; }

        /// <summary>
        /// 是否要添加空白行
        /// </summary>
        public bool IsAddEmptyItem { get; set; }

        /// <summary>
        /// 是否要引发GetValidNoteTemplatesPlugIn插件
        /// </summary>
        public bool IsFireGetValidNoteTemplatesPlugIn { get; set; }

        /// <summary>
        /// 判断是否查询报表
        /// </summary>
        public bool IsNoteStatementSetup { get; set; }
    }
}
