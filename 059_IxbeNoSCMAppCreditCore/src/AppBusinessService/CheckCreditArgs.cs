/*
 * Holds the filter lists a credit check uses: bill type ids as strings, plus customer, saler, sale
 * group, sale department and sale organization ids as numbers. It has no logic of its own, and
 * each list stays null until it is set.
 */
using System.Collections.Generic;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 信用校验时，需要的检验条件
    /// </summary>
    public class CheckCreditArgs
    {
        public List<string> lstBillTypeId
        {
            get;
            set;
        }

        public List<long> lstCustId
        {
            get;
            set;
        }

        public List<long> lstSalerId
        {
            get;
            set;
        }

        public List<long> lstSaleGroupId
        {
            get;
            set;
        }

        public List<long> lstSaleDeptId
        {
            get;
            set;
        }

        public List<long> lstSaleOrgId
        {
            get;
            set;
        }
    }
}
