/*
 * Models a spreadsheet report as a list of EKDSheet objects plus header fields (organisation,
 * period, currency, audit and status data), most of them marked with the ORM's SimpleProperty
 * attribute. The WorkBook property is computed: each read merges every sheet's book into a new
 * GARTEDORWorkBook, and each write splits a book back into newly created sheets. A change made on
 * the merged book, such as its Tag, therefore lasts only after the book is assigned back. For
 * display and export, TurnToSpread loads the Blob XML into an FpSpread control, InitGARTEDORStyle
 * applies the compressed FRptStyle payload, and GetJSON or GetSheetXML reshape the control's saved
 * XML into a panel JSON or a single-sheet document. Item formulas in sheet cells are parsed by
 * their prefix into pipe-separated keys, which GetEDalvaViaItemList, GetSameEDalvaViaItemList and
 * GetRptItemToDataSet use to collect, match and tabulate amounts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Runtime.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.MeldaRo.Enums;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Xml.Linq;
using System.IO;
using System.Xml;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS.SyveDor.BusinessClass;
using static Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums;
using System.Linq;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// 报表对象
    /// </summary>
    [Serializable]
    [DataEntityType(Alias = "T_GARTEDOR_RPT")]
    [HotUpdate]
    public class EDalvaVia
    {
        #region 构造
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static EDalvaVia()
        {
            // Runs once, before the first instance or static member is used. It loads the named
            // assembly into the application domain. Any exception from the load is swallowed, so a
            // missing assembly never stops the type from initialising.
            try { System.Reflection.Assembly.Load("Kingdee.BOS.GARTEDORSpreadLicense"); } catch { }
        }

        /// <summary>
        /// 创建指定页签数的报表对象
        /// </summary>
        /// <param name="initSheetCount"></param>
        public EDalvaVia(int initSheetCount)
        {
            // A count of zero or less, which the parameterless constructor passes, creates no
            // sheets. Sheets stays an empty list and the WorkBook getter returns null until sheets
            // are added or a book is assigned.
            if (initSheetCount > 0)
            {
                // Assigning WorkBook runs the setter, which splits the new book and rebuilds
                // Sheets with one EKDSheet per book sheet. The loop below therefore works on the
                // sheets created by this line.
                this.WorkBook = new GARTEDORWorkBook("Book", initSheetCount);

                // Each sheet's default data model is read, resized and stored back with
                // SetDefaultDataModel. The sheet keeps the new grid size only because of that last
                // write.
                foreach (EKDSheet sheet in Sheets)
                {
                    KDDefaultSheetDataModel ekdSheetdm = sheet.GetDefaultDataModel();
                    ekdSheetdm.LoadFormulas(true);
                    DefaultSheetDataModel sheetdm = ekdSheetdm.DataModel;
                    int cCount = DefColumnCount;
                    int rCount = DefRowCount;
                    // AddColumns and AddRows insert at index 0. Setting RowCount and ColumnCount
                    // afterwards fixes the grid at exactly DefRowCount by DefColumnCount (50 by
                    // 50) whatever size the model started with.
                    sheetdm.AddColumns(0, cCount);
                    sheetdm.AddRows(0, rCount);
                    ekdSheetdm.DataModel = sheetdm;
                    sheetdm.RowCount = DefRowCount;
                    sheetdm.ColumnCount = DefColumnCount;
                    sheet.SetDefaultDataModel(ekdSheetdm);
                }
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EDalvaVia(SerializationInfo info, StreamingContext context)
        {
            // Reads back the keys that GetObjectData writes, so the key names in both methods must
            // stay identical. The report id round-trips as a string and is parsed back into a
            // Guid. Fields without a key here (description, creator, dates, version, style bytes
            // and others) keep their field initializers.
            mFRptID = new Guid(info.GetString("mFRptID"));
            mFNumber = info.GetString("mFNumber");
            mFName = info.GetString("mFName");
            // Enums are stored as integers and cast back, so reordering enuCycle, enuReportType or
            // enuRptStyleType values would change what stored reports mean.
            mCycleId = (enuCycle)info.GetInt32("mCycleID");
            mYear = info.GetInt32("mYear");
            mPeriod = info.GetInt32("mPeriod");
            mDay = info.GetDateTime("mDay");
            mFRptType = (enuReportType)info.GetInt32("mFRptType");
            mAcctSystemId = info.GetInt64("mAcctSystemId");
            mUseOrgId = info.GetInt64("mUseOrgId");
            mProfitCenterId = info.GetInt64("mProfitCenterId");
            mCurrencyId = info.GetInt64("mCurrencyId");
            mCurrUnitId = info.GetInt64("mCurrUnitId");
            mFIsSample = info.GetBoolean("mFIsSample");
            // The 'as' cast gives null when the stored value is not a List<EKDSheet>; Sheets would
            // then be null instead of empty.
            mSheets = info.GetValue("mSheets", typeof(List<EKDSheet>)) as List<EKDSheet>;
            this.mFSampleID = (Guid)info.GetValue("mFSampleID", typeof(System.Guid));
            this.mIsFileMode = info.GetBoolean("mIsFileMode");
            this.mFChecked = info.GetBoolean("mFChecked");
            this.mFDeleted = info.GetBoolean("mFDeleted");
            this.mVerifyStatus = info.GetBoolean("mVerifyStatus");
            this.mKeyword = info.GetString("mKeyword");
            this.mFSourceId = info.GetString("mFSourceId");
            this.mFAcctPolicyId = info.GetInt64("mFAcctPolicyId");
            this.mFRptStyleType = (enuRptStyleType)info.GetInt32("mFRptStyleType");
            this._mFAuditorId = info.GetInt64("_mFAuditorId");
            this._mFAuditDate = info.GetDateTime("_mFAuditDate");
        }
        #endregion

        #region 属性
        Guid mFRptID = new Guid();
        /// <summary>
        /// These constants set the 50-column by 50-row grid that the sheet-count constructor gives
        /// every new sheet.
        /// </summary>
        private const int DefColumnCount = 50;
        private const int DefRowCount = 50;

        /// <summary>
        /// Chains to the sheet-count constructor with zero, producing a report with no sheets and a
        /// null WorkBook.
        /// </summary>
        public EDalvaVia()
            : this(0)
        {
        }
        /// <summary>
        /// 报表ID
        /// </summary>
        [SimpleProperty(PrimaryKey = true)]
        public Guid FRptID
        {
            get { return mFRptID; }
            set { mFRptID = value; }
        }

        /// <summary>
        /// //关联报表ID(预算报表与调整备份表关联ID)
        /// </summary>
        Guid mFRelateRptID = new Guid();
        public Guid FRelateRptID
        {
            get { return mFRelateRptID; }
            set { mFRelateRptID = value; }
        }

        /// <summary>
        /// Neither this flag nor FRelateRptID carries a SimpleProperty attribute, and neither is
        /// written by GetObjectData.
        /// </summary>
        bool mFIsAdjustBackup=false;
        /// <summary>
        /// 是否预决算调整备份表
        /// </summary>
        public bool FIsAdjustBackup
        {
            get { return mFIsAdjustBackup; }
            set { mFIsAdjustBackup = value; }
        }

        /// <summary>
        /// 编码
        /// </summary>
        [SimpleProperty]
        public string FNumber
        {
            get { return mFNumber; }
            set { mFNumber = value; }
        }

        string mFNumber = null;

        /// <summary>
        /// 名称
        /// </summary>
        [SimpleProperty]
        public string FName
        {
            get { return mFName; }
            set { mFName = value; }
        }

        string mFName = null;
        string mDescription = "";
        /// <summary>
        /// 简述
        /// </summary>
        [SimpleProperty]
        public string FDescription
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        long mAcctSystemId = 0;

        /// <summary>
        /// 科目体系
        /// </summary>
        [SimpleProperty]
        public long FAcctSystemId
        {
            get { return mAcctSystemId; }
            set { mAcctSystemId = value; }
        }

        /// <summary>
        /// 使用者组织
        /// </summary>
        [SimpleProperty]
        public long FOrgId
        {
            // FOrgId, FUseOrgId and FCreateOrgId all read and write the same field mUseOrgId, so
            // setting any one of them changes all three.
            get { return mUseOrgId; }
            set { mUseOrgId = value; }
        }

        long mProfitCenterId = 0;

        /// <summary>
        /// 核算维度
        /// </summary>
        [SimpleProperty]
        public long FProfitCenterId
        {
            get { return mProfitCenterId; }
            set { mProfitCenterId = value; }
        }

        long mCurrencyId = 0;
        /// <summary>
        /// 币别
        /// </summary>
        [SimpleProperty]
        public long FCurrencyID
        {
            get { return mCurrencyId; }
            set { mCurrencyId = value; }
        }

        long mCurrUnitId = 0;
        /// <summary>
        /// 金额单位
        /// </summary>
        [SimpleProperty]
        public long FCurrUnitID
        {
            get { return mCurrUnitId; }
            set { mCurrUnitId = value; }
        }

        enuCycle mCycleId = enuCycle.None;
        /// <summary>
        /// 报表周期
        /// </summary>
        [SimpleProperty(DbType = System.Data.DbType.Int32)]
        public enuCycle FCycleID
        {
            get { return mCycleId; }
            set { mCycleId = value; }
        }
        /// <summary>
        /// 周期名称
        /// </summary>
        public string CycleName
        {
            // Maps FCycleID to a localized label loaded by resource key. enuCycle.None, and any
            // value without a case, yields an empty string.
            get
            {
                string str = "";
                switch (this.FCycleID)
                {
                    case enuCycle.Period:
                        str = ResManager.LoadKDString("会计期间", "002410030020854", SubSystemType.GARTEDOR);
                        break;
                    case enuCycle.Day:
                        str = ResManager.LoadKDString("日报", "002410030020855", SubSystemType.GARTEDOR);
                        break;
                    case enuCycle.Half_year:
                        str = ResManager.LoadKDString("半年报", "002410030020858", SubSystemType.GARTEDOR);
                        break;
                    case enuCycle.Month:
                        str = ResManager.LoadKDString("月报", "002410030020856", SubSystemType.GARTEDOR);
                        break;
                    case enuCycle.Quarter:
                        str = ResManager.LoadKDString("季报", "002410030020857", SubSystemType.GARTEDOR);
                        break;
                    case enuCycle.Year:
                        str = ResManager.LoadKDString("年报", "002410030020859", SubSystemType.GARTEDOR);
                        break;
                    default:
                        break;
                }
                return str;
            }
        }

        int mYear = 0;
        /// <summary>
        /// 编制年度
        /// </summary>
        [SimpleProperty]
        public int FYear
        {
            get { return mYear; }
            set { mYear = value; }
        }

        int mPeriod = 0;
        /// <summary>
        /// 编制期间
        /// </summary>
        [SimpleProperty]
        public int FPeriod
        {
            get { return mPeriod; }
            set { mPeriod = value; }
        }

        DateTime mDay = new DateTime(1900, 1, 1);
        /// <summary>
        /// 编制日期
        /// </summary>
        [SimpleProperty]
        public DateTime FDay
        {
            get { return mDay; }
            set { mDay = value; }
        }

        enuReportType mFRptType = enuReportType.None;
        /// <summary>
        /// 报表类型
        /// </summary>
        [SimpleProperty(DbType = System.Data.DbType.Int32)]
        public enuReportType FRptType
        {
            get { return mFRptType; }
            set { mFRptType = value; }
        }

        GARTEDOREnums.GARTEDORCreateStyle mFCreateStyle;
        /// <summary>
        /// 创建方式
        /// </summary>
        [SimpleProperty(DbType = System.Data.DbType.Int32)]
        public GARTEDOREnums.GARTEDORCreateStyle FCreateStyle
        {
            get { return mFCreateStyle; }
            set { mFCreateStyle = value; }
        }

        enuRptStyleType mFRptStyleType = enuRptStyleType.Basic;
        /// <summary>
        /// 报表类型
        /// </summary>
        [SimpleProperty(DbType = System.Data.DbType.Int32)]
        public enuRptStyleType FRptStyleType
        {
            get { return mFRptStyleType; }
            set { mFRptStyleType = value; }
        }


        bool mFIsSample = false;
        /// <summary>
        /// 是否范本
        /// </summary>
        [SimpleProperty]
        public bool FIsSample
        {
            get { return mFIsSample; }
            set { mFIsSample = value; }
        }

        Guid mFSampleID=new Guid();
        /// <summary>
        /// 基于范本ID
        /// </summary>
        [SimpleProperty]
        public Guid FSampleID {
            get { return mFSampleID; }
            set { mFSampleID = value; }
        }

        long mCreatorId = 0;
        /// <summary>
        /// 创建人
        /// </summary>
        [SimpleProperty]
        public long FCreatorId
        {
            get { return mCreatorId; }
            set { mCreatorId = value; }
        }

        DateTime mCreateDate = DateTime.MinValue;
        /// <summary>
        /// 创建日期
        /// </summary>
        [SimpleProperty]
        public DateTime FCreateDate
        {
            get { return mCreateDate; }
            set { mCreateDate = value; }
        }

        long _mFAuditorId = 0;
        /// <summary>
        /// 审核人 
        /// </summary>
        [SimpleProperty]
        public long FAuditorId
        {
            get { return _mFAuditorId; }
            set { _mFAuditorId = value; }
        }

        DateTime _mFAuditDate = DateTime.MinValue;
        /// <summary>
        /// 审核日期
        /// </summary>
        [SimpleProperty]
        public DateTime FAuditDate
        {
            get { return _mFAuditDate; }
            set { _mFAuditDate = value; }
        }

        string _mTitleInfo = "";
        /// <summary>
        /// 报表标题信息
        /// </summary>
        [SimpleProperty]
        public string TitleInfo
        {
            get { return _mTitleInfo; }
            set { _mTitleInfo = value; }
        }

        long mModifierId = 0;
        /// <summary>
        /// 修改人
        /// </summary>
        [SimpleProperty]
        public long FModifierId
        {
            get { return mModifierId; }
            set { mModifierId = value; }
        }

        DateTime mModifyDate = DateTime.MinValue;
        /// <summary>
        /// 修改日期
        /// </summary>
        [SimpleProperty]
        public DateTime FModifyDate
        {
            get { return mModifyDate; }
            set { mModifyDate = value; }
        }

        DateTime? mRecalTime = null;
        /// <summary>
        /// 计算时间
        /// </summary>
        
        [SimpleProperty]
        public DateTime? FRecalTime
        {
            get { return mRecalTime; }
            set { mRecalTime = value; }
        }


        string mDocumentStatus = "A";
        /// <summary>
        /// 单据状态 末审（A）已审（B） 重审（C）
        /// </summary>
        [SimpleProperty]
        public string FDocumentStatus
        {
            get { return mDocumentStatus; }
            set { mDocumentStatus = value; }
        }

        string mForbidStatus = "A"; 
        /// <summary>
        /// 禁用标志
        /// </summary>
        [SimpleProperty]
        public string FForbidStatus
        {
            get { return mForbidStatus; }
            set { mForbidStatus = value; }
        }

        long mUseOrgId = 0;
        /// <summary>
        /// 使用组织
        /// </summary>
        [SimpleProperty]
        public long FUseOrgId
        {
            get { return mUseOrgId; }
            set { mUseOrgId = value; }
        }

        /// <summary>
        /// 创建组织
        /// </summary>
        [SimpleProperty]
        public long FCreateOrgId
        {
            // FCreateOrgId shares mUseOrgId with FOrgId and FUseOrgId, so setting the creating
            // organisation also overwrites the using organisation.
            get { return mUseOrgId; }
            set { mUseOrgId = value; }
        }

        bool mFIsAutoCreate = false;
        /// <summary>
        /// 自动生成
        /// </summary>
        [SimpleProperty]
        public bool FIsAutoCreate
        {
            get { return mFIsAutoCreate; }
            set { mFIsAutoCreate = value; }
        }

        bool mFIsMain = false;
        /// <summary>
        ///是主报表
        /// </summary>
        [SimpleProperty]
        public bool FIsMain
        {
            get { return mFIsMain; }
            set { mFIsMain = value; }
        }

        string mFSourceId = string.Empty;
        /// <summary>
        ///来源ID
        /// </summary>
        [SimpleProperty]
        public string FSourceId
        {
            get { return mFSourceId; }
            set { mFSourceId = value; }
        }

        /// <summary>
        /// Has no SimpleProperty attribute, but it is written by GetObjectData and read back by the
        /// deserialization constructor.
        /// </summary>
        long mFAcctPolicyId;
        /// <summary>
        /// 设定核算政策
        /// </summary>
        public long FAcctPolicyId
        {
            get { return mFAcctPolicyId; }
            set { mFAcctPolicyId = value; }
        }

        bool mFChecked = false;
        /// <summary>
        /// 已审核
        /// </summary>
        public bool FChecked
        {
            get { return mFChecked; }
            set { mFChecked = value; }
        }

        bool mFDeleted=false;
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool FDeleted
        {
            get { return mFDeleted; }
            set { mFDeleted = value; }
        }
        bool mIsFileMode = false;
        /// <summary>
        /// 按文件方式存储，不存储到数据库
        /// </summary>
        public bool IsFileMode
        {
            get { return mIsFileMode; }
            set { mIsFileMode = value; }
        }

        bool mVerifyStatus = false;
        /// <summary>
        /// 报表审批状态
        /// </summary>
        public bool VerifyStatus
        {
            get { return mVerifyStatus; }
            set { mVerifyStatus = value; }
        }

        string mKeyword = null;
        /// <summary>
        /// 关键字
        /// </summary>
        public string FKeyword
        {
            get { return mKeyword; }
            set { mKeyword = value; }
        }

        byte[] mFExtProperty = null;
        /// <summary>
        /// 扩展属性，主要针对于报表采集类型(GARTEDORListReportCollectionType)(客户端扩展属性）
        /// </summary>
        [SimpleProperty]
        public byte[] FExtProperty
        {
            get { return mFExtProperty; }
            set { mFExtProperty = value; }
        }

        byte[] mFJsonContent = null;
        /// <summary>
        /// Json的模版文件内容
        /// </summary>
        [SimpleProperty]
        public byte[] FJsonContent
        {
            get { return mFJsonContent; }
            set { mFJsonContent = value; }
        }

        /// <summary>
        /// Read by InitGARTEDORStyle as zipped UTF-8 text holding a JSON array of exactly two
        /// entries: named styles first, then the cell-to-style assignments. A null or empty array
        /// leaves the control's styles as loaded.
        /// </summary>
        byte[] mFRptStyle = null;
        /// <summary>
        /// 报表样式信息 字节组 主键，字段长度必须设置为MAX
        /// </summary>
        [SimpleProperty]
        public byte[] FRptStyle
        {
            get { return mFRptStyle; }
            set { mFRptStyle = value; }
        }

        /// <summary>
        /// Defaults to "2" on new instances. The deserialization constructor does not read it, so
        /// it stays at this default after deserialization.
        /// </summary>
        string mVersion="2";
        /// <summary>
        /// 版本号
        /// </summary>
        [SimpleProperty]
        public string FVersion
        {
            get { return mVersion; }
            set { mVersion = value; }
        }
        string mFMultScope = string.Empty;
        /// <summary>
        /// 多报表范围
        /// </summary>
        public string FMultScope
        {
            get { return mFMultScope; }
            set { mFMultScope = value; }
        }

        string mFMultOrg = string.Empty;
        /// <summary>
        /// 多报表范围
        /// </summary>
        public string FMultOrg
        {
            get { return mFMultOrg; }
            set { mFMultOrg = value; }
        }

        [CollectionProperty]
        public List<EKDSheet> Sheets
        {
            // Sheets holds the report's content. WorkBook, Blob, the indexers, the enumerator and
            // every item-formula scan read from this list.
            get { return mSheets; }
            set { mSheets = value; }
        }

        /// <summary>
        /// Starts as an empty list, so Sheets.Count can be read on a new instance without a null
        /// check.
        /// </summary>
        List<EKDSheet> mSheets = new List<EKDSheet>();

        /// <summary>
        ///报表打开类型
        /// </summary>
        public RptOpenType FRptOpenType
        {
            get { return mRptOpenType; }
            set { mRptOpenType = value; }
        }

        private RptOpenType mRptOpenType = RptOpenType.Normal;
        #endregion

        #region 序列化与JSON
        /// <summary>
        /// 获取表格Json
        /// </summary>
        /// <returns></returns>
        public JSONObject GetJSON()
        {
            // Builds a new control from Blob and applies the stored named styles. It then saves
            // the whole workbook as XML into memory, reloads that XML and converts it to the panel
            // JSON. The control and stream are disposed when the method returns.
            using (FarPoint.Win.Spread.FpSpread ctrl = TurnToSpread())
            {
                using (MemoryStream tempStream = new MemoryStream())
                {
                    using (var sw = new System.IO.StreamWriter(tempStream, System.Text.Encoding.UTF8))
                    {
                        InitGARTEDORStyle(ctrl);
                        //删除LastEmptySheet
                        if (ctrl.Sheets[ctrl.Sheets.Count - 1].SheetName == "LastEmptySheet")
                        {
                            // Only the last sheet is checked, so a sheet named LastEmptySheet at
                            // any other position is kept in the output.
                            ctrl.Sheets.RemoveAt(ctrl.Sheets.Count - 1);
                        }
                        //将表格Workbook保存到XML文档
                        FarPoint.Win.Spread.Model.SpreadSerializer.SaveXml(ctrl, tempStream, false);
                        // SaveXml leaves the stream positioned at its end; without rewinding, the
                        // loader would start reading at the end and find no content.
                        tempStream.Position = 0;



                        XmlDocument xmlDocDec = Kingdee.BOS.MeldaRo.Util.XmlUtil.LoadXmlSafely(tempStream);
                        // GARTEDORXmlToJson reads sheet names, row and column counts, named
                        // styles, cell data, sizes, spans and cell styles from this XML document.
                        JSONObject ret = GARTEDORXmlToJson(xmlDocDec);
                        return ret;
                    }

                }
            }
        }

        /// <summary>
        /// 获取表格对应Sheet的Xml文档
        /// </summary>
        /// <returns></returns>
        public XmlDocument GetSheetXML(int sheetIndex)
        {
            // Valid indexes run from 0 to Sheets.Count - 1; anything else throws before any
            // control is built.
            if (sheetIndex < 0 || sheetIndex >= this.Sheets.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            using (FarPoint.Win.Spread.FpSpread ctrl = TurnToSpread())
            {
                using (MemoryStream tempStream = new MemoryStream())
                {
                    using (var sw = new System.IO.StreamWriter(tempStream, System.Text.Encoding.UTF8))
                    {
                        // The whole workbook is serialized, and only the nodes whose index
                        // attribute equals sheetIndex are copied. The index must therefore match
                        // the sheet's position in the saved control.
                        InitGARTEDORStyle(ctrl);
                        //将表格Workbook保存到XML文档
                        FarPoint.Win.Spread.Model.SpreadSerializer.SaveXml(ctrl, tempStream, false);
                        tempStream.Position = 0;

                        XmlDocument xmlDocDec = Kingdee.BOS.MeldaRo.Util.XmlUtil.LoadXmlSafely(tempStream);

                        //拼接xml文档
                        XmlDocument xmlDoc = new XmlDocument();

                        //添加文档头
                        XmlDeclaration declaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "");
                        // The new document has a single Sheet root whose class attribute names
                        // SheetView. Under it come Settings, Styles, Presentation, Drawing and
                        // Data elements in that order.
                        xmlDoc.AppendChild(declaration);

                        //创建Sheet标签
                        XmlElement root = xmlDoc.CreateElement("Sheet");
                        root.SetAttribute("class", "FarPoint.Win.Spread.SheetView");

                        //创建Settings标签 
                        XmlElement settings = xmlDoc.CreateElement("Settings");
                        // The XPath matches on the index attribute. If no Sheet node has that
                        // index, SelectSingleNode returns null and reading InnerXml throws a
                        // NullReferenceException. The same applies to the Presentation, Drawing
                        // and Data lookups below.
                        var settingNode = xmlDocDec.SelectSingleNode(@"Spread/Settings/Sheets/Sheet[@index='" + sheetIndex + @"']");
                        settings.InnerXml = settingNode.InnerXml;
                        root.AppendChild(settings);

                        //创建Styles标签
                        XmlElement styles = xmlDoc.CreateElement("Styles");
                        // Styles are copied whole, not filtered by sheet, because the saved XML
                        // keeps them at workbook level under Spread/Styles.
                        var styleNode = xmlDocDec.SelectSingleNode("Spread/Styles");
                        styles.InnerXml = styleNode.InnerXml;
                        root.AppendChild(styles);

                        //创建Presentation标签
                        XmlElement presentation = xmlDoc.CreateElement("Presentation");
                        var presentationNode = xmlDocDec.SelectSingleNode(@"Spread/Presentation/Sheets/Sheet[@index='" + sheetIndex + @"']");
                        presentation.InnerXml = presentationNode.InnerXml;
                        root.AppendChild(presentation);

                        //创建Drawing标签
                        XmlElement drawing = xmlDoc.CreateElement("Drawing");
                        var drawingNode = xmlDocDec.SelectSingleNode(@"Spread/Drawing/Sheets/Sheet[@index='" + sheetIndex + @"']");
                        drawing.InnerXml = drawingNode.InnerXml;
                        root.AppendChild(drawing);

                        //创建Data标签
                        XmlElement data = xmlDoc.CreateElement("Data");
                        var dataNode = xmlDocDec.SelectSingleNode(@"Spread/Data/Sheets/Sheet[@index='" + sheetIndex + @"']");
                        //去掉简单取数的数据
                        XmlNodeList cellNodeList = dataNode.SelectNodes("DataArea/Cells/Cell");
                        // Removes cached values so that only entered values keep their Data child.
                        // A cell with a non-blank Formula loses its Data. Without a formula, a
                        // cell loses its Data when its Tag text contains "Item(". That substring
                        // check also matches tags such as DItem( or AItem(. Example: Formula
                        // "A1+B1" with Data 3 keeps only the formula; a plain cell with Data "abc"
                        // is unchanged.
                        foreach (XmlNode cellNode in cellNodeList)
                        {
                            XmlNode formulaNode = cellNode.SelectSingleNode("Formula");

                            if (formulaNode != null && !string.IsNullOrWhiteSpace(formulaNode.InnerText))
                            {
                                XmlNode dataTextNode = cellNode.SelectSingleNode("Data");
                                if (dataTextNode != null)
                                {
                                    cellNode.RemoveChild(dataTextNode);
                                }
                            }
                            else
                            {
                                XmlNode tagNode = cellNode.SelectSingleNode("Tag");
                                if (tagNode != null && !string.IsNullOrWhiteSpace(tagNode.InnerText) && tagNode.InnerText.IndexOf("Item(") > -1)
                                {
                                    XmlNode dataTextNode = cellNode.SelectSingleNode("Data");
                                    if (dataTextNode != null)
                                    {
                                        cellNode.RemoveChild(dataTextNode);
                                    }
                                }
                            }
                        }
                        // The Data element is filled from dataNode only after the removals above,
                        // so the stripped values do not reach the result.
                        data.InnerXml = dataNode.InnerXml;
                        root.AppendChild(data);

                        xmlDoc.AppendChild(root);

                        return xmlDoc;

                    }
                }
            }
        }

        /// <summary>
        /// 根据报表样式信息初始化表格的命名样式及单元格样式
        /// </summary>
        /// <param name="ctrl"></param>
        public void InitGARTEDORStyle(FarPoint.Win.Spread.FpSpread ctrl)
        {
            // The whole body is wrapped in one try. Any exception, including malformed style
            // payloads, shows a message box and writes a log entry. Styles applied before the
            // failure stay on the control.
            try
            {
                var styleBuff = FRptStyle;
                // With no stored style bytes, the method returns and the control keeps the named
                // styles that Open loaded from the Blob.
                if (styleBuff == null || styleBuff.Length == 0) { return; }
            
                var tool = new KDZipLib();
                // The payload is unzipped with KDZipLib and decoded as UTF-8 before being parsed
                // as JSON.
                var uncompressString = Encoding.UTF8.GetString(tool.UnZip(styleBuff));
                //反序列化对象数据前，获取了样式集合
                var jats = KDObjectConverter.DeserializeObject<JSONArray>(uncompressString);

                // Any payload that is not a two-element array is ignored without changing the
                // control.
                if (jats.Count != 2) { return; }
                // Layout is suspended during the bulk changes and resumed after both style passes.
                ctrl.SuspendLayout();
                //清空原有的命名样式
                ctrl.NamedStyles.Clear();
                // Named styles are cleared on the control and on every sheet, so afterwards only
                // the styles from the payload exist.
                foreach (SheetView sheetView in ctrl.Sheets)
                {
                    sheetView.NamedStyles.Clear();
                }

                //反序列化数据
                var namedStyleString = jats[0].ToString();
                // Each element of this array is itself a JSON array of [styleName, styleXml].
                var ats = KDObjectConverter.DeserializeObject<JSONArray>(namedStyleString);
                for (int i = 0; i < ats.Count; i++)
                {
                    var atsInner = KDObjectConverter.DeserializeObject<JSONArray>(ats[i].ToString());
                    var styleName = atsInner[0].ToString();
                    // The loop walks sibling nodes from the first child, skipping nodes such as an
                    // XML declaration, until it reaches an element named Style. If none exists,
                    // style becomes null and reading its Name throws, which the outer catch
                    // handles.
                    var doc = XmlUtil.LoadXmlSafely(atsInner[1].ToString());
                    var style = doc.FirstChild;
                    while (!style.Name.Equals("Style"))
                    {
                        style = style.NextSibling;
                    }
                    NamedStyle nstyle = new NamedStyle();

                    bool result;
                    using (var reader = new XmlNodeReader(style))
                    {
                        // Read() moves the reader onto the Style element itself, where Deserialize
                        // expects to start.
                        reader.Read();
                        result = nstyle.Deserialize(reader);
                    }
                    if (result)
                    {
                        // Names are normalised with GetStyleName, the same function the assignment
                        // passes below use, so stored names beginning with a digit still match.
                        // Example: "1Head" becomes "K1Head" in both places.
                        nstyle.Name = this.GetStyleName(styleName);
                        // A style listed as its own parent would refer to itself, so the parent is
                        // cleared.
                        if (nstyle.Name == nstyle.Parent)
                        {
                            nstyle.Parent = string.Empty;
                        }
                        // The same NamedStyle instance is added to the control and to every sheet,
                        // which makes it resolvable by name from any sheet.
                        ctrl.NamedStyles.Add(nstyle);
                        foreach (SheetView sheetView in ctrl.Sheets)
                        {
                            sheetView.NamedStyles.Add(nstyle);
                        }
                    }
                }

                //反序列化数据
                Dictionary<string, Dictionary<int, List<EKDSelection>>> ekdSelections = null;
                //兼容老版本
                try
                {
                    // Newer payloads map styleName to sheetIndex to a list of rectangular
                    // selections. If that shape fails to deserialize, the exception is swallowed
                    // and ekdSelections stays null, which routes to the older format below.
                    ekdSelections = KDObjectConverter.DeserializeObject<Dictionary<string, Dictionary<int, List<EKDSelection>>>>(jats[1].ToString());
                }
                catch (Exception)
                {

                }

                if (ekdSelections != null)
                {
                    foreach (var ekdSelection in ekdSelections)
                    {
                        var styleName = ekdSelection.Key;
                        styleName = GetStyleName(styleName);
                        foreach (var midDic in ekdSelection.Value)
                        {
                            var sheetIndex = midDic.Key;
                            foreach (var area in midDic.Value)
                            {
                                // Both bounds are inclusive. Rows 2 to 3 and columns 0 to 1 style
                                // the four cells (2,0), (2,1), (3,0) and (3,1). This path does not
                                // check the sheet's row and column counts, unlike the older
                                // format.
                                for (int iRow = area.StartRow; iRow <= area.EndRow; iRow++)
                                {
                                    for (int iCol = area.StartColumn; iCol <= area.EndColumn; iCol++)
                                    {
                                        ctrl.Sheets[sheetIndex].Cells[iRow, iCol].StyleName = styleName;
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // The older format is a flat array of [sheetIndex, row, column, styleName]
                    // entries, one per cell.
                    JSONArray ekdSelectionList = null;
                    //兼容老版本
                    try
                    {
                        //反序列化数据
                        ekdSelectionList = KDObjectConverter.DeserializeObject<JSONArray>(jats[1].ToString());
                    }
                    catch (Exception)
                    {

                    }
                    if (ekdSelectionList != null)
                    {
                        for (int i = 0; i < ekdSelectionList.Count; i++)
                        {
                            JSONArray atsInner = KDObjectConverter.DeserializeObject<JSONArray>(ekdSelectionList[i].ToString());
                            var sheetIndex = Convert.ToInt32(atsInner[0]);
                            var rowIndex = Convert.ToInt32(atsInner[1]);
                            var colIndex = Convert.ToInt32(atsInner[2]);
                            // Cells outside the sheet's current grid are skipped. On a 50-row
                            // sheet, row index 50 or more is ignored instead of failing.
                            if (ctrl.Sheets[sheetIndex].RowCount <= rowIndex || ctrl.Sheets[sheetIndex].ColumnCount <= colIndex)
                            {
                                continue;
                            }
                            var styleName = atsInner[3].ToString();
                            styleName = GetStyleName(styleName);
                            ctrl.Sheets[sheetIndex].Cells[rowIndex, colIndex].StyleName = styleName;
                        }
                    }
                }
                ctrl.ResumeLayout();
            }
            catch (Exception ex)
            {
                // Shows a localized notice asking the user to reset the styles, then logs the
                // exception.
                ShowMessage(ResManager.LoadKDString("遇到无法加载的样式，请重新设置后保存", "002410030032126", SubSystemType.GARTEDOR));
                Logger.Error("GARTEDOR", "Exception happened in Kingdee.BOS.SyveDor.Entity.InitGARTEDORStyle(FpSpread ctrl)", ex);
            }
        }

        /// <summary>
        /// 显示提示消息
        /// </summary>
        /// <param name="strMsg">显示的消息</param>
        private void ShowMessage(string strMsg)
        {
            // Shows a modal information box with a single OK button and a localized caption.
            DevExpress.XtraEditors.XtraMessageBox.Show(strMsg, ResManager.LoadKDString("系统提示", "002416030020844", SubSystemType.GARTEDOR), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }
      

        /// <summary>
        /// Prefixes "K" when the first character's code is 48 to 57, that is an ASCII digit from
        /// '0' to '9'. "2Total" becomes "K2Total" and "Title" stays unchanged. A second call has no
        /// further effect because the result then starts with 'K'. An empty string throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetStyleName(string stylename)
        {

            int firstChar = (int)stylename[0];
            if (firstChar >= 48 && firstChar <= 57)
            {
                stylename = string.Format("K{0}", stylename);
            }
            return stylename;
        }

        /// <summary>
        /// 将EDalvaVia对象转化为FpSpread表格对象
        /// </summary>
        /// <returns>FarPoint.Win.Spread.FpSpread表格</returns>
        public FpSpread TurnToSpread()
        {
            // The caller owns the returned control and must dispose it, as GetJSON and GetSheetXML
            // do with using blocks.
            FpSpread ctrl = new FpSpread();
            // Blob is produced by serializing the workbook merged from all sheets, so every call
            // re-merges the sheets.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(this.Blob))
            {
                XmlDocument doc = Kingdee.BOS.MeldaRo.Util.XmlUtil.LoadXmlSafely(ms);

                // Sheet views are built from the complete document before any cells are removed,
                // so they keep their cell data.
                Dictionary<int, SheetView> sheetViews = new Xml2Sheet().GetSheetViews(doc);

                //去掉非数据区的数据
                XmlNodeList cells = doc.SelectNodes("Spread/Data/Sheets//Cells");
                // Every Cells node is emptied before Open. The sheets that Open creates are
                // discarded right after it, so their cell data would be loaded for nothing.
                foreach (XmlNode node in cells)
                {
                    node.RemoveAll();
                }
                using (System.IO.MemoryStream tempStream = new System.IO.MemoryStream())
                {
                    using (XmlTextWriter xtw = new XmlTextWriter(tempStream, System.Text.Encoding.UTF8))
                    {
                        //大数据下使用流，优化性能
                        doc.WriteContentTo(xtw);
                        // Flushing before rewinding makes sure every byte the writer buffered is
                        // in the stream when Open reads it.
                        xtw.Flush();
                        tempStream.Position = 0;
                        ctrl.Open(tempStream);  // 色彩等样式在此时加载的，在此时加载到了NamedStyles集合中
                                                //处理原有sheet会保留的问题
                    }
                }
                // The sheets created by Open are removed and replaced by the views from Xml2Sheet,
                // added in ascending key order from 0.
                ctrl.Sheets.Clear();
                for (int i = 0; i < sheetViews.Count; i++)
                {
                    if (sheetViews.ContainsKey(i))
                    {
                        ctrl.Sheets.Add(sheetViews[i]);
                    }
                }
                // Formulas are loaded after the final sheets are in place, so references resolve
                // against those sheets.
                ctrl.LoadFormulas(false);
                //设置当前Sheet
                var activeIdx = "0";
                // If the key is missing, TryGetValue sets activeIdx to null, discarding the "0"
                // initializer. Convert.ToInt32 of a null string returns 0, so the first sheet
                // becomes active.
                WorkBook.Settings.TryGetValue("ActiveSheetIndex", out activeIdx);
                ctrl.ActiveSheetIndex = Convert.ToInt32(activeIdx);
            }
            return ctrl;
        }

        /// <summary>
        /// Reads the saved spread XML in four passes: Settings for names and counts, Styles for
        /// named styles, Data for cells, and Presentation for sizes, spans and cell styles. It
        /// packs the results into one object under the keys data, namestyle, sheets, rowscount,
        /// columnscount, rows, columns, spans and cellstyle. That object is wrapped in a panel
        /// control JSON.
        /// </summary>
        private JSONObject GARTEDORXmlToJson(XmlDocument xmlDocDec)
        {
            JSONArray sheets = new JSONArray();
            JSONArray rowscountArray = new JSONArray();
            JSONArray columnscountArray = new JSONArray();

            // Each Settings sheet must have SheetName, RowCount and ColumnCount children, or the
            // InnerText read throws. The counts are kept as strings, in the order the sheets
            // appear.
            var sheetNodes = xmlDocDec.SelectNodes("Spread/Settings/Sheets/Sheet");
            foreach (XmlNode sheetNode in sheetNodes)
            {
                var sheetNameNode = sheetNode.SelectSingleNode("SheetName");
                sheets.Add(sheetNameNode.InnerText);

                var rowcountNode = sheetNode.SelectSingleNode("Categories/Layout/RowCount");
                rowscountArray.Add(rowcountNode.InnerText);

                var columnCountNode = sheetNode.SelectSingleNode("Categories/Layout/ColumnCount");
                columnscountArray.Add(columnCountNode.InnerText);
            }

            // Maps each style name to an object with short keys: ha and va for alignment, fsize
            // and fbold for font, and bl, bt, br and bb for borders. A key is written only when
            // its XML child exists.
            JSONObject namestyle = new JSONObject();//样式
            JSONObject jsonnamestyle = new JSONObject();
            XmlNodeList nstylenodes = xmlDocDec.SelectNodes("Spread/Styles/NamedStyles/NamedStyle");
            foreach (XmlNode nstylenode in nstylenodes)
            {
                var nstyleelement = nstylenode as System.Xml.XmlElement;
                var namestylename = nstyleelement.GetAttribute("Name");

                jsonnamestyle = new JSONObject();
                var nsalignachidnode = nstylenode.SelectSingleNode("HorizontalAlignment");
                if (nsalignachidnode != null)
                {
                    jsonnamestyle.Add("ha", nsalignachidnode.InnerText);
                }
                var nsfontsizenode = nstylenode.SelectSingleNode("Font/Size");
                if (nsfontsizenode != null)
                {
                    jsonnamestyle.Add("fsize", nsfontsizenode.InnerText);
                }
                var nsfontboldnode = nstylenode.SelectSingleNode("Font/Bold");
                if (nsfontboldnode != null)
                {
                    jsonnamestyle.Add("fbold", nsfontboldnode.InnerText);
                }
                var nsalignvnanode = nstylenode.SelectSingleNode("VerticalAlignment");
                if (nsalignvnanode != null)
                {
                    jsonnamestyle.Add("va", nsalignvnanode.InnerText);
                }
                var nsleftnode = nstylenode.SelectSingleNode("Border/Sides/Left");
                if (nsleftnode != null)
                {
                    var jsonleft = new JSONObject();
                    jsonnamestyle.Add("bl", jsonleft);
                    AnaBorderStyle(nsleftnode, jsonleft);
                }
                var nstopnode = nstylenode.SelectSingleNode("Border/Sides/Top");
                if (nstopnode != null)
                {
                    var jsontop = new JSONObject();
                    jsonnamestyle.Add("bt", jsontop);
                    AnaBorderStyle(nstopnode, jsontop);
                }
                var nsrightnode = nstylenode.SelectSingleNode("Border/Sides/Right");
                if (nsrightnode != null)
                {
                    var jsonright = new JSONObject();
                    jsonnamestyle.Add("br", jsonright);
                    AnaBorderStyle(nsrightnode, jsonright);
                }
                var nsbounodenode = nstylenode.SelectSingleNode("Border/Sides/Bottom");
                if (nsbounodenode != null)
                {
                    var jsonbottom = new JSONObject();
                    jsonnamestyle.Add("bb", jsonbottom);
                    AnaBorderStyle(nsbounodenode, jsonbottom);
                }
                // When two named styles share a name, the later one replaces the earlier one.
                if (namestyle.ContainsKey(namestylename))
                {
                    namestyle[namestylename] = jsonnamestyle;
                }
                else
                {
                    namestyle.Add(namestylename, jsonnamestyle);
                }

            }

            JSONObject jsonrow = new JSONObject();//行样式
            JSONArray celstyleArray = new JSONArray();
            // Produces one array per sheet. Each cell becomes [row, column, data, formula], with a
            // fifth note entry only when a Note child exists. Consumers must therefore accept
            // entries of length 4 or 5.
            var sheetnodes = xmlDocDec.SelectNodes("Spread/Data/Sheets/Sheet");
            foreach (XmlNode sheetnode in sheetnodes)
            {
                var cellnodes = sheetnode.SelectNodes("DataArea/Cells/Cell");
                JSONArray column = new JSONArray();
                foreach (XmlNode cellnode in cellnodes)
                {
                    XmlElement Element = cellnode as System.Xml.XmlElement;
                    JSONArray rowArray = new JSONArray();
                    var rowString = Element.GetAttribute("row");
                    var rowIndex = Convert.ToInt32(rowString);
                    rowArray.Add(rowIndex);
                    var columnString = Element.GetAttribute("column");
                    var columnIndex = Convert.ToInt32(columnString);
                    rowArray.Add(columnIndex);
                    var dataNodes = cellnode.SelectNodes("Data");
                    if (dataNodes.Count > 0)
                    {
                        var dataString = dataNodes[0].InnerText;
                        // Numeric text is rounded to 2 decimal places, so "3.14159" is sent as
                        // "3.14". Non-numeric text passes through unchanged.
                        if (Kingdee.BOS.MeldaRo.Util.Tools.IsNumeric(dataString))
                        {
                            var dataInt = Convert.ToDecimal(dataString);
                            dataInt = BOS.MathUtil.Round(dataInt, 2);
                            dataString = dataInt.ToString();
                        }
                        rowArray.Add(dataString);
                    }
                    else
                    {
                        rowArray.Add("");
                    }
                    var formulaNodes = cellnode.SelectNodes("Formula");
                    if (formulaNodes.Count > 0)
                    {
                        var formula = formulaNodes[0].InnerText;
                        // The stored formula is rewritten into A1 notation relative to this cell.
                        // The helper takes the column index before the row index.
                        formula = Kingdee.BOS.MeldaRo.Util.Tools.RCToA1Format(columnIndex, rowIndex, formula);
                        rowArray.Add(formula);
                    }
                    else
                    {
                        rowArray.Add("");
                    }
                    var noteNodes = cellnode.SelectNodes("Note");
                    if (noteNodes.Count > 0)
                    {
                        rowArray.Add(noteNodes[0].InnerText);
                    }
                    column.Add(rowArray);
                }
                celstyleArray.Add(column);
            }

            jsonrow.Add("data", celstyleArray);

            JSONArray rowsArray = new JSONArray();//行高
            JSONArray columnsArray = new JSONArray();//列宽
            JSONArray spansArray = new JSONArray();//合并单元格
            JSONObject jsoncellstyle = new JSONObject();//单元格样式
            // Overwritten by each Presentation sheet's index attribute. Every rows, columns, spans
            // and cell style entry built below is tagged with it.
            string sheetIndex = "-1";
            var basenodes = xmlDocDec.SelectNodes("Spread/Presentation/Sheets/Sheet");
            foreach (XmlNode basenode in basenodes)
            {
                var sheetElement = basenode as System.Xml.XmlElement;
                sheetIndex = sheetElement.GetAttribute("index");

                var rowItemNodes = basenode.SelectNodes("AxisModels/Row/Items/Item");
                JSONObject spanRowsJson = new JSONObject();
                JSONArray spanRowArray = new JSONArray();
                foreach (XmlNode rowitemnode in rowItemNodes)
                {
                    var nodeRowElement = rowitemnode as System.Xml.XmlElement;
                    var rowItemIndex = nodeRowElement.GetAttribute("index");
                    // Items indexed "-1" are skipped. Only rows whose Size text is not "21" are
                    // listed as [index, size], both as strings.
                    if (rowItemIndex != "-1")
                    {
                        var sizeNode = rowitemnode.SelectSingleNode("Size");
                        if (sizeNode != null && sizeNode.InnerText != "21")
                        {
                            JSONArray subSpanRowArray = new JSONArray();
                            subSpanRowArray.Add(rowItemIndex);
                            subSpanRowArray.Add(sizeNode.InnerText);
                            spanRowArray.Add(subSpanRowArray);
                        }

                    }
                }
                spanRowsJson.Add("index", sheetIndex);
                spanRowsJson.Add("items", spanRowArray);
                rowsArray.Add(spanRowsJson);

                JSONObject spanColsJson = new JSONObject();
                JSONArray spanColArray = new JSONArray();
                var colItemNodes = basenode.SelectNodes("AxisModels/Column/Items/Item");
                foreach (XmlNode colitemnode in colItemNodes)
                {
                    var nodeColElement = colitemnode as System.Xml.XmlElement;
                    var colItemIndex = nodeColElement.GetAttribute("index");
                    if (colItemIndex != "-1")
                    {
                        var sizeNode = colitemnode.SelectNodes("Size");
                        // Same rule as rows: only columns whose Size text is not "60" are listed
                        // as [index, size].
                        if (sizeNode.Count > 0 && sizeNode[0].InnerText != "60")
                        {
                            JSONArray subSpanColArray = new JSONArray();
                            subSpanColArray.Add(colItemIndex);
                            subSpanColArray.Add(sizeNode[0].InnerText);
                            spanColArray.Add(subSpanColArray);
                        }
                    }
                }
                spanColsJson.Add("index", sheetIndex);
                spanColsJson.Add("items", spanColArray);
                columnsArray.Add(spanColsJson);

                // Each merged range becomes [Row, Column, RowCount, ColumnCount] as attribute
                // strings.
                var spannodes = basenode.SelectNodes("SpanModels/DataArea/CellRange");
                JSONObject jsonspan = new JSONObject();
                JSONArray spanItemArray = new JSONArray();
                foreach (XmlNode spannode in spannodes)
                {
                    var spanElement = spannode as System.Xml.XmlElement;
                    JSONArray subSpanItemArray = new JSONArray();
                    subSpanItemArray.Add(spanElement.GetAttribute("Row"));
                    subSpanItemArray.Add(spanElement.GetAttribute("Column"));
                    subSpanItemArray.Add(spanElement.GetAttribute("RowCount"));
                    subSpanItemArray.Add(spanElement.GetAttribute("ColumnCount"));
                    spanItemArray.Add(subSpanItemArray);
                }
                jsonspan.Add("index", sheetIndex);
                jsonspan.Add("items", spanItemArray);
                spansArray.Add(jsonspan);

                //单元格样式配置
                var styleNodes2 = basenode.SelectNodes("StyleModels/DataArea/CellStyles/CellStyle");
                // Cell styles from all sheets go into one object keyed by style name. Each entry
                // is [row, column, sheetIndex], so the sheet index is what tells apart cells at
                // the same position on different sheets.
                foreach (XmlNode cellstylenode in styleNodes2)
                {
                    var celstyleelement = cellstylenode as System.Xml.XmlElement;
                    var namestylename = celstyleelement.GetAttribute("Name");
                    var rowIndex = celstyleelement.GetAttribute("Row");
                    var columnIndex = celstyleelement.GetAttribute("Column");
                    JSONArray cellstyleArray = new JSONArray();
                    cellstyleArray.Add(rowIndex);
                    cellstyleArray.Add(columnIndex);
                    cellstyleArray.Add(sheetIndex);
                    if (!jsoncellstyle.ContainsKey(namestylename))
                    {
                        jsoncellstyle.Add(namestylename, new JSONArray());
                    }
                    (jsoncellstyle[namestylename] as JSONArray).Add(cellstyleArray);
                }
            }

            jsonrow.Add("namestyle", namestyle);
            jsonrow.Add("sheets", sheets);
            jsonrow.Add("rowscount", rowscountArray);
            jsonrow.Add("columnscount", columnscountArray);
            jsonrow.Add("rows", rowsArray);
            jsonrow.Add("columns", columnsArray);
            jsonrow.Add("spans", spansArray);
            jsonrow.Add("cellstyle", jsoncellstyle);

            // The result is the panel's CreateControl JSON with an items array holding one
            // kdspread control object. That object carries the assembled data under its data key.
            PanelAppearance gartedor = new PanelAppearance();
            gartedor.Id = "fkdspanel";
            gartedor.Key = "fkdspanel";
            gartedor.Dock = 5;

            JSONObject status = new JSONObject();
            status["xtype"] = "kdspread";
            status["id"] = "FKDS";
            status["key"] = "FKDS";
            status["dock"] = "5";
            status["data"] = jsonrow;

            JSONArray jsonarray = new JSONArray();
            JSONObject json = gartedor.CreateControl();

            json.Add("items", jsonarray);
            jsonarray.Add(status);

            return json;
        }

        /// <summary>
        /// 解析边框样式
        /// </summary>
        /// <param name="border">边框节点</param>
        /// <param name="jsonData">边框样式数据</param>
        private void AnaBorderStyle(XmlNode border, JSONObject jsonData)
        {
            // Copies Color, DashStyle and Draw as text and Width as an integer. Missing children
            // are omitted, and Width text that is not an integer makes Convert.ToInt32 throw a
            // FormatException.
            XmlNode colorNode = border.SelectSingleNode("Color");
            if (colorNode != null)
            {
                jsonData.Add("color", colorNode.InnerText);
            }
            XmlNode dashStyleNode = border.SelectSingleNode("DashStyle");
            if (dashStyleNode != null)
            {
                jsonData.Add("dashstyle", dashStyleNode.InnerText);
            }
            XmlNode drawNode = border.SelectSingleNode("Draw");
            if (drawNode != null)
            {
                jsonData.Add("draw", drawNode.InnerText);
            }
            XmlNode widthNode = border.SelectSingleNode("Width");
            if (widthNode != null)
            {
                jsonData.Add("width", Convert.ToInt32(widthNode.InnerText));
            }
        }
        #endregion 序列化与JSON

        #region 数据库与ORM相关模块
        public byte[] Blob
        {
            get
            {
                // Returns an empty array when there are no sheets (WorkBook is null). Otherwise it
                // serializes a newly merged book.
                return this.WorkBook == null ? new byte[0] : this.WorkBook.SaveXml();
            }
            set
            {
                // Parses the bytes and assigns the book through the WorkBook setter, which
                // replaces every EKDSheet object in Sheets.
                this.WorkBook = GARTEDORWorkBook.Parse(value);
            }
        }

        /// <summary>
        /// 是否填充维度数据
        /// </summary>
        private bool isFillDimensionData = false;
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool IsFillDimensionData
        {
            get { return isFillDimensionData; }
            set { isFillDimensionData = value; }
        }
        #endregion 数据库与ORM相关模块

        /// <summary>
        /// Every read builds a new merged book, so changes made on the returned object are lost
        /// unless it is assigned back. Returns null when Sheets is empty.
        /// </summary>
        public GARTEDORWorkBook WorkBook
        {
            get
            {
                GARTEDORWorkBook wb = null;
                if (Sheets.Count > 0)
                {
                    List<GARTEDORWorkBook> wbs = new List<GARTEDORWorkBook>();
                    foreach (EKDSheet sheet in Sheets)
                    {
                        wbs.Add(sheet.WorkBook);
                    }
                    // The merged book receives these header fields only. Currency, unit, period
                    // and similar fields stay on the sheets or the report.
                    wb = GARTEDORWorkBook.CombinBook(wbs);
                    wb.FNumber = FNumber;
                    wb.FName = FName;
                    wb.FRptID = FRptID;
                    wb.FRptType = FRptType;
                    wb.FAcctSystemID = FAcctSystemId;
                    wb.FOrgID = FOrgId;
                    wb.FProfitCenterId = FProfitCenterId;
                    wb.FIsSample = FIsSample;
                    wb.FSampleID = FSampleID;
                    wb.IsFileMode = IsFileMode;
                    wb.FChecked = FChecked;
                    wb.FDeleted = FDeleted;
                }
                return wb;
            }
            set
            {
                // SplitBook yields one book per sheet, in order. Each one becomes a new EKDSheet
                // below.
                List<GARTEDORWorkBook> wbs = value.SplitBook();

                // The old sheets are captured before Sheets.Clear(). Keeping a reference to the
                // list would not be enough, because Clear empties that same list object.
                List<EKDSheet> orgEKDSheetList = Kingdee.BOS.Util.ObjectUtils.CreateCopy(this.Sheets) as List<EKDSheet>;

                Sheets.Clear();
                int iInd = 0;
                foreach (GARTEDORWorkBook wb in wbs)
                {
                    // CreateEmptySheet is virtual, so derived report types can supply their own
                    // sheet class here.
                    EKDSheet s = CreateEmptySheet();
                    s.WorkBook = wb;
                    // Indexes are renumbered 0, 1, 2 and so on in split order, whatever the sheets
                    // held before.
                    s.FIndex = iInd;
                    // Visibility comes from the first (and only) sheet of the split book.
                    s.FIsVisible = wb.GetSheet(0).FIsVisible;
                    if (orgEKDSheetList != null && orgEKDSheetList.Any(t => t.FIndex == iInd))
                    {
                        // Sheets are matched to the old list by FIndex, so each new sheet at
                        // position iInd takes its values from an old sheet with that same index;
                        // a new sheet with no such old sheet keeps its defaults. Ids, period
                        // and lock state carry over by position, not by name.
                        var orgEKDSheet = orgEKDSheetList.Where(t => t.FIndex == iInd).First();
                        s.FSampleSheetID = orgEKDSheet.FSampleSheetID;
                        s.FSheetID = orgEKDSheet.FSheetID;
                        s.FCurrencyID = orgEKDSheet.FCurrencyID;
                        s.FYear = orgEKDSheet.FYear;
                        s.FPeriod = orgEKDSheet.FPeriod;
                        s.FIsLocked = orgEKDSheet.FIsLocked;
                        s.FSheetType = orgEKDSheet.FSheetType;
                    }
                    Sheets.Add(s);
                    iInd++;
                }
            }
        }
        #region GeutObjectData/GetEnumerator/NewEKDSheet
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the keys that the deserialization constructor reads. A key added here needs a
            // matching read there, and the reverse.
            info.AddValue("mFRptID", mFRptID.ToString());
            info.AddValue("mFNumber", mFNumber);
            info.AddValue("mFName", mFName);
            info.AddValue("mCycleID", (Int32)mCycleId);
            info.AddValue("mYear", mYear);
            info.AddValue("mPeriod", mPeriod);
            info.AddValue("mDay", mDay);
            info.AddValue("mFRptType", mFRptType);
            info.AddValue("mAcctSystemId", mAcctSystemId);
            info.AddValue("mUseOrgId", mUseOrgId);
            info.AddValue("mProfitCenterId", mProfitCenterId);
            info.AddValue("mCurrencyId", mCurrencyId);
            info.AddValue("mCurrUnitId", mCurrUnitId);
            info.AddValue("mFIsSample", mFIsSample);
            info.AddValue("mSheets", mSheets);
            info.AddValue("mFSampleID", mFSampleID);
            info.AddValue("mIsFileMode", mIsFileMode);
            info.AddValue("mFChecked", mFChecked);
            info.AddValue("mFDeleted", mFDeleted);
            info.AddValue("mVerifyStatus", mVerifyStatus);
            info.AddValue("mKeyword", mKeyword);
            info.AddValue("mFSourceId", mFSourceId);
            info.AddValue("mFAcctPolicyId", mFAcctPolicyId);
            info.AddValue("mFRptStyleType", mFRptStyleType);
            info.AddValue("_mFAuditorId", _mFAuditorId);
            info.AddValue("_mFAuditDate", _mFAuditDate);
        }

        /// <summary>
        /// Loops by index, re-reading Count on each step. A change to the list between yields is
        /// seen by the loop instead of raising an exception.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int iInd = 0; iInd < this.mSheets.Count; iInd++)
            {
                yield return this.mSheets[iInd];
            }
        }

        /// <summary>
        /// 根据Sheet名称返回对应的Sheet
        /// </summary>
        /// <param name="sname"></param>
        public EKDSheet this[string sname]
        {
            // Returns the first sheet whose FName equals sname with an exact, case-sensitive
            // match, or null when none matches.
            get
            {
                foreach (EKDSheet sheet in this.mSheets)
                {
                    if (sheet.FName == sname)
                    {
                        return sheet;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 根据索引返回对应的Sheet
        /// </summary>
        /// <param name="index"></param>
        public EKDSheet this[int index]
        {
            get
            {
                // An index outside 0 to Count - 1 returns null instead of throwing.
                if (index >= 0 && index < mSheets.Count)
                {
                    return mSheets[index];
                }

                return null;
            }
        }

        /// <summary>
        /// 添加Sheet数组
        /// </summary>
        /// <param name="sheets">新增的Sheet数组</param>
        public void AddSheets(EKDSheet[] sheets)
        {
            // Appended sheets get FIndex values that continue from the current count. With 3
            // sheets present, adding 2 gives them FIndex 3 and 4.
            var startIndex = this.Sheets.Count;
            foreach (EKDSheet sheet in sheets)
            {
                sheet.FIndex = startIndex;
                this.Sheets.Add(sheet);
                startIndex = startIndex + 1;
            }
        }

        /// <summary>
        /// The factory used by the WorkBook setter for every rebuilt sheet.
        /// </summary>
        protected virtual EKDSheet CreateEmptySheet()
        {
            return new EKDSheet();
        }
        #endregion SheetArray

        #region 属性的读取与设置
        /// <summary>
        /// 获取报表的扩展属性
        /// </summary>
        /// <returns>报表的扩展属性</returns>
        public WorkBookExtProperty GetEDalvaViaWorkBookExtProperty()
        {
            // Reads the Tag of a newly merged book. When the Tag is not a WorkBookExtProperty, a
            // new empty one is returned; it is not stored, so changes to it are lost unless passed
            // to SetWorkBookExtProperty.
            WorkBookExtProperty wbep = this.WorkBook.Tag as WorkBookExtProperty;
            return wbep == null ? new WorkBookExtProperty() : wbep;
        }

        /// <summary>
        /// 设置工作薄的扩展属性，注意工作薄是通过实时的合并全部Sheet生成的的实体，所以只能通过WorkBook至Spread的转换才能保留相关的Tag
        /// </summary>
        /// <param name="workBookExtProperty"></param>
        public void SetWorkBookExtProperty(WorkBookExtProperty workBookExtProperty)
        {
            // The Tag must be set on one local merged book and written back through the setter.
            // The setter rebuilds Sheets, so EKDSheet references held from before this call no
            // longer belong to the report.
            GARTEDORWorkBook wb = this.WorkBook;
            wb.Tag = workBookExtProperty;
            this.WorkBook = wb;
        }

        private FormulaDefaultParams _formulaDefaultParams = null;
        /// <summary>
        /// 获取报表的公式参数设置
        /// </summary>
        /// <returns>报表的公式参数设置</returns>
        public FormulaDefaultParams GetEDalvaViaFormulaDefaultParams()
        {
            // The first non-null result is cached in _formulaDefaultParams. A later change to the
            // book's Tag is not seen until SetEDalvaViaFormulaDefaultParams replaces the cached
            // value.
            if (this._formulaDefaultParams != null)
            {
                // Returns the cached parameters without looking at the book.
                return this._formulaDefaultParams;
            }
            // On a cache miss the parameters are read from the book's Tag and cached when found.
            if (this.WorkBook != null)
            {
                WorkBookExtProperty wbep = this.WorkBook.Tag as WorkBookExtProperty;
                if (wbep != null)
                {
                    this._formulaDefaultParams = wbep.FormulaDefaultParams;
                }
            }
            if (this._formulaDefaultParams != null)
            {
                return this._formulaDefaultParams;
            }
            // When the Tag holds nothing, a new default object is returned without caching. Every
            // such call returns a different object, and changes to it are lost.
            return new FormulaDefaultParams();
        }

        /// <summary>
        /// 根据页签索引获取页签的公式参数设置，未设置过时返回Null
        /// </summary>
        /// <param name="sheetIndex">页签的索引</param>
        /// <returns>页签的公式参数设置</returns>
        public FormulaDefaultParams GetSheetFormulaDefaultParams(int sheetIndex)
        {
            // Merges the book again and reads the sheet's SheetTag. The result is non-null only
            // when that tag is a Dictionary<string, object> holding a FormulaDefaultParams under
            // "SheetFormulaDefaultParams"; any other shape or type gives null.
            var sheet = this.WorkBook.GetSheet(sheetIndex);
            object sheetTag = sheet.SheetTag;
            if (sheetTag != null)
            {
                var sheetTagDic = sheetTag as Dictionary<string, object>;
                if (sheetTagDic != null)
                {
                    object fd = null;
                    if (sheetTagDic.TryGetValue("SheetFormulaDefaultParams", out fd))
                    {
                        return fd as FormulaDefaultParams;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 设置报表的默认公式参数，并加入到本对象中；如果writeTag为True，则写入工作薄的扩展属性中
        /// </summary>
        /// <param name="writeTag">是否将公式参数设置写入工作薄的扩展属性中</param>
        public void SetEDalvaViaFormulaDefaultParams(bool writeTag = true)
        {
            // The default parameters carry only a recalculation order built from the current
            // sheets.
            FormulaDefaultParams fdp = new FormulaDefaultParams();
            fdp.RecalSheetOrder = this.GetDefaultRecalSheetOrder();
            this.SetEDalvaViaFormulaDefaultParams(fdp, writeTag);
        }

        /// <summary>
        /// 设置报表的公式参数设置，并加入到本对象中；如果writeTag为True，则写入工作薄的扩展属性中
        /// </summary>
        /// <param name="defaultParams">报表的公式参数设置</param>
        /// <param name="writeTag">是否将公式参数设置写入工作薄的扩展属性中</param>
        public void SetEDalvaViaFormulaDefaultParams(FormulaDefaultParams defaultParams, bool writeTag = true)
        {
            // The cache is always updated. With writeTag false, the parameters live only in this
            // object and are not part of the Blob.
            this._formulaDefaultParams = defaultParams;
            if (writeTag)
            {
                // The parameters go into a WorkBookExtProperty, a new one if the Tag held none.
                // Assigning the book back rebuilds Sheets through the WorkBook setter.
                GARTEDORWorkBook wb = this.WorkBook;
                WorkBookExtProperty wbep = this.WorkBook.Tag as WorkBookExtProperty;
                if (wbep == null)
                {
                    wbep = new WorkBookExtProperty();
                }
                wbep.FormulaDefaultParams = defaultParams;
                wb.Tag = wbep;
                this.WorkBook = wb;
            }
        }

        /// <summary>
        /// 获取报表的重算页签顺序，如果没有设置过重算顺序，则按默认顺序返回
        /// </summary>
        /// <returns>报表的重算页签顺序与序号</returns>
        public Dictionary<int, string> GetRecalSheetOrder()
        {
            // A null or empty stored order falls back to the default from the current sheets.
            var formulaDefaultParams = this.GetEDalvaViaFormulaDefaultParams();
            var recalSheetOrder = formulaDefaultParams.RecalSheetOrder;
            if (recalSheetOrder == null || recalSheetOrder.Count <= 0)
            {
                recalSheetOrder = this.GetDefaultRecalSheetOrder();
            }
            // Stale names are removed only when the order has more entries than there are sheets.
            // With {1:"A", 2:"B", 3:"Old"} and sheets A and B, key 3 is removed. With equal
            // counts, a renamed sheet's old name stays.
            if (recalSheetOrder.Count > this.Sheets.Count)
            {
                List<int> removeKeyList = recalSheetOrder.Where(p => Sheets.Any(s => s.FName == p.Value) == false).Select(p => p.Key).ToList();
                foreach(int key in removeKeyList)
                {
                    recalSheetOrder.Remove(key);
                }
            }
            return recalSheetOrder;
        }

        /// <summary>
        /// 获取报表的默认页签计算顺序
        /// </summary>
        /// <returns>报表的默认页签计算顺序</returns>
        public Dictionary<int, string> GetDefaultRecalSheetOrder()
        {
            // Keys are FIndex + 1, so they start at 1, and LastEmptySheet is left out. Sheets
            // Sheet1 (0), Sheet2 (1) and LastEmptySheet (2) give {1:"Sheet1", 2:"Sheet2"}. Two
            // sheets with the same FIndex make Dictionary.Add throw an ArgumentException.
            Dictionary<int, String> recalSheetOrder = new Dictionary<int, string>();
            foreach (var sheet in this.Sheets)
            {
                if (sheet.FName != "LastEmptySheet")
                {
                    recalSheetOrder.Add(sheet.FIndex + 1, sheet.FName);
                }
            }
            return recalSheetOrder;
        }
        #endregion

        #region 返回报表属性
        /// <summary>
        /// Copies header fields into a ReportProperty, adds scope fields when the instance is a
        /// CREDalvaVia and scheme, digit and budget fields when it is a BMEDalvaVia, then attaches
        /// per-sheet formula parameters.
        /// </summary>
        public ReportProperty GetReportProperty()
        {
            var rptProp = new ReportProperty();
            rptProp.AcctSystemId = this.FAcctSystemId;
            rptProp.AcctPolicyId = this.FAcctPolicyId;
            rptProp.OrgId = this.FOrgId;
            if (this is CREDalvaVia)
            {
                var crReport = this as CREDalvaVia;
                rptProp.CRScopeId = crReport.FScopeId;
                rptProp.CRSocpeTypeId = crReport.FScopeTypeId;
            }
            rptProp.CurrencyId = this.FCurrencyID;
            rptProp.CurrencyUnitId = this.FCurrUnitID;
            rptProp.ReportType = (int)this.FRptType;
            rptProp.IsSample = this.FIsSample;
            rptProp.Cycle = (int)this.FCycleID;
            rptProp.Id = this.FRptID.ToString();
            rptProp.Name = this.FName;
            rptProp.Period = this.FPeriod;
            rptProp.ProfitCenterId = this.FProfitCenterId;
            rptProp.ReportDate = this.FDay;
            rptProp.Year = this.FYear;
            rptProp.AcctParameter = this.GetEDalvaViaFormulaDefaultParams();
            rptProp.BudgetOrgId = this.BudgetOrgId;
            if (this is BMEDalvaVia)
            {
                var bmReport = this as BMEDalvaVia;
                rptProp.SchemeId = bmReport.FSchemeId;
                rptProp.OrgType = bmReport.OrgType;
                rptProp.CycleType = bmReport.CycleType;
                rptProp.LstBudgetOrgId = bmReport.LstBudgetOrgId;
                rptProp.AmountDigits = bmReport.AmountDigits;
                rptProp.PriceDigits = bmReport.PriceDigits;
            }

            foreach (var sheet in this.Sheets)
            {
                // Keyed by the sheet id's string form; sheets without parameters pass null. Each
                // call merges the whole book again, so the cost grows with the number of sheets.
                rptProp.SetSheetFormulaDefaultParams(sheet.FSheetID.ToString(), this.GetSheetFormulaDefaultParams(sheet.FIndex));
            }
            return rptProp;
        }
        #endregion 返回报表属性

        /// <summary>
        /// Copied into ReportProperty by GetReportProperty; it is neither serialized nor marked as
        /// a SimpleProperty.
        /// </summary>
        public long BudgetOrgId {
            get { return this.budgetOrgId; }
            set { this.budgetOrgId = value; }
        }
        private long budgetOrgId;

        /// <summary>
        /// 报表中是否存在跨表公式
        /// </summary>
        /// <returns></returns>
        public bool IsExistsREF(bool reCalculate = false)
        {
            // The first call scans the sheets and caches the result; later calls return the cache
            // unless reCalculate is true. The scan stops at the first sheet that reports true.
            if (!reCalculate && _isExistsREF.HasValue)
            {
                return _isExistsREF.Value;
            }
            foreach (var sheet in this.Sheets)
            {
                _isExistsREF = sheet.IsExistsREF();
                if (_isExistsREF.Value)
                    break;
            }
            return _isExistsREF.Value;
        }
        /// <summary>
        /// Null until the first scan; after that it holds the last scanned sheet's answer.
        /// </summary>
        private bool? _isExistsREF;
        /// <summary>
        /// 报表中是否存在取数公式
        /// </summary>
        /// <returns></returns>
        public bool IsExistsItemFormula(bool reCalculate = false)
        {
            // Same caching and early stop as IsExistsREF, applied to item formulas.
            if (!reCalculate && _isExistsItemFormula.HasValue)
            {
                return _isExistsItemFormula.Value;
            }
            foreach (var sheet in this.Sheets)
            {
                _isExistsItemFormula = sheet.IsExistsItemFormula();
                if (_isExistsItemFormula.Value)
                    break;
            }
            return _isExistsItemFormula.Value;
        }
        private bool? _isExistsItemFormula;


        /// <summary>
        /// Returns only the items whose key repeats. The first item with a key is kept in a
        /// dictionary. Each later match appends both that first item and the new one. If key K
        /// appears in cells c1, c2 and c3, the list is [c1, c2, c1, c3].
        /// </summary>
        public List<EKDItem> GetSameEDalvaViaItemList()
        {
            Dictionary<string, EKDItem> _dctEDalvaViaItemList = new Dictionary<string, EKDItem>();
            List<EKDItem> _listEDalvaViaItemList = new List<EKDItem>();
            Guid rptID = this.FRptID;
            string titleName = this.TitleInfo;
            bool isDateRpt = this.FCycleID == enuCycle.Day;
            foreach (EKDSheet sheet in this.Sheets)
            {
                // Each element's Value is a formula. Its parent carries row and column attributes,
                // and a Data sibling before it holds the cached value.
                IEnumerable<XElement> cells = sheet.GetItemCells();
                EKDItem item = null;

                Guid sheetId = sheet.FSheetID;
                string sheetName = sheet.FName;
                foreach (XElement element in cells)
                {
                    string itemFormula = element.Value;
                    if (!string.IsNullOrWhiteSpace(itemFormula))
                    {
                        item = new EKDItem();
                        item.FRptID = rptID;
                        item.FRptTitle = titleName;
                        item.FSheetID = sheetId;
                        item.FSheetName = sheetName;
                        item.FRowIndex = Convert.ToInt32(element.Parent.Attribute("row").Value);
                        item.FColumnIndex = Convert.ToInt32(element.Parent.Attribute("column").Value);
                        item.FYear = sheet.FYear;
                        item.FPeriod = sheet.FPeriod;

                        item.ItemFormulaExpression = itemFormula;
                        // The key is computed first, and the parser also fills the item's number,
                        // type, year and period. Cells whose formula yields no key are skipped
                        // entirely.
                        string key = GetEDalvaViaItemKey(itemFormula, isDateRpt, item);
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            string data = "0";
                            // The value is taken from the first preceding sibling named Data;
                            // without one it is "0". Text that does not parse becomes 0, and
                            // parsed values are rounded to 10 decimal places.
                            int count = element.ElementsBeforeSelf("Data").Count();
                            if (count > 0)
                            {
                                data = element.ElementsBeforeSelf("Data").First().Value;
                            }
                            decimal dData = 0;
                            if (Decimal.TryParse(data, out dData))
                            {
                                item.FAmount = BOS.MathUtil.Round(dData, 10);
                            }
                            else
                            {
                                item.FAmount = 0;
                            }
                            if (_dctEDalvaViaItemList.ContainsKey(key))
                            {
                                _listEDalvaViaItemList.Add(_dctEDalvaViaItemList[key]);
                                _listEDalvaViaItemList.Add(item);
                            }
                            else
                            {
                                _dctEDalvaViaItemList.Add(key, item);
                            }
                        }
                    }
                }
            }
            return _listEDalvaViaItemList;
        }

        public Dictionary<string, EKDItem> GetEDalvaViaItemList()
        {
            // An empty sheet name means all sheets are scanned, and zero-valued items are kept
            // unless notContainZeroValue is passed as true.
            return GetEDalvaViaItemList("");
        }
        public Dictionary<string, EKDItem> GetEDalvaViaItemList(string sheetName)
        {
            return GetEDalvaViaItemList(sheetName, false);
        }
        public Dictionary<string, EKDItem> GetEDalvaViaItemList(bool notContainZeroValue)
        {
            return GetEDalvaViaItemList("", notContainZeroValue);
        }
        public Dictionary<string, EKDItem> GetEDalvaViaItemList(string sheetName, bool notContainZeroValue)
        {
            Dictionary<string, EKDItem> _dctEDalvaViaItemList = new Dictionary<string, EKDItem>();
            Guid rptID = this.FRptID;
            string titleName = this.TitleInfo;
            bool isDateRpt = this.FCycleID == enuCycle.Day;
            foreach (EKDSheet sheet in this.Sheets)
            {
                // A non-blank name limits the scan to sheets whose FName matches it exactly.
                if (!string.IsNullOrWhiteSpace(sheetName) && sheet.FName != sheetName)
                {
                    continue;
                }
                IEnumerable<XElement> cells = sheet.GetItemCells();
                EKDItem item = null;
                Guid sheetId = sheet.FSheetID;
                string sheetName_da = sheet.FName;
                foreach (XElement element in cells)
                {
                    string itemFormula = element.Value;
                    if (!string.IsNullOrWhiteSpace(itemFormula))
                    {
                        string data = "0";
                        int count = element.ElementsBeforeSelf("Data").Count();
                        if (count > 0)
                        {
                            data = element.ElementsBeforeSelf("Data").First().Value;
                        }
                        decimal dData = 0;
                        if (Decimal.TryParse(data, out dData))
                        {
                            dData = BOS.MathUtil.Round(dData, 10);
                        }
                        else
                        {
                            dData = 0;
                        }
                        // The zero check runs before the formula is parsed. A zero-valued cell is
                        // skipped even when its formula would fail to parse.
                        if (notContainZeroValue && dData == 0)
                        {
                            continue;
                        }
                        item = new EKDItem();
                        item.FRptID = rptID;
                        item.FRptTitle = titleName;
                        item.FSheetID = sheetId;
                        item.FSheetName = sheetName_da;
                        item.FRowIndex = Convert.ToInt32(element.Parent.Attribute("row").Value);
                        item.FColumnIndex = Convert.ToInt32(element.Parent.Attribute("column").Value);
                        item.FYear = sheet.FYear;
                        item.FPeriod = sheet.FPeriod;

                        item.ItemFormulaExpression = itemFormula;
                        string key = GetEDalvaViaItemKey(itemFormula, isDateRpt, item);
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            item.FAmount = dData;
                            // Assignment by key means a later cell with the same key replaces an
                            // earlier one, across sheets too. Two cells with key K and amounts 5
                            // then 7 leave only the 7 entry.
                            _dctEDalvaViaItemList[key] = item;
                        }
                    }
                }
            }
            return _dctEDalvaViaItemList;
        }

        /// <summary>
        /// 根据项目取数公式获取项目取数Key
        /// </summary>
        /// <param name="itemFormula">报表项目取数公式</param>
        /// <param name="isDateRpt">日报报表</param>
        /// <param name="ekdItem"></param>
        /// <returns></returns>
        public string GetEDalvaViaItemKey(string itemFormula, bool isDateRpt, EKDItem ekdItem)
        {
            string itemKey = "";
            try
            {
                // The prefix runs up to and including the first '('. "DItem(...)" gives "DItem(".
                // A formula with no '(' gives an empty prefix, matches no case and returns "". Any
                // exception from a parser is rethrown as a KDException naming the sheet, row,
                // column and formula.
                string fieldName = itemFormula.Substring(0, itemFormula.IndexOf('(') + 1);
                switch (fieldName)
                {
                    case "Item(":
                        itemKey = GetEDalvaViaItemKey4Item(itemFormula, isDateRpt, ekdItem);
                        break;
                    case "DItem(":
                    case "ADItem(":
                        itemKey = GetEDalvaViaItemKey4DItem(itemFormula, isDateRpt, ekdItem);
                        break;
                    case "GZDGItem(":
                        itemKey = GetEDalvaViaItemKey4GZDGItem(itemFormula, isDateRpt, ekdItem);
                        break;
                    case "AItem(":
                        itemKey = GetEDalvaViaItemKey4AItem(itemFormula, isDateRpt, ekdItem);
                        break;
                    case "SDItem(":
                        itemKey = GetEDalvaViaItemKey4SDItem(itemFormula, ekdItem);
                        break;
                    case "SFItem(":
                        itemKey = GetEDalvaViaItemKey4SFItem(itemFormula, isDateRpt, ekdItem);
                        break;
                }
            }
            catch (Exception)
            {
                throw new KDException("", string.Format(ResManager.LoadKDString("{0} {1}行{2}列 项目公式{3}，解析失败。", "002410000004414", SubSystemType.GARTEDOR), ekdItem.FSheetName, ekdItem.FRowIndex, ekdItem.FColumnIndex, itemFormula));
            }
            return itemKey;
        }
        /// <summary>
        /// 根据Item项目取数公式获取项目取数Key
        /// </summary>
        /// <param name="itemFormula">报表项目取数公式</param>
        /// <param name="isDateRpt">日报报表</param>
        /// <param name="ekdItem"></param>
        /// <returns></returns>
        private string GetEDalvaViaItemKey4Item(string itemFormula, bool isDateRpt, EKDItem ekdItem)
        {
            StringBuilder sbKey = new StringBuilder();
            //如Y-1,P1,Item("item",-1,1,"type",0,0);Y0100:上年, P0100:1期, "item":item number; iY0100:上年, iP0100:1期, "type":type number; Dim("")
            itemFormula = itemFormula.Substring(itemFormula.IndexOf('(') + 1).TrimEnd(')').Replace("\n", "");//去掉换行
            String itemKey = "";
            String[] fstr = itemFormula.Split(',');
            if (fstr.Length > 0)
            {
                string itemNumber = fstr[0];
                // A blank item number or fewer than 4 fields produces no key.
                if (String.IsNullOrWhiteSpace(itemNumber) || fstr.Length < 4)
                {
                    return String.Empty;
                }

                // No key is produced only when both year and period are non-numeric. If just one
                // is non-numeric, the Convert.ToInt32 calls below throw, and the dispatcher
                // reports that as a KDException.
                if (!Kingdee.BOS.MeldaRo.Util.Tools.IsNumeric(fstr[1].Trim()) && !Kingdee.BOS.MeldaRo.Util.Tools.IsNumeric(fstr[2].Trim()))
                {
                    return String.Empty;
                }
                string year = fstr[1].Trim();
                string period = fstr[2].Trim();
                string dataTypeNumber = fstr[3].Trim();
                // For a day report with at least 5 fields, the data type is read from the fifth
                // field instead of the fourth.
                if (isDateRpt && fstr.Length >= 5)
                {
                    dataTypeNumber = fstr[4].Trim();
                }

                // The key has the form 0|itemNumber|0|dataType|year|period| with an empty last
                // slot. The example formula gives 0|"item"|0|"type"|-1|1|.
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(itemNumber);
                sbKey.Append("|");
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(dataTypeNumber);
                sbKey.Append("|");
                sbKey.Append(year);
                sbKey.Append("|");
                sbKey.Append(period);
                sbKey.Append("|");
                sbKey.Append("");

                itemKey = sbKey.ToString().Trim();

                ekdItem.FItemNumber = itemNumber;
                ekdItem.FItemDataTypeNumber = dataTypeNumber;
                // A positive year or period replaces the sheet's value, a negative one is an
                // offset from it, and 0 keeps it. With sheet period 6, "3" gives 3, "-1" gives 5
                // and "0" gives 6. A period offset is not carried into the year, so period 1 with
                // "-1" gives 0.
                int iYear = Convert.ToInt32(year);
                if (iYear > 0)
                {
                    ekdItem.FYear = iYear;
                }
                else if (iYear < 0)
                {
                    ekdItem.FYear = ekdItem.FYear + iYear;
                }
                int iPeriod = Convert.ToInt32(period);
                if (iPeriod > 0)
                {
                    ekdItem.FPeriod = iPeriod;
                }
                else if (iPeriod < 0)
                {
                    ekdItem.FPeriod = ekdItem.FPeriod + iPeriod;
                }
            }
            return itemKey;
        }
        /// <summary>
        /// 根据DItem项目取数公式获取项目取数Key
        /// </summary>
        /// <param name="itemFormula">报表项目取数公式</param>
        /// <param name="isDateRpt">日报报表</param>
        /// <param name="ekdItem"></param>
        /// <returns></returns>
        private string GetEDalvaViaItemKey4DItem(string itemFormula, bool isDateRpt, EKDItem ekdItem)
        {
            StringBuilder sbKey = new StringBuilder();
            //DItem(Y0101,P02,$	{"ItemID":"1", "ItemNumber":"item", "ItemDataTypeID":"0", "ItemDataTypeNumber":"type", "Year":"Y0101", "Period":"P02",	"DimensionKey":"a08,a03:sb0000XZV,44792", "DimensionIds":"a08,a03", "DimensionValueIds":"sb0000XZV,44792", "DimensionNames":"维度1,维度2", "DimensionValueNames":"value1,value2"}	,1)						
            String itemKey = "";
            // The JSON part follows the first '$' and runs up to the next '$' if there is one.
            // Without a '$', no key is built and the item is left unchanged.
            string[] fstr = itemFormula.Split('$');
            if (fstr.Length >= 2)
            {
                JSONObject dictData = Kingdee.BOS.Util.StringUtils.ToJSONObject(fstr[1]);
                // The key is
                // ItemID|ItemNumber|ItemDataTypeID|ItemDataTypeNumber|Year|Period|DimensionKey,
                // with |DataDirection appended only when that entry exists.
                sbKey.Append(dictData["ItemID"]);
                sbKey.Append("|");
                sbKey.Append(dictData["ItemNumber"]);
                sbKey.Append("|");
                sbKey.Append(dictData["ItemDataTypeID"]);
                sbKey.Append("|");
                sbKey.Append(dictData["ItemDataTypeNumber"]);
                sbKey.Append("|");
                sbKey.Append(dictData["Year"]);
                sbKey.Append("|");
                sbKey.Append(dictData["Period"]);
                sbKey.Append("|");
                sbKey.Append(dictData["DimensionKey"]);

                if (dictData.ContainsKey("DataDirection"))
                {
                    sbKey.Append("|");
                    sbKey.Append(dictData["DataDirection"]);
                }

                itemKey = sbKey.ToString().Trim();

                // ItemID and ItemDataTypeID must be integers. The dimension entries read below
                // without a ContainsKey check are expected in every formula, while DimensionNames
                // and DimensionNumbers are optional.
                ekdItem.FItemID = Convert.ToInt32(dictData["ItemID"]);
                ekdItem.FItemNumber = dictData["ItemNumber"].ToString();
                ekdItem.FItemDataTypeID = Convert.ToInt32(dictData["ItemDataTypeID"]);
                ekdItem.FItemDataTypeNumber = dictData["ItemDataTypeNumber"].ToString();
                int iYear = Convert.ToInt32(dictData["Year"]);
                if (iYear > 0)
                {
                    ekdItem.FYear = iYear;
                }
                else if (iYear < 0)
                {
                    ekdItem.FYear = ekdItem.FYear + iYear;
                }
                int iPeriod = Convert.ToInt32(dictData["Period"]);
                if (iPeriod > 0)
                {
                    ekdItem.FPeriod = iPeriod;
                }
                else if (iPeriod < 0)
                {
                    ekdItem.FPeriod = ekdItem.FPeriod + iPeriod;
                }
                ekdItem.FRptDimension = dictData["DimensionKey"].ToString();
                ekdItem.FRptDimensionIds = dictData["DimensionIds"].ToString();
                if (dictData.ContainsKey("DimensionNames"))//合并时没有维度名称
                {
                    ekdItem.FRptDimensionNames = dictData["DimensionNames"].ToString();
                }
                if (dictData.ContainsKey("DimensionNumbers"))//合并时没有维度编码
                {
                    ekdItem.FRptDimensionNumbers = dictData["DimensionNumbers"].ToString();
                }
                ekdItem.FRptDimensionValueIds = dictData["DimensionValueIds"].ToString();
                ekdItem.FRptDimensionValueNames = dictData["DimensionValueNames"].ToString();
                ekdItem.FRptDimensionValueNumbers = dictData["DimensionValueNumbers"].ToString();

                // Only this parser sets the formula type; items from the other prefixes keep
                // whatever type EKDItem starts with.
                ekdItem.FItemFormulaType = RptItemFormulaType.DynamicItem;

            }
            return itemKey;
        }
        /// <summary>
        /// 根据GZDGItem项目取数公式获取项目取数Key
        /// </summary>
        /// <param name="itemFormula">报表项目取数公式</param>
        /// <param name="isDateRpt">日报报表</param>
        /// <param name="ekdItem"></param>
        /// <returns></returns>
        private string GetEDalvaViaItemKey4GZDGItem(string itemFormula, bool isDateRpt, EKDItem ekdItem)
        {
            StringBuilder sbKey = new StringBuilder();
            String itemKey = "";
            String[] fstr = itemFormula.Split(',');
            if (fstr.Length > 0)
            {
                // The whole formula is split on commas. The data type is field 3, or field 4 for
                // day reports. The dimension field comes after it with ')' removed and must equal
                // "Consolidate" ignoring case, or no key is built.
                // GZDGItem(A01,0,3,BAL,Consolidate) gives key 0|A01|0|BAL|0|3| with year 0 keeping
                // the sheet's year.
                string itemNumber = fstr[0].Replace("GZDGItem(", "").Trim();
                string dataTypeNumber = isDateRpt ? fstr[4] : fstr[3];

                dataTypeNumber = dataTypeNumber.Replace("\n", "").Trim();
                string year = fstr[1];
                string period = fstr[2];
                string dimensionKey = isDateRpt ? fstr[5].Replace(")", "") : fstr[4].Replace(")", "");
                if (!BOS.Util.StringUtils.EqualsIgnoreCase(dimensionKey, "Consolidate"))
                {
                    return String.Empty;
                }
                dimensionKey = String.Empty;
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(itemNumber);
                sbKey.Append("|");
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(dataTypeNumber);
                sbKey.Append("|");
                sbKey.Append(year);
                sbKey.Append("|");
                sbKey.Append(period);
                sbKey.Append("|");
                sbKey.Append("");
                itemKey = sbKey.ToString().Trim();
                ekdItem.FItemNumber = itemNumber;
                ekdItem.FItemDataTypeNumber = dataTypeNumber;
                int iYear = Convert.ToInt32(year);
                if (iYear > 0)
                {
                    ekdItem.FYear = iYear;
                }
                else if (iYear < 0)
                {
                    ekdItem.FYear = ekdItem.FYear + iYear;
                }
                int iPeriod = Convert.ToInt32(period);
                if (iPeriod > 0)
                {
                    ekdItem.FPeriod = iPeriod;
                }
                else if (iPeriod < 0)
                {
                    ekdItem.FPeriod = ekdItem.FPeriod + iPeriod;
                }
                ekdItem.FRptDimension = dimensionKey;
            }
            return itemKey;
        }
        /// <summary>
        /// 根据AItem项目取数公式获取项目取数Key
        /// </summary>
        /// <param name="itemFormula">报表项目取数公式</param>
        /// <param name="isDateRpt">日报报表</param>
        /// <param name="ekdItem"></param>
        /// <returns></returns>
        private string GetEDalvaViaItemKey4AItem(string itemFormula, bool isDateRpt, EKDItem ekdItem)
        {
            StringBuilder sbKey = new StringBuilder();
            String itemKey = "";
            String[] fstr = itemFormula.Split(',');
            if (fstr.Length > 0)
            {
                // There is no dimension check. The data type is field 3, or field 4 for day
                // reports, with ')' removed. AItem(A01,-1,0,BAL) gives key 0|A01|0|BAL|-1|0|. A
                // formula with fewer fields throws IndexOutOfRangeException, which the dispatcher
                // reports as a KDException.
                string itemNumber = fstr[0].Replace("AItem(", "").Trim();
                string dataTypeNumber = isDateRpt ? fstr[4].Replace(")", "") : fstr[3].Replace(")", "");
                dataTypeNumber = dataTypeNumber.Replace("\n", "").Trim();
                string year = fstr[1];
                string period = fstr[2];
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(itemNumber);
                sbKey.Append("|");
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(dataTypeNumber);
                sbKey.Append("|");
                sbKey.Append(year);
                sbKey.Append("|");
                sbKey.Append(period);
                sbKey.Append("|");
                sbKey.Append("");
                itemKey = sbKey.ToString().Trim();
                ekdItem.FItemNumber = itemNumber;
                ekdItem.FItemDataTypeNumber = dataTypeNumber;
                int iYear = Convert.ToInt32(year);
                if (iYear > 0)
                {
                    ekdItem.FYear = iYear;
                }
                else if (iYear < 0)
                {
                    ekdItem.FYear = ekdItem.FYear + iYear;
                }
                int iPeriod = Convert.ToInt32(period);
                if (iPeriod > 0)
                {
                    ekdItem.FPeriod = iPeriod;
                }
                else if (iPeriod < 0)
                {
                    ekdItem.FPeriod = ekdItem.FPeriod + iPeriod;
                }
            }
            return itemKey;
        }
        /// <summary>
        /// 根据SDItem项目取数公式获取项目取数Key
        /// </summary>
        /// <param name="itemFormula">报表项目取数公式</param>
        /// <param name="ekdItem"></param>
        /// <returns></returns>
        private string GetEDalvaViaItemKey4SDItem(string itemFormula, EKDItem ekdItem)
        {
            StringBuilder sbKey = new StringBuilder();
            String itemKey = "";
            String[] fstr = itemFormula.Split(',');
            if (fstr.Length > 0)
            {
                // Fields 1 to 4 are read before the Summary check, so a formula with fewer than 5
                // fields throws even when it would be rejected. Only a first field of "Summary",
                // ignoring case, produces a key.
                string fType = fstr[0].Replace("SDItem(", "").Trim();
                string year = fstr[1];
                string period = fstr[2];
                string dataTypeNumber = fstr[3].Replace("\n", "").Trim();
                string itemNumber = fstr[4].Trim();
                if (!BOS.Util.StringUtils.EqualsIgnoreCase(fType, "Summary"))
                {
                    return String.Empty;
                }

                // This key leaves the item-number slot empty and puts the item number after the
                // period, followed by the dimension key: 0||0|type|year|period|itemNumber|dimKey.
                // It therefore has a different shape from Item-style keys.
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append("");
                sbKey.Append("|");
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(dataTypeNumber);
                sbKey.Append("|");
                sbKey.Append(year);
                sbKey.Append("|");
                sbKey.Append(period);
                sbKey.Append("|");
                sbKey.Append(itemNumber);
                sbKey.Append("|");
                string sbdimensionKey = string.Empty;
                // The dimension key comes from a JSON part after '$' when present; otherwise it is
                // empty.
                string[] list = itemFormula.Split('$');
                if (list.Length > 1)
                {
                    JSONObject dictData = Kingdee.BOS.Util.StringUtils.ToJSONObject(list[1]);
                    sbdimensionKey = dictData["DimensionKey"].ToString();
                }
                sbKey.Append(sbdimensionKey);
                itemKey = sbKey.ToString().Trim();


                ekdItem.FItemNumber = itemNumber;
                ekdItem.FItemDataTypeNumber = dataTypeNumber;
                int iYear = Convert.ToInt32(year);
                if (iYear > 0)
                {
                    ekdItem.FYear = iYear;
                }
                else if (iYear < 0)
                {
                    ekdItem.FYear = ekdItem.FYear + iYear;
                }
                int iPeriod = Convert.ToInt32(period);
                if (iPeriod > 0)
                {
                    ekdItem.FPeriod = iPeriod;
                }
                else if (iPeriod < 0)
                {
                    ekdItem.FPeriod = ekdItem.FPeriod + iPeriod;
                }
                ekdItem.FRptDimension = sbdimensionKey;
            }
            return itemKey;
        }

        /// <summary>
        /// 根据SFItem项目取数公式获取项目取数Key
        /// </summary>
        /// <param name="itemFormula">报表项目取数公式</param>
        /// <param name="isDateRpt">日报报表</param>
        /// <param name="ekdItem"></param>
        /// <returns></returns>
        private string GetEDalvaViaItemKey4SFItem(string itemFormula, bool isDateRpt, EKDItem ekdItem)
        {
            StringBuilder sbKey = new StringBuilder();
            String itemKey = "";
            String[] fstr = itemFormula.Split(',');
            if (fstr.Length > 0)
            {
                // Same layout and rules as GZDGItem, except the dimension field must equal
                // "Summary" ignoring case. The resulting key has an empty dimension slot.
                string itemNumber = fstr[0].Replace("SFItem(", "").Trim();
                string dataTypeNumber = isDateRpt ? fstr[4] : fstr[3];

                dataTypeNumber = dataTypeNumber.Replace("\n", "").Trim();
                string year = fstr[1];
                string period = fstr[2];
                string dimensionKey = isDateRpt ? fstr[5].Replace(")", "") : fstr[4].Replace(")", "");
                if (!BOS.Util.StringUtils.EqualsIgnoreCase(dimensionKey, "Summary"))
                {
                    return String.Empty;
                }
                dimensionKey = String.Empty;
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(itemNumber);
                sbKey.Append("|");
                sbKey.Append("0");
                sbKey.Append("|");
                sbKey.Append(dataTypeNumber);
                sbKey.Append("|");
                sbKey.Append(year);
                sbKey.Append("|");
                sbKey.Append(period);
                sbKey.Append("|");
                sbKey.Append("");
                itemKey = sbKey.ToString().Trim();
                ekdItem.FItemNumber = itemNumber;
                ekdItem.FItemDataTypeNumber = dataTypeNumber;
                int iYear = Convert.ToInt32(year);
                if (iYear > 0)
                {
                    ekdItem.FYear = iYear;
                }
                else if (iYear < 0)
                {
                    ekdItem.FYear = ekdItem.FYear + iYear;
                }
                int iPeriod = Convert.ToInt32(period);
                if (iPeriod > 0)
                {
                    ekdItem.FPeriod = iPeriod;
                }
                else if (iPeriod < 0)
                {
                    ekdItem.FPeriod = ekdItem.FPeriod + iPeriod;
                }
                ekdItem.FRptDimension = dimensionKey;
            }
            return itemKey;
        }

        /// <summary>
        /// 获取维度设计情况的数据集
        /// </summary>
        /// <param name="dctRptItemNumberName"></param>
        /// <param name="dctDataTypeNumberName"></param>
        /// <param name="dctDimensionDataNumberName"></param>
        /// <returns></returns>
        public DataSet GetRptItemToDataSet(Dictionary<string, string> dctRptItemNumberName, Dictionary<string, string> dctDataTypeNumberName, Dictionary<string, string> dctDimensionDataNumberName)
        {
            // Builds one DataTable per sheet, named after it, skipping LastEmptySheet. Row one
            // holds the column keys, row two holds localized captions, and one row follows per
            // item. Dimension columns exist only for Smart-style reports. Two sheets with the same
            // name would make DataSet.Tables.Add throw a DuplicateNameException.
            bool isShowDimension = FRptStyleType == enuRptStyleType.Smart;
            DataSet ds = new DataSet();
            //sheet循环取出
            foreach (EKDSheet sheet in this.Sheets)
            {
                if (sheet.FName == "LastEmptySheet")
                {
                    continue;
                }
                // Items come from the name-filtered list, so each table holds the last item per
                // key among sheets with this name.
                Dictionary<string, EKDItem> dctItems = GetEDalvaViaItemList(sheet.FName);
                DataTable dt = new DataTable(sheet.FName);
                //报表项目名称
                DataColumn colRptItemName = new DataColumn("ItemDataName");
                dt.Columns.Add(colRptItemName);
                DataColumn colRptItemNumber = new DataColumn("ItemDataNumber");
                dt.Columns.Add(colRptItemNumber);
                //数据类型
                DataColumn colDataTypeName = new DataColumn("DataTypeName");
                dt.Columns.Add(colDataTypeName);
                DataColumn colDataTypeNumber = new DataColumn("DataTypeNumber");
                dt.Columns.Add(colDataTypeNumber);
                //报表行维度名称
                DataColumn colRptDimensionName = new DataColumn("DimensionNames");
                DataColumn colRptDimensionNumber = new DataColumn("DimensionNumbers");
                DataColumn colRptDimensionValueName = new DataColumn("DimensionValueNames");
                DataColumn colRptDimensionValueNumber = new DataColumn("DimensionValueNumbers");
                if (isShowDimension)
                {
                    dt.Columns.Add(colRptDimensionName);
                    dt.Columns.Add(colRptDimensionNumber);
                    dt.Columns.Add(colRptDimensionValueName);
                    dt.Columns.Add(colRptDimensionValueNumber);
                }
                DataColumn colItemValue = new DataColumn("Amount");
                dt.Columns.Add(colItemValue);
                DataRow row1 = dt.NewRow();
                row1[colRptItemName] = "ItemDataName";
                row1[colRptItemNumber] = "ItemDataNumber";
                row1[colDataTypeName] = "DataTypeName";
                row1[colDataTypeNumber] = "DataTypeNumber";
                if (isShowDimension)
                {
                    row1[colRptDimensionName] = "DimensionNames";
                    row1[colRptDimensionNumber] = "DimensionNumbers";
                    row1[colRptDimensionValueName] = "DimensionValueNames";
                    row1[colRptDimensionValueNumber] = "DimensionValueNumbers";
                }
                row1[colItemValue] = "Amount";
                dt.Rows.Add(row1);
                DataRow row2 = dt.NewRow();
                row2[colRptItemName] = ResManager.LoadKDString("报表项目名称", "002410000008307", SubSystemType.GARTEDOR);
                row2[colRptItemNumber] = ResManager.LoadKDString("报表项目编码*", "002410000008308", SubSystemType.GARTEDOR);
                row2[colDataTypeName] = ResManager.LoadKDString("数据类型名称", "002410000008309", SubSystemType.GARTEDOR);
                row2[colDataTypeNumber] = ResManager.LoadKDString("数据类型编码*", "002410000008310", SubSystemType.GARTEDOR);
                if (isShowDimension)
                {
                    row2[colRptDimensionName] = ResManager.LoadKDString("维度名称", "002410000008311", SubSystemType.GARTEDOR);
                    row2[colRptDimensionNumber] = ResManager.LoadKDString("维度编码*", "002410000008312", SubSystemType.GARTEDOR);
                    row2[colRptDimensionValueName] = ResManager.LoadKDString("维度值名称", "002410000008313", SubSystemType.GARTEDOR);
                    row2[colRptDimensionValueNumber] = ResManager.LoadKDString("维度值编码*", "002410000008314", SubSystemType.GARTEDOR);
                }
                row2[colItemValue] = ResManager.LoadKDString("项目值", "002410000008315", SubSystemType.GARTEDOR);
                dt.Rows.Add(row2);
                //然后遍历该sheet项目
                foreach (EKDItem ekdItem in dctItems.Values)
                {
                    DataRow row = dt.NewRow();
                    // Names are looked up with the dictionary indexer, so an item or data-type
                    // number missing from the caller's dictionaries throws KeyNotFoundException.
                    row[colRptItemName] = dctRptItemNumberName[ekdItem.FItemNumber];
                    row[colRptItemNumber] = ekdItem.FItemNumber;
                    row[colDataTypeName] = dctDataTypeNumberName[ekdItem.FItemDataTypeNumber];
                    row[colDataTypeNumber] = ekdItem.FItemDataTypeNumber;


                    if (isShowDimension)
                    {
                        StringBuilder dimensionNames = new StringBuilder();
                        // A comma after the first character marks several dimensions, each looked
                        // up and joined with commas. "D1,D2" with D1→Dept and D2→Proj gives
                        // "Dept,Proj". Otherwise the whole string is looked up once.
                        if (ekdItem.FRptDimensionNumbers.IndexOf(",") > 0)//多维度
                        {
                            foreach (string dimensionNumber in ekdItem.FRptDimensionNumbers.Split(','))
                            {
                                if (dimensionNames.Length > 0)
                                {
                                    dimensionNames.Append(",");
                                }
                                dimensionNames.Append(dctDimensionDataNumberName[dimensionNumber]);
                            }
                        }
                        else
                        {
                            dimensionNames.Append(dctDimensionDataNumberName[ekdItem.FRptDimensionNumbers]);

                        }

                        row[colRptDimensionName] = dimensionNames.ToString();
                        row[colRptDimensionNumber] = ekdItem.FRptDimensionNumbers;
                        row[colRptDimensionValueName] = ekdItem.FRptDimensionValueNames;
                        row[colRptDimensionValueNumber] = ekdItem.FRptDimensionValueNumbers;
                    }

                    // The amount stored is the value the scan read from the cell's Data, rounded
                    // to 10 decimal places.
                    row[colItemValue] = ekdItem.FAmount;
                    dt.Rows.Add(row);
                }
                ds.Tables.Add(dt);
            }
            return ds;
        }
    }
}
