// Assembly IxbeNo.BD.Contracts: the contract 059's SCMCREServiceForBD implements.
// Nothing in the tree calls through it, so it carries no members yet.
namespace IxbeNo.BD.Contracts.SCM
{
    public interface ISCMCREServiceForBD
    {
    }
}
