/*
 * Combines the registered match strategies with a logical AND. Match asks each strategy in
 * registration order and stops at the first one that rejects, so later strategies are not called.
 * With no strategies registered, every pair matches. Registering only appends, so a strategy added
 * twice is asked twice.
 */
using System.Collections.Generic;
using IxbeNo.Core.MFG.PLN.WriteOff;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
    public class WriteOffMatchProxy
    {
        private List<IWriteOffMatchStrategy> strategies;

        protected List<IWriteOffMatchStrategy> Strategies
        {
            get
            {
                return strategies;
            }
        }

        public WriteOffMatchProxy()
        {
            strategies = new List<IWriteOffMatchStrategy>();
        }

        public void RegisterStrategies(List<IWriteOffMatchStrategy> list)
        {
            strategies.AddRange(list);
        }

        public void RegisterStrategy(IWriteOffMatchStrategy strategy)
        {
            strategies.Add(strategy);
        }

        public bool Match(WriteOffMatchEventArgs e)
        {
            foreach (var strategy in Strategies)
            {
                if (!strategy.Match(e))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
