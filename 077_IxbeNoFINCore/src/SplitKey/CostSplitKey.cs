/*
 * Defines a split key that partitions cost data by account book id plus an optional
 * account-is-detail flag. The Split attributes give each property a build index, a database type
 * and a null rule.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core;

namespace IxbeNo.FIN.Core.SplitKey
{
    public class CostSplitKey : AbstractSplitKey
    {
        /// <summary>
        /// 账簿ID
        /// </summary>
        [Split(BuildIndex = 1, KeyType = KDDbType.Int64, EnableNull = false)]
        public long AcctgId { get; set; }

        /// <summary>
        /// 科目是否明细
        /// </summary>
        [Split(BuildIndex = 2, KeyType = KDDbType.Boolean, EnableNull = true)]
        public bool? IsEnd { get; set; }

        public CostSplitKey()
        {
        }

        /// <summary>
        /// Only this constructor copies the book id into the inherited SpliteKeyId; the
        /// parameterless one leaves it as the base class sets it. With isEnd left null, the
        /// nullable IsEnd column stays unset.
        /// </summary>
        public CostSplitKey(long acctgId, bool? isEnd = null)
        {
            AcctgId = acctgId;
            IsEnd = isEnd;
            // 主键为账簿id
            SpliteKeyId = acctgId;
        }
    }
}
