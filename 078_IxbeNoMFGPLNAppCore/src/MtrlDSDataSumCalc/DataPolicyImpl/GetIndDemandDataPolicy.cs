/*
 * Demand strategy that tags rows with the independent-demand code. It starts from the CalcSQLUtil
 * detail query, turns it into a grouped query, and adds the DD.FBASEORDERQTY quantity. Only demand
 * rows without a parent form are kept, and two further filters apply to data source and extend
 * control. Grouping leaves one row per demand entry and sale order.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 获取独立需求原始数据的策略
    /// </summary>
    public class GetIndDemandDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = EnumConst.DSType.Demand;
            option.DSDataType = EnumConst.DSDataType.Demand.Independent;
        }

        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //基础SQL
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            // Wraps the link id in MIN so it becomes an aggregate that fits the GROUP BY added
            // below. The smallest link id is kept when several link rows join one demand entry. If
            // the base SQL text ever stops containing this exact expression, Replace leaves it
            // unchanged.
            strSql = strSql.Replace("ISNULL(RL.FID,0)", "MIN(ISNULL(RL.FID,0))");

            #region 生成各单据的查询SQL语句
           
            #region SELECT SQL
            StringBuilder strSelect = new StringBuilder();
            //独立需求量
            strSelect.AppendLine("--独立需求量");
            strSelect.Append(", DD.FBASEORDERQTY AS BaseQty");

            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelect.ToString());
            #endregion

            #region Where
            StringBuilder strWhere = new StringBuilder();

            //AND (RL.FPARENTFORMID = ' ' OR RL.FPARENTFORMID IS NULL)
            strWhere.AppendLine("AND (RL.FPARENTFORMID = ' '");
            // This is the opposite of the parent-form condition in the relative-demand strategy.
            // Here a blank or NULL parent form marks independent demand.
            strWhere.AppendLine("OR RL.FPARENTFORMID IS NULL)");
            //AND DD.FDATASOURCE <> 'C'
            strWhere.AppendLine("AND DD.FDATASOURCE <> 'C'");
            //AND DDF.FEXTENDCONTROL <> 16384
            strWhere.AppendLine("AND DDF.FEXTENDCONTROL<>16384 ");

            //GROUP BY
            strWhere.AppendLine("GROUP BY");

            //DD.FID,
            strWhere.AppendLine("DD.FID,");
            //DD.FENTRYID,
            strWhere.AppendLine("DD.FENTRYID,");
            //DDF.FSALEORDERID,
            strWhere.AppendLine("DDF.FSALEORDERID,");
            //DD.FBASEORDERQTY
            strWhere.Append("DD.FBASEORDERQTY");

            // The GROUP BY travels inside the WHERE fragment, so it only stays valid while
            // AddWhereSQL places the fragment at the very end of the statement. The fragment
            // begins with AND because the base query already has a WHERE.
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhere.ToString());
            #endregion

            #endregion
        }
    }
}
