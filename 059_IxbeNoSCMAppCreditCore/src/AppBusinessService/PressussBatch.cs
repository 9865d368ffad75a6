/*
 * Checks each bill of a credit-controlled form against the customer's credit archive rules for two
 * limits: a monthly balance overrun and a press batch count, which is the number of open
 * receivables. PreparePropertys and DoActionBatch both start with PrepareData. PrepareData loads
 * this form's credit bill setting row into ThisBillCreditSet and stops the work when the form has
 * no setting, credit control is off, or no active rule uses either check. NewLoadData then reads
 * customer, bill type, department, organization and date from each bill through the field keys
 * named in that row, finds the matching archive entries, and lets NewSetMonthConctrolBalance flag
 * each entry as over or not. checkPresussBatch and checkCreidtMonthControl throw interaction
 * exceptions that open a confirmation form. When the call is repeated, GetWarningTipsOkData reads
 * the stored answers so a prompt that was already accepted is skipped.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 反审核信用释放统计压批次数
    /// </summary>
    public class PressussBatch : AbstractAppBusinessService
    {

        /// <summary>
        /// 交互对象
        /// </summary>
        public const string CreditExceptionInteractionSponsor = "CRE_PressussBatchInfo";

        /// <summary>
        /// Filled by NewLoadData with one value per bill, duplicates kept; lstCustId and
        /// lstSaleDeptId are joined into the IN lists of UpdateCreditOccupyAmount and
        /// GetCreditObjectAndCheckRule, and lstBillTypeId feeds the bill type list of the latter.
        /// </summary>
        List<string> lstBillTypeId = new List<string>();
        List<long> lstCustId = new List<long>();
        List<long> lstSaleDeptId = new List<long>();
        List<long> lstSaleOrgId = new List<long>();

        public string formId;
        public Kingdee.BOS.Core.Metadata.BusinessInfo info;
        /// <summary>
        /// 是否已询问
        /// </summary>
        public bool IsCreditNeedTip;
        /// <summary>
        /// 是否确认要提示超标
        /// </summary>
        public bool isReturnMonthControl;

        /// <summary>
        /// 信用资料ID内表
        /// </summary>
        public string creditArcheiveTmpTable;

        /// <summary>
        /// 应收信息内表
        /// </summary>
        private string creditARTmpTable;

        /// <summary>
        /// 系统参数
        /// </summary>
        private CreditSystemParam creditSysParam;

        /// <summary>
        /// Extended view of the bill being read in NewLoadData; it is reassigned for every bill, so
        /// after the loop it holds only the last one.
        /// </summary>
        public ExtendedDataEntitySet dataEntitySet;

        /// <summary>
        /// 信用释放单设置界面
        /// </summary>
        public DynamicObject ThisBillCreditSet;
        /// <summary>
        /// 占用额度
        /// </summary>
        private DynamicObjectCollection creditOccupyAmount;

        /// <summary>
        /// 月结压批信息
        /// </summary>
        List<MonthAndPressussControl> lstMAPCInfo = new List<MonthAndPressussControl>();
        /// <summary>
        /// Result of PrepareData as computed in PreparePropertys; when false no field keys are
        /// added. DoActionBatch works with its own local value instead of this field.
        /// </summary>
        private bool isThisNeedpressbatch = true;
        public override int ActionPoint
        {
            get { return 1; }
        }

        public override bool SupportActionPoint
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true; the checks are done in DoActionBatch over the array e.DataEntities.
        /// </summary>
        public override bool RequestBatchProcess
        {

            get
            {
                return true;
            }
        }

        /// <summary>
        /// Adds the bill fields that NewLoadData reads later. Each ThisBillCreditSet column holds
        /// the key of a field on this form; empty keys are dropped by AddFieldKey.
        /// </summary>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            // Assigned before PrepareData because PrepareData and the later SQL parameters depend
            // on it.
            formId = FullBusinessInfo.GetForm().Id;

            //读取信用组织的设置值
            isThisNeedpressbatch = PrepareData(Context, formId);
            // Returning here leaves fieldKeys unchanged; DoActionBatch repeats the same check and
            // also stops, so no missing field is ever read.
            if (!isThisNeedpressbatch)
            {
                return;
            }
            //注入单据的某些字段
            if (!ObjectUtils.IsNullOrEmpty(ThisBillCreditSet))
            {
                // Both FCUSTID and FCUSTITEMID are requested because NewLoadData falls back to the
                // FCUSTITEMID key when the FCUSTID key is blank.
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FCUSTID"]));//客户
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FBILLTYPEID"]));//业务类型
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FDEPTID"]));//业务部门

                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FORGID"]));//业务组织
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FDATE"]));//业务日期

                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FSALERID"]));//职员
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FSALEGROUPID"]));//业务员小组

                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FBASEUNITID"]));//业务单位
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FCURRENCYID"]));//币别

                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FBASEUNITQTY"]));//数量
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FAMOUNT"]));//金额
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FSRCTYPE"]));//来源类型
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FMATERIALID"]));//物料
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FCUSTITEMTYPE"]));//挂钩对象类型
                AddFieldKey(fieldKeys, Convert.ToString(ThisBillCreditSet["FCUSTITEMID"]));//挂钩对象
                // These keys are added by literal name rather than through the setting row.
                AddFieldKey(fieldKeys, "FCashSale");//现款
                AddFieldKey(fieldKeys, "FSetAccountType");//结算方式
                AddFieldKey(fieldKeys, "FPURPOSEID");
            }
        }

        /// <summary>
        /// The order of steps matters. PrepareData reloads ThisBillCreditSet and creditSysParam.
        /// NewLoadData fills lstMAPCInfo and reads the earlier prompt answers. Only after both can
        /// the two checks decide whether to throw. If either check throws, base.DoActionBatch is
        /// not reached.
        /// </summary>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            // Recomputed as a local rather than read from the field, so the setting row and system
            // parameters are loaded again for this call.
            bool isThisNeedpressbatch = PrepareData(Context, formId);
            if (!isThisNeedpressbatch)
            {
                return;
            }
            NewLoadData(e);
            checkPresussBatch(e);
            checkCreidtMonthControl(e);

            base.DoActionBatch(e);
        }

        /// <summary>
        /// 预先提取数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private bool PrepareData(Context ctx, string formId)
        {
            // Returns true only when all three steps pass. IsCreditBillByTable also sets
            // ThisBillCreditSet, and LoadSystemParamData also sets creditSysParam, so both are
            // fresh whenever this returns true.
            bool result = true;
            //表名，如果不是信用释放的业务表，则直接返回，不必检查有哪些信用检查规则是压批次数和月结控制
            if (!IsCreditBillByTable(ctx, formId))
            {
                result = false;
                return result;
            }
            //没有开启信用控制，也不用处理
            if (!LoadSystemParamData())
            {
                result = false;
                return result;
            }
            // Counts entries of rules with FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A' where either
            // flag is '1'. The query is not limited to this form or bill type, so one such rule
            // anywhere enables the checks.
            string sql = string.Format("SELECT COUNT(1) \r\n" +
                            "FROM T_CRE_CHECKRULEENTRY T1 \r\n" +
                            "JOIN T_CRE_CHECKRULE T2 ON T1.FID = T2.FID\r\n" +
                            "WHERE T2.FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' " +
                            "AND (T1.FPRESSUSSBATCH='1' OR T1.FMONTHLYBALANCE = '1' )");

            // Defaults to 0 when nothing is returned, which gives false.
            int cnt = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
            //不存在需要监控压批次数和月结超标的信用检查规则，返回
            result = cnt > 0;
            return result;
        }

        /// <summary>
        /// Keeps fieldKeys free of blanks and repeats, so setting columns that are empty or repeat
        /// another column add nothing.
        /// </summary>
        private void AddFieldKey(List<string> fieldKeys, string key)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key) &&
                !fieldKeys.Contains(key))
            {
                fieldKeys.Add(key);
            }
        }

        /// <summary>
        /// 压批超标，弹窗提示
        /// </summary>
        /// <param name="e"></param>
        private void checkPresussBatch(AppBusinessServiceArgs e)
        {
            //是单据全部执行成功后才提示
            if (!IsCreditNeedTip)
            {
                // Runs only while IsCreditNeedTip is false. The entries come from
                // NewSetMonthConctrolBalance; when none is over the limit, the method returns and
                // the operation continues.
                List<MonthAndPressussControl> lstPresussControlInfos = lstMAPCInfo.Where(p => p.isOverPressussBatch).ToList();
                if (lstPresussControlInfos.Count() > 0)
                {
                    // The sponsor id links this exception to the interaction flag that
                    // GetWarningTipsOkData looks up on the repeated call. Throwing also stops
                    // DoActionBatch before checkCreidtMonthControl and the base call.
                    var innerEx = new KDInteractionException(base.Option, CreditExceptionInteractionSponsor);
                    innerEx.InteractionContext.IsInteractive = true;
                    innerEx.InteractionContext.SupportMobile = true;
                    innerEx.InteractionContext.FormShowParameter = new DynamicFormShowParameter();

                    innerEx.InteractionContext.SimpleMessage = ResManager.LoadKDString("信用压批超标,是否继续完成操作？", "0044139030032958", SubSystemType.SCM);

                    innerEx.InteractionContext.Context = this.Context;
                    innerEx.InteractionContext.InteractionFormId = PressussBatch.CreditExceptionInteractionSponsor;
                    // The over-limit entries reach the prompt form as the complex parameter
                    // "lstPresussControlInfos".
                    innerEx.InteractionContext.FormShowParameter.CustomComplexParams.Add("lstPresussControlInfos", lstPresussControlInfos.Distinct().ToList());
                    // ControlLevel is "2" when IsCreditPBAndMCBusinessTermination is on and "1"
                    // otherwise; only the prompt form reads it.
                    innerEx.InteractionContext.FormShowParameter.CustomParams.Add("ControlLevel", creditSysParam.IsCreditPBAndMCBusinessTermination ? "2" : "1");
                    innerEx.InteractionContext.FormShowParameter.FormId = PressussBatch.CreditExceptionInteractionSponsor;
                    throw innerEx;
                }
            }
        }
        /// <summary>
        /// 月结超标，弹窗提示
        /// </summary>
        /// <param name="e"></param>
        private void checkCreidtMonthControl(AppBusinessServiceArgs e)
        {
            //是单据全部执行成功后才提示
            if (!isReturnMonthControl)
            {
                // Same flow as checkPresussBatch, but for entries flagged isOverMonthBlance, gated
                // by isReturnMonthControl and keyed by "Cre_MonthControlCheck". Because
                // checkPresussBatch runs first, this prompt appears only when the press batch
                // check did not throw.
                List<MonthAndPressussControl> lstMonthControlInfos = lstMAPCInfo.Where(p => p.isOverMonthBlance).ToList();
                if (lstMonthControlInfos.Count() > 0)
                {
                    var innerEx = new KDInteractionException(base.Option, "Cre_MonthControlCheck");
                    innerEx.InteractionContext.IsInteractive = true;
                    innerEx.InteractionContext.SupportMobile = true;
                    innerEx.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
                    innerEx.InteractionContext.SimpleMessage = ResManager.LoadKDString("信用月结超标,是否继续完成操作？", "0044139030032960", SubSystemType.SCM);
                    innerEx.InteractionContext.Context = this.Context;
                    innerEx.InteractionContext.InteractionFormId = "Cre_MonthControlCheck";

                    innerEx.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
                    // The over-limit entries are passed under the key "lstMonthControlInfos".
                    innerEx.InteractionContext.FormShowParameter.CustomComplexParams.Add("lstMonthControlInfos", lstMonthControlInfos.Distinct().ToList());
                    innerEx.InteractionContext.FormShowParameter.CustomParams.Add("ControlLevel", creditSysParam.IsCreditPBAndMCBusinessTermination ? "2" : "1");
                    innerEx.InteractionContext.FormShowParameter.FormId = "Cre_MonthControlCheck";
                    throw innerEx;
                }
            }
        }

        private DynamicObjectCollection isMonthConctrolBalance(Context ctx, List<long> custID, List<long> orgID)
        {
            // Stays null when either list is empty, so callers get null rather than an empty
            // collection.
            DynamicObjectCollection monthList = null;
            //取当前日期
           
            ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            // The month comes from the server's system time, not from any bill date.
            DateTime sysDateTime = timeService.GetSystemDateTime(ctx);
            if (custID.Count() > 0 && orgID.Count() > 0)
            {
                string month = "";
                string year = "";
                // Picks the previous month as strings for FYEAR and FMONTH. For example, system
                // month 7 gives month "6" in the same year, and month 1 gives "12" of the year
                // before.
                if (sysDateTime.Month == 1)//年初，上月为12月
                {
                    month = "12";
                    year = (sysDateTime.Year - 1).ToString();
                }
                else
                {
                    month = Convert.ToString(sysDateTime.Month - 1);//当前月减去1
                    year = Convert.ToString(sysDateTime.Year);
                }

                // Ids are deduplicated and passed as BTIdList parameters, which fn_StrSplit turns
                // into row sets inside the SQL.
                SqlParam[] para = new SqlParam[] { new SqlParam("@BTIdCustGT",KDDbType.BTIdList, custID.Distinct().ToArray()),
                                                    new SqlParam("@BTIdOrgT", KDDbType.BTIdList, orgID.Distinct().ToArray()),
                                                    new SqlParam("@Year", KDDbType.String, year),
                                                    new SqlParam("@Month", KDDbType.String, month)
                                                    };
                int ObjCustCount = custID.Distinct().Count();
                // fCustIDSQL expands @BTIdOrgT and is placed on A.FORGID; fOrgIDSQL expands
                // @BTIdCustGT and is placed on A.FOBJECTID. The result is that organization ids
                // filter FORGID and customer ids filter FOBJECTID.
                string fCustIDSQL = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@BTIdOrgT,',',1))  ss)", ObjCustCount.ToString());

                int orgIDSQL = orgID.Distinct().Count();
                string fOrgIDSQL = string.Format("(select /*+ cardinality(sd {0})*/fid from TABLE(fn_StrSplit(@BTIdCustGT,',',1))  sd)", orgIDSQL.ToString());

                // Returns FORGID, FOBJECTID and FOVERPROOF for every org and customer pair that
                // has a row for the previous month.
                string sql = string.Format("SELECT FORGID,FOBJECTID,FOVERPROOF FROM T_CRE_MONTHCONTROL A\r\n" +
                                                    "WHERE A.FORGID in {0}\r\n" +
                                                    "AND A.FOBJECTID in {1} AND A.FYEAR=@Year AND A.FMONTH=@Month", fCustIDSQL, fOrgIDSQL);

                monthList = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, para);
            }
            return monthList;
        }

        /// <summary>
        /// 待计算已占用额度
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetCreditObjectAndCheckRule(Context txt, string formId)
        {
            // Builds the quoted bill type list and doubles single quotes so a value cannot end the
            // literal. For example, ids a and b give 'a','b'.
            StringBuilder sb = new StringBuilder(); //存储前面的SQL语句片段


            int i;
            for (i = 0; i < lstBillTypeId.Count; i++)
            {
                sb.Append("'" + Convert.ToString(lstBillTypeId[i]).Replace("'", "''") + "'");
                if (i != lstBillTypeId.Count - 1)
                {
                    sb.Append(",");
                }
            }
            // Adding 0 keeps "in ({4})" from being empty. Archives with FDEPTID 0 match anyway
            // through the first part of that condition.
            if (lstSaleDeptId.Count == 0)
            {
                lstSaleDeptId.Add(0);
            }
            // Joining one string returns it unchanged, so BilltyStr is simply the text built in
            // sb.
            string BilltyStr = string.Join(",", sb.ToString());

            // Customer and department ids are longs written directly into the SQL text.
            string custID = string.Join(",", lstCustId);//客户
            string DeptIDStr = string.Join(",", lstSaleDeptId);//部门

            // Reads archive entries for these customers whose rule matches this form and a listed
            // bill type or the fixed bill type id, or whose check rule id equals the fixed number.
            // When FISCHECKDATE is '0', the entry amount, the timestamp literal passed as {5}, and
            // period 0 are used; otherwise the values come from T_CRE_CUSTARCHIVESDETAIL.
            // Temporary archive data t3 is left-joined on object, org, type and department,
            // limited to rows with status 'A', document status 'C' and forbid status 'A'.
            string fsql = string.Format("select  a.FORGID,a.FDEPTID,a.FOBJECTTYPE,\r\n" +
                      "b.FENTRYID,b.FOBJECTID, b.FCREDITSTATUS,b.FCURRENCYID, b.FCheckRuleId,\r\n" +
		              "tcl.FBILLTYPEID ,tcl.FBILLFORMID,tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,tcl.FMONTHLYBALANCE,tcl.FPRESSUSSBATCH,\r\n" +
	                  "CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE c.FSUBCREDITAMOUNT END FCREDITAMOUNT,\r\n" +
                      "CASE WHEN a.FISCHECKDATE = '0' THEN {5} ELSE c.FSUBEFFECTIVEDATE END FEFFECTIVEDATE,\r\n" +
                      "CASE WHEN a.FISCHECKDATE = '0' THEN 0 ELSE c.FSUBCHECKPERIOD END FCHECKPERIOD,\r\n" +
                      "t3.FTMPCREDITAMOUNT,t3.FTMPEFFECTIVEDATE, t3.FROWINVALIDDATE\r\n" +
		              "FROM T_CRE_CUSTARCHIVES a \r\n" +
		              "join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID\r\n" +
                      "left join T_CRE_CUSTARCHIVESDETAIL c on b.FENTRYID=c.FEntryID\r\n" +
		              "join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID\r\n" +
                      "left join ( select  e.FROWINVALIDDATE,e.FEFFECTIVEDATE as FTMPEFFECTIVEDATE,e.FCREDITAMOUNT as FTMPCREDITAMOUNT,d.fobjecttype,d.FORGID,e.fobjectid,d.FDEPTID from T_CRE_TMPCUSTARCHIVES d  \r\n" +
			            "inner join T_CRE_TMPCUSTARCHIVESENTRY e on e.FID=d.fid \r\n" +
                            "where e.FROWAUDITSTATUS = 'A'   AND d.FDOCUMENTSTATUS ='C' AND d.FFORBIDSTATUS = 'A' ) t3 on t3.FOBJECTID=b.FOBJECTID and t3.FORGID=a.FORGID  and t3.FOBJECTTYPE=a.FOBJECTTYPE  and t3.FDEPTID=a.FDEPTID \r\n" +
                      "where b.FROWAUDITSTATUS='A' and ((tcl.FBILLFORMID=@FormId \r\n" +
		                            "and ( tcl.FBILLTYPEID in ({0}) or tcl.FBILLTYPEID='{1}')) or b.FCheckRuleId={2})\r\n" +
				                    "and (a.fobjecttype='BD_Customer' AND b.FOBJECTID in ({3}))\r\n" +
		                            "and (a.fdeptid = 0 OR a.fdeptid in ({4}))", BilltyStr, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3", 10147, custID, DeptIDStr, "{ts'2100-01-01'}");

            // Only the form id is passed as a parameter; everything else is already part of the
            // text.
            SqlParam[] para = new SqlParam[] { new SqlParam("@FormId", KDDbType.String, formId) };
            return DBUtils.ExecuteDynamicObject(txt, fsql, null, null, CommandType.Text, para);
        }

        private DynamicObjectCollection getArRecieveCount(Context txt, List<long> CustId, List<long> orgID)
        {
            // Stays null when either list is empty.
            DynamicObjectCollection ArRecieveList = null;
            if (CustId.Count() > 0 && orgID.Count() > 0)
            {
                SqlParam[] para = new SqlParam[] { new SqlParam("@BTIdCustGT",KDDbType.BTIdList, CustId.Distinct().ToArray()),
                                                    new SqlParam("@BTIdOrgT", KDDbType.BTIdList, orgID.Distinct().ToArray())};

                string custIDSql = string.Format("/*+ cardinality(C {0})*/ ", CustId.Distinct().Count().ToString());
                string orgIDSql = string.Format("/*+ cardinality(G {0})*/ ", orgID.Distinct().Count().ToString());
                // Counts receivables with written-off status A or B and document status 'C',
                // grouped by customer master id and settlement org. The bill's customer is mapped
                // to its master through T_BD_CUSTOMER.
                string revsql = string.Format("SELECT count(A.FID)AS ArCount,t2.FMASTERID,A.FSETTLEORGID from T_AR_RECEIVABLE A\r\n" +
                                        "JOIN  T_BD_CUSTOMER t2 on A.FCUSTOMERID=t2.FCustID\r\n" +
                                        "WHERE A.FWRITTENOFFSTATUS IN('A','B') \r\n" +
                                        "AND t2.FMASTERID in (SELECT {0}FID FROM TABLE(fn_StrSplit(@BTIdCustGT,',',1)) C) AND A.FDOCUMENTSTATUS='C'\r\n" +
                                        "AND A.FSETTLEORGID in (SELECT {1}FID FROM TABLE(fn_StrSplit(@BTIdOrgT,',',1)) G) GROUP BY t2.FMASTERID,A.FSETTLEORGID", custIDSql, orgIDSql);


                ArRecieveList = DBUtils.ExecuteDynamicObject(txt, revsql, null, null, CommandType.Text, para);
            }
            return ArRecieveList;
        }

        /// <summary>
        /// 获取询问提示的值
        /// </summary>
        private void GetWarningTipsOkData()
        {
            // Both flags are reset first, so with no Option or no stored answer the checks will
            // prompt.
            IsCreditNeedTip = false;
            isReturnMonthControl = false;
            InteractionFormResult rt = null;
            if (Option != null)
            {
                //信用超阈值询问
                if (Option.HasInteractionFlag(CreditExceptionInteractionSponsor))
                {
                    // The flag is present only after the user has answered a prompt thrown with
                    // this sponsor id.
                    rt = Option.GetInteractionFlag(CreditExceptionInteractionSponsor).FormResult as InteractionFormResult;
                    // A bool in ReturnData decides the flag, so an answer of false leaves it false
                    // and the prompt is thrown again. A result without return data counts as true.
                    if (!ObjectUtils.IsNullOrEmpty(rt) && !ObjectUtils.IsNullOrEmpty(rt.ReturnData))
                    {
                        this.IsCreditNeedTip = (bool)rt.ReturnData;
                    }
                    else
                    {
                        IsCreditNeedTip = true;
                    }

                }
                //月结超阈值询问
                if (Option.HasInteractionFlag("Cre_MonthControlCheck"))
                {
                    // Same handling for the month control prompt, keyed by
                    // "Cre_MonthControlCheck".
                    rt = Option.GetInteractionFlag("Cre_MonthControlCheck").FormResult as InteractionFormResult;
                    if (!ObjectUtils.IsNullOrEmpty(rt) && !ObjectUtils.IsNullOrEmpty(rt.ReturnData))
                    {
                        this.isReturnMonthControl = (bool)rt.ReturnData;
                    }
                    else
                    {
                        isReturnMonthControl = true;
                    }
                }
            }
        }

        /// <summary>
        /// 创建临时表，统计已占用额度
        /// </summary>
        void createTmpArOccupyAmount()
        {
            // The scope keeps one session for creating, filling, reading and dropping the session
            // temp table.
            using (SessionScope scope = new SessionScope()) // 创建临时表使用的scope
            {

                // 创建临时表
                this.creditARTmpTable = CreditUtils.CreateCreditARTmpTable(this.Context);
                //插入数据
                UpdateCreditOccupyAmount(this.Context, this.creditARTmpTable);
                // The whole table is copied into creditOccupyAmount, ordered by FOBJECTTYPE,
                // before it is dropped. Anything that reads it later uses this in-memory copy.
                string sql = "select * from " + this.creditARTmpTable + " order by FOBJECTTYPE";
                creditOccupyAmount = DBUtils.ExecuteDynamicObject(Context, sql);
                DBUtils.DropSessionTemplateTable(Context, this.creditARTmpTable);
            }
        }

        /// <summary>
        /// 新的加载数据方式
        /// </summary>
        /// <param name="e"></param>
        private void NewLoadData(AppBusinessServiceArgs e)
        {
            // info is replaced by the args' BusinessInfo, which every FormDataReadUtil call below
            // uses.
            info = e.BusinessInfo;
            ExtendedDataEntity[] datainfo = e.DataEntities;
            DynamicObject[] objs = datainfo.Select(p => p.DataEntity).ToArray();

            foreach (var obj in objs)
            {
                // Template for this bill holding customer, bill type, department, org and date; it
                // is cloned once for each matching archive row.
                MonthAndPressussControl mapInfo = new MonthAndPressussControl();
                // Loads the extended data of this single bill so that field keys can be resolved
                // against it.
                dataEntitySet = FormDataReadUtil.LoadExtendedData(info, obj);
                long objectCustId = 0;//业务对象
                // The setting row holds field keys, not values. When the FCUSTID key is blank, the
                // FCUSTITEMID key is used instead.
                string custKeyStr = ThisBillCreditSet["FCUSTID"].ToString();//客户
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(custKeyStr))
                {
                    custKeyStr = ThisBillCreditSet["FCUSTITEMID"].ToString();
                }
                // If the field is empty or not a DynamicObject, the customer id stays 0.
                DynamicObject custObj = FormDataReadUtil.GetValue(info, custKeyStr, dataEntitySet) as DynamicObject;
                if (custObj != null)
                {
                    // Uses the "msterId" id when the object type has a "msterID" property,
                    // otherwise its own Id. Archive FOBJECTID is compared to this value.
                    if (custObj.DynamicObjectType.Properties.Contains("msterID"))
                    {
                        objectCustId = FormDataReadUtil.GetDynamicObjectId(custObj, "msterId");
                    }
                    else
                    {
                        objectCustId = FormDataReadUtil.GetDynamicObjectId(custObj, "Id");
                    }
                }
                mapInfo.objectCustID = objectCustId;
                // Added even when it is 0, so lstCustId holds one value per bill.
                lstCustId.Add(objectCustId);


                //业务类型名称
                DynamicObject BusinessObj = FormDataReadUtil.GetValue(info, ThisBillCreditSet["FBILLTYPEID"].ToString(), dataEntitySet) as DynamicObject;
                // Stays empty when the bill has no bill type; @BillTypeId is then an empty string.
                string BilltyID = "";
                if (BusinessObj != null)
                {
                    BilltyID = BusinessObj["Id"].ToString();
                    mapInfo.BillypeID = BilltyID;
                    lstBillTypeId.Add(BilltyID);
                }

                //部门
                DynamicObject saleDeptObj = FormDataReadUtil.GetValue(info, ThisBillCreditSet["FDEPTID"].ToString(), dataEntitySet) as DynamicObject;
                // Stays 0 when there is no department. The archive query then matches only
                // archives with FDEPTID 0.
                long deptID = 0;//业务对象
                if (saleDeptObj != null)
                {
                    if (saleDeptObj.DynamicObjectType.Properties.Contains("msterID"))
                    {
                        deptID = FormDataReadUtil.GetDynamicObjectId(saleDeptObj, "msterId");
                    }
                    else
                    {
                        deptID = FormDataReadUtil.GetDynamicObjectId(saleDeptObj, "Id");
                    }

                    mapInfo.deptID = deptID;
                    lstSaleDeptId.Add(deptID);
                }

                DynamicObject orgObj = FormDataReadUtil.GetValue(info, ThisBillCreditSet["FORGID"].ToString(), dataEntitySet) as DynamicObject;
                long orgID = 0;
                // Used for scope '2' archives; it stays 0 when the org has no ParentOrg.
                long parentOrgID = 0;
                if (orgObj != null)
                {
                    orgID = Convert.ToInt64(orgObj["Id"]);
                    DynamicObject parentOrgObj = orgObj["ParentOrg"] as DynamicObject;
                    if (parentOrgObj != null)
                    {
                        parentOrgID = Convert.ToInt64(parentOrgObj["Id"]);
                    }
                    mapInfo.orgID = orgID;
                    lstSaleOrgId.Add(orgID);
                }

                // Convert.ToDateTime on null gives DateTime.MinValue. This date selects the
                // accounting period in NewSetMonthConctrolBalance.
                mapInfo.billDate = Convert.ToDateTime(FormDataReadUtil.GetValue(info, ThisBillCreditSet["FDATE"].ToString(), dataEntitySet));
                // Scope filter: for '3' the archive org must equal the bill org, for '2' it must
                // equal the parent org, and '1' matches any org. Only rows with row status 'A' and
                // at least one of FMONTHLYBALANCE or FPRESSUSSBATCH set to '1' are read.
                string sqlStruct = string.Format("SELECT  A.FORGID,A.FDEPTID,A.FOBJECTTYPE,A.FCTRLSCOPE,\r\n" +
                      "B.FENTRYID,B.FOBJECTID, B.FCREDITSTATUS,B.FCURRENCYID, B.FCHECKRULEID,B.FCREDITAMOUNT,\r\n" +
		              "TCL.FBILLTYPEID ,TCL.FBILLFORMID,TCL.FCHECKAMOUNT FCHECKCREDITAMOUNT,TCL.FMONTHLYBALANCE,TCL.FPRESSUSSBATCH,B.FPRESSBATCHCOUNT\r\n" +
		              "FROM T_CRE_CUSTARCHIVES A \r\n" +
		              "JOIN T_CRE_CUSTARCHIVESENTRY B ON A.FID=B.FID\r\n" +
		              "JOIN T_CRE_CHECKRULEENTRY TCL ON B.FCHECKRULEID = TCL.FID\r\n" +
                      "WHERE B.FROWAUDITSTATUS='A' AND ((TCL.FBILLFORMID=@FormId AND ( TCL.FBILLTYPEID = @BillTypeId OR TCL.FBILLTYPEID='{0}')) OR B.FCHECKRULEID={1})\r\n" +
				                    "AND (A.FOBJECTTYPE='BD_Customer' AND B.FOBJECTID ={2})\r\n" +
		                            "AND (A.FDEPTID = 0 OR A.FDEPTID= {3})\r\n" +
                                    "AND (TCL.FMONTHLYBALANCE='1' OR TCL.FPRESSUSSBATCH = '1') \r\n" +
                                    "AND ((A.FORGID = {4} AND A.FCTRLSCOPE='3') OR  (A.FORGID = {5} AND A.FCTRLSCOPE='2')   OR ( A.FCTRLSCOPE='1') )",
                                        "8F7BFAF1AB0A4DCFBCE09A540F19C5C3", 10147, objectCustId, deptID, orgID, parentOrgID);

                SqlParam[] structParams = new SqlParam[] { new SqlParam("@FormId", KDDbType.String, this.formId),
                                                            new SqlParam("@BillTypeId", KDDbType.String, BilltyID) };
                DynamicObjectCollection archeiveList = DBUtils.ExecuteDynamicObject(e.Context, sqlStruct, null, null, CommandType.Text, structParams);
                // A bill without matching archive rows adds nothing to lstMAPCInfo and can never
                // be flagged.
                if (!ObjectUtils.IsNullOrEmpty(archeiveList) && archeiveList.Count() > 0)
                {
                    foreach (DynamicObject arch in archeiveList)
                    {
                        MonthAndPressussControl mapdetail = new MonthAndPressussControl();
                        // Clone gives each archive row its own copy, so per-row fields below do
                        // not leak between rows of the same bill.
                        mapdetail = mapInfo.Clone();
                        mapdetail.currencyID = Convert.ToInt64(arch["FCURRENCYID"]);
                        mapdetail.creditAmount = Convert.ToDecimal(arch["FCREDITAMOUNT"]);
                        mapdetail.checkRuleID = Convert.ToInt64(arch["FCheckRuleId"]);
                        mapdetail.monthBlance = Convert.ToString(arch["FMONTHLYBALANCE"]) == "1" ? true : false;
                        mapdetail.pressussBatch = Convert.ToString(arch["FPRESSUSSBATCH"]) == "1" ? true : false;

                        mapdetail.objectType = Convert.ToString(arch["FOBJECTTYPE"]);
                        // deptID is overwritten with the archive's own value. CreditOrgID is the
                        // archive org, while orgID keeps the bill org used for the period lookup.
                        mapdetail.deptID = Convert.ToInt64(arch["FDeptId"]);
                        mapdetail.CreditOrgID = Convert.ToInt64(arch["FORGID"]);
                        mapdetail.CreditCtrlScope = Convert.ToString(arch["FCTRLSCOPE"]);
                        mapdetail.ArchiveEntryId = Convert.ToInt64(arch["FENTRYID"]);
                        string strPressCount = Convert.ToString(arch["FPRESSBATCHCOUNT"]);
                        // Falls back to 2 when FPRESSBATCHCOUNT is empty or not an integer. For
                        // example, "3" gives 3 and "" gives 2.
                        int pressCount = 2;
                        if (StringUtils.IsInt(strPressCount))
                        {
                            pressCount = Convert.ToInt32(strPressCount);
                        }
                        mapdetail.PressBatchCount = pressCount;
                        // Flags are set before the entry is added, so checkPresussBatch and
                        // checkCreidtMonthControl see final values.
                        NewSetMonthConctrolBalance(Context, mapdetail);
                        lstMAPCInfo.Add(mapdetail);
                    }
                }
            }
            // Answers are read after all bills are processed and before the checks run in
            // DoActionBatch.
            GetWarningTipsOkData();
        }

        /// <summary>
        /// 最新月结超标及压批次数管控判断
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mAPControlinfo"></param>
        /// <returns></returns>
        private void NewSetMonthConctrolBalance(Context ctx, MonthAndPressussControl mAPControlinfo)
        {
            #region 生成导航SQL
            // Looks up the accounting calendar of the bill org through the default accounting
            // system and its default accounting policy.
            string sql = string.Format("SELECT T4.FACCTCALENDARID\r\n" +
                                                "FROM T_ORG_ACCOUNTSYSTEM T1\r\n" +
                                                "JOIN T_ORG_ACCTSYSENTRY T2 ON T1.FACCTSYSTEMID = T2.FACCTSYSTEMID\r\n" +
                                                "JOIN T_ORG_ACCTSYSDETAIL T3 ON T2.FENTRYID = T3.FENTRYID\r\n" +
                                                "JOIN T_FA_ACCTPOLICY T4 ON T2.FDEFACCTPOLICY = T4.FACCTPOLICYID\r\n" +
                                                "WHERE T3.FSUBORGID = {0} AND T1.FISDEFAULT = '1' ", mAPControlinfo.orgID);
            // 0 means no calendar was found.
            long accountCalendarID = DBUtils.ExecuteScalar<long>(ctx, sql, 0);
            // With a calendar, the period is taken from that calendar. Without one, the first
            // period in T_BD_ACCOUNTPERIOD that covers the date is used, whatever calendar it
            // belongs to.
            if (accountCalendarID > 0)
            {
                //有导航
                sql = string.Format("SELECT FYEAR,FPERIOD\r\n" +
                                    "FROM T_BD_ACCOUNTPERIOD WHERE  FID={0}  AND FPERIODSTARTDATE<= {1} AND FPERIODENDDATE >={1} ", accountCalendarID, DateTimeFormatUtils.ToKSQlFormat(mAPControlinfo.billDate.Date));
            }
            else
            {
                //无导航
                sql = string.Format("SELECT FYEAR,FPERIOD\r\n" +
                                    "FROM T_BD_ACCOUNTPERIOD WHERE  FPERIODSTARTDATE<= {0} AND FPERIODENDDATE >={0} ", DateTimeFormatUtils.ToKSQlFormat(mAPControlinfo.billDate.Date));
            }

            // Takes the first returned row; there is no ORDER BY.
            DynamicObject result = DBUtils.ExecuteDynamicObject(ctx, sql).FirstOrDefault();
            string month = "";
            string year = "";
            // When no period row is found, the calendar year and month of the bill date are used.
            long yearTmp = 0, monthTmp = 0;//Datetime没有默认值，给了0
            yearTmp = mAPControlinfo.billDate.Year;//当前年
            monthTmp = mAPControlinfo.billDate.Month;//当前月

            if (!ObjectUtils.IsNullOrEmpty(result))
            {
                yearTmp = Convert.ToInt64(result["FYEAR"]);
                monthTmp = Convert.ToInt64(result["FPERIOD"]);
            }
            #endregion

            // Steps back one period. For example, period 7 of year N gives year N and month "6",
            // while period 1 gives "12" of N-1. The <= also sends a 0 to December.
            if (monthTmp <= 1)//年初，上月为12月
            {
                month = "12";
                year = (yearTmp - 1).ToString();
            }
            else
            {
                month = Convert.ToString(monthTmp - 1);//当前月减去1
                year = Convert.ToString(yearTmp);
            }

            // Both flags are reset so that an entry not checked below stays unflagged.
            mAPControlinfo.isOverMonthBlance = false;
            mAPControlinfo.isOverPressussBatch = false;
            //达到月结控制
            if (mAPControlinfo.monthBlance == true)
            {
                // Reads FOVERPROOF for the archive org, the customer, the previous period and the
                // archive's control scope.
                sql = string.Format("SELECT FOVERPROOF FROM T_CRE_MONTHCONTROL A\r\n" +
                                        "WHERE A.FORGID = {0}\r\n" +
                                        "    AND A.FOBJECTID = {1} AND A.FYEAR={2} AND A.FMONTH={3}\r\n" +
                                        "    AND A.FCTRLSCOPE = @CtrlScope  ", mAPControlinfo.CreditOrgID, mAPControlinfo.objectCustID, year, month);
                SqlParam[] scopeParams = new SqlParam[] { new SqlParam("@CtrlScope", KDDbType.String, mAPControlinfo.CreditCtrlScope ?? "") };
                // Defaults to "0" when there is no row, so a missing row means not over.
                string FOVERPROOF = DBUtils.ExecuteScalar<string>(ctx, sql, "0", scopeParams);
                if (FOVERPROOF == "1")
                {
                    mAPControlinfo.isOverMonthBlance = true;
                }
            }
            //达到压批次数
            if (mAPControlinfo.pressussBatch == true)
            {
                // Scope '1' counts the customer's receivables in any org. Scope '2' counts those
                // whose sale org's parent is the archive org. Any other scope counts those whose
                // sale org equals the archive org. All three count only written-off status A or B,
                // FSETACCOUNTTYPE not '2', FCASHSALE '0' and document status 'C'.
                if (mAPControlinfo.CreditCtrlScope == "1")
                {
                    sql = string.Format("SELECT COUNT(A.FID) AS ARCOUNT  FROM T_AR_RECEIVABLE A\r\n" +
                                            "JOIN  T_BD_CUSTOMER T2 ON A.FCUSTOMERID=T2.FCUSTID\r\n" +
                                            "WHERE A.FWRITTENOFFSTATUS IN('A','B') AND  A.FSETACCOUNTTYPE<>'2'  AND A.FCASHSALE = '0'\r\n" +
                                                "    AND T2.FMASTERID ={0} AND A.FDOCUMENTSTATUS='C'  ", mAPControlinfo.objectCustID);
                }
                else if (mAPControlinfo.CreditCtrlScope == "2")
                {
                    sql = string.Format("SELECT COUNT(A.FID) AS ARCOUNT  FROM T_AR_RECEIVABLE A\r\n" +
                                            "JOIN  T_BD_CUSTOMER T2 ON A.FCUSTOMERID=T2.FCUSTID\r\n" +
                                            "JOIN T_ORG_ORGANIZATIONS TORG ON A.FSALEORGID=TORG.FORGID\r\n" +
                                            "WHERE A.FWRITTENOFFSTATUS IN('A','B') AND  A.FSETACCOUNTTYPE<>'2'  AND A.FCASHSALE = '0'\r\n" +
                                            "AND  TORG.FPARENTID={0} AND T2.FMASTERID ={1} AND A.FDOCUMENTSTATUS='C'                                        \r\n", mAPControlinfo.CreditOrgID, mAPControlinfo.objectCustID);
                }
                else
                {
                    sql = string.Format("SELECT COUNT(A.FID) AS ARCOUNT FROM T_AR_RECEIVABLE A\r\n" +
                                            "JOIN  T_BD_CUSTOMER T2 ON A.FCUSTOMERID=T2.FCUSTID\r\n" +
                                            "WHERE A.FWRITTENOFFSTATUS IN('A','B') AND  A.FSETACCOUNTTYPE<>'2'  AND A.FCASHSALE = '0'\r\n" +
                                            "AND A.FSALEORGID = {0} AND T2.FMASTERID ={1} AND A.FDOCUMENTSTATUS='C'                                        \r\n", mAPControlinfo.CreditOrgID, mAPControlinfo.objectCustID);
                }
                int checkPressBatchCount = mAPControlinfo.PressBatchCount;
                int arNum = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
                // Reaching the limit already counts as over. For example, with PressBatchCount 2,
                // two open receivables flag the entry and one does not.
                if (arNum >= checkPressBatchCount)
                {
                    mAPControlinfo.isOverPressussBatch = true;
                }
            }
        }

        /// <summary>
        /// 获取压批次数
        /// </summary>
        /// <returns></returns>
        private int GetCheckPressBatchCount()
        {

            // Returns the constant 1 without reading any data.
            return 1;
        }
        public void UpdateCreditOccupyAmount(Context ctx, string creditARTmpTable)
        {
            // The customer and department lists go straight into IN clauses of the insert below.
            string custIDStr = string.Join(",", lstCustId);
            //用指定客户及部门来对供应商做筛选，以提高统计额度的效率(信用主体下做）
            string deptIDStr = string.Join(",", lstSaleDeptId);
            //对结果进行分组，用来控制内存表大小、内存，提高统计效率
            DBUtils.Execute(ctx, string.Format("DELETE {0}", creditARTmpTable));
            // Sums T_CRE_CREDITUSEDETAIL credit amounts per archive entry and usage currency.
            // FCurrencyId is the usage currency and FDestCurrencyId is the archive currency, so
            // one archive entry can produce one row per source currency.
            string sql = string.Format("INSERT INTO {0}(fctrlscope,FOrgId,FDeptId,FObjectType,FObjectId,FARCHIVEENTRYID,FCurrencyId,FDestCurrencyId,FAmountFor)\t\r\n" +
                         "SELECT t3.fctrlscope,t3.forgid,t3.fdeptid,t3.fobjecttype,t3.fobjectid,t3.FARCHIVEENTRYID,d.fcurrencyid,t3.fcurrencyid,sum(d.fcreditamount)\r\n" +
                         "FROM T_CRE_CREDITUSEDETAIL d \r\n" +
                         "JOIN (select a.fctrlscope,a.FORGID,a.FOBJECTTYPE,a.FDEPTID,b.FOBJECTID,b.FENTRYID as FARCHIVEENTRYID,b.FCURRENCYID  from T_CRE_CUSTARCHIVES a\r\n" +
                               "join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID where  (a.fdeptid = 0 OR a.fdeptid in ({1}))\r\n" +
                               "and  (a.fobjecttype='BD_Customer' AND b.FOBJECTID in ({2}))) t3 on d.FOrgID=t3.FOrgID  \r\n" +
                         "and d.FObjectType=t3.FObjectType and d.FObjectID=t3.FObjectID and t3.FARCHIVEENTRYID = d.FARCHIVEENTRYID\r\n" +
                         "GROUP BY t3.fctrlscope,t3.forgid,t3.fdeptid,t3.fobjecttype,t3.fobjectid,t3.FARCHIVEENTRYID,d.fcurrencyid,t3.fcurrencyid", creditARTmpTable, deptIDStr, custIDStr);
            DBUtils.Execute(ctx, sql);

            //转换币别收款冲销已占用额度
            TransferCurrencyAmount(ctx, creditARTmpTable);
        }

        private void TransferCurrencyAmount(Context ctx, string creditARTmpTable)
        {
            // 先更新一下源币别与目标币别相同的数据

            string sql = string.Format("UPDATE {0} AS T SET FDestAmountFor= FAmountFor WHERE FCurrencyId=FDestCurrencyId", creditARTmpTable);
            // Rows already in the archive currency copy the amount unchanged; the merge below only
            // handles rows whose currencies differ.
            DBUtils.Execute(ctx, sql);


            // The two statements differ only in the trailing semicolon after the MERGE, which is
            // left off on Oracle and kept for other databases.
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                // The rate comes from V_CRE_NEWRATE for the org's rate type. For example, an
                // amount of 100 at rate 7 gives 700. Rows without a matching rate keep a null
                // FDESTAMOUNTFOR.
                sql = string.Format("/*dialect*/ \r\n" +
                   "MERGE INTO {0} LT USING (SELECT T1.FCTRLSCOPE,T1.FORGID,T1.FDEPTID,T1.FOBJECTTYPE,T1.FOBJECTID,T1.FCURRENCYID,T1.FDESTCURRENCYID,\r\n" +
                "T1.FAMOUNTFOR,T3.FEXCHANGERATE\r\n" +
        "FROM {0} T1\r\n" +
        "JOIN V_ORG_ORGRATETYPE T2 ON T1.FORGID = T2.FORGID\r\n" +
        "JOIN V_CRE_NEWRATE T3 ON T2.FRATETYPEID=T3.FRATETYPEID AND T1.FCURRENCYID=T3.FCYFORID AND T1.FDESTCURRENCYID=T3.FCYTOID\r\n" +
        "WHERE T1.FCURRENCYID<>T1.FDESTCURRENCYID) TT ON (LT.FORGID=TT.FORGID \r\n" +
				"AND LT.FOBJECTTYPE=TT.FOBJECTTYPE AND LT.FOBJECTID=TT.FOBJECTID \r\n" +
				"AND LT.FCTRLSCOPE=TT.FCTRLSCOPE AND LT.FDEPTID=TT.FDEPTID\r\n" +
				"AND LT.FCURRENCYID=TT.FCURRENCYID \r\n" +
				"AND LT.FDESTCURRENCYID=TT.FDESTCURRENCYID)\r\n" +
"WHEN MATCHED THEN UPDATE SET LT.FDESTAMOUNTFOR = TT.FAMOUNTFOR*TT.FEXCHANGERATE", creditARTmpTable);
            }
            else
            {
                sql = string.Format("/*dialect*/ \r\n" +
                  "MERGE INTO {0} LT USING (SELECT T1.FCTRLSCOPE,T1.FORGID,T1.FDEPTID,T1.FOBJECTTYPE,T1.FOBJECTID,T1.FCURRENCYID,T1.FDESTCURRENCYID,\r\n" +
                "T1.FAMOUNTFOR,T3.FEXCHANGERATE\r\n" +
        "FROM {0} T1\r\n" +
        "JOIN V_ORG_ORGRATETYPE T2 ON T1.FORGID = T2.FORGID\r\n" +
        "JOIN V_CRE_NEWRATE T3 ON T2.FRATETYPEID=T3.FRATETYPEID AND T1.FCURRENCYID=T3.FCYFORID AND T1.FDESTCURRENCYID=T3.FCYTOID\r\n" +
        "WHERE T1.FCURRENCYID<>T1.FDESTCURRENCYID) TT ON (LT.FORGID=TT.FORGID \r\n" +
				"AND LT.FOBJECTTYPE=TT.FOBJECTTYPE AND LT.FOBJECTID=TT.FOBJECTID \r\n" +
				"AND LT.FCTRLSCOPE=TT.FCTRLSCOPE AND LT.FDEPTID=TT.FDEPTID\r\n" +
				"AND LT.FCURRENCYID=TT.FCURRENCYID \r\n" +
				"AND LT.FDESTCURRENCYID=TT.FDESTCURRENCYID)\r\n" +
"WHEN MATCHED THEN UPDATE SET LT.FDESTAMOUNTFOR = TT.FAMOUNTFOR*TT.FEXCHANGERATE;", creditARTmpTable);
            }

            DBUtils.Execute(ctx, sql);

            // A null FDestAmountFor left behind means no rate was found; the query then returns 1.
            sql = string.Format("SELECT 1 FROM {0} WHERE FDestAmountFor is null", creditARTmpTable);
            int checkNotExistsRateErr = DBUtils.ExecuteScalar<int>(ctx, sql, 0);

            if (checkNotExistsRateErr > 0)
            {
                // Collects every currency number pair that lacks a rate into the message, then
                // throws KDBusinessException, which aborts the whole operation.
                sql = string.Format("SELECT t2.FNUMBER,t3.FNUMBER from {0} t1\r\njoin t_BD_Currency t2 on t1.FCurrencyId = t2.FCURRENCYID \r\njoin t_BD_Currency t3 on t1.FDestCurrencyId = t3.FCURRENCYID \r\nWHERE t1.FDestAmountFor is null", creditARTmpTable);
                StringBuilder msg = new StringBuilder();
                using (IDataReader r = DBUtils.ExecuteReader(ctx, sql))
                {
                    while (r.Read())
                    {
                        msg.Append(string.Format(ResManager.LoadKDString("【{0}-{1}】",
                            "004001030001663",
                            Kingdee.BOS.Resource.SubSystemType.SCM,
                            new object[] { }), r.GetString(0), r.GetString(1)));
                    }
                }
                throw new KDBusinessException("",
                    string.Format(ResManager.LoadKDString("汇率体系缺少{0}的汇率算换，请检查汇率体系数据",
                    "004001030001666",
                    Kingdee.BOS.Resource.SubSystemType.SCM,
                    new object[] { }), msg.ToString()));
            }
        }

        /// <summary>
        /// 加载系统参数
        /// </summary>
        /// <returns></returns>
        private bool LoadSystemParamData()
        {
            // creditSysParam is assigned even when false is returned; checkPresussBatch and
            // checkCreidtMonthControl read it later for ControlLevel.
            creditSysParam = CreditUtils.LoadCreditSystemParamData(this.Context);
            if (ObjectUtils.IsNullOrEmpty(creditSysParam) || !creditSysParam.StartCreditCtrl)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断是否信用支持的单据
        /// </summary>
        /// <param name="formid">The formid.</param>
        public bool IsCreditBillByTable(Context ctx, string formId)
        {
            // The table name is written into the text, while the form id is a parameter; a null
            // form id is sent as an empty string.
            string sql = String.Format(@"SELECT * FROM {0} WHERE FBillFormId = @FormId", "T_CRE_CREDITBILLSET");
            SqlParam[] para = new SqlParam[] { new SqlParam("@FormId", KDDbType.String, formId ?? "") };
            DynamicObjectCollection creditBillSetCollection = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, para);
            if (creditBillSetCollection.Count == 0)
            {
                return false;
            }
            // When several setting rows exist for the form, only the first is kept.
            ThisBillCreditSet = creditBillSetCollection.FirstOrDefault();
            return true;
        }
    }
}
