using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    /// <summary>
    /// 插入新取值列后业务参数
    /// 用于取数用
    /// </summary>
    public class AddItemDataColumnInfo
    {
        /// <summary>
        /// Holds one entry per value type added with the new column; the list is never created
        /// here, so callers must assign it before use.
        /// </summary>
        public List<AddItemDataTypeInfo> ListAddItemDataTypeInfo { get; set; }
    }
    /// <summary>
    /// 取值类型基本信息
    /// </summary>
    public class AddItemDataTypeInfo
    {
        /// <summary>
        /// 取值类型编码
        /// </summary>
        public string ItemDataTypeNumber { get; set; }
        /// <summary>
        /// 取值类型名称
        /// 界面显示用
        /// </summary>
        public string ItemDataTypeName { get; set; }
        /// <summary>
        /// 引用的取值类型
        /// </summary>
        public string RefFormula { get; set; }
    }
}
