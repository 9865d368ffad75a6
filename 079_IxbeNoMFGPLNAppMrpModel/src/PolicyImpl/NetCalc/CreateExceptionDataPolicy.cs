/*
 * Registers a net-calculation policy under progress item "P0034" with order value "20". It runs in
 * the last single-execution call style, and its execution hook is empty, so running it changes no
 * data.
 */
using IxbeNo.Core.MFG;
using Kingdee.BOS;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 运算策略：运算类型【生产异常分析】
    /// </summary>
    [MrpProgressItemAttribute("P0034", "20")]
    public class CreateExceptionDataPolicy : AbstractNetCalcPolicy
    {
        #region 执行
        /// <summary>
        /// 调用方式
        /// </summary>
        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            get
            {
                return Enu_NetCalcPolicyCallStyle.KdLastSingleExecutionMode;
            }
        }

        /// <summary>
        /// 执行子接口
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
        }

        #endregion
    }
}
