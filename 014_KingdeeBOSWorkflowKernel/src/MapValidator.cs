/*
 * Checks a transition map with four validators run in list order, stopping at the first one that
 * returns false.
 */
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Kernel.Validators;

namespace Kingdee.BOS.Workflow.Kernel
{
    public static class MapValidator
    {
        private static readonly List<IMapValidator> m_validators 
            = new List<IMapValidator>
            {
                new EntryStateValidator(),
                new DuplicateStateValidator(),
                new DuplicateTransitionValidator(),
                new TransitionRelationshipValidator()
            };

        public static bool Validate(ITransitionMap map, out ValidationResult result)
        {
            result = null;

            foreach (var vaidator in m_validators)
            {
                if (!vaidator.Validate(map, out result))
                {
                    break;
                }
            }

            // Success depends on result alone, not on the returned bool: each call must assign the
            // out value, so result holds whatever the last validator run left.
            return result == null;
        }
    }
}
