/*
 * Serves as the base class for the objects that load and format data for one print data source.
 * Subclasses override the two data methods, whose defaults return null, and may change the level
 * from the default entity level. BillBusinessInfo and Context both read through Provider, so
 * Provider must be set before either is used.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.DataProvider.Query
{
    /// <summary>
    /// 打印数据源取数程序基类
    /// 就近原则：较先查询的数据源包含后查询的数据源，先查询的数据用于相邻数据源的取数。硬约束：不允许某个数据源取自一对多中的“多端“数据。
    /// 控制取自明细还是取自单据、取数层级
    /// </summary>
    internal abstract class AbstractDataSource
    {
        public R1PrintDataSource DataSource { get; protected set; }

        public BaseDataProvider Provider { get; protected set; }

        public Kingdee.BOS.Core.Metadata.BusinessInfo BillBusinessInfo
        {
            get
            {
                return Provider.BusinessInfo;
            }
        }

        public Context Context
        {
            get
            {
                return this.Provider.Context;
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="billIds">打印单据id集合</param>
        /// <returns></returns>
        public virtual DynamicObjectCollection GetQueryData(string billIds)
        {
            // A null return means this source supplies no rows unless a subclass overrides it.
            return null;
        }

        /// <summary>
        /// 格式化处理:将数据转为IList,行号及合并行
        /// </summary>
        public virtual IList FormatCellValue(DynamicObjectCollection dataObjs)
        {
            // Meant to be called on what GetQueryData returned; the default returns null.
            return null;
        }

        /// <summary>
        /// 获取数据源级别：
        /// 1.EntityLevel 实体级
        /// 2.BillLevel   单据级
        /// 默认实体级，也兼容历史表格及单据普通字段，若字段类型是集合或是一对多字段时，默认不重复
        /// </summary>
        public virtual DataSourceLevel GetDataSourceType()
        {
            return DataSourceLevel.EntityLevel;
        }
    }
}
