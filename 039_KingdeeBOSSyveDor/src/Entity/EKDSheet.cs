/*
 * Wraps one sheet of a report instance: its identity, period, currency and display metadata, plus
 * the sheet content as zipped spreadsheet XML in FRptContent. Most methods unzip that content and
 * parse it. Some then read from it (the data model, item cells, REF checks); others rewrite one
 * node (DataArea, StyleModels) and zip the document back. The WorkBook property keeps a parsed
 * workbook cached in book and copies metadata between the entity and the workbook's first sheet in
 * both directions, and ResetBook drops that cache. ISerializable writes every field under fixed
 * keys, and CREKDSheet reuses all of it under another table alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.SyveDor.Entity
{

    /// <summary>
    /// 报表实例中的Sheet页面
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "t_gartedor_sheet")]
    public class EKDSheet : ISerializable
    {
        #region 字段定义
        /// <summary>
        /// 报表实例ID
        /// </summary>
        private Guid mFRptID = Guid.Empty;
        /// <summary>
        /// 报表Sheet实例ID
        /// </summary>
        private Guid mFSheetID = Guid.Empty;
        /// <summary>
        /// 报表的名称
        /// </summary>
        private string mFName;
        /// <summary>
        /// 报表内容
        /// </summary>
        private byte[] mFRptContent;
        /// <summary>
        /// Sheet 类型，区分取数模板、明细表、汇总表
        /// </summary>
        private GARTEDOREnums.enuSheetType mFSheetType = GARTEDOREnums.enuSheetType.NetData;
        /// <summary>
        /// 报表对应账簿的ID
        /// </summary>
        private long mFBookID = 0;
        /// <summary>
        /// 报表对应的年份
        /// </summary>
        private int mYear;
        /// <summary>
        /// 报表对应的期间
        /// </summary>
        private int mPeriod;
        /// <summary>
        /// 日期类型
        /// </summary>
        private GARTEDOREnums.enuCycle mCycleId = GARTEDOREnums.enuCycle.Undefined;
        /// <summary>
        /// 日期
        /// </summary>
        private DateTime mDay = new DateTime(1900,1,1);
        /// <summary>
        /// 币别
        /// </summary>
        private long mFCurrencyID = 0;
        /// <summary>
        /// 在报表实例sheet集合中的下标，方便调整sheet页面
        /// </summary>
        private int mFIndex = 0;
        /// <summary>
        /// 抽样类型
        /// </summary>
        private bool mFIsSummaryTSheet = false;
        /// <summary>
        /// 抽样实例
        /// </summary>
        private Guid mFSampleID = Guid.Empty;
        /// <summary>
        /// Sheet抽样实例
        /// </summary>
        private Guid mFSampleSheetID = Guid.Empty;

        /// <summary>
        /// 币别单位
        /// </summary>
        private long mFCurrUnit = 1;
        /// <summary>
        /// 公式参数
        /// </summary>
        private FormulaDefaultParams mSheetFormulaDefaultParams;


        /// <summary>
        /// Creates an empty recalculation result so SheetRecalulateResult is not null on a new
        /// sheet. The deserialization constructor does not run this and takes whatever the stream
        /// holds instead.
        /// </summary>
        public EKDSheet()
        {
            this.mSheetRecalulateResult = new EKDSheetRecalulateResult();
        }

        /// <summary>
        /// 取数底稿类型
        /// </summary>
        private int mFItemClassID = 0;
        /// <summary>
        /// 取数底稿实体ID
        /// </summary>
        private int mFItemID = 0;
        /// <summary>
        /// Sheet页是否要进行显示
        /// </summary>
        private bool mIsVisible = true;
        /// <summary>
        /// 存储WorkBook
        /// </summary>
        private GARTEDORWorkBook book = null;


        /// <summary>
        /// Like visibility, the lock flag lives on the entity and is copied to and from sheet 0 by
        /// the WorkBook property.
        /// </summary>
        private bool mIsLocked = false;
        #endregion

        #region 属性定义

        #region 主键

        /// <summary>
        /// 报表实例Sheet ID
        /// </summary>
        [SimpleProperty(PrimaryKey = true)]
        public Guid FSheetID
        {
            get
            {
                return mFSheetID;
            }
            set
            {
                mFSheetID = value;
            }
        }

        /// <summary>
        /// 报表实例ID
        /// </summary>
        public Guid FRptID
        {
            get
            {
                return mFRptID;            
            }

            set
            {
                mFRptID = value;
            }
        }
        #endregion

        /// <summary>
        /// sheet 名称
        /// </summary>
        [SimpleProperty(Alias = "FSheetName")]
        public string FName
        {
            get { return mFName; }
            set { mFName = value; }
        }
        /// <summary>
        /// Sheet的二进制内容
        /// </summary>
        [SimpleProperty]
        public byte[] FRptContent
        {
            // Assigning the zipped bytes directly does not clear a workbook already parsed through
            // WorkBook. Call ResetBook afterwards if the cached book must reflect the new content.
            get { return mFRptContent; }
            set { mFRptContent = value; }
        }
        /// <summary>
        /// Sheet类型
        /// </summary>
        [SimpleProperty(DbType = System.Data.DbType.Int32)]
        public GARTEDOREnums.enuSheetType FSheetType
        {
            // Stored as Int32 per the DbType setting, so changing enum member values changes the
            // meaning of stored rows.
            get { return mFSheetType; }
            set { mFSheetType = value; }
        }
        /// <summary>
        /// 坐标值，用于报表移动
        /// </summary>
        [SimpleProperty]
        public int FIndex
        {
            // Only the WorkBook setter updates this from the sheet; the getter does not push it
            // onto the parsed sheet.
            get { return mFIndex; }
            set { mFIndex = value; }
        }
        /// <summary>
        /// sheet年份
        /// </summary>
        [SimpleProperty]
        public int FYear
        {
            get { return mYear; }
            set { mYear = value; }
        }
        /// <summary>
        /// sheet月份
        /// </summary>
        [SimpleProperty]
        public int FPeriod
        {
            get { return mPeriod; }
            set { mPeriod = value; }
        }
        /// <summary>
        /// 取数日期
        /// </summary>
        [SimpleProperty]
        public DateTime FDay
        {
            // Falls back to 1900-01-01 from the field initialiser when no date has been set.
            get { return mDay; }
            set { mDay = value; }
        }
        /// <summary>
        /// 取数的日期类型，年月日
        /// </summary>
        [SimpleProperty(Alias = "FSheetCycleID", DbType = System.Data.DbType.Int32)]
        public GARTEDOREnums.enuCycle FCycleID
        {
            get { return mCycleId; }
            set { mCycleId = value; }
        }
        /// <summary>
        /// sheet使用的币别
        /// </summary>
        [SimpleProperty]
        public long FCurrencyID
        {
            get { return mFCurrencyID; }
            set { mFCurrencyID = value; }
        }

        /// <summary>
        /// 币别单位
        /// </summary>
        [SimpleProperty(Alias = "FSheetCurrUnit")]
        public long FCurrUnit
        {
            get { return mFCurrUnit; }
            set { mFCurrUnit = value; }
        }

        /// <summary>
        /// 赋值抽样实例ID
        /// </summary>
        [SimpleProperty(Alias = "FSheetSampleID")]
        public Guid FSampleID
        {
            get { return mFSampleID; }
            set { mFSampleID = value; }
        }

        /// <summary>
        /// 赋值sheet抽样实例ID
        /// </summary>
        [SimpleProperty(Alias = "FSampleSheetID")]
        public Guid FSampleSheetID
        {
            get { return mFSampleSheetID; }
            set { mFSampleSheetID = value; }
        }
        /// <summary>
        /// 抽样模板，在sheet权限处理使用
        /// </summary>
        public bool FIsSummaryTSheet
        {
            get { return mFIsSummaryTSheet; }
            set { mFIsSummaryTSheet = value; }
        }
        /// <summary>
        /// Sheet页是否显示
        /// </summary>
        public bool FIsVisible
        {
            get { return mIsVisible; }
            set { mIsVisible = value; }
        }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool FIsLocked
        {
            get { return mIsLocked; }
            set { mIsLocked = value; }
        }
        /// <summary>
        /// 底稿实例
        /// </summary>
        public GARTEDORWorkBook WorkBook
        {
            get
            {
                // The workbook is parsed lazily on first access and cached in book until ResetBook
                // runs or the setter replaces it. Later changes to the entity's properties are not
                // copied onto an already cached sheet.
                if (book == null)
                {
                    // Content that the setter zipped from SaveXml is unzipped back to that XML and
                    // parsed. The entity's metadata then overwrites the matching fields of sheet
                    // 0, so the entity, not the stored XML, decides year, period, IDs and flags.
                    KDZipLib zip = new KDZipLib();
                    book = GARTEDORWorkBook.Parse(zip.UnZip(this.mFRptContent));
                    KDSheet sheet = book.GetSheet(0);
                    sheet.FCycleID = this.FCycleID;
                    sheet.FPeriod = this.FPeriod;
                    sheet.FDay = this.FDay;
                    sheet.FYear = this.FYear;
                    sheet.FRptID = this.FRptID;
                    sheet.FSheetID = this.FSheetID;
                    sheet.FName = this.FName;
                    sheet.FCurrencyID = this.FCurrencyID;
                    sheet.FSheetType = this.FSheetType;
                    sheet.FSampleID = this.FSampleID;
                    sheet.FIsSummaryTSheet = this.FIsSummaryTSheet;
                    sheet.FCurrUnit = this.FCurrUnit;
                    sheet.FIsVisible = this.FIsVisible;
                    sheet.FIsLocked = this.FIsLocked;
                }
                return this.book;
            }
            set
            {
                // Works the other way round from the getter: sheet 0's metadata, including FIndex,
                // is copied onto the entity. The whole workbook is then saved to XML and zipped
                // into FRptContent, keeping bytes and cache in step.
                this.book = value;
                // The value must be non-null and hold at least one sheet. Only sheet 0 is
                // consulted, so metadata on any other sheet is ignored.
                KDSheet sheet = value.GetSheet(0);
                this.FIndex = sheet.FIndex;
                this.FCycleID = sheet.FCycleID;
                this.FPeriod = sheet.FPeriod;
                this.FDay = sheet.FDay;
                this.FYear = sheet.FYear;
                this.FRptID = sheet.FRptID;
                this.FSheetID = sheet.FSheetID;
                this.FName = sheet.FName;
                this.FCurrencyID = sheet.FCurrencyID;
                this.FSheetType = sheet.FSheetType;
                this.FSampleID = sheet.FSampleID;
                this.FIsSummaryTSheet = sheet.FIsSummaryTSheet;
                this.FCurrUnit = sheet.FCurrUnit;
                this.FIsVisible = sheet.FIsVisible;
                this.FIsLocked = sheet.FIsLocked;
                KDZipLib zip = new KDZipLib();
                this.mFRptContent = zip.Zip(value.SaveXml());
            }
        }
        /// <summary>
        /// Sheet的重算结果
        /// </summary>
        private EKDSheetRecalulateResult mSheetRecalulateResult;


        /// <summary>
        /// 获取Sheet的重算结果
        /// </summary>
        public EKDSheetRecalulateResult SheetRecalulateResult
        {
            get
            {
                return this.mSheetRecalulateResult;
            }
            set
            {
                this.mSheetRecalulateResult = value;
            }
        }
        /// <summary>
        /// sheet公式参数
        /// </summary>
        public FormulaDefaultParams SheetFormulaDefaultParams
        {
            get { return this.mSheetFormulaDefaultParams; }
            set { this.mSheetFormulaDefaultParams = value; }
        }
        #endregion

        #region 扩展方法
        /// <summary>
        /// 取得Sheet的数据模型
        /// </summary>
        /// <returns></returns>
        public KDDefaultSheetDataModel GetDefaultDataModel()
        {
            // Stays null when there is no content; otherwise the model wraps only one DataArea of
            // the stored document.
            KDDefaultSheetDataModel sheetDataModel = null;
            if (this.FRptContent != null)
            {
                KDZipLib zipLib = new KDZipLib();
                byte[] docContent = zipLib.UnZip(this.FRptContent);
                using (var stream = new System.IO.MemoryStream(docContent))
                {
                    System.Xml.XmlDocument templateDoc = XmlUtil.LoadXmlSafely(stream);
                    // SelectSingleNode returns the first DataArea under /Spread/Data/Sheets/Sheet.
                    // If there is none, the attribute reads below throw a NullReferenceException.
                    var dataAreaNode = templateDoc.SelectSingleNode("/Spread/Data/Sheets/Sheet/DataArea");
                    System.Text.StringBuilder xml = new System.Text.StringBuilder();
                    xml.AppendLine("<?xml version=\"1.0\"?>");
                    // Copies the size attributes into the wrapper: rows="20" columns="8" yields a
                    // DataModel root with rows="20" columns="8" around the DataArea's inner XML,
                    // the shape SetDefaultDataModel reads back.
                    xml.AppendLine(string.Format("<DataModel rows=\"{0}\" columns=\"{1}\">", dataAreaNode.Attributes["rows"].Value, dataAreaNode.Attributes["columns"].Value));
                    xml.AppendLine(dataAreaNode.InnerXml);
                    xml.AppendLine("</DataModel>");

                    sheetDataModel = new KDDefaultSheetDataModel(xml.ToString());
                }
            }
            return sheetDataModel;
        }

        public void SetDefaultDataModel(KDDefaultSheetDataModel dataModel)
        {
            // With no content nothing happens, and the cached workbook is left as it was.
            if (this.FRptContent != null)
            {
                KDZipLib zipLib = new KDZipLib();
                byte[] docContent = zipLib.UnZip(this.FRptContent);

                using (var stream = new System.IO.MemoryStream(docContent))
                {
                    //得到报表模板的Xml对象
                    System.Xml.XmlDocument templateDoc = XmlUtil.LoadXmlSafely(stream);
                    //找到报表模板的数据节点
                    var dataAreaNode = templateDoc.SelectSingleNode("/Spread/Data/Sheets/Sheet/DataArea");
                    //得到数据模型的XML对象
                    System.Xml.XmlDocument dataModelDoc = XmlUtil.LoadXmlSafely(dataModel.GetXml());
                    //找到数据模型的XML节点
                    var dataModelNode = dataModelDoc.SelectSingleNode("/DataModel");

                    // If the model XML has no DataModel root, the DataArea stays unchanged, but
                    // the document is still rewritten and rezipped below.
                    if (dataModelNode != null)
                    {
                        //去除dataModel中的CustomFunctions结点。
                        var customFunctionsNode = dataModelNode.SelectSingleNode("/DataModel/CustomFunctions");
                        if (customFunctionsNode != null)
                        {
                            // The absolute path only finds CustomFunctions as a direct child of
                            // the root, which is why removing it from dataModelNode itself works.
                            dataModelNode.RemoveChild(customFunctionsNode);
                        }

                        //替换报表模板中的DataArea节点内容为数据模型节点内容
                        string strCxnXML = dataModelNode.InnerXml;
                        // Each Replace puts a space before an opening tag: "<Cell><Data>1</Data>"
                        // becomes "<Cell> <Data>1</Data>". Closing tags such as "</Data" do not
                        // contain "<Data" and are left untouched.
                        strCxnXML = strCxnXML.Replace("<Data", " <Data");
                        strCxnXML = strCxnXML.Replace("<Formula", " <Formula");
                        strCxnXML = strCxnXML.Replace("<Tag", " <Tag");
                        strCxnXML = strCxnXML.Replace("<Note", " <Note");
                        dataAreaNode.InnerXml = strCxnXML;
                        // The DataArea's size now follows the model, and both attributes must
                        // already exist on each node or this line throws.
                        dataAreaNode.Attributes["rows"].Value = dataModelNode.Attributes["rows"].Value;
                        dataAreaNode.Attributes["columns"].Value = dataModelNode.Attributes["columns"].Value;
                    }
                    // 将xmldocument对象转化为内存流中的byte[],xmldocument的technic存在问题，直接write未记住编码信息
                    using (var ms = new System.IO.MemoryStream())
                    {
                        // The document is written through an XmlTextWriter using UTF8, and those
                        // bytes are zipped to replace FRptContent.
                        using (var xtw = new System.Xml.XmlTextWriter(ms, System.Text.Encoding.UTF8))
                        {
                            templateDoc.WriteContentTo(xtw);
                            xtw.Flush();
                            ms.Position = 0;
                            this.FRptContent = zipLib.Zip(ms.ToArray());
                        }
                    }
                }
                //清理底稿缓存
                this.ResetBook();
            }
        }

        /// <summary>
        /// 重置模板样式
        /// </summary>
        /// <param name="strSheetStyleXml"></param>
        public void SetDefaultStyleModel(string strSheetStyleXml)
        {
            // Unlike SetDefaultDataModel, this method does not call ResetBook. A workbook already
            // parsed through WorkBook keeps its old styles until ResetBook is called.
            if (this.FRptContent != null)
            {
                KDZipLib zipLib = new KDZipLib();
                byte[] docContent = zipLib.UnZip(this.FRptContent);

                using (var stream = new System.IO.MemoryStream(docContent))
                {
                    //得到报表模板的Xml对象
                    System.Xml.XmlDocument templateDoc = XmlUtil.LoadXmlSafely(stream);
                    //找到报表模板的数据节点
                    var styleModeNode = templateDoc.SelectSingleNode("/Spread/Presentation/Sheets/Sheet/StyleModels");
                    // When the document has no StyleModels node, the given style XML is ignored
                    // and the document is rezipped without changes.
                    if (styleModeNode != null)
                    {
                        // The string is set as raw inner XML, so it must be a well-formed fragment
                        // or the assignment throws.
                        styleModeNode.InnerXml = strSheetStyleXml;
                    }
                    // 将xmldocument对象转化为内存流中的byte[],xmldocument的technic存在问题，直接write未记住编码信息
                    using (var ms = new System.IO.MemoryStream())
                    {
                        using (var xtw = new System.Xml.XmlTextWriter(ms, System.Text.Encoding.UTF8))
                        {
                            templateDoc.WriteContentTo(xtw);
                            xtw.Flush();
                            ms.Position = 0;
                            this.FRptContent = zipLib.Zip(ms.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 清除解析缓存对象
        /// </summary>
        public void ResetBook()
        {
            // Only the cache is cleared; the next WorkBook read parses FRptContent again.
            this.book = null;
        }

        /// <summary>
        /// Holds a lazy query over one parsed document, not a list, so each enumeration rescans
        /// that same document.
        /// </summary>
        private IEnumerable<System.Xml.Linq.XElement> _itemCells;
        /// <summary>
        /// 读取报表中引用报表项目的单元格
        /// </summary>
        /// <param name="reCalculate">是否重新计算</param>
        /// <returns></returns>
        public IEnumerable<System.Xml.Linq.XElement> GetItemCells(bool reCalculate = false)
        {
            // Returns the cached query unless reCalculate is true or nothing is cached yet.
            // Content changed since then is seen only after a call with reCalculate true.
            if (!reCalculate && _itemCells != null) return _itemCells;
            _itemCells = GetItemCells();
            return _itemCells;
        }
        private IEnumerable<System.Xml.Linq.XElement> GetItemCells()
        {
            KDZipLib zipLib = new KDZipLib();
            byte[] docContent = zipLib.UnZip(this.FRptContent);

            using (var stream = new System.IO.MemoryStream(docContent))
            {
                // The document is fully loaded before the stream is disposed, so the lazy query
                // returned below stays usable after the using block.
                System.Xml.Linq.XDocument xmldoc = System.Xml.Linq.XDocument.Load(stream);
                // Matches Tag elements by local name, ignoring namespaces, whose text starts with
                // one of seven prefixes. StartsWith is case-sensitive, so "DItem(1)" matches while
                // "ditem(1)" does not.
                return xmldoc.Descendants().Where(el=>el.Name.LocalName=="Tag" && (el.Value.StartsWith("Item(") || el.Value.StartsWith("DItem(")||el.Value.StartsWith("GZDGItem(")
                    ||el.Value.StartsWith("AItem(") || el.Value.StartsWith("ADItem(")||el.Value.StartsWith("SDItem(")||el.Value.StartsWith("SFItem(")));
            }
        }

        /// <summary>
        /// 判断是否存在REF函数
        /// </summary>
        /// <returns></returns>
        public bool IsExistsREF()
        {
            // Nothing is cached here; each call unzips and parses the content again.
            KDZipLib zipLib = new KDZipLib();
            byte[] docContent = zipLib.UnZip(this.FRptContent);
            using (var stream = new System.IO.MemoryStream(docContent))
            {
                System.Xml.Linq.XDocument xmldoc = System.Xml.Linq.XDocument.Load(stream);
                // Uppercasing makes the check case-insensitive, and IndexOf finds the text
                // anywhere in the formula, so "=a1+ref(B2)" counts. "REF_F(" is tested separately
                // because "REF(" does not occur inside it.
                return xmldoc.Descendants().Any(el => el.Name.LocalName == "Formula" && (el.Value.ToUpperInvariant().IndexOf("REF(") > -1 || el.Value.ToUpperInvariant().IndexOf("REF_F(") > -1));
            }
        }

        /// <summary>
        /// 判断是否存在引用报表项目的公式
        /// </summary>
        /// <returns></returns>
        public bool IsExistsItemFormula()
        {
            KDZipLib zipLib = new KDZipLib();
            byte[] docContent = zipLib.UnZip(this.FRptContent);
            using (var stream = new System.IO.MemoryStream(docContent))
            {
                System.Xml.Linq.XDocument xmldoc = System.Xml.Linq.XDocument.Load(stream);
                // Uses the same predicate as GetItemCells, but Any stops at the first match
                // instead of returning a sequence.
                return xmldoc.Descendants().Any(el => el.Name.LocalName == "Tag" && (el.Value.StartsWith("Item(") || el.Value.StartsWith("DItem(") || el.Value.StartsWith("GZDGItem(")
                    || el.Value.StartsWith("AItem(") || el.Value.StartsWith("ADItem(") || el.Value.StartsWith("SDItem(") || el.Value.StartsWith("SFItem(")));
            }
        }
        #endregion

        #region 序列化和反序列化
        /// <summary>
        /// 序列化构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EKDSheet(SerializationInfo info, StreamingContext context)
        {
            // Deserialization does not run the default constructor, so each field is set here.
            // Each Get call throws if its key is missing from the stream.
            this.mFIndex = info.GetInt32("mFIndex");
            this.mCycleId = (GARTEDOREnums.enuCycle)info.GetInt32("mCycleID");
            this.mYear = info.GetInt32("mYear");
            this.mPeriod = info.GetInt32("mPeriod");
            this.mDay = info.GetDateTime("mDay");
            // The Guids were written as strings by GetObjectData and are parsed back here.
            this.mFRptID = new Guid(info.GetString("mFRptID"));
            this.mFSheetID = new Guid(info.GetString("mFSheetID"));
            this.mFName = info.GetString("mFName");
            this.mFRptContent = info.GetValue("mFRptContent", typeof(byte[])) as byte[];
            this.mFSheetType = (GARTEDOREnums.enuSheetType)info.GetInt32("mFSheetType");
            this.mFBookID = info.GetInt64("mFBookID");
            this.mFCurrencyID = info.GetInt64("mFCurrencyID");
            this.mFSampleID = new Guid(info.GetString("mFSampleID"));
            this.mFSampleSheetID = new Guid(info.GetString("mFSampleSheetID"));
            this.mFItemClassID = info.GetInt32("mFItemClassID");
            this.mFItemID = info.GetInt32("mFItemID");
            this.mFCurrUnit = info.GetInt64("mFCurrUnit");
            // The as-casts yield null rather than throwing when the stored object has another
            // type, and a null that was written comes back as null.
            this.mSheetRecalulateResult = info.GetValue("mSheetRecalulateResult", typeof(EKDSheetRecalulateResult)) as EKDSheetRecalulateResult;
            this.mIsVisible = info.GetBoolean("mIsVisible");
            this.mIsLocked = info.GetBoolean("mIsLocked");
            // mFIsSummaryTSheet is the only optional key. Scanning the entries lets a stream
            // without it deserialize, keeping the default false.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "mFIsSummaryTSheet")
                {
                    this.mFIsSummaryTSheet = info.GetBoolean(entry.Name);
                }
            }
            this.mSheetFormulaDefaultParams = info.GetValue("mSheetFormulaDefaultParams", typeof(FormulaDefaultParams)) as FormulaDefaultParams;
            return;
        }
        /// <summary>
        /// 序列化函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes every field, including mFBookID, mFItemClassID and mFItemID, which have no
            // public property here and survive a round trip only through these keys.
            info.AddValue("mFRptID", this.mFRptID.ToString());
            info.AddValue("mFSheetID", this.mFSheetID.ToString());
            info.AddValue("mFName", this.mFName);
            // Only the zipped content is written; the cached workbook in book is not. It is
            // rebuilt from these bytes on the next WorkBook read.
            info.AddValue("mFRptContent", this.mFRptContent);
            // The enums go out as int to match the GetInt32 casts in the serialization
            // constructor.
            info.AddValue("mFSheetType", (int)this.mFSheetType);
            info.AddValue("mCycleID", (int)this.mCycleId);
            info.AddValue("mYear", this.mYear);
            info.AddValue("mPeriod", this.mPeriod);
            info.AddValue("mDay", this.mDay);
            info.AddValue("mFBookID", this.mFBookID);
            info.AddValue("mFCurrencyID", this.mFCurrencyID);
            info.AddValue("mFIndex", this.mFIndex);
            info.AddValue("mFSampleID", this.mFSampleID.ToString());
            info.AddValue("mFSampleSheetID", this.mFSampleSheetID.ToString());
            info.AddValue("mFItemClassID", this.mFItemClassID);
            info.AddValue("mFItemID", this.mFItemID);
            info.AddValue("mFCurrUnit", this.mFCurrUnit);
            info.AddValue("mSheetRecalulateResult", this.mSheetRecalulateResult);
            info.AddValue("mIsVisible", this.mIsVisible);
            info.AddValue("mIsLocked", this.mIsLocked);
            info.AddValue("mFIsSummaryTSheet", this.mFIsSummaryTSheet);
            info.AddValue("mSheetFormulaDefaultParams", this.mSheetFormulaDefaultParams);

            return;
        }
        #endregion


    }

    /// <summary>
    /// 穿透报表sheet类
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_CR_SHEET")]
    public class CREKDSheet : EKDSheet
    {
        /// <summary>
        /// Adds no fields of its own; it differs from EKDSheet only by the T_CR_SHEET alias on the
        /// class.
        /// </summary>
        public CREKDSheet() : base() { }
        /// <summary>序列化构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CREKDSheet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Only delegates to the base, so a CREKDSheet serializes exactly the EKDSheet keys.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

       
    }
}
