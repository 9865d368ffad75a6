/*
 * Serves the sales and purchase home consoles by running parameterized SQL against order, stock,
 * receivable and payable tables, then shaping the results into chart series, counts, top-three
 * rankings and to-do messages. Chart and analysis entry points first widen the given organization
 * id through GetOwnOrgs. They then branch on the list size: one id is bound as @orgId, several are
 * bound as an array in @FID and joined through fn_StrSplit. To-do counts, messages and id lists
 * use only the given organization. Rankings come either from SQL ordering or from merging per-name
 * dictionaries in CaculateTopData and CalculateGrossProfitTop3Data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Core.Cloud;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Holds no fields. Each method builds its own SQL text, parameter list and reader, and results
    /// leave only through return values, so calls do not depend on each other or on call order.
    /// </summary>
    public class CloudHomeService : ICloudHomeService
    {
        /// <summary>
        /// Returns orgId followed by the ids of organizations affiliated under it as root for the
        /// given function type, read from default affiliations with document status 'C' and forbid
        /// status 'A' whose range covers dateTime. The list is never empty and orgId is always
        /// element 0. Callers therefore treat Count == 1 as the single-organization case and
        /// orgs[0] as the caller's own id.
        /// </summary>
        public List<long> GetOwnOrgs(Context ctx, long orgId, BOSEnums.Enu_OrgFuncs funType, DateTime dateTime)
        {
            // Both date parameters receive the same dateTime, so the two conditions together read
            // fstartdate <= dateTime <= fenddate. An affiliation whose end date lies before
            // dateTime, or whose start date lies after it, is not included.
            string sql = @"  select tr.forgid from T_ORG_AFFILIATION t
                                           inner join t_org_affiliationentry tr on t.faffiliationid=tr.faffiliationid
                                            where t.fdocumentstatus='C' AND T.FFORBIDSTATUS='A'
                                            AND T.FISDEFAULT='1'
                                            and t.frootorgid=@orgId
                                            AND T.FTYPE=@funType 
                                            and @startdate>=t.fstartdate 
                                            and @enddate<=t.fenddate ";
            // Seeding the list with orgId keeps the caller's own organization in the result even
            // when no affiliation row matches. The Contains check below keeps it from being added
            // twice.
            List<long> li = new List<long>();
            li.Add(orgId);
            List<SqlParam> paramlist = new List<SqlParam>();
            // The long id is bound with KDDbType.String. Every @orgId parameter in this class is
            // bound the same way.
            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
            // The enum member is sent as its underlying integer rendered as decimal text, which is
            // the form compared against FTYPE.
            paramlist.Add(new SqlParam("@funType", KDDbType.String, Convert.ToInt32(funType).ToString()));
            paramlist.Add(new SqlParam("@startdate", KDDbType.DateTime, dateTime));
            paramlist.Add(new SqlParam("@enddate", KDDbType.DateTime, dateTime));

           // The using block disposes the reader, and with it the open result set, even if a
           // conversion inside the loop throws.
           using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
           {
               long forgId;
                while (reader.Read())
                {
                    // Convert.ToInt64 accepts whatever numeric type the provider returns for
                    // forgid.
                    forgId = Convert.ToInt64(reader["forgid"]);
                    // Duplicates are skipped while order is kept. For example, rows 5, 7, 5 read
                    // under root 5 yield [5, 7], because 5 is already the seed.
                    if (!li.Contains(forgId))
                    {
                        li.Add(forgId);
                    }
                }
            }
            // When the affiliation query returns nothing, the result is just [orgId], which makes
            // every caller take its single-organization branch.
            return li;
        }

        /// <summary>
        /// Dispatches on mainConsoleType, comparing it with String.Compare against "SAL" and "PUR".
        /// type selects the to-do category, and the branches are listed in GetSalWaitingDoMessage
        /// and GetPurWaitingDoMessage.
        /// </summary>
        public List<WaitingDoMessage> GetWaitingDoMessage(Context ctx, long orgId, DateTime dateTime,string mainConsoleType,int type)
        {
          // String.Compare returns 0 only for an equal string. Null compares as less than any
          // string, so a null console type falls through instead of throwing.
          if(String.Compare(mainConsoleType,"SAL")==0)
          {
              return  GetSalWaitingDoMessage(ctx,orgId,dateTime,type);
          }
          // Checked only after "SAL" fails. The two tests are mutually exclusive, so their order
          // does not change the result.
          if (String.Compare(mainConsoleType, "PUR") == 0)
          {
              return GetPurWaitingDoMessage(ctx, orgId, dateTime, type);
          }

          // Any other console type gets an empty list rather than an error, so callers can always
          // enumerate the result.
          return new List<WaitingDoMessage>();
        }


        /// <summary>
        /// Picks one of four queries by type. Each returns at most five rows of fid, Fdate and a
        /// localized name joined from V_BD_BUYER_l, and those rows go with a form id, subject and
        /// bill label to ConvertToMessages. Types 1, 2 and 3 are explicit, and every other value,
        /// such as 0 or 4, falls to the receivable branch. The same filters drive
        /// GetWaitingAuditOrderCount, GetWaitingDeliverGoodsOrdersCount, GetWaitingSaleReturnCount
        /// and GetWaitingCollectMoneyCount, so each list draws from the rows its count tallies.
        /// </summary>
        private List<WaitingDoMessage> GetSalWaitingDoMessage(Context ctx, long orgId, DateTime dateTime, int type)
        {
            string sql;
            List<SqlParam> paramlist = new List<SqlParam>();
            string bill;
            string subject; 
            string formId;
            // Type 1 lists sales orders of the organization with cancel status 'A' and document
            // status 'A', 'B' or 'D'.
            if (type == 1)
            {
                // The left join keeps an order whose saler has no name row for the locale; fname
                // is then NULL, and ConvertToMessages turns it into an empty sender name.
                sql = @"select top 5 t.fid,t.Fdate,bul.fname from t_sal_order t
                                left  join V_BD_BUYER_l bul on bul.FID=t.FSalerId AND bul.FLOCALEID=@localeId
                                where T.FSALEORGID=@orgId
                                and t.FCANCELSTATUS='A'
                                AND t.fdocumentstatus in ('A','B','D') ";
                // @localeId takes the user's LCID, so the sender name is read in the user's
                // language when a row for that locale exists.
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                formId = "SAL_SaleOrder";
                // The subject and bill label are loaded through ResManager.LoadKDString with a
                // resource key, the Chinese default text and the SCM subsystem. The bill label key
                // here is reused in the type 2 branch.
                subject = ResManager.LoadKDString("您有一张待审核订单", "004001030029442", SubSystemType.SCM);
                bill = ResManager.LoadKDString("销售订单", "004001030029443", SubSystemType.SCM);
            }
            else if (type == 2)
            {
                // An order qualifies when at least one entry has its three MRP status columns all
                // 'A', a base quantity above its stocked-out quantity, and a delivery date before
                // @thisdate. The header must also have status 'C' and cancel and close status 'A'.
                // For example, an entry with base quantity 10 and 4 stocked out qualifies, while
                // 10 with 10 does not. Because one order can match on several entries, DISTINCT
                // collapses the rows to one per fid, Fdate and name.
                sql = @"select DISTINCT top 5 t.fid,t.Fdate,bul.fname from t_sal_order t
                                INNER JOIN T_SAL_ORDERENTRY TR ON TR.FID=T.FID 
                                AND TR.FMRPFREEZESTATUS='A' 
                                AND tr.FMRPCLOSESTATUS='A'
                                AND tr.FMRPTERMINATESTATUS='A'
                                INNER JOIN T_SAL_ORDERENTRY_R TRR ON TRR.FENTRYID=TR.FENTRYID 
                                AND TR.FBASEUNITQTY>TRR.FBASESTOCKOUTQTY
                                INNER JOIN T_SAL_ORDERENTRY_D td ON td.FENTRYID=TR.FENTRYID 
                                AND TD.FDELIVERYDATE<@thisdate
                                left  join V_BD_BUYER_l bul on bul.FID=t.FSalerId AND bul.FLOCALEID=@localeId
                                where T.FSALEORGID=@orgId
                                AND t.fdocumentstatus='C'
                                AND T.Fcancelstatus='A'
                                AND T.FCLOSESTATUS='A'";
                 
                // The delivery date is compared with a strict <, so an entry due exactly at
                // dateTime is not yet listed.
                paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                formId = "SAL_SaleOrder";
                subject = ResManager.LoadKDString("您有一张待发货销售订单", "004001030029444", SubSystemType.SCM);
                bill = ResManager.LoadKDString("销售订单", "004001030029443", SubSystemType.SCM);
            }
            else if (type == 3)
            {
                // Type 3 lists sales return documents with cancel status 'A' and document status
                // 'A', 'B' or 'D'. The name is joined through FSALESMANID rather than FSalerId.
                sql = @"select top 5 t.fid,t.Fdate,bul.fname from T_SAL_RETURNSTOCK t
                                left  join V_BD_BUYER_l bul on bul.FID=t.FSALESMANID AND bul.FLOCALEID=@localeId
                                where T.FSALEORGID=@orgId
                                and t.FCANCELSTATUS='A'
                                AND t.fdocumentstatus in ('A','B','D') ";  
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId)); 
                formId = "SAL_RETURNSTOCK";
                subject = ResManager.LoadKDString("您有一张待处理销售退货单", "004001030029445", SubSystemType.SCM);
                bill = ResManager.LoadKDString("销售退货单", "004001030029446", SubSystemType.SCM);
            }
            else
            {
                // Receivables of the fixed bill type with status 'C' that have a plan row where
                // FPAYAMOUNTFOR still exceeds FRELATEHADPAYAMOUNT and fenddate is on or before
                // @thisdate. For example, a plan of 1000 with 400 related qualifies, and 1000 with
                // 1000 does not. DISTINCT keeps a receivable with several such plan rows to one
                // row.
                sql = @"SELECT DISTINCT top 5 t.fid, t.Fdate,bul.fname  FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivablePlan TP ON TP.FID=T.FID 
                                            and TP.FPAYAMOUNTFOR>TP.FRELATEHADPAYAMOUNT
                                            AND  tp.fenddate<=@thisdate
                                            left  join V_BD_BUYER_l bul on bul.FID=t.FSALEERID AND bul.FLOCALEID=@localeId
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fsaleorgid=@orgId";
                // This branch compares with <=, unlike the strict < of type 2, so a plan ending
                // exactly at dateTime already counts.
                paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                formId = "AR_receivable";
                subject = ResManager.LoadKDString("您有一张待收款应收单", "004001030029447", SubSystemType.SCM);
                bill = ResManager.LoadKDString("应收单", "004001030029448", SubSystemType.SCM);
            }

            // Every branch assigns sql, formId, subject and bill, which C# definite assignment
            // requires before they are passed here.
            return ConvertToMessages(ctx, sql, paramlist, formId, subject, bill);
         
        }


        /// <summary>
        /// Mirrors GetSalWaitingDoMessage for purchasing. Type 1 lists purchase orders, type 2
        /// lists orders with unreceived quantity past their delivery date, type 3 lists t_PUR_MRB
        /// documents, and any other value lists payables. The filters match GetPurOrderCount,
        /// GetPurReceiveCount, GetPurReturnCount and GetPurPayCount, and the name is always joined
        /// through FPURCHASERID.
        /// </summary>
        private List<WaitingDoMessage> GetPurWaitingDoMessage(Context ctx, long orgId, DateTime dateTime, int type)
        {
            string sql;
            string bill;
            string subject;
            string formId;
            List<SqlParam> paramlist = new List<SqlParam>();
            // Type 1 uses the same cancel and document-status rule as the sales type 1, applied to
            // t_PUR_POOrder by purchase organization.
            if (type == 1)
            {
                // At most five rows are returned, and the name join is a left join, so an order
                // without a matching purchaser name is still listed.
                sql = @"select top 5 t.fid,t.Fdate,bul.fname from t_PUR_POOrder t
                                left  join V_BD_BUYER_l bul on bul.FID=t.FPURCHASERID AND bul.FLOCALEID=@localeId
                                where T.FPURCHASEORGID=@orgId
                                and t.FCANCELSTATUS='A'
                                AND t.fdocumentstatus in ('A','B','D') ";
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                formId = "PUR_PurchaseOrder";
                subject = ResManager.LoadKDString("您有一张待审核订单", "004001030029442", SubSystemType.SCM);
                bill = ResManager.LoadKDString("采购订单", "004001030029449", SubSystemType.SCM);
            }
            else if (type == 2)
            {
                // Same structure as the sales type 2 query, but it compares FBASERECEIVEQTY with
                // FBASEUNITQTY. For example, an entry with base quantity 50 and 20 received keeps
                // its order listed if it is past due.
                sql = @"select distinct top 5 t.fid, t.Fdate,bul.fname from T_PUR_POORDER t
                                    INNER JOIN T_PUR_POORDERENTRY TR ON TR.FID=T.FID 
                                    AND TR.FMRPFREEZESTATUS='A' 
                                    AND tr.FMRPCLOSESTATUS='A'
                                    AND tr.FMRPTERMINATESTATUS='A'
                                    INNER JOIN T_PUR_POORDERENTRY_R TRR ON TRR.FENTRYID=TR.FENTRYID 
                                    AND TR.FBASEUNITQTY>TRR.FBASERECEIVEQTY
                                    INNER JOIN T_PUR_POORDERENTRY_D td ON td.FENTRYID=TR.FENTRYID 
                                    AND TD.FDELIVERYDATE<@thisdate
                                    left  join V_BD_BUYER_l bul on bul.FID=t.FPURCHASERID AND bul.FLOCALEID=@localeId
                                    where T.FPURCHASEORGID=@orgId
                                    AND t.fdocumentstatus='C'
                                    AND T.Fcancelstatus='A'
                                    AND T.FCLOSESTATUS='A'";
                // @thisdate is compared strictly with FDELIVERYDATE, so it only matters for the
                // entry-level condition, not the header.
                paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));

                formId = "PUR_PurchaseOrder";
                subject = ResManager.LoadKDString("您有一张待收料订单", "004001030029450", SubSystemType.SCM);
                bill = ResManager.LoadKDString("采购订单", "004001030029449", SubSystemType.SCM);

            }
            else if (type == 3)
            {
                // Type 3 lists t_PUR_MRB documents with cancel status 'A' and document status 'A',
                // 'B' or 'D'.
                sql = @"select top 5 t.fid,t.Fdate,bul.fname from t_PUR_MRB t
                                left  join V_BD_BUYER_l bul on bul.FID=t.FPURCHASERID AND bul.FLOCALEID=@localeId
                                where T.FPURCHASEORGID=@orgId
                                and t.FCANCELSTATUS='A'
                                AND t.fdocumentstatus in ('A','B','D')";
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                formId = "PUR_MRB";
                subject = ResManager.LoadKDString("您有一张待处理退料单", "004001030029451", SubSystemType.SCM);
                bill = ResManager.LoadKDString("采购退料单", "004001030029452", SubSystemType.SCM);
            }
            else
            {
                // Payables of the fixed bill type with status 'C' and a plan row where
                // FPAYAMOUNTFOR exceeds FRELATEHADPAYAMOUNT and FENDDATE is on or before
                // @thisdate. DISTINCT collapses several qualifying plan rows into one.
                sql = @"SELECT DISTINCT top 5 t.fid,  t.Fdate,bul.fname  FROM T_AP_PAYABLE T 
                                    INNER JOIN T_AP_PAYABLEPLAN TP ON TP.FID=T.FID 
                                    and TP.FPAYAMOUNTFOR>TP.FRELATEHADPAYAMOUNT
                                    AND  tp.FENDDATE<=@thisdate
                                    left  join V_BD_BUYER_l bul on bul.FID=t.FPURCHASERID AND bul.FLOCALEID=@localeId
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and t.fbilltypeid='a83c007f22414b399b0ee9b9aafc75f9' 
                                    and t.FPURCHASEORGID=@orgId";
                paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                formId = "AP_Payable";
                subject = ResManager.LoadKDString("您有一张待付款应付单", "004001030029453", SubSystemType.SCM);
                bill = ResManager.LoadKDString("应付单", "004001030029454", SubSystemType.SCM);
            }

            // All four branches assign the same four variables, so this shared conversion step is
            // always reached with a complete set.
            return ConvertToMessages(ctx, sql, paramlist, formId, subject, bill);
         
        }

        /// <summary>
        /// Runs the query once and turns each row into a WaitingDoMessage. Subject, form id and
        /// bill label are shared by every row; BillId, SenderName and SendDate come from the fid,
        /// fname and Fdate columns. Every caller's SQL must expose those three column names, and an
        /// empty result gives an empty list.
        /// </summary>
        private List<WaitingDoMessage> ConvertToMessages(Context ctx, string sql,List<SqlParam> sqlparam,string formID,string subject,string billName)
        {
            // The list is filled in reader order, so any order the SQL sets carries through to the
            // messages.
            List<WaitingDoMessage> msgList = new List<WaitingDoMessage>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, sqlparam))
            {
                while (reader.Read())
                {
                    WaitingDoMessage message = new WaitingDoMessage();
                    message.Subject = subject;
                    message.FormId = formID;
                    message.Bill = billName;
                    // fid is stored as text, not as a number, in BillId.
                    message.BillId = Convert.ToString(reader["fid"]);
                    // fname comes from a left join and may be DBNull; Convert.ToString turns
                    // DBNull into an empty string instead of throwing.
                    message.SenderName = Convert.ToString(reader["fname"]);
                    // Fdate is read from the document header, not the joined name view.
                    message.SendDate = Convert.ToDateTime(reader["Fdate"]);

                    msgList.Add(message);
                }
            }
            return msgList;
        }

        /// <summary>
        /// Subtracts dic2 from dic1 per name and keeps the three highest results. Names found only
        /// in dic1 keep their value, and names only in dic2 enter negated. For example, dic1
        /// {A:100, B:50} and dic2 {A:30, C:20} give A 70, B 50, C -20, all three kept in that
        /// order. GetSaleReturnMoney uses it for receipts minus refunds, and GetPurAllCost for
        /// stock-in cost minus return cost.
        /// </summary>
        private Dictionary<string, decimal> CaculateTopData(Dictionary<string, decimal> dic1,Dictionary<string, decimal> dic2 )
        {
            Dictionary<string, decimal> dic = new Dictionary<string, decimal>();
            string key;
            decimal value;
           // The first pass covers every name in dic1, subtracting its dic2 value when one exists
           // and otherwise keeping the dic1 value unchanged.
           foreach(KeyValuePair<string, decimal> item in dic1)
           {
               key = item.Key;
               value = item.Value;
               // A name missing from dic2 counts as 0 there, so its value is taken as is.
               if(dic2.ContainsKey(key))
               {
                   value -= dic2[key];
               }
               dic.Add(key, value);
           }

           // The second pass adds only names absent from dic1, so every name lands in dic exactly
           // once and Add never meets a duplicate key.
           foreach (KeyValuePair<string, decimal> item in dic2)
           {
               if (!dic1.ContainsKey(item.Key))
               {
                   // 0 minus the value gives the negative, e.g. a refund of 20 with no receipts
                   // enters as -20.
                   dic.Add(item.Key,0-item.Value);
               }
           }
           // Orders all merged names by value, largest first, before the top three are taken.
           var result = from p in dic orderby p.Value descending select p;
           Dictionary<string, decimal> redic = new Dictionary<string, decimal>();
           // i counts copied entries starting at 1. The check i > 3 stops after the third, so
           // redic holds three names, or fewer when dic has fewer.
           int i = 1;
           foreach(var item in result)
           {
               if (i > 3)
               {
                   break;
               }
               redic.Add(item.Key, item.Value);
               i++;
           }
           return redic;

        }


        /// <summary>
        /// 获取销售中心的业务分析数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织ID</param>
        /// <param name="startDate">分析年份起始时间</param>
        /// <param name="endDate">分析年份的结束时间</param>
        /// <returns>图表专用数据类</returns>
        public  Sal_BusinessAnalysisData GetSalBusinessAnalysisData(Context ctx, long orgId, DateTime startDate, DateTime endDate)
        {
            // Resolves the sales organization set at endDate, so affiliations valid at the end of
            // the period decide which organizations are summed. Three independent helpers then
            // fill total sales, net receipts and gross profit from the same list and range. The
            // helpers do not depend on one another, so their order here only sets the order of the
            // database calls.
            Sal_BusinessAnalysisData data = new Sal_BusinessAnalysisData();
            // The list always starts with orgId, so each helper can branch on Count == 1 and use
            // orgs[0].
            List<long> orgs = GetOwnOrgs(ctx, orgId, BOSEnums.Enu_OrgFuncs.STD_SALORG, endDate);

            data.AllAmountData = GetSaleAllAmout(ctx, orgs, startDate, endDate);
            data.BackAmountData = GetSaleReturnMoney(ctx, orgs, startDate, endDate);
            data.ProfitData=GetSaleGrossProfit(ctx, orgs, startDate, endDate);
           
           

            return data;
        }
        /// <summary>
        /// 获取年销售总额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgs"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private BusinessAnalysisData GetSaleAllAmout(Context ctx, List<long> orgs, DateTime startDate, DateTime endDate)
        {
            // Sums FALLAMOUNT of receivable entries of the fixed bill type with status 'C' and
            // fdate between startDate and endDate inclusive. With one organization, the total is
            // also the only top-three entry. With several, a second query ranks up to three
            // organizations by localized name.
            BusinessAnalysisData businessAnalysisData=new BusinessAnalysisData();

           // The title is loaded by resource key. No scaling is applied in this method, so
           // AllAmount holds the raw summed amount.
           businessAnalysisData.Title = ResManager.LoadKDString("年销售总额(万元)", "004001030029455", SubSystemType.SCM);


            List<SqlParam> paramlist = new List<SqlParam>();
            string sql;
            // Count == 1 means GetOwnOrgs found no affiliate, so the query can filter on a single
            // @orgId.
            if (orgs.Count == 1)
            {
                sql = @"SELECT sum(TR.FALLAMOUNT)  
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fsaleorgid=@orgId
                                            and t.fdate>=@startDate and t.fdate<=@endDate ";
                // orgs[0] is the id the caller passed, because GetOwnOrgs always puts it first.
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                businessAnalysisData.AllAmount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                // The single entry is labelled with ctx.CurrentOrganizationInfo.Name, the
                // session's organization, not with a name looked up for orgs[0].
                businessAnalysisData.AddTop3Data(ctx.CurrentOrganizationInfo.Name, businessAnalysisData.AllAmount);
            }
            else
            {
                // The same sum over every organization in the list, matched through fn_StrSplit's
                // fid column instead of an equality filter.
                sql = @"SELECT sum(TR.FALLAMOUNT)  
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fdate>=@startDate and t.fdate<=@endDate ";
               
                 // The whole id array is bound to one @FID parameter of DbType.String, so the
                 // statement text stays the same for any number of organizations.
                 paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                // This total covers all listed organizations together, while the ranking below may
                // show only three of them.
                businessAnalysisData.AllAmount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());

                // The ranking groups by tol.fname, so organizations sharing a localized name are
                // summed into one entry. TOP 3 with ORDER BY famount DESC leaves the ranking to
                // the database.
                sql = @"SELECT top 3  sum(TR.FALLAMOUNT) as famount,tol.fname
                            FROM t_AR_receivable T 
                            INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                            INNER join t_org_organizations_l tol on t.fsaleorgid=tol.ForgID and flocaleid=@localeid
                            WHERE T.FDOCUMENTSTATUS='C' 
                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                            and t.fdate>=@startDate and t.fdate<=@endDate 
                            group by tol.fname order by famount desc";
                // A fresh list is built because this query also binds @localeId, which the total
                // query did not.
                paramlist =new List<SqlParam>();
                paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                // AddTop3Data receives rows in descending order, so entries are added largest
                // first.
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
                {
                    while (reader.Read())
                    {
                        // Each row carries one organization name and its summed amount.
                        businessAnalysisData.AddTop3Data(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                    }
                }
            }
            return businessAnalysisData;

        }
        /// <summary>
        /// 销售利润
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgs"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private BusinessAnalysisData GetSaleGrossProfit(Context ctx, List<long> orgs, DateTime startDate, DateTime endDate)
        {
            // Gross profit is computed as no-tax receivable amount minus outbound stock cost plus
            // sales-return cost. Each part is summed over status 'C' documents within the
            // inclusive date range, and the two stock queries take only FIN rows whose
            // fisgenforios is '0'. For example, revenue 1000, outbound cost 600 and return cost 50
            // give 450.
            BusinessAnalysisData data = new BusinessAnalysisData();
            data.Title = ResManager.LoadKDString("年销售利润(万元)", "004001030029456", SubSystemType.SCM);


            List<SqlParam> paramlist = new List<SqlParam>();
            string sql;
            string sql2;
            string sql3;
            decimal famount1;
            decimal famount2;
            decimal famount3;
            // With one organization, all three queries filter on @orgId. Otherwise they join the
            // id array through fn_StrSplit.
            if (orgs.Count == 1)
            {
                // Revenue side: FNOTAXAMOUNT of receivable entries of the fixed bill type.
                sql = @"SELECT sum(TR.FNOTAXAMOUNT)  
                                    FROM t_AR_receivable T 
                                    INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                    and t.fsaleorgid=@orgId 
                                    and t.fdate>=@startDate and t.fdate<=@endDate ";

                // Cost side: FBILLCOSTAMOUNT_LC from outbound stock FIN rows of the same sales
                // organization.
                sql2 = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                    FROM T_SAL_OUTSTOCK T 
                                    inner join T_SAL_OUTSTOCKFIN tf on tf.fid=t.fid
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and tf.fisgenforios='0'
                                    and t.fsaleorgid=@orgId
                                    and t.fdate>=@startDate and t.fdate<=@endDate ";

                 // Return side: FBILLCOSTAMOUNT_LC from sales-return FIN rows, which raises profit
                 // in the formula below.
                 sql3 = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                    FROM T_SAL_RETURNSTOCK T 
                                    inner join T_SAL_RETURNSTOCKFIN tf on tf.fid=t.fid
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and tf.fisgenforios='0'
                                    and t.fsaleorgid=@orgId 
                                    and t.fdate>=@startDate and t.fdate<=@endDate ";
              
              
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));

                // All three statements bind the same three parameters. Each ToArray call creates a
                // new array from paramlist for its own call.
                famount1 = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                famount2 = DBUtils.ExecuteScalar<decimal>(ctx, sql2, 0, paramlist.ToArray());
                famount3 = DBUtils.ExecuteScalar<decimal>(ctx, sql3, 0, paramlist.ToArray());

                // The return cost is added, not subtracted, which equals revenue minus (outbound
                // cost minus return cost). That net cost is also what GetSaleHomePageSaleCostData
                // charts per month.
                data.AllAmount = famount1-famount2+famount3;
                // With one organization, the only ranking entry is the total under the session
                // organization's name.
                data.AddTop3Data(ctx.CurrentOrganizationInfo.Name, data.AllAmount);
               
            }
            else
            {
                // Same three sums as the single-organization branch, restricted to the
                // organizations in @FID.
                sql = @"SELECT sum(TR.FNOTAXAMOUNT)  
                                    FROM t_AR_receivable T 
                                    INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                    inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                    and t.fdate>=@startDate and t.fdate<=@endDate ";

                sql2 = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                    FROM T_SAL_OUTSTOCK T 
                                    inner join T_SAL_OUTSTOCKFIN tf on tf.fid=t.fid
                                    inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and tf.fisgenforios='0'
                                    and t.fdate>=@startDate and t.fdate<=@endDate ";

                sql3 = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                    FROM T_SAL_RETURNSTOCK T 
                                    inner join T_SAL_RETURNSTOCKFIN tf on tf.fid=t.fid
                                    inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and tf.fisgenforios='0'
                                    and t.fdate>=@startDate and t.fdate<=@endDate ";

                paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                // Each call is a separate round trip, and all three use the same @FID array and
                // date range.
                famount1 = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                famount2 = DBUtils.ExecuteScalar<decimal>(ctx, sql2, 0, paramlist.ToArray());
                famount3 = DBUtils.ExecuteScalar<decimal>(ctx, sql3, 0, paramlist.ToArray());

                // The total combines all listed organizations, while AmountTop3 below keeps at
                // most three names.
                data.AllAmount = famount1 - famount2 + famount3;

                // The per-name ranking is built in C# because profit per name combines three
                // separately grouped results.
                data.AmountTop3 = GetGrossProfitTop3Data(ctx, orgs, startDate, endDate);
               
            }
            return data;
        }


        private Dictionary<string, decimal> GetGrossProfitTop3Data(Context ctx, List<long> orgs, DateTime startDate, DateTime endDate)
        {
            // One parameter list, including @localeId, serves all three grouped queries below.
            List<SqlParam> paramlist = new List<SqlParam>();
            paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
            paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
            paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
            paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));

            // Revenue grouped by localized organization name. GROUP BY tol.fname makes each name
            // occur once, which keeps dic1.Add from meeting a duplicate key.
            string sql = @"SELECT sum(TR.FNOTAXAMOUNT) as famount,tol.fname
                                    FROM t_AR_receivable T 
                                    INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                    inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                    INNER join t_org_organizations_l tol on t.fsaleorgid=tol.ForgID and flocaleid=@localeid
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                    and t.fdate>=@startDate and t.fdate<=@endDate
                                    group by tol.fname  order by famount desc";

            // Maps organization name to no-tax revenue and becomes the dic1 argument of
            // CalculateGrossProfitTop3Data.
            Dictionary<string, decimal> dic1 = new Dictionary<string, decimal>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
            {
                while (reader.Read())
                {
                    // Convert.ToString turns a DBNull name into an empty string, which then acts
                    // as an ordinary key.
                    dic1.Add(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                }
            }



            // Outbound cost grouped by name, with the same fisgenforios '0' filter as the totals.
            string sql2 = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC) as famount,tol.fname
                                    FROM T_SAL_OUTSTOCK T 
                                    inner join T_SAL_OUTSTOCKFIN tf on tf.fid=t.fid
                                    inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid
                                    INNER join t_org_organizations_l tol on t.fsaleorgid=tol.ForgID and flocaleid=@localeid 
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and tf.fisgenforios='0'
                                    and t.fdate>=@startDate and t.fdate<=@endDate
                                    group by tol.fname  order by famount desc";
            Dictionary<string, decimal> dic2 = new Dictionary<string, decimal>();
            // Reuses paramlist; the reader only reads the parameters, so the second and third
            // queries see the same values.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql2, paramlist))
            {
                while (reader.Read())
                {
                    dic2.Add(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                }
            }
            // Return cost grouped by name; the values go into dic3.
            string sql3 = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC) as famount,tol.fname 
                                    FROM T_SAL_RETURNSTOCK T 
                                    inner join T_SAL_RETURNSTOCKFIN tf on tf.fid=t.fid
                                    inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid
                                    INNER join t_org_organizations_l tol on t.fsaleorgid=tol.ForgID and flocaleid=@localeid 
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and tf.fisgenforios='0'
                                    and t.fdate>=@startDate and t.fdate<=@endDate
                                    group by tol.fname  order by famount desc";
            Dictionary<string, decimal> dic3 = new Dictionary<string, decimal>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql3, paramlist))
            {
                while (reader.Read())
                {
                    dic3.Add(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                }
            }
            // Merges the three per-name maps into the profit ranking.
            return CalculateGrossProfitTop3Data(dic1,dic2,dic3);
        }


        private Dictionary<string, decimal> CalculateGrossProfitTop3Data(Dictionary<string, decimal> dic1, Dictionary<string, decimal> dic2, Dictionary<string, decimal> dic3)
        {
            // Merges revenue (dic1), outbound cost (dic2) and return cost (dic3) per name as dic1
            // - dic2 + dic3, treating a missing name as 0, then keeps the three largest. For
            // example, dic1 {A:100}, dic2 {A:60, B:10} and dic3 {A:5, C:8} give A 45, B -10, C 8,
            // ranked A, C, B.
            Dictionary<string, decimal> dic = new Dictionary<string, decimal>();
            string key;
            decimal value;
            decimal value1;
            // The first pass handles every name with revenue, applying whichever cost parts exist
            // for it.
            foreach (KeyValuePair<string, decimal> item in dic1)
            {
                key = item.Key;
                value = item.Value;
                // Outbound cost lowers the value.
                if (dic2.ContainsKey(key))
                {
                    value -= dic2[key];
                }
                // Return cost raises it, matching the sign used for the totals in
                // GetSaleGrossProfit.
                if (dic3.ContainsKey(key))
                {
                    value += dic3[key];
                }
                dic.Add(key, value);
            }
            string key1;
            // The second pass handles names with outbound cost but no revenue. They start negative
            // and may be offset by return cost.
            foreach (KeyValuePair<string, decimal> item in dic2)
            {
                key1 = item.Key;
                value1 = item.Value;
                // Skipping names already in dic1 keeps every name in exactly one pass, so dic.Add
                // never meets a duplicate key.
                if (!dic1.ContainsKey(item.Key))
                {
                    value1 = 0 - item.Value;
                    if (dic3.ContainsKey(key1))
                    {
                        value1 += dic3[key1];
                    }
                    dic.Add(key1, value1);
                }
            }
            // The third pass handles names present only in dic3, whose profit is just their
            // positive return cost.
            foreach (KeyValuePair<string, decimal> item in dic3)
            {
                // A name in dic2 but not dic1 was already added by the second pass, hence both
                // checks.
                if (!dic1.ContainsKey(item.Key) && !dic2.ContainsKey(item.Key))
                {
                    dic.Add(item.Key, item.Value);
                }
            }
            // Ranks the merged values, largest first.
            var result = from p in dic orderby p.Value descending select p;
            Dictionary<string, decimal> redic = new Dictionary<string, decimal>();
            // Copies at most three entries; fewer names give a shorter result.
            int i = 1;
            foreach (var item in result)
            {
                if (i > 3)
                {
                    break;
                }
                redic.Add(item.Key, item.Value);
                i++;
            }
            return redic;

        }


        /// <summary>
        /// 销售回款
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgs"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private BusinessAnalysisData GetSaleReturnMoney(Context ctx, List<long> orgs, DateTime startDate, DateTime endDate)
        {
            // Net receipts are receive-bill FRECEIVEAMOUNT minus refund-bill FREFUNDTOTALAMOUNT.
            // Both sums cover status 'C' documents with fbusinesstype '1' in the inclusive range.
            // For example, 800 received and 30 refunded give 770. With several organizations, the
            // ranking is built per name through CaculateTopData.
            BusinessAnalysisData data = new BusinessAnalysisData();
            data.Title = ResManager.LoadKDString("年销售回款(万元)", "004001030029457", SubSystemType.SCM);


            List<SqlParam> paramlist = new List<SqlParam>();
            string sql;
            string sql2;
            decimal famount1;
            decimal famount2;
            // The single-organization branch filters both documents on @orgId.
            if (orgs.Count == 1)
            {
                // Receipts side of the net amount.
                sql = @"SELECT sum(t.FRECEIVEAMOUNT)  
                            FROM T_AR_RECEIVEBILL T 
                            WHERE T.FDOCUMENTSTATUS='C' 
                            and t.fbusinesstype='1' 
                            and t.fsaleorgid=@orgId
                            and t.fdate>=@startDate and t.fdate<=@endDate ";
               
                // Refunds side, subtracted below.
                sql2 = @"SELECT sum(t.FREFUNDTOTALAMOUNT)
                            FROM T_AR_REFUNDBILL T 
                            WHERE T.FDOCUMENTSTATUS='C' 
                            and t.fbusinesstype='1' 
                            and t.fsaleorgid=@orgId
                            and t.fdate>=@startDate and t.fdate<=@endDate ";
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));

                // Both scalars share the same parameter values.
                famount1 = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                famount2 = DBUtils.ExecuteScalar<decimal>(ctx, sql2, 0, paramlist.ToArray());
                // A period with refunds larger than receipts yields a negative net amount.
                data.AllAmount = famount1 - famount2;
                // With one organization, the only ranking entry is the net total labelled with the
                // session organization's name.
                data.AddTop3Data(ctx.CurrentOrganizationInfo.Name, data.AllAmount);
            }
            else
            {
                // Same receipts sum across every organization in @FID.
                sql = @"SELECT sum(t.FRECEIVEAMOUNT)  
                            FROM T_AR_RECEIVEBILL T 
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                            WHERE T.FDOCUMENTSTATUS='C' 
                            and t.fbusinesstype='1' 
                            and t.fdate>=@startDate and t.fdate<=@endDate ";

                sql2 = @"SELECT sum(t.FREFUNDTOTALAMOUNT)  
                            FROM T_AR_REFUNDBILL T 
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                            WHERE T.FDOCUMENTSTATUS='C' 
                            and t.fbusinesstype='1' 
                            and t.fdate>=@startDate and t.fdate<=@endDate ";

                // @FID carries the whole id array, as in the other multi-organization queries.
                paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                famount1 = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                famount2 = DBUtils.ExecuteScalar<decimal>(ctx, sql2, 0, paramlist.ToArray());
                // The combined net total, before the per-name ranking is computed.
                data.AllAmount = famount1 - famount2;



                // The grouped queries need @localeId as well, so the parameter list is rebuilt
                // rather than extended.
                paramlist = new List<SqlParam>();

                paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));

                // Receipts grouped by localized organization name. Grouping keeps names unique for
                // dic1.Add.
                sql = @"SELECT sum(t.FRECEIVEAMOUNT) as famount,tol.fname
                            FROM T_AR_RECEIVEBILL T 
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                            INNER join t_org_organizations_l tol on t.fsaleorgid=tol.ForgID and flocaleid=@localeid
                            WHERE T.FDOCUMENTSTATUS='C' 
                            and t.fbusinesstype='1' 
                            and t.fdate>=@startDate and t.fdate<=@endDate
                            group by tol.fname  order by famount desc";

                // Maps name to received amount and is passed as dic1 to CaculateTopData.
                Dictionary<string, decimal> dic1 = new Dictionary<string, decimal>();
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
                {
                    while (reader.Read())
                    {
                        dic1.Add(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                    }
                }


                // Refunds grouped by name, later subtracted per name.
                sql2 = @"SELECT sum(t.FREFUNDTOTALAMOUNT) as famount,tol.fname
                            FROM T_AR_REFUNDBILL T 
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid
                            INNER join t_org_organizations_l tol on t.fsaleorgid=tol.ForgID and flocaleid=@localeid  
                            WHERE T.FDOCUMENTSTATUS='C' 
                            and t.fbusinesstype='1' 
                            and t.fdate>=@startDate and t.fdate<=@endDate
                            group by tol.fname  order by famount desc";
                Dictionary<string, decimal> dic2 = new Dictionary<string, decimal>();
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql2, paramlist))
                {
                    while (reader.Read())
                    {
                        dic2.Add(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                    }
                }

                // A name with refunds but no receipts enters with a negative value and ranks below
                // any name with net receipts.
                data.AmountTop3 = CaculateTopData(dic1, dic2);

            }
            return data;

        }
        /// <summary>
        /// 获取销售中心的等办事项数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">当前组织ID</param>
        /// <param name="dateTime">时间</param>
        /// <returns></returns>
        public Sal_WaitingDoData GetSalWaitingDoData(Context ctx, long orgId, DateTime dateTime)
        {

            // Builds four independent counts using only orgId, not the affiliates from GetOwnOrgs;
            // CountReceive and CountSend also depend on dateTime. Each count matches a message
            // type of GetSalWaitingDoMessage: CountOrder type 1, CountSend type 2, CountReturn
            // type 3, CountReceive the receivable branch. The initializer runs its calls in the
            // order written.
            return new Sal_WaitingDoData()
            {
                CountOrder = GetWaitingAuditOrderCount(ctx, orgId),
                CountReceive = GetWaitingCollectMoneyCount(ctx, orgId, dateTime),
                CountSend = GetWaitingDeliverGoodsOrdersCount(ctx, orgId, dateTime),
                CountReturn = GetWaitingSaleReturnCount(ctx, orgId)

            };

        }

        private int GetWaitingAuditOrderCount(Context ctx, long orgId)
        {

            // Counts sales orders with the same filter as message type 1, without the five-row
            // limit.
            string sql = @"select count(t.fid) from t_sal_order t
                                where T.FSALEORGID=@orgId
                                and t.FCANCELSTATUS='A'
                                AND t.fdocumentstatus in ('A','B','D') ";
            List<SqlParam> paramlist = new List<SqlParam>();

            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));



            // The result is read as an int.
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramlist.ToArray());
        }
        /// <summary>
        /// 销售发货个数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private int GetWaitingDeliverGoodsOrdersCount(Context ctx, long orgId, DateTime dateTime)
        {

            // count(DISTINCT t.fid) counts orders, not entries, so an order with three overdue
            // undelivered entries adds 1.
            string sql = @"select count(DISTINCT t.fid) from t_sal_order t
                                INNER JOIN T_SAL_ORDERENTRY TR ON TR.FID=T.FID 
                                AND TR.FMRPFREEZESTATUS='A' 
                                AND tr.FMRPCLOSESTATUS='A'
                                AND tr.FMRPTERMINATESTATUS='A'
                                INNER JOIN T_SAL_ORDERENTRY_R TRR ON TRR.FENTRYID=TR.FENTRYID 
                                AND TR.FBASEUNITQTY>TRR.FBASESTOCKOUTQTY
                                INNER JOIN T_SAL_ORDERENTRY_D td ON td.FENTRYID=TR.FENTRYID 
                                AND TD.FDELIVERYDATE<@thisdate
                                where T.FSALEORGID=@orgId
                                AND t.fdocumentstatus='C'
                                AND T.Fcancelstatus='A'
                                AND T.FCLOSESTATUS='A' ";

            List<SqlParam> paramlist = new List<SqlParam>();
            paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));

            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramlist.ToArray());
        }

        private int GetWaitingSaleReturnCount(Context ctx, long orgId)
        {

            // Counts sales return documents under the same status rule as message type 3.
            string sql = @"select count(t.fid) from T_SAL_RETURNSTOCK t
                                where T.FSALEORGID=@orgId
                                and t.FCANCELSTATUS='A'
                                AND t.fdocumentstatus in ('A','B','D') ";

            List<SqlParam> paramlist = new List<SqlParam>();
            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));


            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramlist.ToArray());
        }

        private int GetWaitingCollectMoneyCount(Context ctx, long orgId, DateTime dateTime)
        {

            // DISTINCT counts a receivable once even when several of its plan rows are unpaid and
            // due on or before dateTime.
            string sql = @"SELECT count(DISTINCT t.fid)  
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivablePlan TP ON TP.FID=T.FID 
                                            and TP.FPAYAMOUNTFOR>TP.FRELATEHADPAYAMOUNT
                                            AND  tp.fenddate<=@thisdate
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fsaleorgid=@orgId
                                             ";
            List<SqlParam> paramlist = new List<SqlParam>();
            paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));


            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramlist.ToArray());
        }

        /// <summary>
        /// 获取销售中心的订单数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public Sal_ChartOrderData GetSalChartOrderData(Context ctx, long orgId, DateTime dateTime)
        {
            // Builds 13 monthly totals of FBILLALLAMOUNT_LC on status 'C' sales orders, oldest
            // first. The first value is the month one year before dateTime's month and the last is
            // dateTime's own month. Each window runs from the first of the month up to, but not
            // including, the first of the next month, so no order is counted in two months.
            Sal_ChartOrderData data = new Sal_ChartOrderData();
            data.OrderData = new List<double>();
            string sql = null;
            decimal famount = 0;

            DateTime thisdate;
            DateTime nextdate;
            DateTime thisStartDate;
            DateTime thisEndDate;
            // The affiliate list is resolved at dateTime, the same instant the series ends.
            List<long> orgs = GetOwnOrgs(ctx, orgId, BOSEnums.Enu_OrgFuncs.STD_SALORG, dateTime);

            // With one organization the query filters on @orgId, otherwise on the @FID array. Both
            // branches produce 13 values.
            if (orgs.Count == 1)
            {
                // i from -12 to 0 inclusive gives 13 iterations, one more than a year, so the same
                // calendar month appears at both ends.
                for (int i = -12; i <= 0; i++)
                {
                    // AddMonths may clamp the day, for example 31 to 30, but only Year and Month
                    // are used below, so the window always starts on day 1.
                    thisdate = dateTime.AddMonths(i);
                    nextdate = thisdate.AddMonths(1);
                    // The window start is the first day of thisdate's month at midnight.
                    thisStartDate = new DateTime(thisdate.Year, thisdate.Month, 1);
                    // The window end is the first day of the following month. When thisdate is in
                    // December, nextdate already carries the next year.
                    thisEndDate = new DateTime(nextdate.Year, nextdate.Month, 1);

                    // The strict < on @endDate keeps an order dated exactly on the next month's
                    // first day out of this window.
                    sql = @"SELECT SUM(TF.FBILLALLAMOUNT_LC) 
                                FROM T_SAL_ORDERFIN TF 
                                INNER JOIN T_SAL_ORDER T ON T.FID=TF.FID AND T.FDOCUMENTSTATUS='C'
                                where t.FSALEORGID=@orgId
                                and t.fdate>=@startDate and t.fdate<@endDate ";

                    List<SqlParam> paramlist = new List<SqlParam>();
                    paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                    paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, thisStartDate));
                    paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, thisEndDate));
                    // Each month is a separate query, so one call makes 13 round trips.
                    famount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                    // The decimal total is converted to double for the chart series.
                    data.OrderData.Add(Convert.ToDouble(famount));
                }

            }
            else
            {
                // Same 13-month walk for the multi-organization case.
                for (int i = -12; i <= 0; i++)
                {
                    thisdate = dateTime.AddMonths(i);
                    nextdate = thisdate.AddMonths(1);
                    thisStartDate = new DateTime(thisdate.Year, thisdate.Month, 1);
                    thisEndDate = new DateTime(nextdate.Year, nextdate.Month, 1);

                    // Same sum restricted through the @FID join.
                    sql = @"SELECT SUM(TF.FBILLALLAMOUNT_LC) 
                                FROM T_SAL_ORDERFIN TF 
                                INNER JOIN T_SAL_ORDER T ON T.FID=TF.FID AND T.FDOCUMENTSTATUS='C'
                                inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                where t.fdate>=@startDate and t.fdate<@endDate ";

                    List<SqlParam> paramlist = new List<SqlParam>();
                    paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                    paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, thisStartDate));
                    paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, thisEndDate));
                    famount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                    data.OrderData.Add(Convert.ToDouble(famount));
                }
            }
            return data;
        }

        /// <summary>
        ///  获取销售中心的利润收入数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public Sal_ChartProfitData GetSalChartProfitData(Context ctx, long orgId, DateTime dateTime)
        {
            // Income and cost series are both 12 months long, one shorter than the order series,
            // and share the organization list resolved at dateTime.
            Sal_ChartProfitData data = new Sal_ChartProfitData();
            // Resolved once and passed to both helpers, so income and cost cover the same
            // organizations.
            List<long> orgs = GetOwnOrgs(ctx, orgId, BOSEnums.Enu_OrgFuncs.STD_SALORG, dateTime);

            // Income is read first, and the cost series is built independently afterwards.
            data.IncomeData = GetSaleHomePageSaleIncomeData(ctx, orgs, dateTime);
            // Cost here is outbound cost minus return cost, per month.
            data.CostData = GetSaleHomePageSaleCostData(ctx, orgs, dateTime);

            return data;
        }
        /// <summary>
        /// 获取销售收入数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgs"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private List<double> GetSaleHomePageSaleIncomeData(Context ctx, List<long> orgs, DateTime dateTime)
        {
            // Builds 12 monthly sums of FNOTAXAMOUNT from receivable FIN rows of the fixed bill
            // type with status 'C'. i runs from -11 to 0, so the series ends with dateTime's
            // month, and each window is closed at the start and open at the end.
            List<double> listIncome = new List<double>();
            string sql = null;
            decimal amount = 0;

            DateTime thisdate;
            DateTime nextdate;
            DateTime thisStartDate;
            DateTime thisEndDate;

            // Branches on the size of the organization list, like the other chart builders.
            if (orgs.Count == 1)
            {
                // Twelve iterations, oldest month first.
                for (int i = -11; i <= 0; i++)
                {
                    thisdate = dateTime.AddMonths(i);
                    nextdate = thisdate.AddMonths(1);
                    thisStartDate = new DateTime(thisdate.Year, thisdate.Month, 1);
                    thisEndDate = new DateTime(nextdate.Year, nextdate.Month, 1);

                    // Reads FNOTAXAMOUNT from t_AR_receivableFIN joined by FID, not from the entry
                    // table used by the analysis totals.
                    sql = @"SELECT sum(TF.FNOTAXAMOUNT)  
                                FROM t_AR_receivable T 
                                INNER JOIN t_AR_receivableFIN TF ON TF.FID=T.FID
                                WHERE T.FDOCUMENTSTATUS='C' 
                                and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                and t.fsaleorgid=@orgId
                                and t.fdate>=@startDate and t.fdate<@endDate ";

                    List<SqlParam> paramlist = new List<SqlParam>();
                    paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                    paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, thisStartDate));
                    paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, thisEndDate));
                    // One query per month, so 12 round trips per call.
                    amount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                    listIncome.Add(Convert.ToDouble(amount));
                }

            }
            else
            {
                // The multi-organization variant of the same loop.
                for (int i = -11; i <= 0; i++)
                {
                    thisdate = dateTime.AddMonths(i);
                    nextdate = thisdate.AddMonths(1);
                    thisStartDate = new DateTime(thisdate.Year, thisdate.Month, 1);
                    thisEndDate = new DateTime(nextdate.Year, nextdate.Month, 1);

                    // Same monthly sum restricted through the @FID join.
                    sql = @"SELECT sum(TF.FNOTAXAMOUNT)  
                                FROM t_AR_receivable T 
                                INNER JOIN t_AR_receivableFIN TF ON TF.FID=T.FID
                                inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                WHERE T.FDOCUMENTSTATUS='C' 
                                and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                and t.fdate>=@startDate and t.fdate<@endDate ";

                    List<SqlParam> paramlist = new List<SqlParam>();
                    paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                    paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, thisStartDate));
                    paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, thisEndDate));
                    amount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());

                    listIncome.Add(Convert.ToDouble(amount));
                }
            }
            return listIncome;

        }
        /// <summary>
        /// 获取销售成本数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgs"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private List<double> GetSaleHomePageSaleCostData(Context ctx, List<long> orgs, DateTime dateTime)
        {
            // Monthly cost is outbound stock cost minus sales-return cost, both over FIN rows with
            // fisgenforios '0' and status 'C'. For example, 300 out and 20 returned give 280.
            // Revenue from GetSaleHomePageSaleIncomeData minus this value matches the profit
            // formula of GetSaleGrossProfit.
            List<double> listCost = new List<double>();
            DateTime thisdate;
            DateTime nextdate;
            DateTime thisStartDate;
            DateTime thisEndDate;

            string sql = string.Empty;
            string sql2 = string.Empty;
            decimal amount = 0;
            decimal amount2 = 0;
            // The single-organization branch binds @orgId, and the other branch binds the @FID
            // array.
            if (orgs.Count == 1)
            {
                // Twelve months, ending with dateTime's month, matching the income series position
                // by position.
                for (int i = -11; i <= 0; i++)
                {
                    thisdate = dateTime.AddMonths(i);
                    nextdate = thisdate.AddMonths(1);
                    thisStartDate = new DateTime(thisdate.Year, thisdate.Month, 1);
                    thisEndDate = new DateTime(nextdate.Year, nextdate.Month, 1);

                    // Outbound side of the monthly cost.
                    sql = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                        FROM T_SAL_OUTSTOCK T 
                                        inner join T_SAL_OUTSTOCKFIN tf on tf.fid=t.fid
                                        WHERE T.FDOCUMENTSTATUS='C' 
                                        and tf.fisgenforios='0'
                                        and t.fsaleorgid=@orgId
                                        and t.fdate>=@startDate and t.fdate<@endDate ";

                    // Return side, subtracted from the outbound cost.
                    sql2 = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                        FROM T_SAL_RETURNSTOCK T 
                                        inner join T_SAL_RETURNSTOCKFIN tf on tf.fid=t.fid
                                        WHERE T.FDOCUMENTSTATUS='C' 
                                        and tf.fisgenforios='0'
                                        and t.fsaleorgid=@orgId
                                        and t.fdate>=@startDate and t.fdate<@endDate ";

                    List<SqlParam> paramlist = new List<SqlParam>();
                    paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                    paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, thisStartDate));
                    paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, thisEndDate));
                    // Both sums share the month's parameters, so they cover the same window.
                    amount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                    amount2 = DBUtils.ExecuteScalar<decimal>(ctx, sql2, 0, paramlist.ToArray());
                    // A month with more return cost than outbound cost produces a negative point.
                    listCost.Add(Convert.ToDouble(amount - amount2));
                }
            }
            else
            {
                // The same loop for several organizations.
                for (int i = -11; i <= 0; i++)
                {
                    thisdate = dateTime.AddMonths(i);
                    nextdate = thisdate.AddMonths(1);
                    thisStartDate = new DateTime(thisdate.Year, thisdate.Month, 1);
                    thisEndDate = new DateTime(nextdate.Year, nextdate.Month, 1);

                    sql = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                        FROM T_SAL_OUTSTOCK T 
                                        inner join T_SAL_OUTSTOCKFIN tf on tf.fid=t.fid
                                        inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                        WHERE T.FDOCUMENTSTATUS='C' 
                                        and tf.fisgenforios='0'
                                        and t.fdate>=@startDate and t.fdate<@endDate ";

                    sql2 = @"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                        FROM T_SAL_RETURNSTOCK T 
                                        inner join T_SAL_RETURNSTOCKFIN tf on tf.fid=t.fid
                                        inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                        WHERE T.FDOCUMENTSTATUS='C' 
                                        and tf.fisgenforios='0'
                                        and t.fdate>=@startDate and t.fdate<@endDate ";

                    List<SqlParam> paramlist = new List<SqlParam>();
                    paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                    paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, thisStartDate));
                    paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, thisEndDate));
                    amount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                    amount2 = DBUtils.ExecuteScalar<decimal>(ctx, sql2, 0, paramlist.ToArray());
                    listCost.Add(Convert.ToDouble(amount - amount2));

                }
            }
            return listCost;
        }

        /// <summary>
        /// 获取采购中心的业务分析数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织ID</param>
        /// <param name="startDate">分析年份起始时间</param>
        /// <param name="endDate">分析年份的结束时间</param>
        /// <returns>图表专用数据类</returns>
        public Pur_BusinessAnalysisData GetPurBusinessAnalysisData(Context ctx, long orgId, DateTime startDate, DateTime endDate)
        {
            // Resolves the purchase organization set at endDate and fills order total and net cost
            // from the same list and range. The two helpers are independent of each other.
            Pur_BusinessAnalysisData data = new Pur_BusinessAnalysisData();
              // The purchase function type is used here, so sales affiliations do not widen this
              // list.
              List<long> orgs = GetOwnOrgs(ctx, orgId, BOSEnums.Enu_OrgFuncs.STD_PURCHASEORG, endDate);

              // Order amounts come from purchase order FIN rows.
              data.PurOrderAllAmountData = GetPurOrderAllAmount(ctx, orgs, startDate, endDate);
              // Net cost comes from stock-in cost minus purchase-return cost.
              data.PurAllCostData = GetPurAllCost(ctx, orgs, startDate, endDate);



            return data;
        }
        /// <summary>
        /// 获取年采购订单总额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgs"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private BusinessAnalysisData GetPurOrderAllAmount(Context ctx, List<long> orgs, DateTime startDate, DateTime endDate)
        {
            // Sums FBILLALLAMOUNT_LC of purchase-order FIN rows whose header has status 'C' and a
            // date in the inclusive range, by purchase organization. With one organization, the
            // only top-three entry uses the session organization's name. With several, SQL ranks
            // up to three names.
            BusinessAnalysisData businessAnalysisData = new BusinessAnalysisData();

            // The title comes from a resource key. The amount itself is not scaled here.
            businessAnalysisData.Title = ResManager.LoadKDString("年采购订单总额(万元)", "004001030029458", SubSystemType.SCM);


            List<SqlParam> paramlist = new List<SqlParam>();
            string sql;
            // Count == 1 means no purchase affiliates were found for orgId at endDate.
            if (orgs.Count == 1)
            {
                // The header alias TH supplies the status, organization and date filters, and T
                // supplies the amount.
                sql = @"SELECT sum(T.FBILLALLAMOUNT_LC)  
                            FROM T_PUR_POORDERFIN T 
                            INNER JOIN t_PUR_POOrder TH ON TH.FID=T.FID 
                            WHERE TH.FDOCUMENTSTATUS='C' 
                            and TH.FPURCHASEORGID=@orgId 
                            and TH.fdate>=@startDate and TH.fdate<=@endDate ";
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));

                businessAnalysisData.AllAmount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                // Labelled with ctx.CurrentOrganizationInfo.Name, as in the other
                // single-organization totals.
                businessAnalysisData.AddTop3Data(ctx.CurrentOrganizationInfo.Name, businessAnalysisData.AllAmount);
            }
            else
            {
                // Same sum, joined to the @FID id array.
                sql = @"SELECT sum(T.FBILLALLAMOUNT_LC)  
                            FROM T_PUR_POORDERFIN T 
                            INNER JOIN t_PUR_POOrder TH ON TH.FID=T.FID 
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on TH.FPURCHASEORGID=b.fid 
                            WHERE TH.FDOCUMENTSTATUS='C' 
                            and TH.fdate>=@startDate and TH.fdate<=@endDate ";


                // One parameter carries every organization id.
                paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                businessAnalysisData.AllAmount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());


                // Groups by localized name and lets SQL take the top three in descending order, so
                // AddTop3Data receives them largest first.
                sql = @"SELECT top 3  sum(T.FBILLALLAMOUNT_LC) as famount,tol.fname
                            FROM T_PUR_POORDERFIN T 
                            INNER JOIN t_PUR_POOrder TH ON TH.FID=T.FID 
                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on TH.FPURCHASEORGID=b.fid 
                            INNER join t_org_organizations_l tol on TH.FPURCHASEORGID=tol.ForgID and flocaleid=@localeid
                            WHERE TH.FDOCUMENTSTATUS='C' 
                            and TH.fdate>=@startDate and TH.fdate<=@endDate
                            group by tol.fname  order by famount desc";
                // Rebuilt to add @localeId for the name join.
                paramlist = new List<SqlParam>();
                paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
                {
                    while (reader.Read())
                    {
                        businessAnalysisData.AddTop3Data(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                    }
                }
            }
            return businessAnalysisData;

        }
        /// <summary>
        /// 获取总采购成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgs"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private BusinessAnalysisData GetPurAllCost(Context ctx, List<long> orgs, DateTime startDate, DateTime endDate)
        {
            // Net purchase cost is stock-in FIN cost minus purchase-return (t_PUR_MRB) FIN cost,
            // both over status 'C' headers in the inclusive range, by purchase organization. For
            // example, 500 in and 40 returned give 460. With several organizations the per-name
            // ranking goes through CaculateTopData.
            BusinessAnalysisData data = new BusinessAnalysisData();
            data.Title = ResManager.LoadKDString("年采购成本总额(万元)", "004001030029459", SubSystemType.SCM);


            List<SqlParam> paramlist = new List<SqlParam>();
            string sql;
            string sql2;
            decimal famount1;
            decimal famount2;
            // Single-organization branch, filtering on @orgId.
            if (orgs.Count == 1)
            {
                // Stock-in side, filtered on the header's FPURCHASEORGID.
                sql = @"SELECT sum(t.FBILLCOSTAMOUNT_LC)  
                                            FROM t_STK_InStockFin T 
                                            INNER JOIN t_STK_InStock TH ON TH.FID=T.FID 
                                            WHERE TH.FDOCUMENTSTATUS='C' 
                                            and TH.FPURCHASEORGID=@orgId
                                            and TH.fdate>=@startDate and TH.fdate<=@endDate ";
 
                // Return side, subtracted below.
                sql2 = @"SELECT sum(t.FBILLCOSTAMOUNT_LC)  
                                            FROM T_PUR_MRBFIN T 
                                            INNER JOIN t_PUR_MRB TH ON TH.FID=T.FID 
                                            WHERE TH.FDOCUMENTSTATUS='C' 
                                            and TH.FPURCHASEORGID=@orgId
                                            and TH.fdate>=@startDate and TH.fdate<=@endDate ";
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));

                famount1 = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                famount2 = DBUtils.ExecuteScalar<decimal>(ctx, sql2, 0, paramlist.ToArray());

                // A period with more returns than stock-in gives a negative total.
                data.AllAmount = famount1 - famount2;
                // The only ranking entry is labelled with the session organization's name.
                data.AddTop3Data(ctx.CurrentOrganizationInfo.Name, data.AllAmount);

            }
            else
            {
                // Multi-organization stock-in sum through the @FID join.
                sql = @"SELECT sum(t.FBILLCOSTAMOUNT_LC)  
                                            FROM t_STK_InStockFin T 
                                            INNER JOIN t_STK_InStock TH ON TH.FID=T.FID 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on TH.FPURCHASEORGID=b.fid 
                                            WHERE TH.FDOCUMENTSTATUS='C' 
                                            and TH.fdate>=@startDate and TH.fdate<=@endDate ";

                sql2 = @"SELECT sum(t.FBILLCOSTAMOUNT_LC)  
                                            FROM T_PUR_MRBFIN T 
                                            INNER JOIN t_PUR_MRB TH ON TH.FID=T.FID 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on TH.FPURCHASEORGID=b.fid 
                                            WHERE TH.FDOCUMENTSTATUS='C' 
                                            and TH.fdate>=@startDate and TH.fdate<=@endDate ";

                // Binds the id array plus the date range shared by both sums.
                paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                famount1 = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                famount2 = DBUtils.ExecuteScalar<decimal>(ctx, sql2, 0, paramlist.ToArray());
                data.AllAmount = famount1 - famount2;

                // Rebuilt for the grouped queries, which also bind @localeId.
                paramlist = new List<SqlParam>();

                paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
                paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, startDate));
                paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, endDate));
                // Stock-in cost grouped by localized organization name, which keeps names unique
                // for dic1.Add.
                sql = @"SELECT sum(T.FBILLCOSTAMOUNT_LC) as famount,tol.fname
                                            FROM t_STK_InStockFin T 
                                            INNER JOIN t_STK_InStock TH ON TH.FID=T.FID 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on TH.FPURCHASEORGID=b.fid 
                                            INNER join t_org_organizations_l tol on TH.FPURCHASEORGID=tol.ForgID and flocaleid=@localeid
                                            WHERE TH.FDOCUMENTSTATUS='C' 
                                            and TH.fdate>=@startDate and TH.fdate<=@endDate
                                            group by tol.fname  order by famount desc";

                Dictionary<string, decimal> dic1 = new Dictionary<string, decimal>();
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
                {
                    while (reader.Read())
                    {
                        dic1.Add(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                    }
                }


                // Return cost grouped by name, subtracted per name in CaculateTopData.
                sql2 = @"SELECT sum(T.FBILLCOSTAMOUNT_LC) as famount,tol.fname
                                            FROM T_PUR_MRBFIN T 
                                            INNER JOIN t_PUR_MRB TH ON TH.FID=T.FID 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on TH.FPURCHASEORGID=b.fid
                                            INNER join t_org_organizations_l tol on TH.FPURCHASEORGID=tol.ForgID and flocaleid=@localeid 
                                            WHERE TH.FDOCUMENTSTATUS='C' 
                                            and TH.fdate>=@startDate and TH.fdate<=@endDate
                                            group by tol.fname  order by famount desc";
                Dictionary<string, decimal> dic2 = new Dictionary<string, decimal>();
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql2, paramlist))
                {
                    while (reader.Read())
                    {
                        dic2.Add(Convert.ToString(reader["fname"]), Convert.ToDecimal(reader["famount"]));
                    }
                }
                // Names with only returns enter negative and rank last.
                data.AmountTop3 = CaculateTopData(dic1, dic2);
             
            }
            return data;
        }
        /// <summary>
        /// 获取采购中心的等办事项数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public Pur_WaitingDoData GetPurWaitingDoData(Context ctx, long orgId, DateTime dateTime)
        {
            // Four counts using only orgId. Each one matches a message type of
            // GetPurWaitingDoMessage: CountOrder type 1, CountReceive type 2, CountReturn type 3,
            // CountPay the payable branch. The initializer calls them in the order written.
            return new Pur_WaitingDoData()
            {
                CountOrder = GetPurOrderCount(ctx, orgId),
                CountReceive = GetPurReceiveCount(ctx, orgId, dateTime),
                CountReturn = GetPurReturnCount(ctx, orgId),
                CountPay = GetPurPayCount(ctx, orgId, dateTime)
            };
        }

        private int GetPurOrderCount(Context ctx, long orgId)
        {

            // Counts purchase orders with the same filter as message type 1.
            string sql = @"select count(t.fid) from T_PUR_POORDER t
                                    where T.FPURCHASEORGID=@orgId
                                    and t.FCANCELSTATUS='A' 
                                    AND t.fdocumentstatus in ('A','B','D') ";
            List<SqlParam> paramlist = new List<SqlParam>();

            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));



            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramlist.ToArray());
        }
        private int GetPurReceiveCount(Context ctx, long orgId, DateTime dateTime)
        {
            // Counts distinct orders with at least one entry that has unreceived base quantity and
            // a delivery date before dateTime, using the same filter as message type 2.
            string sql = @"select count(DISTINCT t.fid) from T_PUR_POORDER t
                                    INNER JOIN T_PUR_POORDERENTRY TR ON TR.FID=T.FID 
                                    AND TR.FMRPFREEZESTATUS='A' 
                                    AND tr.FMRPCLOSESTATUS='A'
                                    AND tr.FMRPTERMINATESTATUS='A'
                                    INNER JOIN T_PUR_POORDERENTRY_R TRR ON TRR.FENTRYID=TR.FENTRYID 
                                    AND TR.FBASEUNITQTY>TRR.FBASERECEIVEQTY
                                    INNER JOIN T_PUR_POORDERENTRY_D td ON td.FENTRYID=TR.FENTRYID 
                                    AND TD.FDELIVERYDATE<@thisdate
                                    where T.FPURCHASEORGID=@orgId
                                    AND t.fdocumentstatus='C'
                                    AND T.Fcancelstatus='A'
                                    AND T.FCLOSESTATUS='A'";

            List<SqlParam> paramlist = new List<SqlParam>();
            paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));


            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramlist.ToArray());
        }

        private int GetPurReturnCount(Context ctx, long orgId)
        {

            // Counts t_PUR_MRB documents with cancel status 'A' and document status 'A', 'B' or
            // 'D'.
            string sql = @"select count(t.fid) from t_PUR_MRB t
                                    where T.FPURCHASEORGID=@orgId
                                    and t.FCANCELSTATUS='A'
                                    AND t.fdocumentstatus in ('A','B','D') ";
            List<SqlParam> paramlist = new List<SqlParam>();

            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));



            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramlist.ToArray());
        }
        private int GetPurPayCount(Context ctx, long orgId, DateTime dateTime)
        {
            // DISTINCT counts a payable once even when several of its plan rows are unpaid and due
            // on or before dateTime.
            string sql = @" SELECT count(DISTINCT t.fid)  
                                    FROM T_AP_PAYABLE T 
                                    INNER JOIN T_AP_PAYABLEPLAN TP ON TP.FID=T.FID 
                                    and TP.FPAYAMOUNTFOR>TP.FRELATEHADPAYAMOUNT
                                    AND  tp.FENDDATE<=@thisdate
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and t.fbilltypeid='a83c007f22414b399b0ee9b9aafc75f9' 
                                    and t.FPURCHASEORGID=@orgId";
            List<SqlParam> paramlist = new List<SqlParam>();
            paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));


            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, paramlist.ToArray());
        }
        /// <summary>
        /// 获取采购中心年度采购趋势图表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public Pur_ChartOrderData GetPurChartOrderData(Context ctx, long orgId, long materialId, DateTime dateTime)
        {
            // Despite the OrderData name, each of the 13 monthly values is a unit price. It is
            // FAMOUNT_LC divided by FQTY of the one entry for materialId with the highest fentryid
            // among status 'C' orders in that month. Unlike the sales order chart, the upper bound
            // uses <=, so an order dated on the next month's first day also falls in this window.
            Pur_ChartOrderData data = new Pur_ChartOrderData();
            data.OrderData = new List<double>();
            string sql = null;
            decimal famount = 0;

            DateTime thisdate;
            DateTime nextdate;
            DateTime thisStartDate;
            DateTime thisEndDate;
            // Resolved at dateTime with the purchase function type.
            List<long> orgs = GetOwnOrgs(ctx, orgId, BOSEnums.Enu_OrgFuncs.STD_PURCHASEORG, dateTime);

            // Both branches walk the same 13 months and differ only in the organization filter.
            if (orgs.Count == 1)
            {
                // i from -12 to 0 inclusive gives 13 points, oldest first.
                for (int i = -12; i <= 0; i++)
                {
                    thisdate = dateTime.AddMonths(i);
                    nextdate = thisdate.AddMonths(1);
                    thisStartDate = new DateTime(thisdate.Year, thisdate.Month, 1);
                    thisEndDate = new DateTime(nextdate.Year, nextdate.Month, 1);

                    // TOP 1 with ORDER BY fentryid DESC picks a single entry, the one with the
                    // highest entry id in the window, instead of averaging the month's entries.
                    sql = @"SELECT top 1 Trf.FAMOUNT_LC/FQTY
                                FROM T_PUR_POORDER T
                                INNER JOIN T_PUR_POORDERentry Tr ON T.FID=Tr.FID 
                                INNER JOIN T_PUR_POORDERentry_f Trf ON Trf.FENTRYID=Tr.FENTRYID  
                                where T.FDOCUMENTSTATUS='C' and t.FPURCHASEORGID=@orgId
                                and Tr.FMATERIALID=@materialId
                                and t.fdate>=@startDate and t.fdate<=@endDate 
                                order by Tr.fentryid desc";

                    List<SqlParam> paramlist = new List<SqlParam>();
                    paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgs[0]));
                    // materialId is bound as a string, like the organization ids.
                    paramlist.Add(new SqlParam("@materialId", KDDbType.String, materialId));
                    paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, thisStartDate));
                    paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, thisEndDate));
                    // One scalar per month gives 13 round trips per call.
                    famount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                    data.OrderData.Add(Convert.ToDouble(famount));
                }

            }
            else
            {
                // The multi-organization variant of the price walk.
                for (int i = -12; i <= 0; i++)
                {
                    thisdate = dateTime.AddMonths(i);
                    nextdate = thisdate.AddMonths(1);
                    thisStartDate = new DateTime(thisdate.Year, thisdate.Month, 1);
                    thisEndDate = new DateTime(nextdate.Year, nextdate.Month, 1);

                    // Same single-entry price, taken across every organization in @FID.
                    sql = @"SELECT top 1 Trf.FAMOUNT_LC/FQTY
                                FROM T_PUR_POORDER T
                                INNER JOIN T_PUR_POORDERentry Tr ON T.FID=Tr.FID 
                                INNER JOIN T_PUR_POORDERentry_f Trf ON Trf.FENTRYID=Tr.FENTRYID 
                                inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.FPURCHASEORGID=b.fid  
                                where T.FDOCUMENTSTATUS='C'
                                and Tr.FMATERIALID=@materialId
                                and t.fdate>=@startDate and t.fdate<=@endDate
                                order by Tr.fentryid desc";

                    List<SqlParam> paramlist = new List<SqlParam>();
                    paramlist.Add(new SqlParam("@FID", DbType.String, orgs.ToArray()));
                    paramlist.Add(new SqlParam("@materialId", KDDbType.String, materialId));
                    paramlist.Add(new SqlParam("@startDate", KDDbType.DateTime, thisStartDate));
                    paramlist.Add(new SqlParam("@endDate", KDDbType.DateTime, thisEndDate));
                    famount = DBUtils.ExecuteScalar<decimal>(ctx, sql, 0, paramlist.ToArray());
                    data.OrderData.Add(Convert.ToDouble(famount));
                }
            }
            return data;
        }
        /// <summary>
        /// 获取采购中心的供应商数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public Pur_ChartSupplierData GetPurChartSupplierData(Context ctx, long orgId, DateTime dateTime)
        {
            // Ranks up to five suppliers by summed FBILLAMOUNT_LC of orgId's purchase orders dated
            // on or after the first day of dateTime's month. The query has no upper date bound and
            // no document-status condition. Grouping by FSUPPLIERID together with the name keeps
            // two suppliers with the same name apart.
            Pur_ChartSupplierData data = new Pur_ChartSupplierData();
           // Formats dateTime as year, month and day 1 at midnight, then parses it back, which
           // moves the value to the start of its month. The parse follows Convert.ToDateTime's
           // current-culture rules.
           dateTime = Convert.ToDateTime(dateTime.ToString("yyyy-MM-1 00:00:00"));
            // Supplier names come from T_BD_SUPPLIER_L through an inner join on the user's locale,
            // so a supplier without a name row for that locale drops out.
            string sql = @"  select top 5 sum(FBILLAMOUNT_LC) as FAmount,ts.FNAME
                                    from T_PUR_POORDERFIN tf
                                    inner join t_PUR_POOrder t on t.FID=tf.FID
                                    inner join T_BD_SUPPLIER_L ts on ts.FSUPPLIERID=t.FSUPPLIERID and ts.FLOCALEID=@localeId
                                    where t.FPURCHASEORGID=@orgId
                                    and  t.FDATE>=@thisdate
                                    group by t.FSUPPLIERID,ts.FNAME
                                    order by FAmount desc";
            List<SqlParam> paramlist = new List<SqlParam>();
            paramlist.Add(new SqlParam("@localeId", KDDbType.Integer, ctx.UserLocale.LCID));
            paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
            // The month start computed above becomes the lower date bound.
            paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));

            // Collects rows as read before re-sorting them.
            List<Pur_ChartSupplierItem> datalist = new List<Pur_ChartSupplierItem>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
            {
                while (reader.Read())
                {
                    Pur_ChartSupplierItem item = new Pur_ChartSupplierItem();
                    // FAmount is converted to double for the chart.
                    item.Value = Convert.ToDouble(reader["FAmount"]);
                    item.SupplierName = Convert.ToString(reader["FNAME"]);
                    datalist.Add(item);
                }
            }

            // The rows read are sorted here as well, largest amount first.
            data.SupplierData = datalist.OrderByDescending(p => p.Value).ToList<Pur_ChartSupplierItem>();


            return data;
        }

        public List<long> GetWaitingDoMoreIds(Context ctx, string mainConsoleType, int index, long orgId, DateTime dateTime)
        {
            // Returns ids for a to-do category: index 2 gives qualifying order entry ids, and
            // index 4 gives qualifying receivable or payable header ids. A console type other than
            // "SAL" or "PUR" gets a list holding only 0.
            if (String.Compare(mainConsoleType, "SAL") == 0)
            {
                return GetSalWaitingDoMoreIds(ctx, index,orgId, dateTime);
            }
            if (String.Compare(mainConsoleType, "PUR") == 0)
            {
                return GetPurWaitingDoMoreIds(ctx, index, orgId, dateTime);
            }

            // Matches the default that the two helpers seed, so every caller receives at least one
            // id.
            return new List<long>() { 0 };
        }

        private List<long> GetSalWaitingDoMoreIds(Context ctx, int index, long orgId, DateTime dateTime)
        {
            // The leading 0 stays in every result, so real ids start at position 1.
            List<long> entryList = new List<long>();
            //增加默认值，没有找到时返回该默认值，让报表过滤不出数据
            entryList.Add(0);
            
            // Only indexes 2 and 4 run a query; 1, 3 or any other value returns just [0].
            if (index == 2)
            {
          
                // Uses the same filters as GetWaitingDeliverGoodsOrdersCount but returns entry ids
                // without DISTINCT, so there can be more ids than counted orders. For example, one
                // order with two overdue entries gives [0, e1, e2] while the count is 1.
                string sql = @"select TR.fentryid from t_sal_order t
                                INNER JOIN T_SAL_ORDERENTRY TR ON TR.FID=T.FID 
                                AND TR.FMRPFREEZESTATUS='A' 
                                AND tr.FMRPCLOSESTATUS='A'
                                AND tr.FMRPTERMINATESTATUS='A'
                                INNER JOIN T_SAL_ORDERENTRY_R TRR ON TRR.FENTRYID=TR.FENTRYID 
                                AND TR.FBASEUNITQTY>TRR.FBASESTOCKOUTQTY
                                INNER JOIN T_SAL_ORDERENTRY_D td ON td.FENTRYID=TR.FENTRYID 
                                AND TD.FDELIVERYDATE<@thisdate
                                where T.FSALEORGID=@orgId
                                AND t.fdocumentstatus='C'
                                AND T.Fcancelstatus='A'
                                AND T.FCLOSESTATUS='A' ";

                List<SqlParam> paramlist = new List<SqlParam>();
                paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));

                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
                {
                    while (reader.Read())
                    {
                        // Entry ids, not order ids, are collected for this index.
                        entryList.Add(Convert.ToInt64(reader["fentryid"]));
                    }
                }
            }
            else if (index == 4)
            {


                  // Uses the same filters as GetWaitingCollectMoneyCount but without DISTINCT, so
                  // a receivable with two qualifying plan rows appears twice.
                  string sql = @"SELECT t.fid
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivablePlan TP ON TP.FID=T.FID 
                                            and TP.FPAYAMOUNTFOR>TP.FRELATEHADPAYAMOUNT
                                            AND  tp.fenddate<=@thisdate
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fsaleorgid=@orgId";
                  List<SqlParam> paramlist = new List<SqlParam>();
                  paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
                  paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                  using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
                  {
                      while (reader.Read())
                      {
                          // Header fids are collected here, unlike the entry ids of index 2.
                          entryList.Add(Convert.ToInt64(reader["fid"]));
                      }
                  }

            }
          
            // Holds the 0 sentinel followed by any ids read.
            return entryList;


        }
        private List<long> GetPurWaitingDoMoreIds(Context ctx, int index, long orgId, DateTime dateTime)
        {
            // Mirrors GetSalWaitingDoMoreIds for purchasing: a 0 sentinel first, entry ids for
            // index 2, payable ids for index 4, and nothing more for other indexes.
            List<long> entryList = new List<long>();
            entryList.Add(0);
            // Index 2 matches the filters of GetPurReceiveCount, but selects entries.
            if (index == 2)
            {
                // One fentryid is returned per qualifying entry, so an order can contribute
                // several ids.
                string sql = @"select TR.fentryid from T_PUR_POORDER t
                                    INNER JOIN T_PUR_POORDERENTRY TR ON TR.FID=T.FID 
                                    AND TR.FMRPFREEZESTATUS='A' 
                                    AND tr.FMRPCLOSESTATUS='A'
                                    AND tr.FMRPTERMINATESTATUS='A'
                                    INNER JOIN T_PUR_POORDERENTRY_R TRR ON TRR.FENTRYID=TR.FENTRYID 
                                    AND TR.FBASEUNITQTY>TRR.FBASERECEIVEQTY
                                    INNER JOIN T_PUR_POORDERENTRY_D td ON td.FENTRYID=TR.FENTRYID 
                                    AND TD.FDELIVERYDATE<@thisdate
                                    where T.FPURCHASEORGID=@orgId
                                    AND t.fdocumentstatus='C'
                                    AND T.Fcancelstatus='A'
                                    AND T.FCLOSESTATUS='A'";

                List<SqlParam> paramlist = new List<SqlParam>();
                paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
                paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
                {
                    while (reader.Read())
                    {
                        entryList.Add(Convert.ToInt64(reader["fentryid"]));
                    }
                }

            }
            else if (index == 4)
            {
                 // Uses the same filters as GetPurPayCount without DISTINCT, so one payable can
                 // appear once per qualifying plan row.
                 string sql = @" SELECT T.fid  
                                    FROM T_AP_PAYABLE T 
                                    INNER JOIN T_AP_PAYABLEPLAN TP ON TP.FID=T.FID 
                                    and TP.FPAYAMOUNTFOR>TP.FRELATEHADPAYAMOUNT
                                    AND  tp.FENDDATE<=@thisdate
                                    WHERE T.FDOCUMENTSTATUS='C' 
                                    and t.fbilltypeid='a83c007f22414b399b0ee9b9aafc75f9' 
                                    and t.FPURCHASEORGID=@orgId";

                 List<SqlParam> paramlist = new List<SqlParam>();
                 paramlist.Add(new SqlParam("@thisdate", KDDbType.DateTime, dateTime));
                 paramlist.Add(new SqlParam("@orgId", KDDbType.String, orgId));
                 using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramlist))
                 {
                     while (reader.Read())
                     {
                         entryList.Add(Convert.ToInt64(reader["fid"]));
                     }
                 }
            }
            // Always holds at least the leading 0.
            return entryList;

        }






    }
}
