/*
 * One item of a pivot dimension as placed in a report. It holds the dimension it belongs to (id,
 * number, title, attribute), its own id and number, position, sequence, flags and extra
 * properties, and links to the DimensionDataGroup and DimensionItemGroup it works with. Setting
 * ItemExpression splits the text into tokens with a regular expression; ItemExpressionTokens
 * returns them, or a single bracketed ItemNumber when there are none. DimensionId and
 * DimensionNumber can only be set through the constructor, and IsRefDimension and IsBugetCalendar
 * are derived from other fields rather than stored.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class DimensionItem
    {
        private string _category = "";
        private string _refDimensionField = "";

        /// <summary>
        /// 公式中指定维度的默认值编码
        /// </summary>
        public int ItemID { get; set; }
        public string ItemNumber { get; set; }
        /// <summary>
        /// 所属维度ID
        /// </summary>
        public long DimensionId { get; private set; }
        public string DimensionTitle { get; set; }
        /// <summary>
        /// 所属维度编码
        /// </summary>
        public string DimensionNumber { get; private set; }
        public string DimensionAttribute { get; set; }
        public int Seq { get; set; }
        /// <summary>
        /// 明细个数，分析级次到几级。0即表示所有，非0表示到那级。再由ColumnLocation组织器具体分析到几级。如配置时配置为前端自行指定，则该值无效。
        /// </summary>
        public int DetailCount { get; set; }
        private int _dimensionSource = 1; //默认为1，选择过滤类型（比如科目类型）
        public int DimensionSource
        {
            get
            {
                return _dimensionSource;
            }
            set
            {
                _dimensionSource = value;
            }
        }

        private bool _isTotal = true;
        /// <summary>
        /// 判断这个维度是否需要隐藏横向运算和竖向运算，交叉步骤不受影响
        /// 1、需要显示层级汇总则不需要设置该属性；
        /// 2、需要层级汇总但是不需要显示横向和竖向则设置该属性为false（一般主组织是设置为false，因为一般主组织都是所以组织的父节点）
        /// </summary>
        public bool IsMainOrg
        {
            get { return _isMainOrg; }
            set { _isMainOrg = value; }
        }

        private int _position = 0;
        public int DimensionPosition
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        private string _baseDataTypeId = "";

        public string BaseDataTypeId
        {
            get { return _baseDataTypeId; }
            set
            {
                _baseDataTypeId = value;
            }
        }

        public bool IsBugetCalendar
        {
            // Exact, case-sensitive match on the base data type id.
            get { return _baseDataTypeId == "BM_BUDGETCALENDAR"; }
        }
        private bool _isBudgetPeriod;
        public bool IsBugetPeriod
        {
            get
            {
                return _isBudgetPeriod;
            }
            set { _isBudgetPeriod = value; }
        }
        private bool _isMainOrg;
        /// <summary>
        /// 类别
        /// </summary>
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
            }
        }

        /// <summary>
        /// 是否参与运算，比如是时间是否参与横向运算，
        /// 默认为true，如果需要参与计算可以设置为true
        /// 在R3组合研究报表中引入（且受超级用户权控制），对于影响数据取数性能的维度，可不设置为参与计算
        /// </summary>
        public bool IsTotal
        {
            get
            {
                return _isTotal;
            }
            set
            {
                _isTotal = value;
            }
        }

        public bool IsRefDimension
        {
            // True for any positive RefDimensionId; 0 and negative ids mean no referenced
            // dimension.
            get { return _refDimensionId > 0; }
        }

        private long _refDimensionId = 0;

        public long RefDimensionId
        {
            get
            {
                return _refDimensionId;
            }
            set
            {
                _refDimensionId = value;
            }
        }

        public string RefDimensionField
        {
            get
            {
                return _refDimensionField;
            }
            set
            {
                _refDimensionField = value;
            }
        }
        private Dictionary<String, String> _extendProperties = new Dictionary<String, String>();
        public Dictionary<String, String> ExtendProperties
        {
            get
            {
                // Recreated on read when null, so assigning null through the setter still leaves
                // callers with an empty dictionary.
                if (this._extendProperties == null)
                {
                    this._extendProperties = new Dictionary<String, String>();
                }
                return _extendProperties;
            }
            set { _extendProperties = value; }
        }
        #region 复杂维度时使用

        private List<String> _itemExpressionTokens = new List<String>();
        /// <summary>
        /// DimensionId and DimensionNumber have private setters, so this is the only place they are
        /// set; the other properties keep their field defaults.
        /// </summary>
        public DimensionItem(long dimensionId, string dimensionNumber, string dimensionTitle, string dimensionAttribute)
        {
            this.DimensionId = dimensionId;
            this.DimensionTitle = dimensionTitle;
            this.DimensionNumber = dimensionNumber;
            this.DimensionAttribute = dimensionAttribute;
        }

        /// <summary>
        /// 根据维度的分析明细获取实际的维度取数表达式，部分公式
        /// </summary>
        /// <param name="dimensionDataGroup"></param>
        /// <returns></returns>
        public string GetAccessFormulaExpression(DimensionDataGroup dimensionDataGroup)
        {
            return String.Empty;
        }
        public string ItemExpression
        {
            get { return _itemExpression; }
            set
            {
                _itemExpression = value;
                // The token list is rebuilt on every assignment, so tokens from an earlier
                // expression never outlive a new one.
                _itemExpressionTokens = new List<string>();
                if (!string.IsNullOrWhiteSpace(_itemExpression))
                {
                    // Tokens are bracketed names made of word characters, commas, dots and colons;
                    // single characters from : , + - * ] | [ ( ); or runs of digits. Other
                    // characters, such as spaces, give no token. Example: "[1001]+[1002]*2" gives
                    // "[1001]", "+", "[1002]", "*", "2".
                    MatchCollection mc = Regex.Matches(_itemExpression, @"(\[[\w,\.,:]+\])|[:,+,\-,*,\]|[\(|\)]|\d+");
                    foreach (Match m in mc)
                    {
                        _itemExpressionTokens.Add(m.Value);
                    }
                }
            }
        }

        public List<string> ItemExpressionTokens
        {
            get
            {
                if (_itemExpressionTokens == null)
                {
                    _itemExpressionTokens = new List<string>();
                }
                // With no tokens, because no expression was set or it was blank, the item number
                // itself becomes the only token, e.g. ItemNumber 1001 gives "[1001]". The default
                // is added to the stored list, so it stays until ItemExpression is set again.
                if (_itemExpressionTokens.Count <= 0)
                {
                    _itemExpressionTokens.Add(String.Format("[{0}]", this.ItemNumber));
                }
                return _itemExpressionTokens;
            }
        }
        #endregion

        private DimensionDataGroup _dimensionDataGroup;
        private string _itemExpression;

        public DimensionDataGroup DimensionDataGroup
        {
            get { return _dimensionDataGroup; }
            set { _dimensionDataGroup = value; }
        }

        private DimensionItemGroup _dimensionItemGroup;

        public DimensionItemGroup DimensionItemGroup
        {
            get { return _dimensionItemGroup; }
            set { _dimensionItemGroup = value; }
        }
    }
}
