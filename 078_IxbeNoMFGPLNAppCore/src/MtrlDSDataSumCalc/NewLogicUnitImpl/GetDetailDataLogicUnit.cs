/*
 * An empty logic unit; all of its behaviour comes from AbstractCalcLogicUnit.
 */
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl
{
    public class GetDetailDataLogicUnit : AbstractCalcLogicUnit
    {
    }
}
