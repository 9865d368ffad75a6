/*
 * Computes credit-control figures for one business document from its credit bill setting row in
 * T_CRE_CREDITBILLSET, keyed by the document's form id. GetCreditBillInfo fills session temp
 * tables with the credit archive rows that match the document's organization, customer,
 * department, sales person, sales group, bill type and materials. It has the credit service
 * compute occupied credit and overdue figures, then returns the rows with zeroed FBILLAMOUNT and
 * FOVERCREDITAMOUNT columns. The public methods add the document's entry amounts into those rows,
 * converting currency through a per-call rate cache, and compare occupied plus document amount
 * against each limit. GetOverCreditAmountAndDays sets the checkRuleIds field before the two
 * source-amount helpers, which then narrow it, so their call order changes the result.
 * GetOverCreditControls separately runs the prior-batch and monthly control checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// Instances carry state in checkRuleIds between method calls, so one
    /// GetOverCreditAmountAndDays call leaves the field in a state that a later call on the same
    /// instance starts from before overwriting it.
    /// </summary>
    public class CreditFuncs

    {
        /// <summary>
        /// Starts empty. GetOverCreditAmountAndDays fills it with every archive row's FCHECKRULEID,
        /// and GetSourceCreditAmount and GetMaterialSourceCreditAmount each replace it with the
        /// subset whose rule entry updates amounts for the source form. The final loop then reads
        /// whatever the last helper left. When empty, the helpers substitute "0" so their IN clause
        /// stays valid.
        /// </summary>
        private List<long> checkRuleIds = new List<long>();


        /// <summary>
        /// 获取订单信息超额信用额度值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billData"></param>
        /// <returns></returns>
        public decimal GetOverCreditAmount(Context ctx, BusinessInfo info, DynamicObject billData)
        {
            // 通用参数获取
            var creSysParm = CreditUtils.LoadCreditSystemParamData(ctx);
            // With credit control off, the method returns 0, the same value as "no overage", so
            // callers cannot tell the two cases apart.
            if (!creSysParm.StartCreditCtrl)  // 启用信用管理,则后续处理逻辑
            {
                return 0;
            }
            
            // Holds the largest positive overage over all archive rows; it stays 0 when every row
            // is within its limit.
            decimal overCreAmt = 0;
            var formId = info.GetForm().Id;
            // Only the first matching setting row is used below; the setting supplies the field
            // keys that locate the organization, amount, currency and material values on this
            // form.
            var strSql = "SELECT * FROM T_CRE_CREDITBILLSET WHERE FBILLFORMID = @FormId";
            var creditset = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam("@FormId", KDDbType.String, formId));  //取信用单据设置

            // Without a setting row for this form nothing is checked and 0 is returned.
            if (creditset.Count > 0)
            {
                // onlyMatchArchives false makes GetCreditBillInfo also compute occupied credit and
                // overdue figures; every returned row starts with fbillamount 0.
                var creditItem = GetCreditBillInfo(ctx, creSysParm, info, billData, creditset[0], false);

                // The key read here is the setting's currency field, so createdOrgId below is the
                // document currency's Id and is compared with each archive row's fcurrencyId.
                var createdOrg = Convert.ToString(creditset[0]["FCURRENCYID"]);

                // GetBillDataObjId reads the field from the header or from the first entry row and
                // yields 0 when the value is empty.
                var createdOrgId = GetBillDataObjId(info, billData, createdOrg);
                // The responsible organization's Id is only used as forgid in the exchange-rate
                // lookups, which pick that organization's rate type.
                var orgKey = Convert.ToString(creditset[0]["FORGID"]);
                var orgField = info.GetField(orgKey).PropertyName;
                DynamicObject orgObj = billData[orgField] as DynamicObject;
                long currOrgId = 0;
                if (orgObj != null)
                {
                    currOrgId= Convert.ToInt64(orgObj["Id"]);
                }
                /// 总价
                decimal amount = 0;  //总金额
                // The amount field decides which entry collection is summed: its Entity gives the
                // entry name used to read the rows from billData.
                var amountKey = Convert.ToString(creditset[0]["FAMOUNT"]);
                var amountField =info.GetField(amountKey);

                var entityKey = amountField.Entity;
                // 订单明细
                var entrys = billData[entityKey.EntryName] as DynamicObjectCollection;
                // Caches rates per target currency for the whole call, so each currency is queried
                // at most once no matter how many entries or rows need it.
                Dictionary<long, decimal> dctExRate = new Dictionary<long,decimal>();                
                bool ctlMaterial = false;
                bool ctlMaterialGrp = false;
                // Flags whether any matched archive row is material-level or material-group-level,
                // so the per-entry matching work below is skipped when there are none.
                foreach (var item in creditItem)
                {
                    var fobjectType = Convert.ToString(item["fobjecttype"]);
                    if (StringUtils.EqualsIgnoreCase(fobjectType,"BD_MATERIAL"))
                    {
                        ctlMaterial = true;
                    }
                    if (StringUtils.EqualsIgnoreCase(fobjectType,"BD_MATERIALGROUP"))
                    {
                        ctlMaterialGrp = true;
                    }
                }
                
                // A blank material key turns both flags off; this also keeps materialField from
                // being dereferenced while still null in the loops below.
                var materialKey = Convert.ToString(creditset[0]["FMATERIALID"]);
                Field materialField=null;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialKey))
                {
                    materialField = info.GetField(materialKey);
                }
                else 
                {
                    ctlMaterial = false;
                    ctlMaterialGrp = false;
                }
                
                // A null or empty entry collection leaves amount at 0, so non-material rows get
                // fbillamount 0 and only the already occupied credit counts.
                if (entrys != null && entrys.Count > 0)
                {
                    foreach (var entry in entrys)  
                    {
                        // Every entry adds to the document total whether or not its material
                        // matches any archive row.
                        decimal materialAmt = Convert.ToDecimal(entry[amountField.PropertyName]);
                        amount = amount + materialAmt;

                        // A single entry can feed several archive rows, one per matching row and
                        // currency, for example the same material archived under two rules.
                        if (ctlMaterial) //涉及到物料控制， 计算 每个物料的累计订单占用额度
                        {
                            // Matching uses the material's master id; an entry with no material
                            // object is looked up as id 0.
                            var materialObj = entry[materialField.PropertyName] as DynamicObject;
                            long matritalId = 0;
                            if (materialObj != null)
                            {
                                matritalId = Convert.ToInt64(materialObj[FormConst.MASTER_ID]);
                            }

                            // Candidate rows are filtered by both object type and object id, so a
                            // material id that happens to equal a group id is not confused with
                            // it.
                            var rows = from p in creditItem
                                       where StringUtils.EqualsIgnoreCase(Convert.ToString(p["fobjecttype"]), "BD_MATERIAL") &&
                                       Convert.ToInt64(p["fobjectid"]) == matritalId
                                       select p;
                            if (!ObjectUtils.IsNullOrEmpty(rows) && rows.Count() > 0)
                            {
                                foreach (var row in rows)
                                {
                                    long fCurrencyId = Convert.ToInt64(row["fcurrencyId"]);
                                    // Same currency: the raw entry amount is accumulated into the
                                    // row.
                                    if (fCurrencyId == createdOrgId)
                                    {
                                        row["fbillamount"] = Convert.ToDecimal(row["fbillamount"]) + materialAmt;
                                    }
                                    else 
                                    {
                                        // Rate defaults to 1 before the lookup; the cached value
                                        // wins when this currency was seen earlier in the call.
                                        decimal exRate = 1;   
                                        if (dctExRate.ContainsKey(fCurrencyId))
                                        {
                                            exRate = dctExRate[fCurrencyId];
                                        }
                                        else 
                                        {
                                            // Rate converts from the document currency (FCYFORID)
                                            // to the archive row's currency (FCYTOID) under the
                                            // responsible organization's rate type; 1 is passed as
                                            // the default for the scalar query.
                                            strSql = string.Format(
                                            @"select t3.FExchangeRate from v_org_orgratetype t2 
            join v_cre_newrate t3 on t2.FRATETYPEID=t3.FRATETYPEID and t3.FCYFORID={0} and t3.FCYTOID={1}
            where t2.forgid={2} ", 
                                                createdOrgId.ToString(),fCurrencyId.ToString(),currOrgId.ToString());
                                            exRate = DBUtils.ExecuteScalar<decimal>(ctx,strSql,1);
                                            dctExRate[fCurrencyId] = exRate;
                                        }
                                        // Example: entry amount 100 with rate 7 adds 700 to the
                                        // row's fbillamount in the archive currency.
                                        row["fbillamount"] = Convert.ToDecimal(row["fbillamount"]) + (materialAmt * exRate);
                                    }
                                }
                            }
                        }
                        // Same accumulation as the material branch, keyed by the material's group
                        // id instead of its master id.
                        if (ctlMaterialGrp)
                        { 
                            var materialObj = entry[materialField.PropertyName] as DynamicObject;
                            long materialGroupId = 0;
                            if (materialObj != null)
                            {
                                // MaterialGroup_Id is read from the entry's material object, so an
                                // entry without material contributes to group id 0 only.
                                materialGroupId = Convert.ToInt64(materialObj["MaterialGroup_Id"]);
                            }
                            var materialGroupRows = from p in creditItem
                                        where StringUtils.EqualsIgnoreCase(Convert.ToString(p["fobjecttype"]), "BD_MATERIALGROUP") &&
                                        Convert.ToInt64(p["fobjectid"]) == materialGroupId
                                select p;
                            if (!ObjectUtils.IsNullOrEmpty(materialGroupRows) && materialGroupRows.Count() > 0)
                            {
                                foreach (var row in materialGroupRows)
                                {
                                    long fCurrencyId = Convert.ToInt64(row["fcurrencyId"]);
                                    if (fCurrencyId == createdOrgId)
                                    {
                                        row["fbillamount"] = Convert.ToDecimal(row["fbillamount"]) + materialAmt;
                                    }
                                    else
                                    {
                                        decimal exRate = 1;  
                                        if (dctExRate.ContainsKey(fCurrencyId))
                                        {
                                            exRate = dctExRate[fCurrencyId];
                                        }
                                        else 
                                        {
                                            strSql = string.Format(
                                            @"select t3.FExchangeRate from v_org_orgratetype t2 
            join v_cre_newrate t3 on t2.FRATETYPEID=t3.FRATETYPEID and t3.FCYFORID={0} and t3.FCYTOID={1}
            where t2.forgid={2} ", 
                                                createdOrgId.ToString(),fCurrencyId.ToString(),currOrgId.ToString());
                                            exRate = DBUtils.ExecuteScalar<decimal>(ctx,strSql,1);
                                            dctExRate[fCurrencyId] = exRate;
                                        }
                                        row["fbillamount"] = Convert.ToDecimal(row["fbillamount"]) + (materialAmt * exRate); 
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass over every row: rows that are neither material nor material group
                // get the whole document total, assigned rather than added, so no earlier value
                // survives.
                foreach (var item in creditItem)  
                {
                    var fobjectType = Convert.ToString(item["fobjecttype"]);
                    if (!StringUtils.EqualsIgnoreCase(fobjectType,"BD_MATERIAL") && !StringUtils.EqualsIgnoreCase(fobjectType, "BD_MATERIALGROUP"))
                    {
                        long fCurrencyId = Convert.ToInt64(item["fcurrencyId"]);
                        if (fCurrencyId == createdOrgId)
                        {
                            // Same currency: fbillamount is the plain document total.
                            item["fbillamount"] = amount;
                        }
                        else 
                        {
                            decimal exRate = 1;  
                            if (dctExRate.ContainsKey(fCurrencyId))
                            {
                                exRate = dctExRate[fCurrencyId];
                            }
                            else 
                            {
                                strSql = string.Format(
                                @"select t3.FExchangeRate from v_org_orgratetype t2 
    join v_cre_newrate t3 on t2.FRATETYPEID=t3.FRATETYPEID and t3.FCYFORID={0} and t3.FCYTOID={1}
    where t2.forgid={2} ", 
                                    createdOrgId.ToString(),fCurrencyId.ToString(),currOrgId.ToString());
                                exRate = DBUtils.ExecuteScalar<decimal>(ctx,strSql,1);
                                dctExRate[fCurrencyId] = exRate;
                            }
                            // Example: total 5000 with cached rate 0.5 sets fbillamount to 2500
                            // for a row kept in another currency.
                            item["fbillamount"] = (amount * exRate);
                        }
                    }

                    //判断是否超额
                    decimal occupyCredit = Convert.ToDecimal(item["FOCCUPYCREDIT"]);
                    var fbillamount = Convert.ToDecimal(item["fbillamount"]);
                    var fcreditamount = Convert.ToDecimal(item["fcreditamount"]);
                    // Example: occupied 8000 plus this document 3000 minus limit 10000 gives 1000
                    // over. The value is written back even when negative, so callers can see the
                    // headroom per row.
                    var overamount = occupyCredit + fbillamount - fcreditamount;// 累计+本单-限额
                    item["fovercreditamount"] = overamount;
                    // Only positive overages can raise the maximum, since overCreAmt starts at 0.
                    if (overamount > 0 && overamount > overCreAmt)
                    {
                        overCreAmt = overamount;
                    }
                }
            }
            // Returns 0 when control is off, no setting exists, no row exists, or nothing is over
            // its limit.
            return overCreAmt;

        }




        /// <summary>
        /// 信用管理超额检查状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billData"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetOverCreditControls(Context ctx, BusinessInfo info, DynamicObject billData)
        {
            // Stays empty when the form has no credit bill setting, so callers must handle missing
            // keys, not just "0" values.
            Dictionary<string, object> dct = new Dictionary<string, object>();
            var formId = info.GetForm().Id;
            var strSql = "SELECT * FROM T_CRE_CREDITBILLSET WHERE FBILLFORMID = @FormId";
            var creditset = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam("@FormId", KDDbType.String, formId));  //取信用单据设置
            
            if (creditset.Count > 0)
            {
                // The organization from the document is matched against archive FORGID in
                // GetCreditObjectAndCheckRule.
                var orgKey = Convert.ToString(creditset[0]["FORGID"]);
                var orgField = info.GetField(orgKey).PropertyName;
                DynamicObject orgObj = billData[orgField] as DynamicObject;
                long objOwnerOrgId = 0;
                if (orgObj != null)
                {
                    objOwnerOrgId = Convert.ToInt64(orgObj["Id"]);
                }
                // Only the FCUSTID key is read here; the customer's master id is what the archive
                // query compares with the entry's FOBJECTID.
                var customKey = Convert.ToString(creditset[0]["FCUSTID"]);
                var customKeyField =info.GetField(customKey).PropertyName;
                DynamicObject customObj = billData[customKeyField] as DynamicObject;
                long fCustId = 0;
                if (customObj != null)
                {
                    fCustId = Convert.ToInt64(customObj[FormConst.MASTER_ID]);
                }

                var billDateKey = Convert.ToString(creditset[0]["FDATE"]);
                var billDateField = info.GetField(billDateKey).PropertyName;
                // The bill date selects the accounting period whose previous period the monthly
                // control reads; Convert.ToDateTime of a null value yields DateTime.MinValue.
                DateTime dtBillDate = Convert.ToDateTime(billData[billDateField]);

                // Rows come from archives of this organization whose entry object id equals the
                // customer master id and whose rule entry is for this form.
                var tbl = GetCreditObjectAndCheckRule(ctx, fCustId, formId, objOwnerOrgId);

                if (tbl.Count > 0)
                {
                    // Only the first row's flags, control scope and organization are used, even if
                    // several rules match.
                    bool bPreBatCont = Convert.ToString(tbl[0]["FPRESSUSSBATCH"]).Equals("1");
                    string ctrlScope = Convert.ToString(tbl[0]["FCTRLSCOPE"]);
                    // The organization passed on is the archive's FORGID, which may differ in
                    // meaning from the document org for scopes that widen the query.
                    long orgId = Convert.ToInt64(tbl[0]["FORGID"]);
                    if (bPreBatCont)
                    {
                        // When the prior-batch flag is set, the answer depends on the count of
                        // open receivables in IsPreBatchBalance; otherwise "0" is stored.
                        if (IsPreBatchBalance(ctx, fCustId, orgId, ctrlScope))
                        {
                            dct.Add("CREPREBATCHOVER", "1");
                        }
                        else 
                        {
                            dct.Add("CREPREBATCHOVER", "0");
                        }
                    }
                    else 
                    {
                        dct.Add("CREPREBATCHOVER", "0");
                    }

                    // The monthly-control flag is read independently, so both keys are always
                    // present once any rule row exists.
                    bool bMonCont = Convert.ToString(tbl[0]["FMONTHLYBALANCE"]).Equals("1");
                    if (bMonCont)
                    {
                        // NewMonthConctrolBalance reads the stored result for the period before
                        // the one containing the bill date.
                        if (NewMonthConctrolBalance(ctx, fCustId, orgId, ctrlScope, dtBillDate))
                        {
                            dct.Add("CREMONCONTROLOVER", "1");
                        }
                        else 
                        {
                            dct.Add("CREMONCONTROLOVER", "0");
                        }
                    }
                    else 
                    {
                        dct.Add("CREMONCONTROLOVER", "0");
                    }
                }
                else 
                {
                    // No matching rule row: both checks report "0".
                    dct.Add("CREPREBATCHOVER", "0");
                    dct.Add("CREMONCONTROLOVER", "0");
                }
            }
            return dct;
        }








        /// <summary>
        /// 获取当前信控超额金额、超账期天数和超账期发货金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billData"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetOverCreditAmountAndDays(Context ctx, BusinessInfo info, DynamicObject billData)
        {
            // Result keys are always OVERCREDITAMOUNT, OVERCREDITDAYS and OVERAMOUNT.
            Dictionary<string, object> dctList = new Dictionary<string, object>();
            var creSysParm = CreditUtils.LoadCreditSystemParamData(ctx);
            if (!creSysParm.StartCreditCtrl)  // 启用信用管理,则后续处理逻辑
            {
                // These early values are boxed int 0, whereas the normal path stores decimal, long
                // and decimal, so callers should convert rather than cast.
                dctList.Add("OVERCREDITAMOUNT",0);
                dctList.Add("OVERCREDITDAYS",0);
                dctList.Add("OVERAMOUNT",0);
                return dctList;
            }

            // Three running maxima, each kept at 0 or above because they only grow when a larger
            // difference is found.
            decimal overCreAmt = 0;
            long overCreDays = 0;
            decimal overAmt = 0;
            var formId = info.GetForm().Id;
            var strSql = "SELECT * FROM T_CRE_CREDITBILLSET WHERE FBILLFORMID = @FormId";
            var creditset = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam("@FormId", KDDbType.String, formId));  //取信用单据设置

            if (creditset.Count > 0)
            {
                // Rows include occupied credit, overdue days and overdue amount, each with
                // fbillamount 0, ready for accumulation.
                var creditItem = GetCreditBillInfo(ctx, creSysParm, info, billData, creditset[0], false);

                // Name of the credit detail table consulted below to see whether this bill already
                // has detail rows under an archive entry.
                var detailTableName = Convert.ToString(creditset[0]["FCREDETAILTABLENAME"]);   //信用明细表名
                //取币别字段的值
                var createdOrg = Convert.ToString(creditset[0]["FCURRENCYID"]);

                // Despite being read through the currency key, the value is compared with each
                // row's fcurrencyId exactly as in GetOverCreditAmount.
                var createdOrgId = GetBillDataObjId(info, billData, createdOrg);
                //取责任组织
                var orgKey = Convert.ToString(creditset[0]["FORGID"]);
                var orgField = info.GetField(orgKey).PropertyName;
                DynamicObject orgObj = billData[orgField] as DynamicObject;
                long currOrgId = 0;
                if (orgObj != null)
                {
                    currOrgId= Convert.ToInt64(orgObj["Id"]);
                }


                /// 总价
                decimal amount = 0;  //总金额
                var amountKey = Convert.ToString(creditset[0]["FAMOUNT"]);
                var amountField =info.GetField(amountKey);

                var entityKey = amountField.Entity;
                // 订单明细
                var entrys = billData[entityKey.EntryName] as DynamicObjectCollection;

                // Per-call rate cache keyed by target currency, shared by the accumulation loop
                // and the final pass.
                Dictionary<long, decimal> dctExRate = new Dictionary<long,decimal>();

                // 物料列表
                var materialKey = Convert.ToString(creditset[0]["FMATERIALID"]);
                Field materialField = null;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialKey))
                {
                    materialField = info.GetField(materialKey);
                }
                
                // Maps archive entry id to true when this bill's amount must not be counted for
                // it: such rows get no accumulation and end with fbillamount 0.
                Dictionary<long, bool> dctDel = new Dictionary<long, bool>();
                // Holds the bill's header Id; it is used to find the bill's own entry rows in the
                // detail-table query.
                var entryId = Convert.ToInt64(billData["Id"]);
                string docStatus = Convert.ToString(billData["DocumentStatus"]);
                foreach (var item in creditItem)
                {
                    var FArchiveEntryId = Convert.ToInt64(item["FARCHIVEENTRYID"]);
                    // Each archive entry id is decided once, even if several rows share it.
                    if (dctDel.ContainsKey(FArchiveEntryId) == false) 
                    {
                        // With document status "C", every archive entry is marked true without
                        // querying the detail table.
                        if (docStatus =="C")
                        {
                            dctDel.Add(FArchiveEntryId, true);  
                        }
                        else 
                        {
                            var tableName = entityKey.TableName;
                            var entyName = entityKey.EntryPkFieldName;
                            var formName = info.GetForm().PkFieldName;
                            // Looks for a detail row under this archive entry whose FENTRYID is
                            // one of this bill's entry ids, found via the entry table's primary
                            // key and header link.
                            strSql = string.Format("SELECT 1 FROM {0} WHERE FARCHIVEENTRYID = {1} AND FENTRYID IN (SELECT {2} FROM {3} WHERE {4} = {5} )",
                                detailTableName, FArchiveEntryId, entyName, tableName, formName, entryId);
                            // Scalar defaults to 0 when no row exists, which marks the archive
                            // entry false so the bill amount is accumulated.
                            int existed = DBUtils.ExecuteScalar<int>(ctx, strSql, 0); 
                            if (existed == 1)
                            {
                                dctDel.Add(FArchiveEntryId, true);
                            }
                            else 
                            {
                                dctDel.Add(FArchiveEntryId, false);
                            }
                        }
                    }
                }

                // Maps archive entry id to the distinct bill entry ids that matched its material
                // or group; later used to fetch per-archive-entry source amounts.
                Dictionary<long, List<long>> dctArchiveBillEntry = new Dictionary<long, List<long>>();
               
                if (entrys != null && entrys.Count > 0)
                {
                    foreach (var entry in entrys)  //订单明细
                    {
                        long iEntryId = Convert.ToInt64(entry["Id"]);
                        decimal materialAmt = Convert.ToDecimal(entry[amountField.PropertyName]);
                        
                        amount = amount + materialAmt;
                        
                        // Every entry is tested against every row, so the cost grows with entries
                        // times rows.
                        foreach (var item in creditItem) 
                        {
                            var FArchiveEntryId = Convert.ToInt64(item["FARCHIVEENTRYID"]);
                            var fObjectType = Convert.ToString(item["fobjecttype"]);

                            bool bDel = false;
                            if (dctDel.ContainsKey(FArchiveEntryId)) 
                            {
                                bDel = dctDel[FArchiveEntryId];
                            }
                            if (StringUtils.EqualsIgnoreCase(fObjectType, "BD_MATERIAL"))
                            {
                                // Matching requires both a material field and a material object on
                                // the entry; otherwise the row is skipped for this entry.
                                if (!ObjectUtils.IsNullOrEmpty(materialField))
                                {
                                    var materialObj = entry[materialField.PropertyName] as DynamicObject;
                                    if (materialObj != null)
                                    {
                                        var materialMasterId = Convert.ToInt64(materialObj[FormConst.MASTER_ID]);
                                        var materilaIdInItem = Convert.ToInt64(item["fobjectid"]);
                                        if (materialMasterId == materilaIdInItem)
                                        {
                                            // The entry is recorded even when the row is marked
                                            // true in dctDel, so source amounts are still gathered
                                            // for it.
                                            AddDictEntryId(dctArchiveBillEntry, FArchiveEntryId,iEntryId);
                                            if (!bDel)
                                            {
                                                var fCurrencyId = Convert.ToInt64(item["fcurrencyId"]);
                                                if (fCurrencyId == createdOrgId)
                                                {
                                                    // Same currency: adds the raw entry amount to the
                                                    // row.
                                                    item["fbillamount"] = Convert.ToDecimal(item["fbillamount"]) + materialAmt;
                                                }
                                                else
                                                {
                                                    decimal exRate = 1;  
                                                    if (dctExRate.ContainsKey(fCurrencyId))
                                                    {
                                                        exRate = dctExRate[fCurrencyId];
                                                    }
                                                    else 
                                                    {
                                                        strSql = string.Format(
                                                        @"select t3.FExchangeRate from v_org_orgratetype t2 
            join v_cre_newrate t3 on t2.FRATETYPEID=t3.FRATETYPEID and t3.FCYFORID={0} and t3.FCYTOID={1}
            where t2.forgid={2} ", 
                                                            createdOrgId.ToString(),fCurrencyId.ToString(),currOrgId.ToString());
                                                        exRate = DBUtils.ExecuteScalar<decimal>(ctx,strSql,1);
                                                        dctExRate[fCurrencyId] = exRate;
                                                    }
                                                    // Example: 200 at rate 1.1 adds 220 to this row.
                                                    item["fbillamount"] = Convert.ToDecimal(item["fbillamount"]) + (materialAmt * exRate);
                                                }
                                            }
                                            
                                        }
                                    }
                                }
                            }
                            else if (StringUtils.EqualsIgnoreCase(fObjectType, "BD_MATERIALGROUP"))
                            {
                                if (!ObjectUtils.IsNullOrEmpty(materialField))
                                {
                                    var materialObj = entry[materialField.PropertyName] as DynamicObject;
                                    if (materialObj != null)
                                    {
                                        // Groups are matched on the material's MaterialGroup_Id
                                        // against the row's object id.
                                        var materialGrpMasterId = Convert.ToInt64(materialObj["MaterialGroup_Id"]);
                                        var materialGrpIdInItem = Convert.ToInt64(item["fobjectid"]);
                                        if (materialGrpMasterId == materialGrpIdInItem)
                                        {
                                            // As for materials, the mapping is recorded regardless
                                            // of dctDel.
                                            AddDictEntryId(dctArchiveBillEntry, FArchiveEntryId,iEntryId);
                                            if (!bDel)
                                            {
                                                var fCurrencyId = Convert.ToInt64(item["fcurrencyId"]);
                                                if (fCurrencyId == createdOrgId)
                                                {
                                                    item["fbillamount"] = Convert.ToDecimal(item["fbillamount"]) + materialAmt;
                                                }
                                                else
                                                {
                                                    decimal exRate = 1;  
                                                    if (dctExRate.ContainsKey(fCurrencyId))
                                                    {
                                                        exRate = dctExRate[fCurrencyId];
                                                    }
                                                    else 
                                                    {
                                                        strSql = string.Format(
                                                        @"select t3.FExchangeRate from v_org_orgratetype t2 
                join v_cre_newrate t3 on t2.FRATETYPEID=t3.FRATETYPEID and t3.FCYFORID={0} and t3.FCYTOID={1}
                where t2.forgid={2} ", 
                                                            createdOrgId.ToString(),fCurrencyId.ToString(),currOrgId.ToString());
                                                        exRate = DBUtils.ExecuteScalar<decimal>(ctx,strSql,1);
                                                        dctExRate[fCurrencyId] = exRate;
                                                    }
                                                    // Converted amount accumulates in the archive row's
                                                    // currency.
                                                    item["fbillamount"] = Convert.ToDecimal(item["fbillamount"]) + (materialAmt * exRate);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                //源单金额
                checkRuleIds = creditItem.Select(p => Convert.ToInt64(p["FCHECKRULEID"])).ToList();
                // Source amount for the whole bill; 0 when there are no entries.
                decimal sourceCreditAmount = entrys != null ? GetSourceCreditAmount(ctx, creditset[0], entrys) : 0;
                //明细物料级别的上游单据金额
                var dctMaterialSource = GetMaterialSourceCreditAmount(ctx, creditset[0], entrys, dctArchiveBillEntry);

                // Final pass turns accumulated amounts into net amounts, then updates the three
                // maxima.
                foreach (var item in creditItem)
                {
                    var FArchiveEntryId = Convert.ToInt64(item["FARCHIVEENTRYID"]);
                    bool bDel = false;
                    if (dctDel.ContainsKey(FArchiveEntryId))
                    {
                        bDel = dctDel[FArchiveEntryId];
                    }
                    if (!bDel)
                    {
                        var fObjectType = Convert.ToString(item["fobjecttype"]);
                        // Non-material rows take the document total, minus the source amount when
                        // their rule survives in checkRuleIds.
                        if (!StringUtils.EqualsIgnoreCase(fObjectType, "BD_MATERIAL") && !StringUtils.EqualsIgnoreCase(fObjectType, "BD_MATERIALGROUP"))
                        {
                            long FCheckRuleId = Convert.ToInt64(item["FCHECKRULEID"]);
                            decimal amountCal = amount;  
                            // If no source form was found, checkRuleIds still holds every rule but
                            // sourceCreditAmount is 0, so the subtraction has no effect.
                            if (checkRuleIds.Contains(FCheckRuleId))
                            {
                                // Example: total 5000 and source amount 2000 give 3000 for a rule
                                // in the narrowed list.
                                amountCal = amount - sourceCreditAmount;
                            }
                            var fCurrencyId = Convert.ToInt64(item["fcurrencyId"]);
                            if (fCurrencyId == createdOrgId)
                            {
                                item["fbillamount"] = amountCal;
                            }
                            else
                            {
                                decimal exRate = 1;   
                                if (dctExRate.ContainsKey(fCurrencyId))
                                {
                                    exRate = dctExRate[fCurrencyId];
                                }
                                else 
                                {
                                    strSql = string.Format(
                                    @"select t3.FExchangeRate from v_org_orgratetype t2 
join v_cre_newrate t3 on t2.FRATETYPEID=t3.FRATETYPEID and t3.FCYFORID={0} and t3.FCYTOID={1}
where t2.forgid={2} ", 
                                        createdOrgId.ToString(),fCurrencyId.ToString(),currOrgId.ToString());
                                    exRate = DBUtils.ExecuteScalar<decimal>(ctx,strSql,1);
                                    dctExRate[fCurrencyId] = exRate;
                                }
                                // The net amount is converted after the subtraction, so both parts
                                // use the same rate.
                                item["fbillamount"] = amountCal*exRate;
                            }
                        }
                        else 
                        {
                            // Material and group rows keep their accumulated amount and subtract
                            // only their own archive entry's source amount, 0 when none was
                            // computed.
                            decimal amountCal = 0;
                            if (dctMaterialSource.ContainsKey(FArchiveEntryId))
                            {
                                amountCal = dctMaterialSource[FArchiveEntryId];
                            }
                            var fCurrencyId = Convert.ToInt64(item["fcurrencyId"]);
                            if (fCurrencyId == createdOrgId)
                            {
                                // Example: accumulated 1200 minus source 400 leaves 800.
                                item["fbillamount"] = Convert.ToDecimal(item["fbillamount"]) - amountCal;
                            }
                            else
                            {
                                decimal exRate = 1;   
                                if (dctExRate.ContainsKey(fCurrencyId))
                                {
                                    exRate = dctExRate[fCurrencyId];
                                }
                                else 
                                {
                                    strSql = string.Format(
                                    @"select t3.FExchangeRate from v_org_orgratetype t2 
join v_cre_newrate t3 on t2.FRATETYPEID=t3.FRATETYPEID and t3.FCYFORID={0} and t3.FCYTOID={1}
where t2.forgid={2} ", 
                                        createdOrgId.ToString(),fCurrencyId.ToString(),currOrgId.ToString());
                                    exRate = DBUtils.ExecuteScalar<decimal>(ctx,strSql,1);
                                    dctExRate[fCurrencyId] = exRate;
                                }
                                // The source amount is in document currency, so it is converted
                                // before being subtracted from the row's archive-currency amount.
                                item["fbillamount"] = Convert.ToDecimal(item["fbillamount"]) - amountCal * exRate;
                            }
                        }
                    }
                    else 
                    {
                        // Archive entries marked true in dctDel contribute nothing from this bill.
                        item["fbillamount"] = 0;
                    }

                    //判断是否超额 超额= 累计+本单-限额
                    var so = Convert.ToString(item["FCHECKCREDITAMOUNT"]);
                    // Only rows whose rule checks the credit amount take part in the amount
                    // maximum.
                    if (so == "1") //检查信用金额
                    {
                        decimal occupyCredit = Convert.ToDecimal(item["FOCCUPYCREDIT"]);
                        var fbillamount = Convert.ToDecimal(item["fbillamount"]);
                        var fcreditamount = Convert.ToDecimal(item["fcreditamount"]);
                        // Example: occupied 9000 plus this bill 2500 minus limit 10000 gives 1500
                        // over.
                        var overamount = occupyCredit + fbillamount - fcreditamount;// 累计+本单-限额
                        if (overamount > 0 && overamount > overCreAmt)
                        {
                            overCreAmt = overamount;
                        }
                    }

                    var s1 = Convert.ToString(item["FCHECKOVERDAYS"]);
                    // Overdue days are measured by how far the occupied overdue days exceed the
                    // allowed days.
                    if (s1 == "1") //检查超账期天数
                    {
                        long overCrediDay = Convert.ToInt64(item["foccupyoverdays"]);
                        long fOverDays = Convert.ToInt64(item["foverdays"]);
                        // Example: 45 occupied overdue days against 30 allowed gives 15; the
                        // maximum over all checked rows is kept.
                        if (overCreDays < overCrediDay - fOverDays)
                        {
                            overCreDays = overCrediDay - fOverDays;
                        }
                    }

                    var s2 = Convert.ToString(item["FCHECKOVERAMOUNT"]);//检查超账期内发货金额
                    if (s2 == "1") 
                    {
                        // Both amounts are converted with Convert.ToInt64, so they are rounded to
                        // whole numbers before the difference is taken.
                        long overCreAmount = Convert.ToInt64(item["FOCCUPYOVERCREDIT"]);
                        long fOverAmount = Convert.ToInt64(item["FOVERAMOUNT"]);
                        // Example: 7000 occupied overdue credit against 5000 allowed raises
                        // overAmt to 2000 if that is the largest.
                        if (overAmt < (overCreAmount - fOverAmount))
                        {
                            overAmt = overCreAmount - fOverAmount;
                        }
                    }
                }
            }

            // When control is on but no setting or row exists, all three values are still returned
            // as 0.
            dctList.Add("OVERCREDITAMOUNT",overCreAmt);
            dctList.Add("OVERCREDITDAYS",overCreDays);
            dctList.Add("OVERAMOUNT",overAmt);
            return dctList;

        }

        /// <summary>
        /// Keeps each archive entry's list free of duplicate entry ids, so a bill entry is counted
        /// once per archive entry in the source queries.
        /// </summary>
        private void AddDictEntryId(Dictionary<long, List<long>> dctArchiveBillEntry, long archiveEntryId, long entryId) 
        {
            if (dctArchiveBillEntry.ContainsKey(archiveEntryId))
            {
                List<long> entryIds = dctArchiveBillEntry[archiveEntryId];
                if (!entryIds.Contains(entryId))
                {
                    entryIds.Add(entryId);
                }
            }
            else
            {
                List<long> ids = new List<long>();
                ids.Add(entryId);
                dctArchiveBillEntry.Add(archiveEntryId, ids);
            }
        }

        /// <summary>
        /// 按照追踪的信用原单计算出来的金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creditset"></param>
        /// <param name="entrys"></param>
        /// <returns></returns>
        private decimal GetSourceCreditAmount(Context ctx, DynamicObject creditset,DynamicObjectCollection entrys) 
        {
            // Returns 0 unless a source form is found and at least one of its rule entries updates
            // amounts.
            decimal result = 0;
            List<long> ids = new List<long>();
            // Entry ids of the whole bill become the table parameter that fn_StrSplit expands in
            // the queries below.
            foreach (var row in entrys)
            {
                var entryId = Convert.ToInt64(row["Id"]);
                ids.Add(entryId);
            }
            // The track table column holding the source form id is named by the setting's
            // FSRCFORMIDFIELD with "LAST" appended; FENTRYIDFIELD names the column matched to the
            // bill's entry ids.
            var formName = Convert.ToString(creditset["FSRCFORMIDFIELD"]) + "LAST";
            var entryName = Convert.ToString(creditset["FENTRYIDFIELD"]);

            // TOP 1 takes a single non-blank source form id, so when entries came from several
            // forms only one form's rules and price field are used.
            var strSql = string.Format(
@"SELECT TOP 1 T1.{0}  FROM T_CRE_TRACK T1
INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) tm on tm.fid=T1.{1}
WHERE T1.{0}<>' '", formName,entryName);

            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.ToArray()));
            // An empty string is the default, so no tracked source gives 0 below.
            var fid =DBUtils.ExecuteScalar<string>(ctx, strSql, "",paras.ToArray());

            // "0" keeps the IN list valid when no rule ids are held.
            var chkIds = checkRuleIds.Count > 0 ? string.Join(",", checkRuleIds) : "0";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fid))
            {
                // Finds which currently held rules have a rule entry for the source form with
                // FUPDATEAMOUNT '1', and fetches that form's price field name from its credit bill
                // setting.
                strSql = string.Format(
@"SELECT distinct CRE.FID AS FCHECKRULEID,CRT.FPRICEFIELD FROM T_CRE_CHECKRULEENTRY  CRY   
INNER JOIN T_CRE_CHECKRULE CRE ON  CRY.FID=CRE.FID
INNER JOIN T_CRE_CREDITBILLSET CRT ON CRT.FBILLFORMID= CRY.FBILLFORMID
WHERE CRE.FID IN ({0}) AND CRY.FBILLFORMID=@FormId AND CRY.FUPDATEAMOUNT='1'
", chkIds);

                var rules = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam("@FormId", KDDbType.String, fid));
                if (rules.Count > 0)
                {
                    // The first row's price field is used for the sum even when several rules
                    // qualify.
                    var rule = rules[0];
                    var fieldName = Convert.ToString(rule["FPRICEFIELD"]);
                    // Side effect: checkRuleIds is narrowed to the qualifying rules, which the
                    // caller then uses to decide which rows subtract this amount.
                    checkRuleIds = rules.Select(p => Convert.ToInt64(p["FCHECKRULEID"])).ToList();
                    strSql = string.Format(
@"SELECT SUM(T1.FBASEUNITQTY*T1.{0}) AS FSRCAMOUNT  FROM T_CRE_TRACK T1
INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) tm on tm.fid=T1.{1} ", fieldName,entryName);
                    // Sums base quantity times price over the tracked rows; for example rows of 10
                    // at 50 and 4 at 25 give 600.
                    result = DBUtils.ExecuteScalar<decimal>(ctx, strSql, 0, paras.ToArray());
                }
            }
            return result;
        }


        /// <summary>
        /// 获取物料明细的上游单金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creditset"></param>
        /// <param name="entrys"></param>
        /// <param name="dctArchiveBillEntry"></param>
        /// <returns></returns>
        private Dictionary<long,decimal> GetMaterialSourceCreditAmount(Context ctx, DynamicObject creditset, DynamicObjectCollection entrys,
            Dictionary<long, List<long>> dctArchiveBillEntry)
        {
            decimal result = 0;
            List<long> ids = new List<long>();

            Dictionary<long,decimal> dctMaterialSource = new Dictionary<long,decimal>();
            // No matched material or group entries means an empty map, so every material row
            // subtracts 0.
            if (ObjectUtils.IsNullOrEmpty(dctArchiveBillEntry) || dctArchiveBillEntry.Count == 0)
            {
                return dctMaterialSource;
            }

            // Runs the same three queries as GetSourceCreditAmount, but only over the bill entries
            // mapped to each archive entry.
            foreach (var archIdDctItem in dctArchiveBillEntry.Keys)  
            {
                // Reset per archive entry, so an entry without a tracked source form or qualifying
                // rule gets 0.
                result = 0;
                ids = dctArchiveBillEntry[archIdDctItem];
                var formName = Convert.ToString(creditset["FSRCFORMIDFIELD"]) + "LAST";
                var entryName = Convert.ToString(creditset["FENTRYIDFIELD"]);

                var strSql = string.Format(
    @"SELECT TOP 1 T1.{0}  FROM T_CRE_TRACK T1
    INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) tm on tm.fid=T1.{1}
    WHERE T1.{0}<>' '", formName,entryName);

                List<SqlParam> paras = new List<SqlParam>();
                paras.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.ToArray()));
                var fid =DBUtils.ExecuteScalar<string>(ctx, strSql, "",paras.ToArray());

                // Uses checkRuleIds as left by GetSourceCreditAmount or by the previous iteration,
                // since each qualifying pass narrows it again.
                var chkIds = checkRuleIds.Count > 0 ? string.Join(",", checkRuleIds) : "0";
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fid))
                {
                    strSql = string.Format(
    @"SELECT distinct CRE.FID AS FCHECKRULEID,CRT.FPRICEFIELD FROM T_CRE_CHECKRULEENTRY  CRY   
    INNER JOIN T_CRE_CHECKRULE CRE ON  CRY.FID=CRE.FID
    INNER JOIN T_CRE_CREDITBILLSET CRT ON CRT.FBILLFORMID= CRY.FBILLFORMID
    WHERE CRE.FID IN ({0}) AND CRY.FBILLFORMID=@FormId AND CRY.FUPDATEAMOUNT='1'
    ", chkIds);

                    var rules = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam("@FormId", KDDbType.String, fid));
                    if (rules.Count > 0)
                    {
                        var rule = rules[0];
                        var fieldName = Convert.ToString(rule["FPRICEFIELD"]);
                        // This narrowing carries into later iterations and into the caller's final
                        // pass.
                        checkRuleIds = rules.Select(p => Convert.ToInt64(p["FCHECKRULEID"])).ToList();
                        strSql = string.Format(
    @"SELECT SUM(T1.FBASEUNITQTY*T1.{0}) AS FSRCAMOUNT  FROM T_CRE_TRACK T1
    INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) tm on tm.fid=T1.{1} ", fieldName,entryName);
                        result = DBUtils.ExecuteScalar<decimal>(ctx, strSql, 0, paras.ToArray());
                        
                    }
                }
                // Keys are unique because they come from the dictionary's own keys.
                dctMaterialSource.Add(archIdDctItem, result);
            }
            return dctMaterialSource;
        }




 

        /// <summary>
        /// 获取单据对象ID
        /// </summary>
        /// <param name="info"></param>
        /// <param name="billData"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private long GetBillDataObjId(BusinessInfo info, DynamicObject billData, string key)
        {
            // Returns the referenced object's "Id", not its master id; 0 when the value is empty
            // or the entry collection has no rows.
            var propName = info.GetField(key).PropertyName;
            DynamicObject propertyBillData = null;
            long objcreatedOrgId = 0;

            // For an entry-level field only the first entry row is read, so every row is assumed
            // to share the same value.
            if (!StringUtils.EqualsIgnoreCase(info.GetField(key).EntityKey, "FBillHead"))
            {
                var entryName = info.GetField(key).Entity.EntryName;
                var entry = billData[entryName] as DynamicObjectCollection;
                if (entry != null && entry.Count > 0)
                {
                    var row = entry[0];
                    propertyBillData = row[propName] as DynamicObject;
                }
            }
            else
            {
                propertyBillData = billData[propName] as DynamicObject;
            }
            if (propertyBillData != null)
            {
                objcreatedOrgId = Convert.ToInt64(propertyBillData["Id"]);
            }

            return objcreatedOrgId;

        }

        /// <summary>
        /// 获取创建一个信用管理的单据的交易主体、部门、业务员、业务员组、责任组织、客户、币别、日期、单据类型等信息。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creSysParm"></param>
        /// <param name="info"></param>
        /// <param name="billData"></param>
        /// <param name="creditSet"></param>
        /// <param name="onlyMatchArchives"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetCreditBillInfo(Context ctx, CreditSystemParam creSysParm, BusinessInfo info,
            DynamicObject billData, DynamicObject creditSet, bool onlyMatchArchives)
        {
            /// 业务对象ID
            var formId = info.GetForm().Id;

            // The org, dept, saler, sale group, bill type and currency keys must name fields on
            // the form, since their PropertyName is read without a null check; the customer, date
            // and material keys are checked for blank.
            var orgKey = Convert.ToString(creditSet["FORGID"]);
            var customKey = Convert.ToString(creditSet["FCUSTID"]);
            var deptKey = Convert.ToString(creditSet["FDEPTID"]);
            var salerKey = Convert.ToString(creditSet["FSALERID"]);
            var salerGroupKey = Convert.ToString(creditSet["FSALEGROUPID"]);
            var billTypeKey = Convert.ToString(creditSet["FBILLTYPEID"]);
            
            var currencyKey = Convert.ToString(creditSet["FCURRENCYID"]);
            var materialKey = Convert.ToString(creditSet["FMATERIALID"]);

            var orgField = info.GetField(orgKey).PropertyName;
            var deptField = info.GetField(deptKey).PropertyName;

            var salerField = info.GetField(salerKey).PropertyName;
            var salerGroupField = info.GetField(salerGroupKey).PropertyName;
            var billTypeField = info.GetField(billTypeKey).PropertyName;
            
            var currencyField = info.GetField(currencyKey).PropertyName; 

            DynamicObject orgObj = billData[orgField] as DynamicObject;
            DynamicObject customerObj = null;
            // The FCUSTID key is preferred; FCUSTITEMID is the fallback when FCUSTID is blank.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customKey))
            {
                var fieldName = info.GetField(customKey).PropertyName;

                customerObj = billData[fieldName] as DynamicObject;
            }
            else 
            {
                var customItemKey = Convert.ToString(creditSet["FCUSTITEMID"]);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customItemKey))
                {
                    var fieldName = info.GetField(customItemKey).PropertyName;

                    // The fallback reads the raw "<property>_Id" value and, when positive, reloads
                    // the full customer so FISCREDITCHECK and the group customer fields are
                    // available.
                    var idValue = Convert.ToInt64(billData[fieldName+"_Id"]);
                    customerObj = billData[fieldName] as DynamicObject;
                    if (idValue > 0)
                    {
                        var srv = ServiceFactory.GetViewService(ctx);
                        var mtsrv = ServiceFactory.GetMetaDataService(ctx);
                        var meta = mtsrv.Load(ctx, "BD_Customer", true) as FormMetadata;
                        customerObj = srv.LoadSingle(ctx, idValue, meta.BusinessInfo.GetDynamicObjectType());
                    }
                }
            }
            
            DynamicObject deptObj = billData[deptField] as DynamicObject;

            DynamicObject salerObj = billData[salerField] as DynamicObject;
            DynamicObject salerGroupObj = billData[salerGroupField] as DynamicObject;
            DynamicObject billTypeObj = billData[billTypeField] as DynamicObject;
            
            GetBillDataObjId(info, billData, currencyKey);
            long ownerOrgId = 0;
            long ownerCtrlOrgId = 0;
            // ParentOrgId feeds control scope '2' in the archive query, which matches archives
            // held by the parent organization.
            if (orgObj != null)
            {
                ownerOrgId = Convert.ToInt64(orgObj["Id"]);
                ownerCtrlOrgId = Convert.ToInt64(orgObj["ParentOrg_Id"]);
            }
            
            // The bill date defaults to today's server date and is replaced only when the date key
            // names a property present on billData.
            var timeService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>();
            var serverTime = timeService.GetSystemDateTime(ctx);
            DateTime billDate = serverTime.Date;
            var filedKey = Convert.ToString(creditSet["FDATE"]);  // 日期一般是必须录入的（因为涉及过账期），所以此字段需要必填
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filedKey))
            {
                var dtField = info.GetField(filedKey);
                if (!ObjectUtils.IsNullOrEmpty(dtField))
                {
                    string propertyName = dtField.PropertyName;
                    if (billData.DynamicObjectType.Properties.ContainsKey(propertyName))
                    {
                        billDate = Convert.ToDateTime(billData[propertyName]);
                    }
                }
            }

            // 创建信用项目对象，为后续取交易对象档案信用信息做准备
            BillCreditItem creditItem = new BillCreditItem();

            creditItem.BillFormId = formId;
            // An empty bill type id means only the fixed literal in the second bill type slot can
            // satisfy the bill type test in the archive queries.
            creditItem.BillTypeId = "";
            if (billTypeObj != null)
            {
                creditItem.BillTypeId = Convert.ToString(billTypeObj["Id"]);
            }

            creditItem.OrgId = ownerOrgId;    //责任组织对象ID
            creditItem.ParentOrgId = ownerCtrlOrgId;
            long fSalerId = 0;  //业务员
            if (salerObj != null)
            {
                fSalerId = Convert.ToInt64(salerObj["Id"]);
            }

            // The sales person is translated to a staff person id because sales person archives
            // are matched by person id through T_BD_STAFF.
            if (fSalerId > 0)
            {
                long fPersorgId = CreditUtils.GetStaffPersonIdFromSalerId(ctx, fSalerId);
                creditItem.SalerId = fPersorgId;
            }
            
            //业务员组
            creditItem.SaleGroupId = 0;
            // Sale group and department default to 0, which makes InsertSingleCreArchivesData skip
            // those object types.
            if (salerGroupObj != null)
            {
                creditItem.SaleGroupId = Convert.ToInt64(salerGroupObj["Id"]);
            }
            creditItem.DeptId = 0;//部门
            if (deptObj != null)
            {
                // The department is stored by master id and compared with archive fdeptid, where 0
                // on an archive means any department.
                creditItem.DeptId = Convert.ToInt64(deptObj[FormConst.MASTER_ID]);
            }

            if (customerObj != null)
            {
                var id = Convert.ToInt64(customerObj[FormConst.MASTER_ID]);

                // BillCustMasterId is set for any customer and drives the removal of archive rows
                // listed in T_CRE_EXPARCHIVESENTRY.
                creditItem.BillCustMasterId = id;
                bool bCalSave = Convert.ToBoolean(customerObj["FISCREDITCHECK"]);
                // CustId and GroupCustId are only set when the customer's FISCREDITCHECK is true;
                // otherwise both customer-level archive types are skipped.
                if (bCalSave)
                {
                    creditItem.CustId = Convert.ToInt64(customerObj[FormConst.MASTER_ID]);
                    creditItem.GroupCustId = Convert.ToInt64(customerObj["FGroupCustId_Id"]);
                    if (creditItem.GroupCustId > 0)
                    {
                        // The group customer is reloaded so its "msterId" property replaces the
                        // raw id stored before.
                        var srv = ServiceFactory.GetViewService(ctx);
                        var mtsrv = ServiceFactory.GetMetaDataService(ctx);
                        var meta = mtsrv.Load(ctx, "BD_Customer", true) as FormMetadata;
                        var custObj = srv.LoadSingle(ctx, creditItem.GroupCustId, meta.BusinessInfo.GetDynamicObjectType());
                        if (custObj != null)
                        {
                            creditItem.GroupCustId = Convert.ToInt64(custObj["msterId"]);
                        }
                    }

                }
            }

            creditItem.Date = billDate;

            // 物料
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialKey))
            {
                // Material and group ids are collected from every entry row of the material
                // field's entity; entries without material are skipped and duplicates are removed
                // later.
                var materialField = info.GetField(materialKey) as BaseDataField;
                if (!ObjectUtils.IsNullOrEmpty(materialField))
                {
                    var materialPropName = materialField.PropertyName;
                    var materialEntryName = materialField.Entity.EntryName;

                    var objMaterialInfos = new List<CreditMaterialInfo>();
                    var data = billData[materialEntryName] as DynamicObjectCollection;
                    if (data != null && data.Count > 0)
                    {
                        foreach (var row in data)
                        {
                            var materialObj = row[materialPropName] as DynamicObject;
                            if (materialObj != null)
                            {
                                var id = Convert.ToInt64(materialObj[FormConst.MASTER_ID]);
                                var grpId = Convert.ToInt64(materialObj["MaterialGroup_Id"]);
                                CreditMaterialInfo material = new CreditMaterialInfo();
                                material.MaterialGroup = grpId;
                                material.MaterialId = id;
                                objMaterialInfos.Add(material);
                            }
                        }
                    }
                    creditItem.LstMaterialInfo = objMaterialInfos; //获取物料和物料组的集合

                }
            }


            // The three temp tables live within this session scope: they are created, filled, read
            // by GetCreditData and dropped before returning.
            using (var ss = new SessionScope())
            {
                var archiveTableName = CreditUtils.CreateArcheiveTmpTable(ctx);
                var creditARTableName = CreditUtils.CreateCreditARTmpTable(ctx);
                var dimensionTableName = CreditUtils.CreateDimensionTmpTable(ctx);

                // The count after removals decides whether occupied figures are computed; with
                // onlyMatchArchives true or no rows left, the occupied columns keep their inserted
                // zeros.
                var cnt = InsertCreditArchivesDataToTmpTable(ctx, creSysParm, archiveTableName, creditItem);
                if (!onlyMatchArchives && cnt > 0)
                {
                    CreditService svc = new IxbeNo.SCM.App.Credit.Core.CreditService();
                    // The distinct dimension table must be filled from the archive table before
                    // SetUpdateCreditArgs reads it.
                    svc.InsertDistinctDimension(ctx, dimensionTableName, archiveTableName, true);

                    // 创建参数
                    IxbeNo.SCM.Core.CRE.UpdateCreditArgs creditArgs = new IxbeNo.SCM.Core.CRE.UpdateCreditArgs();
                    creditArgs.creditARTmpTable = creditARTableName;
                    creditArgs.creditArcheiveTmpTable = archiveTableName;
                    creditArgs.dimensionTmpTable = dimensionTableName;

                    var comnSrv = ServiceHelper.GetService<IxbeNo.SCM.Contracts.ICommonService>();
                    long defaultAccount = comnSrv.GetDefaultAccountSystemID(ctx);
                    creditArgs.defaultAccountSystemId=defaultAccount;
                    // 检查信用引用
                    svc.SetUpdateCreditArgs(ctx, dimensionTableName, creditArgs);

                    // 更新信用
                    svc.UpdateCreditOccupyAmount(ctx, creditArgs);
                    svc.UpdateCreditOverDays(ctx, creditArgs);
                    svc.UpdateCreditOverAmount(ctx, creditArgs);
                }
             
                // Rows are read before the tables are dropped; the returned collection does not
                // depend on them afterwards.
                var creditTblResult = GetCreditData(ctx, archiveTableName);

                DBUtils.DropSessionTemplateTable(ctx, archiveTableName);
                DBUtils.DropSessionTemplateTable(ctx, creditARTableName);
                DBUtils.DropSessionTemplateTable(ctx, dimensionTableName);
                return creditTblResult;
            }
        }



        private DynamicObjectCollection GetCreditData(Context ctx, string creditArcheiveTmpTable)
        {
            // FBILLAMOUNT and FOVERCREDITAMOUNT are selected as zero decimals so every returned
            // row has writable columns for the callers to accumulate into.
            string strSql = string.Format(@"SELECT FORGID,FDEPTID,FCTRLSCOPE,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCHECKRULEID,FCHECKPOINT,FUPDATECREDITAMOUNT,FCURRENCYID,
FCHECKOVERDAYS,FCHECKOVERAMOUNT,FCHECKCREDITAMOUNT,FCHECKOVERRATE,FCHECKLIMITAMOUNT,FCHECKCREDITRATE,
FCREDITAMOUNT,FOVERDAYS,FOCCUPYCREDIT,FOCCUPYOVERDAYS,CONVERT(DECIMAL(23,10),0) AS FBILLAMOUNT,FOCCUPYOVERCREDIT,FOVERAMOUNT,CONVERT(DECIMAL(23,10),0) AS FOVERCREDITAMOUNT  
FROM {0} ", creditArcheiveTmpTable);


            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        private int InsertCreditArchivesDataToTmpTable(Context ctx, CreditSystemParam creSysParm,
            string creditArcheiveTmpTable, BillCreditItem creditItem)
        {
            // Tracks rows inserted minus rows deleted; the result decides whether temp limits are
            // merged and whether occupied figures are computed.
            int cnt = 0;

            int iTmp;
            // Each object type enabled in the system parameters inserts its own archive rows;
            // material and material group share one insert method.
            if (creSysParm.CtrlObjectCustomer)
            {
                iTmp = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, creditItem, "BD_Customer");
                cnt = cnt + iTmp;
            }

            if (creSysParm.CtrlObjectGroupCustomer)
            {
                iTmp = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, creditItem, "BD_GroupCustomer");
                cnt = cnt + iTmp;
            }

            if (creSysParm.CtrlObjectSaleDept)
            {
                iTmp = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, creditItem, "BD_Department");
                cnt = cnt + iTmp;
            }

            if (creSysParm.CtrlObjectSaleOrg)
            {
                iTmp = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, creditItem, "ORG_Organizations");
                cnt = cnt + iTmp;
            }

            if (creSysParm.CtrlObjectSaleGroup)
            {
                iTmp = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable,creditItem, "BD_SaleGroup");
                cnt = cnt + iTmp;
            }

            if (creSysParm.CtrlObjectSaler)
            {
                iTmp = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, creditItem, "BD_Saler");
                cnt = cnt + iTmp;
            }

            if (creSysParm.CtrlObjectCustMaterial || creSysParm.CtrlObjectCustMaterialGroup)
            {
                iTmp = InsertMaterialCreArchivesData(ctx, creditArcheiveTmpTable, creditItem);
                cnt = cnt + iTmp;
            }

            // Removes rows tied to a different sales person while keeping rows with no sales
            // person; with SalerId 0, every row that names a sales person is removed.
            string strSql = string.Format(@"DELETE {0} WHERE FSALEPERSONID > 0 AND FSALEPERSONID <> {1}", creditArcheiveTmpTable, creditItem.SalerId);
            int delCount = DBUtils.Execute(ctx, strSql);
            cnt = cnt - delCount;

            // Same rule for sales groups: rows with FSALEGROUPID 0 always stay.
            strSql = string.Format(@"DELETE {0} WHERE FSALEGROUPID > 0 AND FSALEGROUPID <> {1}", creditArcheiveTmpTable, creditItem.SaleGroupId);
            delCount = DBUtils.Execute(ctx, strSql);
            cnt = cnt - delCount;

            // Removes rows whose archive entry is listed in T_CRE_EXPARCHIVESENTRY against this
            // bill's customer master id; a master id of 0 removes nothing because of
            // FEXPCUSTMASTERID > 0.
            strSql = string.Format(@"DELETE {0}  WHERE FID IN (SELECT T1.FID 
            FROM {0} T1
            JOIN T_CRE_EXPARCHIVESENTRY TE ON T1.FARCHIVEENTRYID = TE.FENTRYID AND TE.FEXPCUSTMASTERID = {1}
            WHERE TE.FEXPCUSTMASTERID>0
)", creditArcheiveTmpTable, creditItem.BillCustMasterId);
            delCount = DBUtils.Execute(ctx, strSql);
            cnt = cnt - delCount;

            // Skipped when no rows remain, because the MERGE would have nothing to update.
            if (cnt > 0)
            {
                // 检查是否在临时额度中
                strSql = string.Format(
@"
MERGE INTO {0} LT USING (
    SELECT T2.FSRCENTRYID,SUM(T2.FCREDITAMOUNT) AS FCREDITAMOUNT,SUM(T2.FLIMITAMOUNT) FLIMITAMOUNT,
        SUM(T2.FOVERDAYS) FOVERDAYS,SUM(T2.FOVERAMOUNT) FOVERAMOUNT 
    FROM  T_CRE_TMPCUSTARCHIVESENTRY T2 
        JOIN T_CRE_TMPCUSTARCHIVES T1 ON T2.FID = T1.FID
    WHERE T2.FEFFECTIVEDATE <= {1} AND T2.FROWINVALIDDATE >= {1} AND T1.FDOCUMENTSTATUS ='C' AND T1.FFORBIDSTATUS = 'A' AND T2.FROWAUDITSTATUS = 'A'
    GROUP BY T2.FSRCENTRYID
) TT ON LT.FARCHIVEENTRYID = TT.FSRCENTRYID
WHEN MATCHED THEN UPDATE SET LT.FCREDITAMOUNT = LT.FCREDITAMOUNT + TT.FCREDITAMOUNT,LT.FLIMITAMOUNT = LT.FLIMITAMOUNT +TT.FLIMITAMOUNT,
	LT.FOVERDAYS = LT.FOVERDAYS + TT.FOVERDAYS,LT.FOVERAMOUNT = LT.FOVERAMOUNT + TT.FOVERAMOUNT", creditArcheiveTmpTable,
                    DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(creditItem.Date)));

                DBUtils.Execute(ctx, strSql);
            }
            // The returned count is net of deletions; rows changed by the MERGE do not alter it.
            return cnt;
        }



        /// <summary>
        /// 写入信用档案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creditArcheiveTmpTable"></param>
        /// <param name="creditItem"></param>
        /// <param name="objectType"></param>
        private int InsertSingleCreArchivesData(Context ctx, string creditArcheiveTmpTable, BillCreditItem creditItem,string objectType)
        {
            var strWhere = "";
            // By default the archive entry's object id is copied; the sales person case swaps in
            // the staff person id.
            string sFOBJECTID = "b.FOBJECTID";
            string strFromAdd = "";

            switch (objectType)
            {
                case "BD_Customer":
                    // Each case returns 0 without touching the table when its id on creditItem is
                    // 0.
                    if (creditItem.CustId == 0)
                    {
                        return 0;
                    }

                    strWhere = string.Format("a.fobjecttype='BD_Customer' AND a.fobjectid = {0}  ", creditItem.CustId); //检查客户
                    break;
                case "BD_Saler":
                    if (creditItem.SalerId == 0)
                    {
                        return 0;
                    }

                    strWhere = string.Format("a.fobjecttype='BD_Saler' AND a.fobjectid in ( {0} )  ", creditItem.SalerId); //检查选项系统人员档案
                    // Sales person archives store an operator entry id, so joins through
                    // T_BD_OPERATORENTRY and T_BD_STAFF compare the staff person id with SalerId.
                    sFOBJECTID = "TSTAFF.FPERSONID ";
                    strFromAdd =
@" JOIN T_BD_OPERATORENTRY TXSY ON b.FOBJECTID = TXSY.FENTRYID
JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID ";
                    break;
                case "BD_SaleGroup":
                    if (creditItem.SaleGroupId == 0)
                    {
                        return 0;
                    }
                    strWhere = string.Format("a.fobjecttype='BD_SaleGroup' AND a.fobjectid = {0} ",
                        creditItem.SaleGroupId); //检查销售组
                    break;
                case "BD_Department":
                    if (creditItem.DeptId == 0)
                    {
                        return 0;
                    }
                    strWhere = string.Format("a.fobjecttype='BD_Department' AND a.fobjectid = {0}   ", creditItem.DeptId); //检查部门
                    break;
                case "ORG_Organizations":
                    if (creditItem.OrgId == 0)
                    {
                        return 0;
                    }
                    strWhere = string.Format("a.fobjecttype='ORG_Organizations' AND a.fobjectid = {0}   ", creditItem.OrgId); //检查责任组织
                    break;
                case "BD_GroupCustomer":
                    if (creditItem.GroupCustId == 0)
                    {
                        return 0;
                    }
                    // Replaces GroupCustId on the shared creditItem with the customer's FMASTERID,
                    // keeping the old value when no row is found.
                    var strSql = string.Format("SELECT FMASTERID FROM T_BD_CUSTOMER WHERE FCUSTID = {0}", creditItem.GroupCustId);
                    var id = DBUtils.ExecuteScalar<long>(ctx, strSql, creditItem.GroupCustId);
                    creditItem.GroupCustId = id;
                    strWhere = string.Format("a.fobjecttype='BD_GroupCustomer' AND a.fobjectid = {0}   ",
                        creditItem.GroupCustId); //检查集团客户
                    break;
            }
            
            // Credit amount is raised by the adjust factor, e.g. 10000 with factor 10 gives 11000.
            // FISCHECKDATE '0' uses entry values; otherwise detail values default to 0. Rows match
            // this form and bill type, or the fixed rule id literal; department 0 or equal; scope
            // '3' the org, '2' its parent, '1' any.
            var strAdd = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
FCUSTOMERID,FSALERID,FSALEPERSONID,FSALEGROUPID,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,
a.FCUSTOMERID,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,
        a.FCUSTOMERID,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,
        a.FOBJECTTYPE,
		{1} as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE ISNULL(c.FSUBCREDITAMOUNT,0) END FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITRATE ELSE ISNULL(c.FSUBCREDITRATE,0) END FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FLIMITAMOUNT ELSE ISNULL(c.FSUBLIMITAMOUNT,0) END FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERDAYS ELSE ISNULL(c.FSUBOVERDAYS,0) END FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERAMOUNT ELSE ISNULL(c.FSUBOVERAMOUNT,0) END FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERARRATE ELSE ISNULL(c.FSUBOVERARRATE,0) END FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       CASE WHEN a.FISCHECKDATE = '0' THEN {9} ELSE c.FSUBEFFECTIVEDATE END FEFFECTIVEDATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN 99999 ELSE c.FSUBCHECKPERIOD END FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
        left join T_CRE_CUSTARCHIVESDETAIL c on b.FENTRYID=c.FEntryID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        {2}
    where b.frowauditstatus='A' ) a
WHERE  ((a.FBILLFORMID='{3}'
      AND ( a.fbilltypeid = '{4}' or a.fbilltypeid='{5}' )) or a.fcheckruleid={6} )
      AND {7}
      AND (a.fdeptid = 0 OR a.fdeptid ={8} ) 
      AND ((a.FORGID={10} AND a.fctrlscope = '3') 
            OR (a.FORGID={11} AND a.fctrlscope = '2') 
            OR a.fctrlscope = '1' )
", creditArcheiveTmpTable, sFOBJECTID, strFromAdd, creditItem.BillFormId, creditItem.BillTypeId,
                "8F7BFAF1AB0A4DCFBCE09A540F19C5C3"
                , 10147L.ToString(), strWhere, creditItem.DeptId.ToString(), "{ts'2100-01-01'}",
                creditItem.OrgId, creditItem.ParentOrgId);
            // Returns the inserted row count; occupied and bill columns start at 0.
            return DBUtils.Execute(ctx, strAdd);
        }


        /// <summary>
        /// 写入物料的档案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creditArcheiveTmpTable"></param>
        /// <param name="creditItem"></param>
        private int InsertMaterialCreArchivesData(Context ctx, string creditArcheiveTmpTable, BillCreditItem creditItem)
        {
            //调用该方法前,已经将creditItem.LstMaterialInfo里记录了物料的ID及物料的物料组ID
            if (ObjectUtils.IsNullOrEmpty(creditItem.LstMaterialInfo) || creditItem.LstMaterialInfo.Count == 0)
            {
                // No materials on the bill means no material or group archive rows.
                return 0;
            }

            List<long> lstMaterialId = new List<long>();
            List<long> lstMaterialGrpId = new List<long>();
            foreach (var item in creditItem.LstMaterialInfo)
            {
                // Both lists are kept distinct, and a material without a group contributes group
                // id 0.
                if (!lstMaterialId.Contains(item.MaterialId)) 
                {
                    lstMaterialId.Add(item.MaterialId);
                }
                if (!lstMaterialGrpId.Contains(item.MaterialGroup))
                {
                    lstMaterialGrpId.Add(item.MaterialGroup);
                }
            }
            int materialCnt = lstMaterialId.Distinct().Count();
            // The cardinality hint passes the list size to the optimizer for the split table of
            // ids.
            string strIntAry = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@EntryId,',',1)) ss)", materialCnt.ToString());

            // Matches BD_MATERIAL archive entries whose object id is in the id list and whose rule
            // entry is for this form. Bill type, department 0 or equal, and customer 0 or equal
            // are filtered. No organization scope or dated detail values apply here.
            var strAdd = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
fcustomerid,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,
a.FCustomerId,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,a.FCustomerId,
        a.FOBJECTTYPE,
		b.fobjectid as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       b.FCREDITAMOUNT FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       b.FCREDITRATE FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       b.FLIMITAMOUNT FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       b.FOVERDAYS FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       b.FOVERAMOUNT FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       b.FOVERARRATE FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       b.FEFFECTIVEDATE,
       b.FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID and tcl.FBILLFORMID='{1}'
        join {2} te on b.fobjectid = te.FID
    where a.fobjecttype='BD_MATERIAL' and b.frowauditstatus='A' ) a
WHERE   ( a.fbilltypeid = '{3}' or a.fbilltypeid='{4}' )  
    AND (a.fdeptid = 0 OR a.fdeptid ={5} ) 
    AND  (a.fcustomerId = 0 OR a.fcustomerId ={6} ) 
", creditArcheiveTmpTable, creditItem.BillFormId, strIntAry, creditItem.BillTypeId, 
                "8F7BFAF1AB0A4DCFBCE09A540F19C5C3", 
                                            creditItem.DeptId, creditItem.CustId);

            SqlParam para =new SqlParam("@EntryId", KDDbType.udt_inttable, lstMaterialId.Distinct().ToArray());
            // The material id list is bound to @EntryId as an integer table parameter.
            var resAmount1 = DBUtils.Execute(ctx, strAdd, para);

            // Recounts for the group list so the hint matches the second parameter.
            materialCnt = lstMaterialGrpId.Distinct().Count();

            strIntAry = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@EntryId,',',1)) ss)", materialCnt.ToString());

            // Same insert for BD_MATERIALGROUP archives, matched on the group id list.
            strAdd = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
fcustomerid,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,a.FCustomerId,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,a.FCustomerId,
        a.FOBJECTTYPE,
		b.fobjectid as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       b.FCREDITAMOUNT FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       b.FCREDITRATE FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       b.FLIMITAMOUNT FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       b.FOVERDAYS FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       b.FOVERAMOUNT FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       b.FOVERARRATE FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       b.FEFFECTIVEDATE,
       b.FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID and tcl.FBILLFORMID='{1}'
        join {2} te on b.fobjectid = te.FID
    where a.fobjecttype='BD_MATERIALGROUP' and b.frowauditstatus='A' ) a
WHERE   ( a.fbilltypeid = '{3}' or a.fbilltypeid='{4}' )  
    AND (a.fdeptid = 0 OR a.fdeptid ={5} ) 
    AND  (a.fcustomerId = 0 OR a.fcustomerId ={6} ) 
", creditArcheiveTmpTable, creditItem.BillFormId, strIntAry, creditItem.BillTypeId, 
        "8F7BFAF1AB0A4DCFBCE09A540F19C5C3", 
                                               creditItem.DeptId, creditItem.CustId);

            para =new SqlParam("@EntryId", KDDbType.udt_inttable, lstMaterialGrpId.Distinct().ToArray());
            var resAmount2 = DBUtils.Execute(ctx, strAdd, para);
            // Returns the sum of both inserts for the caller's running count.
            return resAmount1 + resAmount2;
        }








        /// <summary>
        /// 检查客户是否存在多笔未核销的应收单（前批未结）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="custMasterId"></param>
        /// <param name="orgID"></param>
        /// <param name="ctrlScope"></param>
        /// <returns></returns>
        private bool IsPreBatchBalance(Context ctx, long custMasterId, long orgID, string ctrlScope)
        {
            bool result = false;
            
            // The default query filters by the sale organization itself, which applies to any
            // scope other than "1" and "2".
            SqlParam[] para = new SqlParam[] {
                new SqlParam("@BTIdCustGT", KDDbType.Int64, custMasterId),
                new SqlParam("@BTIdOrgT", KDDbType.Int64, orgID)
            };
            
            // Counts audited receivables for this customer master whose written-off status is 'A'
            // or 'B' and whose FSETACCOUNTTYPE is not '2'.
            string strSql = @"SELECT COUNT(A.FID) AS ARCOUNT FROM T_AR_RECEIVABLE A
JOIN  T_BD_CUSTOMER B ON A.FCUSTOMERID=B.FCUSTID
WHERE A.FWRITTENOFFSTATUS IN('A','B') AND  A.FSETACCOUNTTYPE<>'2'
    AND  B.FMASTERID=@BTIdCustGT AND A.FDOCUMENTSTATUS='C'
    AND  A.FSALEORGID=@BTIdOrgT ";

            // Scope "1" drops the organization filter, so the parameter list is rebuilt without
            // the org parameter.
            if (ctrlScope == "1")
            {
                strSql = @"SELECT COUNT(A.FID) AS ARCOUNT FROM T_AR_RECEIVABLE A
JOIN  T_BD_CUSTOMER B ON A.FCUSTOMERID=B.FCUSTID
WHERE A.FWRITTENOFFSTATUS IN('A','B') AND  A.FSETACCOUNTTYPE<>'2'
    AND  B.FMASTERID=@BTIdCustGT AND A.FDOCUMENTSTATUS='C' ";
                para = new SqlParam[] {
                    new SqlParam("@BTIdCustGT", KDDbType.Int64, custMasterId)
                };
            }
            else if(ctrlScope == "2")
            {
                // Scope "2" counts receivables whose sale organization's parent is orgID; both
                // parameters stay bound.
                strSql = @"SELECT COUNT(A.FID) AS ARCOUNT FROM T_AR_RECEIVABLE A
JOIN  T_BD_CUSTOMER B ON A.FCUSTOMERID=B.FCUSTID
JOIN T_ORG_ORGANIZATIONS TORG ON A.FSALEORGID=TORG.FORGID
WHERE A.FWRITTENOFFSTATUS IN('A','B') AND  A.FSETACCOUNTTYPE<>'2'
    AND  B.FMASTERID=@BTIdCustGT AND A.FDOCUMENTSTATUS='C' 
    AND  TORG.FPARENTID=@BTIdOrgT ";
            }
            var rowData = DBUtils.ExecuteScalar<int>(ctx, strSql,0,para);
            // More than one open receivable is needed: a count of 1 returns false and 2 returns
            // true.
            if (rowData > 1)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result; 
        }

        /// <summary>
        /// 月控参数检查 是否月控制，月控制的期间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectCustID"></param>
        /// <param name="orgID"></param>
        /// <param name="ctrlScope"></param>
        /// <param name="dtbilldate"></param>
        /// <returns></returns>
        private bool NewMonthConctrolBalance(Context ctx, long objectCustID,long orgID,string ctrlScope, DateTime dtbilldate)
        {
            // Finds the accounting calendar of the default accounting system's default policy for
            // this organization; 0 when none exists.
            string strSql = string.Format(@"SELECT T4.FACCTCALENDARID
FROM T_ORG_ACCOUNTSYSTEM T1
JOIN T_ORG_ACCTSYSENTRY T2 ON T1.FACCTSYSTEMID = T2.FACCTSYSTEMID
JOIN T_ORG_ACCTSYSDETAIL T3 ON T2.FENTRYID = T3.FENTRYID
JOIN T_FA_ACCTPOLICY T4 ON T2.FDEFACCTPOLICY = T4.FACCTPOLICYID
WHERE T3.FSUBORGID = {0} AND T1.FISDEFAULT = '1' ", orgID);
            long accountId = DBUtils.ExecuteScalar<long>(ctx, strSql, 0);
            if (accountId > 0)
            {
                // The period containing the bill date is looked up in that calendar, or in any
                // calendar when none was found.
                strSql = string.Format(@"SELECT FYEAR,FPERIOD
FROM T_BD_ACCOUNTPERIOD WHERE  FID={0} " +
                  " AND FPERIODSTARTDATE<= {1} AND FPERIODENDDATE >={1} ", accountId, DateTimeFormatUtils.ToKSQlFormat(dtbilldate.Date));
            }
            else
            {
                strSql = string.Format(@"SELECT FYEAR,FPERIOD
FROM T_BD_ACCOUNTPERIOD WHERE  FPERIODSTARTDATE<= {0} " +
                    "AND FPERIODENDDATE >={0} ", DateTimeFormatUtils.ToKSQlFormat(dtbilldate.Date));
            }
            var tblPeriodValue = DBUtils.ExecuteDynamicObject(ctx, strSql).FirstOrDefault();

            string strPeriod = "";
            string strPeriodYear = "";
            // Calendar year and month of the bill date are the fallback when no period row exists.
            long pYear = dtbilldate.Year;
            long pMonth = dtbilldate.Month;
            if (!ObjectUtils.IsNullOrEmpty(tblPeriodValue))
            {
                pYear = Convert.ToInt64(tblPeriodValue["FYEAR"]);
                pMonth = Convert.ToInt64(tblPeriodValue["FPERIOD"]);
            }
            // Uses the previous period: period 1 of year Y gives period 12 of Y-1, and period 5
            // gives period 4 of the same year.
            if (pMonth <= 1) //按日期--期间的界限
            {
                strPeriod = "12";
                var strTmp = pYear - 1;
                strPeriodYear = strTmp.ToString();
            }
            else
            {
                strPeriod = Convert.ToString(pMonth - 1);
                strPeriodYear = Convert.ToString(pYear);
            }

            // Reads FOVERPROOF for the previous period of this organization, customer and control
            // scope.
            strSql = string.Format(@"SELECT FOVERPROOF FROM T_CRE_MONTHCONTROL A
                                                    WHERE A.FORGID = {0} 
                                                    AND A.FOBJECTID = {1} AND A.FYEAR={2} AND A.FMONTH={3}
                                                    AND A.FCTRLSCOPE = @CtrlScope ", orgID, objectCustID, strPeriodYear, strPeriod);

            // "0" is the default when no row exists, so a missing month record counts as not over.
            var value = DBUtils.ExecuteScalar<string>(ctx, strSql, "0", new SqlParam("@CtrlScope", KDDbType.String, ctrlScope));
            return (value == "1");
        }



        /// <summary>
        /// 取信用管理参数和信用检查规则
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="CustId"></param>
        /// <param name="formId"></param>
        /// <param name="orgID"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetCreditObjectAndCheckRule(Context txt, long CustId, string formId, long orgID)
        {
            // Matches archives of this organization whose entry object id equals the given
            // customer id and whose rule has an entry for the form; object type is not filtered.
            var strSql = string.Format(@"SELECT A.FORGID,B.FOBJECTID,D.FPRESSUSSBATCH,D.FMONTHLYBALANCE,A.FCTRLSCOPE 
FROM T_CRE_CUSTARCHIVES A 
    JOIN  T_CRE_CUSTARCHIVESENTRY B ON A.FID=B.FID
    JOIN  T_CRE_CHECKRULE C ON B.FCHECKRULEID=C.FID
    JOIN  T_CRE_CHECKRULEENTRY D ON C.FID=D.FID
WHERE A.FORGID={0} AND B.FOBJECTID={1} AND D.FBILLFORMID=@FormId", orgID, CustId);
            return DBUtils.ExecuteDynamicObject(txt, strSql, null, null, CommandType.Text, new SqlParam("@FormId", KDDbType.String, formId));
        }


    }




}
