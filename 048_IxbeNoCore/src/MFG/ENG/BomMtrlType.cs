namespace IxbeNo.Core.MFG.ENG
{
    /// <summary>
    /// The type of a material row of a BOM expansion (its MaterialType), as 058 SpInStockService compares it as text.
    /// </summary>
    public enum BomMtrlType
    {
        // Chosen without evidence: nothing in the tree gives its number. 5 is the next number not taken by the
        // MaterialType values the tree uses (Enu_BOMMaterialType 0-4), so no known row type is filtered out by it.
        BomMtrlAndVirtualMtrl = 5
    }
}
