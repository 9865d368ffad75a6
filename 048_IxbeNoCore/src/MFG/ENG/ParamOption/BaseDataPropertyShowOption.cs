/*
 * Holds the settings for filtering which properties of a base-data form are shown: the form
 * identifier, a list of ParmValue entries and a material id. It also holds static string names for
 * a custom event, its key, a row double-click and a session entry. The class only stores values,
 * and PropertyList and MaterialId read and write private backing fields.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// 基础资料属性显示过滤
    /// </summary>
    [Serializable]
    public class BaseDataPropertyShowOption
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseDataPropertyShowOption()
        {
            // Creating the list here means a new instance's PropertyList is an empty list, not
            // null, so callers can add entries right away.
            this._propertyList = new List<ParmValue>();
        }
        #endregion
        #region 属性
        /// <summary>
        /// 要设置属性显示的基础资料单据编码
        /// </summary>
        public string BaseDataFormId { get; set; }
        /// <summary>
        /// 要设置属性显示的属性列表
        /// </summary>
        public List<ParmValue> PropertyList
        {
            get
            {
                return _propertyList;
            }
            set
            {
                _propertyList = value;
            }
        }

        /// <summary>
        /// 要设置属性显示的物料内码
        /// </summary>
        private string _materialid = string.Empty;
        /// <summary>
        /// 要设置属性显示的物料内码
        /// </summary>
        public string MaterialId
        {
            get
            {
                return _materialid;
            }
            // Any value is stored as given, including null, even though the field starts as an
            // empty string.
            set
            {
                _materialid = value;
            }
        }
        #endregion
        #region 固定常量
        /// <summary>
        /// 自定义事件名称
        /// </summary>
        public static string CONST_CUSTOMEVENTNAME = "BaseDataPkChange";
        /// <summary>
        /// 自定义键名称
        /// </summary>
        public static string CONST_CUSTOMEVENTKEY = "PkValueChange";

        /// <summary>
        /// 行双击
        /// </summary>
        public static string CONST_ROWDOUBLECLICK = "RowDoubleClick";

        /// <summary>
        /// session标识
        /// </summary>
        public static string CONST_SESSION = "BaseDataPropertyShowOption";
        /// <summary>
        /// _propertylist
        /// </summary>
        private List<ParmValue> _propertyList;
        #endregion
    }
}
