/*
 * Builds an extra WHERE fragment for a saler lookup when customer range control is on. It first
 * asks T_SAL_SCSALERCUST whether a saler is set for the customer or customer type within the sale
 * department and group. Depending on that answer and the control item, it returns an "AND Exists"
 * or "AND Not Exists" subquery tied to the outer query's FId, or an empty string.
 */
using System;
using System.Text;
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using IxbeNo.Core.SCM.Args;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Core
{
    public class SaleControlService : ISaleControlService
    {
        #region 销售控制

        public string GetSalerFilterSql(Context ctx, SalCtrlArgs salCtrlArgs)
        {
            StringBuilder strSqlFilter = new StringBuilder();
            // 是否启用了“客户范围控制”
            if (salCtrlArgs.para_SelCustRangeCtrl)
            {
                // A customer id of zero or less skips all checks, and the method ends with an
                // empty string.
                if (salCtrlArgs.custId > 0)
                {
                    // 判断该客户是否设置过导购
                    string sql = string.Format(@"
SELECT FSALERID FROM T_SAL_SCSALERCUST WHERE (FCUSTOMERID = {0} OR FCUSTTYPEID = @CustTypeId) AND FSALERDEPTID ={1} AND FSALERGROUPID = {2} AND FCONTROLITEM=@ControlItem",
                             salCtrlArgs.custId, salCtrlArgs.saleDeptId, salCtrlArgs.saleGroupId);

                    // The customer type and control item go in as parameters, with null sent as an
                    // empty string, while the ids are formatted directly into the text.
                    SqlParam[] sqlParams = new SqlParam[]
                    {
                        new SqlParam("@CustTypeId", KDDbType.String, (object)salCtrlArgs.custType ?? string.Empty),
                        new SqlParam("@ControlItem", KDDbType.String, (object)salCtrlArgs.para_SelCustRangeItem ?? string.Empty)
                    };

                    // -1 is passed as the default and is later tested as a case apart from 0.
                    long salerId = DBUtils.ExecuteScalar<long>(ctx, sql, -1, sqlParams);

                    // 该客户设置过导购
                    if (salerId > 0)
                    {
                        // Single quotes in these two values are doubled by EscapeSqlValue before
                        // they are placed inside quoted SQL literals.
                        string custType = EscapeSqlValue(Convert.ToString(salCtrlArgs.custType));
                        string controlItem = EscapeSqlValue(salCtrlArgs.para_SelCustRangeItem);
                        // Control item "0" keeps only salers linked to the customer or type, and
                        // any other value excludes them.
                        if (salCtrlArgs.para_SelCustRangeItem == "0")//允许销售
                        {
                            strSqlFilter.AppendFormat(@"AND Exists (
Select 1 From T_SAL_SCSALERCUST SCInfo Where SCInfo.FSalerId=FId And SCInfo.FControlItem='{4}' 
                        And (SCInfo.FCustomerId={0} or SCInfo.FCUSTTYPEID='{1}') AND SCINFO.Fsalerdeptid = {2} AND SCINFO.fsalergroupid = {3})", salCtrlArgs.custId, custType, salCtrlArgs.saleDeptId, salCtrlArgs.saleGroupId, controlItem);
                        }
                        else //禁止销售
                        {
                            strSqlFilter.AppendFormat(@"AND Not Exists (
Select 1 From T_SAL_SCSALERCUST SCInfo Where SCInfo.FSalerId=FId And SCInfo.FControlItem='{4}' 
                        And (SCInfo.FCustomerId={0} or SCInfo.FCUSTTYPEID='{1}') AND SCINFO.Fsalerdeptid = {2} AND SCINFO.fsalergroupid = {3})", salCtrlArgs.custId, custType
                                , salCtrlArgs.saleDeptId, salCtrlArgs.saleGroupId, controlItem);
                        }
                        return strSqlFilter.ToString();
                    }
                    // 该客户尚未设置过导购，这种情况只有非禁止销售时才显示
                    if (salerId == 0)
                    {
                        // A saler id of 0 gives no filter, so every saler stays visible.
                        strSqlFilter.Clear();
                        return strSqlFilter.ToString();
                    }
                    // Any other negative result, or -1 with an item other than "1", falls through
                    // to the empty string at the end.
                    if (salerId == -1 && salCtrlArgs.para_SelCustRangeItem == "1")
                    {
                        // Because this branch runs only when the item is "1", the ternary always
                        // yields "Not Exists", and the match uses only the customer id.
                        strSqlFilter.AppendFormat(@"AND {2} (Select 1 From T_SAL_SCSALERCUST SCInfo Where SCInfo.FSalerId=FId And SCInfo.FControlItem='{1}' 
                                            And SCInfo.FCustomerId={0})", salCtrlArgs.custId
                                            , salCtrlArgs.para_SelCustRangeItem, salCtrlArgs.para_SelCustRangeItem == "0" ? "Exists" : "Not Exists"
                                            );
                        return strSqlFilter.ToString();
                    }
                }
            }
            else
            {
                strSqlFilter.Clear();
                return strSqlFilter.ToString();
            }


            return "";
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil, and a null input is returned
            // as null.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion 销售控制
    }
}
