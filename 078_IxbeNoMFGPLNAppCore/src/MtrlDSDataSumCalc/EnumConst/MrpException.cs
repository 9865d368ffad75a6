/*
 * Maps an MRP exception type code to a suggested signal light. Codes "06", "07" and "50" give Red;
 * every other code, null included, falls to the default branch and gives Yellow. The constructor
 * never assigns Green.
 */
namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst
{
    public class MrpException
    {
        public enum SignalLight
        {
            Green = 0,
            Yellow,
            Red
        }

        public MrpException(string strTypeId)
        {
            this.TypeId = strTypeId;
            switch (strTypeId)
            {
                case "06":
                case "07":
                case "50":
                    this.Signal = SignalLight.Red;
                    break;
                default:
                    this.Signal = SignalLight.Yellow;
                    break;
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string TypeId { get; private set; }

        /// <summary>
        /// 建议信号灯
        /// </summary>
        public SignalLight Signal { get; private set; }

    }
}
