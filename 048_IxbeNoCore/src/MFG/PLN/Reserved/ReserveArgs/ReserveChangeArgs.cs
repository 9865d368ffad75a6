/*
 * Arguments for changing reserve links: the change rows, plus every bill entity the change needs.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs
{
    using System.Collections.Generic;
    using Kingdee.BOS.Orm.DataEntity;

    public class ReserveChangeArgs : ReserveArgs<ReserveChangeRow>
    {
        /// <summary>
        /// 修改关系会用到的所有单据
        /// </summary>
        public List<DynamicObject> DataEntity { get; set; }
    }
}
