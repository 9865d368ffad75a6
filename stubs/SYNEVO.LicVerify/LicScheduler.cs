// Stand-in for the customer licence library SYNEVO.LicVerify, which is not in the tree.
// A licence check stays in force: this stand-in has no licence source, so it always refuses.
namespace SYNEVO.LicVerify
{
    public static class LicScheduler
    {
        /// <summary>Whether the customer licence is valid: never, here.</summary>
        public static bool LicVerify()
        {
            return false;
        }
    }
}
