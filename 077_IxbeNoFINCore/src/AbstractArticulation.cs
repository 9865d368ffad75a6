using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.CommonFilter;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 对账接口抽象类
    /// </summary>
    public abstract class AbstractArticulation
    {
        /// <summary>
        /// 获取列表中需要显示的对账数据
        /// </summary>
        /// <param name="filterdata"></param>
        /// <param name="dictParameters"></param>
        /// <returns></returns>
        public abstract DataTable GetListData(FilterParameter filterdata, ArticulationParameters dictParameters);

        /// <summary>
        /// 获取一个返回的数据对象
        /// </summary>
        /// <param name="filterdata"></param>
        /// <param name="dictParameters"></param>
        /// <returns></returns>
        public virtual DataTable GetDataTable(FilterParameter filterdata, ArticulationParameters dictParameters)
        {
            // Subclasses override GetListData to supply rows. Override this method only to
            // post-process the table; the base version returns the list data unchanged.
            return GetListData(filterdata, dictParameters);
        }

        protected Context Context
        {
            get;
            private set;
        }

        /// <summary>
        /// 抽象类的构造函数
        /// </summary>
        /// <param name="ctx"></param>
        public AbstractArticulation(Context ctx)
        {
            // The context is set only here and cannot be replaced later, because the setter is
            // private.
            Context = ctx;
        }
    }
}
