/*
 * Holds the settings of a dynamic range scheme over a rectangular block of sheet cells. These
 * cover its bounds, title row count, summary row options, source data flags, and the dimension and
 * report item groups attached to it. The bounds are inclusive, and RowCount and ColumnCount are
 * computed from them on each read. GetJSONObject writes the scalar settings, plus one entry per
 * dimension and per report item, into a JSONObject, and GetJSONString returns that object's text.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 动态方案类
    /// </summary>
    [Serializable]
    public class KDDynamicRangeScheme
    {
        // variables.
        public KDDynamicDimensionItemGroup Dimensions = new KDDynamicDimensionItemGroup();
        /// <summary>
        /// The groups are public fields created with the object, so they start non-null under
        /// either constructor; GetJSONObject walks Dimensions and Items but not AccessFormulas.
        /// </summary>
        public KDDynamicReportItemGroup Items = new KDDynamicReportItemGroup();
        [Obsolete("取数公式,兼容3.0. 5.0不再使用")]
        public KDDynamicRptAccessFormulaGroup AccessFormulas = new KDDynamicRptAccessFormulaGroup();
        
        /// <summary>
        /// Field defaults: one title row, a summary row at the bottom, base data required and item
        /// formulas filled. Neither constructor sets these, so they hold until changed through the
        /// properties.
        /// </summary>
        private bool _isTransBalanceRange = false;
        private int _dataItemDirection = 0;
        private int _titleCount = 1;
        private bool _existsSummary = true;
        private GARTEDOREnums.SummaryPosition _summaryPosition = GARTEDOREnums.SummaryPosition.Bottom;
        private bool _isMustBaseData = true;
        private bool _isFillItemFormula = true;

        
        /// <summary>
        /// 创建动态范围方案.
        /// 默认构造函数,已过时.参考带参数构造函数
        /// 不可删除,设计器中serializer序列化依赖
        /// </summary>
        private KDDynamicRangeScheme()
        {

        }

        /// <summary>
        /// 创建动态范围方案.
        /// </summary>
        /// <param name="startRowIndex">选中区域的开始行.</param>
        /// <param name="endRowIndex">选中区域的结束行.</param>
        /// <param name="startColumnIndex">选中区域的开始列.</param>
        /// <param name="endColumnIndex">选中区域的结束列.</param>
        public KDDynamicRangeScheme(int startRowIndex, int endRowIndex, int startColumnIndex, int endColumnIndex)
        {
            // The indexes are stored as given. If a start is after its end, RowCount or
            // ColumnCount becomes zero or negative.
            this.StartRowIndex = startRowIndex;
            this.StartColumnIndex = startColumnIndex;
            this.EndRowIndex = endRowIndex;
            this.EndColumnIndex = endColumnIndex;
        }

        /// <summary>
        /// 方案内码.
        /// </summary>
        public Guid RangeSchemeID
        { get; set; }

        /// <summary>
        /// 源方案内码(只有当方案模式为数据)获取或设置方案内容要复制的源方案.
        /// </summary>
        [Obsolete("兼容3.0. 大于0表示是3.0之前的数据")]
        public long SourceSchemeID
        { get; set; }

        /// <summary>
        /// 方案内码集合
        /// </summary>
        public List<long> SourceSchemeIds { get; set; }

        /// <summary>
        /// 获取方案的消除类型(当方案模式为合并报表).
        /// </summary>
        public int EliminationTypeID
        { get; set; }

        /// <summary>
        /// 获取或设置方案的交易类型ID(当方案模式为合并报表).
        /// </summary>
        public int TransactionTypeID
        { get; set; }

        /// <summary>
        /// 取数公式.
        /// </summary>
        [Obsolete("取数公式名称,兼容3.0. 5.0不再使用")]
        public string AccessFormulaName
        { get; set; }

        /// <summary>
        /// 选中区域的开始行.
        /// </summary>
        public int StartRowIndex
        { get; set; }
        
        /// <summary>
        /// 选中区域的开始列.
        /// </summary>
        public int StartColumnIndex
        { get; set; }
        
        /// <summary>
        /// 选中区域的结束行.
        /// </summary>
        public int EndRowIndex
        { get; set; }
        
        /// <summary>
        /// 选中区域的结束列.
        /// </summary>
        public int EndColumnIndex
        { get; set; }

        /// <summary>
        /// 返回动态范围的行数.
        /// </summary>
        public int RowCount
        {
            get
            {
                // Both ends count: rows 3 to 7 give 7 - 3 + 1 = 5.
                return EndRowIndex - StartRowIndex + 1;
            }
        }

        /// <summary>
        /// 返回动态范围的列数.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                // Both ends count here too: columns 2 to 2 give 2 - 2 + 1 = 1.
                return EndColumnIndex - StartColumnIndex + 1;
            }
        }

        /// <summary>
        /// 获取动态行数.
        /// </summary>
        public int TitleCount
        {
            get { return this._titleCount; }
            set { this._titleCount = value; }
        }
        
        /// <summary>
        /// 获取或设置该段落是否应包含合计行.
        /// </summary>
        public bool ExistsSummary
        {
            get { return this._existsSummary; }
            set { this._existsSummary = value; }
        }
        
        /// <summary>
        /// 获取或设置合计行的位置.
        /// </summary>
        public GARTEDOREnums.SummaryPosition SummaryPosition
        {
            get { return this._summaryPosition; }
            set { this._summaryPosition = value; }
        }

        /// <summary>
        /// 获取或设置该段落是否必须有源数据可取.
        /// </summary>
        public bool IsMustBaseData
        {
            get { return _isMustBaseData; }
            set { _isMustBaseData = value; }
        }

        /// <summary>
        /// 是否将动态区域的取数的报表科目行间平移
        /// </summary>
        public bool IsTransBalanceRange
        {
            get { return this._isTransBalanceRange; }
            set { this._isTransBalanceRange = value; }
        }

        /// <summary>
        /// 取数报表科目取值方向：1-分子公司方向；2-合并方向
        /// </summary>
        public int DataItemDirection
        {
            get { return this._dataItemDirection; }
            set { this._dataItemDirection = value; }
        }

        /// <summary>
        /// 获取或者设置是否根据表格单元的公式填充行属性.
        /// </summary>
        public bool IsFillItemFormula
        {
            get { return _isFillItemFormula; }
            set { _isFillItemFormula = value; }
        }

        /// <summary>
        /// 将方案序列化成json字符串.
        /// </summary>
        /// <returns></returns>
        public string GetJSONString()
        {
            return GetJSONObject().ToJSONString();
        }

        /// <summary>
        /// 将方案序列化成json对象.
        /// </summary>
        /// <returns></returns>
        public JSONObject GetJSONObject()
        {
            JSONObject jsonObj = new JSONObject();

            // The JSON carries the obsolete SourceSchemeID and AccessFormulaName, but leaves out
            // RangeSchemeID, SourceSchemeIds, DataItemDirection and the AccessFormulas group.
            jsonObj.Add("SourceSchemeID", SourceSchemeID);
            jsonObj.Add("EliminationTypeID", EliminationTypeID);
            jsonObj.Add("TransactionTypeID", TransactionTypeID);
            jsonObj.Add("AccessFormulaName", AccessFormulaName);
            jsonObj.Add("StartRowIndex", StartRowIndex);
            jsonObj.Add("StartColumnIndex", StartColumnIndex);
            jsonObj.Add("EndRowIndex", EndRowIndex);
            jsonObj.Add("EndColumnIndex", EndColumnIndex);
            jsonObj.Add("TitleCount", TitleCount);
            jsonObj.Add("ExistsSummary", ExistsSummary);
            jsonObj.Add("SummaryPosition", SummaryPosition);
            jsonObj.Add("IsMustBaseData", IsMustBaseData);
            jsonObj.Add("IsTransBalanceRange", IsTransBalanceRange);
            jsonObj.Add("IsFillItemFormula", IsFillItemFormula);

            JSONArray dimensionsJsonObj = new JSONArray();
            // Each dimension becomes an object keyed ID, Number and Name, filled from DimensionId,
            // DimensionNumber and DimensionTitle; the keys differ from the property names.
            foreach (KDDynamicDimensionItem dim in this.Dimensions)
            {
                JSONObject tmp = new JSONObject();
                tmp.Add("ID", dim.DimensionId);
                tmp.Add("Number", dim.DimensionNumber);
                tmp.Add("Name", dim.DimensionTitle);
                dimensionsJsonObj.Add(tmp);
            }
            jsonObj.Add("Dimensions", dimensionsJsonObj);

            JSONArray reportItemsJsonObj = new JSONArray();
            // Each report item keeps its property names as keys, including Year and Period. An
            // empty group still yields an empty Items array, as it does for Dimensions.
            foreach (KDDynamicReportItem i in Items)
            {
                JSONObject tmp = new JSONObject();
                tmp.Add("ItemID", i.ItemID);
                tmp.Add("ItemNumber", i.ItemNumber);
                tmp.Add("ItemDataTypeID", i.ItemDataTypeID);
                tmp.Add("ItemDataTypeNumber", i.ItemDataTypeNumber);
                tmp.Add("ItemTitle", i.ItemTitle);
                tmp.Add("Year", i.Year);
                tmp.Add("Period", i.Period);
                reportItemsJsonObj.Add(tmp);
            }
            jsonObj.Add("Items", reportItemsJsonObj);

            return jsonObj;
        }
    }
}
