/*
 * Loads the tax rule base data rows, turns each into a TaxRule and keeps the list in a
 * per-database cache so later calls skip the load. ConvertToTaxRule copies the header fields and
 * tax mix ids. It then scans the condition entries and passes the business-type, product-type and
 * transaction-type entries to three setters that fill a TaxRuleCondition. GetNumberValue is the
 * shared helper those setters use to read the number of the chosen value. The returned list is
 * ordered by StartDate, newest first.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
namespace Kingdee.BOS.Business.Bill.Service.Tax
{
    /// <summary>
    /// 税务规则缓存
    /// </summary>
    public class TaxRuleCache
    {
        /// <summary>
        /// 获取有效的税规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<TaxRule> GetTaxRules(Context ctx)
        {
            // Public entry point; the caching and loading live in GetTaxRulesFormDB.
            return GetTaxRulesFormDB(ctx);
        }
        /// <summary>
        /// 获取有效的税规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private static List<TaxRule> GetTaxRulesFormDB(Context ctx)
        {
            // Both the key and the cache manager are tied to ctx.DBId, so each database keeps its
            // own rule list.
            string cache_key = ctx.DBId + "Kingdee.BOS.Business.Bill.Service.Tax.TaxRuleCache.GetTaxRules";
            object data;
            IKCacheManager manager = KCacheManagerFactory.Instance.GetCacheManager("Kingdee.BOS.Business.Bill.Service.Tax.TaxRuleCache.GetTaxRules", ctx.DBId);
            data = manager.Get(cache_key);
            // A cache hit returns at once without reading the data again; the as cast yields null
            // if the cached object is not a List<TaxRule>.
            if (data != null)
            {
                return data as List<TaxRule>;
            }
            // Only rows with FDOCUMENTSTATUS equal to 'C' and FFORBIDSTATUS equal to 'A' are
            // loaded.
            var filter = OQLFilter.CreateHeadEntityFilter("FDOCUMENTSTATUS='C'  and FFORBIDSTATUS='A'");
            var objs = BusinessDataServiceHelper.LoadFromCache(ctx, "BD_TAXRULE", null, filter);
            // When nothing loads, null is returned and nothing is cached, so the next call queries
            // again; TaxRuleCalc turns that null into an empty list.
            if (objs != null && objs.Length > 0)
            {
                //组装对象
                List<TaxRule> rules = objs.Select(p => ConvertToTaxRule(p)).OrderByDescending(o => o.StartDate).ToList();
                //按照开始时间倒序排
                manager.Put(cache_key, rules);
                // Only a non-empty list reaches the cache and this return.
                return rules;
            }
            return null;
        }
        /// <summary>
        /// DynamicObject To TaxRule
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static TaxRule ConvertToTaxRule(DynamicObject obj)
        {
            TaxRule result = new TaxRule();
            // Id and DEFAULTTAXMIXID_Id are read with ToString, and UseOrgId_Id goes through
            // int.Parse, which throws for text that is not an integer.
            result.Id = obj["Id"].ToString();
            result.DefaultTaxMixId = obj["DEFAULTTAXMIXID_Id"].ToString();
            result.StartDate = obj["StartDate"] == null ? DateTime.MinValue : (DateTime)obj["StartDate"];
            // A null date becomes DateTime.MinValue; for EndDate that means the inclusive date
            // check in TaxRuleCalc never passes, since the server time is later than MinValue.
            result.EndDate = obj["EndDate"] == null ? DateTime.MinValue : (DateTime)obj["EndDate"];
            result.UseOrg = int.Parse(obj["UseOrgId_Id"].ToString());
            // Case-insensitive match: a DEFAULTISTAXMIX of bd_taxrate or BD_TaxRate gives TaxRate,
            // and any other value gives TaxCombination.
            result.TaxType = obj["DEFAULTISTAXMIX"].ToString().Equals("BD_TaxRate", StringComparison.OrdinalIgnoreCase) ? TaxType.TaxRate : TaxType.TaxCombination;
            int temp = 0;
            // RESULTFROMTYPE is optional: if the property is absent, null or not an integer,
            // ResultFromType keeps the TaxRule value set by the TaxRule constructor; otherwise the
            // integer is cast to the enum as is.
            if (obj.DynamicObjectType.Properties.ContainsKey("RESULTFROMTYPE") && obj["RESULTFROMTYPE"] != null && int.TryParse(obj["RESULTFROMTYPE"].ToString(), out temp))
            {
                result.ResultFromType = (ResultFromType)temp;
            }
            // TaxMixIds stays null when the entity has no BD_TAXRULETAXMIX collection, and becomes
            // an empty list when the collection exists but has no rows.
            if (obj.DynamicObjectType.Properties.ContainsKey("BD_TAXRULETAXMIX"))
            {
                result.TaxMixIds = new List<string>();
                DynamicObjectCollection retCols1 = (DynamicObjectCollection)obj["BD_TAXRULETAXMIX"];
                foreach (DynamicObject item in retCols1)
                {
                    result.TaxMixIds.Add(item["TaxMixID_Id"].ToString());
                }
            }
            // Without a condition collection the rule keeps a null TaxRuleCondition.
            if (!obj.DynamicObjectType.Properties.ContainsKey("BD_TAXRULECONDITION"))
            {
                return result;
            }
            result.TaxRuleCondition = new TaxRuleCondition();
            //处理数据条件
            DynamicObjectCollection retCols = (DynamicObjectCollection)obj["BD_TAXRULECONDITION"];
            DynamicObject retBusinessType = null;
            DynamicObject retProductType = null;
            DynamicObject retTransactionType = null;
            // Entries with no determinant or no determinant number are skipped; the number is read
            // from FNumber when that property exists, else from Number.
            foreach (DynamicObject item in retCols)
            {
                DynamicObject retDeterminants = item["Determinants"] as DynamicObject;
                if (retDeterminants == null)
                {
                    continue;
                }
                string numKey = "Number";
                if (retDeterminants.DynamicObjectType.Properties.ContainsKey("FNumber"))
                {
                    numKey = "FNumber";
                }
                var number = retDeterminants[numKey];
                if (number == null)
                {
                    continue;
                }
                // If several entries carry the same determinant number, the last one wins; numbers
                // not listed here are ignored.
                switch (number.ToString())
                {
                    case "JDXYSFL01_SYS"://业务类型
                        retBusinessType = item;
                        break;
                    case "JDXYSFL03_SYS"://产品类型
                        retProductType = item;
                        break;
                    case "JDXYSFL04_SYS"://交易对象类型
                        retTransactionType = item;
                        break;
                    default:
                        break;
                }
            }
            // Each setter returns at once on null, so a missing dimension leaves its kind,
            // operator and value at their defaults.
            SetTaxRuleBusinessType(result, retBusinessType);
            SetTaxRuleProductType(result, retProductType);
            SetTaxRuleTransactionType(result, retTransactionType);

            return result;
        }

        private static void SetTaxRuleBusinessType(TaxRule rule, DynamicObject retBusinessType)
        {
            if (retBusinessType == null)
                return;
            // Without a DeterminantsName the kind is None, but the operator and value below are
            // still read.
            if (retBusinessType["DeterminantsName"] == null)
            {
                rule.TaxRuleCondition.BusinessType = BusinessType.None;
            }
            else
            {
                object t = GetNumberValue(retBusinessType);
                if (t == null)
                {
                    rule.TaxRuleCondition.BusinessType = BusinessType.None;
                }
                else
                {
                    // Any number other than JDXYS01_SYS maps to BillType.
                    rule.TaxRuleCondition.BusinessType = t.ToString() == "JDXYS01_SYS" ? BusinessType.Bill : BusinessType.BillType;
                }
            }
            int temp = 0;
            // The operator is used only when the entry has an Operators property holding integer
            // text; for example "2" becomes (Operator)2 with no check that 2 is defined, and
            // anything else gives Operator.None.
            rule.TaxRuleCondition.BusinessTypeOperator = retBusinessType.DynamicObjectType.Properties.ContainsKey("Operators") && retBusinessType["Operators"] != null && int.TryParse(retBusinessType["Operators"].ToString(), out temp) ? (Operator)temp : Operator.None;
            // VALUERANGEKEY is kept as text, or null when the field is null.
            rule.TaxRuleCondition.BusinessTypeValue = retBusinessType["VALUERANGEKEY"] == null ? null : retBusinessType["VALUERANGEKEY"].ToString();
        }

        private static void SetTaxRuleProductType(TaxRule rule, DynamicObject retProductType)
        {
            if (retProductType == null)
                return;
            if (retProductType["DeterminantsName"] == null)
            {
                rule.TaxRuleCondition.ProductType = ProductType.None;
            }
            else
            {
                object t = GetNumberValue(retProductType);
                if (t == null)
                {
                    rule.TaxRuleCondition.ProductType = ProductType.None;
                }
                else {
                    // Any number other than JDXYS10_SYS maps to TaxCategoryForMaterial.
                    rule.TaxRuleCondition.ProductType = t.ToString() == "JDXYS10_SYS" ? ProductType.Material : ProductType.TaxCategoryForMaterial;
                }
            }
            int temp = 0;
            rule.TaxRuleCondition.ProductTypeOperator = retProductType.DynamicObjectType.Properties.ContainsKey("Operators") && retProductType["Operators"] != null && int.TryParse(retProductType["Operators"].ToString(), out temp) ? (Operator)temp : Operator.None;
            rule.TaxRuleCondition.ProductTypeValue = retProductType["VALUERANGEKEY"] == null ? null : retProductType["VALUERANGEKEY"].ToString();
        }
        /// <summary>
        /// Reads DeterminantsName as a DynamicObject and returns its FNumber value when that
        /// property exists, else its Number value; the setters call it only after checking that
        /// DeterminantsName is not null.
        /// </summary>
        private static object GetNumberValue(DynamicObject retTransactionType)
        {
            DynamicObject obj = retTransactionType["DeterminantsName"] as DynamicObject;
            string numKey = "Number";
            if (obj.DynamicObjectType.Properties.ContainsKey("FNumber"))
            {
                numKey = "FNumber";
            }
            return obj[numKey];
        }
        private static void SetTaxRuleTransactionType(TaxRule rule, DynamicObject retTransactionType)
        {
            if (retTransactionType == null)
                return;
            if (retTransactionType["DeterminantsName"] == null)
            {
                rule.TaxRuleCondition.TransactionType = TransactionType.None;
            }
            else
            {
                object t = GetNumberValue(retTransactionType);
                if (t == null)
                {
                    rule.TaxRuleCondition.TransactionType = TransactionType.None;
                }
                else
                {
                    // A number other than the four below leaves TransactionType at its default,
                    // while the operator and value are still set.
                    switch (t.ToString())
                    {
                        case "JDXYS05_SYS":
                            rule.TaxRuleCondition.TransactionType = TransactionType.Supplier;
                            break;
                        case "JDXYS06_SYS":
                            rule.TaxRuleCondition.TransactionType = TransactionType.TaxCategoryForSupplier;
                            break;
                        case "JDXYS07_SYS":
                            rule.TaxRuleCondition.TransactionType = TransactionType.Customer;
                            break;
                        case "JDXYS08_SYS":
                            rule.TaxRuleCondition.TransactionType = TransactionType.TaxCategoryForCustomer;
                            break;
                    }
                }

            }
            int temp = 0;
            rule.TaxRuleCondition.TransactionTypeOperator = retTransactionType.DynamicObjectType.Properties.ContainsKey("Operators") && retTransactionType["Operators"] != null && int.TryParse(retTransactionType["Operators"].ToString(), out temp) ? (Operator)temp : Operator.None;
            // Same value rule as the other dimensions, stored in TransactionTypeTypeValue.
            rule.TaxRuleCondition.TransactionTypeTypeValue = retTransactionType["VALUERANGEKEY"] == null ? null : retTransactionType["VALUERANGEKEY"].ToString();
        }
    }
}
