/*
 * Rolls detail quantities up into the summary table. One MERGE sums FBASEQTY per FGROUPID into a
 * set of quantity columns, each fed by one or more data-type codes. DefineTypeFieldRelation
 * supplies the column-to-codes map, and UpdateSummaryQty walks it twice: once for the outer SUM
 * list and the SET list, once for the inner CASE columns, so both parts name the same columns.
 * Summary rows whose group has no detail rows are not matched and keep their old values.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    public class UpdateSummaryDataLogicUnit : AbstractCalcLogicUnit
    {
        public override void Do()
	    {
            UpdateSummaryQty();
        }

        /// <summary>
        /// 更新数量
        /// </summary>
        private void UpdateSummaryQty()
        {
            StringBuilder sbSql = new StringBuilder() ;

            // Collects one 'T.col = V.col' assignment per map key; these are joined with commas
            // into the SET clause at the end.
            List<string> colSet = new List<string>();

            var dataTypeMap = DefineTypeFieldRelation();

            sbSql.AppendFormat("MERGE INTO {0} T ", MetaDataContext.PLN_MtrlDSSummaryData.T_PLN_MTRLDSSUMMARYDATA).AppendLine();

            sbSql.AppendLine("USING ( ");

            sbSql.AppendLine(" SELECT ");

            foreach (KeyValuePair<string,List<string>> map in dataTypeMap)
	        {

                // Each item ends with a comma, which the FGROUPID line after the loop makes valid.
                sbSql.AppendFormat(" SUM({0}) AS {0}, ", map.Key);

                colSet.Add(string.Format(" T.{0} = V.{0} ", map.Key));
	        }

            sbSql.AppendLine();

            sbSql.AppendLine(" FGROUPID");

            sbSql.AppendLine(" FROM ( ");

            sbSql.AppendLine("    SELECT ");

            // The inner query turns each detail row into one column per map key, holding FBASEQTY
            // when the row's data type is in that key's list and 0 otherwise. For example, a row
            // with FDATATYPE 'E3' and FBASEQTY 5 gives 5 in both FSCHRECAVAILQTY and
            // FENDINGAVAILQTY and 0 in every other column.
            foreach (KeyValuePair<string, List<string>> map in dataTypeMap)
            {
                sbSql.Append("     CASE WHEN ");

                // A single code uses '=' and several codes use IN; for example, FORDERTOTALQTY
                // becomes FDATATYPE IN ('P1','R1').
                if (map.Value.Count == 1)
                {
                    sbSql.AppendFormat(" FDATATYPE = '{0}' ", map.Value.FirstOrDefault());
                }
                else
                {
                    sbSql.AppendFormat(" FDATATYPE IN ({0}) ", string.Join(",", map.Value.Select(s => { return string.Format("'{0}'", s); })));
                }

                // ELSE 0 makes a column sum to 0 rather than NULL when a group has no row of its
                // types, and the SET clause then writes that 0 into the summary.
                sbSql.AppendFormat(" THEN FBASEQTY ELSE 0 END AS {0}, ", map.Key).AppendLine();
            }

            sbSql.AppendLine("     FGROUPID");

            sbSql.AppendFormat("    FROM {0}", MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA).AppendLine();

            sbSql.AppendLine("     ) TQTY ");

            // Produces one source row per group. For a group holding an I1 row of 10 and an I2 row
            // of 4, FINVTOTALQTY is 10 and FINVAVAILQTY is 4.
            sbSql.AppendLine(" GROUP BY FGROUPID");

            sbSql.AppendLine(") V");
            sbSql.AppendLine("ON (V.FGROUPID = T.FGROUPID)");
            sbSql.AppendLine("WHEN MATCHED");
            sbSql.AppendLine("THEN");
            sbSql.AppendLine("UPDATE SET");
            sbSql.AppendLine(string.Join(",", colSet));

            DBUtils.Execute(Context, sbSql.ToString());
        }

        /// <summary>
        /// 定义数量域与数据类型的对应关系
        /// </summary>
        /// <returns>数量域-数据类型[集合]</returns>
        private Dictionary<string, List<string>> DefineTypeFieldRelation()
        {
            // Keys are summary column names and values are the FDATATYPE codes summed into them. A
            // code may feed more than one column, as E3 and E4 do under FSCHRECAVAILQTY and
            // FENDINGAVAILQTY. FORDERCOUNT is a sum of FBASEQTY over P2 and R2 rows, like the
            // other columns, not a count of rows. D4 is in no list, so detail rows of that type
            // add to no column. Dictionary order does not matter, because every column is
            // referenced by name.
            var resultMap = new Dictionary<string, List<string>>
            {
                {
                    "FSAFESTOCKQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.Demand.SafeStock
                    }
                },
                {
                    "FINDDEMANDQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.Demand.Independent
                    }
                },
                {
                    "FRELDEMANDQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.Demand.Relative
                    }
                },
                {
                    "FSUBDEMANDQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.Demand.Substitutive
                    }
                },
                {
                    "FSUBSTITUTEDQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.Demand.Substitutived
                    }
                },
                {
                    "FINVTOTALQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.Inventory.Total
                    }
                },
                {
                    "FINVAVAILQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.Inventory.Available
                    }
                },
                {
                    "FINVDISTRQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.Inventory.Distribute
                    }
                },
                {
                    "FSCHRECTOTALQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.ScheduledReceipt.Total
                    }
                },
                {
                    "FSCHRECAVAILQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.ScheduledReceipt.Available,
                        EnumConst.DSDataType.EndingAvail.ScheduledReceipt.PartNoReserve,
                        EnumConst.DSDataType.EndingAvail.ScheduledReceipt.WholeNoReserve
                    }
                },
                {
                    "FSCHRECDISTRQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.ScheduledReceipt.Distribute
                    }
                },
                {
                    "FORDERTOTALQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.PlanOrder.Total,
                        EnumConst.DSDataType.RequirementOrder.Total
                    }
                },
                {
                    "FORDERCOUNT",
                    new List<string>
                    {
                        EnumConst.DSDataType.PlanOrder.Count,
                        EnumConst.DSDataType.RequirementOrder.Count
                    }
                },
                {
                    "FORDERDISTRQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.PlanOrder.Distribute,
                        EnumConst.DSDataType.RequirementOrder.Distribute
                    }
                },
                {
                    "FENDINGAVAILQTY",
                    new List<string>
                    {
                        EnumConst.DSDataType.EndingAvail.Inventory.PartNoReserve,
                        EnumConst.DSDataType.EndingAvail.Inventory.WholeNoReserve,
                        EnumConst.DSDataType.EndingAvail.ScheduledReceipt.PartNoReserve,
                        EnumConst.DSDataType.EndingAvail.ScheduledReceipt.WholeNoReserve,
                        EnumConst.DSDataType.EndingAvail.PlanOrder.PartNoReserve,
                        EnumConst.DSDataType.EndingAvail.RequirementOrder.PartNoReserve
                    }
                }
            };

            return resultMap;
        }
    }
}
