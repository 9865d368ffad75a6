/*
 * Holds one flat catalogue of public string constants and nothing else, so the code has no control
 * flow, no shared mutable state and no required call order. Callers refer to a member by name, and
 * the compiler copies its literal value into the caller's own compiled code. Values start with
 * prefixes such as T_, t_, V_, v_, Z_ and TM_, followed by a stem such as BD, HS, CB, CA, AR, AP,
 * CN, IV, CR, GL, SC, STK, PUR, SAL or PRD. Stems recur in families: a base value and variants
 * built from it with suffixes such as ENTRY, _L, _H, _O, _LK, _C or _CE. Some distinct members
 * hold the same value, and others hold values that differ only in letter case.
 */
using System;
namespace IxbeNo.FIN.Core
{
	/// <summary>
	/// Every member is const and therefore implicitly static, so it is reached as TableConst.NAME
	/// and no instance is ever needed, even though the class is neither static nor sealed. The
	/// System import supplies the ObsoleteAttribute used further down. Because public const values
	/// are embedded in each referencing assembly at compile time, editing a value here changes
	/// nothing in those assemblies until they are rebuilt, while adding a new member is harmless to
	/// existing callers.
	/// </summary>
	public class TableConst
	{
		/// <summary>
		/// The history-borrow family shows the common layout of a header value, an ENTRY value and
		/// a suffixed variant. Worked example: T_ER_HISBORROWENTRY + "_L" is a constant expression
		/// that evaluates to "T_ER_HISBORROWENTRY_L", which is exactly the value of
		/// T_ER_HISBORROWENTRY_L.
		/// </summary>
		public const string T_ER_HISBORROW = "T_ER_HISBORROW";
		public const string T_ER_HISBORROWENTRY = "T_ER_HISBORROWENTRY";
		public const string T_ER_HISBORROWENTRY_L = "T_ER_HISBORROWENTRY_L";
		/// <summary>
		/// These three members keep a lower-case t_ prefix in both name and value. The default
		/// string.Equals and the default Dictionary&lt;string, T&gt; comparer are ordinal and
		/// case-sensitive, so "t_ER_ExpenseReimb" and "T_ER_EXPENSEREIMB" count as two different
		/// keys there. Copy the value letter for letter whenever a value is typed out by hand
		/// rather than referenced by name.
		/// </summary>
		public const string t_ER_ExpenseReimb = "t_ER_ExpenseReimb";
		public const string t_ER_ExpenseReimbEntry = "t_ER_ExpenseReimbEntry";
		public const string t_ER_ExpenseReimbEntry_L = "t_ER_ExpenseReimbEntry_L";
		/// <summary>
		/// Declaration order carries no meaning for const members. Each value stands alone, so the
		/// _L variant of the header can sit between the header and the entry without affecting
		/// either of them.
		/// </summary>
		public const string T_ER_ExpenseTransfer = "T_ER_ExpenseTransfer";
		public const string T_ER_ExpenseTransferEntry = "T_ER_ExpenseTransferEntry";
		public const string T_ER_ExpenseTransfer_L = "T_ER_ExpenseTransfer_L";
		public const string T_ER_ExpenseTransferEntry_L = "T_ER_ExpenseTransferEntry_L";
		public const string T_ER_ExpenseRequest = "T_ER_ExpenseRequest";
		public const string T_ER_ExpenseRequest_L = "T_ER_ExpenseRequest_L";
		public const string T_ER_ExpenseRequestEntry = "T_ER_ExpenseRequestEntry";
		public const string T_ER_ExpenseRequestEntry_L = "T_ER_ExpenseRequestEntry_L";
		/// <summary>
		/// The value is lower case apart from its upper-case _L suffix, and no member here holds
		/// the matching base value "t_meta_objecttype".
		/// </summary>
		public const string META_OBJECTTYPE_L = "t_meta_objecttype_L";
		public const string FIN_SCHEDULEINFO = "T_FIN_SCHEDULEINFO";
		/// <summary>
		/// From this block on, many member names drop the leading T_ that their values carry:
		/// BD_CUSTOMER holds "T_BD_CUSTOMER". To find the callers, search for the member name; a
		/// search for the value finds only this line and any hand-typed copies of it.
		/// </summary>
		public const string BD_SupplierFinance = "t_BD_SupplierFinance";
		public const string BD_CUSTOMER = "T_BD_CUSTOMER";
		public const string BD_ObjectXml = "T_BD_ObjectXml";
		public const string BAS_SYSTEMPROFILE = "T_BAS_SYSTEMPROFILE";
		/// <summary>
		/// Each of the two _L members in the account family equals its base plus "_L": BD_ACCOUNT
		/// "T_BD_ACCOUNT" pairs with "T_BD_ACCOUNT_L", and BD_ACCOUNTBOOK pairs with
		/// BD_ACCOUNTBOOK_L.
		/// </summary>
		public const string BD_ACCOUNT = "T_BD_ACCOUNT";
		public const string BD_ACCOUNT_L = "T_BD_ACCOUNT_L";
		public const string BD_ACCOUNTBOOK = "T_BD_ACCOUNTBOOK";
		public const string BD_ACCOUNTPERIOD = "T_BD_ACCOUNTPERIOD";
		public const string BD_ACCOUNTCALENDAR = "T_BD_ACCOUNTCALENDAR";
		public const string BD_RATE = "T_BD_RATE";
		public const string BD_RATETYPE = "T_BD_RATETYPE";
		public const string BD_VOUCHERGROUP_L = "T_BD_VOUCHERGROUP_L";
		public const string BD_ACCOUNTTYPE = "T_BD_ACCOUNTTYPE";
		public const string BD_ACCOUNTGROUP = "T_BD_ACCOUNTGROUP";
		public const string BD_ACCOUNTTABLE = "T_BD_ACCOUNTTABLE";
		public const string BD_ACCOUNTBOOK_L = "T_BD_ACCOUNTBOOK_L";
		public const string BD_BinLocation = "T_BD_BinLocation";
		public const string BD_BinLocation_L = "T_BD_BinLocation_L";
		public const string BD_UNIT = "T_BD_UNIT";
		public const string BD_UNITGROUP = "T_BD_UNITGROUP";
		public const string BD_UNIT_L = "T_BD_UNIT_L";
		/// <summary>
		/// The member name is upper case, but the value keeps mixed case,
		/// "t_BD_OperatorGroupEntry". Comparisons against this value must therefore not assume
		/// upper case.
		/// </summary>
		public const string BD_OPERATORGROUPENTRY = "t_BD_OperatorGroupEntry";
		public const string BD_DEPARTMENT = "T_BD_DEPARTMENT";
		public const string BD_EXPENSE = "T_BD_EXPENSE";
		public const string BD_EXPENSE_L = "T_BD_EXPENSE_L";
		/// <summary>
		/// BD_MaterialBase holds "t_BD_MaterialBase", and BD_MATERIALBASE further down holds
		/// "T_BD_MATERIALBASE". The two are unequal under ordinal comparison but equal under
		/// StringComparison.OrdinalIgnoreCase, so which member a caller picks matters wherever the
		/// comparison is case-sensitive.
		/// </summary>
		public const string BD_MaterialBase = "t_BD_MaterialBase";
		public const string BAS_BILLTYPE = "T_BAS_BILLTYPE";
		public const string BAS_BILLTYPE_L = "T_BAS_BILLTYPE_L";
		public const string BAS_BILLTYPEFLDCTL = "T_BAS_BILLTYPEFLDCTL";
		public const string BD_CURRENCY = "T_BD_CURRENCY";
		public const string BD_CURRENCY_L = "T_BD_CURRENCY_L";
		public const string BD_DEPARTMENT_L = "T_BD_DEPARTMENT_L";
		public const string BD_STAFF_L = "T_BD_STAFF_L";
		public const string BD_SUPPLIER = "T_BD_SUPPLIER";
		public const string BD_SUPPLIER_L = "T_BD_SUPPLIER_L";
		public const string BD_SETTLETYPE_L = "T_BD_SETTLETYPE_L";
		public const string ORG_ORGANIZATIONS = "T_ORG_ORGANIZATIONS";
		public const string ORG_ORGANIZATIONS_L = "T_ORG_ORGANIZATIONS_L";
		public const string ORG_ACCTSYSENTRY = "T_ORG_ACCTSYSENTRY";
		public const string ORG_ACCTSYSDETAIL = "T_ORG_ACCTSYSDETAIL";
		/// <summary>
		/// Both values of this pair are mixed case, and the localized variant ends in a lower-case
		/// "_l": "t_bd_Material" + "_l" gives "t_bd_Material_l". Appending an upper-case "_L" to
		/// BD_MATERIAL would not reproduce BD_MATERIAL_L under ordinal comparison.
		/// </summary>
		public const string BD_MATERIAL = "t_bd_Material";
		public const string BD_MATERIAL_L = "t_bd_Material_l";
		public const string BD_MATERIALGROUP_L = "T_BD_MATERIALGROUP_L";
		public const string BD_MATERIALBASE = "T_BD_MATERIALBASE";
		public const string BD_MATERIALSTOCK = "T_BD_MATERIALSTOCK";
		public const string BD_MATERIALCATEGORY_L = "T_BD_MATERIALCATEGORY_L";
		/// <summary>
		/// The stock pair uses a lower-case t_ prefix with mixed-case stems, so BD_Stock_L is
		/// exactly BD_Stock + "_L".
		/// </summary>
		public const string BD_Stock = "t_BD_Stock";
		public const string BD_Stock_L = "t_BD_Stock_L";
		public const string BD_MATERIALCATEGORY = "T_BD_MATERIALCATEGORY";
		/// <summary>
		/// The _L value equals the value of ORG_ACCOUNTSYSTEM + "_L", namely
		/// "T_ORG_ACCOUNTSYSTEM_L".
		/// </summary>
		public const string ORG_ACCOUNTSYSTEM = "T_ORG_ACCOUNTSYSTEM";
		public const string ORG_ACCOUNTSYSTE_L = "T_ORG_ACCOUNTSYSTEM_L";
		public const string BD_MaterialInvPty = "t_BD_MaterialInvPty";
		public const string BD_MATERIALAUXPTY = "t_BD_MaterialAuxPty";
		/// <summary>
		/// BD_FLEXSITEMDETAILV and BD_FLEXITEMDETAILV further down are two distinct values that
		/// differ by a single letter S after FLEX. When choosing between them by name, check which
		/// value the caller actually needs.
		/// </summary>
		public const string BD_FLEXSITEMDETAILV = "T_BD_FLEXSITEMDETAILV";
		public const string BD_INVPROPERTY_L = "T_BD_INVPROPERTY_L";
		/// <summary>
		/// The form-enum group forms a square of four values: the base, its _L, an ITEM value, and
		/// the ITEM value's _L. Each _L member equals its partner plus "_L".
		/// </summary>
		public const string META_FORMENUM = "T_META_FORMENUM";
		public const string META_FORMENUM_L = "T_META_FORMENUM_L";
		public const string META_FORMENUMITEM = "T_META_FORMENUMITEM";
		public const string META_FORMENUMITEM_L = "T_META_FORMENUMITEM_L";
		public const string BD_TAXRATE = "T_BD_TAXRATE";
		public const string BD_STOCKSTATUS = "T_BD_STOCKSTATUS";
		public const string BD_STOCKSTATUS_L = "T_BD_STOCKSTATUS_L";
		/// <summary>
		/// BD_FLEXITEM holds mixed-case "T_BD_FlexItem", while its upper-case neighbours hold
		/// "T_BD_FLEXITEMDETAILV" and "T_BD_FLEXITEMGRPENTRY". A prefix test such as
		/// StartsWith("T_BD_FLEXITEM") with the default ordinal comparison matches the neighbours
		/// but not this value.
		/// </summary>
		public const string BD_FLEXITEM = "T_BD_FlexItem";
		public const string BD_FLEXITEMDETAILV = "T_BD_FLEXITEMDETAILV";
		public const string BD_FLEXITEMGRPENTRY = "T_BD_FLEXITEMGRPENTRY";
		/// <summary>
		/// These four cost values are mixed case; the T_CB_COSTMATTERIAL group further down holds
		/// the same letters in upper case. Example: CB_CostMatterial "T_CB_CostMatterial" and
		/// T_CB_COSTMATTERIAL "T_CB_COSTMATTERIAL" are unequal under ordinal comparison. Only the
		/// upper-case group has _H variants.
		/// </summary>
		public const string CB_CostMatterialDetail = "T_CB_CostMatterialDetail";
		public const string CB_CostMatterial = "T_CB_CostMatterial";
		public const string CB_CostCalExpenseDetail = "T_CB_CostCalExpenseDetail";
		public const string CB_CostCalExpense = "T_CB_CostCalExpense";
		public const string CB_WIPSTANDARDSET = "T_CB_WIPSTANDARDSET";
		public const string CB_WIPSTANDARDSETDETAIL = "T_CB_WIPSTANDARDSETDETAIL";
		public const string CB_WIPSTANDARDSETENTRY = " T_CB_WIPSTANDARDSETENTRY";
		/// <summary>
		/// The header value spells EQUIVALCOEFFICIENT, while its entry and detail values use the
		/// shorter stem EQUCOEFC. A text search for every member of this family therefore needs
		/// both spellings.
		/// </summary>
		public const string CB_EQUIVALCOEFFICIENT = "T_CB_EQUIVALCOEFFICIENT";
		public const string CB_EQUCOEFCENTRY = "T_CB_EQUCOEFCENTRY";
		public const string CB_EQUCOEFCDETAIL = "T_CB_EQUCOEFCDETAIL";
		/// <summary>
		/// The member name is mixed case, but both values are upper case, "T_HS_COSTITEM" and
		/// "T_HS_COSTITEM_L".
		/// </summary>
		public const string HS_CostItem = "T_HS_COSTITEM";
		public const string HS_CostItem_L = "T_HS_COSTITEM_L";
		/// <summary>
		/// Each _LK value here is its stem plus "_LK": "T_HS_Expenses" (HS_EXPENSES) + "_LK" gives
		/// "T_HS_Expenses_LK", and "T_HS_OutInStockSeq" (HS_OUTSTOCKSEQ) + "_LK" gives
		/// "T_HS_OutInStockSeq_LK", with the mixed case kept.
		/// </summary>
		public const string HS_Expenses_LK = "T_HS_Expenses_LK";
		public const string HS_OutInStockSeq_LK = "T_HS_OutInStockSeq_LK";
		/// <summary>
		/// These _CF values pair with STK_ASSEMBLYPRODUCT and STK_ASSEMBLYSUBITEM in the STK block
		/// further down, which also carries the _C and _CE variants for the same two stems.
		/// </summary>
		public const string STK_ASSEMBLYPRODUCT_CF = "T_STK_ASSEMBLYPRODUCT_CF";
		public const string STK_ASSEMBLYSUBITEM_CF = "T_STK_ASSEMBLYSUBITEM_CF";
		/// <summary>
		/// The member name is upper case, but the value is mixed case, "T_PUR_ReceiveEntry_LK". No
		/// member in this class holds the matching base value.
		/// </summary>
		public const string PUR_RECEIVEENTRY_LK = "T_PUR_ReceiveEntry_LK";
		public const string SAL_OUTSTOCKENTRY_LK = "T_SAL_OUTSTOCKENTRY_LK";
		public const string BD_UNITCONVERTRATE = "T_BD_UNITCONVERTRATE";
		public const string BF_TABLEDEFINE = "T_BF_TABLEDEFINE";
		public const string HS_StockStateType = "T_HS_StockStateType";
		public const string HS_OUTACCTG = "T_HS_OUTACCTG";
		public const string HS_CALDIMENSIONS = "T_HS_CALDIMENSIONS";
		public const string HS_OUTACCTGCHECK = "T_HS_OUTACCTGCHECK";
		public const string HS_OUTACCTGCHECKENTRY = "T_HS_OUTACCTGCHECKENTRY";
		public const string HS_OUTACCTGCHECK_L = "T_HS_OUTACCTGCHECK_L";
		/// <summary>
		/// The name reads OUTSTOCKSEQ, but the value is "T_HS_OutInStockSeq", so search for the
		/// value stem OutInStockSeq. Each _H member in this class equals its base value plus "_H".
		/// Example: "T_HS_OutInStockSeq" + "_H" gives "T_HS_OutInStockSeq_H". The constant
		/// expression TableConst.HS_OUTSTOCKSEQ + "_H" therefore yields the same string as
		/// HS_OUTSTOCKSEQ_H.
		/// </summary>
		public const string HS_OUTSTOCKSEQ = "T_HS_OutInStockSeq";
		public const string HS_OUTSTOCKSEQ_H = "T_HS_OutInStockSeq_H";
		public const string HS_EXPENSESPROCESS = "T_HS_ExpensesProcess";
		public const string HS_EXPENSESPROCESS_H = "T_HS_ExpensesProcess_H";
		public const string HS_EXPENSES = "T_HS_Expenses";
		public const string HS_EXPENSES_H = "T_HS_Expenses_H";
		public const string HS_ACCTGPROCESS = "T_HS_AcctgProcess";
		public const string HS_ACCTGPROCESS_H = "T_HS_AcctgProcess_H";
		/// <summary>
		/// HS_STOCKDIMENSION holds mixed-case "T_HS_StockDimension", while T_HS_STOCKDIMENSION
		/// further down holds the same letters in upper case. They are separate values under
		/// ordinal comparison.
		/// </summary>
		public const string HS_INIVSTOCKDIMENSION = "T_HS_InivStockDimension";
		public const string HS_STOCKDIMENSION = "T_HS_StockDimension";
		public const string HS_ACCTGPROCESSENTRY = "T_HS_AcctgProcessEntry";
		public const string HS_ACCTGPROCESSENTRY_H = "T_HS_AcctgProcessEntry_H";
		public const string HS_OUTSTOCKINDEX = "T_HS_OutStockIndex";
		public const string HS_OUTSTOCKINDEXENTRY = "T_HS_OutStockIndexEntry";
		/// <summary>
		/// The accounting-range trio is laid out as base, base + "_L", and base + "ENTRY".
		/// </summary>
		public const string HS_ACCTGRANGE = "T_HS_ACCTGRANGE";
		public const string HS_ACCTGRANGE_L = "T_HS_ACCTGRANGE_L";
		public const string HS_ACCTGRANGEENTRY = "T_HS_ACCTGRANGEENTRY";
		public const string HS_VALUATIONMETHOD = "T_HS_VALUATIONMETHOD";
		public const string HS_VALUATIONMETHODENTRY = "T_HS_VALUATIONMETHODENTRY";
		/// <summary>
		/// The member names say HOOKLOG, but all four values carry the stem PURHOOKLOG, so a search
		/// for the stem must use the value spelling. HS_HOOKLOGENTRY_C is HS_HOOKLOGENTRY plus
		/// "_C".
		/// </summary>
		public const string HS_HOOKLOG = "T_HS_PURHOOKLOG";
		public const string HS_HOOKLOGENTRY = "T_HS_PURHOOKLOGENTRY";
		public const string HS_HOOKLOGENTRY_C = "T_HS_PURHOOKLOGENTRY_C";
		public const string HS_HOOKLOGDETAIL = "T_HS_PURHOOKLOGDETAIL";
		public const string HS_STORAGEPRICE = "T_HS_STORAGEPRICE";
		public const string HS_STORAGEPRICEENTRY = "T_HS_STORAGEPRICEENTRY";
		public const string HS_INITCALCULATE = "T_HS_INITCALCULATE";
		public const string HS_INITCALCULATEENTRY = "T_HS_INITCALCULATEENTRY";
		public const string HS_INITEXPENSEDETAIL = "T_HS_INITEXPENSEDETAIL";
		public const string PUR_PRICELIST = "T_PUR_PRICELIST";
		public const string PUR_PRICELISTENTRY = "T_PUR_PRICELISTENTRY";
		/// <summary>
		/// The expense-entry name says ADJUSTMENTEXPENSEENTRY, but its value uses the shorter
		/// "T_HS_ADJUSTEXPENSEENTRY". The two other adjustment values keep the full ADJUSTMENTBILL
		/// stem.
		/// </summary>
		public const string HS_ADJUSTMENTBILL = "T_HS_AdjustmentBill";
		public const string HS_ADJUSTMENTBILLENTRY = "T_HS_AdjustmentBillEntry";
		public const string HS_ADJUSTMENTEXPENSEENTRY = "T_HS_ADJUSTEXPENSEENTRY";
		/// <summary>
		/// Although the names start with HS, both values are lower case and carry the stk stem,
		/// "v_stk_instock" and "v_stk_instockentry".
		/// </summary>
		public const string HS_V_INSTOCK = "v_stk_instock";
		public const string HS_V_INSTOCKENTRY = "v_stk_instockentry";
		public const string HS_OtherCalAlloc = "T_HS_OtherCalAlloc";
		/// <summary>
		/// Many members named with a leading T_ hold exactly their own name as the value, as this
		/// one does. Exceptions shown in this class include T_AR_RECCONDITION holding
		/// "t_AR_RecCondition" and T_SC_FUNDSDOWN holding "T_SC_FundsDown".
		/// </summary>
		public const string T_HS_OTHERFIXEDBILL = "T_HS_OTHERFIXEDBILL";
		/// <summary>
		/// The balance family layers header, entry and expense values, each with an _H twin.
		/// HS_BalanceExpen holds "T_HS_BalanceExp", so the name's Expen has no matching text in the
		/// value, and "T_HS_BalanceExp" + "_H" gives HS_BalanceExpen_H.
		/// </summary>
		public const string HS_Balance = "T_HS_Balance";
		public const string HS_Balance_H = "T_HS_Balance_H";
		/// <summary>
		/// This value ends in _R. The only other _R values in this class are the STK transfer-in
		/// and transfer-out entry values.
		/// </summary>
		public const string V_HS_Balance_R = "V_HS_Balance_R";
		public const string HS_BalanceExpen = "T_HS_BalanceExp";
		public const string HS_BalanceExpen_H = "T_HS_BalanceExp_H";
		public const string HS_INIVBALANCEENTRY = "T_HS_InivBalanceEntry";
		public const string HS_INIVBALANCEENTRY_H = "T_HS_InivBalanceEntry_H";
		public const string HS_INIVBALANCEEXPENTRY = "T_HS_InivBalanceExpEntry";
		public const string HS_INIVBALANCEEXPENTRY_H = "T_HS_InivBalanceExpEntry_H";
		public const string HS_BALANCEENTRY = "T_HS_BalanceEntry";
		public const string HS_BALANCEENTRY_H = "T_HS_BalanceEntry_H";
		public const string HS_BALANCEEXPENTRY = "T_HS_BalanceExpEntry";
		public const string HS_BALANCEEXPENTRY_H = "T_HS_BalanceExpEntry_H";
		/// <summary>
		/// These InivBalance values are mixed case and each has an _H twin. V_HS_InivBalance and
		/// V_HS_InivBalanceExp further down hold the same stems with a V_ prefix.
		/// </summary>
		public const string HS_InivBalance = "T_HS_InivBalance";
		public const string HS_InivBalance_H = "T_HS_InivBalance_H";
		public const string HS_InivBalanceExp = "T_HS_InivBalanceExp";
		public const string HS_InivBalanceExp_H = "T_HS_InivBalanceExp_H";
		/// <summary>
		/// The name and value here are both upper case. The mixed-case value of HS_STOCKDIMENSION
		/// has the same letters, so code that must match either one needs a case-insensitive
		/// comparison.
		/// </summary>
		public const string T_HS_STOCKDIMENSION = "T_HS_STOCKDIMENSION";
		/// <summary>
		/// The TM_ prefix appears only in this value.
		/// </summary>
		public const string TM_HS_InstockCostAccgBill = "TM_HS_InstockCostAccgBill";
		public const string Meta_NEEDTYPEBILL = "T_META_NEEDTYPEBILL";
		public const string Meta_NEEDTYPEBILL_L = "T_META_NEEDTYPEBILL_L";
		/// <summary>
		/// The V_HS values vary in case: V_HS_ACCTGPROCESS holds "V_HS_acctgprocess" with a
		/// lower-case stem, and v_HS_Balance and v_HS_BalanceExp start with a lower-case v. Their
		/// members match their stems apart from case, for example HS_ACCTGPROCESS
		/// "T_HS_AcctgProcess".
		/// </summary>
		public const string V_HS_ACCTGPROCESS = "V_HS_acctgprocess";
		public const string V_HS_ACCTGPROCESSENTRY = "V_HS_ACCTGPROCESSENTRY";
		public const string V_HS_ExpensesProcess = "V_HS_ExpensesProcess";
		public const string V_HS_InivBalance = "V_HS_InivBalance";
		/// <summary>
		/// V_HS_INIVBALANCE_RPT is the only value ending in _RPT, and it sits beside the mixed-case
		/// V_HS_InivBalance.
		/// </summary>
		public const string V_HS_INIVBALANCE_RPT = "V_HS_INIVBALANCE_RPT";
		public const string V_HS_InivBalanceExp = "V_HS_InivBalanceExp";
		public const string v_HS_Balance = "v_HS_Balance";
		public const string v_HS_BalanceExp = "v_HS_BalanceExp";
		public const string V_HS_OutInStockSeq = "V_HS_OutInStockSeq";
		public const string V_HS_Expenses = "V_HS_Expenses";
		public const string HS_VALMETHDCHANGE = "T_HS_VALMETHDCHANGE";
		public const string HS_VALMETHDCHANGEENTRY = "T_HS_VALMETHDCHANGEENTRY";
		public const string HS_USERPARAMETER = "T_HS_USERPARAMETER";
		/// <summary>
		/// The cost-expense-item relation family branches from one entry value into ENTRYEXP and
		/// ENTRYWRK variants; each is the ENTRY value plus three letters.
		/// </summary>
		public const string HS_COSTEXPITEMREL = "T_HS_COSTEXPITEMREL";
		public const string HS_COSTEXPITEMRELENTRY = "T_HS_COSTEXPITEMRELENTRY";
		public const string HS_COSTEXPITEMRELENTRYEXP = "T_HS_COSTEXPITEMRELENTRYEXP";
		public const string HS_COSTEXPITEMRELENTRYWRK = "T_HS_COSTEXPITEMRELENTRYWRK";
		public const string T_HS_CHECKOUTPROCESS = "T_HS_CHECKOUTPROCESS";
		public const string HS_OUTSTOCKACCTGDATA = "T_HS_OUTSTOCKACCTGDATA";
		/// <summary>
		/// Member naming mixes styles inside this one family: two names omit the T_ prefix and the
		/// third includes it, while all three values start with T_HS_BATCHESTIMATE.
		/// </summary>
		public const string HS_BATCHESTIMATE = "T_HS_BATCHESTIMATE";
		public const string HS_BATCHESTIMATEENTRY = "T_HS_BATCHESTIMATEENTRY";
		public const string T_HS_BATCHESTIMATEEXPENSES = "T_HS_BATCHESTIMATEEXPENSES";
		public const string HS_SUITESONWEIGHT = "T_HS_SUITESONWEIGHT";
		public const string HS_SUITESONWEIGHTENTRY = "T_HS_SUITESONWEIGHTENTRY";
		/// <summary>
		/// The four transfer-out-not-in values pair a sequence and a balance value, each with an
		/// EXP counterpart equal to it plus "EXP".
		/// </summary>
		public const string HS_TRANSOUTNOTINSEQ = "T_HS_TRANSOUTNOTINSEQ";
		public const string HS_TRANSOUTNOTINSEQEXP = "T_HS_TRANSOUTNOTINSEQEXP";
		public const string HS_TRANSOUTNOTINBALANCE = "T_HS_TRANSOUTNOTINBALANCE";
		public const string HS_TRANSOUTNOTINBALANCEEXP = "T_HS_TRANSOUTNOTINBALANCEEXP";
		public const string HS_ACCTGDIMECALPRICE = "T_HS_ACCTGDIMECALPRICE";
		public const string HS_CURACCTGDIMECALPRICE = "T_HS_CURACCTGDIMECALPRICE";
		public const string HS_INTERORGALLOCA = "T_HS_INTERORGALLOCA";
		public const string HS_INTERORGALLOCAENTRY = "T_HS_INTERORGALLOCAENTRY";
		public const string HS_CONTRACTCOMP = "T_HS_CONTRACTCOMP";
		public const string HS_CONTRACTCOMPENTRY = "T_HS_CONTRACTCOMPENTRY";
		public const string FIN_DATABOARDDIGITAL = "T_FIN_DATABOARDDIGITAL";
		public const string HS_INTELLIGENTCHECKOUTSTATE = "T_HS_INTELLIGENTCHECKOUTSTATE";
		public const string HS_AUXPROPCACHEMANAGE = "T_HS_AUXPROPCACHEMANAGE";
		public const string HS_SPLITCURRENTPERIOD = "T_HS_SPLITCURRENTPERIOD";
		/// <summary>
		/// CB_PROORDERINFO and T_CB_PROORDERINFO further down hold the identical value
		/// "T_CB_PROORDERINFO". A switch statement using both as case labels fails to compile with
		/// a duplicate-label error, and a dictionary keyed by value sees one key.
		/// </summary>
		public const string CB_PROORDERINFO = "T_CB_PROORDERINFO";
		public const string T_IOS_APSettlement = "T_IOS_APSettlement";
		public const string T_IOS_APSettlementDetail = "T_IOS_APSettlementDetail";
		public const string T_IOS_ARSettlement = "T_IOS_ARSettlement";
		public const string T_IOS_ARSettlementDetail = "T_IOS_ARSettlementDetail";
		public const string STK_MISCELLANEOUS = "T_STK_MISCELLANEOUS";
		public const string STK_MISCELLANEOUSENTRY = "T_STK_MISCELLANEOUSENTRY";
		public const string STK_MISDELIVERY = "T_STK_MISDELIVERY";
		public const string STK_MISDELIVERYENTRY = "T_STK_MISDELIVERYENTRY";
		/// <summary>
		/// The entry value is declared before its header; both carry the T_STK_INITINSTOCK stem.
		/// </summary>
		public const string T_STK_INITINSTOCKENTRY = "T_STK_INITINSTOCKENTRY";
		public const string T_STK_INITINSTOCK = "T_STK_INITINSTOCK";
		/// <summary>
		/// The work-order family adds an _A variant of the entry value: "T_PRD_MOENTRY" + "_A".
		/// </summary>
		public const string T_PRD_MO = "T_PRD_MO";
		public const string T_PRD_MOENTRY = "T_PRD_MOENTRY";
		public const string T_PRD_MOENTRY_A = "T_PRD_MOENTRY_A";
		public const string ENG_BOMCOBY = "T_ENG_BOMCOBY";
		/// <summary>
		/// SUB_REQORDER and SUB_REQORDERENTRY further down hold these same two values, so either
		/// member name yields an identical string. The same duplicate-case-label rule applies as
		/// for the PROORDERINFO pair.
		/// </summary>
		public const string T_SUB_REQORDER = "T_SUB_REQORDER";
		public const string T_SUB_REQORDERENTRY = "T_SUB_REQORDERENTRY";
		public const string T_SUB_REQORDERENTRY_A = "T_SUB_REQORDERENTRY_A";
		public const string HS_BILLOPERATEHISTORY = "T_HS_BILLOPERATEHISTORY";
		public const string HS_COSTLIBRARY = "T_HS_COSTLIBRARY";
		public const string HS_COSTLIBRARYEXP = "T_HS_COSTLIBRARYEXP";
		/// <summary>
		/// The fixed-asset accounting-policy family carries an ORG variant and an _L variant; the
		/// other FA values here each stand alone.
		/// </summary>
		public const string FA_ACCTPOLICY = "T_FA_ACCTPOLICY";
		public const string FA_ACCTPOLICYORG = "T_FA_ACCTPOLICYORG";
		public const string FA_BALANCE = "T_FA_BALANCE";
		public const string FA_ACCTPOLICY_L = "T_FA_ACCTPOLICY_L";
		public const string FA_CARD = "T_FA_CARD";
		public const string FA_FINANCE = "T_FA_FINANCE";
		public const string FA_CARDDETAIL = "T_FA_CARDDETAIL";
		public const string FA_ALLOCATION = "T_FA_ALLOCATION";
		public const string FA_DELIVERY = "T_FA_DELIVERY";
		public const string FA_RECEIPT = "T_FA_DELIVERY";
		public const string FA_MERGESPLIT = "T_FA_MERGESPLIT";
		public const string CB_PRORESTCOSTDIFFDATA = "T_CB_PRORESTCOSTDIFFDATA";
		public const string CB_PRORESTCOSTDIFFDATAENTRY = "T_CB_PRORESTCOSTDIFFDATAENTRY";
		/// <summary>
		/// T_CB_PROORDERDIME further down holds this same value, "T_CB_PROORDERDIME".
		/// </summary>
		public const string CB_PROORDERDIME = "T_CB_PROORDERDIME";
		/// <summary>
		/// These view values keep the mixed case of the CB cost values near the top of the class,
		/// for example "V_CB_CostMatterial". They do not follow the upper-case T_CB_COSTMATTERIAL
		/// group.
		/// </summary>
		public const string V_CB_CostCalExpenseDetail = "V_CB_CostCalExpenseDetail";
		public const string V_CB_CostCalExpense = "V_CB_CostCalExpense";
		public const string V_CB_CostMatterialDetail = "V_CB_CostMatterialDetail";
		public const string V_CB_CostMatterial = "V_CB_CostMatterial";
		public const string V_CB_PROORDERINFO = "V_CB_PROORDERINFO";
		public const string CB_BYPRODUCTCOST = "T_CB_BYPRODUCTCOST";
		public const string CB_ALLOCSTANDARDSETENTRY = "T_CB_ALLOCSTANDARDSETENTRY";
		public const string CB_BYPROCOSTENTRY = "T_CB_BYPROCOSTENTRY";
		public const string CB_BYPROCOSTDETAIL = "T_CB_BYPROCOSTDETAIL";
		/// <summary>
		/// The cost-center values form base/_L pairs for the center and for its group, plus ENTRY
		/// and WA variants of the center value.
		/// </summary>
		public const string T_CB_COSTCENTER_L = "T_CB_COSTCENTER_L";
		public const string T_CB_COSTCENTERENTRY = "T_CB_COSTCENTERENTRY";
		public const string T_CB_COSTCENTERGROUP_L = "T_CB_COSTCENTERGROUP_L";
		public const string T_CB_COSTCENTERGROUP = "T_CB_COSTCENTERGROUP";
		public const string T_CB_COSTCENTER = "T_CB_COSTCENTER";
		public const string T_CB_COSTCENTERWA = "T_CB_COSTCENTERWA";
		public const string T_CB_EXPENSECOLLECTION = "T_CB_EXPENSECOLLECTION";
		public const string T_CB_EXPENSECOLLENTRY = "T_CB_EXPENSECOLLENTRY";
		public const string T_CB_EXPENSECOLLDETAIL = "T_CB_EXPENSECOLLDETAIL";
		public const string T_CB_EXPENSECOLLOUTSRC = "T_CB_EXPENSECOLLOUTSRC";
		/// <summary>
		/// The expense-import family hangs off "T_CB_EXPENSEIMPSLU", declared last, with _L, ENTRY,
		/// CC, ACCT and EXP variants each formed by appending to that stem.
		/// </summary>
		public const string T_CB_EXPENSEIMPSLU_L = "T_CB_EXPENSEIMPSLU_L";
		public const string T_CB_EXPENSEIMPSLUENTRY = "T_CB_EXPENSEIMPSLUENTRY";
		public const string T_CB_EXPENSEIMPSLUCC = "T_CB_EXPENSEIMPSLUCC";
		public const string T_CB_EXPENSEIMPSLUACCT = "T_CB_EXPENSEIMPSLUACCT";
		public const string T_CB_EXPENSEIMPSLUEXP = "T_CB_EXPENSEIMPSLUEXP";
		public const string T_CB_EXPENSEIMPSLU = "T_CB_EXPENSEIMPSLU";
		public const string T_CB_PROACNTENTRY = "T_CB_PROACNTENTRY";
		public const string T_CB_PROACNTGROUP_L = "T_CB_PROACNTGROUP_L";
		public const string T_CB_PROACNTGROUP = "T_CB_PROACNTGROUP";
		public const string T_CB_COSTALLOCCRITERIA = "T_CB_COSTALLOCCRITERIA";
		public const string T_CB_COSTALLOCCRITERIA_L = "T_CB_COSTALLOCCRITERIA_L";
		public const string T_CB_ALLOCSTANDARDDATA = "T_CB_ALLOCSTANDARDDATA";
		public const string T_CB_ALLOCSTANDARDDATAENTRY = "T_CB_ALLOCSTANDARDDATAENTRY";
		public const string T_CB_WORKACTIVITIES = "T_CB_WORKACTIVITIES";
		public const string T_CB_WORKACTIVITIES_L = "T_CB_WORKACTIVITIES_L";
		public const string T_CB_WORKACTIVEDATA = "T_CB_WORKACTIVEDATA";
		public const string T_CB_WORKACTIVEDATAENTRY = "T_CB_WORKACTIVEDATAENTRY";
		/// <summary>
		/// The attribute makes every compiled reference to V_CB_PROORDERTYPE raise a compiler
		/// warning, and its message points to T_CB_PROORDERTYPE. Because no error flag is passed,
		/// builds still succeed. The value itself is unchanged and still inlined into callers, and
		/// deleting the member would break compilation of any code that still names it.
		/// </summary>
		[Obsolete("废弃，使用T_CB_PROORDERTYPE代替")]
		public const string V_CB_PROORDERTYPE = "V_CB_PROORDERTYPE";
		public const string T_CB_PROORDERTYPE = "T_CB_PROORDERTYPE";
		public const string T_CB_PROORDERDIME = "T_CB_PROORDERDIME";
		/// <summary>
		/// The name and value are both lower case, while its relatives CB_ALLOCSTANDARDSETENTRY
		/// above and T_CB_ALLOCSTANDARDSETEXP below are upper case.
		/// </summary>
		public const string t_cb_allocstandardset = "t_cb_allocstandardset";
		public const string T_CB_ALLOCSTANDARDSETEXP = "T_CB_ALLOCSTANDARDSETEXP";
		/// <summary>
		/// The allocation values form a grid: EXPALLO or COSTALLO, then PROCESS (PRO for cost) or
		/// RESULT, then SEND or REC, with EXP variants on the cost side. Each grid value has an _H
		/// twin further down equal to itself plus "_H", for example "T_CB_COSTALLOPROSENDEXP" +
		/// "_H".
		/// </summary>
		public const string T_CB_EXPALLOPROCESSSEND = "T_CB_EXPALLOPROCESSSEND";
		public const string T_CB_EXPALLOPROCESSREC = "T_CB_EXPALLOPROCESSREC";
		public const string T_CB_EXPALLORESULTSEND = "T_CB_EXPALLORESULTSEND";
		public const string T_CB_EXPALLORESULTREC = "T_CB_EXPALLORESULTREC";
		public const string T_CB_COSTALLOPROSEND = "T_CB_COSTALLOPROSEND";
		public const string T_CB_COSTALLOPROSENDEXP = "T_CB_COSTALLOPROSENDEXP";
		public const string T_CB_COSTALLOPROREC = "T_CB_COSTALLOPROREC";
		public const string T_CB_COSTALLOPRORECEXP = "T_CB_COSTALLOPRORECEXP";
		public const string T_CB_COSTALLORESULTSEND = "T_CB_COSTALLORESULTSEND";
		/// <summary>
		/// V_ view values are interleaved with the T_ values they mirror. Each one replaces the
		/// leading T_ with V_, for example "T_CB_COSTALLORESULTSEND" becomes
		/// "V_CB_COSTALLORESULTSEND".
		/// </summary>
		public const string V_CB_COSTALLORESULTSEND = "V_CB_COSTALLORESULTSEND";
		public const string T_CB_COSTALLORESULTSENDEXP = "T_CB_COSTALLORESULTSENDEXP";
		public const string T_CB_COSTALLORESULTREC = "T_CB_COSTALLORESULTREC";
		public const string V_CB_COSTALLORESULTREC = "V_CB_COSTALLORESULTREC";
		public const string T_CB_COSTALLORESULTRECEXP = "T_CB_COSTALLORESULTRECEXP";
		public const string V_CB_COSTALLORESULTRECEXP = "V_CB_COSTALLORESULTRECEXP";
		public const string T_CB_EXPALLOPROCESSSEND_H = "T_CB_EXPALLOPROCESSSEND_H";
		public const string T_CB_EXPALLOPROCESSREC_H = "T_CB_EXPALLOPROCESSREC_H";
		public const string T_CB_EXPALLORESULTSEND_H = "T_CB_EXPALLORESULTSEND_H";
		public const string T_CB_EXPALLORESULTREC_H = "T_CB_EXPALLORESULTREC_H";
		public const string T_CB_COSTALLOPROSEND_H = "T_CB_COSTALLOPROSEND_H";
		public const string T_CB_COSTALLOPROSENDEXP_H = "T_CB_COSTALLOPROSENDEXP_H";
		public const string T_CB_COSTALLOPROREC_H = "T_CB_COSTALLOPROREC_H";
		public const string T_CB_COSTALLOPRORECEXP_H = "T_CB_COSTALLOPRORECEXP_H";
		public const string T_CB_COSTALLORESULTSEND_H = "T_CB_COSTALLORESULTSEND_H";
		public const string T_CB_COSTALLORESULTSENDEXP_H = "T_CB_COSTALLORESULTSENDEXP_H";
		public const string T_CB_COSTALLORESULTREC_H = "T_CB_COSTALLORESULTREC_H";
		public const string T_CB_COSTALLORESULTRECEXP_H = "T_CB_COSTALLORESULTRECEXP_H";
		public const string V_CB_EXPALLORESULTSEND = "V_CB_EXPALLORESULTSEND";
		public const string V_CB_EXPALLORESULTREC = "V_CB_EXPALLORESULTREC";
		public const string V_CB_EXPALLOPROCESSREC = "V_CB_EXPALLOPROCESSREC";
		public const string T_CB_CLASSALLOCSTDSET = "T_CB_CLASSALLOCSTDSET";
		public const string T_CB_CLASSALLOCSTDSETENTRY = "T_CB_CLASSALLOCSTDSETENTRY";
		public const string T_CB_INPUTQTY = "T_CB_INPUTQTY";
		public const string T_CB_INPUTQTYENTRY = "T_CB_INPUTQTYENTRY";
		public const string T_CB_WIPDATA = "T_CB_WIPDATA";
		public const string T_CB_WIPDATAENTRY = "T_CB_WIPDATAENTRY";
		public const string T_CB_WIPDATAEXPENSE = "T_CB_WIPDATAEXPENSE";
		/// <summary>
		/// Each _H member from here through the cost-calculation detail equals its predecessor's
		/// value plus "_H", for example "T_CB_PROORDERCACHE" + "_H".
		/// </summary>
		public const string T_CB_PROORDERCACHE = "T_CB_PROORDERCACHE";
		public const string T_CB_PROORDERCACHE_H = "T_CB_PROORDERCACHE_H";
		public const string T_CB_PROORDERINFO = "T_CB_PROORDERINFO";
		public const string T_CB_PROORDERINFO_H = "T_CB_PROORDERINFO_H";
		public const string T_CB_WORKHOURS = "T_CB_WORKHOURS";
		public const string T_CB_WORKHOURSENTRY = "T_CB_WORKHOURSENTRY";
		/// <summary>
		/// This upper-case group holds the same letters as the mixed-case CB_CostMatterial family
		/// near the top of the class, but only this group has _H twins.
		/// </summary>
		public const string T_CB_COSTMATTERIAL = "T_CB_COSTMATTERIAL";
		public const string T_CB_COSTMATTERIAL_H = "T_CB_COSTMATTERIAL_H";
		public const string T_CB_COSTMATTERIALDETAIL = "T_CB_COSTMATTERIALDETAIL";
		public const string T_CB_COSTMATTERIALDETAIL_H = "T_CB_COSTMATTERIALDETAIL_H";
		public const string T_CB_COSTCALEXPENSE = "T_CB_COSTCALEXPENSE";
		public const string T_CB_COSTCALEXPENSE_H = "T_CB_COSTCALEXPENSE_H";
		public const string T_CB_COSTCALEXPENSEDETAIL = "T_CB_COSTCALEXPENSEDETAIL";
		public const string T_CB_COSTCALEXPENSEDETAIL_H = "T_CB_COSTCALEXPENSEDETAIL_H";
		/// <summary>
		/// The initial production cost family uses the full stem INITPRODUCECOST for its header and
		/// entries. Its adjustment variants keep that stem for the header and main entry but
		/// shorten it to INITPROCOST in the MATADJENTRY and EXPADJENTRY values.
		/// </summary>
		public const string T_CB_INITPRODUCECOST = "T_CB_INITPRODUCECOST";
		public const string T_CB_INITPRODUCECOSTENTRY = "T_CB_INITPRODUCECOSTENTRY";
		public const string T_CB_INITPRODUCECOSTMATENTRY = "T_CB_INITPRODUCECOSTMATENTRY";
		public const string T_CB_INITPRODUCECOSTEXPENTRY = "T_CB_INITPRODUCECOSTEXPENTRY";
		public const string T_CB_WCAUTOGENSETTING = "T_CB_WCAUTOGENSETTING";
		public const string T_CB_INITPRODUCECOSTADJ = "T_CB_INITPRODUCECOSTADJ";
		public const string T_CB_INITPRODUCECOSTADJENTRY = "T_CB_INITPRODUCECOSTADJENTRY";
		public const string T_CB_INITPROCOSTMATADJENTRY = "T_CB_INITPROCOSTMATADJENTRY";
		public const string T_CB_INITPROCOSTEXPADJENTRY = "T_CB_INITPROCOSTEXPADJENTRY";
		public const string T_CB_PRORESTORECALDATA = "T_CB_PRORESTORECALDATA";
		public const string T_CB_RESTOREMATERIALUSED = "T_CB_RESTOREMATERIALUSED";
		public const string T_CB_RESTORECURRDIFFWORKHOUR = "T_CB_RESTORECURRDIFFWORKHOUR";
		/// <summary>
		/// Besides the ENTRY variant, the shop-floor in/out output family has an ENTRY_SUB variant
		/// formed by appending "_SUB".
		/// </summary>
		public const string T_CB_SFCINOUTPUT = "T_CB_SFCINOUTPUT";
		public const string T_CB_SFCINOUTPUTENTRY = "T_CB_SFCINOUTPUTENTRY";
		public const string T_CB_SFCINOUTPUTENTRY_SUB = "T_CB_SFCINOUTPUTENTRY_SUB";
		/// <summary>
		/// The end-of-period adjustment family splits its entries into a main ENTRY plus MATENTRY
		/// and EXPENTRY, mirroring the initial-adjustment layout above.
		/// </summary>
		public const string T_CB_ENDPROCOSTADJ = "T_CB_ENDPROCOSTADJ";
		public const string T_CB_ENDPROCOSTADJENTRY = "T_CB_ENDPROCOSTADJENTRY";
		public const string T_CB_ENDPROCOSTADJMATENTRY = "T_CB_ENDPROCOSTADJMATENTRY";
		public const string T_CB_ENDPROCOSTADJEXPENTRY = "T_CB_ENDPROCOSTADJEXPENTRY";
		public const string T_CB_PRDMATRESTORE = "T_CB_PRDMATRESTORE";
		public const string T_CB_PRDMATRESTOREENTRY = "T_CB_PRDMATRESTOREENTRY";
		public const string V_CB_INITPROCOSTADJ = "V_HS_OUTACCTGINITPROCOSTADJ";
		public const string V_CB_INITPROCOSTADJENTRY = "V_CB_INITPROCOSTADJENTRY";
		/// <summary>
		/// Both end-of-period adjustment view values equal their member names, with the V_CB_
		/// prefix kept.
		/// </summary>
		public const string V_CB_ENDPROCOSTADJ = "V_CB_ENDPROCOSTADJ";
		public const string V_CB_ENDPROCOSTADJENTRY = "V_CB_ENDPROCOSTADJENTRY";
		/// <summary>
		/// The reverse-in-send views come in material and expense pairs, each with an ENTRY variant
		/// formed by appending "ENTRY".
		/// </summary>
		public const string V_CB_EXPALLOCREVINSEND = "V_CB_EXPALLOCREVINSEND";
		public const string V_CB_EXPALLOCREVINSENDENTRY = "V_CB_EXPALLOCREVINSENDENTRY";
		public const string V_CB_MATALLOCREVINSEND = "V_CB_MATALLOCREVINSEND";
		public const string V_CB_MATALLOCREVINSENDENTRY = "V_CB_MATALLOCREVINSENDENTRY";
		public const string V_CB_COMPLETIONCOSTDETAIL = "V_CB_COMPLETIONCOSTDETAIL";
		public const string V_CB_CMPTCOSTQTYAMT = "V_CB_CMPTCOSTQTYAMT";
		public const string V_CB_CMPTCOSTQTYAMTENTRY = "V_CB_CMPTCOSTQTYAMTENTRY";
		/// <summary>
		/// The production pick, feed and return families add _A variants; for the pick and return
		/// families, the _A suffix attaches to the DATA or ENTRY value.
		/// </summary>
		public const string T_PRD_PICKMTRL = "T_PRD_PICKMTRL";
		public const string T_PRD_PICKMTRLDATA_A = "T_PRD_PICKMTRLDATA_A";
		public const string T_PRD_PICKMTRLDATA = "T_PRD_PICKMTRLDATA";
		public const string T_PRD_FEEDMTRL = "T_PRD_FEEDMTRL";
		public const string T_PRD_FEEDMTRLDATA = "T_PRD_FEEDMTRLDATA";
		public const string T_PRD_RETURNMTRL = "T_PRD_RETURNMTRL";
		public const string T_PRD_RETURNMTRLENTRY_A = "T_PRD_RETURNMTRLENTRY_A";
		public const string T_PRD_RETURNMTRLENTRY = "T_PRD_RETURNMTRLENTRY";
		public const string T_ENG_WORKCENTER = "T_ENG_WORKCENTER";
		/// <summary>
		/// The standard-costing block uses the CA stem; its rates family branches into ENTRY and
		/// EXP, and the hour-setting family shortens SETTING to SET in its entry value.
		/// </summary>
		public const string CA_STDCOSTVERSION = "T_CA_STDCOSTVERSION";
		public const string CA_STDHOURSETTING = "T_CA_STDHOURSETTING";
		public const string CA_STDHOURSETENTRY = "T_CA_STDHOURSETENTRY";
		public const string CA_STDRATES = "T_CA_STDRATES";
		public const string CA_STDRATESENTRY = "T_CA_STDRATESENTRY";
		public const string CA_STDRATESEXP = "T_CA_STDRATESEXP";
		public const string CA_CONFIGPARAMETER = "T_CA_CONFIGPARAMETER";
		/// <summary>
		/// The CA_COSTROLLUP names are upper case, but most of their values are mixed case, such as
		/// "T_CA_CostRollupProduct". CA_COSTROLLUPJOINTPRO is the exception, with an upper-case
		/// value.
		/// </summary>
		public const string CA_CostRollupResult = "T_CA_CostRollupResult";
		public const string CA_CostRollupResultEntry = "T_CA_CostRollupResultEntry";
		public const string CA_BOMSET = "T_CA_BOMSET";
		public const string CA_BOMSETENTRY = "T_CA_BOMSETENTRY";
		public const string CA_COSTROLLUP = "T_CA_CostRollup";
		public const string CA_COSTROLLUPPRODUCT = "T_CA_CostRollupProduct";
		public const string CA_COSTROLLUPPRODUCTEXP = "T_CA_CostRollupProductExp";
		public const string CA_COSTROLLUPMATERIAL = "T_CA_CostRollupMaterial";
		public const string CA_COSTROLLUPMATERIALEXP = "T_CA_CostRollupMaterialExp";
		public const string CA_COSTROLLUPJOINTPRO = "T_CA_COSTROLLUPJOINTPRO";
		public const string CA_PURSTDPRICE = "T_CA_PURSTDPRICE";
		public const string CA_PURSTDPRICEENTRY = "T_CA_PURSTDPRICEENTRY";
		public const string CA_PURSTDPRICEDETAIL = "T_CA_PURSTDPRICEDETAIL";
		public const string CA_OUTSRCFEEMAINTAIN = "T_CA_OUTSRCFEEMAINTAIN";
		public const string CA_OUTSRCFEEMAINTAINENTRY = "T_CA_OUTSRCFEEMAINTAINENTRY";
		public const string CA_OUTSRCFEEMAINTAINEXP = "T_CA_OUTSRCFEEMAINTAINEXP";
		public const string CA_COSTROLLUPDIME = "T_CA_CostRollupDime";
		/// <summary>
		/// The resource families include an _S variant of the process-resource entry:
		/// "T_CA_PRORESOURCEENTRY" + "_S".
		/// </summary>
		public const string CA_RESOURCERATEENTRY = "T_CA_RESOURCERATEENTRY";
		public const string CA_RESOURCERATE = "T_CA_RESOURCERATE";
		public const string CA_PRORESOURCE = "T_CA_PRORESOURCE";
		public const string CA_PRORESOURCEENTRY = "T_CA_PRORESOURCEENTRY";
		public const string CA_PRORESOURCEENTRY_S = "T_CA_PRORESOURCEENTRY_S";
		public const string AR_ASSSALESORDER = "T_AR_ASSSALESORDER";
		/// <summary>
		/// The value is mixed case, "t_AR_receivableEntry_LK", while AR_RECEIVABLEENTRY is
		/// "T_AR_RECEIVABLEENTRY". They match as base plus "_LK" only under a case-insensitive
		/// comparison.
		/// </summary>
		public const string AR_RECEIVABLEENTRY_LK = "t_AR_receivableEntry_LK";
		/// <summary>
		/// In the match-scheme values, the MustMatch entries start with a lower-case t_ while the
		/// scheme and scheme-entry values start with T_. The AP block repeats this pattern.
		/// </summary>
		public const string AR_BillingMatchScheme = "T_AR_BillingMatchScheme";
		public const string AR_BillingMatchSchemeEntry = "T_AR_BillingMatchSchemeEntry";
		public const string AR_BillingMustMatchEntry = "t_AR_BillingMustMatchEntry";
		public const string AR_MatchScheme = "T_AR_MatchScheme";
		public const string AR_MatchSchemeEntry = "T_AR_MatchSchemeEntry";
		public const string AR_MustMatchEntry = "t_AR_MustMatchEntry";
		/// <summary>
		/// AR_OtherRecAble holds "T_AR_OTHERRECABLE", while T_AR_OtherRecAble further down holds
		/// "T_AR_OtherRecAble". They differ only in case and are distinct under ordinal comparison.
		/// </summary>
		public const string AR_OtherRecAble = "T_AR_OTHERRECABLE";
		public const string AR_OtherRecAbleentry = "T_AR_OtherRecAbleentry";
		/// <summary>
		/// Each _O value in the receivable and refund families is its base value plus "_O", for
		/// example "T_AR_RECEIVABLE" + "_O". The refund entry also has a _B variant.
		/// </summary>
		public const string AR_RECEIVABLE = "T_AR_RECEIVABLE";
		public const string AR_RECEIVABLE_O = "T_AR_RECEIVABLE_O";
		public const string AR_RECEIVABLEFIN = "T_AR_RECEIVABLEFIN";
		public const string AR_RECEIVABLEENTRY = "T_AR_RECEIVABLEENTRY";
		public const string AR_RECEIVABLEENTRY_O = "T_AR_RECEIVABLEENTRY_O";
		public const string AR_SOCCOSTENTRY = "T_AR_SOCCOSTENTRY";
		public const string AR_RECEIVABLESUBPLAN = "T_AR_RECEIVABLESUBPLAN";
		public const string AR_RECEIVABLEPLAN = "T_AR_RECEIVABLEPLAN";
		public const string AR_RECEIVEBILL = "T_AR_RECEIVEBILL";
		public const string AR_RECEIVEBILLENTRY = "T_AR_RECEIVEBILLENTRY";
		public const string AR_RECEIVEBILL_O = "T_AR_RECEIVEBILL_O";
		public const string AR_REFUNDBILL = "T_AR_REFUNDBILL";
		public const string AR_REFUNDBILL_O = "T_AR_REFUNDBILL_O";
		public const string AR_REFUNDBILLENTRY = "T_AR_REFUNDBILLENTRY";
		public const string AR_REFUNDBILLENTRY_B = "T_AR_REFUNDBILLENTRY_B";
		/// <summary>
		/// In the verification values, each T_ value has a Z_ twin with the same remainder, for
		/// example T_AR_RECABLEVERIFY and Z_AR_RECABLEVERIFY. The AP block repeats the pairing for
		/// payable and purchase verification.
		/// </summary>
		public const string T_AR_RECABLEVERIFY = "T_AR_RECABLEVERIFY";
		public const string Z_AR_RECABLEVERIFY = "Z_AR_RECABLEVERIFY";
		public const string T_AR_RECABLEVERIFYENTRY = "T_AR_RECABLEVERIFYENTRY";
		public const string Z_AR_RECABLEVERIFYENTRY = "Z_AR_RECABLEVERIFYENTRY";
		public const string T_AR_SALEVERIFY = "T_AR_SALEVERIFY";
		public const string Z_AR_SALEVERIFY = "Z_AR_SALEVERIFY";
		public const string T_AR_SALEVERIFYENTRY = "T_AR_SALEVERIFYENTRY";
		public const string Z_AR_SALEVERIFYENTRY = "Z_AR_SALEVERIFYENTRY";
		/// <summary>
		/// The member names are upper case, but the values are "t_AR_RecCondition" and
		/// "t_AR_RecConditionEntry", so they do not equal their own names.
		/// </summary>
		public const string T_AR_RECCONDITION = "t_AR_RecCondition";
		public const string T_AR_RECCONDITIONENTRY = "t_AR_RecConditionEntry";
		/// <summary>
		/// All three hedge values are lower case and share the "t_ar_arhedgeap" stem, with apentry
		/// and arentry appended.
		/// </summary>
		public const string t_ar_arhedgeap = "t_ar_arhedgeap";
		public const string t_ar_arhedgeapapentry = "t_ar_arhedgeapapentry";
		public const string t_ar_arhedgeaparentry = "t_ar_arhedgeaparentry";
		public const string AR_CONTACTBAL = "T_AR_CONTACTBAL";
		public const string T_AR_BADDEBTLOSS = "T_AR_BADDEBTLOSS";
		public const string T_AR_BADDEBTLOSSENTRY = "T_AR_BADDEBTLOSSENTRY";
		public const string T_AR_OtherRecAble = "T_AR_OtherRecAble";
		public const string T_AR_OtherRecAble_O = "T_AR_OtherRecAble_O";
		public const string T_AR_BADDEBTRECOVERY = "T_AR_BADDEBTRECOVERY";
		public const string T_AR_BADDEBTRECOVERYENTRY = "T_AR_BADDEBTRECOVERYENTRY";
		public const string T_AR_SOURCEFORMABLE = "T_AR_SOURCEFORMABLE";
		public const string T_AR_ADJUSTMENTEXCHANGE = "T_AR_ADJUSTMENTEXCHANGE";
		public const string T_AR_ADJUSTMENTEXCHANGEENTRY = "T_AR_ADJUSTMENTEXCHANGEENTRY";
		/// <summary>
		/// The name and value share the same RECMACTHLOG spelling, so a search for a MATCH spelling
		/// will not find them.
		/// </summary>
		public const string T_AR_RECMACTHLOG = "T_AR_RECMACTHLOG";
		public const string T_AR_RECMACTHLOGENTRY = "T_AR_RECMACTHLOGENTRY";
		/// <summary>
		/// The value is lower case, "t_ar_billingmatchlogentry", while the member name is upper
		/// case.
		/// </summary>
		public const string AR_BILLINGMATCHLOGENTRY = "t_ar_billingmatchlogentry";
		public const string T_AR_MATCK = "T_AR_MATCK";
		public const string T_AR_MATCKENTRY = "T_AR_MATCKENTRY";
		public const string T_AR_MATCKBDRET = "T_AR_MATCKBDRET";
		public const string T_CN_INNERACCTADJUST = "T_CN_INNERACCTADJUST";
		public const string T_CN_INNERACCTADJUSTENTRY = "T_CN_INNERACCTADJUSTENTRY";
		public const string T_CN_CURRENTFUNDLEFT = "T_CN_CURRENTFUNDLEFT";
		public const string CN_BLENDDATA = "T_CN_BLENDDATA";
		public const string CN_BLENDDATAENTRY = "T_CN_BLENDDATAENTRY";
		public const string CN_INITNOTREACH = "T_CN_INITNOTREACH";
		public const string CN_INITNOTREACHENTRY = "T_CN_INITNOTREACHENTRY";
		public const string CN_CASHACCESSBILL = "T_CN_CASHACCESSBILL";
		public const string CN_CASHACCESSBILLENTRY = "T_CN_CASHACCESSBILLENTRY";
		public const string CN_BANKTRANSBILL = "T_CN_BANKTRANSBILL";
		public const string CN_BANKTRANSBILLENTRY = "T_CN_BANKTRANSBILLENTRY";
		public const string CN_BANKTRANSBILLENTRY_B = "T_CN_BANKTRANSBILLENTRY_B";
		public const string CN_CASHBALINIT = "T_CN_CASHBALINIT";
		public const string CN_CASHBALINITENTRY = "T_CN_CASHBALINITENTRY";
		/// <summary>
		/// T_CN_BANKACNTBALINIT further down holds this same value. The duplicate-case-label rule
		/// for switch statements applies to this pair.
		/// </summary>
		public const string CN_BANKACNTBALINIT = "T_CN_BANKACNTBALINIT";
		public const string CN_BANKACNTBALINITENTRY = "T_CN_BANKACNTBALINITENTRY";
		public const string CN_CASHBALANCE = "T_CN_CASHBALANCE ";
		public const string CN_CASHBALANCEENTY = "T_CN_CASHBALANCEENTY ";
		public const string CN_BANKACNTBAL = "T_CN_BANKACNTBAL";
		public const string CN_BANKACNTBALENTRY = "T_CN_BANKACNTBALENTRY";
		public const string CN_BILLRECEIVABLE = "T_CN_BILLRECEIVABLE";
		public const string CN_BILLRECSETTLE = "T_CN_BILLRECSETTLE";
		public const string CN_BILLRECSETTLEENTRY = "T_CN_BILLRECSETTLEENTRY";
		public const string CN_BILLRECEIVABLERECBILL = "T_CN_BILLRECEIVABLERECBILL";
		public const string CN_BILLRECEIVABLEENDORSE = "T_CN_BILLRECEIVABLEENDORSE";
		public const string CN_BILLPAYABLE = "T_CN_BILLPAYABLE";
		public const string CN_BILLPAYABLEPAYBILL = "T_CN_BILLPAYABLEPAYBILL";
		public const string CN_BILLPAYSETTLE = "T_CN_BILLPAYSETTLE";
		public const string CN_BILLPAYSETTLEENTRY = "T_CN_BILLPAYSETTLEENTRY";
		/// <summary>
		/// The cash-management account values are mostly upper case; CN_INNERACCOUNT holds
		/// "t_CN_INNERACCOUNT" with a lower-case t only.
		/// </summary>
		public const string CN_BANKACNT = "T_CN_BANKACNT";
		public const string CN_CASHACCOUNT = "T_CN_CASHACCOUNT";
		public const string CN_BANKACNT_L = "T_CN_BANKACNT_L";
		public const string CN_INNERACCOUNT = "t_CN_INNERACCOUNT";
		public const string CN_BANKACNTSTATE = "T_CN_BANKACNTSTATE";
		public const string CN_BANKACNTSTATEENTRY = "T_CN_BANKACNTSTATEENTRY";
		public const string T_CN_BILLRECOTHER = "T_CN_BILLRECOTHER";
		public const string T_CN_BILLPAYOTHER = "T_CN_BILLPAYOTHER";
		public const string t_CN_OpenApply = "t_CN_OpenApply";
		public const string T_CN_CANCELAPPLY = "T_CN_CANCELAPPLY";
		public const string T_BD_BANK = "T_BD_BANK";
		public const string T_BD_BANK_L = "T_BD_BANK_L";
		/// <summary>
		/// These two names are lower case or mixed case, but their values are fully upper case, for
		/// example "T_CN_INNERBANKBAL". This is the reverse of the usual pattern, where upper-case
		/// names hold mixed-case values.
		/// </summary>
		public const string t_CN_InnerBankBal = "T_CN_INNERBANKBAL";
		public const string t_CN_InnerBankBalEntry = "T_CN_INNERBANKBALENTRY";
		public const string T_CN_InnerBalForPayOrg = "T_CN_InnerBalForPayOrg";
		public const string T_CN_InnerBalForPayOrgEntry = "T_CN_InnerBalForPayOrgEntry";
		public const string T_CN_INNERACTINIT = "T_CN_INNERACTINIT";
		public const string T_CN_INNERACTINITEntry = "T_CN_INNERACTINITEntry";
		public const string CN_RECPAYPURPOSE = "T_CN_RECPAYPURPOSE";
		public const string T_CN_BANKACNTBALINIT = "T_CN_BANKACNTBALINIT";
		public const string T_CN_BANKCASHFLOW = "T_CN_BANKCASHFLOW";
		public const string T_CN_BANKCASHFLOW_O = "T_CN_BANKCASHFLOW_O";
		public const string T_CN_CASHTRANSBILL = "T_CN_CASHTRANSBILL";
		public const string T_CN_MOBILEPAY = "T_CN_MOBILEPAY";
		public const string T_CN_MOBILEPAYENTRY = "T_CN_MOBILEPAYENTRY";
		/// <summary>
		/// The purchase invoice family combines _L, _O and _LK variants, each formed by appending
		/// to its stem, for example "T_IV_PURCHASEIC" + "_LK".
		/// </summary>
		public const string IV_PURCHASEICTYPE = "T_IV_PURCHASEICTYPE";
		public const string IV_PURCHASEICTYPE_L = "T_IV_PURCHASEICTYPE_L";
		public const string IV_PURCHASEIC = "T_IV_PURCHASEIC";
		public const string IV_PURCHASEICENTRY = "T_IV_PURCHASEICENTRY";
		public const string IV_PURCHASEICENTRY_O = "T_IV_PURCHASEICENTRY_O";
		public const string IV_SALESIC = "T_IV_SALESIC";
		public const string IV_SALESIC_O = "T_IV_SALESIC_O";
		public const string IV_SALESICENTRY = "T_IV_SALESICENTRY";
		public const string IV_SALESICENTRY_O = "T_IV_SALESICENTRY_O";
		public const string IV_SOCCOSTENTRY = "T_IV_SOCCOSTENTRY";
		public const string IV_PURCHASEIC_LK = "T_IV_PURCHASEIC_LK";
		public const string T_IV_PUREXPINV = "T_IV_PUREXPINV";
		public const string T_IV_PUREXPINVENTRY = "T_IV_PUREXPINVENTRY";
		public const string IV_PURCHASEICSCAN = "T_IV_PURCHASEICSCAN";
		public const string IV_SALESICSCAN = "T_IV_SALESICSCAN";
		public const string IV_INVOICESCANCACHE = "T_IV_INVOICESCANCACHE";
		public const string IV_PUREXPINVSCAN = "T_IV_PUREXPINVSCAN";
		public const string T_IV_SALEEXINV = "T_IV_SALEEXINV";
		public const string T_IV_SALEEXINVENTRY = "T_IV_SALEEXINVENTRY";
		public const string T_IV_SALEEXINVENTRY_LK = "T_IV_SALEEXINVENTRY_LK";
		/// <summary>
		/// The CR block also carries GARTEDOR-stem values, which pair with CR values of the same
		/// ending: ITEMINSAMPLE, ITEMINRPT and RPTITEMDATA.
		/// </summary>
		public const string CR_RPT = "T_CR_RPT";
		public const string CR_SHEET = "T_CR_SHEET";
		public const string CR_DISTRIBUTE = "T_CR_DISTRIBUTE";
		public const string CR_SCOPETYPE = "T_CR_SCOPETYPE";
		public const string CR_SCOPE = "T_CR_SCOPE";
		public const string CR_SCOPEHIS = "T_CR_SCOPEHIS";
		public const string GARTEDOR_ITEMINSAMPLE = "T_GARTEDOR_ITEMINSAMPLE";
		public const string GARTEDOR_ITEMINSAMPLEENTRY = "T_GARTEDOR_ITEMINSAMPLEENTRY";
		public const string CR_SysParameter = "T_CR_SysParameter";
		public const string CR_RptExtension = "T_CR_RptExtension";
		public const string CR_RptReportInfo = "T_CR_RptReportInfo";
		public const string CR_ITEMINRPT = "T_CR_ITEMINRPT";
		public const string CR_RPTITEMDATA = "T_CR_RPTITEMDATA";
		public const string GARTEDOR_ITEMINRPT = "T_GARTEDOR_ITEMINRPT";
		public const string GARTEDOR_RPTITEMDATA = "T_GARTEDOR_RPTITEMDATA";
		/// <summary>
		/// The two member names contain a double underscore after CR, but their values use a single
		/// one, "T_CR_ELIMCHECKAGE". Callers must spell the name with the double underscore.
		/// </summary>
		public const string CR__ELIMCHECKAGE = "T_CR_ELIMCHECKAGE";
		public const string CR__ELIMCHECKAGEENTRY = "T_CR_ELIMCHECKAGEENTRY";
		public const string CR_Elimination = "T_CR_Elimination";
		public const string CR_EliminationEntry = "T_CR_EliminationEntry";
		public const string CR_ReportProgress = "T_CR_ReportProgress";
		/// <summary>
		/// The AP block mirrors AR: its match-scheme values use the same mix of T_ and t_ prefixes,
		/// and its _O values are formed the same way.
		/// </summary>
		public const string AP_ASSPURCHASEORDER = "T_AP_ASSPURCHASEORDER";
		public const string AP_MATCHPROCESS = "T_AP_MatchProcess";
		public const string AP_BILLINGMATCHLOG = "T_AP_BILLINGMATCHLOG";
		public const string AP_BILLINGMATCHLOGEntry = "T_AP_BILLINGMATCHLOGEntry";
		public const string AP_PAYABLEIEntryStock = "T_AP_PAYABLEIEntryStock";
		public const string AP_MatchBill = "T_AP_MatchBill";
		public const string AP_PAYABLE = "T_AP_PAYABLE";
		public const string AP_PAYABLE_O = "T_AP_PAYABLE_O";
		public const string AP_BillingMatchScheme = "T_AP_BillingMatchScheme";
		public const string AP_BillingMatchSchemeEntry = "T_AP_BillingMatchSchemeEntry";
		public const string AP_BillingMustMatchEntry = "t_AP_BillingMustMatchEntry";
		public const string AP_MatchScheme = "T_AP_MatchScheme";
		public const string AP_MatchSchemeEntry = "T_AP_MatchSchemeEntry";
		public const string AP_MustMatchEntry = "t_AP_MustMatchEntry";
		public const string AP_PAYABLE_LK = "T_AP_PAYABLE_LK";
		public const string AP_PAYABLEFIN = "T_AP_PAYABLEFIN";
		public const string AP_PAYABLEENTRY = "T_AP_PAYABLEENTRY";
		/// <summary>
		/// The _B variant is declared before the pay-bill entry it extends; "T_AP_PAYBILLENTRY" +
		/// "_B" gives its value.
		/// </summary>
		public const string AP_PAYBILLENTRY_B = "T_AP_PAYBILLENTRY_B";
		public const string AP_PAYABLEENTRY_O = "T_AP_PAYABLEENTRY_O";
		public const string AP_PAYABLETAX = "T_AP_PAYABLETAX";
		public const string AP_PAYABLEENTRYPLAN = "T_AP_PAYABLEENTRYPLAN";
		public const string AP_PURCHASEREFPAYABLE = "T_AP_PURCHASEREFPAYABLE";
		public const string AP_PAYABLEPLAN = "T_AP_PAYABLEPLAN";
		public const string AP_PAYBILL = "T_AP_PAYBILL";
		public const string AP_PAYBILL_O = "T_AP_PAYBILL_O";
		public const string AP_PAYBILLENTRY = "T_AP_PAYBILLENTRY";
		/// <summary>
		/// This value carries the CN stem although it sits in the AP block among the pay-bill
		/// values.
		/// </summary>
		public const string CN_PAYBILLMORERECENTRY = "T_CN_PAYBILLMORERECENTRY";
		public const string AP_PAYBILLENTRY_O = "T_AP_PAYBILLENTRY_O";
		public const string AP_PAYBILLSRCENTRY = "T_AP_PAYBILLSRCENTRY";
		public const string AP_REFUNDBILL = "T_AP_REFUNDBILL";
		public const string AP_REFUNDBILL_O = "T_AP_REFUNDBILL_O";
		public const string AP_REFUNDBILLENTRY = "T_AP_REFUNDBILLENTRY";
		public const string T_AP_PAYABLEVERIFY = "T_AP_PAYABLEVERIFY";
		public const string Z_AP_PAYABLEVERIFY = "Z_AP_PAYABLEVERIFY";
		public const string T_AP_PAYABLEVERIFYENTRY = "T_AP_PAYABLEVERIFYENTRY";
		public const string Z_AP_PAYABLEVERIFYENTRY = "Z_AP_PAYABLEVERIFYENTRY";
		public const string T_AP_PURCHASEVERIFY = "T_AP_PURCHASEVERIFY";
		public const string Z_AP_PURCHASEVERIFY = "Z_AP_PURCHASEVERIFY";
		public const string T_AP_PURCHASEVERIFYENTRY = "T_AP_PURCHASEVERIFYENTRY";
		public const string Z_AP_PURCHASEVERIFYENTRY = "Z_AP_PURCHASEVERIFYENTRY";
		public const string T_AP_PAYMENTCONDITION = "T_AP_PAYMENTCONDITION";
		public const string T_AP_PAYMENTCONDITIONENTRY = "T_AP_PAYMENTCONDITIONENTRY";
		public const string AP_CONTACTBAL = "T_AP_CONTACTBAL";
		public const string T_AP_CLOSEPROFILE = "T_AP_CLOSEPROFILE";
		public const string T_AP_OTHERPAYABLE = "T_AP_OTHERPAYABLE";
		public const string T_AP_OTHERPAYABLE_O = "T_AP_OTHERPAYABLE_O";
		public const string T_AP_OTHERPAYABLEENTRY = "T_AP_OTHERPAYABLEENTRY";
		/// <summary>
		/// The value keeps mixed case in "RePay", and the member name matches it exactly.
		/// </summary>
		public const string T_AP_OTHERPAYABLERePay = "T_AP_OTHERPAYABLERePay";
		public const string T_AP_SOURCEFORMABLE = "T_AP_SOURCEFORMABLE";
		public const string T_AP_TIMINGMATCH = "T_AP_TIMINGMATCH";
		public const string T_AP_TIMINGMATCHSCHEME = "T_AP_TIMINGMATCHSCHEME";
		public const string T_AP_ADJUSTMENTEXCHANGE = "T_AP_ADJUSTMENTEXCHANGE";
		public const string T_AP_ADJUSTMENTEXCHANGEENTRY = "T_AP_ADJUSTMENTEXCHANGEENTRY";
		public const string T_AP_PAYMATCHLOG = "T_AP_PAYMATCHLOG";
		public const string T_AP_PAYMATCHLOGENTRY = "T_AP_PAYMATCHLOGENTRY";
		/// <summary>
		/// The GL block also includes values with the BAS and BD stems, such as the lower-case
		/// "t_bas_voucher" pair and "T_BD_FLEXITEMPROPERTY".
		/// </summary>
		public const string GL_VOUCHER = "T_GL_VOUCHER";
		public const string GL_VOUCHERENTRY = "T_GL_VOUCHERENTRY";
		public const string GL_OPTION = "T_GL_OPTION";
		public const string GL_BALANCE = "T_GL_BALANCE";
		public const string GL_BALANCEPROFIT = "T_GL_BALANCEPROFIT";
		public const string GL_BALANCEQTY = "T_GL_BALANCEQTY";
		public const string GL_ACCTBOOKCALENDAR = "T_GL_ACCTBOOKCALENDAR";
		public const string GL_ADJUSTPERIOD = "T_GL_ADJUSTPERIOD";
		public const string GL_ADJUSTPERIOD_L = "T_GL_ADJUSTPERIOD_L";
		public const string BAS_VOUCHER = "t_bas_voucher";
		public const string BAS_VOUCHERENTRY = "t_bas_voucherEntry";
		public const string GL_ALLOCATEEXCHANGE = "t_GL_AllocateExchange";
		public const string GL_CASHFLOWBAL = "T_GL_CASHFLOWBAL";
		public const string GL_INITCASHFLOW = "T_GL_INITCASHFLOW";
		public const string BD_FlexItemProperty = "T_BD_FLEXITEMPROPERTY";
		public const string GL_BALANCEADJUST = "T_GL_BALANCEADJUST";
		public const string GL_BALANCEQTYADJUST = "T_GL_BALANCEQTYADJUST";
		/// <summary>
		/// T_GL_CHECKSCHEME and T_GL_CHECKSCHEME_L further down hold these same two values.
		/// </summary>
		public const string GL_CHECKSCHEME = "T_GL_CHECKSCHEME";
		public const string GL_CHECKSCHEME_L = "T_GL_CHECKSCHEME_L";
		public const string GL_CHECKSCHEMEENTRY = "T_GL_CHECKSCHEMEENTRY";
		public const string GL_CHECKSCHEMEBOOK = "T_GL_CHECKSCHEMEBOOK";
		public const string V_GL_CHECKACCOUTBOOK = "V_GL_CHECKACCOUTBOOK";
		public const string GL_CHECKITEM = "T_GL_CHECKITEM";
		public const string GL_CHECKITEM_L = "T_GL_CHECKITEM_L";
		public const string GL_VCHENTRYTYPE = "T_GL_VCHENTRYTYPE";
		public const string GL_VCHENTRYTYPEENTRY = "T_GL_VCHENTRYTYPEENTRY";
		public const string GL_VCHENTRYTYPESUBENTRY = "T_GL_VCHENTRYTYPESUBENTRY";
		public const string GL_VCHSERVICESTYPE = "T_GL_VCHSERVICESTYPE";
		public const string GL_BILLREFBIZTYPE = "T_GL_BILLREFBIZTYPE";
		public const string T_GL_NETCONTROL = "T_GL_NETCONTROL";
		/// <summary>
		/// This report family keeps mixed case, and the _L value is "T_Bas_Vchbuildreportentry" +
		/// "_L".
		/// </summary>
		public const string T_BAS_VCHBuildReport = "T_BAS_VCHBuildReport";
		public const string T_Bas_Vchbuildreportentry = "T_Bas_Vchbuildreportentry";
		public const string T_Bas_Vchbuildreportentry_L = "T_Bas_Vchbuildreportentry_L";
		public const string T_GL_CHECKRESULT = "T_GL_CHECKRESULT";
		public const string T_GL_CHECKRESULTENTRY = "T_GL_CHECKRESULTENTRY";
		public const string T_GL_CHECKSCHEME = "T_GL_CHECKSCHEME";
		public const string T_GL_CHECKSCHEME_L = "T_GL_CHECKSCHEME_L";
		public const string T_SC_AUTOFUNDSUP = "T_SC_AUTOFUNDSUP";
		public const string T_SC_AUTOFUNDSUPENTRY = "T_SC_AUTOFUNDSUPENTRY";
		public const string T_SC_FUNDSUP = "T_SC_FUNDSUP";
		public const string T_SC_FUNDSUPENTRY = "T_SC_FUNDSUPENTRY";
		/// <summary>
		/// The names are upper case, but the values are mixed case, "T_SC_FundsDown" and
		/// "T_SC_FundsDownEntry", so they do not equal their own names.
		/// </summary>
		public const string T_SC_FUNDSDOWN = "T_SC_FundsDown";
		public const string T_SC_FUNDSDOWNENTRY = "T_SC_FundsDownEntry";
		public const string T_SC_FUNDSTRANSF = "T_SC_FUNDSTRANSF";
		public const string T_SC_FUNDSTRANSFENTRY = "T_SC_FUNDSTRANSFENTRY";
		public const string T_SC_TRANSFERREPAY = "T_SC_TRANSFERREPAY";
		public const string T_SC_INTEREST = "T_SC_INTEREST";
		public const string T_SC_INTERESTENTRY = "T_SC_INTERESTENTRY";
		public const string T_SC_InterestObject = "T_SC_InterestObject";
		public const string T_SC_CreditGrantEntry = "T_SC_CreditGrantEntry";
		public const string T_SC_CreditRepayEntry = "T_SC_CreditRepayEntry";
		public const string T_SC_PAYSETTLEBILL = "T_SC_PAYSETTLEBILL";
		public const string T_SC_PAYSETTLEBILLENTRY = "T_SC_PAYSETTLEBILLENTRY";
		public const string T_SC_PAYSETTLEBILLENTRY_B = "T_SC_PAYSETTLEBILLENTRY_B";
		public const string T_SC_PAYSETTLEENTRY = "T_SC_PAYSETTLEENTRY";
		public const string T_SC_RECEIVESETTLEBILL = "T_SC_RECEIVESETTLEBILL";
		public const string SAL_ORDERPLANENTRY = "T_SAL_ORDERPLANENTRY";
		/// <summary>
		/// The in-stock header, finance and entry values are mixed case with a lower-case t_. The
		/// suffixed entry variants below use the upper-case stem. Example: STK_INSTOCKENTRY_C is
		/// "T_STK_INSTOCKENTRY_C", which equals STK_INSTOCKENTRY upper-cased plus "_C".
		/// STK_INSTOCKFINENTY is "T_STK_INSTOCKENTRY_F".
		/// </summary>
		public const string STK_INSTOCK = "t_STK_InStock";
		public const string STK_INSTOCKFIN = "t_STK_InStockFin";
		public const string STK_INSTOCKENTRY = "t_STK_InStockEntry";
		public const string STK_INSTOCKFINENTY = "T_STK_INSTOCKENTRY_F";
		public const string STK_INSTOCKPURCOST = "T_STK_INSTOCKPURCOST";
		/// <summary>
		/// The _C, _CE and _CF suffixes recur across the STK, PUR and PRD entry families. Each is
		/// appended to the upper-case entry value, for example "T_PUR_MRBENTRY" + "_CE".
		/// </summary>
		public const string STK_INSTOCKENTRY_C = "T_STK_INSTOCKENTRY_C";
		public const string STK_INSTOCKENTRY_CE = "T_STK_INSTOCKENTRY_CE";
		public const string STK_INSTOCKENTRY_CF = "T_STK_INSTOCKENTRY_CF";
		public const string STK_STKTRANSFERINENTRY_R = "T_STK_STKTRANSFERINENTRY_R";
		public const string STK_STKTRANSFEROUTENTRY_R = "T_STK_STKTRANSFEROUTENTRY_R";
		/// <summary>
		/// The return family combines FIN, _F, _LK, COST, _C, _CE, _CF and, further down, _CH
		/// variants around the "T_PUR_MRBENTRY" stem.
		/// </summary>
		public const string PUR_MRB = "T_PUR_MRB";
		public const string PUR_MRBFIN = "T_PUR_MRBFIN";
		public const string PUR_MRBENTRY = "T_PUR_MRBENTRY";
		public const string PUR_MRBENTRY_F = "T_PUR_MRBENTRY_F";
		public const string PUR_MRBENTRY_LK = "T_PUR_MRBENTRY_LK";
		public const string PUR_MRBENTRYCOST = "T_PUR_MRBENTRYCOST";
		public const string PUR_MRBENTRY_C = "T_PUR_MRBENTRY_C";
		public const string PUR_MRBENTRY_CE = "T_PUR_MRBENTRY_CE";
		public const string PUR_MRBENTRY_CF = "T_PUR_MRBENTRY_CF";
		/// <summary>
		/// The purchase-cost value keeps mixed case, "T_PUR_PROPERTYPurCost", unlike the upper-case
		/// entry variants around it.
		/// </summary>
		public const string PUR_PROPERTYCONVERT = "T_PUR_PROPERTYCONVERT";
		public const string PUR_PROPERTYENTRY = "T_PUR_PROPERTYENTRY";
		public const string PUR_PROPERTYPurCost = "T_PUR_PROPERTYPurCost";
		public const string PUR_PROPERTYENTRY_C = "T_PUR_PROPERTYENTRY_C";
		public const string PUR_PROPERTYENTRY_CE = "T_PUR_PROPERTYENTRY_CE";
		public const string STK_INVINIT = "T_STK_INVINIT";
		public const string STK_INVINITDETAIL = "T_STK_INVINITDETAIL";
		public const string STK_STOCKCONVERT = "T_STK_STOCKCONVERT";
		public const string STK_STOCKCONVERTENTRY = "T_STK_STOCKCONVERTENTRY";
		public const string STK_STOCKCONVERTENTRY_C = "T_STK_STOCKCONVERTENTRY_C";
		public const string STK_STOCKCONVERTENTRY_CE = "T_STK_STOCKCONVERTENTRY_CE";
		public const string STK_STATUSCONVERT = "T_STK_STATUSCONVERT";
		public const string STK_STATUSCONVERTENTRY = "T_STK_STATUSCONVERTENTRY";
		public const string STK_STATUSCONVERTENTRY_C = "T_STK_STATUSCONVERTENTRY_C";
		public const string STK_STATUSCONVERTENTRY_CE = "T_STK_STATUSCONVERTENTRY_CE";
		public const string STK_LOTADJUST = "T_STK_LOTADJUST";
		public const string STK_LOTADJUSTENTRY = "T_STK_LOTADJUSTENTRY";
		public const string STK_LOTADJUSTENTRY_C = "T_STK_LOTADJUSTENTRY_C";
		public const string STK_LOTADJUSTENTRY_CE = "T_STK_LOTADJUSTENTRY_CE";
		public const string STK_ASSEMBLY = "T_STK_ASSEMBLY";
		public const string STK_ASSEMBLYPRODUCT = "T_STK_ASSEMBLYPRODUCT";
		public const string STK_ASSEMBLYPRODUCT_C = "T_STK_ASSEMBLYPRODUCT_C";
		public const string STK_ASSEMBLYPRODUCT_CE = "T_STK_ASSEMBLYPRODUCT_CE";
		public const string STK_ASSEMBLYSUBITEM = "T_STK_ASSEMBLYSUBITEM";
		public const string STK_ASSEMBLYSUBITEM_C = "T_STK_ASSEMBLYSUBITEM_C";
		public const string STK_ASSEMBLYSUBITEM_CE = "T_STK_ASSEMBLYSUBITEM_CE";
		public const string T_STK_CLOSEPROFILE = "T_STK_CLOSEPROFILE";
		public const string STK_INVBAL = "T_STK_INVBAL";
		public const string STK_INVENTORY = "T_STK_INVENTORY";
		/// <summary>
		/// The detail value is the list value plus "_D".
		/// </summary>
		public const string IOS_SETTLETRANLST = "T_IOS_SETTLETRANLST";
		public const string IOS_SETTLETRANLST_D = "T_IOS_SETTLETRANLST_D";
		public const string BAS_FLEXVALUES = "T_BAS_FLEXVALUES";
		public const string BAS_FLEXVALUES_L = "T_BAS_FLEXVALUES_L";
		public const string BD_LOTMASTER = "T_BD_LOTMASTER";
		/// <summary>
		/// The value starts with V_, unlike the member name, so a search for this value must
		/// include the V_ prefix.
		/// </summary>
		public const string BD_BUYERENTRY = "V_BD_BUYERENTRY";
		/// <summary>
		/// The purchase-order family includes a FIN header value, an _F entry variant and an
		/// installment value.
		/// </summary>
		public const string PUR_POORDER = "T_PUR_POORDER";
		public const string PUR_POORDERFIN = "T_PUR_POORDERFIN";
		public const string PUR_POORDERENTRY = "T_PUR_POORDERENTRY";
		public const string PUR_POORDERENTRY_F = "T_PUR_POORDERENTRY_F";
		public const string T_PUR_POORDERINSTALLMENT = "T_PUR_POORDERINSTALLMENT";
		public const string T_SAL_ORDER = "T_SAL_ORDER";
		public const string T_SAL_ORDERPLAN = "T_SAL_ORDERPLAN";
		public const string T_SAL_ORDERENTRY = "T_SAL_ORDERENTRY";
		public const string T_SAL_ORDERFIN = "T_SAL_ORDERFIN";
		public const string T_SAL_OUTSTOCK = "T_SAL_OUTSTOCK";
		public const string T_SAL_OUTSTOCKENTRY = "T_SAL_OUTSTOCKENTRY";
		public const string T_SAL_OUTSTOCKFIN = "T_SAL_OUTSTOCKFIN";
		/// <summary>
		/// The name is upper case, but the value is "T_SAL_OUTSTOCKentry_C" with lower-case
		/// "entry". Under ordinal comparison it does not equal T_SAL_OUTSTOCKENTRY + "_C".
		/// </summary>
		public const string T_SAL_OUTSTOCKENTRY_C = "T_SAL_OUTSTOCKentry_C";
		public const string T_SAL_RETURNSTOCK = "T_SAL_RETURNSTOCK";
		public const string T_SAL_RETURNSTOCKENTRY = "T_SAL_RETURNSTOCKENTRY";
		public const string T_SAL_RETURNSTOCKFIN = "T_SAL_RETURNSTOCKFIN";
		public const string T_SAL_RETURNSTOCKENTRY_C = "T_SAL_RETURNSTOCKENTRY_C";
		public const string T_STK_STKTRANSFEROUT = "T_STK_STKTRANSFEROUT";
		public const string T_STK_STKTRANSFEROUTENTRY = "T_STK_STKTRANSFEROUTENTRY";
		public const string T_STK_STKTRANSFEROUTENTRY_C = "T_STK_STKTRANSFEROUTENTRY_C";
		public const string T_STK_STKTRANSFERIN = "T_STK_STKTRANSFERIN";
		public const string T_STK_STKTRANSFERINENTRY = "T_STK_STKTRANSFERINENTRY";
		public const string T_STK_STKTRANSFERINENTRY_C = "T_STK_STKTRANSFERINENTRY_C";
		/// <summary>
		/// These two members hold the same values as T_SUB_REQORDERENTRY and T_SUB_REQORDER near
		/// the work-order block, declared here in reverse order.
		/// </summary>
		public const string SUB_REQORDERENTRY = "T_SUB_REQORDERENTRY";
		public const string SUB_REQORDER = "T_SUB_REQORDER";
		public const string PUR_POORDERENTRY_LK = "T_PUR_POORDERENTRY_LK";
		public const string STK_INSTOCKENTRY_LK = "T_STK_INSTOCKENTRY_LK";
		/// <summary>
		/// Each _CH value is its upper-case entry stem plus "_CH"; the three cover the return,
		/// in-stock and property-convert families.
		/// </summary>
		public const string PUR_MRBENTRY_CH = "T_PUR_MRBENTRY_CH";
		public const string STK_INSTOCKENTRY_CH = "T_STK_INSTOCKENTRY_CH";
		public const string PUR_PROPERTYENTRY_CH = "T_PUR_PROPERTYENTRY_CH";
		/// <summary>
		/// The bill-of-materials value is lower case, "t_eng_bom", while its _L partner is upper
		/// case, "T_ENG_BOM_L".
		/// </summary>
		public const string ENG_BOM = "t_eng_bom";
		public const string ENG_BOM_L = "T_ENG_BOM_L";
		public const string ENG_ROUTE = "T_ENG_ROUTE";
		public const string ENG_ROUTEOPERSEQ = "T_ENG_ROUTEOPERSEQ";
		public const string ENG_ROUTEOPERDETAIL = "T_ENG_ROUTEOPERDETAIL";
		public const string ENG_ROUTECOSTRESINFO = "T_ENG_ROUTECOSTRESINFO";
		public const string ENG_RESOURCE = "T_ENG_RESOURCE";
		/// <summary>
		/// The production in-stock and restock families each carry _C, _CE and _CF variants of
		/// their entry value.
		/// </summary>
		public const string T_PRD_INSTOCK = "T_PRD_INSTOCK";
		public const string T_PRD_INSTOCKENTRY = "T_PRD_INSTOCKENTRY";
		public const string T_PRD_INSTOCKENTRY_C = "T_PRD_INSTOCKENTRY_C";
		public const string T_PRD_INSTOCKENTRY_CE = "T_PRD_INSTOCKENTRY_CE";
		public const string T_PRD_INSTOCKENTRY_CF = "T_PRD_INSTOCKENTRY_CF";
		public const string T_PRD_RESTOCK = "T_PRD_RESTOCK";
		public const string T_PRD_RESTOCKENTRY = "T_PRD_RESTOCKENTRY";
		public const string T_PRD_RESTOCKENTRY_C = "T_PRD_RESTOCKENTRY_C";
		public const string T_PRD_RESTOCKENTRY_CE = "T_PRD_RESTOCKENTRY_CE";
		public const string T_PRD_RESTOCKENTRY_CF = "T_PRD_RESTOCKENTRY_CF";
		public const string T_HR_EMPINFO = "T_HR_EMPINFO";
		public const string T_HR_EMPINFO_L = "T_HR_EMPINFO_L";
		public const string BF_INSTANCEENTRY = "T_BF_INSTANCEENTRY";
		public const string BF_INSTANCEAMOUNT = "T_BF_INSTANCEAMOUNT";
		/// <summary>
		/// Both name and value are mixed case with a lower-case t_.
		/// </summary>
		public const string t_org_bizrelationEntry = "t_org_bizrelationEntry";
		/// <summary>
		/// The last value starts with V_ and carries the FIN stem, matching its member name
		/// exactly.
		/// </summary>
		public const string V_FIN_CONTACTTYPE = "V_FIN_CONTACTTYPE";
	}
}
