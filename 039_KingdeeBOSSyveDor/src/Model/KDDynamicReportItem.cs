/*
 * Models one dynamic report indicator and turns it into formula text. An item holds its identity,
 * data type, fetch year and period, and the dimensions it depends on. It also holds an optional
 * arithmetic expression, which is split into tokens when it is assigned. GetItemFormulaExpression
 * combines the item's sorted dimension ids with the dimension values supplied by the caller. It
 * produces a DItem or ADItem call, followed by "$" and a JSON description of the same data.
 * GetAccessFormulaExpression instead hands the item and those values to its AccessFormula.
 * KDDynamicReportItemGroup is a plain list wrapper for adding, indexing and enumerating items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MeldaRo.Enums;
namespace Kingdee.BOS.SyveDor.Model
{
    //动态报表指标项
    [Serializable]
    public class KDDynamicReportItem
    {
        public KDDynamicReportItem(int itemId, string itemNumber, string itemDataResource, int itemDataTypeId, string itemDataTypeNumber, string itemTitle, int year, int period)
        {
            ItemID = itemId;
            ItemNumber = itemNumber;
            ItemDataResource = itemDataResource;
            ItemDataTypeID = itemDataTypeId;
            ItemDataTypeNumber = itemDataTypeNumber;
            ItemTitle = itemTitle;
            Year = year;
            Period = period;
        }

        /// <summary>
        /// Leaves Year and Period at 0, and GetItemFormulaExpression writes these zeros into the
        /// JSON unchanged.
        /// </summary>
        public KDDynamicReportItem(int itemId, string itemNumber, string itemDataResource, int itemDataTypeId, string itemDataTypeNumber, string itemTitle)
            : this(itemId, itemNumber, itemDataResource, itemDataTypeId, itemDataTypeNumber, itemTitle, 0, 0)
        {
        }

        public int ItemID
        {
            get; set;
        }

        public string ItemNumber
        {
            get; set;
        }

        public string ItemDataResource
        {
            get; set;
        }

        public int ItemDataTypeID
        {
            get; set;
        }

        public string ItemDataTypeNumber
        {
            get; set;
        }

        public string ItemTitle
        {
            get; set;
        }

        /// <summary>
        /// 取数年份
        /// </summary>
        public int Year
        {
            get; set;
        }

        /// <summary>
        /// 取数期间
        /// </summary>
        public int Period
        {
            get; set;
        }

        private string _itemExpression;

        /// <summary>
        /// 指标函数表达式
        /// </summary>
        public string ItemExpression
        {
            get
            {
                return _itemExpression;
            }
            set
            {
                // Each assignment rebuilds the token list from scratch, so tokens from an earlier
                // expression never survive; a null or blank value leaves the list empty.
                _itemExpression = value;
                _itemExpressionTokens = new List<string>();

                if (!string.IsNullOrWhiteSpace(_itemExpression))
                {
                    // The pattern picks out bracketed references (word characters, commas, dots,
                    // hyphens, colons), single operator-class characters such as + - * /,
                    // parentheses and unsigned decimal numbers; anything else, such as spaces, is
                    // dropped. For example "[A01]+[A02]*0.5" gives "[A01]", "+", "[A02]", "*",
                    // "0.5".
                    MatchCollection itemExpressionMatches = Regex.Matches(_itemExpression, @"(\[[\w,\.,\-,_,:]+\])|[:,+,\-,\*,/]|[\(|\)]|(\d*\.?\d+)");

                    foreach (Match itemMatch in itemExpressionMatches)
                    {
                        _itemExpressionTokens.Add(itemMatch.Value);
                    }
                }
            }
        }

        private List<string> _itemExpressionTokens = new List<string>();

        /// <summary>
        /// 指标函数表达式标记集合
        /// </summary>
        public List<string> ItemExpressionTokens
        {
            // An empty token list is treated as a reference to the item itself. The getter appends
            // "[ItemNumber]" to the stored list, so item "A01" with no expression returns the
            // single token "[A01]", and that token stays until ItemExpression is set again.
            get
            {
                if (_itemExpressionTokens == null)
                {
                    _itemExpressionTokens = new List<string>();
                }

                if (_itemExpressionTokens.Count <= 0)
                {
                    _itemExpressionTokens.Add(string.Format("[{0}]", ItemNumber));
                }

                return _itemExpressionTokens;
            }
        }

        public bool IsInnerItem { get; set; }

        public string InnerItemFormula { get; set; }

        /// <summary>
        /// 取数公式
        /// </summary>
        public KDDynamicAccessFormula AccessFormula { get; set; }

        /// <summary>
        /// 单元格相对坐标
        /// </summary>
        [Obsolete("兼容5.0,6.0弃用")]
        public int RelativePosition { get; set; }

        /// <summary>
        /// 单元格相行相对坐标
        /// </summary>
        public int RowRelativePosition { get; set; }

        /// <summary>
        /// 单元格相列相对坐标
        /// </summary>
        public int ColumnRelativePosition { get; set; }

        /// <summary>
        /// 某一指标在取数公式中 带入的动态维度值集合
        /// </summary>
        public KDDynamicDimensionItemGroup DimensionItemGroup { get; set; }

       
        /// <summary>
        /// 指标数据方向
        /// </summary>
        public GARTEDOREnums.ElimDataDirection DataDirection { get; set; }

        /// <summary>
        /// 指标DTM公式（兼容5.0，6.0）
        /// </summary>
        /// <param name="rptCycle"></param>
        /// <param name="dimensionDataGroup"></param>
        /// <param name="dataDirection"></param>
        /// <returns></returns>
        public string GetItemFormulaExpression(GARTEDOREnums.enuCycle rptCycle, GARTEDOREnums.enuReportType rptType, KDDynamicDimensionDataGroup dimensionDataGroup,int dataDirection=0)
        {
            // With no dimensions no item formula is built, and callers get an empty string.
            if (DimensionItemGroup == null || DimensionItemGroup.Count == 0)
            {
                return string.Empty;
            }

            JSONObject jsonConfig = new JSONObject();
            jsonConfig.Add("ItemID", ItemID);
            jsonConfig.Add("ItemNumber", ItemNumber);
            jsonConfig.Add("ItemDataTypeID", ItemDataTypeID);
            jsonConfig.Add("ItemDataTypeNumber", ItemDataTypeNumber);
            jsonConfig.Add("Year", Year);
            jsonConfig.Add("Period", Period);
            jsonConfig.Add("Cycle", (int)rptCycle);

           // Keyed by dimension id so each of the item's dimensions can find the caller's value;
           // ToDictionary throws ArgumentException if the supplied group holds two values with the
           // same dimension id.
           var dynamicDimensionItemDataDict = dimensionDataGroup.ToDictionary(p => p.DimensionItem.DimensionId);
           // Sorting the ids fixes each dimension's position in all five arrays and in the joined
           // JSON strings, whatever order the item's group was filled in.
           var dimensionDataArr = DimensionItemGroup.OrderBy(p=>p.DimensionId).Select(k=> k.DimensionId).ToArray();

            string[] dimensions = new string[DimensionItemGroup.Count()];
            string[] dimensionValueIds = new string[DimensionItemGroup.Count()];
            string[] dimensionValues = new string[DimensionItemGroup.Count()];
            string[] dimensionValueNames = new string[DimensionItemGroup.Count()];
            string[] dimensionKey = new string[DimensionItemGroup.Count()];
            int i = 0;
            foreach (var dimensionId in dimensionDataArr)
            {
                KDDynamicDimensionData itemIdValue;
                // A dimension with no supplied value, or with a blank value number, keeps null at
                // its index. string.Join writes nulls as empty strings, so positions still line
                // up: ids "3,7" with a value only for 7 give DimensionNumbers of the form
                // ",<number of 7>".
                if (dynamicDimensionItemDataDict.TryGetValue(dimensionId, out itemIdValue) && !string.IsNullOrWhiteSpace(itemIdValue.Number))
                {
                    dimensions[i] = itemIdValue.DimensionItem.DimensionNumber;
                    dimensionValueIds[i] = itemIdValue.ID;
                    dimensionValues[i] = itemIdValue.Number;
                    dimensionValueNames[i] = itemIdValue.Name;
                    dimensionKey[i] = string.Format("{0}:{1}", itemIdValue.DimensionItem.DimensionId, itemIdValue.Number);
                }
                // i advances for every id, matched or not, so index i always belongs to
                // dimensionDataArr[i].
                i++;
            }

            jsonConfig.Add("DimensionIds", string.Join(",", dimensionDataArr));
            jsonConfig.Add("DimensionNumbers", string.Join(",", dimensions));
            jsonConfig.Add("DimensionValueIds", string.Join(",", dimensionValueIds));
            jsonConfig.Add("DimensionValueNumbers", string.Join(",", dimensionValues));
            jsonConfig.Add("DimensionValueNames", string.Join(",", dimensionValueNames));
            // The key separates dimensions with "|" and writes each as "id:number", unlike the
            // comma-joined fields above.
            jsonConfig.Add("DimensionKey", string.Join("|", dimensionKey));

            // The data direction is recorded only for the two explorer report types and only when
            // positive; the default 0 leaves it out.
            if (rptType == GARTEDOREnums.enuReportType.AccExplorReport|| rptType == GARTEDOREnums.enuReportType.NoAcctExplorReport)
            {
                if (dataDirection > 0)
                {
                    jsonConfig.Add("DataDirection", dataDirection);
                }
            }

            // Unlike the JSON fields, this list follows the caller's order and pairs dimension
            // numbers with value names. It includes every supplied value, even ones the item does
            // not depend on or whose number is blank.
            string dimensionPair = string.Join("|", dimensionDataGroup.Select(p => string.Format("{0}:{1}", p.DimensionItem.DimensionNumber, p.Name)));

          

            // The two no-account report types use ADItem; every other report type uses DItem.
            string itemFormulaExpression = rptType == GARTEDOREnums.enuReportType.NoAcctFinReport
                || rptType == GARTEDOREnums.enuReportType.NoAcctExplorReport ? "ADItem" : "DItem";
            // Dynamic-period reports take one extra zero argument before the data type number.
            if (rptCycle == GARTEDOREnums.enuCycle.DynamicPeriod)
            {
                itemFormulaExpression = itemFormulaExpression + "({0},0,0,0,{1},{2})";
            }
            else
            {
                itemFormulaExpression = itemFormulaExpression + "({0},0,0,{1},{2})";
            }
            // For example, a report type other than the two no-account ones, a non-dynamic cycle,
            // ItemNumber "A01", data type number "B" and pair "D1:East" yield
            // DItem(A01,0,0,B,D1:East).
            itemFormulaExpression = string.Format(itemFormulaExpression, ItemNumber, ItemDataTypeNumber, dimensionPair);

            return string.Format("{0}${1}", itemFormulaExpression, jsonConfig.ToJSONString());
        }

        /// <summary>
        /// 获取取数公式表达式
        /// </summary>
        /// <param name="dimensionDataGroup"></param>
        /// <returns></returns>
        public string GetAccessFormulaExpression(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // Unlike GetItemFormulaExpression, an empty but non-null DimensionItemGroup still
            // reaches the access formula; only a missing formula or a null group returns an empty
            // string.
            if (this.AccessFormula == null)
            {
                return string.Empty;
            }
            if (this.DimensionItemGroup == null)
            {
                return string.Empty;
            }

            return this.AccessFormula.GetFormulaExpression(this, dimensionDataGroup);
        }
    }

    #region 报表指标项分组
    /// <summary>
    /// 报表指标项分组
    /// </summary>
    [Serializable]
    public class KDDynamicReportItemGroup:IEnumerable<KDDynamicReportItem>
    {
        /// <summary>
        /// Items keep insertion order; duplicates and nulls are accepted without checks.
        /// </summary>
        private List<KDDynamicReportItem> _itemGroup = new List<KDDynamicReportItem>();

        public KDDynamicReportItemGroup()
        {
            
        }

        public int Count
        {
            get { return _itemGroup.Count; }
        }

        public void Add(KDDynamicReportItem item)
        {
            this._itemGroup.Add(item);
        }

        /// <summary>
        /// List.AddRange throws ArgumentNullException when items is null.
        /// </summary>
        public void Add(List<KDDynamicReportItem> items)
        {
            this._itemGroup.AddRange(items);
        }

        public KDDynamicReportItem this[int i]
        {
            get { return _itemGroup[i]; }
        }
        #region IEnumerable<KDDynamicReportItem> 成员

        /// <summary>
        /// Both enumerators walk the live list, so adding items during enumeration makes the List
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<KDDynamicReportItem> GetEnumerator()
        {
            foreach (KDDynamicReportItem item in _itemGroup)
            {
                yield return item;
            }
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (KDDynamicReportItem item in _itemGroup)
            {
                yield return item;
            }
        }

        #endregion
    } 
    #endregion
}
