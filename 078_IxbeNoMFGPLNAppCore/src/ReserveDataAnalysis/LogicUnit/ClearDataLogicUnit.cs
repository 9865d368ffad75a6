/*
 * Empties the four collections on the shared analysis option (RLDataIdGroups, RLEDataIdGroups,
 * DFFMaps and SFFMaps), so no entries in them remain afterwards.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.LogicUnit
{
    public class ClearDataLogicUnit
    {
        /// <summary>
        /// 执行
        /// </summary>
        public void OnExecute(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            // Each collection is cleared in place, so any holder of the same reference also sees
            // it empty.
            rdaOption.RLDataIdGroups.Clear();
            rdaOption.RLEDataIdGroups.Clear();
            rdaOption.DFFMaps.Clear();
            rdaOption.SFFMaps.Clear();
        }
    }
}
