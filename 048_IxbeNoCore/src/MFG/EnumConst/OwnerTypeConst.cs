namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>货主类型Const</summary>
    public static class OwnerTypeConst
    {
        /// <summary>全部</summary>
        public const string All = "All";

        /// <summary>客户</summary>
        public const string BD_Customer = "BD_Customer";

        /// <summary>货主组织</summary>
        public const string BD_OwnerOrg = "BD_OwnerOrg";

        /// <summary>供应商</summary>
        public const string BD_Supplier = "BD_Supplier";
    }
}
