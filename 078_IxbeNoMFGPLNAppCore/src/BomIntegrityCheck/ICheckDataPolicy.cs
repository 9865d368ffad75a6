/*
 * Declares a two-step contract: Initialize with an extend service provider, then Do.
 */
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck
{
    public interface ICheckDataPolicy
    {
        void Initialize(IExtendServiceProvider extendServiceProvider);

        void Do();
    }
}
