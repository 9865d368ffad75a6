/*
 * Lists string keys for invoking script actions. Each key is a script object name, a dot, and a
 * method name.
 */
namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// service层invokeWithResult的key带对象名成为前缀
    /// 这样总会有重复的时候，故加上对象名作为前缀
    /// </summary>
    public static class SAL_JSActionConst
    {
        /// <summary>
        /// The part before the dot selects the script object. ProductList_SetCustName therefore
        /// targets SAL_ProductList_Customer, even though its C# name lacks "Customer".
        /// </summary>
        public const string ProductList_Customer_Init = "SAL_ProductList_Customer.init";
        public const string ProductList_Customer_InitPopoverMenu = "SAL_ProductList_Customer.initPopoverMenu";

        public const string ProductList_Customer_ReGetOrgState = "SAL_ProductList_Customer.reGetOrgState";

        public const string ProductList_SetCustName = "SAL_ProductList_Customer.setCustName";

        /// <summary>
        /// Three keys share the SAL_ShopCart_Badge object and differ only in the method after the
        /// dot.
        /// </summary>
        public const string ShopCart_SetBadge = "SAL_ShopCart_Badge.setBadge";

        public const string ShopCart_HideBadge = "SAL_ShopCart_Badge.hideBadge";

        public const string ShopCart_ShowBadge = "SAL_ShopCart_Badge.showBadge";

        public const string SalOrderEditMoreOperation_InitMenu = "SAL_OrderEdit_MoreOperation.initMenu";

        public const string SalOrderEditMoreOperation_VisibleMenuItem = "SAL_OrderEdit_MoreOperation.visibleMenuItem";

        public const string SalOrderEditMoreOperation_Toggle = "SAL_OrderEdit_MoreOperation.toggleMoreOperation";
        
        public const string SalOrderEditEmailBox_Show = "SAL_OrderEdit_EmailBox.showEmailBox";

        public const string SalOrderEditEmailBox_Cancel = "SAL_OrderEdit_EmailBox.cancelSendEmail";
    }
}
