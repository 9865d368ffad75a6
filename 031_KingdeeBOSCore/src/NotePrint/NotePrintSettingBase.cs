/*
 * Defines the data shapes for note print settings: form and report setting objects, per-bill-type
 * template choices, report template options, page generation requests, template permission checks
 * and dynamic text values for templates. The JsonKey constants name the JSON fields these objects
 * correspond to. Getters on NotePrintSettingBase turn a missing ParameterSetting into defaults, so
 * callers need not null-check it. PrintDynamicItem captures the print time once at construction
 * and exposes tagged properties through PrintDynamicKey attributes.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// Shared base for form and report note print settings; its getters fall back to defaults when
    /// NotePrintParameterSetting is null.
    /// </summary>
    public class NotePrintSettingBase
    {
        /// <summary>
        /// 默认是否开启，当没有显示设置是否开启且基于价值点的配置开关打开时
        /// </summary>
        public bool IsNotShowDefault;

        /// <summary>
        /// JSON field names; lookups must match these strings exactly, including case.
        /// </summary>
        public const string JsonKey_IsNotShowDefault = "isnotshowdefault";
        public const string JsonKey_Parameter = "notePrintParameterSetting";

        /// <summary>
        /// 基于价值点的打印配置
        /// </summary>
        public ParameterSetting NotePrintParameterSetting;

        /// <summary>
        /// Returns the configured page count, or 80 when there is no ParameterSetting or its count
        /// is 0. For example, a stored 0 yields 80 and a stored 50 yields 50; negative values are
        /// returned unchanged.
        /// </summary>
        public int BatchPrintPageCount
        {
            get
            {
                int batchPrintPageCountDefault = 80;
                if (this.NotePrintParameterSetting == null ||
                    this.NotePrintParameterSetting.BatchPrintPageCount == 0)
                {
                    return batchPrintPageCountDefault;
                }

                return this.NotePrintParameterSetting.BatchPrintPageCount;
            }
        }

        /// <summary>
        /// False whenever NotePrintParameterSetting is null; otherwise it mirrors the stored flag.
        /// </summary>
        public bool SingleBillPrint =>
            this.NotePrintParameterSetting != null && this.NotePrintParameterSetting.IsSingleBillPrint;

        /// <summary>
        /// Follows the same rule as SingleBillPrint: false when no ParameterSetting exists.
        /// </summary>
        public bool MultTemplatePrintByBill =>
            this.NotePrintParameterSetting != null && this.NotePrintParameterSetting.MultTemplatePrintByBill;
        
        /// <summary>
        /// Follows the same rule: false when no ParameterSetting exists.
        /// </summary>
        public bool PrintFirstFilter =>
            this.NotePrintParameterSetting != null && this.NotePrintParameterSetting.PrintFirstFilter;
    }

    /// <summary>
    /// Form-level settings that add a print mode, per-bill-type default templates and value-point
    /// options to the base.
    /// </summary>
    public class NotePrintSettingInfo : NotePrintSettingBase
    {
        /// <summary>
        /// 盖章套打直接打印/选择模板打印
        /// </summary>
        public const string JsonKey_PrintType = "printtype";

        /// <summary>
        /// 盖章套打的价值点配置
        /// </summary>
        public const string JsonKey_NotePrintAdvanced = "advantageSetting";

        /// <summary>
        /// 标准套打的价值点配置
        /// </summary>
        public const string JsonKey_WNReportAdcanced = "standardAdvantageSetting";

        /// <summary>
        /// 打印模式
        /// </summary>
        public PrintType PrintType;

        /// <summary>
        /// 各单据类型的默认套打模板设置
        /// </summary>
        public List<BillTypeSetting> DefaultSetting;

        /// <summary>
        /// NP价值点的套打设置
        /// </summary>
        public List<AdvantageSetting> NotePrintAdvancedSetting;
    }

    /// <summary>
    /// Report variant; its template id is read from the JSON field "reportNote".
    /// </summary>
    public class ReportNotePrintSettingInfo : NotePrintSettingBase
    {
        /// <summary>
        /// 标准套打模板ID
        /// </summary>
        public const string JsonKey_TemplateId = "reportNote";

        /// <summary>
        /// 标准套打模板ID
        /// </summary>
        public string TemplateId;

        /// <summary>
        /// 标准套打的价值点配置
        /// </summary>
        public List<ReportAdvantageSetting> RptAdvantageSetting;
    }

    /// <summary>
    /// Marked Serializable. Its readonly key is always "advantageSetting", the same text as
    /// NotePrintSettingInfo.JsonKey_NotePrintAdvanced.
    /// </summary>
    [Serializable]
    public class ReportAdvantageSetting
    {
        /// <summary>
        /// 是否开启
        /// </summary>
        public bool Enable;
        /// <summary>
        /// 标准套打的价值点配置
        /// </summary>
        public readonly string key = "advantageSetting";
        /// <summary>
        /// 模板ID
        /// </summary>
        public string TemplateId;
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string Printer;
        /// <summary>
        /// 是否节省纸张 使用参数
        /// </summary>
        public bool IsEconomizePaper;

        /// <summary>
        /// 是否使用纸张信息
        /// </summary>
        public bool UsePaperInfo;
    }

    /// <summary>
    /// 套打设置
    /// </summary>
    public class BillTypeSetting
    {
        /// <summary>
        /// Each bill type entry keeps its id under "key" and one field per template kind: "value",
        /// "rptvalue" and "excelvalue".
        /// </summary>
        public const string JsonKey_BillTypeId = "key";
        public const string JsonKey_NotePrintTemplate = "value";
        public const string JsonKey_WNReportTemplate = "rptvalue";
        public const string JsonKey_ExcelPrintTemplate = "excelvalue";

        /// <summary>
        /// 配置项ID
        /// </summary>
        public string BillTypeId;
        /// <summary>
        /// 盖章套打模板ID
        /// </summary>
        public string NotePrintTemplateId;
        /// <summary>
        /// 标准套打模板ID
        /// </summary>
        public string WNReportTemplateId;
        /// <summary>
        /// 表格套打模板ID
        /// </summary>
        public string ExcelPrintTemplateId;
    }

    /// <summary>
    /// 自定义的参数配置
    /// </summary>
    public class ParameterSetting
    {
        /// <summary>
        /// Key constants. MarginLeft and MarginRight start with a capital letter, unlike the other
        /// keys, so lookups must use them as written.
        /// </summary>
        public const string JsonKey_BatchPrintPageCount = "batchPrintPageCount";
        public const string JsonKey_ListSetPrintNumber = "listSetPrintNumber";
        public const string JsonKey_ShowSelectTemplate = "showSelectTemplate";

        public const string JsonKey_PaperType = "paperType";
        public const string JsonKey_PaperOrientation = "paperOrientation";
        public const string JsonKey_PaperHeight = "paperHeight";
        public const string JsonKey_PaperWidth = "paperWidth";
        public const string JsonKey_MarginTop = "marginTop";
        public const string JsonKey_MarginBottom = "marginBottom";
        public const string JsonKey_MarginLeft = "MarginLeft";
        public const string JsonKey_MarginRight = "MarginRight";

        public const string JsonKey_SingleBillPrint = "singleBillPrint";
        public const string JsonKey_MultTemplatePrintByBill = "multTemplatePrintByBill";
        public const string JsonKey_PrintFirstFilter = "printFirstFilter";

        /// <summary>
        /// 单据拆页打印
        /// </summary>
        public int BatchPrintPageCount;
        
        /// <summary>
        /// 列表设置打印份数
        /// </summary>
        public bool? ListSetPrintNumber;
        /// <summary>
        /// 开启提前选择套打模板
        /// </summary>
        public bool? ShowSelectTemplate;
        /// <summary>
        /// 单据体按行拆分打印
        /// </summary>
        public bool IsSingleBillPrint;
        /// <summary>
        /// 按单据打印
        /// </summary>
        public bool MultTemplatePrintByBill;
        /// <summary>
        /// 打印设置优先 显示上次打印的参数
        /// </summary>
        public bool PrintFirstFilter;

        /// <summary>
        /// Paper size and margin fields are 0 until assigned.
        /// </summary>
        public int PaperHeight;
        public int PaperWidth;
        public string PaperOrientation;
        public string PaperType;

        public int MarginTop;
        public int MarginBottom;
        public int MarginLeft;
        public int MarginRight;

    }

    /// <summary>
    /// Request to generate pages for one form, listing which template applies to which bill or data
    /// object.
    /// </summary>
    public class PageGenerateParam
    {
        public string FormId { get; set; }
        public List<PageItem> ItemList { get; set; }
    }

    public abstract class PageItem
    {
        /// <summary>
        /// The bill id overload builds a BillPageItem that refers to a bill by id; the
        /// DynamicObject overload builds a DataObjPageItem that carries the data itself.
        /// </summary>
        public static PageItem CreatePageItem(string templateId, string billId)
        {
            return new BillPageItem() { TemplateId = templateId, BillId = billId };
        }

        public static PageItem CreatePageItem(string templateId, Orm.DataEntity.DynamicObject dataObj)
        {
            return new DataObjPageItem() { TemplateId = templateId, DataObj = dataObj };
        }
    }

    public class BillPageItem : PageItem
    {
        public string TemplateId { get; set; }
        public string BillId { get; set; }
    }

    public class DataObjPageItem : PageItem
    {
        public DataObjPageItem()
        {
            // New data-object items ask for the primary keys in their data package to be rebuilt
            // unless the caller turns this off.
            RebuildPk = true;
        }
        public string TemplateId { get; set; }
        public Orm.DataEntity.DynamicObject DataObj { get; set; }
        /// <summary>
        /// 是否需要重建数据包中的主键值
        /// </summary>
        public bool RebuildPk { get; set; }
    }


    public class PrintLic
    {
        public PrintLicType LicType;
    }

    public class PrintTemplateSetting
    {
        /// <summary>
        /// 是否校验套打价值点
        /// </summary>
        public readonly bool ValidateNotePermission;

        /// <summary>
        /// 有权限使用的套打模板ID
        /// </summary>
        public readonly HashSet<string> PermissionNoteTemplateSet;

        /// <summary>
        /// permissionNoteSet may be null; NoteTemplateEnable then rejects every template while
        /// validation is on.
        /// </summary>
        public PrintTemplateSetting(bool validateNotePermission, HashSet<string> permissionNoteSet)
        {
            this.ValidateNotePermission = validateNotePermission;
            this.PermissionNoteTemplateSet = permissionNoteSet;
        }

        /// <summary>
        /// Returns true for any template when validation is off; otherwise only for ids in the
        /// permission set. For example, with validation on and the set {"T1"}, "T1" is enabled and
        /// "T2" is not.
        /// </summary>
        public bool NoteTemplateEnable(string tgtTemplateId)
        {
            return !this.ValidateNotePermission ||
                   (this.PermissionNoteTemplateSet != null && this.PermissionNoteTemplateSet.Contains(tgtTemplateId));
        }
    }


    /// <summary>
    /// 套打动态文本实体类，用于存储套打模板文本框中的动态文本解析值
    /// </summary>
    public class PrintDynamicItem
    {
        private Orm.DataEntity.DynamicObject dateEntity;
        private Metadata.BusinessInfo businessInfo;
        private string templateId;
        private string templateName;
        private string dateFormat; // 自定义时间
        private DateTime printDateTime;
        private string dynamicText;

        public string DynamicResult;

        /// <summary>
        /// printDateTime is taken from DateTime.Now here, so every read of PrintDateTime reports
        /// the construction time.
        /// </summary>
        public PrintDynamicItem(Orm.DataEntity.DynamicObject data, Metadata.BusinessInfo info, string noteTemplateId,
            string noteTemplateName, string runDynamicText, string dateFormat = null)
        {
            this.dateEntity = data;
            this.businessInfo = info;
            this.templateId = noteTemplateId;
            this.templateName = noteTemplateName;
            this.dynamicText = runDynamicText;
            this.printDateTime = DateTime.Now;
            this.dateFormat = dateFormat;

        }

        public Orm.DataEntity.DynamicObject DataEntity => dateEntity;
        public Metadata.BusinessInfo BusinessInfo => businessInfo;

        /// <summary>
        /// PrintDynamicKey tags expose these properties under fixed keys such as
        /// "NotePrint.TemplateId".
        /// </summary>
        [PrintDynamicKey("NotePrint.TemplateId")]
        public string TemplateId => templateId;

        [PrintDynamicKey("NotePrint.TemplateName")]
        public string TemplateName => templateName;

        /// <summary>
        /// Without dateFormat, the time uses DateTime's default ToString for the current culture;
        /// with one, such as "yyyy-MM-dd", that custom format is used.
        /// </summary>
        [PrintDynamicKey("NotePrint.PrintDateTime")]
        public string PrintDateTime => dateFormat == null ? printDateTime.ToString() : printDateTime.ToString(dateFormat);


        /// <summary>
        /// The only tagged property that can be set; it stays null unless a caller assigns it.
        /// </summary>
        [PrintDynamicKey("NotePrint.PrintUser")]
        public string PrintUser { get; set; }

        public string DynamicText => dynamicText;
    }

    /// <summary>
    /// Can be applied only to properties; Key carries the name under which a dynamic value is
    /// looked up.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    [JsonWithInstClassName]
    public class PrintDynamicKey : Attribute
    {
        /// <summary>
        /// 属性名称
        /// </summary>
        private string dynamicKey;

        public PrintDynamicKey(string key)
        {
            dynamicKey = key;
        }

        public string Key => dynamicKey;
    }
}
