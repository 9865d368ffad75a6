/*
 * Base for data policies that gather demand or supply rows. Do builds a query option carrying the
 * compute id and the temporary table names from the shared calculation data context, and lets the
 * subclass fill it in. It then runs the subclass's SQL and stores the result, either in the
 * context's in-memory detail list or in the database through SaveData, depending on the collection
 * mode setting. Subclasses must supply PrepareQueryOption and PrepareSQLStatement, and
 * AfterGetDate is an optional hook that runs after a query.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;

using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;


namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc
{
    /// <summary>
    /// 抽象获取需求和供应数据策略
    /// </summary>
    public abstract class AbstractCalcGetDataPolicy : AbstractCalcDataPolicy
    {
        /// <summary>
        /// 组装查询条件
        /// </summary>
        protected abstract void PrepareQueryOption(EnumConst.QueryOption option);

        /// <summary>
        /// 组装SQL语句
        /// </summary>
        protected abstract void PrepareSQLStatement(EnumConst.QueryOption option, ref string strSql);

        /// <summary>
        /// 执行
        /// </summary>
        public override void Do()
        {
            EnumConst.QueryOption option = new EnumConst.QueryOption
            {
                ComputeId = this.CalcDataContext.ComputeId,
                T_MRP_DEMANDDATA = CalcDataContext.T_MRP_DEMANDDATA,
                T_MRP_DEMANDDATA_F = CalcDataContext.T_MRP_DEMANDDATA_F,
                T_MRP_RESERVELINK = CalcDataContext.T_MRP_RESERVELINK,
                T_MRP_RESERVELINKENTRY = CalcDataContext.T_MRP_RESERVELINKENTRY,
                T_MRP_SUPPLYDATA = CalcDataContext.T_MRP_SUPPLYDATA,
            };
            // Runs before GetData, so anything set on option here is visible to
            // PrepareSQLStatement. This includes DynamicObjectType, which both the query and the
            // save use.
            PrepareQueryOption(option);
            var details = GetData(option);
            // A null result (no SQL produced) or an empty collection skips both storing paths.
            if (!ListUtils.IsEmpty(details))
            {
                // Any value other than "0" keeps the rows in memory for later logic units, while
                // "0" writes them to the database instead.
                if (CalcDataContext.DSCollectMemoryModel != "0")
                {
                    CalcDataContext.OrginalDetailDatas.AddRange(details);
                }
                else
                {
                    CalcUtil.CalcGeneralUtil.SaveData(Context, details, option.DynamicObjectType);
                }
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        protected virtual DynamicObjectCollection GetData(EnumConst.QueryOption option)
        {
            string strSql = string.Empty;
            PrepareSQLStatement(option, ref strSql);
            // A subclass that leaves the statement empty or whitespace opts out: no query runs and
            // AfterGetDate is not called.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strSql))
            {
                return null;
            }
            var queryData = CalcUtil.CalcGeneralUtil.GetData(Context, strSql, option.DynamicObjectType);
            // Runs only after a query has been executed, before the rows are handed back to Do.
            AfterGetDate(option);
            return queryData;
        }

        /// <summary>
        /// 取数后，作其他补充操作
        /// </summary>
        /// <param name="option"></param>
        protected virtual void AfterGetDate(EnumConst.QueryOption option)
        {
        }
    }
}
