/*
 * Computes, for each credit archive entry listed in a dimension temp table, how much receivable is
 * overdue and not yet written off, and stores that total in the archive temp table's
 * FOCCUPYOVERCREDIT column. UpdateCreditOverAmount first empties the AR temp table. It then runs
 * up to four INSERT…SELECT batches that collect overdue receivable plan rows and overdue
 * other-receivable bills matched to archive dimensions. Next it removes rows whose billing
 * customer matches a T_CRE_EXPARCHIVESENTRY row, converts currency through TransferCurrencyAmount,
 * and finally merges per-entry sums back. All steps share the temp-table names carried in args and
 * must run in this order, because each step reads what the previous one wrote.
 */
using System.Linq;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : IxbeNo.SCM.Contracts.ICreditService
    {
        /// <summary>
        /// Expects args to name three temp tables: dimensionTmpTable (input), creditARTmpTable
        /// (scratch) and creditArcheiveTmpTable (output). It also needs ARBillInfo and
        /// AROtherBillInfo, and a ListCreditSetting holding entries for both AR_receivable and
        /// AR_OtherRecAble. Each UNION branch is emitted only when its CRESysParam Ctrl* switch and
        /// the matching args Have* flag are both true. The method returns nothing; its only effects
        /// are the rows it writes into the two temp tables.
        /// </summary>
        public void UpdateCreditOverAmount(Kingdee.BOS.Context ctx, IxbeNo.SCM.Core.CRE.UpdateCreditArgs args)
        {
			// num is the dimension row count. Besides the early exit below, it is fed into every
			// SELECT's cardinality comment as {0}, which tells an Oracle-style optimizer to expect
			// that many t3 rows.
			long num = GetTableCount(ctx, args.dimensionTmpTable);
			if (num == 0L)
			{
				// On an empty dimension table, nothing below runs: the AR temp table is not
				// cleared and no FOCCUPYOVERCREDIT value is merged, so both keep whatever they
				// held before.
				return;
			}
			Kingdee.BOS.Contracts.ITimeService service = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>();
			// Only currentTime.Date is used later. Passed as @curdate, it makes
			// "FENDDATE<@curdate" keep only due dates strictly before today; a bill due today is
			// not yet counted.
			System.DateTime currentTime = service.GetSystemDateTime(ctx);
			// Every later statement appends to creditARTmpTable, and the final MERGE sums all of
			// its rows. Without this reset, rows left from an earlier call would be added into the
			// totals a second time.
			Kingdee.BOS.App.Data.DBUtils.Execute(ctx, string.Format("DELETE {0}", args.creditARTmpTable));
			IxbeNo.SCM.Core.CRE.CreditSystemParam cRESysParam = args.CRESysParam;
			var overSource = cRESysParam.OverSource;
			// This set-account-type exclusion goes into str only, so it applies to the
			// T_AR_RECEIVABLE branches and never to the T_AR_OTHERRECABLE branches.
			string text = "and t1.FSetAccountType <> '2'";
			// When OverSource is "B", receivables with FSetAccountType '3' are excluded instead of
			// those with '2'; any other value keeps the default.
			if (overSource == "B")
			{
				text = "and t1.FSetAccountType <> '3'";
			}
			// creditStartDate.Date is bound to @crestartdate, the lower bound on every bill's
			// FDATE, so bills dated before it are never counted.
			System.DateTime creditStartDate = GetCreditStartDate(cRESysParam);
			int baseDataStrategyType = GetBaseDataStrategyType(ctx, "BD_Customer");
			// When the customer base-data strategy type is 2, TCM must also be the customer row
			// whose FUSEORGID equals the bill's sale org. Otherwise any row with the same
			// FMASTERID and FISCREDITCHECK = '1' satisfies the join. This fragment fills {3} only
			// in the customer and group-customer branches.
			string orgCustomerJoin = (baseDataStrategyType == 2) ? "AND TCM.FUSEORGID = T1.FSALEORGID" : "";
			// The returned text is pasted verbatim into str, so it must be either empty or a
			// complete predicate that starts with its own AND.
			string aRBillTypeFilter = GetARBillTypeFilter(ctx);
			bool submittedArCounts = IsSubmitDcArForUpdateOverDayAndAmount(ctx, args, "AR_receivable");
			// When submitted receivables count, status 'B' is accepted alongside 'C'; otherwise
			// only 'C' passes. A separate decision for other receivables is made on the next
			// lines.
			string arg = submittedArCounts ? "and t1.FDOCUMENTSTATUS IN ('B','C')" : "and t1.FDOCUMENTSTATUS='C' ";
			// For receivables the non-negative test reads the header FALLAMOUNTFOR. The
			// other-receivable variant tests FAMOUNTFOR instead, because that table's amount
			// column has a different name.
			var arNonNegativeFilter = cRESysParam.ArWithoutNeg ? " and t1.FALLAMOUNTFOR>=0 " : " ";
			var generator = @" AND t1.FCASHSALE = '0' {0} {1} {2} {3}";
			// Example: bill-type filter "AND X", status "and t1.FDOCUMENTSTATUS='C' " and
			// ArWithoutNeg false give " AND t1.FCASHSALE = '0' AND X and t1.FDOCUMENTSTATUS='C'
			// and t1.FSetAccountType <> '2'". The spaces in the format string keep the pieces from
			// running together.
			string str = string.Format(generator, aRBillTypeFilter, arg, arNonNegativeFilter, text);
			string otherArBillTypeFilter = GetOtherARBillTypeFilter(ctx);
			bool otherArIncludeSubmitted = IsSubmitDcArForUpdateOverDayAndAmount(ctx, args, "AR_OtherRecAble");
			string otherArStatusFilter = otherArIncludeSubmitted ? "and t1.FDOCUMENTSTATUS IN ('B','C')" : "and t1.FDOCUMENTSTATUS='C' ";
			var otherArNonNegativeFilter = cRESysParam.ArWithoutNeg ? " and t1.FAMOUNTFOR>=0 " : " ";
			// otherArFilterTail is the other-receivable counterpart of str. It carries status, the
			// non-negative test and the bill-type filter, but no cash-sale or set-account-type
			// condition, because those columns are only filtered on T_AR_RECEIVABLE here.
			string otherArFilterTail = string.Format("{0} {1} {2}", otherArStatusFilter, otherArNonNegativeFilter, otherArBillTypeFilter);
			// Picks the credit setting configured for AR_receivable. The next line reads it
			// directly, so ListCreditSetting must contain such an entry or a
			// NullReferenceException is thrown before any SQL is built.
			IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting creditSetting = args.ListCreditSetting.Where((IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting p) => Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(p.BillFormId, "AR_receivable")).FirstOrDefault<IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting>();
			// A blank or whitespace CustIdFieldKey falls back to CustItemIdFieldKey, so the
			// billing-customer column can come from either field of the bill.
			string custFieldKey = Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(creditSetting.CustIdFieldKey) ? creditSetting.CustItemIdFieldKey : creditSetting.CustIdFieldKey;
			string arCustFieldName = args.ARBillInfo.GetField(custFieldKey).FieldName;
			// GetField maps the configured key to its database column, and the "T1." prefix binds
			// it to the bill header alias used in every receivable SELECT. It becomes FBILLCUSTID,
			// which the expiry delete later joins to T_BD_CUSTOMER.
			string custColumnName = "T1." + arCustFieldName;
			// Same lookup for AR_OtherRecAble, with the same rule: a missing entry makes the next
			// line throw.
			IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting otherArCreditSetting = args.ListCreditSetting.Where((IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting p) => Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(p.BillFormId, "AR_OtherRecAble")).FirstOrDefault<IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting>();
			string otherArCustFieldKey = Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(otherArCreditSetting.CustIdFieldKey) ? otherArCreditSetting.CustItemIdFieldKey : otherArCreditSetting.CustIdFieldKey;
			string otherArCustFieldName = args.AROtherBillInfo.GetField(otherArCustFieldKey).FieldName;
			// Used as FBILLCUSTID in every T_AR_OTHERRECABLE branch, always from the T1 header
			// alias even where the sale department comes from T2O.
			string otherArCustColumnName = "T1." + otherArCustFieldName;
			var insertBuilder = new System.Text.StringBuilder();
			// All four batches insert the same eleven columns. The derived table's
			// FNOTWRITTENOFFAMOUNTFOR lands in FAMOUNTFOR, while FSALEORGID and FPARENTID are read
			// only by the scope filter and are not stored.
			insertBuilder.Append(string.Format("INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FBILLCUSTID,FAMOUNTFOR)\t", args.creditARTmpTable));
			// The base batch matches archive rows whose department, customer, sale person and sale
			// group columns are all 0. Each receivable plan line that is overdue and not fully
			// written off yields one row. Example: FPAYAMOUNTFOR 1000 and FWRITTENOFFAMOUNTFOR 300
			// give 700. The doubled customer join maps the bill's customer to its master ID, and
			// t3.FObjectID is compared with that master ID. Plan lines with FPAYAMOUNTFOR 0 are
			// dropped before the subtraction.
			insertBuilder.AppendLine(string.Format(@"SELECT NEWID(),FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FBILLCUSTID,FNOTWRITTENOFFAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_BD_CUSTOMER T2 ON T1.FCUSTOMERID=T2.FCUSTID
       JOIN T_BD_CUSTOMER tcm ON T2.FMASTERID = tcm.FMASTERID {3} AND tcm.FISCREDITCHECK = '1'
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID  and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0    AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.fdate>=@crestartdate and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, custColumnName));
			// str has no WHERE of its own; appended here, it extends the WHERE clause of the
			// SELECT just added. This is why each receivable branch is followed by an Append(str).
			insertBuilder.Append(str);
			// Other receivables are added only when customer control is on and customer dimension
			// rows exist. The base receivable SELECT above is emitted unconditionally and always
			// opens the UNION ALL chain.
			if (cRESysParam.CtrlObjectCustomer && args.HaveObjectCustomerData)
			{
				// Other receivables have no plan table, so the open amount is the header
				// FAMOUNTFOR minus FWRITTENOFFAMOUNTFOR, and the due and write-off tests read
				// header columns. The customer comes from FCONTACTUNIT, which is why
				// FCONTACTUNITTYPE must be 'BD_Customer'. Bills of the one listed bill type are
				// left out.
				insertBuilder.AppendLine(string.Format(@"	
UNION ALL   
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
       JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID  
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} t3 on t3.FObjectType='BD_Customer' and t3.FObjectID = t2.FMASTERID and t3.FDeptId = 0 AND t3.FCUSTOMERID = 0    AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0 
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
       and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268'
       and t1.FCONTACTUNITTYPE='BD_Customer'
       and t1.FENDDATE<@curdate
       and ( {2}={2} ) and t1.fdate>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, otherArCustColumnName));
				insertBuilder.Append(otherArFilterTail);
			}
			// Group-customer branches climb from the bill customer to its credit-checked row TCM,
			// then through FGROUPCUSTID to the group customer TCG. The archive object is matched
			// on TCG.FMASTERID, so every member's overdue amount counts toward the group's entry.
			if (cRESysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
			{
				insertBuilder.AppendLine(string.Format(@"
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
        INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCUSTOMERID = TC.FCUSTID   
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER tcg ON TCM.FGROUPCUSTID = tcg.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND T3.FDEPTID = 0  AND T3.FCUSTOMERID = 0    AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} ) ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, custColumnName));
				// Same receivable filter tail for the group-customer receivable SELECT.
				insertBuilder.Append(str);
				// The group-customer other-receivable path uses FCONTACTUNIT and ends in
				// otherArFilterTail, mirroring the customer branch.
				insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCONTACTUNIT = TC.FCUSTID   
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN {1} t3 on t3.FObjectType='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND T3.FDEPTID = 0  AND T3.FCUSTOMERID = 0   AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268' 
        AND T1.FCONTACTUNITTYPE='BD_Customer'
        AND T1.FENDDATE<@curdate
        AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, otherArCustColumnName));
				insertBuilder.Append(otherArFilterTail);
			}
			// Department, org, saler and sale-group branches have no customer join. Their format
			// arguments therefore shift: {3} is the billing-customer column here, while in the
			// customer branches {3} is orgCustomerJoin and {4} is that column. Keep the argument
			// order aligned with the placeholders when editing.
			if (cRESysParam.CtrlObjectSaleDept && args.HaveObjectDeptData)
			{
				// The archive object is the sale department's master ID, taken from
				// T1.FSALEDEPTID; no credit-check flag on the customer is required.
				insertBuilder.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_BD_DEPARTMENT T2 ON T1.FSALEDEPTID=T2.FDEPTID
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Department' AND T3.FOBJECTID = T2.FMASTERID  AND  T3.FDEPTID = 0  AND T3.FCUSTOMERID = 0    AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0 
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} ) ", num, args.dimensionTmpTable, args.defaultAccountSystemId, custColumnName));
				insertBuilder.Append(str);
				// For other receivables the sale department sits on the T_AR_OTHERRECABLE_O
				// companion row joined by FID, not on the header.
				insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN t_bd_department td on T2O.FSALEDEPTID = td.FDeptId
        INNER JOIN {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = td.FMASTERID and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and t1.FENDDATE<@curdate
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, otherArCustColumnName));
				insertBuilder.Append(otherArFilterTail);
			}
			// Sale-org branches compare t3.FObjectID with the bill's FSALEORGID directly; no
			// master-ID lookup happens for organizations.
			if (cRESysParam.CtrlObjectSaleOrg && args.HaveObjectOrgData)
			{
				insertBuilder.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} T3 ON T3.FOBJECTTYPE='ORG_Organizations' and t3.FObjectID = t1.FSALEORGID and t3.FDeptId = 0 AND t3.FCUSTOMERID = 0    AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0 
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} ) ", num, args.dimensionTmpTable, args.defaultAccountSystemId, custColumnName));
				insertBuilder.Append(str);
				// The other-receivable org branch needs no companion table, because FSALEORGID is
				// on the header.
				insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN {1} t3 ON T3.FOBJECTTYPE='ORG_Organizations' AND T3.FOBJECTID = T1.FSALEORGID AND T3.FDEPTID = 0  AND T3.FCUSTOMERID = 0   AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268' 
        AND T1.FENDDATE<@curdate
        AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, otherArCustColumnName));
				insertBuilder.Append(otherArFilterTail);
			}
			// A salesperson is reached through the bill's FSALEERID: operator entry → staff →
			// FPERSONID. The archive object is that person ID, not the staff or operator-entry ID.
			if (cRESysParam.CtrlObjectSaler && args.HaveObjectSalerData)
			{
				insertBuilder.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN T_BD_OPERATORENTRY TXSY ON T1.FSALEERID = TXSY.FENTRYID
       JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Saler' AND T3.FOBJECTID = TSTAFF.FPERSONID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0   AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0  
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} ) ", num, args.dimensionTmpTable, args.defaultAccountSystemId, custColumnName));
				insertBuilder.Append(str);
				// The other-receivable variant takes FSALEERID from the T2O companion row, then
				// follows the same operator-entry and staff chain.
				insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN T_BD_OPERATORENTRY txsy on t2O.FSALEERID = txsy.FEntryId
        INNER JOIN T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
        INNER JOIN {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and t3.FDeptId = 0  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268' 
        AND T1.FENDDATE<@curdate
        AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, otherArCustColumnName));
				insertBuilder.Append(otherArFilterTail);
			}
			// Sale-group branches compare the archive object with FSALEGROUPID as stored on the
			// bill, with no master-ID translation.
			if (cRESysParam.CtrlObjectSaleGroup && args.HaveObjectSaleGroupData)
			{
				insertBuilder.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_SaleGroup' AND T3.FOBJECTID = T1.FSALEGROUPID AND T3.FDEPTID = 0 AND T3.FCUSTOMERID = 0   AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0  
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} ) ", num, args.dimensionTmpTable, args.defaultAccountSystemId, custColumnName));
				insertBuilder.Append(str);
				// Other receivables supply the sale group from T2O, not from the header.
				insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_SaleGroup' AND T3.FOBJECTID = T2O.FSALEGROUPID AND T3.FDEPTID = 0  AND T3.FCUSTOMERID = 0   AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268' 
        AND T1.FENDDATE<@curdate
        AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, otherArCustColumnName));
				insertBuilder.Append(otherArFilterTail);
			}
			// Keeps a row by control scope. Scope '1' keeps every match. Scope '2' requires the
			// archive org to equal the parent of the bill's sale org. Scope '3' requires it to
			// equal the sale org itself. Example: archive org 100, bill sale org 200 whose parent
			// is 100: scope 2 keeps the row and scope 3 drops it.
			insertBuilder.Append(") T \r\nWHERE (FCTRLSCOPE='1' OR (FCTRLSCOPE='2' AND FORGID=FPARENTID) OR (FCTRLSCOPE='3' AND FORGID=FSALEORGID)) ");
			string commandText = insertBuilder.ToString();
			// Both parameters carry dates with the time part removed. The same two values are
			// bound again for each later batch, because each batch is a separate Execute.
			Kingdee.BOS.SqlParam[] parameters = new Kingdee.BOS.SqlParam[2]
			{
			 new Kingdee.BOS.SqlParam("@curdate", Kingdee.BOS.KDDbType.DateTime, currentTime.Date),
			 new Kingdee.BOS.SqlParam("@crestartdate", Kingdee.BOS.KDDbType.DateTime, creditStartDate.Date)
			};
			// The first batch runs even when none of the optional branches were added; the base
			// customer SELECT alone is then the whole statement.
			Kingdee.BOS.App.Data.DBUtils.Execute(ctx, commandText, parameters);
			// The department batch mirrors the first one, but each join requires t3.FDEPTID to
			// equal the master ID of the bill's sale department instead of 0. One bill can
			// therefore add a row here and another in the base batch, each for a different archive
			// entry.
			if (args.HaveMainDeptData)
			{
				insertBuilder = new System.Text.StringBuilder();
				insertBuilder.Append(string.Format("INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FBILLCUSTID,FAMOUNTFOR)\t", args.creditARTmpTable));
				// Receivable plan rows for customer archives restricted to a department. The
				// department comes from the header FSALEDEPTID, and both the credit-checked
				// customer and the department must match.
				insertBuilder.AppendLine(string.Format(@"SELECT NEWID(),FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FBILLCUSTID,FNOTWRITTENOFFAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID, T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_BD_CUSTOMER T2 ON T1.FCUSTOMERID=T2.FCUSTID   
       JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN T_BD_DEPARTMENT TD ON T1.FSALEDEPTID = TD.FDEPTID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID = T2.FMASTERID  AND TD.FMASTERID=T3.FDEPTID AND t3.FCUSTOMERID = 0  AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0    
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, custColumnName));
				insertBuilder.Append(str);
				// Other-receivable counterpart; the department here comes from T2O.FSALEDEPTID.
				if (cRESysParam.CtrlObjectCustomer && args.HaveObjectCustomerData)
				{
					insertBuilder.AppendLine(string.Format(@"	
UNION ALL   
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
        JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID  
        JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
        JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
        JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
        JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID = T2.FMASTERID AND TD.FMASTERID=T3.FDEPTID AND T3.FCUSTOMERID = 0  AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0 
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
        AND T1.FCONTACTUNITTYPE='BD_Customer'
        AND T1.FENDDATE<@curdate
        AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// Group-customer archives restricted to the bill's department, for both receivable
				// kinds.
				if (cRESysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_BD_CUSTOMER TC ON T1.FCUSTOMERID = TC.FCUSTID   
       INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
       INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
       INNER JOIN T_BD_DEPARTMENT TD ON T1.FSALEDEPTID = TD.FDEPTID
       INNER JOIN {1} t3 on t3.FObjectType='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND TD.FMASTERID=T3.FDEPTID  AND T3.FCUSTOMERID = 0   AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0       
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )  ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, custColumnName));
					insertBuilder.Append(str);
					insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
        INNER JOIN T_BD_CUSTOMER TC ON T1.FCONTACTUNIT = TC.FCUSTID   
        INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
        INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
        INNER JOIN {1} t3 ON T3.FOBJECTTYPE='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND TD.FMASTERID=T3.FDEPTID  AND T3.FCUSTOMERID = 0   AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268' 
        AND T1.FCONTACTUNITTYPE='BD_Customer'
        AND T1.FENDDATE<@curdate
        AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// When the department itself is the controlled object, the department master ID
				// must match both FObjectID and FDeptId on the archive row.
				if (cRESysParam.CtrlObjectSaleDept && args.HaveObjectDeptData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       join T_BD_DEPARTMENT t2 on t1.FSALEDEPTID=t2.FDEPTID
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = t2.FMASTERID  and  t2.FMasterId=t3.FDeptId AND t3.FCUSTOMERID = 0    AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0 
WHERE  t1.fdate>=@crestartdate and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} ) ", num, args.dimensionTmpTable, args.defaultAccountSystemId, custColumnName));
					insertBuilder.Append(str);
					insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN t_bd_department td on T2O.FSALEDEPTID = td.FDeptId
        INNER JOIN {1} t3 on t3.FObjectType='BD_Department' and t3.FObjectID = td.FMASTERID and td.FMasterId=t3.FDeptId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and t1.FENDDATE<@curdate
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// Org-object archives restricted to a department: the object is the sale org, and
				// FDeptId must be the master ID of the bill's department.
				if (cRESysParam.CtrlObjectSaleOrg && args.HaveObjectOrgData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID = t1.FSALEORGID and td.FMasterId=t3.FDeptId  AND t3.FCUSTOMERID = 0    AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0 
WHERE  t1.fdate>=@crestartdate and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} )  ", num, args.dimensionTmpTable, args.defaultAccountSystemId, custColumnName));
					insertBuilder.Append(str);
					insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN t_bd_department td on T2O.FSALEDEPTID = td.FDeptId
        INNER JOIN {1} t3 on t3.FObjectType='ORG_Organizations' and t3.FObjectID = t1.FSALEORGID and td.FMasterId=t3.FDeptId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and t1.FENDDATE<@curdate
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// Salesperson-object archives restricted to a department; both the person chain
				// and the department master must match.
				if (cRESysParam.CtrlObjectSaler && args.HaveObjectSalerData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       join T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       join t_bd_department td on t1.FSaleDeptId = td.FDeptId
       join T_BD_OPERATORENTRY txsy on t1.FSALEERID = txsy.FEntryId
       join T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
       join {1} t3 on  t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and td.FMasterId=t3.FDeptId AND t3.FCUSTOMERID = 0    AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0 
WHERE  t1.fdate>=@crestartdate and ( t1.FACCOUNTSYSTEM=0 or t1.FACCOUNTSYSTEM={2} )  ", num, args.dimensionTmpTable, args.defaultAccountSystemId, custColumnName));
					insertBuilder.Append(str);
					insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE t1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON t1.FSALEORGID = torg.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN t_bd_department td on T2O.FSALEDEPTID = td.FDeptId
        INNER JOIN T_BD_OPERATORENTRY txsy on T2O.FSALEERID = txsy.FEntryId
        INNER JOIN T_BD_STAFF tstaff on txsy.FSTAFFID = tstaff.FSTAFFID
        INNER JOIN {1} t3 on t3.FObjectType='BD_Saler' and t3.FObjectID = tstaff.FPersonId and td.FMasterId=t3.FDeptId  AND t3.FCUSTOMERID = 0   AND t3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  t1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        and t1.fbilltypeid<>'fcad605d4ce34326968dbb4664bf2268' 
        and t1.FENDDATE<@curdate
        and ( {2}={2} ) and t1.fdate>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// Sale-group-object archives restricted to a department, with the sale group
				// compared as stored on the bill.
				if (cRESysParam.CtrlObjectSaleGroup && args.HaveObjectSaleGroupData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL      
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       JOIN T_BD_DEPARTMENT TD ON T1.FSALEDEPTID = TD.FDEPTID
       JOIN {1} T3 ON T3.FOBJECTTYPE='BD_SaleGroup' AND T3.FOBJECTID = T1.FSALEGROUPID AND  TD.FMASTERID=T3.FDEPTID AND T3.FCUSTOMERID = 0    AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0 
WHERE T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} ) ", num, args.dimensionTmpTable, args.defaultAccountSystemId, custColumnName));
					insertBuilder.Append(str);
					insertBuilder.AppendLine(string.Format(@"	
UNION ALL    
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,
T3.FCURRENCYID AS FDESTCURRENCYID,{3} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
        INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
        INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
        INNER JOIN T_BD_DEPARTMENT TD ON T2O.FSALEDEPTID = TD.FDEPTID
        INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_SaleGroup' AND T3.FOBJECTID = T2O.FSALEGROUPID AND TD.FMASTERID=T3.FDEPTID  AND T3.FCUSTOMERID = 0   AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = 0      
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ') 
        AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268' 
        AND T1.FENDDATE<@curdate
        AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// Closes the derived table opened in this batch's first SELECT and applies the
				// same control-scope filter as the first batch.
				insertBuilder.AppendLine("\r\n) T\r\nWHERE (FCTRLSCOPE='1' OR (FCTRLSCOPE='2' AND FORGID=FPARENTID) OR (FCTRLSCOPE='3' AND FORGID=FSALEORGID)) ");
				commandText = insertBuilder.ToString();
				Kingdee.BOS.SqlParam[] parameters2 = new Kingdee.BOS.SqlParam[2]
				{
				 new Kingdee.BOS.SqlParam("@curdate", Kingdee.BOS.KDDbType.DateTime, currentTime.Date),
				 new Kingdee.BOS.SqlParam("@crestartdate", Kingdee.BOS.KDDbType.DateTime, creditStartDate.Date)
				};
				// Executed as a separate statement, so its rows are appended after the first
				// batch's rows.
				Kingdee.BOS.App.Data.DBUtils.Execute(ctx, commandText, parameters2);
			}
			// The salesperson batch matches archive rows that name a specific salesperson:
			// FSALEPERSONID must equal the bill's staff person and be above 0, while department
			// and sale group stay 0. Only customer and group-customer objects are covered here.
			if (args.HaveMainSalerData)
			{
				insertBuilder = new System.Text.StringBuilder();
				insertBuilder.Append(string.Format("INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FBILLCUSTID,FAMOUNTFOR)\t", args.creditARTmpTable));
				// Customer receivable plan rows whose salesperson, reached through operator entry
				// and staff, is the one named on the archive row.
				insertBuilder.AppendLine(string.Format(@"SELECT NEWID(),FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FBILLCUSTID,FNOTWRITTENOFFAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID, T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
    TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_BD_CUSTOMER T2 ON T1.FCUSTOMERID=T2.FCUSTID  
       INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       INNER JOIN T_BD_OPERATORENTRY TXSY ON T1.FSALEERID = TXSY.FENTRYID
       INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
       INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer'  AND  T3.FOBJECTID = T2.FMASTERID  AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = TSTAFF.FPERSONID AND T3.FSALEGROUPID = 0   AND T3.FSALEPERSONID > 0   
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, custColumnName));
				insertBuilder.Append(str);
				// Other receivables take the salesperson from T2O.FSALEERID, then use the same
				// staff lookup and the same FSALEPERSONID > 0 guard.
				if (cRESysParam.CtrlObjectCustomer && args.HaveObjectCustomerData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
    T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID   
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_OPERATORENTRY TXSY ON T2O.FSALEERID = TXSY.FENTRYID
    INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID = T2.FMASTERID AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = TSTAFF.FPERSONID AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0    
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FCONTACTUNITTYPE='BD_Customer'
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// The group-customer variant combines the TCG group lookup with the salesperson
				// match.
				if (cRESysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID, T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
    TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_BD_CUSTOMER TC ON T1.FCUSTOMERID = TC.FCUSTID  
       INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
       INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID 
       INNER JOIN T_BD_OPERATORENTRY TXSY ON T1.FSALEERID = TXSY.FENTRYID
       INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
       INNER JOIN  {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer'  AND  T3.FOBJECTID = TCG.FMASTERID  AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = TSTAFF.FPERSONID AND T3.FSALEGROUPID = 0  AND T3.FSALEPERSONID > 0     
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, custColumnName));
					insertBuilder.Append(str);
					// Other-receivable group-customer rows with the salesperson match; they end in
					// otherArFilterTail like every other-receivable branch.
					insertBuilder.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
      T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID   
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN T_BD_OPERATORENTRY TXSY ON T2O.FSALEERID = TXSY.FENTRYID
    INNER JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = TSTAFF.FPERSONID AND T3.FSALEGROUPID = 0 AND T3.FSALEPERSONID > 0   
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FCONTACTUNITTYPE='BD_Customer'
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// Closes this batch's derived table and applies the control-scope filter.
				insertBuilder.Append(") T \r\nWHERE (FCTRLSCOPE='1' OR (FCTRLSCOPE='2' AND FORGID=FPARENTID) OR (FCTRLSCOPE='3' AND FORGID=FSALEORGID)) ");
				commandText = insertBuilder.ToString();
				parameters = new Kingdee.BOS.SqlParam[2]
				{
				 new Kingdee.BOS.SqlParam("@curdate", Kingdee.BOS.KDDbType.DateTime, currentTime.Date),
				 new Kingdee.BOS.SqlParam("@crestartdate", Kingdee.BOS.KDDbType.DateTime, creditStartDate.Date)
				};
				// parameters is rebuilt rather than reused, with the same two date values.
				Kingdee.BOS.App.Data.DBUtils.Execute(ctx, commandText, parameters);
			}
			// The sale-group batch matches archive rows that name a sale group: FSALEGROUPID must
			// equal the bill's sale group, and the bill's group must be above 0. Person and
			// department stay 0. Only customer and group-customer objects are covered.
			if (args.HaveMainSaleGroupData)
			{
				insertBuilder = new System.Text.StringBuilder();
				insertBuilder.Append(string.Format("INSERT INTO {0}(FID,FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FBILLCUSTID,FAMOUNTFOR)\t", args.creditARTmpTable));
				// Receivable plan rows of credit-checked customers, with the sale group read from
				// the receivable header.
				insertBuilder.AppendLine(string.Format(@"SELECT NEWID(),FARCHIVEENTRYID,FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FDESTCURRENCYID,FBILLCUSTID,FNOTWRITTENOFFAMOUNTFOR
FROM (
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID, T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
    TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_BD_CUSTOMER T2 ON T1.FCUSTOMERID=T2.FCUSTID  
       INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
       INNER JOIN T_ORG_ORGANIZATIONS torg on t1.FSALEORGID = torg.FORGID
       INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer'  AND  T3.FOBJECTID = T2.FMASTERID  AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T1.FSALEGROUPID AND T1.FSALEGROUPID > 0   
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, custColumnName));
				insertBuilder.Append(str);
				// Other receivables take the sale group from T2O, and the "> 0" guard tests
				// T2O.FSALEGROUPID.
				if (cRESysParam.CtrlObjectCustomer && args.HaveObjectCustomerData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
     T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID   
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_Customer' AND T3.FOBJECTID = T2.FMASTERID AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T2O.FSALEGROUPID AND T2O.FSALEGROUPID > 0   
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FCONTACTUNITTYPE='BD_Customer'
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// The group-customer variant of the sale-group match, for receivables and then
				// other receivables.
				if (cRESysParam.CtrlObjectGroupCustomer && args.HaveObjectGroupCustomerData)
				{
					insertBuilder.AppendLine(string.Format(@"
UNION ALL
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID, T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
    TP.FPAYAMOUNTFOR-TP.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_RECEIVABLE T1
       INNER JOIN T_AR_RECEIVABLEPLAN TP ON T1.FID=TP.FID AND TP.FWRITTENOFFSTATUS IN ('A','B',' ')  AND TP.FPAYAMOUNTFOR <> 0  AND TP.FENDDATE<@curdate
       INNER JOIN T_BD_CUSTOMER TC ON T1.FCUSTOMERID = TC.FCUSTID   
       INNER JOIN T_BD_CUSTOMER TCM ON TC.FMASTERID = TCM.FMASTERID {3} AND TCM.FISCREDITCHECK = '1'
       INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
       INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
       INNER JOIN  {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer'  AND  T3.FOBJECTID = TCG.FMASTERID  AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T1.FSALEGROUPID AND T1.FSALEGROUPID > 0 
WHERE  T1.FDATE>=@crestartdate AND ( T1.FACCOUNTSYSTEM=0 OR T1.FACCOUNTSYSTEM={2} )   ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, custColumnName));
					insertBuilder.Append(str);
					insertBuilder.AppendLine(string.Format(@"
UNION ALL  
SELECT /*+ cardinality(t3 {0}) */ T3.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FORGID,T3.FDEPTID AS FDEPTID,T3.FOBJECTTYPE,T3.FOBJECTID,T1.FSALEORGID,TORG.FPARENTID,T1.FCURRENCYID,
      T1.FAMOUNTFOR-T1.FWRITTENOFFAMOUNTFOR AS FNOTWRITTENOFFAMOUNTFOR,T3.FCURRENCYID AS FDESTCURRENCYID,{4} AS FBILLCUSTID
FROM T_AR_OTHERRECABLE T1
    INNER JOIN T_BD_CUSTOMER T2 ON T1.FCONTACTUNIT=T2.FCUSTID   
    INNER JOIN T_BD_CUSTOMER TCM ON T2.FMASTERID = TCM.FMASTERID {3}  AND TCM.FISCREDITCHECK = '1'
    INNER JOIN T_BD_CUSTOMER TCG ON TCM.FGROUPCUSTID = TCG.FCUSTID 
    INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSALEORGID = TORG.FORGID
    INNER JOIN T_AR_OTHERRECABLE_O T2O ON T1.FID = T2O.FID
    INNER JOIN {1} T3 ON T3.FOBJECTTYPE='BD_GroupCustomer' AND T3.FOBJECTID = TCG.FMASTERID AND T3.FDEPTID=0 AND T3.FCUSTOMERID = 0 AND T3.FSALEPERSONID = 0 AND T3.FSALEGROUPID = T2O.FSALEGROUPID  AND T2O.FSALEGROUPID > 0
WHERE  T1.FWRITTENOFFSTATUS IN ('A','B',' ')  
AND T1.FENDDATE<@curdate
AND T1.FCONTACTUNITTYPE='BD_Customer'
AND T1.FBILLTYPEID<>'fcad605d4ce34326968dbb4664bf2268'
AND ( {2}={2} ) AND T1.FDATE>=@crestartdate ", num, args.dimensionTmpTable, args.defaultAccountSystemId, orgCustomerJoin, otherArCustColumnName));
					insertBuilder.Append(otherArFilterTail);
				}
				// Same closing control-scope filter as the other batches.
				insertBuilder.Append(") T \r\nWHERE (FCTRLSCOPE='1' OR (FCTRLSCOPE='2' AND FORGID=FPARENTID) OR (FCTRLSCOPE='3' AND FORGID=FSALEORGID)) ");
				commandText = insertBuilder.ToString();
				parameters = new Kingdee.BOS.SqlParam[2]
				{
				 new Kingdee.BOS.SqlParam("@curdate", Kingdee.BOS.KDDbType.DateTime, currentTime.Date),
				 new Kingdee.BOS.SqlParam("@crestartdate", Kingdee.BOS.KDDbType.DateTime, creditStartDate.Date)
				};
				Kingdee.BOS.App.Data.DBUtils.Execute(ctx, commandText, parameters);
			}
			// Removes AR rows whose billing customer's master ID equals the FEXPCUSTMASTERID of
			// the T_CRE_EXPARCHIVESENTRY row for the same archive entry. Entries with
			// FEXPCUSTMASTERID 0 or less remove nothing. Rows are located by the FID values
			// NEWID() produced at insert time.
			commandText = string.Format(@"DELETE {0}  WHERE FID IN (SELECT T1.FID 
            FROM {0} T1
            JOIN T_BD_CUSTOMER TC ON T1.FBILLCUSTID = TC.FCUSTID
            JOIN T_CRE_EXPARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID AND TC.FMASTERID = TE.FEXPCUSTMASTERID
            WHERE TE.FEXPCUSTMASTERID>0
)", args.creditARTmpTable);
			// Runs before currency conversion, so removed rows never reach TransferCurrencyAmount
			// or the totals.
			Kingdee.BOS.App.Data.DBUtils.Execute(ctx, commandText);
			// None of the INSERTs here fill FDESTAMOUNTFOR. The MERGE that follows reads that
			// column, so this call must stay between the delete and the merge.
			TransferCurrencyAmount(ctx, args.creditARTmpTable);
			// Sums FDESTAMOUNTFOR per archive entry and writes the sum to FOCCUPYOVERCREDIT.
			// Example: rows of 700 and 300 for one entry set it to 1000. Only entries that have at
			// least one AR row are updated; any other entry keeps its previous FOCCUPYOVERCREDIT.
			commandText = string.Format(@"MERGE INTO {0} LT USING (SELECT FARCHIVEENTRYID,SUM(FDESTAMOUNTFOR) AS FDESTAMOUNTFOR
        FROM {1} GROUP BY FARCHIVEENTRYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID )
WHEN MATCHED THEN UPDATE SET LT.FOCCUPYOVERCREDIT = TT.FDESTAMOUNTFOR", args.creditArcheiveTmpTable, args.creditARTmpTable);
			// This is the method's final write.
			Kingdee.BOS.App.Data.DBUtils.Execute(ctx, commandText);
        }
    }
}
