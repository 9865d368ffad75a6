/*
 * Describes a print run. A PrintJob holds job-wide options such as merging, paper saving, printer
 * and batch page count, plus a list of PrintJobItem entries. Each item names one bill and the
 * template to print it with, along with sort and row selection, paper size, margins and status. An
 * item may carry a tree of PrintSelectNode entries starting at RootNode. All three types are
 * Serializable, but the job's user-defined data is left out of both binary and JSON serialization.
 * The types only hold values that their properties read and write directly.
 */
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Core.NotePrint
{
    [Serializable]
    public class PrintJob
    {
        private string _id;
        private string _formId;
        private bool _isMergedPrint;
        private bool _isEconomizePaper;
        private bool _isHorEconomizePaper;
        private bool _isVerEconomizePaper;
        private string _printer;
        private List<PrintJobItem> _printJobItems;
        private int _batchPrintPageCount;
        private bool _isSingleBillPrint;
        /// <summary>
        /// NonSerialized drops this collection from binary serialization, and the JsonIgnore on its
        /// property drops it from Json.NET output, so it is null after either round trip.
        /// </summary>
        [NonSerialized]
        private DynamicObjectCollection userDefineData;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string FormId
        {
            get { return _formId; }
            set { _formId = value; }
        }

        public bool IsMergedPrint
        {
            get { return _isMergedPrint; }
            set { _isMergedPrint = value; }
        }

        public bool IsEconomizePaper
        {
            get { return _isEconomizePaper; }
            set { _isEconomizePaper = value; }
        }

        public bool IsHorEconomizePaper
        {
            get { return _isHorEconomizePaper; }
            set { _isHorEconomizePaper = value; }
        }

        public bool IsVerEconomizePaper
        {
            get { return _isVerEconomizePaper; }
            set { _isVerEconomizePaper = value; }
        }

        public string Printer
        {
            get { return _printer; }
            set { _printer = value; }
        }

        /// <summary>
        /// Null until set; nothing here creates the list.
        /// </summary>
        public List<PrintJobItem> PrintJobItems
        {
            get { return _printJobItems; }
            set { _printJobItems = value; }
        }

        public int BatchPrintPageCount
        {
            get { return _batchPrintPageCount; }
            set { _batchPrintPageCount = value; }
        }

        public bool IsSingleBillPrint
        {
            get { return _isSingleBillPrint; }
            set { _isSingleBillPrint = value; }
        }

        [JsonIgnore]
        public DynamicObjectCollection UserDefineData
        {
            set { userDefineData = value; }
            get { return userDefineData; }
        }

        /// <summary>
        /// DefaultValue only tells serializers and designers what the default is; the false value
        /// itself comes from the initializer.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool EnablePersistent = false;

        /// <summary>
        /// Null until set.
        /// </summary>
        public List<NotePagePersistentInfo> PersistentPrintTaskList;

        /// <summary>
        /// The attribute assigns nothing; a new job starts with false only because that is the bool
        /// default.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IgnoreUpdatePrintParameter { get; set; }

        /// <summary>
        /// 配置商城单据打印长服务用
        /// </summary>
        public bool IsToBPSite { get; set; }

        /// <summary>
        /// 配置商城单据打印长服务用
        /// </summary>
        public string PrintCrossId { get; set; }

        /// <summary>
        /// 配置商城单据打印长服务用
        /// </summary>
        public string PrintCrossEntryId { get; set; }

        /// <summary>
        /// 配置商城单据打印打印次数验证
        /// </summary>
        public bool IsValidatePrintActionCount { get; set; }

        /// <summary>
        /// 配置商城单据打印单据状态验证
        /// </summary>
        public bool IsValidatePrintAction { get; set; }
    }

    [Serializable]
    public class PrintJobItem
    {
        /// <summary>
        /// Root of an optional tree of selected entities, null when no tree is given.
        /// </summary>
        public PrintSelectNode RootNode;

        public IgnoreType IgnoreVerification;

        private string _billId;
        private string _templateId;
        private string _formId;
        private string _billTypeId;
        private string _sortSqlString;
        private Dictionary<string, string> _selectEntryID;
        private string _etySortSql;
        private List<string> _selectedEtyIds;
        private string _operateName;
        private string _logValue;
        private bool _isNotPrintAll;
        private bool _usePaperInfo;
        private string _paperName;
        private int _paperHeight;
        private int _paperWidth;
        private string _paperOrientation;
        private int _marginTop;
        private int _marginBottom;
        private int _marginLeft;
        private int _marginRight;
        private string _docStatus;
        private PrintStatus _printStatus;
        private string _printJobItemId;

        public bool IsBackgroundPrintTask { get; set; }

        public string PrintJobId { get; set; }

        public bool IsGenerateCatalogue { get; set; }

        /// <summary>
        /// PrintJobSort and TemplateSort are plain ints that default to 0; nothing here keeps them
        /// unique or ordered.
        /// </summary>
        public int PrintJobSort { get; set; }
        public int TemplateSort { get; set; }
        public RuntimeTrackInfo TrackInfo;

        /// <summary>
        /// Every constructor assigns a new GUID to _printJobItemId, so each item has its own id
        /// from creation.
        /// </summary>
        public PrintJobItem()
        {
            _printJobItemId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// All other fields keep their defaults: null strings and collections, zero sizes and
        /// margins, and false flags.
        /// </summary>
        public PrintJobItem(string billID, string noteTemplateId)
        {
            this._billId = billID;
            this._templateId = noteTemplateId;
            _printJobItemId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Same as the two-argument form, but also records the bill type.
        /// </summary>
        public PrintJobItem(string billID, string noteTemplateId, string billTypeId)
        {
            this._billId = billID;
            this._templateId = noteTemplateId;
            this._billTypeId = billTypeId;
            _printJobItemId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Read-only, so the id can't change after construction. Binary serialization keeps it
        /// because the private field is serialized.
        /// </summary>
        public string PrintJobItemId
        {
            get { return _printJobItemId; }
        }

        public string BillId
        {
            get { return _billId; }
            set { _billId = value; }
        }

        public string FormId
        {
            get { return _formId; }
            set { _formId = value; }
        }

        public string EtySortSql
        {
            get { return _etySortSql; }
            set { _etySortSql = value; }
        }

        public string TemplateId
        {
            get { return _templateId; }
            set { _templateId = value; }
        }

        public string BillTypeId
        {
            get { return _billTypeId; }
            set { _billTypeId = value; }
        }

        /// <summary>
        /// Backed by _sortSqlString.
        /// </summary>
        public string SortString
        {
            get { return _sortSqlString; }
            set { _sortSqlString = value; }
        }

        /// <summary>
        /// Exposes _selectEntryID under a different name and is null until set.
        /// </summary>
        public Dictionary<string, string> SelectRowIDs
        {
            get { return _selectEntryID; }
            set { _selectEntryID = value; }
        }

        public List<string> SelectedEtyIds
        {
            get { return _selectedEtyIds; }
            set { _selectedEtyIds = value; }
        }

        public string OperateName
        {
            get { return _operateName; }
            set { _operateName = value; }
        }

        public string LogValue
        {
            get { return _logValue; }
            set { _logValue = value; }
        }

        public bool IsNotPrintAll
        {
            get { return _isNotPrintAll; }
            set { _isNotPrintAll = value; }
        }

        public string PaperName
        {
            get { return _paperName; }
            set { _paperName = value; }
        }

        /// <summary>
        /// Paper and margin values are plain ints with no unit or range enforced here, and they
        /// default to 0.
        /// </summary>
        public int PaperHeight
        {
            get { return _paperHeight; }
            set { _paperHeight = value; }
        }

        public int PaperWidth
        {
            get { return _paperWidth; }
            set { _paperWidth = value; }
        }

        public string PaperOrientation
        {
            get { return _paperOrientation; }
            set { _paperOrientation = value; }
        }

        /// <summary>
        /// Set independently of the paper and margin values; nothing here ties them together.
        /// </summary>
        public bool UsePaperInfo
        {
            get { return _usePaperInfo; }
            set { _usePaperInfo = value; }
        }

        public int MarginTop
        {
            get { return _marginTop; }
            set { _marginTop = value; }
        }

        public int MarginBottom
        {
            get { return _marginBottom; }
            set { _marginBottom = value; }
        }

        public int MarginLeft
        {
            get { return _marginLeft; }
            set { _marginLeft = value; }
        }

        public int MarginRight
        {
            get { return _marginRight; }
            set { _marginRight = value; }
        }

        public string DocStatus
        {
            get { return _docStatus; }
            set { _docStatus = value; }
        }

        /// <summary>
        /// Backed by _printStatus and defaults to the enum's zero value.
        /// </summary>
        public PrintStatus PrintStaus
        {
            get { return this._printStatus; }
            set { _printStatus = value; }
        }
    }

    /// <summary>
    /// Tree node made of a primary key value and an entity key, with SelectNode holding the
    /// children; a null or empty SelectNode makes a leaf.
    /// </summary>
    [Serializable]
    public class PrintSelectNode
    {
        public string PrimaryKeyValue;
        public string EntityKey;
        public List<PrintSelectNode> SelectNode;
    }
}
