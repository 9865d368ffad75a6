/*
 * Static helpers that make sense of a failed IOperationResult that carries an interaction context.
 * TransInteractionResult rebuilds the interaction as a KDInteractionException and, by default,
 * throws it. TransOperationResult instead appends one failed OperateResult holding the interaction
 * message. Null, empty or successful results pass through both helpers unchanged.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MTOINVAdjust
{
    /// <summary>
    /// 供需关系调整工具类
    /// </summary>
    public static class MTOINVAdjustUtil
    {
        /// <summary>
        /// 转成有意义的OperationResult
        /// </summary>
        /// <param name="result"></param>
        /// <param name="isThrow">遇到交互是否直接抛出异常，默认true</param>
        /// <returns></returns>
        public static IOperationResult TransInteractionResult(IOperationResult result, bool isThrow = true)
        {

            // Only failed results are examined; anything else is returned as is.
            if (ObjectUtils.IsNullOrEmpty(result)|| result.IsSuccess)
            {
                return result;
            }
            //如果是交互异常，则抛出异常
            IInteractionResult iResult = result;
            // A failed result with no interaction context is returned unchanged.
            if (iResult != null && iResult.InteractionContext != null)
            {
                // The exception is built from the source option and sponsor. The context fields
                // below are then copied one by one onto its own InteractionContext.
                var interactionErr = new KDInteractionException(iResult.InteractionContext.Option, iResult.Sponsor);
                interactionErr.InteractionContext.Context = iResult.InteractionContext.Context;
                interactionErr.InteractionContext.InteractionFormId = iResult.InteractionContext.InteractionFormId;
                interactionErr.InteractionContext.FormShowParameter = iResult.InteractionContext.FormShowParameter;
                interactionErr.InteractionContext.IsInteractive = iResult.InteractionContext.IsInteractive;
                interactionErr.InteractionContext.SimpleMessage = iResult.InteractionContext.SimpleMessage;
                DynamicObject invCheckResult = null;
                // Two named option variables are copied explicitly, each only when the source
                // option holds it.
                if (iResult.InteractionContext.Option.TryGetVariableValue<DynamicObject>("STK_InvCheckResult", out invCheckResult))
                {
                    interactionErr.InteractionContext.Option.SetVariableValue("STK_InvCheckResult", invCheckResult);
                }
                var invCheckTitle = "";
                if (iResult.InteractionContext.Option.TryGetVariableValue<string>("_FormTitle_", out invCheckTitle))
                {
                    interactionErr.InteractionContext.Option.SetVariableValue("_FormTitle_", invCheckTitle);
                }
                // When isThrow is false, the exception is built and then discarded, and the
                // original result is returned.
                if (isThrow)
                {
                    throw interactionErr;
                }
            }
            return result;
        }
        /// <summary>
        /// Mutates the passed result: for a failed interaction it adds one failed entry named
        /// "MFG_PLN_MTOINVAdjust", carrying the interaction's simple message.
        /// </summary>
        public static Kingdee.BOS.Core.DynamicForm.IOperationResult TransOperationResult(IOperationResult result)
        {
            if (ObjectUtils.IsNullOrEmpty(result) || result.IsSuccess)
            {
                return result;
            }
            IInteractionResult iResult = result;
            if (iResult != null && iResult.InteractionContext != null)
            {
                var oResult = new OperateResult();
                oResult.Name = "MFG_PLN_MTOINVAdjust";
                if (!ListUtils.IsEmpty(result.Rows))
                {
                    // PKValue is taken from the first row's "Id" and stays unset when there are no
                    // rows.
                    oResult.PKValue = result.Rows.First().DataEntity.GetDynamicObjectItemValue<string>("Id", null);
                }
                oResult.SuccessStatus = false;
                oResult.Message = iResult.InteractionContext.SimpleMessage;
                result.OperateResult.Add(oResult);
            }
            return result;
        }
        /// <summary>
        /// 操作返回结果
        /// </summary>
        public static OperationResult oResult { get; set; }

    }

}
