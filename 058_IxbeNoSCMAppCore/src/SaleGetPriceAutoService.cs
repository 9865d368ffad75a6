/*
 * Picks sales prices automatically for a batch of order rows by trying the applicable price lists
 * one at a time in priority order. GetSalePriceRustltByAuto first checks the sale organisation's
 * auto-price profile and the tax-mix parameter. It then loads audited price lists that match the
 * organisation, the tax flag, the customer and sales scope, the currency and the date, using SQL
 * built by GetAllUseablePriceList together with GetPriceDiscListFilter, GetSalPriceListFilter and
 * GetPriceFilterSql. The lists are ranked by the sequence of their price type. For each list in
 * that order, DoGetSalePriceAction builds query rows for the lines still lacking a price, and
 * SetPriceResult writes the answers back into the same GetPriceArgs objects, so later lists only
 * see rows that earlier lists left unpriced. The input list is changed in place and returned, and
 * null means no pricing was done.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 销售自动获价业务服务类
    /// 处理基于价目表的销售价格获取逻辑
    /// </summary>
    public class SaleGetPriceAutoService : ISaleGetPriceAuto
    {
        /// <summary>
        /// 获取销售自动获价结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="priceArgs"></param>
        /// <returns></returns>
        public List<GetPriceArgs> GetSalePriceRustltByAuto(Context ctx, List<GetPriceArgs> priceArgs)
        {
            // Stays false unless the sale organisation's SOAutoManualPrice profile reads true;
            // while it is false the method returns null before any price list is read.
            bool enableAutoPrice = false;

            bool isUseTaxCombination = false;
            var paramId = 0L;
            // A null or empty batch returns null; otherwise the first row's SaleOrgId is used as
            // the organisation for the whole batch.
            if (priceArgs == null || priceArgs.Count == 0)
            {
                return null;
            }
            else
            {
                paramId = priceArgs[0].SaleOrgId;
            }
            // With a SaleOrgId of 0 or less the profile is not read, enableAutoPrice stays false
            // and the call ends with null.
            if (paramId > 0)
            {
                var commonService = new CommonService();
                var objAutoManualPrice = commonService.GetSystemProfile(ctx, paramId, "SAL_SystemParameter", "SOAutoManualPrice", false);
                enableAutoPrice = objAutoManualPrice != null && Convert.ToBoolean(objAutoManualPrice);
            }
            if (!enableAutoPrice)
            {
                return null;
            }
            // A single-row call with no material or a zero quantity returns null at once; in
            // multi-row calls such rows are only skipped later, inside DoGetSalePriceAction.
            if (priceArgs.Count == 1)      //针对取单行物料的特殊情况
            {
                GetPriceArgs priceArgEntity = priceArgs[0];
                if (null == priceArgEntity || priceArgEntity.MaterialId == 0
                    || priceArgEntity.Qty == 0)
                {
                    return null;
                }
            }
            ISystemParameterService systService = ServiceFactory.GetSystemParameterService(ctx);
            // Reads ENABLEDTAXMIX at organisation and user -1; when it is true,
            // GetAllUseablePriceList picks tax-exclusive lists even if the first row is
            // tax-inclusive. A null result leaves the flag false.
            var isUseTax = systService.GetParamter(ctx, -1, -1, "EnalbeTaxMixSystemParameter", "ENABLEDTAXMIX", 0);
            if (isUseTax != null)
            {
                isUseTaxCombination = Convert.ToBoolean(isUseTax);
            }
            /*1. 找出所有价目表，并按照优先级排序*/
            DynamicObjectCollection dyPriceListCol = GetAllUseablePriceList(ctx, priceArgs, isUseTaxCombination);
            // Supplies the Id and Seq pairs used to rank the lists; it is loaded before the empty
            // check, so it is read even when no list matches.
            var pricetypes = GetAllPriceTypeData(ctx);
            if (dyPriceListCol == null || dyPriceListCol.Count == 0)
            {
                return null;
            }
            // Maps each list Id to a "sequence|PriceObject" sort key; for example, a list whose
            // price type has Seq 2 and whose PriceObject is "A" gets "2|A". If an Id appears twice
            // in the query, the first row is kept in both maps.
            Dictionary<long, string> dyPriceListIdmap = new Dictionary<long, string>();
            Dictionary<long, DynamicObject> dyPriceListMap = new Dictionary<long, DynamicObject>();
            long id = 0;
            foreach (DynamicObject dy in dyPriceListCol)
            {
                id = Convert.ToInt64(dy["Id"]);
                if (!dyPriceListIdmap.ContainsKey(id))
                {
                    // GetSequenceFromPriceType returns 99999 when the list's PriceType matches no
                    // loaded price type, which places such lists last.
                    dyPriceListIdmap.Add(id, Convert.ToString(GetSequenceFromPriceType(pricetypes, dy)) + "|" + Convert.ToString(dy["PriceObject"]));
                }
                if (!dyPriceListMap.ContainsKey(id))
                {
                    dyPriceListMap.Add(id, dy);
                }
            }
            // Each row contributes its material master id, taken from the material object's
            // master-id field when that object is present and from MasterId otherwise; duplicates
            // are removed before the entry query.
            var masterIds = priceArgs.Select(arg =>
                        arg.Material != null ? Convert.ToInt64(arg.Material[Kingdee.BOS.Core.FormConst.MASTER_ID]) : arg.MasterId
                        ).Distinct().ToArray();
            /*2. 查询物料允许获价的价目表*/
            var priceListDatas = new SalePriceService().GetPriceList(ctx, masterIds, dyPriceListMap.Keys.ToArray())

                         .GroupBy(x => Convert.ToInt64(x["FID"])).ToDictionary(x => x.Key, y => y.ToList());

            // Only lists for which GetPriceList returned entry rows (grouped by FID) take part.
            // The sort below orders them by the numeric sequence and then by the PriceObject text;
            // for example, the keys "2|B", "1|Z" and "2|A" give the order 1|Z, 2|A, 2|B.
            var filterPriceListIds = new HashSet<long>(priceListDatas.Keys).Distinct();
            /*3. 循环查询价目表*/

            var sortedPriceListIds = dyPriceListIdmap.Where(x => filterPriceListIds.Contains(x.Key))
                                                       .OrderBy(p => Convert.ToInt64(p.Value.Split('|')[0]))
                                                       .ThenBy(p => Convert.ToString(p.Value.Split('|')[1])) // 确保排序一致
                                                       .Select(p => p.Key)
                                                       .ToArray();

            // Counts the lists processed so far. The first list is always tried; before each later
            // one, ExistsNoGetPriceEntryRow is checked and the loop stops once no row with a
            // material is left unpriced.
            int i = 1;
            foreach (long v in sortedPriceListIds)
            {
                if (i > 1)
                {
                    var exists = ExistsNoGetPriceEntryRow(priceArgs);
                    if (!exists)
                    {
                        //仅处理有行需要获价
                        break;
                    }
                }
                DynamicObject dyPriceList = dyPriceListMap[v];
                // sortedPriceListIds was filtered on the keys of priceListDatas, so the cached
                // entry rows for v are found here.
                List<DynamicObject> priceListDataList = priceListDatas.ContainsKey(v) ? priceListDatas[v] : null;
                // Changes the shared priceArgs entries, and those changes are what the next
                // iteration's early-exit check reads.
                DoGetSalePriceAction(ctx, dyPriceListMap[v], priceArgs, priceListDataList);
                i++;
            }

            /*------------------------------------------------------------*/

            return priceArgs;
        }

        #region PrivateMethod

        /// <summary>
        /// 根据物料条件和状况，获取销售默认价格，将获取的价格写回传入的参数中，并更新序列号。
        /// </summary>         
        /// <param name="dyPriceList">价目表数据（动态对象）</param>
        /// <param name="priceArgDatas">销售价格参数数据集</param>      
        /// <param name="priceListDatas">缓存的价目表数据</param>     
        /// <returns></returns>
        private void DoGetSalePriceAction(Context ctx,
                                            DynamicObject dyPriceList,
                                            List<GetPriceArgs> priceArgDatas,
                                            List<DynamicObject> priceListDatas)
        {
            // Builds one price query for this list only: PriceListIds holds just its Id, and
            // BillDate comes from the first row.
            PriceArgs formPriceArgs = new PriceArgs();

            List<long> pricelistIds = new List<long>();
            // A null or empty price list object leaves every row untouched.
            if (ObjectUtils.IsNullOrEmpty(dyPriceList))
            {
                return;
            }
            pricelistIds.Add(Convert.ToInt64(dyPriceList["Id"]));
            formPriceArgs.PriceListIds = pricelistIds;
            formPriceArgs.BillDate = priceArgDatas[0].Date;
            bool isIncludedTax = Convert.ToBoolean(dyPriceList["IsIncludedTax"]);

            // Up to five parallel workers fill this bag. The bag keeps no order, so detail order
            // need not follow row order, and SetPriceResult matches results back by Row.
            ConcurrentBag<PriceDetailArg> priceQueryArgs = new ConcurrentBag<PriceDetailArg>();
            //并行填充PriceDetailArg
            Parallel.ForEach(priceArgDatas, new ParallelOptions() { MaxDegreeOfParallelism = 5 }, arg =>
            {
                // Skips rows already priced by an earlier list (IsGetPrice true), as well as null
                // rows, rows without a material and zero-quantity rows.
                if (null == arg || arg.MaterialId == 0 || arg.Qty == 0 || arg.IsGetPrice)
                {
                    //明确取消了自动获价的行不作为要获价的行
                    return;
                }
                var priceQueryArg = new PriceDetailArg();
                priceQueryArg.Row = arg.Row;
                priceQueryArg.MaterialId = arg.MaterialId;
                // When the material object is present, the master id, sale price unit and material
                // group come from it; otherwise the row's MasterId, PriceUnitId and
                // MaterialGroupId are used.
                if (arg.Material != null)  //物料动态对象优先
                {
                    priceQueryArg.MaterialMasterId = arg.Material == null ? 0 : Convert.ToInt64(arg.Material[Kingdee.BOS.Core.FormConst.MASTER_ID]);

                    if (arg.Material.DynamicObjectType.Properties.Contains("MaterialSale"))
                    {
                        DynamicObjectCollection materialSales = arg.Material["MaterialSale"] as DynamicObjectCollection;
                        // Only the first MaterialSale entry is read for the sale price unit.
                        DynamicObject materialSale = materialSales[0];
                        long priceUnitId = Convert.ToInt64(((DynamicObject)materialSale["SalePriceUnitId"])["Id"]);
                        priceQueryArg.MaterialPriceUnitId = priceUnitId;
                    }
                    if (arg.Material.DynamicObjectType.Properties.Contains("MaterialGroup_Id"))
                    {
                        priceQueryArg.MaterialGroupId = Convert.ToInt64(arg.Material["MaterialGroup_Id"]);
                    }
                }
                else
                {
                    priceQueryArg.MaterialMasterId = arg.MasterId;
                    priceQueryArg.MaterialPriceUnitId = arg.PriceUnitId;
                    priceQueryArg.MaterialGroupId = arg.MaterialGroupId;
                }
                priceQueryArg.AuxProp = arg.AuxProp;
                // AuxPropId is 0 when no auxiliary property object is attached to the row.
                priceQueryArg.AuxPropId = arg.AuxProp == null ? 0 : Convert.ToInt64(arg.AuxProp["Id"]);
                priceQueryArg.TaxRate = arg.TaxRate;
                priceQueryArg.UnitId = arg.UnitId;
                priceQueryArg.Qty = arg.Qty;
                priceQueryArg.BomId = arg.BomId;
                priceQueryArg.Lot = arg.Lot;
                priceQueryArg.DefBaseDataOId = arg.DefBaseDataOId;
                priceQueryArg.DefBaseDataTId = arg.DefBaseDataTId;
                priceQueryArg.DefAssistantOId = arg.DefAssistantOId;
                priceQueryArg.DefAssistantTId = arg.DefAssistantTId;
                priceQueryArg.DefTextO = arg.DefTextO;
                priceQueryArg.DefTextT = arg.DefTextT;
                priceQueryArg.EntryDate = arg.Date;
                bool isfree = arg.IsFree;
                // Free-gift rows (IsFree) are left out, so this list gives them no price; a
                // nonzero MaterialId is already ensured by the guard above.
                if (priceQueryArg.MaterialId != 0
                        && isfree == false) //如果是赠品,不要这一行的价格数据
                {
                    priceQueryArgs.Add(priceQueryArg);
                }
            });
            // If every row was filtered out, the method returns here and SetPriceResult is not
            // called, so no prices are queried.
            formPriceArgs.PriceDetailArg.AddRange(priceQueryArgs);
            if (formPriceArgs.PriceDetailArg == null || !formPriceArgs.PriceDetailArg.Any())
            {
                return;
            }

            // Passes the cached entry rows of this list so the price service can work from them.
            SetPriceResult(ctx, priceArgDatas, dyPriceList, formPriceArgs, priceListDatas);
        }

        /// <summary>
        /// 设置获价结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="priceArgDatas"></param>
        /// <param name="dyPriceList"></param>
        /// <param name="priceArgs"></param>
        private void SetPriceResult(Context ctx,
                                    List<GetPriceArgs> priceArgDatas,
                                    DynamicObject dyPriceList,
                                    PriceArgs priceArgs,
                                    List<DynamicObject> priceListDatas)
        {
            SalePriceService service = new SalePriceService();
            // Prices every detail row against this list in one call, using the cached entry rows
            // of the list.
            List<PriceResult> results = service.GetSalPriceArray(ctx, priceArgs, priceListDatas);
            foreach (var item in results)
            {
                if (item != null)
                {
                    int row = item.Row;
                    // Matches each result to a row by Row number; when several args share a Row,
                    // only the first one is updated, and a result with no matching row is ignored.
                    GetPriceArgs arg = priceArgDatas.Where(x => x.Row == row).FirstOrDefault();
                    if (arg != null)
                    {
                        // The result and the list are stored even when the price is zero, so a row
                        // that stays unpriced carries the last list that returned a result for it.
                        arg.PirceResult = item;
                        arg.PriceList = dyPriceList;
                        // A positive Price or TaxPrice marks the row as priced and records the
                        // list Id, which excludes the row from later lists. When both are zero,
                        // IsGetPrice and PriceListId are reset so later lists try the row again.
                        if (item.Price > 0 || item.TaxPrice > 0)
                        {
                            arg.IsGetPrice = true;
                            arg.PriceListId = Convert.ToInt64(dyPriceList["Id"]);
                        }
                        else
                        {
                            arg.IsGetPrice = false;
                            arg.PriceListId = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取物料授权组织下所有可用的价目表数据（顺序为价目表类型的顺序）
        /// </summary>
        /// <param name="ctx"></param> 
        /// <returns></returns>
        private DynamicObjectCollection GetAllUseablePriceList(Context ctx, List<GetPriceArgs> priceArgs, bool para_IsUseTaxCombination)
        {
            DynamicObjectCollection dynamicObjects = null;           
            List<SelectorItemInfo> columnList = new List<SelectorItemInfo>();
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The aliases Id, IsIncludedTax, PriceObject and PriceType are the keys that the rest
            // of this class reads from the returned rows.
            SelectorItemInfo colFID = new SelectorItemInfo("FID");
            colFID.PropertyName = "Id";
            SelectorItemInfo colFIsIncludedTax = new SelectorItemInfo("FIsIncludedTax");
            colFIsIncludedTax.PropertyName = "IsIncludedTax";
            SelectorItemInfo colFPriceObject = new SelectorItemInfo("FPriceObject");
            colFPriceObject.PropertyName = "PriceObject";
            SelectorItemInfo colFPriceType = new SelectorItemInfo("FPriceType");
            colFPriceType.PropertyName = "PriceType";
            columnList.Add(colFID);
            columnList.Add(colFIsIncludedTax);
            columnList.Add(colFPriceObject);
            columnList.Add(colFPriceType);
            columnList.Add(new SelectorItemInfo("FNumber"));
            columnList.Add(new SelectorItemInfo("FCurrencyId"));
            columnList.Add(new SelectorItemInfo("FPriceType"));
            columnList.Add(new SelectorItemInfo("FUseOrgId"));
            columnList.Add(new SelectorItemInfo("FMaterialGroupId"));

            // The organisation and the tax flag are both taken from the first row only.
            long priceOrgId = priceArgs[0].SaleOrgId;
            bool para_IsIncludedTax = priceArgs[0].IsIncludedTax;

            StringBuilder sb = new StringBuilder();
            //状态为已审核，适用组织为当前组织或者自行发布的价目表
            sb.AppendLine(" FDocumentStatus='C' And (FUseOrgId=@SaleOrgId or Exists(Select 1 From T_SAL_PRICELIST_ISSUE issue Where FID=issue.FID And issue.FIssueOrgId=@SaleOrgId))");
            // In the tax clause that follows, tax-inclusive lists are chosen only when the first
            // row is tax-inclusive and tax mixing is off; every other case selects tax-exclusive
            // lists. For example, IsIncludedTax true with ENABLEDTAXMIX true gives
            // FISINCLUDEDTAX='0'.
            sqlParams.Add(new SqlParam("@SaleOrgId", KDDbType.Int64, priceOrgId));
            //含税单价
            //EnalbeTaxMixSystemParameter(是否单据上的含税和价目表需一致)

            sb.AppendLine(para_IsIncludedTax && !para_IsUseTaxCombination
                          ? " AND FISINCLUDEDTAX='1' "
                          : " AND FISINCLUDEDTAX='0' ");
            //如果仅有一行，则优先确定该物料是否存在适用价目表
            #region 物料适用的价目表
            if (priceArgs.Count == 1)
            {
                // For a single row, the list must hold an entry for the material's master id or,
                // when a group id is set, an entry for that group or any of its ancestors. Both
                // tests sit inside one parenthesis.
                DynamicObject dyMaterial = priceArgs[0].Material;
                // Uses the row's MasterId when no material object is attached.
                long masterId = dyMaterial == null ? priceArgs[0].MasterId : Convert.ToInt64(dyMaterial["MsterId"]);
                sb.AppendLine(" And (Exists (Select 1 From T_Sal_PriceListEntry en inner join T_BD_Material mat ON en.FMaterialId=Mat.FMaterialId WHERE FID=en.FID and MAT.FMasterId=@MasterId)");
                sqlParams.Add(new SqlParam("@MasterId", KDDbType.Int64, masterId));

                // Collects the group itself plus each id in its FFULLPARENTID path split on '.',
                // skipping empty parts; for example, group 30 with the path "10.20" gives 30, 10,
                // 20.
                long mGroupId = priceArgs[0].MaterialGroupId;
                List<long> mgroupIdList = new List<long>();
                if (mGroupId > 0)
                {
                    mgroupIdList.Add(mGroupId);
                    string sql = @"select FID,FFULLPARENTID from T_BD_MATERIALGROUP MG where MG.FID = @FID;";
                    SqlParam para = new SqlParam("@FID", KDDbType.Int64, mGroupId);
                    var resMaterialGroup = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(ctx, sql, null, null,
                                   System.Data.CommandType.Text, para);
                    if (resMaterialGroup != null)
                    {
                        foreach (DynamicObject item in resMaterialGroup)
                        {
                            string FFullParentID_str = Convert.ToString(item["FFULLPARENTID"]);
                            foreach (string r_str in FFullParentID_str.Split('.'))
                            {
                                if (!string.IsNullOrWhiteSpace(r_str))
                                {
                                    long r_grpItem = Convert.ToInt64(r_str);
                                    mgroupIdList.Add(r_grpItem);
                                }
                            }
                        }
                    }
                    // Writes the collected ids into the SQL text as a comma-separated IN list, for
                    // example "in (30,10,20)", added as an OR alternative to the material test.
                    sb.AppendLine(string.Format(" OR EXISTS (SELECT 1 FROM T_SAL_PRICELISTENTRY en WHERE FID = en.FID AND en.FMATERIALGROUPID in ({0}))", String.Join(",", mgroupIdList)));

                }
                // Closes the parenthesis opened before the material EXISTS, so the group test only
                // widens the material test and does not widen the whole filter.
                sb.AppendLine(")");
            }
            #endregion

            //根据销售过滤条件生成过滤语句
            string filterStr = GetPriceDiscListFilter(priceArgs[0], ctx, sqlParams);
            // Adds the customer and sales scope, currency, date window and status conditions; the
            // length check skips the AND when the filter text is one character or less.
            sb.AppendLine(filterStr.Length > 1 ? " And " + filterStr : "");

            // Rows come back with the newest FId first; the caller then re-sorts them by
            // price-type sequence.
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter()
            {
                FormId = "BD_SAL_PriceList",
                FilterClauseWihtKey = sb.ToString(),
                SelectItems = columnList,
                OrderByClauseWihtKey = " FId DESC "
            };
            IQueryService service = ServiceHelper.GetService<IQueryService>();
            dynamicObjects = service.GetDynamicObjectCollection(ctx, paremeter, sqlParams);
            return dynamicObjects;
        }
        /// <summary>
        /// 获取销售类型的基础资料
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DynamicObject[] GetAllPriceTypeData(Context ctx)
        {
            // Loads the detail records of one fixed assistant-data group; their Id and Seq values
            // are what GetSequenceFromPriceType compares against each list's PriceType.
            string filterInfo = " FID='e77e0fead9ff41f888d8387e2d5dbeb7'";
            OQLFilter filterOql = OQLFilter.CreateHeadEntityFilter(filterInfo);
            IViewService service = ServiceHelper.GetService<IViewService>();
            return service.Load(ctx, "BOS_ASSISTANTDATA_DETAIL", null, filterOql);
        }
        /// <summary>
        /// 获取销售价目表的参数过滤条件
        /// </summary>
        /// <param name="priceArg"></param>
        /// <param name="ctx"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        private string GetPriceDiscListFilter(GetPriceArgs priceArg, Context ctx, List<SqlParam> paras)
        {
            // Copies header-level fields of the given row (currency, sales group, salesperson,
            // department, customer type, organisation and customer) into the filter arguments.
            SalePriceFilterArgs filterArg = new SalePriceFilterArgs();
            filterArg.CurrencyId = priceArg.SettleCurrId;
            filterArg.SaleGroupId = priceArg.SaleGroupId;
            filterArg.SalerId = priceArg.SalerId;
            filterArg.DeptId = priceArg.SaleDeptId;
            filterArg.CustTypeId = priceArg.CustTypeId;
            filterArg.OrgId = priceArg.SaleOrgId;
            // Converts the date to its short date string and parses it back, which drops the time
            // so the effective and expiry comparisons use the start of that day.
            string busDate = Convert.ToDateTime(priceArg.Date).ToShortDateString();
            filterArg.BillDate = Convert.ToDateTime(busDate);
            filterArg.CustId = priceArg.CustId;
            return GetSalPriceListFilter(ctx, filterArg, paras);
        }

        /// <summary>
        /// 根据过滤条件获取销售价格
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetSalPriceListFilter(Context ctx, SalePriceFilterArgs args, List<SqlParam> paras)
        {
            // Puts the scope EXISTS first, then requires the currency, a date window with
            // effective date ≤ bill date ≤ expiry date, a forbid status of 'A' and an audit status
            // of 'A' or 'P'. Every parameter goes into the shared paras list, so names must stay
            // unique across the whole query.
            string filterSql = GetPriceFilterSql(ctx, args, paras);
            StringBuilder filter = new StringBuilder();
            filter.AppendFormat(filterSql);

            //币别
            long CurrencyId = args.CurrencyId;

            filter.AppendFormat(" AND FCURRENCYID=@CurrencyId ");
            paras.Add(new SqlParam("@CurrencyId", KDDbType.Int64, CurrencyId));

            filter.AppendFormat(" AND FEFFECTIVEDATE <=@EffectiveDate");
            paras.Add(new SqlParam("@EffectiveDate", KDDbType.DateTime, args.BillDate));
            filter.AppendFormat(" AND FEXPIRYDATE >=@ExpiryDate");
            paras.Add(new SqlParam("@ExpiryDate", KDDbType.DateTime, args.BillDate));
            filter.AppendFormat(" AND FForbidStatus='A'");//非禁用
            filter.AppendFormat(" AND (FAUDITSTATUS='A' OR FAUDITSTATUS='P')");

            return filter.ToString();
        }

        /// <summary>
        /// 根据传入的条件获取过滤条件
        /// 主要是客户、客户类型、销售部门、销售员和销售组
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetPriceFilterSql(Context ctx, SalePriceFilterArgs args, List<SqlParam> paras)
        {
            // Builds one EXISTS over a UNION ALL of price-list FIDs. Each branch pairs a
            // FLIMITCUSTOMER value with a FLIMITSALESMAN value, and a branch is added only when
            // the id it needs is nonzero.
            StringBuilder filter = new StringBuilder();

            //币别
            long CurrencyId = args.CurrencyId;
            long DeptId = args.DeptId;
            long OrgId = args.OrgId;
            long CustId = args.CustId;
            string CustTypeId = args.CustTypeId;
            long Salegroupid = args.SaleGroupId;
            long SalerId = args.SalerId;

            // The first branch is always present and admits lists restricted by neither customer
            // nor salesman (both fields ' ').
            filter.AppendLine(" Exists (SELECT 1 FROM (");

            //默认条件
            filter.AppendLine("SELECT FID FROM T_SAL_PRICELIST WHERE FLIMITCUSTOMER=' ' AND FLIMITSALESMAN=' '");
            //客户条件
            if (CustId != 0)
            {
                //本身客户与商品分组中客户关联，是否有关联不考虑
                filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYCUSTOMER t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER='1' AND t1.FLIMITSALESMAN=' '
      AND Exists (SELECT 1 from t_bd_customer tt1
                               INNER join (SELECT fmasterid from t_bd_customer WHERE FCUSTID=@CustId) tt2 on tt1.fmasterid=tt2.fmasterid where t2.FCUSTID=tt1.FCUSTID)");
                // Customers are matched by master id, so an applicable-customer row for any
                // customer sharing the bill customer's FMASTERID qualifies. The customer-type
                // branch (FLIMITCUSTOMER='2') is added only when a customer id is set.
                paras.Add(new SqlParam("@CustId", KDDbType.Int64, CustId));
                //包含客户
                //----本身客户类型与商品分组中的客户类型关联，是否有关联不考虑
                filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYCUSTOMER t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER='2' AND t1.FLIMITSALESMAN=' '
      AND t2.FCustTypeID=@CustTypeID");
                // Binds the customer type as an ASCII string, because CustTypeId is a string and
                // not a numeric id.
                paras.Add(new SqlParam("@CustTypeID", KDDbType.AsciiString, CustTypeId));
            }
            //销售部门条件
            if (DeptId != 0)
            {
                // Department-limited lists (FLIMITSALESMAN='3') match any department sharing the
                // bill department's master id, just as customers are matched.
                filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER=' ' AND t1.FLIMITSALESMAN='3'
AND Exists (SELECT 1 from T_BD_DEPARTMENT tt1
                               INNER join (SELECT fmasterid from T_BD_DEPARTMENT WHERE FDEPTID=@DepId) tt2 on tt1.fmasterid=tt2.fmasterid where t2.FDEPTID=tt1.FDEPTID)");
                paras.Add(new SqlParam("@DepId", KDDbType.Int64, DeptId));
                //包含客户
                if (CustId != 0)
                {
                    // The combined department branches need both the department test and the
                    // customer (or customer-type) test to pass, and they bind their own names
                    // @FDepId, @FCustId and @FCustTypeID, so no name is added twice to the shared
                    // list.
                    filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER='1' AND t1.FLIMITSALESMAN='3'
AND Exists (SELECT 1 from T_BD_DEPARTMENT tt3
                               INNER join (SELECT fmasterid from T_BD_DEPARTMENT WHERE FDEPTID=@FDepId) tt4 on tt3.fmasterid=tt4.fmasterid where t2.FDEPTID=tt3.FDEPTID)
      AND Exists (SELECT 1 FROM T_SAL_APPLYCUSTOMER tApply1 WHERE Exists (select 1 from t_bd_customer tt1
                               INNER join (select fmasterid from t_bd_customer where FCUSTID=@FCustId) tt2 on tt1.fmasterid=tt2.fmasterid where tApply1.FCustID=tt1.fcustId)
                                And  t1.FID=tApply1.FID)");
                    filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER='2' AND t1.FLIMITSALESMAN='3'
AND Exists (SELECT 1 from T_BD_DEPARTMENT tt1
                               INNER join (SELECT fmasterid from T_BD_DEPARTMENT WHERE FDEPTID=@FDepId) tt2 on tt1.fmasterid=tt2.fmasterid where t2.FDEPTID=tt1.FDEPTID)
      AND Exists (SELECT 1 FROM T_SAL_APPLYCUSTOMER tApply2 WHERE tApply2.FCustTypeID=@FCustTypeID AND tApply2.FID=t1.FID)");
                    // These parameters are added once, after both combined branches that use them.
                    paras.Add(new SqlParam("@FDepId", KDDbType.Int64, DeptId));
                    paras.Add(new SqlParam("@FCustId", KDDbType.Int64, CustId));
                    paras.Add(new SqlParam("@FCustTypeID", KDDbType.AsciiString, CustTypeId));
                }
            }
            //销售组条件
            if (Salegroupid != 0)
            {
                // Sales-group-limited lists (FLIMITSALESMAN='2') match on FSALEGROUPID directly,
                // with no master-id mapping.
                filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER=' ' AND t1.FLIMITSALESMAN='2'
      AND t2.FSALEGROUPID=@SalegroupId");
                paras.Add(new SqlParam("@SalegroupId", KDDbType.Int64, Salegroupid));
                //包含客户
                if (CustId != 0)
                {
                    // Sales group plus customer; this branch and the customer-type branch below
                    // share @FSalegroupId, which is added once after both.
                    filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER='1' AND t1.FLIMITSALESMAN='2'
      AND t2.FSALEGROUPID=@FSalegroupId
      AND Exists (SELECT 1 FROM T_SAL_APPLYCUSTOMER tApply3 WHERE Exists (select 1 from t_bd_customer tt1
                              inner join (select fmasterid from t_bd_customer where FCUSTID=@FFCustId) tt2 on tt1.fmasterid=tt2.fmasterid where tApply3.FCustId=tt1.FCustId) And tApply3.FID=t1.FID)
                             ");
                    filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER='2' AND t1.FLIMITSALESMAN='2'
      AND t2.FSALEGROUPID=@FSalegroupId
      AND Exists (SELECT 1 FROM T_SAL_APPLYCUSTOMER tApply4 WHERE tApply4.FCustTypeID=@FFCustTypeID AND tApply4.FID=t1.FID)");
                    paras.Add(new SqlParam("@FSalegroupId", KDDbType.Int64, Salegroupid));
                    paras.Add(new SqlParam("@FFCustId", KDDbType.Int64, CustId));
                    paras.Add(new SqlParam("@FFCustTypeID", KDDbType.AsciiString, CustTypeId));
                }
            }
            //销售员条件
            if (SalerId != 0)
            {
                // Salesperson-limited lists (FLIMITSALESMAN='1') match any salesperson whose staff
                // record has the same FPERSONID as the bill's salesperson, not only the exact
                // salesperson id.
                filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER=' ' AND t1.FLIMITSALESMAN='1'
      AND Exists (SELECT 1 from  V_BD_SALESMAN S
                            INNER JOIN T_BD_STAFF ST ON S.FSTAFFID =ST.FSTAFFID
                            INNER JOIN (SELECT SALER.FID,STAFF.FSTAFFID,STAFF.FPERSONID FROM V_BD_SALESMAN SALER
                                        INNER JOIN T_BD_STAFF STAFF ON SALER.FSTAFFID=STAFF.FSTAFFID WHERE SALER.FID=@SalerId)
                            SS  ON ST.FPERSONID=SS.FPERSONID where S.FID=t2.FSALERID)");
                paras.Add(new SqlParam("@SalerId", KDDbType.Int64, SalerId));
                //包含客户
                if (CustId != 0)
                {
                    // Salesperson plus customer, using its own parameter names; the customer-type
                    // branch below reuses @FSalerId.
                    filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER='1' AND t1.FLIMITSALESMAN='1'
      AND Exists (SELECT 1 from  V_BD_SALESMAN S
                            INNER JOIN T_BD_STAFF ST ON S.FSTAFFID =ST.FSTAFFID
                            INNER JOIN (SELECT SALER.FID,STAFF.FSTAFFID,STAFF.FPERSONID FROM V_BD_SALESMAN SALER
                                        INNER JOIN T_BD_STAFF STAFF ON SALER.FSTAFFID=STAFF.FSTAFFID WHERE SALER.FID=@FSalerId)
                            SS  ON ST.FPERSONID=SS.FPERSONID where S.FID=t2.FSALERID
                         )
      AND Exists (SELECT 1 FROM T_SAL_APPLYCUSTOMER tApply5 WHERE Exists (select 1 from t_bd_customer tt1
                               INNER join (select fmasterid from t_bd_customer where FCUSTID=@FFFCustId) tt2 on tt1.fmasterid=tt2.fmasterid where tApply5.FCustID=tt1.FCustID)
    AND tApply5.FID=t1.FID)");
                    filter.AppendLine(@" UNION ALL
SELECT t1.FID FROM T_SAL_PRICELIST t1
INNER JOIN T_SAL_APPLYSALESMAN t2 on t1.FID=t2.FID
WHERE t1.FLIMITCUSTOMER='2' AND t1.FLIMITSALESMAN='1'
      AND Exists (SELECT 1 from  V_BD_SALESMAN S
                            INNER JOIN T_BD_STAFF ST ON S.FSTAFFID =ST.FSTAFFID
                            INNER JOIN (SELECT SALER.FID,STAFF.FSTAFFID,STAFF.FPERSONID FROM V_BD_SALESMAN SALER
                                        INNER JOIN T_BD_STAFF STAFF ON SALER.FSTAFFID=STAFF.FSTAFFID WHERE SALER.FID=@FSalerId)
                            SS  ON ST.FPERSONID=SS.FPERSONID  where S.FID=t2.FSALERID
                         )
      AND Exists (SELECT 1 FROM T_SAL_APPLYCUSTOMER tApply6 WHERE FCustTypeID=@FFFCustTypeID AND tApply6.FID=t1.FID)");
                    paras.Add(new SqlParam("@FSalerId", KDDbType.Int64, SalerId));
                    paras.Add(new SqlParam("@FFFCustId", KDDbType.Int64, CustId));
                    paras.Add(new SqlParam("@FFFCustTypeID", KDDbType.AsciiString, CustTypeId));
                }
            }

            // Closes the union as the derived table FilterTemp, tied to the outer price-list row
            // aliased t0. For example, CustId 5 and SalerId 7, with no department or sales group,
            // yield six branches: default, customer, customer type, salesperson, salesperson with
            // customer, and salesperson with customer type.
            filter.AppendLine(") FilterTemp where FilterTemp.FID=t0.FID) ");
            return filter.ToString();
        }

        /// <summary>
        /// 依据价目表类型序号，给价目表按优先级排序
        /// </summary>
        /// <param name="dyPriceType"></param>
        /// <param name="dyPriceListItem"></param>
        /// <returns></returns>
        private int GetSequenceFromPriceType(DynamicObject[] dyPriceType, DynamicObject dyPriceListItem)
        {
            // 99999 is the fallback rank when there are no price types or none matches, so
            // unmatched lists sort after all matched ones.
            int seuence = 99999;
            if (dyPriceType == null)
            {
                return seuence;
            }
            foreach (var item in dyPriceType)
            {
                //从SAL_PRICETYPE遍历
                if (StringUtils.EqualsIgnoreCase(Convert.ToString(item["Id"]), Convert.ToString(dyPriceListItem["PriceType"])))
                {
                    // Ids are compared without regard to case; if several price types share the
                    // Id, the last one's Seq is used.
                    seuence = Convert.ToInt32(item["Seq"]);
                }
            }
            return seuence;
        }

        /// <summary>
        /// 检查头上是否存在需要获价的分录行
        /// </summary>
        /// <param name="priceArgs"></param>
        /// <returns></returns>
        private static bool ExistsNoGetPriceEntryRow(List<GetPriceArgs> priceArgs)
        {
            // Returns true at the first row with a positive MaterialId whose IsGetPrice is false.
            // It does not look at Qty or IsFree, so an unpriced free-gift row also keeps the
            // caller's loop going.
            var exists = false;
            bool isgetprice = false;
            long materialId = 0;
            for (int i = 0; i < priceArgs.Count; i++)
            {
                var dyMaterial = priceArgs[i].Material;
                materialId = priceArgs[i].MaterialId;
                isgetprice = priceArgs[i].IsGetPrice;
                if (materialId > 0 && !isgetprice)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        #endregion PrivateMethod
    }
}
