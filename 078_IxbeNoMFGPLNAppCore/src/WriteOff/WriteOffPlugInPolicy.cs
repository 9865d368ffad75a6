/*
 * Provides a write-off policy bound to a WriteOffPlugInPolicyElement configuration. It overrides
 * the OnAutoWriteOff, OnGetBill and OnWriteOff entry points that WriteOffEngine names, as well as
 * OnQueryResult. Each override has an empty body and does not call the base, so these entries do
 * nothing with the logical units they receive.
 */
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff
{
    public class WriteOffPlugInPolicy : AbstractWriteOffPolicy<WriteOffPlugInPolicyElement>
    {
        /// <summary>
        /// Hands the configuration element to the AbstractWriteOffPolicy base.
        /// </summary>
        public WriteOffPlugInPolicy(WriteOffPlugInPolicyElement configuration)
            : base(configuration)
        {
        }


        /// <summary>
        /// 接口行为：自动覆盖预测
        /// </summary>
        /// <param name="units"></param>
        public override void OnAutoWriteOff(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// 接口行为：获取待覆盖单和被覆盖单
        /// </summary>
        /// <param name="units"></param>
        public override void OnGetBill(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// 接口行为：执行覆盖
        /// </summary>
        /// <param name="units"></param>
        public override void OnWriteOff(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// 查询覆盖结果
        /// </summary>
        public override void OnQueryResult(LogicalUnitCollection units)
        {
        }
    }
}
