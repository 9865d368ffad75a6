/*
 * Serves a supplier portal's mobile client by running SQL through DBUtils against the ERP
 * database. It resolves a portal user to a supplier, counts and lists workflow messages, sums
 * in-stock and return quantities by month, and looks up purchasers, currencies, payables and user
 * mappings. Most methods are independent lookups that take user, supplier or master IDs as
 * parameters. GetSCPMessageCenter matches message rows to bill details built from the fixed table
 * list in GetSCPBillType, and GetSupplierRecBalances has a finance service build a report table
 * before querying it. No state is kept between calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.App.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.SCM.Common;
using IxbeNo.Core.SCM.SCP;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.FIN;
using IxbeNo.Core.BD;
using IxbeNo.Core.FIN;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// SCP服务实现
    /// </summary>
    public class SCPMobileService : ISCPMobileService
    {
        /// <summary>
        /// 根据SCP用户获取绑定的供应商ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">SCP用户内码</param>
        /// <returns></returns>
        public Tuple<long,long> GetSupplierIdByUserId(Context ctx, long userId)
        {
            // Portal users link to T_BD_SUPPLIER by master ID, so a supplier used by several
            // organizations gives several rows; only the first returned row is read.
            string sql = @"SELECT T2.FSUPPLIERID,T2.FMASTERID FROM T_SCP_USERDATA T1
INNER JOIN T_BD_SUPPLIER T2 ON T1.FSUPPLIERID = T2.FMASTERID
WHERE FUSERID=@USERID";
            SqlParam paramUserId = new SqlParam("@USERID", KDDbType.Int64, userId);
            DynamicObjectCollection supplier = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paramUserId);
            long supplierId = 0;
            long supplierMasterId = 0;
            // With no binding both values stay 0, so callers get (0, 0) rather than null.
            if (supplier.Any())
            {
                supplierId = Convert.ToInt64(supplier[0]["FSUPPLIERID"]);
                supplierMasterId = Convert.ToInt64(supplier[0]["FMASTERID"]);
            }
            return new Tuple<long, long>(supplierId, supplierMasterId);
        }

        /// <summary>
        /// 设置当前消息阅读状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageId">消息Id</param>
        /// <param name="read">阅读状态：true已读，false未读</param>
        /// <returns></returns>
        public int SetMessageRead(Context ctx, string messageId, bool read = true)
        {
            // Status is stored as the string "1" for read and "0" for unread, the same strings
            // GetMessageCount and GetSCPMessageCenter filter on; the return value is the affected
            // row count, 0 when no message has this ID.
            string sql = "UPDATE T_WF_MESSAGE SET FSTATUS = @FSTATUS WHERE FMESSAGEID = @FMESSAGEID";
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FSTATUS", KDDbType.String,(read?1:0).ToString()));
            paras.Add(new SqlParam("@FMESSAGEID", KDDbType.String, messageId));
            return DBUtils.Execute(ctx, sql,paras);
        }

        /// <summary>
        /// 获取供应商协同门户消息中心消息数量,以及近24小时招标数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="supplierMasterId"></param>
        /// <returns></returns>
        public JSONObject GetMessageCount(Context ctx, long userId, long supplierMasterId)
        {
            JSONObject resultObject = new JSONObject();

            // Counts this receiver's messages in status "0", the value SetMessageRead writes for
            // unread, restricted to type "1".
            string sql = @"SELECT COUNT(1) FROM T_WF_MESSAGE WHERE FRECEIVERID=@FRECEIVERID AND FSTATUS=@FSTATUS AND FTYPE=@FTYPE ";
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FRECEIVERID", KDDbType.Int64, userId));
            paras.Add(new SqlParam("@FSTATUS", KDDbType.String, (0).ToString()));
            paras.Add(new SqlParam("@FTYPE", KDDbType.String, (1).ToString()));
            int msgCount = DBUtils.ExecuteScalar<int>(ctx, sql, 0, paras.ToArray());
            resultObject.Put("UNREADMSG", msgCount);

            // The user's local time sets both bounds: a bulletin counts when FENDDATE is on or
            // after today's midnight and FDATETIME is at or before now, so one ending earlier
            // today still counts.
            ITimeService time = Kingdee.BOS.Contracts.ServiceFactory.GetTimeService(ctx);
            DateTime currentTime = time.GetUserDateTime(ctx);
            DateTime currentDate = currentTime.Date;

            // A bulletin counts when it lists this supplier master in T_SVM_BULLETINSUPPLIER or
            // has no rows there at all, so an unrestricted bulletin reaches every supplier; the
            // dates go into the SQL text while the master ID is bound.
            sql = string.Format(@" SELECT COUNT(1) FROM T_SVM_BUSINESSBULLETIN WHERE FENDDATE >={0} AND FDATETIME <={1}  AND FDOCUMENTSTATUS = 'C' AND
(FID IN (SELECT FID FROM T_SVM_BULLETINSUPPLIER WHERE FSUPPLIERID = @FMASTERID ) OR FID NOT IN (SELECT FID FROM T_SVM_BULLETINSUPPLIER) ) ",
Kingdee.BOS.Util.DateTimeFormatUtils.ToKSQlFormat(currentDate),Kingdee.BOS.Util.DateTimeFormatUtils.ToKSQlFormat(currentTime));
            // The list is reused, so clearing it keeps the three message parameters out of the
            // bulletin query.
            paras.Clear();
            paras.Add(new SqlParam("@FMASTERID", KDDbType.Int64, supplierMasterId));

            int inquirCount = DBUtils.ExecuteScalar<int>(ctx, sql, 0, paras.ToArray());
            resultObject.Put("NEWSCOUNT", inquirCount);
            return resultObject;
        }

        /// <summary>
        /// 获取SCP消息中心信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="unread"></param>
        /// <returns></returns>
        public JSONArray GetSCPMessageCenter(Context ctx, long userId, bool unread)
        {
            JSONArray result = new JSONArray();
            // FKEYVALUE is aliased FID and the object type ID FFORMID, names the detail matching
            // below relies on; because the locale test is in WHERE, only messages whose object
            // type has a name row in the user's locale come back.
            string sql = string.Format(@"SELECT FCREATETIME,FSTATUS,FTYPE,FOBJECTTYPEID,FKEYVALUE FID,T2.FNAME,T2.FID FFORMID,T1.FMESSAGEID FROM T_WF_MESSAGE T1
LEFT JOIN T_META_OBJECTTYPE_L T2 ON T1.FOBJECTTYPEID = T2.FID WHERE T1.FRECEIVERID=@FRECEIVERID AND FTYPE=@FTYPE AND FSTATUS=@FSTATUS AND T2.FLOCALEID = {0}
 ORDER BY FCREATETIME DESC", ctx.UserLocale.LCID);
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FRECEIVERID", KDDbType.Int64, userId));
            paras.Add(new SqlParam("@FTYPE", KDDbType.String, (1).ToString()));
            // unread true selects status "0" and false selects "1", mirroring SetMessageRead.
            paras.Add(new SqlParam("@FSTATUS", KDDbType.String, (unread?0:1).ToString()));

            var messageList = DBUtils.ExecuteDynamicObject(ctx, sql,null,null,CommandType.Text, paras.ToArray());
            if (messageList.Any())
            {
                // One SELECT per bill type is built and chained with UNION ALL, so detail rows for
                // all types come back in a single query.
                var billList = GetSCPBillType();
                #region 获取单据信息
                StringBuilder sbsql = new StringBuilder();
                paras.Clear();
                foreach (var item in billList)
                {
                    // Gathers the distinct bill IDs of messages whose object type equals this
                    // entry's form ID, ignoring case.
                    List<long> fids = messageList.Where(x => Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(Convert.ToString(x["FOBJECTTYPEID"]), item.Item1)).Select(x => Convert.ToInt64(x["FID"])).Distinct().ToList();
                    // Adding 0 keeps the ID list from being empty when no message has this type;
                    // for messages on purchase order 100 twice the list becomes [100, 0] and the
                    // hint count is 2.
                    fids.Add(0);
                    // Placeholders are the org column, purchaser column, header and entry tables,
                    // ID count, parameter name (the form ID), locale and again the form ID as
                    // FFORMID; joining entries yields one row per bill entry.
                    sbsql.AppendFormat(@" SELECT TORGL.FNAME FORGNAME,THE.FNAME FPURNAME,T1.FID,TBDL.FNAME FMATERIALNAME,T1.FBILLNO,'{7}' FFORMID
FROM {2} T1 INNER JOIN {3} T2 ON T1.FID = T2.FID 
LEFT JOIN T_BD_MATERIAL_L TBDL ON T2.FMATERIALID = TBDL.FMATERIALID AND TBDL.FLOCALEID = {6}
LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON T1.{0} = TORGL.FORGID AND TORGL.FLOCALEID = {6}
LEFT JOIN T_BD_OPERATORENTRY TBP ON TBP.FENTRYID = T1.{1}
LEFT JOIN T_BD_STAFF TBS ON TBP.FSTAFFID = TBS.FSTAFFID
LEFT JOIN T_HR_EMPINFO_L THE ON TBS.FEMPINFOID = THE.FID AND THE.FLOCALEID = {6}
INNER JOIN (SELECT /*+ cardinality(b {4})*/ FID from TABLE(fn_StrSplit(@{5}, ',', 1)) b ) TM on T1.FID=TM.FID 
", item.Item2, item.Item3, item.Item4, item.Item5, fids.Count, item.Item1, ctx.UserLocale.LCID, item.Item1);
                    // UNION ALL follows every select but the last; IndexOf finds the right
                    // position because each tuple is a separate instance.
                    sbsql.AppendLine(billList.IndexOf(item) + 1 == billList.Count ? "" : " UNION ALL ");
                    // The whole ID array is bound as one parameter named after the form ID and
                    // split on the server by fn_StrSplit.
                    paras.Add(new SqlParam(string.Format("@{0}", item.Item1), KDDbType.Object, fids.Distinct().ToArray()));
                }

                DynamicObjectCollection detailedList = DBUtils.ExecuteDynamicObject(ctx, sbsql.ToString(), null, null, CommandType.Text, paras.ToArray());
                #endregion

                // When no detail rows exist the result is empty even if messages were found, and
                // below a message is added only when some detail row matches it.
                if (detailedList.Any())
                {
                    foreach (var item in messageList)
                    {
                        JSONObject obj = new JSONObject();
                        obj.Put("FCreateTime", item["FCREATETIME"]);
                        obj.Put("FMessageId", item["FMESSAGEID"]);
                        obj.Put("FStatus", item["FSTATUS"]);
                        obj.Put("FID", item["FID"]);
                        obj.Put("FBillName", item["FNAME"]);
                        obj.Put("FFormId", item["FFORMID"]);
                        // Matching needs both bill ID and form ID because IDs from different bill
                        // tables can be equal.
                        var detailedNames = detailedList.Where(x => Convert.ToInt64(x["FID"]) == Convert.ToInt64(item["FID"]) && Convert.ToString(item["FOBJECTTYPEID"]) == Convert.ToString(x["FFORMID"]));
                        if (detailedNames.Any())
                        {
                            // Org and purchaser come from the header join, so any matching row of
                            // the bill carries the same values.
                            var node = detailedNames.FirstOrDefault();
                            obj.Put("FBillNo",node["FBILLNO"]);
                            obj.Put("FOrgName", node["FORGNAME"]);
                            obj.Put("FBuyName", node["FPURNAME"]);
                            // At most the first five entry material names are joined with commas
                            // while FRowCount counts every matched row, so a bill with 8 entries
                            // shows 5 names and a count of 8.
                            obj.Put("FMaterialName", string.Join(",", detailedNames.Take(5).Select(x => Convert.ToString(x["FMATERIALNAME"]))));
                            obj.Put("FRowCount", detailedNames.Count());
                            result.Add(obj);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取供应商退货次数统计信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplierId"></param>
        /// <param name="dtNow"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetReturnGoodsAnalysis(Context ctx,long supplierId,DateTime dtNow)
        {
            // Sums, per month and per source tag, in-stock quantities tagged 'instock' and return
            // quantities tagged 'mrb' for the six months before dtNow up to dtNow; each date is
            // cut to a year-month prefix with '01' appended so rows of one month group together.
            // supplierId is compared to FMASTERID, so it must be a master ID.
            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> paras = new List<SqlParam>();
            sbSql.AppendLine(" SELECT FDATE,FTYPEINFO,SUM(FQTY) FQTY FROM (");
            sbSql.AppendLine(" SELECT SUBSTRING(TO_CHAR(TSTK.FDATE,'YYYY-MM-DD'),0,8) || '01' FDATE,TSTKE.FREALQTY FQTY,'instock' FTYPEINFO");
            sbSql.AppendLine(" FROM T_STK_INSTOCK TSTK");
            sbSql.AppendLine(" INNER JOIN T_BD_SUPPLIER T1 ON T1.FSUPPLIERID = TSTK.FSUPPLIERID AND T1.FMASTERID = @FMASTERID1");
            sbSql.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY TSTKE ON TSTKE.FID = TSTK.FID ");
            sbSql.AppendLine(" WHERE TSTK.FDATE >= add_months(@FDATETIME1,-6)");
            sbSql.AppendLine(" AND TSTK.FDATE <= @FDATETIME2 ");
            sbSql.AppendLine(" AND TSTK.FDOCUMENTSTATUS = 'C' AND TSTK.FCANCELSTATUS = 'A'");

            sbSql.AppendLine(" UNION ALL");
            sbSql.AppendLine(" SELECT SUBSTRING(TO_CHAR(TSTK.FDATE,'YYYY-MM-DD'),0,8) || '01' FDATE,TSTKE.FRMREALQTY FQTY,'mrb' FTYPEINFO");
            sbSql.AppendLine(" FROM T_PUR_MRB TSTK");
            sbSql.AppendLine(" INNER JOIN T_BD_SUPPLIER T2 ON T2.FSUPPLIERID = TSTK.FSUPPLIERID AND T2.FMASTERID = @FMASTERID2");
            sbSql.AppendLine(" INNER JOIN T_PUR_MRBENTRY TSTKE ON TSTKE.FID = TSTK.FID");
            sbSql.AppendLine(" WHERE TSTK.FDATE >= add_months(@FDATETIME3,-6)");
            sbSql.AppendLine(" AND TSTK.FDATE <= @FDATETIME4 ");
            sbSql.AppendLine(" AND TSTK.FDOCUMENTSTATUS = 'C' AND TSTK.FCANCELSTATUS = 'A') T");
            sbSql.AppendLine(" GROUP BY FDATE,FTYPEINFO");

            // Each placeholder appears once in the text, so the same values are bound under four
            // date names and two master names.
            paras.Add(new SqlParam("@FMASTERID1", KDDbType.Int64, supplierId));
            paras.Add(new SqlParam("@FDATETIME1", KDDbType.DateTime, dtNow));
            paras.Add(new SqlParam("@FDATETIME2", KDDbType.DateTime, dtNow));
            paras.Add(new SqlParam("@FMASTERID2", KDDbType.Int64, supplierId));
            paras.Add(new SqlParam("@FDATETIME3", KDDbType.DateTime, dtNow));
            paras.Add(new SqlParam("@FDATETIME4", KDDbType.DateTime, dtNow));
            return DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(),null,null,CommandType.Text,paras.ToArray());
        }

        /// <summary>
        /// 获取SCP供应商单据类型信息
        /// </summary>
        /// <returns></returns>
        private List<Tuple<string, string, string, string, string>> GetSCPBillType()
        {
            // Each tuple holds form ID, organization column, purchaser column, header table and
            // entry table, used as placeholders by GetSCPMessageCenter; a new list is built on
            // every call, and adding a bill type only needs a new tuple whose tables have these
            // columns.
            return new List<Tuple<string, string,string,string,string>>
            {
                new Tuple<string,string,string,string,string>("SCP_InquiryBill","FPURCHASEORGID","FPURCHASERID","T_SVM_INQUIRY","T_SVM_INQUIRYENTRY"),
                new Tuple<string, string,string,string,string>("SCP_PurchaseOrder","FPURCHASEORGID","FPURCHASERID","T_PUR_POORDER","T_PUR_POORDERENTRY"),
                new Tuple<string, string,string,string,string>("SCP_InStock","FPURCHASEORGID","FPURCHASERID","T_STK_INSTOCK","T_STK_INSTOCKENTRY"),
                new Tuple<string, string,string,string,string>("SCP_ReceiveBill","FPURORGID","FPURCHASERID","T_PUR_RECEIVE","T_PUR_RECEIVEENTRY"),
                new Tuple<string, string,string,string,string>("SCP_MRB","FPURCHASEORGID","FPURCHASERID","T_PUR_MRB","T_PUR_MRBENTRY")
            };
        }

        /// <summary>
        /// 获取采购员对应的电话号码
        /// </summary>
        /// <param name="purchaserId">采购员ID</param>
        /// <returns></returns>
        public string GetPurchaserMobilePhone(Context ctx, long purchaserId)
        {
            // The buyer ID is formatted into the text and no parameters are bound; with no buyer
            // row the default "" is returned, and the left joins leave the mobile null when staff
            // or person rows are missing.
            var sql = string.Format(@"select person.FMOBILE from V_BD_BUYER buyer 
                                         left join T_BD_STAFF staff on buyer.FSTAFFID = staff.FSTAFFID
                                         left JOIN T_BD_PERSON person ON staff.FPERSONID = person.FPERSONID
                                         where buyer.FID = {0}", purchaserId);
            var paras = new List<SqlParam>();
            return DBUtils.ExecuteScalar<string>(ctx, sql, "", paras.ToArray());
        }

        /// <summary>
        /// 更新询价确认信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据表单编码标识</param>
        /// <param name="currentSupplierMasterId">当前供应商主键Id</param>
        /// <param name="fid">单据Id</param>
        public void UpdateConfirmInfo(Context ctx, string formId, long currentSupplierMasterId, long fid)
        {
            var sql = string.Empty;
            //和WEB端保持一致,WEB端用的BOS的服务接口
            var time = ServiceHelper.GetService<ITimeService>();

            // Only inquiry bills are updated; any other formId leaves the database untouched.
            if (StringUtils.EqualsIgnoreCase(formId, "SCP_InquiryBill"))
            {
                // Marks the current supplier's row of this inquiry as confirmed, keyed by bill ID
                // and supplier master ID.
                sql = string.Format("Update t_Svm_Inquirysup Set FIsConfirm = '1' , FConfirmDate = @currentDate where FID = {0} and FSupplierMasterId={1}", fid, currentSupplierMasterId);
                var paras = new List<SqlParam>();
                // Formatting the system time to seconds and parsing it back stores the confirm
                // date without fractional seconds.
                paras.Add(new SqlParam("@currentDate", KDDbType.DateTime, Convert.ToDateTime(time.GetSystemDateTime(ctx).ToString("yyyy-MM-dd HH:mm:ss"))));
                DBUtils.Execute(ctx, sql, paras);
            }
        }

        /// <summary>
        /// 获取采购员对话信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="purchaserId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetPurchaserChatInfo(Context ctx, long purchaserId)
        {
            // purchaserId is matched against the operator entry ID; staff, staff name and person
            // rows are required, while the system user and its mapping, joined through the phone
            // number, may be null, and several locale names or users per person give several rows.
            var sql = @"SELECT TBOE.FENTRYID,TBOE.FSTAFFID,TBSL.FNAME,TSP.FMOBILE,TSU.FUSERID,TSU.FNAME AS FUSERNAME,TSX.FPHONE AS FUSERPHONE,TSX.FOPENID FROM T_BD_OPERATORENTRY TBOE
                                INNER JOIN T_BD_STAFF TBS
                                ON TBOE.FSTAFFID = TBS.FSTAFFID
                                INNER JOIN T_BD_STAFF_L TBSL
                                ON TBS.FSTAFFID = TBSL.FSTAFFID
                                INNER JOIN T_BD_PERSON TSP
                                ON TBS.FPERSONID = TSP.FPERSONID
                                LEFT JOIN T_SEC_USER TSU
                                ON TSU.FLINKOBJECT = TSP.FPERSONID
                                LEFT JOIN T_SEC_XTUSERMAP TSX
                                ON TSX.FPHONE = TSU.FPHONE
                                WHERE TBOE.FENTRYID = @FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam("@FENTRYID", KDDbType.Int64, purchaserId));
        }

        /// <summary>
        /// 根据业务组织获取币别符号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizOrgID"></param>
        /// <returns></returns>
        public string GetDefalutCurrecySymbolByBizOrgID(Context ctx, long bizOrgID)
        {
            // 先获取业务组织的默认本位币
            long currency = this.GetDefaultCurrencyByBizOrgID(ctx, bizOrgID);
            // The currency ID comes from GetDefaultCurrencyByBizOrgID; an ID with no currency row
            // returns string.Empty.
            string sql = "SELECT FSYSMBOL FROM T_BD_CURRENCY WHERE FCURRENCYID = @FCURRENCYID";
            SqlParam paramCurrencyId = new SqlParam("@FCURRENCYID", KDDbType.Int64, currency);
            return DBUtils.ExecuteScalar<string>(ctx, sql, string.Empty, paramCurrencyId);
        }

        /// <summary>
        /// 根据业务组织获取本位币
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizOrgID"></param>
        /// <returns></returns>
        public long GetDefaultCurrencyByBizOrgID(Context ctx, long bizOrgID)
        {
            long currencyID = 0;
            // Reads FCyForID from the finance service's JSON for the organization; a null JSON
            // result leaves the ID at 0.
            IFINServiceForCommon finSolution = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(ctx);
            JSONObject jsonObject = finSolution.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, bizOrgID);
            if (jsonObject != null)
            {
                currencyID = Convert.ToInt64(jsonObject["FCyForID"]);
            }
            return currencyID;
        }

        /// <summary>
        /// 根据用户Id获取供应组织信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSupplierOrgByUserId(Context ctx,long userId)
        {
            // Joins the user's supplier master to each organization using that supplier, named in
            // the user's locale, and keeps only organizations whose FORGFUNCTIONS text contains
            // '107'.
            var sql = @"SELECT TSU.FUSERID,TBS.FSUPPLIERID,TBS.FMASTERID,TOO.FORGID,TOOL.FNAME,TOO.FNUMBER,FORGFUNCTIONS,FACCTORGTYPE FROM T_SCP_USERDATA TSU
                            INNER JOIN T_BD_SUPPLIER TBS
                            ON TSU.FSUPPLIERID = TBS.FMASTERID
                            INNER JOIN T_ORG_ORGANIZATIONS TOO 
                            ON TBS.FUSEORGID = TOO.FORGID
                            INNER JOIN T_ORG_ORGANIZATIONS_L TOOL
                            ON TOO.FORGID = TOOL.FORGID AND TOOL.FLOCALEID = @FLOCALEID
                            WHERE FUSERID = @FUSERID AND FORGFUNCTIONS LIKE '%107%'";
            var paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FUSERID", KDDbType.Int64,userId));
            paras.Add(new SqlParam("@FLOCALEID", KDDbType.Int64, ctx.UserLocale.LCID));
            return DBUtils.ExecuteDynamicObject(ctx, sql,null,null,CommandType.Text,paras.ToArray());
        }

        /// <summary>
        /// 获取应收金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgList">使用组织列表</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSupplierRecBalances(Context ctx,List<long> orgList, long masterId)
        {
            // Returns null rather than an empty collection here, when no supplier code is found
            // and when no report table is built, so callers must check for null.
            if (orgList.Count <= 0)
            {
                return null;
            }
            // Finds this master's supplier codes within the given use organizations; the codes
            // become the filter of the finance report.
            string sql = string.Format(@"SELECT DISTINCT FNUMBER FROM T_BD_SUPPLIER T1 
INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FORGID, ',', 1)) b ) TM on T1.FUSEORGID=TM.FID 
WHERE FMASTERID = @FMASTERID ",orgList.Distinct().Count());
            var paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FORGID", KDDbType.Object, orgList.Distinct().ToArray()));
            paras.Add(new SqlParam("@FMASTERID", KDDbType.Int64, masterId));
            DynamicObjectCollection result = DBUtils.ExecuteDynamicObject(ctx, sql,null,null,CommandType.Text, paras.ToArray());
            List<string> supplierNumbers = new List<string>();
            if (!result.Any())
            {
                return null;
            }
            supplierNumbers = result.Select(x => Convert.ToString(x["FNUMBER"])).ToList();

            // Start and end are both the user's today at midnight, so the report reflects balances
            // as of today.
            DateTime currentDate = ServiceHelper.GetService<ITimeService>().GetUserDateTime(ctx);
            DateTime queryDate = new DateTime(currentDate.Year,currentDate.Month,currentDate.Day,0,0,0);
            IFINServiceForCommon service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(ctx);
            CheckARAPReportCondition filter = new CheckARAPReportCondition();
            filter.ContactUnitType = "BD_Supplier";
            filter.EndDate = queryDate;
            filter.StartDate = queryDate;
            filter.SettleOrgList = orgList;
            filter.IncludeOutSettle = true; //包含对外结算
            filter.IncludeInSettle = false;//不包含对内结算
            filter.IncludeNoAudit = false;
            // Single quotes inside codes are doubled before joining, so codes A and B'1 become
            // FCONTACTUNITNUMBER IN ('A','B''1').
            filter.AdvanceFilterString = string.Format("FCONTACTUNITNUMBER IN ('{0}')",string.Join("','",supplierNumbers.Select(x => x.Replace("'", "''"))));
            filter.GroupbyFields = "FCONTACTUNITNUMBER,FCURRENCYFORNAME";
            string arapTable = service.GetARAPTableNameAfterBuildData(ctx, filter,"AP");  //生成应收单表
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(arapTable))
            {
                return null;
            }
            //供应商出发点，购应付
            sql = string.Format(@"SELECT SUM(FLEFTAMOUNT) AS FNOTWRITTENOFFAMOUNT FROM (  
                                     SELECT FLEFTAMOUNT,FCONTACTUNITNUMBER,ROW_NUMBER() OVER(PARTITION BY FCURRENCYFORNAME ORDER BY FIDENTITYID DESC) FROWNUM 
                                     FROM {0} WHERE FCONTACTUNITNUMBER IN ('{1}')) T WHERE T.FROWNUM <=1  ",arapTable,string.Join("','",supplierNumbers.Select(x => x.Replace("'", "''"))));
            // Per currency, the row with the highest FIDENTITYID is kept and FLEFTAMOUNT of those
            // rows is summed without conversion, e.g. latest rows of 100 in one currency and 20 in
            // another give 120; the partition ignores the supplier code, so across several codes
            // only one row per currency counts.
            result = DBUtils.ExecuteDynamicObject(ctx, sql,null,null,CommandType.Text);
            return result;
        }

        /// <summary>
        /// 获取收料单过滤后的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgList"></param>
        /// <param name="masterId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSupplierStockRecAmount(Context ctx,List<long> orgList, long masterId,DateTime startDate,DateTime endDate)
        {
            // The org list is bound under two names because each appears once: one filters the
            // in-stock settlement organization, the other the supplier's use organization;
            // masterId is compared with FMASTERID.
            var paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FORGID1", KDDbType.Object, orgList.ToArray()));
            paras.Add(new SqlParam("@FSTARTDATE", KDDbType.DateTime, startDate));
            paras.Add(new SqlParam("@FENDDATE", KDDbType.DateTime, endDate));
            paras.Add(new SqlParam("@FSUPPLIERID", KDDbType.Int64, masterId));
            paras.Add(new SqlParam("@FORGID2", KDDbType.Object, orgList.ToArray()));
            // In-stock bills of the supplier in the date range are linked to payable entries
            // through T_AP_PAYABLE_LK rows whose source table is the in-stock entry table; each
            // plan line gives unpaid amounts rounded to the currency's digits, e.g. plan 1000,
            // written off 400, local 6500 at rate 6.5 yields 600 and 3900. DISTINCT removes
            // repeats from multiple entries, the outer query sums plan lines per payable and
            // in-stock pair, and the RIGHT JOIN keeps bills without a payable with null payable
            // fields.
            string querySql = @"SELECT FPAYID,FPAYBILLNO,FSTOCKID,FSTOCKBILLNO,FDATE,FSETTLECURRID,FSYSMBOL,FPURCHASERID,
                       FPURNAME,FSUPPLIERID,FSTOCKAMOUNTFOR,FSTOCKAMOUNT,SUM(FNOTPAYALLAMOUNT) AS FNOTPAYALLAMOUNT,SUM(FNOTPAYALLAMOUNTFOR) AS FNOTPAYALLAMOUNTFOR FROM
                        (
                        SELECT DISTINCT TAP.FID FPAYID,TAP.FBILLNO FPAYBILLNO,TSI.FID FSTOCKID,TSI.FBILLNO FSTOCKBILLNO,TSI.FDATE,TSI.FPURCHASERID,VBBL.FNAME FPURNAME,
                        TSIF.FSETTLECURRID,TBCU.FSYSMBOL,TSI.FSUPPLIERID,TSIF.FBILLALLAMOUNT_LC AS FSTOCKAMOUNT,TSIF.FBILLALLAMOUNT AS FSTOCKAMOUNTFOR,TAPP.FENTRYID AS FPLANENTRYID,
                        TAPP.FPAYAMOUNT,TAPP.FPAYAMOUNTFOR,TAPP.FWRITTENOFFAMOUNTFOR,TAPF.FEXCHANGERATE,TBCU.FAMOUNTDIGITS,
						ROUND((TAPP.FPAYAMOUNTFOR-FWRITTENOFFAMOUNTFOR),TBCU.FAMOUNTDIGITS) AS FNOTPAYALLAMOUNTFOR,
                        ROUND((TAPP.FPAYAMOUNT-(TAPP.FWRITTENOFFAMOUNTFOR*ISNULL(TAPF.FEXCHANGERATE, 1))),TBCU.FAMOUNTDIGITS) AS FNOTPAYALLAMOUNT FROM T_AP_PAYABLE TAP
                        INNER JOIN T_AP_PAYABLEENTRY TAE
                        ON TAP.FID = TAE.FID AND TAP.FDOCUMENTSTATUS = 'C'
                        INNER JOIN T_AP_PAYABLE_LK TAEL
                        ON TAE.FENTRYID = TAEL.FENTRYID AND TAEL.FSTABLENAME = (SELECT TOP 1 FTABLENUMBER FROM T_BF_TABLEDEFINE WHERE FFORMID = 'STK_InStock' AND FENTITYKEY = 'FInStockEntry')
                        INNER JOIN T_AP_PAYABLEFIN TAPF
                        ON TAP.FID = TAPF.FID
                        INNER JOIN T_AP_PAYABLEPLAN TAPP
                        ON TAP.FID = TAPP.FID
                        RIGHT JOIN T_STK_INSTOCKENTRY TSIE
                        ON TSIE.FENTRYID = TAEL.FSID
                        INNER JOIN T_STK_INSTOCKENTRY_I TSIEI
                        ON TSIE.FENTRYID = TSIEI.FENTRYID
                        INNER JOIN T_STK_INSTOCK TSI
                        ON TSI.FID = TSIE.FID AND TSI.FDOCUMENTSTATUS = 'C' 
                        LEFT JOIN V_BD_BUYER_L VBBL
                        ON TSI.FPURCHASERID = VBBL.FID
                        INNER JOIN T_STK_INSTOCKFIN TSIF
                        ON TSI.FID = TSIF.FID AND EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@FORGID1, ',',1)) B WHERE B.FID = TSIF.FSETTLEORGID)
			            INNER JOIN T_BD_CURRENCY TBCU
                        ON TSIF.FSETTLECURRID = TBCU.FCURRENCYID
                        WHERE TSI.FDATE >= @FSTARTDATE AND TSI.FDATE <= @FENDDATE AND TSI.FSUPPLIERID IN 
                        (SELECT FSUPPLIERID FROM T_BD_SUPPLIER TBS WHERE FMASTERID = @FSUPPLIERID AND EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@FORGID2, ',',1)) B WHERE B.FID = TBS.FUSEORGID)) 
                        ) UT
                        GROUP BY UT.FPAYID,UT.FPAYBILLNO,FSTOCKID,FSTOCKBILLNO,FDATE,FPURCHASERID,FPURNAME,FSUPPLIERID,FSTOCKAMOUNT,FSTOCKAMOUNTFOR,FSETTLECURRID,FSYSMBOL";
            return DBUtils.ExecuteDynamicObject(ctx, querySql,null,null,CommandType.Text, paras.ToArray());
        }

        /// <summary>
        /// 获取SCP用户信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public List<SCPUserInfo> GetSCPUserInfo(Context ctx, List<long> userIds)
        {

            // User IDs are bound as one array split on the server; the T2 subquery collapses each
            // supplier master to one row with MAX, turning a null FSUPPLIERYUNEID into 0, and only
            // users with FUSERTYPE '2' and FTYPE '3' are kept.
            string sql = string.Format(@"
SELECT T1.FUSERID, T1.FNAME, T1.FPHONE, T1.FEMAIL, 
T1.FPRIMARYGROUP,T1.FFORBIDSTATUS,T2.FSUPPLIERYUNEID,T2.FNAME AS FSUPNAME,T2.FNUMBER AS FSUPPLIERNUMBER
FROM T_SEC_USER T1 
INNER JOIN  (select /*+ cardinality(b {0})*/ fid from TABLE(fn_StrSplit(@FUSERID, ',',1)) b) C ON T1.FUSERID = C.FID
INNER JOIN T_SCP_USERDATA T3 ON T3.FUSERID = T1.FUSERID
INNER JOIN (SELECT MAX(CASE WHEN TSU.FSUPPLIERYUNEID IS NULL THEN 0 ELSE ISNULL(TSU.FSUPPLIERYUNEID,0) END) FSUPPLIERYUNEID,
MAX(TSL.FNAME) FNAME,MAX(TS.FNUMBER) FNUMBER,TS.FMASTERID FROM T_SCP_USERDATA TSU
INNER JOIN T_BD_SUPPLIER TS ON TS.FMASTERID = TSU.FSUPPLIERID
INNER JOIN T_BD_SUPPLIER_L TSL ON TS.FSUPPLIERID = TSL.FSUPPLIERID AND TSL.FLOCALEID = {0}
GROUP BY TS.FMASTERID) T2 ON T3.FSUPPLIERID = T2.FMASTERID
WHERE T1.FUSERTYPE='2' AND T1.FTYPE = '3'", ctx.UserLocale.LCID);
 
            var result = new List<SCPUserInfo>();
            // Duplicate user IDs are removed so each appears once in the split list.
            var paras = new List<SqlParam>
            {
                new SqlParam("@FUSERID", KDDbType.Object, userIds.Distinct().ToArray())
            };
            var services = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paras.ToArray());
            if (services != null && services.Any())
            {
                foreach (var service in services)
                {
                    // FFORBIDSTATUS "A" maps to "1" and any other value, including null, to "2";
                    // SupplierEid is "0" when nothing was stored, from the SQL's null handling.
                    result.Add(new SCPUserInfo()
                    {
                        UserId = Convert.ToInt64(service["FUSERID"]),
                        SupplierName = Convert.ToString(service["FSUPNAME"]),
                        SupplierNumber = Convert.ToString(service["FSUPPLIERNUMBER"]),
                        EMail = Convert.ToString(service["FEMAIL"]),
                        UserName = Convert.ToString(service["FNAME"]),
                        Phone = Convert.ToString(service["FPHONE"]),
                        Status = Convert.ToString(service["FFORBIDSTATUS"])== "A" ? "1" : "2",
                        SupplierEid =Convert.ToString(service["FSUPPLIERYUNEID"])
                    });
                }                
            }
            return result;
        }

        /// <summary>
        /// 更新供应商协同门户用户映射信息.
        /// </summary>
        /// <param name="ctx">执行上下文</param>
        /// <param name="lstYunUserInfo">协同门户用户映射信息</param>
        /// <returns>返回成功数量</returns>
        public int UpdateSupplierUserYunInfo(Context ctx, List<SCPYunUserInfo> lstYunUserInfo)
        {
            // Column names must match the source names given to the set and where expressions
            // below.
            DataTable dtUserYunInfo = new DataTable();
            dtUserYunInfo.Columns.Add("FUSERID");
            dtUserYunInfo.Columns.Add("FSUPPLIERYUNEID");
            dtUserYunInfo.Columns.Add("FSUPPLIERYUNUID");

            foreach (SCPYunUserInfo item in lstYunUserInfo)
            {
                DataRow dr = dtUserYunInfo.NewRow();
                dr["FUSERID"] = item.UserId;
                dr["FSUPPLIERYUNEID"] = item.SupplierUserEId;
                dr["FSUPPLIERYUNUID"] = item.SupplierUserUId;
                dtUserYunInfo.Rows.Add(dr);
            }

            // For each row whose FUSERID matches, the two IDs in T_SCP_USERDATA are overwritten;
            // users without a row are not inserted, and the count returned is what BatchUpdate
            // reports.
            BatchSqlParam bp = new BatchSqlParam("T_SCP_USERDATA", dtUserYunInfo);
            bp.AddSetExpression("FSUPPLIERYUNEID", KDDbType.String, "FSUPPLIERYUNEID");
            bp.AddSetExpression("FSUPPLIERYUNUID", KDDbType.String, "FSUPPLIERYUNUID");
            bp.AddWhereExpression("FUSERID", KDDbType.Int64, "FUSERID");
            return DBUtils.BatchUpdate(ctx, bp);
        }
    }
}
