using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Data;

namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    /// <summary>
    /// 格式化单据体参数
    /// </summary>
    public class FormatCellValueArgs
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="header">字段</param>
        /// <param name="value">值</param>
        /// <param name="dr">单行</param>
        public FormatCellValueArgs(ListHeader header, object value, DataRow dr = null)
        {
            // Marks the cell Normal and leaves IsSummaryRow false. ParameterData and FormateValue
            // stay null until assigned.
            this.Header = header;
            this.Value = value;
            this.DataRow = dr;
            this.CellType = BOSEnums.Enu_ReportCellType.Normal;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="header">字段</param>
        /// <param name="value">值</param>
        /// <param name="isSummaryRow">是否合计行</param>
        /// <param name="dr">单行</param>
        public FormatCellValueArgs(ListHeader header, object value, bool isSummaryRow, DataRow dr = null)
        {
            // CellType is always Total here, even when isSummaryRow is false. IsSummaryRow can be
            // set only through this constructor.
            this.Header = header;
            this.Value = value;
            this.IsSummaryRow = isSummaryRow;
            this.DataRow = dr;
            this.CellType = BOSEnums.Enu_ReportCellType.Total;
        }
        /// <summary>
        /// 单元格类型:默认为Normal|合计为Total
        /// </summary>
        public BOSEnums.Enu_ReportCellType CellType { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public DynamicObject ParameterData { get; set; }

        /// <summary>
        /// 单行
        /// </summary>
        public DataRow DataRow { get; set; }

        /// <summary>
        /// CellHeader信息
        /// </summary>
        public ListHeader Header { get; private set; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// 格式化后的值
        /// </summary>
        public string FormateValue { get; set; }

        /// <summary>
        /// 是否是合计行
        /// </summary>
        public bool IsSummaryRow { get; private set; }
    }

    /// <summary>
    /// 格式化合计行入参
    /// </summary>
    public class SummaryCellValueArgs : FormatCellValueArgs
    {
        /// <summary>
        /// Chains to the Normal constructor, so CellType starts as Normal and IsSummaryRow stays
        /// false despite the class name.
        /// </summary>
        public SummaryCellValueArgs(ListHeader header, object value, DataRow dr = null) : base(header, value, dr)
        {
        }
    }
}
