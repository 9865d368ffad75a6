/*
 * Maps a combination of business type, product type, transaction type and three match flags to a
 * float priority, using a fixed table. matchPriorityValue fills the shared concurrent dictionary
 * from the private list on the first call whose business-type flag is true. It then looks the
 * combination up by a string key that is built the same way for table entries and for queries. In
 * the table a value grows as fewer flags are true and as Material, Supplier or Customer give way
 * to their tax-category counterparts, and each Bill entry sits 0.5 above the matching BillType
 * entry. A missing combination yields 1000, and a false business-type flag yields -1 without any
 * lookup.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Globalization.Tax
{
    public static class PriorityCalculator
    {
        /// <summary>
        /// One table entry: the three type values, their match flags and the priority stored under
        /// the key built from them.
        /// </summary>
        public class PriorityStruct
        {
            private Dictionary<string, float> tt;
            public float priorityValue;
            public BusinessType bussinessType;
            public bool bussinessTypeMatch;
            public ProductType productType;
            public bool productTypeMatch;
            public TransactionType transactionType;
            public bool transactionTypeMatch;

            /// <summary>
            /// The flags arrive as ints and only 1 counts as true; 0 or any other number gives
            /// false. So the arguments 1, 0, 1 mean the business and transaction types matched and
            /// the product type did not.
            /// </summary>
            public PriorityStruct(float v, BusinessType bt, ProductType pt, TransactionType tt, int bm, int pm, int tm) {
                this.priorityValue = v;
                this.bussinessType = bt;
                this.bussinessTypeMatch = bm == 1;
                this.productType = pt;
                this.productTypeMatch = pm == 1;
                this.transactionType = tt;
                this.transactionTypeMatch = tm == 1;
            }
        }

        /// <summary>
        /// Returns -1 when btmatch is false, without touching the table. Otherwise it returns the
        /// table value for the combination, or 1000 when the table has none. Every table value lies
        /// between 1 and 9.5, so 1000 is larger than any listed value and -1 is smaller than all of
        /// them.
        /// </summary>
        public static float matchPriorityValue(
          BusinessType bt,
          ProductType pt,
          TransactionType tt,
          bool btmatch,
          bool ptmatch,
          bool ttmatch) {
            // Starts at -1 so that the false-flag path returns it unchanged; on the lookup path
            // TryGetValue overwrites it.
            float num = -1f;
            if (btmatch) {
                // The lookup dictionary is filled from the list on first use. The check and the
                // fill run under a lock, so no call reads the dictionary while it is half filled.
                lock (PriorityCalculator.priorityArray) {
                if (Kingdee.BOS.Util.ListUtils.IsEmpty<KeyValuePair<string, float>>((IEnumerable<KeyValuePair<string, float>>)PriorityCalculator.priorityDictionary))
                    PriorityCalculator.priorityArray.ForEach((System.Action<PriorityCalculator.PriorityStruct>)(ps => {
                        // Enum values format as their names and bools as True or False, with no
                        // separator. For example, the entry 1.5f, Bill, Material, Customer, 1, 1,
                        // 1 gets the key "BillMaterialCustomerTrueTrueTrue".
                        string key = string.Format("{0}{1}{2}{3}{4}{5}", (object)ps.bussinessType, (object)ps.productType, (object)ps.transactionType, (object)ps.bussinessTypeMatch, (object)ps.productTypeMatch, (object)ps.transactionTypeMatch);
                        // Indexer assignment rather than Add, so a repeated key would keep the
                        // last entry's value instead of throwing.
                        PriorityCalculator.priorityDictionary[key] = ps.priorityValue;
                    }));
                }
                // A product type left at its default is read as Material before the key is built,
                // so such a caller reaches the Material rows. The match flags are still used
                // exactly as passed.
                if (pt == default(ProductType))
                    pt = ProductType.Material;
                // Likewise, a default transaction type becomes Supplier, so an unset value never
                // reaches a Customer or tax-category row.
                if (tt == default(TransactionType))
                    tt = TransactionType.Supplier;
                // Uses the same format as the table keys, so a query hits only an entry with
                // identical names and flags. Example: Bill, an unset product type, Customer and
                // flags true, false, true give "BillMaterialCustomerTrueFalseTrue", which the
                // table maps to 4.5.
                string key1 = string.Format("{0}{1}{2}{3}{4}{5}", (object)bt, (object)pt, (object)tt, (object)btmatch, (object)ptmatch, (object)ttmatch);
                // A missing key, such as a transaction type that appears in no entry, returns 1000
                // instead of the 0 that TryGetValue leaves in num.
                if (!PriorityCalculator.priorityDictionary.TryGetValue(key1, out num))
                    return 1000f;
            }
            return num;
        }

        /// <summary>
        /// Sixty-four entries, all with the business-type flag set to 1, which fits the lookup
        /// running only when btmatch is true. Each type triple appears with the product and
        /// transaction flags in the patterns 1-1, 1-0, 0-1 and 0-0. The list also serves as the
        /// lock object for the first fill.
        /// </summary>
        private static List<PriorityCalculator.PriorityStruct> priorityArray = new List<PriorityCalculator.PriorityStruct>() {
      new PriorityCalculator.PriorityStruct(1f, BusinessType.BillType, ProductType.Material, TransactionType.Supplier, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(1f, BusinessType.BillType, ProductType.Material, TransactionType.Customer, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(1.5f, BusinessType.Bill, ProductType.Material, TransactionType.Supplier, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(1.5f, BusinessType.Bill, ProductType.Material, TransactionType.Customer, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(2f, BusinessType.BillType, ProductType.Material, TransactionType.TaxCategoryForSupplier, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(2f, BusinessType.BillType, ProductType.Material, TransactionType.TaxCategoryForCustomer, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(2f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.Supplier, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(2f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.Customer, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(2.5f, BusinessType.Bill, ProductType.Material, TransactionType.TaxCategoryForSupplier, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(2.5f, BusinessType.Bill, ProductType.Material, TransactionType.TaxCategoryForCustomer, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(2.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.Supplier, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(2.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.Customer, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(3f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForSupplier, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(3f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForCustomer, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(3.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForSupplier, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(3.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForCustomer, 1, 1, 1),
      new PriorityCalculator.PriorityStruct(4f, BusinessType.BillType, ProductType.Material, TransactionType.Supplier, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(4f, BusinessType.BillType, ProductType.Material, TransactionType.Customer, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(4f, BusinessType.BillType, ProductType.Material, TransactionType.Supplier, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(4f, BusinessType.BillType, ProductType.Material, TransactionType.Customer, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(4.5f, BusinessType.Bill, ProductType.Material, TransactionType.Supplier, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(4.5f, BusinessType.Bill, ProductType.Material, TransactionType.Customer, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(4.5f, BusinessType.Bill, ProductType.Material, TransactionType.Supplier, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(4.5f, BusinessType.Bill, ProductType.Material, TransactionType.Customer, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(5f, BusinessType.BillType, ProductType.Material, TransactionType.TaxCategoryForSupplier, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(5f, BusinessType.BillType, ProductType.Material, TransactionType.TaxCategoryForCustomer, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(5f, BusinessType.BillType, ProductType.Material, TransactionType.TaxCategoryForSupplier, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(5f, BusinessType.BillType, ProductType.Material, TransactionType.TaxCategoryForCustomer, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(5f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.Supplier, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(5f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.Customer, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(5f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.Supplier, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(5f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.Customer, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(5.5f, BusinessType.Bill, ProductType.Material, TransactionType.TaxCategoryForSupplier, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(5.5f, BusinessType.Bill, ProductType.Material, TransactionType.TaxCategoryForCustomer, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(5.5f, BusinessType.Bill, ProductType.Material, TransactionType.TaxCategoryForSupplier, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(5.5f, BusinessType.Bill, ProductType.Material, TransactionType.TaxCategoryForCustomer, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(5.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.Supplier, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(5.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.Customer, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(5.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.Supplier, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(5.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.Customer, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(6f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForSupplier, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(6f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForCustomer, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(6f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForSupplier, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(6f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForCustomer, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(6.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForSupplier, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(6.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForCustomer, 1, 1, 0),
      new PriorityCalculator.PriorityStruct(6.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForSupplier, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(6.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForCustomer, 1, 0, 1),
      new PriorityCalculator.PriorityStruct(7f, BusinessType.BillType, ProductType.Material, TransactionType.Supplier, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(7f, BusinessType.BillType, ProductType.Material, TransactionType.Customer, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(7.5f, BusinessType.Bill, ProductType.Material, TransactionType.Supplier, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(7.5f, BusinessType.Bill, ProductType.Material, TransactionType.Customer, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(8f, BusinessType.BillType, ProductType.Material, TransactionType.TaxCategoryForSupplier, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(8f, BusinessType.BillType, ProductType.Material, TransactionType.TaxCategoryForCustomer, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(8f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.Supplier, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(8f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.Customer, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(8.5f, BusinessType.Bill, ProductType.Material, TransactionType.TaxCategoryForSupplier, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(8.5f, BusinessType.Bill, ProductType.Material, TransactionType.TaxCategoryForCustomer, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(8.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.Supplier, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(8.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.Customer, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(9f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForSupplier, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(9f, BusinessType.BillType, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForCustomer, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(9.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForSupplier, 1, 0, 0),
      new PriorityCalculator.PriorityStruct(9.5f, BusinessType.Bill, ProductType.TaxCategoryForMaterial, TransactionType.TaxCategoryForCustomer, 1, 0, 0)
    };
        /// <summary>
        /// Shared by every call and public. It stays empty until the first call with btmatch true
        /// fills it from priorityArray. After that fill, lookups read it outside the lock.
        /// </summary>
        public static readonly ConcurrentDictionary<string, float> priorityDictionary = new ConcurrentDictionary<string, float>();
    }
}
