/*
 * Plug-in for the reserve-link delete and save events. Each override passes the event to the base
 * class first and then returns, taking an early return when the delete or save list is empty; it
 * does no other work on the links.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;


namespace IxbeNo.MFG.PLN.App.Core.ReservePlugIn
{
    /// <summary>
    /// 来自预留关联关系产生的缺料或者超量供应修改或者删除时把异常记录删除
    /// </summary>
    public class CleanMrpExceptionByReserveChange : IxbeNo.Core.MFG.PLN.Reserved.PlugIn.AbstractReserveServicePlugIn
    {
        /// <summary>
        /// 删除关联前
        /// </summary>
        /// <param name="e"></param>
        [Kingdee.BOS.Util.HotUpdate]
        public override void BeforeDeleteLinks(ReserveLinkDeleteEvenArgs e)
        {
            // The base handling always runs before the empty-list check.
            base.BeforeDeleteLinks(e);
            if (ListUtils.IsEmpty(e.DeleteLinks))
            {
                return;
            }
        }

        /// <summary>
        /// 保存前
        /// </summary>
        /// <param name="e"></param>
        [Kingdee.BOS.Util.HotUpdate]
        public override void BeforeSaveLinks(ReserveLinkSaveEvenArgs e)
        {
            base.BeforeSaveLinks(e);
            if (ListUtils.IsEmpty(e.NeedSaveLinks))
            {
                return;
            }
        }
    }
}
