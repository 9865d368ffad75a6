/*
 * Holds the head, row-entity and eight field key strings of the product-structure view; as const
 * values they are compiled into callers, which must be rebuilt after any change.
 */
namespace IxbeNo.Core.MFG.EnumConst
{
    public static class Consts_ENG_ProductStructureView
    {
        public const string FBILLHEAD = "FBillHead";

        public const string FENTITYKEY_FBottomEntity = "FBottomEntity";

        public const string FFIELDKEY_FQkBomId = "FQkBomId";
        public const string FFIELDKEY_FQkBomName = "FQkBomName";
        public const string FFIELDKEY_FQkParentMaterialId = "FQkParentMaterialId";
        public const string FFIELDKEY_FQkChildeMaterialId = "FQkChildMaterialId";
        /// <summary>
        /// Holds "FUseOrgId", not a Qk-prefixed key like its neighbours.
        /// </summary>
        public const string FFIELDKEY_FQkSupplyOrgId = "FUseOrgId";
        public const string FFIELDKEY_FExpandLevel = "FExpandLevel";
        public const string FFIELDKEY_FValidDate = "FValidDate";
        public const string FFIELDKEY_FQty = "FQty";
        
    }
}
