/*
 * Bind data source for the print designer, built by passing null to the base constructor.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data
{
    public class R1PrintBindDataSource : BindDataSource
    {
        /// <summary>
        /// 创建一个绑定数据源对象
        /// </summary>
        public R1PrintBindDataSource()
            : base(null)
        {
        }

        /// <summary>
        /// Accepts every type name; typeName is ignored.
        /// </summary>
        public override bool IsTypeSupport(string typeName)
        {
            //新打印不支持按类型绑定数据
            return true;
        }
    }
}
