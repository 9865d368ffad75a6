/*
 * Request data for batch printing or exporting bills: the form, bills, templates and file type,
 * where the output goes, background task details, and the lists of export items and produced
 * files. Each instance gets its own Guid-based Id at construction, and SourceType starts as
 * ExportSourceType.Other. ExportItems and ExportFileInfos start as empty lists, while BillIds,
 * TemplateIds, SortStrs and the other collection properties start null.
 * IsMulBillExportByDynamicPaper is derived from ExportType, ExportItems and BillIds and caches its
 * answer on the first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 批量打印导出信息
    /// </summary>
    [Serializable]
    public class PrintExportInfo
    {
        /// <summary>
        /// 唯一标识，暂时用不到，先用上
        /// </summary>
        private string guid = Guid.NewGuid().ToString();

        /// <summary>
        /// formId-web页面id
        /// </summary>
        private string pageId;

        /// <summary>
        /// Target path for the export; nothing in this class creates or checks the location.
        /// </summary>
        private string filePath;

        private string formId;

        /// <summary>
        /// Both enum fields start at their zero value until set; ExportType is the one that
        /// IsMulBillExportByDynamicPaper tests.
        /// </summary>
        private ExportFileType fileType;

        private ExportType exportType;


        /// <summary>
        /// 如果是动态打印导出时，此属性必须是一个长度为1，里面有多个单据id的列表
        /// </summary>
        private System.Collections.Generic.List<string> billIds;

        /// <summary>
        /// Unlike ExportItems, these list fields start null, so readers must check BillIds,
        /// TemplateIds and SortStrs before use.
        /// </summary>
        private System.Collections.Generic.List<string> templateIds = null;

        private System.Collections.Generic.List<string> sortStrs;

        /// <summary>
        /// 打印操作类型，这个是用于给插件判断是打印操作还是导出，但其实导出也是调用打印的实现
        /// </summary>
        public PrintOperationType OperationType;
        /// <summary>
        /// OperationType, AutoZip and TrackInfo are public fields rather than properties, so they
        /// are read and written directly.
        /// </summary>
        public bool AutoZip;
        public RuntimeTrackInfo TrackInfo;
        /// <summary>
        ///  唯一标识，暂时用不到，先用上
        /// </summary>
        public string Id
        {
            // Read-only: the guid is set once by the field initializer and has no setter, so each
            // new instance carries a different value that cannot be changed.
            get
            {
                return this.guid;
            }
        }

        /// <summary>
        /// web页面id
        /// </summary>
        public string PageId
        {
            get
            {
                return pageId;
            }
            set
            {
                pageId = value;
            }
        }

        /// <summary>
        /// 单据formId
        /// </summary>
        public string FormId
        {
            get { return formId; }
            set { formId = value; }
        }

        /// <summary>
        /// 针对电子签章，是直接可以拿到单据view的，
        /// </summary>
        public IDynamicFormView view { get; set; }

        /// <summary>
        /// 导出保存的路径
        /// </summary>
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }

        /// <summary>
        /// 要导出的类型，在dll移植的时候，WPF导出为非图片类格式，需要预处理报错
        /// </summary>
        public ExportFileType FileType
        {
            get
            {
                return fileType;
            }
            set
            {
                fileType = value;
            }
        }

        /// <summary>
        /// 当为动态打印导出时，此属性必须被设置，按动态插入导出时，此属性值无影响。
        /// </summary>
        public ExportType ExportType
        {
            get
            {
                return exportType;
            }
            set
            {
                exportType = value;
            }
        }
        /// <summary>
        /// 要批量导出的单据Ids
        /// </summary>
        public System.Collections.Generic.List<string> BillIds
        {
            get
            {
                return billIds;
            }
            set
            {
                billIds = value;
            }
        }

        /// <summary>
        /// 使用的打印模版Id列表
        /// </summary>
        public System.Collections.Generic.List<string> TemplateIds
        {
            get
            {
                return templateIds;
            }
            set
            {
                templateIds = value;
            }
        }

        /// <summary>
        /// 排序字段集合，暂时留用
        /// </summary>
        public System.Collections.Generic.List<string> SortStrs
        {
            get
            {
                return sortStrs;
            }
            set
            {
                sortStrs = value;
            }
        }

        /// <summary>
        /// 是否后台导出，web接口导出强制为true
        /// </summary>
        private bool isBackgroundExport;

        /// <summary>
        /// Only stores the flag; setting it does not itself start a background export or assign
        /// TaskId.
        /// </summary>
        public bool IsBackgroundExport
        {
            get
            {
                return isBackgroundExport;
            }
            set
            {
                isBackgroundExport = value;
            }
        }

        /// <summary>
        /// 所关联的“导出任务”的Id，用于返回给客户端，客户端异步获取“后台导出”的导出结果
        /// 默认为空
        /// </summary>
        private string taskId;

        /// <summary>
        /// Null by default; nothing in this class fills it in.
        /// </summary>
        public string TaskId
        {
            get
            {
                return taskId;
            }
            set
            {
                taskId = value;
            }
        }

        /// <summary>
        /// 是否已经选择了模版，如果选择了，则查询体上的模版列不需要读取，否则使用
        /// </summary>
        private bool isSelectedTemplates;
        /// <summary>
        /// A plain flag; nothing in this class links it to TemplateIds.
        /// </summary>
        public bool IsSelectedTemplates
        {
            set { isSelectedTemplates = value; }
            get { return this.isSelectedTemplates; }

        }

        /// <summary>
        /// 连续打印是否按照单据排序
        /// </summary>
        private bool isExportBillBySequence;

        /// <summary>
        /// 连续打印是否按照单据排序
        /// </summary>
        public bool IsExportBillBySequence
        {
            get { return isExportBillBySequence; }
            set { isExportBillBySequence = value; }
        }

        /// <summary>
        /// 导出导出项
        /// </summary>
        public List<PrintExportItem> ExportItems = new List<PrintExportItem>();

        /// <summary>
        /// 打印时是否导出为一个文件解决打印范围的预览和导出打印范围中每页纸的样式设置不生效的问题的问题
        /// </summary>
        public bool ExportToSingleFile { get; set; }

        /// <summary>
        /// 所有打印单据文件
        /// </summary>
        public List<ExportFileInfo> ExportFileInfos = new List<ExportFileInfo>();

        /// <summary>
        /// 打印时导出为一个文件解决打印范围的预览和导出打印范围中每页纸的样式设置不生效的问题的问题
        /// </summary>
        public List<PrintExportInfo> ExportSingleFileList { get; set; }

        /// <summary>
        /// 导出文件名
        /// </summary>
        public string ExportFileName { get; set; }

        /// <summary>
        /// 多表体动态导出时导出文件目录
        /// </summary>
        public string ExportDynamicDirectory { get; set; }

        /// <summary>
        /// 多表体动态导出时导出文件名称
        /// </summary>
        public string ExportDynamicFileName { get; set; }

        /// <summary>
        /// 导出为PDF或者PDF直接动态打印时是否使用了交叉打印
        /// </summary>
        public bool IsCrossPrintExport { get; set; }

        /// <summary>
        /// 导出为PDF或者PDF直接动态打印时交叉打印的Id
        /// </summary>
        public string PrintCrossId { get; set; }

        /// <summary>
        /// 打印动态导出时xlsx的sheet动态名称格式，只有一个参数，格式举例: 物料编码 {0}
        /// </summary>
        public string DynamicSheetNameFormat { get; set; }

        /// <summary>
        /// 打印动态导出时xls的sheet动态名称格式
        /// </summary>
        public Dictionary<string, string> DynamicSheetNameFormatDic { get; set; }

        /// <summary>
        /// 方案主键
        /// </summary>
        public string SchemeId { get; set; }

        /// <summary>
        /// 保存分录体选中行的Id
        /// 而不更新列表分录体选中行，避免后面删除选中行的方案Id参数发生更改导致保存的问题。
        /// 主要用于在方案Id不存在的情况下，传入选中分录体行Id和方案格式，并保存，需要序列化保存的分录体选中行会有多个。
        /// </summary>
        public List<List<string>> SelecteEntryIds  
        {
            // A list of lists, so several groups of selected entry-row Ids can be held at once; it
            // is null until assigned.
            get;
            set;
        }

        /// <summary>
        /// 打印导出系统来源
        /// 新增为了区分电商来的导出PDF操作，导出PDF只保留一份
        /// </summary>
        public ExportSourceType SourceType { get; set; }

        /// <summary>
        /// 是否使用了自定义的导出PDF，避免字体不一致的问题
        /// </summary>
        public bool UsedCustomExportPDF { get; set; }

        /// <summary>
        /// 是否使用替换的字体
        /// </summary>
        public bool UseOtherFontToReplace { get; set; }
        /// <summary>
        /// 单据每页排序规则
        /// 单据，列表，每页后选择排序
        /// </summary>
        public Dictionary<string, HashSet<ExportSelectNode>> ExportSelectNodeDic { get; set; }
        /// <summary>
        /// 是否启用替换字体
        /// </summary>
        public bool IsUseConfigInWrapLineAlgorithm { get; set; }
        /// <summary>
        /// 构造
        /// </summary>
        public PrintExportInfo()
        {
            // Only SourceType is set here; the other members keep their field initializers or type
            // defaults.
            this.SourceType = ExportSourceType.Other;
        }

        /// <summary>
        /// Cache for IsMulBillExportByDynamicPaper; null means the answer has not been computed
        /// yet.
        /// </summary>
        private bool? isMulBillExportByDynamicPaper = null;

        /// <summary>
        /// 是否多单据动态纸张打印导出
        /// </summary>
        public bool IsMulBillExportByDynamicPaper()
        {
            // The result is computed once and cached, so ExportType, ExportItems and BillIds
            // should be final before the first call. Later changes to them do not alter the
            // answer.
            if (this.isMulBillExportByDynamicPaper == null)
            {
                this.isMulBillExportByDynamicPaper = false;
                // Any ExportType other than DynamicPaper leaves the cached answer false.
                if (this.ExportType == ExportType.DynamicPaper)
                {
                    // When there are export items, they alone decide and BillIds is not consulted.
                    // Items whose BillIds counts are [1, 3] give true; items with counts [1, 1]
                    // give false.
                    if (!this.ExportItems.IsEmpty())
                    {
                        this.isMulBillExportByDynamicPaper = this.ExportItems.Any(p => p.BillIds.Count > 1);
                    }
                    else if (this.BillIds != null && this.BillIds.Count > 1)
                    {
                        // With no export items, BillIds decides: ["101", "102"] gives true, while
                        // a single id or a null list gives false.
                        this.isMulBillExportByDynamicPaper = true;
                    }
                }
            }
            // The cache is always set by this point, so Value does not throw.
            return this.isMulBillExportByDynamicPaper.Value;
        }
    }
}
