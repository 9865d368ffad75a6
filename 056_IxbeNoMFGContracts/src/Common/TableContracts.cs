// Contracts that MFGServiceFactory's table names (contract -> implementation class) and that no
// code in the tree calls through: each stands with no operations until a caller needs one.
namespace IxbeNo.MFG.Contracts.Common
{
    public interface ICommonPolicyService
    {
    }

    public partial interface ILicenseVerifierService
    {
    }
}
