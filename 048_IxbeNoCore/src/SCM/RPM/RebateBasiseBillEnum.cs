/*
 * Field-key names for rebate basis bills, grouped as header, customer, currency and entry keys;
 * each value is the same as its field's name.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.SCM.RPM
{
    // 线下自动调整单才会有这个表
    // 线上返利结果并不会用到这个 这个是线下的方案
    public class RebateBasiseBillEnum
    {
        /// <summary>
        /// Instances carry no data, because every key below is static.
        /// </summary>
        public RebateBasiseBillEnum()
        {
        }


        /// <summary>
        /// These are mutable public static fields, not const or readonly, so assigning one changes
        /// that key for all code in the process.
        /// </summary>
        public static string BillNo = "BillNo";
        public static string SaleOrgId = "SaleOrgId";
        public static string BizDate = "BizDate";
        public static string DocumentStatus = "DocumentStatus";

        //SAL_OutStock
        public static string CustomerId = "CustomerId";
        //SAL_OrderPolicy
        public static string CurrencyId = "CurrencyId";

        //基础资料
        public static string Seq = "Seq";
        public static string MaterialId = "MaterialId";
        public static string AuxPropId = "AuxPropId";
        public static string BaseUnitId = "BaseUnitId";
        public static string UnitId = "UnitId";
        public static string BaseQty = "BaseQty";
        public static string Qty = "Qty";
        public static string DiscountRate = "DiscountRate";
        public static string Discount = "Discount";
        public static string AllAmount = "AllAmount";//含税总金额
        /// <summary>
        /// The Calc* keys are separate entries beside BaseQty, Qty and AllAmount, each with its own
        /// name.
        /// </summary>
        public static string CalcBaseQty = "CalcBaseQty";
        public static string CalcQty = "CalcQty";
        public static string CalcAllAmount = "CalcAllAmount";
        public static string SrcBillNo = "SrcBillNo"; //采购申请
    }
}
