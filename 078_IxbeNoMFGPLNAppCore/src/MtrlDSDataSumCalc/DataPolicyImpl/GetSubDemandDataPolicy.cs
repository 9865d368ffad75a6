/*
 * Returns substitute demand quantities, one row per demand entry and sales order. The generic
 * detail query is grouped with the reservation link id under MIN, and BaseQty is the entry's
 * FBASEDEMANDQTY. A demand row counts when its reservation link has a set parent form id and its
 * material type is '3', or when its extend-control value is 16384.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl
{
    /// <summary>
    /// 取替代需求量
    /// </summary>
    public class GetSubDemandDataPolicy : AbstractCalcGetDataPolicy
    {
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.DynamicObjectType = MetaDataContext.PLN_MtrlDSDetailData.DynamicObjectType;
            option.DSType = DSType.Demand;
            option.DSDataType = DSDataType.Demand.Substitutive;
        }


        protected override void PrepareSQLStatement(QueryOption option, ref string strSql)
        {
            //LEFT JOIN时，需要使用Group By聚合来确保记录为1:1
            strSql = CalcSQLUtil.BuildGetDetailDataSQL(option);
            // MIN lets the link id sit in a grouped select; entries without a joined link get 0.
            strSql = strSql.Replace("ISNULL(RL.FID,0)", "MIN(ISNULL(RL.FID,0))");

            //添加数量等动态列的取值
            StringBuilder strSelectSQL = new StringBuilder();
            strSelectSQL.AppendLine("--替代需求量");
            strSelectSQL.Append(",DD.FBASEDEMANDQTY AS BaseQty");
            strSql = CalcSQLUtil.AddSelectSQL(strSql, strSelectSQL.ToString());

            //添加动态Where过滤条件
            StringBuilder strWhereSQL = new StringBuilder();
            // AND binds tighter than OR in SQL, so the outer bracket stops the 16384 branch from
            // bypassing the filters added before this text.
            strWhereSQL.AppendLine("AND ( ((RL.FPARENTFORMID <> ' '");
            strWhereSQL.AppendLine("AND RL.FPARENTFORMID IS NOT NULL)");
            strWhereSQL.AppendLine("AND DDF.FMATERIALTYPE = '3') ");
            //虚父项替代时生成的扩展控制字段为16384，此类需求同样计入替代需求量
            strWhereSQL.AppendLine(" OR (DDF.FEXTENDCONTROL=16384) ) ");
            strWhereSQL.AppendLine("GROUP BY");
            strWhereSQL.AppendLine("DD.FID,");
            strWhereSQL.AppendLine("DD.FENTRYID,");
            strWhereSQL.AppendLine("DDF.FSALEORDERID,");
            strWhereSQL.Append("DD.FBASEDEMANDQTY");
            strSql = CalcSQLUtil.AddWhereSQL(strSql, strWhereSQL.ToString());
        }
    }
}
