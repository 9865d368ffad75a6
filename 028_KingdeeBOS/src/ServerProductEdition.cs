namespace Kingdee.BOS
{
    /// <summary>
    /// 产品版本 as Context.ProductEdition (an int) holds it; int constants, since callers compare them with that int.
    /// Std = 1: Context.IsStandardEdition() is ProductEdition == 1, and VersionInfor.Edition.Standard is 1.
    /// </summary>
    public static class ServerProductEdition
    {
        /// <summary>标准版（单组织）</summary>
        public const int Std = 1;
    }
}
