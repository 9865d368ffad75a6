/*
 * Declares an internal, empty time-point class with only a parameterless constructor.
 */
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.Core.MFG.PRD.APS
{
    /// <summary>
    /// 时间点
    /// </summary>
    class ApsTimePoint
    {
        public ApsTimePoint()
        {

        }
    }
}
