/*
 * Declares Initialize with an extend service provider, a Do step and AfterDo.
 */
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc
{
    public interface ICalcLogicUnit
    {
        void Initialize(IExtendServiceProvider extendServiceProvider);

        void Do();

        void AfterDo();
    }
}
