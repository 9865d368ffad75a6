namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// Values of KDDynamicDimensionItem.DimensionCategory beyond the two the scheme documents (0 tiled, 1 classified).
    /// ItemPkDimensionCategory, the dimension whose data are the report items themselves, has no value anywhere in the
    /// tree: 2 is the next free number, chosen without evidence.
    /// </summary>
    public static class DalvaViaDimensionCategory
    {
        public const int ItemPkDimensionCategory = 2;
    }
}
