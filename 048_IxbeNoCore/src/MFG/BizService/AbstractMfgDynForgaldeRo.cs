/*
 * Base class for form business services that act on rows of a bill. ValidateExpression passes the
 * view model, the entity key, the service's precondition and the current row to ConditionParser,
 * and the service runs only when that check succeeds. GetBillDataObject climbs from a row to the
 * top of its parent chain. DoActionBatch is an empty hook that derived services override to handle
 * many rows at once.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.BizService
{
    /// <summary>
    /// 开发框架单据体业务服务基类
    /// v6.1升级到v8.2兼容老业务而保留
    /// </summary>
    public abstract class AbstractMfgDynForgaldeRo : AbstractFormBusinessService
    {
        /// <summary>
        /// 前置条件验证
        /// 默认后台实现，提供虚方法，可重写，用于条件过滤;
        /// </summary>
        /// <param name="e">业务服务参数</param>
        /// <returns>bool</returns>
        public override bool ValidateExpression(FormBusinessServiceArgs e)
        {
            //根据前置条件，条件运算（通过反射，class）返回业务服务是否要执行
            return ConditionParser.VerifyExpression(this.View.Model, e.EntityKey, e.Service.PreCondition, e.Row);
        }

        /// <summary>
        /// 取当前单据内的单据数据包
        /// </summary>
        /// <param name="dataEntity">当前行数据包</param>
        /// <returns></returns>
        protected virtual DynamicObject GetBillDataObject(DynamicObject dataEntity)
        {
            DynamicObject @object = dataEntity;
            do
            {
                // A row with no parent is already the root. For example, an entry row whose parent
                // is the bill header returns the header after one step. A null dataEntity throws
                // here.
                if (@object.Parent == null)
                {
                    break;
                }
                // If a parent is not a DynamicObject, the cast yields null, the loop stops, and
                // null is returned.
                @object = @object.Parent as DynamicObject;
            }
            while (@object != null);

            return @object;
        }

        /// <summary>
        /// 该方法由客户端框架批量调用后台单据体事件，后续根据自身业务处理批量操作
        /// </summary>
        /// <param name="service">业务服务数据包</param>
        /// <param name="activeRows">当前需要处理的行数据集合</param>
        public virtual void DoActionBatch(FormBusinessService service, IEnumerable<DynamicObject> activeRows) { }
    }
}
