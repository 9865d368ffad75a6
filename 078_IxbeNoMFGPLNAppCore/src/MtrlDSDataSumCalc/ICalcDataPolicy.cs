/*
 * Declares IsIndependent, Initialize with an extend service provider, and a Do step.
 */
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc
{
    public interface ICalcDataPolicy
    {
        bool IsIndependent();

        void Initialize(IExtendServiceProvider extendServiceProvider);

        void Do();
    }
}
