/*
 * Bundles five long ids (customer, salesperson, sales group, sales department and sales
 * organization). The constructor sets all five together, and each can still be changed later
 * through its public setter.
 */
namespace IxbeNo.Core.SCM.CRE
{
    public class CreditObjectTypeValueCom
    {
        /// <summary>
        /// The arguments run customer, salesperson, sales group, department, organization, which
        /// differs from the order of the properties below; because every argument is a long,
        /// swapping two still compiles.
        /// </summary>
        public CreditObjectTypeValueCom(long custId, long salerId, long saleGroupId, long saledeptId, long saleOrgId)
        {
            this.CustId = custId;
            this.SalerId = salerId;
            this.SaleGroupId = saleGroupId;
            this.SaledeptId = saledeptId;
            this.SaleOrgId = saleOrgId;
        }

        /// <summary>
        /// 客户Id
        /// </summary>
        public long CustId { get; set; }

        /// <summary>
        /// 销售组Id
        /// </summary>
        public long SaleGroupId { get; set; }

        /// <summary>
        /// 销售员Id
        /// </summary>
        public long SalerId { get; set; }

        /// <summary>
        /// 销售部门Id
        /// </summary>
        public long SaledeptId { get; set; }

        /// <summary>
        /// 销售组织Id
        /// </summary>
        public long SaleOrgId { get; set; }
    }
}
