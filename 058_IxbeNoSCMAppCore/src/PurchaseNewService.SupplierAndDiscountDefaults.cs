/*
 * Fills supplier and payment defaults on purchase documents and reads discount and bill-type data
 * for the purchase service. The supplier helpers pick a location and contact from a supplier's
 * used locations and contacts. They write the chosen contact and address to the bill and return
 * the name and address through ref parameters. SetBillPayConditionInfo loads the payment condition
 * named on the bill's first finance row and appends installment rows to FIinstallment, calling
 * GetYFDate for each due date. SetQuotaBillType and both GetDiscountListPackage overloads query
 * the database directly through DBUtils; the overload without a date takes the server time and
 * delegates to the dated one.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.App.Utils;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.PUR;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseNewService : IPurchaseNewService
    {
        /// <summary>
        /// Picks a display location from the supplier's used locations, sorted by Number as
        /// strings. The first sorted location is the fallback, and the first one flagged
        /// IsDefaultSupply replaces it. With locations numbered 002 and 001 and only 002 flagged,
        /// 001 is taken first and then 002 wins. When supplier is null or no location is used,
        /// addressName and address keep the values the caller passed in.
        /// </summary>
        private void GetSupplierDefaultLocation(DynamicObject supplier, ref string addressName, ref string address)
        {
            if (supplier != null)
            {
                DynamicObject[] source = (supplier["SupplierLocation"] as DynamicObjectCollection).Where(delegate (DynamicObject p)
                {
                    return Convert.ToBoolean(p["IsUsed"]);
                }).OrderBy((DynamicObject p) => Convert.ToString(p["Number"])).ToArray();
                if (source != null && source.Length > 0)
                {
                    addressName = Convert.ToString(source[0]["Name"]);
                    address = Convert.ToString(source[0]["Address"]);
                    // The scan runs in sorted order, so if several locations are flagged as
                    // default, the one with the lowest Number is taken.
                    for (int i = 0; i < source.Count(); i++)
                    {
                        if (Convert.ToBoolean(source[i]["IsDefaultSupply"]))
                        {
                            addressName = Convert.ToString(source[i]["Name"]);
                            address = Convert.ToString(source[i]["Address"]);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the provider, then chooses a contact and address in three steps, stopping at the
        /// first that succeeds. First it tries a used default-supply location whose contact is not
        /// forbidden, then the supplier's default contact with ConForbidStatus A, then the first
        /// used location with a non-forbidden contact. The chosen address is written to
        /// ProviderAddress and also returned through address, with addressName set to the location
        /// name.
        /// </summary>
        private void SetSupContactAndAddress(BusinessInfo targetBusinessInfo, DynamicObject billObj, DynamicObject objSupplier, Context ctx, long providerId, ref string addressName, ref string address)
        {
            long contactId = 0L;
            // The provider is set before any contact is looked for, so it is filled even when no
            // contact qualifies.
            BaseDataField providerField = targetBusinessInfo.GetField("FProviderId") as BaseDataField;
            FieldUtils.SetBaseDataFieldValue(ctx, providerField, billObj, providerId);
            BaseDataField contactField = targetBusinessInfo.GetField("FProviderContactID") as BaseDataField;
            DynamicObject[] locations = (from p in objSupplier["SupplierLocation"] as DynamicObjectCollection
                                         where Convert.ToBoolean(p["IsUsed"])
                                         select p).ToArray();
            ISupplierCustomerService supplierService = IxbeNo.BD.Contracts.ServiceFactory.GetService<ISupplierCustomerService>(ctx);
            if (locations != null && locations.Length > 0)
            {
                // Only locations flagged IsDefaultSupply are tried here; a flagged location with
                // no contact, or with a forbidden one, is skipped and the loop goes on.
                for (int i = 0; i < locations.Count(); i++)
                {
                    if (Convert.ToBoolean(locations[i]["IsDefaultSupply"]))
                    {
                        DynamicObject contact = locations[i]["ContactId"] as DynamicObject;
                        if (contact != null)
                        {
                            contactId = Convert.ToInt64(contact["Id"]);
                            // Forbidden status is checked through the supplier service, one call
                            // per candidate contact.
                            if (!supplierService.IsForbidedSuppContact(ctx, contactId))
                            {
                                address = Convert.ToString(locations[i]["Address"]);
                                addressName = Convert.ToString(locations[i]["Name"]);
                                FieldUtils.SetBaseDataFieldValue(ctx, contactField, billObj, contactId);
                                billObj["ProviderAddress"] = address;
                                return;
                            }
                        }
                    }
                }
            }
            // Reaching this point means no default-supply location qualified. address is cleared
            // so that a later step finding no location returns empty; addressName keeps its
            // incoming value unless a step below assigns it.
            address = string.Empty;
            // Only a contact flagged IsDefault whose ConForbidStatus is A is taken, and the first
            // such contact in collection order wins.
            DynamicObject defaultContact = (from p in objSupplier["SupplierContact"] as DynamicObjectCollection
                                            where Convert.ToBoolean(p["IsDefault"]) && Convert.ToString(p["ConForbidStatus"]).Equals("A")
                                            select p).FirstOrDefault();
            if (defaultContact != null)
            {
                contactId = Convert.ToInt64(defaultContact["Id"]);
                FieldUtils.SetBaseDataFieldValue(ctx, contactField, billObj, contactId);
                DynamicObjectCollection allLocations = objSupplier["SupplierLocation"] as DynamicObjectCollection;
                // Matches on the ContactId_Id value rather than the nested ContactId object, so
                // any used location linked to the chosen contact can supply the address.
                Func<DynamicObject, bool> predicate = (DynamicObject p) => Convert.ToBoolean(p["IsUsed"]) && Convert.ToInt64(p["ContactId_Id"]) == contactId;
                DynamicObject contactLocation = allLocations.Where(predicate).FirstOrDefault();
                if (contactLocation != null)
                {
                    address = Convert.ToString(contactLocation["Address"]);
                    addressName = Convert.ToString(contactLocation["Name"]);
                    billObj["ProviderAddress"] = address;
                }
                // Returns even when no location is linked to the default contact, so the contact
                // stays set and the third step is not tried; ProviderAddress is then left as it
                // was.
                return;
            }
            // Fallback when there is no default contact: take the first used location, in
            // collection order, whose contact exists and is not forbidden. If none qualifies, the
            // contact field stays unset and address stays empty.
            locations = (from p in objSupplier["SupplierLocation"] as DynamicObjectCollection
                         where Convert.ToBoolean(p["IsUsed"])
                         select p).ToArray();
            if (locations != null && locations.Length > 0)
            {
                for (int j = 0; j < locations.Count(); j++)
                {
                    DynamicObject contact = locations[j]["ContactId"] as DynamicObject;
                    if (contact != null)
                    {
                        contactId = Convert.ToInt64(contact["Id"]);
                        if (!supplierService.IsForbidedSuppContact(ctx, contactId))
                        {
                            address = Convert.ToString(locations[j]["Address"]);
                            addressName = Convert.ToString(locations[j]["Name"]);
                            FieldUtils.SetBaseDataFieldValue(ctx, contactField, billObj, contactId);
                            billObj["ProviderAddress"] = address;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds payment installments from the pay condition on the first POOrderFinance row and
        /// appends them to FIinstallment without removing rows already there. Nothing happens when
        /// the condition id is 0 or the condition cannot be loaded. Amounts are rounded to the
        /// settlement currency's AmountDigits, or to 2 decimals when that currency is missing.
        /// There are three layouts: split by fixed amounts (MutDueStd 1), one row per material per
        /// condition entry (FPAYMENTMETHOD 3), or one row per condition entry by rate.
        /// </summary>
        private void SetBillPayConditionInfo(Context ctx, IViewService viewService, FormMetadata payConditionMeta, DynamicObject billObj, BusinessInfo targetBusinessInfo)
        {
            // Assumes the finance collection has at least one row; only the first row is read and
            // updated.
            DynamicObject finance = (billObj["POOrderFinance"] as DynamicObjectCollection).ToArray()[0];
            long payConditionId = Convert.ToInt64(finance["PayConditionId_Id"]);
            if (payConditionId != 0L)
            {
                DynamicObject settleCurrency = finance["SettleCurrId"] as DynamicObject;
                int amountDigits = (settleCurrency != null) ? Convert.ToInt32(settleCurrency["AmountDigits"]) : 2;
                object[] primaryKeys = new object[]
                {
                    payConditionId
                };
                // Loads the full pay condition so its entry rows and flags are available. The
                // loaded object then replaces the condition reference on the finance row.
                DynamicObject payCondition = viewService.Load(ctx, primaryKeys, payConditionMeta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault<DynamicObject>();
                if (payCondition != null)
                {
                    finance["PayConditionId"] = payCondition;
                    bool byMaterial = Convert.ToString(payCondition["FPAYMENTMETHOD"]) == "3";
                    bool byAmount = Convert.ToString(payCondition["MutDueStd"]) == "1";
                    // Due dates are filled only when AccountTimeJudge is 2; otherwise YFDATE keeps
                    // the new row's default. Prepaid entries use the bill date itself.
                    bool computeDueDate = Convert.ToString(payCondition["AccountTimeJudge"]) == "2";
                    DateTime billDate = Convert.ToDateTime(billObj["Date"]);
                    DynamicObjectCollection conditionEntries = payCondition["PayRecCondtionEntry"] as DynamicObjectCollection;
                    DynamicObjectCollection installments = billObj["FIinstallment"] as DynamicObjectCollection;
                    DynamicObject installment = null;
                    DynamicObjectType entityType = targetBusinessInfo.GetEntity("FIinstallment").DynamicObjectType;
                    decimal billAmount = Convert.ToDecimal(finance["BILLALLAMOUNT"]);
                    decimal allocatedAmount = 0m;
                    // The by-amount split is checked first, so it takes precedence over the
                    // by-material method. Each entry's Amount is used in order until the bill
                    // total is covered, and the covering row takes the remainder. Example with a
                    // bill of 1000 and entries 300, 500, 400: rows of 300 (30%), 500 (50%), then
                    // 200 (20%), and the loop stops. Entries after the covering one create no
                    // rows.
                    if (byAmount)
                    {
                        for (int i = 0; i < conditionEntries.Count; i++)
                        {
                            installment = new DynamicObject(entityType);
                            installment["Seq"] = i + 1;
                            bool isPrepaid = Convert.ToBoolean(conditionEntries[i]["ISPREPAID"]);
                            if (computeDueDate)
                            {
                                installment["YFDATE"] = (isPrepaid ? billDate : this.GetYFDate(billDate, conditionEntries[i]));
                            }
                            installment["ISPREPAYMENT"] = isPrepaid;
                            decimal entryAmount = Convert.ToDecimal(conditionEntries[i]["Amount"]);
                            // A first entry that already covers the whole bill gives a single row
                            // at 100% for the full bill amount; a bill of 250 with an entry of 300
                            // gives one row of 250.
                            if (billAmount <= entryAmount && allocatedAmount == 0m)
                            {
                                installment["YFRATIO"] = "100";
                                installment["YFAMOUNT"] = Math.Round(billAmount, amountDigits);
                                installments.Add(installment);
                                break;
                            }
                            // An entry amount of 0 means "take whatever remains", so it closes the
                            // plan in the same way as an entry that reaches the total.
                            if (entryAmount == 0m || billAmount <= allocatedAmount + entryAmount)
                            {
                                // The remainder's share is guarded against a zero bill total to
                                // avoid dividing by zero.
                                installment["YFRATIO"] = ((billAmount == 0m) ? 0m : ((billAmount - allocatedAmount) / billAmount * 100m));
                                installment["YFAMOUNT"] = Math.Round(billAmount - allocatedAmount, amountDigits);
                                installments.Add(installment);
                                break;
                            }
                            installment["YFRATIO"] = ((billAmount == 0m) ? 0m : (entryAmount / billAmount * 100m));
                            installment["YFAMOUNT"] = Math.Round(entryAmount, amountDigits);
                            allocatedAmount += entryAmount;
                            installments.Add(installment);
                        }
                        return;
                    }
                    // Rate-based layouts: each entry's Rate is a percentage of the amount it
                    // applies to.
                    for (int j = 0; j < conditionEntries.Count; j++)
                    {
                        bool isPrepaid = Convert.ToBoolean(conditionEntries[j]["ISPREPAID"]);
                        if (byMaterial)
                        {
                            DynamicObjectCollection orderEntries = billObj["POOrderEntry"] as DynamicObjectCollection;
                            // Order rows without a material are skipped and get no installment.
                            List<DynamicObject> materialEntries = orderEntries.Where(x => x["MaterialId"] != null).ToList<DynamicObject>();
                            for (int k = 0; k < materialEntries.Count; k++)
                            {
                                DynamicObject orderEntry = materialEntries[k];
                                // Rows are numbered entry by entry, with materials inside each
                                // entry. With 3 materials, entry index 1 and material index 0 give
                                // index 3 and Seq 4.
                                int index = j * materialEntries.Count + k;
                                installment = new DynamicObject(entityType);
                                installment["Seq"] = index + 1;
                                installment["PayMaterialId_Id"] = orderEntry["MaterialId_Id"];
                                installment["FMATERIALSEQ"] = orderEntry["Seq"];
                                installment["PayPlanPrice"] = orderEntry["TaxPrice"];
                                installment["PayPlanPriceUnitID_Id"] = orderEntry["PriceUnitId_Id"];
                                installment["BasePriceUnit_Id"] = orderEntry["BaseUnitId_Id"];
                                if (computeDueDate)
                                {
                                    installment["YFDATE"] = (isPrepaid ? billDate : this.GetYFDate(billDate, conditionEntries[j]));
                                }
                                installment["YFRATIO"] = conditionEntries[j]["Rate"];
                                // Each material row pays its own ALLAMOUNT times the rate; 400 at
                                // rate 30 gives 120. PayPlanQty takes the same share of
                                // PriceUnitQty.
                                installment["YFAMOUNT"] = Math.Round(Convert.ToDecimal(orderEntry["ALLAMOUNT"]) * Convert.ToDecimal(conditionEntries[j]["Rate"]) / 100m, amountDigits);
                                installment["ISPREPAYMENT"] = isPrepaid;
                                decimal priceUnitQty = Convert.ToDecimal(orderEntry["PriceUnitQty"]);
                                installment["PayPlanQty"] = priceUnitQty * Convert.ToDecimal(conditionEntries[j]["Rate"]) / 100m;
                                installments.Add(installment);
                            }
                        }
                        else
                        {
                            installment = new DynamicObject(entityType);
                            installment["Seq"] = j + 1;
                            if (computeDueDate)
                            {
                                installment["YFDATE"] = (isPrepaid ? billDate : this.GetYFDate(billDate, conditionEntries[j]));
                            }
                            installment["YFRATIO"] = conditionEntries[j]["Rate"];
                            installment["ISPREPAYMENT"] = isPrepaid;
                            // Whole-bill split: a bill of 1000 at rates 40 and 60 gives 400 and
                            // 600. Rates are copied as stored, so the rows sum to the bill only if
                            // the rates sum to 100.
                            installment["YFAMOUNT"] = Math.Round(billAmount * Convert.ToDecimal(conditionEntries[j]["Rate"]) / 100m, amountDigits);
                            installments.Add(installment);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes a due date from the bill date and one pay-condition entry, according to
        /// ODConfirmMethod. An unrecognized method returns the current time from DateTime.Now.
        /// </summary>
        private DateTime GetYFDate(DateTime date, DynamicObject item)
        {
            string confirmMethod = Convert.ToString(item["ODConfirmMethod"]);
            int months = Convert.ToInt32(item["ODMonth"]);
            int days = Convert.ToInt32(item["ODDay"]);
            bool isMonthEnd = Convert.ToBoolean(item["ISMONTHEND"]);
            int daysToMonthEnd = Convert.ToInt32(item["ODDayToEndMonth"]);
            int fixedDayOne = Convert.ToInt32(item["ODFixedDayOne"]);
            int fixedDayTwo = Convert.ToInt32(item["ODFixedDayTwo"]);
            int fixedDayThree = Convert.ToInt32(item["ODFixedDayThree"]);
            DateTime result = DateTime.Now;
            switch (confirmMethod)
            {
                // Method 1: due on the bill date.
                case "1":
                    result = date;
                    break;
                // Method 2: add ODMonth months, then ODDay days. With ISMONTHEND, move to that
                // month's last day and step back ODDayToEndMonth days. A bill on the 10th with 1
                // month and 5 days falls on the 15th of the next month; with month-end and 3 days
                // back in a 30-day month, it becomes the 27th.
                case "2":
                    {
                        DateTime dateTime = date.AddMonths(months);
                        dateTime = dateTime.AddDays(days);
                        if (isMonthEnd)
                        {
                            int day = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
                            dateTime = new DateTime(dateTime.Year, dateTime.Month, day);
                            dateTime = dateTime.AddDays(-daysToMonthEnd);
                        }
                        result = dateTime;
                        break;
                    }
                // Method 3 counts from the end of the month ODMonth months ahead, then adds ODDay
                // days.
                case "3":
                    {
                        // With ISMONTHEND, the date reached after adding days is moved again to
                        // its own month end and stepped back ODDayToEndMonth days. The result
                        // therefore lands near the end of the month reached after the added days.
                        if (isMonthEnd)
                        {
                            DateTime monthEndDueDate = date.AddMonths(months);
                            int monthEndDay = DateTime.DaysInMonth(monthEndDueDate.Year, monthEndDueDate.Month);
                            monthEndDueDate = new DateTime(monthEndDueDate.Year, monthEndDueDate.Month, monthEndDay);
                            monthEndDueDate = monthEndDueDate.AddDays(days);
                            monthEndDay = DateTime.DaysInMonth(monthEndDueDate.Year, monthEndDueDate.Month);
                            monthEndDueDate = new DateTime(monthEndDueDate.Year, monthEndDueDate.Month, monthEndDay);
                            monthEndDueDate = monthEndDueDate.AddDays(-daysToMonthEnd);
                            result = monthEndDueDate;
                        }
                        else
                        {
                            DateTime endPlusDaysDate = date.AddMonths(months);
                            int lastDayOfMonth = DateTime.DaysInMonth(endPlusDaysDate.Year, endPlusDaysDate.Month);
                            endPlusDaysDate = new DateTime(endPlusDaysDate.Year, endPlusDaysDate.Month, lastDayOfMonth);
                            endPlusDaysDate = endPlusDaysDate.AddDays(days);
                            result = endPlusDaysDate;
                        }
                        break;
                    }
                // Method 4: after adding months and days, the date moves to the next of three
                // fixed days of the month.
                case "4":
                    {
                        DateTime computedDate = date.AddMonths(months);
                        computedDate = computedDate.AddDays(days);
                        List<int> dayList = new List<int>();
                        dayList.Add(fixedDayOne);
                        dayList.Add(fixedDayTwo);
                        dayList.Add(fixedDayThree);
                        dayList.Add(computedDate.Day);
                        // The computed day is placed among the sorted fixed days. The distinct
                        // count must be 4, so if any fixed day equals another or equals the
                        // computed day, the computed date is returned unchanged.
                        int[] sortedDays = dayList.OrderBy((int p) => p).Distinct<int>().ToArray<int>();
                        int position = 0;
                        int count = sortedDays.Length;
                        if (count != 4)
                        {
                            result = computedDate;
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                if (computedDate.Day == sortedDays[i])
                                {
                                    position = i;
                                }
                            }
                            DateTime fixedDayDate = computedDate;
                            // Takes the next larger fixed day in the same month, capped at the
                            // month's last day. With fixed days 5, 15 and 25 and a computed day of
                            // 18, position is 2 and the result is day 25. A computed day of 28 is
                            // position 3 and goes to day 5 of the same month.
                            switch (position)
                            {
                                case 0:
                                    fixedDayDate = new DateTime(computedDate.Year, computedDate.Month, Math.Min(sortedDays[1], DateTime.DaysInMonth(computedDate.Year, computedDate.Month)));
                                    break;
                                case 1:
                                    fixedDayDate = new DateTime(computedDate.Year, computedDate.Month, Math.Min(sortedDays[2], DateTime.DaysInMonth(computedDate.Year, computedDate.Month)));
                                    break;
                                case 2:
                                    fixedDayDate = new DateTime(computedDate.Year, computedDate.Month, Math.Min(sortedDays[3], DateTime.DaysInMonth(computedDate.Year, computedDate.Month)));
                                    break;
                                case 3:
                                    fixedDayDate = new DateTime(computedDate.Year, computedDate.Month, Math.Min(sortedDays[0], DateTime.DaysInMonth(computedDate.Year, computedDate.Month)));
                                    break;
                            }
                            result = fixedDayDate;
                        }
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Fills BillTypeId and TargetBillTypeId on each requisition quota entry. The source bill
        /// type is read per requisition entry id from the database and mapped through the
        /// conversion rule's bill type map. Entries the query does not return, or whose bill type
        /// has no mapping, keep their current values.
        /// </summary>
        public void SetQuotaBillType(Context ctx, ConvertRuleElement rule, Dictionary<string, PurQuotaReqDataInfo> dicPurQuotaReqData)
        {
            // Reads the policy at index 6 of the rule and casts it, so the rule's policy list must
            // hold a bill type map policy at that position.
            BillTypeMapPolicyElement billTypeMapPolicyElement = (BillTypeMapPolicyElement)rule.Policies[6];
            Collection<BillTypeMapElement> billTypeMaps = billTypeMapPolicyElement.BillTypeMaps;
            Dictionary<string, string> billTypeMap = new Dictionary<string, string>();
            foreach (BillTypeMapElement map in billTypeMaps)
            {
                // When one source bill type maps to several targets, the first mapping in the rule
                // is kept.
                if (!billTypeMap.ContainsKey(map.SourceBillTypeId))
                {
                    billTypeMap.Add(map.SourceBillTypeId, map.TargetBillTypeId);
                }
            }
            Dictionary<long, string> entryBillTypes = new Dictionary<long, string>();
            long[] entryIds = (from p in dicPurQuotaReqData
                               select p.Value.Entryid).Distinct<long>().ToArray<long>();
            // Entry ids are passed as one table-valued parameter and joined, and the id count is
            // placed in the cardinality hint. Rows whose bill type equals the fixed id in the
            // WHERE clause are left out.
            string sql = string.Format("SELECT tR.fentryid ,t.FBillTypeId\r\n                           from T_PUR_ReqENTRY tR\r\n                           INNER JOIN T_PUR_Requisition T ON tR.FID=t.FID\r\n                           INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))tmp) b ON tR.fentryid = b.FID \r\n                           WHERE t.FBillTypeId<>'93591469feb54ca2b08eb635f8b79de3' ", entryIds.Length);
            List<SqlParam> list = new List<SqlParam>();
            list.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIds));
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, list))
            {
                while (dataReader.Read())
                {
                    long entryId = Convert.ToInt64(dataReader["fentryid"]);
                    // If the query returns several rows for one entry id, the first row is kept.
                    if (!entryBillTypes.ContainsKey(entryId))
                    {
                        entryBillTypes.Add(entryId, Convert.ToString(dataReader["FBillTypeId"]));
                    }
                }
            }
            foreach (PurQuotaReqDataInfo reqData in dicPurQuotaReqData.Values)
            {
                if (entryBillTypes.ContainsKey(reqData.Entryid))
                {
                    reqData.BillTypeId = entryBillTypes[reqData.Entryid];
                    if (billTypeMap.ContainsKey(reqData.BillTypeId))
                    {
                        reqData.TargetBillTypeId = billTypeMap[reqData.BillTypeId];
                    }
                }
            }
        }

        /// <summary>
        /// Loads the discount list rows valid on the given date: effective on or before it,
        /// expiring on or after it, and with FDISABLESTATUS B. Stored codes become enums. In
        /// FDISCOUNTACCORDING, A means by number of sheets and anything else by amount. In
        /// FCOMPUTEMODE, A means forward discounting and anything else reverse. In
        /// FDISCOUNTDIRECTION, 1 means an added charge and anything else a deduction. An empty
        /// package is returned when no row matches.
        /// </summary>
        public DiscountListPackage GetDiscountListPackage(Context ctx, long discountListId, DateTime dateTime)
        {
            DiscountListPackage discountListPackage = new DiscountListPackage();
            string sql = string.Format("select tr.FMaterialId,tr.FAUXPROPID,tr.FUNITID,\r\n                                                TR.FDISCOUNTACCORDING,TR.FFROMQTY,TR.FTOQTY,TR.FCOMPUTEMODE,\r\n                                                TR.FDISCOUNTRATE,TR.FDISCOUNT,TR.FDISCOUNTDIRECTION\r\n                                        from T_PUR_DISCOUNTLISTENTRY tr\r\n                                        where tr.fid=@fid and @dateTimeStr_One>=tr.FEFFECTIVEDATE and @dateTimeStr_Two<=tr.FEXPIRYDATE\r\n                                        and tr.FDISABLESTATUS='B' ");
            List<SqlParam> list = new List<SqlParam>();
            list.Add(new SqlParam("@fid", KDDbType.Int64, discountListId));
            // The same date is bound twice under two names, one for each comparison in the query.
            list.Add(new SqlParam("@dateTimeStr_One", KDDbType.DateTime, dateTime));
            list.Add(new SqlParam("@dateTimeStr_Two", KDDbType.DateTime, dateTime));
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, list))
            {
                while (dataReader.Read())
                {
                    discountListPackage.DataEntrys.Add(new DiscountListEntry
                    {
                        MaterialId = Convert.ToInt64(dataReader["FMaterialId"]),
                        AuxProId = Convert.ToInt64(dataReader["FAUXPROPID"]),
                        UnitId = Convert.ToInt64(dataReader["FUNITID"]),
                        DiscountAmount = Convert.ToDecimal(dataReader["FDISCOUNT"]),
                        DiscountRate = Convert.ToDecimal(dataReader["FDISCOUNTRATE"]),
                        LimitFrom = Convert.ToDecimal(dataReader["FFROMQTY"]),
                        LimitTo = Convert.ToDecimal(dataReader["FTOQTY"]),
                        DiscountBasis = ((Convert.ToString(dataReader["FDISCOUNTACCORDING"]) == "A") ? DiscountBasis.ByNumberOfSheets : DiscountBasis.BySheetAmount),
                        DiscountCountType = ((Convert.ToString(dataReader["FCOMPUTEMODE"]) == "A") ? DiscountCountType.DiscountForwards : DiscountCountType.ReverseDiscounting),
                        DiscountDirection = ((Convert.ToString(dataReader["FDISCOUNTDIRECTION"]) == "1") ? DiscountDirection.AdditionalCharges : DiscountDirection.Deduction)
                    });
                }
            }
            return discountListPackage;
        }

        /// <summary>
        /// Uses the server's system time from the time service as the validity date, then delegates
        /// to the dated overload.
        /// </summary>
        public DiscountListPackage GetDiscountListPackage(Context ctx, long discountListId)
        {
            DateTime systemDateTime = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            return this.GetDiscountListPackage(ctx, discountListId, systemDateTime);
        }
    }
}
