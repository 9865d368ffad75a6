/*
 * Holds the customers, customer types, salers, sale departments, sale groups and orgs that one
 * sale price list is restricted to, and reports whether any restriction is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.SCM.App.Core.SalePrice
{
    public class SalePriceListLimitation
    {
        public Int64 SalePriceListFId { get; set; }

        public List<Int64> AvailableCustomers { get; set; }

        public List<string> AvailableCustomerTypes { get; set; }

        public List<Int64> AvailableSalers { get; set; }

        public List<Int64> AvailableSaleDepartments { get; set; }

        public List<Int64> AvailableSaleGroups { get; set; }

        public List<Int64> AvailableOrgs { get; set; }

        //判断是否有约束
        public Boolean HasLimitation
        {
            get {
                // True as soon as any one of the six lists has an element; all six must be
                // non-null first, since Any() throws on a null source.
                return
                AvailableCustomers.Any() ||
                AvailableCustomerTypes.Any() ||
                AvailableSalers.Any() ||
                AvailableSaleDepartments.Any() ||
                AvailableSaleGroups.Any() ||
                AvailableOrgs.Any();
            }
        }


    }
}
