/*
 * Carries the filter set for a cost report query: accounting ids, calculation dimensions, several
 * lists of number codes, the SQL parameters to pass, and the Context the query runs in. The
 * constructor fills every list with an empty instance, so callers can Add without null checks.
 * IsValid gates the query on the two lists it cannot run without.
 */
using Kingdee.BOS;
using IxbeNo.FIN.Core.Object;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Const
{
    public class CBReportParameters
    {
        public Context Context
        {
            get; set;
        }

        public List<CalDimension> CalDimensions
        {
            get; set;
        }

        public List<long> AcctgIds
        {
            get; set;
        }
        public List<long> DimensionIds
        {
            get; set;
        }
        public List<string> CostCenterNums
        {
            get; set;
        }

        public List<string> ProductIdNums
        {
            get; set;
        }

        public List<string> ExpenseTypes
        {
            get; set;
        }

        public List<string> CostItemIdNums
        {
            get; set;
        }

        public List<string> CostCenterPro
        {
            get; set;
        }

        public List<string> MaterialIdNums
        {
            get; set;
        }

        public List<string> ExpenseItemIdNums
        {
            get; set;
        }
        public List<SqlParam> paras { get; set; }

        /// <summary>
        /// Only AcctgIds and CalDimensions are checked, so an empty code list such as
        /// CostCenterNums still passes. Either of the two lists reassigned to null yields false
        /// rather than throwing.
        /// </summary>
        public bool IsValid()
        {
            if (AcctgIds == null || AcctgIds.Count == 0 || CalDimensions == null || CalDimensions.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Context is not set here and stays null until a caller assigns it.
        /// </summary>
        public CBReportParameters()
        {
            AcctgIds = new List<long>();
            CalDimensions = new List<CalDimension>();
            DimensionIds = new List<long>();
            CostCenterNums = new List<string>();
            CostCenterPro = new List<string>();
            CostItemIdNums = new List<string>();
            ExpenseItemIdNums = new List<string>();
            ExpenseTypes = new List<string>();
            MaterialIdNums = new List<string>();
            ProductIdNums = new List<string>();
            paras = new List<SqlParam>();
        }
    }
}
