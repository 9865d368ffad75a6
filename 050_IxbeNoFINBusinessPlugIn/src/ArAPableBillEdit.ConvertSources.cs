/*
 * Follows the conversion links of a payable or receivable bill back to the bills of a chosen form,
 * and reads a date from those bills. GetTargetBills recurses through GetConvertRuleID,
 * GetConvertSrcBillID and GetConvertSrcFormIDByRuleID until it reaches the target form. A bill ID
 * of 0 stands for the bill on screen: its AP_PAYABLEENTRY rows and their FEntityDetail_Link
 * collections are read from the view model instead of the database. For saved bills,
 * GetLinkFieldsKey supplies the link field names and GetBasePerpty runs the queries. The two
 * pay-condition methods turn a payment or receipt condition into a form ID and a date field name
 * from ARAP_RecPayConditionCalDateSet, and GetMaxOrMinDate picks the earliest or latest date from
 * a list of bills.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn
{
    //应收/应付逻辑处理
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// 获取单据上源单最大值或者最小值
        /// </summary>
        /// <param name="sFormID">查询源单标识</param>
        /// <param name="lBillList">单据id列表</param>
        /// <param name="FDate">日期字段</param>
        /// <param name="isPayCondition">是否付款条件</param>
        /// <returns></returns>
        private DateTime GetMaxOrMinDate(string sFormID, List<long> lBillList, string FDate, bool isPayCondition)
        {
            // A null or empty ID list returns DateTime.MinValue. This is the same value returned
            // when no row comes back, so the two cases look alike to the caller.
            if (ObjectUtils.IsNullOrEmpty(lBillList) || lBillList.Count <= 0) { return DateTime.MinValue; }
            QueryBuilderParemeter iParem = new QueryBuilderParemeter();
            iParem.FormId = sFormID;
            iParem.SelectItems = new List<SelectorItemInfo> { new SelectorItemInfo(FDate) };
            // The IDs are longs, so they go into the IN list unquoted, e.g. [101, 205] becomes
            // "FID in (101,205)".
            iParem.FilterClauseWihtKey = string.Format("FID in ({0})", string.Join(",", lBillList));
            iParem.DefaultJoinOption = QueryBuilderParemeter.JoinOption.InnerJoin;
            DynamicObjectCollection iBasePerptys = QueryServiceHelper.GetDynamicObjectCollection(base.Context, iParem);
            DynamicObject iBasePerpty;
            // For a payment condition the rows are sorted ascending, so the first row holds the
            // earliest date. Otherwise they are sorted descending, so the first row holds the
            // latest date.
            if (isPayCondition)
            {
                iBasePerpty = iBasePerptys.OrderBy(o => o[FDate]).FirstOrDefault();
            }
            else
            {
                iBasePerpty = iBasePerptys.OrderByDescending(o => o[FDate]).FirstOrDefault();
            }
            // FirstOrDefault gives null when the query returned no rows, which falls through to
            // MinValue.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(iBasePerpty))
            {
                return Convert.ToDateTime(iBasePerpty[FDate]);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        ///  根据引用，获取所有目标单据的ID列表
        /// </summary>
        /// <param name="sSourceFormID"></param>制单或者是源单的标识
        /// <param name="sTargetFormID"></param>需要的目标单的标识
        /// <param name="lBillNoList"></param>单据ID集合
        /// <returns></returns>
        private List<long> GetTargetBills(string sSourceFormID, string sTargetFormID, List<long> lBillNoList)
        {
            List<long> iTargetBillIDs = new List<long>();
            // Once the current form is the target form, the input IDs are the answer, and this
            // ends the recursion.
            if (sSourceFormID == sTargetFormID) { iTargetBillIDs.AddRange(lBillNoList); }
            else
            {
                // Each bill needs a rule, source IDs under that rule and the rule's source form.
                // If any of these is missing, the bill is skipped and adds nothing. Results from
                // different bills are appended without removing duplicates.
                foreach (long lBillID in lBillNoList)
                {
                    string sRuleID = GetConvertRuleID(sSourceFormID, lBillID);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sRuleID)) { continue; }
                    List<long> lbillno = GetConvertSrcBillID(sSourceFormID, lBillID, sRuleID);
                    if (ObjectUtils.IsNullOrEmpty(lbillno) || lbillno.Count < 1) { continue; }
                    string sSourceBillF = GetConvertSrcFormIDByRuleID(sRuleID);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sSourceBillF)) { continue; }
                    // A rule whose source form equals the current form is not followed, which
                    // prevents recursing on the same form. Example: GetTargetBills(A, C, [5])
                    // finds bill 5 came from B bill 7, then calls GetTargetBills(B, C, [7]), which
                    // finds C bill 9 and calls GetTargetBills(C, C, [9]), which returns [9].
                    if (!sSourceBillF.Equals(sSourceFormID))
                    {
                        iTargetBillIDs.AddRange(this.GetTargetBills(sSourceBillF, sTargetFormID, lbillno));
                    }
                }
            }
            return iTargetBillIDs;
        }

        /// <summary>
        ///  根据单据内码和源单FormID获取源单信息
        /// </summary>
        /// <param name="targetFormID"></param>制单的目标单的标识
        /// <param name="lBillID"></param>单据id
        /// <returns></returns>
        private string GetConvertRuleID(string targetFormID, long lBillID)
        {
            // ID 0 means the bill on screen. Only the first link of the first AP_PAYABLEENTRY row
            // is read, whatever targetFormID is.
            if (lBillID == 0)
            {
                DynamicObjectCollection iEntity = base.View.Model.DataObject["AP_PAYABLEENTRY"] as DynamicObjectCollection;
                if (iEntity.Count <= 0) { return string.Empty; }
                DynamicObjectCollection iLinks = iEntity[0]["FEntityDetail_Link"] as DynamicObjectCollection;
                if (iLinks.Count < 1) { return string.Empty; }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(iLinks[0]["RuleId"]))
                {
                    return iLinks[0]["RuleId"].ToString();
                }
                return string.Empty;
            }
            // Element 0 is the rule ID field key. It is empty when the form has no link entity,
            // and then nothing is queried.
            string[] sLinkFields = GetLinkFieldsKey(targetFormID);
            string sRuleID = sLinkFields[0];
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sRuleID))
            {
                return string.Empty;
            }
            // The alias RuleKey lets the column be read by a fixed name. Only the first returned
            // row is used.
            DynamicObjectCollection iBasePerpty = GetBasePerpty(base.Context, targetFormID, sRuleID + " As RuleKey", string.Format("FID = {0}", lBillID));
            if (!ObjectUtils.IsNullOrEmpty(iBasePerpty) && iBasePerpty.Count > 0)
            {
                return iBasePerpty[0]["RuleKey"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        ///  单据转换获取源单ID
        /// </summary>
        /// <param name="targetFormID"></param>目标单的标识
        /// <param name="lBillID"></param>单据id
        /// <param name="ruleID"></param>转换规则ID
        /// <returns></returns>
        private List<long> GetConvertSrcBillID(string targetFormID, long lBillID, string ruleID = "")
        {
            List<long> iSourceBillIDs = new List<long>();
            // For the bill on screen, this collects the distinct non-zero SBillId values from
            // every entry row's links. When the rule resolves to a source form, only rows whose
            // FSOURCETYPE matches that form are kept. When the rule's form is blank, every row is
            // used.
            if (lBillID == 0)
            {
                string sSourceBillF = this.GetConvertSrcFormIDByRuleID(ruleID);
                DynamicObjectCollection iEntity = base.View.Model.DataObject["AP_PAYABLEENTRY"] as DynamicObjectCollection;
                foreach (DynamicObject dyEntryRow in iEntity)
                {
                    //执行传入表单单据规则验证
                    if (!string.IsNullOrWhiteSpace(sSourceBillF))
                    {
                        // Rows without a source type cannot match the rule's form, so they are
                        // skipped.
                        if (dyEntryRow[FSOURCETYPE] == null) { continue; }
                        if (Convert.ToString(dyEntryRow[FSOURCETYPE]) != sSourceBillF) { continue; }
                    }
                    //获取单据转换关系的源单数据
                    DynamicObjectCollection iLinks = dyEntryRow["FEntityDetail_Link"] as DynamicObjectCollection;
                    foreach (DynamicObject dyEntryLinkRow in iLinks)
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyEntryLinkRow["SBillId"])) { continue; }
                        long lSBillID = Convert.ToInt64(dyEntryLinkRow["SBillId"]);
                        if (lSBillID == 0) { continue; }
                        if (!iSourceBillIDs.Contains(lSBillID))
                        {
                            iSourceBillIDs.Add(lSBillID);
                        }
                    }
                }
                return iSourceBillIDs;
            }
            // Element 2 is the source bill ID field and element 0 the rule ID field, both under
            // the same link entity.
            string[] sLinkFields = GetLinkFieldsKey(targetFormID);
            string sSBillID = sLinkFields[2];
            string sRuleIDField = sLinkFields[0];
            string sFilterBill = string.Format("FID = {0}", lBillID);
            // The rule filter is added only when a rule is given. Single quotes are doubled so the
            // value stays one SQL string literal.
            if (!string.IsNullOrWhiteSpace(ruleID)) { sFilterBill = sFilterBill + " and " + sRuleIDField + string.Format(" = '{0}' ", ruleID.Replace("'", "''")); }
            DynamicObjectCollection iBasePerpty = GetBasePerpty(base.Context, targetFormID, sSBillID + " As BillIdKey", sFilterBill);
            if (!ObjectUtils.IsNullOrEmpty(iBasePerpty) && iBasePerpty.Count > 0)
            {
                long lBillId;
                foreach (DynamicObject obj in iBasePerpty)
                {
                    long.TryParse(Convert.ToString(obj["BillIdKey"]), out lBillId);
                    // A zero or unparsable source ID ends the loop and returns the IDs gathered so
                    // far; later rows are not read.
                    if (lBillId == 0) { return iSourceBillIDs; }
                    if (!iSourceBillIDs.Contains(lBillId))
                    {
                        iSourceBillIDs.Add(lBillId);
                    }
                }
            }
            return iSourceBillIDs;
        }

        /// <summary>
        ///  根类型ID获取源头单标识
        /// </summary>
        private string GetConvertSrcFormIDByRuleID(string sRuleID)
        {
            // The source form of the conversion rule is resolved by the shared service helper
            // using the current context.
            return IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetSrcFormIDByConvertRuleID(base.Context, sRuleID);
        }

        /// <summary>
        /// 根据付款条件获取表单sFormID
        /// </summary>
        /// <param name="payConditionID"></param>付款条件id
        /// <param name="isPayCondition"></param>是否付款条件
        /// <returns></returns>
        private string GetTargetFormIDByPayConditionID(long payConditionID, bool isPayCondition)
        {
            // The condition form is BD_PaymentCondition for payment and BD_RecCondition otherwise.
            // Its FAccountTimeJudge value is then matched in ARAP_RecPayConditionCalDateSet:
            // against FAPAccountTimeJudge with FRecPayCondition '1' for payment, or against
            // FARAccountTimeJudge with '0' otherwise.
            DynamicObjectCollection dyPayConditionCol = GetBasePerpty(base.Context, isPayCondition ? "BD_PaymentCondition" : "BD_RecCondition",
                "FAccountTimeJudge", string.Format("FID = {0}", payConditionID));
            if (ObjectUtils.IsNullOrEmpty(dyPayConditionCol) || dyPayConditionCol.Count < 1) return string.Empty;
            string accTimeJudge = dyPayConditionCol[0]["FAccountTimeJudge"].ToString();

            DynamicObject dyTarget;
            if (isPayCondition)
                dyTarget = GetBasePerpty(base.Context, "ARAP_RecPayConditionCalDateSet",
                "FFORMID", string.Format("FRecPayCondition = '1' and FAPAccountTimeJudge = '{0}'", accTimeJudge.Replace("'", "''"))).FirstOrDefault();
            else
                dyTarget = GetBasePerpty(base.Context, "ARAP_RecPayConditionCalDateSet",
                "FFORMID", string.Format("FRecPayCondition = '0' and FARAccountTimeJudge = '{0}'", accTimeJudge.Replace("'", "''"))).FirstOrDefault();

            // The first matching settings row supplies FFORMID. No condition row, or no matching
            // settings row, gives an empty string.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyTarget)) { return string.Empty; }
            return dyTarget["FFORMID"].ToString();
        }
        /// <summary>
        /// 根据付款条件获取日期字段名
        /// </summary>
        private string GetDateKeyByPayConditionID(long payConditionID, bool isPayCondition)
        {
            // This is the same two-step lookup as GetTargetFormIDByPayConditionID, but it returns
            // the FDate column of the matching settings row.
            DynamicObjectCollection dyPayConditionCol = GetBasePerpty(base.Context,
                isPayCondition ? "BD_PaymentCondition" : "BD_RecCondition",
                "FAccountTimeJudge", string.Format("FID = {0}", payConditionID));
            if (ObjectUtils.IsNullOrEmpty(dyPayConditionCol) || dyPayConditionCol.Count < 1) return string.Empty;
            string accTimeJudge = dyPayConditionCol[0]["FAccountTimeJudge"].ToString();

            DynamicObject dyTarget;
            if (isPayCondition)
                dyTarget = GetBasePerpty(base.Context, "ARAP_RecPayConditionCalDateSet",
                    "FDate", string.Format("FRecPayCondition = '1' and FAPAccountTimeJudge = '{0}'", accTimeJudge.Replace("'", "''"))).FirstOrDefault();
            else
                dyTarget = GetBasePerpty(base.Context, "ARAP_RecPayConditionCalDateSet",
                    "FDate", string.Format("FRecPayCondition = '0' and FARAccountTimeJudge = '{0}'", accTimeJudge.Replace("'", "''"))).FirstOrDefault();

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyTarget)) { return string.Empty; }
            return dyTarget["FDate"].ToString();
        }
        /// <summary>
        /// 根据指定字段查询选定单据基础资料对象集
        /// </summary>
        private DynamicObjectCollection GetBasePerpty(Context ctx, string sFormID, string sSelect, string filter = "")
        {
            // Exactly one selector is sent, so sSelect may carry an alias such as "X As RuleKey".
            // A blank filter is left unset, so every row of the form is returned.
            QueryBuilderParemeter iParem = new QueryBuilderParemeter();
            iParem.FormId = sFormID;
            iParem.SelectItems = new List<SelectorItemInfo> { new SelectorItemInfo(sSelect) };
            if (!string.IsNullOrWhiteSpace(filter))
            {
                iParem.FilterClauseWihtKey = filter;
            }
            iParem.DefaultJoinOption = QueryBuilderParemeter.JoinOption.InnerJoin;
            return QueryServiceHelper.GetDynamicObjectCollection(ctx, iParem);
        }

        /// <summary>
        /// 根据表单Id获取关联表字段(用于基础查询)
        /// </summary>
        private string[] GetLinkFieldsKey(string sFormID)
        {
            // The form metadata is loaded, and the first entry entity whose key contains "_LINK"
            // in any case is taken as the link table.
            FormMetadata sMeta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, sFormID, true);
            List<Entity> iEnts = sMeta.BusinessInfo.Entrys;
            // 获取到关联关系列表
            Entity iEnt = iEnts.Find(e => e.Key.ToUpperInvariant().Contains("_LINK"));
            string FRuleId = string.Empty;
            string FSTableName = string.Empty;
            string FSBillId = string.Empty;
            // Elements: 0 rule ID, 1 source table, 2 source bill ID. All three stay empty when no
            // link entity exists.
            string[] sLinFields = { FRuleId, FSTableName, FSBillId };
            if (ObjectUtils.IsNullOrEmpty(iEnt)) { return sLinFields; }
            // Each key is the entity key plus a suffix, e.g. entity "FEntity_Link" gives
            // "FEntity_Link_FRuleId".
            sLinFields[0] = iEnt.Key + "_FRuleId";
            sLinFields[1] = iEnt.Key + "_FSTableName";
            sLinFields[2] = iEnt.Key + "_FSBillId";
            return sLinFields;
        }
    }
}
