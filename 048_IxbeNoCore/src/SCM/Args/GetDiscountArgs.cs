/*
 * Serializable bundle of one bill row's inputs for a discount lookup: material, date, units,
 * quantity, sales organization, customer, salesperson, price list and more. The DefaultValue
 * attributes set nothing at run time; MaterialGroupId starts at 0 and the two flags at false only
 * through the CLR's normal defaults.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace IxbeNo.Core.SCM.Args
{
    [Serializable]
    public class GetDiscountArgs
    {
       public int Row { get; set; }
       public long MaterialId { get; set; }
       public long MasterId { get; set; }
       /// <summary>
       /// Material and MaterialId, like EntryDiscountList and EntryDiscountListId, are set
       /// independently, and nothing here keeps an object and its ID in step.
       /// </summary>
       public DynamicObject Material { get; set; }
       public DateTime Date { get; set; }
       public bool IsFree { get; set; }
       public long UnitId { get; set; }
       public long PriceUnitId { get; set; }
       public long EntryDiscountListId { get; set; }
       public DynamicObject EntryDiscountList { get; set; }
       public decimal Qty { get; set; }
       public DynamicObject AuxProp { get; set; }
       public long SaleOrgId { get; set; }
       public long SettleCurrId { get; set; }
       public long CustId { get; set; }
       public string CustTypeId { get; set; }
       public long CustGroupId { get; set; }
       public long SaleDeptId { get; set; }
       public long SaleGroupId { get; set; }
       public long SalerId { get; set; }
       public long PriceListId { get; set; }
       public long BomId { get; set; }
       public string Lot { get; set; }

       /// <summary>
       /// 物料分组
       /// </summary>
        [DefaultValue(0)]
       public long MaterialGroupId { get; set; }

        /// <summary>
        /// 单据金额
        /// </summary>
        public decimal AllAmount { get; set; }

        /// <summary>
        /// 销售订单价格是否手工修改
        /// </summary>
        [DefaultValue(false)]
        public bool SOAutoManualPrice { get; set;}

        /// <summary>
        /// 是否多次取价而取价
        /// </summary>
        [DefaultValue(false)]
        public bool IsGetDiscount { get; set; }
    }
}
