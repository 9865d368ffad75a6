/*
 * Works out purchase prices and purchase discounts for the rows of a bill. For prices, price lists
 * are loaded once by id. Each row then gets the first list whose entries match its material, date,
 * unit and quantity, filtered by auxiliary property, and that entry is mapped into a PriceResult.
 * For discounts, one discount list is loaded. Each row's entries are chosen either by material or
 * by material type, and applied one after another to the row's running amount to build per-entry
 * details and totals. Both methods return one result per input row, or an empty list when no list
 * is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.SCM.Args;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using IxbeNo.SCM.Core;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.App;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;

namespace IxbeNo.SCM.App.Core
{
    public partial class PriceService : IPriceService
    {
        /// <summary>
        /// Returns one PriceResult per entry of priceArg.PriceDetailArg, in input order. Rows with
        /// no matching price entry still get a result, with zero prices and IsTakePriceList false.
        /// </summary>
        public List<PriceResult> GetPurPriceArray(Context ctx, PriceArgs priceArg)
        {
            List<PriceResult> resultList = new List<PriceResult>();
            PriceResult result = new PriceResult();
            List<long> priceListIds = priceArg.PriceListIds;
            DateTime billDate = priceArg.BillDate;
            // Every row is matched against this one array, so the price lists are fetched once
            // rather than per row.
            DynamicObject[] pricelistarray = GetPurPriceList(ctx, priceListIds);
            // With no price lists found, no row results are built and the returned list is empty,
            // not one zero-priced result per row.
            if (pricelistarray != null && pricelistarray.Count() > 0)
            {
                 // These three are filled by reference inside GetPriceItem and describe the price
                 // list the matched entry came from. They are declared outside the loop, so they
                 // keep the previous row's values until GetPriceItem overwrites them. They are
                 // only read when an entry was found.
                 string billNO= string.Empty;
                 bool includeTax = false;
                 long currencyId = 0;
                DynamicObject item = null;
                IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
                foreach (PriceDetailArg priceDetailArg in priceArg.PriceDetailArg)
                {
                    result = new PriceResult();
                    result.Row = priceDetailArg.Row;
                    long ourUnitId = priceDetailArg.UnitId;
                    long materialID = priceDetailArg.MaterialId;
                    // The sign of the quantity is dropped, so a row with quantity -5 is priced the
                    // same as one with 5. GetPriceItem does the same for its quantity-range test.
                    decimal materialQty = Math.Abs(priceDetailArg.Qty);
                    // Stays 1, so the divisions below by ratioQty leave the price unchanged; only
                    // PriceRatio scales it.
                    decimal ratioQty = 1M;
                    // Returns the chosen price list entry or null, and sets includeTax, currencyId
                    // and billNO from the price list it searched last.
                    item = this.GetPriceItem(ctx, priceDetailArg, pricelistarray, billDate, ref includeTax, ref  currencyId, ref billNO);
                    if (item != null)
                    {
                        decimal taxRate = Convert.ToDecimal(item["TaxRate"]);
                        long priceUnitId = Convert.ToInt64(item["UnitId_Id"]);
                       
                        //此处不进行单位换算
                        result.PriceRatio = Convert.ToDecimal(item["Pricecoefficient"])==0 ? 1:Convert.ToDecimal(item["Pricecoefficient"]);
                        // The list's tax-included flag decides which bill field the price drives
                        // and which stored price becomes DefaultPrice. DefaultPrice keeps the
                        // undivided value, while Price and TaxPrice below are per price unit.
                        if (includeTax)
                        {

                            result.CoreFieldKey = "FTaxPriceKey";
                            result.DefaultPrice = Convert.ToDecimal(item["TaxPrice"]);
                        }
                        else
                        {
                            result.CoreFieldKey = "FPriceKey";
                            result.DefaultPrice = Convert.ToDecimal(item["Price"]);
                        }
                        result.BillNO = billNO;
                        result.BillRowNO = Convert.ToInt64(item["Seq"]);
                        // The stored price is divided by the price coefficient, which was replaced
                        // by 1 when it was zero to avoid dividing by zero. Example: Price 120 with
                        // coefficient 12 gives 120 / 12 / 1 = 10.
                        result.Price= Convert.ToDecimal(item["Price"])/result.PriceRatio/ratioQty;
                        result.TaxPrice = Convert.ToDecimal(item["TaxPrice"])/ result.PriceRatio / ratioQty;
                        result.UpperPrice = Convert.ToDecimal(item["UpPrice"]);
                        result.LowerPrice = Convert.ToDecimal(item["DownPrice"]);
                        // Read from the unit reference object, so the entry is expected to carry a
                        // loaded UnitId reference.
                        result.PriceUnitId = Convert.ToInt64((item["UnitId"] as DynamicObject)["Id"]);
                        result.TaxRate = taxRate;
                        result.IsIncludedTax = includeTax;
                        result.CurrencyId = currencyId;
                        result.IsTakePriceList = true;
                    }
                    else
                    {
                        // No entry matched, so the row reports zero prices and a ratio of 1. The
                        // row's own unit is used as the price unit so callers still get a unit.
                        result.BillNO = string.Empty;
                        result.BillRowNO = 0;
                        result.Price = 0;
                        result.TaxPrice = 0;
                        result.PriceRatio = 1;
                        result.DefaultPrice = 0;
                        result.UpperPrice = 0;
                        result.LowerPrice = 0;
                        result.PriceUnitId = ourUnitId;
                        result.IsTakePriceList = false;
                    }
                    resultList.Add(result);
                }
            }
            return resultList;
        }
     
        /// <summary>
        /// 获取单个价目表上的价格
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="priceDetailArg"></param>
        /// <param name="pricelistarray"></param>
        /// <param name="billDate"></param>
        /// <param name="IsIncludedTax"></param>
        /// <param name="CurrencyId"></param>
        /// <returns></returns>
        private DynamicObject GetPriceItem(Context ctx, PriceDetailArg priceDetailArg ,DynamicObject[] pricelistarray,DateTime billDate,ref bool IsIncludedTax, ref long CurrencyId, ref string BillNO)
        {
            // Searches the price lists in array order and stops at the first list that has any
            // matching entry. Only that list's entries go on to the auxiliary-property check. If
            // that check rejects all of them, null is returned and later lists are not tried.
            DynamicObject[] purPriceItemArray = null;
            DynamicObject[] priceItemArray = null;
            long materialId = priceDetailArg.MaterialId;
            long materialmsterId = priceDetailArg.MaterialMasterId;
            long auxPropId = priceDetailArg.AuxPropId;
            long unitId = priceDetailArg.UnitId;
            DynamicObject auxProp = priceDetailArg.AuxProp;
            decimal taxRate = priceDetailArg.TaxRate;
            // Absolute value keeps the quantity-range test working for negative (return)
            // quantities.
            decimal materialQty = Math.Abs(priceDetailArg.Qty);
            //查找可用的价目表
            DynamicObject[] priceArray = (from p in pricelistarray
                                          where p["PriceObject"].ToString() == "A"   //只取采购价目表
                                          select p).ToArray<DynamicObject>();
            // The ref outputs are overwritten for every list visited. After a break they therefore
            // describe the list the matching entries came from.
            foreach (DynamicObject pricelist in priceArray)
            {
                BillNO = Convert.ToString((pricelist)["Number"]);
                IsIncludedTax = Convert.ToBoolean((pricelist)["IsIncludedTax"]);
                CurrencyId = Convert.ToInt64((pricelist)["CurrencyID_Id"]);
                DynamicObjectCollection pricelistdetail = (DynamicObjectCollection)pricelist["PriceListEntry"];

                // An entry matches when its material has the row's material master id and billDate
                // falls in [EffectiveDate, ExpiryDate). Its unit must equal the row's unit, it
                // must not be disabled, and the quantity must lie in (FromQty, ToQty], with ToQty
                // 0 meaning no upper limit. Example: quantity 10 matches FromQty 0 / ToQty 10 but
                // not FromQty 10 / ToQty 20. An entry with FromQty 0 never matches quantity 0.
                priceItemArray = (from p in pricelistdetail
                                  where p["MaterialId"] != null && ((DynamicObject)p["MaterialId"])[FormConst.MASTER_ID].ToString() == materialmsterId.ToString()  //按物料
                                  && Convert.ToDateTime(p["EffectiveDate"]) <= billDate && Convert.ToDateTime(p["ExpiryDate"]) > billDate   //有效日期内

                                  && Convert.ToInt64(p["UnitId_Id"]) == unitId//计价单位
                                  && Convert.ToDecimal(p["FromQty"] ) < materialQty 
                                  && (Convert.ToDecimal(p["ToQty"]) >= materialQty || Convert.ToDecimal(p["ToQty"]) == 0)  //按数量区间
                                      && p["DisableStatus"].ToString() != "A"//没有被禁用
                                  select p).ToArray();


                if (priceItemArray != null && Enumerable.Count(priceItemArray) > 0)
                {
                    break;
                }
            }

            // No list had a matching entry, including the case where no list has PriceObject "A".
            if (priceItemArray == null || Enumerable.Count(priceItemArray) == 0)
                return null;

            List<DynamicObject> purPriceItemList = new List<DynamicObject>();
            if (!ObjectUtils.IsNullOrEmpty(priceItemArray))
            {

                foreach (DynamicObject purPriceItem in priceItemArray)
                {
                    // CheckAuxProp decides whether the entry fits the row's auxiliary property;
                    // entries it rejects are dropped.
                    bool purPriceItemFlag = CheckAuxProp(ctx, purPriceItem, auxProp);
                    if (purPriceItemFlag)
                        purPriceItemList.Add(purPriceItem);
                }
            }
            purPriceItemArray = purPriceItemList.ToArray();
            if (purPriceItemArray == null || Enumerable.Count(purPriceItemArray) == 0)
                return null;
            else
            {
                // Prefers the matching entry with the smallest non-zero ToQty, that is the
                // tightest bounded quantity band. An open-ended entry (ToQty 0) is used only when
                // no bounded one matched. Example: for quantity 50, entries with ToQty 0 and ToQty
                // 100 both match, and the ToQty 100 entry is returned.
                var priceItem = purPriceItemArray.OrderBy(p => Convert.ToDecimal(p["toqty"]));
                var priceItembyFilter = priceItem.Where(p => Convert.ToDecimal(p["toqty"]) != 0);
                if (priceItembyFilter != null && Enumerable.Count(priceItembyFilter) > 0)
                    return priceItembyFilter.FirstOrDefault();
                else
                    return priceItem.FirstOrDefault();
            }
        }

        /// <summary>
        /// 按折让表计算每一行的折让
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="discountArg"></param>
        /// <returns></returns>
        public List<DiscountResult> GetPurDiscountArray(Context ctx, DiscountArgs discountArg)
        {
            // Produces one DiscountResult per discount row, but only when the discount list and
            // its entry collection are both present. Otherwise the list comes back empty.
            List<DiscountResult> discountResultList = new List<DiscountResult>();
            DiscountResult discountResult = new DiscountResult();
            DiscountDetailResult discountDetailResult = new DiscountDetailResult();
            long discountListId = discountArg.DiscountListId;

            DateTime billDate = discountArg.BillDate;


            // A single discount list applies to every row, so it is loaded once before the loop.
            DynamicObject discountList = this.GetPurDiscountList(ctx, discountListId); //折让表数据包

            if (discountList != null)
            {
                // Read once per list. "A" selects entries by material; any other value selects
                // them by material type.
                string discountObject = discountList["DISCOUNTOBJECT"].ToString();

                DynamicObjectCollection discountListEntry = (DynamicObjectCollection)discountList["PUR_DISCOUNTLISTENTRY"];//折让列表

                if (discountListEntry != null)
                {
                    foreach (DiscountDetailArg discountDetailArg in discountArg.DiscountDetailArg)
                    {
                        discountResult = new DiscountResult();
                        discountResult.Row = discountDetailArg.Row;

                        long materialId = discountDetailArg.MaterialId;
                        long materialmsterId = discountDetailArg.MaterialMasterId;
                        long auxPropId = discountDetailArg.AuxPropId;
                        DynamicObject auxProp = discountDetailArg.AuxProp;
                        long unitId = discountDetailArg.UnitId;
                        long materialPriceUnitId = discountDetailArg.MaterialPriceUnitId;
                        // The sign is dropped so negative quantities fall in the same quantity
                        // bands as positive ones. Quantity-based price discounts below are also
                        // computed from this positive value.
                        decimal materialQty = Math.Abs(discountDetailArg.Qty);
                        decimal allAmount = discountDetailArg.AllAmount;
                        // allAmount is reduced by each applied entry. This copy keeps the original
                        // row amount for the range tests and for the zero-amount check before
                        // discounts are applied.
                        decimal alloldAmount = allAmount;
                        DynamicObject[] discountEntryArray = null;
                        if (discountObject == "A")//只考虑物料
                        {
                            // Amount-based entries (DISCOUNTACCORDING "B") for the row's material
                            // master, valid on billDate, enabled and of DISCOUNTTYPE "A". The
                            // original amount must lie in (FromQty, ToQty]. Unlike the price
                            // lookup, FromQty 0 and ToQty 0 each mean that bound is open, so
                            // FromQty 0 also matches an amount of 0.
                            DynamicObject[] matItem = (from p in discountListEntry
                                                           where p["MATERIALID"] != null &&((DynamicObject)p["MATERIALID"])[FormConst.MASTER_ID].ToString() == materialmsterId.ToString()
                                                       && Convert.ToDateTime(p["EFFECTIVEDATE"]) <= billDate && Convert.ToDateTime(p["EXPIRYDATE"]) > billDate
                                                       && p["DISABLESTATUS"].ToString() != "A"
                                                       && p["DISCOUNTTYPE"].ToString() == "A"

                                                       && (p["DISCOUNTACCORDING"].ToString() == "B"
                                                            && (Convert.ToDecimal(p["FromQty"]) < alloldAmount || Convert.ToDecimal(p["FromQty"]) == 0)
                                                            && (Convert.ToDecimal(p["ToQty"]) >= alloldAmount || Convert.ToDecimal(p["ToQty"]) == 0)
                                                            ) //按本位币
                                                       select p).ToArray<DynamicObject>();


                            // Quantity-based entries (DISCOUNTACCORDING "A") with the same
                            // material, date, status and type tests. The entry's unit must equal
                            // the row's UnitId, and the absolute quantity must lie in the band,
                            // with 0 on either side meaning open.
                            DynamicObject[] unitItemArray = (from p in discountListEntry
                                                             where p["MATERIALID"] != null && ((DynamicObject)p["MATERIALID"])[FormConst.MASTER_ID].ToString() == materialmsterId.ToString()
                                                             && Convert.ToDateTime(p["EFFECTIVEDATE"]) <= billDate && Convert.ToDateTime(p["EXPIRYDATE"]) > billDate
                                                             && p["DISABLESTATUS"].ToString() != "A"
                                                             && p["DISCOUNTTYPE"].ToString() == "A"

                                                             && (p["DISCOUNTACCORDING"].ToString() == "A" //按数量折扣
                                                                 && ((DynamicObject)p["UnitId"])["Id"].ToString() == unitId.ToString()//计价单位
                                                                 && (Convert.ToDecimal(p["FromQty"]) < materialQty || Convert.ToDecimal(p["FromQty"]) == 0)
                                                                 && (Convert.ToDecimal(p["ToQty"]) >= materialQty || Convert.ToDecimal(p["ToQty"]) == 0)
                                                                )
                                                             select p).ToArray<DynamicObject>();


                            // Quantity-based matches are added first and amount-based ones after.
                            // The later sort by Seq replaces this order.
                            List<DynamicObject> listItem = new List<DynamicObject>();
                            if (unitItemArray != null)
                            {
                                foreach (DynamicObject priItem in unitItemArray)
                                {
                                    bool priItemflag = CheckAuxProp(ctx, priItem, auxProp);
                                    if (priItemflag)
                                        listItem.Add(priItem);
                                }

                                foreach (DynamicObject priItem in matItem)
                                {
                                    bool priItemflag = CheckAuxProp(ctx, priItem, auxProp);
                                    if (priItemflag)
                                        listItem.Add(priItem);
                                }

                                // Orders entries by their Seq on the discount list, ascending.
                                // Nulls compare as equal to anything, and List.Sort is not stable,
                                // so entries with equal Seq may come out in either order.
                                Comparison<DynamicObject> discountComparison = delegate(DynamicObject a, DynamicObject b)
                                {
                                    // 先判空
                                    if (a == null || b == null)
                                    {
                                        return 0;
                                    }
                                    // 对象中的公有字段或属性不为空，则判断它们的值
                                    int seqA = Convert.ToInt32(a["Seq"]);
                                    int seqB = Convert.ToInt32(b["Seq"]);
                                    if (seqA == seqB)
                                    {
                                        return 0;
                                    }

                                    if (seqA > seqB)
                                    {
                                        return 1;
                                    }

                                    return -1;

                                };
                                /* Note:
                                 * Add 把折让方案全部放在一个Item当中
                                 * Sort 是为了按单据体行的序号来排序，Seq在折让方案单据的行
                                 */
                                listItem.Sort(discountComparison);//系统自带的方法排序
                            }


                            // In the material branch, only entries that passed CheckAuxProp are
                            // applied, in Seq order.
                            discountEntryArray = listItem.ToArray();
                        }
                        else
                        {
                            /*
                             * 按物料类型折让
                             */

                            long materialTypemsterId = this.GetMaterialTypeMasterId(ctx, materialId);

                            // Material-type branch: entries for the material type master id found
                            // from the row's material. They may be amount-based or quantity-based,
                            // with the same date, status, type and range tests as the material
                            // branch. These entries skip the auxiliary-property check and the Seq
                            // sort, so they are applied in collection order.
                            discountEntryArray = (from p in discountListEntry
                                                  where p["MATERIALTYPEID"] != null && ((DynamicObject)p["MATERIALTYPEID"])[FormConst.MASTER_ID].ToString() == materialTypemsterId.ToString()
                                                  && Convert.ToDateTime(p["EFFECTIVEDATE"]) <= billDate && Convert.ToDateTime(p["EXPIRYDATE"]) > billDate

                                                  && p["DISABLESTATUS"].ToString() != "A"
                                                  && p["DISCOUNTTYPE"].ToString() == "A"


                                                  && ((p["DISCOUNTACCORDING"].ToString() == "B" 
                                                             && (Convert.ToDecimal(p["FromQty"])< alloldAmount || Convert.ToDecimal(p["FromQty"])==0) 
                                                             && (Convert.ToDecimal(p["ToQty"]) >= alloldAmount || Convert.ToDecimal(p["ToQty"]) == 0)
                                                             )
                                                         || //按本位币
                                                         (p["DISCOUNTACCORDING"].ToString() == "A"//按数量折扣
                                                             && ((DynamicObject)p["UnitId"])["Id"].ToString() == unitId.ToString()//计价单位
                                                             && (Convert.ToDecimal(p["FromQty"]) < materialQty || Convert.ToDecimal(p["FromQty"]) == 0)
                                                             && (Convert.ToDecimal(p["ToQty"]) >= materialQty || Convert.ToDecimal(p["ToQty"]) == 0)
                                                            )
                                                     )
                                                  select p).ToArray<DynamicObject>();
                        }

                        decimal totalDiscount = 0;
                        decimal totalPriceDiscount = 0;                       
                        decimal discountRateSum=0;
                        bool isLast = false;
                        // A row whose original amount is 0 gets no details and zero totals.
                        if (discountEntryArray != null && alloldAmount!= 0)
                        {
                            foreach (DynamicObject discountEntry in discountEntryArray)
                            {
                                discountDetailResult = new DiscountDetailResult();
                                discountDetailResult.DiscountEntryId = Convert.ToInt64(discountEntry["Id"]);
                                discountDetailResult.ComputeMode = Convert.ToString(discountEntry["COMPUTEMODE"]);
                                discountDetailResult.DiscountItem = Convert.ToString(discountEntry["DISCOUNTITEM_Id"]);
                                discountDetailResult.DiscountType = Convert.ToString(discountEntry["DISCOUNTTYPE"]);
                                discountDetailResult.DiscountAccording = Convert.ToString(discountEntry["DISCOUNTACCORDING"]);
                                discountDetailResult.DiscountRate = Convert.ToDecimal(discountEntry["DISCOUNTRATE"]);
                                // Records the running amount entering this entry, which already
                                // reflects all earlier entries of the row.
                                discountDetailResult.AllAmount = allAmount;
                                discountDetailResult.DiscountDirection = Convert.ToString(discountEntry["DISCOUNTDIRECTION"]);
                                decimal discount = 0;
                                decimal priceDiscount = 0;//单价折让
                                if (discountDetailResult.ComputeMode == "A") //折扣率
                                {
                                    // Rate mode takes the percentage of the running amount, so
                                    // several rate entries compound. Example: 1000 with two 10%
                                    // entries in direction "1" gives 100 then 90, ending at 810
                                    // with a total of 190. Any other direction makes the discount
                                    // negative and raises the amount.
                                    discount = discountDetailResult.DiscountDirection == "1" ? allAmount * Convert.ToDecimal(discountEntry["DISCOUNTRATE"]) / 100 : -allAmount * Convert.ToDecimal(discountEntry["DISCOUNTRATE"]) / 100;
                                    if (Enumerable.Count(discountEntryArray) == 1)
                                    {
                                        isLast = true;
                                        discountRateSum = Convert.ToDecimal(discountEntry["DISCOUNTRATE"]);
                                    }
                                }
                                else if (discountDetailResult.ComputeMode == "B")//折让金额
                                {
                                    // Fixed-amount mode applies DISCOUNT as is, positive for
                                    // direction "1" and negative otherwise.
                                    discount = discountDetailResult.DiscountDirection == "1" ? Convert.ToDecimal(discountEntry["DISCOUNT"]) : -Convert.ToDecimal(discountEntry["DISCOUNT"]);
                                }
                                else //单价折让,需要转换成金额折让 折让金额=数量*单价
                                {
                                    // Any mode other than "A" or "B" is a per-unit discount,
                                    // turned into an amount by multiplying by the absolute
                                    // quantity. Example: quantity 5 with PriceDiscount 2 in
                                    // direction "1" gives a discount of 10.
                                    priceDiscount = discountDetailResult.DiscountDirection == "1" ? Convert.ToDecimal(discountEntry["PriceDiscount"]) : -Convert.ToDecimal(discountEntry["PriceDiscount"]);
                                    discount = materialQty * priceDiscount;
                                }
                                // Subtracting here is what makes each following entry see the
                                // reduced amount. EndAmount is the amount after this entry.
                                allAmount = allAmount - discount;
                                discountDetailResult.EndAmount = allAmount;
                                discountDetailResult.Discount = discount;
                                totalDiscount = totalDiscount + discount;
                                totalPriceDiscount = totalPriceDiscount + priceDiscount;
                                discountResult.DiscountDetail.Add(discountDetailResult);
                            }

                            discountRateSum = isLast ? discountRateSum : (totalDiscount * 100 / alloldAmount);
                        }
                        // Totals are the signed sums of all applied entries. TotalPriceDiscount
                        // only counts per-unit entries, because the other modes leave
                        // priceDiscount at 0.
                        discountResult.TotalDiscount = totalDiscount;
                        discountResult.TotalPriceDiscount = totalPriceDiscount;
                        discountResultList.Add(discountResult);
                    }
                }
            }
            // Holds results only for rows processed while the discount list and its entries
            // existed, in input row order.
            return discountResultList;
        }
       
    }
}
