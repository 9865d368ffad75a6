/*
 * Declares Initialize with a service provider, an IsBreak check, then Analysis and AfterAnalysis.
 */
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis
{
    public interface IMrpCalDataAnalysisPolicy
    {
        void Initialize(IExtendServiceProvider extendServiceProvider);

        bool IsBreak();

        void Analysis();

        void AfterAnalysis();
    }
}
