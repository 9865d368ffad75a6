/*
 * Holds the configuration of a form business service for trading partners as six string properties
 * naming form fields. Three are for customers (the customer, use organisation and correspondent
 * organisation fields), and three are the same for suppliers. The class only stores these names:
 * each one is an unvalidated auto-property marked SimpleProperty. The second constructor hands the
 * source service to the FormBusinessService base.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 业务服务：获取往来单位
    /// </summary>
    [Serializable]
    public class GetCustomOrSupplierBusinessMeta : FormBusinessService
    {
        /// <summary>
        /// The parameterless constructor leaves all six field names null.
        /// </summary>
        public GetCustomOrSupplierBusinessMeta() { }

        public GetCustomOrSupplierBusinessMeta(FormBusinessService baseService)
            : base(baseService)
        {
        }

        /// <summary>
        /// 客户使用组织
        /// </summary>
        [SimpleProperty]
        public string CustUseOrgField
        {
            get;
            set;
        }

        /// <summary>
        /// 客户对应组织
        /// </summary>
        [SimpleProperty]
        public string CustCorrespondOrgField
        {
            get;
            set;
        }

        /// <summary>
        /// 客户字段
        /// </summary>
        [SimpleProperty]
        public string CustomerField
        {
            get;
            set;
        }

        /// <summary>
        /// 供应商使用组织
        /// </summary>
        [SimpleProperty]
        public string SupUseOrgField
        {
            get;
            set;
        }

        /// <summary>
        /// 供应商对应组织
        /// </summary>
        [SimpleProperty]
        public string SupCorrespondOrgField
        {
            get;
            set;
        }

        /// <summary>
        /// 供应商字段
        /// </summary>
        [SimpleProperty]
        public string SupplierField
        {
            get;
            set;
        }
    }
}
