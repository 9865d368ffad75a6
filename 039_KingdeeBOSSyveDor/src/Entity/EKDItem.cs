/*
 * Carries one report indicator value: the report and sheet it belongs to, the indicator's id,
 * number and data type, year and period, row and column position, amount, formula type and
 * expression, and several dimension strings. Each value is a plain property over a private field.
 * Serialization is custom through ISerializable. GetObjectData writes every field under a key
 * equal to the field name, with GUIDs as strings and the enum as an int. The serialization
 * constructor reads the same keys back in the same shapes, so the two methods must be changed
 * together.
 */
using System;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.MeldaRo.Enums;
using System.Runtime.Serialization;

namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// With both [Serializable] and ISerializable, the formatter calls GetObjectData and the
    /// (SerializationInfo, StreamingContext) constructor instead of copying fields itself, so a
    /// field added to the class is lost on round-trip unless both methods list it.
    /// </summary>
    [Serializable]
    public class EKDItem : ISerializable
    {
        /// <summary>
        /// Declaring the serialization constructor removes the implicit parameterless one, so this
        /// empty constructor is what allows plain `new EKDItem()` construction.
        /// </summary>
        public EKDItem()
        {

        }

        /// <summary>
        /// Held as a Guid but written as its string form and parsed back with new Guid(string), so
        /// the field always has a parsable value to serialize.
        /// </summary>
        private Guid mRptID = Guid.Empty;
        /// <summary>
        /// 报表ID
        /// </summary>
        public Guid FRptID
        {
            get { return this.mRptID; }
            set { this.mRptID = value; }
        }

        private String mRptTitle;
        /// <summary>
        ///报表标题
        /// </summary>
        public string FRptTitle
        {
            get { return this.mRptTitle; }
            set { this.mRptTitle = value; }
        }

        private Guid mSheetID = Guid.Empty;
        /// <summary>
        /// 表ID
        /// </summary>
        public Guid FSheetID
        {
            get { return this.mSheetID; }
            set { this.mSheetID = value; }
        }

        private String mSheetName;
        /// <summary>
        /// 表标题
        /// </summary>
        public String FSheetName
        {
            get { return this.mSheetName; }
            set { this.mSheetName = value; }
        }

        /// <summary>
        /// The property is FItemID while the backing field and its serialization key are
        /// mRptItemID; stored data depends on the key string, not on the property name.
        /// </summary>
        private int mRptItemID = 0;
        /// <summary>
        /// 指标ID
        /// </summary>
        public int FItemID
        {
            get { return this.mRptItemID; }
            set { this.mRptItemID = value; }
        }

        private String mRptItemNumber;
        /// <summary>
        /// 指标编码
        /// </summary>
        public String FItemNumber
        {
            get { return this.mRptItemNumber; }
            set { this.mRptItemNumber = value; }
        }

        /// <summary>
        /// Per its doc comment, this id is both the indicator's data type and its data source id;
        /// it round-trips as an Int32.
        /// </summary>
        private int mRptItemDataTypeID = 0;
        /// <summary>
        /// 指标的数据类型　也是数据源ID
        /// </summary>
        public int FItemDataTypeID
        {
            get { return this.mRptItemDataTypeID; }
            set { this.mRptItemDataTypeID = value; }
        }

        private String mRptItemDataTypeNumber;
        /// <summary>
        /// 指标的数据类型
        /// </summary>
        public String FItemDataTypeNumber
        {
            get { return this.mRptItemDataTypeNumber; }
            set { this.mRptItemDataTypeNumber = value; }
        }

        private int mYear = 0;
        /// <summary>
        /// 年
        /// </summary>
        public int FYear
        {
            get { return this.mYear; }
            set { this.mYear = value; }
        }

        private int mPeriod = 0;
        /// <summary>
        /// 月份
        /// </summary>
        public int FPeriod
        {
            get { return this.mPeriod; }
            set { this.mPeriod = value; }
        }

        private int mRowIndex = 0;
        /// <summary>
        /// 行下标
        /// </summary>
        public int FRowIndex
        {
            get { return this.mRowIndex; }
            set { this.mRowIndex = value; }
        }

        private int mColumnIndex = 0;
        /// <summary>
        /// 列下标
        /// </summary>
        public int FColumnIndex
        {
            get { return this.mColumnIndex; }
            set { this.mColumnIndex = value; }
        }

        /// <summary>
        /// Written with AddValue(decimal) and read with GetDecimal, so the amount keeps full
        /// decimal precision instead of passing through a floating type.
        /// </summary>
        private decimal mAmount = 0;
        /// <summary>
        ///金额
        /// </summary>
        public decimal FAmount
        {
            get { return this.mAmount; }
            set { this.mAmount = value; }
        }

        /// <summary>
        /// Serialized as its underlying int (see GetObjectData) and cast back on read, so stored
        /// data depends on the numeric values of the enum members, not their names.
        /// </summary>
        private GARTEDOREnums.RptItemFormulaType mFItemFormulaType;
        /// <summary>
        /// 指标公式类型
        /// </summary>
        public GARTEDOREnums.RptItemFormulaType FItemFormulaType
        {
            get { return this.mFItemFormulaType; }
            set { this.mFItemFormulaType = value; }
        }

        /// <summary>
        /// The property FRptDimension is backed by mFRptDimensionKey, and that field name is the
        /// serialization key.
        /// </summary>
        private String mFRptDimensionKey;
        /// <summary>
        /// 维度信息的组合
        /// </summary>
        public string FRptDimension
        {
            get { return this.mFRptDimensionKey; }
            set { this.mFRptDimensionKey = value; }
        }

        /// <summary>
        /// This and the next five fields hold dimension and dimension-value combinations as opaque
        /// strings; nothing here splits or checks them.
        /// </summary>
        private String mFRptDimensionIds;

        /// <summary>
        /// 维度_多个组合
        /// </summary>
        public String FRptDimensionIds
        {
            get { return this.mFRptDimensionIds; }
            set { this.mFRptDimensionIds = value; }
        }

        private String mFRptDimensionNumbers;

        /// <summary>
        /// 维度编码_多组合
        /// </summary>
        public String FRptDimensionNumbers
        {
            get { return this.mFRptDimensionNumbers; }
            set { this.mFRptDimensionNumbers = value; }
        }

        private String mFRptDimensionNames;

        /// <summary>
        /// 维度名称_多组合
        /// </summary>
        public String FRptDimensionNames
        {
            get { return this.mFRptDimensionNames; }
            set { this.mFRptDimensionNames = value; }
        }

        private String mFRptDimensionValueIds;

        /// <summary>
        /// 维度值_内码_多组合
        /// </summary>
        public String FRptDimensionValueIds
        {
            get { return this.mFRptDimensionValueIds; }
            set { this.mFRptDimensionValueIds = value; }
        }

        private String mFRptDimensionValueNumbers;

        /// <summary>
        /// 维度值_编码_多组合
        /// </summary>
        public String FRptDimensionValueNumbers
        {
            get { return this.mFRptDimensionValueNumbers; }
            set { this.mFRptDimensionValueNumbers = value; }
        }

        private String mFRptDimensionValueNames;

        /// <summary>
        /// 维度值_名称_多组合
        /// </summary>
        public String FRptDimensionValueNames
        {
            get { return this.mFRptDimensionValueNames; }
            set { this.mFRptDimensionValueNames = value; }
        }

        /// <summary>
        /// Formula text for the indicator, with no doc comment; it is kept and serialized as a
        /// plain string under the key mItemFormulaExpression.
        /// </summary>
        private String mItemFormulaExpression;
        public String ItemFormulaExpression
        {
            get { return this.mItemFormulaExpression; }
            set { this.mItemFormulaExpression = value; }
        }

        #region ISerializable 成员
        /// <summary>
        /// Deserialization constructor. Each Get call throws a SerializationException when its key
        /// is absent, so every key read here must also be written by GetObjectData.
        /// </summary>
        public EKDItem(SerializationInfo info, StreamingContext ctx)
        {
            // new Guid(string) throws on a null or malformed string; GetObjectData writes
            // Guid.ToString(), which this call parses back.
            mRptID = new Guid(info.GetString("mRptID"));
            mRptTitle = info.GetString("mRptTitle");
            mSheetID = new Guid(info.GetString("mSheetID"));
            mSheetName = info.GetString("mSheetName");
            mRptItemID = info.GetInt32("mRptItemID");
            mRptItemNumber = info.GetString("mRptItemNumber");
            mRptItemDataTypeID = info.GetInt32("mRptItemDataTypeID");
            mRptItemDataTypeNumber = info.GetString("mRptItemDataTypeNumber");
            mYear = info.GetInt32("mYear");
            mPeriod = info.GetInt32("mPeriod");
            mRowIndex = info.GetInt32("mRowIndex");
            mColumnIndex = info.GetInt32("mColumnIndex");
            mAmount = info.GetDecimal("mAmount");
            mFRptDimensionKey = info.GetString("mFRptDimensionKey");
            mFRptDimensionIds = info.GetString("mFRptDimensionIds");
            mFRptDimensionNumbers = info.GetString("mFRptDimensionNumbers");
            mFRptDimensionNames = info.GetString("mFRptDimensionNames");
            mFRptDimensionValueIds = info.GetString("mFRptDimensionValueIds");
            mFRptDimensionValueNumbers = info.GetString("mFRptDimensionValueNumbers");
            mFRptDimensionValueNames = info.GetString("mFRptDimensionValueNames");
            // Casting the stored int back to the enum does not check that the value is a defined
            // member, so an unknown number is kept as-is.
            mFItemFormulaType = (GARTEDOREnums.RptItemFormulaType)info.GetInt32("mFItemFormulaType");
            mItemFormulaExpression = info.GetString("mItemFormulaExpression");
        }

        /// <summary>
        /// Writes one entry per field, named after the field. String fields are passed unchanged,
        /// so a null field is read back as null.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctx)
        {
            // GUIDs go out as strings to match the new Guid(string) reads in the constructor.
            info.AddValue("mRptID", mRptID.ToString());
            info.AddValue("mRptTitle", mRptTitle);
            info.AddValue("mSheetID", mSheetID.ToString());
            info.AddValue("mSheetName", mSheetName);
            info.AddValue("mRptItemID", mRptItemID);
            info.AddValue("mRptItemNumber", mRptItemNumber);
            info.AddValue("mRptItemDataTypeID", mRptItemDataTypeID);
            info.AddValue("mRptItemDataTypeNumber", mRptItemDataTypeNumber);
            info.AddValue("mYear", mYear);
            info.AddValue("mPeriod", mPeriod);
            info.AddValue("mRowIndex", mRowIndex);
            info.AddValue("mColumnIndex", mColumnIndex);
            info.AddValue("mAmount", mAmount);
            info.AddValue("mFRptDimensionKey", mFRptDimensionKey);
            info.AddValue("mFRptDimensionIds", mFRptDimensionIds);
            info.AddValue("mFRptDimensionNumbers", mFRptDimensionNumbers);
            info.AddValue("mFRptDimensionNames", mFRptDimensionNames);
            info.AddValue("mFRptDimensionValueIds", mFRptDimensionValueIds);
            info.AddValue("mFRptDimensionValueNumbers", mFRptDimensionValueNumbers);
            info.AddValue("mFRptDimensionValueNames", mFRptDimensionValueNames);
            // The enum is stored as an int to match the cast in the deserialization constructor.
            info.AddValue("mFItemFormulaType", (int)mFItemFormulaType);
            info.AddValue("mItemFormulaExpression", mItemFormulaExpression);
        }
        #endregion

    }
}
