/*
 * Defines a split key made of one rollup version id, marked as the first, non-null Int64 key
 * column.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core;

namespace IxbeNo.FIN.Core.SplitKey
{
    public class StdCostSpliteKey : AbstractSplitKey
    {
        [Split(BuildIndex = 1, KeyType = KDDbType.Int64, EnableNull = false)]
        public long RollupVersionId { get; set; }

        public StdCostSpliteKey()
        {

        }

        /// <summary>
        /// Unlike CostSplitKey, this constructor assigns only RollupVersionId and does not touch
        /// SpliteKeyId.
        /// </summary>
        public StdCostSpliteKey(long rollupVersionId)
        {
            RollupVersionId = rollupVersionId;
        }
    }
}
