/*
 * Logic unit for the MRP stage that gathers independent demand data, customizing only its
 * description and its table-optimization set. It names the compute data table for optimization,
 * and its post-processing only calls the base implementation. A private helper sets fid to
 * fcomputeid on the compute data table.
 */
using System.Collections.Generic;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 获取独立需求数据
    /// </summary>
    [MrpProgressItem("P0003", "5")]
    [StartLog("L0003")]
    [EndLog("L0004")]
    public class GetIndDemandDataLogicUnit : AbstractMrpLogicUnit
    {
        #region 属性
        /// <summary>
        /// 描述
        /// </summary>
        public override string Description
        {
            get
            {
                return ResManager.LoadKDString("主要完成对MRP计算过程涉及到的独立需求数据的获取", "015095000003001", SubSystemType.PLN);
            }
        }
        #endregion

        protected override HashSet<string> GetOptimizationTableNames()
        {
            // The set holds only the compute data table named on the global context.
            HashSet<string> removeTableNames = new HashSet<string> {
                this.MrpGlobalDataContext.T_MRP_COMPUTEDATA,
            };

            return removeTableNames;
        }

        /// <summary>
        /// 后处理
        /// </summary>
        protected override void AfterExecuteLogicUnit()
        {
            // Delegates unchanged to the base post-processing.
            base.AfterExecuteLogicUnit();
        }

        /// <summary>
        /// 更新物料需求MRP运算清单中的MRP分组ID
        /// </summary>
        private void UpdateIndDemandInfo()
        {
            List<string> sqls = new List<string>();
            // With no WHERE clause, every row in the compute data table gets fid set from its
            // fcomputeid.
            sqls.Add($" update {this.MrpGlobalDataContext.T_MRP_COMPUTEDATA} set fid=fcomputeid ");
            AppServiceContext.DBService.ExecuteBatch(this.Context, sqls);
        }
    }
}
