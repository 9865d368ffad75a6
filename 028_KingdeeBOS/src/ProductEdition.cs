namespace Kingdee.BOS
{
    /// <summary>
    /// 产品版本 as Context.ProductEdition (an int) holds it; int constants, since callers compare them with that int
    /// (050 MatchQuickStencilEdit.cs). Edition (VersionInfor) numbers Enterprise 0, Standard 1, 创新版 2.
    /// </summary>
    public static class ProductEdition
    {
        /// <summary>精简版. 3 is the next free number after Edition's, chosen without evidence.</summary>
        public const int Lite = 3;
    }
}
