namespace IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption
{
    /// <summary>Query option of the planning console (PC platform); 056 names it as a parameter type only.</summary>
    public class PCPlatQueryPPBOMOption
    {
    }
}
