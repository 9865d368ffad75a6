using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 选择数据列表数据源
    /// </summary>
    public class SelectDataSource
    {
        /// <summary>
        /// 列头，列表头（以“|”分割唯一标识的字段和展示的字段）
        /// </summary> 
        public List<string> ColumnHeaders { get; set; }

        /// <summary>
        /// 数据行，列表行数据（以“|”分割唯一标识字段和展示的字段）
        /// </summary> 
        public Dictionary<string, List<string>> DataRows { get; set; }
    }
}
