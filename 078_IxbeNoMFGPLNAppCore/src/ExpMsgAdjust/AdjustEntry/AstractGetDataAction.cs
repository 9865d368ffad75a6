/*
 * Declares an abstract base type with no members beyond a protected parameterless constructor, so
 * only derived classes can construct it and must supply all behavior.
 */
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustEntry
{
    /// <summary>
    /// 根据例外信息查询条件，获取单据数据
    /// </summary>
    public abstract class AstractGetDataAction
    {
        protected AstractGetDataAction()
        {
        }
    }

}
