/*
 * Hands out running numbers for lot codes from counters kept in T_STK_MATERIALLOTCODES rows of
 * category '1'. During row filling this item adds nothing real: FillItemValue always succeeds, and
 * FormatOriValue returns the fixed PlaceHolder text. GetFormatedNumbers finds or creates the
 * counter for the code rule and the code-by value, which can also be narrowed by material and
 * stock organization. Inside a transaction it raises that counter by a whole batch, then formats
 * each number of the batch with FormatNumber.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;
namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    class FlowNoCodeItem : CommonCodeItem
    {
        public static String PlaceHolder
        {
            get { return "X#$L({0}G@-+B"; }
        }

        /// <summary>
        /// 起始值
        /// </summary>
        public int Seed { get; set; }

        /// <summary>
        /// 流水增量
        /// </summary>
        public int Increment { get; set; }

        /// <summary>
        /// 是否按物料区分流水
        /// </summary>
        public Boolean DiffLotByMaterial { get; set; }

        /// <summary>
        /// 是否按物料+库存组织管理批次
        /// </summary>
        public Boolean DiffLotByOrg { get; set; }

        public override Boolean FillItemValue(ExtendedDataEntity rowData)
        {
            return true;
        }

        protected override String FormatOriValue()
        {
            return PlaceHolder;
        }

        /// <summary>
        /// 基于MATERIALID,ORGID为维度，生成新的流水
        /// </summary>
        /// <param name="materialMasterId"></param>
        /// <param name="stockOrgId"></param>
        /// <param name="codeByValue"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public virtual String[] GetFormatedNumbers(Int64 materialMasterId,
            Int64 stockOrgId, String codeByValue, int count)
        {
            StringBuilder sbSql = new StringBuilder();
            if (String.IsNullOrWhiteSpace(codeByValue))
            {//如果编码唯一值为空，那么用一个空格占位
                // A blank code-by value is stored and matched as a single space, so blank and
                // whitespace-only values share one counter.
                codeByValue = " ";
            }
            List<SqlParam> byValueParams = new List<SqlParam>();
            byValueParams.Add(new SqlParam("@ByValue", KDDbType.String, codeByValue));

            //批次物料范围管理子句
            String materialFilter = this.DiffLotByMaterial ? String.Format(" FMATERIALID = {0} AND ",
                materialMasterId) : "";
            //批次库存组织范围子句
            String orgFilter = this.DiffLotByOrg ? String.Format(" FORGID = {0} AND ", stockOrgId)
                : "";
            //查找是否已经存在流水信息
            string strSql = string.Format(@"SELECT ISNULL(FID, 0) FID FROM T_STK_MATERIALLOTCODES WHERE {0} FLOTCODERULEID = {1} AND {2} FBYVALUE = @ByValue AND FCATEGORY = '1' ",
                materialFilter, this.CodeRuleId, orgFilter);
            Boolean hasFlowNo = true;
            // The 0 passed as the default comes back when no row matches; a new id is then drawn
            // from the table's sequence for the insert below.
            long entryPkId = DBUtils.ExecuteScalar<long>(Context, strSql, 0, byValueParams.ToArray());
            if (0 == entryPkId)
            {
                entryPkId = ServiceHelper.GetService<IDBService>().GetSequenceInt64(Context, "T_STK_MATERIALLOTCODES", 1).ToArray()[0];
                hasFlowNo = false;
            }
            // This is the last number of a first batch and is stored as the counter when the row
            // is created: Seed 1, Increment 1 and count 3 give 3.
            long startNumber = count == 1 ? this.Seed : this.Seed + (count - 1) * this.Increment;

            //增量更新
            long addUp = count * this.Increment;

            String udSql = "";
            if (hasFlowNo)
            {//如果已经存在历史记录，那么就可以用增量操作方式了
                udSql = String.Format(@"UPDATE T_STK_MATERIALLOTCODES SET FNUMMAX = FNUMMAX + {0}
                    WHERE {1} FLOTCODERULEID = {2} AND {3} FBYVALUE = @ByValue AND FCATEGORY = '1' ", addUp,
                    materialFilter, this.CodeRuleId, orgFilter);
            }
            else
            {//如果是新值，那么可以进行Insert操作
                // The existence test is repeated inside the statement. If another call created the
                // row after the earlier SELECT, this call adds addUp to that row instead of
                // inserting a second one.
                sbSql.Append(" IF NOT EXISTS(SELECT 1 FROM T_STK_MATERIALLOTCODES ");
                sbSql.Append(" WHERE {0} FLOTCODERULEID = {1} AND {2} FBYVALUE = @ByValue AND FCATEGORY = '1' ) ");
                sbSql.AppendLine("  INSERT INTO T_STK_MATERIALLOTCODES (FID,FMATERIALID,FORGID,FLOTCODERULEID,FBYVALUE,FNUMMAX,FCATEGORY)");
                sbSql.AppendLine("  VALUES ({8}, {4}, {7}, {1}, @ByValue, {5}, '1') ");
                sbSql.AppendLine(" ELSE ");
                sbSql.AppendLine("    UPDATE T_STK_MATERIALLOTCODES SET FNUMMAX = FNUMMAX + {6} ");
                sbSql.Append(" WHERE {0} FLOTCODERULEID = {1} AND {2} FBYVALUE = @ByValue AND FCATEGORY = '1'  ");
                udSql = String.Format(sbSql.ToString(), materialFilter, this.CodeRuleId, orgFilter, codeByValue,
                    materialMasterId, startNumber, addUp, stockOrgId, entryPkId);
            }

            int udValue = 0;
            // The update and the read of the new value share one transaction. The updated rows
            // stay locked until Complete, so a parallel call cannot raise the counter between the
            // two statements.
            using (KDTransactionScope trans = new KDTransactionScope(TransactionScopeOption.Required))
            {
                ///增量操作
                DBUtils.Execute(Context, udSql, byValueParams);

                //读新增量后的值
                sbSql.Clear();
                // MAX is used because, without the material or organization filter, several rows
                // can match.
                sbSql.Append("SELECT MAX(FNUMMAX) FROM T_STK_MATERIALLOTCODES WHERE ");
                sbSql.AppendFormat(" {0}  FLOTCODERULEID = {1} AND {2} FBYVALUE = @ByValue AND FCATEGORY = '1'  ", materialFilter,
                    this.CodeRuleId, orgFilter);
                udValue = DBUtils.ExecuteScalar<int>(Context, sbSql.ToString(), 0, byValueParams.ToArray());
                trans.Complete();
            }

            string[] numbers = new String[count];
            count -= 1;
            // The numbers count back from the new counter value in steps of Increment. A counter
            // raised from 3 to 6 with Increment 1 and count 3 yields 4, 5 and 6; a new row stored
            // at 3 yields 1, 2 and 3.
            for (int i = 0; i <= count; i++)
            {
                numbers[i] = FormatNumber(udValue - (count - i) * this.Increment);
            }

            return numbers;
        }

        protected virtual String FormatNumber(int number)
        {
            String fString = "";
            String orgString = "";
            orgString = number.ToString();
            // A number that is already at least Length long is returned whole and never cut. 42
            // with Length 5, AddChar '0' and AddStyle "0" gives "00042".
            if (this.Length <= orgString.Length)
            {//如果流水长度小于等于原始流水长度，能达到长度要求，不需补位
                fString = orgString;
            }
            else if (this.AddChar != '\0')
            {
                if (this.AddStyle.Equals("0"))
                {//如果左侧补位，先补位再合并
                    fString = new String(this.AddChar, this.Length - orgString.Length);
                }
                fString += orgString;
                if (this.AddStyle.Equals("1"))
                {//右侧补位，合并后再补位
                    fString += new String(this.AddChar, this.Length - orgString.Length);
                }
            }
            else
            {
                fString = orgString;
            }

            return fString;
        }
    }
}
