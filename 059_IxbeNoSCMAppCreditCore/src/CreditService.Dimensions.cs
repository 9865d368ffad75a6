/*
 * Rebuilds a dimension temp table from the distinct dimension combinations found in a credit
 * archive temp table, and works out the date credit management starts from. The rebuild clears the
 * target table and then inserts into it, passing both statements to DBUtils in one call. The start
 * date is taken from the reset date, then from the start date, and is never earlier than
 * 2000-01-01.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理Service
    /// </summary>
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 创建需要使用的临时表数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dimensionTmpTable">维度对象tmptable</param>
        /// <param name="creditArcheiveTmpTable">初始几个余信用额度临时表</param>
        public void InsertDistinctDimension(Context ctx, string dimensionTmpTable, string creditArcheiveTmpTable, bool reBuildStatsflag = false)
        {
            // The order matters: the DELETE is added before the INSERT, so rows from an earlier
            // run are cleared before new rows go in.
            List<string> lstSql = new List<string>();

            // Without this delete, running the method again would add duplicate dimension rows
            // beside the old ones.
            string insertDimensionSql = string.Format(@"DELETE {0}", dimensionTmpTable);

            lstSql.Add(insertDimensionSql);

            //初始化维度Tmp
            insertDimensionSql = string.Format(@"INSERT INTO {0} (FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FSALERID,FSALEPERSONID,FSALEGROUPID,
    FCUSTOMERID,FDEPTID,FCURRENCYID,FOBJECTTYPE,FOBJECTID)
SELECT NEWID(),FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FSALERID,FSALEPERSONID,FSALEGROUPID,
    FCUSTOMERID,FDEPTID,FCURRENCYID,FOBJECTTYPE,FOBJECTID FROM (SELECT DISTINCT FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FSALERID,FSALEPERSONID,FSALEGROUPID,
    FCUSTOMERID,FDEPTID,FCURRENCYID,FOBJECTTYPE,FOBJECTID FROM {1}) T ", dimensionTmpTable, creditArcheiveTmpTable);
            // Duplicate dimension rows are removed first, then each distinct row gets a fresh
            // NEWID() as FID.
            lstSql.Add(insertDimensionSql);

            // Both statements are passed together, in the order they were added.
            DBUtils.ExecuteBatchWithTime(ctx, lstSql, 10, 300);

        }

        #region 其他私有方法

        /// <summary>
        /// 从系统参数CreditSystemParam中获取信用管理的开始日期
        /// </summary>
        /// <param name="creparmObj">信用系统参数实体</param>
        /// <returns>开始日期</returns>
        private DateTime GetCreditStartDate(CreditSystemParam creparmObj)
        {
            // The reset date takes priority over the start date when it is a valid date.
            DateTime startDate = Convert.ToDateTime(creparmObj.CreditResetDate);
            // 如果为复位日期为空则取启用日期
            if (!DateTimeFormatUtils.IsValidDate(startDate))
            {
                startDate = Convert.ToDateTime(creparmObj.CreditStartDate);
            }

            // 如果还为空或无效，则设为默认值
            if (!DateTimeFormatUtils.IsValidDate(startDate) || startDate < Convert.ToDateTime("2000-01-01"))
            {
                startDate = Convert.ToDateTime("2000-01-01");
            }
            return startDate;
        }

        #endregion 其他私有方法
    }
}
