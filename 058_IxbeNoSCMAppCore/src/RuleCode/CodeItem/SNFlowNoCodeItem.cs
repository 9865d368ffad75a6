/*
 * Hands out serial-number running numbers from T_STK_MATERIALLOTCODES rows of category '2'; the
 * base class uses category '1' of the same table. Both methods read the stock parameter
 * SerialManageLevel to decide whether a counter is shared across the group, or kept per
 * organization, per material, or per material and organization, and turn that into a WHERE prefix.
 * The single-organization override repeats the base class's sequence: find or create the counter,
 * increment it, then read it. The overload for several organizations brings every matching counter
 * to one common value. Both return count formatted numbers that end at the new counter value.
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
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    class SNFlowNoCodeItem : FlowNoCodeItem
    {
        /// <summary>
        /// 基于MATERIALID,ORGID为维度，生成新的流水
        /// </summary>
        /// <param name="materialMasterId"></param>
        /// <param name="stockOrgId"></param>
        /// <param name="codeByValue"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override String[] GetFormatedNumbers(Int64 materialMasterId,
            Int64 stockOrgId, String codeByValue, int count)
        {
            CommonService service = new CommonService();
            // The profile is read with "O" as its default, and a null or blank result also falls
            // back to "O", so the organization level applies unless another level is set.
            object serialManageObj = service.GetSystemProfile(Context, 0,
                "STK_StockParameter", "SerialManageLevel", "O");
            //启用管理等级-序列号管理粒度
            String serialManageLevel="O";
            if (serialManageObj != null && !String.IsNullOrWhiteSpace(serialManageObj.ToString())){
                serialManageLevel=serialManageObj.ToString();
            }
            String serialFilter ="";
            // Each filter ends in AND so it can go in front of the fixed conditions. Level A adds
            // nothing, and any value other than A, O or M scopes the counter by both material and
            // organization.
            switch (serialManageLevel){
                case "A":        //A-集团级  
                    serialFilter ="" ;
                    break;
                case "O":        //O-组织级   
                     serialFilter =String.Format(" FORGID = {0} AND ", stockOrgId);
                    break;  
                case "M":       //M-物料级  
                     serialFilter =String.Format(" FMATERIALID = {0} AND ",materialMasterId);
                     break;
                default :                  //物料+组织级   
                    serialFilter =String.Format(" FMATERIALID = {0} AND FORGID = {1} AND ",materialMasterId,stockOrgId);
                    break;
            }
            StringBuilder sbSql = new StringBuilder();
            if (String.IsNullOrWhiteSpace(codeByValue))
            {//如果编码唯一值为空，那么用一个空格占位
                // Blank code-by values are matched as a single space, so all of them share one
                // counter.
                codeByValue = " ";
            }
            List<SqlParam> byValueParams = new List<SqlParam>();
            byValueParams.Add(new SqlParam("@ByValue", KDDbType.String, codeByValue));

            //查找是否已经存在流水信息
            string strSql = string.Format(@"SELECT ISNULL(FID, 0) FROM T_STK_MATERIALLOTCODES WHERE {0} FLOTCODERULEID = {1} AND FBYVALUE = @ByValue AND FCATEGORY = '2' ",
                serialFilter, this.CodeRuleId);
            Boolean hasFlowNo = true;
            // The default 0 means no counter exists yet; a new id is then reserved from the
            // table's sequence for the insert.
            long entryPkId = DBUtils.ExecuteScalar<long>(Context, strSql, 0, byValueParams.ToArray());
            if (0 == entryPkId)
            {
                entryPkId = ServiceHelper.GetService<IDBService>().GetSequenceInt64(Context, "T_STK_MATERIALLOTCODES", 1).ToArray()[0];
                hasFlowNo = false;
            }
            // This is stored as the counter of a newly created row so that, once the batch is
            // counted back, its first number is Seed. Seed 100 with Increment 1 and count 5 stores
            // 104.
            long startNumber = count == 1 ? this.Seed : this.Seed + (count - 1) * this.Increment;

            //增量更新
            long addUp = count * this.Increment;

            String udSql = "";
            if (hasFlowNo)
            {//如果已经存在历史记录，那么就可以用增量操作方式了
                udSql = String.Format(@"UPDATE T_STK_MATERIALLOTCODES SET FNUMMAX = FNUMMAX + {0}
                    WHERE {1} FLOTCODERULEID = {2} AND FBYVALUE = @ByValue AND FCATEGORY = '2' ",
                    addUp, serialFilter, this.CodeRuleId);
            }
            else
            {//如果是新值，那么可以进行Insert操作
                // The template repeats the existence test, so a row that another call created
                // since the SELECT is incremented rather than duplicated. The insert always
                // records both material and organization, even at levels whose filter ignores
                // them.
                sbSql.Append(" IF NOT EXISTS(SELECT 1 FROM T_STK_MATERIALLOTCODES ");
                sbSql.Append(" WHERE {6} FLOTCODERULEID = {2} AND FBYVALUE = @ByValue AND FCATEGORY = '2') ");
                sbSql.AppendLine("  INSERT INTO T_STK_MATERIALLOTCODES (FID,FMATERIALID,FORGID,FLOTCODERULEID,FBYVALUE,FNUMMAX,FCATEGORY)");
                sbSql.AppendLine("  VALUES ({7} , {0}, {1}, {2}, @ByValue, {4}, '2') ");
                sbSql.AppendLine(" ELSE ");
                sbSql.AppendLine("    UPDATE T_STK_MATERIALLOTCODES SET FNUMMAX = FNUMMAX + {5} ");
                sbSql.Append(" WHERE {6} FLOTCODERULEID = {2} AND FBYVALUE = @ByValue AND FCATEGORY = '2'  ");
                udSql = String.Format(sbSql.ToString(), materialMasterId, stockOrgId, this.CodeRuleId, codeByValue,
                    startNumber, addUp, serialFilter, entryPkId);
            }

            int udValue = 0;
            // The increment and the read run in one transaction, so a parallel call cannot raise
            // the counter between them.
            using (KDTransactionScope trans = new KDTransactionScope(TransactionScopeOption.Required))
            {
                ///增量操作
                DBUtils.Execute(Context, udSql, byValueParams);
                
                //读新增量后的值
                sbSql.Clear();
                sbSql.Append("SELECT MAX(FNUMMAX) FROM T_STK_MATERIALLOTCODES WHERE ");
                // MAX covers the levels where the filter matches rows of several materials or
                // organizations.
                sbSql.AppendFormat(" {0} FLOTCODERULEID = {1} AND FBYVALUE = @ByValue AND FCATEGORY = '2' ", serialFilter, this.CodeRuleId);
                udValue = DBUtils.ExecuteScalar<int>(Context, sbSql.ToString(), 0, byValueParams.ToArray());
                trans.Complete();
            }

            string[] numbers = new String[count];
            count -= 1;
            // The numbers count back from the new counter: a value of 104 with Increment 1 and
            // count 5 gives 100, 101, 102, 103 and 104.
            for (int i = 0; i <= count; i++)
            {
                numbers[i] = FormatNumber(udValue - (count - i) * this.Increment);
            }

            return numbers;
        }

        /// <summary>
        /// 基于MATERIALID,多个ORGID为维度，生成新的流水
        /// </summary>
        /// <param name="materialMasterId"></param>
        /// <param name="stockOrgIds"></param>
        /// <param name="codeByValue"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public String[] GetFormatedNumbers(Int64 materialMasterId,List<long> stockOrgIds,
            String codeByValue, int count)
        {
            // This is an overload, not an override. It takes a list of stock organizations and
            // reads the same SerialManageLevel setting, with the same fallback to "O".
            CommonService service = new CommonService();
            object serialManageObj = service.GetSystemProfile(Context, 0,
                "STK_StockParameter", "SerialManageLevel", "O");
            String serialManageLevel="O";
            if (serialManageObj != null && !String.IsNullOrWhiteSpace(serialManageObj.ToString()))
            {
                serialManageLevel=serialManageObj.ToString();
            }
            String serialFilter ="";
            switch (serialManageLevel){
                case "A":        //A-集团级  
                    serialFilter ="" ;
                    break;
                case "O":        //O-组织级   
                     // At organization level every listed organization is matched with IN, so the
                     // counters of all of them move together.
                     serialFilter =String.Format(" FORGID in ({0}) AND ", string.Join( ",", stockOrgIds));
                    break;  
                case "M":       //M-物料级  
                     serialFilter =String.Format(" FMATERIALID = {0} AND ",materialMasterId);
                     break;
                default :                  //物料+组织级   
                    serialFilter =String.Format(" FMATERIALID = {0} AND FORGID in ({1}) AND ",materialMasterId,
                        string.Join(",", stockOrgIds));
                    break;
            }
            String sSql = string.Empty;
            if (String.IsNullOrWhiteSpace(codeByValue))
            {//如果编码唯一值为空，那么用一个空格占位
                codeByValue = " ";
            }
            List<SqlParam> byValueParams = new List<SqlParam>();
            byValueParams.Add(new SqlParam("@ByValue", KDDbType.String, codeByValue));

            //尚无流水记录的组织
            List<long> newOrgIds = new List<long>();
            // This starts as a copy of every requested organization. Those that already have a
            // matching counter are removed below, which leaves the ones that still need a row.
            newOrgIds.AddRange(stockOrgIds);
            List<String> sqlList = new List<String>();
            int udValue = 0;
            using (KDTransactionScope trans = new KDTransactionScope(TransactionScopeOption.Required))
            {
                //先锁定已有的流水记录
                sSql = String.Format(@"UPDATE T_STK_MATERIALLOTCODES SET FNUMMAX = FNUMMAX
                                    WHERE {0} FLOTCODERULEID = {1} AND FBYVALUE = @ByValue AND FCATEGORY = '2' ", serialFilter, this.CodeRuleId);
                // This update changes no value but takes write locks on each existing matching
                // row. A parallel call with the same filter therefore waits here until this
                // transaction completes, and cannot read FORGID or the counters while a batch is
                // half done.
                DBUtils.Execute(Context, sSql, byValueParams);

                //排除已经存在流水记录的组织
                sSql = String.Format(@"SELECT FORGID FROM T_STK_MATERIALLOTCODES  
                                    WHERE {0} FLOTCODERULEID = {1} AND FBYVALUE = @ByValue AND FCATEGORY = '2' ", serialFilter, this.CodeRuleId);
                using (IDataReader reader = DBUtils.ExecuteReader(Context, sSql, byValueParams))
                {
                    while (reader.Read())
                    {
                        // Remove drops one entry per row read, so organizations that already have
                        // a counter are kept out of the insert list.
                        newOrgIds.Remove(Convert.ToInt64(reader["FORGID"]));
                    }
                }

                // New rows start one Increment below Seed because the shared update below adds the
                // whole batch to them as well. Seed 1, Increment 1 and count 3 store 0, which then
                // becomes 3 and yields 1, 2 and 3.
                long startNumber = this.Seed - this.Increment;

                //增量更新
                long addUp = count * this.Increment;

                if (newOrgIds.Count > 0)
                {//新组织插入初始流水记录
                    foreach (long orgId in newOrgIds)
                    {
                        // Ids are taken from the table sequence and rows are stored with category '2'.
                        long newId = ServiceHelper.GetService<IDBService>().GetSequenceInt64(Context, "T_STK_MATERIALLOTCODES", 1).ToArray()[0];
                        sSql = String.Format(@"  INSERT INTO T_STK_MATERIALLOTCODES (FID,FMATERIALID,FORGID,FLOTCODERULEID,FBYVALUE,FNUMMAX,FCATEGORY)
                                                 VALUES ({4} , {0}, {1}, {2}, @ByValue, {3}, '2') ",
                            materialMasterId, orgId, this.CodeRuleId, startNumber, newId);
                        sqlList.Add(sSql);
                    }
                }
                // This single update raises every matching counter by the batch size, both the old
                // rows and the ones just inserted, and it runs after the inserts.
                sqlList.Add(String.Format(@"UPDATE T_STK_MATERIALLOTCODES SET FNUMMAX = FNUMMAX + {0}
                                           WHERE {1} FLOTCODERULEID = {2} AND FBYVALUE = @ByValue AND FCATEGORY = '2' ",
                    addUp, serialFilter, this.CodeRuleId));
                foreach (String sql in sqlList)
                {
                    DBUtils.Execute(Context, sql, byValueParams);
                }

                //读新增量后的值
                sSql = String.Format(@"SELECT MAX(FNUMMAX) FROM T_STK_MATERIALLOTCODES WHERE 
                                         {0} FLOTCODERULEID = {1} AND FBYVALUE = @ByValue AND FCATEGORY = '2' ", serialFilter, this.CodeRuleId);
                // The maximum across all matched rows becomes the end of the batch and every
                // matched counter is raised to it, so the organisations can never issue overlapping numbers.
                udValue = DBUtils.ExecuteScalar<int>(Context, sSql, 0, byValueParams.ToArray());
                // Worked case: organization 1 at 10 and new organization 2 at 0, with Increment 1
                // and count 3. The update gives 13 and 3, the maximum 13 is written to both rows,
                // and the batch is 11, 12 and 13.
                sSql = String.Format(@"UPDATE T_STK_MATERIALLOTCODES SET FNUMMAX = {0}
                                           WHERE {1} FLOTCODERULEID = {2} AND FBYVALUE = @ByValue AND FCATEGORY = '2' ",
                    udValue, serialFilter, this.CodeRuleId);
                DBUtils.Execute(Context, sSql, byValueParams);
                trans.Complete();
            }

            string[] numbers = new String[count];
            count -= 1;
            // The numbers count back from the shared maximum in steps of Increment, the same way
            // as in the single-organization method.
            for (int i = 0; i <= count; i++)
            {
                numbers[i] = FormatNumber(udValue - (count - i) * this.Increment);
            }

            return numbers;
        }
    }
}
