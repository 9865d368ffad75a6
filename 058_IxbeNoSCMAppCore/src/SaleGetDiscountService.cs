/*
 * Works out sales discounts for order rows from discount lists. The manual path hands prepared
 * rows straight to SalePriceService, together with the sale organization's GetSaleDiscountDirectly
 * profile value. The automatic path first queries every audited, enabled, in-date discount list
 * that the organization may use and that matches the first row's customer, sales staff, currency
 * and price list, newest effective date first. It then tries those lists one at a time. For each
 * list it sends only the rows still without a discount to SalePriceService, and it marks rows that
 * got a positive total discount through IsGetDiscount on the caller's GetDiscountArgs, so later
 * lists see only the remaining rows and the loop stops once none remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.SQL;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Has no fields. Each call builds its own CommonService, SalePriceService or query, so the
    /// only state carried between steps is the IsGetDiscount flag written onto the caller's
    /// argument objects.
    /// </summary>
    public class SaleGetDiscountService: ISaleGetDiscountService
    {
        /// <summary>
        /// Manual discount path: the caller supplies a ready DiscountArgs, and the result is
        /// whatever SalePriceService returns for it.
        /// </summary>
        public List<DiscountResult> GetSaleDiscountByMannul(Context ctx, DiscountArgs discountArg)
        {
            List<DiscountResult> resultlist=new List<DiscountResult>();
            // Returns an empty list when there are no detail rows or none has a positive
            // MaterialId; for example, rows with MaterialId 0 and -1 give an empty result without
            // calling the price service.
            if (discountArg.DiscountDetailArg == null || !discountArg.DiscountDetailArg.Any() || !discountArg.DiscountDetailArg.Any(pda => pda.MaterialId>0))
            {
                return resultlist.ToList();
            }

            long lSaleOrgId = discountArg.SaleOrgId;
            bool bPara_GetSaleDiscountDirectly = false;
            // The direct-discount profile is read only for a positive organization id; otherwise
            // the flag stays false.
            if (lSaleOrgId > 0)
            {
                CommonService commonService = new CommonService();
                object para_GetSaleDiscountDirectively = commonService.GetSystemProfile(ctx, lSaleOrgId, "SAL_SystemParameter", "GetSaleDiscountDirectly", false);              
                // A null profile value counts as false; any other value goes through
                // Convert.ToBoolean.
                bPara_GetSaleDiscountDirectly = para_GetSaleDiscountDirectively != null && Convert.ToBoolean(para_GetSaleDiscountDirectively);

            }

            resultlist =
                (new SalePriceService()).GetSalDiscountResultArray(ctx, discountArg, bPara_GetSaleDiscountDirectly).ToList();
            return resultlist.ToList();
        }

        /// <summary>
        /// 自动获取折扣，包括先通过获取折扣单或定价单，再通过折扣单或者定价单获取折扣（包列表页）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="discountArg"></param>
        /// <param name="para_GetSaleDiscountDirectly"></param>
        /// <param name="saleOrgId"></param>
        /// <returns></returns>
        public List<DiscountResult> GetSaleDiscountByAuto(Context ctx, List<GetDiscountArgs> discountArg,
            bool para_GetSaleDiscountDirectly, long saleOrgId, bool para_SOAutoManualPrice)
        {
            List<DiscountResult> resultlist=new List<DiscountResult>();
            // Unlike the manual path, empty input returns null rather than an empty list, and so
            // does finding no matching discount list, so callers must check for null.
            if (discountArg == null || discountArg.Count == 0)
                return null;
            //循环获取折扣（暂只查询一个单据类型下的单据）——处理的时候采用循环多次获取折扣的方案
            //1.获取单据类型的所有折扣政策（根据单据类型过滤）——从该集合中取一条折扣单，进行检验是否满足是否能够获取折扣（根据商品过滤(折扣方案中的商品过滤还是只取折扣方案中的物料或物料组)和根据业务范围(已审核)过滤）
            DynamicObjectCollection useDiscountLists = GetAllUseableDiscountList(ctx, discountArg, saleOrgId,
                para_SOAutoManualPrice);

            if (useDiscountLists == null || useDiscountLists.Count == 0)
                return null;

            // index counts the lists actually processed. Null entries skip the increment, so the
            // remaining-rows check is left out only before the first real list.
            int index = 1;
            foreach (DynamicObject obj in useDiscountLists)
            {
                if (obj == null)
                    continue;
                // From the second processed list on, the loop stops once every row with a material
                // already has a discount; with three lists where the first covers all rows, the
                // second and third are never asked.
                if (index>1)
                {
                    //判断现有的集合中，还有不能取折扣的物料，如果集合中的物料都不能折扣，则直接跳出循环
                    if (!ExistsNoGetDiscountEntryRow(discountArg))
                        break;
                }
                //2.从获取到的折扣单集合中获取折扣（一次取一个折扣单，获取到折扣后，也可能部分行获取折扣）
                long discountListId = Convert.ToInt64(obj["Id"]);
                // Rows already flagged IsGetDiscount are filtered out inside this call, so each
                // list is asked only about rows that no earlier, newer list has covered.
                List<DiscountResult> result = DoGetSaleDiscountAction(ctx, discountListId, discountArg,
                    para_GetSaleDiscountDirectly, para_SOAutoManualPrice);
                //3.从获取折扣方法返回的数据集(result)中，取出不能获取的的数据集合，返回继续下次调用折扣方法(该result中只包含可以获取折扣的集合)
                foreach (DiscountResult discountResult in result)
                {
                    if (discountResult == null)
                        continue;
                    int drow = discountResult.Row;
                    // Results are matched back to input rows by Row, and a result whose Row is not
                    // among the inputs is dropped. FirstOrDefault means that if two inputs shared
                    // a Row, only the first would be updated.
                    GetDiscountArgs dis = discountArg.Where(x => x.Row == drow).FirstOrDefault();
                    if (dis == null)
                        continue;   
                    // Only a strictly positive TotalDiscount counts. Such a result is kept and its
                    // row is flagged so later lists skip it; a zero result is discarded and the
                    // row stays open for the next list.
                    if (discountResult.TotalDiscount > 0)
                    {
                        resultlist.Add(discountResult);
                        dis.IsGetDiscount = true;
                    }
                    else
                    {
                        dis.IsGetDiscount = false;
                    }
                }

                ++index;
            }
            // Results are ordered by list, and within each list in the order SalePriceService
            // returned them.
            return resultlist;
        }

        /// <summary>
        /// Turns the still-open input rows into one DiscountArgs for a single discount list and
        /// asks SalePriceService for the discounts. Bill date and sale organization are taken from
        /// the first input row and stand for all rows.
        /// </summary>
        private List<DiscountResult> DoGetSaleDiscountAction(Context ctx, long discountListId,
            List<GetDiscountArgs> discountArg, bool para_GetSaleDiscountDirectly, bool para_SOAutoManualPrice)
        {
            List<DiscountResult> resultlist=new List<DiscountResult>();
            DiscountArgs actionArg=new DiscountArgs();
            // A list id of 0 returns null rather than an empty list.
            if (discountListId == 0)
                return null;
            bool isfree = false;//是否赠品
            actionArg.DiscountListId = discountListId;
            actionArg.BillDate = discountArg[0].Date;
            actionArg.SaleOrgId = discountArg[0].SaleOrgId;
            List<DiscountDetailArg> discountDetailArg=new List<DiscountDetailArg>();

            #region 并发循环获取折扣数据
            //并发操作
            //加锁同步，避免数据之前错乱
            object syncRoot = new object();
            // Rows are mapped on up to five threads, so the order in which details land in
            // discountDetailArg is not fixed; the Row field is what ties each result back to its
            // input.
            ParallelOptions parallelOptions = new ParallelOptions(){MaxDegreeOfParallelism = 5};
            Parallel.ForEach(discountArg, parallelOptions, arg =>
            {
                // Null rows, rows without a material and rows already discounted by an earlier
                // list are skipped.
                if (arg == null || arg.MaterialId == 0 || arg.IsGetDiscount)
                    return;
                DiscountDetailArg discountDetail = new DiscountDetailArg();
                discountDetail.Row = arg.Row;
                discountDetail.MaterialId = arg.MaterialId;
                // With a loaded material object, the master id, sale price unit and material group
                // are read from it; without one, the plain id fields on the argument are used
                // instead.
                if (arg.Material != null)
                {
                    discountDetail.MaterialMasterId = arg.Material == null
                        ? 0
                        : Convert.ToInt64(arg.Material[FormConst.MASTER_ID]);
                    //销售价格系数****
                    if (arg.Material.DynamicObjectType.Properties.Contains("MaterialSale"))
                    {
                        DynamicObjectCollection materialSaleObjects =
                            arg.Material["MaterialSale"] as DynamicObjectCollection;
                        // Only the first MaterialSale entry is read for the sale price unit.
                        DynamicObject materialSaleObject = materialSaleObjects[0];
                        long saleUnitId = Convert.ToInt64(((DynamicObject) materialSaleObject["SalePriceUnitId"])["Id"]);
                        discountDetail.MaterialPriceUnitId = saleUnitId;
                    }

                    //物料属性信息*****
                    if (arg.Material.DynamicObjectType.Properties.Contains("MaterialGroup_Id"))
                    {
                        discountDetail.MaterialGroupId = Convert.ToInt64(arg.Material["MaterialGroup_Id"]);
                    }
                }
                else
                {
                    discountDetail.MaterialMasterId = arg.MasterId;
                    discountDetail.MaterialPriceUnitId = arg.PriceUnitId;
                    discountDetail.MaterialGroupId = arg.MaterialGroupId;
                }

                discountDetail.AuxProp = arg.AuxProp; //辅助属性
                // AuxPropId is 0 when no auxiliary property object is set.
                discountDetail.AuxPropId = arg.AuxProp == null ? 0 : Convert.ToInt64(arg.AuxProp["Id"]); //辅助属性Id
                discountDetail.UnitId = arg.UnitId; //单位
                discountDetail.Qty = arg.Qty; //数量
                discountDetail.BomId = arg.BomId;
                discountDetail.Lot = arg.Lot; //批号
                discountDetail.AllAmount = arg.AllAmount; //折扣金额
                // In the automatic/manual pricing mode, each entry carries its own row's price
                // list id.
                if (para_SOAutoManualPrice)
                //销售自动手动定价源单含订单取获取折扣时，定价方案单据体上取价目表ID
                    discountDetail.EntryPriceListId = arg.PriceListId;

                // List<T> is not thread safe, so adding under syncRoot keeps concurrent adds from
                // corrupting it. isfree is one variable shared by all threads, which is why it is
                // written and read only inside the lock. Free-gift rows are left out here.
                lock (syncRoot)
                {
                    //销售价格系数****
                    isfree = arg.IsFree;
                    //物料属性信息*****
                    if (discountDetail.MaterialId != 0 && !isfree)
                        discountDetailArg.Add(discountDetail);
                }
                return;
            });

            if (discountDetailArg.Any())
            {
                actionArg.DiscountDetailArg.AddRange(discountDetailArg);
            }
            #endregion
            // If every row was skipped or was a gift, an empty list comes back without calling the
            // price service, and the caller's loop then updates no rows.
            if (actionArg.DiscountDetailArg == null || !actionArg.DiscountDetailArg.Any()||!actionArg.DiscountDetailArg.Any(pda => pda.MaterialId > 0))
                return resultlist;
            resultlist =
                (new SalePriceService()).GetSalDiscountResultArray(ctx, actionArg,
                    para_GetSaleDiscountDirectly).ToList();
            return resultlist;
        }

        /// <summary>
        /// Builds and runs the query that lists candidate discount lists for the rows. It returns
        /// Id, DiscountObject, number, currency and use organization, ordered newest effective date
        /// first, with ties broken by the higher FID first.
        /// </summary>
        private DynamicObjectCollection GetAllUseableDiscountList(Context ctx, List<GetDiscountArgs> discountArg, long lSaleOrgId, bool para_SOAutoManualPrice)
        {
            DynamicObjectCollection result = null;
            List<SelectorItemInfo> fields = new List<SelectorItemInfo>();
            List<SqlParam> parasList = new List<SqlParam>();
            SelectorItemInfo selId = new SelectorItemInfo("FID");
            selId.PropertyName = "Id";
            SelectorItemInfo selDiscountObjectType = new SelectorItemInfo("FDiscountObject");
            selDiscountObjectType.PropertyName = "DiscountObject";
            fields.Add(selId);
            fields.Add(selDiscountObjectType);
            fields.Add(new SelectorItemInfo("FNumber"));
            fields.Add(new SelectorItemInfo("FCurrencyId"));
            fields.Add(new SelectorItemInfo("FUseOrgId"));

            StringBuilder filter = new StringBuilder();
            // Base filter: audited lists (status C) whose use organization is the sale
            // organization, or that were issued to it.
            filter.AppendLine(
                " FDocumentStatus='C' And (FUseOrgId=@SaleOrgId or Exists(Select 1 From T_SAL_DISCOUNTLIST_ISSUE issue Where FID=issue.FID And issue.FIssueOrgId=@SaleOrgId))");
            parasList.Add(new SqlParam("@SaleOrgId", KDDbType.Int64, lSaleOrgId));
            // The price list restriction applies only outside the automatic/manual pricing mode. A
            // list passes when it is bound to the chosen price list or has no non-zero price list
            // binding at all.
            if (!para_SOAutoManualPrice)
            {
                //存在定价方案时，需要做价目表处理（折扣行上如果有价目表，则需要定位对应价目表，如果不存在，则需要获取不限定价目表）
                List<long> priceListIds = discountArg.Select(p => p.PriceListId).Distinct().ToList();
                // Only the first distinct PriceListId of the rows is used; for example, rows with
                // price lists 7, 7, 9 give 7.
                long priceListId = priceListIds.Any() ? priceListIds[0] : 0;
                if (priceListId > 0)
                {
                    filter.AppendLine(
                        " AND (FID in (SELECT FID FROM T_SAL_DISAPPLYPRICELIST WHERE FPRICELISTID=@PriceListId) OR FID not in (SELECT FID FROM T_SAL_DISAPPLYPRICELIST WHERE FPRICELISTID<>0))");
                    parasList.Add(new SqlParam("@PriceListId", KDDbType.Int64, priceListId));
                }
            }

            // Material narrowing is added only for a single row; with several rows, any list that
            // passes the other filters is a candidate.
            if (discountArg.Count == 1)
            {
                DynamicObject objmaterial = discountArg[0].Material;
                long MaterialId = objmaterial == null ? 0 : Convert.ToInt64(objmaterial["MsterId"]);

                // This clause opens a parenthesis that the material group clause below closes, so
                // the two appends must stay together. A list matches when one of its entries names
                // a material with the same master id, or names the row's group or one of its
                // parent groups.
                filter.AppendLine(
                    " And (Exists (Select 1 From T_SAL_DISCOUNTLISTENTRY en inner join T_BD_Material mat ON en.FMaterialId=Mat.FMaterialId WHERE FID=en.FID and MAT.FMasterId=@MasterId)");
                parasList.Add(new SqlParam("@MasterId", KDDbType.Int64, MaterialId));

                //取当前使用的物料组及所有父物料组ID
                long lMATERIALGROUPID = discountArg[0].MaterialGroupId;
                //物料属性信息*****
                List<long> lGroupIDList = new List<long>();
                // The row's own group id is always in the list, even when it is 0, so the IN list
                // is never empty.
                lGroupIDList.Add(lMATERIALGROUPID);
                if (lMATERIALGROUPID > 0)
                {
                    string sql =
                        @"select FID,FFULLPARENTID from T_BD_MATERIALGROUP MG where MG.FID = @FID;";
                    SqlParam[] param = new SqlParam[]{
                        new SqlParam("@FID", KDDbType.Int64, lMATERIALGROUPID)
                        };
                    // Looks up the group's full parent path; when no group row comes back, only
                    // the group itself is used.
                    DynamicObjectCollection t_MaterialGroups = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, param);
                    if (t_MaterialGroups != null)
                    {
                        foreach (DynamicObject t_MaterialGroup in t_MaterialGroups)
                        {
                            string fullParentId = Convert.ToString(t_MaterialGroup["FFULLPARENTID"]);
                            // FFULLPARENTID is split on dots and each non-blank segment is parsed
                            // as a parent group id, so a value like ".3.8" would add 3 and 8. A
                            // segment that is not a number makes Convert.ToInt64 throw.
                            string[] parentGroupArray = fullParentId.Split('.');
                            foreach (string parentID in parentGroupArray)
                            {
                                if (!string.IsNullOrWhiteSpace(parentID))
                                {
                                    long parentGroup = Convert.ToInt64(parentID);
                                    lGroupIDList.Add(parentGroup);
                                }
                            }
                        }
                    }
                }
                // The group ids are long values joined into the SQL text, not passed as
                // parameters.
                filter.AppendLine(
                    string.Format(" OR EXISTS (SELECT 1 FROM T_SAL_DISCOUNTLISTENTRY en WHERE FID = en.FID AND en.FMATERIALGROUPID in ({0})))", string.Join(",", lGroupIDList)));

            }
            
            // The customer, sales staff, currency and date filters are built from the first row
            // only, and they add their parameters to the same parasList.
            string pricDistlistFilter = GetPriceDiscListFilter(discountArg[0], ctx, parasList);
            // The fragment is appended only when it is longer than one character.
            filter.AppendLine(pricDistlistFilter.Length > 1 ? " And " + pricDistlistFilter : "");
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter
            {
                FormId = "BD_SAL_DiscountList",
                FilterClauseWihtKey = filter.ToString(),
                SelectItems = fields,
                OrderByClauseWihtKey = " FEFFECTIVEDATE DESC,FID DESC "
            };

            // The query runs through the platform IQueryService with the parameters gathered by
            // all the filter builders.
            IQueryService service = ServiceHelper.GetService<IQueryService>();

            result = service.GetDynamicObjectCollection(ctx, paremeter, parasList);
            return result;
        }

        /// <summary>
        /// Copies the first row's customer, sales staff, currency and organization values into
        /// SalePriceFilterArgs; PriceListId is not set here.
        /// </summary>
        private string GetPriceDiscListFilter(GetDiscountArgs discountArg, Context ctx, List<SqlParam> paras)
        {
            SalePriceFilterArgs filterArgs = new SalePriceFilterArgs();
            filterArgs.CurrencyId = discountArg.SettleCurrId;
            filterArgs.SaleGroupId = discountArg.SaleGroupId;
            filterArgs.SalerId = discountArg.SalerId;
            filterArgs.DeptId = discountArg.SaleDeptId;
            filterArgs.CustTypeId = discountArg.CustTypeId;
            filterArgs.OrgId = discountArg.SaleOrgId;
            filterArgs.SOAutoManualPrice = discountArg.SOAutoManualPrice; //是否销售自动手动定价
            // Round-tripping the date through its short string form drops the time of day, so the
            // date comparisons later work on whole days.
            string billDate = Convert.ToDateTime(discountArg.Date).ToShortDateString();
            filterArgs.BillDate = Convert.ToDateTime(billDate);
            filterArgs.CustId = discountArg.CustId;
            return GetSalPriceListFilter(ctx, filterArgs, paras);
        }

        /// <summary>
        /// 获取价目表过滤条件
        /// </summary>
        /// <remarks>
        /// 匹配条件：（这个匹配条件SQL无法实现，我们需要转为取出匹配成功的价格方案）
        /// 1.匹配指定限制 （4种情况）
        /// 2.匹配币别
        /// 3.匹配生效日期
        /// 4.匹配失效日期
        /// 5.匹配价目表
        /// 6.已经审核
        /// </remarks>
        /// <param name="args"></param>
        /// <returns></returns>
        private string GetSalPriceListFilter(Context ctx, SalePriceFilterArgs args, List<SqlParam> paras)
        {
            //获取客户信息匹配的过滤条件
            string discountFilter = GetDiscountFilterSql(ctx, args, paras);
            // discountFilter is used as a format string with no arguments. Any brace in it, or in
            // the fragments below, would be read as a format item and throw a FormatException
            // unless doubled.
            StringBuilder filter = new StringBuilder();
            filter.AppendFormat(discountFilter);
            long pricelist = args.PriceListId;
            //价格折扣单使用价目表，不处理价目表。SOAutoManualPrice--是否销售自动手动定价单 
            if (pricelist != 0 && !args.SOAutoManualPrice)
            {
                filter.AppendFormat(
                    " AND (FID in (SELECT FID FROM T_SAL_DISAPPLYPRICELIST WHERE FPRICELISTID=@PriceListId) OR FID not in (SELECT FID FROM T_SAL_DISAPPLYPRICELIST WHERE FPRICELISTID<>0))");
                paras.Add(new SqlParam("@PriceListId", KDDbType.Int64, pricelist));
            }

            long lcurrency = args.CurrencyId;
            filter.AppendFormat(" AND FCURRENCYID=@CurrencyId ");
            paras.Add(new SqlParam("@CurrencyId", KDDbType.Int64, lcurrency));
            // A list is in date when its effective date is on or before the bill date and its
            // expiry date is on or after it. Both bounds are inclusive, so a list that expires on
            // the bill date still applies.
            filter.AppendFormat(" AND FEFFECTIVEDATE <=@EffectiveDate");
            paras.Add(new SqlParam("@EffectiveDate", KDDbType.Date, args.BillDate));
            filter.AppendFormat(" AND FEXPIRYDATE >=@ExpiryDate");
            paras.Add(new SqlParam("@ExpiryDate", KDDbType.Date, args.BillDate));
            filter.AppendFormat(" AND FForbidStatus='A' ");//不禁用
            return filter.ToString();
        }

        /// <summary>
        /// 检验是否符合客户过滤
        /// 1,根据客户限制在取销售价格
        ///  A当价格单上限制类型=客户,同时价格单上客户=销售发票上客户   
        ///  B当价格单上限制类型=客户，同时客户=客户类型,同时客户类型=销售发票上客户  
        /// 2根据客户的销售员和销售部门取
        ///  A当价格单上根据销售员和部门定价，同时部门=客户的销售部门，
        ///  B当价格单上限制类型=销售员+客户，同时客户上的销售员和销售单价上的销售员相同，同时客户和价格上的客户相同
        ///  C当价格单上限制类型=销售组，同时销售组=客户的销售组
        ///  D当价格单上限制类型=销售员，同时销售员=客户信息上的销售员
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static string GetDiscountFilterSql(Context ctx, SalePriceFilterArgs args, List<SqlParam> paras)
        {
            // Builds an EXISTS clause over a UNION ALL of the discount-list ids a list may match.
            // Lists with neither a customer nor a salesman limit always qualify, and each further
            // branch is added only when its key value is non-zero.
            StringBuilder sb = new StringBuilder();
            //公共有关参数

            long currencyid = args.CurrencyId; //币别
            long deptid = args.DeptId; //部门
            long orgId = args.OrgId; //销售组织

            long custId = args.CustId; //客户
            string custTypeId = args.CustTypeId; //客户类型

            long saleGroupid = args.SaleGroupId; //销售组
            long salesmanid = args.SalerId; //销售员

            sb.AppendLine(" Exists (SELECT 1 FROM (");
            // A blank ' ' in FLIMITCUSTOMER and FLIMITSALESMAN means no limit. In the branches
            // below, FLIMITCUSTOMER 1 matches customers and 2 matches customer types, while
            // FLIMITSALESMAN 3 matches departments, 2 matches sale groups and 1 matches salesmen.
            sb.AppendLine("SELECT FID FROM T_SAL_DISCOUNTLIST WHERE FLIMITCUSTOMER=' ' AND FLIMITSALESMAN=' '");

            //1根据客户限制取折扣,不可同时根据子客户、客户资质匹配
            if (custId!=0)
            {
                //处理客户限制1：限制在客户的折扣，过滤客户ID（可以再优化）
                sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYCUSTOMER t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER='1' AND t1.FLIMITSALESMAN=' ' \r\n      AND t2.FCUSTID in (SELECT t1.FCUSTID from t_bd_customer t1\r\n                                join (SELECT fmasterid from t_bd_customer WHERE FCUSTID=@CustId) t2 on t1.fmasterid=t2.fmasterid)");

                // The customer match takes every customer row that shares the given customer's
                // fmasterid, so all copies of one master customer match.
                paras.Add(new SqlParam("@CustId", KDDbType.Int64, custId));
                //处理客户限制2：过滤客户类型
                sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYCUSTOMER t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER='2' AND t1.FLIMITSALESMAN=' ' \r\n      AND t2.FCustTypeID=@CustTypeID");
                // The customer type branch is built only inside the customer check, so a type
                // without a customer id adds nothing. The type id is passed as a string.
                paras.Add(new SqlParam("@CustTypeID", KDDbType.String, custTypeId));
            }

            //2a 根据销售部门限制取折扣
            if (deptid != 0)
            {
                //限制部门
                sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER=' ' AND t1.FLIMITSALESMAN='3' \r\n      AND t2.FDEPTID in (SELECT t1.FDEPTID from T_BD_DEPARTMENT t1\r\n                                join (SELECT fmasterid from T_BD_DEPARTMENT WHERE FDEPTID=@DepId) t2 on t1.fmasterid=t2.fmasterid)");
                // Departments match the same way, by sharing the given department's fmasterid.
                paras.Add(new SqlParam("@DepId", KDDbType.Int64, deptid));
                //限制部门+客户、客户类型
                if (custId != 0)
                {
                    sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER='1' AND t1.FLIMITSALESMAN='3' \r\n      AND t2.FDEPTID in (SELECT t1.FDEPTID from T_BD_DEPARTMENT t1\r\n                                join (SELECT fmasterid from T_BD_DEPARTMENT WHERE FDEPTID=@FDepId) t2 on t1.fmasterid=t2.fmasterid)\r\n      AND t1.FID in (SELECT FID FROM T_SAL_DISAPPLYCUSTOMER WHERE FCustID in (select t1.fcustId from t_bd_customer t1\r\n                               INNER join (select fmasterid from t_bd_customer where FCUSTID=@FCustId) t2 on t1.fmasterid=t2.fmasterid))");
                    sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER='2' AND t1.FLIMITSALESMAN='3' \r\n      AND t2.FDEPTID in (SELECT t1.FDEPTID from T_BD_DEPARTMENT t1\r\n                                join (SELECT fmasterid from T_BD_DEPARTMENT WHERE FDEPTID=@FDepId) t2 on t1.fmasterid=t2.fmasterid)\r\n      AND t1.FID in (SELECT FID FROM T_SAL_DISAPPLYCUSTOMER WHERE FCustTypeID=@FCustTypeID)");
                    // All branches share one parameter list, so each uses distinct names (@CustId,
                    // @FCustId, @FFCustId, @FFFCustId) to keep them apart. @FDepId is added once
                    // and serves both clauses above.
                    paras.Add(new SqlParam("@FDepId", KDDbType.Int64, deptid));
                    paras.Add(new SqlParam("@FCustId", KDDbType.Int64, custId));
                    paras.Add(new SqlParam("@FCustTypeID", KDDbType.String, custTypeId));
                }
            }

            //2b 根据销售组限制取折扣
            if (saleGroupid != 0)
            {
                //限制组
                sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER=' ' AND t1.FLIMITSALESMAN='2' \r\n      AND t2.FSALEGROUPID=@SalegroupId");
                // Sale groups match by their id directly, without the master-id widening used for
                // customers and departments.
                paras.Add(new SqlParam("@SalegroupId", KDDbType.Int64, saleGroupid));
                //限制销售组+客户、客户类型
                if (custId != 0)
                {
                    sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER='1' AND t1.FLIMITSALESMAN='2' \r\n      AND t2.FSALEGROUPID=@FSalegroupId\r\n      AND t1.FID in (SELECT FID FROM T_SAL_DISAPPLYCUSTOMER WHERE FCustID in (select t1.fcustId from t_bd_customer t1\r\n                               INNER join (select fmasterid from t_bd_customer where FCUSTID=@FFCustId) t2 on t1.fmasterid=t2.fmasterid))");
                    sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER='2' AND t1.FLIMITSALESMAN='2' \r\n      AND t2.FSALEGROUPID=@FSalegroupId\r\n      AND t1.FID in (SELECT FID FROM T_SAL_DISAPPLYCUSTOMER WHERE FCustTypeID=@FFCustTypeID)");
                    // @FSalegroupId is added once and serves both clauses above.
                    paras.Add(new SqlParam("@FSalegroupId", KDDbType.Int64, saleGroupid));
                    paras.Add(new SqlParam("@FFCustId", KDDbType.Int64, custId));
                    paras.Add(new SqlParam("@FFCustTypeID", KDDbType.String, custTypeId));
                }
            }

            //2c 根据销售员限制取折扣
            if (salesmanid != 0)
            {
                //只取销售员关联的员工的主数据
                sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER=' ' AND t1.FLIMITSALESMAN='1' \r\n            AND t2.FSALERID IN (SELECT S.FID from  V_BD_SALESMAN S \r\n                            INNER JOIN T_BD_STAFF ST ON S.FSTAFFID =ST.FSTAFFID \r\n                            INNER JOIN (SELECT SALER.FID,STAFF.FSTAFFID,STAFF.FPERSONID FROM V_BD_SALESMAN SALER \r\n                                        INNER JOIN T_BD_STAFF STAFF ON SALER.FSTAFFID=STAFF.FSTAFFID WHERE SALER.FID=@SalerId) \r\n                            SS  ON ST.FPERSONID=SS.FPERSONID)");

                // A salesman limit matches any salesman whose staff record belongs to the same
                // person as the given salesman.
                paras.Add(new SqlParam("@SalerId", KDDbType.Int64, salesmanid));

                //限制客户+客户类型
                if (custId != 0)
                {
                    sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER='1' AND t1.FLIMITSALESMAN='1' \r\n      AND t2.FSALERID IN (SELECT S.FID from  V_BD_SALESMAN S \r\n                            INNER JOIN T_BD_STAFF ST ON S.FSTAFFID =ST.FSTAFFID \r\n                            INNER JOIN (SELECT SALER.FID,STAFF.FSTAFFID,STAFF.FPERSONID FROM V_BD_SALESMAN SALER \r\n                                        INNER JOIN T_BD_STAFF STAFF ON SALER.FSTAFFID=STAFF.FSTAFFID WHERE SALER.FID=@FSalerId) \r\n                            SS  ON ST.FPERSONID=SS.FPERSONID\r\n                         )\r\n      AND t1.FID in (SELECT FID FROM T_SAL_DISAPPLYCUSTOMER WHERE FCustID in (select t1.fcustId from t_bd_customer t1\r\n                              INNER join (select fmasterid from t_bd_customer where FCUSTID=@FFFCustId) t2 on t1.fmasterid=t2.fmasterid))");
                    sb.AppendLine(" UNION ALL\r\nSELECT t1.FID FROM T_SAL_DISCOUNTLIST t1\r\nINNER JOIN T_SAL_DISAPPLYSALESMAN t2 on t1.FID=t2.FID\r\nWHERE t1.FLIMITCUSTOMER='2' AND t1.FLIMITSALESMAN='1' \r\n      AND t2.FSALERID IN (SELECT S.FID from  V_BD_SALESMAN S \r\n                            INNER JOIN T_BD_STAFF ST ON S.FSTAFFID =ST.FSTAFFID \r\n                            INNER JOIN (SELECT SALER.FID,STAFF.FSTAFFID,STAFF.FPERSONID FROM V_BD_SALESMAN SALER \r\n                                        INNER JOIN T_BD_STAFF STAFF ON SALER.FSTAFFID=STAFF.FSTAFFID WHERE SALER.FID=@FSalerId) \r\n                            SS  ON ST.FPERSONID=SS.FPERSONID\r\n                         )\r\n      AND t1.FID in (SELECT FID FROM T_SAL_DISAPPLYCUSTOMER WHERE FCustTypeID=@FFFCustTypeID)");
                    // @FSalerId is added once and serves both clauses above.
                    paras.Add(new SqlParam("@FSalerId", KDDbType.Int64, salesmanid));
                    paras.Add(new SqlParam("@FFFCustId", KDDbType.Int64, custId));
                    paras.Add(new SqlParam("@FFFCustTypeID", KDDbType.String, custTypeId));
                }
            }

            // Closes the union and the EXISTS opened at the start, tying each candidate id to
            // t0.FID, the outer query's discount list id.
            sb.AppendLine(") FilterTemp where FilterTemp.FID=t0.FID) ");
            return sb.ToString();
        }

        /// <summary>
        /// Returns true as soon as one row has a positive MaterialId and no discount yet. Rows
        /// without a material never count as open, so an empty list, or one made only of such rows,
        /// returns false.
        /// </summary>
        private static bool ExistsNoGetDiscountEntryRow(List<GetDiscountArgs> discountArg)
        {
            bool b = false;
            bool isGetDiscount = false;
            long materialId = 0;
            for (int index = 0; index < discountArg.Count; index++)
            {
                DynamicObject objmaterial = discountArg[index].Material;
                materialId = discountArg[index].MaterialId;
                isGetDiscount = discountArg[index].IsGetDiscount;

                if (materialId > 0 && !isGetDiscount)
                {
                    b = true;
                    break;
                }
            }
            return b;
        }


    }
}
