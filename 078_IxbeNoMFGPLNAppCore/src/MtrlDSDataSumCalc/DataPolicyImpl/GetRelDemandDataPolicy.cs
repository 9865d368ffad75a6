/*
 * Demand strategy that tags rows with the relative-demand code. It starts from the CalcSQLUtil
 * detail query, turns it into a grouped query, and adds DD.FBASEDEMANDQTY as the quantity. Only
 * demand rows whose link carries a parent form are kept, and those with DDF.FMATERIALTYPE '3' are
 * left out.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 获取相关需求原始数据的策略
    /// </summary>
    public class GetRelDemandDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = EnumConst.DSType.Demand;
            option.DSDataType = EnumConst.DSDataType.Demand.Relative;
        }

        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //基础SQL
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);

            // MIN turns the link id into an aggregate so the statement stays valid under the GROUP
            // BY appended later. When several link rows join one demand entry, the smallest id
            // survives. Replace does nothing if the base text no longer matches.
            strSql = strSql.Replace("ISNULL(RL.FID,0)", "MIN(ISNULL(RL.FID,0))");

            #region 生成各单据的查询SQL语句

            #region SELECT SQL
            StringBuilder strSelect = new StringBuilder();
            //相关需求量
            strSelect.AppendLine("--相关需求量");
            strSelect.Append(",DD.FBASEDEMANDQTY AS BaseQty");

            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelect.ToString());
            #endregion

            #region Where
            StringBuilder strWhere = new StringBuilder();
            //AND (RL.FPARENTFORMID <> ' ' AND RL.FPARENTFORMID IS NOT NULL)
            strWhere.AppendLine("AND (RL.FPARENTFORMID <> ' '");
            // This is the opposite of the independent-demand filter. A non-blank, non-NULL parent
            // form marks the row as relative demand.
            strWhere.AppendLine("AND RL.FPARENTFORMID IS NOT NULL)");
            //AND DDF.FMATERIALTYPE <> '3'
            strWhere.AppendLine("AND DDF.FMATERIALTYPE <> '3'");

            //GROUP BY
            strWhere.AppendLine("GROUP BY");
            //DD.FID,
            strWhere.AppendLine("DD.FID,");
            //DD.FENTRYID,
            strWhere.AppendLine("DD.FENTRYID,");
            //DDF.FSALEORDERID,
            strWhere.AppendLine("DDF.FSALEORDERID,");
            //DD.FBASEDEMANDQTY
            strWhere.Append("DD.FBASEDEMANDQTY");

            // The GROUP BY rides at the end of the WHERE fragment, so it relies on AddWhereSQL
            // appending the fragment last. Grouping by the four listed columns collapses repeated
            // joins of one demand entry, for example three link rows for one entry, into a single
            // row with one quantity.
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhere.ToString());
            #endregion

            #endregion
        }
    }
}
