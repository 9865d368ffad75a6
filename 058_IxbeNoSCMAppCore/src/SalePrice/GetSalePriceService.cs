/*
 * Looks up sale prices for a batch of pricing arguments. GetSalePrices stores the context; the
 * cache step then uses the first argument's organisation to decide whether automatic pricing is
 * on. When it is off, arguments without a price list get empty results at once. The rest are
 * served from an area cache when the quantity band and price-list limitations still fit. Anything
 * else goes to GetSalePricesFromDb, which loads entries, materials and a priority map once per
 * batch, narrows candidates per argument and clones, caches and returns the first survivor. The
 * Context property and lazily loaded auxiliary property metadata are instance state shared by
 * these steps.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.BD;
using static IxbeNo.Core.BD.Enums;
using IxbeNo.Core.SCM.SalePrice;
using IxbeNo.SCM.App.Core.Util;
using IxbeNo.SCM.Contracts.SalePrice;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core.SalePrice
{
    /// <summary>
    /// 获取取价服务
    /// </summary>
    public class GetSalePriceService : IGetSalePriceService
    {
        /// <summary>
        /// 售价缓存区域
        /// </summary>
        private const string SalePriceCacheRegion = "SalePrice";

        /// <summary>
        /// 售价限制参数
        /// </summary>
        private const string SalePriceListLimitationCacheRegion = "SalePriceListLimitation";

        /// <summary>
        /// 辅助属性表单
        /// </summary>
        private FormMetadata _auxPropFormMetaData;

        /// <summary>
        /// Set on every GetSalePrices call and read by the private helpers that reach the cache,
        /// services or database, so those helpers depend on GetSalePrices having run first on this
        /// instance; a later call with another context replaces it for the whole instance.
        /// </summary>
        private Context Context { get; set; }

        /// <summary>
        /// 取价
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="salePriceArgs">取价参数集</param>
        /// <returns>取价结果集</returns>
        public List<GetSalePriceResult> GetSalePrices(Context ctx, params GetSalePriceArg[] salePriceArgs)
        {
            // The context must be stored before the cache lookup because FilterByCache,
            // GetSalePricesFromDb and the limitation and metadata helpers read it through the
            // Context property rather than a parameter.
            Context = ctx;
            return this.GetSalePricesFromCache(salePriceArgs);
        }
        /// <summary>
        /// 检查是否启用自动取价
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public bool IsEnableAutoPrice(Context ctx, long orgId)
        {
            CommonService commonService = new CommonService();
            // Reads the SOAutoManualPrice option of the SAL_SystemParameter profile for the given
            // organisation. A null option means automatic pricing is off; any other value is
            // converted with Convert.ToBoolean.
            var autoPriceOption = commonService.
                GetSystemProfile(ctx, orgId, "SAL_SystemParameter", "SOAutoManualPrice", false);
            return autoPriceOption != null && Convert.ToBoolean(autoPriceOption);
        }


        /// <summary>
        /// 从缓存中获取报价并返回（如果存在已匹配好的报价，直接返回，如果不存在，则从数据库中读取）
        /// </summary>
        /// <param name="salePriceArgs"></param>
        /// <returns></returns>
        private List<GetSalePriceResult> GetSalePricesFromCache(params GetSalePriceArg[] salePriceArgs)
        {
            List<GetSalePriceResult> salePriceResults = new List<GetSalePriceResult>();
            List<GetSalePriceArg> salePriceArgNotInCache = new List<GetSalePriceArg>();
            // An empty argument array skips this block and leaves salePriceArgNotInCache empty, so
            // the method falls through and returns an empty list with no cached or database
            // results.
            if (salePriceArgs.Any())
            {
                // Only the first argument's organisation decides how the whole batch is split
                // here, although GetSalePricesFromDb checks the option again for each argument.
                long orgId = salePriceArgs[0].OrgId;
                var hasAutoPriceOption = IsEnableAutoPrice(Context, orgId);
                if (hasAutoPriceOption)  //启用自动取价，需忽略是否有报价单的情况，每次都需执行自动取价逻辑
                {
                    // With automatic pricing, every argument goes on to the cache check, including
                    // those with PriceListFid 0, because GetSalePricesFromDb leaves such
                    // arguments' price lists out of its SQL filter.
                    salePriceArgNotInCache = salePriceArgs.ToList();
                }
                else  //未启用自动取价，只处理指定了价目表的参数
                {
                    //如果PriceListFid = 0，表示未启用价目表，则忽略，默认返回空
                    List<GetSalePriceArg> noPriceListArgs = salePriceArgs.Where(arg => arg.PriceListFid == 0).ToList();
                    if (noPriceListArgs.Any())
                    {
                        foreach (GetSalePriceArg arg in noPriceListArgs)
                        {
                            // An argument without a price list still gets an empty result built
                            // from it, so it is answered without any cache or database work.
                            GetSalePriceResult noPriceListResult = GetSalePriceResult.GetEmptySalePriceResult(arg);
                            salePriceResults.Add(noPriceListResult);
                        }
                    }
                    // Only arguments with a positive price list id continue to the cache and
                    // database.
                    salePriceArgNotInCache = salePriceArgs.Where(arg => arg.PriceListFid > 0).ToList();
                    if (!salePriceArgNotInCache.Any())
                    {
                        // Returning here skips the cache and database entirely when no argument
                        // has a positive PriceListFid.
                        return salePriceResults;
                    }
                }
            }
            //先从缓存中获取已经查询过的取价结果，如果没有，再从数据库中获取结果并加入缓存
            var tupleFilterByCache = this.FilterByCache(salePriceArgNotInCache);
            var unCachedArgs = tupleFilterByCache.Item1;
            var cachedResults = tupleFilterByCache.Item2;
            // Results are appended in stages: empty results first, then cache hits, then database
            // results, not in argument order. Callers need the row carried by each result rather
            // than its position.
            if (cachedResults.Any())
            {
                salePriceResults.AddRange(cachedResults);
            }
            if (unCachedArgs.Any())
            {
                // GetSalePricesFromDb adds exactly one result per argument it receives, empty when
                // nothing matched, so every uncached argument yields one entry.
                var newResults = this.GetSalePricesFromDb(unCachedArgs.ToArray());
                if (newResults.Any())
                {
                    salePriceResults.AddRange(newResults);
                }
            }
            return salePriceResults;
        }
        /// <summary>
        /// 从缓存中取已经获取过的报价（数量不在分段范围内或限制不匹配时，需从数据库中重新取价）
        /// </summary>
        /// <param name="salePriceArgs">取价参数</param>
        /// <returns>取价结果</returns>
        private Tuple<List<GetSalePriceArg>, List<GetSalePriceResult>> FilterByCache(List<GetSalePriceArg> salePriceArgs)
        {
            List<GetSalePriceResult> cachedResults = new List<GetSalePriceResult>();
            List<GetSalePriceArg> unCachedArgs = new List<GetSalePriceArg>();
            foreach (var salePriceArg in salePriceArgs)
            {
                // The cache key is the argument's GetHashCode as text, so a hit depends on how
                // GetSalePriceArg computes its hash; AddSalePriceResultToCache builds the same key
                // when storing.
                var salePriceArgKey = salePriceArg.GetHashCode().ToString();
                var salePriceResult = CacheUtil.GetCache(Context.GetAreaCacheKey(), SalePriceCacheRegion, salePriceArgKey) as GetSalePriceResult;
                if (salePriceResult == null)
                {
                    unCachedArgs.Add(salePriceArg);
                    continue;
                }
                // A cached result is reused only while the new quantity lies within its
                // PriceFrom..PriceTo band. For example, a cached band of 10 to 100 serves quantity
                // 50, but quantity 120 goes back to the database to find another band.
                if (salePriceArg.Qty < salePriceResult.PriceFrom || salePriceArg.Qty > salePriceResult.PriceTo)
                {
                    unCachedArgs.Add(salePriceArg);
                    continue;
                }
                // The cached result is still checked against the limitations of the price list it
                // came from, since this argument's customer, salesman or organisation may not be
                // allowed there.
                if (this.IsPriceArgMatchWithLimitation(salePriceArg, salePriceResult.PriceListFid))
                {
                    // MatchForArgs applies this argument's row and tax rate to the cached result
                    // before it is returned.
                    salePriceResult.MatchForArgs(salePriceArg.Row, salePriceArg.TaxRate);
                    cachedResults.Add(salePriceResult);
                }
                else  //如果参数缓存相同，但重新匹配时出现新的组织或客户属性，则仍然需要重新取价
                {
                    unCachedArgs.Add(salePriceArg);
                }
            }
            return new Tuple<List<GetSalePriceArg>, List<GetSalePriceResult>>(unCachedArgs, cachedResults);
        }

        /// <summary>
        /// 启用自动取价时，需按照优先级进行排序处理
        /// </summary>
        /// <param name="matchedPriceResults"></param>
        /// <param name="priceTypeAndPriorityMapping"></param>
        /// <returns></returns>
        private List<SalePriceListResult> ApplyAutoPriceStrategy(List<SalePriceListResult> matchedPriceResults,
            Dictionary<string, int> priceTypeAndPriorityMapping)
        {
            foreach (var matchedPriceResult in matchedPriceResults)
            {
                // Priority starts at 0, and TryGetValue also writes 0 when the price type is not
                // in the mapping. An unmapped non-blank type therefore sorts ahead of any mapped
                // type whose FSEQ is above 0.
                var priority = 0;
                if (matchedPriceResult.PriceType != null)
                {
                    priceTypeAndPriorityMapping.TryGetValue(matchedPriceResult.PriceType, out priority);
                }
                // A null, empty or whitespace price type gets 99999 after the lookup, which puts
                // it behind every mapped type with a smaller sequence.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(matchedPriceResult.PriceType))
                {
                    priority = 99999;
                }
                matchedPriceResult.Priority = priority;
            }
            // The sort order decides which row GetSalePricesFromDb picks, because the later
            // filters keep this order and it takes the first survivor. Example: rows (priority 1,
            // B), (priority 2, A) and two (priority 1, A) rows come out as both priority-1 A rows,
            // latest EffectDate first, then (1, B), then (2, A).
            return matchedPriceResults.OrderBy(pr => pr.Priority).ThenBy(pr => pr.PriceFor).ThenByDescending(pr => pr.EffectDate).ToList();
        }



        /// <summary>
        /// 根据查询参数进行匹配过滤（priceFor为"A"时按物料匹配，为"B"时按物料分组匹配）
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="priceResults"></param>
        /// <param name="priceFor"></param>
        /// <returns></returns>
        private List<SalePriceListResult> FilterByPriceArgs(GetSalePriceArg arg, List<SalePriceListResult> priceResults, string priceFor)
        {
            // Working on a clone keeps the zeroing below from altering the caller's argument.
            var priceArg = arg.Clone() as GetSalePriceArg;
            // For "A", the group id is zeroed, so only rows with MaterialGroupId 0 and the
            // argument's MasterId pass. For "B", the material id is zeroed, so only rows with
            // MasterId 0 and the argument's group pass.
            if (priceFor == "A")
            {
                priceArg.MaterialGroupId = 0;
            }
            if (priceFor == "B")
            {
                priceArg.MaterialMasterId = 0;
            }
            // Every condition must hold: price object, tax inclusion, material, group, currency,
            // an entry date within EffectDate..ExpiredDate inclusive, the quantity band, the price
            // unit, and the custom fields. Only the row's custom fields are trimmed. A PriceTo of
            // 0 means no upper limit: PriceFrom 10 with PriceTo 0 accepts quantity 500, while
            // PriceFrom 10 with PriceTo 100 rejects it. The query keeps the input order.
            var priceResultsFilters = from pr in priceResults
                                      where pr.PriceFor == priceFor &&  //物料还是物料分组
                                            pr.IsIncludedTax == priceArg.IsIncludedTax &&  //含不含税
                                            pr.MasterId == priceArg.MaterialMasterId &&  //物料
                                            pr.MaterialGroupId == priceArg.MaterialGroupId &&  //物料分组
                                            pr.GetSalePriceResult.CurrencyId == priceArg.SettleCurrencyId &&  //币别
                                            pr.EffectDate <= priceArg.EntryDate && priceArg.EntryDate <= pr.ExpiredDate && //生效日期和失效日期
                                            pr.GetSalePriceResult.PriceFrom <= priceArg.Qty && (priceArg.Qty <= pr.GetSalePriceResult.PriceTo || pr.GetSalePriceResult.PriceTo == 0) && //（分段价）最小值和最大值
                                            pr.GetSalePriceResult.PriceUnitId == priceArg.UnitId && //售价单位
                                            (pr.DefAssistantOId.Trim() == priceArg.DefAssistantOId && //自定义项
                                            pr.DefAssistantTId.Trim() == priceArg.DefAssistantTId) //自定义项                                         
                                            && pr.DefAssistantOId.Trim() == priceArg.DefAssistantOId//自定义项
                                            && pr.DefAssistantTId.Trim() == priceArg.DefAssistantTId //自定义项     
                                            && pr.DefTextO.Trim() == priceArg.DefTextO //自定义项
                                            && pr.DefTextT.Trim() == priceArg.DefTextT //自定义项
                                      select pr;
            return priceResultsFilters.ToList();
        }

        /// <summary>
        /// 从数据库中查询价格并返回（如果查不出记录，则返回一笔空的取价结果，维持与传入的参数数量一致）
        /// </summary>
        /// <param name="salePriceArgs"></param>
        /// <returns></returns>
        private List<GetSalePriceResult> GetSalePricesFromDb(params GetSalePriceArg[] salePriceArgs)
        {
            List<GetSalePriceResult> salePriceResults = new List<GetSalePriceResult>();
            //按照物料和价目表批量获取价目表的具体记录（即物料价目/物料分组表体ID,含直接传过来的价目记录）
            var masterIds =
                salePriceArgs.Where(pa => pa.MaterialMasterId > 0).Select(pa => pa.MaterialMasterId).Distinct().ToArray();

            // Price list ids come only from arguments with a positive PriceListFid whose
            // organisation has automatic pricing off. When none remain,
            // GetSalePriceListByMasterIds drops its price-list condition and reads entries from
            // every valid price list.
            var priceListIds =
                salePriceArgs.Where(pa => pa.PriceListFid > 0 && !IsEnableAutoPrice(Context, pa.OrgId)).Select(pa => pa.PriceListFid).Distinct().ToArray();  //PriceListFid 取价方案时没传，默认为0

            //获取物料对象
            var docMaterials = this.GetMaterialObjects(masterIds).ToList();
            //获取价目表记录
            var salePriceListResults = this.GetSalePriceListByMasterIds(masterIds, priceListIds);
            //获取价目表价格类型以及优先级的映射
            var priceTypeAndPriorityMapping = this.GetPriceTypeAndPriorityMapping();
            // Materials, price list rows and the priority map are loaded once for the batch. The
            // loop works on them in memory, apart from calls to IsEnableAutoPrice and the
            // limitation and auxiliary property helpers.
            foreach (var priceArg in salePriceArgs)
            {
                //匹配过滤（业务查询也采用相同的过滤条件）
                var allMatchedPriceResults = salePriceListResults.Where(dpl => dpl.MasterId == priceArg.MaterialMasterId || dpl.MaterialGroupId == priceArg.MaterialGroupId).ToList();   //先按照物料和物料分组进行过滤，减小后续的过滤复杂度

                //处理自动取价时优先级问题
                if (IsEnableAutoPrice(Context, priceArg.OrgId))
                {
                    // With automatic pricing, candidates are ranked first, so the final
                    // FirstOrDefault picks by price type priority, then PriceFor, then latest
                    // effective date. Without it, the order is whatever the query returned.
                    allMatchedPriceResults = ApplyAutoPriceStrategy(allMatchedPriceResults, priceTypeAndPriorityMapping);
                }
                // Each candidate's price list must accept this argument's customer, customer type,
                // salesman, group, department and organisation. Limitations are cached per price
                // list, so repeated rows from one list share one set of queries.
                allMatchedPriceResults = allMatchedPriceResults.Where(pr => IsPriceArgMatchWithLimitation(priceArg, pr.GetSalePriceResult.PriceListFid)).ToList();    //从价目表中过滤出销售组织、客户等属性符合的信息
                //先过滤物料价目
                var priceResultsFilter = FilterByPriceArgs(priceArg, allMatchedPriceResults, "A");
                //如果没有匹配到直接物料，则再查询物料分组的取价
                if (priceResultsFilter == null || !priceResultsFilter.Any())
                {
                    priceArg.MaterialMasterId = 0;
                    // The group pass runs only when the material pass found nothing, so a
                    // material-level match always wins over a group-level one regardless of
                    // priority.
                    priceResultsFilter = FilterByPriceArgs(priceArg, allMatchedPriceResults, "B");
                }
                //最后处理BOM版本和批次；BOM或批次启用且影响取价时，表示必须要匹配这个物料属性
                bool isEnableBomAndAffactPrice = false;
                // When no material object is found for the argument, both flags stay false and
                // neither BOM nor lot restricts the candidates.
                bool isEnableLotAndAffactPrice = false;
                var materialObj = docMaterials.FirstOrDefault(m => Convert.ToInt64(m["msterId"]) == priceArg.MaterialMasterId);
                if (materialObj != null)
                {
                    isEnableBomAndAffactPrice = this.IsEnableBomAndAffactPrice(materialObj);
                    isEnableLotAndAffactPrice = this.IsEnableLotAndAffactPrice(materialObj);
                }
                // For each dimension that is enabled and affects price, the row must match: BomId
                // exactly, and lot text after trimming both sides. Otherwise the row passes.
                // Example: lot flag on, argument lot "L01 " and row lot "L01" keeps the row.
                priceResultsFilter = priceResultsFilter.Where(pr => (isEnableBomAndAffactPrice && pr.BomId == priceArg.BomId || !isEnableBomAndAffactPrice) &&
                                                                    (isEnableLotAndAffactPrice && pr.LotText.Trim() == priceArg.Lot.Trim() || !isEnableLotAndAffactPrice)).ToList();
                // Running this last means CheckAuxProp, which loads data per candidate, only runs
                // for rows that survived the cheaper filters.
                priceResultsFilter = this.FilterByAuxProp(priceArg, docMaterials, priceResultsFilter);

                // The first surviving row is the answer; any further matches are ignored.
                var priceResultFilter = priceResultsFilter.FirstOrDefault();
                if (priceResultFilter != null)
                {
                    var getPriceResult = priceResultFilter.GetSalePriceResult.Clone() as GetSalePriceResult;
                    // Only found prices are cached; the empty branch below stores nothing, so an
                    // argument with no match is looked up in the database on every call.
                    AddSalePriceResultToCache(priceArg, getPriceResult);
                    getPriceResult.MatchForArgs(priceArg.Row, priceArg.TaxRate);
                    salePriceResults.Add(getPriceResult);
                }
                else  //同样需要追加一个空的价格返回（保持与参数数量一致），需指定对应的行序号，便于定位
                {
                    var getPriceResult = GetSalePriceResult.GetEmptySalePriceResult(priceArg);
                    salePriceResults.Add(getPriceResult);
                }
            }
            return salePriceResults;
        }
        /// <summary>
        /// 检查价格参数是否与价目表的限制匹配，仅当客户、用户、组织相关时，进行限制判断过滤
        /// </summary>
        /// <param name="arg">取价参数</param>
        /// <param name="priceListFid">价目表id</param>
        /// <returns>匹配结果</returns>
        private bool IsPriceArgMatchWithLimitation(GetSalePriceArg arg, long priceListFid)
        {
            // A price list with no limitation object, or one whose HasLimitation is false, accepts
            // every argument.
            var priceLimitation = this.GetSalePriceListLimitations(priceListFid);
            if (priceLimitation == null || !priceLimitation.HasLimitation)
            {
                return true;
            }
            // When the argument names a price list, a candidate from any other price list is
            // rejected before the detailed checks.
            if (arg.PriceListFid > 0 && arg.PriceListFid != priceLimitation.SalePriceListFId)//指定了报价单，直接返回结果
            {
                return false;
            }
            // Each list restricts only when it has entries: an empty list places no limit, and a
            // non-empty one must contain the argument's value. Example: AvailableCustomers {101,
            // 102} with CustomerId 103 returns false, while an empty AvailableCustomers lets 103
            // through to the next check.
            if (priceLimitation.AvailableCustomers.Any() && !priceLimitation.AvailableCustomers.Contains(arg.CustomerId)) return false;
            if (priceLimitation.AvailableCustomerTypes.Any() && !priceLimitation.AvailableCustomerTypes.Contains(arg.CustomerTypeId)) return false;
            if (priceLimitation.AvailableSalers.Any() && !priceLimitation.AvailableSalers.Contains(arg.SalerId)) return false;
            //业务员部门和业务员组别有数据就要进行过滤
            if (priceLimitation.AvailableSaleGroups.Any() && !priceLimitation.AvailableSaleGroups.Contains(arg.GroupId)) return false;
            if (priceLimitation.AvailableSaleDepartments.Any() && !priceLimitation.AvailableSaleDepartments.Contains(arg.DepartmentId)) return false;
            //销售组织和发布组织有数据就要进行过滤
            if (priceLimitation.AvailableOrgs.Any() && priceLimitation.AvailableOrgs.All(orgId => orgId != arg.OrgId)) return false;
            return true;
        }

        /// <summary>
        /// 根据取价参数中辅助属性设定值进行过滤匹配结果
        /// </summary>
        /// <param name="priceArg"></param>
        /// <param name="docMaterials"></param>
        /// <param name="priceResults"></param>
        /// <returns></returns>
        private List<SalePriceListResult> FilterByAuxProp(GetSalePriceArg priceArg, List<DynamicObject> docMaterials,
            List<SalePriceListResult> priceResults)
        {
            // When only an id is supplied, the auxiliary property object is loaded and stored on
            // the argument, so CheckAuxProp below receives the loaded object.
            if (priceArg.AuxPropId > 0 && priceArg.AuxProp == null)
            {
                var metaData = GetAuxPropFormMetaData();
                var viewService = ServiceFactory.GetService<IViewService>(Context);
                var auxPropObj = viewService.LoadSingle(Context, priceArg.AuxPropId, metaData.BusinessInfo.GetDynamicObjectType());
                priceArg.AuxProp = auxPropObj; //如果业务只传了辅助属性ID，这里加载辅助属性数据
            }
            // With neither an id nor an object, the argument has no auxiliary property and all
            // candidates pass unfiltered.
            if (priceArg.AuxPropId == 0 && priceArg.AuxProp == null)
            {
                return priceResults;
            }
            List<SalePriceListResult> filterPriceResults = new List<SalePriceListResult>();
            foreach (var priceResult in priceResults)
            {
                var auxPropIdOfPrice = priceResult.AuxPropId;
                // The material is found by its Id against the row's MasterId. When none is found,
                // doMaterial is null, CheckAuxProp sees no price-affecting properties and reports
                // a match.
                var doMaterial = docMaterials.FirstOrDefault(m => Convert.ToInt64(m["Id"]) == priceResult.MasterId);
                // A row with no auxiliary property matches an argument with none outright; every
                // other combination goes to the field-by-field comparison.
                var priceResultMatch = (auxPropIdOfPrice == 0 && priceArg.AuxProp == null) ||
                                       this.CheckAuxProp(priceArg.AuxProp, doMaterial, auxPropIdOfPrice);
                if (priceResultMatch)
                {
                    filterPriceResults.Add(priceResult);
                }
            }
            return filterPriceResults;
        }

        /// <summary>
        /// 检查传入的辅助属性与价目表记录的辅助属性是否匹配（只比较物料中影响价格的辅助属性）
        /// </summary>
        /// <param name="doInputAuxprop">传入的辅助属性</param>
        /// <param name="doMaterial">物料对象</param>
        /// <param name="auxPropIdOfPrice">价目表记录的辅助属性ID</param>
        /// <returns>匹配结果</returns>
        private bool CheckAuxProp(DynamicObject doInputAuxprop, DynamicObject doMaterial, long auxPropIdOfPrice)
        {
            var ctx = Context;
            var metaData = GetAuxPropFormMetaData();
            var viewService = ServiceFactory.GetService<IViewService>(ctx);
            // Any exception while loading the row's auxiliary property is swallowed and treated as
            // the row having none.
            DynamicObject auxPropOfPrice = null;
            try
            {
                auxPropOfPrice = viewService.LoadSingle(ctx, auxPropIdOfPrice, metaData.BusinessInfo.GetDynamicObjectType());
            }
            catch (Exception)
            {
                auxPropOfPrice = null;
            }
            // Only auxiliary properties marked IsAffectPrice on the material take part. With no
            // material or none marked, the method returns true without comparing anything.
            var materialAuxPty = doMaterial?["MaterialAuxPty"] as DynamicObjectCollection;
            var auxPropertyIds = (materialAuxPty ?? Enumerable.Empty<DynamicObject>()).Where(s => Convert.ToBoolean(s["IsAffectPrice"]))
                .Select(s => s["AuxPropertyId_Id"].ToString()).ToArray();
            bool isMatch = true;
            if (auxPropertyIds.Length > 0)
            {
                // The property ids from the material are joined into the IN list to read each
                // property's value type.
                string sql = string.Format(" SELECT FID, FVALUETYPE FROM T_BD_FLEXAUXPROPERTY WHERE FID IN ({0}); ", string.Join(",", auxPropertyIds));
                List<string> fieldKeys = new List<string>();
                foreach (var record in DBUtils.ExecuteEnumerable(ctx, sql, CommandType.Text))
                {
                    if (record["FID"] == null || record["FVALUETYPE"] == null)
                    {
                        continue;
                    }
                    // The value type picks the field key on the auxiliary property object: types 0
                    // and 1 use "F" + id + "_Id", and type 2 uses "F" + id. Other types add no key
                    // and are never compared. Example: id 100005 with type 2 gives "F100005".
                    switch (Convert.ToInt32(record["FVALUETYPE"]))
                    {
                        case 0:
                        case 1:
                            fieldKeys.Add("F" + record["FID"].ToString() + "_Id");
                            break;
                        case 2:
                            fieldKeys.Add("F" + record["FID"].ToString());
                            break;
                    }
                }
                foreach (var fieldKey in fieldKeys)
                {
                    // If the input has an auxiliary property but the row has none, a blank input
                    // field is skipped and any filled one is a mismatch. Example: input "F100005"
                    // = "Red" against a row without an auxiliary property returns false.
                    if (doInputAuxprop != null && auxPropOfPrice == null)
                    {
                        if (string.IsNullOrWhiteSpace(Convert.ToString(doInputAuxprop[fieldKey])))
                        {
                            continue;
                        }
                        isMatch = false;
                        break;
                    }
                    // In the reverse case, where the row carries a value the argument lacks, a
                    // filled row field is a mismatch and a blank one is skipped.
                    if (doInputAuxprop == null && auxPropOfPrice != null)
                    {
                        if (string.IsNullOrWhiteSpace(Convert.ToString(auxPropOfPrice[fieldKey])))
                        {
                            continue;
                        }
                        isMatch = false;
                        break;
                    }
                    // When both are present, the trimmed string values must be equal for every
                    // key. When both are null, no branch fires and the loop ends with a match.
                    if (doInputAuxprop != null && Convert.ToString(doInputAuxprop[fieldKey]).Trim() != Convert.ToString(auxPropOfPrice[fieldKey]).Trim())
                    {
                        isMatch = false;
                        break;
                    }
                }
            }
            return isMatch;
        }

        /// <summary>
        /// 获取辅助属性FormMetaData
        /// </summary>
        /// <returns></returns>
        private FormMetadata GetAuxPropFormMetaData()
        {
            // The auxiliary property form metadata is loaded once per service instance and reused
            // by FilterByAuxProp and CheckAuxProp.
            if (_auxPropFormMetaData == null)
            {
                IMetaDataService service = ServiceFactory.GetService<IMetaDataService>(Context);
                _auxPropFormMetaData = (FormMetadata)service.Load(Context, "BD_FLEXSITEMDETAILV", true);
            }
            return _auxPropFormMetaData;
        }

        /// <summary>
        /// 为了优化取价内核性能，必须直接读取数据库取值（视图会重复查询数据库，速度慢），需要实现价格类型和优先级的映射
        /// </summary>
        /// <returns>价格类型以及优先级FSEQ的映射</returns>
        private Dictionary<string, int> GetPriceTypeAndPriorityMapping()
        {
            //启用自动取价时，查询想要的价格类型以及映射关系
            var sqlPriorityString = string.Format("SELECT DISTINCT FMASTERID,FSEQ FROM T_BAS_ASSISTANTDATAENTRY WHERE FID='e77e0fead9ff41f888d8387e2d5dbeb7'");
            // Builds price-type-to-sequence pairs from the assistant data entries under one fixed
            // FID; a lower FSEQ ranks earlier in ApplyAutoPriceStrategy.
            var priceTypePriority = from r in DBUtils.ExecuteEnumerable(Context, sqlPriorityString, CommandType.Text)
                                    select new { PriceType = DBReaderUtils.GetValue<string>(r, "FMASTERID"), Priority = DBReaderUtils.GetValue<int>(r, "FSEQ") };
            // ToDictionary throws if one FMASTERID comes back with two different FSEQ values,
            // since DISTINCT only removes repeated pairs. The map is rebuilt on every
            // GetSalePricesFromDb call.
            return priceTypePriority.ToDictionary(tp => tp.PriceType, tp => tp.Priority);
        }

        /// <summary>
        /// 缓存价目单的限制信息
        /// </summary>
        /// <param name="pricelistId"></param>
        /// <returns></returns>
        private SalePriceListLimitation GetSalePriceListLimitations(long pricelistId)
        {
            // Limitations are cached per price list id in the context's area cache, so the three
            // queries below run only when no entry is found for that id.
            var cachedPriceListLimitation =
                CacheUtil.GetCache(Context.GetAreaCacheKey(), SalePriceListLimitationCacheRegion, pricelistId.ToString()) as
                    SalePriceListLimitation;
            if (cachedPriceListLimitation != null)
            {
                return cachedPriceListLimitation;
            }
            //客户
            string custText = string.Format("SELECT FCUSTID,FCUSTTYPEID FROM T_SAL_APPLYCUSTOMER WHERE FID ={0}", pricelistId);
            // Customer rows give customer ids and customer type ids. Zero ids and blank types are
            // dropped when the limitation is built, so a row with only a type restricts by type
            // alone.
            var customerResults = from r in DBUtils.ExecuteEnumerable(Context, custText, CommandType.Text)
                                  select new { CustomerId = DBReaderUtils.GetValue<long>(r, "FCUSTID"), CustomerTypeId = DBReaderUtils.GetValue<string>(r, "FCUSTTYPEID") };
            var customerList = customerResults.ToList();
            //销售人员
            string salesText = string.Format("SELECT FSALERID,FSALEGROUPID,FDEPTID FROM T_SAL_APPLYSALESMAN WHERE FID ={0}", pricelistId);
            // Salesman rows feed three separate lists; a row with only a department restricts by
            // department alone.
            var salesManResults = from r in DBUtils.ExecuteEnumerable(Context, salesText, CommandType.Text)
                                  select new { SalerId = DBReaderUtils.GetValue<long>(r, "FSALERID"), SalerGroupId = DBReaderUtils.GetValue<long>(r, "FSALEGROUPID"), DepartmentId = DBReaderUtils.GetValue<long>(r, "FDEPTID") };
            var salesList = salesManResults.ToList();
            //销售组织和发布组织
            string orgText = string.Format(@"SELECT TSPL.FSALEORGID,ISNULL(TSPLI.FISSUEORGID,0) AS FISSUEORGID FROM T_SAL_PRICELIST TSPL 
LEFT JOIN T_SAL_PRICELIST_ISSUE TSPLI  ON TSPLI.FID = TSPL.FID WHERE TSPL.FID ={0}", pricelistId);
            // The LEFT JOIN yields one row per issue organisation, or one row with FISSUEORGID 0
            // when there is none, so the sale organisation repeats. Example: sale org 100 with
            // issue orgs 200 and 300 gives rows (100, 200) and (100, 300), and orgIDList becomes
            // 100, 100, 200, 300; the duplicates do not change the membership check.
            var orgResults = from r in DBUtils.ExecuteEnumerable(Context, orgText, CommandType.Text)
                             select new { CreateOrgId = DBReaderUtils.GetValue<long>(r, "FSALEORGID"), IssueOrgId = DBReaderUtils.GetValue<long>(r, "FISSUEORGID") };
            var orgList = orgResults.ToList();
            var orgIDList = orgList.Select(r => r.CreateOrgId).ToList();
            orgIDList.AddRange(orgList.Where(r => r.IssueOrgId > 0).Select(r => r.IssueOrgId).ToList());

            // Each list keeps only positive ids or non-blank types, so an empty list means that
            // dimension is unrestricted in IsPriceArgMatchWithLimitation.
            var limitation = new SalePriceListLimitation
            {
                SalePriceListFId = pricelistId,
                AvailableCustomers = customerList.Where(r => r.CustomerId > 0).Select(r => r.CustomerId).ToList(),
                AvailableCustomerTypes = customerList.Where(r => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(r.CustomerTypeId)).Select(r => r.CustomerTypeId).ToList(),
                AvailableSalers = salesList.Where(r => r.SalerId > 0).Select(r => r.SalerId).ToList(),
                AvailableSaleGroups = salesList.Where(r => r.SalerGroupId > 0).Select(r => r.SalerGroupId).ToList(),
                AvailableSaleDepartments = salesList.Where(r => r.DepartmentId > 0).Select(r => r.DepartmentId).ToList(),
                AvailableOrgs = orgIDList
            };
            // The limitation is cached even when every list is empty, so price lists without
            // restrictions are not queried again while the entry remains.
            CacheUtil.SetCache(Context.GetAreaCacheKey(), SalePriceListLimitationCacheRegion, pricelistId.ToString(), limitation);
            return limitation;
        }

        /// <summary>
        /// 将此次取价结果加入缓存
        /// </summary>
        /// <param name="priceArg"></param>
        /// <param name="priceResult"></param>
        private void AddSalePriceResultToCache(GetSalePriceArg priceArg, GetSalePriceResult priceResult)
        {
            // Uses the same hash-based key and region that FilterByCache reads, so a later
            // argument with an equal hash finds this result.
            var salePriceArgKey = priceArg.GetHashCode().ToString();
            CacheUtil.SetCache(Context.GetAreaCacheKey(), SalePriceCacheRegion, salePriceArgKey, priceResult);
        }

        /// <summary>
        /// 检查BOM版本是否启用且影响取价
        /// </summary>
        /// <param name="materialObj">物料对象</param>
        /// <returns>检查结果</returns>
        private bool IsEnableBomAndAffactPrice(DynamicObject materialObj)
        {
            bool isEnableBomAndAffactPrice = false;
            // Scans the material's inventory property entries. The BOM dimension counts only when
            // it is both enabled and marked as affecting price; a missing collection means false.
            var materialInvPty = materialObj["MaterialInvPty"] as DynamicObjectCollection;
            if (materialInvPty != null)
            {
                foreach (var item in materialInvPty)
                {
                    if (Convert.ToInt32(item["InvPtyId_Id"]) == (int)Enu_MtrlInvpty.BomUnitPriceEffect && //物料BOM版本维度
                        Convert.ToBoolean(item["IsEnable"]) && Convert.ToBoolean(item["IsAffectPrice"]))
                    {
                        isEnableBomAndAffactPrice = true;
                        break;
                    }
                }
            }
            return isEnableBomAndAffactPrice;
        }
        /// <summary>
        /// 检查批次是否启用且影响取价
        /// </summary>
        /// <param name="materialObj">物料对象</param>
        /// <returns>检查结果</returns>
        private bool IsEnableLotAndAffactPrice(DynamicObject materialObj)
        {
            bool isEnableLotAndAffactPrice = false;
            var materialInvPty = materialObj["MaterialInvPty"] as DynamicObjectCollection;
            if (materialInvPty != null)
            {
                foreach (var item in materialInvPty)
                {
                    // Same scan as the BOM check, but for the lot dimension, so BOM and lot can be
                    // required independently in GetSalePricesFromDb.
                    if (Convert.ToInt32(item["InvPtyId_Id"]) == (int)Enu_MtrlInvpty.LotUnitPriceEffect &&//物料批次属性维度
                        Convert.ToBoolean(item["IsEnable"]) && Convert.ToBoolean(item["IsAffectPrice"])
                        )
                    {
                        isEnableLotAndAffactPrice = true;
                        break;
                    }
                }
            }
            return isEnableLotAndAffactPrice;
        }
        /// <summary>
        /// 根据物料获取可用价目表
        /// </summary>
        /// <param name="masterIds"></param>
        /// <param name="priceListIds"></param>
        /// <returns></returns>
        private IList<SalePriceListResult> GetSalePriceListByMasterIds(long[] masterIds, long[] priceListIds)
        {
            // Slot {0} is either empty or "--"; "--" comments out the price-list EXISTS line when
            // no ids were collected, so the query covers every valid price list. Slots {1} and {2}
            // take the strings GetCardinalityString builds from the array lengths. Rows with
            // FMaterialId 0 pass regardless of @FMASTERID, so material-group rows reach the group
            // pass. The material join uses the price list's sale organisation as the use
            // organisation.
            string sql = string.Format(@"
select tspl.fid, --价目表ID
       tspl.FCurrencyId,
       tspl.FPriceObject, --价目对象
       tspl.FPriceType, -- 价格类型
       tspl.FIsIncludedTax,
       tsple.FMaterialId,
       tbm.fmasterid,
       tsple.FBomId,
       teb.fmasterId as FBomMasterId,
       tsple.FLot,
       tsple.FLOT_TEXT,
       tsple.FMaterialTypeId,--存货类别
       tsple.FMaterialGroupId,--物料分组
       tsple.FAuxPropId,
       tsple.FPriceUnitId,
       tsple.funitid,
       tsple.FEFFECTIVEDATE,
       tsple.FEXPRIYDATE,
       tsple.FDefBaseDataO,
       tsple.FDefBaseDataT,
       tsple.FDefAssistantO,
       tsple.FDefAssistantT,
       tsple.FDefTextO,
       tsple.FDefTextT,
       tsple.FPriceBase,
       tsple.FFromQty,
       tsple.FToQty,
       tsple.FPrice,
       tsple.FDownPrice,      
       tsple.FDefaultPriceO,
       tsple.FDefaultPriceT
  from T_SAL_PRICELIST tspl
 inner join t_sal_priceListentry tsple
    on tspl.FID = tsple.fid
 left join t_bd_material tbm
    on tsple.FMATERIALID = tbm.FMATERIALID
   and tspl.FSALEORGID = tbm.FUSEORGID
 left join t_eng_bom teb
    on teb.fid = tsple.fbomid

 where tspl.FFORBIDSTATUS = 'A'--未失效
   AND (tspl.FAUDITSTATUS = 'A' or
       (tspl.FAUDITSTATUS = 'P' AND tsple.FROWAUDITSTATUS = 'A'))--整单审核或行审核
   AND TSPLE.FFORBIDSTATUS = 'A' -- 行未失效
   {0} AND EXISTS (SELECT {1} 1 FROM TABLE(fn_StrSplit(@PRICEIDS, ',', 1)) P WHERE tspl.fid = P.FID)
   AND (tsple.FMaterialId = 0 or EXISTS
        (select {2} 1
           from TABLE(fn_StrSplit(@FMASTERID, ',', 1)) M
          WHERE tbm.fmasterid = M.FID)
        ) --兼容按物料分组取价

", priceListIds.Any() ? "" : "--", SCMCommonUtil.GetCardinalityString(Context, "P", priceListIds.Length), SCMCommonUtil.GetCardinalityString(Context, "M", masterIds.Length));
            List<SqlParam> sqlParams = new List<SqlParam>
            {
                new SqlParam("@FMASTERID", KDDbType.udt_inttable, masterIds)
            };
            // @PRICEIDS is bound only when the EXISTS line is active, matching the "--" choice
            // made in the format call.
            if (priceListIds.Any())
            {
                sqlParams.Add(new SqlParam("@PRICEIDS", KDDbType.udt_inttable, priceListIds));
            }

            // Each entry row becomes one candidate. PriceUnitId is read from FUnitId and
            // MaterialPriceUnitId from FPriceUnitId, and FilterByPriceArgs compares the argument's
            // UnitId with PriceUnitId.
            var priceResults = from pr in DBUtils.ExecuteEnumerable(Context, sql, CommandType.Text, sqlParams.ToArray())
                               select new SalePriceListResult
                               {
                                   #region 取价的参数
                                   // FPriceObject becomes PriceFor, the value FilterByPriceArgs
                                   // compares against "A" and "B".
                                   PriceFor = DBReaderUtils.GetValue<string>(pr, "FPriceObject"),
                                   PriceType = DBReaderUtils.GetValue<string>(pr, "FPriceType"),
                                   IsIncludedTax = DBReaderUtils.GetValue<bool>(pr, "FIsIncludedTax"),
                                   MasterId = DBReaderUtils.GetValue<long>(pr, "fmasterid"),
                                   BomId = DBReaderUtils.GetValue<long>(pr, "FBomId"),
                                   AuxPropId = DBReaderUtils.GetValue<long>(pr, "FAuxPropId"),
                                   LotText = DBReaderUtils.GetValue<string>(pr, "FLot_Text"),
                                   MaterialGroupId = DBReaderUtils.GetValue<long>(pr, "FMaterialGroupId"),
                                   DefBaseDataOId = DBReaderUtils.GetValue<string>(pr, "FDefBaseDataO"),
                                   DefBaseDataTId = DBReaderUtils.GetValue<string>(pr, "FDefBaseDataT"),
                                   DefAssistantOId = DBReaderUtils.GetValue<string>(pr, "FDefAssistantO"),
                                   DefAssistantTId = DBReaderUtils.GetValue<string>(pr, "FDefAssistantT"),
                                   DefTextO = DBReaderUtils.GetValue<string>(pr, "FDefTextO"),
                                   DefTextT = DBReaderUtils.GetValue<string>(pr, "FDefTextT"),
                                   EffectDate = DBReaderUtils.GetValue<DateTime>(pr, "FEFFECTIVEDATE"),
                                   ExpiredDate = DBReaderUtils.GetValue<DateTime>(pr, "FEXPRIYDATE"),
                                   #endregion
                                   #region 取价结果
                                   GetSalePriceResult = new GetSalePriceResult
                                   {
                                       PriceListFid = DBReaderUtils.GetValue<long>(pr, "fid"),
                                       MaterialPriceUnitId = DBReaderUtils.GetValue<long>(pr, "FPriceUnitId"),
                                       PriceUnitId = DBReaderUtils.GetValue<long>(pr, "FUnitId"),
                                       CurrencyId = DBReaderUtils.GetValue<long>(pr, "FCurrencyId"),
                                       IsIncludeTax = DBReaderUtils.GetValue<bool>(pr, "FIsIncludedTax"),
                                       PriceBase = DBReaderUtils.GetValue<decimal>(pr, "FPriceBase"),
                                       PriceFrom = DBReaderUtils.GetValue<decimal>(pr, "FFromQty"),
                                       PriceTo = DBReaderUtils.GetValue<decimal>(pr, "FToQty"),
                                       DefaultPrice = DBReaderUtils.GetValue<decimal>(pr, "FPrice"),
                                       DefaultLowerPrice = DBReaderUtils.GetValue<decimal>(pr, "FDownPrice"),
                                       DefaultPriceO = DBReaderUtils.GetValue<decimal>(pr, "FDefaultPriceO"),
                                       DefaultPriceT = DBReaderUtils.GetValue<decimal>(pr, "FDefaultPriceT"),
                                   }
                                   #endregion
                               };
            return priceResults.ToList();
        }
        /// <summary>
        /// 根据物料ID查询物料的库存属性和辅助属性信息
        /// </summary>
        /// <param name="masterIds"></param>
        /// <returns>物料动态对象</returns>
        private DynamicObject[] GetMaterialObjects(long[] masterIds)
        {
            if (masterIds.Length == 0)
            {
                return new DynamicObject[0];
            }
            // The ids are joined directly into the filter text. An empty array returns no materials.
            string queryUseOrgSql = $@"FMaterialId in ({string.Join(",", masterIds)})";
            var materialViewService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.IViewService>();
            // Only the inventory property and auxiliary property fields read by
            // IsEnableBomAndAffactPrice, IsEnableLotAndAffactPrice and CheckAuxProp are selected
            // from BD_MATERIAL.
            var selectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems(new string[] { "FID", "FMASTERID", "FInvPtyId", "FIsEnable", "FIsAffectPrice", "MaterialAuxPty", "FIsAffectPrice1", "FAuxPropertyId" });
            return materialViewService.Load(Context, "BD_MATERIAL", selectItems,Kingdee.BOS.Core.Metadata.OQLFilter.CreateHeadEntityFilter(queryUseOrgSql));
        }
    }
}
