using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn.Args;

namespace IxbeNo.Core.MFG.PLN.WriteOff.PlugIn
{
    /// <summary>
    /// Write-off service plug-in: the events WriteOffPlugInProxy fires.
    /// </summary>
    public interface IWriteOffServicePlugIn
    {
        void OnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e);

        void OnPrepareQueryObject(PrepareQueryObjectEventArgs e);

        void BeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e);

        void AfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e);
    }
}
