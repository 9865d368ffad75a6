using System.Collections.Generic;

using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.SCM.App.Stock.Report.StockAccount
{
    /// <summary>
    /// 销售出库单获取数据类
    /// </summary>
    public class OutStockGetData : AbstractStockAccountGetData
    {
        /// <summary>
        /// 获取列表sql
        /// </summary>
        /// <param name="sqllist"></param>
        public override void GetListSql(List<SqlObject> sqllist)
        {
           
        }

        /// <summary>
        /// 获取销售出库sql
        /// </summary>
        /// <param name="sqllist"></param>
        public override void GetDataSql(List<SqlObject> sqllist)
        {
        }
    }
}
