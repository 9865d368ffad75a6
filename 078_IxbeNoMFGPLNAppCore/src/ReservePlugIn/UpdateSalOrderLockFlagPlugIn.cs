/*
 * Reserve-service plugin that overrides the before-delete and before-save link hooks. Both
 * overrides only pass the event to the base class, so link handling stays the same as in
 * AbstractReserveServicePlugIn.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.Core.ReservePlugIn
{
    /// <summary>
    /// 更新销售订单状态插件
    /// </summary>
    public class UpdateSalOrderLockFlagPlugIn : AbstractReserveServicePlugIn
    {
        /// <summary>
        /// 取消关系前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDeleteLinks(ReserveLinkDeleteEvenArgs e)
        {
            // Delegates entirely to the base before-delete handling.
            base.BeforeDeleteLinks(e);
        }

        /// <summary>
        /// 保存前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSaveLinks(ReserveLinkSaveEvenArgs e)
        {
            // Delegates entirely to the base before-save handling.
            base.BeforeSaveLinks(e);
        }

    }
}
