using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 操作时产生的信息，基于实体中配置，不需要客户端提供
    /// </summary>
    public class PrintRequest
    {
        /// <summary>
        /// 列表选中单据主键,不可复制给printJob
        /// </summary>
        public List<string> BillIds;

        public string FormId { get; set; }

        /// <summary>
        /// 表单对应的业务对象
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; set; }

        /// <summary>
        /// 本次操作
        /// </summary>
        public PrintOperation PrintOperation { get; set; }
    }

    /// <summary>
    /// 操作后返回的信息
    /// </summary>
    public class PrintOperationResult
    {
        public bool Success;
        public List<PrintOperationItem> PrintItems = new List<PrintOperationItem>();
        public string ErrMessage;
    }

    /// <summary>
    /// 预览行下的单据和合并预览页下的单据
    /// </summary>
    public class PrintOperationItem
    {
        /// <summary>
        /// 单据
        /// </summary>
        public List<string> BillIds;

        /// <summary>
        /// 模板
        /// </summary>
        public string TemplateId;

        /// <summary>
        /// 模板名
        /// </summary>
        public string TemplateName;
    }
}
