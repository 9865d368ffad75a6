namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>产品类型</summary>
    public enum Enu_ProductType
    {
        /// <summary>空值</summary>
        KdNone = 0,

        /// <summary>主产品</summary>
        KeyPart = 1,

        /// <summary>联产品</summary>
        CoProduct = 2,

        /// <summary>副产品</summary>
        ByProduct = 3,
        BACKWASH = 4, // 080 (MOBillEdit.RowHelpers.cs:252); value without evidence: the next free number
    }
}
