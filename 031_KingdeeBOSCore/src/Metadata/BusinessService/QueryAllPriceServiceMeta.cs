/*
 * Parameters for a service that queries prices across the whole price chain. It holds ActionId 333
 * and field keys for the price list, pricing organization, customer, sales department, sales group
 * and salesperson. InitialDefaultValue gives each key the value in its DefaultValue attribute, and
 * both constructors call it. Only the parameterless constructor sets ActionId to 333, so an
 * instance built from a base service keeps whatever ActionId the base constructor left.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 全价格链价格查询业务服务参数
    /// </summary>
    [Serializable]
    public class QueryAllPriceServiceMeta : FormBusinessService
    {
        /// <summary>
        /// 业务服务类型
        /// </summary>
        [DefaultValue(333)]
        [SimpleProperty]
        public override long ActionId
        {
            // Forwards to the base class; the override exists to attach DefaultValue 333 and the
            // SimpleProperty marker.
            get { return base.ActionId; }
            set { base.ActionId = value; }
        }

        #region 业务服务的默认参数属性
        /// <summary>
        /// 当前价目表Key
        /// </summary>
        [DefaultValue("FPriceListId")]
        [SimpleProperty]
        public virtual string FPriceListKey { get; set; }

        /// <summary>
        /// 物料价格组织Key
        /// </summary>
        [DefaultValue("FSaleOrgId")]
        [SimpleProperty]
        public virtual string FPriceOrgIdKey { get; set; }

        /// <summary>
        /// 客户Key
        /// </summary>
        [DefaultValue("FCustId")]
        [SimpleProperty]

        public virtual string FCustIdKey { get; set; }

        /// <summary>
        /// 销售部门Key
        /// </summary>
        [DefaultValue("FSaleDeptId")]
        [SimpleProperty]
        public virtual string FSaleDeptIdKey { get; set; }

        /// <summary>
        /// 销售组Key
        /// </summary>
        [DefaultValue("FSaleGroupId")]
        [SimpleProperty]
        public virtual string FSaleGroupIdKey { get; set; }

        /// <summary>
        /// 销售员Key
        /// </summary>
        [DefaultValue("FSalerId")]
        [SimpleProperty]
        public virtual string FSalerIdKey { get; set; }

        #endregion

        /// <summary>
        /// Runs after the base constructor, so any values the base set for these keys are replaced
        /// by defaults; ActionId is not touched on this path.
        /// </summary>
        public QueryAllPriceServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            this.InitialDefaultValue();
        }

        /// <summary>
        /// 向后兼容
        /// </summary>
        public QueryAllPriceServiceMeta()
        {
            // The field keys get their defaults and ActionId its declared 333.
            this.InitialDefaultValue();
            this.ActionId = 333;
        }

        /// <summary>
        /// 初始化默认值
        /// </summary>
        private void InitialDefaultValue()
        {
            this.FSalerIdKey = "FSalerId";
            this.FPriceListKey = "FPriceListId";
            // The pricing organization key points at the sales organization field, matching its
            // DefaultValue attribute.
            this.FPriceOrgIdKey = "FSaleOrgId";
            this.FCustIdKey = "FCustId";
            this.FSaleDeptIdKey = "FSaleDeptId";
            this.FSaleGroupIdKey = "FSaleGroupId";
        }
    }
}
