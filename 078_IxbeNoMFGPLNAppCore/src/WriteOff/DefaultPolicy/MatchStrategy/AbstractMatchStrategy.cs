/*
 * Base match strategy holding the Context; unless overridden, it initializes nothing and rejects
 * every pair.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
	public abstract class AbstractMatchStrategy : IWriteOffMatchStrategy
	{
		public Context Context { get; set; }

		public virtual void Initialize()
		{
		}

		public virtual bool Match(WriteOffMatchEventArgs e)
		{
			return false;
		}
	}
}
