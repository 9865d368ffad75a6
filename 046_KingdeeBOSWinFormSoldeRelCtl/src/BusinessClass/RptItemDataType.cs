/*
 * Holds one report item data type as three strings (a number, a name and formula parameter data).
 * The constructor sets all three together, and each can later be read or replaced through its
 * matching property.
 */
namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    /// <summary>
    /// 报表指标类型
    /// </summary>
    public class RptItemDataType
    {
        #region Field

        /// <summary>
        /// 数据类型编码
        /// </summary>
        private string rptItemDataTypeNumber;

        /// <summary>
        /// 数据类型名称
        /// </summary>
        private string rptItemDataTypeName;

        /// <summary>
        /// 公式参数数据
        /// </summary>
        private string rptItemParamsData;

        #endregion

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strNumber"></param>
        /// <param name="strName"></param>
        /// <param name="paramsData"></param>
        public RptItemDataType(string strNumber, string strName, string paramsData)
        {
            // The values are stored exactly as given, with no null, empty or format checks, so any
            // of the three may be null and its property will then return null.
            rptItemDataTypeNumber = strNumber;
            rptItemDataTypeName = strName;
            rptItemParamsData = paramsData;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 编码属性
        /// </summary>
        public string ItemDataTypeNumber
        {
            get
            {
                return rptItemDataTypeNumber;
            }
            set
            {
                rptItemDataTypeNumber = value;
            }
        }

        /// <summary>
        /// 名称属性
        /// </summary>
        public string ItemDataTypeName
        {
            get
            {
                return rptItemDataTypeName;
            }
            set
            {
                rptItemDataTypeName = value;
            }
        }

        /// <summary>
        /// 公式参数数据
        /// </summary>
        public string FormulaParamsData
        {
            get
            {
                // This property exposes rptItemParamsData, which the constructor fills from
                // paramsData; the constructor parameter, the field and the property all use
                // different names for the same value.
                return rptItemParamsData;
            }
            set
            {
                rptItemParamsData = value;
            }
        }
        #endregion
    }
}
