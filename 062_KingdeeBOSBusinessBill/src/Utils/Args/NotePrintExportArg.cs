using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.Business.Bill.Utils.Args
{
    /// <summary>
    /// 单据打印参数
    /// </summary>
    public class NotePrintExportArg
    {
        /// <summary>
        /// 单据打印ID集合
        /// </summary>
        public List<string> StrBillIDs { get; set; }
        /// <summary>
        /// 单据打印模板ID集合
        /// </summary>
        public List<string> StrTemplateIDs { get; set; }

        /// <summary>
        /// 排序方案排序字段值
        /// </summary>
        public List<string> StrSorts { get; set; }
        /// <summary>
        /// 套打模板是否主动选择
        /// </summary>
        public bool IsSelectedTemplates { get; set; }

        /// <summary>
        /// 打印明细项
        /// </summary>
        public List<PrintExportItem> ExportItems { get; set; }

        /// <summary>
        /// 单据打印选择的分录ID集合
        /// </summary>
        public List<List<string>> StrEntryIDs { get; set; }

        /// <summary>
        /// Log text that travels with the print request.
        /// </summary>
        public string LogMsg { get; set; }
    }

    /// <summary>
    /// Excel打印,参数
    /// </summary>
    public class ExcelPrintExportArg
    {
        /// <summary>
        /// 用户点击的打印按钮
        /// </summary>
        public ExcelPrintAction Action { get; set; }
        /// <summary>
        /// 打印数据 Key FormId,  Vals FormNumber
        /// </summary>
        public Dictionary<string, List<string>> DictPrint { get; set; }
        /// <summary>
        /// 打印明细信息
        /// </summary>
        public Kingdee.BOS.JSON.JSONObject ObjData { get; set; }

        /// <summary>
        /// 选择分录
        /// </summary>
        public Dictionary<string, List<string>> SelectedEntityIds { get; set; }

        /// <summary>
        /// 打印方案排序方式
        /// </summary>
        public TemplateOrderType OrderType { get; set; }

        /// <summary>
        /// 用户主动调整的固定模板
        /// </summary>
        public List<string> TemplateIds { get; set; }
    }

    /// <summary>
    /// WN打印报表，参数
    /// </summary>
    public class WNReportPrintArg
    {
        /// <summary>
        /// 直接打印或者预览，print repoinprint
        /// </summary>
        public string PrintType { get; set; }
        /// <summary>
        /// 单据数据
        /// </summary>
        public Dictionary<string, string> DictPrint { get; set; }

        /// <summary>
        /// 是否获取单据体选中行
        /// </summary>
        public bool IsGetSelectedEtyId { get; set; }

        /// <summary>
        /// 日志信息
        /// </summary>
        public string LogInfo { get; set; }
    }
}
