/*
 * Runs the customer, quantity and time factor steps against one shared option object, then writes
 * the combined priority onto the order entry.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using static Kingdee.BOS.Context;
using IxbeNo.MFG.PLN.App.Core.PriorityCalc.CalAction;

namespace IxbeNo.MFG.PLN.App.Core.PriorityCalc
{
    public class PriorityCalcEngine
    {
        //调度动作集合
        private List<AbstractCalAction> PriorityCalcActions = new List<AbstractCalAction>();

        public PriorityCalcEngine(Context ctx, PriorityCalcOption option)
        {
            //注册所有调度动作
            RegisterCalcFactor(ctx, option);
        }

        public void Run()
        {
            foreach (var action in PriorityCalcActions)
            {
                action.Do();
            }
            //最简单的计算优先级的计算
            PriorityCalcActions.Last().Cal();
        }

        /// <summary>
        /// Each action gets the same context and option instance, so all their writes land on one
        /// object that Cal reads.
        /// </summary>
        private void RegisterCalcFactor(Context ctx, PriorityCalcOption option)
        {
            //客户优先级
            PriorityCalcActions.Add(new CalcCustomerOrOrgAction(ctx, option));
            //物料数量优先级
            PriorityCalcActions.Add(new CalcQtyAction(ctx, option));
            //时间优先级
            PriorityCalcActions.Add(new CalcTimeAction(ctx, option));
        }
    }
}
