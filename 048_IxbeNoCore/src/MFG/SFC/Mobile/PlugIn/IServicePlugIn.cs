using IxbeNo.Core.MFG.SFC.Mobile.PlugIn.Args;

namespace IxbeNo.Core.MFG.SFC.Mobile.PlugIn
{
    /// <summary>
    /// Mobile service plug-in: the events PlugInProxy fires.
    /// </summary>
    public interface IServicePlugIn
    {
        void OnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e);

        void OnPrepareQueryObject(PrepareQueryObjectEventArgs e);

        void BeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e);

        void AfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e);
    }
}
