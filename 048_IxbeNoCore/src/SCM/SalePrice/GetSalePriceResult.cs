/*
 * Holds one price lookup result: the price list, units, currency, tax rate, price bounds and the
 * raw list prices. MatchForArgs turns DefaultPrice and DefaultLowerPrice into per-unit Price,
 * TaxPrice and LowerPrice, using PriceBase and a tax rate given in percent. Those three have
 * private setters, so only MatchForArgs or the empty-result factory assign them. IsIncludeTax,
 * PriceBase and the defaults must therefore be set before MatchForArgs runs. Clone gives an
 * independent copy, since every member is a value type.
 */
using System;

namespace IxbeNo.Core.SCM.SalePrice
{
     /// <summary>
     /// Serializable, so results can be copied across calls along with the argument type.
     /// </summary>
     [Serializable]
    public class GetSalePriceResult:ICloneable 
    {
         /// <summary>
         /// 行号
         /// </summary>
         public int Row { get; set; }

         /// <summary>
         /// 对应价目表的FId
         /// </summary>
         public long PriceListFid { get; set; }

         /// <summary>
         /// 单价是否含税
         /// </summary>
         public bool IsIncludeTax { get; set; }

         /// <summary>
         /// 物料上设置的计价单位
         /// </summary>
         public long MaterialPriceUnitId { get; set; }

         /// <summary>
         /// 真正取到的价格的单位
         /// </summary>
         public long PriceUnitId { get; set; }

         /// <summary>
         /// 币别
         /// </summary>
         public long CurrencyId { get; set; }

         /// <summary>
         /// 税率
         /// </summary>
         public decimal TaxRate { get; set; }

         /// <summary>
         /// 价目表中取得的价格的下限
         /// </summary>
         public decimal PriceFrom { get; set; }

         /// <summary>
         /// 价目表中取得的价格的上限
         /// </summary>
         private decimal _priceTo = 0;
         /// <summary>
         /// An upper bound of 0 is read as "no limit": the getter returns decimal.MaxValue, so an
         /// explicit 0 and an unset value look the same.
         /// </summary>
         public decimal PriceTo 
         {
             get
             {
                 if (_priceTo == 0)
                     return decimal.MaxValue;
                 else
                     return _priceTo;
             }
             set { _priceTo = value; }
         }

         /// <summary>
         /// 计价基数
         /// </summary>
         public decimal PriceBase { get; set; }

         /// <summary>
         /// 为了计算方便，价目表的里带出来的取价结果（未扣取价基数，未处理含税，现在都处理了）
         /// </summary>
         public decimal DefaultPrice { get; set; }
         /// <summary>
         /// 为了计算方便，价目表的里带出来的取价结果（未扣取价基数，未处理含税，现在都处理了）
         /// </summary>
         public decimal DefaultLowerPrice { get; set; }

         /// <summary>
         /// 销售选项-单价是否含税生效时，取到的本位币价格
         /// </summary>
         public decimal Price { get; private set; }

         /// <summary>
         /// 含税价格
         /// </summary>
         public decimal TaxPrice { get; private set; }

         /// <summary>
         /// 最低价格
         /// </summary>
         public decimal LowerPrice { get; private set; }

        /// <summary>
        /// 取得基础资料型字段未处理取价字段的默认取价
        /// </summary>
        public decimal DefaultPriceO { get; set; }

        /// <summary>
        /// 取得基础资料型字段未处理取价字段的默认取价
        /// </summary>
        public decimal DefaultPriceT { get; set; }

        /// <summary>
        /// 处理含税和扣取方式、价格单位、币别，得到的结果
        /// </summary>
        /// <param name="row"></param>
        /// <param name="taxRate"></param>
        public void MatchForArgs(int row, decimal taxRate)
        {

            // Overwrites Row with the caller's row, so a cached result can be reused for another
            // line.
            Row = row;
            
            // The branch depends on whether the list price already includes tax; taxRate is a
            // percent, so 13 means a factor of 1.13.
            if (IsIncludeTax)
            {

                // Tax-inclusive example: with DefaultPrice 113, PriceBase 1 and taxRate 13, Price
                // is 113 / 1 / 1.13 = 100 and TaxPrice is 113. A PriceBase of 0 throws
                // DivideByZeroException.
                Price = DefaultPrice / PriceBase / (1 + taxRate / 100);
                TaxPrice = DefaultPrice / PriceBase;            
                // LowerPrice is divided only by PriceBase, with no tax adjustment, in both
                // branches.
                LowerPrice = DefaultLowerPrice / PriceBase;
            }
            else
            {
                // Tax-exclusive example: with DefaultPrice 100, PriceBase 2 and taxRate 13, Price
                // is 50 and TaxPrice is 100 × 1.13 / 2 = 56.5.
                Price = DefaultPrice / PriceBase;
                TaxPrice = DefaultPrice * (1 + taxRate / 100) / PriceBase;
                     
                LowerPrice = DefaultLowerPrice / PriceBase;
            }
        }

        /// <summary>
        /// 取得空的取价对象
        /// </summary>
        /// <returns></returns>
        public static GetSalePriceResult GetEmptySalePriceResult(GetSalePriceArg salePriceArg)
        {
            // PriceBase is set to 1 so that a later MatchForArgs call does not divide by zero.
            // Prices stay 0, PriceUnitId comes from the argument's UnitId, IsIncludeTax is false
            // and PriceTo reads as decimal.MaxValue. A null argument throws on the first member
            // access.
            return new GetSalePriceResult
            {
                Row = salePriceArg.Row,
                Price = 0,
                TaxPrice = 0,
                PriceBase = 1,
                LowerPrice = 0,
                PriceUnitId = salePriceArg.UnitId,
                DefaultPriceO = 0,
                DefaultPriceT = 0
            };
        }

        #region ICloneable 成员

        /// <summary>
        /// MemberwiseClone is a shallow copy, but every member here is a value type, so the copy
        /// shares no state with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
