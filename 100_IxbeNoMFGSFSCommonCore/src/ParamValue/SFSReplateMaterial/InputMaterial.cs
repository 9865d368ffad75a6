namespace IxbeNo.MFG.SFS.Common.Core.ParamValue.SFSReplateMaterial
{
    /// <summary>Input-material replacement parameter; IxbeNo.MFG.Contracts names it as a parameter type only.</summary>
    public class InputMaterial
    {
    }
}
