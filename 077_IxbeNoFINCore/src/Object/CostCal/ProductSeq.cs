/*
 * Builds production sequence records from dynamic rows and groups them by the row's FID. Each
 * ProductSeq extends the bill cost record with the entry, material, stock state, auxiliary
 * property, quantity, a trace flag and an allocation coefficient. The constructor gives every
 * instance an empty material expense dictionary keyed by CostItemExpense, which relies on that
 * type's value equality for lookups.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Object.CostItemMatchSet;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    public class ProductSeq : AcctgBillCostInfo
    {
        /// <summary>
        /// The property has a public setter, so a caller can still replace this dictionary,
        /// including with null.
        /// </summary>
        public ProductSeq()
        {
            MaterialExpenseAmount = new Dictionary<CostItemExpense, decimal>();
        }

        /// <summary>
        /// 序列明细id
        /// </summary>
        public long SeqEntryId { get; set; }

        /// <summary>
        /// 生产入库单ID
        /// </summary>
        public long ProductionInfoId { get; set; }

        /// <summary>
        /// 产品物料id
        /// </summary>
        public long ProductMasterID { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public AcctgStockState StockState { get; set; }
        
        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 材料费用（按成本项目与费用项目记录的金额）
        /// </summary>
        public Dictionary<CostItemExpense, decimal> MaterialExpenseAmount { get; set; }

        /// <summary>
        /// 库存量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 追溯业务链
        /// </summary>
        public bool ProcessTrack { get; set; }

        /// <summary>
        /// 分摊系数
        /// </summary>
        public decimal Allcoefc { get; set; }

        /// <summary>
        /// 按生产入库单ID分组创建产品序列
        /// </summary>
        public static Dictionary<long, List<ProductSeq>> Create(
            IEnumerable<DynamicObject> dys)
        {
            // An empty sequence gives an empty dictionary; a null sequence throws when the foreach
            // starts.
            Dictionary<long, List<ProductSeq>> result = new Dictionary<long, List<ProductSeq>>();
            foreach (DynamicObject row in dys){
                long parentId = row.GetValue<long>("FID");
                List<ProductSeq> list = null;
                // Rows sharing an FID go into one list in input order. For example, FIDs 7, 7, 9
                // give {7: [first, second], 9: [third]}.
                if (!result.TryGetValue(parentId, out list))
                {
                    list = new List<ProductSeq>();
                    result[parentId] = list;
                }
                ProductSeq seq = new ProductSeq();
                // FID is read again, so ProductionInfoId always equals the dictionary key it is
                // grouped under.
                seq.ProductionInfoId = row.GetValue<long>("FID");

                seq.SeqEntryId = row.GetValue<long>("FSeqEntryId");
                seq.ProductMasterID = row.GetValue<long>("FMASTERID");
                // The int is cast to the enum without validation, so a value outside the defined
                // members passes through as an undefined enum value.
                seq.StockState = (AcctgStockState)row.GetValue<int>("FStockState");
                seq.Qty = row.GetValue<decimal>("FQty");
                // The second argument is the fallback given to GetValue for this column.
                seq.BillFromId = row.GetValue<string>("FBillFromId", string.Empty);
                seq.BillEntryId = row.GetValue<long>("FBillEntryId");
                seq.AuxPropId = row.GetValue<long>("FAuxPropId");
                // True only when the text is exactly "1"; any other text, or the "0" fallback,
                // yields false.
                seq.ProcessTrack = row.GetValue<string>("FPROCESSTRACK", "0") == "1";
                // Every record starts with a coefficient of 100; nothing in this method varies it
                // per row.
                seq.Allcoefc = 100;
                list.Add(seq);
            }
            return result;
        }
    }
}
