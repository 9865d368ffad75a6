/*
 * Supplies default outcomes for the buttons of a mobile interaction form, intended to be
 * overridden per interaction. Plain Continue reports success, the approval Continue returns an
 * error, and Cancel and Confirm both return a false result. GetInteractionContext lets subclasses
 * recover the operation result that MobInteractionHelper attached to the show parameter.
 */
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Objects.Mobile;

namespace Kingdee.BOS.Mobile.Web.Interaction
{
    public class MobileInteractionOperation : IMobileInteractiveOperation
    {
        /// <summary>
        /// 需要确认的时候调这个方法
        /// </summary>
        /// <param name="showParameter"></param>
        /// <returns></returns>
        public virtual MobileInteractionFormResult Continue(DynamicFormOpenParameter showParameter)
        {
            // Both flags of the wrapped result are true, so the interaction is treated as
            // accepted.
            return new MobileInteractionFormResult(new InteractionFormResult(true, true));
        }

        /// <summary>
        /// 特批操作
        /// </summary>
        /// <param name="showParameter"></param>
        /// <param name="approveUserId">特批用户Id</param>
        /// <param name="approveWord">特批密码</param>
        /// <returns></returns>
        public virtual MobileInteractionFormResult Continue(DynamicFormOpenParameter showParameter, long approveUserId, string approveWord)
        {
            // Neither approveUserId nor approveWord is examined; the result always carries this
            // message with code -1.
            var result = new MobileInteractionFormResult().SetErrorMessage("没有实现特批密码校验服务，请联系系统管理员", -1);
            return result;
        }

        public virtual InteractionFormResult Cancel(DynamicFormOpenParameter showParameter)
        {
            return new InteractionFormResult(false, false);
        }

        public virtual InteractionFormResult Confirm(DynamicFormOpenParameter showParameter)
        {
            // This returns the same false result as Cancel.
            return new InteractionFormResult(false, false);
        }

        protected InteractionContext GetInteractionContext(DynamicFormOpenParameter showParameter)
        {
            // This reads the "_MobileOperationResult_" key and returns null when the entry is
            // missing or is not an OperationResult.
            var result = showParameter.GetCustomParameter("_MobileOperationResult_") as OperationResult;
            if (result != null)
            {
                return result.InteractionContext;
            }

            return null;
        }
    }
}
