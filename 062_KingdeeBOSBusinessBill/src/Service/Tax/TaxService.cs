/*
 * Runs the rule lookup for a set of condition parameters, then loads the data object behind the
 * found default. A result from a tax rule loads a BD_TaxRate or BD_TAXMIX row by DefaultMixId,
 * chosen by param.TaxType. A result from another source reads a tax rate id from the material,
 * supplier, customer or expense record and loads that BD_TaxRate row. Not-found results are
 * returned as the calculator built them.
 */
using System;
using Kingdee.BOS.Business.Bill.Service.Tax.State;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System.Linq;
using Kingdee.BOS.Orm;
namespace Kingdee.BOS.Business.Bill.Service.Tax
{
    /// <summary>
    /// 税务服务
    /// </summary>
    public class TaxService
    {
        /// <summary>
        /// Region name of the cache manager that GetCacheManager returns.
        /// </summary>
        private const string _cacheKey = "Kingdee.BOS.Business.Bill.Service.Tax.TaxService";
        public TaxRuleResult GetTaxRuleResult(TaxRuleConditionParam param, Context ctx)
        {
            TaxRuleResult result = new TaxRuleResult();
            TaxRuleCalc service = new TaxRuleCalc(param, ctx);
            // A new TaxRuleCalc is made per call, so the rule list is fetched and filtered anew
            // each time through TaxRuleCache.
            result = service.GetTaxRuleResult();
            OQLFilter filter = null;
            // Only a found result gets a DefaultValue; otherwise it stays null.
            if (result.IsFind)
            {
                //如果结果来源为非税规则
                if (result.ResultFromType != ResultFromType.TaxRule)
                {
                    // For non-rule sources DefaultValue is the tax rate object taken from the
                    // master record, or null when that record or its rate is missing; DefaultMixId
                    // is not used here.
                    result.DefaultValue = GetTaxRateFromType(ctx, result.ResultFromType, param);
                    return result;
                }
                else
                {
                    string filterStr = "";
                    DynamicObject obj = null;
                    // TaxRate looks up BD_TaxRate by FID, and any other tax type looks up
                    // BD_TAXMIX by FTAXMIXID; DefaultMixId is written into the filter text as is,
                    // and FirstOrDefault leaves DefaultValue null when no row matches.
                    if (param.TaxType == TaxType.TaxRate)
                    {
                        filterStr = string.Format("FID={0}", result.DefaultMixId);
                        filter = OQLFilter.CreateHeadEntityFilter(filterStr);
                        obj = BusinessDataServiceHelper.LoadFromCache(ctx, "BD_TaxRate", null, filter).FirstOrDefault();
                        result.DefaultValue = obj;
                    }
                    else
                    {
                        filterStr = string.Format("FTAXMIXID={0}", result.DefaultMixId);
                        filter = OQLFilter.CreateHeadEntityFilter(filterStr);
                        obj = BusinessDataServiceHelper.LoadFromCache(ctx, "BD_TAXMIX", null, filter).FirstOrDefault();
                        result.DefaultValue = obj;
                    } 
                }
            }
            return result;
        }
        /// <summary>
        /// 根据类型获取
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="resultFromType"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        protected DynamicObject GetTaxRateFromType(Context ctx, ResultFromType resultFromType, TaxRuleConditionParam param)
        {
            DynamicObject result = null;
            object taxRateId = null;
            switch (resultFromType)
            {
                case ResultFromType.Material:
                    // A null or "0" material id means no record, so nothing loads and the method
                    // returns null.
                    if (param.Material != null && !param.Material.Equals("0"))
                    {
                        var businessInfo = GetCacheBusinessInfo(ctx, "BD_MATERIAL");
                        var objs = BusinessDataServiceHelper.LoadFromCache(ctx, new object[] { param.Material }, businessInfo.GetDynamicObjectType());                             
                        if (objs.Length > 0)
                        {
                            result = objs[0];
                            // The rate comes from the first row of the MaterialBase collection.
                            taxRateId = (result["MaterialBase"] as DynamicObjectCollection)[0]["TaxRateId_Id"];
                        }
                    }
                    break;
                case ResultFromType.Supplier:
                    if (param.SupplierOrCustomer != null && !param.SupplierOrCustomer.Equals("0"))
                    {
                        var businessInfo = GetCacheBusinessInfo(ctx, "BD_Supplier");
                        var objs = BusinessDataServiceHelper.LoadFromCache(ctx, new object[] { param.SupplierOrCustomer }, businessInfo.GetDynamicObjectType());
                        if (objs.Length > 0)
                        {
                            result = objs[0];
                            // For suppliers the rate comes from the first row of the
                            // SupplierFinance collection.
                            taxRateId = (result["SupplierFinance"] as DynamicObjectCollection)[0]["TaxRateId_Id"];
                        }
                    }
                    break;
                case ResultFromType.Customer:
                    if (param.SupplierOrCustomer != null && !param.SupplierOrCustomer.Equals("0"))
                    {
                        var meta = GetCacheBusinessInfo(ctx, "BD_Customer");
                        var objs = BusinessDataServiceHelper.LoadFromCache(ctx, new object[] { param.SupplierOrCustomer }, meta.GetDynamicObjectType());
                        if (objs.Length > 0)
                        {
                            result = objs[0];
                            // Customers carry the rate on the header field TaxRate_Id.
                            taxRateId = result["TaxRate_Id"];
                        }
                    }
                    break;
                case ResultFromType.Expense:
                    // Expense records are looked up with the id held in param.Material.
                    if (param.Material != null && !param.Material.Equals("0"))
                    {
                        var businessInfo = GetCacheBusinessInfo(ctx, "BD_Expense");
                        var objs = BusinessDataServiceHelper.LoadFromCache(ctx, new object[] { param.Material }, businessInfo.GetDynamicObjectType());
                        if (objs.Length > 0)
                        {
                            result = objs[0];
                            taxRateId = result["RATE_Id"];
                        }
                    }
                    break;
                default:
                    break;
            }
            // A missing or "0" rate id, including every source not handled above, gives null.
            if (taxRateId != null && taxRateId.ToString() != "0")
            {
                var businessInfo = GetCacheBusinessInfo(ctx, "BD_TaxRate");
                var objs = BusinessDataServiceHelper.LoadFromCache(ctx, new object[] { taxRateId }, businessInfo.GetDynamicObjectType());
                if (objs.Length > 0)
                {
                    // Only the tax rate object is returned; the master record loaded above serves
                    // only to read the rate id.
                    return objs[0];
                }
            }
            return null;

        }

        /// <summary>
        /// Business metadata comes from the form metadata cache through GetFormMetaData.
        /// </summary>
        private BusinessInfo GetCacheBusinessInfo(Context ctx, string key)
        {
            var businessInfo = GetFormMetaData(ctx, key).BusinessInfo;
            return businessInfo;
        }

        /// <summary>
        /// 获取缓存管理
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        protected IKCacheManager GetCacheManager(Context ctx)
        {
            // The manager is scoped by the context's area cache key.
            return KCacheManagerFactory.Instance.GetCacheManager(_cacheKey, ctx.GetAreaCacheKey());
        }
        /// <summary>
        /// 获取表单数据对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        /// <returns></returns>
        public FormMetadata GetFormMetaData(Context ctx, string formid)
        {
            return FormMetaDataCache.GetCachedFormMetaData(ctx, formid);
        }
    }
}
