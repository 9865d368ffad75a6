using System;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.SCM.Args;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 销售订单移动端上下文
    /// </summary>
    [Serializable]
    public class SalMobContext
    {
        /// <summary>
        /// 组织信息
        /// </summary>
        public MobFuncOrgArgs FunOrg { get; set; }
        /// <summary>
        /// 价格是否含税
        /// </summary>
        public bool IncludeTax { get; set; }
        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyId { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public long CustId { get; set; }
        /// <summary>
        /// 业务员
        /// </summary>
        public long SalerId { get; set; }
        /// <summary>
        /// 业务员关联客户类型
        /// </summary>
        public SCMMobEnums.MobSalerCarryType SalerCarryType { get; set; }
        /// <summary>
        /// 价目表
        /// </summary>
        public long PriceListId { get; set; }
        /// <summary>
        /// 是否自动取价
        /// </summary>
        public bool IsAutoGetPrice { get; set; }
        /// <summary>
        /// 没有取到值则获取当前价格 
        /// </summary>
        public bool NotEmptyCurrentPriceIfNoPrice { get; set; }
        /// <summary>
        /// 业控参数
        /// </summary>
        public SalCtrlArgs SaleCtrlArgs { get; set; }
        /// <summary>
        /// 移动端订单行Id
        /// </summary>
        public long MobTempOrderId { get; set; }
        /// <summary>
        /// 作为自定义取价参数用
        /// </summary>
        public IDynamicFormView MobTempView { get; set; }
        /// <summary>
        /// FunOrg is created here so callers can set org ids without a null check.
        /// </summary>
        public SalMobContext()
        {
            this.FunOrg = new MobFuncOrgArgs();
            // Automatic price lookup is off until a caller turns it on; the other flags default to
            // false.
            this.IsAutoGetPrice= false;
        }
    }
}
