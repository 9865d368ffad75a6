using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// Declares no members of its own; everything it provides comes from IMrpModelService.
    /// </summary>
    public partial class MrpModelService : IMrpModelService
    {
    }
}
