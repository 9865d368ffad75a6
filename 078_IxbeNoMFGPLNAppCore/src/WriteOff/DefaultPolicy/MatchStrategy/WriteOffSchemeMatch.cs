/*
 * Accepts a pair only when a key built from FObj's and WObj's demand organisation ids is in
 * RelationKeys, which must be assigned before Match is called.
 */
using System.Collections.Generic;


namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
    public class WriteOffSchemeMatch : AbstractMatchStrategy
    {
        public HashSet<string> RelationKeys
        {
            get;
            set;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override bool Match(WriteOffMatchEventArgs e)
        {
            // Ids 100 and 200 give "100_200"; the reverse pair needs its own key.
            var key = string.Format("{0}_{1}", e.FObj.DemandOrgId, e.WObj.DemandOrgId);
            return RelationKeys.Contains(key);
        }
    }
}
